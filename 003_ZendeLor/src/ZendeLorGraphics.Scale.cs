/*
 * Scales pixels into 32-bit 0xAARRGGBB buffers through two routines. DrawImageBitScale turns a
 * whole 24- or 32-bit image into a packed block, each target pixel averaging a FactorX by FactorY
 * grid of nearest source pixels. DrawImageQualityStretch locks a Bitmap, picks the factors, scales
 * into a temporary block and copies only the part inside the caller's buffer. DrawFrame renders a
 * rectangle of an RGB32, YUY2 or NV12 frame, averaging Factor by Factor bilinear samples read
 * through GetFramePixel, and can blend by alpha. YUV pixels use the static table CreateYUVMemory
 * fills before the first YUV draw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ZendeLor
{
    /// <summary>
    /// The scaling routines behind the selectors. Each family is one routine (DrawImageBitScale
    /// for whole 24/32-bit images, DrawFrame for video frames); the named variants differ only by
    /// sample factor or format and call it in one line.
    /// </summary>
    public partial class ZendeLorGraphics
    {
        //Source formats of DrawFrame
        private const int FormatRGB32 = 0;
        /// <summary>
        /// Packed 4:2:2: each 4-byte group holds Y0, U, Y1, V for two neighbouring pixels.
        /// </summary>
        private const int FormatYUY2 = 1;
        /// <summary>
        /// A full-resolution Y plane followed by a plane of interleaved U, V byte pairs, one pair
        /// per 2x2 block of pixels.
        /// </summary>
        private const int FormatNV12 = 2;

        /// <summary>
        /// Fills the shared YUV table once: five runs of 256 ints in 16.16 fixed point (BT.601,
        /// video range): Y (with half a step, so every channel rounds), V to red, U to green, V to
        /// green, U to blue.
        /// </summary>
        private static unsafe void CreateYUVMemory()
        {
            // The table is filled once and shared by every later YUV draw, so a second call does
            // nothing.
            if (pYUVMemory != null)
                return;
            // Five runs of 256 four-byte ints, one run per channel term, looked up by the raw byte
            // value.
            int* table = (int*)Module1.malloc(5 * 256 * 4);
            for (int i = 0; i < 256; ++i)
            {
                // Y=16 gives 0 plus half a step, so 0 after the shift; Y=235 gives
                // 1.164*219=254.9, plus 0.5 and shifted down, 255. The half step is added only
                // here, yet every colour sum includes this term, so all three channels round.
                table[i] = (int)(1.164 * (i - 16) * 65536) + 32768;
                // Chroma terms are centred on 128, so U or V of 128 adds nothing; V=240 adds
                // 1.596*112, about 178.8, to red.
                table[256 + i] = (int)(1.596 * (i - 128) * 65536);
                table[512 + i] = (int)(-0.391 * (i - 128) * 65536);
                table[768 + i] = (int)(-0.813 * (i - 128) * 65536);
                // The blue term spans about -258 to +257, so sums can leave 0..255; Clamp in
                // GetFramePixel pulls them back.
                table[1024 + i] = (int)(2.018 * (i - 128) * 65536);
            }
            // Stored as uint* in the shared field; GetFramePixel reads it back as int* so the
            // signed values survive.
            pYUVMemory = (uint*)table;
        }

        /// <summary>
        /// Under libgdiplus a Bitmap made over a caller's buffer keeps what is drawn to itself until
        /// its bits are locked; locking them once makes the pixels reach the buffer.
        /// </summary>
        internal static void WriteBack(Bitmap Target)
        {
            // The bitmap is locked over its full area in its own pixel format and unlocked at
            // once; nothing is read from the locked data.
            Target.UnlockBits(Target.LockBits(new Rectangle(0, 0, Target.Width, Target.Height), ImageLockMode.ReadOnly, Target.PixelFormat));
        }

        //----------------------------------------
        //+Whole 24/32-bit images (thumbnails)
        //----------------------------------------

        /// <summary>
        /// Scales a whole image into a packed DestWidth x DestHeight block, each target pixel the
        /// mean of FactorX x FactorY source pixels spread over its area. 24-bit pixels come out
        /// opaque.
        /// </summary>
        private static unsafe void DrawImageBitScale(int FactorX, int FactorY, byte* pScrMem, long ScrMemWidth, int PixelBytes, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight)
        {
            // Number of source pixels added into each target pixel, the divisor of every channel
            // sum.
            uint Count = (uint)(FactorX * FactorY);
            // Byte offsets of the sampled columns, the same on every row, and of one target row's
            // sampled rows.
            long[] Columns = new long[DestWidth * FactorX];
            // Column c samples the centre of its 1/(DestWidth*FactorX) slice of the source width.
            // With ScrWidth 100, DestWidth 25, FactorX 2: c=0 gives 1*100/100=1, c=1 gives 3, c=3
            // gives 7, so target pixel 1 samples source columns 5 and 7. Enlarging 10 to 20 with
            // FactorX 1 gives 0, 0, 1, 1..., a nearest-pixel stretch.
            for (int c = 0; c < Columns.Length; ++c)
                Columns[c] = (2L * c + 1) * ScrWidth / (2L * DestWidth * FactorX) * PixelBytes;
            // One row offset per sub-row; recomputed for each target row and reused for every
            // pixel in it.
            long[] Rows = new long[FactorY];
            for (int y = 0; y < DestHeight; ++y)
            {
                // Same centre rule as the columns, multiplied by ScrMemWidth, the source row
                // stride in bytes, so padded 24-bit rows are stepped correctly.
                for (int j = 0; j < FactorY; ++j)
                    Rows[j] = (2L * (y * FactorY + j) + 1) * ScrHeight / (2L * DestHeight * FactorY) * ScrMemWidth;
                for (int x = 0; x < DestWidth; ++x)
                {
                    // Sums of up to 16 byte values (factor 4), far below the uint limit.
                    uint a = 0, r = 0, g = 0, b = 0;
                    for (int j = 0; j < FactorY; ++j)
                    {
                        byte* pRow = pScrMem + Rows[j];
                        for (int i = 0; i < FactorX; ++i)
                        {
                            // Adds the byte offset of sub-column i of target pixel x to the
                            // sub-row's start.
                            byte* p = pRow + Columns[x * FactorX + i];
                            // Source bytes lie in B, G, R (, A) order, the GDI+ memory order for
                            // 24bppRgb and 32bppArgb.
                            b += p[0];
                            g += p[1];
                            r += p[2];
                            // 24-bit pixels count as alpha 255, so their mean alpha is 255 and the
                            // output is opaque.
                            a += (PixelBytes == 4) ? p[3] : 255u;
                        }
                    }
                    // Integer division truncates each mean; a long index keeps large blocks from
                    // overflowing int.
                    pDestMem[(long)y * DestWidth + x] = (a / Count) << 24 | (r / Count) << 16 | (g / Count) << 8 | (b / Count);
                }
            }
        }

        /// <summary>
        /// The 24-bit variants pass the caller's byte stride through, as locked 24-bit rows may be
        /// padded.
        /// </summary>
        private static unsafe void DrawImage24BitStretch1X(byte* pScrMem, int ScrMemWidth, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight) => DrawImageBitScale(1, 1, pScrMem, ScrMemWidth, 3, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
        private static unsafe void DrawImage24BitCompress2X(byte* pScrMem, int ScrMemWidth, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight) => DrawImageBitScale(2, 2, pScrMem, ScrMemWidth, 3, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
        private static unsafe void DrawImage24BitCompress3X(byte* pScrMem, int ScrMemWidth, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight) => DrawImageBitScale(3, 3, pScrMem, ScrMemWidth, 3, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
        private static unsafe void DrawImage24BitCompress4X(byte* pScrMem, int ScrMemWidth, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight) => DrawImageBitScale(4, 4, pScrMem, ScrMemWidth, 3, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
        /// <summary>
        /// The 32-bit variants derive the stride as ScrWidth*4 bytes, so their source rows must be
        /// packed with no padding.
        /// </summary>
        private static unsafe void DrawImage32BitStretch1X(uint* pScrMem, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight) => DrawImageBitScale(1, 1, (byte*)pScrMem, ScrWidth * 4L, 4, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
        private static unsafe void DrawImage32BitCompress2X(uint* pScrMem, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight) => DrawImageBitScale(2, 2, (byte*)pScrMem, ScrWidth * 4L, 4, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
        private static unsafe void DrawImage32BitCompress3X(uint* pScrMem, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight) => DrawImageBitScale(3, 3, (byte*)pScrMem, ScrWidth * 4L, 4, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
        private static unsafe void DrawImage32BitCompress4X(uint* pScrMem, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight) => DrawImageBitScale(4, 4, (byte*)pScrMem, ScrWidth * 4L, 4, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);

        /// <summary>
        /// Overloads without Rect scale the image over the whole buffer.
        /// </summary>
        internal static void DrawImageQualityStretch24Bit(double QualityFactor, int MaxFactor, Bitmap Image, IntPtr Memory, int MemoryWidth, int MemoryHeight) => DrawImageQualityStretch(false, QualityFactor, MaxFactor, Image, Memory, MemoryWidth, MemoryHeight, new Rectangle(0, 0, MemoryWidth, MemoryHeight));
        internal static void DrawImageQualityStretch24Bit(double QualityFactor, int MaxFactor, Bitmap Image, IntPtr Memory, int MemoryWidth, int MemoryHeight, Rectangle Rect) => DrawImageQualityStretch(false, QualityFactor, MaxFactor, Image, Memory, MemoryWidth, MemoryHeight, Rect);
        internal static void DrawImageQualityStretch32Bit(double QualityFactor, int MaxFactor, Bitmap Image, IntPtr Memory, int MemoryWidth, int MemoryHeight) => DrawImageQualityStretch(true, QualityFactor, MaxFactor, Image, Memory, MemoryWidth, MemoryHeight, new Rectangle(0, 0, MemoryWidth, MemoryHeight));
        internal static void DrawImageQualityStretch32Bit(double QualityFactor, int MaxFactor, Bitmap Image, IntPtr Memory, int MemoryWidth, int MemoryHeight, Rectangle Rect) => DrawImageQualityStretch(true, QualityFactor, MaxFactor, Image, Memory, MemoryWidth, MemoryHeight, Rect);

        /// <summary>
        /// Scales Image into Rect of the caller's 32-bit buffer (MemoryWidth pixels a row),
        /// replacing the pixels there. The factor on each axis comes from GetStretchQuality; the
        /// selectors take factors up to 4, above that the scaler is called with them directly.
        /// </summary>
        private static unsafe void DrawImageQualityStretch(bool Alpha, double QualityFactor, int MaxFactor, Bitmap Image, IntPtr Memory, int MemoryWidth, int MemoryHeight, Rectangle Rect)
        {
            // Rect may reach outside the buffer; only its overlap with the buffer is written.
            Rectangle Clip = Rectangle.Intersect(Rect, new Rectangle(0, 0, MemoryWidth, MemoryHeight));
            // Nothing to draw when Rect lies wholly outside the buffer or has no area.
            if (Clip.Width < 1 || Clip.Height < 1)
                return;
            // The factors come from the full Rect size, not the clipped size, so a partly hidden
            // image is sampled as if drawn whole.
            int QualityX = GetStretchQuality(QualityFactor, MaxFactor, Image.Width, Rect.Width);
            int QualityY = GetStretchQuality(QualityFactor, MaxFactor, Image.Height, Rect.Height);
            // Locking in 24bppRgb or 32bppArgb makes GDI+ hand over bytes in the layout the scaler
            // assumes, whatever the image's own format.
            BitmapData Data = Image.LockBits(new Rectangle(0, 0, Image.Width, Image.Height), ImageLockMode.ReadOnly, Alpha ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb);
            byte* pScrMem = (byte*)Data.Scan0;
            // The scaler writes a packed Rect.Width x Rect.Height block, while the caller's buffer
            // has MemoryWidth pixels a row and may clip Rect, so the result goes to a temporary
            // block first.
            uint* pRectMem = (uint*)Module1.malloc((ulong)Rect.Width * (ulong)Rect.Height * 4);
            // When the selector returns false the scaler is called directly with the same factors.
            if (Alpha ? !DrawImage32BitStretch1XCompress4X(QualityX, QualityY, (uint*)pScrMem, Image.Width, Image.Height, pRectMem, Rect.Width, Rect.Height)
                      : !DrawImage24BitStretch1XCompress4X(QualityX, QualityY, pScrMem, Data.Stride, Image.Width, Image.Height, pRectMem, Rect.Width, Rect.Height))
            {
                // Data.Stride is the real row step of the locked bits, padding included.
                DrawImageBitScale(QualityX, QualityY, pScrMem, Data.Stride, Alpha ? 4 : 3, Image.Width, Image.Height, pRectMem, Rect.Width, Rect.Height);
            }
            // The source bits are no longer needed once the temporary block is filled.
            Image.UnlockBits(Data);
            // Copies row by row because the temporary block and the buffer have different row
            // lengths.
            for (int y = Clip.Top; y < Clip.Bottom; ++y)
            {
                // With Rect (-10, 0, 100, 50) and an 80-pixel-wide buffer, Clip is (0, 0, 80, 50);
                // row y copies 80 pixels from offset y*100+10 of the temporary block to offset
                // y*80 of the buffer.
                Buffer.MemoryCopy(pRectMem + (long)(y - Rect.Y) * Rect.Width + (Clip.X - Rect.X), (uint*)Memory + (long)y * MemoryWidth + Clip.X, Clip.Width * 4L, Clip.Width * 4L);
            }
            // The temporary block is freed after every call.
            Module1.free(pRectMem);
        }

        //----------------------------------------
        //+Video frames (YUY2, NV12, RGB32, ARGB32)
        //----------------------------------------

        private static int Clamp(int Value)
        {
            // Keeps each fixed-point channel sum in a byte, e.g. red for Y=235, V=240 is about 434
            // and becomes 255.
            return (Value < 0) ? 0 : ((Value > 255) ? 255 : Value);
        }

        //Pixel (X, Y) of a frame as 0xAARRGGBB; YUV goes through the table of CreateYUVMemory
        private static unsafe uint GetFramePixel(int Format, byte* pSrc, byte* pChroma, long Stride, int X, int Y)
        {
            int Luma, U, V;
            // RGB32 pixels are read whole: little-endian B, G, R, A bytes already form 0xAARRGGBB.
            if (Format == FormatRGB32)
                return ((uint*)(pSrc + Y * Stride))[X];
            if (Format == FormatYUY2)
            {
                // (X & ~1) * 2 is the byte offset of the group holding pixel X; for X=5 the group
                // starts at byte 8.
                byte* p = pSrc + Y * Stride + (X & ~1) * 2;
                // Even X takes Y0 at offset 0, odd X takes Y1 at offset 2; both share the group's
                // U and V.
                Luma = p[(X & 1) * 2];
                U = p[1];
                V = p[3];
            }
            else
            {
                // NV12 chroma rows are half as many as luma rows (Y >> 1) but use the same stride;
                // X & ~1 is the byte offset of the U, V pair covering columns X and X+1.
                byte* p = pChroma + (Y >> 1) * Stride + (X & ~1);
                Luma = pSrc[Y * Stride + X];
                U = p[0];
                V = p[1];
            }
            int* t = (int*)pYUVMemory;
            // Red is Y plus the V term, green Y plus both green terms, blue Y plus the U term; the
            // >>16 drops the 16.16 fraction and alpha is always 255.
            return 0xFF000000u | (uint)(Clamp((t[Luma] + t[256 + V]) >> 16) << 16 | Clamp((t[Luma] + t[512 + U] + t[768 + V]) >> 16) << 8 | Clamp((t[Luma] + t[1024 + U]) >> 16));
        }

        /// <summary>
        /// Draws SrcRect of a frame into DestRect of a 32-bit buffer (DestWidth pixels a row),
        /// clipped to the buffer. Each target pixel is the mean of Factor x Factor bilinear samples
        /// spread over its area. Without Alpha the pixels are replaced and come out opaque; with
        /// Alpha the source is blended over the buffer by its alpha.
        /// </summary>
        private static unsafe void DrawFrame(int Format, bool Alpha, int Factor, byte* pSrc, byte* pChroma, long Stride, int SrcWidth, int SrcHeight, RectangleF SrcRect, uint* pDest, int DestWidth, int DestHeight, RectangleF DestRect)
        {
            // RGB32 never reads the table, so it is filled only before a YUV draw.
            if (Format != FormatRGB32)
                CreateYUVMemory();
            // A target pixel is drawn when its centre x+0.5 lies in [DestRect.X, DestRect.Right).
            // For X=10.3 the first is ceil(9.8)=10; for Right=20.5 the end is ceil(20)=20, so
            // pixel 19 is last. Both ends are also kept inside the buffer.
            int xb = Math.Max(0, (int)Math.Ceiling(DestRect.X - 0.5f)), xe = Math.Min(DestWidth, (int)Math.Ceiling(DestRect.Right - 0.5f));
            int yb = Math.Max(0, (int)Math.Ceiling(DestRect.Y - 0.5f)), ye = Math.Min(DestHeight, (int)Math.Ceiling(DestRect.Bottom - 0.5f));
            // Source pixels per target pixel; 100 source columns over 50 target columns gives 2.
            float ScaleX = SrcRect.Width / DestRect.Width, ScaleY = SrcRect.Height / DestRect.Height;
            // Every sample's four bilinear weights add up to 256*256=65536, so Factor*Factor
            // samples add up to Total; Factor 2 gives 262144.
            long Total = 65536L * Factor * Factor;
            for (int y = yb; y < ye; ++y)
            {
                uint* pRow = pDest + (long)y * DestWidth;
                for (int x = xb; x < xe; ++x)
                {
                    long a = 0, r = 0, g = 0, b = 0;
                    // n walks the sub-sample grid row by row: n % Factor is the sub-column and n /
                    // Factor the sub-row, at offsets (i+0.5)/Factor inside the target pixel.
                    for (int n = 0; n < Factor * Factor; ++n)
                    {
                        //Sample point in source pixels, less half a pixel so that centres fall on whole numbers
                        float fx = SrcRect.X + (x + (n % Factor + 0.5f) / Factor - DestRect.X) * ScaleX - 0.5f;
                        // With SrcRect at 0 and ScaleX 2, Factor 1, x=0 gives fx = 0.5*2 - 0.5 =
                        // 0.5: halfway between source columns 0 and 1.
                        float fy = SrcRect.Y + (y + (n / Factor + 0.5f) / Factor - DestRect.Y) * ScaleY - 0.5f;
                        // Math.Floor, not a cast, so a point just left of the edge such as -0.25
                        // gives x0=-1 and weight 192 toward column 0.
                        int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
                        // Fractions in 1/256 steps, 0 to 255; fx=0.5 gives 128.
                        int wx = (int)((fx - x0) * 256), wy = (int)((fy - y0) * 256);
                        // k picks the four neighbours: bit 0 steps right, bit 1 steps down.
                        for (int k = 0; k < 4; ++k)
                        {
                            // Neighbours outside the frame are clamped to the edge pixel, so
                            // samples near the border repeat the edge rather than reading outside
                            // the frame.
                            int px = Math.Min(Math.Max(x0 + (k & 1), 0), SrcWidth - 1);
                            int py = Math.Min(Math.Max(y0 + (k >> 1), 0), SrcHeight - 1);
                            // The right neighbour weighs wx and the left 256-wx, likewise
                            // downward, so the four weights always total 65536.
                            long w = (((k & 1) != 0) ? wx : 256 - wx) * (((k >> 1) != 0) ? wy : 256 - wy);
                            uint c = GetFramePixel(Format, pSrc, pChroma, Stride, px, py);
                            // Without Alpha every sample counts as alpha 255, so the drawn pixel
                            // is opaque and the source alpha is ignored.
                            a += w * (Alpha ? c >> 24 : 255);
                            r += w * ((c >> 16) & 0xFF);
                            g += w * ((c >> 8) & 0xFF);
                            b += w * (c & 0xFF);
                        }
                    }
                    // Weighted means, truncated to whole values from 0 to 255.
                    uint sa = (uint)(a / Total), sr = (uint)(r / Total), sg = (uint)(g / Total), sb = (uint)(b / Total);
                    // Blends the source over the pixel already in the buffer; without Alpha the
                    // buffer pixel is overwritten.
                    if (Alpha)
                    {
                        uint d = pRow[x], ia = 255 - sa;
                        // Source and buffer colours are mixed by sa/255; sr=255 over dr=0 at
                        // sa=128 gives 128.
                        sr = (sr * sa + ((d >> 16) & 0xFF) * ia) / 255;
                        sg = (sg * sa + ((d >> 8) & 0xFF) * ia) / 255;
                        sb = (sb * sa + (d & 0xFF) * ia) / 255;
                        // Alpha adds up as coverage: sa=128 over da=255 gives 128+127=255, and a
                        // transparent source leaves the buffer alpha unchanged.
                        sa = sa + (d >> 24) * ia / 255;
                    }
                    // Repacks the channels as 0xAARRGGBB over the buffer pixel.
                    pRow[x] = sa << 24 | sr << 16 | sg << 8 | sb;
                }
            }
        }

        //CompressX2 averages 2x2 samples a pixel; the direct draw and every enlargement band
        //(StretchQuality2X-5X) interpolate one bilinear sample, which already fits each band.
        //The tables of Position are not needed: sample points are worked out per pixel.
        //YUY2: SrcMemWidth is the row stride in bytes
        private static unsafe void DrawImageYUY2CompressX2(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatYUY2, false, 2, (byte*)SrcMemory, null, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageYUY2(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatYUY2, false, 1, (byte*)SrcMemory, null, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageYUY2StretchQuality2X(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatYUY2, false, 1, (byte*)SrcMemory, null, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageYUY2StretchQuality3X(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatYUY2, false, 1, (byte*)SrcMemory, null, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageYUY2StretchQuality4X(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatYUY2, false, 1, (byte*)SrcMemory, null, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageYUY2StretchQuality5X(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatYUY2, false, 1, (byte*)SrcMemory, null, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);

        //NV12: a Y plane of SrcSampleHeight rows of SrcSampleMemWidth bytes, then the interleaved UV plane
        private static unsafe void DrawImageNV12CompressX2(JalviRaPosition Position, int SrcSampleMemWidth, int SrcSampleHeight, IntPtr SrcMemory, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatNV12, false, 2, (byte*)SrcMemory, (byte*)SrcMemory + (long)SrcSampleMemWidth * SrcSampleHeight, SrcSampleMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        /// <summary>
        /// The UV plane starts SrcSampleMemWidth*SrcSampleHeight bytes in, e.g. 1920*1088 =
        /// 2,088,960, and is read with the same stride as the Y plane.
        /// </summary>
        private static unsafe void DrawImageNV12(JalviRaPosition Position, int SrcSampleMemWidth, int SrcSampleHeight, IntPtr SrcMemory, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatNV12, false, 1, (byte*)SrcMemory, (byte*)SrcMemory + (long)SrcSampleMemWidth * SrcSampleHeight, SrcSampleMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageNV12StretchQuality2X(JalviRaPosition Position, int SrcSampleMemWidth, int SrcSampleHeight, IntPtr SrcMemory, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatNV12, false, 1, (byte*)SrcMemory, (byte*)SrcMemory + (long)SrcSampleMemWidth * SrcSampleHeight, SrcSampleMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageNV12StretchQuality3X(JalviRaPosition Position, int SrcSampleMemWidth, int SrcSampleHeight, IntPtr SrcMemory, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatNV12, false, 1, (byte*)SrcMemory, (byte*)SrcMemory + (long)SrcSampleMemWidth * SrcSampleHeight, SrcSampleMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageNV12StretchQuality4X(JalviRaPosition Position, int SrcSampleMemWidth, int SrcSampleHeight, IntPtr SrcMemory, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatNV12, false, 1, (byte*)SrcMemory, (byte*)SrcMemory + (long)SrcSampleMemWidth * SrcSampleHeight, SrcSampleMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageNV12StretchQuality5X(JalviRaPosition Position, int SrcSampleMemWidth, int SrcSampleHeight, IntPtr SrcMemory, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatNV12, false, 1, (byte*)SrcMemory, (byte*)SrcMemory + (long)SrcSampleMemWidth * SrcSampleHeight, SrcSampleMemWidth, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);

        //RGB32 and ARGB32: SrcMemWidth counts pixels, as ZendeLorImage.MemoryWidth
        private static unsafe void DrawImageCompressX2(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, false, 2, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        /// <summary>
        /// The stride in bytes is four times the pixel count, e.g. 640 pixels give 2560 bytes.
        /// </summary>
        private static unsafe void DrawImage(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, false, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageStretchQuality2X(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, false, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageStretchQuality3X(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, false, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageStretchQuality4X(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, false, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageStretchQuality5X(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, false, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        /// <summary>
        /// The Alpha variants differ only in passing true, so the frame is blended over the buffer
        /// instead of replacing it.
        /// </summary>
        private static unsafe void DrawImageCompressX2Alpha(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, true, 2, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageAlpha(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, true, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageStretchQuality2XAlpha(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, true, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageStretchQuality3XAlpha(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, true, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageStretchQuality4XAlpha(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, true, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
        private static unsafe void DrawImageStretchQuality5XAlpha(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect) => DrawFrame(FormatRGB32, true, 1, (byte*)SrcMemory, null, SrcMemWidth * 4L, SrcWidth, SrcHeight, SrcRect, (uint*)DestMemory, DestWidth, DestHeight, DestRect);
    }
}
