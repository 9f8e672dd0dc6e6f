/*
 * Copies image pixels into the control's ARGB buffer pMem and shrinks or stretches images and
 * bitmaps into it. DrawImagePart handles every 1:1 copy: it clips the source rectangle to the
 * image, then the destination to [MyBeginX, MyMaxX) x [MyBeginY, MyMaxY), and writes, keeps or
 * blends each pixel by mode. CompressBlocks handles every resize: each destination pixel is the
 * box average of a source block found by a rational mapping, and all the CompressImage, border,
 * free-ratio and Stretch wrappers only choose that mapping and the block size. Both return at once
 * when pMem or the source memory is null.
 */
namespace EvreRa
{
    // 1:1 image copies (opaque, transparent, alpha, disabled) and the box-average shrinks behind
    // DrawImageCompress* and StretchBitmap.
    public unsafe partial class EvreRaControl
    {
        /// <summary>
        /// Write modes for DrawImagePart: Copy overwrites, Transparent keeps only fully opaque
        /// pixels, Alpha blends by the pixel's own alpha.
        /// </summary>
        private const int ImageModeCopy = 0, ImageModeTransparent = 1, ImageModeAlpha = 2;

        /// <summary>
        /// Draws Image's (PosX, PosY, Width, Height) part at (X, Y), as DrawImageShadowTransparent
        /// clips it. Copy writes the whole pixel, Transparent only alpha-255 pixels, Alpha blends.
        /// Disable draws the pixel grey first, as EvreRaSurface does (mixed with BackColor when
        /// HasBack).
        /// </summary>
        private void DrawImagePart(int Mode, bool Disable, bool HasBack, uint BackColor, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
        {
            // Nothing is drawn without a source image, its memory, or the control's buffer.
            if (Image == null || Image.pMem == null || pMem == null) return;
            // A negative source start moves the destination by the same amount and shortens the
            // part, e.g. X 10, Width 20, PosX -3 gives X 13, Width 17, PosX 0, so source and
            // destination stay aligned.
            if (PosX < 0) { X -= PosX; Width += PosX; PosX = 0; }
            if (PosY < 0) { Y -= PosY; Height += PosY; PosY = 0; }
            // The part is cut at the image's right and bottom edges; a width or height that ends
            // up zero or negative draws nothing.
            if (Width + PosX > Image.MyWidth) Width = Image.MyWidth - PosX;
            if (Height + PosY > Image.MyHeight) Height = Image.MyHeight - PosY;
            // Clips to the control's drawable area, whose end bounds are exclusive; an empty range
            // skips the loops.
            int Xb = X < MyBeginX ? MyBeginX : X, Xe = Width + X > MyMaxX ? MyMaxX : Width + X;
            int Yb = Y < MyBeginY ? MyBeginY : Y, Ye = Height + Y > MyMaxY ? MyMaxY : Height + Y;
            // Each row is walked with one destination and one source pointer that advance
            // together.
            for (int y = Yb; y < Ye; y++)
            {
                // Row start in the destination, measured in pixels of MyMemWidth.
                uint* d = pMem + ((long)MyMemWidth * y + Xb);
                // Destination row y maps to source row y - Y + PosY, and column Xb to Xb - X +
                // PosX, which keeps clipping by MyBeginX/MyBeginY aligned with the image.
                uint* s = Image.pMem + ((long)Image.MyMemWidth * (y - Y + PosY) + (Xb - X + PosX));
                for (int x = Xb; x < Xe; x++, d++, s++)
                {
                    uint c = *s;
                    // The disabled conversion comes before the mode test, so Transparent and Alpha
                    // look at the converted colour.
                    if (Disable) c = EvreRaSurface.DisableColor(c, HasBack, BackColor);
                    // Transparent writes only alpha exactly 255 and drops everything else; Alpha
                    // skips alpha 0 and hands the rest to SpanBlend with the current pixel.
                    if (Mode == ImageModeCopy || (Mode == ImageModeTransparent && (c >> 24) == 255)) *d = c;
                    else if (Mode == ImageModeAlpha && (c >> 24) != 0) *d = SpanBlend(c, *d, c >> 24);
                }
            }
        }

        /// <summary>Opaque copy of an image part at (X, Y).</summary>
        protected void DrawImage(int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) { DrawImagePart(ImageModeCopy, false, false, 0, X, Y, Width, Height, Image, PosX, PosY); }
        /// <summary>
        /// The whole-image forms read Image.MyWidth before DrawImagePart's own checks, so they test
        /// Image for null themselves.
        /// </summary>
        protected void DrawImage(EvreRaImage Image, int PosX, int PosY) { if (Image != null) DrawImagePart(ImageModeCopy, false, false, 0, PosX, PosY, Image.MyWidth, Image.MyHeight, Image, 0, 0); }
        protected void DrawImageTransparent(int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) { DrawImagePart(ImageModeTransparent, false, false, 0, X, Y, Width, Height, Image, PosX, PosY); }
        protected void DrawImageAlpha(int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) { DrawImagePart(ImageModeAlpha, false, false, 0, X, Y, Width, Height, Image, PosX, PosY); }

        /// <summary>Disabled look: the pixels in grey, mixed half and half with BackColor if given.</summary>
        protected void DrawImageDisable(int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY, uint BackColor) { DrawImagePart(ImageModeCopy, true, true, BackColor, X, Y, Width, Height, Image, PosX, PosY); }
        /// <summary>
        /// Without HasBack, DisableColor gets no back colour to mix with.
        /// </summary>
        protected void DrawImageDisable(int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) { DrawImagePart(ImageModeCopy, true, false, 0, X, Y, Width, Height, Image, PosX, PosY); }
        protected void DrawImageDisable(EvreRaImage Image, int PosX, int PosY, uint BackColor) { if (Image != null) DrawImagePart(ImageModeCopy, true, true, BackColor, PosX, PosY, Image.MyWidth, Image.MyHeight, Image, 0, 0); }
        protected void DrawImageDisable(EvreRaImage Image, int PosX, int PosY) { if (Image != null) DrawImagePart(ImageModeCopy, true, false, 0, PosX, PosY, Image.MyWidth, Image.MyHeight, Image, 0, 0); }
        /// <summary>
        /// Transparent and Alpha disabled forms never pass a back colour.
        /// </summary>
        protected void DrawImageTransparentDisable(int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) { DrawImagePart(ImageModeTransparent, true, false, 0, X, Y, Width, Height, Image, PosX, PosY); }
        protected void DrawImageTransparentDisable(EvreRaImage Image, int PosX, int PosY) { if (Image != null) DrawImagePart(ImageModeTransparent, true, false, 0, PosX, PosY, Image.MyWidth, Image.MyHeight, Image, 0, 0); }
        protected void DrawImageAlphaDisable(int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) { DrawImagePart(ImageModeAlpha, true, false, 0, X, Y, Width, Height, Image, PosX, PosY); }
        protected void DrawImageAlphaDisable(EvreRaImage Image, int PosX, int PosY) { if (Image != null) DrawImagePart(ImageModeAlpha, true, false, 0, PosX, PosY, Image.MyWidth, Image.MyHeight, Image, 0, 0); }

        /// <summary>
        /// Box-average shrink into destination [bX, nX) x [bY, nY). Destination (x, y) averages
        /// the source block from ((x-OrgX)*NumX/DenX, (y-OrgY)*NumY/DenY), CW x CH pixels, or up to
        /// the next mapped position when CW/CH is 0; blocks are cut at SrcW x SrcH. Bpp 3 reads
        /// 24-bit rows (alpha 255). Alpha blends the average by its alpha, else it is written.
        /// </summary>
        private void CompressBlocks(int bX, int nX, int bY, int nY, byte* pSrc, long Stride, int Bpp, int SrcW, int SrcH,
            int OrgX, int OrgY, long NumX, long DenX, long NumY, long DenY, int CW, int CH, bool Alpha)
        {
            // Same guard as DrawImagePart: no source or no buffer draws nothing.
            if (pSrc == null || pMem == null) return;
            // The source columns of each destination column, the same on every row.
            long[] X0 = new long[System.Math.Max(0, nX - bX)], X1 = new long[X0.Length];
            // The column mapping is computed once per call so the row loop only looks it up.
            for (int x = bX; x < nX; x++)
            {
                // Source start is (x - OrgX) * NumX / DenX in long arithmetic; the end is start +
                // CW, or the next column's start. Example: 10 source columns onto 4, x 1 gives 2
                // to 5.
                long sx0 = (x - OrgX) * NumX / DenX, sx1 = CW > 0 ? sx0 + CW : (x - OrgX + 1) * NumX / DenX;
                // When stretching, consecutive columns map to the same start; forcing a width of
                // one repeats that source column. Example: 2 source columns onto 5, x 1 gives 0 to
                // 0, widened to 0 to 1.
                if (sx1 <= sx0) sx1 = sx0 + 1;
                // A block that runs past the source is cut at SrcW, which is how border blocks
                // with a larger CW stop at the image edge.
                if (sx1 > SrcW) sx1 = SrcW;
                X0[x - bX] = sx0;
                X1[x - bX] = sx1;
            }
            // Rows use the same mapping as columns, computed per row rather than tabled.
            for (int y = bY; y < nY; y++)
            {
                long sy0 = (y - OrgY) * NumY / DenY, sy1 = CH > 0 ? sy0 + CH : (y - OrgY + 1) * NumY / DenY;
                if (sy1 <= sy0) sy1 = sy0 + 1;
                if (sy1 > SrcH) sy1 = SrcH;
                // A negative start, or a start at or past SrcH (after clamping it leaves an empty
                // block), leaves that destination row untouched.
                if (sy0 < 0 || sy0 >= sy1) continue;
                // Destination pointer for the first column of the range on this row.
                uint* d = pMem + ((long)MyMemWidth * y + bX);
                for (int x = bX; x < nX; x++, d++)
                {
                    long sx0 = X0[x - bX], sx1 = X1[x - bX];
                    // Columns whose block is empty or starts before the source are skipped,
                    // leaving the pixel as it was.
                    if (sx0 < 0 || sx0 >= sx1) continue;
                    // n is the block's pixel count; it is at least one because both spans were
                    // checked non-empty, so the divisions below cannot be by zero.
                    ulong b = 0, g = 0, r = 0, a = 0, n = (ulong)((sy1 - sy0) * (sx1 - sx0));
                    for (long sy = sy0; sy < sy1; sy++)
                    {
                        // Source bytes are addressed through Stride, so padded rows and packed
                        // rows both work.
                        byte* s = pSrc + sy * Stride + sx0 * Bpp;
                        for (long sx = sx0; sx < sx1; sx++, s += Bpp)
                        {
                            // Bytes are read as blue, green, red, alpha; with Bpp 3 every pixel
                            // counts as alpha 255, so the average alpha is 255.
                            b += s[0]; g += s[1]; r += s[2]; a += Bpp == 4 ? s[3] : 255u;
                        }
                    }
                    // Each channel average is truncated by integer division, e.g. sums 255+254
                    // over two pixels give 254.
                    uint c = (uint)(a / n) << 24 | (uint)(r / n) << 16 | (uint)(g / n) << 8 | (uint)(b / n);
                    // Without Alpha the averaged colour, alpha included, overwrites the pixel;
                    // with Alpha an average of alpha 0 leaves it and any other goes to SpanBlend.
                    if (!Alpha) *d = c;
                    else if ((c >> 24) != 0) *d = SpanBlend(c, *d, c >> 24);
                }
            }
        }

        // Shrinks of a whole image by a fixed factor; destination (x, y) reads block (x*F, y*F).
        private void CompressImage(int bX, int nX, int bY, int nY, EvreRaImage Image, int F, int CW, int CH, bool Alpha)
        {
            // Fixed factor F as ratio F/1 from the image origin: destination x reads from source
            // column x * F, bounded by the image size.
            CompressBlocks(bX, nX, bY, nY, (byte*)Image.pMem, (long)Image.MyMemWidth * 4, 4, Image.MyWidth, Image.MyHeight, 0, 0, F, 1, F, 1, CW, CH, Alpha);
        }
        // Free ratio: the whole image onto MyWidth x MyHeight.
        private void CompressImageFree(int bX, int nX, int bY, int nY, EvreRaImage Image)
        {
            // Ratio image size over control size, block to the next mapped position, always
            // blended by alpha.
            CompressBlocks(bX, nX, bY, nY, (byte*)Image.pMem, (long)Image.MyMemWidth * 4, 4, Image.MyWidth, Image.MyHeight, 0, 0, Image.MyWidth, MyWidth, Image.MyHeight, MyHeight, 0, 0, true);
        }

        /// <summary>
        /// Block size equals the factor, so blocks tile the source without overlap or gaps.
        /// </summary>
        private void DrawImageCompress2X(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImage(bX, nX, bY, nY, Image, 2, 2, 2, false); }
        private void DrawImageCompress3X(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImage(bX, nX, bY, nY, Image, 3, 3, 3, false); }
        private void DrawImageCompress4X(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImage(bX, nX, bY, nY, Image, 4, 4, 4, false); }
        private void DrawImageCompress2XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImage(bX, nX, bY, nY, Image, 2, 2, 2, true); }
        private void DrawImageCompress3XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImage(bX, nX, bY, nY, Image, 3, 3, 3, true); }
        private void DrawImageCompress4XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImage(bX, nX, bY, nY, Image, 4, 4, 4, true); }
        private void DrawImageCompressAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        // The ratio-banded variants are speed paths of the free-ratio shrink.
        private void DrawImageCompressWidth1XTo2XHeight1XTo2XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        /// <summary>
        /// All band variants take the same free-ratio path; the band does not change the result.
        /// </summary>
        private void DrawImageCompressWidth2XTo3XHeight1XTo2XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth3XTo4XHeight1XTo2XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth4XToxXHeight1XTo2XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth1XTo2XHeight2XTo3XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth2XTo3XHeight2XTo3XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth3XTo4XHeight2XTo3XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth4XToxXHeight2XTo3XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth1XTo2XHeight3XTo4XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth1XTo2XHeight4XToxXAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth2XTo3XHeight3XTo4XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth2XTo3XHeight4XToxXAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }
        private void DrawImageCompressWidth3XTo4XHeight3XTo4XAlpha(int bX, int nX, int bY, int nY, EvreRaImage Image) { CompressImageFree(bX, nX, bY, nY, Image); }

        // Border pieces of a Mode-times shrink: the last column X, the last row Y, or their corner,
        // whose block also takes the leftover source columns/rows (2X: one, 3X: n, general: n
        // including the block).
        private void DrawImageCompressRight2X(int X, int bY, int nY, EvreRaImage Image) { CompressImage(X, X + 1, bY, nY, Image, 2, 3, 2, false); }
        /// <summary>
        /// Example: 2X right piece at X 4 reads source columns 8 to 11, cut at the image width.
        /// </summary>
        private void DrawImageCompressRight2XAlpha(int X, int bY, int nY, EvreRaImage Image) { CompressImage(X, X + 1, bY, nY, Image, 2, 3, 2, true); }
        private void DrawImageCompressBottom2X(int bX, int nX, int Y, EvreRaImage Image) { CompressImage(bX, nX, Y, Y + 1, Image, 2, 2, 3, false); }
        private void DrawImageCompressBottom2XAlpha(int bX, int nX, int Y, EvreRaImage Image) { CompressImage(bX, nX, Y, Y + 1, Image, 2, 2, 3, true); }
        private void DrawImageCompressCorner2X(int X, int Y, EvreRaImage Image) { CompressImage(X, X + 1, Y, Y + 1, Image, 2, 3, 3, false); }
        private void DrawImageCompressCorner2XAlpha(int X, int Y, EvreRaImage Image) { CompressImage(X, X + 1, Y, Y + 1, Image, 2, 3, 3, true); }
        /// <summary>
        /// For 3X the leftover count n is added to the 3-wide block.
        /// </summary>
        private void DrawImageCompressRight3X(int X, int n, int bY, int nY, EvreRaImage Image) { CompressImage(X, X + 1, bY, nY, Image, 3, 3 + n, 3, false); }
        private void DrawImageCompressRight3XAlpha(int X, int n, int bY, int nY, EvreRaImage Image) { CompressImage(X, X + 1, bY, nY, Image, 3, 3 + n, 3, true); }
        private void DrawImageCompressBottom3X(int bX, int nX, int Y, int n, EvreRaImage Image) { CompressImage(bX, nX, Y, Y + 1, Image, 3, 3, 3 + n, false); }
        private void DrawImageCompressBottom3XAlpha(int bX, int nX, int Y, int n, EvreRaImage Image) { CompressImage(bX, nX, Y, Y + 1, Image, 3, 3, 3 + n, true); }
        private void DrawImageCompressCorner3X(int X, int nW, int Y, int nH, EvreRaImage Image) { CompressImage(X, X + 1, Y, Y + 1, Image, 3, 3 + nW, 3 + nH, false); }
        private void DrawImageCompressCorner3XAlpha(int X, int nW, int Y, int nH, EvreRaImage Image) { CompressImage(X, X + 1, Y, Y + 1, Image, 3, 3 + nW, 3 + nH, true); }
        /// <summary>
        /// For the general factor, n is the whole block width or height, not an addition to F.
        /// </summary>
        private void DrawImageCompressRight(int X, int n, int bY, int nY, int F, EvreRaImage Image) { CompressImage(X, X + 1, bY, nY, Image, F, n, F, false); }
        private void DrawImageCompressRightAlpha(int X, int n, int bY, int nY, int F, EvreRaImage Image) { CompressImage(X, X + 1, bY, nY, Image, F, n, F, true); }
        private void DrawImageCompressBottom(int bX, int nX, int Y, int n, int F, EvreRaImage Image) { CompressImage(bX, nX, Y, Y + 1, Image, F, F, n, false); }
        private void DrawImageCompressBottomAlpha(int bX, int nX, int Y, int n, int F, EvreRaImage Image) { CompressImage(bX, nX, Y, Y + 1, Image, F, F, n, true); }
        private void DrawImageCompressCorner(int X, int nW, int Y, int nH, int F, EvreRaImage Image) { CompressImage(X, X + 1, Y, Y + 1, Image, F, nW, nH, false); }
        private void DrawImageCompressCornerAlpha(int X, int nW, int Y, int nH, int F, EvreRaImage Image) { CompressImage(X, X + 1, Y, Y + 1, Image, F, nW, nH, true); }

        /// <summary>
        /// Free-size shrink of an ImgWidth x ImgHeight image onto Width x Height: destination
        /// (bX+i, bY+j), i &lt; w, j &lt; h, averages the block that pFrom (the source of (bX, bY))
        /// maps to it. Rows are packed, ImgWidth pixels each.
        /// </summary>
        private void CompressWidthHeight(int bX, int bY, int w, int h, byte* pFrom, int ImgWidth, int ImgHeight, int Width, int Height)
        {
            // OrgX and OrgY are bX and bY, so destination (bX, bY) maps to source (0, 0) at pFrom
            // and the ratio is ImgWidth/Width by ImgHeight/Height.
            CompressBlocks(bX, bX + w, bY, bY + h, pFrom, (long)ImgWidth * 4, 4, ImgWidth, ImgHeight, bX, bY, ImgWidth, Width, ImgHeight, Height, 0, 0, false);
        }

        // StretchBitmap: the bitmap onto MyWidth x MyHeight; a stretched axis repeats source
        // pixels, a compressed one averages them.
        private void StretchBitmapIntern(byte* pImage, long Stride, int Bpp, uint ImageWidth, uint ImageHeight)
        {
            // Fills the whole control, [0, MyWidth) x [0, MyHeight), with ratio ImageWidth/MyWidth
            // by ImageHeight/MyHeight; one call covers stretched and compressed axes.
            CompressBlocks(0, MyWidth, 0, MyHeight, pImage, Stride, Bpp, (int)ImageWidth, (int)ImageHeight, 0, 0, ImageWidth, MyWidth, ImageHeight, MyHeight, 0, 0, false);
        }
        /// <summary>
        /// 24-bit forms take the caller's Stride; 32-bit forms treat rows as packed, ImageWidth * 4
        /// bytes.
        /// </summary>
        private void StretchWidthHeight24Bit(byte* pImage, uint Stride, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, Stride, 3, ImageWidth, ImageHeight); }
        private void StretchWidthCompressHeight24Bit(byte* pImage, uint Stride, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, Stride, 3, ImageWidth, ImageHeight); }
        private void CompressWidthStretchHeight24Bit(byte* pImage, uint Stride, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, Stride, 3, ImageWidth, ImageHeight); }
        private void CompressWidthHeight24Bit(byte* pImage, uint Stride, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, Stride, 3, ImageWidth, ImageHeight); }
        private void StretchWidthCompressHeight32Bit(byte* pImage, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, (long)ImageWidth * 4, 4, ImageWidth, ImageHeight); }
        private void CompressWidthStretchHeight32Bit(byte* pImage, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, (long)ImageWidth * 4, 4, ImageWidth, ImageHeight); }
        private void CompressWidthHeight32Bit(byte* pImage, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, (long)ImageWidth * 4, 4, ImageWidth, ImageHeight); }
        // As StretchWidthHeight32BitAlpha, the Alpha forms copy the ARGB values.
        private void StretchWidthCompressHeight32BitAlpha(byte* pImage, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, (long)ImageWidth * 4, 4, ImageWidth, ImageHeight); }
        /// <summary>
        /// These pass Alpha false, so the averaged colour is written without blending, like the
        /// other 32-bit forms.
        /// </summary>
        private void CompressWidthStretchHeight32BitAlpha(byte* pImage, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, (long)ImageWidth * 4, 4, ImageWidth, ImageHeight); }
        private void CompressWidthHeight32BitAlpha(byte* pImage, uint ImageWidth, uint ImageHeight) { StretchBitmapIntern(pImage, (long)ImageWidth * 4, 4, ImageWidth, ImageHeight); }
    }
}
