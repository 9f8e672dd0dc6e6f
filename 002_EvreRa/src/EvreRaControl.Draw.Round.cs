/*
 * Builds ellipse and rounded-corner outline tables and uses them to draw rounded rectangles. Every
 * table builder walks a quarter ellipse from its widest point inward. At each step it tests the
 * pixel-centre point (X-0.5, Y+0.5) against x²/A² + y²/B² ≤ 1 and moves one column inward when the
 * point lies outside, otherwise one row outward. The builders write only into arrays the caller
 * supplies: per-row left/right column offsets or per-column top/bottom row offsets. The drawing
 * methods allocate these tables, fill them first and then plot from them. The ring methods draw
 * one one-pixel ring per colour, each inset by one pixel. DrawRectangleRoundArray writes straight
 * into pMem, clipped to the MyBeginX/MyMaxX and MyBeginY/MyMaxY window.
 */
namespace EvreRa
{
    public unsafe partial class EvreRaControl
    {
        #region Ellipse
        /// <summary>
        /// Fills pLeft/pRight, indexed by row of a Width x Height box, with the column extents of
        /// the ellipse pulled toward the centre by Size-1 pixels on each axis. Rows whose pulled-in
        /// point lands above the centre band are left unwritten. The caller must supply buffers
        /// holding at least Height ints. Nothing is written unless both Width and Height exceed
        /// 2*Size.
        /// </summary>
        private void EllipseMemorySizeLR(int Width, int Height, int Size, int* pLeft, int* pRight)
        {
            if (pLeft == null || pRight == null || Size < 1) return; // 检查传入的参数是否有效
            int i, j, k, m, n, Y, Top;
            int Y2 = Size * 2;
            if (Width > Y2 && Height > Y2)
            {
                // k and m are the centre columns: odd Width 7 gives k = m = 3, while even Width 8
                // gives k = 3 and m = 4, two adjacent centre columns. Top and n play the same role
                // for rows.
                j = Width / 2;
                k = j; m = j;
                n = Height / 2;
                Top = n;
                if ((j << 1) == Width) --k;
                if ((n << 1) == Height) --Top;
                --Height;
                // A and B are the outer half-axes measured from the centre pixels. Height is
                // decremented first, so a height of 6 gives B = 2.
                int A = (Width - 1) / 2, B = Height / 2;
                int X = A, Y1 = 0;
                double A2 = 1.0 / (A * A), B2 = 1.0 / (B * B);
                double y1 = A - 0.5;
                double Dis = y1 * y1 * A2, y2 = (Y1 + 0.5) * (Y1 + 0.5) * B2;
                // es is the inset along each axis. With Size 1 it is 0, so i = X and Y = Y1 below
                // and the table traces the outer outline itself.
                --Size; double es = Size;
                i = A - Size; if (i < 0) i = 0;
                // When the inset reaches the centre of an odd-width ellipse, the span is set to
                // k..m+1 instead of collapsing to a single column value.
                if (i == 0 && k == m) { pLeft[Top] = k; pRight[Top] = m + 1; pLeft[n] = k; pRight[n] = m + 1; }
                else
                {
                    j = k - i; pLeft[Top] = j; pRight[Top] = m + i; pLeft[n] = j; pRight[n] = m + i;
                }
                // Each pass either steps X one column inward, when (X-0.5, Y1+0.5) falls outside
                // the ellipse, or steps Y1 one row outward. The loop ends once X reaches the
                // centre.
                do
                {
                    if (y2 + Dis > 1.0)
                    {
                        --X; y1 = X - 0.5; Dis = y1 * y1 * A2;
                        if (Y1 < n - 1)
                        {
                            // The outer point is scaled toward the centre by es/A horizontally and
                            // es/B vertically, giving the inner half-width i and inner row offset
                            // Y. The row is then mirrored above Top and below n.
                            i = (int)(X - es * y1 / A);
                            Y = (int)(Y1 - (Y1 + 0.5) * es / B);
                            if (i < 0) i = 0;
                            if (Y >= 0)
                            {
                                if (i == 0 && k == m)
                                {
                                    pLeft[Top - Y] = k; pRight[Top - Y] = m + 1;
                                    pLeft[Y + n] = k; pRight[Y + n] = m + 1;
                                }
                                else
                                {
                                    j = k - i;
                                    pLeft[Top - Y] = j; pRight[Top - Y] = m + i;
                                    pLeft[Y + n] = j; pRight[Y + n] = m + i;
                                }
                            }
                        }
                    }
                    else
                    {
                        ++Y1; y1 = Y1 + 0.5; y2 = y1 * y1 * B2;
                        if (y2 + Dis > 1.0) { --X; y1 = X - 0.5; Dis = y1 * y1 * A2; }
                        i = (int)(X - (X - 0.5) * es / A);
                        Y = (int)(Y1 - es * (Y1 + 0.5) / B);
                        if (i < 0) i = 0;
                        if (Y >= 0)
                        {
                            if (i == 0 && k == m)
                            {
                                pLeft[Top - Y] = k; pRight[Top - Y] = m + 1;
                                pLeft[Y + n] = k; pRight[Y + n] = m + 1;
                            }
                            else
                            {
                                j = k - i;
                                pLeft[Top - Y] = j; pRight[Top - Y] = m + i;
                                pLeft[Y + n] = j; pRight[Y + n] = m + i;
                            }
                        }
                    }
                } while (X != 0);
                // Height now holds the row count from the lower centre row to the bottom edge. If
                // the walk stopped short of it, the remaining tip rows are filled with the centre
                // span.
                Height -= n;
                if (Y1 != Height && !(Y1 > Height))
                {
                    // pX and pY start at the inner row offset Y1-Size below and above the centre.
                    // Rows whose offset is still negative are skipped but still counted.
                    int pX = Y1 - Size + n, pY = Top - Y1 + Size;
                    Y = Height - Y1 + 1;
                    Y1 -= Size;
                    do
                    {
                        if (Y1 >= 0)
                        {
                            if (k == m)
                            {
                                pLeft[pY] = k; pRight[pY] = m + 1;
                                pLeft[pX] = k; pRight[pX] = m + 1;
                            }
                            else
                            {
                                pLeft[pY] = k; pRight[pY] = m;
                                pLeft[pX] = k; pRight[pX] = m;
                            }
                        }
                        ++Y1; ++pX; --pY;
                    } while (--Y > 0);
                }
            }
        }
        /// <summary>
        /// Fills four outline tables for a Width x Height ellipse box. Left/Right give the
        /// outline's extreme columns per row, and Top/Bottom give its rows per column, all relative
        /// to the box's top-left. If any array is too short, or a size is not positive, it returns
        /// without writing.
        /// </summary>
        private void EllipseArray(int Width, int Height, int[] LeftArray, int[] TopArray, int[] RightArray, int[] BottomArray)
        {
            if (LeftArray is null || LeftArray.Length < Height
                || RightArray is null || RightArray.Length < Height
                || TopArray is null || TopArray.Length < Width
                || BottomArray is null || BottomArray.Length < Width
                || Width <= 0 || Height <= 0) return;
            int i, j, k, m, n, Y;
            // Boxes 2 pixels or less in either direction take the else branch and are treated as a
            // plain rectangle.
            if (Width > 2 && Height > 2)
            {
                int X;
                j = Width / 2;
                X = j; m = j;
                n = Height / 2;
                Y = n;
                if ((j << 1) == Width) --X;
                if ((n << 1) == Height) --Y;
                --Height;
                k = (Width - 1) / 2;
                int A = k, B = Height / 2;
                int Y1 = 0;
                double A2 = 1.0 / (A * A), B2 = 1.0 / (B * B);
                double y1 = A - 0.5;
                double Dis = y1 * y1 * A2;
                double y2 = 0.5;
                y2 = y2 * y2 * B2;
                // Seeds the widest rows. For Width 8 and Height 6: X = 3, m = 4, k = 3, so i = 0
                // and the centre rows 2 and 3 span columns 0..7.
                i = X - k; TopArray[i] = Y; BottomArray[i] = n; TopArray[m + k] = Y; BottomArray[m + k] = n;
                LeftArray[Y] = i; RightArray[Y] = m + k; LeftArray[n] = i; RightArray[n] = m + k;
                int LastLeft = i, X1 = i, X2 = m + k, TopRow = Y, BottomRow = n;
                // X1 and X2 move inward together with k, while TopRow and BottomRow move outward
                // with Y1. A column step records that column's current top and bottom row, and a
                // row step records that row's span.
                do
                {
                    if (y2 + Dis > 1.0)
                    {
                        --k; ++X1; --X2; y1 = k - 0.5; Dis = y1 * y1 * A2;
                        TopArray[X1] = TopRow; LastLeft = X1; BottomArray[X1] = BottomRow; TopArray[X2] = TopRow; BottomArray[X2] = BottomRow;
                    }
                    else
                    {
                        // After moving out a row, a further column step is taken when the new
                        // point is already outside. That way the new row gets the narrowed span,
                        // and the newly reached columns get this row as their top and bottom.
                        ++Y1; --TopRow; ++BottomRow; y1 = Y1 + 0.5; y2 = y1 * y1 * B2;
                        if (y2 + Dis > 1.0)
                        {
                            --k; ++X1; --X2; y1 = k - 0.5; Dis = y1 * y1 * A2;
                            LeftArray[TopRow] = X1; RightArray[TopRow] = X2;
                            LeftArray[BottomRow] = X1; RightArray[BottomRow] = X2;
                            TopArray[X1] = TopRow; LastLeft = X1; BottomArray[X1] = BottomRow; TopArray[X2] = TopRow; BottomArray[X2] = BottomRow;
                        }
                        else
                        {
                            LeftArray[TopRow] = LastLeft; RightArray[TopRow] = X2;
                            LeftArray[BottomRow] = LastLeft; RightArray[BottomRow] = X2;
                        }
                    }
                } while (k != 0);
                Height -= n;
                // Rows left between the walk's last row and the box edges form the flat tips and
                // span the centre columns X..m.
                if (Y1 != Height && !(Y1 > Height))
                {
                    j = Y1 + n;
                    i = Y - Y1;
                    k = Height - Y1 + 1;
                    do
                    {
                        LeftArray[i] = X;
                        RightArray[i] = m;
                        LeftArray[j] = X;
                        RightArray[j] = m;
                        --i; ++j;
                    } while (--k > 0);
                }
            }
            else
            {
                // Here every row spans columns 0..Width-1 and every column spans rows 0..Height-1.
                --Width; --Height;
                for (k = 0; k <= Width; ++k)
                {
                    TopArray[k] = 0;
                    BottomArray[k] = Height;
                }
                for (k = 0; k <= Height; ++k)
                {
                    LeftArray[k] = 0;
                    RightArray[k] = Width;
                }
            }
        }
        /// <summary>
        /// Same walk as EllipseArray, but it fills only the per-row Left/Right tables. Each row
        /// receives the span current at the moment the walk enters it, after any pending column
        /// step.
        /// </summary>
        private void EllipseArrayLR(int Width, int Height, int[] LeftArray, int[] RightArray)
        {
            if (LeftArray is null || LeftArray.Length < Height
                || RightArray is null || RightArray.Length < Height
                || Width <= 0 || Height <= 0) return;
            int i, j, k, m, n, Y;
            if (Width > 2 && Height > 2)
            {
                int X;
                j = Width / 2;
                X = j; m = j;
                k = Height / 2;
                Y = k;
                if ((j << 1) == Width) --X;
                if ((k << 1) == Height) --Y;
                --Height;
                n = (Width - 1) / 2;
                int A = n, B = Height / 2;
                int Y1 = 0;
                double A2 = 1.0 / (A * A), B2 = 1.0 / (B * B);
                double y1 = A - 0.5;
                double Dis = y1 * y1 * A2;
                double y2 = 0.5;
                y2 = y2 * y2 * B2;
                i = X - A; LeftArray[Y] = i; RightArray[Y] = m + A; LeftArray[k] = i; RightArray[k] = m + A;
                int TopRow = Y, BottomRow = k, BottomLeft, BottomRight;
                BottomLeft = i; BottomRight = m + A;
                // Column-only steps just narrow BottomLeft/BottomRight. They reach the tables when
                // the next row is entered.
                do
                {
                    if (y2 + Dis > 1.0)
                    {
                        --A; ++BottomLeft; --BottomRight; y1 = A - 0.5; Dis = y1 * y1 * A2;
                    }
                    else
                    {
                        ++Y1; --TopRow; ++BottomRow; y1 = Y1 + 0.5; y2 = y1 * y1 * B2;
                        if (y2 + Dis > 1.0)
                        {
                            --A; ++BottomLeft; --BottomRight; y1 = A - 0.5; Dis = y1 * y1 * A2;
                        }
                        LeftArray[TopRow] = BottomLeft; RightArray[TopRow] = BottomRight;
                        LeftArray[BottomRow] = BottomLeft; RightArray[BottomRow] = BottomRight;
                    }
                } while (A != 0);
                Height -= k;
                if (Y1 != Height && !(Y1 > Height))
                {
                    i = Y - Y1;
                    j = Y1 + k;
                    n = Height - Y1 + 1;
                    do
                    {
                        LeftArray[i] = X;
                        RightArray[i] = m;
                        LeftArray[j] = X;
                        RightArray[j] = m;
                        --i; ++j;
                    } while (--n > 0);
                }
            }
            else
            {
                // Small boxes get the full width 0..Width-1 on every row.
                --Width; --Height;
                for (k = 0; k <= Height; ++k)
                {
                    LeftArray[k] = 0;
                    RightArray[k] = Width;
                }
            }
        }
        /// <summary>
        /// Array version of EllipseMemorySizeLR with the same steps. It writes the Size-1 inset
        /// outline per row into LeftArray/RightArray. Unlike EllipseArrayLR it has no small-box
        /// fallback, so boxes not wider and taller than 2*Size leave the arrays untouched.
        /// </summary>
        private void EllipseArraySizeLR(int Width, int Height, int Size, int[] LeftArray, int[] RightArray)
        {
            if (LeftArray is null || LeftArray.Length < Height
                || RightArray is null || RightArray.Length < Height
                || Size < 1) return;
            int i, j, k, m, n, Y, Top;
            int Y2 = Size * 2;
            if (Width > Y2 && Height > Y2)
            {
                j = Width / 2;
                k = j; m = j;
                n = Height / 2;
                Top = n;
                if ((j << 1) == Width) --k;
                if ((n << 1) == Height) --Top;
                --Height;
                int A = (Width - 1) / 2, B = Height / 2;
                int X = A, Y1 = 0;
                double A2 = 1.0 / (A * A), B2 = 1.0 / (B * B);
                double y1 = A - 0.5;
                double Dis = y1 * y1 * A2, y2 = (Y1 + 0.5) * (Y1 + 0.5) * B2;
                --Size; double es = Size;
                i = A - Size; if (i < 0) i = 0;
                if (i == 0 && k == m) { LeftArray[Top] = k; RightArray[Top] = m + 1; LeftArray[n] = k; RightArray[n] = m + 1; }
                else
                {
                    j = k - i; LeftArray[Top] = j; RightArray[Top] = m + i; LeftArray[n] = j; RightArray[n] = m + i;
                }
                do
                {
                    if (y2 + Dis > 1.0)
                    {
                        --X; y1 = X - 0.5; Dis = y1 * y1 * A2;
                        if (Y1 < n - 1)
                        {
                            i = (int)(X - es * y1 / A);
                            Y = (int)(Y1 - (Y1 + 0.5) * es / B);
                            if (i < 0) i = 0;
                            if (Y >= 0)
                            {
                                if (i == 0 && k == m)
                                {
                                    j = Top - Y; LeftArray[j] = k; RightArray[j] = m + 1;
                                    j = n + Y; LeftArray[j] = k; RightArray[j] = m + 1;
                                }
                                else
                                {
                                    j = k - i;
                                    LeftArray[Top - Y] = j; RightArray[Top - Y] = m + i;
                                    LeftArray[n + Y] = j; RightArray[n + Y] = m + i;
                                }
                            }
                        }
                    }
                    else
                    {
                        ++Y1; y1 = Y1 + 0.5; y2 = y1 * y1 * B2;
                        if (y2 + Dis > 1.0) { --X; y1 = X - 0.5; Dis = y1 * y1 * A2; }
                        i = (int)(X - (X - 0.5) * es / A);
                        Y = (int)(Y1 - es * (Y1 + 0.5) / B);
                        if (i < 0) i = 0;
                        if (Y >= 0)
                        {
                            if (i == 0 && k == m)
                            {
                                j = Top - Y; LeftArray[j] = k; RightArray[j] = m + 1;
                                j = n + Y; LeftArray[j] = k; RightArray[j] = m + 1;
                            }
                            else
                            {
                                j = k - i;
                                LeftArray[Top - Y] = j; RightArray[Top - Y] = m + i;
                                LeftArray[n + Y] = j; RightArray[n + Y] = m + i;
                            }
                        }
                    }
                } while (X != 0);
                Height -= n;
                if (Y1 != Height && !(Y1 > Height))
                {
                    int pX = Y1 - Size + n, pY = Top - Y1 + Size;
                    Y = Height - Y1 + 1;
                    Y1 -= Size;
                    do
                    {
                        if (Y1 >= 0)
                        {
                            if (k == m)
                            {
                                LeftArray[pY] = k; RightArray[pY] = m + 1;
                                LeftArray[pX] = k; RightArray[pX] = m + 1;
                            }
                            else
                            {
                                LeftArray[pY] = k; RightArray[pY] = m;
                                LeftArray[pX] = k; RightArray[pX] = m;
                            }
                        }
                        ++Y1; --pY; ++pX;
                    } while (--Y > 0);
                }
            }
        }
        #endregion
        /// <summary>
        /// Fills LeftArray[row] with how far a rounded corner of radii RoundX x RoundY is indented
        /// from the left edge. Row 0 is the top row of the corner and gets the deepest indent.
        /// Radii 3 x 3 trace to {2, 1, 0}.
        /// </summary>
        private void RoundArrayLeft(int RoundX, int RoundY, int[] LeftArray)
        {
            if (LeftArray is null || LeftArray.Length < RoundY || RoundX <= 0 || RoundY <= 0) return;
            int i, k;
            if (RoundX != 1 && RoundY != 1)
            {
                // The radii are reduced to RoundX-1 and RoundY-1, so the table covers rows
                // 0..RoundY-1. The last of those rows, next to the straight side, is indented 0.
                --RoundX; --RoundY;
                int X = RoundX, X1 = 0, Y1 = 0;
                double A2 = 1.0 / (RoundX * RoundX), B2 = 1.0 / (RoundY * RoundY),
                    y1 = RoundX - 0.5, y2 = Y1 + 0.5; double Distance = y1 * y1 * A2, y = y2 * y2 * B2;
                LeftArray[RoundY] = 0;
                int OutLen, OutY = RoundY;
                do
                {
                    if (y + Distance > 1.0)
                    {
                        --X; ++X1; y1 = X - 0.5; Distance = y1 * y1 * A2;
                    }
                    else
                    {
                        ++Y1; --OutY; y2 = Y1 + 0.5; y = y2 * y2 * B2;
                        if (y + Distance > 1.0) { --X; y1 = X - 0.5; Distance = y1 * y1 * A2; ++X1; }
                        LeftArray[OutY] = X1;
                    }
                } while (X != 0);
                // If the walk reached X = 0 before the top row, every remaining upper row gets the
                // full indent RoundX-1.
                if (Y1 != RoundY && !(Y1 > RoundY))
                {
                    OutLen = RoundY - Y1; OutY = OutLen;
                    i = OutLen + 1;
                    do { LeftArray[OutY--] = RoundX; } while (--i > 0);
                }
            }
            else
            {
                // A radius of 1 means a square corner, so rows 0..RoundY-1 get no indent.
                k = 0;
                for (; k < RoundY; ++k) LeftArray[k] = 0;
            }
        }
        /// <summary>
        /// Fills TopArray[column] with the corner outline's row, counted from the top of the
        /// corner, for each column offset from the left edge. Column 0 gets RoundY-1 and the
        /// innermost column 0. Radii 3 x 3 trace to {2, 1, 0}.
        /// </summary>
        private void RoundArrayTop(int RoundX, int RoundY, int[] TopArray)
        {
            if (TopArray is null || TopArray.Length < RoundY || RoundX <= 0 || RoundY <= 0) return;
            int k;
            if (RoundX != 1 && RoundY != 1)
            {
                --RoundX; --RoundY;
                int X = RoundX, X1 = 0, Y1 = 0;
                double A2 = 1.0 / (RoundX * RoundX), B2 = 1.0 / (RoundY * RoundY),
                    y1 = RoundX - 0.5, y2 = Y1 + 0.5; double Distance = y1 * y1 * A2, y = y2 * y2 * B2;
                TopArray[0] = RoundY; int OutX = RoundY;
                do
                {
                    if (y + Distance > 1.0)
                    {
                        --X; ++X1; y1 = X - 0.5; Distance = y1 * y1 * A2;
                        TopArray[X1] = OutX;
                    }
                    else
                    {
                        ++Y1; --OutX; y2 = Y1 + 0.5; y = y2 * y2 * B2;
                        if (y + Distance > 1.0) { --X; y1 = X - 0.5; Distance = y1 * y1 * A2; ++X1; TopArray[X1] = OutX; }
                    }
                } while (X != 0);
                // If the walk ended before reaching the top row, the last column is forced onto
                // row 0 so the arc meets the straight top edge.
                if (Y1 != RoundY) { TopArray[RoundX] = 0; }
            }
            else
            {
                k = 0;
                for (; k < RoundX; ++k) TopArray[k] = 0;
            }
        }
        /// <summary>
        /// Draws one ring per entry of ColorArray, outermost first. Each ring is one pixel inside
        /// the previous one, and its corner radii are one smaller. Corner rows come from
        /// left-indent tables.
        /// </summary>
        private void DrawRectangleRoundAlphaColorArrayXArray(int PosX, int PosY, int Width, int Height,
            int RoundX, int RoundY, uint[] ColorArray)
        {
            uint Color;
            int i;
            bool Is1 = true;
            int[] pT;
            int[] LeftArray = new int[RoundY + 1], LeftArray1 = new int[RoundY + 1];
            RoundArrayLeft(RoundX, RoundY, LeftArray);
            int inY0, inX0, inWidth, inHeight;
            // Because each ring adds 1 to PosX/PosY and subtracts 1 from RoundX/RoundY,
            // PosX+RoundX and Width-2*RoundX stay constant. For example, PosX 10 with RoundX 5 and
            // then 11 with 4 both start at 15. So the straight edge segments are computed once.
            inX0 = PosX + RoundX; inY0 = PosY + RoundY;
            inWidth = Width - (RoundX << 1); inHeight = Height - (RoundY << 1);
            for (i = 0; i < ColorArray.Length; ++i)
            {
                Color = ColorArray[i];
                if (RoundX > 1 && RoundY > 1)
                {
                    DrawLineXAlpha(inX0, PosY, inWidth, Color); DrawLineXAlpha(inX0, Height + PosY - 1, inWidth, Color);
                    DrawLineYAlpha(PosX, inY0, inHeight, Color); DrawLineYAlpha(PosX + Width - 1, inY0, inHeight, Color);
                    // The table for the next inner radius is built and handed to the drawing call
                    // together with the current one. After the call the two arrays trade places,
                    // so that inner table becomes the next ring's outer table without being
                    // recomputed.
                    RoundArrayLeft(RoundX - 1, RoundY - 1, LeftArray1);
                    DrawRectangleRoundAlphaXOutInArray(PosX, PosY, Width, Height,
                        RoundX, RoundY, LeftArray, LeftArray1, Color);
                    if (Is1) { pT = LeftArray1; LeftArray1 = LeftArray; LeftArray = pT; Is1 = false; }
                    else { pT = LeftArray1; LeftArray1 = LeftArray; LeftArray = pT; Is1 = true; }
                    --RoundY; --RoundX;
                }
                else
                {
                    // Once a radius has dropped to 1 it is no longer decremented, so every
                    // remaining colour is drawn as a plain rectangle.
                    DrawRectangleAlpha(PosX, PosY, Width, Height, Color);
                }
                ++PosY; ++PosX; Height -= 2; Width -= 2;
            }
        }
        /// <summary>
        /// Same ring loop as the X variant, but corner shapes come from per-column top tables
        /// passed to DrawRectangleRoundAlphaYOutInArray.
        /// </summary>
        private void DrawRectangleRoundAlphaColorArrayYArray(int PosX, int PosY, int Width, int Height,
            int RoundX, int RoundY, uint[] ColorArray)
        {
            uint Color;
            int i;
            bool Is1 = true;
            int[] pT;
            int[] TopArray = new int[RoundY + 1], TopArray1 = new int[RoundY + 1];
            RoundArrayTop(RoundX, RoundY, TopArray);
            int inY0, inX0, inWidth, inHeight;
            inX0 = PosX + RoundX; inY0 = PosY + RoundY;
            inWidth = Width - (RoundX << 1); inHeight = Height - (RoundY << 1);
            for (i = 0; i < ColorArray.Length; ++i)
            {
                Color = ColorArray[i];
                if (RoundX > 1 && RoundY > 1)
                {
                    DrawLineXAlpha(inX0, PosY, inWidth, Color); DrawLineXAlpha(inX0, Height + PosY - 1, inWidth, Color);
                    DrawLineYAlpha(PosX, inY0, inHeight, Color); DrawLineYAlpha(PosX + Width - 1, inY0, inHeight, Color);
                    RoundArrayTop(RoundX - 1, RoundY - 1, TopArray1);
                    DrawRectangleRoundAlphaYOutInArray(PosX, PosY, Width, Height,
                        RoundX, RoundY, TopArray, TopArray1, Color);
                    if (Is1) { pT = TopArray1; TopArray1 = TopArray; TopArray = pT; Is1 = false; }
                    else { pT = TopArray1; TopArray1 = TopArray; TopArray = pT; Is1 = true; }
                    --RoundY; --RoundX;
                }
                else
                {
                    DrawRectangleAlpha(PosX, PosY, Width, Height, Color);
                }
                ++PosY; ++PosX; Height -= 2; Width -= 2;
            }
        }
        /// <summary>
        /// Draws one ring per colour, each inset by one pixel. Here the corner radii do not shrink,
        /// so the single LeftArray computed up front serves every ring.
        /// </summary>
        private void DrawRectangleRoundAlphaColorArrayArray(int PosX, int PosY, int Width, int Height,
            int RoundX, int RoundY, uint[] ColorArray)
        {
            int i;
            uint Color;
            int[] LeftArray = new int[RoundY + 1];
            RoundArrayLeft(RoundX, RoundY, LeftArray);
            // The extra slot at index RoundY is cleared, because RoundArrayLeft writes only rows
            // 0..RoundY-1.
            LeftArray[RoundY] = 0; int pWidth = RoundX * 2, pHeight = RoundY * 2;
            for(i = 0; i < ColorArray.Length; ++i)
            {
                // Stops once the shrinking rectangle is narrower or shorter than its two corners,
                // leaving later colours undrawn.
                Color = ColorArray[i]; if(pWidth > Width||pHeight > Height) break;
                DrawLineXAlpha(RoundX + PosX, PosY, Width - pWidth, Color);
                DrawLineXAlpha(RoundX + PosX, Height + PosY - 1, Width - pWidth, Color);
                DrawLineYAlpha(PosX, RoundY + PosY, Height - pHeight, Color);
                DrawLineYAlpha(PosX + Width - 1, RoundY + PosY, Height - pHeight, Color);
                DrawRectangleRoundBorderAlphaArray(PosX, PosY,
                    Width, Height, RoundX, RoundY, LeftArray, Color);
                ++PosY;++PosX; Height -= 2; Width -= 2;
            }
        }
        #region Draw.Round.2
        /// <summary>
        /// Plots only the four corner arcs of a one-pixel rounded rectangle outline directly into
        /// pMem, without blending. The straight sides are not drawn here. Each pixel is clipped to
        /// MyBeginX..MyMaxX and MyBeginY..MyMaxY, with the maxima exclusive.
        /// </summary>
        private void DrawRectangleRoundArray(int PosX, int PosY, int Width, int Height,
            int RoundX, int RoundY, uint Color)
        {
            int X, X1, Y1, Y2, MinX, MaxX, MinY, MaxY;
            long MemWidth; uint* pM;
            X = PosX;
            if (PosX < MyBeginX) X = MyBeginX;
            if ((X1 = PosX + RoundX) > MyMaxX) X1 = MyMaxX;
            MinY = PosY;
            if (PosY < MyBeginY) MinY = MyBeginY;
            if ((MaxY = Height + PosY) > MyMaxY) MaxY = MyMaxY;
            pM = pMem; MemWidth = MyMemWidth; int i, i1, i2, iY;
            int[] Left, Right, Top, Bottom;
            Left = new int[Height]; Right = new int[Height];
            Top = new int[Width]; Bottom = new int[Width];
            // The tables describe a full 2*RoundX x 2*RoundY ellipse. Its left and right halves
            // supply the corners at each side, and its upper and lower halves supply the top and
            // bottom corners.
            EllipseArray(RoundX * 2, RoundY * 2, Left, Top, Right, Bottom);
            // Height2 shifts the ellipse's lower half down so that its bottom row lands on the
            // rectangle's last row PosY+Height-1.
            int Height2 = PosY - RoundY * 2 + Height;
            // Column pass for the left corners. For each visible column, the top-arc pixel and the
            // bottom-arc pixel are written, and iY is the column index into the ellipse tables.
            if (X < X1)
            {
                i1 = X; iY = X - PosX;
                i = X1 - X;
                do
                {
                    Y1 = Top[iY] + PosY;
                    Y2 = Bottom[iY] + Height2;
                    if (Y1 >= MinY && Y1 < MaxY)
                    {
                        *(pM + Y1 * MemWidth + i1) = Color;
                    }
                    if (Y2 >= MinY && Y2 < MaxY)
                    {
                        *(pM + Y2 * MemWidth + i1) = Color;
                    }
                    ++iY; ++i1;
                } while (--i > 0);
            }
            int Lenght;
            // Lenght is the first column of the right corners. i2 is where the ellipse box would
            // start so that its right half ends at the rectangle's right edge, which makes iY run
            // over ellipse columns RoundX..2*RoundX-1.
            Lenght = PosX - RoundX + Width; X1 = Width + PosX;
            i2 = Lenght - RoundX;
            if (Lenght < MyBeginX) Lenght = MyBeginX;
            if (X1 > MyMaxX) X1 = MyMaxX;
            if (Lenght < X1)
            {
                i1 = Lenght; iY = Lenght - i2;
                i = X1 - Lenght;
                do
                {
                    Y1 = Top[iY] + PosY;
                    Y2 = Bottom[iY] + Height2;
                    if (Y1 >= MinY && Y1 < MaxY)
                    {
                        *(pM + Y1 * MemWidth + i1) = Color;
                    }
                    if (Y2 >= MinY && Y2 < MaxY)
                    {
                        *(pM + Y2 * MemWidth + i1) = Color;
                    }
                    ++iY; ++i1;
                } while (--i > 0);
            }
            MinX = PosX; MaxX = Width + PosX;
            if (PosX < MyBeginX) MinX = MyBeginX;
            if (MaxX > MyMaxX) MaxX = MyMaxX;
            Y1 = PosY; Y2 = PosY + RoundY;
            if (PosY < MyBeginY) Y1 = MyBeginY;
            if (Y2 > MyMaxY) Y2 = MyMaxY;
            // Row pass for the top corners, filling steep parts of the arc that the column pass
            // leaves with gaps. The right-side column is the ellipse's right column moved out by
            // InWidth, the straight width between the corners.
            int InWidth = Width - RoundX * 2, LeftX, RightX, RightY;
            if (Y1 < Y2)
            {
                iY = Y1 - PosY;
                do
                {
                    LeftX = Left[iY] + PosX;
                    RightX = Right[iY] + PosX;
                    RightY = Bottom[RightX - PosX] + Height2;
                    RightX += InWidth;
                    // A row that equals the top outline row of the left column was already plotted
                    // by the column pass, so it is not written again.
                    if (Y1 != Top[LeftX - PosX] + PosY && Y1 != RightY)
                    {
                        if (LeftX >= MinX && LeftX < MaxX)
                        {
                            *(pM + Y1 * MemWidth + LeftX) = Color;
                        }
                        if (LeftX != RightX && RightX >= MinX && RightX < MaxX)
                        {
                            *(pM + Y1 * MemWidth + RightX) = Color;
                        }
                    }
                    ++Y1; ++iY;
                } while (Y1 < Y2);
            }
            // Row pass for the bottom corners. i2 is chosen so that iY runs over ellipse rows
            // RoundY..2*RoundY-1, the lower half.
            Y1 = PosY - RoundY + Height; Y2 = Height + PosY;
            i2 = Y1 - RoundY;
            if (Y1 < MyBeginY) Y1 = MyBeginY;
            if (Y2 > MyMaxY) Y2 = MyMaxY;
            if (Y1 < Y2)
            {
                iY = Y1 - i2;
                do
                {
                    LeftX = Left[iY] + PosX;
                    RightX = Right[iY] + PosX;
                    RightY = Bottom[RightX - PosX] + Height2;
                    RightX += InWidth;
                    if (Y1 != Top[LeftX - PosX] + PosY && Y1 != RightY)
                    {
                        if (LeftX >= MinX && LeftX < MaxX)
                        {
                            *(pM + Y1 * MemWidth + LeftX) = Color;
                        }
                        if (RightX >= MinX && RightX < MaxX)
                        {
                            *(pM + Y1 * MemWidth + RightX) = Color;
                        }
                    }
                    ++Y1; ++iY;
                } while (Y1 < Y2);
            }
        }
        #endregion
    }
}
