/*
 * Keeps a run of text in native parallel blocks: for each letter one UTF-16 char, three info bytes
 * (flags, font slot, color slot) and three Int16 sizes, alongside 256-entry font and color slot
 * tables. Font and color setters fill the slot tables. The caret, selection, word and line methods
 * scan each letter's flag byte, skipping or stopping at letters flagged 3 or 7. Deletions shift
 * the three letter blocks with memmove before MyLetterLength is lowered, and width queries add up
 * each letter's three sizes. Release frees each native block, deletes the device context and
 * resets state, and both Dispose paths call it.
 */
using System;

namespace EvreRa
{
    /// <summary>
    /// Owns unmanaged memory and a device context, so Release or Dispose has to run when the object
    /// is no longer needed. Release may be called again, because it nulls each pointer it frees.
    /// </summary>
    public class EvreRaFontLetter : IDisposable
    {
        #region 原生字段

            /// <summary>
            /// Plain switches with no logic in this class beyond their accessors; Release sets all
            /// five back to false.
            /// </summary>
            internal Boolean MyShowSeparator;
            internal Boolean MyShowCaret;
            internal Boolean MyShowNewLine;
            internal Boolean MyShowSpace;
            internal Boolean MyUseSeparator;

            internal EvreRaTextAlignment MyAlignment;

            /// <summary>
            /// Release leaves these two colors and MyLetterMemoryExtra unchanged, unlike the other
            /// settings.
            /// </summary>
            internal UInt32 MySelectTextColor;
            internal UInt32 MySelectBackColor;

            /// <summary>
            /// Color slot table indexed 0..255. A slot holding 0 counts as empty, both for the
            /// caret checks and for SetColor, which writes 0 for any color whose alpha byte is
            /// below 0xFF.
            /// </summary>
            internal unsafe UInt32* pColor;
            internal IntPtr MyHDC;
            /// <summary>
            /// Font handle slot table indexed 0..255, paired with pFontHeight and pFontAscent at
            /// the same index; IntPtr.Zero marks an empty slot.
            /// </summary>
            internal unsafe IntPtr* pFont;
            internal unsafe Int16* pFontHeight;
            internal unsafe Int16* pFontAscent;
            /// <summary>
            /// Three Int16 for each letter. GetTextLineWidth and GetWordMaxWidth treat their sum as
            /// the letter's width, which is why SizeMemorySize counts six bytes per letter.
            /// </summary>
            internal unsafe Int16* pLetterSize;
            /// <summary>
            /// Three Int16 for each font slot, holding the separator character's sizes in that
            /// font; SetSeparatorSize fills them and MakeSortSeparatorSize copies them out.
            /// </summary>
            internal unsafe Int16* pSeparatorSize;
            /// <summary>
            /// Three bytes for each letter. The first is the flag byte: the code tests its low two
            /// bits and also the whole values 3 and 7. The second is the font slot and the third
            /// the color slot that the caret adopts.
            /// </summary>
            internal unsafe Byte* pLetterInfo;
            /// <summary>
            /// The text itself, one Char for each letter, at the same index as that letter's info
            /// and size entries.
            /// </summary>
            internal unsafe Char* pLetter;
            internal unsafe Char* pIndex;

            internal Char MySeparator;
            internal Byte MyCaretFontID;
            internal Byte MyCaretColorID;

            /// <summary>
            /// -1 means before the first letter; any other value is a letter index, kept within
            /// -1..MyLetterLength-1 by SetCaretIndex.
            /// </summary>
            internal Int64 MyCaretIndex;

            /// <summary>
            /// Start and length of the selection in letters; a count of 0 means no selection, and
            /// the index is then reset to 0.
            /// </summary>
            internal Int32 MySelectIndex;
            internal Int32 MySelectCount;
            /// <summary>
            /// Number of letters in use; each block is read up to this count. The delete methods
            /// lower it only after RemoveLetterMemory has moved the tail, because that move is
            /// sized from the old count.
            /// </summary>
            internal Int64 MyLetterLength;
            internal Int64 MyLetterMemoryLength;
            internal Int64 MyLetterMemoryExtra;

            internal unsafe Int16* pCharSize;

        #endregion

        #region 属性

            public Boolean UseSeparator
            {
                get
                {
                    return MyUseSeparator;
                }
                set
                {
                    MyUseSeparator = value;
                }
            }

            public Boolean ShowSeparator
            {
                get
                {
                    return MyShowSeparator;
                }
                set
                {
                    MyShowSeparator = value;
                }
            }

            public Boolean ShowCaret
            {
                get
                {
                    return MyShowCaret;
                }
                set
                {
                    MyShowCaret = value;
                }
            }

            public Boolean ShowNewLine
            {
                get
                {
                    return MyShowNewLine;
                }
                set
                {
                    MyShowNewLine = value;
                }
            }

            public Boolean ShowSpace
            {
                get
                {
                    return MyShowSpace;
                }
                set
                {
                    MyShowSpace = value;
                }
            }

            public Char Separator
            {
                get
                {
                    return MySeparator;
                }
                set
                {
                    MySeparator = value;
                }
            }

            public EvreRaTextAlignment Alignment
            {
                get
                {
                    return MyAlignment;
                }
                set
                {
                    MyAlignment = value;
                }
            }

            public UInt32 SelectTextColor
            {
                get
                {
                    return MySelectTextColor;
                }
                set
                {
                    MySelectTextColor = value;
                }
            }

            public UInt32 SelectBackColor
            {
                get
                {
                    return MySelectBackColor;
                }
                set
                {
                    MySelectBackColor = value;
                }
            }

