/*
 * Flood-fills a region in a byte mask, paints this surface's 32-bit pixels from such masks, builds
 * masks from the surface's pixels, and dispatches ellipse drawing by size. FillMask works on a
 * mask with a one-cell border, (width + 2) * (height + 2) bytes. It turns the connected IsItemHit
 * cells around a seed into IsItemHitEnd and reports their bounds and a running count. The bordered
 * fill methods then set Color or the byte at offset 3 of each pixel wherever that mask holds
 * IsItemHitEnd, so a fill is followed by one of them. The other routines read or write a packed
 * mask of one byte per pixel. All of them share pMem, the row stride MyMemWidth in pixels, and the
 * bounds MyBeginX, MyMaxX, MyBeginY and MyMaxY.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace EvreRa
{
    public unsafe partial class EvreRaSurface
    {
        /// <summary>
        /// Flood-fills the 4-connected group of IsItemHit cells reachable from (PosX, PosY),
        /// rewriting each reached cell to IsItemHitEnd. It adds the cells it counts to Count, which
        /// is never reset here, and returns the bounding box in mask columns and rows. Pending row
        /// spans sit in a circular queue. Each span first grows left and right, then its original
        /// cells are checked in the row above, the row below, or both. A null Memory, a seed
        /// outside the bounds or a mask of the wrong size gives an empty Rectangle and leaves Count
        /// untouched.
        /// </summary>
        public Rectangle FillMask(EvreRaMemory Memory, Int32 PosX, Int32 PosY, ref long Count)
        {
            // FILL MASK ALGORITHM
            if (Memory == null) return new Rectangle();
            // The seed is accepted only inside [MyBeginX, MyMaxX) by [MyBeginY, MyMaxY), but
            // further down PosX and PosY index the mask directly as column and row counted from
            // its first inner cell.
            int tBeginX = this.MyBeginX;
            if ((PosX >= tBeginX) && (PosX < this.MyMaxX))
            {
                int tBeginY = this.MyBeginY;
                if ((PosY >= tBeginY) && (PosY < this.MyMaxY))
                {
                    int tWidth = this.MyMaxX - tBeginX;
                    int tHeight = this.MyMaxY - tBeginY;
                    // The mask must have a one-cell frame on every side: a 10 x 5 area needs 12 *
                    // 7 = 84 bytes. Scans stop at the first cell that is not IsItemHit, and the
                    // frame keeps one-step reads left, right, up and down of any inner cell within
                    // the buffer.
                    if (Memory.MyByteSize != (tHeight + 2) * (tWidth + 2)) return new Rectangle();
                    // Mask row stride in bytes: the inner width plus the left and right frame
                    // columns, 12 for a 10-wide area.
                    long tMyMemWidth = tWidth + 2;
                    Int32 tMyMemWidthInt = (Int32)tMyMemWidth;
                    // pTop addresses inner cell (0, 0): one whole frame row plus the left frame
                    // cell past the start, offset 13 for a 10-wide area.
                    Byte* pTop = (Byte*)Memory.pMem + (tMyMemWidthInt + 1);
                    // From here tHeight is the queue capacity, twice the perimeter of the area: 2
                    // * (5 + 10) = 30 for a 10 x 5 area.
                    tHeight = (tHeight + tWidth) << 1;
                    // Each queue slot is one pointer (sizeof(void*) bytes), with room for twice the
                    // capacity; for 10 x 5 on 64-bit that is 30 * 2 * 8 = 480 bytes per array.
                    UInt32 pMaxCount = (UInt32)(tHeight * 2 * sizeof(void*));
                    // Three parallel queues describe each pending span: the address of its first
                    // cell, of its last cell, and of column 0 of its row. All are addresses inside
                    // the mask.
                    Byte** tEndPositions = (Byte**)Marshal.AllocHGlobal((int)pMaxCount).ToPointer();
                    Byte** tStartPositions = (Byte**)Marshal.AllocHGlobal((int)pMaxCount).ToPointer();
                    Byte** tLayerPositions = (Byte**)Marshal.AllocHGlobal((int)pMaxCount).ToPointer();
                    // The side byte tells which neighbor rows must still be checked for the span.
                    // Since it is one byte per entry, twice the capacity in bytes is enough.
                    Byte* tSideArray = (Byte*)Marshal.AllocHGlobal(tHeight * 2).ToPointer(); // 0 = center, 1 = top, 2 = bottom

                    // i is the read index, tMaxCount the write index, and tArrayCount the slot at
                    // which reading wraps. The queue starts with the seed entry in slot 0.
                    int i = 0;
                    int tMaxCount = 1;
                    int tArrayCount = tHeight;
                    // Start of the seed's row (column 0), used as that entry's row pointer.
                    Byte* pSide = pTop + PosY * tMyMemWidthInt;

                    // The seed span covers one cell, so its start and end addresses are equal.
                    tStartPositions[0] = tEndPositions[0] = pSide + PosX;
                    tLayerPositions[0] = pSide;
                    // A center entry has no parent row, so both of its neighbor rows are scanned.
                    tSideArray[0] = 0;

                    // The seed is marked before scanning so that no neighbor scan queues it again.
                    // Its previous value is not checked, so the fill starts even if the seed was
                    // not IsItemHit.
                    pSide[PosX] = (Byte)HitState.IsItemHitEnd;

                    // Smallest and largest row starts seen. Rows differ by whole strides, so these
                    // give the top and bottom rows of the result.
                    Byte* pTopMax = pSide; 
                    Byte* pEndMax = pSide;

                    // Leftmost and rightmost column offsets reached, both starting at PosX.
                    int tBeginPosition = (int)PosX; 
                    int tMaxOffsetEnd = tBeginPosition;

                    // Each pass consumes one queued span. The loop ends when the read index
                    // catches up with the write index, meaning no span is left.
                    do
                    {
                        Byte* pLayer = tLayerPositions[i];
                        // Row starts one stride up and down. They are handed to spans found in
                        // those rows.
                        Byte* pTopLayer = pLayer - tMyMemWidthInt;
                        Byte* pEndLayer = pLayer + tMyMemWidthInt;

                        // Comparing row-start addresses keeps the top and bottom rows of the fill
                        // up to date.
                        if (pLayer < pTopMax) pTopMax = pLayer;
                        if (pLayer > pEndMax) pEndMax = pLayer;

                        // Left extension: look at the cell just left of the span's first cell.
                        // While cells there are still IsItemHit, the span grows leftwards until a
                        // non-hit cell, which may be the frame column, stops it.
                        Byte* tPosStart = tStartPositions[i] - 1;

                        if (*tPosStart == (Byte)HitState.IsItemHit)
                        {
                            // psTop and psEnd move left in step with tPosStart, so each newly
                            // filled cell's upper and lower neighbors are examined during the same
                            // walk.
                            Byte* psTop = tPosStart - tMyMemWidthInt;
                            Byte* psEnd = tPosStart + tMyMemWidthInt;
                            // gTop and gEnd are true while no run is open in the row above or
                            // below. tTopIndex and tEndIndex remember the queue slot of the open
                            // run so that its start can be written when it closes.
                            bool gTop = true;
                            bool gEnd = true;
                            int tTopIndex = 0;
                            int tEndIndex = 0;

                            if (*tPosStart == (Byte)HitState.IsItemHit)
                            {
                                do
                                {
                                    *tPosStart = (Byte)HitState.IsItemHitEnd;
                                    if (gTop)
                                    {
                                        // Moving leftwards, the first hit met is the right end of
                                        // a new run. Only its end, row and side are recorded now,
                                        // and the slot is claimed at once.
                                        if (*psTop == (Byte)HitState.IsItemHit)
                                        {
                                            *psTop = (Byte)HitState.IsItemHitEnd;
                                            tTopIndex = tMaxCount;
                                            tEndPositions[tMaxCount] = psTop;
                                            tLayerPositions[tMaxCount] = pTopLayer;
                                            tSideArray[tMaxCount] = (byte)Side.TopSide;

                                            ++tMaxCount;
                                            gTop = false;
                                        }
                                    }
                                    else if (*psTop == (Byte)HitState.IsItemHit)
                                    {
                                        *psTop = (Byte)HitState.IsItemHitEnd;
                                    }
                                    else
                                    {
                                        // A non-hit cell above closes the open run, whose start is
                                        // the cell just right of it. A run met at columns 7, 6, 5
                                        // and closed at column 4 gets start 5.
                                        tStartPositions[tTopIndex] = psTop + 1;
                                        gTop = true;
                                    }
                                    if (gEnd)
                                    {
                                        // Same opening rule for the row below: the first hit met
                                        // is the right end of a run tagged BottomSide.
                                        if (*psEnd == (Byte)HitState.IsItemHit)
                                        {
                                            *psEnd = (Byte)HitState.IsItemHitEnd;
                                            tEndIndex = tMaxCount;
                                            tEndPositions[tMaxCount] = psEnd;
                                            tLayerPositions[tMaxCount] = pEndLayer;
                                            tSideArray[tMaxCount] = (byte)Side.BottomSide;

                                            ++tMaxCount;
                                            gEnd = false;
                                        }
                                    }
                                    else if (*psEnd == (Byte)HitState.IsItemHit)
                                    {
                                        *psEnd = (Byte)HitState.IsItemHitEnd;
                                    }
                                    else
                                    {
                                        // Closing rule for the row below: the run starts one cell
                                        // right of the first non-hit cell.
                                        tStartPositions[tEndIndex] = psEnd + 1;
                                        gEnd = true; 
                                    }
                                    tPosStart = tPosStart - 1;
                                    psTop = psTop - 1;
                                    psEnd = psEnd - 1;
                                }
                                while (*tPosStart == (Byte)HitState.IsItemHit);

                                // Runs still open when the extension stops end at the last cell
                                // examined, which is one right of where the pointers now stand.
                                if (gTop == false) tStartPositions[tTopIndex] = psTop + 1;
                                if (gEnd == false) tStartPositions[tEndIndex] = psEnd + 1;
                            }
                            // Step back from the cell that stopped the walk to the leftmost filled
                            // cell.
                            tPosStart = tPosStart + 1;
                            // The offset from the row start is the column; it only moves
                            // tBeginPosition further left.
                            Int32 tPosStartInt = (int)(tPosStart - pLayer);
                            if (tBeginPosition > tPosStartInt) tBeginPosition = tPosStartInt;
                            // Adds the cells gained on the left. With the span starting at column
                            // 5 and the walk reaching column 2, that is 5 - 2 = 3.
                            // tStartPositions[i] keeps its old value, so the neighbor scan further
                            // down covers only the original cells, since the new ones were checked
                            // during this walk.
                            Count = Count + (tStartPositions[i] - tPosStart);
                        }
                        // Right extension mirrors the left one, moving right from the cell after
                        // the span's last cell.
                        Byte* psEndSide = tEndPositions[i];
                        Byte* psEndside2 = psEndSide + 1;

                        if (*psEndside2 == (Byte)HitState.IsItemHit)
                        {
                            bool gTop = true;
                            bool gEnd = true;
                            int tTopIndex = 0;
                            int tEndIndex = 0;

                            if (*psEndside2 == (Byte)HitState.IsItemHit)
                            {
                                // Above and below pointers for the rightward walk, one stride from
                                // the cell being extended.
                                Byte* psTop = psEndside2 - tMyMemWidth;
                                Byte* psEnd = psEndside2 + tMyMemWidth;
                                do
                                {
                                    *psEndside2 = (Byte)HitState.IsItemHitEnd;
                                    if (gTop)
                                    {
                                        if (*psTop == (Byte)HitState.IsItemHit)
                                        {
                                            *psTop = (Byte)HitState.IsItemHitEnd;
                                            tTopIndex = tMaxCount;
                                            // Moving rightwards, the first hit met is the left end
                                            // of a new run, so its start is stored now and its end
                                            // when it closes.
                                            tStartPositions[tMaxCount] = psTop;
                                            tLayerPositions[tMaxCount] = pTopLayer;
                                            tSideArray[tMaxCount] = (byte)Side.TopSide;

                                            ++tMaxCount;
                                            gTop = false;
                                        }
                                    }
                                    else if (*psTop == (Byte)HitState.IsItemHit)
                                    {
                                        *psTop = (Byte)HitState.IsItemHitEnd;
                                    }
                                    else
                                    {
                                        // Closing rule going right: the run ends one cell left of
                                        // the first non-hit cell.
                                        tEndPositions[tTopIndex] = psTop - 1;
                                        gTop = true;
                                    }
                                    if (gEnd)
                                    {
                                        if (*psEnd == (Byte)HitState.IsItemHit)
                                        {
                                            *psEnd = (Byte)HitState.IsItemHitEnd;
                                            tEndIndex = tMaxCount;
                                            tStartPositions[tMaxCount] = psEnd;
                                            tLayerPositions[tMaxCount] = pEndLayer;
                                            tSideArray[tMaxCount] = (byte)Side.BottomSide;

                                            ++tMaxCount;
                                            gEnd = false;
                                        }
                                    }
                                    else if (*psEnd == (Byte)HitState.IsItemHit)
                                    {
                                        *psEnd = (Byte)HitState.IsItemHitEnd;
                                    }
                                    else
                                    {
                                        tEndPositions[tEndIndex] = psEnd - 1;
                                        gEnd = true;
                                    }

                                    psEndside2 = psEndside2 + 1;
                                    psTop = psTop + 1;
                                    psEnd = psEnd + 1;
                                }
                                while (*psEndside2 == (Byte)HitState.IsItemHit);

                                // Runs still open end at the last cell examined, one left of the
                                // current pointers.
                                if (gTop == false) tEndPositions[tTopIndex] = psTop - 1;
                                if (gEnd == false) tEndPositions[tEndIndex] = psEnd - 1;
                            }

                            // Step back to the rightmost filled cell; its column can only raise
                            // tMaxOffsetEnd.
                            psEndside2 = psEndside2 - 1;
                            Int32 tEndSideEnd = (int)(psEndside2 - pLayer);
                            if (tMaxOffsetEnd < tEndSideEnd) tMaxOffsetEnd = tEndSideEnd;

                            psEndSide = tEndPositions[i];

                            // Cells gained on the right. With the span ending at column 4 and the
                            // walk reaching column 8, that is 8 - 4 = 4. psEndSide still holds the
                            // span's original end, which the length below is also measured from.
                            Count = Count + (psEndside2 - psEndSide);
                        }

                        // The original span is counted as end - start + 1 cells, so a one-cell
                        // seed adds 1. Together with the two extensions this gives the cells
                        // attributed to this entry.
                        Byte* tEndSideStart = tStartPositions[i];
                        Int32 tEndSideCount = (int)((psEndSide - tEndSideStart) + 1);
                        Count += tEndSideCount;

                        // Only the original cells are checked against neighbor rows. A center span
                        // checks both rows. A TopSide span was found above its parent, so only the
                        // row further up is checked; a BottomSide span checks only further down,
                        // since its parent row is already marked.
                        switch ((Side)tSideArray[i])
                        {
                            case Side.CenterSide:
                                {
                                    Byte* psTop = tEndSideStart - tMyMemWidthInt;
                                    Byte* psEnd = tEndSideStart + tMyMemWidthInt;
                                    bool gTop = true; 
                                    bool gEnd = true;
                                    // Guards the do-while below, which examines at least one cell
                                    // before testing its count.
                                    if (tEndSideStart <= psEndSide)
                                    {
                                        int tTopIndex = 0;
                                        int tEndIndex = 0;
                                        // Counts down the span's cells. Each step reads the cell
                                        // above and the cell below at the same column.
                                        int tMyLayerCount = tEndSideCount;
                                        do
                                        {
                                            if (gTop)
                                            {
                                                if (*psTop == (Byte)HitState.IsItemHit)
                                                {
                                                    *psTop = (Byte)HitState.IsItemHitEnd;
                                                    tTopIndex = tMaxCount;
                                                    tStartPositions[tMaxCount] = psTop;
                                                    tLayerPositions[tMaxCount] = pTopLayer;
                                                    tSideArray[tMaxCount] = (byte)Side.TopSide;

                                                    ++tMaxCount;
                                                    gTop = false;
                                                }
                                            }
                                            else if (*psTop == (Byte)HitState.IsItemHit)
                                            {
                                                *psTop = (Byte)HitState.IsItemHitEnd;
                                            }
                                            else
                                            {
                                                // Run above closes: it ends one cell left of the
                                                // first non-hit cell.
                                                tEndPositions[tTopIndex] = psTop - 1;
                                                gTop = true;
                                            }
                                            if (gEnd)
                                            {
                                                if (*psEnd == (Byte)HitState.IsItemHit)
                                                {
                                                    *psEnd = (Byte)HitState.IsItemHitEnd;
                                                    tEndIndex = tMaxCount;
                                                    tStartPositions[tMaxCount] = psEnd;
                                                    tLayerPositions[tMaxCount] = pEndLayer;
                                                    tSideArray[tMaxCount] = (byte)Side.BottomSide;

                                                    ++tMaxCount;
                                                    gEnd = false;
                                                }
                                            }
                                            else if (*psEnd == (Byte)HitState.IsItemHit)
                                            {
                                                *psEnd = (Byte)HitState.IsItemHitEnd;
                                            }
                                            else
                                            {
                                                // Run below closes the same way.
                                                tEndPositions[tEndIndex] = psEnd - 1;
                                                gEnd = true;
                                            }

                                            psTop = psTop + 1;
                                            psEnd = psEnd + 1;
                                        }
                                        while (--tMyLayerCount > 0);

                                        // Runs still open end at the span's last column, one left
                                        // of the pointers.
                                        if (gTop == false) tEndPositions[tTopIndex] = psTop - 1;
                                        if (gEnd == false) tEndPositions[tEndIndex] = psEnd - 1;
                                    }
                                    break;
                                }
                            // In this case a run opens without claiming a slot. Its start, row and
                            // side go into slot tMaxCount, and the slot becomes a queue entry only
                            // when the run closes and its end is written.
                            case Side.TopSide:
                                {
                                    bool gTop = true;
                                    // Cells one row up from the span, read left to right.
                                    Byte* pImage = tEndSideStart - tMyMemWidthInt;
                                    if (tEndSideStart <= psEndSide)
                                    {
                                        int tMyLayerCount = tEndSideCount;
                                        do
                                        {
                                            if (gTop)
                                            {
                                                if (*pImage == (Byte)HitState.IsItemHit)
                                                {
                                                    *pImage = (Byte)HitState.IsItemHitEnd;
                                                    tStartPositions[tMaxCount] = pImage;
                                                    tLayerPositions[tMaxCount] = pTopLayer;
                                                    tSideArray[tMaxCount] = (byte)Side.TopSide;

                                                    gTop = false;
                                                }
                                            }
                                            else if (*pImage == (Byte)HitState.IsItemHit)
                                            {
                                                *pImage = (Byte)HitState.IsItemHitEnd;
                                            }
                                            else
                                            {
                                                // Closing a run: its end is one cell left of the
                                                // first non-hit cell, and only now does the write
                                                // index move past the slot.
                                                tEndPositions[tMaxCount] = pImage - 1;
                                                ++tMaxCount;
                                                gTop = true;
                                            }
                                            pImage = pImage + 1;
                                        } while (--tMyLayerCount > 0);

                                        // A run still open at the end of the span ends at the last
                                        // cell examined.
                                        if (gTop == false)
                                        {
                                            tEndPositions[tMaxCount] = pImage - 1;
                                            ++tMaxCount;
                                        }
                                    }
                                    break;
                                }
                            // Same scheme as the top case, one row down, with new spans tagged
                            // BottomSide.
                            case Side.BottomSide:
                                {
                                    bool gEnd = true;
                                    Byte* pImage = tEndSideStart + tMyMemWidthInt;
                                    if (tEndSideStart <= psEndSide)
                                    {
                                        int tMyLayerCount = tEndSideCount;
                                        do
                                        {
                                            if (gEnd)
                                            {
                                                if (*pImage == (Byte)HitState.IsItemHit)
                                                {
                                                    *pImage = (Byte)HitState.IsItemHitEnd;
                                                    tStartPositions[tMaxCount] = pImage;
                                                    tLayerPositions[tMaxCount] = pEndLayer;
                                                    tSideArray[tMaxCount] = (byte)Side.BottomSide;

                                                    gEnd = false;
                                                }
                                            }
                                            else if (*pImage == (Byte)HitState.IsItemHit)
                                            {
                                                *pImage = (Byte)HitState.IsItemHitEnd;
                                            }
                                            else
                                            {
                                                // Closes the run below and claims its slot.
                                                tEndPositions[tMaxCount] = pImage - 1;
                                                ++tMaxCount;
                                                gEnd = true;
                                            }
                                            pImage = pImage + 1;
                                        } while (--tMyLayerCount > 0);

                                        if (gEnd == false)
                                        {
                                            // A run still open at the span's end ends at the last
                                            // cell examined.
                                            tEndPositions[tMaxCount] = pImage - 1;
                                            ++tMaxCount;
                                        }
                                    }
                                    break;
                                }
                        }

                        // Advance the read index, wrapping at tArrayCount.
                        ++i;
                        if (i == tArrayCount) i = 0;
                        // When the write index reaches the capacity it wraps to 0, and tArrayCount
                        // records where the written entries stop so that reading wraps at the same
                        // slot. The arrays hold twice the capacity because one span can add
                        // several entries before this check runs.
                        if (tMaxCount >= tHeight)
                        {
                            tArrayCount = tMaxCount;
                            tMaxCount = 0;
                        }
                    }
                    while (i != tMaxCount);

                    // The queues are native memory from AllocHGlobal, released here before the
                    // bounds are computed. The rectangle needs only the saved row pointers and
                    // column offsets, which point into the mask.
                    Marshal.FreeHGlobal(new IntPtr(tEndPositions));
                    Marshal.FreeHGlobal(new IntPtr(tStartPositions));
                    Marshal.FreeHGlobal(new IntPtr(tLayerPositions));
                    Marshal.FreeHGlobal(new IntPtr(tSideArray));

                    // pTopMax is a row start, so its byte distance from pTop divided by the stride
                    // is the row. If the fill spans rows 1 to 3 and columns 2 to 6 of a 10 x 5
                    // area, then Y = 12 / 12 = 1, height = 36 / 12 - 1 + 1 = 3 and width = 6 - 2 +
                    // 1 = 5, giving (2, 1, 5, 3).
                    Int32 tRectHeight = (Int32)(pTopMax - pTop) / tMyMemWidthInt;
                    return new Rectangle(tBeginPosition, tRectHeight, (Int32)(tMaxOffsetEnd - tBeginPosition) + 1, ((int)(pEndMax - pTop) / tMyMemWidthInt) - tRectHeight + 1);
                }
            }
            // Seed outside the surface's bounds.
            return new Rectangle();
        }


        /// <summary>
        /// Fills a specified surface area with the same specified color mapping positions in a count of the same mask dimensions.
        /// </summary>
        /// <param name="X">The X-coordinate of the upper-left corner of the rectangle or the mask position.</param>
        /// <param name="Y">The Y-coordinate of the upper-left corner of the rectangle or the mask position.</param>
        /// <param name="Width">The width of the rectangle in pixels. It must be greater than zero pixel.</param>
        /// <param name="Height">The height of the rectangle in pixels. It must be greater than zero pixel.</param>
        /// <param name="Memory">The memory drawing area with mask entries or <see cref="EvreRaImage"/> or <see cref="EvreRaSurface"/>, determining the number of filled pixel.</param>
        /// <param name="MaskWidth">The width of the mask in pixels. It must be greater than or equal to zero pixel.</param>
        /// <param name="MaskHeight">The height of the mask in pixels. It must be greater than or equal to zero pixel.</param>
        /// <param name="MaskX">The X-coordinate of the upper-left corner of the mask.</param>
        /// <param name="MaskY">The Y-coordinate of the upper-left corner of the mask.</param>
        /// <param name="Color">The <see cref="Color"/> value to apply.</param>
        public void FillColorMaskEnd(Int32 X, Int32 Y, Int32 Width, Int32 Height, EvreRaMemory Memory, Int32 MaskWidth, Int32 MaskHeight, Int32 MaskX, Int32 MaskY, UInt32 Color)
        {
            // This overload reads an unframed mask: one byte per cell and MaskWidth bytes per row.
            // Only cells holding IsItemHitEnd change the surface.
            if (Memory == null) return;
            UInt32* pMask = Memory.pMem;
            if (pMask == null) return;
            // The size is compared in 64-bit arithmetic, so a large MaskWidth * MaskHeight is not
            // cut to Int32 first.
            if (Memory.MyByteSize != (Int64)MaskWidth * (Int64)MaskHeight) return;
            // Nothing is drawn for an empty rectangle, or one lying wholly beyond the mask's right
            // or bottom edge or before its left or top edge.
            if ((Width < 1) || (Height < 1) || (MaskX >= MaskWidth) || (MaskX + Width <= 0) || (MaskY >= MaskHeight) || (MaskY + Height <= 0)) return;

            // A negative MaskX means the rectangle starts left of the mask. The part before mask
            // column 0 is dropped and the target X moves right by the same amount: X = 10, Width =
            // 8, MaskX = -3 becomes X = 13, Width = 5, MaskX = 0.
            if (MaskX < 0)
            {
                X -= MaskX;
                Width += MaskX;
                MaskX = 0;
            }
            // Trims the width so that reading stays inside each mask row.
            if ((Width + MaskX) > MaskWidth) Width = MaskWidth - MaskX;
            
            if (Width >= 1)
            {
                // Same clipping vertically: Y moves down by the rows cut off above the mask.
                if (MaskY < 0)
                {
                    Y -= MaskY;
                    Height += MaskY;
                    MaskY = 0;
                }
                if ((Height + MaskY) > MaskHeight) Height = MaskHeight - MaskY;

                if (Height >= 1)
                {
                    // Next, the rectangle is clipped to the surface's bounds; it must overlap
                    // [MyBeginX, MyMaxX) by [MyBeginY, MyMaxY).
                    Int32 tMaxX = this.MyMaxX;
                    if (X < tMaxX)
                    {
                        Int32 tBeginX = this.MyBeginX;
                        if ((Width + X) > tBeginX)
                        {
                            Int32 tMaxY = this.MyMaxY;
                            if (Y < tMaxY)
                            {
                                Int32 tBeginY = this.MyBeginY;
                                if ((Height + Y) > tBeginY)
                                {
                                    // tOffsetX to tOffsetW and tOffsetY to tOffsetH are the
                                    // visible part in surface coordinates. Width becomes the
                                    // visible width, while the loop's height comes from tOffsetH.
                                    Int32 tOffsetX = X;
                                    Int32 tOffsetW = Width + X;
                                    Int32 tOffsetY = Y;
                                    Int32 tOffsetH = Height + Y;
                                    if (X < tBeginX) tOffsetX = tBeginX;
                                    if (tOffsetW > tMaxX) tOffsetW = tMaxX;
                                    if (Y < tBeginY) tOffsetY = tBeginY;
                                    if (tOffsetH > tMaxY) tOffsetH = tMaxY;
                                    Width = tOffsetW - tOffsetX; 
                                    long tMyMemWidth = this.MyMemWidth;
                                    UInt32* pImage = pMem;
                                    // MyMemWidth is the stride in pixels, so byte offsets are
                                    // multiplied by 4. tEndX walks the pixels; tEndY is the same
                                    // column one row past the area and stops the outer loop.
                                    UInt32* tEndX = (UInt32*)((tOffsetY * tMyMemWidth * 4) + tOffsetX*4 + (long)pImage);
                                    UInt32* tEndY = (UInt32*)((tOffsetH * tMyMemWidth * 4) + tOffsetX*4 + (long)pImage);
                                    // Mask cell for pixel (tOffsetX, tOffsetY): row tOffsetY - Y +
                                    // MaskY and column tOffsetX - X + MaskX. With X = 5 clipped to
                                    // tOffsetX = 8 and MaskX = 0, reading starts at mask column 3.
                                    Byte* tEntryMask = (Byte*)(((tOffsetY - Y + MaskY) *MaskWidth) -X + (long)pMask + tOffsetX + MaskX);

                                    // Gaps from the end of one row's area to the start of the
                                    // next: in pixels for the surface, in bytes for the mask.
                                    Int64 Diff = tMyMemWidth - Width;
                                    Int64 MaskDiff = MaskWidth - Width;

                                    if (tEndX < tEndY) // break condition invers
                                    {
                                        Int32 i, ie;
                                        // ie is the area's row length in bytes and i the surface
                                        // gap in bytes, both added to addresses taken as long.
                                        ie = Width << 2;
                                        i = (Int32)Diff << 2;
                                        UInt32* pImageX;
                                        Int32 tMaskDiff = (Int32)MaskDiff;
                                        do
                                        {
                                            pImageX = (UInt32*)((long)tEndX + ie);
                                            if (tEndX < pImageX)
                                            {
                                                do
                                                {
                                                    // Mask cells holding anything other than
                                                    // IsItemHitEnd leave the pixel as it was.
                                                    if (*tEntryMask == (Byte)HitState.IsItemHitEnd) *tEndX = Color;

                                                    ++tEntryMask;
                                                    ++tEndX;

                                                } while (tEndX < pImageX);
                                            }
                                            // Skip the rest of the mask row and the start of the
                                            // next, MaskWidth - Width bytes.
                                            tEntryMask = (Byte*)(tMaskDiff + (long)tEntryMask);
                                            tEndX = (UInt32*)((long)tEndX + i);

                                        } while (tEndX < tEndY);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fills a specified surface area with the same specified color mapping positions.
        /// </summary>
        /// <param name="Memory">The memory drawing area as mask or <see cref="EvreRaImage"/> or <see cref="EvreRaSurface"/> holding the fill mask.</param>
        /// <param name="PosX">The X-coordinate of the upper-left corner of the rectangle or the mask position.</param>
        /// <param name="PosY">The Y-coordinate of the upper-left corner of the rectangle or the mask position.</param>
        /// <param name="Width">The width of the area that should be filled with the color values of the mask.</param>
        /// <param name="Height">The height of the area that should be filled with the color values of the mask.</param>
        /// <param name="Color">The <see cref="Color"/> value to apply.</param>
        public void FillColorMaskEnd(EvreRaMemory Memory, Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, UInt32 Color)
        {
            // This overload reads the framed mask of the same size FillMask accepts, so a filled
            // mask can be painted directly.
            if ((Memory == null) || (Width < 1) || (Height < 1)) return;
            Int32 tMaxX = this.MyMaxX;
            if (PosX < tMaxX)
            {
                Int32 tBeginX = this.MyBeginX;
                if ((Width + PosX) > tBeginX)
                {
                    Int32 tMaxY = this.MyMaxY;
                    if (PosY < tMaxY)
                    {
                        Int32 tBeginY = this.MyBeginY;
                        if ((Height + PosY) > tBeginY)
                        {
                            // Same size rule as FillMask: (width + 2) * (height + 2) bytes,
                            // otherwise nothing is drawn.
                            if (Memory.MyByteSize != ((tMaxX - tBeginX + 2) * (tMaxY - tBeginY + 2))) return;
                            Int64 tOffsetX = PosX;
                            Int64 tOffsetW = Width + PosX;
                            Int64 tOffsetY = PosY;
                            Int64 tOffsetH = Height + PosY;
                            // Clips the requested area to the surface's bounds; Width becomes the
                            // visible width.
                            if (PosX < tBeginX) tOffsetX = tBeginX;
                            if (tOffsetW > tMaxX) tOffsetW = tMaxX;
                            if (PosY < tBeginY) tOffsetY = tBeginY;
                            if (tOffsetH > tMaxY) tOffsetH = tMaxY;
                            Width = (int)(tOffsetW - tOffsetX);
                            long tMyMemWidth = this.MyMemWidth;
                            UInt32* tImageX = pMem;
                            // tImageY walks the surface pixels. tImageH is the same column one row
                            // past the area and ends the outer loop.
                            UInt32* tImageY = (UInt32*)((tOffsetY * tMyMemWidth + tOffsetX)*4 + (long)tImageX);
                            UInt32* tImageH = (UInt32*)((tOffsetH * tMyMemWidth + tOffsetX)*4 + (long)tImageX);
                            // Each mask row is taken as tMaxX + 2 bytes. (tOffsetY + 1) skips the
                            // top frame row and the final + 1 skips the left frame cell. For PosX
                            // = 2, PosY = 1 on a 10-wide surface starting at 0, that is 2 * 12 + 2
                            // + 1 = 27, the same cell FillMask reaches as pTop + 12 + 2.
                            Byte* tEntryMask = (Byte*)((tOffsetX + ((long)Memory.pMem + (int)((tOffsetY + 1) * (tMaxX + 2)))) +1);

                            Int64 tLength = Width;
                            Int64 Diff = tMyMemWidth - tLength;
                            // After each row the mask moves past the rest of its row, including
                            // both frame cells: tMaxX + 2 - Width bytes.
                            Int64 MaskDiff = tMaxX + 2 - tLength;
                            
                            if (tImageY < tImageH) // break condition invers
                            {
                                Int32 tMaskDiff = (Int32)MaskDiff;
                                Int32 tViewport = Width << 2;
                                Int32 tDiff = (Int32)Diff << 2;
                                do
                                {
                                    UInt32* pImage = (UInt32*)((long)tImageY + tViewport);
                                    if (tImageY < pImage)
                                    {
                                        do
                                        {
                                            // Only cells marked by the fill receive Color.
                                            if (*tEntryMask == (Byte)HitState.IsItemHitEnd) *tImageY = Color;

                                            tImageY = (UInt32*) ((long)tImageY + 4);
                                            ++tEntryMask;

                                        } while (tImageY < pImage);
                                    }
                                    tEntryMask = (Byte*) ((Int32)tMaskDiff + (long)tEntryMask);
                                    tImageY = (UInt32*) ((Int32)tDiff + (long)tImageY);

                                } while (tImageY < tImageH);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills this surface area with the same specified color mapping positions.
        /// </summary>
        /// <param name="Memory">The memory drawing area as mask or <see cref="EvreRaImage"/> or <see cref="EvreRaSurface"/> holding the fill mask.</param>
        /// <param name="Color">The <see cref="Color"/> value to apply.</param>
        public void FillColorMaskEnd(EvreRaMemory Memory, UInt32 Color)
        {
            // This overload covers the whole surface: pixel rows start at pMem, and the framed
            // mask's inner area maps cell for cell onto them.
            if (Memory == null) return;
            Int32 pWidth = this.MyMaxX - this.MyBeginX;
            Int32 pHeight = this.MyMaxY - this.MyBeginY;
            if (Memory.MyByteSize != (pHeight+2) * (pWidth+2)) return;
            long tMyMemWidth = this.MyMemWidth;
            UInt32* tImage = pMem;
            // tImageY is the address just past the last row's pixels, and the outer loop stops
            // once the row pointer reaches it. For a 10 x 5 surface with stride 12 this is (4 * 12
            // + 10) * 4 = 232 bytes past pMem.
            UInt32* tImageY = (UInt32*)((int)((pHeight - 1) * tMyMemWidth * 4) + pWidth * 4 + (long)tImage);
            UInt32* tImageX = tImage;
            // pWidth + 3 skips the top frame row (pWidth + 2 bytes) and the left frame cell of the
            // first inner row.
            Byte* tMask = (Byte*)(pWidth + (long)Memory.pMem + 3);
            
            if (tImage < tImageY)
            {
                // Byte gap from the end of one row's pixels to the start of the next row.
                Int32 tDiff = (int)(tMyMemWidth - pWidth) * 4;
                do
                {
                    UInt32* pImage = (UInt32*)((long)tImageX + (pWidth << 2));
                    if (tImageX < pImage)
                    {
                        do
                        {
                            if (*tMask == (Byte)HitState.IsItemHitEnd) *tImageX = Color;
                            tImageX = (UInt32*)((long)tImageX + 4);
                            ++tMask;

                        } while (tImageX < pImage);
                    }
                    // Two bytes: the right frame cell of this row and the left frame cell of the
                    // next.
                    tMask = (Byte*)((long)tMask + 2);
                    tImageX = (UInt32*)((Int32)tDiff + (long)tImageX);

                } while (tImageX < tImageY);
            }
        }


        /// <summary>
        /// Fills a specified surface area with the same specified alpha mapping positions.
        /// </summary>
        /// <param name="X">The X-coordinate of the upper-left corner of the rectangle or the mask position.</param>
        /// <param name="Y">The Y-coordinate of the upper-left corner of the rectangle or the mask position.</param>
        /// <param name="Width">The width of the rectangle in pixels. It must be greater than zero pixel.</param>
        /// <param name="Height">The height of the rectangle in pixels. It must be greater than zero pixel.</param>
        /// <param name="Memory">The memory drawing area with mask entries or <see cref="EvreRaImage"/> or <see cref="EvreRaSurface"/>, determining the number of filled pixel.</param>
        /// <param name="MaskWidth">The width of the mask in pixels. It must be greater than or equal to zero pixel.</param>
        /// <param name="MaskHeight">The height of the mask in pixels. It must be greater than or equal to zero pixel.</param>
        /// <param name="MaskX">The X-coordinate of the upper-left corner of the mask.</param>
        /// <param name="MaskY">The Y-coordinate of the upper-left corner of the mask.</param>
        /// <param name="Alpha">The alpha <see cref="Byte"/> value to apply.</param>
        public void FillAlphaMaskEnd(Int32 X, Int32 Y, Int32 Width, Int32 Height, EvreRaMemory Memory, Int32 MaskWidth, Int32 MaskHeight, Int32 MaskX, Int32 MaskY, Byte Alpha)
        {
            // Works like the color overload with an explicit mask size, but writes only the byte
            // at offset 3 of each 32-bit pixel. On a little-endian machine that is the top byte of
            // the UInt32 value.
            if (Memory == null) return;
            UInt32* pMask = Memory.pMem;
            if (pMask == null) return;
            if (Memory.MyByteSize != (Int64)MaskWidth * (Int64)MaskHeight) return;
            if ((Width < 1) || (Height < 1) || (MaskX >= MaskWidth) || (MaskX + Width <= 0) || (MaskY >= MaskHeight) || (MaskY + Height <= 0)) return;

            if (MaskX < 0)
            {
                X -= MaskX;
                Width += MaskX;
                MaskX = 0;
            }
            // Trims the width to the mask's right edge after the left-edge shift.
            if ((Width + MaskX) > MaskWidth) Width = MaskWidth - MaskX;

            if (Width >= 1)
            {
                if (MaskY < 0)
                {
                    Y -= MaskY;
                    Height += MaskY;
                    MaskY = 0;
                }
                // Vertical counterpart of the mask clipping.
                if ((Height + MaskY) > MaskHeight) Height = MaskHeight - MaskY;

                if (Height >= 1)
                {
                    Int32 tMaxX = this.MyMaxX;
                    if (X < tMaxX)
                    {
                        Int32 tBeginX = this.MyBeginX;
                        if ((Width + X) > tBeginX)
                        {
                            Int32 tMaxY = this.MyMaxY;
                            if (Y < tMaxY)
                            {
                                Int32 tBeginY = this.MyBeginY;
                                if ((Height + Y) > tBeginY)
                                {
                                    Int32 tOffsetX = X;
                                    Int32 tOffsetW = Width + X;
                                    Int32 tOffsetY = Y;
                                    Int32 tOffsetH = Height + Y;
                                    // Clips the area to the surface's bounds.
                                    if (X < tBeginX) tOffsetX = tBeginX;
                                    if (tOffsetW > tMaxX) tOffsetW = tMaxX;
                                    if (Y < tBeginY) tOffsetY = tBeginY;
                                    if (tOffsetH > tMaxY) tOffsetH = tMaxY;
                                    Width = tOffsetW - tOffsetX;
                                    long tMyMemWidth = this.MyMemWidth;
                                    UInt32* pImage = pMem;
                                    // tEndY is the first row past the area without the + 3, so the
                                    // first pointer that reaches that row (row start + 3) is no
                                    // longer below it and the loop stops.
                                    Byte* tEndY = (Byte*)((tOffsetH * tMyMemWidth * 4) + tOffsetX * 4 + (long)pImage);
                                    // Mask cell for the first visible pixel, addressed as in the
                                    // color overload.
                                    Byte* tEntryMask = (Byte*)(((tOffsetY - Y + MaskY) * MaskWidth) - X + (long)pMask + tOffsetX + MaskX);

                                    // The surface gap is kept in bytes because tEndX is a byte
                                    // pointer.
                                    Int64 Diff = (tMyMemWidth - Width) * 4;
                                    Int64 MaskDiff = MaskWidth - Width;
                                    // tEndX points at byte 3 of the first pixel and steps by 4,
                                    // touching one byte per pixel.
                                    Byte* tEndX = (Byte*)((tOffsetY * tMyMemWidth * 4) + tOffsetX * 4 + (long)pImage) + 3;

                                    if (tEndX < tEndY) // break condition invers
                                    {
                                        Int32 i, ie;
                                        i = (Int32)MaskDiff;
                                        ie = Width << 2;
                                        Int32 elg = (Int32) Diff;
                                        Byte* pImageX;
                                        do
                                        {
                                            pImageX = (Byte*)((long)tEndX + ie);
                                            if (tEndX < pImageX)
                                            {
                                                do
                                                {
                                                    // Only IsItemHitEnd cells set the byte; the pixel's
                                                    // other three bytes are never written.
                                                    if (*tEntryMask == (Byte)HitState.IsItemHitEnd) *tEndX = Alpha;

                                                    ++tEntryMask;
                                                    tEndX = (Byte*)((long)tEndX + 4);

                                                } while (tEndX < pImageX);
                                            }
                                            tEntryMask = (Byte*)(i + (long)tEntryMask);
                                            tEndX = (Byte*)((Int32)elg + (long)tEndX);

                                        } while (tEndX < tEndY);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills a specified surface area with the same specified alpha mapping positions.
        /// </summary>
        /// <param name="Memory">The memory drawing area as mask or <see cref="EvreRaImage"/> or <see cref="EvreRaSurface"/> holding the fill mask.</param>
        /// <param name="PosX">The X-coordinate of the upper-left corner of the rectangle or the mask position.</param>
        /// <param name="PosY">The Y-coordinate of the upper-left corner of the rectangle or the mask position.</param>
        /// <param name="Width">The width of the area that should be filled with the color values of the mask.</param>
        /// <param name="Height">The height of the area that should be filled with the color values of the mask.</param>
        /// <param name="Alpha">The alpha <see cref="Byte"/> value to apply.</param>
        public void FillAlphaMaskEnd(EvreRaMemory Memory, Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, Byte Alpha)
        {
            // Alpha counterpart of the framed-mask color fill: same clipping and mask addressing,
            // with only byte 3 of each pixel written.
            if ((Memory == null) || (Width < 1) || (Height < 1)) return;
            Int32 tMaxX = this.MyMaxX;
            if (PosX < tMaxX)
            {
                Int32 tBeginX = this.MyBeginX;
                if ((Width + PosX) > tBeginX)
                {
                    Int32 tMaxY = this.MyMaxY;
                    if (PosY < tMaxY)
                    {
                        Int32 tBeginY = this.MyBeginY;
                        if ((Height + PosY) > tBeginY)
                        {
                            // Framed mask size rule, as in FillMask.
                            if (Memory.MyByteSize != ((tMaxX - tBeginX + 2) * (tMaxY - tBeginY + 2))) return;
                            Int64 tOffsetX = PosX;
                            Int64 tOffsetW = Width + PosX;
                            Int64 tOffsetY = PosY;
                            Int64 tOffsetH = Height + PosY;
                            if (PosX < tBeginX) tOffsetX = tBeginX;
                            if (tOffsetW > tMaxX) tOffsetW = tMaxX;
                            if (PosY < tBeginY) tOffsetY = tBeginY;
                            if (tOffsetH > tMaxY) tOffsetH = tMaxY;
                            Width = (int)(tOffsetW - tOffsetX);
                            long tMyMemWidth = this.MyMemWidth;
                            Byte* tImageH = (Byte*)((tOffsetH * tMyMemWidth + tOffsetX) * 4 + (long)pMem);
                            // Same mask cell as in the color version: (tOffsetY + 1) rows of tMaxX
                            // + 2 bytes, then tOffsetX + 1.
                            Byte* tEntryMask = (Byte*)((tOffsetX + ((long)Memory.pMem + (int)((tOffsetY + 1) * (tMaxX + 2)))) + 1);

                            Int64 tLength = Width;
                            Int64 Diff = (tMyMemWidth - tLength) * 4;
                            // Mask step per row: the rest of the row plus both frame cells.
                            Int64 MaskDiff = tMaxX + 2 - tLength;
                            // Byte 3 of the first pixel in the clipped area.
                            Byte* tImageY = (byte*) ((tOffsetY * tMyMemWidth + tOffsetX) * 4 + (long)pMem) + 3;
                            // pMaskDiff and iDiff hold plain byte offsets in pointer-typed locals;
                            // they are cast back to long before being added below.
                            Byte* pImage, pMaskDiff = (Byte*)MaskDiff, iDiff = (Byte*)Diff;

                            if (tImageY < tImageH) // break condition invers
                            {
                                Int32 tViewport = Width << 2;
                                do
                                {
                                    pImage = (Byte*) ((long)tImageY + tViewport);
                                    if (tImageY < pImage)
                                    {
                                        do
                                        {
                                            // Cells not holding IsItemHitEnd leave the byte
                                            // unchanged.
                                            if (*tEntryMask == (Byte)HitState.IsItemHitEnd) *tImageY = Alpha;

                                            tImageY = (Byte*)((long)tImageY + 4);
                                            ++tEntryMask;

                                        } while (tImageY < pImage);
                                    }
                                    tEntryMask = (Byte*) ((long)pMaskDiff + (long)tEntryMask);
                                    tImageY = (Byte*)((long)iDiff + (long)tImageY);

                                } while (tImageY < tImageH);
                            }
                            
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sets the specified value in the mask entries at the positions where this surface holds the specified color.
        /// </summary>
        /// <param name="Memory">The memory drawing area receiving the mask entries for the colors of this <see cref="EvreRaSurface"/>.</param>
        /// <param name="Color">The <see cref="Color"/> value to search.</param>
        /// <param name="Value">The value to set in the mask.</param>
        public void DrawMaskFromColor(EvreRaMemory Memory, UInt32 Color, Byte Value)
        {
            // tImage holds the mask buffer and pMask this surface's pixels. The mask is unframed:
            // MyWidth * MyHeight bytes, one per pixel, packed row after row.
            UInt32* tImage = Memory.pMem;
            if (tImage == null) return;
            Int32 tHeight = this.MyHeight;
            if (Memory.MyByteSize != (this.MyWidth * tHeight)) return;
            UInt32* pMask = pMem;
            if (pMask == null) return;

            UInt32* pImage = pMask;
            Byte* tMask = (Byte*)tImage;
            Int64 tLength = this.MyWidth;
            // Surface pixels past MyWidth in each row are skipped using the stride; the mask has
            // no such gap.
            Int64 tDiff = this.MyMemWidth - tLength;

            for (Int32 j = 0; j < tHeight; ++j)
            {
                Int32* tEnd = (Int32*)((long)pImage + (int)(tLength << 2));
                if (pImage < tEnd)
                {
                    do
                    {
                        // Pixels are compared as whole 32-bit values. Mask bytes for other pixels
                        // keep what they held, so several calls with different colors can build up
                        // one mask.
                        if (*(Int32*)pImage == (Int32)Color) *tMask = Value;
                        pImage = (UInt32*)((long)pImage + 4);
                        tMask = (Byte*)((long)tMask + 1);

                    } while (pImage < tEnd);
                }
                // tDiff is counted in pixels, so it is scaled by 4 to get the byte gap.
                pImage = (UInt32*)((int)(tDiff * 4) + (long)pImage);
            }
        }

        /// <summary>
        /// Sets the colors of the specified image to this surface at the mask entries with the specified value.
        /// </summary>
        /// <param name="Image">The <see cref="EvreRaImage"/> object providing the colors for the matching mask entries.</param>
        /// <param name="Memory">The memory drawing area holding the mask entries.</param>
        /// <param name="Value">The value to compare.</param>
        public void DrawImageFromMask(EvreRaImage Image, EvreRaMemory Memory, Byte Value)
        {
            // Three buffers advance together: this surface's pixels with stride MyMemWidth, and
            // the image's pixels and the mask, both packed with no row gap.
            UInt32* tImage = Memory.pMem;
            if (tImage == null) return;
            Int32 tHeight = this.MyHeight;
            Int32 tWidth = this.MyWidth;
            if (Memory.MyByteSize != (tWidth * tHeight)) return;
            UInt32* tOutput = Image.pMem;
            if (tOutput == null) return;
            // The image must match this surface's width and height exactly, otherwise nothing
            // changes.
            if ((Image.MyWidth != tWidth) || (Image.MyHeight != tHeight)) return;
            UInt32* pMask = pMem;
            if (pMask == null) return;

            UInt32* pImage = pMask;
            UInt32* pOutput = tOutput;
            Int64 tLength = tWidth;
            Byte* tMask = (Byte*)tImage;
            Int64 tDiff = this.MyMemWidth - tLength;

            for (Int32 j = 0; j < tHeight; ++j)
            {
                Int32* tEnd = (Int32*)((long)pImage + (int)(tLength << 2));
                if (pImage < tEnd)
                {
                    do
                    {
                        // Copies the whole 32-bit pixel where the mask byte equals Value; other
                        // pixels keep their value.
                        if (*tMask == Value) *(Int32*)pImage = *(Int32*)pOutput;
                        pImage = (UInt32*)((long)pImage + 4);
                        // pOutput gets no per-row gap, so the image's rows are read as packed rows
                        // of MyWidth pixels.
                        pOutput = (UInt32*)((long)pOutput + 4);
                        tMask = (Byte*)((long)tMask + 1);

                    } while (pImage < tEnd);
                }
                // Only the surface pointer jumps over its stride gap.
                pImage = (UInt32*)((int)(tDiff * 4) + (long)pImage);
            }
        }

        /// <summary>
        /// Sets the alpha values of the specified image to this surface at the mask entries with the specified value.
        /// </summary>
        /// <param name="Image">The <see cref="EvreRaImage"/> object providing the alpha values for the matching mask entries.</param>
        /// <param name="Memory">The memory drawing area holding the mask entries.</param>
        /// <param name="Value">The value to compare.</param>
        public void DrawImageAlphaFromMask(EvreRaImage Image, EvreRaMemory Memory, Byte Value)
        {
            UInt32* tImage = Memory.pMem;
            if (tImage == null) return;
            Int32 tHeight = this.MyHeight;
            Int32 tWidth = this.MyWidth;
            if (Memory.MyByteSize != (tWidth * tHeight)) return;
            UInt32* tOutput = Image.pMem;
            if (tOutput == null) return;
            if ((Image.MyWidth != tWidth) || (Image.MyHeight != tHeight)) return;
            UInt32* pMask = pMem;
            if (pMask == null) return;

            // Both pixel pointers start at byte 3 of their first pixel and step by 4, so only that
            // byte is copied.
            Byte* pImage = (Byte*)pMask + 3;
            Byte* pOutput = (Byte*)tOutput + 3;
            Int64 tLength = tWidth << 2;
            // Surface row gap in bytes; the image and the mask have none.
            Int64 tDiff = (this.MyMemWidth - tWidth) * 4;
            Byte* tMask = (Byte*)tImage;

            for (Int32 j = 0; j < tHeight; ++j)
            {
                // Row end as a plain address: this row's start (including the + 3) plus MyWidth *
                // 4.
                Int64 tEndX = (Int64)(tLength + (Int64)pImage);
                if (pImage < (Byte*)tEndX)
                {
                    do
                    {
                        // Copies one byte where the mask equals Value; the other three bytes stay
                        // as they were.
                        if (*tMask == Value) *pImage = *pOutput;
                        pImage = (Byte*)((long)pImage + 4);
                        pOutput = (Byte*)((long)pOutput + 4);
                        tMask = (Byte*)((long)tMask + 1);

                    } while (pImage < (Byte*)tEndX);
                }
                pImage = (Byte*)(tDiff + (Int64)pImage);
            }
        }

        /// <summary>
        /// Draws an ellipse within the specified rectangle, choosing the drawing method by its size.
        /// </summary>
        /// <param name="PosX">The X-coordinate of the upper-left corner of the bounding rectangle.</param>
        /// <param name="PosY">The Y-coordinate of the upper-left corner of the bounding rectangle.</param>
        /// <param name="Width">The width of the bounding rectangle in pixels.</param>
        /// <param name="Height">The height of the bounding rectangle in pixels.</param>
        /// <param name="Color">The <see cref="Color"/> value to apply.</param>
        public void DrawEllipse(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, UInt32 Color)
        {
            // Rejects empty sizes and rectangles that do not overlap the surface's bounds.
            if ((Width < 1) || (Height < 1)) return;
            if ((PosX >= this.MyMaxX) || (PosX + Width <= this.MyBeginX) || (PosY >= this.MyMaxY) || (PosY + Height <= this.MyBeginY)) return;

            // Chooses the routine by size. A width or height of 1 or 2 is drawn by FillRectangle.
            // If both are at most 1000, DrawEllipseSmall is used; if both are at most 16000,
            // DrawEllipseLarge; anything larger goes to DrawEllipseArray. For example, 1200 x 800
            // uses the large routine, 20000 x 10 the array one, and 2 x 50 a filled rectangle.
            if ((Width > 2) && (Height > 2))
            {
                if ((Width <= 16000) && (Height <= 16000))
                {
                    if ((Width <= 1000) && (Height <= 1000))
                    {
                        DrawEllipseSmall(PosX, PosY, Width, Height, Color);
                    }
                    else
                    {
                        DrawEllipseLarge(PosX, PosY, Width, Height, Color);
                    }
                }
                else
                {
                    DrawEllipseArray(PosX, PosY, Width, Height, Color);
                }
            }
            else
            {
                FillRectangle(PosX, PosY, Width, Height, Color);
            }
        }
    }
}
