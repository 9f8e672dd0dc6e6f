/*
 * Draws lines and color strips into the control's 32-bit pixel buffer pMem, clipped to the
 * half-open rectangle [MyBeginX, MyMaxX) by [MyBeginY, MyMaxY), with MyMemWidth as the row stride
 * in pixels. A selection-line routine adjusts each pixel's contrast, and its thick and two-color
 * forms pick a helper from Size plus the line's vertical extent. Most other methods take a uint[]
 * color table and give each row or column one entry, indexed by its offset from the unclipped
 * start. They then pass each clipped row or column to MemLineX, MemLineXAlpha or MemLineYAlpha, or
 * write pixels straight into memory. The band methods join a table's leading entries, a
 * FillRectangle middle and its trailing entries into one rectangle with table-colored edges.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace EvreRa
{
    public partial class EvreRaControl : ITDMessage, IDisposable
    {
        /// <summary>
        /// Draws a one-pixel line from A to B that stays visible on any background. A pixel whose
        /// R+G+B exceeds 384 is scaled toward black by (255-Alpha)/255; any other pixel is scaled
        /// the same way and then raised by Alpha, toward white. Example with Alpha 128: white 255
        /// becomes 255*127/255 = 127, and black 0 becomes 128. No result exceeds 255, because
        /// channel*Ralpha/255 is at most Ralpha, and Ralpha + Alpha is 255. The fourth byte of each
        /// pixel is not touched.
        /// </summary>
        protected unsafe void DrawLineSelectAlpha(int APosX, int APosY, int BPosX, int BPosY, byte Alpha)
        {　//線引き用Alpha描画関数
            double by, to;
            int max, min, temp, i, j;
            int tempx, tempy;
            byte Ralpha, r, g, b;
            // Rejects the line when both ends lie beyond the same edge of the clip rectangle. A
            // line with one end inside, or with its ends on opposite sides, goes on to clipping
            // below.
            int MaxY = MyMaxY;

            if (APosY >= MaxY && BPosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (APosY < BeginY && BPosY < BeginY) return;

            int MaxX = MyMaxX;
            if (APosX >= MaxX && BPosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (APosX < BeginX && BPosX < BeginX) return;


            uint* pt = pMem;

            // Pixels are 4 bytes each, with byte 0 blue, byte 1 green and byte 2 red, so pixel (x,
            // y) starts (y * Width + x) * 4 bytes into pMem.
            int Width = MyMemWidth;
            Ralpha = (byte)(255 - Alpha);
            // A zero-length line is a single pixel. The early returns above have already put that
            // pixel inside the clip rectangle, so it is written with no further checks.
            if (APosX == BPosX && APosY == BPosY)
            {
                byte* zp;
                zp = (byte*)(((APosY * Width + APosX) * 4) + (byte*)pt);
                r = zp[2];
                g = zp[1];
                b = zp[0];
                if (r + g + b > 384)
                {
                    *((sbyte*)(zp)) = (sbyte)(b * Ralpha / 255);
                    *((sbyte*)(zp + 1)) = (sbyte)(g * Ralpha / 255);
                    *((sbyte*)(zp + 2)) = (sbyte)(r * Ralpha / 255);
                }
                else
                {
                    *((sbyte*)(zp)) = (sbyte)(b * Ralpha / 255 + Alpha);
                    *((sbyte*)(zp + 1)) = (sbyte)(g * Ralpha / 255 + Alpha);
                    *((sbyte*)(zp + 2)) = (sbyte)(r * Ralpha / 255 + Alpha);
                }
            }
            else
            {
                by = BPosX - APosX;
                // by and to are the signed x and y deltas as doubles. The branch walks the axis
                // with the larger extent, so each step plots exactly one pixel and the line has no
                // gaps. In this branch by is never zero, because by = to = 0 was handled as a
                // point.
                to = BPosY - APosY;
                if (Math.Abs(by) >= Math.Abs(to))       // x幅 >= y幅
                {
                    // min and max hold the x range walked from left to right, whichever end of the
                    // line is on the left.
                    if (by > 0)
                    {
                        min = APosX;
                        max = BPosX;
                    }
                    else
                    {
                        min = BPosX;
                        max = APosX;
                    }
                    // tempx is the line's y at the left end and tempy its y at the right end, from
                    // y = APosY + (x - APosX) * to / by. Convert.ToInt32 rounds to nearest, with
                    // ties to even. For a horizontal line both equal APosY, which the early
                    // returns keep inside the clip rows, so the divisions by to below are never
                    // reached when to is zero.
                    tempx = Convert.ToInt32((min - APosX) * to / by) + APosY;
                    tempy = Convert.ToInt32((max - APosX) * to / by) + APosY;
                    BeginY = MyBeginY;
                    // When the right end's y falls outside the clip rows, max is pulled back to
                    // the x where the line crosses row BeginY - 1 or row MaxY, by inverting the
                    // same line equation. The left end gets the same treatment from tempx next.
                    if (tempy < BeginY)
                    {
                        max = Convert.ToInt32((BeginY - APosY - 1) * by / to) + APosX;
                    }
                    MaxY = MyMaxY;
                    if (tempy > MaxY)
                    {
                        max = Convert.ToInt32((MaxY - APosY) * by / to) + APosX;
                    }
                    BeginY = MyBeginY;
                    if (tempx < BeginY)
                    {
                        min = Convert.ToInt32((BeginY - APosY - 1) * by / to) + APosX;
                    }
                    MaxY = MyMaxY;
                    if (tempx > MaxY)
                    {
                        min = Convert.ToInt32((MaxY - APosY) * by / to) + APosX;
                    }
                    // Clamps the x range to columns BeginX through MaxX - 1. After this, min may
                    // exceed max, and then nothing is drawn.
                    BeginX = MyBeginX;
                    if (min < BeginX)
                    {
                        min = BeginX;
                    }
                    MaxX = MyMaxX;
                    if (max >= MaxX)
                    {
                        max = MaxX - 1;
                    }

                    // temp walks the screen x, and j is the same x relative to APosX. Each step
                    // recomputes y from the line equation using j, rather than adding up
                    // increments.
                    temp = min;

                    if (min <= max)
                    {
                        j = min - APosX;
                        do
                        {
                            // Rows are still checked per pixel, because the trimming above works
                            // from rounded crossing points and can leave columns whose y is off
                            // the clip area. Example: A=(0,0) and B=(10,4) give y = round(0.4 *
                            // j), so j = 3 plots row 1 and j = 5 plots row 2.
                            i = Convert.ToInt32(j * to / by) + APosY;
                            if (i >= MyBeginY && i < MyMaxY)
                            {
                                byte* zp;
                                zp = (byte*)(((i * Width + temp) * 4) + (byte*)pt);
                                r = zp[2];
                                g = zp[1];
                                b = zp[0];
                                if (r + g + b > 384)
                                {
                                    *((sbyte*)(zp)) = (sbyte)(b * Ralpha / 255);
                                    *((sbyte*)(zp + 1)) = (sbyte)(g * Ralpha / 255);
                                    *((sbyte*)(zp + 2)) = (sbyte)(r * Ralpha / 255);
                                }
                                else
                                {
                                    *((sbyte*)(zp)) = (sbyte)(b * Ralpha / 255 + Alpha);
                                    *((sbyte*)(zp + 1)) = (sbyte)(g * Ralpha / 255 + Alpha);
                                    *((sbyte*)(zp + 2)) = (sbyte)(r * Ralpha / 255 + Alpha);
                                }
                            }
                            temp++;
                            j++;
                        } while (temp <= max);
                    }
                }
                else       //y幅 > x幅
                {
                    // Here max holds the top row and min the bottom row, whichever end of the line
                    // is higher, so the loop below runs downward from max to min.
                    if (to > 0)
                    {
                        max = APosY;
                        min = BPosY;
                    }
                    else
                    {
                        max = BPosY;
                        min = APosY;
                    }
                    // tempx is the line's x at the top row and tempy its x at the bottom row. A
                    // vertical line gives APosX for both, which the early returns keep inside the
                    // clip columns, so the divisions by by are skipped when by is zero.
                    tempx = Convert.ToInt32((max - APosY) * by / to) + APosX;
                    tempy = Convert.ToInt32((min - APosY) * by / to) + APosX;
                    BeginX = MyBeginX;
                    // If the bottom row's x is outside the clip columns, the bottom row is pulled
                    // up to where the line crosses column BeginX - 1 or column MaxX. The top row
                    // gets the same treatment from tempx next.
                    if (tempy < BeginX)
                    {
                        min = Convert.ToInt32((BeginX - APosX - 1) * to / by) + APosY;
                    }
                    MaxX = MyMaxX;
                    if (tempy > MaxX)
                    {
                        min = Convert.ToInt32((MaxX - APosX) * to / by) + APosY;
                    }
                    BeginX = MyBeginX;
                    if (tempx < BeginX)
                    {
                        max = Convert.ToInt32((BeginX - APosX - 1) * to / by) + APosY;
                    }
                    MaxX = MyMaxX;
                    if (tempx > MaxX)
                    {
                        max = Convert.ToInt32((MaxX - APosX) * to / by) + APosY;
                    }
                    // Clamps the row range to BeginY through MaxY - 1. If max then exceeds min,
                    // nothing is drawn.
                    BeginY = MyBeginY;
                    if (max < BeginY)
                    {
                        max = BeginY;
                    }
                    MaxY = MyMaxY;
                    if (min >= MaxY)
                    {
                        min = MaxY - 1;
                    }

                    if (max <= min)
                    {
                        byte* zp;
                        int PosyWidth, n, k, m;
                        // PosyWidth is the pixel offset of the current row and grows by Width each
                        // step. k is the row relative to APosY, used in the x formula. m counts
                        // the rows left, starting at min - max + 1 so that both end rows are
                        // drawn.
                        PosyWidth = max * Width;
                        k = max - APosY;
                        m = min - max + 1;
                        do
                        {
                            n = Convert.ToInt32(k * by / to) + APosX;
                            // Columns are checked per pixel for the same reason that rows are
                            // checked in the wide branch.
                            if (n >= MyBeginX && n < MyMaxX)
                            {
                                zp = (byte*)(((PosyWidth + n) * 4) + (byte*)pt);
                                r = zp[2];
                                g = zp[1];
                                b = zp[0];
                                if (r + g + b > 384)
                                {
                                    *((sbyte*)(zp)) = (sbyte)(b * Ralpha / 255);
                                    *((sbyte*)(zp + 1)) = (sbyte)(g * Ralpha / 255);
                                    *((sbyte*)(zp + 2)) = (sbyte)(r * Ralpha / 255);
                                }
                                else
                                {
                                    *((sbyte*)(zp)) = (sbyte)(b * Ralpha / 255 + Alpha);
                                    *((sbyte*)(zp + 1)) = (sbyte)(g * Ralpha / 255 + Alpha);
                                    *((sbyte*)(zp + 2)) = (sbyte)(r * Ralpha / 255 + Alpha);
                                }
                            }
                            k++;
                            PosyWidth += Width;
                            m--;
                        } while (m > 0);
                    }
                }
            }
        }


        /// <summary>
        /// Draws a selection line Size pixels thick. A negative Size draws nothing, and a Size of 0
        /// or 1 falls back to the thin line. After the same both-ends-outside rejection, the helper
        /// is chosen from Size plus the vertical extent: over 16000 uses the Array helper, over
        /// 1000 the Large one, and anything else the Small one. Example: Size 5 with |dy| 2000
        /// gives 2005, so the Large helper draws it.
        /// </summary>
        protected void DrawLineSizeSelectAlpha(int APosX, int APosY, int BPosX, int BPosY, int Size, byte Alpha)
        {　//線を太くして描画
            if (Size < 0) return;
            if (Size <= 1) { DrawLineSelectAlpha(APosX, APosY, BPosX, BPosY, Alpha); return; }
            int AbsX, AbsY;

            int MaxY = MyMaxY;
            if (APosY >= MaxY && BPosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (APosY < BeginY && BPosY < BeginY) return;

            int MaxX = MyMaxX;
            if (APosX >= MaxX && BPosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (APosX < BeginX && BPosX < BeginX) return;

            AbsX = Math.Abs(BPosX - APosX);
            AbsY = Math.Abs(BPosY - APosY);
            if (Size + AbsY > 16000)
            {
                DrawLineSizeSelectAlphaArray(APosX, APosY, BPosX, BPosY, Size, Alpha);
            }
            else if (Size + AbsY > 1000)
            {
                DrawLineSizeSelectAlphaLarge(APosX, APosY, BPosX, BPosY, Size, Alpha);
            }
            else
            {
                DrawLineSizeSelectAlphaSmall(APosX, APosY, BPosX, BPosY, Size, Alpha);
            }
        }

        /// <summary>
        /// Two-color counterpart of DrawLineSizeSelectAlpha. It has the same negative-size
        /// rejection, the same thin fallback at Size 0 or 1, the same early rejection and the same
        /// 16000 and 1000 thresholds on Size plus |dy|. It passes LightColor and DarkColor on to
        /// whichever helper it picks.
        /// </summary>
        protected void DrawLineSizeSelectColorAlpha(int APosX, int APosY, int BPosX, int BPosY, int Size, uint LightColor, uint DarkColor)
        {　//２色の線を太くして描画
            if (Size < 0) return;
            if (Size <= 1) { DrawLineSelectColorAlpha(APosX, APosY, BPosX, BPosY, LightColor, DarkColor); return; }
            int AbsX, AbsY;

            int MaxY = MyMaxY;
            if (APosY >= MaxY && BPosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (APosY < BeginY && BPosY < BeginY) return;

            int MaxX = MyMaxX;
            if (APosX >= MaxX && BPosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (APosX < BeginX && BPosX < BeginX) return;

            AbsX = Math.Abs(BPosX - APosX);
            AbsY = Math.Abs(BPosY - APosY);
            if (Size + AbsY > 16000)
            {
                DrawLineSizeSelectColorAlphaArray(APosX, APosY, BPosX, BPosY, Size, LightColor, DarkColor);
            }
            else if (Size + AbsY > 1000)
            {
                DrawLineSizeSelectColorAlphaLarge(APosX, APosY, BPosX, BPosY, Size, LightColor, DarkColor);
            }
            else
            {
                DrawLineSizeSelectColorAlphaSmall(APosX, APosY, BPosX, BPosY, Size, LightColor, DarkColor);
            }
        }




        /// <summary>
        /// Fills Count rows, each Width pixels wide, starting at (PosX, PosY). Row y takes
        /// ColorArray[Index + y - PosY], so the table supplies one color per row, starting from
        /// entry Index. Rows and columns are clipped first, and each clipped row is then passed to
        /// MemLineX.
        /// </summary>
        protected void DrawLineXColorArray(int PosX, int PosY, int Width, uint[] ColorArray, int Index, int Count)
        {　//横線描画(マルチカラー)
            if (Width <= 0 || Count <= 0) return;
            int ii, temp, TempMin, TempMax;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (Count + PosY <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (Width + PosX <= BeginX) return;

            // TempMax becomes the exclusive right end and TempMin the exclusive bottom row, both
            // cut to the clip rectangle. PosX and ii move to the clipped left edge and top row.
            TempMax = Width + PosX;
            if (PosX < BeginX)
            {
                PosX = BeginX;
            }
            if (TempMax > MaxX)
            {
                TempMax = MaxX;
            }
            ii = PosY;
            TempMin = Count + PosY;
            if (PosY < BeginY)
            {
                ii = BeginY;
            }
            if (TempMin > MaxY)
            {
                TempMin = MaxY;
            }
            Width = TempMax - PosX;

            temp = ii;
            if (ii < TempMin)
            {
                // ii is rebased to Index - PosY, so ColorArray[ii + temp] is indexed by the row's
                // offset from the unclipped top. Example: Index 3, PosY 10 and BeginY 12 start at
                // row 12 with entry 5, so rows clipped off above still use up their table entries.
                ii = Index - PosY;
                do
                {
                    MemLineX(PosX, temp, Width, ColorArray[ii + temp]);
                    temp++;
                } while (temp < TempMin);
            }
        }

        /// <summary>
        /// Paints rows of per-row colors through a mask. The area is at most Width columns by
        /// ColorArray.Length rows, both trimmed to the mask's size. A destination pixel gets its
        /// row's color only where the mask pixel at the same offset from (PosX, PosY) is nonzero.
        /// Each mask pixel is read as a whole 32-bit value, so any nonzero byte, alpha included,
        /// lets the color through. Masked-out pixels keep their old value, and colors are stored
        /// whole with no blending.
        /// </summary>
        protected unsafe void DrawLineXColorArray(int PosX, int PosY, int Width, EvreRaImage ImageMask, uint[] ColorArray)
        {　//横線描画(マスクイメージ付きマルチカラー)
            int temp, TempMax, TempMin;
            uint* TempColor, Tempp, Tempm;
            int ii, ij, ik, il, im, In, jj, kk, MemWide;
            int Tall = ColorArray.Length;
            int Wide;
            int IWide = ImageMask.MyWidth, IHeight = ImageMask.MyHeight;
            if (Tall > IHeight)
            {
                Tall = IHeight;
            }
            if (Width > IWide)
            {
                Width = IWide;
            }
            if (Width <= 0 || Tall <= 0) return;
            kk = MyMaxY;
            if (PosY >= kk) return;
            ik = MyBeginY;
            if (PosY + Tall <= ik) return;
            ij = MyMaxX;
            if (PosX >= ij) return;
            ii = MyBeginX;
            if (Width + PosX <= ii) return;
            // After clipping, TempMax is the left column, Wide the exclusive right end, temp the
            // top row and TempMin the exclusive bottom end.
            TempMax = PosX;
            Wide = Width + PosX;
            if (PosX < ii)
            {
                TempMax = ii;
            }
            if (Wide > ij)
            {
                Wide = ij;
            }
            temp = PosY;
            TempMin = PosY + Tall;
            if (PosY < ik)
            {
                temp = ik;
            }
            if (TempMin > kk)
            {
                TempMin = kk;
            }
            // これより下で、TempMax、Wide、TempMinは変更しない。

            Tempp = pMem;
            // MyMemWidth serves as the row stride in pixels for both the destination and the mask,
            // so each row is MyMemWidth * 4 bytes long.
            MemWide = MyMemWidth;
            TempColor = ImageMask.pMem;
            jj = ImageMask.MyMemWidth;

            ij = temp;
            uint* Myp;
            temp -= PosY;
            if (ij < TempMin)
            {
                In = MemWide * 4;
                im = jj * 4;
                // Tempm points at the first clipped destination row. Myp points at the matching
                // mask row, skipping as many rows as were clipped off the top. il equals -PosY, so
                // ColorArray[il + ij] is the entry for the row's offset from PosY.
                Tempm = (uint*)(MemWide * ij * 4 + (byte*)Tempp);
                Myp = (uint*)(temp * jj * 4 + (byte*)TempColor);
                il = temp - ij;
                do
                {
                    uint TempMyColor = ColorArray[il + ij];
                    temp = TempMax;
                    if (TempMax < Wide)
                    {
                        // Maskp starts at the mask column that matches the clipped left edge,
                        // TempMax - PosX, and moves one pixel with each destination column.
                        uint* Maskp = (uint*)((TempMax - PosX) * 4 + (byte*)Myp);
                        do
                        {
                            if (*((int*)(Maskp)) != 0)
                            {
                                *((int*)(Tempm + temp)) = (int)TempMyColor;
                            }
                            temp++;
                            Maskp++;
                        } while (temp < Wide);
                    }
                    // Each row pointer advances by its own byte stride, so the mask and the
                    // destination may have different memory widths.
                    ij++;
                    Myp = (uint*)(im + (byte*)Myp);
                    Tempm = (uint*)(In + (byte*)Tempm);
                } while (ij < TempMin);
            }
        }

        /// <summary>
        /// Same masked per-row painting as the overload above, except that the width is always the
        /// mask's full width rather than one the caller passes. Rows are limited to the shorter of
        /// the color table and the mask height.
        /// </summary>
        protected unsafe void DrawLineXColorArray(int PosX, int PosY, EvreRaImage ImageMask, uint[] ColorArray)
        {　//横線描画(マスクイメージ付き)
            int temp, TempMax, TempMin;
            uint* TempColor, Tempp, Tempm, Myp;
            int ii, ij, ik, kk, In, jj, MemWide;
            int IWide = ImageMask.MyWidth;
            int Tall = ColorArray.Length;
            int Wide;
            int IHeight = ImageMask.MyHeight;
            if (Tall > IHeight)
            {
                Tall = IHeight;
            }
            if (IWide <= 0 || Tall <= 0) return;
            kk = MyMaxY;
            if (PosY >= kk) return;
            ik = MyBeginY;
            if (PosY + Tall <= ik) return;
            ij = MyMaxX;
            if (PosX >= ij) return;
            ii = MyBeginX;
            if (PosX + IWide <= ii) return;
            TempMax = PosX;
            Wide = PosX + IWide;
            if (PosX < ii)
            {
                TempMax = ii;
            }
            if (Wide > ij)
            {
                Wide = ij;
            }
            temp = PosY;
            TempMin = PosY + Tall;
            if (PosY < ik)
            {
                temp = ik;
            }
            if (TempMin > kk)
            {
                TempMin = kk;
            }

            Tempp = pMem;
            MemWide = MyMemWidth;
            TempColor = ImageMask.pMem;
            jj = ImageMask.MyMemWidth;

            // kk is reused as -PosY for table indexing, and ii as the destination row stride in
            // bytes. TempMax, Wide and TempMin keep the clipped bounds as in the overload above.
            ij = temp;
            temp -= PosY;
            if (ij < TempMin)
            {
                ii = MemWide * 4;
                In = jj * 4;
                Tempm = (uint*)(MemWide * ij * 4 + (byte*)Tempp);
                Myp = (uint*)(temp * jj * 4 + (byte*)TempColor);
                kk = temp - ij;
                do
                {
                    uint TempMyColor = ColorArray[kk + ij];
                    temp = TempMax;
                    if (TempMax < Wide)
                    {
                        uint* Maskp = (uint*)((TempMax - PosX) * 4 + (byte*)Myp);
                        do
                        {
                            if (*((int*)(Maskp)) != 0)
                            {
                                *((int*)(Tempm + temp)) = (int)TempMyColor;
                            }
                            temp++;
                            Maskp++;
                        } while (temp < Wide);
                    }
                    ij++;
                    Myp = (uint*)(In + (byte*)Myp);
                    Tempm = (uint*)(ii + (byte*)Tempm);
                } while (ij < TempMin);
            }
        }

        /// <summary>
        /// Uses the table's length as the row count. Row y of the Width-wide band takes
        /// ColorArray[y - PosY], and each clipped row is passed to MemLineX.
        /// </summary>
        protected void DrawLineXColorArray(int PosX, int PosY, int Width, uint[] ColorArray)
        {　//横線描画(テーブル付き)
            int ii;
            int temp, TempMin, TempMax;
            int Tall = ColorArray.Length;
            if (Width <= 0 || Tall <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (PosY + Tall <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (Width + PosX <= BeginX) return;
            TempMax = Width + PosX;
            if (PosX < BeginX)
            {
                PosX = BeginX;
            }
            if (TempMax > MaxX)
            {
                TempMax = MaxX;
            }
            temp = PosY;
            TempMin = PosY + Tall;
            if (PosY < BeginY)
            {
                temp = BeginY;
            }
            if (TempMin > MaxY)
            {
                TempMin = MaxY;
            }
            Width = TempMax - PosX;

            ii = temp;
            if (temp < TempMin)
            {
                // TempMax is reused as -PosY, so the index TempMax + ii is the row's offset from
                // the unclipped top. Example: PosY -2 with BeginY 0 starts drawing at row 0 with
                // entry 2.
                temp -= PosY;
                TempMax = temp - ii;
                do
                {
                    MemLineX(PosX, ii, Width, ColorArray[TempMax + ii]);
                    ii++;
                } while (ii < TempMin);
            }
        }

        /// <summary>
        /// Draws one row per table entry, Width pixels wide, and hands each clipped row with its
        /// color to MemLineXAlpha. TempMax holds the clipped left edge here, and PosX is later
        /// reused as -PosY for indexing.
        /// </summary>
        protected void DrawLineXColorArrayAlpha(int PosX, int PosY, int Width, uint[] ColorArray)
        {　//横線アルファ描画
            int ii, temp, TempMin, TempMax;
            int Tall = ColorArray.Length;
            if (Width <= 0 || Tall <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (PosY + Tall <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (Width + PosX <= BeginX) return;
            TempMax = PosX;
            ii = Width + PosX;
            if (PosX < BeginX)
            {
                TempMax = BeginX;
            }
            if (ii > MaxX)
            {
                ii = MaxX;
            }
            temp = PosY;
            TempMin = PosY + Tall;
            if (PosY < BeginY)
            {
                temp = BeginY;
            }
            if (TempMin > MaxY)
            {
                TempMin = MaxY;
            }
            // Width becomes the clipped span from the left edge in TempMax to the right end held
            // in ii.
            Width = ii - TempMax;

            ii = temp;
            if (temp < TempMin)
            {
                temp -= PosY;
                PosX = temp - ii;
                do
                {
                    MemLineXAlpha(TempMax, ii, Width, ColorArray[PosX + ii]);
                    ii++;
                } while (ii < TempMin);
            }
        }

        /// <summary>
        /// Draws one vertical line per table entry, starting at column PosX, so ColorArray.Length
        /// sets the width and Height sets every column's length. Column x takes ColorArray[x -
        /// PosX]. The clipped columns go to MemLineYAlpha one at a time, all starting at the
        /// clipped top row temp.
        /// </summary>
        protected void DrawLineYColorArrayAlpha(int PosX, int PosY, int Height, uint[] ColorArray)
        {　//縦線アルファ描画
            int ii, temp, TempMin, TempMax;
            int Tall = ColorArray.Length;
            if (Tall <= 0 || Height <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (Height + PosY <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (PosX + Tall <= BeginX) return;
            TempMax = PosX;
            ii = PosX + Tall;
            if (PosX < BeginX)
            {
                TempMax = BeginX;
            }
            if (ii > MaxX)
            {
                ii = MaxX;
            }
            temp = PosY;
            TempMin = Height + PosY;
            if (PosY < BeginY)
            {
                temp = BeginY;
            }
            if (TempMin > MaxY)
            {
                TempMin = MaxY;
            }
            Height = TempMin - temp;

            TempMin = TempMax;
            if (TempMax < ii)
            {
                // These two reassignments leave TempMax equal to -PosX, the offset that turns a
                // screen column into a table index.
                PosX = TempMax - PosX;
                TempMax = PosX - TempMin;
                do
                {
                    MemLineYAlpha(TempMin, temp, Height, ColorArray[TempMax + TempMin]);
                    TempMin++;
                } while (TempMin < ii);
            }
        }


        /// <summary>
        /// Draws a Width by Height band. Its first MyBeginCount rows use entries 0 onward, the rows
        /// between are filled with MyMiddle, and its last MyEndCount rows use the entries after
        /// MyBeginCount, so the band ends at row PosY + Height - 1. Example: BeginCount 3, EndCount
        /// 2 and Height 10 at PosY 0 give table rows 0-2, fill rows 3-7, and table rows 8-9 from
        /// entries 3 and 4.
        /// </summary>
        protected void DrawColorLineX(int PosX, int PosY, int Width, int Height, EvreRaColor Color)
        {　//カラー付き横線(テーブル本体のみ)
            // The top rows are drawn even when Height is smaller than MyBeginCount.
            DrawColorLineX(PosX, PosY, Width, Color, 0, Color.MyBeginCount);
            int BeginCount = Color.MyBeginCount;
            if (Height > BeginCount)
            {
                int temp;
                int Count = Color.MyEndCount;
                // The middle fill is skipped when the two edge runs meet or overlap. When they
                // overlap, the bottom run is drawn last and covers part of the top run.
                if (Height > Count + BeginCount)
                {
                    FillRectangle(PosX, BeginCount + PosY, Width, Height - Count - BeginCount, Color.MyMiddle);
                }
                temp = Color.MyEndCount;
                DrawColorLineX(PosX, PosY - temp + Height, Width, Color, Color.MyBeginCount, temp);
            }
        }

        /// <summary>
        /// Draws Count rows starting at table entry Index, row y taking ColorArray[Index + y -
        /// PosY], and passes each clipped row to MemLineX. Nothing is drawn unless Index is
        /// non-negative, Count and Width are positive, and the table holds at least Index + Count
        /// entries.
        /// </summary>
        protected void DrawColorLineX(int PosX, int PosY, int Width, EvreRaColor Color, int Index, int Count)
        {　//カラー付き横線一部(テーブレスは上下添付)
            int ii, TempInd, TempMax, TempMin, TempMinY;
            uint[] ColorArray = Color.MyColorArray;
            if (Index < 0 || Count <= 0 || ColorArray.Length < Index + Count || Width <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (PosY + Count <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (PosX + Width <= BeginX) return;
            TempMax = Width + PosX;
            if (PosX < BeginX)
            {
                PosX = BeginX;
            }
            if (TempMax > MaxX)
            {
                TempMax = MaxX;
            }
            TempMinY = PosY;
            TempMin = Count + PosY;
            if (PosY < BeginY)
            {
                TempMinY = BeginY;
            }
            if (TempMin > MaxY)
            {
                TempMin = MaxY;
            }
            Width = TempMax - PosX;

            ii = TempMinY;
            if (TempMinY < TempMin)
            {
                TempInd = Index - PosY;
                do
                {
                    MemLineX(PosX, ii, Width, ColorArray[TempInd + ii]);
                    ii++;
                } while (ii < TempMin);
            }
        }

        /// <summary>
        /// Draws every table entry as one Width-wide row from PosY downward, with the same
        /// clipping. Variables are reused: TempMax first holds the table length and later the
        /// current row. TempMin first holds the right end and later -PosY for indexing, and ii
        /// holds the clipped bottom end.
        /// </summary>
        protected void DrawColorLineX(int PosX, int PosY, int Width, EvreRaColor Color)
        {　//カラー付き横線
            int ii, TempMinY, TempMax, TempMin;
            uint[] ColorArray = Color.MyColorArray;
            TempMax = ColorArray.Length;
            if (Width <= 0 || TempMax <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (PosY + TempMax <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (Width + PosX <= BeginX) return;
            TempMin = Width + PosX;
            if (PosX < BeginX)
            {
                PosX = BeginX;
            }
            if (TempMin > MaxX)
            {
                TempMin = MaxX;
            }
            TempMinY = PosY;
            ii = PosY + TempMax;
            if (PosY < BeginY)
            {
                TempMinY = BeginY;
            }
            if (ii > MaxY)
            {
                ii = MaxY;
            }
            Width = TempMin - PosX;

            TempMax = TempMinY;
            if (TempMinY < ii)
            {
                PosY = TempMax - PosY;
                TempMin = PosY - TempMax;
                do
                {
                    MemLineX(PosX, TempMax, Width, ColorArray[TempMin + TempMax]);
                    TempMax++;
                } while (TempMax < ii);
            }
        }

        /// <summary>
        /// Same band layout and overlap behavior as the opaque band above, but the middle uses
        /// FillRectangleAlpha and the edge rows go through the alpha row helpers.
        /// </summary>
        protected void DrawColorLineXAlpha(int PosX, int PosY, int Width, int Height, EvreRaColor Color)
        {　//カラー付きアルファー横線(テーブル本体のみ)
            DrawColorLineXAlpha(PosX, PosY, Width, Color, 0, Color.MyBeginCount);
            int BeginCount = Color.MyBeginCount;
            if (Height > BeginCount)
            {
                int temp;
                int Count = Color.MyEndCount;
                if (Height > Count + BeginCount)
                {
                    FillRectangleAlpha(PosX, BeginCount + PosY, Width, Height - Count - BeginCount, Color.MyMiddle);
                }
                temp = Color.MyEndCount;
                DrawColorLineXAlpha(PosX, PosY - temp + Height, Width, Color, Color.MyBeginCount, temp);
            }
        }

        /// <summary>
        /// Same argument checks and indexing as the opaque ranged row helper, with each clipped row
        /// passed to MemLineXAlpha.
        /// </summary>
        protected void DrawColorLineXAlpha(int PosX, int PosY, int Width, EvreRaColor Color, int Index, int Count)
        {　//テーブル付きアルファー横線一部(テーブレスは上下添付)
            int ii, TempInd, TempMax, TempMin, TempMinY;
            uint[] ColorArray = Color.MyColorArray;
            if (Index < 0 || Count <= 0 || ColorArray.Length < Index + Count || Width <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (PosY + Count <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (PosX + Width <= BeginX) return;
            TempMax = Width + PosX;
            if (PosX < BeginX)
            {
                PosX = BeginX;
            }
            if (TempMax > MaxX)
            {
                TempMax = MaxX;
            }
            TempMinY = PosY;
            TempMin = Count + PosY;
            if (PosY < BeginY)
            {
                TempMinY = BeginY;
            }
            if (TempMin > MaxY)
            {
                TempMin = MaxY;
            }
            Width = TempMax - PosX;

            ii = TempMinY;
            if (TempMinY < TempMin)
            {
                TempInd = Index - PosY;
                do
                {
                    MemLineXAlpha(PosX, ii, Width, ColorArray[TempInd + ii]);
                    ii++;
                } while (ii < TempMin);
            }
        }

        /// <summary>
        /// Same whole-table rows and variable reuse as the opaque form, with each clipped row
        /// passed to MemLineXAlpha.
        /// </summary>
        protected void DrawColorLineXAlpha(int PosX, int PosY, int Width, EvreRaColor Color)
        {　//テーブル付きアルファー横線
            int ii, TempMinY, TempMax, TempMin;
            uint[] ColorArray = Color.MyColorArray;
            TempMax = ColorArray.Length;
            if (Width <= 0 || TempMax <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (PosY + TempMax <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (Width + PosX <= BeginX) return;
            TempMin = Width + PosX;
            if (PosX < BeginX)
            {
                PosX = BeginX;
            }
            if (TempMin > MaxX)
            {
                TempMin = MaxX;
            }
            TempMinY = PosY;
            ii = PosY + TempMax;
            if (PosY < BeginY)
            {
                TempMinY = BeginY;
            }
            if (ii > MaxY)
            {
                ii = MaxY;
            }
            Width = TempMin - PosX;

            TempMax = TempMinY;
            if (TempMinY < ii)
            {
                PosY = TempMax - PosY;
                TempMin = PosY - TempMax;
                do
                {
                    MemLineXAlpha(PosX, TempMax, Width, ColorArray[TempMin + TempMax]);
                    TempMax++;
                } while (TempMax < ii);
            }
        }

        /// <summary>
        /// Vertical band with every column Height tall. The left strip, table entries 0 to
        /// MyBeginCount - 1, and the right strip, MyEndCount entries starting at MyBeginCount and
        /// ending at column PosX + Width - 1, are passed to DrawColorLineY. MyMiddle fills the
        /// columns between. The left strip is requested even when Width is smaller than
        /// MyBeginCount, and when the strips overlap the right one is drawn last.
        /// </summary>
        protected void DrawColorLineY(int PosX, int PosY, int Width, int Height, EvreRaColor Color)
        {　//カラー付き縦線(テーブル本体のみ)
            DrawColorLineY(PosX, PosY, Height, Color, 0, Color.MyBeginCount);
            int BeginCount = Color.MyBeginCount;
            if (Width > BeginCount)
            {
                int temp;
                int Count = Color.MyEndCount;
                if (Width > Count + BeginCount)
                {
                    FillRectangle(BeginCount + PosX, PosY, Width - Count - BeginCount, Height, Color.MyMiddle);
                }
                temp = Color.MyEndCount;
                DrawColorLineY(PosX - temp + Width, PosY, Height, Color, Color.MyBeginCount, temp);
            }
        }

        /// <summary>
        /// Same vertical band as above, using FillRectangleAlpha for the middle and the ranged
        /// alpha column helper below for both strips.
        /// </summary>
        protected void DrawColorLineYAlpha(int PosX, int PosY, int Width, int Height, EvreRaColor Color)
        {　//カラー付きアルファー縦線(テーブル本体のみ)
            DrawColorLineYAlpha(PosX, PosY, Height, Color, 0, Color.MyBeginCount);
            int BeginCount = Color.MyBeginCount;
            if (Width > BeginCount)
            {
                int temp;
                int Count = Color.MyEndCount;
                if (Width > Count + BeginCount)
                {
                    FillRectangleAlpha(BeginCount + PosX, PosY, Width - Count - BeginCount, Height, Color.MyMiddle);
                }
                temp = Color.MyEndCount;
                DrawColorLineYAlpha(PosX - temp + Width, PosY, Height, Color, Color.MyBeginCount, temp);
            }
        }

        /// <summary>
        /// Draws Count columns from PosX, column x taking ColorArray[Index + x - PosX] and running
        /// Height pixels down; each clipped column is passed to MemLineYAlpha. The argument checks
        /// match the row helpers, with Height in place of Width.
        /// </summary>
        protected void DrawColorLineYAlpha(int PosX, int PosY, int Height, EvreRaColor Color, int Index, int Count)
        {　//テーブル付きアルファー縦線一部(テーブレスは左下添付)
            int ii, TempInd, TempMinY, TempMax, TempMin, TempMax2;
            uint[] ColorArray = Color.MyColorArray;
            if (Index < 0 || Count <= 0 || ColorArray.Length < Index + Count || Height <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (PosY + Height <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (PosX + Count <= BeginX) return;
            TempMax = PosX;
            ii = Count + PosX;
            if (PosX < BeginX)
            {
                TempMax = BeginX;
            }
            if (ii > MaxX)
            {
                ii = MaxX;
            }
            TempMinY = PosY;
            TempMax2 = Height + PosY;
            if (PosY < BeginY)
            {
                TempMinY = BeginY;
            }
            if (TempMax2 > MaxY)
            {
                TempMax2 = MaxY;
            }
            Height = TempMax2 - TempMinY;

            TempMin = TempMax;
            if (TempMax < ii)
            {
                // TempInd is Index - PosX, so columns clipped off the left still use up their
                // table entries.
                TempInd = Index - PosX;
                do
                {
                    MemLineYAlpha(TempMin, TempMinY, Height, ColorArray[TempInd + TempMin]);
                    TempMin++;
                } while (TempMin < ii);
            }
        }

        /// <summary>
        /// Draws every table entry as one Height-tall column from PosX rightward, through
        /// MemLineYAlpha. After clipping, ii is reused as the current column and TempMin as -PosX
        /// for indexing.
        /// </summary>
        protected void DrawColorLineYAlpha(int PosX, int PosY, int Height, EvreRaColor Color)
        {　//テーブル付きアルファー縦線
            int ii, TempMinY, TempMax, TempMin, TempMax2;
            uint[] ColorArray = Color.MyColorArray;
            TempMax2 = ColorArray.Length;
            if (TempMax2 <= 0 || Height <= 0) return;
            int MaxY = MyMaxY;
            if (PosY >= MaxY) return;
            int BeginY = MyBeginY;
            if (PosY + Height <= BeginY) return;
            int MaxX = MyMaxX;
            if (PosX >= MaxX) return;
            int BeginX = MyBeginX;
            if (PosX + TempMax2 <= BeginX) return;
            TempMin = PosX;
            TempMax = PosX + TempMax2;
            if (PosX < BeginX)
            {
                TempMin = BeginX;
            }
            if (TempMax > MaxX)
            {
                TempMax = MaxX;
            }
            TempMinY = PosY;
            ii = Height + PosY;
            if (PosY < BeginY)
            {
                TempMinY = BeginY;
            }
            if (ii > MaxY)
            {
                ii = MaxY;
            }
            Height = ii - TempMinY;

            ii = TempMin;
            if (TempMin < TempMax)
            {
                PosX = ii - PosX;
                TempMin = PosX - TempMin;
                do
                {
                    MemLineYAlpha(ii, TempMinY, Height, ColorArray[TempMin + ii]);
                    ii++;
                } while (ii < TempMax);
            }
        }

        /// <summary>
        /// Draws a Tall by Tall square at (PosX, PosY), Tall being the table length, as nested L
        /// shapes. Step ii draws a row and a column, each Tall - ii long, from the diagonal point
        /// (PosX + ii, PosY + ii) in ColorArray[ii]. Pixel (dx, dy) therefore ends up with
        /// ColorArray[min(dx, dy)]. Example, Tall 3: entry 0 covers the top row and left column,
        /// entry 1 the next L of length 2, and entry 2 the bottom-right pixel.
        /// </summary>
        protected void DrawLineLeftTopColorArray(int PosX, int PosY, uint[] ColorArray)
        {　//左上線引き
            int ii;
            int Tall = ColorArray.Length;
            // Only squares lying wholly outside the clip area are rejected here. Any other square
            // is passed on to DrawLineX and DrawLineY unclipped.
            if (Tall <= 0 || PosY >= MyMaxY || Tall + PosY <= MyBeginY || PosX >= MyMaxX || Tall + PosX <= MyBeginX) return;

            ii = 0;
            if (0 < Tall)
            {
                int Temp;
                int TempPosX = PosX;
                Temp = Tall;
                // PosX is reused as PosY - PosX, so TempPosX + PosX equals PosY + ii, the row of
                // the current diagonal point.
                PosX = PosY - PosX;
                do
                {
                    DrawLineX(TempPosX, TempPosX + PosX, Temp, ColorArray[ii]);
                    DrawLineY(TempPosX, TempPosX + PosX, Temp, ColorArray[ii]);
                    ii++;
                    Temp--;
                    TempPosX++;
                } while (ii < Tall);
            }
        }

        /// <summary>
        /// Fills a Tall by Tall square at (PosX, PosY) with one row and one column per step. Row ii
        /// runs from PosX for Tall - ii pixels in ColorArray[ii]. The column at PosX + Tall - 1 -
        /// ii runs down from row PosY + ii for Tall - ii pixels, in the entry whose index equals
        /// its column offset. Pixels above the anti-diagonal (dx + dy &lt; Tall - 1) end with
        /// ColorArray[dy], and all others with ColorArray[dx], because each column is drawn after
        /// its row.
        /// </summary>
        protected void DrawLineRightTopColorArray(int PosX, int PosY, uint[] ColorArray)
        {　//右上線引き
            int ii;
            int Tall = ColorArray.Length;
            if (Tall <= 0 || PosY >= MyMaxY || Tall + PosY <= MyBeginY || PosX >= MyMaxX || Tall + PosX <= MyBeginX) return;

            int Temp, TempMin, TempMax;
            Temp = Tall - 1;
            ii = 0;
            if (0 < Tall)
            {
                TempMax = Temp;
                // TempMin is always 1 here, so TempMax + TempMin is Tall - ii, and TempMax itself
                // is the column offset Tall - 1 - ii. Example, Tall 3: step 0 draws row 0 across
                // three pixels in entry 0, and column 2 down three pixels in entry 2.
                TempMin = Tall - Temp;
                do
                {
                    DrawLineX(PosX, PosY + ii, TempMax + TempMin, ColorArray[ii]);
                    DrawLineY(TempMax + PosX, PosY + ii, TempMax + TempMin, ColorArray[TempMax]);
                    ii++;
                    TempMax--;
                } while (ii < Tall);
            }
        }

        /// <summary>
        /// Writes Count pixels of row PosY straight into pMem, pixel x taking ColorArray[Index + x
        /// - PosX], with no blending. Nothing is drawn unless the row lies inside the clip rows.
        /// Columns are clipped to [MyBeginX, MyMaxX), with Temp and TempMax briefly holding MyMaxX
        /// and MyBeginX.
        /// </summary>
        protected unsafe void DrawPixelXColorArray(int PosX, int PosY, uint[] ColorArray, int Index, int Count)
        {　//横ドット列描画
            int TempInd, TempMin, Temp, TempMax, TempEnd;
            if (Count <= 0 || PosY >= MyMaxY || PosY < MyBeginY) return;
            Temp = MyMaxX;
            if (PosX >= Temp) return;
            TempMax = MyBeginX;
            if (Count + PosX <= TempMax) return;


            TempMin = PosX;
            TempEnd = Count + PosX;
            if (PosX < TempMax)
            {
                TempMin = TempMax;
            }
            if (TempEnd > Temp)
            {
                TempEnd = Temp;
            }

            uint* ZPoint;

            // ZPoint is the start of row PosY, found from MyMemWidth pixels of 4 bytes per row.
            ZPoint = (uint*)(MyMemWidth * PosY * 4 + (byte*)pMem);
            Temp = TempMin;
            if (TempMin < TempEnd)
            {
                // TempInd is Index - PosX, so pixels clipped off the left still use up their table
                // entries and each drawn pixel keeps its own color.
                TempInd = Index - PosX;
                do
                {
                    *((int*)(ZPoint + Temp)) = (int)ColorArray[TempInd + Temp];
                    Temp++;
                } while (Temp < TempEnd);
            }
        }
    }

}
