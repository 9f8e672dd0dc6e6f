/*
 * Colour helpers and pixel routines for a control that paints text into a 32-bit pixel buffer at
 * pMem, with MyMemWidth pixels per row. The GetColorS and GetColorU families offset RGB, replace
 * or clamp channels to 0..255, and return either a Color or the same value packed as 0xAARRGGBB in
 * a uint. GetColorCombineU averages packed colours, and CreateRoundColor fills a three-colour
 * ramp. DrawTextLetterLeftLine and DrawTextLetterCenterLine walk a range of a letter's info
 * entries with a zoomed pen position. They hand glyphs to DrawTextLetterImage and draw guide
 * lines, caret and marker strokes through DrawTextLetterRectangle, which fills a rectangle clipped
 * to Xb..Xe by Yb..Ye.
 */
using System;
using System.Drawing;
using EvreRa;
using System.Drawing.Imaging;

namespace EvreRa
{
    public partial class EvreRaControl : ITDMessage, IDisposable
    {
        /// <summary>
        /// Returns a new array of Count packed colours running from Begin through Middle to End. A
        /// count below 1 gives an empty array. Counts 1 to 3 are filled directly and Factor is
        /// ignored: one entry is Middle, two are Middle and End, and three are Begin, Middle and
        /// End. From 4 up, the first half goes to CreateSinusColor (Begin to Middle) and the rest
        /// to CreateCosinusColor (Middle to End).
        /// </summary>
        protected uint[] CreateRoundColor(int Count, double Factor, Color Begin, Color Middle, Color End)
        {
            if (Count < 1)
            {
                return new uint[0];
            }

            uint[] tColor = new uint[Count];

            if (Count < 4)
            {
                if (Count == 1)
                {
                    tColor[0] = (uint)Middle.ToArgb();
                    return tColor;
                }

                if (Count == 2)
                {
                    tColor[0] = (uint)Middle.ToArgb();
                    tColor[1] = (uint)End.ToArgb();
                    return tColor;
                }

                tColor[0] = (uint)Begin.ToArgb();
                tColor[1] = (uint)Middle.ToArgb();
                tColor[2] = (uint)End.ToArgb();
                return tColor;
            }

            // For Count 7, HalfCount is 3. The first call gets start 0 and length 3, and the
            // second gets start 3 and length 4, so the odd extra entry falls in the Middle-to-End
            // half and the two ranges cover every index once.
            int HalfCount = Count / 2;

            CreateSinusColor(tColor, 0, HalfCount, Factor, Begin, Middle);
            CreateCosinusColor(tColor, HalfCount, Count - HalfCount, Factor, Middle, End);

            return tColor;
        }


        /// <summary>
        /// In-place variant of the overload above: the array's own length plays the role of Count,
        /// with the same 1-, 2- and 3-entry special cases. A null or empty array is left untouched.
        /// </summary>
        protected void CreateRoundColor(uint[] ColorArray, double Factor, Color Begin, Color Middle, Color End)
        {
            if (ColorArray != null)
            {
                int Count = ColorArray.Length;

                if (Count > 0)
                {
                    if (Count < 4)
                    {
                        if (Count == 1)
                        {
                            ColorArray[0] = (uint)Middle.ToArgb();
                            return;
                        }

                        if (Count == 2)
                        {
                            ColorArray[0] = (uint)Middle.ToArgb();
                            ColorArray[1] = (uint)End.ToArgb();
                            return;
                        }

                        ColorArray[0] = (uint)Begin.ToArgb();
                        ColorArray[1] = (uint)Middle.ToArgb();
                        ColorArray[2] = (uint)End.ToArgb();
                        return;
                    }

                    int HalfCount = Count / 2;

                    CreateSinusColor(ColorArray, 0, HalfCount, Factor, Begin, Middle);
                    CreateCosinusColor(ColorArray, HalfCount, Count - HalfCount, Factor, Middle, End);
                }
            }
        }


        /// <summary>
        /// Brightens (positive Add) or darkens (negative Add) every RGB channel by the same amount
        /// and clamps each to 0..255 on its own, so the hue can shift once one channel saturates.
        /// The input alpha is dropped and the result is always opaque. Example: (250, 128, 5) with
        /// Add 10 gives (255, 138, 15); with Add -20 it gives (230, 108, 0).
        /// </summary>
        protected Color GetColorS(Color Color, int Add)
        {
            int blue, red, green;

            red = Color.R + Add;
            green = Color.G + Add;
            blue = Color.B + Add;

            if (red > 255)
            {
                red = 255;
            }
            else if (red < 0)
            {
                red = 0;
            }

            if (green > 255)
            {
                green = 255;
            }
            else if (green < 0)
            {
                green = 0;
            }

            if (blue > 255)
            {
                blue = 255;
            }
            else if (blue < 0)
            {
                blue = 0;
            }


            // Color.FromArgb here is the static method of the type; C# resolves the name that way
            // even though the parameter is also called Color.
            return Color.FromArgb(255, red, green, blue);
        }


