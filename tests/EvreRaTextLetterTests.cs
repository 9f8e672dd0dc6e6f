/*
 * Tests an editable text control: each test installs one string in one font and colour, edits it
 * through insert calls and simulated mouse presses, and checks the caret, selection, row layout,
 * colour and font runs, undo and redo, and limit errors. Text turns the bit-packed font and letter
 * IDs from GetMemoryCompress back into a plain string, so edits can be compared as text. The last
 * two tests check font metrics and an image-width helper. The assembly attribute makes every test
 * class in the assembly run one at a time.
 */
using System;
using System.Drawing;
using System.Linq;
using EvreRa;
using Xunit;

// libgdiplus's text (pango, fontconfig) is not safe across threads: fonts used by test classes
// running side by side corrupt the native heap now and then, so the classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TextLetterTests
    {
        /// <summary>
        /// Colours are packed ARGB with alpha in the top byte; both of these are opaque, unlike the
        /// alpha-zero value that AddColor refuses in the limits test.
        /// </summary>
        const uint Black = 0xFF000000, Red = 0xFFFF0000;
        /// <summary>
        /// Shared by every test here; FontMetricsFromTheFamily checks its metrics against the
        /// family's design units.
        /// </summary>
        static readonly EvreRaFont Sans = new EvreRaFont(FontFamily.GenericSansSerif, 16f, GraphicsUnit.Pixel);

        /// <summary>
        /// Max goes straight through to Install; the limits test shows it caps the letter count,
        /// since with Max 2 a third letter is refused.
        /// </summary>
        static EvreRaTextLetter Letter(string Text, int Max = 1000)
        {
            var l = new EvreRaTextLetter();
            l.Install(false, false, EvreRaTextAlignment.Left, Text, Sans, 8, Black, 8, Max, '-', 1000, 1.0, 1.0);
            return l;
        }

        // The text back from the packed IDs of GetMemoryCompress.
        static string Text(EvreRaTextLetter l)
        {
            // Each letter's font ID and letter ID are stored at bit widths just wide enough for
            // the font count and the longest per-font letter table. For "Hello world" in one font,
            // fb is 0, so every font ID reads as 0, and the table "Helo wrd" has 8 entries, so lb
            // is 3.
            var m = l.GetMemoryCompress();
            // An empty text returns at once, before any bit width is worked out from the tables.
            if (m.LetterCount == 0) return "";
            int fb = Bits(m.FontArray.Length), lb = Bits(m.FontLetterArray.Max(a => a.Length));
            return new string(Enumerable.Range(0, m.LetterCount).Select(i => m.FontLetterArray[Get(m.FontIDArray, fb, i)][Get(m.LetterIDArray, lb, i)]).ToArray());
        }
        /// <summary>
        /// Ceiling of log2 n; 0 or 1 entries need no bits. For example, 8 gives 3 and 9 gives 4,
        /// since log2 9 is about 3.17.
        /// </summary>
        static int Bits(int n) { return n <= 1 ? 0 : (int)Math.Ceiling(Math.Log(n, 2)); }
        static int Get(byte[] a, int bits, int i)
        {
            // Reads a value of the given width least significant bit first. Bit k of the stream is
            // bit k & 7 of byte k >> 3; with bits 3 and i 2 it takes bits 6 and 7 of byte 0 and
            // bit 0 of byte 1.
            return Enumerable.Range(0, bits).Sum(b => (a[(i * bits + b) >> 3] >> ((i * bits + b) & 7) & 1) << b);
        }
        /// <summary>
        /// A press and release at one point moves the caret and leaves no selection.
        /// </summary>
        static void Click(EvreRaTextLetter l, int x, int y) { l.MouseDown(x, y); l.MouseUp(false, x, y); }
        /// <summary>
        /// A press, one move and a release select the letters between x0 and x1 on row y.
        /// </summary>
        static void Drag(EvreRaTextLetter l, int x0, int x1, int y) { l.MouseDown(x0, y); l.MouseMove(x1, y, 2); l.MouseUp(false, x1, y); }

        [Fact]
        public void InstallInsertAndReadBack()
        {
            var l = Letter("Hello");
            Assert.True(l.InsertText(" world"));
            Assert.Equal("Hello world", Text(l));
            // CaretIndex is the index of the letter left of the caret, so after 11 letters it is
            // 10; the mouse test shows -1 for a caret before the first letter.
            Assert.Equal(10, l.CaretIndex);
            Assert.True(l.CaretX > 0 && l.CaretHeight > 0);
            var m = l.GetMemory(false);
            Assert.Equal(11, m.LetterCount);
            Assert.Equal(Black, m.ColorArray.Single());
            // The font's letter table holds each distinct character once, in the order it first
            // appears: H, e, l, o, space, w, r, d.
            Assert.Equal("Helo wrd", new string(m.FontLetterArray.Single()));
        }

        [Fact]
        public void RowsBreakAtTheTextWidthAndAtNewLines()
        {
            var l = Letter("aaa bbb ccc");
            // Height of one row, because the text fits on one line before the width is narrowed.
            int Row = l.DisplayHeight;
            // A width of the widest word leaves room for one word per row, so three words make
            // three rows, with up to a pixel of leeway per row.
            Assert.True(l.SetTextWidth(l.WordMaxWidth));
            Assert.InRange(l.DisplayHeight, 3 * Row, 3 * Row + 3);
            Assert.Equal(l.WordMaxWidth, l.DisplayWidth);
            // The caret is at the end, so the line break adds a fourth, empty row and puts the
            // caret at x 0.
            l.InsertText("\r\n");
            Assert.Equal(0, l.CaretX);
            Assert.InRange(l.DisplayHeight, 4 * Row, 4 * Row + 4);
        }

        [Fact]
        public void CaretAndSelectionByMouse()
        {
            var l = Letter("WWW");
            // After Install the caret sits after the last of three equal letters, so w is one
            // letter's width and y is mid-row.
            int w = l.CaretX / 3, y = l.CaretHeight / 2;
            Click(l, 1, y);
            Assert.Equal(-1, l.CaretIndex);
            // At 1.4 letter widths the nearest boundary is after the first letter, so the index is
            // 0 and CaretX is about w.
            Click(l, w * 14 / 10, y);
            Assert.Equal(0, l.CaretIndex);
            Assert.InRange(l.CaretX, w - 1, w + 1);
            // A point past the end of the text puts the caret after the last letter.
            Click(l, 500, 500);
            Assert.Equal(2, l.CaretIndex);
            Drag(l, 1, w * 2, y);
            Assert.Equal(new[] { 0, 2 }, new[] { l.SelectIndex, l.SelectCount });
            // A one-pixel drag crosses no letter boundary, and the new press drops the earlier
            // selection, so nothing is selected.
            l.MouseDown(1, y); l.MouseMove(2, y, 2); l.MouseUp(false, 2, y);
            Assert.Equal(0, l.SelectCount);
        }

        [Fact]
        public void ColourOfARunAndItsUndo()
        {
            var l = Letter("abcd");
            // Drags across the first half of the text at y 1, just inside the first row; the later
            // FindColor check shows that this selects two letters.
            Drag(l, 1, l.CaretX / 2, 1);
            // Colours the selection and adds a second entry to the colour table.
            var red = l.AddColor(Red);
            Assert.Equal(2, l.ColorCount);
            Click(l, 500, 1);
            // After the click has cleared the selection, FindColor selects the red run again.
            Assert.True(l.FindColor(red));
            Assert.Equal(new[] { 0, 2 }, new[] { l.SelectIndex, l.SelectCount });
            // Undoing the colour also removes its table entry, and redoing restores it.
            Assert.True(l.RestoreBackward());
            Assert.Equal(1, l.ColorCount);
            Assert.True(l.RestoreForward());
            Assert.Equal(2, l.ColorCount);
        }

        [Fact]
        public void FontOfARunAndItsUndo()
        {
            var l = Letter("abcd");
            Drag(l, 1, l.CaretX / 2, 1);
            var bold = l.AddFont(new EvreRaFont(FontFamily.GenericSansSerif, 16f, FontStyle.Bold, GraphicsUnit.Pixel));
            Assert.Equal(2, l.FontCount);
            // DeleteFont refuses the bold font here; the undo steps that follow are still those of
            // AddFont.
            Assert.False(l.DeleteFont(bold));
            Assert.True(l.RestoreBackward());
            Assert.Equal(1, l.FontCount);
            // Text resolves letters through each font's own table, so the string is the same
            // before and after the font change.
            Assert.Equal("abcd", Text(l));
            Assert.True(l.RestoreForward());
            Assert.Equal(2, l.FontCount);
        }

        [Fact]
        public void TypingOverASelectionUndoesStepByStep()
        {
            var l = Letter("Hello");
            Drag(l, 1, l.CaretX / 2, 1);
            string Rest = "Hello".Substring(l.SelectCount);
            Assert.True(l.SelectCount > 1);
            // Typing over a selection records two undo steps: deleting the selected letters and
            // inserting J.
            Assert.True(l.InsertLetter('J'));
            Assert.Equal("J" + Rest, Text(l));
            // The first undo removes J, and the second brings back the deleted letters; two redos
            // replay both.
            Assert.True(l.RestoreBackward());
            Assert.Equal(Rest, Text(l));
            Assert.True(l.RestoreBackward());
            Assert.Equal("Hello", Text(l));
            Assert.True(l.CanRestoreForward && l.RestoreForward() && l.RestoreForward());
            Assert.Equal("J" + Rest, Text(l));
        }

        [Fact]
        public void LimitsAndBadInputReportErrors()
        {
            var l = Letter("ab", Max: 2);
            Assert.False(l.InsertLetter('c'));
            Assert.True(l.IsErrorLetterMax);
            // An alpha-zero colour is refused with a null result and sets the system error, not
            // the letter-limit error.
            Assert.Null(l.AddColor(0x00FF0000));
            Assert.True(l.IsErrorSystem);
        }

        [Fact]
        public void FontMetricsFromTheFamily()
        {
            var f = Sans.Family;
            int Em = f.GetEmHeight(FontStyle.Regular);
            // Ascent in pixels is the size times the cell ascent over the em height, rounded up.
            // For example, a 16-pixel font with ascent 1854 on a 2048 em gives 14.48, so 15.
            Assert.Equal(Math.Ceiling(16.0 * f.GetCellAscent(FontStyle.Regular) / Em), Sans.Ascent);
            Assert.Equal(Sans.Ascent + Sans.Descent, Sans.Height);
            Assert.True(Sans.HasHandle);
            Assert.True(Sans.MaxCharWidth >= Sans.AveCharWidth && Sans.AveCharWidth > 0);
        }

        [Fact]
        public unsafe void ImageWidthLessItsBlankEdges()
        {
            using (var b = new Bitmap(10, 4))
            {
                // A white 10 by 4 image with a one-pixel black column at its left edge.
                using (var g = Graphics.FromImage(b)) { g.Clear(Color.White); g.FillRectangle(Brushes.Black, 0, 0, 1, 4); }
                var image = new EvreRaImage(b);
                // That black column is what comes off the width: 10 − 1 = 9, checked to three
                // decimal places.
                Assert.Equal(9.0, EvreRaText.GetImageWidth(image), 3);
                var display = new EvreRaImage(20, 8, true);
                // Fills all 160 = 20 × 8 pixels with opaque blue, one uint per pixel, so any pixel
                // MakeDisplayImage leaves alone stays blue.
                for (int i = 0; i < 160; i++) ((uint*)display.Memory)[i] = 0xFF0000FF;
                EvreRaText.MakeDisplayImage(image, display);
                // The pixel at (12, 4) reads opaque white afterwards, so the image's white area is
                // drawn over the blue there.
                Assert.Equal(0xFFFFFFFFu, TestFiles.Px(display, 12, 4));
            }
        }
    }
}