            public unsafe Boolean IsCaretNewLine
            {
                get
                {
                    Int32 Index;

                    Index = (int)(MyCaretIndex);
                    // An empty text or a caret at -1 has no letter to test, so the answer is false
                    // rather than a read before the block.
                    if ((MyLetterLength != 0) && (Index >= 0))
                    {
                        // Compares the whole flag byte, so 7 is matched but other values sharing
                        // the low bits (such as 3) are not.
                        return *(Byte*)(pLetterInfo + (Index * 3)) == 7;
                    }

                    return false;
                }
            }

            public Int32 CaretIndex
            {
                get
                {
                    return (Int32)(MyCaretIndex);
                }
            }

            public Int32 CaretFont
            {
                get
                {
                    return MyCaretFontID;
                }
            }

            public Int32 CaretColor
            {
                get
                {
                    return MyCaretColorID;
                }
            }

            public Int32 SelectIndex
            {
                get
                {
                    return MySelectIndex;
                }
            }

            public Int32 SelectCount
            {
                get
                {
                    return MySelectCount;
                }
            }

            /// <summary>
            /// Negative values are clamped to 0 in the setter; for example, setting -5 stores 0.
            /// </summary>
            public Int32 LetterMemoryExtra
            {
                get
                {
                    return (Int32)(MyLetterMemoryExtra);
                }
                set
                {
                    if (value < 0)
                    {
                        value = 0;
                    }

                    MyLetterMemoryExtra = value;
                }
            }

            public Int32 LetterLength
            {
                get
                {
                    return (Int32)(MyLetterLength);
                }
            }

            /// <summary>
            /// Sums the per-letter bytes of the three letter blocks: 2 for the char, 3 info and 6
            /// size. For 100 letters that is 200 + 300 + 600 = 1100.
            /// </summary>
            public Int64 LetterMemorySize
            {
                get
                {
                    return MyLetterLength * 11L; // sizeof(TLetterMemory) = 11
                }
            }

            public unsafe Boolean HasMemory
            {
                get
                {
                    // Only the text block is tested, not the info or size blocks.
                    return pLetter != (Char*)(0);
                }
            }

            public unsafe IntPtr Memory
            {
                get
                {
                    return (IntPtr)(pLetter);
                }
            }

            public Int32 MemorySize
            {
                get
                {
                    // Two bytes per UTF-16 letter, so a shift by one; 50 letters give 100.
                    return (Int32)(MyLetterLength << 1);
                }
            }

            public unsafe IntPtr InfoMemory
            {
                get
                {
                    return (IntPtr)(pLetterInfo);
                }
            }

            public Int32 InfoMemorySize
            {
                get
                {
                    return (Int32)(MyLetterLength * 3L);
                }
            }

            public unsafe IntPtr SizeMemory
            {
                get
                {
                    return (IntPtr)(pLetterSize);
                }
            }

            public Int32 SizeMemorySize
            {
                get
                {
                    return (Int32)(MyLetterLength * 6L);
                }
            }

        #endregion

        private void ReleaseOnDestroy()
        {
            Release();
        }

        private void ReleaseOnFinalize()
        {
            Release();
        }

        // 释放
        public unsafe void Release()
        {
            // Every block is freed only when non-null and then set to null, so a second call frees
            // nothing twice.
            IntPtr hdc;
            void* p;

            p = pColor;
            if (p != null)
            {
                Module1.free(p);
                pColor = null;
            }

            p = pFont;
            if (p != null)
            {
                Module1.free(p);
                pFont = null;
            }

            p = pFontHeight;
            if (p != null)
            {
                Module1.free(p);
                pFontHeight = null;
            }

            p = pFontAscent;
            if (p != null)
            {
                Module1.free(p);
                pFontAscent = null;
            }

            p = pSeparatorSize;
            if (p != null)
            {
                Module1.free(p);
                pSeparatorSize = null;
            }

            p = pCharSize;
            if (p != null)
            {
                Module1.free(p);
                pCharSize = null;
            }

            p = pLetterSize;
            if (p != null)
            {
                Module1.free(p);
                pLetterSize = null;
            }

            p = pLetterInfo;
            if (p != null)
            {
                Module1.free(p);
                pLetterInfo = null;
            }

            p = pLetter;
            if (p != null)
            {
                Module1.free(p);
                pLetter = (Char*)(0);
            }

            p = pIndex;
            if (p != null)
            {
                Module1.free(p);
                pIndex = (Char*)(0);
            }


            // The device context is released with DeleteDC and cleared, so Release can repeat
            // safely here as well.
            hdc = MyHDC;
            if (hdc != IntPtr.Zero)
            {
                Module1.DeleteDC(hdc);
                MyHDC = IntPtr.Zero;
            }

            // Lengths, caret and selection go back to zero. The separator character returns to '-'
            // and alignment to Left, so the object reads as empty until new blocks are set.
            MyLetterLength = 0L;

            MyLetterMemoryLength = 0L;
            MyCaretIndex = 0L;
            MyCaretFontID = 0;
            MyCaretColorID = 0;

            MySelectIndex = 0;
            MySelectCount = 0;

            MyShowCaret = false;
            MyShowNewLine = false;
            MyShowSpace = false;
            MyShowSeparator = false;
            MyUseSeparator = false;
            MySeparator = '-';

            MyAlignment = EvreRaTextAlignment.Left;
        }

