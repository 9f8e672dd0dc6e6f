using System;
using System.Drawing;
using EvreRa;
using Xunit;

namespace Tests
{
    public unsafe class LetterDrawTests
    {
        const int W = 240, H = 120, TextX = 12, TextY = 6;
        const uint White = 0xFFFFFFFF, Red = 0xFFFF0000, Blue = 0xFF0000FF, Green = 0xFF008000;

        // A control bound to a caller's buffer, as a program's subclass would draw.
        class LetterControl : EvreRaControl
        {
            public void Bind(uint* p) { SetClip((IntPtr)p, W, 0, 0, 0, 0, W, H); }
            public void Draw(EvreRaTextLetter l, int x, int y, int w, int h) { DrawTextLetter(l, TextX, TextY, x, y, w, h); }
        }

        static EvreRaTextLetter Letter(string text, EvreRaTextAlignment align)
        {
            var l = new EvreRaTextLetter();
            l.Install(true, true, align, text, new EvreRaFont(FontFamily.GenericSansSerif, 14f), 8, Red, 8, 1000, ' ', 200, 1.0, 1.0);
            return l;
        }

        static uint[] Draw(EvreRaTextLetter l, int x = 0, int y = 0, int w = W, int h = H)
        {
            var buf = new uint[W * H];
            for (int i = 0; i < buf.Length; i++) buf[i] = White;
            fixed (uint* p = buf)
            {
                var c = new LetterControl();
                c.Bind(p);
                c.Draw(l, x, y, w, h);
            }
            return buf;
        }

        // Ink pixels: count inside a rectangle and outside it, and the leftmost inked column.
        static (int In, int Out, int Left) Ink(uint[] buf, Rectangle r, uint back = White)
        {
            int i = 0, o = 0, left = W;
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                    if (buf[y * W + x] != back)
                    {
                        if (r.Contains(x, y)) i++; else o++;
                        if (x < left) left = x;
                    }
            return (i, o, left);
        }

        // The text's area, with a pixel or two for anti-aliased glyph edges.
        static Rectangle Area(EvreRaTextLetter l) => Rectangle.Inflate(new Rectangle(TextX, TextY, l.DisplayWidth, l.DisplayHeight), 2, 2);

        [Fact] // installed text drawn by DrawTextLetter inks its own area only
        public void TextInksItsAreaOnly()
        {
            var l = Letter("Hello world, two rows of text wrap here.", EvreRaTextAlignment.Left);
            var ink = Ink(Draw(l), Area(l));
            Assert.True(ink.In > 50);
            Assert.Equal(0, ink.Out);
        }

        [Fact] // glyph coverage blends the text colour over the pixel: red over white keeps R at 255, G == B
        public void GlyphEdgesBlendTheColourByCoverage()
        {
            var buf = Draw(Letter("Wave", EvreRaTextAlignment.Left));
            bool partial = false;
            foreach (uint c in buf)
            {
                if (c == White) continue;
                Assert.Equal(0xFFu, (c >> 16) & 0xFF);
                Assert.Equal((c >> 8) & 0xFF, c & 0xFF);
                if (c != Red) partial = true;
            }
            Assert.True(partial);
        }

        [Fact] // the draw box clips: nothing changes outside PosX..PosX+Width, PosY..PosY+Height
        public void DrawBoxClipsTheGlyphs()
        {
            var l = Letter("Hello world", EvreRaTextAlignment.Left);
            var box = new Rectangle(TextX + 20, 0, 30, H);
            var ink = Ink(Draw(l, box.X, box.Y, box.Width, box.Height), box);
            Assert.True(ink.In > 0);
            Assert.Equal(0, ink.Out);
        }

        [Fact] // the row walk places a right-aligned row further right than a left-aligned one
        public void RightAlignmentMovesTheRow()
        {
            int left = Ink(Draw(Letter("Hi", EvreRaTextAlignment.Left)), new Rectangle(0, 0, W, H)).Left;
            int right = Ink(Draw(Letter("Hi", EvreRaTextAlignment.Right)), new Rectangle(0, 0, W, H)).Left;
            int center = Ink(Draw(Letter("Hi", EvreRaTextAlignment.Center)), new Rectangle(0, 0, W, H)).Left;
            Assert.True(left < center && center < right, $"{left} {center} {right}");
        }

        [Fact] // a selection lays the select back colour under its cells and draws the text in the select text colour
        public void SelectionDrawsBackAndSelectTextColour()
        {
            var l = Letter("Select me", EvreRaTextAlignment.Left);
            l.SelectBackColor = Blue;
            l.SelectTextColor = White;
            l.ShowSelect = true;
            l.ShowCaret = false; // the caret takes the text colour
            var buf = Draw(l);
            Assert.Contains(Blue, buf);
            Assert.DoesNotContain(Red, buf);
            Assert.Equal(0, Ink(buf, Area(l)).Out);
        }

        [Fact] // a highlight keeps the text's own colour on the highlight colour
        public void HighlightKeepsTheTextColour()
        {
            var l = Letter("Mark", EvreRaTextAlignment.Left);
            l.ShowSelect = true;
            l.SelectHighlightColor = Blue;
            l.AddColor(Green); // a colour change with a selection recolours it and switches it to highlight
            var buf = Draw(l);
            Assert.Contains(Blue, buf);
            Assert.Contains(Green, buf);
        }
    }
}
