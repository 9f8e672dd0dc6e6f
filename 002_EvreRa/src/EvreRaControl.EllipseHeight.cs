/*
 * Turns ellipses and rounded corners into horizontal spans: the drawing methods pass each span's
 * start column, row and width (end minus start) to MemLineX or MemLineXAlpha, while EllipseMemory
 * and EllipseMemoryLR write each row's or column's extent into caller-supplied int tables instead
 * of drawing. Each method tests points against the normalised equation x²·rx2 + y²·ry2 ≤ 1, with
 * reciprocals of the squared radii precomputed and one coordinate offset by half a pixel. A first
 * loop walks the flat part of the curve one column at a time, and a second loop walks the steep
 * part one row at a time. In the drawing methods the spans are clipped to columns
 * MyBeginX..MyMaxX, and a row is drawn only if it lies in [MyBeginY, MyMaxY). The RoundX/RoundY
 * overloads draw only the rounded bands along the top and bottom edges, each row stretched between
 * the left and right arc centres. The colour comes from one value, one per-row table, or separate
 * top and bottom tables.
 */
using System.Drawing;

namespace EvreRa
{
    partial class EvreRaControl
    {
        #region Eigene Methoden

        #region FillEllipseWidthAlpha
        //Füllt eine Ellipse
        private void FillEllipseWidthAlpha(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            // Fills the top and bottom rounded bands with alpha, starting at the arc centre rows
            // and moving outward. It starts with xx = RoundX and yy = 0, at the widest point of
            // the arc. Here testy holds the horizontal term and testx the vertical term, the
            // reverse of the names.
            int xx, yy;
            int x3, x4;
            int y3, y4;
            int Stopx;
            int sy, sx;
            int Istopx, Istopy;
            double rx2, ry2;
            double testy, testx;
            int Stopy;

            //Schnellere Berechnung
            rx2 = 1d / (RoundX * RoundX);
            // The division is done in double, so a radius of 0 gives an infinite reciprocal
            // instead of an exception; that makes the first-region test below fail.
            ry2 = 1d / (RoundY * RoundY);

            //Hilfsvariablen für die Integerberechnung
            xx = RoundX;
            yy = 0;

            // The arc centres are Stopx/Stopy (left/top) and Istopx/Istopy (right/bottom); e.g.
            // PosX = 10, Width = 20, RoundX = 4 gives Stopx = 14 and Istopx = 25.
            Istopx = (int)(Width + PosX - RoundX) - 1;
            Istopy = (int)(Height + PosY - RoundY) - 1;
            Stopx = (int)(PosX + RoundX);
            Stopy = (int)(PosY + RoundY);

            //Wie groß ist y wenn x=1 ist?
            testy = ((double)RoundX - 0.5d);
            //Hilfsberechnung (bessere algorithmus)
            testy = (double)testy * testy * rx2;

            //Gilt die Ellipsengleichung in der Mitte der Ellipse?
            if ((1d * 1d * ry2 + testy) <= 1d)
            {
                // x3 and x4 start at the outer edges PosX and PosX+Width-1; y3 and y4 start at
                // Istopy and Stopy and are moved one row outward before the first draw.
                x4 = (int)(Istopx + RoundX);
                y3 = (int)(Istopy);
                y4 = (int)(Stopy);
                x3 = (int)(Stopx - RoundX);
                do
                {
                    // Each pass advances one row outward and draws it, narrowing the span by one
                    // column per side when the point (xx-0.5, yy) falls outside. With RoundX =
                    // RoundY = 4, yy = 1..4 gives testx = 0.0625, 0.25, 0.5625, 1.0, and xx drops
                    // at yy = 2 and again at yy = 4, where the sum 1.14 ends the loop.
                    yy++;
                    y3++;y4--;

                    //x führt die ellipsengleichung aus
                    testx = yy * yy * ry2;
                    // Because testy is recomputed for the new xx before the loop condition, the
                    // loop ends only when even the narrowed column lies outside.
                    if ((testy + testx) > 1)
                    {
                        xx--;
                        x3++;x4--;
                        testy = ((double)xx - 0.5d);
                        testy = (testy) * (testy) * (rx2);
                    }
                    //Hilfsvariablen für die BeginLine
                    sy = x3;
                    sx = x4;
                    //Grenz berechnung
                    if (x3 < MyBeginX) { sy = (int)MyBeginX; }
                    // Clipping keeps the span inside the visible column range; sx - sy becomes
                    // negative if the span lies wholly outside.
                    if (x4 > MyMaxX) { sx = (int)MyMaxX; }
                    //Die x linie der Ellipse zeichen
                    if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineXAlpha(sy, y3, sx - sy, Color); }
                    if (y4 >= MyBeginY && y4 < MyMaxY) { MemLineXAlpha(sy, y4, sx - sy, Color); }
                } while ((testy + testx) <= 1d);
            }

            //Hilfsberechnung (bessere algorithmus)
            testy = ((double)yy + 0.5d);
            // The second phase tests rows at the half-row point yy+0.5 while stepping xx inward by
            // one each pass.
            testx = (testy) * (testy) * (ry2);