        // 设置字体、颜色
        public unsafe void SetFont(EvreRaFont Font, Int32 Index)
        {
            // Casting to UInt32 turns any negative index into a large value, so one comparison
            // limits the slot to 0..255.
            if ((UInt32)(Index) <= 255U)
            {
                // A null font empties the slot: zero handle, height and ascent. This is the state
                // that SetCaretIndex and SetCaretFont treat as unusable.
                if (Font == null)
                {  // destroy
                    *(pFont + Index) = IntPtr.Zero;
                    *(Int16*)((Int64)(pFontHeight) + (Index << 1)) = 0;
                    *(Int16*)((Int64)(pFontAscent) + (Index << 1)) = 0;
                }
                else
                {
                    *(pFont + Index) = (IntPtr)Font.MyFontHandle;
                    *(Int16*)((Int64)(pFontHeight) + (Index << 1)) = (Int16)(Font.MyHeight);
                    *(Int16*)((Int64)(pFontAscent) + (Index << 1)) = (Int16)(Font.MyAscent);

                    // Separator sizes are measured at this point and nowhere else in the class.
                    // Set UseSeparator and Separator before calling SetFont if the slot's
                    // separator width is needed.
                    if (MyUseSeparator)
                    {
                        SetSeparatorSize(Index);
                    }
                }
            }
        }

        public unsafe void SetColor(UInt32 Color, Int32 Index)
        {
            // The same 0..255 range rule as SetFont, with negatives rejected through the unsigned
            // cast.
            if ((UInt32)(Index) <= 255U)
            {
                // Any color with alpha below 0xFF becomes 0, the empty-slot value. For example,
                // 0x80FF0000 is stored as 0, while 0xFF102030 is kept as is.
                if (Color < 0xFF000000)
                {  // destroy
                    *(pColor + Index) = 0;
                }
                else
                {
                    *(pColor + Index) = Color;
                }
            }
        }

        // Caret 相关
        public unsafe void SetCaretIndex(Int32 Index)
        {
            // Clamps the request into -1..MyLetterLength-1. For 5 letters, 9 becomes 4 and -7
            // becomes -1.
            if (Index < -1)
            {
                Index = -1;
            }

            // With no letters, Length-1 is -1, so every request ends at -1.
            Int64 Length = MyLetterLength;
            if (Index >= Length)
            {
                Index = (Int32)(Length - 1);
            }

            MyCaretIndex = Index;

            // With no letters there is no letter to copy font and color from. The caret settings
            // are instead checked against the slot tables, and an empty slot is replaced by the
            // first filled one, or slot 0 when none is filled.
            if (Length == 0)
            {
                Int32 i;

                IntPtr* Fonts = pFont;
                if (Fonts[MyCaretFontID] == IntPtr.Zero)
                {  // font is invalid
                    MyCaretFontID = 0;
                    for (i = 0; i < 256; i++)
                    {
                        if (*Fonts != (IntPtr)0)
                        {
                            MyCaretFontID = (Byte)i;
                            break;
                        }
                        Fonts++;
                    }
                }

                UInt32* Colors = pColor;
                if (Colors[MyCaretColorID] == 0)
                {  // color is invalid
                    MyCaretColorID = 0;
                    for (i = 0; i < 256; i++)
                    {
                        if (*Colors != 0)
                        {
                            MyCaretColorID = (Byte)i;
                            break;
                        }
                        Colors++;
                    }
                }
                return;
            }

            // A caret of -1 takes its font and color from letter 0. Otherwise a letter flagged 3
            // is not a valid caret stop, so the caret moves one letter back.
            if (Index < 0)
            {
                Index = 0;
            }
            else if (*(Byte*)(pLetterInfo + (Index * 3)) == 3)
            { // is separator
                // Example: flags [0, 3], SetCaretIndex(1) puts the caret at 0 and reads letter 0.
                // If letter 0 itself were flagged 3, the caret would become -1 while the read
                // index is held at 0.
                Index = Index - 1;
                MyCaretIndex = MyCaretIndex - 1;
                if (Index < 0)
                {
                    Index = 0;
                }
            }

            // The caret adopts the font slot and color slot stored in the chosen letter's info
            // bytes.
            Byte* p = pLetterInfo + (Index * 3);
            MyCaretFontID = p[1];
            MyCaretColorID = p[2];
        }

        public unsafe void SetCaretFont(Int32 FontIndex)
        {
            // Only a filled slot is accepted; out-of-range or empty slots leave the caret font
            // unchanged.
            if ((UInt32)(FontIndex) <= 255U && pFont[FontIndex] != IntPtr.Zero)
            {
                MyCaretFontID = (Byte)FontIndex;
            }
        }
        public unsafe void SetCaretColor(Int32 ColorIndex)
        {
            if ((UInt32)(ColorIndex) <= 255U && pColor[ColorIndex] != 0)
            {
                MyCaretColorID = (Byte)ColorIndex;
            }
        }

