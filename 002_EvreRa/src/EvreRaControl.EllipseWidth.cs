/*
 * Rasterizes ellipse outlines, filled ellipses and the four corner arcs of rounded boxes into the
 * pixel buffer pMem. Rows in pMem are MyMemWidth pixels apart, and every write is clipped to the
 * half-open box MyBeginX..MyMaxX by MyBeginY..MyMaxY. Each method walks one quadrant with a
 * midpoint test in two regions, one stepping along x and one along y, and mirrors every step into
 * all four quadrants. Outlines set single pixels, while fills write whole rows either directly
 * into pMem or through MemLineX. Center pixels that the loops skip are drawn with DrawPixelIntern
 * and DrawLineXIntern. The buffer must cover every row and column of that clip box.
 */
using System;

namespace EvreRa
{
    public partial class EvreRaControl : ITDMessage, IDisposable
    {
        /// <summary>
        /// Draws only the four corner arcs of a rounded box, each centered RoundX and RoundY in
        /// from its corner. Each quadrant point (x, y) is mirrored to columns right + x and left -
        /// x and to rows bottom + y and top - y. The rows level with the arc centers (y = 0) are
        /// never drawn, because the second loop stops at y = 1.
        /// </summary>
        unsafe private void DrawEllipseHeight(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, UInt32 Color)
        {
            int x, y;
            int rightX, leftX, lowRow, highRow, lowOffset, highOffset;
            double d1, d2, dx, dy;
            // Reciprocals of the squared radii, so a point lies inside the arc when x * x *
            // RoundSq1 + y * y * RoundSq2 <= 1.
            double RoundSq1 = 1.0 / (RoundX * RoundX);
            double RoundSq2 = 1.0 / (RoundY * RoundY);

            x = 0;
            y = RoundY;
            // Arc centers. With PosX = 10, Width = 30 and RoundX = 4, right = 35 and left = 14. At
            // x = 4 the pixels then land on column 39, the last one, and column 10, the first.
            int right = Width + (PosX - RoundX) - 1;
            int left = PosX + RoundX;
            int bottom = Height + (PosY - RoundY) - 1;
            int top = PosY + RoundY;
            // d2 tests the midpoint halfway between row y and the row below it, starting from the
            // outermost row y = RoundY.
            dy = RoundY - 0.5;
            d2 = dy * dy * RoundSq2;

            // Local copies of the buffer and the clip bounds; a pixel at (col, row) is mem[row *
            // memwidthi + col].
            UInt32* mem = pMem;
            int memwidthi = MyMemWidth;
            int minx = MyBeginX;
            int maxx = MyMaxX;
            int miny = MyBeginY;
            int maxy = MyMaxY;

            // The x-stepping region runs only if the midpoint at x = 1 is inside. For RoundX = 1
            // this always fails, since 1.0 * RoundSq1 is already 1 and d2 is positive, and drawing
            // starts in the second region with x = 0.
            if (1.0 * RoundSq1 + d2 <= 1.0)
            {
                rightX = right;
                lowRow = RoundY + bottom;
                leftX = left;
                highRow = top - RoundY;
                lowOffset = lowRow * memwidthi;
                highOffset = highRow * memwidthi;
                // Each pass moves x one column outward and drops y by one row when the midpoint
                // (x, y - 0.5) is outside. Tracing RoundX = RoundY = 4 gives the points (1,4),
                // (2,3), (3,3) and (4,2). The loop then ends because (4, 1.5) is outside, and the
                // second loop adds (4,1).
                do
                {
                    // x is advanced before plotting, so this loop never draws offset x = 0.
                    x++;
                    rightX++;
                    leftX--;
                    d1 = x * x * RoundSq1;
                    if (d1 + d2 > 1.0)
                    {
                        y--;
                        lowRow--;
                        // The row offsets move with the row counters, so no multiply is needed per
                        // pixel. lowRow walks toward the center from below and highRow from above.
                        lowOffset -= memwidthi;
                        highRow++;
                        highOffset += memwidthi;
                        dy = y - 0.5;
                        d2 = dy * dy * RoundSq2;
                    }
                    // Each of the four mirrored pixels is written only when both its row and its
                    // column lie inside the half-open clip box.
                    if (lowRow >= miny && lowRow < maxy)
                    {
                        if (rightX >= minx && rightX < maxx)
                        {
                            mem[lowOffset + rightX] = Color;
                        }
                        if (leftX >= minx && leftX < maxx)
                        {
                            mem[lowOffset + leftX] = Color;
                        }
                    }
                    if (highRow >= miny && highRow < maxy)
                    {
                        if (rightX >= minx && rightX < maxx)
                        {
                            mem[highOffset + rightX] = Color;
                        }
                        if (leftX >= minx && leftX < maxx)
                        {
                            mem[highOffset + leftX] = Color;
                        }
                    }
                } while (d1 + d2 <= 1.0);
            }
            // The second region tests the midpoint between column x and column x + 1.
            dx = x + 0.5;
            d1 = dx * dx * RoundSq1;
            if (y > 1)
            {
                // The counters are set again from the current x and y, because the first loop may
                // not have run.
                lowRow = y + bottom;
                rightX = right + x;
                highRow = top - y;
                lowOffset = lowRow * memwidthi;
                leftX = left - x;
                highOffset = highRow * memwidthi;
                do
                {
                    y--;
                    lowRow--;
                    lowOffset -= memwidthi;
                    highRow++;
                    highOffset += memwidthi;
                    // x moves one column outward when the midpoint (x + 0.5, y) is still inside; y
                    // drops by one on every pass.
                    if (y * y * RoundSq2 + d1 < 1.0)
                    {
                        x++;
                        rightX++;
                        leftX--;
                        dx = x + 0.5;
                        d1 = dx * dx * RoundSq1;
                    }
                    if (rightX >= minx && rightX < maxx)
                    {
                        if (lowRow >= miny && lowRow < maxy)
                        {
                            mem[lowOffset + rightX] = Color;
                        }
                        if (highRow >= miny && highRow < maxy)
                        {
                            mem[highOffset + rightX] = Color;
                        }
                    }
                    // rightX equals leftX when the mirrored columns meet, for example at x = 0
                    // with Width = 2 * RoundX + 1. The check keeps that pixel from being written
                    // twice.
                    if (rightX != leftX && leftX >= minx && leftX < maxx)
                    {
                        if (lowRow >= miny && lowRow < maxy)
                        {
                            mem[leftX + lowOffset] = Color;
                        }
                        if (highRow >= miny && highRow < maxy)
                        {
                            mem[highOffset + leftX] = Color;
                        }
                    }
                } while (y > 1);
            }
        }
        /// <summary>
        /// Draws the outline of the ellipse inscribed in the box PosX, PosY, Width, Height. It uses
        /// the same two regions as the rounded overload with the radii set to the half sizes.
        /// Between and after the loops it adds the center-row and center-column pixels that both
        /// loops skip.
        /// </summary>
        unsafe private void DrawEllipseHeight(int PosX, int PosY, int Width, int Height, UInt32 Color)
        {
            int x, y;
            int rightX, leftX, lowRow, highRow, lowOffset, highOffset;
            double d1, d2, dx, dy;
            int halfWidth = Width / 2;
            int halfHeight = Height / 2;
            double RoundSq1 = 1.0 / (halfWidth * halfWidth);
            double RoundSq2 = 1.0 / (halfHeight * halfHeight);

            x = 0;
            y = halfHeight;
            // Width = 8 gives halfWidth = 4, right = PosX + 3 and left = PosX + 4, so at x = 4 the
            // pixels reach PosX + 7 and PosX. Width = 7 gives halfWidth = 3, and the odd check
            // below makes right = left = PosX + 3, a single center column.
            int leftEdge = PosX + halfWidth - 1;
            int right = leftEdge;
            int left = PosX + halfWidth;
            int centerY = PosY + halfHeight;
            int bottom = centerY - 1;
            int top = centerY;
            if (halfWidth * 2 != Width)
            {
                right = right + 1;
            }
            // An odd height likewise makes bottom equal to top, so both halves share row centerY.
            if (halfHeight * 2 != Height)
            {
                bottom = bottom + 1;
            }
            dy = halfHeight - 0.5;
            d2 = dy * dy * RoundSq2;

            UInt32* mem = pMem;
            int memwidthi = MyMemWidth;
            int minx = MyBeginX;
            int maxx = MyMaxX;
            int miny = MyBeginY;
            int maxy = MyMaxY;

            // Same x-stepping region as the rounded overload, measured from the box center instead
            // of the arc centers.
            if (1.0 * RoundSq1 + d2 <= 1.0)
            {
                rightX = right;
                lowRow = halfHeight + bottom;
                leftX = left;
                highRow = top - halfHeight;
                lowOffset = lowRow * memwidthi;
                highOffset = highRow * memwidthi;
                do
                {
                    x++;
                    rightX++;
                    leftX--;
                    d1 = x * x * RoundSq1;
                    if (d1 + d2 > 1.0)
                    {
                        y--;
                        lowRow--;
                        lowOffset -= memwidthi;
                        highRow++;
                        highOffset += memwidthi;
                        dy = y - 0.5;
                        d2 = dy * dy * RoundSq2;
                    }
                    if (lowRow >= miny && lowRow < maxy)
                    {
                        if (rightX >= minx && rightX < maxx)
                        {
                            mem[lowOffset + rightX] = Color;
                        }
                        if (leftX >= minx && leftX < maxx)
                        {
                            mem[lowOffset + leftX] = Color;
                        }
                    }
                    if (highRow >= miny && highRow < maxy)
                    {
                        if (rightX >= minx && rightX < maxx)
                        {
                            mem[highOffset + rightX] = Color;
                        }
                        if (leftX >= minx && leftX < maxx)
                        {
                            mem[highOffset + leftX] = Color;
                        }
                    }
                } while (d1 + d2 <= 1.0);
            }
            // The first loop never plots x = 0. With an odd width that leaves out the top and
            // bottom pixels of the single center column, which are drawn here. With an even width
            // the x = 1 pass already covers both middle columns, so these four pixels are needed
            // only when the loop was skipped, which y == halfHeight && x == 0 detects.
            if (halfWidth * 2 != Width)
            {
                DrawPixelIntern(PosX + halfWidth, PosY, Color);
                DrawPixelIntern(PosX + halfWidth, Height + PosY - 1, Color);
            }
            else if (y == halfHeight && x == 0)
            {
                DrawPixelIntern(PosX + halfWidth, PosY, Color);
                DrawPixelIntern(PosX + halfWidth, Height + PosY - 1, Color);
                DrawPixelIntern(leftEdge, PosY, Color);
                DrawPixelIntern(leftEdge, Height + PosY - 1, Color);
            }
            // The second loop stops at y = 1, so with an odd height the leftmost and rightmost
            // pixels of the center row are drawn here. With an even height, y = 1 already lands on
            // the two middle rows.
            if (halfHeight * 2 != Height)
            {
                DrawPixelIntern(PosX, centerY, Color);
                DrawPixelIntern(Width + PosX - 1, centerY, Color);
            }
            dx = x + 0.5;
            d1 = dx * dx * RoundSq1;
            // The y-stepping region continues from wherever the first loop stopped, or from the
            // top if it never ran.
            if (y > 1)
            {
                lowRow = y + bottom;
                rightX = right + x;
                highRow = top - y;
                lowOffset = lowRow * memwidthi;
                leftX = left - x;
                highOffset = highRow * memwidthi;
                do
                {
                    y--;
                    lowRow--;
                    lowOffset -= memwidthi;
                    highRow++;
                    highOffset += memwidthi;
                    if (y * y * RoundSq2 + d1 < 1.0)
                    {
                        x++;
                        rightX++;
                        leftX--;
                        dx = x + 0.5;
                        d1 = dx * dx * RoundSq1;
                    }
                    if (rightX >= minx && rightX < maxx)
                    {
                        if (lowRow >= miny && lowRow < maxy)
                        {
                            mem[lowOffset + rightX] = Color;
                        }
                        if (highRow >= miny && highRow < maxy)
                        {
                            mem[highOffset + rightX] = Color;
                        }
                    }
                    // With an odd width, right equals left, so at x = 0 both sides name the same
                    // column and only the right one is written.
                    if (rightX != leftX && leftX >= minx && leftX < maxx)
                    {
                        if (lowRow >= miny && lowRow < maxy)
                        {
                            mem[leftX + lowOffset] = Color;
                        }
                        if (highRow >= miny && highRow < maxy)
                        {
                            mem[highOffset + leftX] = Color;
                        }
                    }
                } while (y > 1);
            }
        }
        /// <summary>
        /// Fills the inscribed ellipse with a midpoint decision variable d scaled by the squared
        /// half sizes, rather than with normalized tests. The first loop starts at the widest point
        /// and steps one row outward per pass. The second loop narrows the span by one column per
        /// pass. Each pass fills a span on a row below center and its mirror above.
        /// </summary>
        unsafe private void FillEllipseWidthEx(int PosX, int PosY, int Width, int Height, UInt32 Color)
        {
            int radiusX, radiusY;
            double d;
            int halfWidth = Width / 2;
            int halfHeight = Height / 2;
            double sqW = halfWidth * halfWidth;
            double sqH = halfHeight * halfHeight;
            int left, lowerRow, upperRow, spanStart, spanEnd, i;
            UInt32* line;

            radiusX = halfWidth;
            radiusY = 0;
            // Spans run from centerLeft - radiusX to centerRight + radiusX inclusive. For an even
            // width centerRight = centerLeft - 1, giving 2 * radiusX pixels; for an odd width the
            // two are equal, giving 2 * radiusX + 1.
            int centerRight = PosX + halfWidth - 1;
            int centerLeft = PosX + halfWidth;
            int centerY = PosY + halfHeight;
            int lowerBase = centerY - 1;
            int upperBase = centerY;
            if (halfWidth << 1 != Width)
            {
                centerRight = centerRight + 1;
            }
            if (halfHeight * 2 != Height)
            {
                lowerBase = lowerBase + 1;
            }
            double half = halfWidth;
            // d is the ellipse function at the first midpoint (halfWidth - 0.5, 1). For Width =
            // Height = 8 (sqW = sqH = 16), d = 16 - 3.75 * 16 = -44. Pass 1 keeps radiusX = 4,
            // fills rows centerY and centerY - 1 over PosX..PosX + 7, and sets d = 4. Pass 2 steps
            // in and fills PosX + 1..PosX + 6 on the next rows, giving d = -12. The loop then
            // ends, because 2.5 * 16 is not above 3 * 16.
            d = sqW - (half - 0.25) * sqH;
            // This is the loop condition evaluated at radiusY = 0: whether the curve at its widest
            // point is still steep enough to step by rows.
            if ((half - 0.5) * sqH > 1.0 * sqW)
            {
                upperRow = upperBase;
                left = centerLeft - halfWidth;
                do
                {
                    // A negative d means the midpoint is inside, so radiusX holds. Otherwise the
                    // span shrinks by one column on each side.
                    if (d < 0.0)
                    {
                        d = (radiusY * 2.0 + 3.0) * sqW + d;
                    }
                    else
                    {
                        d = (radiusY * 2.0 + 3.0) * sqW + d - (radiusX * 2.0 - 2.0) * sqH;
                        radiusX = radiusX - 1;
                        left = left + 1;
                    }
                    radiusY = radiusY + 1;
                    upperRow = upperRow - 1;
                    spanStart = left;
                    spanEnd = radiusX + centerRight;
                    // Spans are inclusive (i <= spanEnd), so the end is clamped to MyMaxX - 1.
                    if (left < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (radiusX + centerRight >= MyMaxX)
                    {
                        spanEnd = MyMaxX - 1;
                    }
                    lowerRow = radiusY + lowerBase;
                    if (lowerRow >= MyBeginY && lowerRow < MyMaxY)
                    {
                        line = pMem + MyMemWidth * lowerRow;
                        for (i = spanStart; i <= spanEnd; i++)
                        {
                            line[i] = Color;
                        }
                    }
                    if (upperRow >= MyBeginY && upperRow < MyMaxY)
                    {
                        line = pMem + MyMemWidth * upperRow;
                        for (i = spanStart; i <= spanEnd; i++)
                        {
                            line[i] = Color;
                        }
                    }
                } while ((radiusX - 0.5) * sqH > (radiusY + 1.0) * sqW);
            }
            // The first loop raises radiusY before filling, so an odd-height center row is never
            // filled there and is drawn here across the full Width. With an even height the two
            // middle rows come from the loop's first pass. If that loop was skipped, the second
            // loop reaches them only at a narrower width, if at all, so their end pixels are set
            // here.
            if (halfHeight * 2 != Height)
            {
                DrawLineXIntern(PosX, centerY, Width, Color);
            }
            else if (radiusX == halfWidth && radiusY == 0)
            {
                DrawPixelIntern(PosX, centerY, Color);
                DrawPixelIntern(Width + PosX - 1, centerY, Color);
                DrawPixelIntern(PosX, centerY - 1, Color);
                DrawPixelIntern(Width + PosX - 1, centerY - 1, Color);
            }
            double ey = radiusY + 0.5;
            double ex = radiusX - 1.0;
            // d is the ellipse function at (radiusX - 1, radiusY + 0.5) and is positive when that
            // point lies outside.
            d = ex * sqH * ex + ey * sqW * ey - sqH * sqW;
            if (radiusX > 1)
            {
                lowerRow = lowerBase + radiusY;
                upperRow = upperBase - radiusY;
                left = centerLeft - radiusX;
                do
                {
                    // When the point is outside, only the column steps in. When it is inside, the
                    // row also steps outward, so the next span goes on new rows.
                    if (d > 0.0)
                    {
                        d = d - (radiusX * 2.0 - 3.0) * sqH;
                    }
                    else
                    {
                        d = (radiusY * 2.0 + 2.0) * sqW + d - (radiusX * 2.0 - 3.0) * sqH;
                        radiusY = radiusY + 1;
                        lowerRow = lowerRow + 1;
                        upperRow = upperRow - 1;
                    }
                    radiusX = radiusX - 1;
                    left = left + 1;
                    spanStart = left;
                    spanEnd = radiusX + centerRight;
                    if (left < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (radiusX + centerRight >= MyMaxX)
                    {
                        spanEnd = MyMaxX - 1;
                    }
                    if (lowerRow >= MyBeginY && lowerRow < MyMaxY)
                    {
                        line = pMem + MyMemWidth * lowerRow;
                        for (i = spanStart; i <= spanEnd; i++)
                        {
                            line[i] = Color;
                        }
                    }
                    // With an odd height, lowerBase equals upperBase, so at radiusY = 0 both rows
                    // are centerY and the second fill is skipped.
                    if (lowerRow != upperRow && upperRow >= MyBeginY && upperRow < MyMaxY)
                    {
                        line = pMem + MyMemWidth * upperRow;
                        for (i = spanStart; i <= spanEnd; i++)
                        {
                            line[i] = Color;
                        }
                    }
                } while (radiusX > 1);
            }
        }
        /// <summary>
        /// Fills the inscribed ellipse like FillEllipseWidthEx, but starting from the top. The
        /// first loop widens the span by one column per pass and moves rows toward the center only
        /// when d is not negative. The second loop steps one row per pass.
        /// </summary>
        unsafe private void FillEllipseHeightEx(int PosX, int PosY, int Width, int Height, UInt32 Color)
        {
            int radiusX, radiusY;
            double d;
            int halfWidth = Width / 2;
            int halfHeight = Height / 2;
            double sqW = halfWidth * halfWidth;
            double sqH = halfHeight * halfHeight;
            int leftX, rightX, lowerRow, upperRow, spanStart, spanEnd, i;
            UInt32* line;

            radiusX = 0;
            radiusY = halfHeight;
            int leftEdge = PosX + halfWidth - 1;
            int centerRight = leftEdge;
            int centerLeft = PosX + halfWidth;
            int centerY = PosY + halfHeight;
            int lowerBase = centerY - 1;
            int upperBase = centerY;
            if (halfWidth * 2 != Width)
            {
                centerRight = centerRight + 1;
            }
            if (halfHeight * 2 != Height)
            {
                lowerBase = lowerBase + 1;
            }
            double half = halfHeight;
            // d is the ellipse function at the first midpoint (1, halfHeight - 0.5).
            d = sqH - (half - 0.25) * sqW;
            // untouched stays true only when the first loop never ran, because each pass raises
            // radiusX from 0. It decides whether the top and bottom pixels are drawn after both
            // loops.
            bool untouched = true;
            if ((half - 0.5) * sqW > 1.0 * sqH)
            {
                // The rows start at the top and bottom edges of the box, PosY and PosY + Height -
                // 1.
                lowerRow = lowerBase + halfHeight;
                upperRow = upperBase - halfHeight;
                leftX = centerLeft;
                do
                {
                    if (d < 0.0)
                    {
                        d = (radiusX * 2.0 + 3.0) * sqH + d;
                    }
                    else
                    {
                        d = (radiusX * 2.0 + 3.0) * sqH + d - (radiusY * 2.0 - 2.0) * sqW;
                        radiusY = radiusY - 1;
                        lowerRow = lowerRow - 1;
                        upperRow = upperRow + 1;
                    }
                    radiusX = radiusX + 1;
                    leftX = leftX - 1;
                    spanStart = leftX;
                    spanEnd = radiusX + centerRight;
                    if (leftX < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (radiusX + centerRight >= MyMaxX)
                    {
                        spanEnd = MyMaxX - 1;
                    }
                    if (lowerRow >= MyBeginY && lowerRow < MyMaxY)
                    {
                        line = pMem + MyMemWidth * lowerRow;
                        for (i = spanStart; i <= spanEnd; i++)
                        {
                            line[i] = Color;
                        }
                    }
                    if (upperRow >= MyBeginY && upperRow < MyMaxY)
                    {
                        line = pMem + MyMemWidth * upperRow;
                        for (i = spanStart; i <= spanEnd; i++)
                        {
                            line[i] = Color;
                        }
                    }
                } while ((radiusY - 0.5) * sqW > (radiusX + 1.0) * sqH);
                untouched = radiusY == halfHeight && radiusX == 0;
            }
            // d is the ellipse function at the midpoint (radiusX + 0.5, radiusY - 1).
            double ey = radiusY - 1.0;
            double ex = radiusX + 0.5;
            d = ex * sqH * ex + ey * sqW * ey - sqH * sqW;
            if (radiusY > 1)
            {
                // Absolute left and right columns are tracked here because the span can be
                // reordered below.
                rightX = centerRight + radiusX;
                upperRow = upperBase - radiusY;
                leftX = centerLeft - radiusX;
                do
                {
                    if (d > 0.0)
                    {
                        d = d - (radiusY * 2.0 - 3.0) * sqW;
                    }
                    else
                    {
                        d = (radiusX * 2.0 + 2.0) * sqH + d - (radiusY * 2.0 - 3.0) * sqW;
                        radiusX = radiusX + 1;
                        leftX = leftX - 1;
                        rightX = rightX + 1;
                    }
                    radiusY = radiusY - 1;
                    upperRow = upperRow + 1;
                    spanStart = leftX;
                    spanEnd = rightX;
                    // This happens only with an even width and radiusX = 0, where leftX = PosX +
                    // halfWidth is one past rightX = PosX + halfWidth - 1. The span is then set to
                    // those two middle columns.
                    if (leftX > rightX)
                    {
                        spanStart = rightX;
                        spanEnd = rightX + 1;
                    }
                    if (spanStart < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (spanEnd >= MyMaxX)
                    {
                        spanEnd = MyMaxX - 1;
                    }
                    // lowerRow is recomputed from radiusY on each pass, while upperRow is tracked
                    // incrementally.
                    lowerRow = radiusY + lowerBase;
                    if (lowerRow >= MyBeginY && lowerRow < MyMaxY)
                    {
                        line = pMem + MyMemWidth * lowerRow;
                        for (i = spanStart; i <= spanEnd; i++)
                        {
                            line[i] = Color;
                        }
                    }
                    if (upperRow >= MyBeginY && upperRow < MyMaxY)
                    {
                        line = pMem + MyMemWidth * upperRow;
                        for (i = spanStart; i <= spanEnd; i++)
                        {
                            line[i] = Color;
                        }
                    }
                } while (radiusY > 1);
            }
            // Both loops lower radiusY before filling, so the box's top and bottom rows are never
            // filled there. When the first loop was skipped, the center column (odd width) or both
            // middle columns (even width) get their top and bottom pixels here.
            if (untouched)
            {
                if (halfWidth * 2 != Width)
                {
                    DrawPixelIntern(PosX + halfWidth, PosY, Color);
                    DrawPixelIntern(PosX + halfWidth, Height + PosY - 1, Color);
                }
                else
                {
                    DrawPixelIntern(PosX + halfWidth, PosY, Color);
                    DrawPixelIntern(PosX + halfWidth, Height + PosY - 1, Color);
                    DrawPixelIntern(leftEdge, PosY, Color);
                    DrawPixelIntern(leftEdge, Height + PosY - 1, Color);
                }
            }
            // With an odd height the center row is never reached, since the second loop stops at
            // radiusY = 1, so it is filled across the full Width.
            if (halfHeight * 2 != Height)
            {
                DrawLineXIntern(PosX, centerY, Width, Color);
            }
        }
        /// <summary>
        /// Fills the four corner arcs of a rounded box, with centers placed as in
        /// DrawEllipseHeight, using one solid span per row. Each row's color comes from
        /// TopColorArray above the centers and from BottomColorArray below them. Rows from top to
        /// bottom are not touched.
        /// </summary>
        unsafe private void FillEllipseWidth(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, UInt32[] TopColorArray, UInt32[] BottomColorArray)
        {
            int x, y;
            int leftX, rightX, lowRow, highRow, topIndex, bottomIndex, spanStart, spanEnd;
            double d1, d2, dx, dy;
            double RoundSq1 = 1.0 / (RoundX * RoundX);
            double RoundSq2 = 1.0 / (RoundY * RoundY);
            x = RoundX;
            y = 0;
            int right = Width + (PosX - RoundX) - 1;
            int left = PosX + RoundX;
            int bottom = Height + (PosY - RoundY) - 1;
            int top = PosY + RoundY;
            dx = RoundX - 0.5;
            d1 = dx * dx * RoundSq1;
            // bottomShift makes the bottom index Length - RoundY - 1 + y, so the outermost row (y
            // = RoundY) uses the last entry. With Length = 10 and RoundY = 4, rows y = 1..4 read
            // entries 6..9.
            int bottomShift = BottomColorArray.Length - RoundY - 1;
            if (1.0 * RoundSq2 + d1 <= 1.0)
            {
                rightX = right + RoundX;
                lowRow = bottom;
                highRow = top;
                leftX = left - RoundX;
                // topIndex equals highRow - PosY, counting rows down from the top edge, so the
                // topmost row (y = RoundY) reads entry 0.
                topIndex = top - PosY;
                bottomIndex = bottomShift - bottom;
                do
                {
                    y++;
                    lowRow++;
                    highRow--;
                    topIndex--;
                    d2 = y * y * RoundSq2;
                    if (d1 + d2 > 1.0)
                    {
                        x--;
                        leftX++;
                        rightX--;
                        dx = x - 0.5;
                        d1 = dx * dx * RoundSq1;
                    }
                    spanStart = leftX;
                    spanEnd = rightX;
                    if (leftX < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    // The end is clamped to MyMaxX itself, and the span reaches MemLineX as a
                    // start plus a count of spanEnd - spanStart.
                    if (rightX > MyMaxX)
                    {
                        spanEnd = MyMaxX;
                    }
                    if (lowRow >= MyBeginY && lowRow < MyMaxY)
                    {
                        MemLineX(spanStart, lowRow, spanEnd - spanStart, BottomColorArray[bottomIndex + lowRow]);
                    }
                    if (highRow >= MyBeginY && highRow < MyMaxY)
                    {
                        MemLineX(spanStart, highRow, spanEnd - spanStart, TopColorArray[topIndex]);
                    }
                } while (d1 + d2 <= 1.0);
            }
            dy = y + 0.5;
            d2 = dy * dy * RoundSq2;
            // The second region starts from the current x and y, with rows resuming at bottom + y
            // and top - y.
            if (x > 1)
            {
                lowRow = bottom + y;
                highRow = top - y;
                leftX = left - x;
                topIndex = highRow - PosY;
                bottomIndex = bottomShift - bottom;
                // A row is filled only in passes where y steps outward, so each row gets one call,
                // at the x reached when that row is entered.
                do
                {
                    x--;
                    leftX++;
                    if (x * x * RoundSq1 + d2 < 1.0)
                    {
                        y++;
                        lowRow++;
                        highRow--;
                        topIndex--;
                        dy = y + 0.5;
                        d2 = dy * dy * RoundSq2;
                        spanStart = leftX;
                        spanEnd = x + right;
                        if (leftX < MyBeginX)
                        {
                            spanStart = MyBeginX;
                        }
                        if (x + right > MyMaxX)
                        {
                            spanEnd = MyMaxX;
                        }
                        if (lowRow >= MyBeginY && lowRow < MyMaxY)
                        {
                            MemLineX(spanStart, lowRow, spanEnd - spanStart, BottomColorArray[lowRow + bottomIndex]);
                        }
                        // Skips the upper call when both mirrored rows are the same row.
                        if (lowRow != highRow && highRow >= MyBeginY && highRow < MyMaxY)
                        {
                            MemLineX(spanStart, highRow, spanEnd - spanStart, TopColorArray[topIndex]);
                        }
                    }
                } while (x > 1);
            }
        }
        /// <summary>
        /// Same corner fill with a single color table for both halves, indexed by row - PosY. With
        /// PosY = 0, Height = 20 and RoundY = 5, bottom = 14, so the lowest row (y = 5) reads entry
        /// 19 and the top row reads entry 0.
        /// </summary>
        unsafe private void FillEllipseWidth(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, UInt32[] ColorArray)
        {
            int x, y;
            int leftX, rightX, lowRow, highRow, topIndex, bottomIndex, spanStart, spanEnd;
            double d1, d2, dx, dy;
            double RoundSq1 = 1.0 / (RoundX * RoundX);
            double RoundSq2 = 1.0 / (RoundY * RoundY);
            x = RoundX;
            y = 0;
            int right = Width + (PosX - RoundX) - 1;
            int left = PosX + RoundX;
            int bottom = Height + (PosY - RoundY) - 1;
            int top = PosY + RoundY;
            dx = RoundX - 0.5;
            d1 = dx * dx * RoundSq1;
            if (1.0 * RoundSq2 + d1 <= 1.0)
            {
                rightX = right + RoundX;
                highRow = top;
                leftX = left - RoundX;
                topIndex = top - PosY;
                bottomIndex = bottom - PosY;
                do
                {
                    y++;
                    highRow--;
                    topIndex--;
                    d2 = y * y * RoundSq2;
                    if (d1 + d2 > 1.0)
                    {
                        x--;
                        leftX++;
                        rightX--;
                        dx = x - 0.5;
                        d1 = dx * dx * RoundSq1;
                    }
                    spanStart = leftX;
                    spanEnd = rightX;
                    if (leftX < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (rightX > MyMaxX)
                    {
                        spanEnd = MyMaxX;
                    }
                    // This first loop keeps no lowRow counter and uses y + bottom directly.
                    if (y + bottom >= MyBeginY && y + bottom < MyMaxY)
                    {
                        MemLineX(spanStart, y + bottom, spanEnd - spanStart, ColorArray[bottomIndex + y]);
                    }
                    if (highRow >= MyBeginY && highRow < MyMaxY)
                    {
                        MemLineX(spanStart, highRow, spanEnd - spanStart, ColorArray[topIndex]);
                    }
                } while (d1 + d2 <= 1.0);
            }
            dy = y + 0.5;
            d2 = dy * dy * RoundSq2;
            if (x > 1)
            {
                lowRow = bottom + y;
                highRow = top - y;
                // bottomIndex already includes y here and rises with each row step.
                bottomIndex = bottom - PosY + y;
                leftX = left - x;
                topIndex = highRow - PosY;
                do
                {
                    x--;
                    leftX++;
                    if (x * x * RoundSq1 + d2 < 1.0)
                    {
                        y++;
                        lowRow++;
                        bottomIndex++;
                        highRow--;
                        topIndex--;
                        dy = y + 0.5;
                        d2 = dy * dy * RoundSq2;
                        spanStart = leftX;
                        spanEnd = x + right;
                        if (leftX < MyBeginX)
                        {
                            spanStart = MyBeginX;
                        }
                        if (x + right > MyMaxX)
                        {
                            spanEnd = MyMaxX;
                        }
                        if (lowRow >= MyBeginY && lowRow < MyMaxY)
                        {
                            MemLineX(spanStart, lowRow, spanEnd - spanStart, ColorArray[bottomIndex]);
                        }
                        if (lowRow != highRow && highRow >= MyBeginY && highRow < MyMaxY)
                        {
                            MemLineX(spanStart, highRow, spanEnd - spanStart, ColorArray[topIndex]);
                        }
                    }
                } while (x > 1);
            }
        }
        /// <summary>
        /// Solid-color corner fill. Unlike the table overloads, its second loop fills on every
        /// pass, so a row whose y did not change is filled again with a span one column narrower on
        /// each side.
        /// </summary>
        unsafe private void FillEllipseWidth(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, UInt32 Color)
        {
            int x, y;
            int leftX, rightX, lowRow, highRow, spanStart, spanEnd;
            double d1, d2, dx, dy;
            double RoundSq1 = 1.0 / (RoundX * RoundX);
            double RoundSq2 = 1.0 / (RoundY * RoundY);
            x = RoundX;
            y = 0;
            int right = Width + (PosX - RoundX) - 1;
            int left = PosX + RoundX;
            int bottom = Height + (PosY - RoundY) - 1;
            int top = PosY + RoundY;
            dx = RoundX - 0.5;
            d1 = dx * dx * RoundSq1;
            // The first loop runs only when the midpoint (RoundX - 0.5, 1) is inside. It then
            // steps one row per pass and pulls x in when (x - 0.5, y) is outside.
            if (1.0 * RoundSq2 + d1 <= 1.0)
            {
                rightX = right + RoundX;
                lowRow = bottom;
                highRow = top;
                leftX = left - RoundX;
                do
                {
                    y++;
                    lowRow++;
                    highRow--;
                    d2 = y * y * RoundSq2;
                    if (d1 + d2 > 1.0)
                    {
                        x--;
                        leftX++;
                        rightX--;
                        dx = x - 0.5;
                        d1 = dx * dx * RoundSq1;
                    }
                    spanStart = leftX;
                    spanEnd = rightX;
                    if (leftX < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (rightX > MyMaxX)
                    {
                        spanEnd = MyMaxX;
                    }
                    if (lowRow >= MyBeginY && lowRow < MyMaxY)
                    {
                        MemLineX(spanStart, lowRow, spanEnd - spanStart, Color);
                    }
                    if (highRow >= MyBeginY && highRow < MyMaxY)
                    {
                        MemLineX(spanStart, highRow, spanEnd - spanStart, Color);
                    }
                } while (d1 + d2 <= 1.0);
            }
            dy = y + 0.5;
            d2 = dy * dy * RoundSq2;
            if (x > 1)
            {
                lowRow = bottom + y;
                highRow = top - y;
                leftX = left - x;
                do
                {
                    x--;
                    leftX++;
                    if (x * x * RoundSq1 + d2 < 1.0)
                    {
                        y++;
                        lowRow++;
                        highRow--;
                        dy = y + 0.5;
                        d2 = dy * dy * RoundSq2;
                    }
                    spanStart = leftX;
                    spanEnd = x + right;
                    if (leftX < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (x + right > MyMaxX)
                    {
                        spanEnd = MyMaxX;
                    }
                    if (lowRow >= MyBeginY && lowRow < MyMaxY)
                    {
                        MemLineX(spanStart, lowRow, spanEnd - spanStart, Color);
                    }
                    if (lowRow != highRow && highRow >= MyBeginY && highRow < MyMaxY)
                    {
                        MemLineX(spanStart, highRow, spanEnd - spanStart, Color);
                    }
                } while (x > 1);
            }
        }
        /// <summary>
        /// Fills the inscribed ellipse using the normalized tests of the rounded overloads and
        /// MemLineX spans. Center-row pixels that the first loop skips are drawn between the two
        /// loops.
        /// </summary>
        private void FillEllipseWidth(int PosX, int PosY, int Width, int Height, UInt32 Color)
        {
            int x, y;
            int leftX, rightX, lowRow, highRow, spanStart, spanEnd;
            double d1, d2, dx, dy;
            int halfWidth = Width / 2;
            int halfHeight = Height / 2;
            double RoundSq1 = 1.0 / (halfWidth * halfWidth);
            double RoundSq2 = 1.0 / (halfHeight * halfHeight);
            x = halfWidth;
            y = 0;
            // Both centers start at PosX + halfWidth, and an odd width moves centerRight one
            // column right. A span starting at centerLeft - x therefore has a count of 2 * x, or 2
            // * x + 1 for an odd width; Width = 8 at x = 4 gives start PosX and count 8.
            int centerRight = PosX + halfWidth;
            int centerLeft = PosX + halfWidth;
            int centerY = PosY + halfHeight;
            int lowerBase = centerY - 1;
            int upperBase = centerY;
            if (halfWidth << 1 != Width)
            {
                centerRight = centerRight + 1;
            }
            if (halfHeight * 2 != Height)
            {
                lowerBase = lowerBase + 1;
            }
            dx = halfWidth - 0.5;
            d1 = dx * dx * RoundSq1;
            if (1.0 * RoundSq2 + d1 <= 1.0)
            {
                rightX = centerRight + halfWidth;
                lowRow = lowerBase;
                highRow = upperBase;
                leftX = centerLeft - halfWidth;
                do
                {
                    y++;
                    lowRow++;
                    highRow--;
                    d2 = y * y * RoundSq2;
                    if (d1 + d2 > 1.0)
                    {
                        x--;
                        leftX++;
                        rightX--;
                        dx = x - 0.5;
                        d1 = dx * dx * RoundSq1;
                    }
                    spanStart = leftX;
                    spanEnd = rightX;
                    if (leftX < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (rightX > MyMaxX)
                    {
                        spanEnd = MyMaxX;
                    }
                    if (lowRow >= MyBeginY && lowRow < MyMaxY)
                    {
                        MemLineX(spanStart, lowRow, spanEnd - spanStart, Color);
                    }
                    if (highRow >= MyBeginY && highRow < MyMaxY)
                    {
                        MemLineX(spanStart, highRow, spanEnd - spanStart, Color);
                    }
                } while (d1 + d2 <= 1.0);
            }
            // The first loop raises y before filling. An odd-height center row is therefore filled
            // here across the full Width. With an even height, the four end pixels of the two
            // middle rows are set only when that loop was skipped.
            if (halfHeight * 2 != Height)
            {
                DrawLineXIntern(PosX, centerY, Width, Color);
            }
            else if (x == halfWidth && y == 0)
            {
                DrawPixelIntern(PosX, centerY, Color);
                DrawPixelIntern(Width + PosX - 1, centerY, Color);
                DrawPixelIntern(PosX, centerY - 1, Color);
                DrawPixelIntern(Width + PosX - 1, centerY - 1, Color);
            }
            dy = y + 0.5;
            d2 = dy * dy * RoundSq2;
            // The second region narrows x by one column per pass and steps y outward when the
            // midpoint (x, y + 0.5) is inside.
            if (x > 1)
            {
                lowRow = lowerBase + y;
                highRow = upperBase - y;
                leftX = centerLeft - x;
                do
                {
                    x--;
                    leftX++;
                    if (x * x * RoundSq1 + d2 < 1.0)
                    {
                        y++;
                        lowRow++;
                        highRow--;
                        dy = y + 0.5;
                        d2 = dy * dy * RoundSq2;
                    }
                    spanStart = leftX;
                    spanEnd = x + centerRight;
                    if (leftX < MyBeginX)
                    {
                        spanStart = MyBeginX;
                    }
                    if (x + centerRight > MyMaxX)
                    {
                        spanEnd = MyMaxX;
                    }
                    if (lowRow >= MyBeginY && lowRow < MyMaxY)
                    {
                        MemLineX(spanStart, lowRow, spanEnd - spanStart, Color);
                    }
                    // With an odd height both rows are centerY at y = 0, so the second call is
                    // skipped.
                    if (lowRow != highRow && highRow >= MyBeginY && highRow < MyMaxY)
                    {
                        MemLineX(spanStart, highRow, spanEnd - spanStart, Color);
                    }
                } while (x > 1);
            }
        }
    }
}
