/*
 * Fills the 4-connected region around a seed pixel in the surface's 32-bit pixel buffer. FillColor
 * replaces whole pixel values, while FillAlpha replaces only the byte at offset 3 of each pixel.
 * Both run the same scanline algorithm: a circular queue of horizontal spans, held in four
 * parallel unmanaged arrays, is drained one span at a time. Each span is extended left and right
 * along its row, and the adjacent rows are scanned for runs of the replaced value, which are
 * painted at once and queued as new spans. Buffer, row stride and clip box come from pMem,
 * MyMemWidth and the MyBegin/MyMax fields shared with the rest of the class.
 */
using System;
using System.Runtime.InteropServices;

namespace EvreRa
{

    public partial class EvreRaSurface : IDisposable
    {
        /// <summary>
        /// Declares the C runtime's cdecl malloc from msvcr100.dll, taking a byte count and
        /// returning an untyped pointer.
        /// </summary>
        [DllImport("msvcr100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        private unsafe static extern void * malloc(uint p0);



        /// <summary>
        /// Declares the matching cdecl free from the same runtime, releasing a block returned by
        /// malloc.
        /// </summary>
        [DllImport("msvcr100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        private unsafe static extern void free
        (
            void * p0
        );




        //======================================================
        // Name : FillColor
        // Input : int PosX, int PosY, uint Color
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool FillColor(int PosX, int PosY, uint Color)
        {
            // Fills outward from (PosX, PosY) with Color. It returns false when the seed lies
            // outside the clip box or already has Color, and true after the fill. The queue memory
            // comes from Module1.malloc and is freed on both paths that allocate it.
            int MyBegin;

            // pt_1 walks along the current row, while pt_2 and pMax track the pixel one stride
            // before and one stride after it. pl and pr are the start pointers of those two
            // adjacent rows, pm is one past the row's right limit, and pEnd is one past the last
            // usable row.
            uint* pt_start, pt_1, pt_2, pMax;
            uint* pl, pr, pm, pEnd;
            uint* pa, pb;
            int MyEndX;
            int MyEndY;
            int lft;
            int rgt;
            int dy;
            // mdt and mt hold the queue indices of the currently open run on the previous row and
            // on the next row, so the run's far end can be written once the run stops matching.
            int mdt = 0;
            int mt = 0;
            bool up, down;
            uint accolor;
            // At and Dt hold each queued span's first and last pixel (inclusive), Mt holds the
            // start of that span's row, and st holds its kind. Kind 0 is the seed, 1 is a span
            // found on the previous row, and 2 is a span found on the next row.
            uint** At;
            uint** Dt;
            uint** Mt;
            byte* st;
            // c is the queue's write index, lft its read index and rgt the index at which reading
            // wraps back to 0.
            int c;
            uint i;

            MyBegin = MyBeginX;
            MyEndX = MyMaxX;
            // The seed must lie inside the clip box on both axes, otherwise nothing is allocated
            // and the method falls through to return false.
            if (PosX >= MyBegin && PosX < MyEndX)
            {
                MyEndY = MyMaxY;

                if (PosY >= MyBeginY && PosY < MyEndY)
                {
                    // From here on MyEndX is the usable row width in pixels and MyEndY the number
                    // of usable rows.
                    MyEndX -= MyBegin;
                    MyEndY -= MyBeginY;

                    // The bottom bound is pMem plus MyEndY full rows in bytes. Any neighbour
                    // pointer at or past it is treated as lying outside the buffer.
                    pEnd = (uint*)((byte*)this.pMem + (int)(MyEndY * this.MyMemWidth * 4));

                    // MyEndY is reused as the queue capacity, twice the sum of height and width.
                    // For example, a 640 by 480 region gives (480 + 640) << 1 = 2240 entries
                    // before the writer wraps.
                    MyEndY = (MyEndY + MyEndX) << 1;
                    // Each entry is a pointer, with room for twice the entries (writes may run
                    // past the wrap point), so 300 entries take 4800 bytes per queue on 64-bit.
                    At = (uint**)Module1.malloc((uint)(MyEndY * 2 * sizeof(void*)));
                    Dt = (uint**)Module1.malloc((uint)(MyEndY * 2 * sizeof(void*)));
                    Mt = (uint**)Module1.malloc((uint)(MyEndY * 2 * sizeof(void*)));
                    // The kind array needs one byte per entry, so it is sized at the same doubled
                    // entry count as the pointer arrays.
                    st = (byte*)Module1.malloc((uint)(MyEndY << 1));

                    // Entry 0 is filled in just below as the seed span, so writing starts at index
                    // 1. The reader starts at the seed.
                    lft = 0;
                    c = 1;
                    rgt = MyEndY;

                    // dy is the byte offset of the seed's row. With PosY = 3 and MyMemWidth = 640
                    // it is 3 * 640 * 4 = 7680.
                    dy = (int)(PosY * MyMemWidth * 4);
                    pt_start = (uint*)((byte*)this.pMem + (PosX * 4 + dy));

                    // The seed is queued as a one-pixel span of kind 0, so both adjacent rows are
                    // scanned along it.
                    At[0] = pt_start;
                    Dt[0] = pt_start;
                    Mt[0] = (uint*)((byte*)this.pMem + dy);
                    st[0] = 0;
                    // accolor is the value being replaced. Only pixels equal to it are filled or
                    // queued.
                    accolor = *pt_start;

                    // With Color equal to the old value there is nothing to do. Every loop below
                    // also relies on painted pixels no longer matching accolor, both to avoid
                    // queuing the same pixel twice and to make the clamped neighbour pointers
                    // inert.
                    if (Color == accolor)
                    {
                        //already colorized
                        Module1.free(At);
                        Module1.free(Dt);
                        Module1.free(Mt);
                        Module1.free(st);
                        return (false);
                    }

                    /* Newcol*/
                    *pt_start = Color;

                    // Each pass takes the span at lft, extends it left and right, then scans the
                    // adjacent rows along the span's original extent according to its kind. The
                    // loop ends when the reader catches up with the writer.
                    do
                    {
                        // pm, pl and pr are derived from the span's row start, so new spans found
                        // on the previous or next row record that row's start in Mt.
                        pt_start = Mt[lft];
                        pm = pt_start + MyEndX;
                        pl = pt_start - MyMemWidth;
                        pr = pt_start + MyMemWidth;

                        // First the span is grown to the left, starting one pixel before its
                        // recorded left end.
                        pt_1 = At[lft] - 1;

                        // The row start pointer is the left limit. The walk only begins if the
                        // pixel just left of the span still has the old value.
                        if (pt_1 >= pt_start && *pt_1 == accolor)
                        {
                            pt_2 = pt_1 - MyMemWidth;
                            pMax = pt_1 + MyMemWidth;

                            // When the adjacent row falls outside the buffer, the neighbour
                            // pointer aliases pt_1 itself. pt_1 is painted before the neighbour is
                            // read, so the aliased check never matches and no span is queued
                            // there.
                            if (pt_2 < this.pMem)
                            {
                                pt_2 = pt_1;
                            }
                            if (pMax >= pEnd)
                            {
                                pMax = pt_1;
                            }
                            // down and up are true while no run is open on the previous or next
                            // row, and false while the pixels just checked there belong to an open
                            // run.
                            down = true;
                            up = true;
                            while (*pt_1 == accolor)
                            {
                                *pt_1 = Color;
                                // Walking leftward, the first matching pixel on the previous row
                                // is a run's right end, so it goes into Dt. The entry's left end
                                // is filled in when the run closes.
                                if (down)
                                {
                                    if (*pt_2 == accolor)
                                    {
                                        *pt_2 = Color;
                                        mdt = c;
                                        Dt[c] = pt_2;
                                        Mt[c] = pl;
                                        st[c] = 1;
                                        c++;
                                        down = false;
                                    }
                                }
                                else
                                {
                                    // Inside an open run, matching pixels are painted so they are
                                    // claimed now. The first non-matching pixel closes the run,
                                    // whose left end is the pixel just to the right of it.
                                    if (*pt_2 == accolor)
                                    {
                                        *pt_2 = Color;
                                    }
                                    else
                                    {
                                        At[mdt] = pt_2 + 1;
                                        down = true;
                                    }
                                }
                                // The same run tracking is applied to the next row, with kind 2
                                // and row start pr.
                                if (up)
                                {
                                    if (*pMax == accolor)
                                    {
                                        *pMax = Color;
                                        mt = c;
                                        Dt[c] = pMax;
                                        Mt[c] = pr;
                                        st[c] = 2;
                                        c++;
                                        up = false;
                                    }
                                }
                                else
                                {
                                    if (*pMax == accolor)
                                    {
                                        *pMax = Color;
                                    }
                                    else
                                    {
                                        At[mt] = pMax + 1;
                                        up = true;
                                    }
                                }
                                // All three pointers move one pixel left together, so the
                                // neighbour pointers stay directly above and below pt_1 (or
                                // aliased to it when clamped).
                                pt_1 -= 1;
                                pt_2 -= 1;
                                pMax -= 1;
                                // The walk stops at the row start even if that pixel matched, as
                                // well as at the first pixel that no longer has the old value.
                                if (pt_1 < pt_start)
                                {
                                    break;
                                }
                            }
                            // A run still open when the walk stops ends at the last neighbour
                            // checked. Since pt_2 has already moved one past it, the left end is
                            // pt_2 + 1.
                            if (!down)
                            {
                                At[mdt] = pt_2 + 1;
                            }
                            if (!up)
                            {
                                At[mt] = pMax + 1;
                            }
                        }

                        // Next the span is grown to the right, starting one pixel after its
                        // recorded right end.
                        pt_1 = Dt[lft] + 1;

                        // pm is exclusive: the pixel at pm is the first one beyond the row's
                        // usable width.
                        if (pt_1 < pm && *pt_1 == accolor)
                        {
                            pt_2 = pt_1 - MyMemWidth;
                            pMax = pt_1 + MyMemWidth;

                            if (pt_2 < this.pMem)
                            {
                                pt_2 = pt_1;
                            }
                            if (pMax >= pEnd)
                            {
                                pMax = pt_1;
                            }
                            down = true;
                            up = true;

                            while (*pt_1 == accolor)
                            {
                                *pt_1 = Color;
                                // Walking rightward, the first matching pixel is a run's left end,
                                // so it goes into At and the right end is written on close.
                                if (down)
                                {
                                    if (*pt_2 == accolor)
                                    {
                                        *pt_2 = Color;
                                        mdt = c;
                                        At[c] = pt_2;
                                        Mt[c] = pl;
                                        st[c] = 1;
                                        c++;
                                        down = false;
                                    }
                                }
                                else
                                {
                                    if (*pt_2 == accolor)
                                    {
                                        *pt_2 = Color;
                                    }
                                    else
                                    {
                                        // A non-matching pixel closes the run, whose right end is
                                        // the pixel just before it.
                                        Dt[mdt] = pt_2 - 1;
                                        down = true;
                                    }
                                }
                                if (up)
                                {
                                    if (*pMax == accolor)
                                    {
                                        *pMax = Color;
                                        mt = c;
                                        At[c] = pMax;
                                        Mt[c] = pr;
                                        st[c] = 2;
                                        c++;
                                        up = false;
                                    }
                                }
                                else
                                {
                                    if (*pMax == accolor)
                                    {
                                        *pMax = Color;
                                    }
                                    else
                                    {
                                        // The next-row run is closed the same way as the
                                        // previous-row run.
                                        Dt[mt] = pMax - 1;
                                        up = true;
                                    }
                                }
                                // The pointers advance together one pixel right, and the walk ends
                                // at pm.
                                pt_1++;
                                pt_2++;
                                pMax++;
                                if (pt_1 >= pm)
                                {
                                    break;
                                }
                            }
                            // Runs still open at the row limit end at the last neighbour checked,
                            // one pixel behind the advanced pointers.
                            if (!down)
                            {
                                Dt[mdt] = pt_2 - 1;
                            }
                            if (!up)
                            {
                                Dt[mt] = pMax - 1;
                            }
                        }

                        // The adjacent rows are now scanned only under the span's original extent.
                        // The extensions above already scanned their own neighbours in both
                        // directions.
                        pt_1 = At[lft];
                        pt_2 = Dt[lft];

                        // dy is no longer the seed row offset; it now holds the span's kind.
                        dy = st[lft];

                        switch (dy)
                        {
                            // The seed span has no parent, so both adjacent rows are scanned,
                            // using the same clamping as the extension walks.
                            case 0:
                                pa = pt_1 - MyMemWidth;
                                pb = pt_1 + MyMemWidth;
                                if (pa < this.pMem)
                                {
                                    pa = pt_1;
                                }
                                if (pb >= pEnd)
                                {
                                    pb = pt_1;
                                }
                                down = true;
                                up = true;
                                if (pt_1 <= pt_2)
                                {
                                    // i is the span length in pixels. For example, At at column 10
                                    // and Dt at column 14 give 14 - 10 + 1 = 5.
                                    i = (uint)(pt_2 - pt_1 + 1);
                                    do
                                    {
                                        if (down)
                                        {
                                            if (*pa == accolor)
                                            {
                                                *pa = Color;
                                                mdt = c;
                                                At[c] = pa;
                                                Mt[c] = pl;
                                                st[c] = 1;
                                                c++;
                                                down = false;
                                            }
                                        }
                                        else if (*pa == accolor)
                                        {
                                            *pa = Color;
                                        }
                                        else
                                        {
                                            // Runs are found left to right here, so a closing
                                            // run's right end is the pixel before the first
                                            // non-matching one.
                                            Dt[mdt] = pa - 1;
                                            down = true;
                                        }
                                        if (up)
                                        {
                                            if (*pb == accolor)
                                            {
                                                *pb = Color;
                                                mt = c;
                                                At[c] = pb;
                                                Mt[c] = pr;
                                                st[c] = 2;
                                                c++;
                                                up = false;
                                            }
                                        }
                                        else if (*pb == accolor)
                                        {
                                            *pb = Color;
                                        }
                                        else
                                        {
                                            Dt[mt] = pb - 1;
                                            up = true;
                                        }
                                        pa++;
                                        pb++;
                                        i--;
                                    }
                                    while (i > 0);
                                    // Runs still open at the span's end close at the span's last
                                    // column.
                                    if (!down)
                                    {
                                        Dt[mdt] = pa - 1;
                                    }
                                    if (!up)
                                    {
                                        Dt[mt] = pb - 1;
                                    }
                                }
                                break;

                            // A span of kind 1 was found while scanning toward the previous row,
                            // and its columns lie within its parent's span on the row it came
                            // from. That parent's pixels are already painted, so only the previous
                            // row further on is scanned.
                            case 1:
                                pa = pt_1 - MyMemWidth;
                                // The bound check is made on the first neighbour only. The span
                                // lies in one row, so the rest of the neighbours lie in the same
                                // adjacent row.
                                if (pa >= this.pMem && pt_1 <= pt_2)
                                {
                                    down = true;
                                    i = (uint)(pt_2 - pt_1 + 1);
                                    do
                                    {
                                        if (down)
                                        {
                                            if (*pa == accolor)
                                            {
                                                *pa = Color;
                                                // With a single scan direction there is at most one
                                                // open run, so it is written straight into index c.
                                                // c advances only when the run closes.
                                                At[c] = pa;
                                                Mt[c] = pl;
                                                st[c] = 1;
                                                down = false;
                                            }
                                        }
                                        else if (*pa == accolor)
                                        {
                                            *pa = Color;
                                        }
                                        else
                                        {
                                            // Closing the run sets its right end and commits the
                                            // entry by advancing c.
                                            Dt[c] = pa - 1;
                                            c++;
                                            down = true;
                                        }
                                        pa++;
                                        i--;
                                    }
                                    while (i > 0);
                                    // A run reaching the end of the span is committed with the
                                    // last column checked as its right end.
                                    if (!down)
                                    {
                                        Dt[c] = pa - 1;
                                        c++;
                                    }
                                }
                                break;

                            // Kind 2 mirrors kind 1, scanning only the next row. The scan is
                            // skipped when that row starts at or beyond pEnd.
                            case 2:
                                pb = pt_1 + MyMemWidth;
                                if (pb < pEnd && pt_1 <= pt_2)
                                {
                                    up = true;
                                    i = (uint)(pt_2 - pt_1 + 1);
                                    do
                                    {
                                        if (up)
                                        {
                                            if (*pb == accolor)
                                            {
                                                *pb = Color;
                                                // As in kind 1, the single open run lives at index c
                                                // until it closes.
                                                At[c] = pb;
                                                Mt[c] = pr;
                                                st[c] = 2;
                                                up = false;
                                            }
                                        }
                                        else if (*pb == accolor)
                                        {
                                            *pb = Color;
                                        }
                                        else
                                        {
                                            Dt[c] = pb - 1;
                                            c++;
                                            up = true;
                                        }
                                        pb++;
                                        i--;
                                    }
                                    while (i > 0);
                                    // A run still open at the span's end is committed here.
                                    if (!up)
                                    {
                                        Dt[c] = pb - 1;
                                        c++;
                                    }
                                }
                                break;
                        }
                        // Advance the reader, wrapping to 0 once it reaches rgt, the point where
                        // the writer last wrapped.
                        lft++;
                        if (lft == rgt)
                        {
                            lft = 0;
                        }
                        // The writer wraps only between spans, so during one span it may run past
                        // the capacity into the doubled arrays. rgt records the end of that
                        // stretch for the reader. With capacity 2240 and c at 2243, the reader
                        // wraps after entry 2242 and writing resumes at 0.
                        if (c >= MyEndY)
                        {
                            rgt = c;
                            c = 0;
                        }
                    }
                    while (lft != c);

                    // The four queue arrays are released once the queue is empty.
                    Module1.free(At);
                    Module1.free(Dt);
                    Module1.free(Mt);
                    Module1.free(st);
                    return true;
                }
            }
            // Reached only when the seed lies outside the clip box. No memory has been allocated
            // on this path.
            return false;
        }

        //======================================================
        // Name : FillAlpha
        // Input : int PosX, int PosY, byte Alpha
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool FillAlpha(int PosX, int PosY, byte Alpha)
        {
            // Fills outward from (PosX, PosY) by comparing and writing only the byte at offset 3
            // of each 4-byte pixel. The other three bytes are left untouched, and the region is
            // the connected set of pixels sharing the seed's value in that byte. The control flow,
            // queue layout and return values match FillColor, with every step widened to 4 bytes.
            int MyBegin;

            byte* pt_start;
            byte* pt_1, pt_2, pMax;
            byte* pl, pr, pm, pEnd;
            byte* pa, pb;
            int MyEndX;
            int MyEndY;
            int lft;
            int rgt;
            int dy;
            // tp holds the span kind here. dy stays the row stride in bytes for the whole loop.
            int tp;
            int mdt = 0;
            int mt = 0;
            bool up, down;
            byte accolor;
            byte** At;
            byte** Dt;
            byte** Mt;
            byte* st;
            int c;
            uint i;

            MyBegin = MyBeginX;
            MyEndX = MyMaxX;
            if (PosX >= MyBegin && PosX < MyEndX)
            {
                MyEndY = MyMaxY;

                if (PosY >= MyBeginY && PosY < MyEndY)
                {
                    MyEndX -= MyBegin;
                    MyEndY -= MyBeginY;

                    // tt starts as the stride in pixels. tMem points at offset 3 of the first
                    // pixel, so every pointer derived from it lands on that byte, and the top-edge
                    // checks compare against tMem rather than pMem.
                    long tt = this.MyMemWidth;
                    byte* tMem = (byte*)this.pMem + 3;
                    // The bottom bound is MyEndY rows of 4-byte pixels past tMem.
                    pEnd = tMem + (int)(MyEndY * tt * 4);

                    // The queue is sized exactly as in FillColor: twice the sum of height and
                    // width, with arrays of double that entry count.
                    MyEndY = (MyEndY + MyEndX) << 1;
                    At = (byte**)Module1.malloc((uint)(MyEndY * 2 * sizeof(void*)));
                    Dt = (byte**)Module1.malloc((uint)(MyEndY * 2 * sizeof(void*)));
                    Mt = (byte**)Module1.malloc((uint)(MyEndY * 2 * sizeof(void*)));
                    st = (byte*)Module1.malloc((uint)(MyEndY << 1));

                    lft = 0;
                    c = 1;
                    rgt = MyEndY;

                    // jj is the seed row's offset in pixels. With PosX = 2, PosY = 1 and a stride
                    // of 640, pt_start is (2 + 640) * 4 = 2568 bytes past tMem.
                    long jj = PosY * tt;
                    pt_start = tMem + (int)((PosX + jj) * 4);

                    At[0] = pt_start;
                    Dt[0] = pt_start;
                    // The seed's row start, offset by 3 like every other pointer here, becomes
                    // entry 0's Mt.
                    Mt[0] = tMem + (int)(jj * 4);
                    st[0] = 0;
                    accolor = *pt_start;

                    // An equal byte means there is nothing to do. The clamped neighbour checks
                    // also depend on the new byte differing from the old one.
                    if (Alpha == accolor)
                    {
                        //already colorized
                        Module1.free(At);
                        Module1.free(Dt);
                        Module1.free(Mt);
                        Module1.free(st);
                        return (false);
                    }
                    /* Newcol*/
                    *pt_start = Alpha;

                    // Stride and width are converted to bytes, so dy = tt * 4 steps one row and
                    // MyEndX bytes span the usable width. For example, a width of 100 pixels
                    // becomes 400 bytes.
                    tt = tt * 4;
                    MyEndX = MyEndX << 2;
                    dy = (int)(tt);

                    do
                    {
                        pt_start = Mt[lft];
                        pm = pt_start + MyEndX;
                        pl = pt_start - dy;
                        pr = pt_start + dy;

                        // Moving back 4 bytes reaches the same byte of the pixel to the left.
                        pt_1 = At[lft] - 4;

                        if (pt_1 >= pt_start && *pt_1 == accolor)
                        {
                            pt_2 = pt_1 - dy;
                            pMax = pt_1 + dy;

                            // Out-of-buffer neighbours alias pt_1 as in FillColor, which works
                            // because pt_1 is painted before the neighbour is read.
                            if (pt_2 < tMem)
                            {
                                pt_2 = pt_1;
                            }
                            if (pMax >= pEnd)
                            {
                                pMax = pt_1;
                            }

                            down = true;
                            up = true;
                            while (*pt_1 == accolor)
                            {
                                *pt_1 = Alpha;
                                if (down)
                                {
                                    if (*pt_2 == accolor)
                                    {
                                        *pt_2 = Alpha;
                                        mdt = c;
                                        Dt[c] = pt_2;
                                        Mt[c] = pl;
                                        st[c] = 1;
                                        c++;
                                        down = false;
                                    }
                                }
                                else
                                {
                                    if (*pt_2 == accolor)
                                    {
                                        *pt_2 = Alpha;
                                    }
                                    else
                                    {
                                        // The closed run's left end is one pixel, 4 bytes, to the
                                        // right of the first non-matching neighbour.
                                        At[mdt] = pt_2 + 4;
                                        down = true;
                                    }
                                }
                                if (up)
                                {
                                    if (*pMax == accolor)
                                    {
                                        *pMax = Alpha;
                                        mt = c;
                                        Dt[c] = pMax;
                                        Mt[c] = pr;
                                        st[c] = 2;
                                        c++;
                                        up = false;
                                    }
                                }
                                else
                                {
                                    if (*pMax == accolor)
                                    {
                                        *pMax = Alpha;
                                    }
                                    else
                                    {
                                        At[mt] = pMax + 4;
                                        up = true;
                                    }
                                }
                                // All three pointers step one pixel left, keeping the neighbours
                                // aligned with pt_1.
                                pt_1 = pt_1 - 4;
                                pt_2 = pt_2 - 4;
                                pMax = pMax - 4;
                                if (pt_1 < pt_start)
                                {
                                    break;
                                }
                            }
                            if (down == false)
                            {
                                At[mdt] = pt_2 + 4;
                            }
                            if (up == false)
                            {
                                At[mt] = pMax + 4;
                            }
                        }

                        // The rightward extension starts one pixel past the span's right end and
                        // stops at pm, which is MyEndX bytes past the row start.
                        pt_1 = Dt[lft] + 4;
                        if (pt_1 < pm && *pt_1 == accolor)
                        {
                            pt_2 = pt_1 - dy;
                            pMax = pt_1 + dy;

                            if (pt_2 < tMem)
                            {
                                pt_2 = pt_1;
                            }
                            if (pMax >= pEnd)
                            {
                                pMax = pt_1;
                            }

                            down = true;
                            up = true;

                            while (*pt_1 == accolor)
                            {
                                *pt_1 = Alpha;
                                if (down)
                                {
                                    if (*pt_2 == accolor)
                                    {
                                        *pt_2 = Alpha;
                                        mdt = c;
                                        At[c] = pt_2;
                                        Mt[c] = pl;
                                        st[c] = 1;
                                        c++;
                                        down = false;
                                    }
                                }
                                else
                                {
                                    if (*pt_2 == accolor)
                                    {
                                        *pt_2 = Alpha;
                                    }
                                    else
                                    {
                                        // Rightward runs close one pixel before the first
                                        // non-matching neighbour.
                                        Dt[mdt] = pt_2 - 4;
                                        down = true;
                                    }
                                }
                                if (up)
                                {
                                    if (*pMax == accolor)
                                    {
                                        *pMax = Alpha;
                                        mt = c;
                                        At[c] = pMax;
                                        Mt[c] = pr;
                                        st[c] = 2;
                                        c++;
                                        up = false;
                                    }
                                }
                                else
                                {
                                    if (*pMax == accolor)
                                    {
                                        *pMax = Alpha;
                                    }
                                    else
                                    {
                                        Dt[mt] = pMax - 4;
                                        up = true;
                                    }
                                }
                                // All three pointers step one pixel right together.
                                pt_1 = pt_1 + 4;
                                pt_2 = pt_2 + 4;
                                pMax = pMax + 4;
                                if (pt_1 >= pm)
                                {
                                    break;
                                }
                            }
                            if (down == false)
                            {
                                Dt[mdt] = pt_2 - 4;
                            }
                            if (up == false)
                            {
                                Dt[mt] = pMax - 4;
                            }
                        }

                        // Adjacent rows are scanned only under the span's original extent,
                        // dispatched on its kind.
                        pt_1 = At[lft];
                        pt_2 = Dt[lft];

                        tp = st[lft];

                        switch (tp)
                        {
                            case 0:
                                pa = pt_1 - dy;
                                pb = pt_1 + dy;
                                if (pa < tMem)
                                {
                                    pa = pt_1;
                                }
                                if (pb >= pEnd)
                                {
                                    pb = pt_1;
                                }
                                down = true;
                                up = true;
                                if (pt_1 <= pt_2)
                                {
                                    // Pointer differences here are in bytes, so the pixel count is
                                    // the difference shifted right by 2, plus one. A span from
                                    // byte 0 to byte 16 covers 5 pixels.
                                    i = (uint)(((pt_2 - pt_1) >> 2) + 1);
                                    do
                                    {
                                        if (down)
                                        {
                                            if (*pa == accolor)
                                            {
                                                *pa = Alpha;
                                                mdt = c;
                                                At[c] = pa;
                                                Mt[c] = pl;
                                                st[c] = 1;
                                                c++;
                                                down = false;
                                            }
                                        }
                                        else if (*pa == accolor)
                                        {
                                            *pa = Alpha;
                                        }
                                        else
                                        {
                                            Dt[mdt] = pa - 4;
                                            down = true;
                                        }
                                        if (up)
                                        {
                                            if (*pb == accolor)
                                            {
                                                *pb = Alpha;
                                                mt = c;
                                                At[c] = pb;
                                                Mt[c] = pr;
                                                st[c] = 2;
                                                c++;
                                                up = false;
                                            }
                                        }
                                        else if (*pb == accolor)
                                        {
                                            *pb = Alpha;
                                        }
                                        else
                                        {
                                            Dt[mt] = pb - 4;
                                            up = true;
                                        }
                                        pa += 4;
                                        pb += 4;
                                        i--;
                                    }
                                    while (i > 0);
                                    if (down == false)
                                    {
                                        Dt[mdt] = pa - 4;
                                    }
                                    if (up == false)
                                    {
                                        Dt[mt] = pb - 4;
                                    }
                                }
                                break;

                            case 1:
                                pa = pt_1 - dy;
                                // Kind 1 scans only the previous row, skipped when that row starts
                                // before tMem. Its single open run is kept at index c until it
                                // closes.
                                if (pa >= tMem && pt_1 <= pt_2)
                                {
                                    down = true;
                                    i = (uint)(((pt_2 - pt_1) >> 2) + 1);
                                    do
                                    {
                                        if (down)
                                        {
                                            if (*pa == accolor)
                                            {
                                                *pa = Alpha;
                                                At[c] = pa;
                                                Mt[c] = pl;
                                                st[c] = 1;
                                                down = false;
                                            }
                                        }
                                        else if (*pa == accolor)
                                        {
                                            *pa = Alpha;
                                        }
                                        else
                                        {
                                            Dt[c] = pa - 4;
                                            c++;
                                            down = true;
                                        }
                                        pa += 4;
                                        i--;
                                    }
                                    while (i > 0);
                                    if (down == false)
                                    {
                                        Dt[c] = pa - 4;
                                        c++;
                                    }
                                }
                                break;

                            // Kind 2 scans only the next row, skipped when that row starts at or
                            // beyond pEnd.
                            case 2:
                                pb = pt_1 + dy;
                                if (pb < pEnd && pt_1 <= pt_2)
                                {
                                    up = true;
                                    i = (uint)(((pt_2 - pt_1) >> 2) + 1);
                                    do
                                    {
                                        if (up)
                                        {
                                            if (*pb == accolor)
                                            {
                                                *pb = Alpha;
                                                At[c] = pb;
                                                Mt[c] = pr;
                                                st[c] = 2;
                                                up = false;
                                            }
                                        }
                                        else if (*pb == accolor)
                                        {
                                            *pb = Alpha;
                                        }
                                        else
                                        {
                                            Dt[c] = pb - 4;
                                            c++;
                                            up = true;
                                        }
                                        pb += 4;
                                        i--;
                                    }
                                    while (i > 0);
                                    if (up == false)
                                    {
                                        Dt[c] = pb - 4;
                                        c++;
                                    }
                                }
                                break;
                        }

                        // The reader and writer wrap exactly as in FillColor, and the loop ends
                        // when the reader reaches the writer.
                        lft++;
                        if (lft == rgt)
                        {
                            lft = 0;
                        }
                        if (c >= MyEndY)
                        {
                            rgt = c;
                            c = 0;
                        }
                    }
                    while (lft != c);


                    // The queue arrays are freed before reporting a completed fill.
                    Module1.free(At);
                    Module1.free(Dt);
                    Module1.free(Mt);
                    Module1.free(st);

                    return true;
                }
            }
            // Reached only when the seed lies outside the clip box, before any allocation.
            return false;
        }
    }
}