        // caret 向左移动
        public unsafe Boolean SetCaretLeft()
        {
            Byte* pInfo;
            Int64 Index;

            Index = MyCaretIndex;
            // Returns false when the caret is already before the first letter, without touching
            // the font or color.
            if (Index == -1)
            {
                return false;
            }
            MyCaretIndex = Index - 1;

            Index = MyCaretIndex;
            if (Index < 0)
            {
                Index = 0;
            }

            pInfo = pLetterInfo;
            // Skips a letter flagged 3 so the caret never rests on it. For flags [0, 3, 0] with
            // the caret at 2, one call moves it to 0.
            if (MyCaretIndex >= 0 && *(Byte*)(pInfo + (Index * 3)) == 3)
            { // 是分隔符
                MyCaretIndex = MyCaretIndex - 1;
                Index = Index - 1;
            }

            // A caret that reaches -1 still reads font and color from letter 0.
            if (Index < 0)
            {
                Index = 0;
            }

            pInfo = (Byte*)((Index * 3) + pInfo);
            MyCaretFontID = pInfo[1];
            MyCaretColorID = pInfo[2];

            return true;
        }
        // caret 向右移动
        public unsafe Boolean SetCaretRight()
        {
            Byte* pInfo;
            Int64 Index;

            Index = MyCaretIndex;
            // Returns false at the last letter. For an empty text MyLetterLength-1 is -1, so a
            // caret at -1 also stops here.
            if (Index == MyLetterLength - 1)
            {
                return false;
            }
            MyCaretIndex = Index + 1;

            Index = MyCaretIndex;
            pInfo = pLetterInfo;
            // The same skip over a letter flagged 3 as SetCaretLeft, in the forward direction.
            if (*(Byte*)(pInfo + (Index * 3)) == 3)
            { // 是分隔符
                MyCaretIndex = Index + 1;
                Index = Index + 1;
            }

            pInfo = (Byte*)((Index * 3) + pInfo);
            MyCaretFontID = pInfo[1];
            MyCaretColorID = pInfo[2];

            return true;
        }
        // caret 设置为分隔符
        public unsafe Boolean SetCaretSeparator()
        {
            // Does nothing and returns false while separators are off.
            if (!MyUseSeparator)
            {
                return false;
            }
            // The local copy shadows the field, so reads below use it and the field is never
            // changed here.
            Int64 MyCaretIndex = this.MyCaretIndex;

            if (MyCaretIndex >= 0 && MyCaretIndex < MyLetterLength)
            {
                Byte* p = (Byte*)(pLetterInfo + (MyCaretIndex * 3));
                // Only the low two bits pick the case. Values 0 and 1 are swapped by writing the
                // whole byte, which also clears any higher bits; letters whose low bits are 2 or 3
                // are left unchanged and the method returns false.
                switch (*p & 3)
                {
                    case 0: // 修改当前字为分隔符
                        *p = 1;
                        return true;
                    case 1: // 修改分隔符为当前字
                        *p = 0;
                        return true;
                }
                return false;
            }
            return false;
        }

        // 设置用户所提供的信息
        public unsafe void SetLetterInfo(Int32 Index, Byte[] InfoArray)
        {
            // Rejects null or empty input and any write past the last letter, counting the array
            // in whole letters. For 10 letters, Index 8 with 6 bytes passes (2 + 8 = 10), while 9
            // bytes fail.
            if (InfoArray == null || InfoArray.Length == 0 || Index < 0 || InfoArray.LongLength / 3 + Index > MyLetterLength)
            {
                return;
            }

            // The byte address is built from an Int64 base because info entries are three bytes
            // each, not pointer-sized.
            IntPtr b = (IntPtr)(Index * 3 + (Int64)(pLetterInfo));
            System.Runtime.InteropServices.Marshal.Copy(InfoArray, 0, b, InfoArray.Length);
            return;
        }

        public unsafe void SetLetterInfo(Byte[] InfoArray)
        {
            {
                // Replaces the whole info block. The old block is freed first, so on null or empty
                // input pLetterInfo stays null.
                Byte* p = pLetterInfo;
                if (p != null)
                {
                    Module1.free(p);
                    pLetterInfo = null;
                }
            }

            // The array is copied as is and MyLetterLength is not changed, so it should hold
            // exactly three bytes for each letter already counted.
            if (InfoArray != null && InfoArray.Length > 0)
            {
                Byte* pInfo = (Byte*)Module1.malloc((UInt32)(InfoArray.Length));
                pLetterInfo = pInfo;

                IntPtr b = (IntPtr)(pInfo);
                System.Runtime.InteropServices.Marshal.Copy(InfoArray, 0, b, InfoArray.Length);
            }
        }

        // 设置宽高
        public unsafe void SetLetterSize(Int32 Index, Int16[] SizeArray)
        {
            // The same whole-letter bound as the info overload, with three Int16 per letter: for
            // 10 letters, Index 9 with 3 values passes.
            if (SizeArray == null || SizeArray.Length == 0 || Index < 0 || SizeArray.LongLength / 3 + Index > MyLetterLength)
            {
                return;
            }

            // Int16 pointer arithmetic already scales by two bytes, so Index*3 lands on the
            // letter's first size.
            IntPtr b = (IntPtr)(pLetterSize + Index * 3);
            System.Runtime.InteropServices.Marshal.Copy(SizeArray, 0, b, SizeArray.Length);
            return;
        }
        public unsafe void SetLetterSize(Int16[] SizeArray)
        {
            {
                // Replaces the size block. As in the info overload, MyLetterLength is unchanged
                // and the array should hold three values per letter.
                Int16* p = pLetterSize;
                if (p != null)
                {
                    Module1.free(p);
                    pLetterSize = null;
                }
            }

            if (SizeArray != null && SizeArray.Length > 0)
            {
                // The byte count is the element count shifted left by one, two bytes per Int16.
                Int16* pSize = (Int16*)(Module1.malloc((UInt32)(SizeArray.Length << 1)));
                pLetterSize = pSize;

                IntPtr b = (IntPtr)(pSize);
                System.Runtime.InteropServices.Marshal.Copy(SizeArray, 0, b, SizeArray.Length);
            }
        }