            //berechnung der y linie
            if (xx > 1)
            {
                // Rows continue from where the first phase stopped; x3 is recomputed from Stopx -
                // xx so it matches the current xx.
                y3 = (int)(Istopy + yy);
                y4 = (int)(Stopy - yy);
                x3 = (int)(Stopx - xx);
                do
                {

                    // Here a row is drawn only when the point (xx, yy+0.5) is inside, and yy then
                    // advances by one, so most passes only move x3.
                    xx--;
                    x3++;
                    //x führt die ellipsengleichung aus
                    if ((xx * xx * rx2 + testx) < 1)
                    {
                        yy++;
                        y3++;
                        y4--;
                        testy = ((double)yy + 0.5d);
                        testx = (testy) * (testy) * (ry2);

                        //Hilfsvariablen für die BeginLine
                        sy = x3;
                        // The right end is rebuilt from Istopx + xx rather than tracked, and it is
                        // clipped through sx.
                        sx = xx + Istopx;
                        //Grenz berechnung
                        if (x3 < MyBeginX) { sy = (int)MyBeginX; }
                        if (sx > MyMaxX) { sx = (int)MyMaxX; }
                        //Die y linie der Ellipse zeichen
                        if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineXAlpha(sy, y3, sx - sy, Color); }
                        // The y3 != y4 guard stops the same row being blended twice when the
                        // bottom and top walks meet.
                        if (y3 != y4 && y4 >= MyBeginY && y4 < MyMaxY) { MemLineXAlpha(sy, y4, sx - sy, Color); }
                    }
                } while (xx > 1);
            }
        }
        #endregion

        #region FillEllipse ohne DrawAlpha
        //Füllt eine Ellipse
        private void FillEllipseHeight(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] TopColorArray, uint[] BottomColorArray)
        {
            // Fills the top and bottom rounded bands with gradient colours. Top rows use
            // TopColorArray[row - PosY]. Bottom rows index BottomColorArray back from its last
            // entry, so the bottom edge row uses the final element.
            int xx, yy;
            int x3, x4;
            int y3, y4;
            int Stopx;
            int sy;
            int Istopx, Istopy;
            int LineBegin, LineEnd;
            double rx2, ry2;
            double testy, testx;
            int Stopy;
            xx = 0;
            yy = RoundY;

            // Stopx/Istopx and Stopy/Istopy are the left/right and top/bottom arc centres, as in
            // the alpha method above.
            Istopx = (int)(Width + PosX - RoundX) - 1;
            Istopy = (int)(Height + PosY - RoundY) - 1;
            Stopx = (int)(PosX + RoundX);
            Stopy = (int)(PosY + RoundY);

            rx2 = 1d / (RoundX * RoundX);
            ry2 = 1d / (RoundY * RoundY);

            //Wie groß ist y wenn x=1 ist?
            testy = ((double)RoundY - 0.5d);
            //Hilfsberechnung (bessere algorithmus)
            testy = testy * testy * ry2;

            // Example: a bottom table of length 10 with RoundY = 4 gives DownArray = 5. The bottom
            // row Istopy+4 then maps to index 9, and the row at Istopy+1 maps to 6.
            int DownArray = (int)(BottomColorArray.Length - RoundY - 1);
            //Gilt die Ellipsengleichung in der Mitte der Ellipse?
            if ((1d * 1d * rx2 + testy) <= 1d)
            {
                // y3 starts at the bottom edge row and x3 at the top edge row PosY; y4 is the
                // matching TopColorArray index (0). x4 starts one column right of Stopx because it
                // is decremented before use.
                y3 = (int)(Istopy + RoundY);
                x3 = (int)(Stopy - RoundY);
                y4 = (int)(Stopy - PosY - RoundY);
                x4 = (int)(Stopx + 1);
                // sy is an offset, not a column: sy + y3 equals DownArray + (y3 - Istopy).
                sy = (int)(DownArray - Istopy);
                do
                {
                    // The first phase steps xx outward along the current row. A row is emitted
                    // only when column xx falls outside, using the last inside column xx-1, so
                    // each row gets one call.
                    xx++;
                    x4--;
                    //x führt die ellipsengleichung aus
                    testx = xx * xx * rx2;
                    // Worked example with RoundX = RoundY = 4: the test first fails at xx = 2 (sum
                    // 1.0156), so the edge rows get Stopx-1..Istopx+1. It then fails at xx = 4
                    // (sum 1.39), so the next rows get Stopx-3..Istopx+3, and the loop then ends
                    // with yy = 2.
                    if ((testy + testx) > 1)
                    {
                        LineBegin = x4;
                        LineEnd = xx + Istopx - 1;

                        if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
                        if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
                        // The bottom colour is picked through the sy offset and the top colour by
                        // y4, so both rows at the same distance from the edge can differ in
                        // colour.
                        if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineX(LineBegin, y3, LineEnd - LineBegin, BottomColorArray[sy + y3]); }
                        if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(LineBegin, x3, LineEnd - LineBegin, TopColorArray[y4]); }

                        // The bottom row moves up, the top row moves down and the top colour index
                        // follows the top row.
                        yy--;
                        y3--;x3++;y4++;

                        testy = ((double)yy - 0.5d);
                        testy = testy * testy * ry2;
                    }
                } while ((testy + testx) <= 1d);
            }

            // The row the first phase stopped on has not been drawn yet, so it is drawn here with
            // the full current xx; in the example above these are the rows at yy = 2 with
            // Stopx-4..Istopx+4.
            y3 = (int)(yy + Istopy);
            int Tempa = (Stopx - xx);
            LineBegin = Tempa;
            LineEnd = (int)(xx + Istopx);

            if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
            if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
            // DownArray + yy is the same bottom index as sy + y3 in the loops, because y3 equals
            // Istopy + yy here.
            if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineX(LineBegin, y3, LineEnd - LineBegin, BottomColorArray[DownArray + yy]); }
            x3 = (Stopy - yy);
            if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(LineBegin, x3, LineEnd - LineBegin, TopColorArray[x3 - PosY]); }

            //Hilfsberechnung (bessere algorithmus)
            testy = ((double)xx + 0.5d);
            testx = (testy) * (testy) * (rx2);

            //berechnung der y linie
            if (yy > 1)
            {
                // x4 and Tempa track the right and left span ends incrementally; y4 carries the
                // TopColorArray index for row x3.
                x4 = (int)(xx + Istopx);
                y4 = (int)(x3 - PosY);
                // sy is recomputed in case the first phase was skipped and left it unset.
                sy = (int)(DownArray - Istopy);

                do
                {

                    // The second phase moves one row toward the centre each pass and widens the
                    // span by one column per side when (xx+0.5, yy) is still inside.
                    yy--;y3--;
                    x3++;y4++;
                    //x führt die ellipsengleichung aus
                    if ((yy * yy * ry2 + testx) < 1)
                    {
                        xx++;
                        Tempa--;x4++;

                        testy = ((double)xx + 0.5d);
                        testx = (testy) * (testy) * (rx2);
                    }

                    LineBegin = Tempa;
                    LineEnd = x4;

                    // Tempa equals x4 only when Stopx - Istopx equals 2·xx; the span is then
                    // widened by one column on each side so that its width is not zero.
                    if (Tempa == x4)
                    {
                        LineBegin = Tempa - 1;
                        LineEnd = x4 + 1;
                    }

                    if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
                    if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
                    //Die y linie der Ellipse zeichen

                    if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineX(LineBegin, y3, LineEnd - LineBegin, BottomColorArray[y3 + sy]); }
                    // Unlike the first phase, every pass here draws both rows, because yy changes
                    // on every pass.
                    if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(LineBegin, x3, LineEnd - LineBegin, TopColorArray[y4]); }
                } while (yy > 1);
            }
        }

        //Füllt eine Ellipse
        private void FillEllipseHeight(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray)
        {
            // Same band fill as the two-table overload but with one colour table indexed by row -
            // PosY for both bands. The table therefore needs an entry for every row from PosY to
            // PosY+Height-1.
            int xx, yy;
            int x3, x4;
            int y3, y4;
            int Stopx;
            int Istopx, Istopy;
            int LineBegin, LineEnd;
            double rx2, ry2;
            double testy, testx;
            int Stopy;
            xx = 0;
            yy = RoundY;

            Istopx = (int)(Width + PosX - RoundX) - 1;
            Stopy = (int)(PosY + RoundY);
            Stopx = (int)(PosX + RoundX);
            Istopy = (int)(Height + PosY - RoundY) - 1;

            rx2 = 1d / (RoundX * RoundX);
            ry2 = 1d / (RoundY * RoundY);

            //Wie groß ist y wenn x=1 ist?
            testy = ((double)RoundY - 0.5d);
            //Hilfsberechnung (bessere algorithmus)
            testy = testy * testy * ry2;

            //Gilt die Ellipsengleichung in der Mitte der Ellipse?
            if ((1d * 1d * rx2 + testy) <= 1d)
            {
                y3 = (int)(Istopy + RoundY);
                x3 = (int)(Stopy - RoundY);
                y4 = (int)(Stopy - PosY - RoundY);
                x4 = (int)(Stopx + 1);
                // Offset + yy equals y3 - PosY, which keeps the bottom rows on the same
                // row-relative index as the top rows.
                int Offset = (int)(Istopy - PosY);
                do
                {
                    xx++;
                    x4--;
                    //x führt die ellipsengleichung aus
                    testx = xx * xx * rx2;
                    if ((testy + testx) > 1)
                    {
                        LineBegin = x4;
                        LineEnd = xx + Istopx - 1;

                        if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
                        if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
                        // At the bottom edge row Offset + RoundY is Height-1, the last row's
                        // index; ColorArray[y4] starts at index 0 for the top edge row.
                        if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineX(LineBegin, y3, LineEnd - LineBegin, ColorArray[Offset + yy]); }
                        if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(LineBegin, x3, LineEnd - LineBegin, ColorArray[y4]); }

                        yy--;
                        y3--;x3++;y4++;

                        testy = ((double)yy - 0.5d);
                        testy = testy * testy * ry2;
                    }
                } while ((testy + testx) <= 1d);
            }

            // This draws the row where the first phase stopped, using the same row - PosY
            // indexing.
            y3 = (int)(Istopy + yy);
            int Tempa = (int)(Stopx - xx);
            LineBegin = Tempa;
            LineEnd = (int)(xx + Istopx);

            if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
            if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
            if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineX(LineBegin, y3, LineEnd - LineBegin, ColorArray[y3 - PosY]); }
            x3 = (int)(Stopy - yy);
            if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(LineBegin, x3, LineEnd - LineBegin, ColorArray[x3 - PosY]); }

            //Hilfsberechnung (bessere algorithmus)
            testy = ((double)xx + 0.5d);
            testx = (testy) * (testy) * (rx2);

            //berechnung der y linie
            if (yy > 1)
            {
                x4 = (int)(xx + Istopx);
                // Temp mirrors yy + Istopy - PosY and drops with yy, so ColorArray[Temp] stays the
                // colour of the bottom row being drawn.
                int Temp = (int)(Istopy - PosY + yy);
                y4 = (int)(x3 - PosY);
                do
                {

                    // Each pass steps one row inward on both bands and keeps Temp and y4 in step
                    // with the rows.
                    yy--;Temp--;
                    x3++;y4++;
                    //x führt die ellipsengleichung aus
                    if ((yy * yy * ry2 + testx) < 1)
                    {
                        xx++;
                        Tempa--;x4++;

                        testy = ((double)xx + 0.5d);
                        testx = (testy) * (testy) * (rx2);
                    }

                    LineBegin = Tempa;
                    LineEnd = x4;

                    if (Tempa == x4)
                    {
                        LineBegin = Tempa - 1;
                        LineEnd = x4 + 1;
                    }


                    if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
                    if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
                    //Die y linie der Ellipse zeichen

                    if (yy + Istopy >= MyBeginY && yy + Istopy < MyMaxY) { MemLineX(LineBegin, yy + Istopy, LineEnd - LineBegin, ColorArray[Temp]); }
                    if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(LineBegin, x3, LineEnd - LineBegin, ColorArray[y4]); }
                } while (yy > 1);
            }
        }


        //Füllt eine Ellipse
        private void FillEllipseHeight(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {

            // Single-colour band fill. Unlike the gradient and alpha overloads, its first phase
            // calls MemLineX on every step, so a row is drawn again with a wider span each time xx
            // grows before the row changes.
            int xx, yy;
            int x3, x4;
            int y3;
            int Stopx;
            int Istopx, Istopy;
            int LineBegin, LineEnd;
            double rx2, ry2;
            double testy, testx;
            int Stopy;
            xx = 0;
            yy = RoundY;

            Istopx = (int)(Width + PosX - RoundX) - 1;
            Stopx = (int)(PosX + RoundX);
            Istopy = (int)(Height + PosY - RoundY) - 1;
            Stopy = (int)(PosY + RoundY);

            rx2 = 1d / (RoundX * RoundX);
            ry2 = 1d / (RoundY * RoundY);

            //Wie groß ist y wenn x=1 ist?
            testy = ((double)RoundY - 0.5d);
            //Hilfsberechnung (bessere algorithmus)
            testy = testy * testy * ry2;

            //Gilt die Ellipsengleichung in der Mitte der Ellipse?
            if ((1d * 1d * rx2 + testy) <= 1d)
            {
                y3 = (int)(Istopy + RoundY);
                x3 = (int)(Stopy - RoundY);
                // x4 starts at Stopx here, not Stopx+1, because the span ends at xx + Istopx
                // instead of xx-1.
                x4 = (int)(Stopx);
                do
                {
                    xx++;
                    x4--;
                    //x führt die ellipsengleichung aus
                    testx = xx * xx * rx2;
                    // When column xx falls outside, the walk moves one row toward the centre
                    // before drawing, so the span belongs to the new row.
                    if ((testy + testx) > 1)
                    {
                        yy--;
                        y3--;x3++;

                        testy = ((double)yy - 0.5d);
                        testy = testy * testy * ry2;
                    }

                    // The span runs from Stopx - xx to Istopx + xx around the two arc centres.
                    LineBegin = x4;
                    LineEnd = xx + Istopx;

                    if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
                    if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
                    if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineX(LineBegin, y3, LineEnd - LineBegin, Color); }
                    if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(LineBegin, x3, LineEnd - LineBegin, Color); }
                } while ((testy + testx) <= 1d);
            }

            //Hilfsberechnung (bessere algorithmus)
            testy = ((double)xx + 0.5d);
            testx = (testy) * (testy) * (rx2);

            //berechnung der y linie
            if (yy > 1)
            {
                // Tempa and x4 are set from the xx and yy left by the first phase, or by the start
                // values if that phase was skipped.
                x4 = (int)(Istopx + xx);
                x3 = (int)(Stopy - yy);
                int Tempa = (int)(Stopx - xx);
                do
                {

                    yy--;
                    x3++;
                    //x führt die ellipsengleichung aus
                    if ((yy * yy * ry2 + testx) < 1)
                    {
                        xx++;
                        Tempa--;x4++;

                        testy = ((double)xx + 0.5d);
                        testx = (testy) * (testy) * (rx2);
                    }

                    LineBegin = Tempa;
                    LineEnd = x4;

                    // A span whose two ends meet is widened by one column each side so it still
                    // has a width.
                    if (Tempa == x4)
                    {
                        LineBegin = Tempa - 1;
                        LineEnd = x4 + 1;
                    }

                    if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
                    if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
                    //Die y linie der Ellipse zeichen

                    if (yy + Istopy >= MyBeginY && yy + Istopy < MyMaxY) { MemLineX(LineBegin, yy + Istopy, LineEnd - LineBegin, Color); }
                    if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(LineBegin, x3, LineEnd - LineBegin, Color); }
                } while (yy > 1);
            }
        }


        //Füllt eine Ellipse
        private void FillEllipseHeight(int PosX, int PosY, int Width, int Height, uint Color)
        {

            // Fills a whole ellipse inscribed in the rectangle. Odd sizes are handled by shifting
            // the right half or lower half one pixel. A middle row that no loop reaches is filled
            // with a straight line at the end.
            int xx, yy;
            int x3, x4;
            int y3;
            int y2, Grundx, GrundxRight, Grundy;
            int LeftX, RightX;
            int sy, sx;
            double rx2, ry2;
            double testy, testx;
            // Radii are Width/2 and Height/2 in integer division, so odd sizes round down; a Width
            // or Height of 0 or 1 gives an infinite reciprocal.
            rx2 = 1d / ((int)(Width / 2) * (int)(Width / 2));
            ry2 = 1d / ((int)(Height / 2) * (int)(Height / 2));
            xx = 0;
            yy = (int)(Height / 2);

            // Example: PosX = 0, Width = 11 gives Grundx = 5 and GrundxRight = 6, so spans run
            // from 5 - xx to 6 + xx. With Width = 10 both are 5.
            Grundx = (int)(PosX + Width / 2);
            GrundxRight = Grundx;
            bool IsEvenPixel = true;

            Grundy = (int)(PosY + Height / 2);
            y2 = Grundy - 1;
            // For odd Height, y2 equals Grundy, and bottom rows y2 + yy are mirrored from one row
            // lower. Example: Height = 11 at PosY = 0 gives rows 0..10 with row 5 left to the
            // final line.
            if ((int)(Width / 2) * 2 != Width) { GrundxRight++; }
            if ((int)(Height / 2) * 2 != Height) { y2++; }

            //Wie groß ist y wenn x=1 ist?
            testy = ((double)((int)(Height / 2)) - 0.5d);
            //Hilfsberechnung (bessere algorithmus)
            testy = testy * testy * ry2;

            //Gilt die Ellipsengleichung in der Mitte der Ellipse?
            if ((1d * 1d * rx2 + testy) <= 1d)
            {
                // y3 starts at the bottom row (9 for Height = 10 at PosY = 0) and x3 at the top
                // row PosY; x4 is decremented before use.
                y3 = (int)(y2 + Height / 2);
                x3 = (int)(Grundy - Height / 2);
                x4 = Grundx;
                do
                {
                    xx++;
                    x4--;
                    //x führt die ellipsengleichung aus
                    testx = xx * xx * rx2;
                    // When the point (xx, yy-0.5) falls outside, both rows move toward the centre
                    // before the span is drawn.
                    if ((testy + testx) > 1)
                    {
                        yy--;
                        y3--;x3++;
                        testy = ((double)yy - 0.5d);
                        testy = testy * testy * ry2;
                    }

                    sy = x4;
                    sx = (int)(xx + GrundxRight);
                    if (sy < MyBeginX) { sy = (int)MyBeginX; }
                    if (sx > MyMaxX) { sx = (int)MyMaxX; }

                    if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineX(sy, y3, sx - sy, Color); }
                    if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(sy, x3, sx - sy, Color); }

                } while ((testy + testx) <= 1d);

                // The loop body increments xx before it can exit, so xx is at least 1 here and
                // this assignment always yields false. IsEvenPixel therefore stays true only when
                // the first region was skipped.
                IsEvenPixel = (yy == (int)(Height / 2) && xx == 0);
            }

            //Hilfsberechnung (bessere algorithmus)
            testy = ((double)xx + 0.5d);
            testx = (testy) * (testy) * (rx2);

            //berechnung der y linie
            if (yy > 1)
            {
                // LeftX and RightX start at Grundx - xx and GrundxRight + xx and then grow outward
                // by one per step in the second phase.
                RightX = (int)(GrundxRight + xx);
                x3 = (int)(Grundy - yy);
                LeftX = (int)(Grundx - xx);
                do
                {
                    yy--;
                    x3++;
                    //x führt die ellipsengleichung aus
                    if ((yy * yy * ry2 + testx) < 1)
                    {
                        xx++;
                        LeftX--;
                        RightX++;

                        testy = ((double)xx + 0.5d);
                        testx = (testy) * (testy) * (rx2);
                    }

                    sy = LeftX;
                    sx = RightX;
                    // Matching ends are widened by one column each side so the span has a width.
                    if (LeftX == RightX)
                    {
                        sy = LeftX - 1;
                        sx = RightX + 1;
                    }

                    if (sy < MyBeginX) { sy = (int)MyBeginX; }
                    if (sx > MyMaxX) { sx = (int)MyMaxX; }

                    //Die y linie der Ellipse zeichen
                    if (yy + y2 >= MyBeginY && yy + y2 < MyMaxY) { MemLineX(sy, yy + y2, sx - sy, Color); }
                    if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineX(sy, x3, sx - sy, Color); }
                } while (yy > 1);
            }

            // When the first region was skipped, the topmost and bottommost rows get centre pixels
            // drawn directly: one per row for odd Width, two per row for even Width.
            if (IsEvenPixel == true)
            {
                if ((int)(Width / 2) * 2 != Width)
                {
                    DrawPixelIntern((PosX + Width / 2), PosY, Color);
                    DrawPixelIntern((PosX + Width / 2), PosY + Height - 1, Color);
                }
                else
                {
                    DrawPixelIntern((PosX + Width / 2), PosY, Color);
                    DrawPixelIntern((PosX + Width / 2), (PosY + Height - 1), Color);
                    DrawPixelIntern((PosX + Width / 2 - 1), PosY, Color);
                    DrawPixelIntern((PosX + Width / 2 - 1), PosY + Height - 1, Color);
                }

            }
            // For odd Height no loop reaches row Grundy (the second phase stops at yy = 1), so it
            // is filled across the full Width here.
            if ((int)(Height / 2) * 2 != Height)
            {
                DrawLineXIntern(PosX, Grundy, Width, Color);
            }
        }

        //Füllt eine Ellipse
        private void FillEllipseHeightAlpha(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            // Alpha band fill with the same walk as the gradient overloads. In the first phase
            // each row is emitted once, when the walk leaves it, so no row gets two MemLineXAlpha
            // calls there.
            int xx, yy;
            int x3, x4;
            int y3;
            int Stopx;
            int Istopx, Istopy;
            int LineBegin, LineEnd;
            double rx2, ry2;
            double testy, testx;
            int Stopy;
            xx = 0;
            yy = RoundY;

            Istopx = (int)(Width + PosX - RoundX) - 1;
            Stopx = (int)(PosX + RoundX);
            Istopy = (int)(Height + PosY - RoundY) - 1;
            Stopy = (int)(PosY + RoundY);

            rx2 = 1d / (RoundX * RoundX);
            ry2 = 1d / (RoundY * RoundY);

            //Wie groß ist y wenn x=1 ist?
            testy = ((double)RoundY - 0.5d);
            //Hilfsberechnung (bessere algorithmus)
            testy = testy * testy * ry2;

            //Gilt die Ellipsengleichung in der Mitte der Ellipse?
            if ((1d * 1d * rx2 + testy) <= 1d)
            {
                y3 = (int)(Istopy + RoundY);
                x3 = (int)(Stopy - RoundY);
                // x4 starts at Stopx+1 because it is decremented before use, and the emitted span
                // is then Stopx-(xx-1)..Istopx+(xx-1).
                x4 = (int)(Stopx + 1);
                do
                {
                    xx++;
                    x4--;
                    //x führt die ellipsengleichung aus
                    testx = xx * xx * rx2;
                    // Only the row being left is drawn, using the previous column as its last
                    // inside point.
                    if ((testy + testx) > 1)
                    {
                        LineBegin = x4;
                        LineEnd = xx + Istopx - 1;

                        if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
                        if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
                        if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineXAlpha(LineBegin, y3, LineEnd - LineBegin, Color); }
                        if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineXAlpha(LineBegin, x3, LineEnd - LineBegin, Color); }

                        yy--;
                        y3--;x3++;

                        testy = ((double)yy - 0.5d);
                        testy = testy * testy * ry2;
                    }
                } while ((testy + testx) <= 1d);
            }

            // The row where the first phase stopped is drawn once here with the full current xx.
            y3 = (int)(Istopy + yy);
            int Tempa = (int)(Stopx - xx);
            LineBegin = Tempa;
            LineEnd = (int)(xx + Istopx);

            if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
            if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
            if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineXAlpha(LineBegin, y3, LineEnd - LineBegin, Color); }
            x3 = (int)(Stopy - yy);
            if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineXAlpha(LineBegin, x3, LineEnd - LineBegin, Color); }

            //Hilfsberechnung (bessere algorithmus)
            testy = ((double)xx + 0.5d);
            testx = (testy) * (testy) * (rx2);

            //berechnung der y linie
            if (yy > 1)
            {
                // x3 continues from the top row just drawn; Tempa and x4 are the current span ends
                // and grow outward when xx steps.
                x4 = (int)(xx + Istopx);
                do
                {
                    yy--;
                    x3++;
                    //x führt die ellipsengleichung aus
                    if ((yy * yy * ry2 + testx) < 1)
                    {
                        xx++;
                        Tempa--;
                        x4++;

                        testy = ((double)xx + 0.5d);
                        testx = (testy) * (testy) * (rx2);
                    }

                    LineBegin = Tempa;
                    LineEnd = x4;

                    if (Tempa == x4)
                    {
                        LineBegin = Tempa - 1;
                        LineEnd = x4 + 1;
                    }

                    if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
                    if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
                    if (yy + Istopy >= MyBeginY && yy + Istopy < MyMaxY) { MemLineXAlpha(LineBegin, yy + Istopy, LineEnd - LineBegin, Color); }
                    if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineXAlpha(LineBegin, x3, LineEnd - LineBegin, Color); }
                } while (yy > 1);
            }
        }



        #endregion

        #region FillEllipseHeight mit BitMapData
        //Ellipse
        private unsafe void EllipseMemory(int Width, int Height, int* pLeft, int* pTop, int* pRight, int* pBottom)
        {
            // Fills edge tables for a Width×Height ellipse with the origin at 0,0. pLeft/pRight
            // receive each row's first and last column, and pTop/pBottom receive a row value for
            // each column. Nothing is written for null pointers or non-positive sizes. In the
            // small case every column gets 0..Height-1 and every row 0..Width-1.
            if (pLeft != null && pRight != null && pTop != null && pBottom != null && Width > 0 && Height > 0)
            {
                int xx, yy;
                int CenterLeft, CenterRight;
                int CenterTop, CenterBottom;
                int RadiusX, RadiusY;
                double rx2, ry2;
                double testy, testx;
                int Top;
                int Bottom;
                int LeftX;
                int RightX;
                int LastLeft;
                long LeftOffset;
                int Count;
                int* pTopLeft;
                int* pBottomLeft;
                int* pTopRight;
                int* pBottomRight;
                int* pRightTop;
                int* pRightBottom;

                // Sizes of 2 or less in either axis go to the else branch, which records the whole
                // rectangle instead of a curve.
                if (Width > 2 && Height > 2)
                {
                    // For even sizes the centre splits into two pixels. Example: Width = 10 gives
                    // CenterRight = 5 and CenterLeft = 4; Width = 11 gives 5 for both.
                    CenterRight = (int)(Width >> 1);
                    CenterLeft = CenterRight;
                    CenterBottom = (int)(Height >> 1);
                    CenterTop = CenterBottom;

                    if (CenterRight << 1 == Width) { CenterLeft--; }
                    if (CenterBottom << 1 == Height) { CenterTop--; }
                    // After the decrement, Height is the last row index; RadiusY = (Height-1)>>1
                    // of the original height, e.g. 4 for Height = 10.
                    Height--;
                    RadiusX = (int)((Width - 1) >> 1);
                    RadiusY = (int)((Height) >> 1);

                    xx = RadiusX;
                    yy = 0;
                    rx2 = 1d / (RadiusX * RadiusX);
                    ry2 = 1d / (RadiusY * RadiusY);

                    //Hilfsberechnung (bessere algorithmus)
                    testx = ((double)RadiusX - 0.5d);
                    testx = testx * testx * rx2;
                    testy = 0.5d * 0.5d * ry2;

                    // With Width = 10, RadiusX = 4 puts LeftX at column 0 and RightX at column 9,
                    // the outer columns of the box.
                    LeftX = CenterLeft - RadiusX;
                    RightX = CenterRight + RadiusX;

                    // The two outermost columns get the centre rows as top and bottom, and the one
                    // or two centre rows get the full width.
                    pTopLeft = pTop + LeftX;
                    *pTopLeft = CenterTop;
                    pBottomLeft = pBottom + LeftX;
                    *pBottomLeft = CenterBottom;
                    pTopRight = pTop + RightX;
                    *pTopRight = CenterTop;
                    pBottomRight = pBottom + RightX;
                    *pBottomRight = CenterBottom;
                    pLeft[CenterTop] = LeftX;
                    pRightTop = pRight + CenterTop;
                    *pRightTop = RightX;
                    pLeft[CenterBottom] = LeftX;
                    pRightBottom = pRight + CenterBottom;
                    *pRightBottom = RightX;

                    LastLeft = LeftX;
                    Bottom = CenterBottom;
                    Top = CenterTop;
                    // LeftOffset is the byte distance from pRight to pLeft, so a pointer into
                    // pRight plus this offset addresses pLeft for the same row.
                    LeftOffset = (long)((byte*)pLeft - (byte*)pRight);

                    do
                    {
                        // This branch is taken when the point (xx-0.5, yy+0.5) is outside. It
                        // steps one column inward on both sides and records the current Top/Bottom
                        // rows for the two newly reached columns.
                        if ((testy + testx) > 1d)
                        {
                            xx--;
                            pTopLeft++;
                            pBottomLeft++;
                            LeftX++;
                            RightX--;
                            pTopRight--;
                            pBottomRight--;
                            testx = ((double)xx - 0.5d);
                            testx = testx * testx * rx2;
                            *pTopLeft = Top;
                            LastLeft = LeftX;
                            *pBottomLeft = Bottom;
                            *pTopRight = Top;
                            *pBottomRight = Bottom;
                        }
                        else
                        {
                            // Otherwise the walk moves one row outward from the centre rows, in
                            // both directions at once.
                            yy++;
                            pRightBottom++;
                            pRightTop--;
                            Top--;
                            Bottom++;
                            testy = ((double)yy + 0.5d);
                            testy = testy * testy * ry2;

                            // If the new row also puts the midpoint outside, the walk steps a
                            // column inward too, and the new row gets the narrowed LeftX/RightX.
                            // Otherwise it keeps the previous left column via LastLeft.
                            if ((testy + testx) > 1d)
                            {
                                xx--;
                                pTopLeft++;
                                pBottomLeft++;
                                LeftX++;
                                RightX--;
                                pTopRight--;
                                pBottomRight--;
                                testx = ((double)xx - 0.5d);
                                testx = testx * testx * rx2;
                                *(int*)((byte*)pRightTop + LeftOffset) = LeftX;
                                *pRightTop = RightX;
                                *(int*)((byte*)pRightBottom + LeftOffset) = LeftX;
                                *pRightBottom = RightX;
                                *pTopLeft = Top;
                                LastLeft = LeftX;
                                *pBottomLeft = Bottom;
                                *pTopRight = Top;
                                *pBottomRight = Bottom;
                            }
                            else
                            {
                                *(int*)((byte*)pRightTop + LeftOffset) = LastLeft;
                                *pRightTop = RightX;
                                *(int*)((byte*)pRightBottom + LeftOffset) = LastLeft;
                                *pRightBottom = RightX;
                            }
                        }
                    } while (xx != 0);

                    // Height now counts rows from CenterBottom to the last row (4 for Height =
                    // 10). Rows beyond yy that the walk did not reach get the centre columns.
                    Height -= CenterBottom;
                    if (yy != Height && yy <= Height)
                    {
                        pRightBottom = pRight + (yy + CenterBottom);
                        pRightTop = pRight + (CenterTop - yy);
                        // Count includes row yy itself, so the last row written by the walk is
                        // overwritten with CenterLeft/CenterRight.
                        Count = Height - yy + 1;
                        do
                        {
                            *(int*)((byte*)pRightTop + LeftOffset) = CenterLeft;
                            *pRightTop = CenterRight;
                            *(int*)((byte*)pRightBottom + LeftOffset) = CenterLeft;
                            *pRightBottom = CenterRight;

                            pRightBottom++;
                            pRightTop--;
                            Count--;
                        } while (Count > 0);
                    }
                }
                else
                {
                    // Width and Height become last indices; every column gets top 0 and bottom
                    // Height, and every row gets left 0 and right Width.
                    Width--;
                    Height--;

                    if (Width >= 0)
                    {
                        // TopOffset plays the same role for pTop/pBottom as LeftOffset does for
                        // the row tables.
                        int* pColumn = pBottom;
                        long TopOffset = (long)((byte*)pTop - (byte*)pBottom);

                        Count = Width + 1;
                        do
                        {
                            *(int*)((byte*)pColumn + TopOffset) = 0;
                            *pColumn = Height;
                            pColumn++;

                            Count--;
                        } while (Count > 0);
                    }

                    // Height is at least 0 here because the outer check requires Height > 0, so
                    // the do-while runs at least once.
                    if (Height >= 0)
                    {
                        int* pRow = pRight;
                        LeftOffset = (long)((byte*)pLeft - (byte*)pRight);

                        Count = Height + 1;
                        do
                        {
                            *(int*)((byte*)pRow + LeftOffset) = 0;
                            *pRow = Width;
                            pRow++;

                            Count--;
                        } while (Count > 0);
                    }
                }


            }
        }




        //Ellipse
        private unsafe void EllipseMemoryLR(int Width, int Height, int* pLeft, int* pRight)
        {
            // Row-only version of EllipseMemory: it fills pLeft/pRight for each row and has no
            // column tables. In the small case every row spans 0..Width-1.
            if (pLeft != null && pRight != null && Width > 0 && Height > 0)
            {
                int xx, yy;
                int CenterLeft, CenterRight;
                int CenterTop, CenterBottom;
                int RadiusX, RadiusY;
                double rx2, ry2;
                double testy, testx;
                int LeftX;
                int RightX;
                long LeftOffset;
                int Count;
                int* pRightTop;
                int* pRightBottom;

                // Centre, radius and start values follow EllipseMemory exactly, so both tables
                // describe the same shape for the same size.
                if (Width > 2 && Height > 2)
                {
                    CenterRight = (int)(Width >> 1);
                    CenterLeft = CenterRight;
                    CenterBottom = (int)(Height >> 1);
                    CenterTop = CenterBottom;

                    if (CenterRight << 1 == Width) { CenterLeft--; }
                    if (CenterBottom << 1 == Height) { CenterTop--; }
                    Height--;
                    RadiusX = (int)((Width - 1) >> 1);
                    RadiusY = (int)((Height) >> 1);

                    xx = RadiusX;
                    yy = 0;
                    rx2 = 1d / (RadiusX * RadiusX);
                    ry2 = 1d / (RadiusY * RadiusY);

                    //Hilfsberechnung (bessere algorithmus)
                    testx = ((double)RadiusX - 0.5d);
                    testx = testx * testx * rx2;
                    testy = 0.5d * 0.5d * ry2;

                    // The centre rows are seeded with the outermost columns before the walk moves
                    // outward.
                    LeftX = CenterLeft - RadiusX;
                    pLeft[CenterTop] = LeftX;
                    pRightTop = pRight + CenterTop;
                    *pRightTop = CenterRight + RadiusX;
                    pLeft[CenterBottom] = LeftX;
                    pRightBottom = pRight + CenterBottom;
                    *pRightBottom = CenterRight + RadiusX;

                    RightX = CenterRight + RadiusX;
                    LeftOffset = (long)((byte*)pLeft - (byte*)pRight);
                    do
                    {
                        // An outside midpoint here only narrows LeftX/RightX; nothing is written
                        // until the next row step.
                        if ((testy + testx) > 1d)
                        {
                            xx--;
                            LeftX++;
                            RightX--;
                            testx = ((double)xx - 0.5d);
                            testx = testx * testx * rx2;
                        }
                        else
                        {
                            // Each row step moves pRightTop up and pRightBottom down one row and
                            // then writes the current extents to both rows.
                            yy++;
                            pRightBottom++;
                            pRightTop--;
                            testy = ((double)yy + 0.5d);
                            testy = testy * testy * ry2;

                            // A column step taken on the same pass is applied before writing, so
                            // the row receives the narrowed extents.
                            if ((testy + testx) > 1d)
                            {
                                xx--;
                                LeftX++;
                                RightX--;
                                testx = ((double)xx - 0.5d);
                                testx = testx * testx * rx2;
                            }

                            *(int*)((byte*)pRightTop + LeftOffset) = LeftX;
                            *pRightTop = RightX;
                            *(int*)((byte*)pRightBottom + LeftOffset) = LeftX;
                            *pRightBottom = RightX;
                        }
                    } while (xx != 0);

                    // As in EllipseMemory, Height becomes the row count below CenterBottom, and
                    // the rows not reached by the walk get CenterLeft..CenterRight.
                    Height -= CenterBottom;

                    if (yy != Height && yy <= Height)
                    {
                        pRightBottom = pRight + (yy + CenterBottom);
                        pRightTop = pRight + (CenterTop - yy);
                        Count = Height - yy + 1;
                        do
                        {
                            *(int*)((byte*)pRightTop + LeftOffset) = CenterLeft;
                            *pRightTop = CenterRight;
                            *(int*)((byte*)pRightBottom + LeftOffset) = CenterLeft;
                            *pRightBottom = CenterRight;

                            pRightBottom++;
                            pRightTop--;
                            Count--;
                        } while (Count > 0);
                    }
                }
                else
                {
                    // Width and Height become last indices, so each row is recorded as spanning
                    // 0..Width.
                    Width--;
                    Height--;

                    // Height is at least 0 here because of the Height > 0 entry check, so the row
                    // loop runs at least once.
                    if (Height >= 0)
                    {
                        int* pRow = pRight;
                        LeftOffset = (long)((byte*)pLeft - (byte*)pRight);

                        Count = Height + 1;
                        do
                        {
                            *(int*)((byte*)pRow + LeftOffset) = 0;
                            *pRow = Width;
                            pRow++;

                            Count--;
                        } while (Count > 0);
                    }
                }

            }
        }
        #endregion
        #endregion
    }
}
