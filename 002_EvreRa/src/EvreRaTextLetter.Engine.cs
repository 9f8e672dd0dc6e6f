/*
 * Stores a styled text as an array of 5-byte letter records, each holding a glyph ID, font ID,
 * colour ID and mark. The records sit over native tables of 256 font records and 256 colour
 * records, and a record's position in its table is its ID. Inserting letters and changing fonts
 * both end in the same chain: glyph, font and colour IDs are compacted so used entries come first,
 * words are cut by the marks, rows are built from the words at the text width, and then the caret
 * and selection follow. Font and glyph records live in malloc'd blocks that the managed items
 * point into, so whenever a table moves or is reordered, those items are repointed. Glyph widths
 * are measured with System.Drawing at document size, and glyph images are rendered at display size
 * and kept as 8-bit coverage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace EvreRa
{
    // The layout and editing engine: font, colour and glyph tables, letter records, words, rows,
    // caret, selection and undo records. Lengths are in document units; glyph images, caret and
    // display sizes are in display pixels (document units times MyZoomFactor).
    public partial class EvreRaTextLetter
    {
        /// <summary>
        /// This format is shared by measuring and rendering so that widths and images agree. The
        /// typographic base adds no padding, MeasureTrailingSpaces makes a lone space measure its
        /// own width rather than nothing, and NoWrap keeps a single glyph on one line.
        /// </summary>
        private static readonly StringFormat MyMeasureFormat = MakeMeasureFormat();

        private static StringFormat MakeMeasureFormat()
        {
            StringFormat Format = (StringFormat)StringFormat.GenericTypographic.Clone();
            Format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            return Format;
        }

        // Reset
        private unsafe void Reset()
        {
            this.Release();
            // Font and colour IDs are bytes, so both tables are made for 256 entries at once and
            // their records never move in memory.
            this.pFont = (_TDFONTHEADER*)EvreRa.Module1.malloc((UInt32)(256 * sizeof(_TDFONTHEADER)));
            this.pColor = (_TDCOLORHEADER*)EvreRa.Module1.malloc((UInt32)(256 * sizeof(_TDCOLORHEADER)));
            // The colour table is zeroed byte by byte, so every colour's use count starts at zero.
            // Font records are instead set to default one at a time by CreateFontItem when a slot
            // is taken.
            for (Byte* p = (Byte*)this.pColor, e = p + 256 * sizeof(_TDCOLORHEADER); p < e; ++p)
            {
                *p = 0;
            }
            this.MyFontList = new List<EvreRaTextLetterFont>();
            this.MyColorList = new List<EvreRaTextLetterColor>();
            this.MyRestoreList = new List<EvreRaTextLetterRestore>();
            this.MyUseRestore = true;
            // The undo limit starts at 1500 steps, with the step index and memory size starting
            // empty.
            this.MyRestoreCountMax = 1500;
            this.MyRestoreIndex = 0;
            this.MyRestoreMemorySize = 0;
            this.MyInfoCount = 0;
            this.MyInfoCountMemory = 0;
            // The *Extra values are the slack added whenever a table grows: 1024 letter records,
            // 256 words or 64 rows beyond what is needed at that moment.
            this.MyInfoCountExtra = 1024;
            this.MyWordCount = 0;
            this.MyWordCountMemory = 0;
            this.MyWordCountExtra = 256;
            this.MyRowCount = 0;
            this.MyRowCountMemory = 0;
            this.MyRowCountExtra = 64;
            this.MyFontCount = 0;
            this.MyColorCount = 0;
            // The caret index names the letter just before the caret, so -1 puts the caret ahead
            // of the first letter; UpdateCaretX then sums no widths.
            this.MyCaretIndex = -1;
            this.MyCaretFontID = 0;
            this.MyCaretColorID = 0;
            this.MySelectIndex = 0;
            this.MySelectCount = 0;
            this.MyMouseDown = false;
            this.MyMouseSelect = false;
            this.MyFontColorEmpty = true;
            // The zoom factor scales document units to display pixels. The document factor scales
            // a font's pixel size into document units in CreateFontItem.
            this.MyZoomFactor = 1.0;
            this.MyDocumentFactor = 1.0;
            this.MyWordMaxWidth = 0;
            this.MyDisplayWidth = 0;
            this.MyDisplayHeight = 0;
            this.MyBorderSize = 0;
            this.MyCaretWidth = 1;
            this.MyLineSize = 1;
            this.MyShowCaret = true;
            // Colours are ARGB with alpha in the top byte, and all of these defaults are opaque.
            this.MySelectTextColor = 0xFFFFFFFF;
            this.MySelectBackColor = 0xFF3399FF;
            this.MySelectHighlightColor = 0xFFCCE8FF;
            this.MyLineColor = 0xFFC0C0C0;
            this.MyMessageSecond = 15;
            this.MyMessageCount = 0;
            this.MyMessageTime = EvreRa.Module1.GetTickCount64();
            this.MyFlags = EvreRaTextLetterFlags.Nothing;
        }

        // A block of NewBytes holding the first OldBytes of the old block, which is freed.
        private static unsafe void* GrowMemory(void* pOld, Int64 OldBytes, Int64 NewBytes)
        {
            // The old block is freed only after a new one was obtained, so on failure null comes
            // back and the caller still owns pOld. Buffer.MemoryCopy takes the destination size
            // before the byte count, so OldBytes bytes are copied into room for NewBytes, and
            // OldBytes must not exceed NewBytes. Callers that rebuild a whole table pass 0 and
            // copy nothing.
            void* pNew = EvreRa.Module1.malloc((UInt32)NewBytes);
            if (pNew != null && pOld != null)
            {
                Buffer.MemoryCopy(pOld, pNew, NewBytes, OldBytes);
            }
            if (pNew != null)
            {
                EvreRa.Module1.free(pOld);
            }
            return pNew;
        }

        // Room for Count more letter records.
        private unsafe Boolean MakeInfoMemory(Int32 Count)
        {
            // The block grows only when the used records plus the requested ones pass the
            // capacity, and it then adds MyInfoCountExtra spare records. With 10 records in use, 3
            // wanted and room for 0, the block becomes 10 + 3 + 1024 = 1037 records.
            if (this.MyInfoCount + Count > this.MyInfoCountMemory)
            {
                Int32 Memory = this.MyInfoCount + Count + this.MyInfoCountExtra;
                // Letter records are 5 bytes each, so counts are scaled by 5, and only the
                // MyInfoCount records in use are copied.
                _TDINFOHEADER* p = (_TDINFOHEADER*)GrowMemory(this.pInfo, this.MyInfoCount * 5L, Memory * 5L);
                // On failure, pInfo and its capacity stay as they were and only the ErrorMemory
                // flag is raised, so the caller can stop without losing text.
                if (p == null)
                {
                    this.MyFlags |= EvreRaTextLetterFlags.ErrorMemory;
                    return false;
                }
                this.pInfo = p;
                this.MyInfoCountMemory = Memory;
            }
            return true;
        }

        // Items
        private unsafe EvreRaTextLetterFont CreateFontItem(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseUpdate,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            EvreRaFont Font)
        {
            // The new font takes the slot right after the listed ones, so its ID equals its list
            // position, the same match that SetOrder keeps when fonts are reordered later.
            Int32 Index = this.MyFontList.Count;
            _TDFONTHEADER* pFontItem = this.pFont + Index;
            *pFontItem = default(_TDFONTHEADER);
            pFontItem->ID = (Byte)Index;
            // Char code to glyph ID, all 0xFFFF (none) at first.
            pFontItem->CharUsed = (UInt16*)EvreRa.Module1.malloc(65536 * 2);
            // The 65536 UInt16 entries, one per Char, are filled 8 bytes at a time. The 16384
            // UInt64 writes of all ones set every entry to 0xFFFF, the value GetLetterID reads as
            // no glyph yet.
            for (UInt64* p = (UInt64*)pFontItem->CharUsed, e = p + 16384; p < e; ++p)
            {
                *p = UInt64.MaxValue;
            }
            // The glyph table starts with room for 16 records, and CreateLetterItem doubles it
            // whenever it is full.
            pFontItem->LetterCountMemory = 16;
            pFontItem->pLetter = (_TDLETTERHEADER*)EvreRa.Module1.malloc((UInt32)(16 * sizeof(_TDLETTERHEADER)));
            EvreRaTextLetterFont FontItem = new EvreRaTextLetterFont();
            FontItem.pHeader = pFontItem;
            FontItem.MyFont = Font;
            FontItem.MyLetterList = new List<EvreRaTextLetterValue>();
            FontItem.MyFlags = EvreRaTextLetterFontFlags.FontAdd;
            // Em-unit metrics of the family. System.Drawing has no underline or strikeout
            // metrics, so the usual TrueType proportions are taken (Y above the base line).
            FontFamily Family = Font.Family;
            FontStyle Style = Font.Style;
            FontItem.MyEmSize = Family.GetEmHeight(Style);
            FontItem.MyEmAscent = Family.GetCellAscent(Style);
            FontItem.MyEmDescent = Family.GetCellDescent(Style);
            if (Font.Underline)
            {
                // These metrics are design units of the family for this style. With an em of 2048
                // units, the underline is 146 thick at 204 below the base line, and the strikeout
                // sits 614 above it.
                FontItem.MyEmUnderlineSize = Math.Max(1, FontItem.MyEmSize / 14);
                FontItem.MyEmUnderlineY = -FontItem.MyEmSize / 10;
            }
            if (Font.Strikeout)
            {
                FontItem.MyEmStrikeoutSize = Math.Max(1, FontItem.MyEmSize / 14);
                FontItem.MyEmStrikeoutY = FontItem.MyEmSize * 3 / 10;
            }
            // The pixel size times MyDocumentFactor gives the size in document units. The
            // measuring font is built at that size in pixels, so MeasureString returns document
            // units directly. The measuring font has no underline or strikeout style.
            FontItem.MydSize = EvreRaFont.GetPixelSize(Font.MyFont) * this.MyDocumentFactor;
            FontItem.MyMeasureFont = new Font(Family, (Single)FontItem.MydSize, Style & ~(FontStyle.Underline | FontStyle.Strikeout), GraphicsUnit.Pixel);
            // Document-unit ascent and descent: the caret spans them and the rows take their
            // maxima.
            pFontItem->dSeparatorY = (Double)FontItem.MyEmAscent * FontItem.MydSize / FontItem.MyEmSize;
            pFontItem->dEmSquare = (Double)FontItem.MyEmDescent * FontItem.MydSize / FontItem.MyEmSize;
            // The display font is made before any image is rendered with FontItem.MyDisplayFont
            // below. The separator glyph is the BreakLetter held inside the font record itself,
            // not in the glyph table or CharUsed, so it has no glyph ID and no use count. It still
            // gets a width and an image like any other glyph.
            this.MakeDisplayFont(FontItem);
            EvreRaTextLetterValue Separator = new EvreRaTextLetterValue();
            Separator.pHeader = &pFontItem->BreakLetter;
            Separator.pHeader->CharCode = this.MySeparatorLetter;
            FontItem.MySeparatorLetter = Separator;
            this.MakeCharWidths(FontItem, Separator);
            this.MakeDisplayImage(FontItem, Separator);
            this.MyFontList.Add(FontItem);
            // As with colours, the caret takes the new font.
            this.MyCaretFontID = (Byte)Index;
            this.MyFlags |= EvreRaTextLetterFlags.FontAdd | EvreRaTextLetterFlags.FontIDCaret;
            // The caret font is now the new font, and an empty row takes its height from the caret
            // font. UseUpdate therefore reruns the layout chain at once; without it, the caller
            // has to run that chain.
            if (UseUpdate)
            {
                this.UpdateEmpty();
                this.UpdateBorderSize();
                this.UpdateWordRow();
                this.UpdateCaretLocation();
            }
            // An existing selection is dropped, not kept, when UseSelect is set.
            if (UseSelect && this.MySelectCount > 0)
            {
                this.UpdateSelect(0, 0);
            }
            return FontItem;
        }
        /// <summary>
        /// Appends a glyph record for Letter with Count uses, plus a managed item pointing at it.
        /// It neither measures nor renders the glyph.
        /// </summary>
        private unsafe EvreRaTextLetterValue CreateLetterItem(EvreRaTextLetterFont FontItem, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char Letter, Int32 Count)
        {
            _TDFONTHEADER* pFontItem = FontItem.pHeader;
            Int32 LetterCount = pFontItem->LetterCount;
            // A LetterCount equal to the capacity means the table is full. The table then doubles,
            // for example from 16 records to 32, with GrowMemory copying the 16 in use.
            if (LetterCount == pFontItem->LetterCountMemory)
            {
                // The glyph table moves, so every glyph item is pointed at its new place.
                Int32 Memory = LetterCount * 2;
                pFontItem->pLetter = (_TDLETTERHEADER*)GrowMemory(pFontItem->pLetter, (Int64)LetterCount * sizeof(_TDLETTERHEADER), (Int64)Memory * sizeof(_TDLETTERHEADER));
                pFontItem->LetterCountMemory = Memory;
                for (Int32 I = 0; I < FontItem.MyLetterList.Count; ++I)
                {
                    FontItem.MyLetterList[I].pHeader = pFontItem->pLetter + I;
                }
            }
            // The new glyph's ID is its position in the table. CharUsed maps the character to that
            // ID so that GetLetterID finds it next time.
            _TDLETTERHEADER* pLetter = pFontItem->pLetter + LetterCount;
            *pLetter = default(_TDLETTERHEADER);
            pLetter->CharCode = Letter;
            pLetter->ID = (UInt16)LetterCount;
            pLetter->Count = Count;
            pFontItem->CharUsed[Letter] = (UInt16)LetterCount;
            pFontItem->LetterCount = LetterCount + 1;
            EvreRaTextLetterValue LetterItem = new EvreRaTextLetterValue();
            LetterItem.pHeader = pLetter;
            LetterItem.MyFlags = EvreRaTextLetterValueFlags.LetterAdd;
            FontItem.MyLetterList.Add(LetterItem);
            FontItem.MyFlags |= EvreRaTextLetterFontFlags.LetterAdd;
            this.MyFlags |= EvreRaTextLetterFlags.LetterAdd;
            return LetterItem;
        }
        /// <summary>
        /// A snapshot of letters Index..Index+Count-1 (characters, marks, and the fonts and
        /// colours they use as compact arrays with per-letter IDs), enough to insert them again.
        /// </summary>
        private unsafe EvreRaTextLetterRestore CreateRestoreItem(EvreRaTextLetterRestoreType Type, Int32 Index, Int32 Count)
        {
            EvreRaTextLetterRestore Restore = new EvreRaTextLetterRestore(Type, Index, Count);
            // One 256-byte map, one byte per font or colour ID, serves both passes, so it is
            // cleared before each. Within a pass, the count call and the ID-array call take the
            // same map for the same range.
            Byte* pUsed = stackalloc Byte[256];
            this.ClearUsed(pUsed);
            Restore.MyFontArray = this.CreateFontArray(this.GetFontCount(Index, Count, pUsed), pUsed);
            Restore.MyFontIDArray = this.CreateFontIDArray(Index, Count, pUsed);
            this.ClearUsed(pUsed);
            Restore.MyColorArray = this.CreateColorArray(this.GetColorCount(Index, Count, pUsed), pUsed);
            Restore.MyColorIDArray = this.CreateColorIDArray(Index, Count, pUsed);
            Restore.MyLetterTypeIDArray = this.CreateLetterTypeIDArray(Index, Count);
            // Characters are read back through each record's font and glyph IDs, because a letter
            // record holds no character of its own.
            Char[] LetterArray = new Char[Count];
            for (Int32 I = 0; I < Count; ++I)
            {
                LetterArray[I] = this.GetLetterHeader(Index + I)->CharCode;
            }
            Restore.MyLetterArray = LetterArray;
            return Restore;
        }
        private unsafe void ClearUsed(Byte* pUsed)
        {
            for (Int32 I = 0; I < 256; ++I)
            {
                pUsed[I] = 0;
            }
        }
        private unsafe _TDLETTERHEADER* GetLetterHeader(Int32 Index)
        {
            // Both IDs are positions, so this lookup relies on the tables' current order matching
            // the IDs held in pInfo.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            return this.pFont[pInfoItem->FontID].pLetter + pInfoItem->LetterID;
        }

        // Glyph measuring and rendering
        /// <summary>
        /// The advance width of the glyph in document units, from the font at its document size.
        /// </summary>
        private unsafe void MakeCharWidths(EvreRaTextLetterFont FontItem, EvreRaTextLetterValue LetterItem)
        {
            // The 1x1 bitmap only supplies a Graphics in pixel units to measure with; nothing is
            // drawn on it.
            using (Bitmap Image = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(Image))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                // The measuring font's size is document units taken as pixels, so the width comes
                // out in document units.
                LetterItem.pHeader->dWidth = g.MeasureString(LetterItem.pHeader->CharCode.ToString(), FontItem.MyMeasureFont, PointF.Empty, MyMeasureFormat).Width;
            }
        }
        /// <summary>
        /// Renders the glyph with the display font, black on white, and keeps its inked box as an
        /// 8-bit coverage image (MemAlpha, Width x Height) with LeftX and TopY its offsets from
        /// the pen position and the base line. A blank glyph keeps no image.
        /// </summary>
        private unsafe void MakeDisplayImage(EvreRaTextLetterFont FontItem, EvreRaTextLetterValue LetterItem)
        {
            _TDLETTERHEADER* pLetter = LetterItem.pHeader;
            // Any previous image is freed first, so rendering the same glyph again does not keep
            // the old coverage block.
            if (pLetter->MemAlpha != null)
            {
                EvreRa.Module1.free(pLetter->MemAlpha);
                pLetter->MemAlpha = null;
            }
            pLetter->Width = 0;
            pLetter->Height = 0;
            pLetter->LeftX = 0;
            pLetter->TopY = 0;
            Char Letter = pLetter->CharCode;
            // CR and LF keep no image and a zero box, but their measured dWidth stays and still
            // counts in word widths.
            if (Letter == '\r' || Letter == '\n')
            {
                return;
            }
            _TDFONTHEADER* pFontItem = FontItem.pHeader;
            // At a document size of 16 and zoom 1.5, the pad is ceil(12) + 2 = 14 pixels. A glyph
            // 8 units wide then gets a bitmap ceil(12) + 28 = 40 pixels wide, which leaves room
            // for ink that overhangs the advance on either side.
            Int32 Pad = (Int32)Math.Ceiling(FontItem.MydSize * this.MyZoomFactor / 2) + 2;
            Int32 Width = (Int32)Math.Ceiling(pLetter->dWidth * this.MyZoomFactor) + 2 * Pad;
            Int32 Height = (Int32)Math.Ceiling(pFontItem->dAscent + pFontItem->dDescent) + 2 * Pad;
            using (Bitmap Image = new Bitmap(Width, Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(Image))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    // White background and black text let coverage be read from brightness alone,
                    // and anti-aliasing supplies the partial values.
                    g.Clear(Color.White);
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    g.DrawString(Letter.ToString(), FontItem.MyDisplayFont.MyFont, Brushes.Black, Pad, Pad, MyMeasureFormat);
                }
                // MakeDisplayRectangle works on the pBitmapMem and MyBitmapWidth set here, and the
                // loop below takes the box it leaves in MyImageX, MyImageY, MyImageWidth and
                // MyImageHeight. A width of 0 keeps no image.
                BitmapData Data = Image.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    this.pBitmapMem = (UInt32*)Data.Scan0;
                    this.MyBitmapWidth = Data.Stride / 4;
                    this.MyBitmapHeight = Height;
                    this.MakeDisplayRectangle(Width, Height);
                    if (this.MyImageWidth > 0)
                    {
                        Int32 W = this.MyImageWidth;
                        Int32 H = this.MyImageHeight;
                        Byte* pAlpha = (Byte*)EvreRa.Module1.malloc((UInt32)(W * H));
                        Byte* pDest = pAlpha;
                        for (Int32 Y = 0; Y < H; ++Y)
                        {
                            // Each source row starts at the box's left column. Bytes 0 to 2 of a
                            // 32bpp ARGB pixel are blue, green and red, and coverage is 255 minus
                            // their mean: white gives 0, black gives 255, and a grey of 128 gives
                            // 127.
                            Byte* pSour = (Byte*)(this.pBitmapMem + (Int64)(Y + this.MyImageY) * this.MyBitmapWidth + this.MyImageX);
                            for (Int32 X = 0; X < W; ++X, pSour += 4)
                            {
                                *pDest++ = (Byte)(255 - (pSour[0] + pSour[1] + pSour[2]) / 3);
                            }
                        }
                        pLetter->MemAlpha = pAlpha;
                        pLetter->Width = W;
                        pLetter->Height = H;
                        // LeftX is the ink's offset from the pen, which sat at Pad. TopY is taken
                        // from a base line placed dAscent below Pad and is rounded. For example,
                        // an ink top at row 20 with Pad 14 and an ascent of 14.48 gives floor(20 −
                        // 14 − 14.48 + 0.5) = −8, so the ink starts 8 rows above the base line.
                        pLetter->LeftX = this.MyImageX - Pad;
                        pLetter->TopY = (Int32)Math.Floor(this.MyImageY - Pad - pFontItem->dAscent + 0.5);
                    }
                }
                finally
                {
                    Image.UnlockBits(Data);
                    // pBitmapMem points into the locked bitmap, so it is cleared as the lock is
                    // released. The finally also unlocks the bitmap when reading throws.
                    this.pBitmapMem = null;
                }
            }
        }

        // Inserting
        private static Byte GetLetterType(Char Letter)
        {
            // Mark 3 is a new line (CR or LF), 2 is any other white space, and 0 is everything
            // else. Mark 1, a separator, is never produced here; it only arrives through the
            // TypeArray of InsertLetters.
            if (Letter == '\r' || Letter == '\n')
            {
                return 3;
            }
            return (Byte)(Char.IsWhiteSpace(Letter) ? 2 : 0);
        }
        // The glyph of Letter in the font, one use more; a new glyph is measured and drawn.
        private unsafe UInt16 GetLetterID(EvreRaTextLetterFont FontItem, Char Letter)
        {
            // CharUsed holds 0xFFFF for a character with no glyph in this font. Otherwise the
            // glyph's use count goes up by one here, and SetLetterFont takes one off when a letter
            // leaves that glyph.
            UInt16 ID = FontItem.pHeader->CharUsed[Letter];
            if (ID == 0xFFFF)
            {
                return this.AddLetter(FontItem, Letter);
            }
            ++FontItem.pHeader->pLetter[ID].Count;
            return ID;
        }
        private unsafe void InsertChar(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            EvreRaTextLetterFont FontItem,
            EvreRaTextLetterColor ColorItem,
            Int32 Index,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char Letter)
        {
            this.InsertString(UseSelect, FontItem, ColorItem, Index, new Char[] { Letter });
        }
        private void InsertString(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            EvreRaTextLetterFont FontItem,
            EvreRaTextLetterColor ColorItem,
            Int32 Index,
            Char[] LetterArray)
        {
            // A missing font or colour is flagged as ErrorSystem, and nothing is inserted.
            if (FontItem == null || ColorItem == null)
            {
                this.MyFlags |= EvreRaTextLetterFlags.ErrorSystem;
                return;
            }
            // One font and one colour with null ID arrays make every letter take entry 0. A null
            // type array lets each letter's mark come from its character.
            this.InsertLetters(UseSelect, Index, LetterArray.Length, new EvreRaTextLetterFont[] { FontItem }, null, new EvreRaTextLetterColor[] { ColorItem }, null, LetterArray, null);
        }
        /// <summary>
        /// Inserts Count letters at Index. Letter I takes font FontArray[FontIDArray[I]] and colour
        /// ColorArray[ColorIDArray[I]] (a null ID array means entry 0), and mark TypeArray[I] (null:
        /// from the character). Then caret, words, rows and selection follow.
        /// </summary>
        private unsafe void InsertLetters(Boolean UseSelect, Int32 Index, Int32 Count, EvreRaTextLetterFont[] FontArray, Byte[] FontIDArray, EvreRaTextLetterColor[] ColorArray, Byte[] ColorIDArray, Char[] LetterArray, Byte[] TypeArray)
        {
            // Nothing is inserted when Count is 0 or when more records cannot be allocated; in the
            // second case MakeInfoMemory has raised ErrorMemory.
            if (Count == 0 || this.MakeInfoMemory(Count) == false)
            {
                return;
            }
            // Marking a font or colour used may move unused ones, so every ID is taken first.
            Byte[] FontID = new Byte[FontArray.Length];
            for (Int32 I = 0; I < FontArray.Length; ++I)
            {
                FontID[I] = this.GetFontUsed(FontArray[I]);
            }
            Byte[] ColorID = new Byte[ColorArray.Length];
            for (Int32 I = 0; I < ColorArray.Length; ++I)
            {
                ColorID[I] = this.GetColorUsed(ColorArray[I]);
            }
            // The tail from Index onward moves up by Count records to open the gap. With 10
            // letters, Index 4 and Count 3, the 6 records 4..9 (30 bytes) end up at 7..12.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            Int64 Move = (Int64)(this.MyInfoCount - Index) * 5;
            EvreRa.Module1.memmove(pInfoItem + Count, pInfoItem, (UInt64)Move);
            this.MyInfoCount += Count;
            for (Int32 I = 0; I < Count; ++I, ++pInfoItem)
            {
                Int32 F = FontIDArray == null ? 0 : FontIDArray[I];
                Int32 C = ColorIDArray == null ? 0 : ColorIDArray[I];
                Char Letter = LetterArray[I];
                // GetLetterID adds a use to the glyph in FontArray[F], and FontID[F] names that
                // same font, so the glyph ID and font ID always refer to one font. The colour's
                // use count is raised here, just as the glyph's use count is raised in
                // GetLetterID.
                pInfoItem->LetterID = this.GetLetterID(FontArray[F], Letter);
                pInfoItem->IsSeparator = TypeArray == null ? GetLetterType(Letter) : TypeArray[I];
                pInfoItem->FontID = FontID[F];
                pInfoItem->ColorID = ColorID[C];
                ++ColorArray[C].pHeader->Count;
            }
            // The caret ends after the last inserted letter. UpdateWordMax runs before
            // UpdateWordRow, which widens the row width to MyWordMaxWidth, and the caret is placed
            // after the rows are rebuilt.
            this.UpdateCaretIndex(Index + Count - 1);
            this.UpdateCaretID();
            this.UpdateWord();
            this.UpdateWordMax();
            this.UpdateWordRow();
            this.UpdateCaretLocation();
            // With UseSelect, the inserted range becomes the selection. Otherwise any selection is
            // dropped, because the letters after Index have shifted.
            if (UseSelect)
            {
                this.UpdateSelect(Index, Count);
            }
            else if (this.MySelectCount > 0)
            {
                this.UpdateSelect(0, 0);
            }
            if (this.MyMessage != null && this.MyMessageCount > 0)
            {
                this.MyMessage.UpdateLetter(-1);
                this.MyMessageCount = 0;
            }
        }

        // Undo
        // The fonts a restore step names, created where missing (and so recorded); null on error.
        private unsafe EvreRaTextLetterFont[] GetRestoreFonts(EvreRaTextLetterRestore Restore)
        {
            // pAdd is a 256-byte map that the count call fills and CreateRestoreFont reads. A
            // negative count ends the step with null.
            Byte* pAdd = stackalloc Byte[256];
            Int32 Count = this.MakeRestoreCreateFontCount(Restore, pAdd);
            if (Count < 0)
            {
                return null;
            }
            if (Count > 0)
            {
                this.CreateRestoreFont(Restore, Count, pAdd);
            }
            // The result lines up with the step's font ID array. A step with no FontArray holds a
            // single font, MyFont, which becomes entry 0.
            return Array.ConvertAll(Restore.FontArray ?? new EvreRaFont[] { Restore.MyFont }, this.GetFontItem);
        }
        private unsafe EvreRaTextLetterColor[] GetRestoreColors(EvreRaTextLetterRestore Restore)
        {
            Byte* pAdd = stackalloc Byte[256];
            Int32 Count = this.MakeRestoreCreateColorCount(Restore, pAdd);
            if (Count < 0)
            {
                return null;
            }
            if (Count > 0)
            {
                this.CreateRestoreColor(Restore, Count, pAdd);
            }
            return Array.ConvertAll(Restore.ColorArray ?? new UInt32[] { Restore.MyColor }, this.GetColorItem);
        }
        // Puts back the letters a snapshot (CreateRestoreItem) holds.
        private void InsertRestore(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            EvreRaTextLetterRestore RestoreItem)
        {
            EvreRaTextLetterFont[] Fonts = this.GetRestoreFonts(RestoreItem);
            // Colours are looked up only when fonts came back, and nothing is inserted unless both
            // lists did.
            EvreRaTextLetterColor[] Colors = Fonts == null ? null : this.GetRestoreColors(RestoreItem);
            if (Colors != null)
            {
                this.InsertLetters(UseSelect, RestoreItem.MyIndex, RestoreItem.MyCount, Fonts, RestoreItem.MyFontIDArray, Colors, RestoreItem.MyColorIDArray, RestoreItem.MyLetterArray, RestoreItem.LetterTypeIDArray);
            }
        }
        // Puts back one deleted letter with its font, colour and mark.
        private void InsertRestoreChar(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            EvreRaTextLetterRestore RestoreItem)
        {
            EvreRaTextLetterFont[] Fonts = this.GetRestoreFonts(RestoreItem);
            EvreRaTextLetterColor[] Colors = Fonts == null ? null : this.GetRestoreColors(RestoreItem);
            if (Colors != null)
            {
                // A single letter takes entry 0 of each list through null ID arrays. Its mark
                // comes from the step rather than from the character, so a separator mark comes
                // back as it was.
                this.InsertLetters(UseSelect, RestoreItem.MyIndex, 1, Fonts, null, Colors, null, new Char[] { RestoreItem.MyLetter }, new Byte[] { RestoreItem.MyLetterTypeID });
            }
        }
        // Gives each letter of the step's range back the font it had.
        private unsafe void InsertRestoreChangedFont(EvreRaTextLetterRestore RestoreItem)
        {
            EvreRaTextLetterFont[] Fonts = this.GetRestoreFonts(RestoreItem);
            if (Fonts == null)
            {
                return;
            }
            Byte[] FontIDArray = RestoreItem.MyFontIDArray;
            for (Int32 I = 0; I < RestoreItem.MyCount; ++I)
            {
                // Each letter gets back Fonts[FontIDArray[I]], the font it had when the step was
                // recorded. SetLetterFont leaves letters alone that already use it, and the range
                // is then selected.
                this.SetLetterFont(RestoreItem.MyIndex + I, Fonts[FontIDArray[I]]);
            }
            this.UpdateChangedFont(true, RestoreItem.MyIndex, RestoreItem.MyCount);
        }
        private unsafe void InsertRestoreChangedColor(EvreRaTextLetterRestore RestoreItem)
        {
            EvreRaTextLetterColor[] Colors = this.GetRestoreColors(RestoreItem);
            if (Colors == null)
            {
                return;
            }
            Byte[] ColorIDArray = RestoreItem.MyColorIDArray;
            for (Int32 I = 0; I < RestoreItem.MyCount; ++I)
            {
                _TDINFOHEADER* pInfoItem = this.pInfo + (RestoreItem.MyIndex + I);
                _TDCOLORHEADER* pNew = Colors[ColorIDArray[I]].pHeader;
                // Only letters whose colour differs move a use from the old colour to the new one,
                // so each colour's count stays equal to the number of its letters.
                if (pInfoItem->ColorID != pNew->Index)
                {
                    --this.pColor[pInfoItem->ColorID].Count;
                    ++pNew->Count;
                    pInfoItem->ColorID = pNew->Index;
                }
            }
            // No words or rows are rebuilt, since a colour changes no widths. UpdateInfoID reads
            // each colour record at the letter's old ColorID, so it runs before SortColorID moves
            // colours without letters behind the used ones.
            this.UpdateColorID();
            this.UpdateInfoID();
            this.SortColorID();
            this.UpdateCaretIndex(RestoreItem.MyIndex + RestoreItem.MyCount - 1);
            this.UpdateCaretID();
            this.UpdateCaretLocation();
            this.UpdateSelect(RestoreItem.MyIndex, RestoreItem.MyCount);
        }
        // The undo step of a font change: the new font and the fonts the range had.
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private unsafe Boolean AddRestoreChangedFont(Int32 Index, Int32 Count, EvreRaFont Font)
        {
            // The step is built before the change, so its arrays record the fonts the range has
            // now, while MyFont keeps the font being applied. The result is always true.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.ChangedFont, Index, Count);
            MyRestore.MyFont = Font;
            Byte* pUsed = stackalloc Byte[256];
            this.ClearUsed(pUsed);
            MyRestore.MyFontArray = this.CreateFontArray(this.GetFontCount(Index, Count, pUsed), pUsed);
            MyRestore.MyFontIDArray = this.CreateFontIDArray(Index, Count, pUsed);
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private unsafe Boolean AddRestoreChangedColor(Int32 Index, Int32 Count, UInt32 Color)
        {
            // Same as for fonts: MyColor is the colour being applied, and the arrays hold the
            // colours the range has before the change.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.ChangedColor, Index, Count);
            MyRestore.MyColor = Color;
            Byte* pUsed = stackalloc Byte[256];
            this.ClearUsed(pUsed);
            MyRestore.MyColorArray = this.CreateColorArray(this.GetColorCount(Index, Count, pUsed), pUsed);
            MyRestore.MyColorIDArray = this.CreateColorIDArray(Index, Count, pUsed);
            this.AddRestore(MyRestore);
            return true;
        }

        // Font changes
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private unsafe Boolean ChangedFont(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            EvreRaTextLetterFont FontItem,
            Int32 Index,
            Int32 Count
            )
        {
            Boolean Changed = false;
            // Changed |= calls SetLetterFont for every letter. Written with ||, the loop would
            // stop moving letters after the first change.
            for (Int32 I = Index; I < Index + Count; ++I)
            {
                Changed |= this.SetLetterFont(I, FontItem);
            }
            // As in ChangedColor, nothing changed means no update.
            if (Changed == false)
            {
                return false;
            }
            this.UpdateChangedFont(UseSelect, Index, Count);
            return true;
        }
        // Moves one letter to the same character's glyph in another font.
        private unsafe Boolean SetLetterFont(Int32 Index, EvreRaTextLetterFont FontItem)
        {
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            // A letter already in this font is left alone and reports no change.
            if (pInfoItem->FontID == FontItem.pHeader->ID)
            {
                return false;
            }
            _TDLETTERHEADER* pOld = this.GetLetterHeader(Index);
            // The old glyph loses a use. At 0 only LetterRemove is flagged, and the record stays
            // in place until the tables are compacted.
            if (--pOld->Count == 0)
            {
                this.MyFlags |= EvreRaTextLetterFlags.LetterRemove;
            }
            // The same character is looked up in the new font, or added to it.
            pInfoItem->LetterID = this.GetLetterID(FontItem, pOld->CharCode);
            pInfoItem->FontID = FontItem.pHeader->ID;
            return true;
        }
        // After letters changed fonts: glyphs and fonts no longer used drop out and the IDs are
        // compacted, then caret, layout and selection follow.
        private void UpdateChangedFont(Boolean UseSelect, Int32 Index, Int32 Count)
        {
            // UpdateInfoID reads each glyph record at its old position to find the new ID, so it
            // runs after UpdateLetterID and before SortLetterID packs the records. SortFontID then
            // moves fonts without glyphs behind the used ones.
            this.UpdateLetterID();
            this.UpdateInfoID();
            this.SortLetterID();
            this.SortFontID();
            this.UpdateCaretIndex(Index + Count - 1);
            this.UpdateCaretID();
            this.UpdateWord();
            this.UpdateWordMax();
            this.UpdateWordRow();
            this.UpdateCaretLocation();
            if (UseSelect)
            {
                this.UpdateSelect(Index, Count);
            }
        }

        // Removing
        // Frees a font's glyph images and per-font arrays and detaches its managed items from them
        // (Release and RemoveFont).
        private static unsafe void FreeFontMemory(EvreRaTextLetterFont FontItem)
        {
            // Each glyph image is freed and each item's pointer nulled, so none of the font's
            // managed items keep a pointer into freed memory.
            _TDFONTHEADER* pFontItem = FontItem.pHeader;
            foreach (EvreRaTextLetterValue LetterItem in FontItem.MyLetterList)
            {
                EvreRa.Module1.free(LetterItem.pHeader->MemAlpha);
                LetterItem.pHeader = null;
            }
            EvreRa.Module1.free(pFontItem->BreakLetter.MemAlpha);
            EvreRa.Module1.free(pFontItem->pLetter);
            EvreRa.Module1.free(pFontItem->CharUsed);
            EvreRa.Module1.free(pFontItem->LetterUsed);
            FontItem.MySeparatorLetter.pHeader = null;
            FontItem.pHeader = null;
        }
        private unsafe void RemoveFont(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseUpdate,
            EvreRaTextLetterFont FontItem)
        {
            // A font already removed has a null pHeader and is ignored.
            if (FontItem == null || FontItem.pHeader == null)
            {
                return;
            }
            // Every glyph item is flagged as removed before its memory is freed.
            foreach (EvreRaTextLetterValue LetterItem in FontItem.MyLetterList)
            {
                LetterItem.MyFlags |= EvreRaTextLetterValueFlags.LetterRemove;
            }
            FreeFontMemory(FontItem);
            // The table is rewritten without this font, which shifts later fonts down one ID and
            // repoints their items; SetOrder never reads the freed font's record. If the caret
            // used this font, SetOrder cannot find it in the new list and the caret falls back to
            // ID 0.
            List<EvreRaTextLetterFont> Order = new List<EvreRaTextLetterFont>(this.MyFontList);
            Order.Remove(FontItem);
            this.SetFontOrder(Order);
            FontItem.MyFlags |= EvreRaTextLetterFontFlags.FontRemove;
            this.MyFlags |= EvreRaTextLetterFlags.FontRemove;
            if (UseUpdate)
            {
                this.UpdateEmpty();
                this.UpdateCaretFontID();
                this.UpdateBorderSize();
                this.UpdateWord();
                this.UpdateWordMax();
                this.UpdateWordRow();
                this.UpdateCaretLocation();
                if (this.MySelectCount > 0)
                {
                    this.UpdateSelect(0, 0);
                }
            }
        }
        private unsafe void RemoveColor(EvreRaTextLetterColor ColorItem)
        {
            if (ColorItem == null || ColorItem.pHeader == null)
            {
                return;
            }
            // The colour table is rewritten in the same way as the font table. A colour record
            // owns no memory, so only the item's pointer is cleared, and UpdateEmpty runs every
            // time.
            List<EvreRaTextLetterColor> Order = new List<EvreRaTextLetterColor>(this.MyColorList);
            Order.Remove(ColorItem);
            this.SetColorOrder(Order);
            ColorItem.pHeader = null;
            ColorItem.MyFlags |= EvreRaTextLetterColorFlags.ColorRemove;
            this.MyFlags |= EvreRaTextLetterFlags.ColorRemove;
            this.UpdateEmpty();
        }
        private unsafe void RemoveInfo(Int32 Index, Int32 Count)
        {
            // Records after the range move down over it. With 10 letters, Index 2 and Count 3, the
            // 5 records 5..9 end up at 2..6. Glyph and colour use counts are not touched here.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            Int64 Move = (Int64)(this.MyInfoCount - Index - Count) * 5;
            EvreRa.Module1.memmove(pInfoItem, pInfoItem + Count, (UInt64)Move);
            this.MyInfoCount -= Count;
        }

        // ID order
        /// <summary>
        /// Rewrites a table's records (Size bytes each, the ID byte first) in the order given (a
        /// record left out is dropped): each takes its position as ID and SetRecord gives the item
        /// its new place (and whether its ID changed). Returns the new ID of the caret's entry.
        /// </summary>
        private static unsafe Int32 SetOrder<T>(List<T> List, List<T> Order, Byte* pTable, Int32 Size, Int32 CaretID, Func<T, IntPtr> GetRecord, Action<T, IntPtr, Boolean> SetRecord) where T : class
        {
            // The caret's item is taken before the list changes so that its new position can be
            // found afterwards. A caret ID past the list gives no item and ends as ID 0.
            T Caret = CaretID < List.Count ? List[CaretID] : null;
            // All records are copied out to a managed buffer first. Writing in place could
            // overwrite a record that a later one in the order still has to be read from, as when
            // two fonts swap places.
            Byte[] Records = new Byte[Order.Count * Size];
            fixed (Byte* pRecords = Records)
            {
                for (Int32 I = 0; I < Order.Count; ++I)
                {
                    Buffer.MemoryCopy((void*)GetRecord(Order[I]), pRecords + I * Size, Size, Size);
                }
                for (Int32 I = 0; I < Order.Count; ++I)
                {
                    Byte* pRecord = pTable + I * Size;
                    Buffer.MemoryCopy(pRecords + I * Size, pRecord, Size, Size);
                    // The first byte of each record is its ID, so comparing it to the new position
                    // shows whether the ID changed before the byte is overwritten. Table slots
                    // from Order.Count onward keep their old bytes.
                    Boolean Moved = *pRecord != I;
                    *pRecord = (Byte)I;
                    SetRecord(Order[I], (IntPtr)pRecord, Moved);
                }
            }
            List.Clear();
            List.AddRange(Order);
            return Math.Max(0, List.IndexOf(Caret));
        }
        private unsafe void SetFontOrder(List<EvreRaTextLetterFont> Order)
        {
            Int32 ID = SetOrder(this.MyFontList, Order, (Byte*)this.pFont, sizeof(_TDFONTHEADER), this.MyCaretFontID, Item => (IntPtr)Item.pHeader, (Item, pRecord, Moved) =>
            {
                Item.pHeader = (_TDFONTHEADER*)pRecord;
                // BreakLetter lives inside the font record, so the separator item has to be
                // repointed along with it.
                Item.MySeparatorLetter.pHeader = &Item.pHeader->BreakLetter;
                if (Moved)
                {
                    Item.MyFlags |= EvreRaTextLetterFontFlags.FontID;
                    this.MyFlags |= EvreRaTextLetterFlags.FontID;
                }
            });
            // A changed caret ID is written back and flagged as FontIDCaret.
            if (this.MyCaretFontID != ID)
            {
                this.MyCaretFontID = (Byte)ID;
                this.MyFlags |= EvreRaTextLetterFlags.FontIDCaret;
            }
        }
        private unsafe void SetColorOrder(List<EvreRaTextLetterColor> Order)
        {
            Int32 ID = SetOrder(this.MyColorList, Order, (Byte*)this.pColor, sizeof(_TDCOLORHEADER), this.MyCaretColorID, Item => (IntPtr)Item.pHeader, (Item, pRecord, Moved) =>
            {
                Item.pHeader = (_TDCOLORHEADER*)pRecord;
                if (Moved)
                {
                    Item.MyFlags |= EvreRaTextLetterColorFlags.ColorID;
                    this.MyFlags |= EvreRaTextLetterFlags.ColorID;
                }
            });
            if (this.MyCaretColorID != ID)
            {
                this.MyCaretColorID = (Byte)ID;
                this.MyFlags |= EvreRaTextLetterFlags.ColorIDCaret;
            }
        }
        /// <summary>
        /// Fonts in use (with glyphs) first, in ID order, then the unused ones, so that the first
        /// MyFontCount records are the used fonts and each record's position is its ID.
        /// </summary>
        private unsafe void SortFontID()
        {
            // FindAll keeps list order, so the used fonts keep their relative order. For example,
            // [A with 3 glyphs, B with none, C with 5] becomes [A, C, B] with MyFontCount 2: C's
            // ID goes from 2 to 1 and B's from 1 to 2.
            List<EvreRaTextLetterFont> Order = this.MyFontList.FindAll(Item => Item.MyLetterList.Count > 0);
            this.MyFontCount = Order.Count;
            Order.AddRange(this.MyFontList.FindAll(Item => Item.MyLetterList.Count <= 0));
            this.SetFontOrder(Order);
        }
        private unsafe void SortColorID()
        {
            // Colours count as used by their letter count, whereas fonts count as used by their
            // glyph list.
            List<EvreRaTextLetterColor> Order = this.MyColorList.FindAll(Item => Item.pHeader->Count > 0);
            this.MyColorCount = Order.Count;
            Order.AddRange(this.MyColorList.FindAll(Item => Item.pHeader->Count <= 0));
            this.SetColorOrder(Order);
        }
        // Packs each font's glyph records down to the IDs UpdateLetterID gave them.
        private unsafe void SortLetterID()
        {
            foreach (EvreRaTextLetterFont FontItem in this.MyFontList)
            {
                _TDFONTHEADER* pFontItem = FontItem.pHeader;
                List<EvreRaTextLetterValue> LetterList = FontItem.MyLetterList;
                for (Int32 I = 0; I < LetterList.Count; ++I)
                {
                    _TDLETTERHEADER* pLetter = pFontItem->pLetter + I;
                    if (LetterList[I].pHeader != pLetter)
                    {
                        *pLetter = *LetterList[I].pHeader;
                    }
                    pLetter->ID = (UInt16)I;
                    pFontItem->CharUsed[pLetter->CharCode] = (UInt16)I;
                    LetterList[I].pHeader = pLetter;
                }
                pFontItem->LetterCount = LetterList.Count;
            }
        }
        // Rewrites every letter record from old IDs to the new ones the tables hold.
        private unsafe void UpdateInfoID()
        {
            // Each letter's FontID and ColorID still hold old positions. The records found at
            // those positions give the new IDs: the glyph record's ID, the font record's ID and
            // the colour record's Index.
            _TDFONTHEADER* pFont = this.pFont;
            _TDCOLORHEADER* pColor = this.pColor;
            for (_TDINFOHEADER* pInfoItem = this.pInfo, pInfoEnd = this.pInfo + this.MyInfoCount; pInfoItem < pInfoEnd; ++pInfoItem)
            {
                _TDFONTHEADER* pFontItem = pFont + pInfoItem->FontID;
                pInfoItem->LetterID = pFontItem->pLetter[pInfoItem->LetterID].ID;
                pInfoItem->FontID = pFontItem->ID;
                pInfoItem->ColorID = pColor[pInfoItem->ColorID].Index;
            }
        }
        // The list with the entry at Index swapped into place Count (the first unused one).
        private static List<T> GetUsedOrder<T>(List<T> List, Int32 Index, Int32 Count)
        {
            // For example, with 2 used fonts, the font at position 5 swaps with the one at 2, so
            // it becomes ID 2 and the unused font from 2 moves to 5.
            List<T> Order = new List<T>(List);
            Order[Index] = List[Count];
            Order[Count] = List[Index];
            return Order;
        }
        /// <summary>
        /// The font's ID once it is used: an unused font is moved to the end of the used ones.
        /// </summary>
        private unsafe Byte GetFontUsed(EvreRaTextLetterFont FontItem)
        {
            Int32 Index = FontItem.pHeader->ID;
            if (Index >= this.MyFontCount)
            {
                // MyFontCount++ passes the old count as the target position and then grows the
                // used block by one. The ID is read back after the reorder, because it has just
                // changed.
                this.SetFontOrder(GetUsedOrder(this.MyFontList, Index, this.MyFontCount++));
                FontItem.MyFlags |= EvreRaTextLetterFontFlags.FontUsed;
                this.MyFlags |= EvreRaTextLetterFlags.FontUsed;
            }
            return FontItem.pHeader->ID;
        }
        private unsafe Byte GetColorUsed(EvreRaTextLetterColor ColorItem)
        {
            Int32 Index = ColorItem.pHeader->Index;
            // Same as GetFontUsed, with the colour's Index byte as its ID.
            if (Index >= this.MyColorCount)
            {
                this.SetColorOrder(GetUsedOrder(this.MyColorList, Index, this.MyColorCount++));
                ColorItem.MyFlags |= EvreRaTextLetterColorFlags.ColorUsed;
                this.MyFlags |= EvreRaTextLetterFlags.ColorUsed;
            }
            return ColorItem.pHeader->Index;
        }

        // Words and rows
        /// <summary>
        /// Splits the letters into words. A word ends after its trailing spaces or after a
        /// separator mark, and a new line (CR LF, or a lone CR or LF) starts a word that begins a
        /// new row.
        /// </summary>
        private unsafe void UpdateWord()
        {
            Int32 InfoCount = this.MyInfoCount;
            // Each letter starts at most one word, so InfoCount + 1 records always suffice and the
            // table never grows inside the loop. Old contents are not copied, since every word is
            // rebuilt.
            if (InfoCount + 1 > this.MyWordCountMemory)
            {
                Int32 Memory = InfoCount + 1 + this.MyWordCountExtra;
                this.pWord = (_TDWORDHEADER*)GrowMemory(this.pWord, 0, (Int64)Memory * sizeof(_TDWORDHEADER));
                this.MyWordCountMemory = Memory;
            }
            // The pointer starts one record before the table so that the first letter's ++ lands
            // on pWord[0]. With no letters it stays there, and MyWordCount becomes 0.
            _TDWORDHEADER* pWordItem = this.pWord - 1;
            Byte PrevType = 0;
            Char PrevChar = '\0';
            for (Int32 I = 0; I < InfoCount; ++I)
            {
                _TDINFOHEADER* pInfoItem = this.pInfo + I;
                _TDFONTHEADER* pFontItem = this.pFont + pInfoItem->FontID;
                _TDLETTERHEADER* pLetter = pFontItem->pLetter + pInfoItem->LetterID;
                Byte Type = pInfoItem->IsSeparator;
                Char Letter = pLetter->CharCode;
                // LF right after CR belongs to the same new line, so CR LF opens one word, while a
                // lone CR or LF opens its own.
                Boolean NewLine = Type == 3 && !(Letter == '\n' && PrevChar == '\r');
                // A word starts at the first letter, after a separator mark, at the first
                // non-space after spaces, or at a new line. For ab followed by two spaces and cd,
                // the words are ab with its two spaces and then cd. For a, CR, LF, b, the words
                // are a and CR LF b, the second with Type 2.
                if (I == 0 || PrevType == 1 || (PrevType == 2 && Type != 2) || NewLine)
                {
                    ++pWordItem;
                    *pWordItem = default(_TDWORDHEADER);
                    pWordItem->Index = I;
                    pWordItem->Type = (Byte)(NewLine ? 2 : 0);
                }
                if (Type == 2)
                {
                    // Space widths are kept apart from the word's width so that MakeRows can leave
                    // trailing spaces out of a row and stretch the spaces between words.
                    pWordItem->dSpaceWidth += pLetter->dWidth;
                    ++pWordItem->SpaceCount;
                }
                else
                {
                    pWordItem->dWidth += pLetter->dWidth;
                }
                // Bit 1 of Type marks a word ending at a separator mark, which also makes the next
                // letter start a new word. The font's break glyph width is kept for MakeRows.
                if (Type == 1)
                {
                    pWordItem->Type |= 1;
                    pWordItem->BreakWidth = (Single)pFontItem->BreakLetter.dWidth;
                }
                PrevType = Type;
                PrevChar = Letter;
            }
            this.MyWordCount = (Int32)(pWordItem + 1 - this.pWord);
        }
        /// <summary>
        /// Fills the row table from the words: pRow[0] opens the first row, and each record holds
        /// the info index where its row begins (EndIndex), the number of stretchable spaces
        /// (UsedCount, 0 for rows a new line or the text ends), the row's width without those
        /// spaces (dStartX, with the break glyph of a row ending at a separator mark) and their
        /// width (dCenterWidth). The last record holds the letter count. A word goes to a new row
        /// when it would pass Width or starts with a new line; a row holds one word at least.
        /// Returns the number of records (rows + 1).
        /// </summary>
        internal static unsafe Int32 MakeRows(_TDWORDHEADER* pWord, Int32 WordCount, Double Width, _TDROWHEADER* pRow, Int32 InfoCount)
        {
            // pRow[0] opens the first row at letter 0.
            _TDROWHEADER* pRowItem = pRow;
            *pRowItem = default(_TDROWHEADER);
            // Words, Gaps and GapCount cover the open row. Space, SpaceCount and Break belong to
            // the last word placed, and its spaces count as gaps only once another word follows it
            // on the row.
            Double Words = 0, Gaps = 0, Space = 0, Break = 0;
            Int32 GapCount = 0, SpaceCount = 0;
            Boolean Empty = true;
            for (_TDWORDHEADER* pWordItem = pWord, pWordEnd = pWord + WordCount; pWordItem < pWordEnd; ++pWordItem)
            {
                Boolean NewLine = (pWordItem->Type & 2) != 0;
                // The break glyph is counted in the fit test for every word, but only the row's
                // last word adds it to the row width, through Break.
                Double WordWidth = pWordItem->dWidth + ((pWordItem->Type & 1) != 0 ? pWordItem->BreakWidth : 0);
                // Empty keeps the first word on the first row even when it is wider than Width.
                // For example, at Width 100, words of 40 and 45 with 10 of spaces each fit as 40 +
                // 10 + 45 = 95. A third word of 20 would need 85 + 10 + 10 + 20 = 125, so row 0
                // closes with dStartX 85, dCenterWidth 10 and UsedCount 1.
                if (NewLine || (!Empty && Words + Gaps + Space + WordWidth > Width))
                {
                    pRowItem->dStartX = Words + Break;
                    pRowItem->dCenterWidth = Gaps;
                    // A row closed by a new line counts no stretchable spaces, and the trailing
                    // spaces of any row's last word are in neither width.
                    pRowItem->UsedCount = NewLine ? 0 : GapCount;
                    ++pRowItem;
                    *pRowItem = default(_TDROWHEADER);
                    // The word that did not fit opens the next row. A new-line word opens it with
                    // its CR or LF, so those letters sit at the start of the row they begin.
                    pRowItem->EndIndex = pWordItem->Index;
                    Words = Gaps = 0;
                    GapCount = 0;
                }
                else if (!Empty)
                {
                    Gaps += Space;
                    GapCount += SpaceCount;
                }
                Words += pWordItem->dWidth;
                Space = pWordItem->dSpaceWidth;
                SpaceCount = pWordItem->SpaceCount;
                Break = (pWordItem->Type & 1) != 0 ? pWordItem->BreakWidth : 0;
                Empty = false;
            }
            // The last row closes with UsedCount 0, and a final record with EndIndex InfoCount
            // ends the table. With no words, this gives two records: one empty row and the end
            // record.
            pRowItem->dStartX = Words + Break;
            pRowItem->dCenterWidth = Gaps;
            pRowItem->UsedCount = 0;
            ++pRowItem;
            *pRowItem = default(_TDROWHEADER);
            pRowItem->EndIndex = InfoCount;
            return (Int32)(pRowItem - pRow) + 1;
        }
        /// <summary>
        /// Breaks the words into rows at the text width (never narrower than the widest word) and
        /// gives each row its base line (largest ascent) and top; an empty row takes the caret
        /// font's height.
        /// </summary>
        private unsafe void UpdateWordRow()
        {
            // In display mode the width is in pixels and includes the borders: 500 pixels with a
            // border of 10 at zoom 2 gives (500 − 20) / 2 = 240 document units.
            Double Width = this.MyUseDisplayWidth ? (this.MyTextWidth - 2 * this.MyBorderSize) / this.MyZoomFactor : this.MyTextWidth;
            if (Width < this.MyWordMaxWidth)
            {
                Width = this.MyWordMaxWidth;
            }
            // MakeRows writes at most one row per word, plus the first row and the end record, so
            // WordCount + 2 records always suffice. Old rows are not copied, since every row is
            // rebuilt.
            if (this.MyWordCount + 2 > this.MyRowCountMemory)
            {
                Int32 Memory = this.MyWordCount + 2 + this.MyRowCountExtra;
                this.pRow = (_TDROWHEADER*)GrowMemory(this.pRow, 0, (Int64)Memory * sizeof(_TDROWHEADER));
                this.MyRowCountMemory = Memory;
            }
            this.MyRowCount = MakeRows(this.pWord, this.MyWordCount, Width, this.pRow, this.MyInfoCount);
            Double Top = 0;
            _TDROWHEADER* pRowItem = this.pRow;
            // The end record is left out of the loop; only real rows get a base line.
            _TDROWHEADER* pRowEnd = this.pRow + (this.MyRowCount - 1);
            for (; pRowItem < pRowEnd; ++pRowItem)
            {
                Double Ascent = 0, Descent = 0;
                _TDINFOHEADER* pInfoItem = this.pInfo + pRowItem->EndIndex;
                _TDINFOHEADER* pInfoEnd = this.pInfo + (pRowItem + 1)->EndIndex;
                // A row with no letters, such as in empty text or before a leading new line, takes
                // the caret font's ascent and descent so that it still has a height.
                if (pInfoItem == pInfoEnd && this.MyFontList.Count > 0)
                {
                    Ascent = this.pFont[this.MyCaretFontID].dSeparatorY;
                    Descent = this.pFont[this.MyCaretFontID].dEmSquare;
                }
                for (; pInfoItem < pInfoEnd; ++pInfoItem)
                {
                    _TDFONTHEADER* pFontItem = this.pFont + pInfoItem->FontID;
                    Ascent = Math.Max(Ascent, pFontItem->dSeparatorY);
                    Descent = Math.Max(Descent, pFontItem->dEmSquare);
                }
                // dLineY is the base line's depth below the row's top, and dHeight holds that top.
                // With ascents of 14 and descents of 4 on two rows, the tops are 0 and 18, and the
                // end record's dHeight of 36 is the text height.
                pRowItem->dLineY = Ascent;
                pRowItem->dHeight = Top;
                Top += Ascent + Descent;
            }
            pRowEnd->dHeight = Top;
            this.UpdateDisplaySize();
        }

        // Selection and caret
        private void UpdateSelect(Int32 Index, Int32 Count)
        {
            // A count of 0 or less always becomes (0, 0), so an empty selection has one form. The
            // flag is raised only on a real change.
            if (Count <= 0)
            {
                Index = 0;
                Count = 0;
            }
            if (this.MySelectIndex != Index || this.MySelectCount != Count)
            {
                this.MySelectIndex = Index;
                this.MySelectCount = Count;
                this.MyFlags |= EvreRaTextLetterFlags.SelectChanged;
            }
        }
        private void UpdateCaretIndex(Int32 Index)
        {
            if (this.MyCaretIndex != Index)
            {
                this.MyCaretIndex = Index;
                this.MyFlags |= EvreRaTextLetterFlags.CaretPosition;
            }
        }
        // The first index from which the row's spaces are trailing ones (not stretched).
        private unsafe Int32 GetRowInkEnd(Int32 Begin, Int32 End)
        {
            // For example, a row of a, b, space, c and two spaces from 0 to 6 gives 4, leaving the
            // last two spaces unstretched.
            while (End > Begin && this.pInfo[End - 1].IsSeparator == 2)
            {
                --End;
            }
            return End;
        }
        // Width of letter Index, where a stretchable space takes Gap when Gap is not negative.
        private unsafe Double GetLetterWidth(Int32 Index, Int32 InkEnd, Double Gap)
        {
            // A negative Gap, as passed by the left, centre and right forms, keeps every letter at
            // its measured width.
            if (Gap >= 0 && Index < InkEnd && this.pInfo[Index].IsSeparator == 2)
            {
                return Gap;
            }
            return this.GetLetterHeader(Index)->dWidth;
        }
        // The caret's X: Start plus the widths from the row's first letter through the caret's.
        private void UpdateCaretX(Int32 Begin, Int32 End, Double Start, Double Gap)
        {
            Int32 InkEnd = this.GetRowInkEnd(Begin, End);
            Double X = 0;
            // The caret's own letter is included because the caret sits after it. For widths 8 and
            // 6 with the caret on the second letter at zoom 1.5, X is (8 + 6) × 1.5 = 21 pixels,
            // truncated. A caret before the row adds nothing to Start.
            for (Int32 I = Begin; I <= this.MyCaretIndex && I < End; ++I)
            {
                X += this.GetLetterWidth(I, InkEnd, Gap);
            }
            this.MyCaretX = (Int32)(this.MyZoomFactor * (X + Start));
        }
        private void UpdateCaretLeft(Int32 Begin, Int32 End)
        {
            this.UpdateCaretX(Begin, End, 0, -1);
        }
        private void UpdateCaretCenter(Int32 Begin, Int32 End, Int32 Width)
        {
            // Start is half the spare display width, turned into document units: a row of 200
            // pixels in a display 300 wide at zoom 2 starts at 25.
            this.UpdateCaretX(Begin, End, (this.MyDisplayWidth - Width) / 2.0 / this.MyZoomFactor, -1);
        }
        private void UpdateCaretRight(Int32 Begin, Int32 End, Int32 Width)
        {
            // Start is the whole spare width, which is 50 units in the same case.
            this.UpdateCaretX(Begin, End, (this.MyDisplayWidth - Width) / this.MyZoomFactor, -1);
        }
        private void UpdateCaretJustified(Int32 Begin, Int32 End, Int32 UsedCount, Int32 Width)
        {
            // Each stretchable space takes an equal share of the spare width in place of its own
            // width. With 4 spaces, 100 pixels spare and zoom 2, each space is 12.5 units wide.
            this.UpdateCaretX(Begin, End, 0, (this.MyDisplayWidth - Width) / (Double)UsedCount / this.MyZoomFactor);
        }
        /// <summary>
        /// The index of the letter before X (document units) in the row Begin..End-1: X falls
        /// before a letter while it is left of the letter's middle. A click (not UseSelect) before
        /// a row that starts with a new line lands after the new line.
        /// </summary>
        private unsafe Int32 GetIndexByLocationX(Boolean UseSelect, Int32 Begin, Int32 End, Double X, Double Start, Double Gap)
        {
            // A click steps over the row's leading CR or LF letters, so the smallest result is the
            // last of them and the caret lands after the new line. A selection can still reach
            // before them.
            Int32 InkEnd = this.GetRowInkEnd(Begin, End);
            Int32 I = Begin;
            if (UseSelect == false)
            {
                while (I < End && this.pInfo[I].IsSeparator == 3)
                {
                    ++I;
                }
            }
            Double Left = Start;
            for (; I < End; ++I)
            {
                Double Width = this.GetLetterWidth(I, InkEnd, Gap);
                // An X left of a letter's middle puts the caret before that letter. With widths 8
                // and 6 from Start 0 and X at 10, X passes the first middle at 4 but not the
                // second at 11, giving Begin. A point before the first middle gives Begin − 1, and
                // a point past the last middle gives End − 1.
                if (X < Left + Width / 2)
                {
                    return I - 1;
                }
                Left += Width;
            }
            return End - 1;
        }
        private Int32 GetIndexByLocationLeft([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect, Int32 Begin, Int32 End, Double X)
        {
            return this.GetIndexByLocationX(UseSelect, Begin, End, X, 0, -1);
        }
        private Int32 GetIndexByLocationCenter([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect, Int32 Begin, Int32 End, Double X, Int32 Width)
        {
            return this.GetIndexByLocationX(UseSelect, Begin, End, X, (this.MyDisplayWidth - Width) / 2.0 / this.MyZoomFactor, -1);
        }
        private Int32 GetIndexByLocationRight([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect, Int32 Begin, Int32 End, Double X, Int32 Width)
        {
            return this.GetIndexByLocationX(UseSelect, Begin, End, X, (this.MyDisplayWidth - Width) / this.MyZoomFactor, -1);
        }
        private Int32 GetIndexByLocationJustified([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect, Int32 Begin, Int32 End, Double X, Int32 UsedCount, Int32 Width)
        {
            return this.GetIndexByLocationX(UseSelect, Begin, End, X, 0, (this.MyDisplayWidth - Width) / (Double)UsedCount / this.MyZoomFactor);
        }

        // Packed IDs
        /// <summary>
        /// One field of every letter record packed with just the bits its ValueCount values need
        /// (GetByteSize), low bits first; an empty array when one value needs no bits.
        /// </summary>
        private unsafe Byte[] GetIDCompress(Int32 ValueCount, Int32 Field)
        {
            // GetByteSize sets the length from a count of at least 1. An empty array comes back as
            // it is, with no bits written.
            Byte[] Array = new Byte[this.GetByteSize(Math.Max(ValueCount, 1))];
            if (Array.Length == 0)
            {
                return Array;
            }
            // Each value takes ceil(log2(ValueCount)) bits: 4 values need 2 bits and 5 values need
            // 3.
            Int32 BitSize = Convert.ToInt32(Math.Ceiling(Math.Log((Double)ValueCount, 2)));
            Int64 Bit = 0;
            for (_TDINFOHEADER* pInfoItem = this.pInfo, pInfoEnd = this.pInfo + this.MyInfoCount; pInfoItem < pInfoEnd; ++pInfoItem)
            {
                // Field 0 is the font ID, 1 the colour ID, 2 the mark, and any other value the
                // glyph ID.
                Int32 Value = Field == 0 ? pInfoItem->FontID : Field == 1 ? pInfoItem->ColorID : Field == 2 ? pInfoItem->IsSeparator : pInfoItem->LetterID;
                for (Int32 I = 0; I < BitSize; ++I, ++Bit)
                {
                    // Bits go out low first at a running position, with bit b landing in byte b /
                    // 8 at bit b mod 8. At 3 bits, the values 5 and 2 fill bits 0 to 5 as 1, 0, 1,
                    // 0, 1, 0, so byte 0 is 0x15. Zero bits need no write because a new array
                    // starts cleared.
                    if ((Value >> I & 1) != 0)
                    {
                        Array[Bit >> 3] |= (Byte)(1 << (Int32)(Bit & 7));
                    }
                }
            }
            return Array;
        }
        private Byte[] GetFontIDCompress()
        {
            // Only the MyFontCount used fonts are counted; this relies on used fonts holding the
            // IDs below MyFontCount.
            return this.GetIDCompress(this.MyFontCount, 0);
        }
        private Byte[] GetColorIDCompress()
        {
            return this.GetIDCompress(this.MyColorCount, 1);
        }
        private Byte[] GetLetterTypeIDCompress()
        {
            // Marks take the four values 0 to 3, so each takes 2 bits.
            return this.GetIDCompress(4, 2);
        }
        // Letter IDs take the bits of the used font with the most glyphs.
        private unsafe Byte[] GetLetterIDCompress()
        {
            // Only the first MyFontCount fonts, the used ones, are looked at.
            Int32 Count = 0;
            for (Int32 I = 0; I < this.MyFontCount; ++I)
            {
                Count = Math.Max(Count, this.pFont[I].LetterCount);
            }
            return this.GetIDCompress(Count, 3);
        }
    }
}
