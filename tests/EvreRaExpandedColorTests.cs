using System;
using EvreRa;
using Xunit;
using static Tests.TestFiles;

namespace Tests
{
    // Integer zoom, rotation, colour ramps and blend tables.
    public unsafe class ExpandedColorTests
    {
        const uint Red = 0xFFFF0000, Blue = 0xFF0000FF, Black = 0xFF000000, HalfRed = 0x80FF0000;

        static EvreRaImage Image(int w, int h, params uint[] px)
        {
            var img = new EvreRaImage(w, h, true);
            uint* p = (uint*)img.Memory;
            for (int i = 0; i < w * h; i++) p[i] = px.Length == 1 ? px[0] : px[i];
            return img;
        }

        [Fact] // each source pixel becomes Factor x Factor pixels
        public void ExpandedFactorRepeatsEachPixel()
        {
            var dst = Image(10, 10, Black);
            new EvreRaSurface(dst).DrawImageExpandedFactor(3, 1, 1, Image(2, 2, Red, 0xFF00FF00, Blue, 0xFFFFFFFF));
            Assert.Equal(Red, Px(dst, 1, 1));
            Assert.Equal(Red, Px(dst, 3, 3));
            Assert.Equal(0xFF00FF00u, Px(dst, 4, 3));
            Assert.Equal(0xFFFFFFFFu, Px(dst, 6, 6));
            Assert.Equal(Black, Px(dst, 7, 7));
            Assert.Equal(Black, Px(dst, 0, 0));
        }

        [Fact] // the source offset: image pixel ImageX, ImageY lands at PosX, PosY
        public void ExpandedFactorStartsAtTheImageOffset()
        {
            var dst = Image(10, 10, Black);
            new EvreRaSurface(dst).DrawImageExpandedFactor(2, 0, 0, 10, 10, Image(2, 2, Red, 0xFF00FF00, Blue, 0xFFFFFFFF), 1, 0);
            Assert.Equal(0xFF00FF00u, Px(dst, 1, 1));
            Assert.Equal(0xFFFFFFFFu, Px(dst, 0, 2));
            Assert.Equal(Black, Px(dst, 2, 0));
        }

        [Fact] // alpha zoom blends bytes 0-2: (src*a + dst*(255-a))/255
        public void ExpandedFactorAlphaBlends()
        {
            var dst = Image(4, 4, Blue);
            new EvreRaSurface(dst).DrawImageExpandedFactorAlpha(2, 0, 0, Image(1, 1, HalfRed));
            Assert.Equal(0xFF80007Fu, Px(dst, 1, 1));
            Assert.Equal(Blue, Px(dst, 2, 2));
        }

        [Fact] // mask zoom: the mask lies over the image except where it holds the key colour
        public void MaskFactorShowsImageThroughKey()
        {
            const uint Key = 0xFF123456;
            foreach (bool over in new[] { false, true })
            {
                var dst = Image(4, 2, Black);
                new EvreRaSurface(dst).DrawImageAlphaExpandedFactor(over, 2, 0, 0, Image(2, 1, Red, Red), Image(2, 1, Key, Blue), Key);
                Assert.Equal(Red, Px(dst, 1, 1));
                Assert.Equal(Blue, Px(dst, 2, 0));
            }
        }

        [Fact] // a quarter turn moves the top-left pixel to the top-right, fast and quality alike
        public void Rotation90MovesAPixel()
        {
            foreach (bool fast in new[] { true, false })
            {
                var dst = Image(3, 3, 0xFF00FF00);
                var s = new EvreRaSurface(dst);
                var src = Image(3, 3, Red, Black, Black, Black, Black, Black, Black, Black, Black);
                if (fast) s.DrawImageRotationFastOverAR(0, 0, 3, 3, src, 90);
                else s.DrawImageRotationQualityOverAR(0, 0, 3, 3, src, 90);
                Assert.Equal(Red, Px(dst, 2, 0));
                Assert.Equal(Black, Px(dst, 0, 0));
            }
        }

        [Fact] // pixels in the key colour are left out, so the surface shows through
        public void RotationTransparentKeepsTheSurface()
        {
            var dst = Image(3, 3, Blue);
            new EvreRaSurface(dst).DrawImageRotationQualityTransparentAR(0, 0, 3, 3, Image(3, 3, Black), 0, Black);
            Assert.Equal(Blue, Px(dst, 1, 1));
        }

