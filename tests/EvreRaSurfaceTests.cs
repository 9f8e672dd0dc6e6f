/*
 * Exercises EvreRaSurface drawing on EvreRaImage buffers and on a locked Bitmap, checking single
 * pixels through Px and whole areas by counting one colour. Each case is small enough to work out
 * by hand: shapes, clipping at the surface edge, alpha fills, flood fills and byte masks, scaled
 * and one-to-one images, snapshot differences and per-column colour lines.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using EvreRa;
using Xunit;
using static Tests.TestFiles;

namespace Tests
{
    public unsafe class SurfaceTests
    {
        const uint Red = 0xFFFF0000, Blue = 0xFF0000FF, Black = 0xFF000000;

        /// <summary>
        /// Filling with one colour lets a later Count of another colour show exactly how many
        /// pixels a call changed.
        /// </summary>
        static EvreRaImage Image(int w, int h, uint fill)
        {
            var img = new EvreRaImage(w, h, true);
            uint* p = (uint*)img.Memory;
            for (int i = 0; i < w * h; i++) p[i] = fill;
            return img;
        }
        static int Count(EvreRaImage img, uint c)
        {
            int n = 0;
            for (int i = 0; i < img.Width * img.Height; i++) if (((uint*)img.Memory)[i] == c) n++;
            return n;
        }

        [Fact] // shapes on a locked Bitmap: lines, rectangles, ellipses, round rects into its pixels
        public void ShapesReachALockedBitmap()
        {
            using (var bmp = new Bitmap(40, 30, PixelFormat.Format32bppArgb))
            {
                var data = bmp.LockBits(new Rectangle(0, 0, 40, 30), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                // Stride is given in bytes but the surface takes pixels per row, hence the
                // division by 4 for 32-bit pixels.
                var s = new EvreRaSurface(data.Scan0, (uint)(data.Stride / 4), 40, 30);
                s.FillRectangle(0, 0, 40, 30, Black);
                s.DrawLineX(2, 1, 10, Red);
                s.DrawRectangle(2, 4, 8, 6, Blue);
                s.FillEllipse(20, 2, 11, 9, Red);
                s.DrawRectangleRound(2, 15, 20, 12, 4, 4, Blue);
                // UnlockBits comes before GetPixel so that the reads see what the surface wrote
                // into the locked buffer.
                bmp.UnlockBits(data);
                Func<int, int, uint> at = (x, y) => (uint)bmp.GetPixel(x, y).ToArgb();
                // The line starting at x 2 with length 10 ends at column 11. The rectangle's
                // corner (9, 9) is outline and (5, 7) is inside it. The ellipse fills its centre
                // (25, 6) but not its box corner. The rounded rectangle draws its top edge but
                // leaves the cut corner (2, 15).
                Assert.Equal(new[] { Red, Black, Blue, Black, Red, Black, Blue, Black },
                    new[] { at(11, 1), at(12, 1), at(9, 9), at(5, 7), at(25, 6), at(20, 2), at(12, 15), at(2, 15) });
            }
        }

        [Fact]
        public void FillIsClippedToTheSurface()
        {
            var img = Image(10, 10, Black);
            // Clipped to the 10 x 10 surface, the fill keeps columns 0 to 9 and rows 8 to 9: 10 *
            // 2 = 20 pixels.
            new EvreRaSurface(img).FillRectangle(-5, 8, 100, 100, Red);
            Assert.Equal(20, Count(img, Red));
        }

        [Fact]
        public void EllipseOutlineIsClosedAndSymmetric()
        {
            var img = Image(30, 30, Black);
            var s = new EvreRaSurface(img);
            s.DrawEllipse(0, 0, 21, 15, Red);
            for (int y = 0; y < 15; y++)
            {
                int n = 0;
                // Each red pixel must have mirrors at 20 - x and at 14 - y, and each row needs at
                // least two red pixels, so the outline is closed.
                for (int x = 0; x < 21; x++) if (Px(img, x, y) == Red) { n++; Assert.Equal(Red, Px(img, 20 - x, y)); Assert.Equal(Red, Px(img, x, 14 - y)); }
                Assert.True(n >= 2, "row " + y);
            }
            Assert.Equal(Black, Px(img, 10, 7));
            // A tall even-width outline reaches its top and bottom rows.
            img = Image(40, 1200, Black);
            new EvreRaSurface(img).DrawEllipse(0, 0, 40, 1200, Red);
            // Columns 19 and 20 are the two middle columns of the even width 40.
            Assert.Equal(new[] { Red, Red, Red, Red }, new[] { Px(img, 19, 0), Px(img, 20, 0), Px(img, 19, 1199), Px(img, 20, 1199) });
        }

        [Fact]
        public void ThickEllipseRingLeavesTheMiddle()
        {
            var img = Image(40, 40, Black);
            // The ring is 4 pixels thick: on row 15, x 1 and x 3 are red and the centre stays
            // black, while the top edge reaches row 2.
            new EvreRaSurface(img).DrawEllipseSize(0, 0, 40, 30, 4, Red);
            Assert.Equal(Red, Px(img, 1, 15));
            Assert.Equal(Red, Px(img, 3, 15));
            Assert.Equal(Black, Px(img, 20, 15));
            Assert.Equal(Red, Px(img, 20, 2));
        }

        [Fact]
        public void AlphaFillBlendsHalfway()
        {
            var img = Image(4, 4, 0xFF000000);
            new EvreRaSurface(img).FillRectangleAlpha(0, 0, 2, 4, 0x80FF0000);
            // Half-alpha red over black gives 255 * 128 / 255 = 128 (0x80) red; because the fill
            // is 2 wide, column 2 stays black.
            Assert.Equal(0xFF800000u, Px(img, 0, 0));
            Assert.Equal(0xFF000000u, Px(img, 2, 0));
        }

        [Fact]
        public void ThickLineOffTheLeftEdgeStaysInTheSurface()
        {
            // A 20 x 10 surface inside a 40 x 30 image: the image border is a guard band.
            var img = Image(40, 30, Black);
            // The surface starts at image pixel (10, 10) with stride 40 and covers columns 10 to
            // 29 and rows 10 to 19.
            var s = new EvreRaSurface((IntPtr)((uint*)img.Memory + 10 * 40 + 10), 40, 20, 10);
            // The line runs from (19, 9) past the surface's left edge; the loops then check that
            // every image pixel outside the surface is still black.
            s.DrawLineSize(19, 9, -30, 0, 2, Red);
            Assert.True(Count(img, Red) > 20);
            for (int y = 0; y < 30; y++)
                for (int x = 0; x < 40; x++)
                    if (x < 10 || x >= 30 || y < 10 || y >= 20) Assert.Equal(Black, Px(img, x, y));
        }

        [Fact]
        public void FloodFillStopsAtTheBorder()
        {
            var img = Image(20, 20, Black);
            var s = new EvreRaSurface(img);
            s.DrawRectangle(5, 5, 10, 10, Blue);
            Assert.True(s.FillColor(8, 8, Red));
            // The outline spans columns and rows 5 to 14, leaving an 8 x 8 inside of 64 pixels.
            Assert.Equal(64, Count(img, Red));
            Assert.Equal(Black, Px(img, 1, 1));
        }

        [Fact]
        public void FloodFillThroughScatteredDotsKeepsItsQueueInBounds()
        {
            // 35% blue dots: many open spans at once, so the span queue wraps and runs past its
            // wrap point. 8604 is what a plain 4-neighbour flood from the centre reaches.
            var img = Image(120, 120, Black);
            uint seed = 1;
            // A fixed-seed linear congruential generator gives the same dots and the same count on
            // every run; the next line forces the start pixel black so the fill has somewhere to
            // begin.
            for (int i = 0; i < 120 * 120; i++) { seed = seed * 1103515245 + 12345; if ((seed >> 16) % 100 < 35) ((uint*)img.Memory)[i] = Blue; }
            ((uint*)img.Memory)[60 * 120 + 60] = Black;
            Assert.True(new EvreRaSurface(img).FillColor(60, 60, Red));
            Assert.Equal(8604, Count(img, Red));
        }

        [Fact]
        public void MaskFillAndDrawBack()
        {
            var img = Image(6, 4, Black);
            var s = new EvreRaSurface(img);
            s.DrawLineY(3, 0, 4, Blue);
            // The mask is 8 x 6 bytes: the 6 x 4 image plus a one-byte border on every side, so
            // pixel (x, y) sits at (y + 1) * 8 + x + 1.
            var mask = new EvreRaMemory(8 * 6, true);
            byte* m = (byte*)mask.Memory;
            for (int y = 0; y < 4; y++) for (int x = 0; x < 6; x++) if (Px(img, x, y) == Black) m[(y + 1) * 8 + x + 1] = (byte)HitState.IsItemHit;
            long count = 0;
            s.FillMask(mask, 0, 0, ref count);
            // The blue column at x 3 splits the black pixels, so the fill from (0, 0) reaches only
            // columns 0 to 2: 3 * 4 = 12.
            Assert.Equal(12, count);
            s.FillColorMaskEnd(mask, Red);
            Assert.Equal(12, Count(img, Red));
            Assert.Equal(Black, Px(img, 4, 0));

            // This mask has no border, just one byte for each of the 24 pixels.
            var flat = new EvreRaMemory(6 * 4, true);
            // Marks the blue column with 7; the next two calls draw only where the mask holds 7,
            // so the red pixels are kept.
            s.DrawMaskFromColor(flat, Blue, 7);
            s.DrawImageFromMask(Image(6, 4, 0xFF00FF00), flat, 7);
            Assert.Equal(0xFF00FF00u, Px(img, 3, 2));
            Assert.Equal(Red, Px(img, 0, 0));
            s.DrawImageAlphaFromMask(Image(6, 4, 0x40000000), flat, 7);
            // On marked pixels only the alpha byte changes, to 0x40, and the green stays.
            Assert.Equal(0x4000FF00u, Px(img, 3, 2));
            Assert.Equal(Red, Px(img, 0, 0));
        }

        [Fact]
        public void ScaledRegionOutsideTheSurfaceDrawsNothing()
        {
            var img = Image(8, 8, Black);
            // Both target regions lie wholly outside the surface, above it and to its left, so all
            // 64 pixels stay black.
            new EvreRaSurface(img).DrawImageCompressRegion(EvreRaMode.Normal, 0, -20, 8, 10, Image(4, 4, Red), 0, 0, 4, 4);
            new EvreRaSurface(img).DrawImageQualityRegion(EvreRaMode.Normal, -20, 0, 10, 8, Image(4, 4, Red), 0, 0, 4, 4);
            Assert.Equal(64, Count(img, Black));
            var src = Image(4, 4, Red); // x1 draws the image unscaled
            ((uint*)src.Memory)[5] = Blue;
            // Source pixel 5 is (1, 1) of the 4-wide source; with x1 it lands at (1, 1), and
            // nothing reaches past column 3.
            new EvreRaSurface(img).DrawImageCompressRegion(EvreRaMode.Normal, EvreRaCompressMode.x1, 0, 0, 8, 8, src);
            Assert.Equal(new[] { Red, Blue, Red, Black }, new[] { Px(img, 0, 0), Px(img, 1, 1), Px(img, 2, 2), Px(img, 4, 4) });
        }

        [Fact]
        public void ImagesOneToOne()
        {
            var src = Image(4, 4, 0xFF102030);
            ((uint*)src.Memory)[0] = 0x80FFFFFF;
            var img = Image(10, 10, Black);
            var s = new EvreRaSurface(img);
            s.DrawImage(true, src, -2, -2);
            // Drawn at (-2, -2), target (1, 1) takes source (3, 3), and (2, 2) lies past the
            // source's last column.
            Assert.Equal(0xFF102030u, Px(img, 1, 1));
            Assert.Equal(Black, Px(img, 2, 2));
            s.DrawImage(true, 5, 5, 2, 2, src, 0, 0);
            // The 2 x 2 part starting at source (0, 0) is copied as is, keeping its 0x80 alpha.
            Assert.Equal(0x80FFFFFFu, Px(img, 5, 5));
            Assert.Equal(Black, Px(img, 7, 7));
            s.FillRectangle(0, 0, 10, 10, Black);
            s.DrawImageTransparent(true, src, 0, 0);
            // The translucent top-left source pixel is left out here, so the black shows.
            Assert.Equal(Black, Px(img, 0, 0));
            s.DrawImageAlpha(true, 0, 0, 1, 1, src, 0, 0);
            // 0x80 white over black gives 128 on each channel, with alpha 255.
            Assert.Equal(0xFF808080u, Px(img, 0, 0));
            s.DrawImage(false, src, 6, 6);
            uint g = Px(img, 7, 7);
            // With false the pixel comes out grey, with equal channels, instead of the source
            // colour.
            Assert.True((g & 0xFF) == ((g >> 8) & 0xFF) && (g & 0xFF) == ((g >> 16) & 0xFF) && g != 0xFF102030);
        }

        [Fact]
        public void SnapshotRestoresTheDifference()
        {
            var img = Image(8, 8, Black);
            var s = new EvreRaSurface(img);
            var snap = Image(8, 8, Black);
            s.DrawLineX(0, 3, 5, Red);
            // EqualImage counts the 5 line pixels that differ from the all-black snapshot.
            Assert.Equal(5, s.EqualImage(snap, 0, 0));
            var diff = s.MakePixelMemory(snap, 0, 0);
            // Writing the recorded difference back restores the snapshot's pixels, so the count
            // drops to 0 and a second MakePixelMemory returns null.
            s.DrawPixelMemory(diff);
            Assert.Equal(0, s.EqualImage(snap, 0, 0));
            Assert.Null(s.MakePixelMemory(snap, 0, 0));
        }

        [Fact]
        public void ColorLineYTakesOneColourPerColumn()
        {
            var img = Image(6, 4, Black);
            var c = new EvreRaColor(3, Red, Red);
            c.ColorArray[0] = Red; c.ColorArray[1] = Blue; c.ColorArray[2] = Red;
            // Column 1 takes ColorArray[1] (blue) and column 2 takes ColorArray[2] (red) on all 4
            // rows, while column 3 is left alone.
            new EvreRaSurface(img).DrawColorLineY(1, 0, 4, c, 1, 2);
            Assert.Equal(Blue, Px(img, 1, 3));
            Assert.Equal(Red, Px(img, 2, 0));
            Assert.Equal(Black, Px(img, 3, 0));
        }
    }
}
