using System;
using System.Collections.Generic;

namespace EvreRa
{
    /// <summary>
    /// One font of an EvreRaTextLetter: its native record, its glyphs and its em-unit metrics.
    /// </summary>
    public unsafe class EvreRaTextLetterFont
    {
        internal _TDFONTHEADER* pHeader;
        internal EvreRaFont MyFont;
        internal EvreRaFont MyDisplayFont;
        internal EvreRaTextLetterFontFlags MyFlags;
        internal List<EvreRaTextLetterValue> MyLetterList;
        internal int MyLetterIndex;
        internal EvreRaTextLetterValue MySeparatorLetter;
        internal double MydSize;
        // The font at MydSize pixels, for advance widths in document units.
        internal System.Drawing.Font MyMeasureFont;
        internal int MyEmSize;
        internal int MyEmAscent;
        internal int MyEmDescent;
        internal int MyEmUnderlineSize;
        internal int MyEmUnderlineY;
        internal int MyEmStrikeoutSize;
        internal int MyEmStrikeoutY;
    }

    /// <summary>
    /// One colour of an EvreRaTextLetter.
    /// </summary>
    public unsafe class EvreRaTextLetterColor
    {
        internal _TDCOLORHEADER* pHeader;
        internal EvreRaTextLetterColorFlags MyFlags;

        public uint Color
        {
            get { return pHeader->Color; }
        }
    }

    /// <summary>
    /// One glyph of an EvreRaTextLetterFont.
    /// </summary>
    public unsafe class EvreRaTextLetterValue
    {
        internal _TDLETTERHEADER* pHeader;
        internal EvreRaTextLetterValueFlags MyFlags;
    }

    /// <summary>
    /// One undo step of an EvreRaTextLetter.
    /// </summary>
    public class EvreRaTextLetterRestore
    {
        internal EvreRaTextLetterRestoreType MyType;
        internal int MyIndex;
        internal int MyCount;
        internal long MySize;
        internal EvreRaFont MyFont;
        internal uint MyColor;
        internal char MyLetter;
        internal char[] MyLetterArray;
        internal byte MyLetterTypeID;
        internal byte[] MyLetterTypeIDArray;
        internal byte[] MyFontIDArray;
        internal byte[] MyColorIDArray;
        internal EvreRaFont[] MyFontArray;
        internal uint[] MyColorArray;

        public EvreRaTextLetterRestore()
        {
        }

        public EvreRaTextLetterRestore(EvreRaTextLetterRestoreType Type, int Index, int Count)
        {
            MyType = Type;
            MyIndex = Index;
            MyCount = Count;
        }

        // The readers' names for the arrays the writers set.
        public EvreRaFont[] FontArray
        {
            get { return MyFontArray; }
        }

        public uint[] ColorArray
        {
            get { return MyColorArray; }
        }

        public byte[] LetterTypeIDArray
        {
            get { return MyLetterTypeIDArray; }
        }

        /// <summary>
        /// Counts the bytes this step holds (the record and its arrays), keeps it in MySize and
        /// returns it.
        /// </summary>
        internal long UpdateMemorySize()
        {
            long Size = 64;
            if (MyLetterArray != null) Size += MyLetterArray.LongLength * 2;
            if (MyLetterTypeIDArray != null) Size += MyLetterTypeIDArray.LongLength;
            if (MyFontIDArray != null) Size += MyFontIDArray.LongLength;
            if (MyColorIDArray != null) Size += MyColorIDArray.LongLength;
            if (MyFontArray != null) Size += MyFontArray.LongLength * IntPtr.Size;
            if (MyColorArray != null) Size += MyColorArray.LongLength * 4;
            MySize = Size;
            return Size;
        }
    }

    /// <summary>
    /// The letters of an EvreRaTextLetter taken out by GetMemory (the native info records) or
    /// GetMemoryCompress (packed ID arrays), with the fonts and colours they name.
    /// </summary>
    public unsafe class EvreRaTextLetterMemory
    {
        public int LetterCount;
        public EvreRaFont[] FontArray;
        public char[][] FontLetterArray;
        public uint[] ColorArray;
        public byte[] FontIDArray;
        public byte[] ColorIDArray;
        public byte[] LetterTypeIDArray;
        public byte[] LetterIDArray;
        internal _TDINFOHEADER* pInfo;
        internal uint MyMemorySize;
        // Set when pInfo was handed over and is freed with this object.
        internal bool MyOwnerMemory;

        ~EvreRaTextLetterMemory()
        {
            if (MyOwnerMemory && pInfo != null)
            {
                Module1.free(pInfo);
                pInfo = null;
            }
        }
    }
}