        [Fact] // memory rotation: one byte a pixel is the alpha of Color
        public void MemoryRotationDrawsColorByAlpha()
        {
            var m = new EvreRaMemory(9L, true);
            ((byte*)m.Memory)[0] = 255;
            ((byte*)m.Memory)[4] = 128;
            var dst = Image(3, 3, Black);
            new EvreRaSurface(dst).DrawMemoryRotationFast(0, 0, 3, 3, m, 3, 3, 90, 0xFFFFFFFF);
            Assert.Equal(0xFFFFFFFFu, Px(dst, 2, 0));
            Assert.Equal(0xFF808080u, Px(dst, 1, 1));
            Assert.Equal(Black, Px(dst, 0, 0));
            var clear = Image(3, 3, 0u); // Over composes the alpha of a transparent surface too
            new EvreRaSurface(clear).DrawMemoryRotationFastOver(0, 0, 3, 3, m, 3, 3, 0, 0xFFFFFFFF);
            Assert.Equal(0x80FFFFFFu, Px(clear, 1, 1));
        }

        [Fact] // ramps run from Begin to End; sinus rises early, cosinus late
        public void ColourRampsEndAtTheirColours()
        {
            Assert.Equal(new uint[] { Black, 0xFF404040, 0xFF808080, 0xFFBFBFBF, 0xFFFFFFFF }, EvreRaColor.CreateLiniear(5, Black, 0xFFFFFFFF));
            var sin = EvreRaColor.CreateSinus(5, 1, Black, 0xFFFFFFFF);
            var cos = EvreRaColor.CreateCosinus(5, 1, Black, 0xFFFFFFFF);
            Assert.Equal(Black, sin[0]); Assert.Equal(0xFFFFFFFFu, sin[4]);
            Assert.Equal(Black, cos[0]); Assert.Equal(0xFFFFFFFFu, cos[4]);
            Assert.True(EvreRaColor.GetColorRed(sin[2]) > 0x80 && EvreRaColor.GetColorRed(cos[2]) < 0x80);
            // the Between colour sits at FactorBetween
            Assert.Equal(Red, EvreRaColor.CreateSinus(5, 0, 0.5, Black, Red, 0xFFFFFFFF)[2]);
            // the surface's ramps: a one-entry ramp, and a Middle-to-End part of two entries
            Assert.Equal(new byte[] { 255 }, EvreRaSurface.CreateSinusAlpha(1, 2, 0, 255));
            Assert.Equal(0x40FFFFFFu, EvreRaSurface.CreateSinusColor(10, 1, 0.8, 0x40000000u, 0x40FF0000u, 0x40FFFFFFu)[9]);
        }

        [Fact] // Round rises Begin..Middle over Count/2 entries, then falls to End
        public void RoundRampPeaksAtMiddle()
        {
            var r = EvreRaColor.CreateRound(9, 1, Black, 0xFFFFFFFF, Blue);
            Assert.Equal(Black, r[0]);
            Assert.Equal(0xFFFFFFFFu, r[3]);
            Assert.Equal(0xFFFFFFFFu, r[4]);
            Assert.Equal(Blue, r[8]);
        }

        [Fact] // front colour over a translucent target goes through the tables
        public void FrontColorTablesBlendOverTranslucentTargets()
        {
            var dst = Image(2, 1, Blue, 0x800000FF);
            using (var front = new EvreRaAlphaFrontColor(HalfRed))
                new EvreRaSurface(dst).FillRectangleAlphaFrontColor(0, 0, 2, 1, front);
            Assert.Equal(0xFF80007Fu, Px(dst, 0, 0));
            Assert.Equal(0xC0AA0054u, Px(dst, 1, 0)); // alpha 128+128-64, red 255*128*255/48896
        }

        [Fact] // back colour tables hold the image pixel laid over the back colour
        public void BackColorTablesLayImageOverTheColour()
        {
            var dst = Image(1, 1, 0u);
            using (var back = new EvreRaAlphaBackColor(Blue))
                new EvreRaSurface(dst).DrawImageAlphaBackColor(Image(1, 1, HalfRed), 0, 0, back);
            Assert.Equal(0xFF80007Fu, Px(dst, 0, 0));
        }

        [Fact] // item and alpha colour tables move each channel toward their colour by its alpha
        public void ItemAndAlphaColorTables()
        {
            var dst = Image(2, 1, Black);
            var s = new EvreRaSurface(dst);
            s.DrawLineXItemColor(0, 0, 1, new EvreRaItemColor(128, 255));
            s.DrawLineXAlphaColor(1, 0, 1, new EvreRaAlphaColor(0x80FF0000), new EvreRaAlphaColor(Black));
            Assert.Equal(0xFF808080u, Px(dst, 0, 0));
            Assert.Equal(0xFF800000u, Px(dst, 1, 0));
        }
    }
}
