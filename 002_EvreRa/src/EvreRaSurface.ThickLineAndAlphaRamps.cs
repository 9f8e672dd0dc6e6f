/*
 * Rasterizes thick lines into the surface's 32-bit pixel memory and builds byte and color ramps.
 * All four line drawers follow the same steps. They take the stroke's bounding box and clip it to
 * MyBeginX/MyMaxX/MyBeginY/MyMaxY. They get per-row left and right x offsets for a stroke running
 * down and to the right from LineArrayLR or LineEllipseArrayLR. Each row span is then filled
 * either with a whole color or only in byte 3 of each pixel, with the offsets mirrored when the
 * line runs down and to the left. LineEllipseMemoryLR builds such row tables by sweeping the rows
 * of an ellipse from EllipseMemoryLR along a line, a stretch routine copies image pixels by
 * nearest-source lookup, and the static Create helpers fill arrays with linear or curved
 * transitions between alpha bytes or colors.
 */
using System;
using System.Drawing;

namespace EvreRa
{
    public partial class EvreRaSurface : IDisposable
    {
        #region LineEllipse

        /// <summary>
        /// Fills pLeft/pRight with one row each of a stroke from (0,0) to (Width,Height): the
        /// smallest left and largest right x offset covered when an ellipse brush of Size rows is
        /// placed at every step of the line. The row tables must hold Height+Size entries and the
        /// ellipse tables Size entries. Nothing is written when Size is below 1, a pointer is null,
        /// or Width or Height is negative. Only lines running down and to the right are modeled.
        /// </summary>
        private unsafe void LineEllipseMemoryLR(Int32 Width, Int32 Height, Int32 Size, Int32* pLeft, Int32* pRight, Int32* pLeftEllipse, Int32* pRightEllipse)
        {
            if ((Size >= 1) & (pLeft != null) & (pRight != null) & (pLeftEllipse != null) & (pRightEllipse != null) & (Width >= 0) & (Height >= 0))
            {
                // EllipseMemoryLR fills the brush rows. Each pLeftEllipse/pRightEllipse pair is
                // then shifted along the line and merged into the row tables.
                EllipseMemoryLR(Size, Size, pLeftEllipse, pRightEllipse);
                // From here Size is the last brush row index. The merge loops therefore visit
                // Size+1 brush rows, and YL = Height+Size is the last table row, Height plus the
                // original Size rows in all.
                Size -= 1;
                Double HY = Height;
                Double WX = Width;
                Int32 YL = Height + Size;
                Int64 l;
                Int32 j;
                Int64 k;
                Int32* pR;
                Int32 i;
                Int32* pL;
                Int32* pI;
                Int32 n;
                Int32 RightValue;
                Int32 LeftValue;
                pR = pRight;
                // Resets every row to left = Size+Width and right = 0, so the min and max merges
                // below narrow and widen from there. The left slot is reached by adding the byte
                // distance between the two tables to the walking right-table pointer.
                for (i = 0; i <= YL; i++)
                {
                    *(Int32*)(((Byte*)pLeft - (Byte*)pRight) + (Int64)pR) = Size + Width;
                    *pR = 0;
                    pR += 1;
                }
                // When the line is at least as wide as tall, each column i gets one brush
                // placement at row j = round(i*Height/Width). E.g. Width 4, Height 2 places rows
                // 0,1,1,2,2 for i = 0..4, since the +0.5 before truncation rounds non-negative
                // values. The WX == 0 test covers the single point Width = Height = 0.
                if (Width >= Height)
                {
                    for (i = 0; i <= Width; i++)
                    {
                        j = (WX == 0) ? 0 : (Int32)(i * HY / WX + 0.5);
                        if (0 <= Size)
                        {
                            // pL starts at table row j. l and k are the byte distances from the
                            // left to the right entry in the row tables and the ellipse tables, so
                            // one pointer per pair is enough.
                            pR = pLeftEllipse;
                            pL = pLeft + j;
                            l = (Int64)((Byte*)pRight - (Byte*)pLeft);
                            k = (Int64)((Byte*)pRightEllipse - (Byte*)pLeftEllipse);
                            for (j = 0; j <= Size; j++)
                            {
                                // Height and YL are reused as scratch here; HY and WX already hold
                                // the copies used for the slope. The brush row's offsets are
                                // shifted right by column i. The right edge only grows and the
                                // left edge only shrinks, so overlapping placements merge into
                                // their union span.
                                YL = *(Int32*)((Byte*)pR + k) + i;
                                Height = *pR + i;
                                if (*(Int32*)((Byte*)pL + l) < YL)
                                {
                                    *(Int32*)((Byte*)pL + l) = YL;
                                }
                                if (*pL > Height)
                                {
                                    *pL = Height;
                                }
                                pR += 1;
                                pL += 1;
                            }
                        }
                    }
                }
                else
                {
                    // For steeper lines each row i gets one placement shifted right by j =
                    // round(i*Width/Height) columns. HY cannot be 0 here, because Height exceeds
                    // Width and Width is at least 0.
                    pL = pLeft;
                    for (i = 0; i <= Height; i++)
                    {
                        j = (Int32)(i * WX / HY + 0.5);
                        if (0 <= Size)
                        {
                            pR = pLeftEllipse;
                            // pI walks the brush rows starting at table row i, while pL itself
                            // advances one row per line step.
                            pI = pL;
                            l = (Int64)((Byte*)pRight - (Byte*)pLeft);
                            k = (Int64)((Byte*)pRightEllipse - (Byte*)pLeftEllipse);
                            for (n = 0; n <= Size; n++)
                            {
                                // Same union merge as the flat case, with the shift j applied to x
                                // instead of picking the row.
                                RightValue = *(Int32*)((Byte*)pR + k) + j;
                                LeftValue = *pR + j;
                                if (*(Int32*)((Byte*)pI + l) < RightValue)
                                {
                                    *(Int32*)((Byte*)pI + l) = RightValue;
                                }
                                if (*pI > LeftValue)
                                {
                                    *pI = LeftValue;
                                }
                                pR += 1;
                                pI += 1;
                            }
                        }
                        // Moves the placement one table row down for the next line step.
                        pL += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a line from A to B, Size pixels thick, in the solid Color, writing whole 32-bit
        /// pixels row by row. The row offsets come from LineArrayLR for a line of the absolute
        /// extents and are anchored at the stroke's top row and at an x chosen per direction. Rows
        /// and each span are clipped to the bounding box and the surface limits.
        /// </summary>
        private unsafe void DrawLineSizeArray(Int32 APosX, Int32 APosY, Int32 BPosX, Int32 BPosY, Int32 Size, UInt32 Color)
        {
            Int32 Sizes;
            Int32 WidthD = BPosX - APosX;
            Int32 SIndex;
            Int32 YL;
            UInt32* pM;
            UInt32* pMe;
            Int32 XL;
            Int32 XR;
            Int32 Dir;
            Int32 YR;
            Int32 HeightD = BPosY - APosY;
            Int32 WidthA;
            Int32 HeightA;
            Int32[] SizeLeftArray;
            Int32[] SizeRightArray;
            Int64 Mw;
            UInt32* pSurf;
            Int32 DDY;
            Int32 DDHY;
            Int32 DDWX;
            Int32 DDJ;
            Int32 DDI;
            Int32 DDK;
            WidthA = Math.Abs(WidthD);
            HeightA = Math.Abs(HeightD);
            // Sizes is half the thickness, rounded down. The box starts Sizes before the smaller
            // endpoint coordinate and spans WidthA+Size columns and HeightA+Size rows, with XR and
            // YR exclusive. E.g. A(10,5), B(4,9), Size 3 gives XL 3, XR 12, YL 4, YR 11.
            Sizes = Size / 2;
            if (WidthD >= 0)
            {
                XL = APosX;
            }
            else
            {
                XL = BPosX;
            }
            XL = XL - Sizes;
            XR = XL + WidthA + Size;
            // Clamps the columns to the surface limits MyBeginX and MyMaxX; DDY is only a scratch
            // variable here.
            DDY = MyBeginX;
            if (XL < DDY)
            {
                XL = DDY;
            }
            DDY = MyMaxX;
            if (XR > DDY)
            {
                XR = DDY;
            }
            if (HeightD >= 0)
            {
                DDY = APosY;
            }
            else
            {
                DDY = BPosY;
            }
            YL = DDY - Sizes;
            YR = YL + HeightA + Size;
            // Clamps the rows to MyBeginY and MyMaxY the same way, with DDHY as scratch.
            DDHY = MyBeginY;
            if (YL < DDHY)
            {
                YL = DDHY;
            }
            DDHY = MyMaxY;
            if (YR > DDHY)
            {
                YR = DDHY;
            }
            // DDK is 1 for an even Size, and subtracting it from a mirrored anchor keeps the
            // stroke on the columns the unmirrored case uses. With Size 4 and a row spanning
            // offsets 0..3, the unmirrored anchor x-2 covers x-2..x+1, and the mirrored anchor x+1
            // covers x+1-3..x+1, the same columns.
            DDK = (Sizes + Sizes == Size) ? 1 : 0;
            // Chooses the anchor Dir and the top row DDI, which is always the upper endpoint's y
            // minus Sizes, the unclipped YL. WidthD is negated when B is the upper endpoint.
            // Afterwards its sign says whether the line runs down-right from its top
            // (non-negative: offsets are added to Dir) or down-left (negative: offsets are
            // subtracted from Dir).
            if (WidthD >= 0)
            {
                if (HeightD >= 0)
                {
                    Dir = APosX - Sizes;
                    DDI = APosY - Sizes;
                }
                else
                {
                    // A vertical line going up stays unmirrored after the negation, since 0 stays
                    // 0, so it keeps the left-based anchor.
                    if (WidthD == 0)
                    {
                        Dir = APosX - Sizes;
                    }
                    else
                    {
                        Dir = Sizes - DDK + BPosX;
                    }
                    DDI = BPosY - Sizes;
                    WidthD = -WidthD;
                }
            }
            else if (HeightD >= 0)
            {
                Dir = Sizes - DDK + APosX;
                DDI = APosY - Sizes;
            }
            else
            {
                Dir = BPosX - Sizes;
                DDI = BPosY - Sizes;
                WidthD = -WidthD;
            }
            // The surface base pointer and row stride in pixels are read once for the fill loops.
            pSurf = pMem;
            Mw = MyMemWidth;
            // One entry per stroke row: HeightA+Size, the same count as the unclipped YR-YL.
            SizeLeftArray = new Int32[Size + HeightA];
            SizeRightArray = new Int32[Size + HeightA];
            // The returned left and right values are used as inclusive x offsets from Dir for each
            // row counted from DDI.
            LineArrayLR(WidthA, HeightA, Size, SizeLeftArray, SizeRightArray);
            if (WidthD >= 0)
            {
                DDY = YL;
                if (YL < YR)
                {
                    // SIndex starts above 0 only when the top rows were clipped away. Because YR
                    // never exceeds DDI+HeightA+Size, it stays inside the arrays.
                    SIndex = YL - DDI;
                    do
                    {
                        // DDWX is an exclusive end, hence the +1 on the inclusive right offset.
                        // Clipping to XL/XR can leave DDJ at or past DDWX, and the pM < pMe test
                        // then skips the row.
                        DDJ = SizeLeftArray[SIndex] + Dir;
                        DDWX = Dir + SizeRightArray[SIndex] + 1;
                        if (DDJ < XL)
                        {
                            DDJ = XL;
                        }
                        if (DDWX > XR)
                        {
                            DDWX = XR;
                        }
                        // Byte address of pixel (DDJ, DDY): the row DDY times the stride Mw, at 4
                        // bytes per pixel, plus DDJ pixels.
                        pM = (UInt32*)(DDJ * 4 + ((Byte*)pSurf + (Int32)((DDY * Mw) * 4)));
                        pMe = (UInt32*)(((Int64)(DDWX - DDJ) * 4) + (Byte*)pM);
                        if (pM < pMe)
                        {
                            do
                            {
                                *(Int32*)pM = (Int32)Color;
                                pM += 1;
                            }
                            while (pM < pMe);
                        }
                        DDY += 1;
                        SIndex += 1;
                    }
                    while (DDY < YR);
                }
            }
            else
            {
                // Mirrored rows: Dir minus the right offset gives the leftmost column and Dir
                // minus the left offset the rightmost, again made exclusive with +1.
                DDY = YL;
                if (YL < YR)
                {
                    SIndex = YL - DDI;
                    do
                    {
                        DDJ = Dir - SizeRightArray[SIndex];
                        DDWX = Dir - SizeLeftArray[SIndex] + 1;
                        if (DDJ < XL)
                        {
                            DDJ = XL;
                        }
                        if (DDWX > XR)
                        {
                            DDWX = XR;
                        }
                        pM = (UInt32*)(DDJ * 4 + ((Byte*)pSurf + (Int32)((DDY * Mw) * 4)));
                        pMe = (UInt32*)(((Int64)(DDWX - DDJ) * 4) + (Byte*)pM);
                        if (pM < pMe)
                        {
                            do
                            {
                                *(Int32*)pM = (Int32)Color;
                                pM += 1;
                            }
                            while (pM < pMe);
                        }
                        DDY += 1;
                        SIndex += 1;
                    }
                    while (DDY < YR);
                }
            }
        }

        #endregion
        
        #region LineEllipseSize

        /// <summary>
        /// Same bounding box, anchoring, clipping and solid 32-bit span fill as DrawLineSizeArray.
        /// Only the source of the per-row offsets differs.
        /// </summary>
        private unsafe void DrawLineEllipseSizeArray(Int32 APosX, Int32 APosY, Int32 BPosX, Int32 BPosY, Int32 Size, UInt32 Color)
        {
            Int32 Sizes;
            Int32 WidthD = BPosX - APosX;
            Int32 SIndex;
            Int32 YL;
            UInt32* pM;
            UInt32* pMe;
            Int32 XL;
            Int32 XR;
            Int32 Dir;
            Int32 YR;
            Int32 HeightD = BPosY - APosY;
            Int32 WidthA;
            Int32 HeightA;
            Int32[] SizeLeftArray;
            Int32[] SizeRightArray;
            Int64 Mw;
            UInt32* pSurf;
            Int32 DDY;
            Int32 DDHY;
            Int32 DDWX;
            Int32 DDJ;
            Int32 DDI;
            Int32 DDK;
            WidthA = Math.Abs(WidthD);
            HeightA = Math.Abs(HeightD);
            Sizes = Size / 2;
            if (WidthD >= 0)
            {
                XL = APosX;
            }
            else
            {
                XL = BPosX;
            }
            XL = XL - Sizes;
            XR = XL + WidthA + Size;
            DDY = MyBeginX;
            if (XL < DDY)
            {
                XL = DDY;
            }
            DDY = MyMaxX;
            if (XR > DDY)
            {
                XR = DDY;
            }
            if (HeightD >= 0)
            {
                DDY = APosY;
            }
            else
            {
                DDY = BPosY;
            }
            YL = DDY - Sizes;
            YR = YL + HeightA + Size;
            DDHY = MyBeginY;
            if (YL < DDHY)
            {
                YL = DDHY;
            }
            DDHY = MyMaxY;
            if (YR > DDHY)
            {
                YR = DDHY;
            }
            // Even-size correction for the mirrored anchors, used the same way as in
            // DrawLineSizeArray.
            DDK = (Sizes + Sizes == Size) ? 1 : 0;
            if (WidthD >= 0)
            {
                if (HeightD >= 0)
                {
                    Dir = APosX - Sizes;
                    DDI = APosY - Sizes;
                }
                else
                {
                    if (WidthD == 0)
                    {
                        Dir = APosX - Sizes;
                    }
                    else
                    {
                        Dir = Sizes - DDK + BPosX;
                    }
                    DDI = BPosY - Sizes;
                    WidthD = -WidthD;
                }
            }
            else if (HeightD >= 0)
            {
                Dir = Sizes - DDK + APosX;
                DDI = APosY - Sizes;
            }
            else
            {
                Dir = BPosX - Sizes;
                DDI = BPosY - Sizes;
                WidthD = -WidthD;
            }
            pSurf = pMem;
            Mw = MyMemWidth;
            SizeLeftArray = new Int32[Size + HeightA];
            SizeRightArray = new Int32[Size + HeightA];
            // The only call that differs from DrawLineSizeArray. Its offsets must cover all
            // HeightA+Size rows, because every visible row between YL and YR reads them.
            LineEllipseArrayLR(WidthA, HeightA, Size, SizeLeftArray, SizeRightArray);
            if (WidthD >= 0)
            {
                DDY = YL;
                if (YL < YR)
                {
                    // Index of the first visible stroke row within the offset tables.
                    SIndex = YL - DDI;
                    do
                    {
                        DDJ = SizeLeftArray[SIndex] + Dir;
                        DDWX = Dir + SizeRightArray[SIndex] + 1;
                        if (DDJ < XL)
                        {
                            DDJ = XL;
                        }
                        if (DDWX > XR)
                        {
                            DDWX = XR;
                        }
                        pM = (UInt32*)(DDJ * 4 + ((Byte*)pSurf + (Int32)((DDY * Mw) * 4)));
                        pMe = (UInt32*)(((Int64)(DDWX - DDJ) * 4) + (Byte*)pM);
                        if (pM < pMe)
                        {
                            do
                            {
                                *(Int32*)pM = (Int32)Color;
                                pM += 1;
                            }
                            while (pM < pMe);
                        }
                        DDY += 1;
                        SIndex += 1;
                    }
                    while (DDY < YR);
                }
            }
            else
            {
                DDY = YL;
                if (YL < YR)
                {
                    SIndex = YL - DDI;
                    do
                    {
                        // Down-left rows: offsets are subtracted from the right-hand anchor.
                        DDJ = Dir - SizeRightArray[SIndex];
                        DDWX = Dir - SizeLeftArray[SIndex] + 1;
                        if (DDJ < XL)
                        {
                            DDJ = XL;
                        }
                        if (DDWX > XR)
                        {
                            DDWX = XR;
                        }
                        pM = (UInt32*)(DDJ * 4 + ((Byte*)pSurf + (Int32)((DDY * Mw) * 4)));
                        pMe = (UInt32*)(((Int64)(DDWX - DDJ) * 4) + (Byte*)pM);
                        if (pM < pMe)
                        {
                            do
                            {
                                *(Int32*)pM = (Int32)Color;
                                pM += 1;
                            }
                            while (pM < pMe);
                        }
                        DDY += 1;
                        SIndex += 1;
                    }
                    while (DDY < YR);
                }
            }
        }

        #endregion

        #region AlphaLine

        /// <summary>
        /// Covers the same pixels as DrawLineSizeArray but sets only byte 3 of each 4-byte pixel to
        /// Alpha and leaves the other three bytes as they were. For ARGB values as Color.ToArgb
        /// produces them, stored little-endian, that byte is the alpha channel.
        /// </summary>
        private unsafe void DrawAlphaLineSizeArray(Int32 APosX, Int32 APosY, Int32 BPosX, Int32 BPosY, Int32 Size, Byte Alpha)
        {
            Int32 Sizes;
            Int32 WidthD = BPosX - APosX;
            Int32 SIndex;
            Int32 YL;
            Byte* pM;
            Byte* pMe;
            Int32 XL;
            Int32 XR;
            Int32 Dir;
            Int32 YR;
            Int32 HeightD = BPosY - APosY;
            Int32 WidthA;
            Int32 HeightA;
            Int32[] SizeLeftArray;
            Int32[] SizeRightArray;
            Int64 Mw;
            Byte* pSurf;
            Int32 DDY;
            Int32 DDHY;
            Int32 DDWX;
            Int32 DDJ;
            Int32 DDI;
            Int32 DDK;
            WidthA = Math.Abs(WidthD);
            HeightA = Math.Abs(HeightD);
            Sizes = Size / 2;
            if (WidthD >= 0)
            {
                XL = APosX;
            }
            else
            {
                XL = BPosX;
            }
            XL = XL - Sizes;
            XR = XL + WidthA + Size;
            DDY = MyBeginX;
            if (XL < DDY)
            {
                XL = DDY;
            }
            DDY = MyMaxX;
            if (XR > DDY)
            {
                XR = DDY;
            }
            if (HeightD >= 0)
            {
                DDY = APosY;
            }
            else
            {
                DDY = BPosY;
            }
            YL = DDY - Sizes;
            YR = YL + HeightA + Size;
            DDHY = MyBeginY;
            if (YL < DDHY)
            {
                YL = DDHY;
            }
            DDHY = MyMaxY;
            if (YR > DDHY)
            {
                YR = DDHY;
            }
            DDK = (Sizes + Sizes == Size) ? 1 : 0;
            if (WidthD >= 0)
            {
                if (HeightD >= 0)
                {
                    Dir = APosX - Sizes;
                    DDI = APosY - Sizes;
                }
                else
                {
                    if (WidthD == 0)
                    {
                        Dir = APosX - Sizes;
                    }
                    else
                    {
                        Dir = Sizes - DDK + BPosX;
                    }
                    DDI = BPosY - Sizes;
                    WidthD = -WidthD;
                }
            }
            else if (HeightD >= 0)
            {
                Dir = Sizes - DDK + APosX;
                DDI = APosY - Sizes;
            }
            else
            {
                Dir = BPosX - Sizes;
                DDI = BPosY - Sizes;
                WidthD = -WidthD;
            }
            // Offsetting the base by 3 makes every pixel address computed below point at that
            // pixel's byte 3.
            pSurf = (Byte*)pMem + 3;
            Mw = MyMemWidth;
            SizeLeftArray = new Int32[Size + HeightA];
            SizeRightArray = new Int32[Size + HeightA];
            // Same solid-stroke row offsets as DrawLineSizeArray, so the alpha stroke matches the
            // colored one pixel for pixel.
            LineArrayLR(WidthA, HeightA, Size, SizeLeftArray, SizeRightArray);
            if (WidthD >= 0)
            {
                DDY = YL;
                if (YL < YR)
                {
                    SIndex = YL - DDI;
                    do
                    {
                        DDJ = SizeLeftArray[SIndex] + Dir;
                        DDWX = Dir + SizeRightArray[SIndex] + 1;
                        if (DDJ < XL)
                        {
                            DDJ = XL;
                        }
                        if (DDWX > XR)
                        {
                            DDWX = XR;
                        }
                        // The byte offset of pixel (DDJ, DDY) is (DDY*Mw + DDJ)*4. pMe keeps the
                        // same +3 bias, so the loop visits DDWX-DDJ pixels, stepping 4 bytes each.
                        pM = (Int32)((DDY * Mw + DDJ) * 4) + (Byte*)pSurf;
                        pMe = (Int64)(DDWX - DDJ) * 4 + pM;
                        if (pM < pMe)
                        {
                            do
                            {
                                *pM = Alpha;
                                pM += 4;
                            }
                            while (pM < pMe);
                        }
                        DDY += 1;
                        SIndex += 1;
                    }
                    while (DDY < YR);
                }
            }
            else
            {
                DDY = YL;
                if (YL < YR)
                {
                    SIndex = YL - DDI;
                    do
                    {
                        // Mirrored spans for down-left lines, clipped exactly as in the unmirrored
                        // branch.
                        DDJ = Dir - SizeRightArray[SIndex];
                        DDWX = Dir - SizeLeftArray[SIndex] + 1;
                        if (DDJ < XL)
                        {
                            DDJ = XL;
                        }
                        if (DDWX > XR)
                        {
                            DDWX = XR;
                        }
                        // Same byte-3 addressing as the down-right branch.
                        pM = (Int32)((DDY * Mw + DDJ) * 4) + (Byte*)pSurf;
                        pMe = (Int64)(DDWX - DDJ) * 4 + pM;
                        if (pM < pMe)
                        {
                            do
                            {
                                *pM = Alpha;
                                pM += 4;
                            }
                            while (pM < pMe);
                        }
                        DDY += 1;
                        SIndex += 1;
                    }
                    while (DDY < YR);
                }
            }
        }

        /// <summary>
        /// Alpha-byte counterpart of DrawLineEllipseSizeArray: it takes its offsets from
        /// LineEllipseArrayLR and writes only byte 3 of each covered pixel.
        /// </summary>
        private unsafe void DrawAlphaLineEllipseSizeArray(Int32 APosX, Int32 APosY, Int32 BPosX, Int32 BPosY, Int32 Size, Byte Alpha)
        {
            Int32 Sizes;
            Int32 WidthD = BPosX - APosX;
            Int32 SIndex;
            Int32 YL;
            Byte* pM;
            Byte* pMe;
            Int32 XL;
            Int32 XR;
            Int32 Dir;
            Int32 YR;
            Int32 HeightD = BPosY - APosY;
            Int32 WidthA;
            Int32 HeightA;
            Int32[] SizeLeftArray;
            Int32[] SizeRightArray;
            Int64 Mw;
            Byte* pSurf;
            Int32 DDY;
            Int32 DDHY;
            Int32 DDWX;
            Int32 DDJ;
            Int32 DDI;
            Int32 DDK;
            WidthA = Math.Abs(WidthD);
            HeightA = Math.Abs(HeightD);
            Sizes = Size / 2;
            if (WidthD >= 0)
            {
                XL = APosX;
            }
            else
            {
                XL = BPosX;
            }
            XL = XL - Sizes;
            XR = XL + WidthA + Size;
            DDY = MyBeginX;
            if (XL < DDY)
            {
                XL = DDY;
            }
            DDY = MyMaxX;
            if (XR > DDY)
            {
                XR = DDY;
            }
            if (HeightD >= 0)
            {
                DDY = APosY;
            }
            else
            {
                DDY = BPosY;
            }
            YL = DDY - Sizes;
            YR = YL + HeightA + Size;
            DDHY = MyBeginY;
            if (YL < DDHY)
            {
                YL = DDHY;
            }
            DDHY = MyMaxY;
            if (YR > DDHY)
            {
                YR = DDHY;
            }
            DDK = (Sizes + Sizes == Size) ? 1 : 0;
            if (WidthD >= 0)
            {
                if (HeightD >= 0)
                {
                    Dir = APosX - Sizes;
                    DDI = APosY - Sizes;
                }
                else
                {
                    if (WidthD == 0)
                    {
                        Dir = APosX - Sizes;
                    }
                    else
                    {
                        Dir = Sizes - DDK + BPosX;
                    }
                    DDI = BPosY - Sizes;
                    WidthD = -WidthD;
                }
            }
            else if (HeightD >= 0)
            {
                Dir = Sizes - DDK + APosX;
                DDI = APosY - Sizes;
            }
            else
            {
                Dir = BPosX - Sizes;
                DDI = BPosY - Sizes;
                WidthD = -WidthD;
            }
            // Points at byte 3 of the first pixel so that only the alpha-position byte is written.
            pSurf = (Byte*)pMem + 3;
            Mw = MyMemWidth;
            SizeLeftArray = new Int32[Size + HeightA];
            SizeRightArray = new Int32[Size + HeightA];
            // The ellipse-based offsets give the same shape as the colored
            // DrawLineEllipseSizeArray.
            LineEllipseArrayLR(WidthA, HeightA, Size, SizeLeftArray, SizeRightArray);
            if (WidthD >= 0)
            {
                DDY = YL;
                if (YL < YR)
                {
                    SIndex = YL - DDI;
                    do
                    {
                        DDJ = SizeLeftArray[SIndex] + Dir;
                        DDWX = Dir + SizeRightArray[SIndex] + 1;
                        if (DDJ < XL)
                        {
                            DDJ = XL;
                        }
                        if (DDWX > XR)
                        {
                            DDWX = XR;
                        }
                        // Per-pixel stride of 4 bytes. pMe marks the first untouched pixel's byte
                        // 3.
                        pM = (Int32)((DDY * Mw + DDJ) * 4) + (Byte*)pSurf;
                        pMe = (Int64)(DDWX - DDJ) * 4 + pM;
                        if (pM < pMe)
                        {
                            do
                            {
                                *pM = Alpha;
                                pM += 4;
                            }
                            while (pM < pMe);
                        }
                        DDY += 1;
                        SIndex += 1;
                    }
                    while (DDY < YR);
                }
            }
            else
            {
                DDY = YL;
                if (YL < YR)
                {
                    SIndex = YL - DDI;
                    do
                    {
                        DDJ = Dir - SizeRightArray[SIndex];
                        DDWX = Dir - SizeLeftArray[SIndex] + 1;
                        if (DDJ < XL)
                        {
                            DDJ = XL;
                        }
                        if (DDWX > XR)
                        {
                            DDWX = XR;
                        }
                        pM = (Int32)((DDY * Mw + DDJ) * 4) + (Byte*)pSurf;
                        pMe = (Int64)(DDWX - DDJ) * 4 + pM;
                        if (pM < pMe)
                        {
                            do
                            {
                                *pM = Alpha;
                                pM += 4;
                            }
                            while (pM < pMe);
                        }
                        DDY += 1;
                        SIndex += 1;
                    }
                    while (DDY < YR);
                }
            }
        }

        #endregion

        #region DrawImage

        /// <summary>
        /// Fills surface columns BeginX..EndX-1 and rows BeginY..EndY-1 with image pixels chosen by
        /// truncated source index. The scaling makes ImageWidth by ImageHeight source pixels,
        /// starting at source position (PosX, PosY), stretch over the full MyWidth by MyHeight
        /// surface. Pixels are copied as whole 32-bit values, and no index is checked, so the
        /// rectangle must lie within the surface and the mapped positions within the image.
        /// </summary>
        private unsafe void DrawImageStretchClipWidthHeightAlpha(Int32 BeginX, Int32 EndX, Int32 BeginY, Int32 EndY, EvreRaImage Image, Double PosX, Double PosY, Double ImageWidth, Double ImageHeight)
        {
            UInt32* pSurf;
            Int32 i;

            UInt32* pImage;
            Int64 _MemWidth;
            Int32[] XLookUpTable;
            UInt32* pM;
            UInt32* pLink;
            Int64 ImageWidthGroesser;
            Int64 ZoomPosX;
            Int64 ZoomPosY;
            Int32 Width;
            Int32 Height;
            Int32 YS;
            Int64 ImageHeightLaenge;
            Int64 Wi;
            Int64 ZoomImageHeight;
            Int32 Position;
            Int32 ImageMemWidth;

            pSurf = pMem;
            _MemWidth = MyMemWidth;
            pImage = Image.pMem;
            ImageMemWidth = Image.MyMemWidth;
            Width = MyWidth;
            Height = MyHeight;
            XLookUpTable = new Int32[Width];
            ImageWidthGroesser = Image.MyWidth;
            // ZoomImageHeight first holds the width, in surface pixels, that the whole image has
            // at this scale, truncated to an integer. ZoomPosX is PosX in surface pixels. E.g.
            // surface width 200, image width 100, ImageWidth 50, PosX 10 give zoom width 400 and
            // ZoomPosX 40.
            ZoomImageHeight = (Int64)(Width * ImageWidthGroesser / ImageWidth);
            ZoomPosX = (Int64)(ZoomImageHeight * PosX / ImageWidthGroesser);
            YS = 0;
            // Maps each surface column to a source column by integer division: column 0 gives
            // 40*100/400 = 10 and column 199 gives 239*100/400 = 59, so 50 source columns span 200
            // surface columns. The table has MyWidth entries, so EndX must not exceed MyWidth.
            if (0 < Width)
            {
                do
                {
                    XLookUpTable[YS] = (Int32)((YS + ZoomPosX) * ImageWidthGroesser / ZoomImageHeight);
                    YS += 1;
                }
                while (YS < Width);
            }
            // The same variable is reused for the vertical zoom. Rows are mapped with the same
            // formula, but per row inside the loop rather than through a table.
            ImageHeightLaenge = Image.MyHeight;
            ZoomImageHeight = (Int64)(Height * ImageHeightLaenge / ImageHeight);
            ZoomPosY = (Int64)(ZoomImageHeight * PosY / ImageHeightLaenge);
            YS = BeginY;
            if (BeginY < EndY)
            {
                // Byte offset of column BeginX within a surface row.
                Position = BeginX * 4;
                do
                {
                    Wi = YS;
                    // pM is the start of the source row mapped to surface row YS, using the
                    // image's own row stride. pLink is the destination pixel at (BeginX, YS).
                    pM = (UInt32*)((Int32)((Wi + ZoomPosY) * ImageHeightLaenge / ZoomImageHeight) * ImageMemWidth * 4 + (Byte*)pImage);
                    pLink = (UInt32*)(((Int32)(Wi * _MemWidth * 4)) + Position + (Byte*)pSurf);
                    i = BeginX;
                    if (BeginX < EndX)
                    {
                        do
                        {
                            *(Int32*)pLink = *(Int32*)(((XLookUpTable[i]) * 4) + (Byte*)pM);
                            pLink += 1;
                            i += 1;
                        }
                        while (i < EndX);
                    }
                    YS += 1;
                }
                while (YS < EndY);
            }
        }


        #endregion

        #region AlphaArray

        /// <summary>
        /// Returns Count bytes stepping evenly from Begin to End, each rounded by Convert.ToByte
        /// with ties going to the even value; a Count below 1 gives an empty array. E.g. Count 3,
        /// Begin 0, End 255 gives 0, 128, 255, since 127.5 rounds to 128.
        /// </summary>
        public static Byte[] CreateLiniearAlpha(Int32 Count, Byte Begin, Byte End)
        {
            if (Count < 1)
            {
                return new Byte[0];
            }
            else
            {
                Int32 i;
                Double iA;
                Int32 Count1 = Count - 1;
                Byte[] Result = new Byte[Count];
                Double l = Begin;
                Double le = End - Begin;
                for (i = 0; i < Count; i++)
                {
                    // The last entry is forced to factor 1.0 so it equals End exactly. For Count 1
                    // this also avoids dividing 0 by 0 and makes the single entry End.
                    if (i == Count1)
                    {
                        iA = 1.0;
                    }
                    else
                    {
                        iA = (Double)i / (Double)Count1;
                    }
                    Result[i] = Convert.ToByte(iA * le + l);
                }
                return Result;
            }
        }
        /// <summary>
        /// Writes Count bytes from AlphaArray[Index] on that go from Begin to Middle over about
        /// Count*FactorBegin entries and from Middle to End over the rest. Each part follows f(i) =
        /// (1 - i²/(Count-1)²)^Factor, a quarter circle for Factor 0.5, sampled for i from Count-1
        /// down to Count2 in the first part and from Count2-1 down to 0 in the second. Each part is
        /// rescaled to hit its end values. Nothing is written unless the array holds the whole
        /// range.
        /// </summary>
        public static void CreateSinusAlpha(Byte[] AlphaArray, Int32 Index, Int32 Count, Double Factor, Double FactorBegin, Byte Begin, Byte Middle, Byte End)
        {
            if (AlphaArray != null && Index >= 0 && Count >= 1 && AlphaArray.Length >= Index + Count)
            {
                // With fewer than 4 entries, only the fixed values Begin, Middle and End are
                // placed, as far as Count reaches.
                if (Count < 4)
                {
                    AlphaArray[Index] = Begin;
                    if (Count > 1)
                    {
                        AlphaArray[Index + 1] = Middle;
                    }
                    if (Count > 2)
                    {
                        AlphaArray[Index + 2] = End;
                    }
                }
                else
                {
                    if (FactorBegin < 0)
                    {
                        FactorBegin = 0;
                    }
                    else if (FactorBegin > 1)
                    {
                        FactorBegin = 1;
                    }
                    // Count0 entries rise to Middle and Count2 entries run on to End;
                    // Convert.ToInt32 rounds half to even. E.g. Count 10 with FactorBegin 0.5
                    // gives 5 and 5, and Count1Faktor 81.
                    Int32 Count0 = Convert.ToInt32(Count * FactorBegin);
                    Int32 Count2 = Count - Count0;
                    Double Count1Faktor = (Count - 1) * (Count - 1);
                    // A first part shorter than 3 gets only Begin and, for length 2, Middle. Index
                    // is then moved past it so the second part starts right after.
                    if (Count0 < 3)
                    {
                        if (Count0 > 0)
                        {
                            AlphaArray[Index] = Begin;
                        }
                        if (Count0 == 2)
                        {
                            AlphaArray[Index + 1] = Middle;
                        }
                        Index = Count0 + Index;
                    }
                    else
                    {
                        Int32 i;
                        Double i1;
                        Double i2;
                        // i3 scales the curve so that its value at i = Count2 becomes 1. With
                        // Count 10 and Count2 5, f(5) = (56/81)^Factor and i3 is its inverse. For
                        // positive Factor the curve is 0 at i = Count-1, so the first byte is
                        // Begin and the last, at i = Count2, is Middle.
                        Double i3 = 1.0 / Math.Pow(1.0 - ((Double)Count2 * (Double)Count2) / Count1Faktor, Factor);
                        i2 = Middle - Begin;
                        i = Count - 1;
                        if (i >= Count2)
                        {
                            i1 = Begin;
                            // Writes Count0 bytes, one per i from Count-1 down to Count2, and
                            // advances Index so it ends at the start of the second part.
                            do
                            {
                                Double aa = Math.Pow(1.0 - ((Double)i * (Double)i) / Count1Faktor, Factor);
                                AlphaArray[Index] = Convert.ToByte((aa * i3) * i2 + i1);
                                Index += 1;
                            }
                            while (--i >= Count2);
                        }
                    }

                    // A second part shorter than 3 gets End in its last slot and, for length 2,
                    // Middle in its first.
                    if (Count2 < 3)
                    {
                        if (Count2 > 0)
                        {
                            AlphaArray[Index + Count2 - 1] = End;
                        }
                        if (Count2 == 2)
                        {
                            AlphaArray[Index] = Middle;
                        }
                    }
                    else
                    {
                        Int32 i;
                        Double i1;
                        Double i2;
                        // i3 is the curve value at the second part's first sample, i = Count2-1,
                        // and i4 the remaining rise to 1. So (f(i)-i3)/i4 runs from 0 at that
                        // sample to 1 at i = 0, giving Middle first and End last. With Count 10
                        // and Count2 5, i3 = (65/81)^Factor.
                        Double i3 = Math.Pow(1.0 - ((Double)(Count2 - 1) * (Double)(Count2 - 1)) / Count1Faktor, Factor);
                        Double i4;
                        i2 = End - Middle;
                        i = Count2 - 1;
                        if (i >= 0)
                        {
                            i4 = 1.0 - i3;
                            i1 = Middle;
                            do
                            {
                                Double aa = (Math.Pow(1.0 - ((Double)i * (Double)i) / Count1Faktor, Factor) - i3) / i4;
                                AlphaArray[Index] = Convert.ToByte(aa * i2 + i1);
                                Index += 1;
                            }
                            while (--i >= 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes Count bytes into AlphaArray[Index..Index+Count-1] from the back. Slot
        /// Index+Count-1-i gets Begin + f(i)*(End-Begin), with f(i) = (1 - i²/(Count-1)²)^Factor,
        /// so the last slot is End and, for positive Factor, the first is Begin. With Factor 0.5
        /// the rise is steepest at Begin and flattens toward End. Only a null or empty array is
        /// rejected, and a slot outside the array throws IndexOutOfRangeException.
        /// </summary>
        public static void CreateSinusAlpha(Byte[] AlphaArray, Int32 Index, Int32 Count, Double Factor, Byte Begin, Byte End)
        {
            if (AlphaArray != null && AlphaArray.Length != 0)
            {
                Int32 i;
                Int32 ia;
                Double ia1;
                Double count1Quadrat;
                Double i2 = (Double)End - (Double)Begin;
                count1Quadrat = (Count - 1) * (Count - 1);
                for (i = 0; i < Count; i++)
                {
                    // i = 0 is set to 1.0 directly, because for Count 1 the denominator is 0 and
                    // 0/0 would give NaN.
                    ia1 = (i == 0) ? 1.0 : Math.Pow(1.0 - i * i / count1Quadrat, Factor);
                    ia = Count + Index - 1 - i;
                    AlphaArray[ia] = Convert.ToByte(ia1 * i2 + Begin);
                }
            }
        }
        /// <summary>
        /// Array-returning form of the same back-filled ramp: Result[Count-1-i] gets Begin +
        /// f(i)*(End-Begin), so Result runs up to End, and Count 1 yields just End.
        /// </summary>
        public static Byte[] CreateSinusAlpha(Int32 Count, Double Factor, Byte Begin, Byte End)
        {
            if (Count < 1)
            {
                return new Byte[0];
            }
            else
            {
                Int32 i;
                Int32 ia;
                Double i1;
                Double ia1;
                Int32 Count1;
                Byte[] Result = new Byte[Count];
                Double CQ;
                Double i2 = End - Begin;
                Count1 = Count - 1;
                CQ = Count1 * Count1;
                i1 = Begin;
                for (i = 0; i < Count; i++)
                {
                    ia1 = (i == 0) ? 1.0 : Math.Pow(1.0 - i * i / CQ, Factor);
                    ia = Count1 - i;
                    Result[ia] = Convert.ToByte(ia1 * i2 + i1);
                }
                return Result;
            }
        }
        /// <summary>
        /// Fills the mirrored ramp forward: slot Index+i gets End - f(i)*(End-Begin), so it starts
        /// at Begin, where f(0) = 1, and for positive Factor reaches End at i = Count-1. With
        /// Factor 0.5 it stays near Begin at first and turns steeply toward End at the last slot.
        /// The argument checks match the back-filled array form.
        /// </summary>
        public static void CreateCosinusAlpha(Byte[] AlphaArray, Int32 Index, Int32 Count, Double Factor, Byte Begin, Byte End)
        {
            if (AlphaArray != null && AlphaArray.Length != 0)
            {
                Int32 i;
                Double ia1;
                Double count1Quadrat;
                Double i2 = End - Begin;
                count1Quadrat = (Count - 1) * (Count - 1);
                for (i = 0; i < Count; i++)
                {
                    ia1 = (i == 0) ? 1.0 : Math.Pow(1.0 - i * i / count1Quadrat, Factor);
                    AlphaArray[i + Index] = Convert.ToByte(End - ia1 * i2);
                }
            }
        }
        /// <summary>
        /// Array-returning form. Count 1 yields just Begin, because the single slot uses f(0) = 1.
        /// </summary>
        public static Byte[] CreateCosinusAlpha(Int32 Count, Double Factor, Byte Begin, Byte End)
        {
            if (Count < 1)
            {
                return new Byte[0];
            }
            else
            {
                Int32 i;
                Double ia1;
                Byte[] Result = new Byte[Count];
                Double CQ;
                Double i2 = End - Begin;
                CQ = (Count - 1) * (Count - 1);
                for (i = 0; i < Count; i++)
                {
                    ia1 = (i == 0) ? 1.0 : Math.Pow(1.0 - i * i / CQ, Factor);
                    Result[i] = Convert.ToByte(End - ia1 * i2);
                }
                return Result;
            }
        }
        /// <summary>
        /// Builds a Count-byte curve whose first Count/2 bytes come from the two-part ramp
        /// Begin→Between→Middle, with FactorBetween placing Between inside that half. The remaining
        /// bytes come from the forward ramp Middle→End, so Middle ends the first half and starts
        /// the second. Counts below 5 get fixed patterns instead.
        /// </summary>
        public static Byte[] CreateRoundAlpha(Int32 Count, Double Factor, Double FactorBetween, Byte Begin, Byte Between, Byte Middle, Byte End)
        {
            if (Count < 1)
            {
                return new Byte[0];
            }
            Byte[] Result = new Byte[Count];
            if (Count < 5)
            {
                if (Count == 1)
                {
                    Result[0] = Middle;
                    return Result;
                }
                if (Count == 2)
                {
                    Result[0] = Middle;
                    Result[1] = End;
                    return Result;
                }
                if (Count == 3)
                {
                    Result[0] = Begin;
                    Result[1] = Middle;
                    Result[2] = End;
                    return Result;
                }
                Result[0] = Begin;
                Result[1] = Between;
                Result[2] = Middle;
                Result[3] = End;
                return Result;
            }
            // E.g. Count 9 gives 4 entries from the two-part ramp, then 5 entries Middle..End. For
            // Count 5 the first half has only 2 entries, which the two-part ramp fills with Begin
            // and Between.
            Int32 Half = Count / 2;
            CreateSinusAlpha(Result, 0, Half, Factor, FactorBetween, Begin, Between, Middle);
            CreateCosinusAlpha(Result, Half, Count - Half, Factor, Middle, End);
            return Result;
        }
        /// <summary>
        /// Two-part version without a Between value: the first Count/2 bytes rise Begin→Middle
        /// through the back-filled ramp, and the rest go Middle→End through the forward ramp. E.g.
        /// Count 4 with positive Factor gives Begin, Middle, Middle, End, because each 2-entry ramp
        /// consists of its two end values.
        /// </summary>
        public static Byte[] CreateRoundAlpha(Int32 Count, Double Factor, Byte Begin, Byte Middle, Byte End)
        {
            if (Count < 1)
            {
                return new Byte[0];
            }
            Byte[] Result = new Byte[Count];
            if (Count < 4)
            {
                if (Count == 1)
                {
                    Result[0] = Middle;
                    return Result;
                }
                if (Count == 2)
                {
                    Result[0] = Middle;
                    Result[1] = End;
                    return Result;
                }
                Result[0] = Begin;
                Result[1] = Middle;
                Result[2] = End;
                return Result;
            }
            Int32 Half = Count / 2;
            CreateSinusAlpha(Result, 0, Half, Factor, Begin, Middle);
            CreateCosinusAlpha(Result, Half, Count - Half, Factor, Middle, End);
            return Result;
        }
        #endregion

        #region ColorArray

        /// <summary>
        /// Reinterprets the 32-bit values as ARGB colors through Color.FromArgb and returns Count
        /// colors from the linear Color overload. A Count below 1 gives an empty array.
        /// </summary>
        public static UInt32[] CreateLiniearColor(Int32 Count, UInt32 Begin, UInt32 End)
        {
            if (Count < 1)
            {
                return new UInt32[0];
            }
            UInt32[] Result = new UInt32[Count];
            Color BeginColor;
            Color EndColor = Color.FromArgb((Int32)End);
            BeginColor = Color.FromArgb((Int32)Begin);
            CreateLiniearColor(Result, 0, Count, BeginColor, EndColor);
            return Result;
        }
        /// <summary>
        /// Allocates the result and lets the array overload fill all Count entries from slot 0.
        /// </summary>
        public static UInt32[] CreateLiniearColor(Int32 Count, Color Begin, Color End)
        {
            if (Count < 1)
            {
                return new UInt32[0];
            }
            UInt32[] Result = new UInt32[Count];
            CreateLiniearColor(Result, 0, Count, Begin, End);
            return Result;
        }
        /// <summary>
        /// Interpolates A, R, G and B separately from Begin to End over Count entries starting at
        /// Index, rounds each channel with Convert.ToInt32 and packs it with ToArgb. E.g. Count 3
        /// from alpha 0 to 255 gives alpha 0, 128, 255. Only a null or empty array is rejected, and
        /// slots past its end throw IndexOutOfRangeException.
        /// </summary>
        public static void CreateLiniearColor(UInt32[] ColorArray, Int32 Index, Int32 Count, Color Begin, Color End)
        {
            if (ColorArray != null && ColorArray.Length != 0)
            {
                Int32 i;
                Double iA;
                Int32 Count1;
                Double DiffA = End.A - Begin.A;
                Double DiffR = End.R - Begin.R;
                Double DiffG = End.G - Begin.G;
                Double DiffB = End.B - Begin.B;
                Count1 = Count - 1;
                for (i = 0; i < Count; i++)
                {
                    // Forcing 1.0 on the last entry makes it End exactly and also handles Count 1,
                    // where Count1 is 0 and i/Count1 would be 0/0.
                    if (i == Count1)
                    {
                        iA = 1.0;
                    }
                    else
                    {
                        iA = (Double)i / (Double)Count1;
                    }
                    Color C = Color.FromArgb(Convert.ToInt32(Begin.A + iA * DiffA), Convert.ToInt32(Begin.R + iA * DiffR), Convert.ToInt32(Begin.G + iA * DiffG), Convert.ToInt32(Begin.B + iA * DiffB));
                    ColorArray[i + Index] = (UInt32)C.ToArgb();
                }
            }
        }
        /// <summary>
        /// Turns the packed ARGB values into Colors with the same bit reinterpretation as
        /// CreateLiniearColor and passes all arguments on to the Color overload of
        /// CreateSinusColor.
        /// </summary>
        public static UInt32[] CreateSinusColor(Int32 Count, Double Factor, Double FactorBegin, UInt32 Begin, UInt32 Middle, UInt32 End)
        {
            Color BeginColor;
            Color MiddleColor;
            Color EndColor = Color.FromArgb((Int32)End);
            MiddleColor = Color.FromArgb((Int32)Middle);
            BeginColor = Color.FromArgb((Int32)Begin);
            return CreateSinusColor(Count, Factor, FactorBegin, BeginColor, MiddleColor, EndColor);
        }

        #endregion
    }
}
