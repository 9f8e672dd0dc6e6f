/*
 * Checks EvreRaControl's drawing routines pixel by pixel through a Canvas subclass whose public
 * methods forward to the protected calls. Each canvas pins a uint array and hands its address to
 * SetClip, so every draw lands in that array, and the tests read it back through the x, y indexer.
 * Expected values are worked out from tiny images: channel averages, blends against black and
 * clipped edges.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using EvreRa;
using Xunit;

namespace Tests
{
    // A control bound to its own pixel buffer, reaching the protected drawing as a program's
    // control would.
    public unsafe class ControlTests
    {
        sealed class Canvas : EvreRaControl
        {
            public readonly uint[] Px; readonly GCHandle H; public readonly int W;
            public Canvas(int w, int h, uint fill = 0)
            {
                W = w; Px = new uint[w * h];
                for (int i = 0; i < Px.Length; i++) Px[i] = fill;
                // Pinned so the garbage collector cannot move the array while drawing writes
                // through its raw address.
                H = GCHandle.Alloc(Px, GCHandleType.Pinned);
                SetClip(H.AddrOfPinnedObject(), w, 0, 0, 0, 0, w, h);
            }
            /// <summary>
            /// Row-major: on an 8-wide canvas, (6,5) is index 5 × 8 + 6 = 46.
            /// </summary>
            public uint this[int x, int y] => Px[y * W + x];
            public void Fill(int x, int y, int w, int h, uint c) => FillRectangle(x, y, w, h, c);
            public void FillA(int x, int y, int w, int h, uint c) => FillRectangleAlpha(x, y, w, h, c);
            public void Rect(int x, int y, int w, int h, uint c) => DrawRectangle(x, y, w, h, c);
            public void Ellipse(int x, int y, int w, int h, uint c) => FillEllipse(x, y, w, h, c);
            public void RoundA(int x, int y, int w, int h, int r, uint c) => DrawRectangleRoundAlpha(x, y, w, h, r, r, c);
            public void Select(int x, int y, int w, uint l, uint d) => DrawLineXSelectColorAlpha(x, y, w, l, d);
            public void Thick(int ax, int ay, int bx, int by, int s, uint l, uint d) => DrawLineSizeSelectColorAlpha(ax, ay, bx, by, s, l, d);
            public void Img(bool en, int x, int y, int w, int h, EvreRaImage i, int ix, int iy) => DrawImage(en, x, y, w, h, i, ix, iy);
            public void ImgT(EvreRaImage i, int x, int y) => DrawImageTransparent(true, i, x, y);
            public void ImgA(EvreRaImage i, int x, int y) => DrawImageAlpha(true, i, x, y);
            public void Shrink(EvreRaCompressMode m, EvreRaImage i) => DrawImageCompress(false, m, 0, 0, 8, 8, i);
            public void ShrinkFree(int w, int h, EvreRaImage i) => DrawImageCompress(0, 0, w, h, i);
            public void ShrinkRegion(EvreRaCompressMode m, EvreRaImage i) => DrawImageCompressRegion(EvreRaMode.Normal, m, 0, 0, 8, 8, i);
            public void Stretch(Bitmap b) => StretchBitmap(b);
        }

        static EvreRaImage Image(int w, int h, Func<int, int, uint> f)
        {
            var img = new EvreRaImage(w, h, true);
            uint* p = (uint*)img.Memory;
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) p[y * w + x] = f(x, y);
            return img;
        }

        [Fact] // shapes with clipping
        public void FillAndFrameClipToTheBuffer()
        {
            var c = new Canvas(8, 8);
            // The 5 × 5 square from (-2,-2) spans -2 to 2 on both axes; clipping keeps 0 to 2, so
            // (2,2) is red and (3,3) is untouched.
            c.Fill(-2, -2, 5, 5, 0xFFFF0000);
            Assert.Equal(0xFFFF0000, c[2, 2]); Assert.Equal(0u, c[3, 3]);
            c.Rect(3, 3, 4, 3, 0xFF00FF00);
            // The outline runs from x 3 to 6 and y 3 to 5: (6,5) is a corner, (3,4) the left edge
            // and (4,4) the unpainted inside.
            Assert.Equal(0xFF00FF00, c[6, 5]); Assert.Equal(0xFF00FF00, c[3, 4]); Assert.Equal(0u, c[4, 4]);
        }

        [Fact]
        public void AlphaFillBlendsByTheColoursTopByteAndKeepsTheDestinationAlpha()
        {
            var c = new Canvas(4, 4, 0xFF000000);
            c.FillA(0, 0, 4, 4, 0x80FFFFFF);
            // Alpha 0x80 of white over black gives 0x80 in each channel, and the top byte stays
            // the destination's 0xFF; alpha 0 then changes nothing.
            Assert.Equal(0xFF808080, c[1, 1]);
            c.FillA(0, 0, 4, 4, 0x00123456);
            Assert.Equal(0xFF808080, c[1, 1]);
        }

        [Theory] // the wide branch runs FillEllipseWidth, the tall one FillEllipseHeight
        [InlineData(20, 10)]
        [InlineData(10, 20)]
        public void FilledEllipseCoversItsCentreNotItsCorners(int w, int h)
        {
            var c = new Canvas(24, 24);
            c.Ellipse(0, 0, w, h, 0xFF0000FF);
            Assert.Equal(0xFF0000FFu, c[w / 2, h / 2]); Assert.Equal(0xFF0000FFu, c[w / 2, 0]);
            Assert.Equal(0u, c[0, 0]); Assert.Equal(0u, c[w - 1, h - 1]);
        }

        [Fact]
        public void BlendedRoundRectangleIsSymmetricAndLeavesTheCornerOpen()
        {
            var c = new Canvas(20, 20);
            c.RoundA(0, 0, 20, 20, 6, 0xFFFFFFFF);
            // Drawn pixels keep the canvas's zero top byte, so white reads as 0x00FFFFFF, and the
            // rounded corner leaves (0,0) empty.
            Assert.Equal(0u, c[0, 0]); Assert.Equal(0x00FFFFFFu, c[10, 0]); Assert.Equal(0x00FFFFFFu, c[0, 10]);
            int set = 0;
            for (int y = 0; y < 20; y++) for (int x = 0; x < 20; x++)
            {
                Assert.Equal(c[x, y], c[19 - x, y]); Assert.Equal(c[x, y], c[x, 19 - y]);
                if (c[x, y] != 0) set++;
            }
            // A square one-pixel frame of side 20 has 76 pixels; rounding the corners removes
            // some, so the count falls between 40 and 100.
            Assert.True(set > 40 && set < 100, "a one-pixel outline");
        }

        [Fact]
        public void SelectColourPutsDarkOnLightPixelsAndLightOnDarkOnes()
        {
            var c = new Canvas(2, 1);
            c.Px[0] = 0xFFFFFFFF;
            c.Select(0, 0, 2, 0xFFFF0000, 0xFF0000FF);
            // Pixel 0 is white and gets the dark colour; pixel 1 is zero and gets the light one,
            // keeping its top byte of 0.
            Assert.Equal(0xFF0000FFu, c[0, 0]); Assert.Equal(0x00FF0000u, c[1, 0]);
        }

        [Fact]
        public void ThickLineCoversItsPathToItsSize()
        {
            var c = new Canvas(20, 20);
            c.Thick(2, 10, 17, 10, 5, 0xFFFF0000, 0xFF0000FF);
            // A size of 5 around y 10 covers rows 8 to 12, so rows 5 and 15 stay empty.
            Assert.Equal(0x00FF0000u, c[10, 8]); Assert.Equal(0x00FF0000u, c[10, 12]);
            Assert.Equal(0u, c[10, 5]); Assert.Equal(0u, c[10, 15]);
        }

        [Fact] // 1:1 images, transparent, alpha, disabled
        public void ImagePartsCopyBlendAndGreyOut()
        {
            var img = Image(4, 4, (x, y) => x == 0 ? 0x80FF0000u : 0xFF00FF00u);
            var c = new Canvas(6, 6, 0xFF000000);
            // Draws the 3 × 3 part starting at image (1,1) onto canvas (4,4). Only canvas columns
            // and rows 4 and 5 exist, so (5,5) takes image (2,2), which is green, and (3,3) stays
            // black.
            c.Img(true, 4, 4, 3, 3, img, 1, 1);
            Assert.Equal(0xFF00FF00u, c[5, 5]); Assert.Equal(0xFF000000u, c[3, 3]);
            c = new Canvas(6, 6, 0xFF000000);
            c.ImgT(img, 0, 0);
            Assert.Equal(0xFF000000u, c[0, 0]); Assert.Equal(0xFF00FF00u, c[1, 0]);
            c.ImgA(img, 0, 0);
            // Half-alpha red over black gives 0xFF × 0x80 / 255 = 0x80 in red, so the result is
            // 0xFF800000.
            Assert.Equal(0xFF800000u, c[0, 0]);
            c = new Canvas(6, 6, 0xFF000000);
            c.Img(false, 0, 0, 4, 4, img, 0, 0);
            uint g = c[1, 1];
            Assert.Equal(g & 0xFF, (g >> 8) & 0xFF); Assert.Equal(g & 0xFF, (g >> 16) & 0xFF);
            // 255 × 587 / 1000 is 149 in integer division.
            Assert.Equal(255u * 587 / 1000, g & 0xFF); // the grey of green
        }

        [Fact] // shrink by a factor, to a free size, and StretchBitmap
        public void CompressAveragesBlocks()
        {
            var img = Image(4, 4, (x, y) => 0xFF000000u | (uint)(x * 40 + y * 10));
            var c = new Canvas(8, 8);
            c.Shrink(EvreRaCompressMode.x2, img);
            // Blue is x × 40 + y × 10. The top-left 2 × 2 block holds 0, 40, 10 and 50, averaging
            // 25, and the next block holds 80, 120, 90 and 130, averaging 105; the 4 × 4 image
            // halves to 2 × 2, so (2,0) stays empty.
            Assert.Equal(0xFF000000u | (0 + 40 + 10 + 50) / 4, c[0, 0]);
            Assert.Equal(0xFF000000u | (80 + 120 + 90 + 130) / 4, c[1, 0]);
            Assert.Equal(0u, c[2, 0]);
            var f = new Canvas(8, 8);
            f.ShrinkFree(2, 2, img);
            Assert.Equal(c[1, 0], f[1, 0]); Assert.Equal(c[0, 1], f[0, 1]);
            var r = new Canvas(8, 8); // x1 draws the image unscaled
            r.ShrinkRegion(EvreRaCompressMode.x1, img);
            // Unscaled, canvas (1,1) is image (1,1), so 40 + 10 = 50, and (5,5) lies past the 4 ×
            // 4 image.
            Assert.Equal(0xFF000000u | 40 + 10, r[1, 1]); Assert.Equal(0u, r[5, 5]);
        }

        [Fact]
        public void StretchBitmapRepeatsPixelsOfA24BitBitmap()
        {
            using (var b = new Bitmap(2, 2, PixelFormat.Format24bppRgb))
            {
                b.SetPixel(0, 0, Color.Red); b.SetPixel(1, 0, Color.Lime);
                b.SetPixel(0, 1, Color.Blue); b.SetPixel(1, 1, Color.White);
                var c = new Canvas(4, 4);
                c.Stretch(b);
                // Each source pixel fills a 2 × 2 block: (1,1) comes from red (0,0) and (2,0) from
                // lime (1,0), and the 24-bit colours come out with alpha 0xFF.
                Assert.Equal(0xFFFF0000u, c[1, 1]); Assert.Equal(0xFF00FF00u, c[2, 0]);
                Assert.Equal(0xFF0000FFu, c[0, 3]); Assert.Equal(0xFFFFFFFFu, c[3, 3]);
            }
        }
    }
}
