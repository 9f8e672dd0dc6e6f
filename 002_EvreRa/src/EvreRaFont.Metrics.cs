using System;
using System.Drawing;

namespace EvreRa
{
    public unsafe partial class EvreRaFont
    {
        // Pixels per inch the metrics are given for (a screen DC's LOGPIXELSY).
        internal const float MyDpi = 96f;

        /// <summary>
        /// Takes the font over: a handle from the stand-in's table (it owns a copy of the font),
        /// the style flags, the info string and the text metrics a screen DC would report.
        /// </summary>
        private void SetFont(global::System.Drawing.Font Font)
        {
            Release();
            MyFont = Font;
            MyFontHandle = global::EvreRa.Module1.CreateFontHandle(Font);
            MyItalic = Font.Italic;
            MyUnderline = Font.Underline;
            MyStrikeout = Font.Strikeout;
            MyInfoString = Font.Name + ", " + Font.Size + " " + Font.Unit + ", " + Font.Style;
            // Em-unit values from the family, scaled to the em height in pixels.
            FontFamily Family = Font.FontFamily;
            double Em = GetPixelSize(Font) / Family.GetEmHeight(Font.Style);
            MyAscent = (int)Math.Ceiling(Family.GetCellAscent(Font.Style) * Em);
            MyDescent = (int)Math.Ceiling(Family.GetCellDescent(Font.Style) * Em);
            MyHeight = MyAscent + MyDescent;
            using (Bitmap Image = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(Image))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                // tmAveCharWidth is the width of 'x'; tmMaxCharWidth that of the widest glyph.
                MyAveCharWidth = (int)Math.Round(MeasureWidth(g, "x"));
                MyMaxCharWidth = (int)Math.Ceiling(Math.Max(MeasureWidth(g, "W"), MeasureWidth(g, "M")));
            }
            MyWidth = MyAveCharWidth;
            // The range a TrueType font reports to GDI.
            MyFirstChar = (char)0x20;
            MyLastChar = (char)0xFFFC;
        }

        // The em height in pixels at 96 dpi.
        internal static double GetPixelSize(global::System.Drawing.Font Font)
        {
            if (Font.Unit == GraphicsUnit.Pixel) return Font.Size;
            return Font.SizeInPoints * MyDpi / 72.0;
        }

        private double MeasureWidth(Graphics g, string Text)
        {
            return g.MeasureString(Text, MyFont, PointF.Empty, StringFormat.GenericTypographic).Width * g.DpiX / MyDpi;
        }
    }
}