        // 选择
        public void SetSelect(Int32 Index, Int32 Count)
        {
            // A count of zero or less clears the selection.
            if (Count <= 0)
            {
                MySelectIndex = 0;
                MySelectCount = 0;
            }
            else
            {
                // A negative start is moved to 0 but the count drops by only one, whatever the
                // start was.
                if (Index < 0)
                {
                    Index = 0;
                    Count = Count - 1;
                }

                Int64 MyLetterLength = this.MyLetterLength;

                // The count is capped at the text length, then the start is pulled back so the
                // range ends at the text's end. For 10 letters, (8, 5) becomes (5, 5).
                if (Count > MyLetterLength)
                {
                    Count = (Int32)(MyLetterLength);
                }

                if (Index + Count > MyLetterLength)
                {
                    Index = (Int32)(MyLetterLength - Count);
                }

                MySelectIndex = Index;
                MySelectCount = Count;
            }
        }

        // 规范化选择范围，除去开始和结尾的分隔符
        // 允许开始于分隔符，末尾于非分行符
        public unsafe Boolean SetSelectNormalize()
        {
            Int32 Count = MySelectCount;
            if (Count == 0)
            {
                return false;
            }

            Int32 Index = MySelectIndex;

            Byte* p = pLetterInfo;
            // Drops a leading letter flagged 7 and a trailing letter flagged 3. For index 4, count
            // 3 with letter 4 = 7 and letter 6 = 3, the result is index 5, count 1.
            if (*(Byte*)(p + Index * 3) == 7)
            {
                MySelectIndex = Index + 1;
                MySelectCount = Count - 1;
            }

            Count = MySelectCount;

            // Reads the last letter of the range that remains after the leading trim.
            if (*(Byte*)(p + (MySelectIndex + Count) * 3 - 3) == 3)
            {
                MySelectCount = Count - 1;
            }

            return (MySelectCount != 0) ? true : false;
        }

        // 定位到指定范围
        public unsafe Boolean SetSelectWord(Int32 Index)
        {
            Int64 Length = MyLetterLength;
            if (Length == 0)
            {
                return false;
            }

            if (Index < 0)
            {
                Index = 0;
            }

            if (Index >= Length)
            {
                Index = (Int32)(Length - 1);
            }

            Byte* pInfo = pLetterInfo;
            Byte* pInfoS = pInfo;
            Byte* pInfoE = pInfo + (Length * 3L);

            Byte* pStart = (Byte*)(pInfo + (Index * 3));
            Byte* p = pStart;
            Int32 Start = Index;

            // Walks back from Index until a letter whose low two bits are 2 or 3, then starts one
            // letter after it. The walk stops before testing letter 0, so it falls back to start
            // 0.
            for (; p > pInfoS; p = p - 3, Start = Start - 1)
            {
                if (((*p) & 3) > 1)
                {
                    Start = Start + 1;
                    break;
                }
            }

            if (Start < 0)
            {
                Start = 0;
            }

            // Walks forward from Index to the next letter whose low bits are 2 or 3, or to the
            // end. Example: flags [0,0,3,0,0,0,7,0] and Index 4 give Start 3 and Next 6, selecting
            // 3 letters.
            p = pStart;
            Int32 Next = Index;

            if (p < pInfoE)
            {
                for (; p < pInfoE; p = p + 3, Next = Next + 1)
                {
                    if (((*p) & 3) > 1)
                    {
                        break;
                    }
                }
            }

            if (Next > Length)
            {
                Next = (Int32)(Length);
            }


            // When Index itself is a boundary letter, Start is Index+1 and Next is Index, so the
            // method returns false and keeps the old selection.
            if (Next > Start)
            { // 有效
                MySelectIndex = Start;
                MySelectCount = Next - Start;
                return true;
            }
            return false;
        }

        // 定位到所在行 判断的是分隔符然后查找最近的换行符
        public unsafe Boolean SetSelectLine(Int32 Index)
        {
            Int64 Length = MyLetterLength;
            if (Length == 0)
            {
                return false;
            }

            if (Index < 0)
            {
                Index = 0;
            }

            if (Index >= Length)
            {
                Index = (Int32)(Length - 1);
            }

            Byte* pInfo = pLetterInfo;
            Byte* pInfoS = pInfo;
            Byte* pInfoE = pInfo + (Length * 3L);

            Byte* pStart = (Byte*)(pInfo + (Index * 3));
            Byte* p = pStart;
            Int32 Start = Index;

            // The same scan as SetSelectWord, but only low bits equal to 3 stop it (which includes
            // 7). Letters whose low bits are 2 stay inside the line.
            for (; p > pInfoS; p = p - 3, Start = Start - 1)
            {
                if (((*p) & 3) == 3)
                {
                    Start = Start + 1;
                    break;
                }
            }

            if (Start < 0)
            {
                Start = 0;
            }

            p = pStart;
            Int32 Next = Index;

            if (p < pInfoE)
            {
                for (; p < pInfoE; p = p + 3, Next = Next + 1)
                {
                    if (((*p) & 3) == 3)
                    {
                        break;
                    }
                }
            }

            if (Next > Length)
            {
                Next = (Int32)(Length);
            }

            if (Next > Start)
            { // 有效
                MySelectIndex = Start;
                MySelectCount = Next - Start;
                return true;
            }
            return false;
        }

        // 字符录入
        // 插入分隔符插入
        public unsafe void InsertSeparator(Int32 Index)
        {
            if (Index >= 0 && Index < MyLetterLength)
            {
                Byte* p = (Byte*)(pLetterInfo + (Index * 3));
                Byte Info = *p;

                // Unlike SetCaretSeparator, this changes bits instead of replacing the byte. Case
                // 0 sets bit 0, and case 1 masks with 0xF4, which clears bits 0, 1 and 3 and keeps
                // the rest; other values are untouched.
                switch (Info & 3)
                {
                    case 0: // 修改当前字为分隔符
                        *p = (Byte)(Info | 1);
                        break;
                    case 1: // 修改当前字为普通字
                        *p = (Byte)(Info & 0xF4);
                        break;
                }

            }
        }