        /// <summary>
        /// Same offset and clamp as the Color overload, but the channels are passed as separate
        /// ints; the result is opaque.
        /// </summary>
        protected Color GetColorS(int R, int G, int B, int Add)
        {
            R = Add + R;
            G = Add + G;
            B = Add + B;

            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }

            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }

            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }

            return Color.FromArgb(255, R, G, B);
        }


        /// <summary>
        /// Each channel is clamped to 0..255 so that Color.FromArgb, which rejects values outside
        /// that range, does not throw; alpha is fixed at 255. Example: (300, -4, 90) becomes (255,
        /// 0, 90).
        /// </summary>
        protected Color GetColorS(int R, int G, int B)
        {
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }

            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }

            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }

            return Color.FromArgb(255, R, G, B);
        }


        /// <summary>
        /// Takes a packed 0xAARRGGBB value. In the default unchecked context the cast to int keeps
        /// its 32 bits, and Color.FromArgb(int) unpacks them. The channel offset and clamp then
        /// match the Color overload, and the original alpha byte is discarded.
        /// </summary>
        protected Color GetColorS(uint Color, int Add)
        {
            int blue, red, green;
            Color tColor;

            tColor = System.Drawing.Color.FromArgb((int)Color);
            red = tColor.R + Add;
            green = tColor.G + Add;
            blue = tColor.B + Add;

            if (red > 255)
            {
                red = 255;
            }
            else if (red < 0)
            {
                red = 0;
            }

            if (green > 255)
            {
                green = 255;
            }
            else if (green < 0)
            {
                green = 0;
            }

            if (blue > 255)
            {
                blue = 255;
            }
            else if (blue < 0)
            {
                blue = 0;
            }


            return System.Drawing.Color.FromArgb(255, red, green, blue);
        }


        /// <summary>
        /// Keeps the RGB of Color and sets alpha to Alpha clamped to 0..255. For example, Alpha 300
        /// gives a fully opaque copy and -1 gives a fully transparent one.
        /// </summary>
        protected Color GetColorS(int Alpha, Color Color)
        {
            if (Alpha > 255)
            {
                Alpha = 255;
            }
            else if (Alpha < 0)
            {
                Alpha = 0;
            }

            return Color.FromArgb(Alpha, Color.R, Color.G, Color.B);
        }


        /// <summary>
        /// Same as the overload above, but the base colour arrives packed in a uint and is unpacked
        /// through Color.FromArgb(int) first; its own alpha byte is replaced.
        /// </summary>
        protected Color GetColorS(int Alpha, uint Color)
        {
            Color TempColor;

            if (Alpha > 255)
            {
                Alpha = 255;
            }
            else if (Alpha < 0)
            {
                Alpha = 0;
            }

            TempColor = System.Drawing.Color.FromArgb((int)Color);

            return System.Drawing.Color.FromArgb(Alpha, TempColor.R, TempColor.G, TempColor.B);
        }


        /// <summary>
        /// Unpacks a 0xAARRGGBB value into a Color, alpha included.
        /// </summary>
        protected Color GetColorS(uint Color)
        {
            return System.Drawing.Color.FromArgb((int)Color);
        }


        /// <summary>
        /// Replaces only the alpha channel, clamped to 0..255; gives the same result as
        /// GetColorS(int, Color) with the arguments in the other order.
        /// </summary>
        protected Color GetColorSChangedAlpha(Color Color, int Alpha)
        {
            if (Alpha < 0)
            {
                Alpha = 0;
            }
            else if (Alpha > 255)
            {
                Alpha = 255;
            }

            return Color.FromArgb(Alpha, Color.R, Color.G, Color.B);
        }

        /// <summary>
        /// Replaces only red, clamped to 0..255, and keeps the input's alpha, green and blue. The
        /// Green and Blue variants below follow the same pattern for their own channel.
        /// </summary>
        protected Color GetColorSChangedRed(Color Color, int Red)
        {
            if (Red < 0)
            {
                Red = 0;
            }
            else if (Red > 255)
            {
                Red = 255;
            }

            return Color.FromArgb(Color.A, Red, Color.G, Color.B);
        }

        protected Color GetColorSChangedGreen(Color Color, int Green)
        {
            if (Green < 0)
            {
                Green = 0;
            }
            else if (Green > 255)
            {
                Green = 255;
            }

            return Color.FromArgb(Color.A, Color.R, Green, Color.B);
        }

        protected Color GetColorSChangedBlue(Color Color, int Blue)
        {
            if (Blue < 0)
            {
                Blue = 0;
            }
            else if (Blue > 255)
            {
                Blue = 255;
            }

            return Color.FromArgb(Color.A, Color.R, Color.G, Blue);
        }

        


        /// <summary>
        /// Works like GetColorS(uint, int) but returns a uint: it offsets and clamps RGB, forces
        /// alpha to 255 and repacks through ToArgb. Example: 0x80FF1000 with Add 8 clamps red 263
        /// to 255 and gives green 0x18 and blue 8, returning 0xFFFF1808.
        /// </summary>
        protected uint GetColorU(uint Color, int Add)
        {
            int blue, red, green;
            Color tColor;

            tColor = System.Drawing.Color.FromArgb((int)Color);
            red = tColor.R + Add;
            green = tColor.G + Add;
            blue = tColor.B + Add;

            if (red > 255)
            {
                red = 255;
            }
            else if (red < 0)
            {
                red = 0;
            }

            if (green > 255)
            {
                green = 255;
            }
            else if (green < 0)
            {
                green = 0;
            }

            if (blue > 255)
            {
                blue = 255;
            }
            else if (blue < 0)
            {
                blue = 0;
            }


            tColor = System.Drawing.Color.FromArgb(255, red, green, blue);
            // ToArgb returns a signed int; the cast to uint keeps the same bits, so an opaque
            // colour comes out at 0xFF000000 or above.
            return (uint)tColor.ToArgb();
        }


        /// <summary>
        /// Offsets and clamps separate R, G and B ints and returns the opaque packed value.
        /// </summary>
        protected uint GetColorU(int R, int G, int B, int Add)
        {
            R = Add + R;
            G = Add + G;
            B = Add + B;

            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }

            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }

            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }

            Color tColor = Color.FromArgb(255, R, G, B);
            return (uint)tColor.ToArgb(); ;
        }


        /// <summary>
        /// Clamps separate R, G and B to 0..255 and packs them with alpha 255; for example (-5,
        /// 128, 999) gives 0xFF0080FF.
        /// </summary>
        protected uint GetColorU(int R, int G, int B)
        {
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }

            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }

            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }

            Color tColor = Color.FromArgb(255, R, G, B);
            return (uint)tColor.ToArgb();
        }


        /// <summary>
        /// Packed-result version of GetColorS(Color, int). The parameter is overwritten with the
        /// opaque clamped colour before it is packed.
        /// </summary>
        protected uint GetColorU(Color Color, int Add)
        {
            int blue, red, green;

            red = Color.R + Add;
            green = Color.G + Add;
            blue = Color.B + Add;

            if (red > 255)
            {
                red = 255;
            }
            else if (red < 0)
            {
                red = 0;
            }

            if (green > 255)
            {
                green = 255;
            }
            else if (green < 0)
            {
                green = 0;
            }

            if (blue > 255)
            {
                blue = 255;
            }
            else if (blue < 0)
            {
                blue = 0;
            }


             Color = Color.FromArgb(255, red, green, blue);
            return (uint)Color.ToArgb();
        }

        /// <summary>
        /// Unlike the other overloads, Alpha is not clamped here; Color.FromArgb(int, Color) throws
        /// ArgumentException for a value outside 0..255.
        /// </summary>
        protected uint GetColorU(int Alpha, Color Color)
        {
            Color = Color.FromArgb(Alpha, Color);
            return (uint)Color.ToArgb();
        }

        /// <summary>
        /// Packs a Color as 0xAARRGGBB without changing any channel.
        /// </summary>
        protected uint GetColorU(Color Color)
        {           
            return (uint)Color.ToArgb();
        }

        /// <summary>
        /// Clamps all four channels to 0..255 before packing, so out-of-range input saturates
        /// instead of throwing; for example (256, 1, 2, 3) gives 0xFF010203.
        /// </summary>
        protected uint GetColorUFromARGB(int A, int R, int G, int B)
        {
            if (A > 255)
            {
                A = 255;
            }
            else if (A < 0)
            {
                A = 0;
            }

            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }

            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }

            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }

            Color tColor = Color.FromArgb(A, R, G, B);
            return (uint)tColor.ToArgb();
        }


        /// <summary>
        /// Averages three packed colours channel by channel, rounding down. Each channel is masked
        /// in place, summed, divided by 3 and masked again, which drops the bits the division
        /// pushes below the channel. Example: red bytes 0, 0 and 255 give 85. Green bytes 0x10,
        /// 0x20 and 0x31 sum to 0x6100 in place; 0x6100 / 3 = 0x2055, and masking with 0xFF00
        /// leaves 0x2000, so green is 0x20.
        /// </summary>
        protected uint GetColorCombineU(uint ColorA, uint ColorB, uint ColorC)
        {
            // The alpha sum is done in long, where the 0xFFFF000000L mask keeps only the top byte
            // of each 32-bit value. Three alphas of 255 add up to more than a uint holds; after
            // the division by 3 the result fits in 32 bits again and is cast back.
            return
                (uint)(((ColorA & 0xFFFF000000L)
                + (ColorB & 0xFFFF000000L)
                + (ColorC & 0xFFFF000000L)) / 3) & 0xFF000000u
                |
                ((ColorA & 0x0000FF00u)
                + (ColorB & 0x0000FF00u)
                + (ColorC & 0x0000FF00u)) / 3u & 0xFF00u
                |
                ((ColorA & 0x00FF0000u)
                + (ColorB & 0x00FF0000u)
                + (ColorC & 0x00FF0000u)) / 3u & 0xFF0000u
                |
                ((ColorA & 0x000000FFu)
                + (ColorB & 0x000000FFu)
                + (ColorC & 0x000000FFu)) / 3u & 0xFFu;
        }

        /// <summary>
        /// Averages two packed colours per channel, rounding down. The R, G and B sums share one
        /// uint, so each sum is masked to drop its lowest bit before the common &gt;&gt; 1;
        /// otherwise that bit would fall into the top bit of the channel below. Example: green
        /// bytes 1 and 2 sum to 0x300, masking gives 0x200 and the shift gives green 1, whereas
        /// 0x300 &gt;&gt; 1 would be 0x180 and set bit 7 of blue. Alpha is averaged separately in
        /// long so that two 255 alphas do not overflow.
        /// </summary>
        protected uint GetColorCombineU(uint ColorA, uint ColorB)
        {
            return
                (
                ((ColorA & 0x0000FF00u)
                + (ColorB & 0x0000FF00u) & 0x0001FE00u)
                |
                ((ColorA & 0x00FF0000u)
                + (ColorB & 0x00FF0000u) & 0x01FE0000u)
                |
                ((ColorA & 0x000000FFu)
                + (ColorB & 0x000000FFu) & 0x000001FEu)
                ) >> 1
                |
                (uint)(((ColorA & 0xFFFF000000L)
                + (ColorB & 0xFFFF000000L)) / 2) & 0xFF000000u;
        }

        /// <summary>
        /// Packed-result form of GetColorS(int, uint): keeps the RGB of BaseColor and sets alpha to
        /// Alpha clamped to 0..255.
        /// </summary>
        protected uint GetColorUAlphaBase(int Alpha, uint BaseColor)
        {
            Color tColor;
            Color tBColor = Color.FromArgb((int)BaseColor);

            if (Alpha > 255)
            {
                Alpha = 255;
            }
            else if (Alpha < 0)
            {
                Alpha = 0;
            }

            tColor = Color.FromArgb(Alpha, tBColor.R, tBColor.G, tBColor.B);

            return (uint)tColor.ToArgb();
        }


        /// <summary>
        /// Replaces every pixel that exactly equals OldColor (all 32 bits, alpha included) with
        /// NewColor. It covers rows MyBeginY..MyMaxY-1 and columns MyBeginX..MyMaxX-1 of the buffer
        /// at pMem, so the upper bounds are exclusive. Pixels that differ from OldColor only in
        /// alpha are left unchanged.
        /// </summary>
        protected unsafe void ChangedColor(uint OldColor, uint NewColor)
        {
            int X;
            int Y;
            uint* pM;

            for (Y = MyBeginY; Y < MyMaxY; Y++)
            {
                // Each row holds MyMemWidth pixels of 4 bytes, so row Y starts Y * MyMemWidth * 4
                // bytes after pMem; pM[X] then indexes pixels within that row.
                pM = (uint*)((MyMemWidth * Y) * 4 + (long)pMem);

                for (X = MyBeginX; X < MyMaxX; X++)
                {
                    if (pM[X] == OldColor)
                    {
                        pM[X] = NewColor;
                    }
                }
            }
        }


        /// <summary>
        /// Fills the rectangle at (PosX, PosY) of size Width by Height with TextColor, clipped to
        /// the box Xb..Xe by Yb..Ye; the right and bottom edges are exclusive. Pixels are
        /// overwritten, not blended. Nothing is drawn when either size is below 1 or the rectangle
        /// misses the box.
        /// </summary>
        unsafe void DrawTextLetterRectangle(int PosX, int PosY, int Width, int Height,
            int Xb, int Xe, int Yb, int Ye, uint TextColor)
        {
            int RightX = Width + PosX;

            if (Width < 1 || Height < 1 || RightX <= Xb || PosX >= Xe)
            {
                return;
            }

            int BottomY = Height + PosY;

            if (BottomY <= Yb || PosY >= Ye)
            {
                return;
            }

            // Narrow the clip box to the rectangle. Example: PosX 10 and Width 5 (RightX 15) with
            // Xb 12 and Xe 100 keep Xb at 12 and cut Xe to 15, so columns 12, 13 and 14 are
            // filled.
            if (Xb < PosX)
            {
                Xb = PosX;
            }

            if (Xe > RightX)
            {
                Xe = RightX;
            }

            if (Yb < PosY)
            {
                Yb = PosY;
            }

            if (Ye > BottomY)
            {
                Ye = BottomY;
            }


            int* hMem = (int*)pMem;

            long MWidth = MyMemWidth;

            long f;
            long Ff;
            uint* pM;
            uint* pF;
            int tWidth;
            int b = Xb * 4;

            // Width is reused as the clipped run length and tWidth is that run in bytes, so pF
            // points one past the last pixel filled in the row.
            Width = Xe - Xb;
            tWidth = Width * 4;


            for (f = Yb, Ff = Ye; f < Ff; f++)
            {
                // Byte address of pixel (Xb, f): the row start is f * width * 4, plus Xb * 4.
                pM = (uint*)((f * MWidth) * 4 + b + (long)hMem);
                pF = (uint*)(tWidth + (long)pM);

                // pM moves one uint (4 bytes) per step until it reaches the end pointer pF.
                while (pM < pF)
                {
                    *pM = TextColor;
                    pM++;
                }
            }
        }

        /// <summary>
        /// Uses the same clipping and row walk as DrawTextLetterRectangle, but each pixel's new
        /// value depends on what is already there. A pixel holding SelectBackColor gets
        /// SelectTextColor, and any other pixel gets TextColor. The shape therefore appears in a
        /// second colour wherever it overlaps earlier fills in SelectBackColor, so that background
        /// has to be painted before this call.
        /// </summary>
        unsafe void DrawTextLetterSelectRectangle(int PosX, int PosY, int Width, int Height,
            int Xb, int Xe, int Yb, int Ye, uint TextColor, uint SelectTextColor, uint SelectBackColor)
        {

            int RightX = Width + PosX;

            if (Width < 1 || Height < 1 || RightX <= Xb || PosX >= Xe)
            {
                return;
            }

            int BottomY = Height + PosY;

            if (BottomY <= Yb || PosY >= Ye)
            {
                return;
            }


            if (Xb < PosX)
            {
                Xb = PosX;
            }

            if (Xe > RightX)
            {
                Xe = RightX;
            }

            if (Yb < PosY)
            {
                Yb = PosY;
            }

            if (Ye > BottomY)
            {
                Ye = BottomY;
            }




            int* hMem = (int*)pMem;

            long MWidth = MyMemWidth;

            long f;
            long Ff;
            uint* pM;
            uint* pF;
            int tWidth;
            int b = Xb * 4;

            Width = Xe - Xb;
            tWidth = Width * 4;


            for (f = Yb, Ff = Ye; f < Ff; f++)
            {
                pM = (uint*)((f * MWidth) * 4 + b + (long)hMem);
                pF = (uint*)(tWidth + (long)pM);

                while (pM < pF)
                {
                    // The comparison covers all 32 bits, so a pixel that differs from
                    // SelectBackColor only in alpha still gets TextColor.
                    if (*pM == SelectBackColor)
                    {
                        *pM = SelectTextColor;
                    }
                    else
                    {
                        *pM = TextColor;
                    }

                    pM++;
                }
            }
        }



        /// <summary>
        /// Draws entries Ib..Ie-1 of the letter's info array as one line starting at x TextX. dLeft
        /// sums each entry's BodyWidth in unscaled units and is multiplied by the zoom factor only
        /// where a pixel position is needed, so truncation does not build up along the line.
        /// Letter.pFont is indexed by Code and Letter.pColor by ColorID. Type 3 entries add no
        /// width. Other entries go to DrawTextLetterImage and may get decoration strokes, all
        /// clipped to Xb..Xe by Yb..Ye.
        /// </summary>
        unsafe void DrawTextLetterLeftLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
            double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
        {
            _TDINFOHEADER* pI = (_TDINFOHEADER*)(Ib * sizeof(_TDINFOHEADER) + (long)Letter.pInfo);
            _TDLETTERHEADER* pL;
            _TDFONTHEADER* pFl;
            _TDFONTHEADER* pF = Letter.pFont;
            _TDCOLORHEADER* pC = Letter.pColor;

            bool ShowCaret = Letter.MyShowCaret;
            uint TextColor;
            double dLeft = 0;
            double dOffset;
            int Left;
            int LeftWidth;
            int Bottom;
            int OutWidth;
            int UpWidth;
            int DownWidth;
            int Width;
            int Height;
            int CaretIndex = Letter.MyCaretIndex;
            // Index_B is the last entry of the line; the break glyph and the direction of the type
            // 3 mark depend on it.
            int Index_B = Ie - 1;
            bool ShowSpace = Letter.MyShowSpace;
            bool ShowSeparator = Letter.MyShowSeparator;
            bool ShowNewLine = Letter.MyShowNewLine;

            double dFactor = Letter.MyZoomFactor;

            // Upper lines, middle lines and separator marks are drawn only for cells whose right
            // edge stays within TextX + LineWidth.
            int DisplayRight = TextX + LineWidth;


            //LINE
            if (Letter.MyShowLines)
            {
                // The first guide line lies at TextY + dLineAscent, the reference that glyph TopY
                // values are added to. The second is centred on TextY + LineHeight by moving it up
                // half of MyLineSize. Both span MyDisplayWidth from TextX, and Bottom is only a
                // temporary here.
                DrawTextLetterRectangle(TextX, (int)dLineAscent + TextY, Letter.MyDisplayWidth, Letter.MyLineSize,
                    Xb, Xe, Yb, Ye, Letter.MyLineColor);


                Bottom = Letter.MyLineSize;

                DrawTextLetterRectangle(TextX, TextY - Bottom / 2 + LineHeight, Letter.MyDisplayWidth, Bottom,
                    Xb, Xe, Yb, Ye, Letter.MyLineColor);

            }


            //CARET
            if (ShowCaret)
            {
                // CaretIndex -1 places the caret before the first entry, so here it is drawn only
                // when this call starts at entry 0. Any other index is handled inside the loop.
                // CaretX and CaretY come from the caller and are used as given.
                if (Ib == 0 && CaretIndex == -1)
                {
                    DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight,
                        Xb, Xe, Yb, Ye, (pC + Letter.MyCaretColorID)->Color);
                }
            }


            // Ib and pI are advanced together, so pI always points at entry Ib.
            while (Ib < Ie)
            {
                switch (pI->Type)
                {
                    // Type 3 draws a mark from four MyLineSize-thick strokes: short vertical bars
                    // at Left near the top (Height) and bottom (UpWidth), each with a horizontal
                    // stroke of length DescentWidth. Example: AscentHeight 10, DescentWidth 4 and
                    // MyLineSize 1 give UpWidth = 14 - 1 + Height, the last of 14 rows from
                    // Height. On the last entry the horizontal strokes run right from Left; on
                    // other entries Left moves back by MyLineSize and the strokes run left from
                    // Left - Width.
                    case 3:
                        if (ShowNewLine)
                        {
                            pFl = pF + pI->Code;
                            TextColor = (pC + pI->ColorID)->Color;

                            Width = (int)pFl->DescentWidth;
                            Height = (int)(dLineAscent - pFl->AscentHeight) + TextY;
                            OutWidth = Letter.MyLineSize;
                            UpWidth = (int)(pFl->DescentWidth + pFl->AscentHeight + 0.5)
                                - OutWidth + Height;

                            if (Ib == Index_B)
                            {
                                Left = (int)(dFactor * dLeft) + TextX;
                                DrawTextLetterRectangle(Left, Height, OutWidth, OutWidth + Width,
                                    Xb, Xe, Yb, Ye, TextColor);

                                DownWidth = Letter.MyLineSize;
                                DrawTextLetterRectangle(DownWidth + Left, Height, Width, DownWidth,
                                    Xb, Xe, Yb, Ye, TextColor);
                                DownWidth = Letter.MyLineSize;
                                DrawTextLetterRectangle(Left, UpWidth - Width, DownWidth, DownWidth + Width,
                                    Xb, Xe, Yb, Ye, TextColor);
                                DownWidth = Letter.MyLineSize;
                                DrawTextLetterRectangle(DownWidth + Left, UpWidth, Width, DownWidth,
                                    Xb, Xe, Yb, Ye, TextColor);

                            }
                            else
                            {
                                Left = (int)(dFactor * dLeft) - OutWidth + TextX;
                                DrawTextLetterRectangle(Left, Height, OutWidth, OutWidth + Width,
                                    Xb, Xe, Yb, Ye, TextColor);

                                LeftWidth = Left - Width;
                                DrawTextLetterRectangle(LeftWidth, Height, Width, Letter.MyLineSize,
                                    Xb, Xe, Yb, Ye, TextColor);
                                DownWidth = Letter.MyLineSize;
                                DrawTextLetterRectangle(Left, UpWidth - Width, DownWidth, DownWidth + Width,
                                    Xb, Xe, Yb, Ye, TextColor);
                                DrawTextLetterRectangle(LeftWidth, UpWidth, Width, Letter.MyLineSize,
                                    Xb, Xe, Yb, Ye, TextColor);
                            }

                        }

                        break;

                    // Any other type is drawn as a glyph: Code picks the font and LetterID the
                    // glyph within it. The glyph's LeftX is added before truncation, and the glyph
                    // reaches DrawTextLetterImage only when its columns overlap Xb..Xe; vertical
                    // clipping is left to that call.
                    default:
                        pFl = pF + pI->Code;
                        pL = pFl->pLetter + pI->LetterID;
                        TextColor = (pC + pI->ColorID)->Color;

                        dOffset = dFactor * dLeft;
                        Left = (int)(pL->LeftX + dOffset) + TextX;
                        Width = pL->Width;

                        if (Left + Width > Xb && Left < Xe)
                        {
                            DrawTextLetterImage(pL, Left,
                                (int)(pL->TopY + dLineAscent) + TextY,
                                Width,
                                pL->Height,
                                Xb, Xe, Yb, Ye, TextColor);
                        }

                        // Bottom is reused as the x where this entry's cell starts, and the cell
                        // width below comes from the running total after BodyWidth is added.
                        // Example with zoom 1.5: BodyWidths 10 and then 7 give a cell at 0 of
                        // width 15 and a cell at 15 of width (int)25.5 - 15 = 10, so the cells
                        // meet without gaps.
                        Bottom = (int)dOffset + TextX;
                        dLeft += pL->BodyWidth;

                        // A type 1 entry that is the last entry also gets the font's BreakLetter,
                        // placed just past the advanced pen position; its width is not added to
                        // dLeft.
                        if (pI->Type == 1 && Ib == Index_B)
                        {
                            DrawTextLetterImage(&pFl->BreakLetter,
                                (int)(dFactor * dLeft + pFl->BreakLetter.LeftX) + TextX,
                                (int)(pFl->BreakLetter.TopY + dLineAscent) + TextY,
                                pFl->BreakLetter.Width,
                                pFl->BreakLetter.Height,
                                Xb, Xe, Yb, Ye, TextColor);
                        }

                        Width = (int)(dFactor * dLeft) - Bottom + TextX;

                        if (Bottom + Width > Xb && Bottom < Xe)
                        {
                            Height = (int)(dLineAscent - pFl->AscentHeight) + TextY;

                            //UPPER LINE==============
                            if (Bottom + Width <= DisplayRight)
                            {
                                // The upper and middle lines are bands of height UpperLineTop or
                                // MiddleLineTop whose top sits UpperLineBottom or MiddleLineBottom
                                // above the dLineAscent reference. A height of 0 or less skips the
                                // band.
                                if (pFl->UpperLineTop > 0)
                                {
                                    DrawTextLetterRectangle(Bottom,
                                        (int)(dLineAscent - pFl->UpperLineBottom) + TextY, Width, pFl->UpperLineTop,
                                        Xb, Xe, Yb, Ye, TextColor);
                                }


                                if (pFl->MiddleLineTop > 0)
                                {
                                    DrawTextLetterRectangle(Bottom,
                                        (int)(dLineAscent - pFl->MiddleLineBottom) + TextY, Width, pFl->MiddleLineTop,
                                        Xb, Xe, Yb, Ye, TextColor);
                                }


                                // With ShowSeparator, type 1 cells get a stroke across the top of
                                // the font's ascent and a vertical stroke of DescentWidth height
                                // at the cell's right edge.
                                if (ShowSeparator && pI->Type == 1)
                                {
                                    DrawTextLetterRectangle(Bottom, Height, Width, Letter.MyLineSize,
                                        Xb, Xe, Yb, Ye, TextColor);

                                    OutWidth = Letter.MyLineSize;

                                    DrawTextLetterRectangle(Bottom + Width - OutWidth, Height, OutWidth,
                                        (int)(pFl->DescentWidth), Xb, Xe, Yb, Ye, TextColor);
                                }
                            }

                            //Lower Line==============
                            if (ShowSpace && pI->Type == 2)
                            {
                                // Type 2 cells get a stroke at the top of the font's ascent when
                                // ShowSpace is set; unlike the marks above, this one is not
                                // limited by DisplayRight.
                                DrawTextLetterRectangle(Bottom, Height, Width, Letter.MyLineSize,
                                    Xb, Xe, Yb, Ye, TextColor);
                            }
                        }

                        break;
                }

                // This check runs after every entry of any type, so the caret for CaretIndex n is
                // drawn after entry n's glyph and strokes and ends up on top of them.
                if (ShowCaret && CaretIndex == Ib)
                {
                    DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight,
                        Xb, Xe, Yb, Ye, (pC + Letter.MyCaretColorID)->Color);
                }

                Ib++;
                // Stepping by sizeof(_TDINFOHEADER) bytes moves pI to the next entry, the same as
                // pI++.
                pI = (_TDINFOHEADER*)((long)pI + sizeof(_TDINFOHEADER));

            }


        }


        /// <summary>
        /// Centred form of DrawTextLetterLeftLine. The guide lines are drawn from the original
        /// TextX, and then TextX moves right by half the free width before the entries are drawn.
        /// The per-entry drawing and the caret rules match the left-aligned method.
        /// </summary>
        unsafe void DrawTextLetterCenterLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
            double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
        {
            _TDINFOHEADER* pI = (_TDINFOHEADER*)(Ib * sizeof(_TDINFOHEADER) + (long)Letter.pInfo);
            _TDLETTERHEADER* pL;
            _TDFONTHEADER* pFl;
            _TDFONTHEADER* pF = Letter.pFont;
            _TDCOLORHEADER* pC = Letter.pColor;

            uint TextColor;
            double dLeft = 0;
            double dOffset;
            int Left;
            int LeftWidth;
            int Bottom;
            int OutWidth;
            int UpWidth;
            int DownWidth;
            int Width;
            int Height;

            double dFactor = Letter.MyZoomFactor;
            bool ShowCaret = Letter.MyShowCaret;

            int CaretIndex = Letter.MyCaretIndex;
            int Index_B = Ie - 1;
            bool ShowSpace = Letter.MyShowSpace;
            bool ShowSeparator = Letter.MyShowSeparator;
            bool ShowNewLine = Letter.MyShowNewLine;


            if (Letter.MyShowLines)
            {
                DrawTextLetterRectangle(TextX, (int)dLineAscent + TextY, Letter.MyDisplayWidth, Letter.MyLineSize,
                    Xb, Xe, Yb, Ye, Letter.MyLineColor);


                Bottom = Letter.MyLineSize;

                DrawTextLetterRectangle(TextX, TextY - Bottom / 2 + LineHeight, Letter.MyDisplayWidth, Bottom,
                    Xb, Xe, Yb, Ye, Letter.MyLineColor);

            }


            // Example: MyDisplayWidth 301 and LineWidth 200 move the text 50 pixels right (101 / 2
            // truncated), and a line wider than the display gives a negative shift. DisplayRight
            // uses the shifted TextX, so the decoration limit moves with the text, while CaretX is
            // used as passed in.
            TextX = (Letter.MyDisplayWidth - LineWidth) / 2 + TextX;
            int DisplayRight = TextX + LineWidth;

            if (ShowCaret)
            {
                if (Ib == 0 && CaretIndex == -1)
                {
                    DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight,
                        Xb, Xe, Yb, Ye, (pC + Letter.MyCaretColorID)->Color);
                }
            }



            while (Ib < Ie)
            {
                switch (pI->Type)
                {
                    case 3:
                        if (ShowNewLine)
                        {
                            pFl = pF + pI->Code;
                            TextColor = (pC + pI->ColorID)->Color;

                            Width = (int)pFl->DescentWidth;
                            Height = (int)(dLineAscent - pFl->AscentHeight) + TextY;
                            OutWidth = Letter.MyLineSize;
                            UpWidth = (int)(pFl->DescentWidth + pFl->AscentHeight + 0.5)
                                - OutWidth + Height;

                            if (Ib == Index_B)
                            {
                                Left = (int)(dFactor * dLeft) + TextX;
                                DrawTextLetterRectangle(Left, Height, OutWidth, OutWidth + Width,
                                    Xb, Xe, Yb, Ye, TextColor);

                                DownWidth = Letter.MyLineSize;
                                DrawTextLetterRectangle(DownWidth + Left, Height, Width, DownWidth,
                                    Xb, Xe, Yb, Ye, TextColor);
                                DownWidth = Letter.MyLineSize;
                                DrawTextLetterRectangle(Left, UpWidth - Width, DownWidth, DownWidth + Width,
                                    Xb, Xe, Yb, Ye, TextColor);
                                DownWidth = Letter.MyLineSize;
                                DrawTextLetterRectangle(DownWidth + Left, UpWidth, Width, DownWidth,
                                    Xb, Xe, Yb, Ye, TextColor);

                            }
                            else
                            {
                                Left = (int)(dFactor * dLeft) - OutWidth + TextX;
                                DrawTextLetterRectangle(Left, Height, OutWidth, OutWidth + Width,
                                    Xb, Xe, Yb, Ye, TextColor);

                                LeftWidth = Left - Width;
                                DrawTextLetterRectangle(LeftWidth, Height, Width, Letter.MyLineSize,
                                    Xb, Xe, Yb, Ye, TextColor);
                                DownWidth = Letter.MyLineSize;
                                DrawTextLetterRectangle(Left, UpWidth - Width, DownWidth, DownWidth + Width,
                                    Xb, Xe, Yb, Ye, TextColor);
                                DrawTextLetterRectangle(LeftWidth, UpWidth, Width, Letter.MyLineSize,
                                    Xb, Xe, Yb, Ye, TextColor);
                            }

                        }

                        break;

                    default:
                        pFl = pF + pI->Code;
                        pL = pFl->pLetter + pI->LetterID;
                        TextColor = (pC + pI->ColorID)->Color;

                        dOffset = dFactor * dLeft;
                        Left = (int)(pL->LeftX + dOffset) + TextX;
                        Width = pL->Width;

                        if (Left + Width > Xb && Left < Xe)
                        {
                            DrawTextLetterImage(pL, Left,
                                (int)(pL->TopY + dLineAscent) + TextY,
                                Width,
                                pL->Height,
                                Xb, Xe, Yb, Ye, TextColor);
                        }

                        Bottom = (int)dOffset + TextX;
                        dLeft += pL->BodyWidth;

                        if (pI->Type == 1 && Ib == Index_B)
                        {
                            DrawTextLetterImage(&pFl->BreakLetter,
                                (int)(dFactor * dLeft + pFl->BreakLetter.LeftX) + TextX,
                                (int)(pFl->BreakLetter.TopY + dLineAscent) + TextY,
                                pFl->BreakLetter.Width,
                                pFl->BreakLetter.Height,
                                Xb, Xe, Yb, Ye, TextColor);
                        }

                        Width = (int)(dFactor * dLeft) - Bottom + TextX;

                        if (Bottom + Width > Xb && Bottom < Xe)
                        {
                            Height = (int)(dLineAscent - pFl->AscentHeight) + TextY;

                            //UPPER LINE==============
                            if (Bottom + Width <= DisplayRight)
                            {
                                if (pFl->UpperLineTop > 0)
                                {
                                    DrawTextLetterRectangle(Bottom,
                                        (int)(dLineAscent - pFl->UpperLineBottom) + TextY, Width, pFl->UpperLineTop,
                                        Xb, Xe, Yb, Ye, TextColor);
                                }


                                if (pFl->MiddleLineTop > 0)
                                {
                                    DrawTextLetterRectangle(Bottom,
                                        (int)(dLineAscent - pFl->MiddleLineBottom) + TextY, Width, pFl->MiddleLineTop,
                                        Xb, Xe, Yb, Ye, TextColor);
                                }


                                if (ShowSeparator && pI->Type == 1)
                                {
                                    DrawTextLetterRectangle(Bottom, Height, Width, Letter.MyLineSize,
                                        Xb, Xe, Yb, Ye, TextColor);
                                    OutWidth = Letter.MyLineSize;

                                    DrawTextLetterRectangle(Bottom + Width - OutWidth, Height, OutWidth,
                                        (int)(pFl->DescentWidth), Xb, Xe, Yb, Ye, TextColor);
                                }
                            }

                            //Lower Line==============
                            if (ShowSpace && pI->Type == 2)
                            {
                                DrawTextLetterRectangle(Bottom, Height, Width, Letter.MyLineSize,
                                    Xb, Xe, Yb, Ye, TextColor);
                            }
                        }

                        break;
                }


                if (ShowCaret && CaretIndex == Ib)
                {
                    DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight,
                        Xb, Xe, Yb, Ye, (pC + Letter.MyCaretColorID)->Color);
                }

                Ib++;
                pI = (_TDINFOHEADER*)((long)pI + sizeof(_TDINFOHEADER));
            }

        }
    }

}
