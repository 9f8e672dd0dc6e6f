/*
 * Builds per-row span tables (leftmost and rightmost x for each row) for ellipses, inset ellipses
 * and thick lines, and draws images onto the surface's pixel memory. Images can be shrunk by an
 * integer factor, shrunk from a source region, stretched, or scaled into a rectangle. The span
 * methods fill two caller-owned int arrays indexed by row. LineEllipseArrayLR first builds a pen
 * table with EllipseArrayLR and then stamps it along the line. The image methods all validate the
 * image and its memory, clamp the source rectangle into the image and intersect the target with
 * the MyBeginX..MyMaxX and MyBeginY..MyMaxY bounds. They then wrap pMem and MyMemWidth in an
 * EvreRaClip and pass it to an EvreRaStretch routine chosen by mode and pixel format.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace EvreRa
{
    /// <summary>
    /// A surface that can draw shapes.
    /// <para>一个能够在屏幕绘图的表面。</para>
    /// </summary>
    public partial class EvreRaSurface : IDisposable
    {
        #region Functions

        #region Public

        #region DrawSetting...
        
        /// <summary>
        /// Draws an ellipse with two arrays.
        /// <para>用数组生成椭圆。</para>
        /// </summary>
        /// <param name="Width">The width of the ellipse.
        /// <para>椭圆的宽度。</para></param>
        /// <param name="Height">The height of the ellipse.
        /// <para>椭圆的高度。</para></param>
        /// <param name="LeftArray">The left array，must of the length Height or longer.
        /// <para>椭圆的左边数组，长度必须大于等于高度Height。</para></param>
        /// <param name="RightArray">The right array，must of the length Height or longer.
        /// <para>椭圆的右边数组，长度必须大于等于高度Height。</para></param>
        public void EllipseArrayLR(int Width, int Height, int[] LeftArray, int[] RightArray)
        {
            // The arrays must be non-null with at least Height entries and both sizes must be
            // positive; a call that fails any of these checks leaves the arrays untouched and
            // returns.
            if (LeftArray != null && LeftArray.Length >= Height && RightArray != null && RightArray.Length >= Height
                && Width > 0 && Height > 0)
            {
                // Boxes 1 or 2 pixels wide or high have no curve to trace and take the else
                // branch, which gives every row the full span.
                if (Width > 2 && Height > 2)
                {
                    // x0/x1 are the left and right centre columns, y/y1 the upper and lower centre
                    // rows, x the traced horizontal offset from the centre, n the traced vertical
                    // offset and y0Now the horizontal semi-axis in pixels.
                    int x, x0, x1, y0, y1, y, n, y0Now;

                    x0 = Width / 2;
                    x1 = x0;
                    y1 = Height / 2;
                    y = y1;
                    // (x0 << 1) == Width holds only for an even Width; the left centre column then
                    // moves one left so x0 and x1 are the two middle columns (Width 6 gives 2 and
                    // 3), while an odd Width keeps both on one column (Width 5 gives 2 and 2).
                    if ((x0 << 1) == Width)
                    {
                        x0 = x0 - 1;
                    }
                    // Same rule for rows: an even Height gives two centre rows y and y1 (Height 6
                    // gives 2 and 3), an odd Height one shared row.
                    if ((y1 << 1) == Height)
                    {
                        y = y - 1;
                    }

                    // From here Height is the last row index, so yHalf below equals (original
                    // Height - 1) / 2, the vertical semi-axis.
                    Height = Height - 1;

                    // (Width - 1) / 2 is at least 1 because Width > 2, and yHalf is at least 1
                    // because Height > 2, so neither R0 nor R1 divides by zero.
                    y0Now = (Width - 1) / 2;
                    int yHalf = Height / 2;
                    x = y0Now;
                    n = 0;

                    // R0 and R1 are 1/a² and 1/b², so Sum1 + Sum2 evaluates the ellipse equation
                    // (x/a)² + (y/b)² at the pixel-centre point (x - 0.5, n + 0.5); a total above
                    // 1.0 means that point lies outside the ellipse.
                    double R0 = 1.0 / (y0Now * y0Now);
                    double R1 = 1.0 / (yHalf * yHalf);

                    double x0Now = y0Now - 0.5;
                    double Sum1 = (x0Now * x0Now) * R0;

                    double x1Now = 0.0 + 0.5;
                    double Sum2 = (x1Now * x1Now) * R1;

                    // Left is always 0 and x1 + y0Now always Width - 1 (Width 5: 2 - 2 and 2 + 2;
                    // Width 6: 2 - 2 and 3 + 2), so the centre row or rows span the whole box.
                    int Left = x0 - y0Now;
                    LeftArray[y] = Left;
                    RightArray[y] = x1 + y0Now;
                    LeftArray[y1] = Left;
                    RightArray[y1] = x1 + y0Now;

                    // x1only walks down from the lower centre row and ymax up from the upper one,
                    // while xl and xr are the current span ends, narrowed together each time x
                    // drops.
                    int x1only = y1;
                    int xr = (x1 + y0Now);
                    int xl = Left;
                    int ymax = y;
                    // Trace for a 5×5 box: a = b = 2 and row 2 gets 0..4. The first pass moves to
                    // n = 1, whose point (1.5, 1.5) sums to 1.125, so x drops to 1 and rows 1 and
                    // 3 get 1..3. The next pass moves to n = 2 with a sum of 1.625, so x drops to
                    // 0, rows 0 and 4 get 2..2 and the loop ends.
                    do
                    {
                        // When the test point is outside, the span shrinks by one pixel on each
                        // side without moving to a new row; several passes in a row land here
                        // along the flat top and bottom of a wide ellipse, and those shrinks only
                        // affect rows written later.
                        if (Sum2 + Sum1 > 1.0)
                        {
                            x = x - 1;
                            xl = xl + 1;
                            xr = xr - 1;
                            x0Now = x - 0.5;
                            Sum1 = (x0Now * x0Now) * R0;
                        }
                        else
                        {
                            // Otherwise the trace moves one row further from the centre on both
                            // halves and tests again with the new n.
                            n = n + 1;
                            ymax = ymax - 1;
                            x1only = x1only + 1;

                            x1Now = n + 0.5;
                            Sum2 = (x1Now * x1Now) * R1;

                            // A row step narrows the span at most once before writing; any further
                            // narrowing needed for this height happens in following passes through
                            // the first branch.
                            if (Sum2 + Sum1 > 1.0)
                            {
                                x = x - 1;
                                xl = xl + 1;
                                xr = xr - 1;
                                x0Now = x - 0.5;
                                Sum1 = (x0Now * x0Now) * R0;
                            }

                            // Rows ymax and x1only lie at the same distance above and below the
                            // centre rows, so both halves get identical spans.
                            LeftArray[ymax] = xl;
                            RightArray[ymax] = xr;
                            LeftArray[x1only] = xl;
                            RightArray[x1only] = xr;

                        }


                    } while (x > 0);


                    // Height becomes the number of rows from the lower centre row to the last row
                    // (5 rows: 4 - 2 = 2). When the trace already reached that offset, as in the
                    // 5×5 case, every row is filled; otherwise the outer rows are filled next.
                    Height = Height - y1;

                    if (n != Height)
                    {
                        if (n < Height)
                        {
                            // The fill starts at offset n, the rows last written by the trace, and
                            // moves outward for Height - n + 1 pairs of rows, giving each only the
                            // centre columns x0..x1, so a tall narrow ellipse ends in caps one or
                            // two pixels wide.
                            y0 = n + y1;
                            y = y - n;
                            y1 = Height - n + 1;
                            do
                            {
                                LeftArray[y] = x0;
                                RightArray[y] = x1;

                                LeftArray[y0] = x0;
                                RightArray[y0] = x1;

                                y = y - 1;
                                y0 = y0 + 1;
                                y1 = y1 - 1;
                            } while (y1 > 0);
                        }
                    }
                }
                else
                {
                    // Width and Height become last indices, and the loop gives every row 0..Height
                    // the span 0..Width, so a 2×2 ellipse is a filled square.
                    Width = Width - 1;
                    Height = Height - 1;

                    int y = 0;
                    do
                    {
                        LeftArray[y] = 0;
                        RightArray[y] = Width;
                        y = y + 1;

                    } while (y <= Height);
                }
            }
        }

        /// <summary>
        /// Draws an ellipse with the size of the Width and the size and two arrays.
        /// <para>用数组生成椭圆。</para>
        /// </summary>
        /// <param name="Width">The width of the ellipse.
        /// <para>椭圆的宽度。</para></param>
        /// <param name="Height">The height of the ellipse.
        /// <para>椭圆的高度。</para></param>
        /// <param name="Size">The size of the ellipse's surface.
        /// <para>椭圆面的大小。</para></param>
        /// <param name="LeftArray">The left array，must of the length Height or longer.
        /// <para>椭圆的左边数组，长度必须大于等于高度Height。</para></param>
        /// <param name="RightArray">The right array，must of the length Height or longer.
        /// <para>椭圆的右边数组，长度必须大于等于高度Height。</para></param>
        public void EllipseArraySizeLR(int Width, int Height, int Size, int[] LeftArray, int[] RightArray)
        {

            // Only the arrays and Size are checked here; the shape is built only when both Width
            // and Height exceed 2 · Size, and otherwise nothing is written, since there is no
            // small-box fallback as in EllipseArrayLR.
            if (LeftArray != null && LeftArray.Length >= Height && RightArray != null && RightArray.Length >= Height
                && Size >= 1)
            {
                int y1, x, x0, x1, y0, x0Now, y0Now, y;
                int NewSize;
                double aa, bb, R0, R1;

                // Size 3, for example, needs a box larger than 6 pixels in both directions.
                NewSize = Size * 2;

                if (Width > NewSize && Height > NewSize)
                {
                    // Centre columns and rows are chosen as in EllipseArrayLR: x0/x1 are the
                    // middle column(s), y the upper centre row and y0 the lower one.
                    x0 = Width / 2;
                    x1 = x0;
                    y1 = Height / 2;
                    y0 = y1;
                    y = y1;

                    if ((x0 << 1) == Width)
                    {
                        x0 = x0 - 1;
                    }

                    if ((y1 << 1) == Height)
                    {
                        y = y - 1;
                    }

                    Height = Height - 1;


                    // x0Now and y0Now are the outer horizontal and vertical semi-axes a and b, x
                    // is the traced horizontal offset, and y1 is reused from here on as the traced
                    // vertical offset from the centre rows.
                    x0Now = (Width - 1) / 2;
                    y0Now = Height / 2;
                    x = x0Now;
                    y1 = 0;


                    // Sum1 + Sum2 is the same point-in-ellipse test as in EllipseArrayLR at (x -
                    // 0.5, y1 + 0.5); a0Now keeps a as a double for the scaling below.
                    R0 = 1.0 / (x0Now * x0Now);
                    R1 = 1.0 / (y0Now * y0Now);

                    double a0Now = x0Now;
                    aa = a0Now - 0.5;
                    double Sum1 = (aa * aa) * R0;

                    double b0Now = 0.0 + 0.5;
                    bb = b0Now;
                    double Sum2 = (bb * bb) * R1;

                    // Size now holds the inset: each traced outer point (x, y1) is mapped to (x -
                    // aa·Size/a, y1 - bb·Size/b), which traces an ellipse roughly Size pixels
                    // smaller on each semi-axis; a Size of 1 gives inset 0 and the plain ellipse.
                    Size = Size - 1;

                    // On the centre rows the inset half-width is a - Size, clamped at 0; Width 11
                    // with Size 3 gives a = 5, inset 2 and Xnow = 3, so the centre rows span 5 - 3
                    // .. 5 + 3, that is 2..8.
                    int Xnow = x0Now - Size;
                    if (Xnow < 0)
                    {
                        Xnow = 0;
                    }

                    // With a zero half-width on an odd width (single centre column), the right end
                    // is set to x1 + 1 instead of x1; the same rule is repeated at every write
                    // below.
                    if (Xnow == 0 && x0 == x1)
                    {
                        LeftArray[y] = x0;
                        RightArray[y] = x1 + 1;
                        LeftArray[y0] = x0;
                        RightArray[y0] = x1 + 1;
                    }
                    else
                    {
                        LeftArray[y] = (x0 - Xnow);
                        RightArray[y] = x1 + Xnow;
                        LeftArray[y0] = (x0 - Xnow);
                        RightArray[y0] = x1 + Xnow;
                    }

                    // The outer trace steps exactly as in EllipseArrayLR; whenever x or y1
                    // changes, the matching inset point is computed and its mirrored row pair
                    // written, and later writes to the same row replace earlier ones.
                    do
                    {
                        if ((Sum1 + Sum2) > 1.0)
                        {
                            // Shrink step: only x changes, but the inset point still moves because
                            // Xnow depends on x and aa; the write here happens only while y1 < y0
                            // - 1 and the scaled row offset is not negative.
                            x = x - 1;

                            aa = x - 0.5;
                            Sum1 = (aa * aa) * R0;

                            if (y1 < y0 - 1)
                            {
                                int sizey = Size;

                                // Xnow scales the pixel-centre offset aa by Size/a and subtracts
                                // it from x and truncates: x = 4, aa = 3.5, Size 2, a = 5 gives
                                // (int)(4 - 1.4) = 2.
                                Xnow = (int)(x - sizey * aa / a0Now);
                                int yNow = y1;
                                // Yval is the inset row offset from the centre rows, truncated
                                // toward zero: y1 = 4, Size 2, b = 5 gives (int)(4 - 4.5·2/5) =
                                // (int)2.2 = 2, so rows y - 2 and y0 + 2 are written.
                                int Yval = (int)(yNow - (yNow + 0.5) * sizey / y0Now);

                                // A negative half-width, which appears when the inset is close to
                                // the traced offset, is clamped so the span collapses to the
                                // centre columns.
                                if (Xnow < 0)
                                {
                                    Xnow = 0;
                                }

                                // Near the centre (y1 + 0.5)·Size/b exceeds y1, giving a negative
                                // offset; those points have no row on the inset ellipse and are
                                // dropped.
                                if (Yval >= 0)
                                {
                                    if (Xnow == 0 && x0 == x1)
                                    {
                                        LeftArray[y - Yval] = x0;
                                        RightArray[y - Yval] = x1 + 1;
                                        LeftArray[y0 + Yval] = x0;
                                        RightArray[y0 + Yval] = x1 + 1;
                                    }
                                    else
                                    {
                                        LeftArray[y - Yval] = (x0 - Xnow);
                                        RightArray[y - Yval] = x1 + Xnow;
                                        LeftArray[y0 + Yval] = (x0 - Xnow);
                                        RightArray[y0 + Yval] = x1 + Xnow;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Row step: y1 advances, the test point is re-evaluated and x narrows
                            // at most once, then the inset point for the new (x, y1) is written if
                            // its offset is not negative.
                            y1 = y1 + 1;

                            double yval = y1;
                            bb = yval + 0.5;
                            Sum2 = (bb * bb) * R1;
                            if ((Sum1 + Sum2) > 1.0)
                            {

                                x = x - 1;

                                aa = x - 0.5;
                                Sum1 = (aa * aa) * R0;
                            }

                            int Sizey = Size;
                            // Same inset mapping as the shrink branch, here with bb = y1 + 0.5 for
                            // the new row.
                            Xnow = (int)(x - aa * Sizey / a0Now);
                            int Yval = (int)(yval - Sizey * bb / y0Now);

                            if (Xnow < 0)
                            {
                                Xnow = 0;
                            }

                            if (Yval >= 0)
                            {
                                if (Xnow == 0 && x0 == x1)
                                {
                                    LeftArray[y - Yval] = x0;
                                    RightArray[y - Yval] = x1 + 1;
                                    LeftArray[y0 + Yval] = x0;
                                    RightArray[y0 + Yval] = x1 + 1;
                                }
                                else
                                {
                                    LeftArray[y - Yval] = (x0 - Xnow);
                                    RightArray[y - Yval] = x1 + Xnow;
                                    LeftArray[y0 + Yval] = (x0 - Xnow);
                                    RightArray[y0 + Yval] = x1 + Xnow;
                                }
                            }
                        }

                    } while (x > 0);

                    // Height becomes the number of rows below the lower centre row; if the trace
                    // stopped short of that, the outer rows of the inset shape are filled with the
                    // centre columns only.
                    Height = Height - y0;

                    if (y1 != Height)
                    {
                        if (y1 < Height)
                        {
                            // Num1 = y1 - Size is the inset offset where filling starts. Xnow is
                            // reused as a counter that starts at that offset and rises with each
                            // pass, so rows at negative offsets are skipped until it reaches 0.
                            // yVal and y0Val are the upper and lower rows at that offset, and yn
                            // counts Height - y1 + 1 passes.
                            int Num1 = y1 - Size;
                            Xnow = Num1;
                            int y0Val = Num1 + y0;
                            int yVal = y - y1 + Size;
                            int yn = Height - y1 + 1;

                            do
                            {
                                if (Xnow >= 0)
                                {
                                    // With a single centre column the cap span ends at x1 + 1,
                                    // matching the zero-half-width case above; with two centre
                                    // columns it is x0..x1.
                                    if (x0 == x1)
                                    {


                                        LeftArray[yVal] = x0;
                                        RightArray[yVal] = x1 + 1;
                                        LeftArray[y0Val] = x0;
                                        RightArray[y0Val] = x1 + 1;

                                    }
                                    else
                                    {
                                        LeftArray[yVal] = x0;
                                        RightArray[yVal] = x1;

                                        LeftArray[y0Val] = x0;
                                        RightArray[y0Val] = x1;
                                    }
                                }

                                // The counter and both row indices step outward together, so the
                                // offset the counter tests always belongs to the rows about to be
                                // written.
                                Xnow = Xnow + 1;

                                yVal = yVal - 1;
                                y0Val = y0Val + 1;
                                yn = yn - 1;
                            } while (yn > 0);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Draws a straight line with the width Size and the height Height,and two arrays.
        /// <para>用数组生成直线。</para>
        /// </summary>
        /// <param name="Width">The width of the line.
        /// <para>直线的水平距离。</para></param>
        /// <param name="Height">The height of the line.
        /// <para>直线的垂直距离。</para></param>
        /// <param name="Size">The size of the line.
        /// <para>直线的粗细。</para></param>
        /// <param name="LeftArray">The left array，must of the length Size+Height or longer.
        /// <para>直线的左边数组，长度必须大于等于Size+Height。</para></param>
        /// <param name="RightArray">The right array，must of the length Size+Height or longer.
        /// <para>直线的右边数组，长度必须大于等于Size+Height。</para></param>
        public void LineArrayLR(int Width, int Height, int Size, int[] LeftArray, int[] RightArray)
        {

            // Builds the spans of a line from (0,0) to (Width, Height) drawn with a Size×Size
            // square pen; rows 0..Size + Height - 1 each get a left and right x within 0..Width +
            // Size - 1, and any failed check leaves the arrays untouched.
            if (Size >= 1 && Width >= 0 && Height >= 0 && LeftArray != null)
            {
                int t, x, y, tNow, x1;
                double xf, yf;

                if (LeftArray.Length >= Size + Height && RightArray != null && RightArray.Length >= Size + Height)
                {
                    // Size becomes the pen's extent beyond one pixel, so a pen placed at column x
                    // and row t covers x..x + Size and rows t..t + Size.
                    Size = Size - 1;

                    xf = Width;
                    yf = Height;

                    // Rows 0..Size start at column 0, the left side of the pen at the start point;
                    // row Size is also the left edge for t = 0, which the shallow loop never
                    // writes because tNow starts at 0.
                    y = 0;
                    do
                    {
                        LeftArray[y] = 0;
                        y = y + 1;
                    } while (y <= Size);

                    // Shallow line, with more columns than rows: every column x is visited and its
                    // row t = x·Height/Width is rounded to nearest; since the slope is below 1, t
                    // rises by at most one per column and no row is skipped.
                    if (Width > Height)
                    {
                        tNow = 0;
                        x = 0;
                        // Width 4, Height 2, Size 1 (Size 0 here): x = 0..4 give t = 0, 1, 1, 2,
                        // 2, so row 0 spans 0..0, row 1 spans 1..2 and row 2 spans 3..4.
                        do
                        {
                            t = (int)(x * yf / xf + 0.5);
                            if (tNow != t)
                            {
                                tNow = t;
                                // A left edge is recorded only on the first column of a new row,
                                // the start of that row's run, and Size rows lower because it is
                                // the pen's bottom-left corner that reaches that row first.
                                LeftArray[t + Size] = x;
                            }
                            // RightArray[t] is rewritten at every column on that row, so it ends
                            // with the last column of the run plus the pen's width.
                            RightArray[t] = x + Size;

                            x = x + 1;
                        } while (x <= Width);
                    }
                    else
                    {
                        // Steep or diagonal line: every row t gets its rounded column, with the
                        // pen's left edge recorded Size rows lower and its right edge on the same
                        // row; Height 0 reaches here only with Width 0, giving a single pen
                        // square.
                        t = 0;
                        do
                        {
                            x1 = Height == 0 ? 0 : (int)(t * xf / yf + 0.5);
                            LeftArray[t + Size] = x1;
                            RightArray[t] = x1 + Size;

                            t = t + 1;
                        } while (t <= Height);
                    }

                    // Rows Height..Height + Size, below the last centre-line row, all end at Size
                    // + Width, the right side of the pen at the end point.
                    t = Size + Width;
                    y = Height;
                    x = Size + Height;
                    do
                    {
                        RightArray[y] = t;
                        y = y + 1;
                    } while (y <= x);

                }
            }
        }

        /// <summary>
        /// Draws a straight line with the width of Size and the height of Height,and two arrays, with
        /// parameters from the Width and the Height.
        /// <para>用数组生成直线，椭圆状连接的，大小是Size的直线，直线水平距离是Width，垂直距离是Height。</para>
        /// </summary>
        /// <param name="Width">The width of the line.
        /// <para>直线的水平距离。</para></param>
        /// <param name="Height">The height of the line.
        /// <para>直线的垂直距离。</para></param>
        /// <param name="Size">The size of the line.
        /// <para>直线的粗细。</para></param>
        /// <param name="LeftArray">The left array，must of the length Size+Height or longer.
        /// <para>直线的左边数组，长度必须大于等于椭圆的直径Size+直线的垂直距离Height。</para></param>
        /// <param name="RightArray">The right array，must of the length Size+Height or longer.
        /// <para>直线的右边数组，长度必须大于等于椭圆的直径Size+直线的垂直距离Height。</para></param>
        public void LineEllipseArrayLR(int Width, int Height, int Size, int[] LeftArray, int[] RightArray)
        {
            // Builds the spans of a line from (0,0) to (Width, Height) drawn with a round pen of
            // diameter Size, by stamping the pen's spans at every step and keeping the outermost
            // edges of each row.
            if (Size >= 1 && LeftArray != null && LeftArray.Length >= (Size + Height)
                && RightArray != null && RightArray.Length >= (Size + Height) && Width >= 0
                && Height >= 0)
            {
                int k, j, i, i1, l, m, n;
                int[] ELeft, ERight;
                double dx, dy;

                // The pen comes from EllipseArrayLR with a Size×Size box, so pens of size 1 or 2
                // are solid squares and larger ones are traced ellipses.
                ELeft = new int[Size]; ERight = new int[Size];

                EllipseArrayLR(Size, Size, ELeft, ERight);

                // From here Size is the pen's last row and column index, and rows 0..Size + Height
                // are the output rows.
                Size = Size - 1;

                dx = Width;
                dy = Height;
                n = 0;
                // Each row starts with left at the largest possible value Size + Width and right
                // at 0, so the first stamp touching a row replaces both through the comparisons
                // below.
                do
                {
                    LeftArray[n] = (Size + Width);
                    RightArray[n] = 0;
                    n = n + 1;
                } while (n <= (Size + Height));

                // Shallow or diagonal line: one stamp per column k at row round(k·Height/Width);
                // with a slope of at most 1, consecutive stamps are at most one pixel apart in
                // both directions.
                if (Width >= Height)
                {

                    k = 0;
                    do
                    {
                        // Width 0 here implies Height 0, so the check avoids 0/0 and stamps once
                        // at the origin.
                        int y0 = Width == 0 ? 0 : (int)(k * dy / dx + 0.5);
                        j = 0;
                        do
                        {
                            // Pen row j is shifted right by k and down by y0; a row's left edge
                            // only decreases and its right edge only increases. A 3×3 pen has rows
                            // 1..1, 0..2, 1..1; with Width 1 and Height 0 it is stamped at k = 0
                            // and k = 1, so row 1 becomes 0..3 and rows 0 and 2 become 1..2.
                            i = ERight[j] + k;
                            i1 = ELeft[j] + k;
                            if (RightArray[y0] < i)
                            {
                                RightArray[y0] = i;
                            }
                            if (LeftArray[y0] > i1)
                            {
                                LeftArray[y0] = i1;
                            }
                            j = j + 1;
                            y0 = y0 + 1;
                        } while (j <= Size);
                        k = k + 1;
                    } while (k <= Width);
                }
                else
                {
                    // Steep line: one stamp per row j at column round(j·Width/Height); Height is
                    // positive in this branch, so the division is defined.
                    j = 0;
                    do
                    {
                        // m is the centre-line column for row j, and pen row k lands on output row
                        // j + k.
                        m = (int)(j * dx / dy + 0.5);
                        k = 0;
                        l = j;
                        do
                        {
                            i = ERight[k] + m;
                            i1 = ELeft[k] + m;
                            if (RightArray[l] < i)
                            {
                                RightArray[l] = i;
                            }
                            if (LeftArray[l] > i1)
                            {
                                LeftArray[l] = i1;
                            }
                            k = k + 1;
                            l = l + 1;
                        } while (k <= Size);
                        j = j + 1;
                    } while (j <= Height);
                }
            }
        }


        #endregion DrawSetting...

        #region DrawImage...

        #region DrawImageCompress
        /// <summary>
        /// Draws an image on the bitmap with the given image's x-coordinate, y-coordinate, 
        /// width, height compressing mode, copy region.
        /// <para>用给定的图片的绘制区域、压缩倍数和复制区域，在绘图面上绘制图像。</para>
        /// </summary>
        /// <param name="DrawMode">See EvreRaMode.
        /// <para>参考TDDrawMode。</para></param>
        /// <param name="Mode">See EvreRaCompressMode.
        /// <para>参考TDDrawCompressMode。</para></param>
        /// <param name="PosX">The x-coordinate on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形横坐标。</para></param>
        /// <param name="PosY">The y-coordinate on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形纵坐标。</para></param>
        /// <param name="Width">The width on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形又像宽度。</para></param>
        /// <param name="Height">The height on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形又像高度。</para></param>
        /// <param name="Image">A EvreRaImage to draw.
        /// <para>要绘制的图形。</para></param>
        public unsafe void DrawImageCompressRegion(EvreRaMode DrawMode, EvreRaCompressMode Mode,
            int PosX, int PosY, int Width, int Height, EvreRaImage Image)
        {
            // Draws the image shrunk by the integer value of Mode; the image must be at least that
            // many pixels in each direction, and the target rectangle must have a positive size.
            if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
            {

                int EndY, Now, EndX, BeginX, BeginY;
                int imagewidth = Image.MyWidth;

                // (int)Mode is the shrink factor and the divisor for every size below.
                if (imagewidth >= (int)Mode)
                {
                    int imageheight = Image.MyHeight;
                    if (imageheight >= (int)Mode)
                    {
                        // A negative position is moved to 0 without reducing Width or Height, so
                        // the rectangle shifts right or down rather than being cut.
                        if (PosX < 0)
                        {
                            PosX = 0;
                        }

                        if (PosY < 0)
                        {
                            PosY = 0;
                        }

                        int y, x, EndY1;

                        // Width and Height are limited to the shrunk image size: a 100×60 image at
                        // x2 gives 50×30, so PosX 40 with Width 20 becomes Width 10.
                        int drawwidth = imagewidth / (int)Mode;
                        if (PosX + Width > drawwidth)
                        {
                            Width = drawwidth - PosX;
                        }

                        EndY1 = imageheight / (int)Mode;
                        if (PosY + Height > EndY1)
                        {
                            Height = EndY1 - PosY;
                        }

                        // A position at or beyond the shrunk image's edge leaves a size of zero or
                        // less after the limits above, and nothing is drawn.
                        if (Width >= 1 && Height >= 1)
                        {
                            // Rectangles entirely outside the drawable bounds are rejected before
                            // the intersection; Now holds MyMaxX, x holds MyBeginX, EndY1 is
                            // reused for MyMaxY and y holds MyBeginY.
                            Now = this.MyMaxX;
                            if (PosX < Now)
                            {
                                x = this.MyBeginX;
                                if (Width + PosX > x)
                                {
                                    EndY1 = this.MyMaxY;
                                    if (PosY < EndY1)
                                    {
                                        y = this.MyBeginY;
                                        if (Height + PosY > y)
                                        {

                                            // The intersection of the requested rectangle with the
                                            // drawable bounds; the shrink routines receive only
                                            // the clip and the whole image, so these bounds are
                                            // the only position they get.
                                            BeginX = PosX;
                                            EndX = Width + PosX;
                                            BeginY = PosY;
                                            EndY = Height + PosY;
                                            if (PosX < x) { BeginX = x; }
                                            if (EndX > Now) { EndX = Now; }
                                            if (PosY < y) { BeginY = y; }
                                            if (EndY > EndY1) { EndY = EndY1; }

                                            // A Mode value other than x1..x4 matches no case and
                                            // draws nothing; in each case a DrawMode other than
                                            // RGB selects the ARGB routine.
                                            switch (Mode)
                                            {
                                                #region x1
                                                // At factor 1 the full image is drawn at the origin.
                                                // The image size is passed as the target size and the
                                                // clip picks out the requested rectangle.
                                                case EvreRaCompressMode.x1:
                                                    {
                                                        if (DrawMode == EvreRaMode.RGB)
                                                        {
                                                            EvreRaClip drawclip1 = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);

                                                            EvreRaStretch.DrawImageRGB(drawclip1, 0, 0, imagewidth, imageheight, Image, 0, 0, imagewidth, imageheight);
                                                        }
                                                        else
                                                        {
                                                            EvreRaClip drawclip = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);

                                                            EvreRaStretch.DrawImageARGB(drawclip, 0, 0, imagewidth, imageheight, Image, 0, 0, imagewidth, imageheight);
                                                        }

                                                    }
                                                    break;
                                                    #endregion x1

                                                    #region x2
                                                // Factors 2 and 3 each have dedicated RGB and ARGB
                                                // routines that take only the clip and the image.
                                                case EvreRaCompressMode.x2:

                                                    if (DrawMode == EvreRaMode.RGB)
                                                    {
                                                        EvreRaClip drawclip1 = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);
                                                        EvreRaStretch.Compress2XRGB(drawclip1, Image);
                                                    }
                                                    else
                                                    {
                                                        EvreRaClip drawclip = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);
                                                        EvreRaStretch.Compress2XARGB(drawclip, Image);
                                                    }
                                                    break;
                                                #endregion x2

                                                #region x3
                                                case EvreRaCompressMode.x3:
                                                    if (DrawMode == EvreRaMode.RGB)
                                                    {
                                                        EvreRaClip drawclip1 = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);
                                                        EvreRaStretch.Compress3XRGB(drawclip1, Image);
                                                    }
                                                    else
                                                    {
                                                        EvreRaClip drawclip = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);
                                                        EvreRaStretch.Compress3XARGB(drawclip, Image);
                                                    }
                                                    break;
                                                #endregion x3

                                                #region x4
                                                // Factor 4 follows the same pattern with its own
                                                // routine pair.
                                                case EvreRaCompressMode.x4:
                                                    if (DrawMode == EvreRaMode.RGB)
                                                    {
                                                        EvreRaClip drawclip1 = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);
                                                        EvreRaStretch.Compress4XRGB(drawclip1, Image);
                                                    }
                                                    else
                                                    {
                                                        EvreRaClip drawclip = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);
                                                        EvreRaStretch.Compress4XARGB(drawclip, Image);
                                                    }
                                                    break;
                                                    #endregion x4
                                            }
                                        }

                                    }

                                }
                            }

                        }

                    }
                }



            }
        }


        /// <summary>
        /// Draws an image on the bitmap with the four x-coordinates, y-coordinates, two widths, two heights 
        /// compressing mode, copy region.
        /// <para>用给定的图片的绘制区域、压缩倍数和复制区域，在绘图面上绘制图像。</para>
        /// </summary>
        /// <param name="DrawMode">See EvreRaMode.
        /// <para>参考TDDrawMode。</para></param>
        /// <param name="X">The x-coordinate on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形横坐标。</para></param>
        /// <param name="Y">The y-coordinate on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形纵坐标。</para></param>
        /// <param name="Width">The width on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形又像宽度。</para></param>
        /// <param name="Height">The height on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形又像高度。</para></param>
        /// <param name="Image">A EvreRaImage to draw.
        /// <para>要绘制的图形。</para></param>
        /// <param name="ImageX">The begin x-coordinate of the image to draw.
        /// <para>在图像上绘制的横坐标。</para></param>
        /// <param name="ImageY">The begin y-coordinate of the image to draw.
        /// <para>在图像上绘制的纵坐标。</para></param>
        /// <param name="ImageWidth">The width of the image to draw.
        /// <para>在图像上绘制的宽度。</para></param>
        /// <param name="ImageHeight">The height of the image to draw.
        /// <para>在图像上绘制的高度。</para></param>
        public unsafe void DrawImageCompressRegion(EvreRaMode DrawMode, int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY,
            int ImageWidth, int ImageHeight)
        {
            // Shrinks a source rectangle of the image into the surface; the guard checks the
            // surface's MyWidth and MyHeight and the source size, while X, Y, Width and Height are
            // used only to build the clip.
            if (Image != null && Image.pMem != null
                && MyWidth >= 1 && MyHeight >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
            {
                int EndY, Now, EndX, imagey, imagex, imageheight;

                int imagewidth = Image.MyWidth;

                // Source clamping: a region wider than the image becomes the full width starting
                // at 0, and one running past the right edge is moved left to end at it, keeping
                // its width; an image 200 wide with ImageX 150 and ImageWidth 80 gives ImageX 120.
                if (ImageWidth > imagewidth)
                {
                    ImageX = 0;

                    ImageWidth = imagewidth;
                }

                // imagex briefly holds the image height for the vertical clamp; it is reused below
                // for MyMaxX.
                imagex = Image.MyHeight;
                if (ImageHeight > imagex)
                {
                    ImageY = 0;
                    ImageHeight = imagex;
                }

                if (ImageX + ImageWidth > imagewidth)
                {
                    ImageX = imagewidth - ImageWidth;
                }

                if (ImageY + ImageHeight > imagex)
                {
                    ImageY = imagex - ImageHeight;
                }

                int y;
                // Now..EndX and y..EndY start as the requested target and are cut to the drawable
                // bounds.
                Now = X;
                EndX = X + Width;

                y = Y;
                EndY = Y + Height;


                imagewidth = this.MyBeginX;
                if (X < imagewidth)
                {
                    Now = imagewidth;
                }

                imagex = this.MyMaxX;
                if (EndX > imagex)
                {
                    EndX = imagex;
                }

                imageheight = this.MyBeginY;
                if (Y < imageheight)
                {
                    y = imageheight;
                }

                imagey = this.MyMaxY;
                if (EndY > imagey)
                {
                    EndY = imagey;
                }

                // The routine variant depends on MyMaxX: above 16000 the Array routines, above
                // 1000 the Large ones and otherwise the Small ones, so a MyMaxX of exactly 1000
                // still takes Small. Each routine receives MyMaxX and MyMaxY (in imagex and
                // imagey) after the clip, followed by the clamped source rectangle.
                if (DrawMode == EvreRaMode.RGB)
                {
                    if (imagex > 16000)
                    {
                        EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, Now, EndX, y, EndY);

                        EvreRaStretch.CompressRGBArray(draw1, imagex, imagey, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                    }
                    else if (imagex > 1000)
                    {


                        EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, Now, EndX, y, EndY);

                        EvreRaStretch.CompressRGBLarge(draw1, imagex, imagey, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                    }
                    else
                    {

                        EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, Now, EndX, y, EndY);

                        EvreRaStretch.CompressRGBSmall(draw1, imagex, imagey, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                    }
                }
                else
                {
                    // The ARGB path uses the same thresholds and arguments as the RGB path.
                    if (imagex > 16000)
                    {
                        EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, Now, EndX, y, EndY);

                        EvreRaStretch.CompressARGBArray(draw, imagex, imagey, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                    }
                    else if (imagex > 1000)
                    {
                        EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, Now, EndX, y, EndY);

                        EvreRaStretch.CompressARGBLarge(draw, imagex, imagey, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                    }
                    else
                    {
                        EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, Now, EndX, y, EndY);

                        EvreRaStretch.CompressARGBSmall(draw, imagex, imagey, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                    }
                }

            }
        }



        /// <summary>
        /// Draws an image on the bitmap with the given image's x-coordinate, y-coordinate, 
        /// width, height compressing mode, and the border region.
        /// <para>用给定的图片的绘制区域、压缩倍数和绘制边缘复制区域，在绘图面上绘制图像。</para>
        /// </summary>
        /// <param name="DrawMode">See EvreRaMode.
        /// <para>参考TDDrawMode。</para></param>
        /// <param name="Mode">See EvreRaCompressMode.
        /// <para>参考TDDrawCompressMode。</para></param>
        /// <param name="Image">A EvreRaImage to draw.
        /// <para>要绘制的图形。</para></param>
        public unsafe void DrawImageCompressBorder(EvreRaMode DrawMode, EvreRaCompressMode Mode, EvreRaImage Image)
        {

            // Draws the strips that an integer shrink leaves along the right and bottom edges when
            // the image size is not a multiple of the factor; Mode must be at least x2.
            if (Image != null && Image.pMem != null && Mode >= EvreRaCompressMode.x2)
            {
                int drawendx, drawendy;
                bool xBol, yBol;

                int imagewidth, width, height, imageheight;

                imagewidth = Image.MyWidth;

                imageheight = Image.MyHeight;

                // width and height are the image size rounded down to a multiple of the factor; a
                // zero quotient means the image is smaller than the factor and nothing is drawn.
                width = imagewidth / (int)Mode;
                if (width != 0)
                {
                    height = imageheight / (int)Mode;
                    if (height != 0)
                    {
                        width = width * (int)Mode;
                        height = height * (int)Mode;

                        // When both dimensions divide exactly there is no leftover strip and the
                        // method draws nothing.
                        if (width != imagewidth || height != imageheight)
                        {
                            int beginWidth, beginHeight, xwidth, xheight, x0, y0;

                            int drawbeginx, drawbeginy;

                            // beginWidth and beginHeight are the index of the last full shrunk
                            // column and row, and xwidth and xheight the shrunk size: a 101×50
                            // image at x2 gives width 100, beginWidth 49, xwidth 50, beginHeight
                            // 24 and xheight 25.
                            beginWidth = (width - (int)Mode) / (int)Mode;
                            beginHeight = (height - (int)Mode) / (int)Mode;

                            xwidth = width / (int)Mode;
                            xheight = height / (int)Mode;
                            // These bounds are clamped to the drawable area; x0 and y0 are the
                            // resulting strip thicknesses, and at least one must be 1 or more for
                            // anything to be drawn.
                            drawbeginx = this.MyBeginX;
                            if (beginWidth < drawbeginx)
                            {
                                beginWidth = drawbeginx;
                            }
                            drawendx = this.MyMaxX;
                            if (xwidth > drawendx)
                            {
                                xwidth = drawendx;
                            }
                            drawbeginy = this.MyBeginY;
                            if (beginHeight < drawbeginy)
                            {
                                beginHeight = drawbeginy;
                            }
                            drawendy = this.MyMaxY;
                            if (xheight > drawendy)
                            {
                                xheight = drawendy;
                            }

                            x0 = xwidth - beginWidth;
                            y0 = xheight - beginHeight;

                            if (x0 >= 1 || y0 >= 1)
                            {

                                // xBol marks a right strip (leftover columns and room on the
                                // surface) and yBol a bottom strip; for the 101×50 image only xBol
                                // is true, so only the right strip at columns 49..50, rows 0..25
                                // is drawn.
                                if (width != imagewidth && x0 >= 1)
                                {
                                    xBol = true;
                                }
                                else
                                {
                                    xBol = false;
                                }

                                if (height != imageheight && y0 >= 1)
                                {
                                    yBol = true;
                                }
                                else
                                {
                                    yBol = false;
                                }

                                // When both strips exist, the right strip's rows end at xheight -
                                // 1 and the bottom strip's columns at xwidth - 1, and the corner
                                // region is passed to a separate corner routine.
                                bool border = xBol && yBol;

                                // Only x2, x3 and x4 have cases, and the guard already excludes
                                // smaller factors.
                                switch (Mode)
                                {
                                    #region x2
                                    case EvreRaCompressMode.x2:
                                        if (DrawMode == EvreRaMode.RGB)
                                        {
                                            // RGB path: with both strips the right, bottom and
                                            // corner routines run in that order; otherwise only
                                            // the existing strip is drawn at full length.
                                            if (border)
                                            {
                                                // Right strip: columns beginWidth..xwidth, rows
                                                // 0..xheight - 1.
                                                EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight - 1);
                                                EvreRaStretch.CompressBorderRight2XRGB(draw, Image);

                                                // Bottom strip: rows beginHeight..xheight, columns
                                                // 0..xwidth - 1.
                                                EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth - 1, beginHeight, xheight);
                                                EvreRaStretch.CompressBorderBottom2XRGB(draw1, Image);

                                                // Corner: columns beginWidth..xwidth and rows
                                                // beginHeight..xheight.
                                                EvreRaClip draw2 = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, beginHeight, xheight);

                                                EvreRaStretch.CompressBorderCorner2XRGB(draw2, Image);
                                            }
                                            else
                                            {
                                                if (xBol)
                                                {
                                                    // Right strip alone spans rows 0..xheight.
                                                    EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight);
                                                    EvreRaStretch.CompressBorderRight2XRGB(draw, Image);
                                                }

                                                if (yBol)
                                                {
                                                    // Bottom strip alone spans columns 0..xwidth.
                                                    EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth, beginHeight, xheight);
                                                    EvreRaStretch.CompressBorderBottom2XRGB(draw1, Image);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The ARGB path repeats the RGB clip layout with the
                                            // ARGB routines.
                                            if (border)
                                            {
                                                EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight - 1);
                                                EvreRaStretch.CompressBorderRight2XARGB(draw, Image);

                                                EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth - 1, beginHeight, xheight);
                                                EvreRaStretch.CompressBorderBottom2XARGB(draw1, Image);


                                                EvreRaClip draw2 = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, beginHeight, xheight);

                                                EvreRaStretch.CompressBorderCorner2XARGB(draw2, Image);
                                            }
                                            else
                                            {
                                                if (xBol)
                                                {
                                                    EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight);
                                                    EvreRaStretch.CompressBorderRight2XARGB(draw, Image);
                                                }

                                                if (yBol)
                                                {
                                                    EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth, beginHeight, xheight);
                                                    EvreRaStretch.CompressBorderBottom2XARGB(draw1, Image);
                                                }
                                            }
                                        }
                                        break;
                                    #endregion x2
                                    #region x3
                                    // Factor 3 uses the same clip layout with its dedicated
                                    // routines.
                                    case EvreRaCompressMode.x3:
                                        if (DrawMode == EvreRaMode.RGB)
                                        {
                                            if (border)
                                            {
                                                EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight - 1);
                                                EvreRaStretch.CompressBorderRight3XRGB(draw, Image);


                                                EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth - 1, beginHeight, xheight);
                                                EvreRaStretch.CompressBorderBottom3XRGB(draw1, Image);


                                                EvreRaClip draw2 = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, beginHeight, xheight);

                                                EvreRaStretch.CompressBorderCorner3XRGB(draw2, Image);
                                            }
                                            else
                                            {
                                                if (xBol)
                                                {
                                                    EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight);
                                                    EvreRaStretch.CompressBorderRight3XRGB(draw, Image);
                                                }

                                                if (yBol)
                                                {
                                                    EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth, beginHeight, xheight);
                                                    EvreRaStretch.CompressBorderBottom3XRGB(draw1, Image);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (border)
                                            {
                                                EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight - 1);
                                                EvreRaStretch.CompressBorderRight3XARGB(draw, Image);

                                                EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth - 1, beginHeight, xheight);
                                                EvreRaStretch.CompressBorderBottom3XARGB(draw1, Image);

                                                EvreRaClip draw2 = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, beginHeight, xheight);

                                                EvreRaStretch.CompressBorderCorner3XARGB(draw2, Image);

                                            }
                                            else
                                            {
                                                if (xBol)
                                                {
                                                    EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight);
                                                    EvreRaStretch.CompressBorderRight3XARGB(draw, Image);
                                                }

                                                if (yBol)
                                                {
                                                    EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth, beginHeight, xheight);
                                                    EvreRaStretch.CompressBorderBottom3XARGB(draw1, Image);
                                                }
                                            }
                                        }
                                        break;
                                    #endregion x3
                                    #region x4
                                    // Factor 4 uses the generic xX routines with the factor passed
                                    // explicitly as 4, with the same clip layout as x2 and x3.
                                    case EvreRaCompressMode.x4:
                                        if (DrawMode == EvreRaMode.RGB)
                                        {
                                            if (border)
                                            {
                                                EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight - 1);
                                                EvreRaStretch.CompressBorderRightxXRGB(draw, Image, 4);


                                                EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth - 1, beginHeight, xheight);
                                                EvreRaStretch.CompressBorderBottomxXRGB(draw1, Image, 4);

                                                EvreRaClip draw2 = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, beginHeight, xheight);

                                                EvreRaStretch.CompressBorderCornerxXRGB(draw2, Image, 4);
                                            }
                                            else
                                            {
                                                if (xBol)
                                                {
                                                    EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight);
                                                    EvreRaStretch.CompressBorderRightxXRGB(draw, Image, 4);
                                                }

                                                if (yBol)
                                                {
                                                    EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth, beginHeight, xheight);
                                                    EvreRaStretch.CompressBorderBottomxXRGB(draw1, Image, 4);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (border)
                                            {
                                                EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight - 1);
                                                EvreRaStretch.CompressBorderRightxXARGB(draw, Image, 4);

                                                EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth - 1, beginHeight, xheight);
                                                EvreRaStretch.CompressBorderBottomxXARGB(draw1, Image, 4);


                                                EvreRaClip draw2 = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, beginHeight, xheight);

                                                EvreRaStretch.CompressBorderCornerxXARGB(draw2, Image, 4);

                                            }
                                            else
                                            {
                                                if (xBol)
                                                {
                                                    EvreRaClip draw = new EvreRaClip(this.pMem, MyMemWidth, beginWidth, xwidth, 0, xheight);
                                                    EvreRaStretch.CompressBorderRightxXARGB(draw, Image, 4);
                                                }

                                                if (yBol)
                                                {
                                                    EvreRaClip draw1 = new EvreRaClip(this.pMem, MyMemWidth, 0, xwidth, beginHeight, xheight);
                                                    EvreRaStretch.CompressBorderBottomxXARGB(draw1, Image, 4);
                                                }
                                            }

                                        }
                                        break;
                                        #endregion x4
                                }
                            }
                        }
                    }
                }

            }
        }
        #endregion DrawImageCompress

        #region DrawImageStretch

        /// <summary>
        /// Draws an image on the bitmap with the given image's x-coordinate, y-coordinate, 
        /// width, height stretching over the given image's regional position and sizes, with
        /// alpha select.
        /// <para>用给定的图片的绘制区域拉伸给定的图片的复制区域和大小，在绘图面上绘制透明度选择的图像。</para>
        /// </summary>
        /// <param name="Alpha">Is alpha.
        /// <para>是否存在透明度。</para></param>
        /// <param name="X">The x-coordinate on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形横坐标。</para></param>
        /// <param name="Y">The y-coordinate on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形纵坐标。</para></param>
        /// <param name="Width">The width on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形又像宽度。</para></param>
        /// <param name="Height">The height on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形又像高度。</para></param>
        /// <param name="Image">A EvreRaImage to draw.
        /// <para>要绘制的图形。</para></param>
        /// <param name="ImageX">The begin x-coordinate of the image to draw.
        /// <para>在图像上绘制的横坐标。</para></param>
        /// <param name="ImageY">The begin y-coordinate of the image to draw.
        /// <para>在图像上绘制的纵坐标。</para></param>
        /// <param name="ImageWidth">The width of the image to draw.
        /// <para>在图像上绘制的宽度。</para></param>
        /// <param name="ImageHeight">The height of the image to draw.
        /// <para>在图像上绘制的高度。</para></param>
        public unsafe void DrawImageStretchClip(bool Alpha, int X, int Y, int Width, int Height,
            EvreRaImage Image, double ImageX, double ImageY, double ImageWidth, double ImageHeight)
        {
            // Stretches a fractional source rectangle of the image onto the target after cutting
            // the target to the drawable bounds; the guard checks only the image, its memory and
            // the surface size.
            if (Image != null && Image.pMem != null && MyWidth >= 1 && MyHeight >= 1)
            {
                double imagewidth1, imageheight1;
                int drawbeginy, drawendx, x, drawendy, y, imagewidth, imageheight;

                imagewidth = Image.MyWidth;

                // Source clamping as in the integer overload, done in doubles: a region that is
                // too wide becomes the full width from 0, and one running past the edge is shifted
                // left.
                if (ImageWidth > imagewidth)
                {
                    ImageX = 0;
                    ImageWidth = imagewidth;
                }

                imageheight1 = Image.MyHeight;
                if (ImageHeight > imageheight1)
                {
                    ImageY = 0;
                    ImageHeight = imageheight1;
                }

                if (ImageX + ImageWidth > imagewidth)
                {
                    ImageX = imagewidth - ImageWidth;
                }

                if (ImageY + ImageHeight > imageheight1)
                {
                    ImageY = imageheight1 - ImageHeight;
                }
                // Variables are reused: x and drawendx are the horizontal target range,
                // imageheight the top row, drawbeginy holds MyBeginX, imagewidth1 MyMaxX,
                // imageheight1 MyBeginY and y MyMaxY.
                x = X;
                drawendx = X + Width;

                imageheight = Y;
                drawendy = Y + Height;

                drawbeginy = this.MyBeginX;
                if (X < drawbeginy)
                {
                    x = drawbeginy;
                }

                imagewidth1 = this.MyMaxX;
                if (drawendx > imagewidth1)
                {
                    // MyMaxX passes through a double and is cast back to int, which keeps its
                    // value for any int.
                    drawendx = (int)imagewidth1;
                }

                imageheight1 = this.MyBeginY;
                if (Y < imageheight1)
                {
                    imageheight = (int)imageheight1;
                }

                y = this.MyMaxY;
                if (drawendy > y)
                {
                    drawendy = y;
                }
                // Only the clipped target range and the source rectangle are passed on, so the
                // original X, Y, Width and Height reach the callee only through that range.
                this.DrawImageStretchClipWidthHeightAlpha(x, drawendx, imageheight, drawendy, Image, ImageX, ImageY, ImageWidth, ImageHeight);

            }
        }
        #endregion DrawImageStretch

        #region DrawImageQuality

        /// <summary>
        /// Draws an image on the bitmap with the given image's x-coordinate, y-coordinate, 
        /// width, height stretching over the given image's regional position and sizes, with
        /// alpha select.
        /// <para>用给定的图片的绘制区域拉伸给定的图片的复制区域和大小，在绘图面上绘制透明度选择的图像。</para>
        /// </summary>
        /// <param name="DrawMode">See EvreRaMode.
        /// <para>参考TDDrawMode。</para></param>
        /// <param name="PosX">The x-coordinate on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形横坐标。</para></param>
        /// <param name="PosY">The y-coordinate on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形纵坐标。</para></param>
        /// <param name="Width">The width on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形又像宽度。</para></param>
        /// <param name="Height">The height on the surface that be drawing relatively.
        /// <para>在绘图面上绘制的图形又像高度。</para></param>
        /// <param name="Image">A EvreRaImage to draw.
        /// <para>要绘制的图形。</para></param>
        /// <param name="ImageX">The begin x-coordinate of the image to draw.
        /// <para>在图像上绘制的横坐标。</para></param>
        /// <param name="ImageY">The begin y-coordinate of the image to draw.
        /// <para>在图像上绘制的纵坐标。</para></param>
        /// <param name="ImageWidth">The width of the image to draw.
        /// <para>在图像上绘制的宽度。</para></param>
        /// <param name="ImageHeight">The height of the image to draw.
        /// <para>在图像上绘制的高度。</para></param>
        public unsafe void DrawImageQuality(EvreRaMode DrawMode, int PosX, int PosY, int Width, int Height,
            EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
        {
            // Passes an integer source rectangle and the target rectangle PosX, PosY, Width,
            // Height to DrawImageRGB or DrawImageARGB, drawing only where the target meets the
            // drawable bounds; all four sizes must be positive.
            if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
            {
                int MaxY, Now, EndY, y, x, imagewidth, imageheight, BeginX, EndX, BeginY;

                // Returns early unless the target overlaps MyBeginX..MyMaxX and MyBeginY..MyMaxY;
                // Now holds MyMaxX, x MyBeginX, MaxY MyMaxY and y MyBeginY.
                Now = this.MyMaxX;
                if (PosX < Now)
                {
                    x = this.MyBeginX;
                    if (Width + PosX > x)
                    {

                        MaxY = this.MyMaxY;
                        if (PosY < MaxY)
                        {
                            y = this.MyBeginY;
                            if (Height + PosY > y)
                            {
                                // Source clamping: negative origins become 0, oversize widths and
                                // heights are cut to the image, and regions running past the edge
                                // are shifted back inside.
                                if (ImageX < 0) { ImageX = 0; }
                                if (ImageY < 0) { ImageY = 0; }

                                imagewidth = Image.MyWidth;
                                if (ImageWidth > imagewidth) { ImageWidth = imagewidth; }

                                imageheight = Image.MyHeight;
                                if (ImageHeight > imageheight) { ImageHeight = imageheight; }

                                if (ImageX + ImageWidth > imagewidth) { ImageX = imagewidth - ImageWidth; }
                                if (ImageY + ImageHeight > imageheight) { ImageY = imageheight - ImageHeight; }

                                // The clip is the target cut to the drawable bounds, while the
                                // unclipped PosX, PosY, Width and Height are still passed as the
                                // target, so clipping trims pixels without changing the scale.
                                BeginX = PosX;
                                EndX = Width + PosX;

                                BeginY = PosY;
                                EndY = Height + PosY;

                                if (PosX < x) { BeginX = x; }
                                if (EndX > Now) { EndX = Now; }

                                if (PosY < y) { BeginY = y; }
                                if (EndY > MaxY) { EndY = MaxY; }

                                // A DrawMode other than RGB selects the ARGB routine.
                                if (DrawMode == EvreRaMode.RGB)
                                {
                                    EvreRaClip drawclip = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);
                                    EvreRaStretch.DrawImageRGB(drawclip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                                }
                                else
                                {
                                    EvreRaClip drawclip = new EvreRaClip(this.pMem, MyMemWidth, BeginX, EndX, BeginY, EndY);
                                    EvreRaStretch.DrawImageARGB(drawclip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                                }
                            }
                        }

                    }
                }



            }
        }
        #endregion DrawImageQuality

        #endregion DrawImage...

        #endregion Public

        #endregion Functions
    }

}