        // 删除范围
        public void DeleteCaretSelectLetter()
        {
            Int32 Count = MySelectCount;

            if (Count != 0)
            {
                // Moves the tail over the selection while MyLetterLength still holds the old
                // count, which the move size depends on.
                RemoveLetterMemory(MySelectIndex, Count);

                MyLetterLength = MyLetterLength - MySelectCount;

                // Places the caret on the letter before the removed range (or -1) through
                // SetCaretIndex, which also refreshes the caret font and color from that letter.
                SetCaretIndex(MySelectIndex - 1);
                MySelectIndex = 0;
                MySelectCount = 0;
            }
        }
        // 删除光标位置，如果当前为换行符，则删除当前的换行符和上一个字符
        public unsafe void DeleteCaretLetter()
        {
            Int64 Index = MyCaretIndex;

            if (Index >= 0)
            {
                // A letter flagged 7 is removed together with the letter before it, and the caret
                // goes back by two.
                if (*(Byte*)(pLetterInfo + (Index * 3)) == 7)
                { // 是换行符
                    RemoveLetterMemory(Index - 1, 2L);
                    MyCaretIndex = MyCaretIndex - 2;
                    MyLetterLength = MyLetterLength - 2;
                }
                else
                {
                    RemoveLetterMemory(Index, 1L);
                    MyCaretIndex = MyCaretIndex - 1;
                    MyLetterLength = MyLetterLength - 1;
                }
            }
        }

        // 删除范围
        public void DeleteLetter(Int32 Index, Int32 Count)
        {
            // Applies no range checks; Index and Count must describe letters inside the text.
            Int64 b = Count;
            RemoveLetterMemory(Index, b);
            MyLetterLength = MyLetterLength - b;
        }

        public unsafe void RemoveSeparator()
        {
            if (MyUseSeparator)
            {
                // Turns separators off and resets every letter whose low bits are 1 to a plain 0
                // flag; letters flagged 3 or 7 are kept.
                MyUseSeparator = false;
                Int64 Length = MyLetterLength;

                if (Length != 0)
                {
                    Byte* i = pLetterInfo;
                    Byte* p = i;
                    Byte* e = i + (Length * 3L);

                    for (; p < e; p = p + 3)
                    {
                        if (((*p) & 3) == 1)
                        {
                            *p = 0;
                        }
                    }
                }
            }
        }

        public unsafe void ChangedColor(Int32 ColorIndex, Int32 Index, Int32 Count)
        {
            if ((UInt32)(ColorIndex) > 255U)
            {
                return;
            }

            Byte* p, Start, End;
            Byte Color = (Byte)(ColorIndex);

            Start = pLetterInfo;
            // Starts at byte 2 of the first letter, the color slot, and steps three bytes per
            // letter to overwrite Count colors.
            p = Start + (Index * 3) + 2;
            End = Start + ((Index + Count) * 3L) + 2;

            for (; p < End; p = p + 3)
            {
                *p = Color;
            }
        }

        // 查找指定范围
        public unsafe Int32 FindFont(Int32 FontIndex, Int32 Index, ref Int32 Count)
        {
            Int64 Length;

            // Returns -1 for a slot outside 0..255 or a start outside the text, leaving Count
            // unchanged.
            if ((UInt32)(FontIndex) > 255U || Index < 0 || Index >= (Length = MyLetterLength))
            {
                return -1;
            }

            Byte* p = (Byte*)(Index * 3 + 1 + pLetterInfo);
            Int32 End = (int)(Length);
            Int32 Start = Index;

            if (Index < End)
            { // 查找开始
                // Finds the first letter at or after Index whose font slot equals FontIndex, and
                // returns -1 when none does.
                for (; Start < End; Start = Start + 1)
                {
                    if (*p == FontIndex)
                    {
                        break;
                    }
                    p = p + 3;
                }
                if (Start == End)
                {
                    return -1;
                }
            }

            Int32 Next;

            Next = End;
            Index = Start;

            if (Start < End)
            { // 查找尾
                // Then counts how many following letters share that slot. For font slots
                // [1,2,2,1], FindFont(2, 0, ref c) returns 1 with c = 2.
                for (; Index < End; Index = Index + 1)
                {
                    if (*p != FontIndex)
                    {
                        break;
                    }
                    p = p + 3;
                }
                Next = Index;
            }

            // Count is set by reference; the return value is the run's first letter.
            Count = Next - Start;

            return Start;
        }
        public unsafe Int32 FindColor(Int32 ColorIndex, Int32 Index, ref Int32 Count)
        {
            Int64 Length;

            if ((UInt32)(ColorIndex) > 255U || Index < 0 || Index >= (Length = MyLetterLength))
            {
                return -1;
            }

            // The same search as FindFont, reading the color byte at offset 2 instead of the font
            // byte.
            Byte* p = (Byte*)(Index * 3 + 2 + pLetterInfo);
            Int32 End = (int)(Length);
            Int32 Start = Index;

            if (Index < End)
            { // 查找开始
                for (; Start < End; Start = Start + 1)
                {
                    if (*p == ColorIndex)
                    {
                        break;
                    }
                    p = p + 3;
                }
                if (Start == End)
                {
                    return -1;
                }
            }

            Int32 Next;

            Next = End;
            Index = Start;

            if (Start < End)
            { // 查找尾
                for (; Index < End; Index = Index + 1)
                {
                    if (*p != ColorIndex)
                    {
                        break;
                    }
                    p = p + 3;
                }
                Next = Index;
            }

            Count = Next - Start;

            return Start;
        }

