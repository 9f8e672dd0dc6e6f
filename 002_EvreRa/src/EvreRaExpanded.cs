/*
 * Composites 32-bit pixel images into a destination buffer, limited to a clip rectangle. The two
 * mask methods share one pipeline. They trim the requested rectangle to the source image, then to
 * the clip's bounds, and turn the result into byte pointers into the destination, image and mask
 * buffers. They then walk it row by row, and for each pixel either copy all 4 bytes or blend bytes
 * 0–2 by an alpha weight. The remaining public methods check their inputs and pass the call to a
 * variant chosen by the clip's horizontal extent, drawing nothing when that extent is above 16000.
 * All methods are static, keep no state between calls and write the destination in place.
 */
namespace EvreRa
{
    /// <summary>
    /// Extended components of EvreRa.dll
    /// </summary>
    public partial class EvreRaExpanded
    {
        /// <summary>
        /// Draw Alpha with Mask
        /// </summary>
        /// <param name="Clip">Drawing Clip Area</param>
        /// <param name="Mask">Mask Image</param>
        public static unsafe void DrawImageMaskAlpha(EvreRaClip Clip, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY, EvreRaImage Mask, uint MaskTransparentColor)
        {
            // Each guard nests the next, so the call returns without touching the destination in
            // several cases: a null image or mask buffer, an Image/Mask size mismatch, a
            // non-positive Width or Height, or a source window lying wholly outside the image.
            if (Image != null)
            {
                uint* pSourData = Image.pMem;
                if (pSourData != null && Mask != null)
                {
                    uint* pMaskData = Mask.pMem;
                    if (pMaskData != null)
                    {
                        int SourWidth = Image.MyWidth;
                        int SourHeight = Image.MyHeight;
                        // Mask is later addressed with the same byte offset and row step as Image,
                        // so the two must match in width and height; a mismatch draws nothing.
                        if (SourWidth == Mask.MyWidth && SourHeight == Mask.MyHeight)
                        {
                            // Clip itself is dereferenced without a null test, so callers must
                            // pass a non-null Clip; only its buffer is checked.
                            uint* pDestData = Clip.pMem;
                            // PosX < SourWidth together with PosX + Width > 0 means the source
                            // span [PosX, PosX + Width) overlaps [0, SourWidth); the two PosY
                            // tests do the same for rows.
                            if (pDestData != null && Width >= 1 && Height >= 1 && PosX < SourWidth && PosX + Width > 0 && PosY < SourHeight && PosY + Height > 0)
                            {
                                // Clip Width
                                if (PosX < 0)
                                {
                                    // A negative source offset moves the destination start right
                                    // by the same amount and shortens the span. For example, X =
                                    // 10, PosX = -3, Width = 20 becomes X = 13, Width = 17, PosX =
                                    // 0.
                                    X -= PosX;
                                    Width += PosX;
                                    PosX = 0;
                                }
                                // Trim the span so it ends at the image's right edge. For example,
                                // SourWidth = 50, PosX = 40, Width = 20 gives Width = 10.
                                if (Width + PosX > SourWidth)
                                {
                                    Width = SourWidth - PosX;
                                }
                                if (Width >= 1)
                                {
                                    // Clip Height
                                    if (PosY < 0)
                                    {
                                        // Rows are trimmed the same way as columns: a negative
                                        // PosY pushes Y down and shortens Height, then Height is
                                        // cut at the image's bottom edge.
                                        Y -= PosY;
                                        Height += PosY;
                                        PosY = 0;
                                    }
                                    if (Height + PosY > SourHeight)
                                    {
                                        Height = SourHeight - PosY;
                                    }
                                    if (Height >= 1)
                                    {
                                        // The clip rectangle is half-open: MyXb and MyYb are the
                                        // first column and row that may be drawn, and MyXe and
                                        // MyYe lie one past the last, as the < and > tests against
                                        // the exclusive ends show.
                                        int ClipB = Clip.MyXb;
                                        int ClipE = Clip.MyXe;
                                        int ClipC = Clip.MyYb;
                                        int ClipF = Clip.MyYe;
                                        // Stop when the trimmed destination rectangle [X, X +
                                        // Width) × [Y, Y + Height) misses the clip rectangle
                                        // entirely.
                                        if ((X < ClipE) && (Width + X > ClipB) && (Y < ClipF) && (Height + Y > ClipC))
                                        {
                                            // Intersect the destination rectangle with the clip.
                                            // For example, X = 5, Width = 20 with ClipB = 10,
                                            // ClipE = 18 gives RectX1 = 10, RectX2 = 18, so 8
                                            // columns remain.
                                            int RectX1, RectX2, RectY1, RectY2;
                                            RectX1 = X;
                                            RectX2 = Width + X;
                                            RectY1 = Y;
                                            RectY2 = Height + Y;
                                            if (X < ClipB)
                                            {
                                                RectX1 = ClipB;
                                            }
                                            if (RectX2 > ClipE)
                                            {
                                                RectX2 = ClipE;
                                            }
                                            if (Y < ClipC)
                                            {
                                                RectY1 = ClipC;
                                            }
                                            if (RectY2 > ClipF)
                                            {
                                                RectY2 = ClipF;
                                            }

                                            // Width now counts the destination pixels per row
                                            // after clipping; the row count is kept only as RectY2
                                            // - RectY1.
                                            Width = RectX2 - RectX1;
                                            if (Width >= 1 && RectY2 - RectY1 >= 1)
                                            {
                                                uint* pD1 = pDestData;
                                                // MyMemWidth is the row stride in pixels, used
                                                // instead of MyWidth to step between rows. Holding
                                                // it as long keeps the row-times-stride products
                                                // below in 64 bits.
                                                long DestMemWidth = Clip.MyMemWidth;
                                                long SourMemWidth = Image.MyMemWidth;
                                                // DestX and DestY map a destination coordinate to
                                                // the source: source column = destination column +
                                                // DestX. With X = 13 and PosX = 0 this is -13, so
                                                // destination column 13 reads source column 0.
                                                int DestX = PosX - X;
                                                int DestY = PosY - Y;
                                                // pDestMem points at the first pixel to write.
                                                // pDestEndX points at the same column one row past
                                                // the last clipped row, and the row loop stops when
                                                // pDestMem reaches it.
                                                byte* pDestMem = (byte*)(pD1 + (RectY1 * DestMemWidth + RectX1));
                                                byte* pDestEndX = (byte*)(pD1 + (RectY2 * DestMemWidth + RectX1));
                                                // Byte offset of the first source pixel. The same
                                                // offset is added to both the image and the mask
                                                // buffer, and it is narrowed to int, so it has to
                                                // fit in 32 bits.
                                                int ljk = (int)(((DestY + RectY1) * SourMemWidth + (DestX + RectX1)) * 4);
                                                byte* pSourLine = (byte*)((byte*)pSourData + ljk);
                                                byte* pMaskLine = (byte*)((byte*)pMaskData + ljk);
                                                // Convert both strides from pixels to bytes (×4) for
                                                // the row steps at the bottom of the loop.
                                                SourMemWidth <<= 2;
                                                DestMemWidth <<= 2;

                                                if (pDestMem < pDestEndX)
                                                {
                                                    // pLineEnd is one past the last destination byte of
                                                    // the current row and moves down in step with
                                                    // pDestMem.
                                                    byte* pLineEnd = pDestMem + Width * 4;
                                                    do
                                                    {
                                                        byte* pD = pDestMem;
                                                        if (pDestMem < pLineEnd)
                                                        {
                                                            // pMask points at byte 3 of the current Mask pixel,
                                                            // which is read as that pixel's alpha; pMask - 3 is
                                                            // the start of the pixel.
                                                            byte* pMask = (byte*)(pMaskLine + 3);
                                                            // Both offsets are fixed for the row. MaskDiff +
                                                            // pMask is the alpha byte of the matching Image
                                                            // pixel, and DUD + pD is the matching Image pixel
                                                            // for destination pointer pD. This lets two moving
                                                            // pointers cover three buffers.
                                                            long MaskDiff = pSourLine - pMaskLine;
                                                            long DUD = pSourLine - pDestMem;
                                                            do
                                                            {
                                                                // cSour holds the Mask pixel. It is compared with
                                                                // MaskTransparentColor as one 32-bit value, so the
                                                                // alpha byte must match too.
                                                                uint cSour = *(uint*)(pMask - 3);
                                                                if (cSour != MaskTransparentColor)
                                                                {
                                                                    // A mask pixel with alpha 255 is copied whole, alpha
                                                                    // byte included, and the Image pixel is not read.
                                                                    if (*(byte*)pMask == 255)
                                                                    {
                                                                        *(uint*)pD = cSour;
                                                                    }
                                                                    else
                                                                    {
                                                                        // mAlpha is the Image pixel's alpha. From here the
                                                                        // mask is layered over the image: the image is
                                                                        // composited onto the destination first, then the
                                                                        // mask pixel is blended on top.
                                                                        byte mAlpha = *(byte*)(MaskDiff + pMask); ;
                                                                        if (mAlpha == 255)
                                                                        {
                                                                            *(uint*)pD = *(uint*)(DUD + pD);
                                                                            // The opaque Image pixel has just replaced the
                                                                            // destination. Now the mask's bytes 0–2 are blended
                                                                            // over it by the mask alpha, and the copied alpha
                                                                            // byte is kept.
                                                                            byte sAlpha = *(byte*)pMask;
                                                                            if (sAlpha != 0)
                                                                            {
                                                                                // Each channel becomes (mask·a + dest·(255 - a)) /
                                                                                // 255. For example, mask 200, dest 100, a = 128
                                                                                // gives (25600 + 12700) / 255 = 150. The quotient
                                                                                // never exceeds 255, so the narrowing cast keeps the
                                                                                // value's bits.
                                                                                uint dAlpha = sAlpha;
                                                                                uint _dAlpha = 0xff - dAlpha;
                                                                                *(sbyte*)pD = (sbyte)(((*(pMask - 3) * dAlpha + *(byte*)pD * _dAlpha) / 0xff));
                                                                                *(sbyte*)(pD + (4 - 3)) = (sbyte)(((*(pMask - 2) * dAlpha + *(byte*)(pD + (4 - 3)) * _dAlpha) / 0xff));
                                                                                *(sbyte*)(pD + 2) = (sbyte)(((*(pMask - 1) * dAlpha + *(byte*)(pD + 2) * _dAlpha) / 0xff));
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // Partly transparent Image pixel: blend its bytes
                                                                            // 0–2 over the destination by its own alpha. An
                                                                            // image alpha of 0 skips this and leaves the
                                                                            // destination as it was.
                                                                            if (mAlpha != 0)
                                                                            {
                                                                                uint _mAlpha = mAlpha;
                                                                                uint mmAlpha = 0xff - _mAlpha;
                                                                                *(sbyte*)pD = (sbyte)(((*(byte*)(pD + DUD) * _mAlpha + *(byte*)pD * mmAlpha) / 0xff));
                                                                                *(sbyte*)(pD + (4 - 3)) = (sbyte)(((*(byte*)(pD + DUD + (4 - 3)) * _mAlpha + *(byte*)(pD + (4 - 3)) * mmAlpha) / 0xff));
                                                                                *(sbyte*)(pD + 2) = (sbyte)(((*(byte*)(pD + DUD + 2) * _mAlpha + *(byte*)(pD + 2) * mmAlpha) / 0xff));
                                                                            }
                                                                            // Then blend the mask pixel over that result by the
                                                                            // mask's alpha. At mask alpha 0 the mask adds
                                                                            // nothing, so only the image's contribution remains.
                                                                            byte dbAlpha = *(byte*)pMask;
                                                                            if (dbAlpha != 0)
                                                                            {
                                                                                uint b = dbAlpha;
                                                                                uint _b = 0xff - b;
                                                                                *(sbyte*)pD = (sbyte)((*pD * _b + *(pMask - 3) * b) / 0xff);
                                                                                *(sbyte*)(pD + (4 - 3)) = (sbyte)((*(pMask - 2) * b + *(byte*)(pD + (4 - 3)) * _b) / 0xff);
                                                                                *(sbyte*)(pD + 2) = (sbyte)((*(pMask - 1) * b + *(byte*)(pD + 2) * _b) / 0xff);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (*(byte*)(MaskDiff + pMask) == 255)
                                                                {
                                                                    *(uint*)pD = *(uint*)(DUD + pD);
                                                                }
                                                                else
                                                                {
                                                                    // Here the mask pixel equals MaskTransparentColor,
                                                                    // so only the Image pixel is drawn. An opaque image
                                                                    // pixel was copied whole just above, a nonzero alpha
                                                                    // blends bytes 0–2, and alpha 0 leaves the
                                                                    // destination untouched.
                                                                    byte sAlpha = *(byte*)(MaskDiff + pMask);
                                                                    if (sAlpha != 0)
                                                                    {
                                                                        uint sbAlpha = sAlpha;
                                                                        uint _sbAlpha = 0xff - sbAlpha;
                                                                        *(sbyte*)pD = (sbyte)(((*(byte*)(pD + DUD) * sbAlpha + *(byte*)pD * _sbAlpha) / 0xff));
                                                                        *(sbyte*)(pD + (4 - 3)) = (sbyte)(((*(byte*)(pD + DUD + (4 - 3)) * sbAlpha + *(byte*)(pD + (4 - 3)) * _sbAlpha) / 0xff));
                                                                        *(sbyte*)(pD + 2) = (sbyte)(((*(byte*)(pD + DUD + 2) * sbAlpha + *(byte*)(pD + 2) * _sbAlpha) / 0xff));
                                                                    }
                                                                }

                                                                // Advance one pixel in the destination and the mask;
                                                                // the image follows through the fixed DUD and
                                                                // MaskDiff offsets.
                                                                pD += 4;
                                                                pMask += 4;
                                                            }
                                                            while (pD < pLineEnd);
                                                        }

                                                        // Step every row pointer by its byte stride. The
                                                        // mask steps by the image's stride, so both buffers
                                                        // are walked as if they share one row layout.
                                                        pDestMem += (int)DestMemWidth;
                                                        pLineEnd += (int)DestMemWidth;
                                                        pMaskLine += (int)SourMemWidth;
                                                        pSourLine += (int)SourMemWidth;
                                                    }
                                                    while (pDestMem < pDestEndX);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Override Draw Alpha with Mask
        /// </summary>
        public static unsafe void DrawImageMaskOverrideAlpha(EvreRaClip Clip, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY, EvreRaImage Mask, uint MaskTransparentColor)
        {
            // Trimming, clip intersection and pointer setup run exactly as in DrawImageMaskAlpha.
            // Only the per-pixel rule differs: a Mask pixel that is not MaskTransparentColor
            // replaces the image outright instead of being layered over it.
            if (Image != null)
            {
                uint* pSourData = Image.pMem;
                if (pSourData != null && Mask != null)
                {
                    uint* pMaskData = Mask.pMem;
                    if (pMaskData != null)
                    {
                        int SourWidth = Image.MyWidth;
                        int SourHeight = Image.MyHeight;
                        if (SourWidth == Mask.MyWidth && SourHeight == Mask.MyHeight)
                        {
                            uint* pDestData = Clip.pMem;
                            if (pDestData != null && Width >= 1 && Height >= 1 && PosX < SourWidth && PosX + Width > 0 && PosY < SourHeight && PosY + Height > 0)
                            {
                                // Clip Width
                                if (PosX < 0)
                                {
                                    X -= PosX;
                                    Width += PosX;
                                    PosX = 0;
                                }
                                if (Width + PosX > SourWidth)
                                {
                                    Width = SourWidth - PosX;
                                }
                                if (Width >= 1)
                                {
                                    // Clip Height
                                    if (PosY < 0)
                                    {
                                        Y -= PosY;
                                        Height += PosY;
                                        PosY = 0;
                                    }
                                    if (Height + PosY > SourHeight)
                                    {
                                        Height = SourHeight - PosY;
                                    }
                                    if (Height >= 1)
                                    {
                                        int ClipB = Clip.MyXb;
                                        int ClipE = Clip.MyXe;
                                        int ClipC = Clip.MyYb;
                                        int ClipF = Clip.MyYe;
                                        if ((X < ClipE) && (Width + X > ClipB) && (Y < ClipF) && (Height + Y > ClipC))
                                        {
                                            int RectX1, RectX2, RectY1, RectY2;
                                            RectX1 = X;
                                            RectX2 = Width + X;
                                            RectY1 = Y;
                                            RectY2 = Height + Y;
                                            if (X < ClipB)
                                            {
                                                RectX1 = ClipB;
                                            }
                                            if (RectX2 > ClipE)
                                            {
                                                RectX2 = ClipE;
                                            }
                                            if (Y < ClipC)
                                            {
                                                RectY1 = ClipC;
                                            }
                                            if (RectY2 > ClipF)
                                            {
                                                RectY2 = ClipF;
                                            }

                                            Width = RectX2 - RectX1;
                                            if (Width >= 1 && RectY2 - RectY1 >= 1)
                                            {
                                                uint* pD1 = pDestData;
                                                long DestMemWidth = Clip.MyMemWidth;
                                                long SourMemWidth = Image.MyMemWidth;
                                                int DestX = PosX - X;
                                                int DestY = PosY - Y;
                                                byte* pDestMem = (byte*)(pD1 + (RectY1 * DestMemWidth + RectX1));
                                                byte* pDestEndX = (byte*)(pD1 + (RectY2 * DestMemWidth + RectX1));
                                                int ljk = (int)(((DestY + RectY1) * SourMemWidth + (DestX + RectX1)) * 4);
                                                byte* pSourLine = (byte*)((byte*)pSourData + ljk);
                                                byte* pMaskLine = (byte*)((byte*)pMaskData + ljk);
                                                SourMemWidth <<= 2;
                                                DestMemWidth <<= 2;

                                                if (pDestMem < pDestEndX)
                                                {
                                                    byte* pLineEnd = pDestMem + Width * 4;
                                                    do
                                                    {
                                                        byte* pD = pDestMem;
                                                        if (pDestMem < pLineEnd)
                                                        {
                                                            byte* pMask = (byte*)(pMaskLine + 3);
                                                            long MaskDiff = pSourLine - pMaskLine;
                                                            long DUD = pSourLine - pDestMem;
                                                            do
                                                            {
                                                                // cSour is the Mask pixel. When it differs from
                                                                // MaskTransparentColor it alone decides the output,
                                                                // and the Image pixel beneath is never read.
                                                                uint cSour = *(uint*)(pMask - 3);
                                                                if (cSour != MaskTransparentColor)
                                                                {
                                                                    byte sAlpha = *(byte*)pMask;
                                                                    if (sAlpha == 255)
                                                                    {
                                                                        *(uint*)pD = cSour;
                                                                    }
                                                                    else
                                                                    {
                                                                        // Blend the mask's bytes 0–2 over the destination by
                                                                        // the mask alpha. At alpha 0 this gives
                                                                        // dest·255/255, so the destination stays unchanged
                                                                        // without a separate test. For example, alpha 64,
                                                                        // mask 255, dest 0 gives (0·191 + 255·64) / 255 =
                                                                        // 64.
                                                                        uint dAlpha = sAlpha;
                                                                        uint _dAlpha = 0xff - dAlpha;
                                                                        *(sbyte*)pD = (sbyte)((*pD * _dAlpha + *(pMask - 3) * dAlpha) / 0xff);
                                                                        *(sbyte*)(pD + (4 - 3)) = (sbyte)(((*(pMask - 2) * dAlpha + *(byte*)(pD + (4 - 3)) * _dAlpha) / 0xff));
                                                                        *(sbyte*)(pD + 2) = (sbyte)(((*(pMask - 1) * dAlpha + *(byte*)(pD + 2) * _dAlpha) / 0xff));
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Transparent mask pixel: fall back to the Image
                                                                    // pixel. It is copied whole when its alpha is 255,
                                                                    // blended by its alpha when partly transparent, and
                                                                    // skipped at alpha 0.
                                                                    byte sAlpha = *(byte*)(MaskDiff + pMask);
                                                                    if (sAlpha == 255)
                                                                    {
                                                                        *(uint*)pD = *(uint*)(DUD + pD);
                                                                    }
                                                                    else if (sAlpha != 0)
                                                                    {
                                                                        uint sbAlpha = sAlpha;
                                                                        uint _sbAlpha = 0xff - sbAlpha;
                                                                        *(sbyte*)pD = (sbyte)((*pD * _sbAlpha + *(byte*)(pD + DUD) * sbAlpha) / 0xff);
                                                                        *(sbyte*)(pD + (4 - 3)) = (sbyte)((*(byte*)(pD + DUD + (4 - 3)) * sbAlpha + *(byte*)(pD + (4 - 3)) * _sbAlpha) / 0xff);
                                                                        *(sbyte*)(pD + 2) = (sbyte)((*(byte*)(pD + DUD + 2) * sbAlpha + *(byte*)(pD + 2) * _sbAlpha) / 0xff);
                                                                    }
                                                                }

                                                                pD += 4;
                                                                pMask += 4;
                                                            }
                                                            while (pD < pLineEnd);
                                                        }

                                                        // Move all four row pointers down one row; as in
                                                        // DrawImageMaskAlpha, mask and image share the
                                                        // image's byte stride.
                                                        pDestMem += (int)DestMemWidth;
                                                        pLineEnd += (int)DestMemWidth;
                                                        pMaskLine += (int)SourMemWidth;
                                                        pSourLine += (int)SourMemWidth;
                                                    }
                                                    while (pDestMem < pDestEndX);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draw Factor
        /// </summary>
        public static unsafe void DrawImageFactor(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY)
        {
            // A Factor below 1 or a missing image or clip buffer draws nothing. Clip must be
            // non-null, since only its buffer is tested.
            if (Factor >= 1 && Image != null && Image.pMem != null && Clip.pMem != null)
            {
                // The variant follows the clip's horizontal extent MyXe - MyXb. Above 16000
                // nothing is drawn, 5001–16000 goes to Large, 2001–5000 to Medium, and anything up
                // to 2000, including zero or negative extents, to Small. For example, a 3000-wide
                // clip calls DrawImageFactorMedium.
                int ClipWidth = Clip.MyXe - Clip.MyXb;
                if (ClipWidth <= 16000)
                {
                    if (ClipWidth > 5000)
                    {
                        DrawImageFactorLarge(Clip, Factor, PosX, PosY, Image, ImageX, ImageY);
                    }
                    else if (ClipWidth > 2000)
                    {
                        DrawImageFactorMedium(Clip, Factor, PosX, PosY, Image, ImageX, ImageY);
                    }
                    else
                    {
                        DrawImageFactorSmall(Clip, Factor, PosX, PosY, Image, ImageX, ImageY);
                    }
                }
            }
        }

        /// <summary>
        /// Draw Factor Alpha
        /// </summary>
        public static unsafe void DrawImageFactorAlpha(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY)
        {
            // Same guard as DrawImageFactor: Factor of at least 1 plus non-null image and clip
            // buffers.
            if (Factor >= 1 && Image != null && Image.pMem != null && Clip.pMem != null)
            {
                // Same thresholds as DrawImageFactor, routed to the Alpha variants; every argument
                // passes through unchanged.
                int ClipWidth = Clip.MyXe - Clip.MyXb;
                if (ClipWidth <= 16000)
                {
                    if (ClipWidth > 5000)
                    {
                        DrawImageFactorAlphaLarge(Clip, Factor, PosX, PosY, Image, ImageX, ImageY);
                    }
                    else if (ClipWidth > 2000)
                    {
                        DrawImageFactorAlphaMedium(Clip, Factor, PosX, PosY, Image, ImageX, ImageY);
                    }
                    else
                    {
                        DrawImageFactorAlphaSmall(Clip, Factor, PosX, PosY, Image, ImageX, ImageY);
                    }
                }
            }
        }

        /// <summary>
        /// Draw Factor Alpha Transparent Color
        /// </summary>
        public static unsafe void DrawImageFactorAlphaTransparentColor(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, EvreRaImage BackImage, int ImageX, int ImageY, uint Color)
        {
            // BackImage must be present and match Image in width and height before any variant is
            // called; otherwise nothing is drawn.
            if (Factor >= 1 && Image != null && Image.pMem != null && BackImage != null && BackImage.pMem != null
                && Image.MyWidth == BackImage.MyWidth && Image.MyHeight == BackImage.MyHeight && Clip.pMem != null)
            {
                // Width thresholds as in DrawImageFactor; Color is forwarded untouched to
                // whichever variant runs.
                int ClipWidth = Clip.MyXe - Clip.MyXb;
                if (ClipWidth <= 16000)
                {
                    if (ClipWidth > 5000)
                    {
                        DrawImageFactorAlphaTransparentColorLarge(Clip, Factor, PosX, PosY, Image, BackImage, ImageX, ImageY, Color);
                    }
                    else if (ClipWidth > 2000)
                    {
                        DrawImageFactorAlphaTransparentColorMedium(Clip, Factor, PosX, PosY, Image, BackImage, ImageX, ImageY, Color);
                    }
                    else
                    {
                        DrawImageFactorAlphaTransparentColorSmall(Clip, Factor, PosX, PosY, Image, BackImage, ImageX, ImageY, Color);
                    }
                }
            }
        }

        /// <summary>
        /// Draw Alpha with Mask and Factor
        /// </summary>
        public static unsafe void DrawImageMaskAlphaFactor(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Mask, uint MaskTransparentColor)
        {
            // Mask must be present and equal Image in size, as in DrawImageMaskAlpha. Coordinates,
            // Factor and MaskTransparentColor pass unchanged to the chosen variant.
            if (Factor >= 1 && Image != null && Image.pMem != null && Mask != null && Mask.pMem != null
                && Image.MyWidth == Mask.MyWidth && Image.MyHeight == Mask.MyHeight && Clip.pMem != null)
            {
                // Extent above 16000 draws nothing, 5001–16000 goes to Large, 2001–5000 to Medium
                // and the rest to Small.
                int ClipWidth = Clip.MyXe - Clip.MyXb;
                if (ClipWidth <= 16000)
                {
                    if (ClipWidth > 5000)
                    {
                        DrawImageMaskAlphaFactorLarge(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor);
                    }
                    else if (ClipWidth > 2000)
                    {
                        DrawImageMaskAlphaFactorMedium(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor);
                    }
                    else
                    {
                        DrawImageMaskAlphaFactorSmall(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor);
                    }
                }
            }
        }

        /// <summary>
        /// Override Draw Alpha with Mask and Factor
        /// </summary>
        public static unsafe void DrawImageMaskOverrideAlphaFactor(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Mask, uint MaskTransparentColor)
        {
            // Same preconditions as DrawImageMaskAlphaFactor; only the called variants differ.
            if (Factor >= 1 && Image != null && Image.pMem != null && Mask != null && Mask.pMem != null
                && Image.MyWidth == Mask.MyWidth && Image.MyHeight == Mask.MyHeight && Clip.pMem != null)
            {
                // Same width split as the other dispatchers, routed to the override variants.
                int ClipWidth = Clip.MyXe - Clip.MyXb;
                if (ClipWidth <= 16000)
                {
                    if (ClipWidth > 5000)
                    {
                        DrawImageMaskOverrideAlphaFactorLarge(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor);
                    }
                    else if (ClipWidth > 2000)
                    {
                        DrawImageMaskOverrideAlphaFactorMedium(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor);
                    }
                    else
                    {
                        DrawImageMaskOverrideAlphaFactorSmall(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor);
                    }
                }
            }
        }
    }
}
