/*
 * Draws lines into a 32-bit-per-pixel buffer at pMem, whose rows are MyMemWidth pixels apart, and
 * clips every pixel write to the half-open rectangle MyBeginX..MyMaxX by MyBeginY..MyMaxY. The
 * routines cover several cases: one-pixel vertical lines that shade each pixel against what lies
 * beneath it, a rounded one-pixel line between two points, thick lines that dispatch to helpers by
 * size and height, and horizontal or vertical bands that take one color per row or column from an
 * array, optionally stenciled through a mask image. The three-section forms split a block into
 * begin, middle and end parts taken from an EvreRaColor, and hand each part to the row or column
 * routines or to a rectangle fill. All routines read the clip bounds, pMem and MyMemWidth but
 * never change them, and no call order is required.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace EvreRa
{
    public partial class EvreRaSurface : IDisposable
    {
        /// <summary>
        /// Draws a one-pixel-wide vertical line Height pixels long, downward from (PosX, PosY),
        /// that contrasts with what lies beneath it. Each pixel whose three color bytes average
        /// above 127 is faded toward Dark, and every other pixel is faded toward Light, with Alpha
        /// as the weight of the new shade. Nothing is drawn when Height is below 1 or when the
        /// column or the row span misses the clip rectangle; otherwise the span is trimmed to
        /// MyBeginY..MyMaxY.
        /// </summary>
        public unsafe void DrawLineYGridAlpha(int PosX, int PosY, int Height, byte Alpha, byte Light, byte Dark)
        {
            if (Height >= 1)
            {
                // X is tested against the half-open range MyBeginX..MyMaxX-1. A one-pixel column
                // needs no trimming in x, only acceptance or rejection.
                if (PosX >= MyBeginX && PosX < MyMaxX)
                {
                    int MyMaxYL = MyMaxY;
                    if (PosY < MyMaxYL)
                    {
                        int MyBeginYL = MyBeginY;
                        // Together with the previous test, this checks that the span overlaps the
                        // visible rows. With MyBeginY 0 and MyMaxY 100, a span starting at -5 with
                        // height 20 passes, while one starting at -30 with height 20 ends at -10
                        // and is skipped.
                        if (Height + PosY > MyBeginYL)
                        {
                            int LocPosYEnd;
                            LocPosYEnd = Height + PosY;
                            // Trim both ends. In the example above the start of -5 becomes 0 and
                            // the end stays at 15, which leaves 15 rows to paint.
                            if (PosY < MyBeginYL)
                            {
                                PosY = MyBeginYL;
                            }
                            if (LocPosYEnd > MyMaxYL)
                            {
                                LocPosYEnd = MyMaxYL;
                            }
                            byte* pMemA;
                            long LongBufferX2;
                            // The row stride in bytes is kept as a long, so PosY times the stride
                            // is computed in 64 bits before it is added to the address.
                            LongBufferX2 = MyMemWidth;
                            LongBufferX2 = LongBufferX2 * 4;
                            // Byte address of pixel (PosX, PosY): four bytes per pixel across,
                            // plus PosY whole rows down.
                            pMemA = (byte*)(((long)pMem) + (PosX * 4) + (PosY * LongBufferX2));
                            byte* pMemB;
                            // One-past-the-end address, the first byte of the row below the last
                            // painted row. The loop compares pointers against it instead of
                            // counting rows.
                            pMemB = (byte*)(((long)pMemA) + ((LocPosYEnd - PosY) * LongBufferX2));
                            byte LightA3, DarkA3;
                            // Pre-scale both shades by Alpha. A channel c keeps (c * (255 -
                            // Alpha)) / 255, and a shade of at most Alpha is added, so the sum
                            // never exceeds 255: for c = 255 the first term is exactly 255 -
                            // Alpha.
                            LightA3 = (byte)((Alpha * Light) / 255);
                            DarkA3 = (byte)((Alpha * Dark) / 255);
                            uint AlphaB;
                            // Weight kept for the existing pixel value. It is unsigned, so the
                            // channel products below are computed as unsigned integers.
                            AlphaB = (uint)(255 - Alpha);

                            byte LocalPixMaxR1, LocalPixMaxG1, LocalPixMaxB1;
                            byte LocalPixMinR1, LocalPixMinG1, LocalPixMinB1;
                            byte PosB1color, PosG1color, PosR1color;
                            int MemWidth2;
                            MemWidth2 = (int)LongBufferX2;
                            // All three channels receive the same shade, so the result is a gray
                            // tint whichever byte holds which color.
                            LocalPixMaxB1 = LightA3; LocalPixMaxG1 = LightA3; LocalPixMaxR1 = LightA3;
                            LocalPixMinB1 = DarkA3; LocalPixMinG1 = DarkA3; LocalPixMinR1 = DarkA3;

                            // This guard is needed because a do/while runs its body once before
                            // testing. The span is empty only when the clip range itself is empty.
                            if (pMemA < pMemB)
                            {
                                do
                                {
                                    // Byte 2 is read into PosB1color and byte 0 into PosR1color.
                                    // Because every channel is treated identically here, only the
                                    // plain average of the three bytes matters, and it selects the
                                    // branch.
                                    PosB1color = *(byte*)(pMemA + 2);
                                    PosG1color = *(byte*)(pMemA + 1);
                                    PosR1color = *(byte*)(pMemA);
                                    // Example with Alpha 128, Light 255 and Dark 0: LightA3 is
                                    // 128, DarkA3 is 0 and AlphaB is 127. A bright channel of 200
                                    // becomes 200*127/255 = 99, plus 0. A dark channel of 50
                                    // becomes 50*127/255 = 24, plus 128 = 152. The fourth byte is
                                    // then forced to 255.
                                    if (((PosR1color + PosG1color + PosB1color) / 3) > 127)
                                    {
                                        *(sbyte*)(pMemA) = (sbyte)(((PosR1color * AlphaB) / 255) + LocalPixMinR1);
                                        *(sbyte*)(pMemA + 1) = (sbyte)(((PosG1color * AlphaB) / 255) + LocalPixMinG1);
                                        *(sbyte*)(pMemA + 2) = (sbyte)(((PosB1color * AlphaB) / 255) + LocalPixMinB1);
                                    }
                                    else
                                    {
                                        *(sbyte*)(pMemA) = (sbyte)(((PosR1color * AlphaB) / 255) + LocalPixMaxR1);
                                        *(sbyte*)(pMemA + 1) = (sbyte)(((PosG1color * AlphaB) / 255) + LocalPixMaxG1);
                                        *(sbyte*)(pMemA + 2) = (sbyte)(((PosB1color * AlphaB) / 255) + LocalPixMaxB1);
                                    }
                                    *(sbyte*)(pMemA + 3) = unchecked((sbyte)255);
                                    // Advance by one row stride to reach the pixel directly below.
                                    pMemA = (byte*)(MemWidth2 + (long)pMemA);
                                }
                                while (pMemA < pMemB);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the same clipped vertical contrast line as DrawLineYGridAlpha, but replaces each
        /// channel through per-channel lookup tables. Pixels whose average is above 127 are mapped
        /// through Dark's tables, and all others through Light's. Nothing is drawn if either color
        /// object or its pMem is null, or if Height is below 1.
        /// </summary>
        public unsafe void DrawLineYAlphaColor(int PosX, int PosY, int Height, EvreRaAlphaColor Light, EvreRaAlphaColor Dark)
        {
            if (Height >= 1 && Light != null && Light.pMem != null && Dark != null && Dark.pMem != null)
            {
                // The x acceptance, y overlap test and trimming below match the grid version step
                // for step.
                if (PosX >= MyBeginX && PosX < MyMaxX)
                {
                    int MyMaxYL = MyMaxY;
                    if (PosY < MyMaxYL)
                    {
                        int MyBeginYL = MyBeginY;
                        if (Height + PosY > MyBeginYL)
                        {
                            int LocPosYEnd;
                            LocPosYEnd = Height + PosY;
                            if (PosY < MyBeginYL)
                            {
                                PosY = MyBeginYL;
                            }
                            if (LocPosYEnd > MyMaxYL)
                            {
                                LocPosYEnd = MyMaxYL;
                            }
                            byte* pMemA;
                            long LongBufferX2;
                            LongBufferX2 = MyMemWidth;
                            LongBufferX2 = LongBufferX2 * 4;
                            // Same address arithmetic as the grid version: PosX*4 bytes into row
                            // PosY, with the end pointer one row past the last visible row.
                            pMemA = (byte*)(((long)pMem) + (PosX * 4) + (PosY * LongBufferX2));
                            byte* pMemB;
                            pMemB = (byte*)(((long)pMemA) + ((LocPosYEnd - PosY) * LongBufferX2));
                            byte PosR1color, PosG1color, PosB1color;
                            byte* PosLightR, PosLightG, PosLightB, PosDarkR, PosDarkG, PosDarkB;
                            int MemWidth2;
                            MemWidth2 = (int)LongBufferX2;
                            // Each table is indexed by a channel byte, so it is read at offsets
                            // 0..255 and must hold 256 entries. Only pMem is null-checked; the
                            // red, green and blue pointers are used as given.
                            PosLightR = Light.pRed;
                            PosLightG = Light.pGreen;
                            PosLightB = Light.pBlue;
                            PosDarkR = Dark.pRed;
                            PosDarkG = Dark.pGreen;
                            PosDarkB = Dark.pBlue;

                            if (pMemA < pMemB)
                            {
                                do
                                {
                                    // Here byte 2 is looked up in the red table and byte 0 in the
                                    // blue table. Unlike the grid version, the three channels can
                                    // therefore map through different curves.
                                    PosR1color = *(byte*)(pMemA + 2);
                                    PosG1color = *(byte*)(pMemA + 1);
                                    PosB1color = *(byte*)(pMemA);
                                    // The average-above-127 test only selects which set of tables
                                    // applies; the tables themselves decide the resulting values.
                                    if (((PosR1color + PosG1color + PosB1color) / 3) > 127)
                                    {
                                        *(pMemA) = *(PosDarkB + PosB1color);
                                        *(pMemA + 1) = *(PosDarkG + PosG1color);
                                        *(pMemA + 2) = *(PosDarkR + PosR1color);
                                    }
                                    else
                                    {
                                        *(pMemA) = *(PosLightB + PosB1color);
                                        *(pMemA + 1) = *(PosLightG + PosG1color);
                                        *(pMemA + 2) = *(PosLightR + PosR1color);
                                    }
                                    *(sbyte*)(pMemA + 3) = unchecked((sbyte)255);
                                    // The fourth byte has already been set to 255; step down one
                                    // row.
                                    pMemA = (byte*)(MemWidth2 + (long)pMemA);
                                }
                                while (pMemA < pMemB);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a one-pixel line from A to B, both ends included, in Color. It steps one pixel at
        /// a time along the longer axis and computes the other coordinate from the slope in double
        /// precision, rounded by adding 0.5 and truncating. Writes stay inside the clip rectangle:
        /// the stepping range is clamped to it, and each computed cross coordinate is tested before
        /// the pixel is stored.
        /// </summary>
        public unsafe void DrawLine(int APosX, int APosY, int BPosX, int BPosY, uint Color)
        {
            // Quick rejection: continue only if at least one endpoint lies on the visible side of
            // each of the four clip edges. A line can pass these tests and still miss the
            // rectangle, for example a diagonal passing beside a corner, so the per-pixel tests
            // below decide each write.
            if (APosY < MyMaxY || BPosY < MyMaxY)
            {
                if (APosY >= MyBeginY || BPosY >= MyBeginY)
                {
                    int MyMaxXL = MyMaxX;
                    if (APosX < MyMaxXL || BPosX < MyMaxXL)
                    {
                        int MyBeginXL = MyBeginX;
                        if (APosX >= MyBeginXL || BPosX >= MyBeginXL)
                        {
                            int Y1;
                            int X1;
                            int XEnd;
                            uint* pMemA;
                            long LongBufferX2;
                            pMemA = pMem;
                            LongBufferX2 = MyMemWidth;
                            // A zero-length line needs no slope. Because both endpoints are equal,
                            // the four tests above place this point inside the clip rectangle, so
                            // it is stored without further checks.
                            if (APosX == BPosX && APosY == BPosY)
                            {
                                *(int*)(((long)pMem) + (((APosY * LongBufferX2) + APosX) * 4)) = (int)Color;
                            }
                            else
                            {
                                // The deltas are signed doubles. The larger magnitude picks the
                                // axis to step, so each step paints one pixel and the other
                                // coordinate changes by at most one between neighbours.
                                double LocPosXd = BPosX - APosX;
                                double LocPosYd = BPosY - APosY;
                                double PosYd1;
                                // X-major case, which also covers 45-degree lines where |dx|
                                // equals |dy|.
                                if (Math.Abs(LocPosXd) >= Math.Abs(LocPosYd))
                                {
                                    int XEnd2;
                                    // Order the x range from left to right whichever endpoint is
                                    // A. The slope formulas still use A as the origin, so the swap
                                    // does not change which pixels are chosen.
                                    if (APosX > BPosX)
                                    {
                                        X1 = BPosX;
                                        XEnd2 = APosX;
                                    }
                                    else
                                    {
                                        X1 = APosX;
                                        XEnd2 = BPosX;
                                    }
                                    // PosYd1 holds A's y as a double, so the sums stay in floating
                                    // point until the final cast.
                                    PosYd1 = APosY;
                                    // Y1 and XEnd, which holds a y value here, are the rounded
                                    // rows at the left and right ends of the range. They are used
                                    // only to decide whether either end falls outside the visible
                                    // rows.
                                    Y1 = (int)((((X1 - APosX) * LocPosYd) / LocPosXd) + 0.5 + PosYd1);
                                    XEnd = (int)((((XEnd2 - APosX) * LocPosYd) / LocPosXd) + 0.5 + PosYd1);
                                    // When an end's row lies outside the visible rows, that end's
                                    // x is moved to where the line crosses the boundary, which
                                    // avoids stepping through columns whose rows would all fail. A
                                    // horizontal line never reaches these divisions by LocPosYd,
                                    // which is zero for it: the rejection tests place its single
                                    // row inside the clip range.
                                    if (XEnd < MyBeginY)
                                    {
                                        XEnd2 = (int)((((MyBeginY - APosY - 1) * LocPosXd) / LocPosYd) + 0.5 + APosX);
                                    }
                                    if (XEnd > MyMaxY)
                                    {
                                        XEnd2 = (int)((((MyMaxY - APosY) * LocPosXd) / LocPosYd) + 0.5 + APosX);
                                    }
                                    // Example with MyBeginY 5 and a line from A=(0,0) to
                                    // B=(20,20): Y1 is 0, so X1 becomes ((5-0-1)*20/20)+0.5 = 4.5,
                                    // truncated to 4. Column 4 rounds to row 4 and is rejected by
                                    // the row test, and column 5 lands on row 5 and is drawn.
                                    if (Y1 < MyBeginY)
                                    {
                                        X1 = (int)((((MyBeginY - APosY - 1) * LocPosXd) / LocPosYd) + 0.5 + APosX);
                                    }
                                    if (Y1 > MyMaxY)
                                    {
                                        X1 = (int)((((MyMaxY - APosY) * LocPosXd) / LocPosYd) + 0.5 + APosX);
                                    }
                                    // Clamp the x range to the visible columns, so every x written
                                    // lies in MyBeginX..MyMaxX-1.
                                    if (X1 < MyBeginX)
                                    {
                                        X1 = MyBeginX;
                                    }
                                    if (XEnd2 >= MyMaxX)
                                    {
                                        XEnd2 = MyMaxX - 1;
                                    }
                                    int LocalY3;
                                    int LocalX3;
                                    if (X1 <= XEnd2)
                                    {
                                        // LocalX3 is x measured from A. The row is recomputed from
                                        // A at each step rather than accumulated, so rounding
                                        // error does not build up along the line.
                                        LocalX3 = X1 - APosX;
                                        do
                                        {
                                            // Example with A=(0,0) and B=(4,2): the rows come out
                                            // as 0.5, 1.0, 1.5, 2.0 and 2.5, which truncate to 0,
                                            // 1, 1, 2 and 2. The pixels drawn are (0,0), (1,1),
                                            // (2,1), (3,2) and (4,2).
                                            LocalY3 = (int)((LocalX3 * LocPosYd / LocPosXd) + 0.5 + PosYd1);
                                            // This per-pixel row test is what keeps writes inside
                                            // the visible rows; the x trimming above only shortens
                                            // the loop.
                                            if (LocalY3 >= MyBeginY && LocalY3 < MyMaxY)
                                            {
                                                *(int*)(((long)pMem) + ((X1 + (LocalY3 * LongBufferX2)) * 4)) = (int)Color;
                                            }
                                            X1 = X1 + 1;
                                            LocalX3 = LocalX3 + 1;
                                        }
                                        while (X1 <= XEnd2);
                                    }
                                }
                                else
                                {
                                    // Y-major mirror of the branch above. Rows are ordered top to
                                    // bottom, PosYd1 now holds A's x, and X1 and XEnd hold the
                                    // rounded columns at the two ends. Y1 and YEnd2 move to the
                                    // column-boundary crossings when those columns fall outside
                                    // MyBeginX..MyMaxX.
                                    int YEnd2;
                                    if (APosY > BPosY)
                                    {
                                        Y1 = BPosY;
                                        YEnd2 = APosY;
                                    }
                                    else
                                    {
                                        Y1 = APosY;
                                        YEnd2 = BPosY;
                                    }
                                    PosYd1 = APosX;
                                    X1 = (int)((((Y1 - APosY) * LocPosXd) / LocPosYd) + 0.5 + PosYd1);
                                    XEnd = (int)((((YEnd2 - APosY) * LocPosXd) / LocPosYd) + 0.5 + PosYd1);
                                    // A vertical line never reaches these divisions by LocPosXd,
                                    // which is zero for it: the rejection tests already place its
                                    // single column inside the clip range.
                                    if (XEnd < MyBeginX)
                                    {
                                        YEnd2 = (int)((((MyBeginX - APosX - 1) * LocPosYd) / LocPosXd) + 0.5 + APosY);
                                    }
                                    if (XEnd > MyMaxX)
                                    {
                                        YEnd2 = (int)((((MyMaxX - APosX) * LocPosYd) / LocPosXd) + 0.5 + APosY);
                                    }
                                    if (X1 < MyBeginX)
                                    {
                                        Y1 = (int)((((MyBeginX - APosX - 1) * LocPosYd) / LocPosXd) + 0.5 + APosY);
                                    }
                                    if (X1 > MyMaxX)
                                    {
                                        Y1 = (int)((((MyMaxX - APosX) * LocPosYd) / LocPosXd) + 0.5 + APosY);
                                    }
                                    // Clamp the rows, so every y written lies in
                                    // MyBeginY..MyMaxY-1.
                                    if (Y1 < MyBeginY)
                                    {
                                        Y1 = MyBeginY;
                                    }
                                    if (YEnd2 >= MyMaxY)
                                    {
                                        YEnd2 = MyMaxY - 1;
                                    }
                                    int LocalX3, LocalY3;
                                    if (Y1 <= YEnd2)
                                    {
                                        LocalY3 = Y1 - APosY;
                                        do
                                        {
                                            // Example with A=(0,0) and B=(1,3): rows 0..3 give
                                            // columns 0.5, 0.83, 1.17 and 1.5, which truncate to
                                            // 0, 0, 1 and 1.
                                            LocalX3 = (int)((LocalY3 * LocPosXd / LocPosYd) + 0.5 + PosYd1);
                                            // Per-pixel column test, the counterpart of the row
                                            // test in the x-major loop.
                                            if (LocalX3 >= MyBeginX && LocalX3 < MyMaxX)
                                            {
                                                *(int*)(((long)pMem) + ((LocalX3 + (Y1 * LongBufferX2)) * 4)) = (int)Color;
                                            }
                                            Y1 = Y1 + 1;
                                            LocalY3 = LocalY3 + 1;
                                        }
                                        while (Y1 <= YEnd2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a line Size pixels thick in Color. A negative Size draws nothing, and Size 0 or 1
        /// falls back to the one-pixel DrawLine. A zero-length line becomes a Size by Size square
        /// around A. Other lines go to one of three helpers, chosen by Size plus the vertical
        /// extent of the line.
        /// </summary>
        public void DrawLineSize(int APosX, int APosY, int BPosX, int BPosY, int Size, uint Color)
        {
            if (Size >= 0)
            {
                if (Size <= 1)
                {
                    DrawLine(APosX, APosY, BPosX, BPosY, Color);
                }
                else
                {
                    // HalfSize widens each clip edge for the rejection tests, so lines whose
                    // endpoints lie up to HalfSize rows or columns beyond the last visible one
                    // still pass. Size 5 gives a HalfSize of 2.
                    int HalfSize = Size / 2;
                    int LocalBoader = HalfSize;
                    LocalBoader = LocalBoader + MyMaxY;
                    if (APosY < LocalBoader || BPosY < LocalBoader)
                    {
                        LocalBoader = MyBeginY - HalfSize;
                        if (APosY >= LocalBoader || BPosY >= LocalBoader)
                        {
                            LocalBoader = HalfSize + MyMaxX;
                            if (APosX < LocalBoader || BPosX < LocalBoader)
                            {
                                LocalBoader = MyBeginX - HalfSize;
                                if (APosX >= LocalBoader || BPosX >= LocalBoader)
                                {
                                    int LocalPosX1 = BPosX - APosX;
                                    int LocalPosY1 = BPosY - APosY;
                                    LocalPosX1 = Math.Abs(LocalPosX1);
                                    LocalPosY1 = Math.Abs(LocalPosY1);
                                    // A zero-length line becomes a Size by Size square with its
                                    // top-left corner at A minus HalfSize. Size 5 at (10,10)
                                    // covers 8..12 in both directions. For an even Size the square
                                    // reaches one pixel further left and up: Size 4 at 10 covers
                                    // 8..11.
                                    if (LocalPosX1 == 0 && LocalPosY1 == 0)
                                    {
                                        LocalPosX1 = APosX - HalfSize;
                                        LocalPosY1 = APosY - HalfSize;
                                        FillRectangle(LocalPosX1, LocalPosY1, Size, Size, Color);
                                    }
                                    else if (Size + LocalPosY1 > 16000)
                                    {
                                        DrawLineSizeArray(APosX, APosY, BPosX, BPosY, Size, Color);
                                    }
                                    else if (Size + LocalPosY1 > 1000)
                                    {
                                        DrawLineSizeLarge(APosX, APosY, BPosX, BPosY, Size, Color);
                                    }
                                    else
                                    {
                                        DrawLineSizeSmall(APosX, APosY, BPosX, BPosY, Size, Color);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Thick-line variant whose zero-length case is a filled ellipse in a Size by Size box
        /// instead of a square. Size 0 or 1 uses DrawLine, and Size 2 uses the square-pen
        /// DrawLineSize. From Size 3 upward it dispatches to the ellipse helpers with the same Size
        /// + |dy| thresholds.
        /// </summary>
        public void DrawLineEllipseSize(int APosX, int APosY, int BPosX, int BPosY, int Size, uint Color)
        {
            if (Size >= 0)
            {
                if (Size <= 1)
                {
                    DrawLine(APosX, APosY, BPosX, BPosY, Color);
                }
                else if (Size == 2)
                {
                    DrawLineSize(APosX, APosY, BPosX, BPosY, Size, Color);
                }
                else
                {
                    // Unlike DrawLineSize, these rejection tests use the plain clip edges, without
                    // a HalfSize margin.
                    if (APosY < MyMaxY || BPosY < MyMaxY)
                    {
                        if (APosY >= MyBeginY || BPosY >= MyBeginY)
                        {
                            if (APosX < MyMaxX || BPosX < MyMaxX)
                            {
                                if (APosX >= MyBeginX || BPosX >= MyBeginX)
                                {
                                    int LocalPosX1 = BPosX - APosX;
                                    int LocalPosY1 = BPosY - APosY;
                                    int LocalPosX2;
                                    LocalPosX1 = Math.Abs(LocalPosX1);
                                    LocalPosY1 = Math.Abs(LocalPosY1);
                                    // The box's top-left corner is A minus Size/2. Size 7 at
                                    // (20,20) gives a 7 by 7 box starting at (17,17).
                                    if (LocalPosX1 == 0 && LocalPosY1 == 0)
                                    {
                                        LocalPosX2 = Size / 2;
                                        LocalPosX1 = APosX - LocalPosX2;
                                        LocalPosY1 = APosY - LocalPosX2;
                                        FillEllipse(LocalPosX1, LocalPosY1, Size, Size, Color);
                                    }
                                    else if (Size + LocalPosY1 > 16000)
                                    {
                                        DrawLineEllipseSizeArray(APosX, APosY, BPosX, BPosY, Size, Color);
                                    }
                                    else if (Size + LocalPosY1 > 1000)
                                    {
                                        DrawLineEllipseSizeLarge(APosX, APosY, BPosX, BPosY, Size, Color);
                                    }
                                    else
                                    {
                                        DrawLineEllipseSizeSmall(APosX, APosY, BPosX, BPosY, Size, Color);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints the nonzero pixels of ImageMask, placed with its top-left corner at (PosX, PosY),
        /// using one color per row from ColorArray: row PosY+k gets ColorArray[k]. The row count is
        /// limited to the shorter of the array and the mask height, and the column count to the
        /// smaller of Width and the mask width. Both ranges are then clipped to the visible
        /// rectangle.
        /// </summary>
        public unsafe void DrawLineXColorArray(int PosX, int PosY, int Width, EvreRaImage ImageMask, uint[] ColorArray)
        {
            // LocalMaxX holds the mask height first, then the mask width, and later MyMaxY.
            // LocalWidth1 is the row count here, not a width.
            int LocalMaxX = ImageMask.MyHeight;
            int LocalWidth1 = ColorArray.Length;
            // Example: 30 colors and a 20-row mask give 20 rows, and the extra colors are ignored.
            if (LocalWidth1 > LocalMaxX)
            {
                LocalWidth1 = LocalMaxX;
            }
            LocalMaxX = ImageMask.MyWidth;
            if (Width > LocalMaxX)
            {
                Width = LocalMaxX;
            }
            // Nothing is drawn when the limited width or row count is below 1, for example with an
            // empty ColorArray or a zero-sized mask.
            if (Width >= 1 && LocalWidth1 >= 1)
            {
                LocalMaxX = MyMaxY;
                // The four overlap tests accept the block when PosY..PosY+rows-1 meets the visible
                // rows and PosX..PosX+Width-1 meets the visible columns.
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (PosY + LocalWidth1 > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (Width + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Width + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = LocalWidth1 + PosY;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }

                                uint* pMemA;
                                long LongBufferX2;
                                uint* pMemA3;
                                long LongBufferX3;

                                // Both images are 32 bits per pixel. Their MyMemWidth strides are
                                // in pixels and are multiplied by 4 wherever they become byte
                                // offsets.
                                pMemA = pMem;
                                LongBufferX2 = MyMemWidth;
                                pMemA3 = ImageMask.pMem;
                                LongBufferX3 = ImageMask.MyMemWidth;

                                uint* pMemB;
                                int PosY1;
                                int PosX2;
                                uint* pMemC;
                                int Width1;
                                int LocTmp1;
                                uint LocX2;
                                PosY1 = LocPosYStart;
                                // LocalMaxX now becomes the number of rows clipped off the top.
                                // That number is also the first mask row and the first color index
                                // to use.
                                LocalMaxX = LocPosYStart - PosY;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    Width1 = (int)LongBufferX3;
                                    MyBeginYL = Width1 * 4;
                                    // Skip those mask rows by advancing the mask pointer by the
                                    // clipped row count times the mask stride in bytes. MyBeginYL
                                    // is reused from here on to hold that stride.
                                    pMemA3 = (uint*)((LocalMaxX * LongBufferX3 * 4) + ((long)pMemA3));
                                    // LocTmp1 works out to -PosY, so ColorArray[LocTmp1 + PosY1]
                                    // is the color for mask row PosY1 - PosY. With PosY -3 and
                                    // MyBeginY 0, the first drawn row, 0, uses ColorArray[3] and
                                    // mask row 3.
                                    LocTmp1 = LocalMaxX - LocPosYStart;
                                    do
                                    {
                                        LocX2 = ColorArray[LocTmp1 + PosY1];
                                        // The destination row is addressed from pMem on each pass,
                                        // while the mask pointer advances by its own stride,
                                        // because the two images can have different strides.
                                        pMemA = (uint*)((PosY1 * LongBufferX2 * 4) + ((long)pMem));
                                        if (LocPosXStart < LocPosXEnd)
                                        {
                                            // Mask column that matches the first visible x:
                                            // LocPosXStart - PosX columns into the current mask
                                            // row.
                                            pMemC = (uint*)(((LocPosXStart - PosX) * 4) + ((long)pMemA3));
                                            int LocX3;
                                            LocX3 = LocPosXStart;
                                            do
                                            {
                                                pMemB = (uint*)((LocX3 * 4) + ((long)pMemA));
                                                // The whole 32-bit mask pixel is compared with zero.
                                                // Any nonzero value, whatever its fourth byte, lets
                                                // the row color through, and zero leaves the
                                                // destination pixel unchanged. The color is stored
                                                // as given, without blending.
                                                PosX2 = *(int*)pMemC;
                                                if (PosX2 != 0)
                                                {
                                                    *(int*)pMemB = (int)LocX2;
                                                }
                                                LocX3 = LocX3 + 1;
                                                pMemC = pMemC + 1;
                                            }
                                            while (LocX3 < LocPosXEnd);
                                        }
                                        PosY1 = PosY1 + 1;
                                        // Move to the next mask row; the destination row is
                                        // recomputed at the top of the loop.
                                        pMemA3 = (uint*)(MyBeginYL + ((long)pMemA3));
                                    }
                                    while (PosY1 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Same masked per-row fill as the overload above, except that the painted width is the
        /// full mask width rather than a Width supplied by the caller.
        /// </summary>
        public unsafe void DrawLineXColorArray(int PosX, int PosY, EvreRaImage ImageMask, uint[] ColorArray)
        {
            int LocalWidth1 = ImageMask.MyWidth;
            int LocalMaxX = ImageMask.MyHeight;
            int LocalWidth2 = ColorArray.Length;
            if (LocalWidth2 > LocalMaxX)
            {
                LocalWidth2 = LocalMaxX;
            }
            if (LocalWidth1 >= 1 && LocalWidth2 >= 1)
            {
                LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (PosY + LocalWidth2 > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (PosX + LocalWidth1 > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = PosX + LocalWidth1;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = PosY + LocalWidth2;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }

                                uint* pMemA;
                                long LongBufferX2;
                                uint* pMemA3;
                                long LongBufferX3;

                                pMemA = pMem;
                                LongBufferX2 = MyMemWidth;
                                pMemA3 = ImageMask.pMem;
                                LongBufferX3 = ImageMask.MyMemWidth;

                                uint* pMemB;
                                int PosY1;
                                int PosX2;
                                uint* pMemC;
                                int Width1;
                                int LocTmp1;
                                uint LocX2;
                                int LocNum2;
                                PosY1 = LocPosYStart;
                                // LocNum2 is the number of rows clipped off the top, and serves as
                                // both the first mask row and the first color index.
                                LocNum2 = LocPosYStart - PosY;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    Width1 = (int)LongBufferX3;
                                    MyBeginYL = Width1 * 4;
                                    pMemA3 = (uint*)((LocNum2 * LongBufferX3 * 4) + ((long)pMemA3));
                                    LocTmp1 = LocNum2 - LocPosYStart;
                                    do
                                    {
                                        LocX2 = ColorArray[LocTmp1 + PosY1];
                                        pMemA = (uint*)((PosY1 * LongBufferX2 * 4) + ((long)pMem));
                                        if (LocPosXStart < LocPosXEnd)
                                        {
                                            pMemC = (uint*)(((LocPosXStart - PosX) * 4) + ((long)pMemA3));
                                            int LocX3;
                                            LocX3 = LocPosXStart;
                                            do
                                            {
                                                pMemB = (uint*)((LocX3 * 4) + ((long)pMemA));
                                                PosX2 = *(int*)pMemC;
                                                if (PosX2 != 0)
                                                {
                                                    *(int*)pMemB = (int)LocX2;
                                                }
                                                LocX3 = LocX3 + 1;
                                                pMemC = pMemC + 1;
                                            }
                                            while (LocX3 < LocPosXEnd);
                                        }
                                        PosY1 = PosY1 + 1;
                                        pMemA3 = (uint*)(MyBeginYL + ((long)pMemA3));
                                    }
                                    while (PosY1 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Fills a block Width columns wide and Count rows high at (PosX, PosY), each row in a
        /// single color: row PosY+k uses ColorArray[Index+k]. Clipping trims both ranges, and each
        /// visible row is passed to MemLineX with its clipped start and width.
        /// </summary>
        public void DrawLineXColorArray(int PosX, int PosY, int Width, uint[] ColorArray, int Index, int Count)
        {
            // Nothing is drawn when Width or Count is below 1. Each visible row k reads
            // ColorArray[Index+k], so the caller must supply at least Index+Count entries.
            if (Width >= 1 && Count >= 1)
            {
                int LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (Count + PosY > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (Width + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Width + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = Count + PosY;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }
                                // Width becomes the visible column count. PosX -4 and Width 10
                                // with MyBeginX 0 give a start of 0, an end of 6, and a width of
                                // 6.
                                Width = LocPosXEnd - LocPosXStart;
                                int LocPosYS2 = LocPosYStart;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    int LocNum2;
                                    // LocNum2 plus the row equals Index + (row - PosY), so rows
                                    // clipped off the top also skip their colors. With Index 2,
                                    // PosY -3 and MyBeginY 0, row 0 uses ColorArray[5].
                                    LocNum2 = Index - PosY;
                                    do
                                    {
                                        MemLineX(LocPosXStart, LocPosYS2, Width, ColorArray[LocNum2 + LocPosYS2]);
                                        LocPosYS2 = LocPosYS2 + 1;
                                    }
                                    while (LocPosYS2 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Whole-array form: one row per ColorArray entry starting at PosY, with entry k on row
        /// PosY+k and Width columns per row.
        /// </summary>
        public void DrawLineXColorArray(int PosX, int PosY, int Width, uint[] ColorArray)
        {
            int LocalCount = ColorArray.Length;
            if (Width >= 1 && LocalCount >= 1)
            {
                int LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (PosY + LocalCount > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (Width + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Width + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = PosY + LocalCount;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }
                                Width = LocPosXEnd - LocPosXStart;
                                int LocPosYS2 = LocPosYStart;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    int LocNum2;
                                    // Same offset as the Index/Count overload, with Index fixed at
                                    // 0.
                                    LocNum2 = -PosY;
                                    do
                                    {
                                        MemLineX(LocPosXStart, LocPosYS2, Width, ColorArray[LocNum2 + LocPosYS2]);
                                        LocPosYS2 = LocPosYS2 + 1;
                                    }
                                    while (LocPosYS2 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Same row-per-entry fill as the matching DrawLineXColorArray overload, except that each
        /// visible row goes to MemLineXAlpha instead of MemLineX.
        /// </summary>
        public void DrawLineXColorArrayAlpha(int PosX, int PosY, int Width, uint[] ColorArray)
        {
            int LocalCount = ColorArray.Length;
            if (Width >= 1 && LocalCount >= 1)
            {
                int LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (PosY + LocalCount > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (Width + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Width + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = PosY + LocalCount;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }
                                Width = LocPosXEnd - LocPosXStart;
                                int LocPosYS2 = LocPosYStart;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    int LocNum2;
                                    LocNum2 = -PosY;
                                    do
                                    {
                                        MemLineXAlpha(LocPosXStart, LocPosYS2, Width, ColorArray[LocNum2 + LocPosYS2]);
                                        LocPosYS2 = LocPosYS2 + 1;
                                    }
                                    while (LocPosYS2 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of the masked row fill: it paints the nonzero pixels of ImageMask
        /// with one color per column, so column PosX+k gets ColorArray[k]. The column count is
        /// limited to the shorter of the array and the mask width, and the row count to the smaller
        /// of Height and the mask height; both are then clipped.
        /// </summary>
        public unsafe void DrawLineYColorArray(int PosX, int PosY, int Height, EvreRaImage ImageMask, uint[] ColorArray)
        {
            int LocalWidth1 = ColorArray.Length;
            int LocalMaxX = ImageMask.MyHeight;
            if (Height > LocalMaxX)
            {
                Height = LocalMaxX;
            }
            LocalMaxX = ImageMask.MyWidth;
            if (LocalWidth1 > LocalMaxX)
            {
                LocalWidth1 = LocalMaxX;
            }
            // Nothing is drawn when either limited count is below 1, for example with an empty
            // ColorArray.
            if (LocalWidth1 >= 1 && Height >= 1)
            {
                LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (Height + PosY > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (PosX + LocalWidth1 > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = PosX + LocalWidth1;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = Height + PosY;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }

                                int LocNum2;
                                int LocNum3;
                                uint* pMemA;
                                long LongBufferX2;
                                uint* pMemA3;
                                long LongBufferX3;

                                pMemA = pMem;
                                LongBufferX2 = MyMemWidth;
                                pMemA3 = ImageMask.pMem;
                                LongBufferX3 = ImageMask.MyMemWidth;
                                uint* pMemB;
                                int PosY1;
                                uint X1;
                                int PosX2;
                                uint* pMemC;
                                int Width1;
                                int LocTmp1;
                                uint LocX2;
                                PosY1 = LocPosYStart;
                                // LocNum2 rows and LocNum3 columns are clipped off the top and the
                                // left; together they locate the first mask pixel to read.
                                LocNum2 = LocPosYStart - PosY;
                                LocNum3 = LocPosXStart - PosX;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    Width1 = (int)LongBufferX3;
                                    MyBeginYL = Width1 * 4;
                                    // Skip the clipped mask rows once. Each later row adds the
                                    // mask stride in bytes, held in MyBeginYL.
                                    pMemA3 = (uint*)((LocNum2 * LongBufferX3 * 4) + ((long)pMemA3));
                                    do
                                    {
                                        // pMemC is the destination row base here, and pMemB walks
                                        // along the mask row.
                                        pMemC = (uint*)((PosY1 * LongBufferX2 * 4) + ((long)pMem));
                                        if (LocPosXStart < LocPosXEnd)
                                        {
                                            // LocTmp1 equals -PosX, so column LocX3 uses
                                            // ColorArray[LocX3 - PosX]. With PosX 10 and MyBeginX
                                            // 12, the first drawn column, 12, uses ColorArray[2]
                                            // and mask column 2.
                                            LocTmp1 = LocNum3 - LocPosXStart;
                                            pMemB = (uint*)((LocNum3 * 4) + ((long)pMemA3));
                                            int LocX3;
                                            LocX3 = LocPosXStart;
                                            do
                                            {
                                                X1 = *(uint*)pMemB;
                                                PosX2 = (int)X1;
                                                // As in the row version, only mask pixels that are
                                                // exactly zero are skipped, and colors are stored
                                                // without blending.
                                                if (PosX2 != 0)
                                                {
                                                    X1 = ColorArray[LocTmp1 + LocX3];
                                                    LocX2 = X1;
                                                    *(int*)((LocX3 * 4) + ((long)pMemC)) = (int)LocX2;
                                                }
                                                LocX3 = LocX3 + 1;
                                                pMemB = pMemB + 1;
                                            }
                                            while (LocX3 < LocPosXEnd);
                                        }
                                        PosY1 = PosY1 + 1;
                                        pMemA3 = (uint*)(MyBeginYL + ((long)pMemA3));
                                    }
                                    while (PosY1 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Fills a Width by Height block with three horizontal sections from an EvreRaColor. The
        /// top MyBeginCount rows take the first MyBeginCount entries of MyColorArray, the bottom
        /// MyEndCount rows take the next MyEndCount entries, and the rows in between are filled
        /// with the single color MyMiddle.
        /// </summary>
        public void DrawColorLineX(int PosX, int PosY, int Width, int Height, EvreRaColor Color)
        {
            // The top section is drawn in full even when Height is smaller than MyBeginCount; the
            // Index/Count overload only clips it to the visible rows.
            DrawColorLineX(PosX, PosY, Width, Color, 0, Color.MyBeginCount);
            int LocPosYEnd = Color.MyBeginCount;
            // Example with MyBeginCount 3, MyEndCount 2 and Height 10: rows 0..2 use entries 0..2,
            // and FillRectangle covers rows 3..7, a height of 10-2-3 = 5. Rows 8..9 then use
            // entries 3..4.
            if (Height > LocPosYEnd)
            {
                int LocPosYStart;
                int LocalWidth1 = Color.MyEndCount;
                // There is no middle section when Height is at most MyBeginCount + MyEndCount.
                // With Height 4 in the example above, the bottom section starts at row 2 and,
                // because it is drawn after the top, overwrites that row with entry 3.
                if (Height > LocalWidth1 + LocPosYEnd)
                {
                    FillRectangle(PosX, LocPosYEnd + PosY, Width, Height - LocalWidth1 - LocPosYEnd, Color.MyMiddle);
                }
                LocPosYEnd = Color.MyEndCount;
                LocPosYStart = Color.MyBeginCount;
                // The bottom section starts at PosY + Height - MyEndCount and reads entries from
                // index MyBeginCount onward. If MyColorArray holds fewer than MyBeginCount +
                // MyEndCount entries, or MyEndCount is 0, the overload's checks reject the call
                // and no bottom section is drawn.
                DrawColorLineX(PosX, PosY - LocPosYEnd + Height, Width, Color, LocPosYStart, LocPosYEnd);
            }
        }

        /// <summary>
        /// Draws Count rows of Width columns at (PosX, PosY), filling row PosY+k through MemLineX
        /// with MyColorArray[Index+k]. Nothing is drawn unless Index is non-negative, Count and
        /// Width are at least 1, and the array holds at least Index+Count entries.
        /// </summary>
        public void DrawColorLineX(int PosX, int PosY, int Width, EvreRaColor Color, int Index, int Count)
        {
            uint[] LocalWidth1 = Color.MyColorArray;
            if (Index >= 0 && Count >= 1 && LocalWidth1.Length >= (Index + Count) && Width >= 1)
            {
                int LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (Count + PosY > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (Width + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Width + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = Count + PosY;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }
                                // Width becomes the clipped column count that MemLineX receives
                                // for every row.
                                Width = LocPosXEnd - LocPosXStart;
                                int LocPosYS2 = LocPosYStart;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    // Index - PosY plus the row gives Index + k for row PosY+k, so
                                    // rows clipped off the top skip their entries.
                                    int LocTmp1 = Index - PosY;
                                    do
                                    {
                                        MemLineX(LocPosXStart, LocPosYS2, Width, LocalWidth1[LocTmp1 + LocPosYS2]);
                                        LocPosYS2 = LocPosYS2 + 1;
                                    }
                                    while (LocPosYS2 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Whole-array form: one row per MyColorArray entry, from PosY downward, each Width columns
        /// wide.
        /// </summary>
        public void DrawColorLineX(int PosX, int PosY, int Width, EvreRaColor Color)
        {
            uint[] LocalWidth1 = Color.MyColorArray;
            int LocalCount = LocalWidth1.Length;
            if (Width >= 1 && LocalCount >= 1)
            {
                int LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (PosY + LocalCount > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (Width + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Width + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = PosY + LocalCount;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }
                                Width = LocPosXEnd - LocPosXStart;
                                int LocPosYS2 = LocPosYStart;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    // With no Index, the offset is just -PosY, so row PosY+k uses
                                    // entry k.
                                    int LocTmp1 = -PosY;
                                    do
                                    {
                                        MemLineX(LocPosXStart, LocPosYS2, Width, LocalWidth1[LocTmp1 + LocPosYS2]);
                                        LocPosYS2 = LocPosYS2 + 1;
                                    }
                                    while (LocPosYS2 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Blended form of the three-section fill, with the same top, middle and bottom layout as
        /// DrawColorLineX. The end sections are drawn with MemLineXAlpha and the middle with
        /// FillRectangleAlpha.
        /// </summary>
        public void DrawColorLineXAlpha(int PosX, int PosY, int Width, int Height, EvreRaColor Color)
        {
            // When Height lies between MyBeginCount and MyBeginCount + MyEndCount, the overlapping
            // rows are passed to MemLineXAlpha twice, top entry first and bottom entry second.
            DrawColorLineXAlpha(PosX, PosY, Width, Color, 0, Color.MyBeginCount);
            int LocPosYEnd = Color.MyBeginCount;
            if (Height > LocPosYEnd)
            {
                int LocPosYStart;
                int LocalWidth1 = Color.MyEndCount;
                if (Height > LocalWidth1 + LocPosYEnd)
                {
                    FillRectangleAlpha(PosX, LocPosYEnd + PosY, Width, Height - LocalWidth1 - LocPosYEnd, Color.MyMiddle);
                }
                LocPosYEnd = Color.MyEndCount;
                LocPosYStart = Color.MyBeginCount;
                DrawColorLineXAlpha(PosX, PosY - LocPosYEnd + Height, Width, Color, LocPosYStart, LocPosYEnd);
            }
        }
        /// <summary>
        /// Alpha counterpart of the Index/Count row fill, with the same argument checks; each
        /// visible row goes to MemLineXAlpha.
        /// </summary>
        public void DrawColorLineXAlpha(int PosX, int PosY, int Width, EvreRaColor Color, int Index, int Count)
        {
            uint[] LocalWidth1 = Color.MyColorArray;
            if (Index >= 0 && Count >= 1 && LocalWidth1.Length >= (Index + Count) && Width >= 1)
            {
                int LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (Count + PosY > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (Width + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Width + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = Count + PosY;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }
                                Width = LocPosXEnd - LocPosXStart;
                                int LocPosYS2 = LocPosYStart;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    // Row PosY+k uses entry Index+k, and rows clipped off the top
                                    // skip their entries.
                                    int LocTmp1 = Index - PosY;
                                    do
                                    {
                                        MemLineXAlpha(LocPosXStart, LocPosYS2, Width, LocalWidth1[LocTmp1 + LocPosYS2]);
                                        LocPosYS2 = LocPosYS2 + 1;
                                    }
                                    while (LocPosYS2 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Whole-array alpha form: row PosY+k passes MyColorArray[k] to MemLineXAlpha.
        /// </summary>
        public void DrawColorLineXAlpha(int PosX, int PosY, int Width, EvreRaColor Color)
        {
            uint[] LocalWidth1 = Color.MyColorArray;
            int LocalCount = LocalWidth1.Length;
            if (Width >= 1 && LocalCount >= 1)
            {
                int LocalMaxX = MyMaxY;
                if (PosY < LocalMaxX)
                {
                    int MyBeginYL = MyBeginY;
                    if (PosY + LocalCount > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            if (Width + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Width + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = PosY + LocalCount;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxX)
                                {
                                    LocPosYEnd = LocalMaxX;
                                }
                                Width = LocPosXEnd - LocPosXStart;
                                int LocPosYS2 = LocPosYStart;
                                if (LocPosYStart < LocPosYEnd)
                                {
                                    int LocTmp1 = -PosY;
                                    do
                                    {
                                        MemLineXAlpha(LocPosXStart, LocPosYS2, Width, LocalWidth1[LocTmp1 + LocPosYS2]);
                                        LocPosYS2 = LocPosYS2 + 1;
                                    }
                                    while (LocPosYS2 < LocPosYEnd);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Vertical counterpart of the three-section fill. The left MyBeginCount columns take the
        /// first entries, the right MyEndCount columns (from PosX + Width - MyEndCount) take the
        /// following ones, and the columns in between are filled with MyMiddle. Here Width decides
        /// the sections and Height is the length of every column.
        /// </summary>
        public void DrawColorLineY(int PosX, int PosY, int Width, int Height, EvreRaColor Color)
        {
            // Height is passed as the column length for MyBeginCount columns starting at entry 0.
            DrawColorLineY(PosX, PosY, Height, Color, 0, Color.MyBeginCount);
            int LocPosXEnd = Color.MyBeginCount;
            if (Width > LocPosXEnd)
            {
                int LocPosXStart;
                int LocalWidth1 = Color.MyEndCount;
                // Example with MyBeginCount 2, MyEndCount 2 and Width 6: columns 0..1 use entries
                // 0..1, FillRectangle covers columns 2..3, and columns 4..5 use entries 2..3.
                if (Width > LocalWidth1 + LocPosXEnd)
                {
                    FillRectangle(LocPosXEnd + PosX, PosY, Width - LocalWidth1 - LocPosXEnd, Height, Color.MyMiddle);
                }
                LocPosXEnd = Color.MyEndCount;
                LocPosXStart = Color.MyBeginCount;
                DrawColorLineY(PosX - LocPosXEnd + Width, PosY, Height, Color, LocPosXStart, LocPosXEnd);
            }
        }
        /// <summary>
        /// Alpha form of the column sections. It uses FillRectangleAlpha for the middle and the
        /// DrawColorLineYAlpha Index/Count overload for the two ends, which overlap when Width is
        /// smaller than MyBeginCount + MyEndCount.
        /// </summary>
        public void DrawColorLineYAlpha(int PosX, int PosY, int Width, int Height, EvreRaColor Color)
        {
            DrawColorLineYAlpha(PosX, PosY, Height, Color, 0, Color.MyBeginCount);
            int LocPosXEnd = Color.MyBeginCount;
            if (Width > LocPosXEnd)
            {
                int LocPosXStart;
                int LocalWidth1 = Color.MyEndCount;
                if (Width > LocalWidth1 + LocPosXEnd)
                {
                    FillRectangleAlpha(LocPosXEnd + PosX, PosY, Width - LocalWidth1 - LocPosXEnd, Height, Color.MyMiddle);
                }
                LocPosXEnd = Color.MyEndCount;
                LocPosXStart = Color.MyBeginCount;
                DrawColorLineYAlpha(PosX - LocPosXEnd + Width, PosY, Height, Color, LocPosXStart, LocPosXEnd);
            }
        }
        /// <summary>
        /// Draws Count columns of Height rows at (PosX, PosY), passing column PosX+k to
        /// MemLineYAlpha with MyColorArray[Index+k]. Index, Count, Height and the array length are
        /// checked as in the row overloads.
        /// </summary>
        public void DrawColorLineYAlpha(int PosX, int PosY, int Height, EvreRaColor Color, int Index, int Count)
        {
            uint[] LocalWidth1 = Color.MyColorArray;
            if (Index >= 0 && Count >= 1 && LocalWidth1.Length >= (Index + Count) && Height >= 1)
            {
                int LocalMaxY = MyMaxY;
                if (PosY < LocalMaxY)
                {
                    int MyBeginYL = MyBeginY;
                    if (Height + PosY > MyBeginYL)
                    {
                        int MyMaxXL = MyMaxX;
                        if (PosX < MyMaxXL)
                        {
                            int MyBeginXL = MyBeginX;
                            // The column span PosX..PosX+Count-1 must meet the visible columns,
                            // just as the rows must meet the visible rows.
                            if (Count + PosX > MyBeginXL)
                            {
                                int LocPosXEnd, LocPosXStart;
                                int LocPosYEnd, LocPosYStart;
                                LocPosXStart = PosX;
                                LocPosXEnd = Count + PosX;
                                if (PosX < MyBeginXL)
                                {
                                    LocPosXStart = MyBeginXL;
                                }
                                if (LocPosXEnd > MyMaxXL)
                                {
                                    LocPosXEnd = MyMaxXL;
                                }
                                LocPosYStart = PosY;
                                LocPosYEnd = Height + PosY;
                                if (PosY < MyBeginYL)
                                {
                                    LocPosYStart = MyBeginYL;
                                }
                                if (LocPosYEnd > LocalMaxY)
                                {
                                    LocPosYEnd = LocalMaxY;
                                }
                                // Height becomes the visible row count, which is shared by every
                                // column because all columns start and end on the same rows.
                                Height = LocPosYEnd - LocPosYStart;
                                int LocPosXS2 = LocPosXStart;
                                if (LocPosXStart < LocPosXEnd)
                                {
                                    // Index - PosX plus the column gives Index + k for column
                                    // PosX+k. With Index 0, PosX -2 and MyBeginX 0, the first
                                    // drawn column, 0, uses entry 2.
                                    int LocTmp1 = Index - PosX;
                                    do
                                    {
                                        MemLineYAlpha(LocPosXS2, LocPosYStart, Height, LocalWidth1[LocTmp1 + LocPosXS2]);
                                        LocPosXS2 = LocPosXS2 + 1;
                                    }
                                    while (LocPosXS2 < LocPosXEnd);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