        // 其他操作
        public unsafe Int32 GetWordMaxWidth()
        {
            Int64 Length = MyLetterLength;

            Int32 MaxWidth = 0;
            Int32 CurrentWidth = 0;
            Int32 Width = 0;

            if (Length == 0)
            {
                return MaxWidth;
            }

            Byte* pInfo = pLetterInfo,
                  p = pInfo,
                  e = pInfo + (Length * 3);

            Int16* pSize = pLetterSize;

            // Last holds the low-bit flag of the current run; 0xFFFF means no run of plain letters
            // is open.
            UInt16 Last = 0xFFFF, Info;

            for (; p < e; p = p + 3, pSize = pSize + 3)
            {
                Width = pSize[0] + pSize[1] + pSize[2];
                Info = (UInt16)((*p) & 3);

                // A change of flag closes the running width into MaxWidth. A plain letter after
                // anything else opens a new run.
                if (Last != Info)
                {
                    switch (Info)
                    {
                        case 0:
                            Last = Info;
                            break;
                        // A letter flagged 1 adds its own width to the run before closing it.
                        // Widths 5,5 followed by a flag-1 letter of width 3 close a run of 13.
                        case 1:
                            Last = 0xFFFF;
                            CurrentWidth = CurrentWidth + Width;
                            Width = 0;
                            break;
                        // A letter whose low bits are 2 or 3 closes the previous run and counts
                        // alone as a one-letter run.
                        default:
                            Last = 0xFFFF;
                            break;
                    }

                    if (MaxWidth < CurrentWidth)
                    {
                        MaxWidth = CurrentWidth;
                    }
                    CurrentWidth = 0;
                }

                CurrentWidth = CurrentWidth + Width;
            }

            // Closes the last run; in the example, a later run of 5 and a flag-3 letter of width 2
            // leave the maximum at 13.
            if (MaxWidth < CurrentWidth)
            {
                MaxWidth = CurrentWidth;
            }

            return MaxWidth;
        }

        // 获得当前的行宽
        public unsafe Int32 GetTextLineWidth()
        {
            Int64 MyLetterLength = this.MyLetterLength;
            if (MyLetterLength == 0)
            {
                return 0;
            }

            Int32 Width = 0, StartRight = 0;

            Int16* pSize = pLetterSize, // 起始
                   END = pLetterSize + (MyLetterLength * 3L), // 截至+1
                   p = pSize; // 当前
 
            Int32 Result = 0;

            if (p < END)
            {
                // END minus start is three times the letter count, so (3L+2)/3 equals L. Two
                // letters or more use the paired loop, which adds into two separate sums.
                if ((END - pSize + 2) / 3 >= 2) // 长度大于 2 则展开到循环以加速
                {
                    Int16* END2 = END - 3;
                    for (; p < END2; p = p + 6)
                    {
                        Width = p[1] + p[2] + p[0] + Width;
                        StartRight = p[4] + p[5] + p[3] + StartRight;
                    }
                }

                // One letter may remain after the pairs. With 3 letters the loop covers letters 0
                // and 1 and this adds letter 2, so three letters of width 4 give 12.
                if (p < END)
                {
                    Result = *(Int16*)((Int64)(p) + 2) + *(Int16*)((Int64)(p) + 4) + *p;
                }

                Result = StartRight + Width + Result;
            }

            return Result;
        }

        // 字符串相关
        public unsafe String GetLetterString(Int32 Index, Int32 Count)
        {
            // Copies Count chars starting at letter Index into a new managed string.
            return new String(pLetter, Index, Count);
        }

        public unsafe String GetLetterString()
        {
            return new String(pLetter, 0, (int)(MyLetterLength));
        }

        public unsafe Byte[] GetLetterInfo(Int32 Index, Int32 Count)
        {
            Byte[] Info;

            // Three info bytes per letter, so Count letters give Count*3 bytes.
            Int32 Count2 = Count * 3; // sizeof(TLetterArray) = 3
            Info = new Byte[Count2];

            IntPtr b1 = (IntPtr)(Index * 3 + (Int64)(pLetterInfo));
            System.Runtime.InteropServices.Marshal.Copy(b1, Info, 0, Count2);

            return Info;
        }

        public unsafe Byte[] GetLetterInfo()
        {
            Byte[] Info = new Byte[MyLetterLength * 3]; // sizeof(TLetterArray) = 3
            IntPtr a1 = (IntPtr)(pLetterInfo);
            System.Runtime.InteropServices.Marshal.Copy(a1, Info, 0, Info.Length);
            return Info;
        }

        public unsafe Int16[] GetLetterSize(Int32 Index, Int32 Count)
        {
            Int16[] Size;

            // Three Int16, six bytes per letter, so the element count is Count*3 while the source
            // offset below uses Index*6 bytes.
            Int32 Count2 = Count * 3; // sizeof(TLetterSizeArray) = 6
            Size = new Int16[Count2];

            IntPtr b1 = (IntPtr)(Index * 6 + (Int64)(pLetterSize));
            System.Runtime.InteropServices.Marshal.Copy(b1, Size, 0, Count2);


            return Size;
        }

