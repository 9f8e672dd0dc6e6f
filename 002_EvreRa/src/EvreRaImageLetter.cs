/*
 * Holds laid-out text as three unmanaged record tables obtained from Module1.malloc: letter info
 * records of 5 bytes, word records of 29 bytes and row records of 40 bytes, beside managed font
 * and letter-metric arrays indexed by a font number. UpdateWordMax scans word widths,
 * SetSingleLine sums letter widths into a two-row table, and the TextWidth setter resizes the row
 * table before calling UpdateRow. Release frees the buffers and zeroes the counters; Dispose and
 * the finalizer both call it, and because freed pointers are set to null, a second call finds
 * nothing to free.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace EvreRa
{
    /// <summary>
    /// Metrics of one glyph; SetSingleLine adds up rWidth for each letter to get the line width.
    /// </summary>
    public class EvreRaImageLetterValue
    {
        public char Letter;
        public EvreRaImage Image;
        public double dImageX;
        public int ImageY;
        public double rWidth;
    }

    /// <summary>
    /// Vertical metrics of one font; SetSingleLine takes the largest rAscent and the largest
    /// rDescent among the fonts a line uses.
    /// </summary>
    public class EvreRaImageLetterFont
    {
        public double dHeight;
        public double rAscent;
        public double rDescent;
        public double dAscent;
        public double dDescent;
        public double dUnderlineY;
        public double dStrikeoutY;
        public int UnderlineSize;
        public int StrikeoutSize;
    }

    public class EvreRaImageLetterMain
    {
        /// <summary>
        /// Scale that DisplayWidth and DisplayHeight apply to the unscaled text size.
        /// </summary>
        public double ZoomFactor;
    }

    public unsafe partial class EvreRaImageLetter : IDisposable
    {
        /// <summary>
        /// MyInfoCount records of 5 bytes; byte 1 is the font index, and the ushort at offset 3
        /// indexes that font's letter array.
        /// </summary>
        internal _TDINFOHEADER* pInfo;
        /// <summary>
        /// MyWordCount records of 29 bytes; the double at offset 5 is the word width.
        /// </summary>
        internal _TDWORDHEADER* pWord;
        /// <summary>
        /// MyRowCountMemory slots of 40 bytes each, of which MyRowCount are in use.
        /// </summary>
        internal _TDROWHEADER* pRow;

        internal EvreRaTextAlignment MyAlignment;
        internal EvreRaImageLetterMain MyMainItem;
        internal bool MyHasMultiLine;
        internal int MyInfoCount;
        internal int MyWordCount;
        internal int MyRowCount;
        /// <summary>
        /// Allocated row slots, kept apart from MyRowCount so that CreateRow can skip reallocating
        /// when the size already matches.
        /// </summary>
        internal int MyRowCountMemory;
        internal int MyWordMaxWidth;
        internal int MyTextWidth;
        internal int MyTextHeight;
        /// <summary>
        /// Indexed by the font byte of an info record; MyLetterArray uses the same index, followed
        /// by the letter index.
        /// </summary>
        internal EvreRaImageLetterFont[] MyFontArray;
        internal EvreRaImageLetterValue[] MySeparatorArray;
        internal EvreRaImageLetterValue[][] MyLetterArray;

        internal uint[] MyColorArray;

        public bool HasMultiLine
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return this.MyHasMultiLine; }
        }

        public int WordMaxWidth { get { return this.MyWordMaxWidth; } }

        public int TextWidth
        {
            get { return this.MyTextWidth; }
            set
            {
                // Only a changed width leads to CreateRow and UpdateRow; assigning the current
                // value does nothing.
                if (this.MyTextWidth != value)
                {
                    this.MyTextWidth = value;
                    // Two row slots more than the word count are reserved: the first record opens
                    // the table (a new line may break before the first word), the last only closes it.
                    this.CreateRow(this.MyWordCount + 2);
                    this.UpdateRow();
                }
            }
        }

        public int TextHeight { get { return this.MyTextHeight; } }

        public int DisplayWidth
        {
            get
            {
                // Truncated rather than rounded: a zoom of 1.5 on a width of 101 gives 151.5,
                // which is returned as 151.
                double rWidth = this.MyMainItem.ZoomFactor * this.MyTextWidth;
                return (int)rWidth;
            }
        }

        public int DisplayHeight
        {
            get
            {
                double rHeight = this.MyMainItem.ZoomFactor * this.MyTextHeight;
                return (int)rHeight;
            }
        }

        public EvreRaImageLetter(EvreRaImageLetterMain MainItem)
        {
            this.MyMainItem = MainItem;
        }

        [HandleProcessCorruptedStateExceptions]
        ~EvreRaImageLetter()
        {
            this.Release();
        }

        void CreateRow(int Count)
        {
            // Reallocates only when the size changes. The old rows are freed rather than copied,
            // and MyRowCount drops to 0. When the size is unchanged, both the buffer and
            // MyRowCount are kept.
            if (this.MyRowCountMemory != Count)
            {
                _TDROWHEADER* pRow = this.pRow;

                if (pRow != null)
                {
                    Module1.free(pRow);
                }

                this.pRow = (_TDROWHEADER*)Module1.malloc((uint)(Count * 40));
                this.MyRowCountMemory = Count;
                this.MyRowCount = 0;
            }
        }

        void UpdateWordMax()
        {
            int Count = this.MyWordCount;

            // When there are no words, MyWordMaxWidth keeps its previous value.
            if (Count != 0)
            {
                byte* p = (byte*)this.pWord;
                byte* pEnd = p + Count * 29;
                double r = 0;

                for (; p < pEnd; p += 29)
                {
                    double rWordWidth = *(double*)(p + 5);

                    if (r < rWordWidth)
                    {
                        r = rWordWidth;
                    }
                }

                // Rounded up, so a widest word of 42.1 gives 43.
                this.MyWordMaxWidth = (int)Math.Ceiling(r);
            }
        }

        public void Release()
        {
            _TDINFOHEADER* pInfo;
            _TDWORDHEADER* pWord;
            _TDROWHEADER* pRow;

            pInfo = this.pInfo;

            // Every free and every field reset sits inside this check, so when pInfo is null the
            // call does nothing.
            if (pInfo != null)
            {
                Module1.free(pInfo);
                this.pInfo = null;

                pWord = this.pWord;

                if (pWord != null)
                {
                    Module1.free(pWord);
                    this.pWord = null;
                }

                pRow = this.pRow;

                if (pRow != null)
                {
                    Module1.free(pRow);
                    this.pRow = null;
                }

                this.MyHasMultiLine = false;
                this.MyInfoCount = 0;
                this.MyWordCount = 0;
                this.MyRowCount = 0;
                this.MyRowCountMemory = 0;
                this.MyTextWidth = 0;
                this.MyTextHeight = 0;
                this.MyFontArray = null;
                this.MySeparatorArray = null;
                this.MyLetterArray = null;
                this.MyColorArray = null;
            }
        }

        public void SetSingleLine()
        {
            // Multi-line text is left unchanged; otherwise all letters are laid out as one row.
            if (this.MyHasMultiLine == false)
            {
                byte* p = (byte*)this.pInfo;
                byte* pEnd = p + this.MyInfoCount * 5;

                EvreRaImageLetterValue[] LocalLetterArray = null;
                EvreRaImageLetterFont LocalFont;

                double rAscentMax = 0;
                double rDescentMax = 0;
                double r = 0;
                // 65535 can never equal a byte value, so the first record always loads its font
                // and letter array.
                int FontIndex = 65535;

                for (; p < pEnd; p += 5)
                {
                    int i = p[1];

                    if (i != FontIndex)
                    {
                        FontIndex = i;
                        LocalFont = this.MyFontArray[FontIndex];
                        LocalLetterArray = this.MyLetterArray[FontIndex];

                        // For two fonts with ascent 10, descent 3.5 and ascent 12, descent 2, the
                        // maxima are 12 and 3.5, though no single font has both.
                        if (rAscentMax < LocalFont.rAscent)
                        {
                            rAscentMax = LocalFont.rAscent;
                        }

                        if (rDescentMax < LocalFont.rDescent)
                        {
                            rDescentMax = LocalFont.rDescent;
                        }
                    }

                    r = LocalLetterArray[*(ushort*)(p + 3)].rWidth + r;
                }

                // An existing larger buffer is reused; only a buffer that is too small is
                // reallocated.
                if (this.MyRowCountMemory < 2)
                {
                    this.CreateRow(2);
                }

                this.MyRowCount = 2;

                _TDROWHEADER* pRow0;
                _TDROWHEADER* pRow1;

                pRow0 = this.pRow;

                // The first row opens at word 0 with the tallest ascent and the full width. The
                // second row only marks the end at MyInfoCount and carries the total height in
                // rDescent.
                pRow0->iWord0 = 0;
                pRow0->iWord1 = 0;
                pRow0->rAscent = rAscentMax;
                pRow0->rDescent = 0;
                pRow0->rStart = 0;
                pRow0->rWidth = r;

                pRow1 = (_TDROWHEADER*)((byte*)pRow0 + 40);

                pRow1->iWord0 = this.MyInfoCount;
                pRow1->iWord1 = 0;
                pRow1->rAscent = 0;

                double rTextHeight = rDescentMax + rAscentMax;

                pRow1->rDescent = rTextHeight;
                pRow1->rStart = 0;
                pRow1->rWidth = 0;

                // Width is rounded up but height is truncated: letter widths of 7.5 and 8.25 give
                // 16, while a height of 12 + 3.5 = 15.5 is stored as 15.
                this.MyTextWidth = (int)Math.Ceiling(r);
                this.MyTextHeight = (int)rTextHeight;
            }
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool t)
        {
            // Both branches call Release, so explicit disposal and finalization free the same
            // unmanaged memory.
            if (t) { this.Release(); } else { this.Release(); }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Release has already run at this point, so the finalizer would have nothing left to
            // do.
            GC.SuppressFinalize(this);
        }
    }
}