        public unsafe Int16[] GetLetterSize()
        {
            Int16[] Size = new Int16[MyLetterLength * 3]; // sizeof(TLetterSizeArray) = 6
            IntPtr a1 = (IntPtr)(pLetterSize);
            System.Runtime.InteropServices.Marshal.Copy(a1, Size, 0, Size.Length);
            return Size;
        }


        public unsafe Byte[] GetLetterSizeToByteArray(Int32 Index, Int32 Count)
        {
            Byte[] Size;

            // The same six bytes per letter as GetLetterSize, returned as raw bytes.
            Int32 Count2 = Count * 6; // sizeof(TLetterSizeArray) = 6
            Size = new Byte[Count2];

            IntPtr b1 = (IntPtr)(Index * 6 + (Int64)(pLetterSize));
            System.Runtime.InteropServices.Marshal.Copy(b1, Size, 0, Count2);


            return Size;
        }


        // 选择的范围
        public unsafe TDIndexCount GetSelectNormalize()
        {
            // Applies the same leading-7 and trailing-3 trim as SetSelectNormalize, but only
            // returns the result and leaves the selection fields unchanged.
            Int32 Count = MySelectCount, Index = MySelectIndex;

            if (Count == 0)
            {
                return new TDIndexCount();
            }

            Byte* p = pLetterInfo;
            if (*(Byte*)(p + Index * 3) == 7)
            {
                Index = Index + 1;
                Count = Count - 1;
            }

            if (*(Byte*)(p + (Index + Count) * 3 - 3) == 3)
            {
                Count = Count - 1;
            }

            // An empty result is returned as a default TDIndexCount rather than a zero count.
            if (Count == 0)
            {
                return new TDIndexCount();
            }

            return new TDIndexCount(Index, Count);
        }

        // 生成
        public unsafe Boolean MakeSortSeparatorSize(Int32 FontIndex, Int16[] SizeArray, Int32 Index)
        {
            if (!MyUseSeparator)
            {
                return false;
            }

            if (SizeArray != null)
            {
                Int32 Len = SizeArray.Length;

                if (Len != 0)
                {
                    if ((UInt32)(FontIndex) <= 255U)
                    {
                        // Turns the letter index into an element index, three sizes per letter.
                        // Index 4 writes elements 12 to 14 and needs an array of at least 15.
                        Index = Index + Index + Index;

                        if (Index + 3 > Len)
                        {
                            return false;
                        }

                        // Six bytes per font slot in pSeparatorSize, matching the three Int16
                        // written by SetSeparatorSize.
                        Int16* p = (Int16*)(FontIndex * 6 + (Int64)(pSeparatorSize));

                        SizeArray[Index] = *p;
                        SizeArray[Index + 1] = p[1];
                        SizeArray[Index + 2] = p[2];
                        return true;
                    }
                }
            }

            return false;
        }

        // 释放整个临时内存
        public unsafe void ReleaseIndexMemory()
        {
            // Frees only pIndex; the text, info and size blocks stay.
            Char* p = pIndex;
            if (p != null)
            {
                Module1.free(pIndex);
                pIndex = (Char*)(0);
            }
        }


        #region IDisposable 成员

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(Boolean disposing)
        {
            // Both branches call Release, so the native blocks and device context are freed
            // whether disposal or finalization reaches here.
            if (disposing)
            {
                Release();
            }
            else
            {
                Release();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After explicit disposal the finalizer is not needed, since Release has already run.
            GC.SuppressFinalize(this);
        }
        #endregion

        // Width of the separator letter in the font of one slot, measured through the font the
        // slot's handle stands for.
        private unsafe void SetSeparatorSize(Int32 Index)
        {
            System.Drawing.Font Font = Module1.GetFontHandle((HFONT__*)*(pFont + Index));
            Int16 Size = 0;
            // When the handle maps to no managed font, the measured size stays 0.
            if (Font != null)
            {
                // A 1x1 bitmap gives a Graphics object for measuring only. GenericTypographic
                // leaves out layout padding, and the width is rounded up to whole units.
                using (System.Drawing.Bitmap Image = new System.Drawing.Bitmap(1, 1))
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(Image))
                {
                    Size = (Int16)Math.Ceiling(g.MeasureString(MySeparator.ToString(), Font, System.Drawing.PointF.Empty, System.Drawing.StringFormat.GenericTypographic).Width);
                }
            }
            // Three sizes a slot, as MakeSortSeparatorSize reads them; their sum is the width.
            Int16* p = pSeparatorSize + Index * 3;
            p[0] = 0;
            p[1] = Size;
            p[2] = 0;
        }

        // Moves the letters after the range down over it in the three letter blocks (char, 3 info
        // bytes, 3 sizes); the callers lower MyLetterLength themselves.
        private unsafe void RemoveLetterMemory(Int64 Index, Int64 Count)
        {
            // Computed from the old MyLetterLength. For 10 letters, Index 3 and Count 2 move 5
            // letters. A range that reaches the end leaves nothing to move.
            Int64 Move = MyLetterLength - Index - Count;
            if (Move <= 0)
            {
                return;
            }
            // memmove, not a plain copy, because source and target overlap. Each block scales by
            // its own entry size: 2, 3 and 6 bytes per letter.
            Module1.memmove(pLetter + Index, pLetter + Index + Count, (UInt64)(Move * 2));
            Module1.memmove(pLetterInfo + Index * 3, pLetterInfo + (Index + Count) * 3, (UInt64)(Move * 3));
            Module1.memmove(pLetterSize + Index * 3, pLetterSize + (Index + Count) * 3, (UInt64)(Move * 6));
        }
    }
}
