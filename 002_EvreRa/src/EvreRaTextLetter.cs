/*
 * Keeps a styled text document in native arrays: a record per letter with font, color, letter and
 * separator IDs, reference-counted font, glyph and color tables, and derived word and row tables
 * used for layout and hit-testing at a zoom factor. Most public operations call ResetFlags, change
 * the letter records, recompact IDs when a count reaches zero, then rebuild words, widest word,
 * rows and caret location in that order, and finally the selection. MyFlags collects what changed
 * during that call for the host to read. Edits can be logged to an undo list that RestoreBackward
 * and RestoreForward walk. Install creates the first font and color, and Release frees the native
 * memory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EvreRa
{
    public partial class EvreRaTextLetter : IDisposable
    {
        // 繪圖參數
        private int MyImageX;
        /// <summary>
        /// MyImageX through MyImageHeight receive the bounding box of pixels other than 0xFFFFFFFF
        /// found by MakeDisplayRectangle; a width of 0 means no such pixel was found.
        /// </summary>
        private int MyImageY;
        private int MyImageWidth;
        private int MyImageHeight;
        // 繪圖變數
        private unsafe UInt32* pBitmapMem;
        /// <summary>
        /// Device context and bitmap handles; both release paths clear pBitmapMem together with the
        /// bitmap handle.
        /// </summary>
        private unsafe HDC__* MyHDC;
        private unsafe HBITMAP__* MyHBitmap;
        /// <summary>
        /// Row stride, in pixels, that MakeDisplayRectangle uses to step through pBitmapMem, which
        /// may be wider than the area it scans.
        /// </summary>
        private Int32 MyBitmapWidth;
        private Int32 MyBitmapHeight;
        // 還原設定
        private Boolean MyUseRestore;
        /// <summary>
        /// Upper bound on undo entries; when the list is full and no redo entries remain,
        /// AddRestore drops the oldest entry before appending.
        /// </summary>
        private Int32 MyRestoreCountMax;
        // 還原變數
        private Int32 MyRestoreIndex;
        /// <summary>
        /// MyRestoreIndex counts the entries currently applied: entries before it are undone by
        /// RestoreBackward, entries from it onward are redone by RestoreForward, and AddRestore
        /// discards the latter before appending a new one.
        /// </summary>
        private List<EvreRaTextLetterRestore> MyRestoreList;
        // 滑鼠選取
        private Boolean MyMouseSelect;
        /// <summary>
        /// MyMouseDown is set by MouseDown and cleared by MouseUp; MouseMove does nothing unless it
        /// is set, and MyMouseSelect turns true only once a drag passes the start distance.
        /// </summary>
        private Boolean MyMouseDown;
        /// <summary>
        /// When true, MyTextWidth is a display-pixel width that includes the border on both sides
        /// and is divided by the zoom to get the wrapping width; when false, MyTextWidth is already
        /// the wrapping width in document units.
        /// </summary>
        private Boolean MyUseDisplayWidth;
        // 其他參數
        private EvreRaTextLetterFlags MyFlags;
        private Int32 MyMouseLocationX;
        private Int32 MyMouseLocationY;
        /// <summary>
        /// Drag anchor stored as an insertion position, one past the letter index under the press
        /// point, so 0 means before the first letter.
        /// </summary>
        private Int32 MySelectBegin;
        /// <summary>
        /// Number of fonts that still have letters, recomputed by UpdateLetterID; MyFontList.Count
        /// also includes fonts with none.
        /// </summary>
        private Int32 MyFontCount;
        private Int32 MyFontCountMax;
        /// <summary>
        /// Number of colors referenced by at least one letter, recomputed by UpdateColorID; colors
        /// no letter uses stay in MyColorList until deleted.
        /// </summary>
        private Int32 MyColorCount;
        private Int32 MyColorCountMax;
        /// <summary>
        /// Display Y one pixel above the caret row's top and one pixel below its bottom, set by
        /// UpdateCaretLocation.
        /// </summary>
        private Int32 MyCaretUpY;
        private Int32 MyCaretDownY;
        /// <summary>
        /// Reset to MyCaretX each time UpdateCaretLocation places the caret.
        /// </summary>
        private Int32 MyCaretUpDownX;
        private Int32 MyLetterCountExtra;
        private Int32 MyInfoCountExtra;
        /// <summary>
        /// Maximum number of letters; InsertLetter and InsertText reject input that would exceed it
        /// with ErrorLetterMax.
        /// </summary>
        private Int32 MyInfoCountMax;
        private Int32 MyInfoCountMemory;
        /// <summary>
        /// Running total of MySize over the undo entries, kept in step as entries are added,
        /// merged, truncated or dropped.
        /// </summary>
        private Int64 MyRestoreMemorySize;
        private Int32 MyRowCountExtra;
        private Int32 MyRowCountMemory;
        private Int32 MyWordCountExtra;
        private Int32 MyWordCountMemory;
        // 顯示訊息
        private UInt64 MyMessageTime;
        private UInt16 MyMessageSecond;
        private Int32 MyMessageCount;
        // 文件參數
        private Int32 MyWordMaxWidth;
        private Int32 MyTextWidth;
        private Int32 MyDisplayHeight;
        /// <summary>
        /// The display factor is MyDocumentFactor times MyZoomFactor; MyZoomFactor alone converts
        /// document units to display pixels in the layout and hit-testing code.
        /// </summary>
        private Double MyDocumentFactor;
        // 文件陣列
        private List<EvreRaTextLetterFont> MyFontList;
        /// <summary>
        /// Each color list entry holds a pHeader pointing at its own slot in pColor, which is why
        /// Release clears those pointers before freeing the array.
        /// </summary>
        private List<EvreRaTextLetterColor> MyColorList;
        // 訊息控制
        private ITDDrawTextLetterMessage MyMessage;
        // 轉換標記
        internal Boolean MyFontColorEmpty;
        internal Boolean MyShowSeparator;
        internal Boolean MyShowCaret;
        internal Boolean MyShowNewLine;
        internal Boolean MyShowSpace;
        internal Boolean MyShowLines;
        internal Boolean MyUseSeparator;
        /// <summary>
        /// When true, the current selection is only a highlight: InsertLetter and InsertText drop
        /// it instead of deleting the selected letters. Mouse selection and ShowSelect set it
        /// false; applying a font or color to a selection sets it true.
        /// </summary>
        internal Boolean MyUseSelectHighlight;
        internal Char MySeparatorLetter;
        internal EvreRaTextAlignment MyAlignment;
        internal UInt32 MySelectTextColor;
        internal UInt32 MySelectBackColor;
        internal UInt32 MySelectHighlightColor;
        internal UInt32 MyLineColor;
        /// <summary>
        /// Font and color IDs that newly typed letters receive; UpdateCaretID copies them from the
        /// letter left of the caret. Being bytes, they limit both lists to 256 entries.
        /// </summary>
        internal Byte MyCaretFontID;
        internal Byte MyCaretColorID;
        /// <summary>
        /// Index of the letter just before the caret, or -1 when the caret sits before the first
        /// letter; insertions go to MyCaretIndex + 1.
        /// </summary>
        internal Int32 MyCaretIndex;
        internal Int32 MyCaretX;
        internal Int32 MyCaretY;
        internal Int32 MyCaretWidth;
        internal Int32 MyCaretHeight;
        internal Int32 MyLineSize;
        /// <summary>
        /// Selection start and length in letters; a count of 0 means nothing is selected.
        /// </summary>
        internal Int32 MySelectIndex;
        internal Int32 MySelectCount;
        /// <summary>
        /// Ceiling of the widest separator glyph over all fonts, recomputed by UpdateBorderSize.
        /// </summary>
        internal Int32 MyBorderSize;
        /// <summary>
        /// Native arrays indexed by ID or position: pFont and pColor by font and color ID, pInfo by
        /// letter position with MyInfoCount entries, pWord by word with MyWordCount entries, and
        /// pRow with MyRowCount headers.
        /// </summary>
        internal unsafe _TDFONTHEADER* pFont;
        internal unsafe _TDCOLORHEADER* pColor;
        internal unsafe _TDINFOHEADER* pInfo;
        internal unsafe _TDWORDHEADER* pWord;
        /// <summary>
        /// pRow[0] is the start header; rows are pRow[1] to pRow[MyRowCount - 1], each closing at
        /// its EndIndex with a cumulative bottom in dHeight, while the previous header supplies the
        /// row's start index and top.
        /// </summary>
        internal unsafe _TDROWHEADER* pRow;
        internal Int32 MyInfoCount;
        internal Int32 MyWordCount;
        internal Int32 MyRowCount;
        /// <summary>
        /// Wrapping width times the zoom, in display pixels; see UpdateDisplaySize.
        /// </summary>
        internal Int32 MyDisplayWidth;
        /// <summary>
        /// Ratio of display factor to document factor; document-unit values are multiplied by it to
        /// get display pixels and pointer coordinates are divided by it.
        /// </summary>
        internal Double MyZoomFactor;

        // 轉換屬性
        public Boolean UseSeparator
        {
            // Turning UseSeparator off strips every separator mark of value 1 from the document,
            // recording an undo entry first when undo is enabled, then clears the selection;
            // turning it on only sets the field and marks nothing.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.MyUseSeparator;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                if (this.MyUseSeparator != value)
                {
                    this.MyUseSeparator = value;
                    if (value == false)
                    {
                        this.ResetFlags();
                        Int32 InfoCount = this.MyInfoCount;
                        if (InfoCount != 0)
                        {
                            if (this.MyUseRestore)
                            {
                                // The undo entry snapshots which letters carry mark 1, so it has
                                // to be built before RemoveSeparator clears them.
                                this.AddRestoreRemoveSeparator(0, InfoCount);
                            }
                            // UseSelect is false so the whole document is not selected; the
                            // selection is cleared on the next line instead.
                            this.RemoveSeparator(false, 0, this.MyInfoCount);
                            this.UpdateSelect(0, 0);
                        }
                    }
                }
            }
        }
        public Boolean UseMouseSelect
        {
            // True during a drag, from the move that exceeded the start distance until MouseUp.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.MyMouseSelect;
            }
        }
        public Boolean ShowSeparator
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.MyShowSeparator;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.MyShowSeparator = value;
            }
        }
        public Boolean ShowCaret
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.MyShowCaret;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.MyShowCaret = value;
            }
        }
        public Boolean ShowNewLine
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.MyShowNewLine;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.MyShowNewLine = value;
            }
        }
        public Boolean ShowSpace
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.MyShowSpace;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.MyShowSpace = value;
            }
        }
        public Boolean ShowLines
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.MyShowLines;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.MyShowLines = value;
            }
        }
        public Boolean ShowSelect
        {
            // Reads whether anything is selected; setting true selects all letters and false
            // clears the selection, raising SelectChanged only when the range actually changes and
            // doing nothing on an empty document.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MySelectCount != 0) ? 1 : 0));
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.ResetFlags();
                Int32 InfoCount = this.MyInfoCount;
                if (InfoCount != 0)
                {
                    Int32 SelectCount;
                    if (value == false)
                    {
                        SelectCount = 0;
                    }
                    else
                    {
                        SelectCount = InfoCount;
                    }
                    // Leaving the fields alone when the range is unchanged avoids raising
                    // SelectChanged for nothing.
                    if (this.MySelectIndex != 0 || this.MySelectCount != SelectCount)
                    {
                        this.MySelectIndex = 0;
                        this.MySelectCount = SelectCount;
                        this.MyUseSelectHighlight = false;
                        this.MyFlags |= EvreRaTextLetterFlags.SelectChanged;
                    }
                }
            }
        }
        // 共用屬性
        public Boolean HasFlags
        {
            // The Has properties are true when any bit of the named value is set in MyFlags, while
            // the Is properties below require every bit of their value. Both read what the last
            // call left, since ResetFlags clears the bits at the start of the next one.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyFlags != EvreRaTextLetterFlags.Nothing) ? 1 : 0));
            }
        }
        public Boolean HasFontChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyFlags & EvreRaTextLetterFlags.FontChanged) != 0 ? 1 : 0));
            }
        }
        public Boolean HasColorChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyFlags & EvreRaTextLetterFlags.ColorChanged) != 0 ? 1 : 0));
            }
        }
        public Boolean HasLetterChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyFlags & EvreRaTextLetterFlags.LetterChanged) != 0 ? 1 : 0));
            }
        }
        public Boolean HasRestoreChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyFlags & EvreRaTextLetterFlags.RestoreChanged) != 0 ? 1 : 0));
            }
        }
        public Boolean HasDisplayChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyFlags & EvreRaTextLetterFlags.DisplayChanged) != 0 ? 1 : 0));
            }
        }
        public Boolean HasErrorOccurred
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyFlags & EvreRaTextLetterFlags.ErrorOccurred) != 0 ? 1 : 0));
            }
        }
        public Boolean IsFontAdd
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.FontAdd) == EvreRaTextLetterFlags.FontAdd;
            }
        }
        public Boolean IsFontRemove
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.FontRemove) == EvreRaTextLetterFlags.FontRemove;
            }
        }
        public Boolean IsFontUsed
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.FontUsed) == EvreRaTextLetterFlags.FontUsed;
            }
        }
        public Boolean IsFontUnused
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.FontUnused) == EvreRaTextLetterFlags.FontUnused;
            }
        }
        public Boolean IsFontIDChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.FontID) == EvreRaTextLetterFlags.FontID;
            }
        }
        public Boolean IsFontIDCaretChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.FontIDCaret) == EvreRaTextLetterFlags.FontIDCaret;
            }
        }
        public Boolean IsColorAdd
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ColorAdd) == EvreRaTextLetterFlags.ColorAdd;
            }
        }
        public Boolean IsColorRemove
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ColorRemove) == EvreRaTextLetterFlags.ColorRemove;
            }
        }
        public Boolean IsColorUsed
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ColorUsed) == EvreRaTextLetterFlags.ColorUsed;
            }
        }
        public Boolean IsColorUnused
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ColorUnused) == EvreRaTextLetterFlags.ColorUnused;
            }
        }
        public Boolean IsColorIDChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ColorID) == EvreRaTextLetterFlags.ColorID;
            }
        }
        public Boolean IsColorIDCaretChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ColorIDCaret) == EvreRaTextLetterFlags.ColorIDCaret;
            }
        }
        public Boolean IsLetterAdd
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.LetterAdd) == EvreRaTextLetterFlags.LetterAdd;
            }
        }
        public Boolean IsLetterRemove
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.LetterRemove) == EvreRaTextLetterFlags.LetterRemove;
            }
        }
        public Boolean IsLetterIDChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.LetterID) == EvreRaTextLetterFlags.LetterID;
            }
        }
        public Boolean IsRestoreAdd
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.RestoreAdd) == EvreRaTextLetterFlags.RestoreAdd;
            }
        }
        public Boolean IsRestoreRemove
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.RestoreRemove) == EvreRaTextLetterFlags.RestoreRemove;
            }
        }
        public Boolean IsRestoreCombine
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.RestoreCombine) == EvreRaTextLetterFlags.RestoreCombine;
            }
        }
        /// <summary>
        /// RestoreBackward and RestoreForward set MyFlags to this bit alone before acting, and
        /// Install adds it.
        /// </summary>
        public Boolean IsRestorePositionChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.RestorePosition) == EvreRaTextLetterFlags.RestorePosition;
            }
        }
        public Boolean IsDisplayWidthChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.DisplayWidth) == EvreRaTextLetterFlags.DisplayWidth;
            }
        }
        public Boolean IsDisplayHeightChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.DisplayHeight) == EvreRaTextLetterFlags.DisplayHeight;
            }
        }
        public Boolean IsSelectChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.SelectChanged) == EvreRaTextLetterFlags.SelectChanged;
            }
        }
        public Boolean IsCaretPositionChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.CaretPosition) == EvreRaTextLetterFlags.CaretPosition;
            }
        }
        public Boolean IsWordMaxWidthChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.WordMaxWidth) == EvreRaTextLetterFlags.WordMaxWidth;
            }
        }
        public Boolean IsBorderSizeChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.BorderSize) == EvreRaTextLetterFlags.BorderSize;
            }
        }
        public Boolean IsSeparatorChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.Separator) == EvreRaTextLetterFlags.Separator;
            }
        }
        /// <summary>
        /// Error values are assigned to MyFlags outright, so when one is reported no change bits
        /// from the same call remain.
        /// </summary>
        public Boolean IsErrorFontMax
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ErrorFontMax) == EvreRaTextLetterFlags.ErrorFontMax;
            }
        }
        public Boolean IsErrorColorMax
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ErrorColorMax) == EvreRaTextLetterFlags.ErrorColorMax;
            }
        }
        public Boolean IsErrorLetterMax
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ErrorLetterMax) == EvreRaTextLetterFlags.ErrorLetterMax;
            }
        }
        public Boolean IsErrorMemory
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ErrorMemory) == EvreRaTextLetterFlags.ErrorMemory;
            }
        }
        public Boolean IsErrorSystem
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (this.MyFlags & EvreRaTextLetterFlags.ErrorSystem) == EvreRaTextLetterFlags.ErrorSystem;
            }
        }
        public Boolean CanRestoreBackward
        {
            // Undo is possible while at least one applied entry precedes MyRestoreIndex; redo is
            // possible while entries remain after it.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyRestoreIndex != 0) ? 1 : 0));
            }
        }
        public Boolean CanRestoreForward
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyRestoreIndex != this.MyRestoreList.Count) ? 1 : 0));
            }
        }
        public Boolean CanAddFont
        {
            // CanAddFont and CanAddColor compare the full list length, used entries or not,
            // against the limit.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyFontList.Count != this.MyFontCountMax) ? 1 : 0));
            }
        }
        public Boolean CanAddColor
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Convert.ToBoolean((Int32)((this.MyColorList.Count != this.MyColorCountMax) ? 1 : 0));
            }
        }
        // 文件屬性
        public EvreRaTextAlignment Alignment
        {
            get
            {
                return this.MyAlignment;
            }
            // On a change only the caret location is recomputed, and not at all while no font or
            // color exists.
            set
            {
                if (this.MyAlignment != value)
                {
                    this.MyAlignment = value;
                    if (this.MyFontColorEmpty == false)
                    {
                        this.UpdateCaretLocation();
                    }
                }
            }
        }
        public EvreRaTextLetterFlags Flags
        {
            get
            {
                return this.MyFlags;
            }
        }
        public UInt32 SelectTextColor
        {
            get
            {
                return this.MySelectTextColor;
            }
            set
            {
                this.MySelectTextColor = value;
            }
        }
        public UInt32 SelectBackColor
        {
            get
            {
                return this.MySelectBackColor;
            }
            set
            {
                this.MySelectBackColor = value;
            }
        }
        public UInt32 SelectHighlightColor
        {
            get
            {
                return this.MySelectHighlightColor;
            }
            set
            {
                this.MySelectHighlightColor = value;
            }
        }
        public UInt32 LineColor
        {
            get
            {
                return this.MyLineColor;
            }
            set
            {
                this.MyLineColor = value;
            }
        }
        public Char SeparatorLetter
        {
            // Read-only here; SetSeparatorLetter changes it and re-renders each font's separator
            // glyph.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
            get
            {
                return this.MySeparatorLetter;
            }
        }
        public Int32 CaretIndex
        {
            get
            {
                return this.MyCaretIndex;
            }
        }
        public Int32 CaretFontID
        {
            get
            {
                return this.MyCaretFontID;
            }
        }
        public Int32 CaretColorID
        {
            get
            {
                return this.MyCaretColorID;
            }
        }
        public Int32 CaretX
        {
            get
            {
                return this.MyCaretX;
            }
        }
        public Int32 CaretY
        {
            get
            {
                return this.MyCaretY;
            }
        }
        public Int32 CaretWidth
        {
            get
            {
                return this.MyCaretWidth;
            }
            // Clamped to 1 through 10; for example 0 becomes 1 and 25 becomes 10.
            set
            {
                if (value < 1)
                {
                    value = 1;
                }
                else if (value > 10)
                {
                    value = 10;
                }
                this.MyCaretWidth = value;
            }
        }
        public Int32 CaretHeight
        {
            get
            {
                return this.MyCaretHeight;
            }
        }
        public Int32 SelectIndex
        {
            get
            {
                return this.MySelectIndex;
            }
        }
        public Int32 SelectCount
        {
            get
            {
                return this.MySelectCount;
            }
        }
        public Int32 LetterLength
        {
            get
            {
                return this.MyInfoCount;
            }
        }
        public Int32 LetterLengthMax
        {
            get
            {
                return this.MyInfoCountMax;
            }
            // The ceiling is a fixed value minus MyInfoCountExtra; the floor of 1 is applied last,
            // so a value of 0 or less becomes 1.
            set
            {
                Int32 MaxValue = 858993458 - this.MyInfoCountExtra;
                if (value > MaxValue)
                {
                    value = MaxValue;
                }
                if (value < 1)
                {
                    value = 1;
                }
                this.MyInfoCountMax = value;
            }
        }
        public Int32 FontCount
        {
            get
            {
                return this.MyFontCount;
            }
        }
        public Int32 FontCountMax
        {
            get
            {
                return this.MyFontCountMax;
            }
            // Clamped to 1 through 256 so every font ID fits in a byte; lowering it does not
            // remove fonts already in the list.
            set
            {
                if (value > 256)
                {
                    value = 256;
                }
                else if (value < 1)
                {
                    value = 1;
                }
                this.MyFontCountMax = value;
            }
        }
        public Int32 ColorCount
        {
            get
            {
                return this.MyColorCount;
            }
        }
        public Int32 ColorCountMax
        {
            get
            {
                return this.MyColorCountMax;
            }
            set
            {
                // Same 1 through 256 range as FontCountMax, because color IDs are bytes too.
                if (value > 256)
                {
                    value = 256;
                }
                else if (value < 1)
                {
                    value = 1;
                }
                this.MyColorCountMax = value;
            }
        }
        public Int32 LineSize
        {
            get
            {
                return this.MyLineSize;
            }
            set
            {
                if (value < 1)
                {
                    value = 1;
                }
                else if (value > 10)
                {
                    value = 10;
                }
                this.MyLineSize = value;
            }
        }
        public Int32 BorderSize
        {
            get
            {
                return this.MyBorderSize;
            }
        }
        public Int32 WordMaxWidth
        {
            get
            {
                return this.MyWordMaxWidth;
            }
        }
        public Int32 TextWidth
        {
            // In display-width mode the getter converts back to the wrapping width in document
            // units: (MyTextWidth - 2 * border) / zoom, floored at 0 and raised to the widest
            // word. Example: 400 pixels, border 4 and zoom 2 give 196, or 250 if the widest word
            // is 250.
            get
            {
                if (this.MyUseDisplayWidth)
                {
                    Int32 DisplayWidth = (Int32)((Double)(this.MyTextWidth - 2 * this.MyBorderSize) / this.MyZoomFactor);
                    if (DisplayWidth < 0)
                    {
                        DisplayWidth = 0;
                    }
                    Int32 WordMaxWidth = this.MyWordMaxWidth;
                    if (DisplayWidth < WordMaxWidth)
                    {
                        DisplayWidth = WordMaxWidth;
                    }
                    return DisplayWidth;
                }
                return this.MyTextWidth;
            }
            set
            {
                // Applied only while the font list is empty; afterwards SetTextWidth or
                // SetDisplayWidth change the width and also rewrap the rows.
                if (this.MyFontList.Count <= 0)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.MyTextWidth = value;
                    this.MyDisplayWidth = (Int32)(this.MyZoomFactor * (Double)value);
                }
            }
        }
        public Int32 DisplayWidth
        {
            get
            {
                return this.MyDisplayWidth;
            }
        }
        public Int32 DisplayHeight
        {
            get
            {
                return this.MyDisplayHeight;
            }
        }
        public Double DisplayFactor
        {
            // The display factor is stored only through the zoom ratio: the setter divides by the
            // current DocumentFactor, so with DocumentFactor 2 a display factor of 3 gives zoom
            // 1.5 and the getter returns 3 again. Both setters act only while the font list is
            // empty and clamp to 1 through 4.
            get
            {
                return this.MyDocumentFactor * this.MyZoomFactor;
            }
            set
            {
                if (this.MyFontList.Count <= 0)
                {
                    if (value < 1)
                    {
                        value = 1;
                    }
                    else if (value > 4)
                    {
                        value = 4;
                    }
                    this.MyZoomFactor = value / this.MyDocumentFactor;
                }
            }
        }
        public Double DocumentFactor
        {
            get
            {
                return this.MyDocumentFactor;
            }
            // Changing it leaves MyZoomFactor untouched, so the DisplayFactor getter then reports
            // the new document factor times the old zoom.
            set
            {
                if (this.MyFontList.Count <= 0)
                {
                    if (value < 1)
                    {
                        value = 1;
                    }
                    else if (value > 4)
                    {
                        value = 4;
                    }
                    this.MyDocumentFactor = value;
                }
            }
        }
        // 共用屬性
        public Int64 LetterMemorySize
        {
            get
            {
                // Five bytes per letter record, the same size GetMemory reports as MyMemorySize;
                // the count is widened to 64 bits before multiplying.
                return (Int64)this.MyInfoCount * 5;
            }
        }
        public Int64 RestoreMemorySize
        {
            get
            {
                return this.MyRestoreMemorySize;
            }
        }
        public List<EvreRaTextLetterFont> FontList
        {
            // Returns the live list rather than a copy, so changes made through it affect this
            // object; each item's pHeader points into native memory owned here.
            get
            {
                return this.MyFontList;
            }
        }
        public List<EvreRaTextLetterColor> ColorList
        {
            get
            {
                return this.MyColorList;
            }
        }
        public List<EvreRaTextLetterRestore> RestoreList
        {
            get
            {
                return this.MyRestoreList;
            }
        }
        public ITDDrawTextLetterMessage MessageControl
        {
            // When set, long rendering loops report progress through UpdateLetter only after more
            // than MessageSecond ticks have passed since the previous report.
            get
            {
                return this.MyMessage;
            }
            set
            {
                this.MyMessage = value;
            }
        }
        public Int32 MessageSecond
        {
            get
            {
                return this.MyMessageSecond;
            }
            // Clamped to 15 through 65535 so it fits the UInt16 field.
            set
            {
                if (value < 15)
                {
                    value = 15;
                }
                else if (value > 65535)
                {
                    value = 65535;
                }
                this.MyMessageSecond = (UInt16)value;
            }
        }
        // 釋放記憶體
        ~EvreRaTextLetter()
        {
            // The finalizer frees the native memory through the same path as Dispose.
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disposing is not consulted: Release runs for both paths, and a second call does nothing
        /// because Release only acts while pFont is non-null.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean Disposing)
        {
            this.Release();
        }
        // 釋放變數
        private unsafe void ReleaseBitmap()
        {
            // Deletes the bitmap handle if one exists and clears pBitmapMem in the same step, as
            // Release also does.
            HBITMAP__* pHandle = this.MyHBitmap;
            if (pHandle != null)
            {
                EvreRa.Module1.DeleteObject((void*)pHandle);
                this.MyHBitmap = null;
                this.pBitmapMem = null;
            }
        }
        private unsafe void CreateDevice()
        {
            // Creates the device context once; later calls keep the existing handle until
            // ReleaseDevice or Release deletes it.
            if (this.MyHDC == null)
            {
                this.MyHDC = EvreRa.Module1.CreateCompatibleDC(null);
            }
        }
        private unsafe void ReleaseDevice()
        {
            // Deletes the handle and nulls the field so CreateDevice can make a fresh one later.
            HDC__* pHandle = this.MyHDC;
            if (pHandle != null)
            {
                EvreRa.Module1.DeleteDC(pHandle);
                this.MyHDC = null;
            }
        }

        // 私有函數
        private unsafe void RemoveLetter(Int32 Index, Int32 Count)
        {
            // Only decrements reference counts for the letters in the range and leaves the records
            // in place; DeleteLetter removes them with RemoveInfo afterwards. A color count
            // reaching zero raises ColorUnused and a glyph count reaching zero raises
            // LetterRemove, and DeleteLetter uses those bits to decide which ID passes to run.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            _TDINFOHEADER* pInfoEnd = this.pInfo + (Index + Count);
            _TDFONTHEADER* pFont = this.pFont;
            _TDCOLORHEADER* pColor = this.pColor;
            Byte StopColor = 0;
            Byte StopLetter = 0;
            if (pInfoItem < pInfoEnd)
            {
                do
                {
                    _TDCOLORHEADER* pColorItem = pColor + pInfoItem->ColorID;
                    // Each record's glyph is reached through its font: pFont[FontID].pLetter
                    // indexed by LetterID.
                    _TDLETTERHEADER* pLetter = pFont[pInfoItem->FontID].pLetter + pInfoItem->LetterID;
                    --pColorItem->Count;
                    --pLetter->Count;
                    Int32 LetterCount = pLetter->Count;
                    if (pColorItem->Count == 0)
                    {
                        StopColor = 1;
                    }
                    if (LetterCount == 0)
                    {
                        StopLetter = 1;
                    }
                }
                while ((pInfoItem += 1) < pInfoEnd);
                // The flags are raised once after the loop, however many counts reached zero.
                if (StopColor == 1)
                {
                    this.MyFlags |= EvreRaTextLetterFlags.ColorUnused;
                }
                if (StopLetter == 1)
                {
                    this.MyFlags |= EvreRaTextLetterFlags.LetterRemove;
                }
            }
        }
        private unsafe void RemoveSeparator(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            Int32 Index,
            Int32 Count
            )
        {
            // Clears marks of value 1 in the range and leaves other mark values alone, then
            // rebuilds words, widest word, rows and caret because word boundaries depend on the
            // marks. It turns UseSeparator off with a Separator flag if it was on, and selects the
            // range when UseSelect is true.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            _TDINFOHEADER* pInfoEnd = this.pInfo + (Index + Count);
            if (pInfoItem < pInfoEnd)
            {
                do
                {
                    if (pInfoItem->IsSeparator == 1)
                    {
                        pInfoItem->IsSeparator = 0;
                    }
                }
                while ((pInfoItem += 1) < pInfoEnd);
            }
            this.UpdateWord();
            this.UpdateWordMax();
            this.UpdateWordRow();
            this.UpdateCaretLocation();
            if (this.MyUseSeparator)
            {
                this.MyUseSeparator = false;
                this.MyFlags |= EvreRaTextLetterFlags.Separator;
            }
            if (UseSelect)
            {
                this.UpdateSelect(Index, Count);
            }
        }
        private unsafe EvreRaTextLetterColor CreateColorItem(UInt32 Color)
        {
            // Appends a color at the next free slot of pColor, whose position becomes its ID, and
            // makes it the caret color so the next typed letter uses it. Callers such as AddColor
            // check the limit first; the byte cast holds because the limit is at most 256.
            // Example: with three colors the new one takes slot and ID 3.
            Int32 Index = this.MyColorList.Count;
            _TDCOLORHEADER* pColorItem = this.pColor + Index;
            pColorItem->Color = Color;
            Byte b = (Byte)Index;
            pColorItem->Index = b;
            this.MyCaretColorID = b;
            this.MyFlags |= EvreRaTextLetterFlags.ColorIDCaret | EvreRaTextLetterFlags.ColorAdd;
            EvreRaTextLetterColor Item = new EvreRaTextLetterColor();
            Item.MyFlags = EvreRaTextLetterColorFlags.ColorAdd;
            Item.pHeader = pColorItem;
            this.MyColorList.Add(Item);
            // Adding the first color can end the empty state, so UpdateEmpty is rerun.
            this.UpdateEmpty();
            return Item;
        }
        private unsafe EvreRaFont[] CreateFontArray(Int32 Count, Byte* pUsed)
        {
            // Builds the array of fonts marked 1 in pUsed and rewrites each mark in place to that
            // font's position in the new array, so CreateFontIDArray can translate IDs afterwards.
            // Example: marks [1,0,1,1] give fonts [f0,f2,f3] and pUsed becomes [0,0,1,2]. Count is
            // the number of marks, as returned by GetFontCount.
            EvreRaFont[] FontArray = new EvreRaFont[Count];
            Byte* pUsedEnd = pUsed + this.MyFontList.Count;
            Byte Item = 0;
            Int32 FontID = 0;
            if (pUsed < pUsedEnd)
            {
                do
                {
                    if (pUsed[0] == 1)
                    {
                        FontArray[Item] = this.MyFontList[FontID].MyFont;
                        // Each entry is tested before it is overwritten and visited once, so a
                        // remapped value of 1 is not mistaken for a mark.
                        pUsed[0] = Item;
                        ++Item;
                    }
                    ++FontID;
                }
                while (++pUsed < pUsedEnd);
            }
            return FontArray;
        }
        private unsafe UInt32[] CreateColorArray(Int32 Count, Byte* pUsed)
        {
            // Same remapping as CreateFontArray, but reads each color value straight from the
            // pColor headers in slot order.
            UInt32[] ColorArray = new UInt32[Count];
            _TDCOLORHEADER* pColorItem = this.pColor;
            Byte* pUsedEnd = pUsed + this.MyColorList.Count;
            Byte Item = 0;
            if (pUsed < pUsedEnd)
            {
                do
                {
                    if (pUsed[0] == 1)
                    {
                        ColorArray[Item] = pColorItem->Color;
                        pUsed[0] = Item;
                        ++Item;
                    }
                    ++pColorItem;
                }
                while (++pUsed < pUsedEnd);
            }
            return ColorArray;
        }
        private unsafe Byte[] CreateFontIDArray(Int32 Index, Int32 Count, Byte* pUsed)
        {
            // Passes the font ID of each letter in the range through the pUsed table produced by
            // CreateFontArray, giving IDs relative to the exported font array.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            _TDINFOHEADER* pInfoEnd = pInfoItem + Count;
            Byte[] FontIDArray = new Byte[Count];
            for (Int32 ID = 0; pInfoItem < pInfoEnd; ++pInfoItem, ++ID)
            {
                FontIDArray[ID] = pUsed[pInfoItem->FontID];
            }
            return FontIDArray;
        }
        private unsafe Byte[] CreateColorIDArray(Int32 Index, Int32 Count, Byte* pUsed)
        {
            // Color counterpart of CreateFontIDArray; pUsed must already hold the positions
            // written by CreateColorArray.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            _TDINFOHEADER* pInfoEnd = pInfoItem + Count;
            Byte[] ColorIDArray = new Byte[Count];
            for (Int32 ID = 0; pInfoItem < pInfoEnd; ++pInfoItem, ++ID)
            {
                ColorIDArray[ID] = pUsed[pInfoItem->ColorID];
            }
            return ColorIDArray;
        }
        private unsafe Byte[] CreateLetterTypeIDArray(Int32 Index, Int32 Count)
        {
            // Copies the raw IsSeparator value of each letter in the range, without remapping.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            _TDINFOHEADER* pInfoEnd = pInfoItem + Count;
            Byte[] LetterTypeIDArray = new Byte[Count];
            for (Int32 ID = 0; pInfoItem < pInfoEnd; ++pInfoItem, ++ID)
            {
                LetterTypeIDArray[ID] = pInfoItem->IsSeparator;
            }
            return LetterTypeIDArray;
        }
        private unsafe void MakeDisplayFont(EvreRaTextLetterFont FontItem)
        {
            // Scales the font's em-unit metrics to display pixels as value * MydSize / MyEmSize *
            // zoom, then builds the display font at MydSize * zoom. Example: underline size 150,
            // size 20, em 2048 and zoom 1.5 give 2.197, which rounds to 2.
            _TDFONTHEADER* pFontItem = FontItem.pHeader;
            FontStyle Style = FontItem.MyFont.Style;
            if (FontItem.MyEmUnderlineSize > 0)
            {
                pFontItem->dUnderlineY =
                    (Double)FontItem.MyEmUnderlineY *
                    FontItem.MydSize / FontItem.MyEmSize * this.MyZoomFactor;
                Int32 UnderlineSize = (Int32)(
                    (Double)FontItem.MyEmUnderlineSize *
                    FontItem.MydSize / FontItem.MyEmSize * this.MyZoomFactor + 0.5);
                pFontItem->UnderlineSize = UnderlineSize;
                // A thickness that rounds to 0 is raised to 1.
                if (UnderlineSize < 1)
                {
                    pFontItem->UnderlineSize = 1;
                }
                // XOR flips the Underline bit of the style given to the display font while the
                // scaled position and thickness go to the font header; the strikeout branch below
                // does the same for Strikeout.
                Style ^= FontStyle.Underline;
            }
            if (FontItem.MyEmStrikeoutSize > 0)
            {
                pFontItem->dStrikeoutY =
                    (Double)FontItem.MyEmStrikeoutY *
                    FontItem.MydSize / FontItem.MyEmSize * this.MyZoomFactor;
                Int32 StrikeoutSize = (Int32)(
                    (Double)FontItem.MyEmStrikeoutSize *
                    FontItem.MydSize / FontItem.MyEmSize * this.MyZoomFactor + 0.5);
                pFontItem->StrikeoutSize = StrikeoutSize;
                if (StrikeoutSize < 1)
                {
                    pFontItem->StrikeoutSize = 1;
                }
                Style ^= FontStyle.Strikeout;
            }
            pFontItem->dAscent =
                (Double)FontItem.MyEmAscent *
                FontItem.MydSize / FontItem.MyEmSize * this.MyZoomFactor;
            pFontItem->dDescent =
                (Double)FontItem.MyEmDescent *
                FontItem.MydSize / FontItem.MyEmSize * this.MyZoomFactor;
            // GraphicsUnit.Pixel makes the em size a pixel count at the current zoom, so this has
            // to be rerun whenever the zoom changes, as SetDisplayFactor does.
            FontItem.MyDisplayFont = new EvreRaFont(FontItem.MyFont.Family, (Single)(FontItem.MydSize * this.MyZoomFactor), Style, GraphicsUnit.Pixel);
        }
        private unsafe void MakeDisplayRectangle(
            Int32 Width,
            Int32 Height
            )
        {
            // Finds the bounding box of pixels other than 0xFFFFFFFF in the top-left Width by
            // Height area of the bitmap, stepping rows by MyBitmapWidth. Left starts at Width - 1
            // and Right at 0 so the first differing pixel narrows them; Top and Bottom start at
            // -1, meaning no such pixel yet.
            Int32 Left = Width - 1;
            Int32 Right = 0;
            Int32 Top = -1;
            Int32 Bottom = -1;
            UInt32* pLine = this.pBitmapMem;
            Int32 WidthMax = this.MyBitmapWidth;
            for (Int32 Y = 0; Y < Height; ++Y)
            {
                UInt32* ptr = pLine;
                UInt32* pLineEnd = pLine + Width;
                Int32 X = 0;
                // Skips this row's leading background run; X ends at the first differing pixel.
                while (ptr < pLineEnd && ptr[0] == 0xFFFFFFFF)
                {
                    ++X;
                    ++ptr;
                }
                if (ptr < pLineEnd)
                {
                    if (Left > X)
                    {
                        Left = X;
                    }
                    if (Top == -1)
                    {
                        Top = Y;
                    }
                    // Test keeps the position of the last differing pixel in the row, which is the
                    // row's right edge.
                    Int32 Test = X;
                    ++X;
                    ++ptr;
                    while (ptr < pLineEnd)
                    {
                        if (ptr[0] != 0xFFFFFFFF)
                        {
                            Test = X;
                        }
                        ++X;
                        ++ptr;
                    }
                    if (Right < Test)
                    {
                        Right = Test;
                    }
                    Bottom = Y;
                }
                pLine += WidthMax;
            }
            // Example: differing pixels only at (3,2) and (7,5) give X 3, Y 2, width 5 and height
            // 4. With none, only MyImageWidth is set to 0 and the other fields keep their old
            // values.
            if (Top != -1)
            {
                this.MyImageX = Left;
                this.MyImageY = Top;
                this.MyImageWidth = Right - Left + 1;
                this.MyImageHeight = Bottom - Top + 1;
                return;
            }
            this.MyImageWidth = 0;
        }
        private unsafe UInt16 AddLetter(EvreRaTextLetterFont FontItem, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char Letter)
        {
            // Creates the glyph entry for Letter in FontItem, passing 1 where AddLetterUnused
            // passes 0, and returns its ID. Carriage return (13) and line feed (10) get no width
            // measurement or image; other letters are measured and rendered, and with a message
            // control set, progress is reported once more than MessageSecond ticks have passed
            // since the last report.
            EvreRaTextLetterValue LetterItem = this.CreateLetterItem(FontItem, Letter, 1);
            Int32 Code = (Int32)Letter;
            if (Code != 10)
            {
                if (Code != 13)
                {
                    this.MakeCharWidths(FontItem, LetterItem);
                    this.MakeDisplayImage(FontItem, LetterItem);
                    if (this.MyMessage != null)
                    {
                        UInt64 Tick = EvreRa.Module1.GetTickCount64();
                        if (this.MyMessageSecond + this.MyMessageTime < Tick)
                        {
                            this.MyMessage.UpdateLetter(this.MyMessageCount);
                            ++this.MyMessageCount;
                            this.MyMessageTime = EvreRa.Module1.GetTickCount64();
                        }
                    }
                }
            }
            return LetterItem.pHeader->ID;
        }
        private void AddLetterUnused(EvreRaTextLetterFont FontItem, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char Letter)
        {
            // Same as AddLetter but passes 0 as the count to CreateLetterItem and returns nothing.
            EvreRaTextLetterValue LetterItem = this.CreateLetterItem(FontItem, Letter, 0);
            Int32 Code = (Int32)Letter;
            if (Code != 10)
            {
                if (Code != 13)
                {
                    this.MakeCharWidths(FontItem, LetterItem);
                    this.MakeDisplayImage(FontItem, LetterItem);
                    if (this.MyMessage != null)
                    {
                        UInt64 Tick = EvreRa.Module1.GetTickCount64();
                        if (this.MyMessageSecond + this.MyMessageTime < Tick)
                        {
                            this.MyMessage.UpdateLetter(this.MyMessageCount);
                            ++this.MyMessageCount;
                            this.MyMessageTime = EvreRa.Module1.GetTickCount64();
                        }
                    }
                }
            }
        }
        private void AddRestore(EvreRaTextLetterRestore RestoreItem)
        {
            // Adds the new entry's size first, then merges earlier typed letters into a string
            // entry when appropriate, discards redo entries, enforces the entry limit and appends.
            // Merging is only tried once at least two entries are applied.
            this.MyRestoreMemorySize += RestoreItem.UpdateMemorySize();
            Int32 RestoreIndex = this.MyRestoreIndex;
            if (RestoreIndex > 1)
            {
                // A new non-space InsertChar merges the previous run only if the previous entry is
                // a non-space InsertChar with a different font or color; any other new entry
                // merges it unconditionally. Example: typing a, b, c at positions 5 to 7 and then
                // a space turns the three InsertChar entries into one InsertString of abc at 5
                // before the space is appended.
                if (RestoreItem.MyType == EvreRaTextLetterRestoreType.InsertChar && RestoreItem.MyLetter != ' ')
                {
                    EvreRaTextLetterRestore Item = this.MyRestoreList[RestoreIndex - 1];
                    // The Object casts make the font test a reference comparison, not IsEqual.
                    if (Item.MyType == EvreRaTextLetterRestoreType.InsertChar &&
                        Item.MyLetter != ' ' &&
                        ((Object)Item.MyFont != (Object)RestoreItem.MyFont ||
                        Item.MyColor != RestoreItem.MyColor))
                    {
                        this.CombineRestoreChar();
                    }
                }
                else
                {
                    this.CombineRestoreChar();
                }
            }
            Int32 Index = this.MyRestoreIndex;
            Int32 Count = this.MyRestoreList.Count;
            if (Count > 0)
            {
                // Entries from MyRestoreIndex onward had been undone; a new edit invalidates them,
                // so their sizes are subtracted and they are removed, raising RestoreRemove.
                if (Index != Count)
                {
                    Int32 I = Index;
                    if (Index < Count)
                    {
                        do
                        {
                            this.MyRestoreMemorySize -= this.MyRestoreList[I].MySize;
                        }
                        while (++I < Count);
                    }
                    this.MyRestoreList.RemoveRange(Index, Count - Index);
                    this.MyFlags |= EvreRaTextLetterFlags.RestoreRemove;
                }
                else if (Count == this.MyRestoreCountMax)
                {
                    // The oldest entry is dropped only when no redo entries existed and the list
                    // is full, so after the append the length equals MyRestoreCountMax.
                    this.MyRestoreMemorySize -= this.MyRestoreList[0].MySize;
                    this.MyRestoreList.RemoveAt(0);
                    this.MyFlags |= EvreRaTextLetterFlags.RestoreRemove;
                }
            }
            this.MyRestoreList.Add(RestoreItem);
            // The index then points past the new entry, so it counts as applied.
            this.MyRestoreIndex = this.MyRestoreList.Count;
            this.MyFlags |= EvreRaTextLetterFlags.RestoreAdd;
        }
        private EvreRaTextLetterFont GetFontItem(EvreRaFont Font)
        {
            // Linear search using IsEqual rather than reference equality; returns null when no
            // font matches.
            List<EvreRaTextLetterFont>.Enumerator Enumerator = this.MyFontList.GetEnumerator();
            if (Enumerator.MoveNext())
            {
                do
                {
                    EvreRaTextLetterFont Current = Enumerator.Current;
                    if (Current.MyFont.IsEqual(Font))
                    {
                        return Current;
                    }
                }
                while (Enumerator.MoveNext());
            }
            return null;
        }
        private unsafe EvreRaTextLetterColor GetColorItem(UInt32 Color)
        {
            // Linear search comparing the stored color value exactly; returns null when absent.
            List<EvreRaTextLetterColor>.Enumerator Enumerator = this.MyColorList.GetEnumerator();
            if (Enumerator.MoveNext())
            {
                EvreRaTextLetterColor Current;
                _TDCOLORHEADER* Handle;
                do
                {
                    Current = Enumerator.Current;
                    Handle = Current.pHeader;
                    if (Handle->Color == Color)
                    {
                        return Current;
                    }
                }
                while (Enumerator.MoveNext());
            }
            return null;
        }
        private unsafe Double GetImageWidth(UInt32* pMem, Int32 Width, Int32 Height)
        {
            // Estimates the inked width of a glyph image with fractional edges: in the first and
            // last pixel columns it finds the darkest pixel, taken as the sum of its first three
            // bytes (765 when all are 255), and subtracts the blank share of each edge column from
            // Width. Example: Width 10, an all-765 left column and a right column whose darkest
            // sum is 510 give 10 - 1 - 0.667 = 8.333.
            Byte* Start = (Byte*)pMem;
            Byte* End = (Byte*)(pMem + (Width - 1));
            Byte* MemEnd = (Byte*)(pMem + (Width * Height));
            Int32 Length = Width << 2;
            Int32 Left = 765;
            Int32 Right = 765;
            if (pMem < MemEnd)
            {
                do
                {
                    Int32 L = (Int32)(Start[0] + Start[1] + Start[2]);
                    if (Left > L)
                    {
                        Left = L;
                    }
                    // Both cursors advance one full row, Width * 4 bytes, per iteration; the loop
                    // ends when the left-column cursor passes the end of the image.
                    Start = (Byte*)(Length + Start);
                    Int32 R = (Int32)(End[0] + End[1] + End[2]);
                    if (Right > R)
                    {
                        Right = R;
                    }
                    End = (Byte*)(Length + End);
                }
                while (Start < MemEnd);
            }
            // A single column is both edges, so its coverage is returned directly: a darkest sum
            // of 0 gives 1.0 and 765 gives 0.
            if (Width == 1)
            {
                return (765.0 - (Double)Left) / 765.0;
            }
            return ((Double)Width - (Double)Left / 765.0 - (Double)Right / 765.0);
        }
        private unsafe Double GetImageWidthA(UInt32* pMem, Int32 Width, Int32 Height)
        {
            // Scans only the first pixel column and returns the darkest pixel's byte sum divided
            // by 765, so 1.0 means the column contains only pixels whose three bytes are all 255
            // and 0.0 means it holds a pixel whose three bytes are all 0.
            Byte* Start = (Byte*)pMem;
            Byte* MemEnd = (Byte*)(pMem + (Width * Height));
            Int32 Length = Width << 2;
            Int32 MaxValue = 765;
            if (pMem < MemEnd)
            {
                do
                {
                    Int32 Sum = (Int32)((Start[0] + Start[1]) + Start[2]);
                    if (MaxValue > Sum)
                    {
                        MaxValue = Sum;
                    }
                    Start = (Byte*)(Length + Start);
                }
                while (Start < MemEnd);
            }
            return ((Double)MaxValue / 765.0);
        }
        private unsafe Int32 GetIndexByLocation([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseBlock, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect, Int32 X, Int32 Y)
        {
            // Maps a display point to the index of the letter before it, or -1 for the start.
            // Coordinates are divided by the zoom, the row is the first whose cumulative bottom
            // exceeds Y with the last row catching everything below, and the span from the
            // previous header's EndIndex to the row's own is handed to the alignment helper.
            // UseBlock makes points above the text return -1 and points below it return the last
            // index.
            Int32 InfoCount = this.MyInfoCount;
            if (InfoCount == 0)
            {
                return -1;
            }
            if (UseBlock && Y < 0)
            {
                return -1;
            }
            _TDROWHEADER* Item2 = this.pRow + 1;
            _TDROWHEADER* LastRow = this.pRow + (this.MyRowCount - 1);
            Double TempX = (Double)X / this.MyZoomFactor;
            Double TempY = (Double)Y / this.MyZoomFactor;
            // The loop stops before testing the last row, so any Y below the earlier rows lands in
            // it.
            while (Item2 < LastRow && !(Item2->dHeight > TempY))
            {
                ++Item2;
            }
            _TDROWHEADER* pHeader = Item2 - 1;
            if (Item2 < LastRow)
            {
                switch (this.MyAlignment)
                {
                    case EvreRaTextAlignment.Left:
                        return this.GetIndexByLocationLeft(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX);

                    case EvreRaTextAlignment.Center:
                        return this.GetIndexByLocationCenter(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX, (Int32)(this.MyZoomFactor * (pHeader->dCenterWidth + pHeader->dStartX)));

                    case EvreRaTextAlignment.Right:
                        return this.GetIndexByLocationRight(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX, (Int32)(this.MyZoomFactor * (pHeader->dCenterWidth + pHeader->dStartX)));

                    // A justified row with UsedCount 0 is hit-tested as left-aligned, and the
                    // second switch treats the final row the same way.
                    case EvreRaTextAlignment.Justified:
                        {
                            Int32 UsedCount = pHeader->UsedCount;
                            if (UsedCount == 0)
                            {
                                return this.GetIndexByLocationLeft(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX);
                            }
                            return this.GetIndexByLocationJustified(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX, UsedCount, (Int32)(this.MyZoomFactor * pHeader->dStartX));
                        }
                }
                return -1;
            }
            // Only reached for the last row; with UseBlock a point below its bottom maps to the
            // end of the text.
            if (UseBlock && TempY > Item2->dHeight)
            {
                return (InfoCount - 1);
            }
            switch (this.MyAlignment)
            {
                case EvreRaTextAlignment.Left:
                    return this.GetIndexByLocationLeft(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX);

                case EvreRaTextAlignment.Center:
                    return this.GetIndexByLocationCenter(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX, (Int32)(this.MyZoomFactor * (pHeader->dCenterWidth + pHeader->dStartX)));

                case EvreRaTextAlignment.Right:
                    return this.GetIndexByLocationRight(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX, (Int32)(this.MyZoomFactor * (pHeader->dCenterWidth + pHeader->dStartX)));

                case EvreRaTextAlignment.Justified:
                    return this.GetIndexByLocationLeft(UseSelect, pHeader->EndIndex, Item2->EndIndex, TempX);
            }
            return -1;
        }
        private unsafe Int32 GetFontCount(Int32 Index, Int32 Count, Byte* pUsed)
        {
            // Marks each distinct font ID in the range with 1 in pUsed and returns how many were
            // newly marked, which is the distinct total only if pUsed starts zeroed. Example: IDs
            // 2, 0, 2, 5 mark 0, 2 and 5 and return 3.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            Int32 I = 0;
            _TDINFOHEADER* pInfoEnd = pInfoItem + Count;
            if (pInfoItem < pInfoEnd)
            {
                do
                {
                    if (pUsed[pInfoItem->FontID] == 0)
                    {
                        pUsed[pInfoItem->FontID] = 1;
                        ++I;
                    }
                }
                while (++pInfoItem < pInfoEnd);
            }
            return I;
        }
        private unsafe Int32 GetColorCount(Int32 Index, Int32 Count, Byte* pUsed)
        {
            // Color counterpart of GetFontCount, marking by ColorID.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            Int32 I = 0;
            _TDINFOHEADER* pInfoEnd = pInfoItem + Count;
            if (pInfoItem < pInfoEnd)
            {
                do
                {
                    if (pUsed[pInfoItem->ColorID] == 0)
                    {
                        pUsed[pInfoItem->ColorID] = 1;
                        ++I;
                    }
                }
                while (++pInfoItem < pInfoEnd);
            }
            return I;
        }
        private unsafe Int32 GetCaretLineBegin()
        {
            // Returns -1 when the caret is before the first letter. Otherwise it finds the first
            // row whose EndIndex is at least the caret index: if equal the caret index is kept,
            // otherwise the previous header's EndIndex is used. A result of 0 is also reported as
            // -1.
            Int32 CaretIndex = this.MyCaretIndex;
            if (CaretIndex == -1)
            {
                return -1;
            }
            _TDROWHEADER* pRowItem = this.pRow + 1;
            _TDROWHEADER* LastRow = this.pRow + this.MyRowCount;
            while (pRowItem < LastRow)
            {
                if (pRowItem->EndIndex >= CaretIndex)
                {
                    if (pRowItem->EndIndex != CaretIndex)
                    {
                        CaretIndex = (pRowItem - 1)->EndIndex;
                    }
                    break;
                }
                ++pRowItem;
            }
            if (CaretIndex == 0)
            {
                return -1;
            }
            return CaretIndex;
        }
        private unsafe Int32 GetCaretLineEnd()
        {
            // Returns the caret index unchanged when it is the last letter; otherwise one less
            // than the EndIndex of the first row ending beyond the caret, or the last index when
            // no row does.
            Int32 CaretIndex = this.MyCaretIndex;
            Int32 MaxIndex = this.MyInfoCount - 1;
            if (CaretIndex == MaxIndex)
            {
                return CaretIndex;
            }
            _TDROWHEADER* pRowItem = this.pRow + 1;
            _TDROWHEADER* pRowEnd = this.pRow + this.MyRowCount;
            while (pRowItem < pRowEnd)
            {
                if (pRowItem->EndIndex > CaretIndex)
                {
                    return pRowItem->EndIndex - 1;
                }
                ++pRowItem;
            }
            return MaxIndex;
        }
        private EvreRaFont[] GetFontArray()
        {
            // Returns null when no font has letters; otherwise the first MyFontCount list entries,
            // the count UpdateLetterID gives compacted IDs to.
            Int32 MyFontCount = this.MyFontCount;
            if (MyFontCount == 0)
            {
                return null;
            }
            EvreRaFont[] FontArray = new EvreRaFont[MyFontCount];
            Int32 I = 0;
            if (I < MyFontCount)
            {
                do
                {
                    FontArray[I] = this.MyFontList[I].MyFont;
                }
                while (++I < this.MyFontCount);
            }
            return FontArray;
        }
        private unsafe Char[][] GetFontLetterArray()
        {
            // For each of the first MyFontCount fonts, copies the character code of every glyph
            // header in order, so positions in each inner array follow that font's glyph header
            // order.
            Int32 MyFontCount = this.MyFontCount;
            if (MyFontCount == 0)
            {
                return null;
            }
            Char[] LetterArray;
            Char[][] FontLetterArray = new Char[MyFontCount][];
            _TDFONTHEADER* FontItem = this.pFont;
            Int32 I = 0;
            if (I < MyFontCount)
            {
                do
                {
                    Int32 ArrayCount = FontItem->LetterCount;
                    LetterArray = new Char[ArrayCount];
                    _TDLETTERHEADER* LetterItem = FontItem->pLetter;
                    Int32 J = 0;
                    if (J < ArrayCount)
                    {
                        do
                        {
                            LetterArray[J] = LetterItem->CharCode;
                            ++LetterItem;
                        }
                        while (++J < ArrayCount);
                    }
                    FontLetterArray[I] = LetterArray;
                    ++FontItem;
                }
                while (++I < this.MyFontCount);
            }
            return FontLetterArray;
        }
        private unsafe UInt32[] GetColorArray()
        {
            // Returns the first MyColorCount color values from pColor in slot order, or null when
            // no color is in use.
            Int32 X = this.MyColorCount;
            if (X == 0)
            {
                return null;
            }
            UInt32[] ColorArray = new UInt32[X];
            _TDCOLORHEADER* ColorItem = this.pColor;
            Int32 I = 0;
            if (I < X)
            {
                do
                {
                    ColorArray[I] = ColorItem->Color;
                    ++ColorItem;
                }
                while (++I < this.MyColorCount);
            }
            return ColorArray;
        }
        private void SetCaretFontID(Byte ID)
        {
            // Sets the font for the next typed letter and raises FontIDCaret; with no letters the
            // rows are rebuilt before the caret is placed.
            if (this.MyCaretFontID != ID)
            {
                this.MyCaretFontID = ID;
                this.MyFlags |= EvreRaTextLetterFlags.FontIDCaret;
                if (this.MyInfoCount == 0)
                {
                    this.UpdateWordRow();
                }
                this.UpdateCaretLocation();
            }
        }
        private void SetCaretColorID(Byte ID)
        {
            // A color change needs no relayout, so only the ID and flag change.
            if (this.MyCaretColorID != ID)
            {
                this.MyCaretColorID = ID;
                this.MyFlags |= EvreRaTextLetterFlags.ColorIDCaret;
            }
        }

        // 公開函數
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean ChangedFont(EvreRaTextLetterFont FontItem)
        {
            // Without a selection the font only becomes the caret font for later typing and no
            // undo entry is written. With a selection the undo entry is recorded first and a
            // failed recording aborts the change. A font not in the list, or an empty document,
            // yields ErrorSystem.
            this.ResetFlags();
            if (this.MyFontColorEmpty == false && this.MyFontList.IndexOf(FontItem) != -1)
            {
                Int32 FontID;
                _TDFONTHEADER* FontHandle;
                Int32 SelectCount = this.MySelectCount;
                if (SelectCount == 0)
                {
                    FontHandle = FontItem.pHeader;
                    // A null header falls back to font ID 0.
                    if (FontHandle != null)
                    {
                        FontID = (Int32)FontHandle->ID;
                    }
                    else
                    {
                        FontID = 0;
                    }
                    this.SetCaretFontID((Byte)FontID);
                    return true;
                }
                if (this.MyUseRestore && (this.AddRestoreChangedFont(this.MySelectIndex, SelectCount, FontItem.MyFont) == false))
                {
                    return false;
                }
                return this.ChangedFont(true, FontItem, this.MySelectIndex, this.MySelectCount);
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return false;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean ChangedColor(EvreRaTextLetterColor ColorItem)
        {
            // Same flow as the public ChangedFont: caret color only without a selection, otherwise
            // an undo entry followed by recoloring the selected letters.
            this.ResetFlags();
            if (this.MyFontColorEmpty == false && this.MyColorList.IndexOf(ColorItem) != -1)
            {
                Int32 ColorID;
                _TDCOLORHEADER* ColorHandle;
                Int32 SelectCount = this.MySelectCount;
                if (SelectCount == 0)
                {
                    ColorHandle = ColorItem.pHeader;
                    if (ColorHandle != null)
                    {
                        ColorID = ColorHandle->Index;
                    }
                    else
                    {
                        ColorID = 0;
                    }
                    this.SetCaretColorID((Byte)ColorID);
                    return true;
                }
                if (this.MyUseRestore && (this.AddRestoreChangedColor(this.MySelectIndex, SelectCount, ColorItem.Color) == false))
                {
                    return false;
                }
                return this.ChangedColor(true, ColorItem, this.MySelectIndex, this.MySelectCount);
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return false;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private unsafe Boolean ChangedColor(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            EvreRaTextLetterColor ColorItem,
            Int32 Index,
            Int32 Count
            )
        {
            // Reassigns every letter in the range whose color differs from ColorItem, moving the
            // reference counts from the old colors to the new one. Returns false when all letters
            // already had it, leaving caret and selection alone. Example: colors [0,0,2,0] set to
            // 2 change three letters, so color 0 loses three counts and color 2 gains three.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            Int32 I = 0;
            _TDINFOHEADER* pInfoEnd = pInfoItem + Count;
            _TDCOLORHEADER* pColor = this.pColor;
            Byte ColorID = ColorItem.pHeader->Index;
            Boolean Stop = false;
            if (pInfoItem < pInfoEnd)
            {
                _TDCOLORHEADER* p;
                Byte id;
                do
                {
                    id = pInfoItem->ColorID;
                    if (id != ColorID)
                    {
                        p = pColor + id;
                        --p->Count;
                        if (p->Count == 0)
                        {
                            Stop = true;
                        }
                        pInfoItem->ColorID = ColorID;
                        ++I;
                    }
                }
                while (++pInfoItem < pInfoEnd);
            }
            if (I == 0)
            {
                return false;
            }
            _TDCOLORHEADER* pNew = pColor + ColorID;
            // A color going from unused to used, or an old color dropping to zero, changes which
            // colors count as used, so IDs are recompacted, UpdateInfoID runs and the colors are
            // re-sorted, in that order.
            if (pNew->Count == 0)
            {
                ColorItem.MyFlags |= EvreRaTextLetterColorFlags.ColorUsed;
                this.MyFlags |= EvreRaTextLetterFlags.ColorUsed;
                Stop = true;
            }
            pNew->Count += I;
            if (Stop)
            {
                this.UpdateColorID();
                this.UpdateInfoID();
                this.SortColorID();
            }
            // The caret moves to the last letter of the range.
            this.UpdateCaretIndex((Count + Index) - 1);
            this.UpdateCaretID();
            this.UpdateCaretLocation();
            if (UseSelect)
            {
                this.UpdateSelect(Index, Count);
            }
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private unsafe Boolean ChangedSeparator(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            Int32 Index
            )
        {
            // Toggles the separator mark of one letter between 0 and 1; any other mark value is
            // refused with false and left unchanged.
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            switch (pInfoItem->IsSeparator)
            {
                case 0:
                    pInfoItem->IsSeparator = 1;
                    break;

                case 1:
                    pInfoItem->IsSeparator = 0;
                    break;

                default:
                    return false;
            }
            // With UseSelect, caret and selection move to that letter before layout, so the caret
            // location below is computed from the new index.
            if (UseSelect)
            {
                this.UpdateCaretIndex(Index);
                this.UpdateSelect(Index, 1);
            }
            this.UpdateWord();
            this.UpdateWordMax();
            this.UpdateWordRow();
            this.UpdateCaretLocation();
            return true;
        }
        private unsafe void UpdateColorID()
        {
            // Renumbers colors so those still referenced get consecutive IDs in slot order and
            // sets MyColorCount to how many there are. Only slots below the previous MyColorCount
            // are flagged as newly unused. Example: counts [3,0,5] give IDs 0 and 1, a count of 2,
            // and slot 2 flagged ColorID. Only the header Index changes here; callers run
            // UpdateInfoID afterwards.
            Int32 ColorID = 0;
            Int32 ColorCount = this.MyColorCount;
            Int32 ColorCountN = this.MyColorList.Count;
            Boolean UnusedN = false;
            Boolean ColorIDN = false;
            _TDCOLORHEADER* pColorItem = this.pColor;
            Int32 Index = 0;
            if (Index < ColorCountN)
            {
                EvreRaTextLetterColor ColorItem;
                do
                {
                    ColorItem = this.MyColorList[Index];
                    if (pColorItem->Count == 0)
                    {
                        if (Index < ColorCount)
                        {
                            ColorItem.MyFlags |= EvreRaTextLetterColorFlags.ColorUnused;
                            UnusedN = true;
                        }
                    }
                    else
                    {
                        if (ColorID != Index)
                        {
                            pColorItem->Index = (Byte)ColorID;
                            ColorItem.MyFlags |= EvreRaTextLetterColorFlags.ColorID;
                            ColorIDN = true;
                        }
                        ++ColorID;
                    }
                    ++pColorItem;
                }
                while (++Index < ColorCountN);
            }
            this.MyColorCount = ColorID;
            if (UnusedN)
            {
                this.MyFlags |= EvreRaTextLetterFlags.ColorUnused;
            }
            if (ColorIDN)
            {
                this.MyFlags |= EvreRaTextLetterFlags.ColorID;
            }
        }
        private unsafe void UpdateLetterID()
        {
            // Per font, gives glyphs still in use consecutive IDs with the CharUsed lookup updated
            // to match, and releases glyphs whose count is zero: alpha memory is freed, the lookup
            // entry reset to 0xFFFF and the managed item detached and removed. Fonts left with no
            // glyph are flagged FontUnused if below the old MyFontCount; the rest get consecutive
            // font IDs, and MyFontCount becomes their number.
            Int32 FontCountN = this.MyFontList.Count;
            Int32 FontCount = this.MyFontCount;
            Int32 FontID = 0;
            Boolean LetterIDN = false;
            Boolean LetterRemoveN = false;
            Boolean FontIDN = false;
            Boolean FontUnusedN = false;
            _TDFONTHEADER* FontItem = this.pFont;
            Int32 Index = 0;
            if (Index < FontCountN)
            {
                do
                {
                    EvreRaTextLetterFont FontItemN = this.MyFontList[Index];
                    Int32 LetterCount = FontItem->LetterCount;
                    Int32 LetterIndex = 0;
                    Boolean FontLetterIDN = false;
                    Boolean FontLetterRemoveN = false;
                    _TDLETTERHEADER* LetterItem = FontItem->pLetter;
                    UInt16* pCharUsed = FontItem->CharUsed;
                    Int32 I = 0;
                    if (I < LetterCount)
                    {
                        do
                        {
                            // LetterIndex doubles as the managed list position, because each
                            // removal shifts the following items down to that same position.
                            EvreRaTextLetterValue LetterItemM = FontItemN.MyLetterList[LetterIndex];
                            if (LetterItem->Count != 0)
                            {
                                if (LetterIndex != I)
                                {
                                    UInt16 LetterID = (UInt16)LetterIndex;
                                    LetterItem->ID = LetterID;
                                    pCharUsed[LetterItem->CharCode] = LetterID;
                                    LetterItemM.MyFlags |= EvreRaTextLetterValueFlags.LetterID;
                                    FontLetterIDN = true;
                                }
                                ++LetterIndex;
                            }
                            else
                            {
                                if (LetterItem->MemAlpha != null)
                                {
                                    EvreRa.Module1.free((void*)LetterItem->MemAlpha);
                                    LetterItem->MemAlpha = null;
                                }
                                // 0xFFFF in CharUsed marks a character with no glyph entry in this
                                // font.
                                pCharUsed[LetterItem->CharCode] = 0xFFFF;
                                FontItemN.MyLetterList.RemoveAt(LetterIndex);
                                LetterItemM.pHeader = null;
                                LetterItemM.MyFlags |= EvreRaTextLetterValueFlags.LetterRemove;
                                FontLetterRemoveN = true;
                            }
                            ++LetterItem;
                        }
                        while (++I < LetterCount);
                    }
                    FontItemN.MyLetterIndex = LetterIndex;
                    if (FontLetterIDN)
                    {
                        FontItemN.MyFlags |= EvreRaTextLetterFontFlags.LetterID;
                        LetterIDN = true;
                    }
                    if (FontLetterRemoveN)
                    {
                        FontItemN.MyFlags |= EvreRaTextLetterFontFlags.LetterRemove;
                        LetterRemoveN = true;
                    }
                    if (LetterIndex == 0)
                    {
                        if (Index < FontCount)
                        {
                            FontItemN.MyFlags |= EvreRaTextLetterFontFlags.FontUnused;
                            FontUnusedN = true;
                        }
                    }
                    else
                    {
                        if (FontID != Index)
                        {
                            FontItem->ID = (Byte)FontID;
                            FontItemN.MyFlags |= EvreRaTextLetterFontFlags.FontID;
                            FontIDN = true;
                        }
                        ++FontID;
                    }
                    ++FontItem;
                }
                while (++Index < FontCountN);
            }
            this.MyFontCount = FontID;
            if (LetterIDN)
            {
                this.MyFlags |= EvreRaTextLetterFlags.LetterID;
            }
            if (LetterRemoveN)
            {
                this.MyFlags |= EvreRaTextLetterFlags.LetterRemove;
            }
            if (FontIDN)
            {
                this.MyFlags |= EvreRaTextLetterFlags.FontID;
            }
            if (FontUnusedN)
            {
                this.MyFlags |= EvreRaTextLetterFlags.FontUnused;
            }
        }
        private void UpdateEmpty()
        {
            // Editing needs at least one font and one color. When either list is empty the
            // selection is cleared, raising SelectChanged only if one existed, the caret goes
            // before the first letter and the empty state is set.
            if (this.MyColorList.Count > 0 && this.MyFontList.Count > 0)
            {
                this.MyFontColorEmpty = false;
            }
            else
            {
                this.MyUseSelectHighlight = true;
                if (this.MySelectIndex != 0 || this.MySelectCount != 0)
                {
                    this.MySelectIndex = 0;
                    this.MySelectCount = 0;
                    this.MyFlags |= EvreRaTextLetterFlags.SelectChanged;
                }
                this.UpdateCaretIndex(-1);
                this.MyFontColorEmpty = true;
            }
        }
        private unsafe void UpdateBorderSize()
        {
            // The border is the widest separator glyph over all fonts, rounded up: widths 3.2 and
            // 2.9 give 4, and an empty font list gives 0.
            Double Border = 0.0;
            List<EvreRaTextLetterFont>.Enumerator Enumerator = this.MyFontList.GetEnumerator();
            if (Enumerator.MoveNext())
            {
                do
                {
                    Double t = Enumerator.Current.MySeparatorLetter.pHeader->dWidth;
                    if (Border < t)
                    {
                        Border = t;
                    }
                }
                while (Enumerator.MoveNext());
            }
            Int32 B = (Int32)Math.Ceiling(Border);
            if (this.MyBorderSize != B)
            {
                this.MyBorderSize = B;
                this.MyFlags |= EvreRaTextLetterFlags.BorderSize;
            }
        }
        private unsafe void UpdateWordMax()
        {
            // With no words the previous width is kept. Otherwise the widest word is rounded up,
            // so 187.3 becomes 188, and WordMaxWidth is raised only when that integer changes.
            Int32 wordCount = this.MyWordCount;
            if (wordCount != 0)
            {
                Double WordMaxWidth = 0.0;
                _TDWORDHEADER* wordItem = this.pWord;
                _TDWORDHEADER* wordEnd = this.pWord + wordCount;
                while (wordItem < wordEnd)
                {
                    if (WordMaxWidth < wordItem->dWidth)
                    {
                        WordMaxWidth = wordItem->dWidth;
                    }
                    wordItem++;
                }
                Int32 wordWidth = (Int32)(Math.Ceiling(WordMaxWidth));
                if (this.MyWordMaxWidth != wordWidth)
                {
                    this.MyWordMaxWidth = wordWidth;
                    this.MyFlags |= EvreRaTextLetterFlags.WordMaxWidth;
                }
            }
        }
        private unsafe void UpdateDisplaySize()
        {
            // Derives the display size from the current rows without rewrapping. The wrapping
            // width in document units is clamped to at least 0 and at least the widest word, then
            // multiplied by the zoom. Example: display width 400, border 4 and zoom 2 give (400 -
            // 8) / 2 = 196; with a widest word of 250 it becomes 250 and the display width 500.
            Int32 TextWidth;
            if (this.MyUseDisplayWidth)
            {
                TextWidth = (Int32)((this.MyTextWidth - 2 * this.MyBorderSize) / this.MyZoomFactor);
            }
            else
            {
                TextWidth = this.MyTextWidth;
            }
            Double DisplayWidth = TextWidth;
            if (DisplayWidth < 0)
            {
                DisplayWidth = 0.0;
            }
            if (DisplayWidth < this.MyWordMaxWidth)
            {
                DisplayWidth = this.MyWordMaxWidth;
            }
            Int32 Width = (Int32)(this.MyZoomFactor * DisplayWidth);
            if (this.MyDisplayWidth != Width)
            {
                this.MyDisplayWidth = Width;
                this.MyFlags |= EvreRaTextLetterFlags.DisplayWidth;
            }
            // pRow[MyRowCount - 1] is the last row header, whose dHeight is the bottom of the
            // whole text, so the height is that times the zoom.
            Int32 Height = (Int32)(this.pRow[this.MyRowCount - 1].dHeight * this.MyZoomFactor);
            if (this.MyDisplayHeight != Height)
            {
                this.MyDisplayHeight = Height;
                this.MyFlags |= EvreRaTextLetterFlags.DisplayHeight;
            }
        }
        private unsafe void UpdateCaretLocation()
        {
            // Places the caret from its index: the caret's row is the first whose EndIndex exceeds
            // the caret index, and the previous header gives the row's top, start index and line
            // offset. Vertical values use the caret font's metrics and the X position comes from
            // the alignment helper. Nothing changes when no font exists or no row matches.
            if (this.MyFontList.Count != 0)
            {
                _TDFONTHEADER* Caret = this.pFont + this.MyCaretFontID;
                _TDROWHEADER* Row = this.pRow;
                _TDROWHEADER* Item1 = Row + 1;
                _TDROWHEADER* RowEnd = Row + this.MyRowCount;
                Int32 Index = this.MyCaretIndex;
                while (Item1 < RowEnd && !(Item1->EndIndex > Index))
                {
                    ++Item1;
                }
                if (Item1 < RowEnd)
                {
                    _TDROWHEADER* Last = Item1 - 1;
                    // Stores one pixel above the row's top and one pixel below its bottom, in
                    // display pixels.
                    this.MyCaretUpY = ((Int32)(this.MyZoomFactor * Last->dHeight)) - 1;
                    this.MyCaretDownY = ((Int32)(this.MyZoomFactor * Item1->dHeight)) + 1;
                    // Each term is scaled and truncated separately, so the sum can differ by a
                    // pixel from scaling the total once.
                    this.MyCaretY = ((Int32)(this.MyZoomFactor * (Last->dLineY - Caret->dSeparatorY))) + ((Int32)(this.MyZoomFactor * Last->dHeight));
                    // Adding 0.5 before truncation rounds the caret height to the nearest pixel,
                    // so 17.6 becomes 18.
                    this.MyCaretHeight = (Int32)((this.MyZoomFactor * (Caret->dEmSquare + Caret->dSeparatorY)) + 0.5);
                    switch (this.MyAlignment)
                    {
                        case EvreRaTextAlignment.Left:
                            this.UpdateCaretLeft(Last->EndIndex, Item1->EndIndex);
                            break;

                        case EvreRaTextAlignment.Center:
                            this.UpdateCaretCenter(Last->EndIndex, Item1->EndIndex, (Int32)(this.MyZoomFactor * (Last->dCenterWidth + Last->dStartX)));
                            break;

                        case EvreRaTextAlignment.Right:
                            this.UpdateCaretRight(Last->EndIndex, Item1->EndIndex, (Int32)(this.MyZoomFactor * (Last->dCenterWidth + Last->dStartX)));
                            break;

                        case EvreRaTextAlignment.Justified:
                            {
                                Int32 UsedCount = Last->UsedCount;
                                if (UsedCount == 0)
                                {
                                    this.UpdateCaretLeft(Last->EndIndex, Item1->EndIndex);
                                }
                                else
                                {
                                    this.UpdateCaretJustified(Last->EndIndex, Item1->EndIndex, UsedCount, (Int32)(this.MyZoomFactor * Last->dStartX));
                                }
                                break;
                            }
                    }
                    // Resets the remembered horizontal position to the new caret X.
                    this.MyCaretUpDownX = this.MyCaretX;
                }
            }
        }
        private void UpdateLine()
        {
            // The order matters: rows are wrapped from the word list and the widest word, and the
            // caret is placed from the rows.
            this.UpdateWord();
            this.UpdateWordMax();
            this.UpdateWordRow();
            this.UpdateCaretLocation();
        }
        private unsafe void UpdateCaretID()
        {
            Int32 MyCaretFontID;
            Int32 MyCaretColorID;
            _TDINFOHEADER* pInfo;
            // Takes the caret font and color from the letter left of the caret. With the caret
            // before the first letter it uses the first letter, or in an empty document keeps the
            // current IDs, reset to 0 when beyond the list length. FontIDCaret and ColorIDCaret
            // are raised only for IDs that change.
            Int32 MyCaretIndex = this.MyCaretIndex;
            if (MyCaretIndex == -1)
            {
                if (this.MyInfoCount == 0)
                {
                    Int32 ID = this.MyCaretFontID;
                    Int32 ID2 = this.MyCaretColorID;
                    if (ID >= this.MyFontList.Count)
                    {
                        ID = 0;
                    }
                    if (ID2 >= this.MyColorList.Count)
                    {
                        ID2 = 0;
                    }
                    MyCaretFontID = ID;
                    MyCaretColorID = ID2;
                }
                else
                {
                    pInfo = this.pInfo;
                    MyCaretFontID = pInfo->FontID;
                    MyCaretColorID = pInfo->ColorID;
                }
            }
            else
            {
                _TDINFOHEADER* pInfoItem = this.pInfo + MyCaretIndex;
                MyCaretFontID = pInfoItem->FontID;
                MyCaretColorID = pInfoItem->ColorID;
            }
            if (this.MyCaretFontID != MyCaretFontID)
            {
                this.MyCaretFontID = (Byte)MyCaretFontID;
                this.MyFlags |= EvreRaTextLetterFlags.FontIDCaret;
            }
            if (this.MyCaretColorID != MyCaretColorID)
            {
                this.MyCaretColorID = (Byte)MyCaretColorID;
                this.MyFlags |= EvreRaTextLetterFlags.ColorIDCaret;
            }
        }
        private unsafe void UpdateCaretFontID()
        {
            Int32 MyCaretFontID;
            // Font-only version of UpdateCaretID, as used after the batch font removal in
            // RestoreBackward, leaving the caret color untouched.
            Int32 MyCaretIndex = this.MyCaretIndex;
            if (MyCaretIndex == -1)
            {
                if (this.MyInfoCount == 0)
                {
                    Int32 ID = this.MyCaretFontID;
                    if (ID >= this.MyFontList.Count)
                    {
                        ID = 0;
                    }
                    MyCaretFontID = ID;
                }
                else
                {
                    MyCaretFontID = this.pInfo->FontID;
                }
            }
            else
            {
                MyCaretFontID = this.pInfo[MyCaretIndex].FontID;
            }
            if (this.MyCaretFontID != MyCaretFontID)
            {
                this.MyCaretFontID = (Byte)MyCaretFontID;
                this.MyFlags |= EvreRaTextLetterFlags.FontIDCaret;
            }
        }
        private unsafe void UpdateCaretColorID()
        {
            Int32 MyCaretColorID;
            // Color-only version of UpdateCaretID with the same fallbacks.
            Int32 MyCaretIndex = this.MyCaretIndex;
            if (MyCaretIndex == -1)
            {
                if (this.MyInfoCount == 0)
                {
                    Int32 ID = this.MyCaretColorID;
                    if (ID >= this.MyColorList.Count)
                    {
                        ID = 0;
                    }
                    MyCaretColorID = ID;
                }
                else
                {
                    MyCaretColorID = this.pInfo->ColorID;
                }
            }
            else
            {
                MyCaretColorID = this.pInfo[MyCaretIndex].ColorID;
            }
            if (this.MyCaretColorID != MyCaretColorID)
            {
                this.MyCaretColorID = (Byte)MyCaretColorID;
                this.MyFlags |= EvreRaTextLetterFlags.ColorIDCaret;
            }
        }
        private void DeleteLetter(Int32 Index, Int32 Count)
        {
            // Deletes a range in a fixed order: drop reference counts, remove the records,
            // recompact glyph and color IDs only if something became unused, run UpdateInfoID,
            // then sort glyphs, fonts and colors whose IDs changed. The caret then lands on the
            // letter before the range and takes its font and color, the layout is rebuilt and any
            // selection cleared. Example: deleting 3 letters at 10 leaves the caret at 9.
            this.RemoveLetter(Index, Count);
            this.RemoveInfo(Index, Count);
            // UpdateLetterID also recompacts font IDs, and a font can only lose its last letter
            // when some glyph count reached zero, so this one test covers both.
            if ((this.MyFlags & EvreRaTextLetterFlags.LetterRemove) == EvreRaTextLetterFlags.LetterRemove)
            {
                this.UpdateLetterID();
            }
            if ((this.MyFlags & EvreRaTextLetterFlags.ColorUnused) == EvreRaTextLetterFlags.ColorUnused)
            {
                this.UpdateColorID();
            }
            this.UpdateInfoID();
            EvreRaTextLetterFlags Flags = this.MyFlags;
            if ((Flags & EvreRaTextLetterFlags.LetterID) == EvreRaTextLetterFlags.LetterID || ((Flags & EvreRaTextLetterFlags.LetterRemove) == EvreRaTextLetterFlags.LetterRemove))
            {
                this.SortLetterID();
            }
            Flags = this.MyFlags;
            if ((Flags & EvreRaTextLetterFlags.FontID) == EvreRaTextLetterFlags.FontID || ((Flags & EvreRaTextLetterFlags.FontUnused) == EvreRaTextLetterFlags.FontUnused))
            {
                this.SortFontID();
            }
            Flags = this.MyFlags;
            if ((Flags & EvreRaTextLetterFlags.ColorID) == EvreRaTextLetterFlags.ColorID || ((Flags & EvreRaTextLetterFlags.ColorUnused) == EvreRaTextLetterFlags.ColorUnused))
            {
                this.SortColorID();
            }
            this.UpdateCaretIndex(Index - 1);
            this.UpdateCaretID();
            this.UpdateWord();
            this.UpdateWordMax();
            this.UpdateWordRow();
            this.UpdateCaretLocation();
            if (this.MySelectCount > 0)
            {
                this.UpdateSelect(0, 0);
            }
        }
        private void DeleteSelect()
        {
            // The undo entry is built from the selected range while its letters still exist;
            // DeleteLetter then removes them.
            this.AddRestore(this.CreateRestoreItem(EvreRaTextLetterRestoreType.DeleteSelect, this.MySelectIndex, this.MySelectCount));
            this.DeleteLetter(this.MySelectIndex, this.MySelectCount);
        }
        private void CombineRestore(Int32 Index, Int32 Count)
        {
            // Replaces Count consecutive entries starting at Index with one InsertString entry at
            // the first entry's letter position, keeping its font and color and collecting the
            // letters in order. The memory total gains the new entry and loses the old ones, and
            // MyRestoreIndex drops by Count - 1 so it still points past the merged entry.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.InsertString, this.MyRestoreList[Index].MyIndex, Count);
            MyRestore.MyFont = this.MyRestoreList[Index].MyFont;
            MyRestore.MyColor = this.MyRestoreList[Index].MyColor;
            Char[] letterArray = new Char[Count];
            Int32 I = 0;
            if (0 < Count)
            {
                do
                {
                    letterArray[I] = this.MyRestoreList[I + Index].MyLetter;
                }
                while (++I < Count);
            }
            MyRestore.MyLetterArray = letterArray;
            this.MyRestoreMemorySize = MyRestore.UpdateMemorySize() + this.MyRestoreMemorySize;
            Int32 K = 0;
            if (0 < Count)
            {
                do
                {
                    this.MyRestoreMemorySize -= this.MyRestoreList[K + Index].MySize;
                }
                while (++K < Count);
            }
            this.MyRestoreList.RemoveRange(Index, Count);
            this.MyRestoreIndex -= Count;
            this.MyRestoreList.Insert(Index, MyRestore);
            ++this.MyRestoreIndex;
            this.MyFlags |= EvreRaTextLetterFlags.RestoreCombine | EvreRaTextLetterFlags.RestoreRemove;
        }
        private void CombineRestoreChar()
        {
            // Walks back from the last applied entry over non-space InsertChar entries with the
            // same font reference and color whose positions fall by exactly one per step, and
            // merges the run when it has more than one entry. Example: entries inserting at 5, 6,
            // 7 form a run of 3; an entry at 2 before them stops the walk because 2 is not 4.
            Int32 Index;
            EvreRaTextLetterRestore Item;
            EvreRaTextLetterRestore MyRestore;
            Int32 Count = 1;
            Int32 MyRestoreIndex = this.MyRestoreIndex - 1;
            Item = this.MyRestoreList[MyRestoreIndex];
            if (Item.MyType == EvreRaTextLetterRestoreType.InsertChar && Item.MyLetter != ' ')
            {
                Index = this.MyRestoreIndex - 2;
                if (Index >= 0)
                {
                    // J is the expected offset from the last entry's position: -1 for the entry
                    // before it, -2 for the one before that, and so on.
                    Int32 J = Index - MyRestoreIndex;
                    do
                    {
                        MyRestore = this.MyRestoreList[Index];
                        if (((MyRestore.MyType != EvreRaTextLetterRestoreType.InsertChar) || (MyRestore.MyLetter == ' ')) || (((Object)MyRestore.MyFont != (Object)Item.MyFont) || ((MyRestore.MyColor != Item.MyColor) || (MyRestore.MyIndex != (Item.MyIndex + J)))))
                        {
                            break;
                        }
                        ++Count;
                        --Index;
                        --J;
                    }
                    while (Index >= 0);
                    if (Count > 1)
                    {
                        this.CombineRestore(this.MyRestoreIndex - Count, Count);
                    }
                }
            }
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreDeleteNewLine(Int32 Index, EvreRaFont Font, UInt32 Color)
        {
            // A line break spans two letters, carriage return and line feed, so the count is 2;
            // RestoreBackward reinserts both.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.DeleteNewLine, Index, 2);
            MyRestore.MyFont = Font;
            MyRestore.MyColor = Color;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreDeleteChar(Int32 Index, EvreRaFont Font, UInt32 Color, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char Letter, Byte LetterID)
        {
            // Stores the deleted letter together with its font, color and separator mark value.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.DeleteChar, Index, 1);
            MyRestore.MyFont = Font;
            MyRestore.MyColor = Color;
            MyRestore.MyLetter = Letter;
            MyRestore.MyLetterTypeID = LetterID;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreAddFont(EvreRaFont Font)
        {
            // AddFont and AddColor entries come in two forms, a single value or an array;
            // RestoreBackward and RestoreForward test the array first and fall back to the single
            // value when it is null.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore();
            MyRestore.MyType = EvreRaTextLetterRestoreType.AddFont;
            MyRestore.MyFont = Font;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreAddFontArray(EvreRaFont[] FontArray)
        {
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore();
            MyRestore.MyType = EvreRaTextLetterRestoreType.AddFont;
            MyRestore.MyFontArray = FontArray;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreRemoveFont(EvreRaFont Font)
        {
            // Undoing this entry recreates the font from MyFont.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore();
            MyRestore.MyType = EvreRaTextLetterRestoreType.RemoveFont;
            MyRestore.MyFont = Font;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreAddColor(UInt32 Color)
        {
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore();
            MyRestore.MyType = EvreRaTextLetterRestoreType.AddColor;
            MyRestore.MyColor = Color;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreAddColorArray(UInt32[] ColorArray)
        {
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore();
            MyRestore.MyType = EvreRaTextLetterRestoreType.AddColor;
            MyRestore.MyColorArray = ColorArray;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreRemoveColor(UInt32 Color)
        {
            // Undoing this entry recreates the color from this value.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore();
            MyRestore.MyType = EvreRaTextLetterRestoreType.RemoveColor;
            MyRestore.MyColor = Color;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreInsertChar(Int32 Index, EvreRaFont Font, UInt32 Color, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char Letter)
        {
            // Single-letter entries like this are what AddRestore later merges into InsertString
            // entries.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.InsertChar, Index, 1);
            MyRestore.MyFont = Font;
            MyRestore.MyColor = Color;
            MyRestore.MyLetter = Letter;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreInsertString(Int32 Index, EvreRaFont Font, UInt32 Color, Char[] LetterArray)
        {
            // The count comes from the array length, and the array itself is stored in the entry.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.InsertString, Index, LetterArray.Length);
            MyRestore.MyFont = Font;
            MyRestore.MyColor = Color;
            MyRestore.MyLetterArray = LetterArray;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreInsertNewLine(Int32 Index, EvreRaFont Font, UInt32 Color)
        {
            // Count 2 covers the carriage return and line feed pair that RestoreForward reinserts.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.InsertNewLine, Index, 2);
            MyRestore.MyFont = Font;
            MyRestore.MyColor = Color;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private Boolean AddRestoreChangedSeparator(Int32 Index)
        {
            // Only the position is stored, since ChangedSeparator toggles and is its own inverse;
            // undo and redo both call it.
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore();
            MyRestore.MyType = EvreRaTextLetterRestoreType.ChangedSeparator;
            MyRestore.MyIndex = Index;
            this.AddRestore(MyRestore);
            return true;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private unsafe Boolean AddRestoreRemoveSeparator(Int32 Index, Int32 Count)
        {
            // Records one 0/1 byte per letter telling which letters had mark 1, the only value
            // RemoveSeparator clears; InsertRestoreSeparator later sets those marks back.
            Int32 I = 0;
            EvreRaTextLetterRestore MyRestore = new EvreRaTextLetterRestore(EvreRaTextLetterRestoreType.RemoveSeparator, Index, Count);
            Byte[] LetterTypeIDArray = new Byte[Count];
            _TDINFOHEADER* pInfo = this.pInfo;
            _TDINFOHEADER* pInfoItem = pInfo + Index;
            _TDINFOHEADER* pInfoEnd = pInfo + (Index + Count);
            if (pInfoItem < pInfoEnd)
            {
                do
                {
                    if (pInfoItem->IsSeparator == 1)
                    {
                        LetterTypeIDArray[I] = 1;
                    }
                    ++I;
                }
                while (++pInfoItem < pInfoEnd);
            }
            MyRestore.MyLetterTypeIDArray = LetterTypeIDArray;
            this.AddRestore(MyRestore);
            return true;
        }
        private EvreRaTextLetterFont GetRestoreFontItem(EvreRaFont Font)
        {
            // Like GetFontItem, but also calls GetFontUsed on the match before returning it.
            List<EvreRaTextLetterFont>.Enumerator Enumerator = this.MyFontList.GetEnumerator();
            if (Enumerator.MoveNext())
            {
                do
                {
                    EvreRaTextLetterFont Current = Enumerator.Current;
                    if (Current.MyFont.IsEqual(Font))
                    {
                        this.GetFontUsed(Current);
                        return Current;
                    }
                }
                while (Enumerator.MoveNext());
            }
            return null;
        }
        private Byte GetRestoreFontID(EvreRaFont Font)
        {
            // Returns GetFontUsed for the first equal font, or 0 when none matches.
            List<EvreRaTextLetterFont>.Enumerator Enumerator = this.MyFontList.GetEnumerator();
            if (Enumerator.MoveNext())
            {
                do
                {
                    EvreRaTextLetterFont Current = Enumerator.Current;
                    if (Current.MyFont.IsEqual(Font))
                    {
                        return this.GetFontUsed(Current);
                    }
                }
                while (Enumerator.MoveNext());
            }
            return 0;
        }
        private unsafe Byte GetRestoreColorID(UInt32 Color)
        {
            // Scans the color headers in slot order for an exact value match and passes the list
            // item at that header's Index to GetColorUsed; returns 0 when nothing matches.
            _TDCOLORHEADER* pColor = this.pColor;
            _TDCOLORHEADER* pColorEnd = pColor + this.MyColorList.Count;
            if (pColor < pColorEnd)
            {
                do
                {
                    if (pColor->Color == Color)
                    {
                        return this.GetColorUsed(this.MyColorList[pColor->Index]);
                    }
                }
                while ((pColor += 1) < pColorEnd);
            }
            return 0;
        }
        private unsafe Int32 MakeRestoreCreateFontCount(
            EvreRaTextLetterRestore Restore,
            Byte* pFontAdd
            )
        {
            // Works out how many fonts an undo entry needs created. Single form: 0 if the font
            // exists, 1 if it must be added, -1 with ErrorFontMax when the list is full. Array
            // form: requires MyFontIDArray of MyCount bytes, writes into pFontAdd the positions of
            // fonts not yet present and returns their number, or -1 if adding them would pass the
            // limit. Example: [A,B,C] with only B present writes [0,2] and returns 2.
            EvreRaFont Item = Restore.MyFont;
            if (Item == null && Restore.MyFontArray == null)
            {
                // An entry with neither a font nor a font array is malformed.
                this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
                return -1;
            }
            EvreRaFont[] fontArray = Restore.MyFontArray;
            if (fontArray == null)
            {
                if (this.GetFontItem(Item) != null)
                {
                    return 0;
                }
                if (this.MyFontList.Count == this.MyFontCountMax)
                {
                    this.MyFlags = EvreRaTextLetterFlags.ErrorFontMax;
                    return -1;
                }
                return 1;
            }
            Byte[] fontIDArray = Restore.MyFontIDArray;
            if (fontIDArray == null || fontIDArray.Length != Restore.MyCount)
            {
                this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
                return -1;
            }
            Int32 Length = fontArray.Length;
            Int32 ID = 0;
            Int32 I = 0;
            if (I < Length)
            {
                do
                {
                    EvreRaFont Font = Restore.MyFontArray[I];
                    if (this.GetFontItem(Font) == null)
                    {
                        pFontAdd[ID] = (Byte)I;
                        ++ID;
                    }
                }
                while (++I < Length);
            }
            if ((this.MyFontList.Count + ID) > this.MyFontCountMax)
            {
                this.MyFlags = EvreRaTextLetterFlags.ErrorFontMax;
                return -1;
            }
            return ID;
        }
        private unsafe Int32 MakeRestoreCreateColorCount(
            EvreRaTextLetterRestore Restore,
            Byte* pColorAdd
            )
        {
            // Color counterpart of MakeRestoreCreateFontCount; a single color below 0xFF000000
            // counts as absent, matching AddColor, which accepts only colors of at least that
            // value.
            UInt32 Item = Restore.MyColor;
            if (Item < 0xff000000 && Restore.MyColorArray == null)
            {
                this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
                return -1;
            }
            UInt32[] colorArray = Restore.MyColorArray;
            if (colorArray == null)
            {
                if (this.GetColorItem(Item) != null)
                {
                    return 0;
                }
                if (this.MyColorList.Count == this.MyColorCountMax)
                {
                    this.MyFlags = EvreRaTextLetterFlags.ErrorColorMax;
                    return -1;
                }
                return 1;
            }
            Byte[] colorIDArray = Restore.MyColorIDArray;
            if (colorIDArray == null || colorIDArray.Length != Restore.MyCount)
            {
                this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
                return -1;
            }
            Int32 Length = colorArray.Length;
            Int32 ID = 0;
            Int32 I = 0;
            if (I < Length)
            {
                do
                {
                    UInt32 Color = Restore.MyColorArray[I];
                    if (this.GetColorItem(Color) == null)
                    {
                        pColorAdd[ID] = (Byte)I;
                        ++ID;
                    }
                }
                while (++I < Length);
            }
            if ((this.MyColorList.Count + ID) > this.MyColorCountMax)
            {
                this.MyFlags = EvreRaTextLetterFlags.ErrorColorMax;
                return -1;
            }
            return ID;
        }
        private unsafe void CreateRestoreFont(
            EvreRaTextLetterRestore Restore,
            Int32 Count,
            Byte* pFontAdd
            )
        {
            // Creates the fonts found missing by MakeRestoreCreateFontCount, in pFontAdd order,
            // and with undo on records one AddFont entry listing only the fonts actually created,
            // so undoing it removes just those.
            if (Restore.MyFontArray == null)
            {
                this.CreateFontItem(false, false, Restore.MyFont);
                if (this.MyUseRestore)
                {
                    EvreRaTextLetterRestore MyRestore =
                        new EvreRaTextLetterRestore();
                    MyRestore.MyType = EvreRaTextLetterRestoreType.AddFont;
                    MyRestore.MyFont = Restore.MyFont;
                    this.AddRestore(MyRestore);
                }
            }
            else
            {
                EvreRaFont[] FontArray = new EvreRaFont[Count];
                Int32 I = 0;
                if (0 < Count)
                {
                    do
                    {
                        EvreRaFont Font = Restore.MyFontArray[(Int32)pFontAdd[I]];
                        this.CreateFontItem(false, false, Font);
                        FontArray[I] = Font;
                    }
                    while (++I < Count);
                }
                if (this.MyUseRestore)
                {
                    EvreRaTextLetterRestore MyRestore =
                        new EvreRaTextLetterRestore();
                    MyRestore.MyType = EvreRaTextLetterRestoreType.AddFont;
                    MyRestore.MyFontArray = FontArray;
                    this.AddRestore(MyRestore);
                }
            }
        }
        private unsafe void CreateRestoreColor(
            EvreRaTextLetterRestore Restore,
            Int32 Count,
            Byte* pColorAdd
            )
        {
            // Same as CreateRestoreFont for colors; each new color becomes the caret color in
            // turn, so the last one created ends as the caret color.
            if (Restore.MyColorArray == null)
            {
                this.CreateColorItem(Restore.MyColor);
                if (this.MyUseRestore)
                {
                    EvreRaTextLetterRestore MyRestore =
                        new EvreRaTextLetterRestore();
                    MyRestore.MyType = EvreRaTextLetterRestoreType.AddColor;
                    MyRestore.MyColor = Restore.MyColor;
                    this.AddRestore(MyRestore);
                }
            }
            else
            {
                UInt32[] ColorArray = new UInt32[Count];
                Int32 I = 0;
                if (0 < Count)
                {
                    do
                    {
                        UInt32 Color = Restore.MyColorArray[(Int32)pColorAdd[I]];
                        this.CreateColorItem(Color);
                        ColorArray[I] = Color;
                    }
                    while (++I < Count);
                }
                if (this.MyUseRestore)
                {
                    EvreRaTextLetterRestore MyRestore =
                        new EvreRaTextLetterRestore();
                    MyRestore.MyType = EvreRaTextLetterRestoreType.AddColor;
                    MyRestore.MyColorArray = ColorArray;
                    this.AddRestore(MyRestore);
                }
            }
        }
        private unsafe void MakeRestoreFontID(
            EvreRaFont[] FontArray,
            Byte* pFontID
            )
        {
            // For each font of FontArray, writes GetFontUsed of the equal list font into
            // consecutive bytes of pFontID; a font with no equal entry leaves its byte unchanged.
            Int32 J = this.MyFontList.Count;
            Int32 I = 0;
            if (0 < FontArray.Length)
            {
                do
                {
                    EvreRaFont Font = FontArray[I];
                    Int32 K = 0;
                    if (0 < J)
                    {
                        do
                        {
                            EvreRaTextLetterFont FontItem = this.MyFontList[K];
                            if (FontItem.MyFont.IsEqual(Font))
                            {
                                pFontID[0] = this.GetFontUsed(FontItem);
                                break;
                            }
                        }
                        while (++K < J);
                    }
                    ++I;
                    ++pFontID;
                }
                while (I < FontArray.Length);
            }
        }
        private unsafe void InsertRestoreSeparator(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSelect,
            EvreRaTextLetterRestore RestoreItem
            )
        {
            // Undoes RemoveSeparator: sets mark 1 on the letters recorded in LetterTypeIDArray,
            // leaves the rest, rebuilds the layout and turns UseSeparator back on with a Separator
            // flag if it was off.
            Int32 Index = RestoreItem.MyIndex;
            _TDINFOHEADER* pInfoItem = this.pInfo + Index;
            _TDINFOHEADER* pInfoEnd = this.pInfo + (RestoreItem.MyCount + Index);
            Int32 I = 0;
            Byte[] LetterTypeIDArray = RestoreItem.LetterTypeIDArray;
            if (pInfoItem < pInfoEnd)
            {
                do
                {
                    Byte IsSeparator = LetterTypeIDArray[I];
                    ++I;
                    if (IsSeparator == 1)
                    {
                        pInfoItem->IsSeparator = 1;
                    }
                }
                while ((pInfoItem += 1) < pInfoEnd);
            }
            this.UpdateWord();
            this.UpdateWordMax();
            this.UpdateWordRow();
            this.UpdateCaretLocation();
            if (this.MyUseSeparator == false)
            {
                this.MyUseSeparator = true;
                this.MyFlags |= EvreRaTextLetterFlags.Separator;
            }
            if (UseSelect)
            {
                this.UpdateSelect(RestoreItem.MyIndex, RestoreItem.MyCount);
            }
        }

        // 記憶體控制
        public unsafe void Release()
        {
            // Frees all native state: font memory per font, the color, letter, word and row
            // arrays, the device context and the bitmap, and drops the undo list. The pFont test
            // makes a second call do nothing. Color items hold pHeader pointers into pColor, so
            // those are cleared before pColor is freed.
            if (this.pFont != null)
            {
                this.MyFontColorEmpty = true;
                this.MyFlags = EvreRaTextLetterFlags.Nothing;
                HBITMAP__* pBitmap;
                HDC__* pDevice;
                _TDROWHEADER* pRow;
                _TDWORDHEADER* pWord;
                _TDINFOHEADER* pInfo;
                _TDCOLORHEADER* pColor;
                _TDFONTHEADER* pFont;
                List<EvreRaTextLetterColor> MyColorList;
                List<EvreRaTextLetterFont> MyFontList = this.MyFontList;
                if (MyFontList != null)
                {
                    foreach (EvreRaTextLetterFont FontItem in MyFontList)
                    {
                        FreeFontMemory(FontItem);
                    }
                    this.MyFontList = null;
                }
                if ((MyColorList = this.MyColorList) != null)
                {
                    List<EvreRaTextLetterColor>.Enumerator enumerator3 = MyColorList.GetEnumerator();
                    if (enumerator3.MoveNext())
                    {
                        do
                        {
                            enumerator3.Current.pHeader = null;
                        }
                        while (enumerator3.MoveNext());
                    }
                    this.MyColorList = null;
                }
                if ((pFont = this.pFont) != null)
                {
                    EvreRa.Module1.free((void*)pFont);
                    this.pFont = null;
                }
                if ((pColor = this.pColor) != null)
                {
                    EvreRa.Module1.free((void*)pColor);
                    this.pColor = null;
                }
                if ((pInfo = this.pInfo) != null)
                {
                    EvreRa.Module1.free((void*)pInfo);
                    this.pInfo = null;
                }
                if ((pWord = this.pWord) != null)
                {
                    EvreRa.Module1.free((void*)pWord);
                    this.pWord = null;
                }
                if ((pRow = this.pRow) != null)
                {
                    EvreRa.Module1.free((void*)pRow);
                    this.pRow = null;
                }
                this.MyRestoreList = null;
                if ((pDevice = this.MyHDC) != null)
                {
                    EvreRa.Module1.DeleteDC(pDevice);
                    this.MyHDC = null;
                }
                if ((pBitmap = this.MyHBitmap) != null)
                {
                    EvreRa.Module1.DeleteObject((void*)pBitmap);
                    this.MyHBitmap = null;
                    this.pBitmapMem = null;
                }
            }
        }
        public void ResetFlags()
        {
            // Clears the document flags and the flags of every font, glyph and color item, so
            // after a call they describe only that call. The item loops are skipped when MyFlags
            // is already Nothing.
            if (this.MyFlags != EvreRaTextLetterFlags.Nothing)
            {
                this.MyFlags = EvreRaTextLetterFlags.Nothing;
                EvreRaTextLetterFont Font;
                List<EvreRaTextLetterFont>.Enumerator FEnumerator = this.MyFontList.GetEnumerator();
                if (FEnumerator.MoveNext())
                {
                    List<EvreRaTextLetterValue>.Enumerator LEnumerator;
                    do
                    {
                        Font = FEnumerator.Current;
                        LEnumerator = Font.MyLetterList.GetEnumerator();
                        if (LEnumerator.MoveNext())
                        {
                            do
                            {
                                LEnumerator.Current.MyFlags = EvreRaTextLetterValueFlags.Nothing;
                            }
                            while (LEnumerator.MoveNext());
                        }
                        Font.MyFlags = EvreRaTextLetterFontFlags.Nothing;
                    }
                    while (FEnumerator.MoveNext());
                }
                List<EvreRaTextLetterColor>.Enumerator CEnumerator = this.MyColorList.GetEnumerator();
                if (CEnumerator.MoveNext())
                {
                    do
                    {
                        CEnumerator.Current.MyFlags = EvreRaTextLetterColorFlags.Nothing;
                    }
                    while (CEnumerator.MoveNext());
                }
            }
        }
        /// <summary>
        /// Sets up a document: limits are clamped, the zoom is DisplayFactor / DocumentFactor, a
        /// width of 0 or less becomes 0, and the first font and color are created, the color
        /// becoming the caret color. Given text is inserted at position 0; otherwise the empty
        /// layout is built directly. Example: DocumentFactor 1.25 and DisplayFactor 2.5 give zoom
        /// 2.
        /// </summary>
        public void Install(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseDisplayWidth,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSeparator,
            EvreRaTextAlignment Alignment,
            String Text,
            EvreRaFont Font,
            Int32 FontCountMax,
            UInt32 Color,
            Int32 ColorCountMax,
            Int32 LetterLengthMax,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char SeparatorLetter,
            Int32 Width,
            Double DocumentFactor,
            Double DisplayFactor)
        {
            this.Reset();
            this.FontCountMax = FontCountMax;
            Int32 ColorCount = ColorCountMax;
            if (ColorCountMax > 256)
            {
                ColorCount = 256;
            }
            else if (ColorCountMax < 1)
            {
                ColorCount = 1;
            }
            this.MyColorCountMax = ColorCount;
            this.LetterLengthMax = LetterLengthMax;
            this.MyUseDisplayWidth = UseDisplayWidth;
            this.MyUseSeparator = UseSeparator;
            this.MyAlignment = Alignment;
            this.MyZoomFactor = DisplayFactor / DocumentFactor;
            this.MyDocumentFactor = DocumentFactor;
            this.MySeparatorLetter = SeparatorLetter;
            Int32 TextWidth;
            if (Width <= 0)
            {
                TextWidth = 0;
            }
            else
            {
                TextWidth = Width;
            }
            this.MyTextWidth = TextWidth;
            // RestorePosition is raised here, as RestoreBackward and RestoreForward also do.
            this.MyFlags |= EvreRaTextLetterFlags.RestorePosition;
            EvreRaTextLetterFont FontItem = this.CreateFontItem(false, false, Font);
            EvreRaTextLetterColor ColorItem = this.CreateColorItem(Color);
            this.UpdateEmpty();
            this.UpdateBorderSize();
            if (Text != null && Text != String.Empty)
            {
                Char[] LetterArray = Text.ToCharArray();
                this.InsertString(false, FontItem, ColorItem, 0, LetterArray);
            }
            else
            {
                // With no letters the word, widest-word, row and caret steps still run so layout
                // state exists for the empty document.
                this.UpdateWord();
                this.UpdateWordMax();
                this.UpdateWordRow();
                this.UpdateCaretLocation();
            }
        }
        public void Install(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseDisplayWidth,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseSeparator,
            EvreRaTextAlignment Alignment,
            EvreRaFont Font,
            Int32 FontCountMax,
            UInt32 Color,
            Int32 ColorCountMax,
            Int32 LetterLengthMax,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char SeparatorLetter,
            Int32 Width,
            Double DocumentFactor,
            Double DisplayFactor)
        {
            // Same setup as the other overload without initial text; it clamps the limits inline
            // to the same ranges as the FontCountMax and LetterLengthMax setters and always builds
            // the empty layout.
            this.Reset();
            if (FontCountMax > 256)
            {
                FontCountMax = 256;
            }
            else if (FontCountMax < 1)
            {
                FontCountMax = 1;
            }
            this.MyFontCountMax = FontCountMax;
            if (ColorCountMax > 256)
            {
                ColorCountMax = 256;
            }
            else if (ColorCountMax < 1)
            {
                ColorCountMax = 1;
            }
            this.MyColorCountMax = ColorCountMax;
            Int32 MaxValue = 858993458 - this.MyInfoCountExtra;
            if (LetterLengthMax > MaxValue)
            {
                LetterLengthMax = MaxValue;
            }
            if (LetterLengthMax < 1)
            {
                LetterLengthMax = 1;
            }
            this.MyInfoCountMax = LetterLengthMax;
            this.MyUseDisplayWidth = UseDisplayWidth;
            this.MyUseSeparator = UseSeparator;
            this.MyAlignment = Alignment;
            this.MyZoomFactor = DisplayFactor / DocumentFactor;
            this.MyDocumentFactor = DocumentFactor;
            this.MySeparatorLetter = SeparatorLetter;
            Int32 TextWidth;
            if (Width <= 0)
            {
                TextWidth = 0;
            }
            else
            {
                TextWidth = Width;
            }
            this.MyTextWidth = TextWidth;
            this.MyFlags |= EvreRaTextLetterFlags.RestorePosition;
            this.CreateFontItem(false, false, Font);
            this.CreateColorItem(Color);
            this.UpdateEmpty();
            this.UpdateBorderSize();
            this.UpdateWord();
            this.UpdateWordMax();
            this.UpdateWordRow();
            this.UpdateCaretLocation();
        }
        /// <summary>
        /// Switches to text-width mode, where Width is the wrapping width in document units, and
        /// rewraps the rows. Negative widths become 0. Returns false when no font memory exists or
        /// when the mode and width are unchanged; otherwise any selection is cleared.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean SetTextWidth(Int32 Width)
        {
            this.ResetFlags();
            if (this.pFont == null)
            {
                return false;
            }
            if (Width < 0)
            {
                Width = 0;
            }
            if (this.MyUseDisplayWidth == false && this.MyTextWidth == Width)
            {
                return false;
            }
            this.MyUseDisplayWidth = false;
            this.MyTextWidth = Width;
            this.UpdateWordRow();
            this.UpdateCaretLocation();
            if (this.MySelectCount > 0)
            {
                this.UpdateSelect(0, 0);
            }
            return true;
        }
        /// <summary>
        /// Changes the separator character in each font's separator glyph, remeasures and
        /// re-renders it, and recomputes the border from the new widths. Returns false when the
        /// letter is unchanged or nothing is allocated.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean SetSeparatorLetter([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char Letter)
        {
            this.ResetFlags();
            if (this.pFont != null && this.MySeparatorLetter != Letter)
            {
                this.MySeparatorLetter = Letter;
                EvreRaTextLetterFont Item;
                List<EvreRaTextLetterFont>.Enumerator Enumerator = this.MyFontList.GetEnumerator();
                if (Enumerator.MoveNext())
                {
                    do
                    {
                        Item = Enumerator.Current;
                        Item.MySeparatorLetter.pHeader->CharCode = Letter;
                        this.MakeCharWidths(Item, Item.MySeparatorLetter);
                        this.MakeDisplayImage(Item, Item.MySeparatorLetter);
                    }
                    while (Enumerator.MoveNext());
                }
                this.UpdateBorderSize();
                if (this.MySelectCount > 0)
                {
                    this.UpdateSelect(0, 0);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Display-width counterpart of SetTextWidth: Width is in display pixels including both
        /// borders, so the wrapping width also follows later zoom changes in SetDisplayFactor.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean SetDisplayWidth(Int32 Width)
        {
            this.ResetFlags();
            if (this.pFont == null)
            {
                return false;
            }
            if (Width < 0)
            {
                Width = 0;
            }
            if (this.MyUseDisplayWidth && this.MyTextWidth == Width)
            {
                return false;
            }
            this.MyUseDisplayWidth = true;
            this.MyTextWidth = Width;
            this.UpdateWordRow();
            this.UpdateCaretLocation();
            if (this.MySelectCount > 0)
            {
                this.UpdateSelect(0, 0);
            }
            return true;
        }
        /// <summary>
        /// Sets the zoom to DisplayFactor / DocumentFactor and rebuilds each font's display font,
        /// separator image and glyph images while reporting progress. Returns false when the zoom
        /// is unchanged or nothing is allocated; the factor is not clamped here.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean SetDisplayFactor(Double DisplayFactor)
        {
            this.ResetFlags();
            Double Factor = DisplayFactor / this.MyDocumentFactor;
            if (this.pFont != null && this.MyZoomFactor != Factor)
            {
                // Progress counting restarts for this rebuild; the closing UpdateLetter(-1) is
                // sent only if at least one report went out.
                if (this.MyMessage != null)
                {
                    this.MyMessageCount = 0;
                    this.MyMessageTime = EvreRa.Module1.GetTickCount64();
                }
                this.MyZoomFactor = Factor;
                EvreRaTextLetterFont FontItem;
                List<EvreRaTextLetterValue>.Enumerator LEnumerator;
                EvreRaTextLetterValue LetterItem;
                UInt64 Tick;
                List<EvreRaTextLetterFont>.Enumerator FEnumerator = this.MyFontList.GetEnumerator();
                if (FEnumerator.MoveNext())
                {
                    do
                    {
                        FontItem = FEnumerator.Current;
                        this.MakeDisplayFont(FontItem);
                        this.MakeDisplayImage(FontItem, FontItem.MySeparatorLetter);
                        LEnumerator = FontItem.MyLetterList.GetEnumerator();
                        if (LEnumerator.MoveNext())
                        {
                            do
                            {
                                LetterItem = LEnumerator.Current;
                                this.MakeDisplayImage(FontItem, LetterItem);
                                if (this.MyMessage != null)
                                {
                                    Tick = EvreRa.Module1.GetTickCount64();
                                    if (this.MyMessageSecond + this.MyMessageTime < Tick)
                                    {
                                        this.MyMessage.UpdateLetter(this.MyMessageCount);
                                        ++this.MyMessageCount;
                                        this.MyMessageTime = EvreRa.Module1.GetTickCount64();
                                    }
                                }
                            }
                            while (LEnumerator.MoveNext());
                        }
                    }
                    while (FEnumerator.MoveNext());
                }
                // The border is recomputed first because the display-width conversion subtracts
                // it. Rows are rewrapped in display-width mode, where the wrapping width depends
                // on the zoom; in text-width mode the wrapping width is fixed, so only the display
                // size is rescaled.
                this.UpdateBorderSize();
                if (this.MyUseDisplayWidth)
                {
                    this.UpdateWordRow();
                }
                else
                {
                    this.UpdateDisplaySize();
                }
                this.UpdateCaretLocation();
                if (this.MySelectCount > 0)
                {
                    this.UpdateSelect(0, 0);
                }
                ITDDrawTextLetterMessage mEss = this.MyMessage;
                if (mEss != null && this.MyMessageCount > 0)
                {
                    mEss.UpdateLetter(-1);
                }
                return true;
            }
            return false;
        }
        public unsafe EvreRaTextLetterMemory GetMemory([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean OwnerMemory)
        {
            // Exports the document: fonts, glyph characters per font, colors, and the letter
            // records pointer with a size of five bytes per letter. With OwnerMemory the pointer
            // is handed over and this object forgets it and zeroes its letter count, so Release
            // will not free it. An empty document yields a Memory object with nothing filled in.
            EvreRaTextLetterMemory Memory = new EvreRaTextLetterMemory();
            if (this.MyFontColorEmpty == false)
            {
                Int32 InfoCount = this.MyInfoCount;
                if (InfoCount != 0)
                {
                    Memory.LetterCount = InfoCount;
                    Memory.FontArray = this.GetFontArray();
                    Memory.FontLetterArray = this.GetFontLetterArray();
                    Memory.ColorArray = this.GetColorArray();
                    Memory.pInfo = this.pInfo;
                    Memory.MyMemorySize = (UInt32)(this.MyInfoCount * 5);
                    Memory.MyOwnerMemory = OwnerMemory;
                    if (OwnerMemory)
                    {
                        this.pInfo = null;
                        this.MyInfoCount = 0;
                        this.MyInfoCountMemory = 0;
                    }
                    return Memory;
                }
            }
            return Memory;
        }
        public EvreRaTextLetterMemory GetMemoryCompress()
        {
            // Like GetMemory without ownership transfer, but exports per-letter font, color, type
            // and glyph IDs as compressed arrays instead of the record pointer.
            EvreRaTextLetterMemory Memory = new EvreRaTextLetterMemory();
            if (this.MyFontColorEmpty == false)
            {
                Int32 InfoCount = this.MyInfoCount;
                if (InfoCount != 0)
                {
                    Memory.LetterCount = InfoCount;
                    Memory.FontArray = this.GetFontArray();
                    Memory.FontIDArray = this.GetFontIDCompress();
                    Memory.FontLetterArray = this.GetFontLetterArray();
                    Memory.ColorArray = this.GetColorArray();
                    Memory.ColorIDArray = this.GetColorIDCompress();
                    Memory.LetterTypeIDArray = this.GetLetterTypeIDCompress();
                    Memory.LetterIDArray = this.GetLetterIDCompress();
                    return Memory;
                }
            }
            return Memory;
        }
        public EvreRaTextLetterRestore GetMemorySelect()
        {
            // Builds an InsertMemory entry from the selected range without adding it to the undo
            // list; returns null when nothing is selected or the document is empty.
            this.ResetFlags();
            if (this.MyFontColorEmpty == false)
            {
                Int32 MySelectCount = this.MySelectCount;
                if (MySelectCount != 0)
                {
                    return this.CreateRestoreItem(EvreRaTextLetterRestoreType.InsertMemory, this.MySelectIndex, MySelectCount);
                }
            }
            return null;
        }
        public List<EvreRaTextLetterRestore> GetRestoreList()
        {
            // Hands the undo list to the caller and starts a new empty one with index and memory
            // total reset, so CanRestoreBackward and CanRestoreForward both become false.
            List<EvreRaTextLetterRestore> MyRestoreList = this.MyRestoreList;
            this.MyRestoreList = new List<EvreRaTextLetterRestore>();
            this.MyRestoreIndex = 0;
            this.MyRestoreMemorySize = 0;
            return MyRestoreList;
        }
        public Int64 GetByteSize(Int32 Count)
        {
            // Bytes needed to pack one value per letter at ceil(log2(Count)) bits each, rounded up
            // to whole bytes. Example: Count 5 needs 3 bits, so 10 letters need 30 bits, which is
            // 4 bytes; Count 1 needs 0 bits and returns 0. Count must be at least 1: 0 gives
            // negative infinity, which Convert.ToInt32 rejects with an OverflowException.
            Int32 BitSize = Convert.ToInt32(Math.Ceiling(Math.Log((Double)Count, 2)));
            if (BitSize == 0)
            {
                return 0;
            }
            return ((Int64)this.MyInfoCount * BitSize + 7) / 8;
        }
        public unsafe EvreRaTextLetterFont AddFont(EvreRaFont Font)
        {
            // Returns the existing equal font or creates one, recording an AddFont undo entry for
            // a new one. With a selection, the selected letters are switched to it after a
            // ChangedFont entry is recorded, and the selection becomes a highlight so the next
            // typed letter does not replace it. ErrorFontMax means the list is full; ErrorSystem a
            // missing font handle or no allocation.
            this.ResetFlags();
            if (this.pFont != null && Font != null && Font.MyFontHandle != null)
            {
                EvreRaTextLetterFont FontItem = this.GetFontItem(Font);
                if (FontItem == null)
                {
                    if (this.MyFontList.Count == this.MyFontCountMax)
                    {
                        this.MyFlags = EvreRaTextLetterFlags.ErrorFontMax;
                        return null;
                    }
                    FontItem = this.CreateFontItem(true, false, Font);
                    if (this.MyUseRestore)
                    {
                        this.AddRestoreAddFont(Font);
                    }
                }
                Int32 SelectCount = this.MySelectCount;
                if (SelectCount > 0)
                {
                    if (this.MyUseRestore && (this.AddRestoreChangedFont(this.MySelectIndex, SelectCount, Font) == false))
                    {
                        return FontItem;
                    }
                    this.ChangedFont(false, FontItem, this.MySelectIndex, this.MySelectCount);
                    this.MyUseSelectHighlight = true;
                }
                return FontItem;
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return null;
        }
        public unsafe EvreRaTextLetterColor AddColor(UInt32 Color)
        {
            // Color counterpart of AddFont; only colors of at least 0xFF000000, with top byte
            // 0xFF, are accepted, and others give ErrorSystem.
            this.ResetFlags();
            if (this.pColor != null && Color >= 0xff000000)
            {
                EvreRaTextLetterColor ColorItem = this.GetColorItem(Color);
                if (ColorItem == null)
                {
                    if (this.MyColorList.Count == this.MyColorCountMax)
                    {
                        this.MyFlags = EvreRaTextLetterFlags.ErrorColorMax;
                        return null;
                    }
                    ColorItem = this.CreateColorItem(Color);
                    if (this.MyUseRestore)
                    {
                        this.AddRestoreAddColor(Color);
                    }
                }
                Int32 SelectCount = this.MySelectCount;
                if (SelectCount > 0)
                {
                    if (this.AddRestoreChangedColor(this.MySelectIndex, SelectCount, Color) == false)
                    {
                        return ColorItem;
                    }
                    this.ChangedColor(false, ColorItem, this.MySelectIndex, this.MySelectCount);
                    this.MyUseSelectHighlight = true;
                }
                return ColorItem;
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return null;
        }
        /// <summary>
        /// A font can be deleted only while it holds no glyph entries; otherwise, or for a font not
        /// in the list, ErrorSystem is set.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean DeleteFont(EvreRaTextLetterFont FontItem)
        {
            this.ResetFlags();
            if (this.pFont != null && this.MyFontList.IndexOf(FontItem) != -1 && FontItem.pHeader->LetterCount <= 0)
            {
                if (this.MyUseRestore)
                {
                    this.AddRestoreRemoveFont(FontItem.MyFont);
                }
                this.RemoveFont(true, FontItem);
                return true;
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return false;
        }
        /// <summary>
        /// A color can be deleted only when no letter references it.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean DeleteColor(EvreRaTextLetterColor ColorItem)
        {
            this.ResetFlags();
            if (this.pColor != null && this.MyColorList.IndexOf(ColorItem) != -1 && ColorItem.pHeader->Count <= 0)
            {
                if (this.MyUseRestore)
                {
                    this.AddRestoreRemoveColor(ColorItem.Color);
                }
                this.RemoveColor(ColorItem);
                return true;
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return false;
        }
        /// <summary>
        /// Selects the next run of letters in this font after the caret's own run, wrapping to the
        /// start when none follows, and moves the caret to the end of that run. Example: font IDs
        /// [0,1,1,0,1] searched for 1 with the caret at 1 skip positions 1 and 2 and select
        /// position 4; a second call wraps and selects positions 1 to 2.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean FindFont(EvreRaTextLetterFont FontItem)
        {
            this.ResetFlags();
            if (this.pFont != null && this.MyFontList.IndexOf(FontItem) != -1)
            {
                Int32 InfoCount = this.MyInfoCount;
                if (InfoCount != 0)
                {
                    _TDFONTHEADER* pFont = FontItem.pHeader;
                    if (pFont->LetterCount != 0)
                    {
                        Int32 I;
                        Int32 CaretIndex = this.MyCaretIndex;
                        if (CaretIndex <= 0)
                        {
                            I = 0;
                        }
                        else
                        {
                            I = CaretIndex;
                        }
                        Byte ID = pFont->ID;
                        _TDINFOHEADER* pInfo = this.pInfo;
                        _TDINFOHEADER* Item = pInfo + I;
                        _TDINFOHEADER* pInfoEnd = pInfo + InfoCount;
                        // Skipping the run under the caret makes repeated calls step to the
                        // following run instead of reselecting the current one.
                        while (Item < pInfoEnd && Item->FontID == ID)
                        {
                            ++Item;
                        }
                        Int32 Begin = -1;
                        while (Item < pInfoEnd)
                        {
                            if (Item->FontID == ID)
                            {
                                Begin = (Int32)(Item - pInfo);
                                break;
                            }
                            ++Item;
                        }
                        if (Begin == -1)
                        {
                            Item = pInfo;
                            while (Item < pInfoEnd)
                            {
                                if (Item->FontID == ID)
                                {
                                    Begin = (Int32)(Item - pInfo);
                                    break;
                                }
                                ++Item;
                            }
                        }
                        if (Begin == -1)
                        {
                            return false;
                        }
                        // End defaults to the letter count when the run reaches the end of the
                        // document.
                        Int32 End = InfoCount;
                        while (Item < pInfoEnd)
                        {
                            if (Item->FontID != ID)
                            {
                                End = (Int32)(Item - pInfo);
                                break;
                            }
                            ++Item;
                        }
                        Int32 Count = End - Begin;
                        this.UpdateCaretIndex(End - 1);
                        this.UpdateCaretID();
                        this.UpdateCaretLocation();
                        if (Count > 0)
                        {
                            this.UpdateSelect(Begin, Count);
                        }
                        return true;
                    }
                }
                return false;
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return false;
        }
        /// <summary>
        /// Same search as FindFont, keyed by the color's current Index.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean FindColor(EvreRaTextLetterColor ColorItem)
        {
            this.ResetFlags();
            if (this.pColor != null && this.MyColorList.IndexOf(ColorItem) != -1)
            {
                Int32 InfoCount = this.MyInfoCount;
                if (InfoCount != 0)
                {
                    _TDCOLORHEADER* pColor = ColorItem.pHeader;
                    if (pColor->Count != 0)
                    {
                        Int32 I;
                        Int32 CaretIndex = this.MyCaretIndex;
                        if (CaretIndex <= 0)
                        {
                            I = 0;
                        }
                        else
                        {
                            I = CaretIndex;
                        }
                        Byte ID = pColor->Index;
                        _TDINFOHEADER* pInfo = this.pInfo;
                        _TDINFOHEADER* Item = pInfo + I;
                        _TDINFOHEADER* pInfoEnd = pInfo + InfoCount;
                        while (Item < pInfoEnd && Item->ColorID == ID)
                        {
                            ++Item;
                        }
                        Int32 Begin = -1;
                        while (Item < pInfoEnd)
                        {
                            if (Item->ColorID == ID)
                            {
                                Begin = (Int32)(Item - pInfo);
                                break;
                            }
                            ++Item;
                        }
                        if (Begin == -1)
                        {
                            Item = pInfo;
                            while (Item < pInfoEnd)
                            {
                                if (Item->ColorID == ID)
                                {
                                    Begin = (Int32)(Item - pInfo);
                                    break;
                                }
                                ++Item;
                            }
                        }
                        if (Begin == -1)
                        {
                            return false;
                        }
                        Int32 End = InfoCount;
                        while (Item < pInfoEnd)
                        {
                            if (Item->ColorID != ID)
                            {
                                End = (Int32)(Item - pInfo);
                                break;
                            }
                            ++Item;
                        }
                        Int32 Count = End - Begin;
                        this.UpdateCaretIndex(End - 1);
                        this.UpdateCaretID();
                        this.UpdateCaretLocation();
                        if (Count > 0)
                        {
                            this.UpdateSelect(Begin, Count);
                        }
                        return true;
                    }
                }
                return false;
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return false;
        }
        /// <summary>
        /// Inserts one letter after the caret in the caret's font and color. A highlight-only
        /// selection is just cleared, while a normal selection is deleted first, which records its
        /// own undo entry. Returns false with ErrorSystem on an empty document or ErrorLetterMax
        /// when the limit would be passed.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean InsertLetter([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] Char Letter)
        {
            this.ResetFlags();
            if (this.MyFontColorEmpty)
            {
                this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
                return false;
            }
            // 1L widens the sum to 64 bits so the comparison cannot overflow.
            if ((this.MyInfoCount + 1L) > this.MyInfoCountMax)
            {
                this.MyFlags = EvreRaTextLetterFlags.ErrorLetterMax;
                return false;
            }
            if (this.MySelectCount > 0)
            {
                if (this.MyUseSelectHighlight)
                {
                    this.UpdateSelect(0, 0);
                }
                else
                {
                    this.DeleteSelect();
                }
            }
            // Read after the possible deletion above, since deleting the selection moves the
            // caret.
            Int32 CaretIndex = this.MyCaretIndex + 1;
            EvreRaTextLetterFont Font = this.MyFontList[(Int32)this.MyCaretFontID];
            EvreRaTextLetterColor ColorItem = this.MyColorList[(Int32)this.MyCaretColorID];
            if (this.MyUseRestore)
            {
                UInt32 Color;
                _TDCOLORHEADER* ColorHandle = ColorItem.pHeader;
                if (ColorHandle == null)
                {
                    Color = 0;
                }
                else
                {
                    Color = ColorHandle->Color;
                }
                // The InsertChar entry is recorded before insertion, at the position the letter
                // will take.
                this.AddRestoreInsertChar(CaretIndex, Font.MyFont, Color, Letter);
            }
            this.InsertChar(false, Font, ColorItem, CaretIndex, Letter);
            return true;
        }
        /// <summary>
        /// String counterpart of InsertLetter: the whole text must fit within LetterLengthMax or
        /// nothing is inserted, and it becomes one InsertString undo entry. Null or empty text
        /// gives ErrorSystem.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public Boolean InsertText(String Text)
        {
            this.ResetFlags();
            if (this.MyFontColorEmpty == false && Text != null && Text.Length != 0)
            {
                Int32 Count = Text.Length;
                if ((this.MyInfoCount + ((Int64)Count)) > this.MyInfoCountMax)
                {
                    this.MyFlags = EvreRaTextLetterFlags.ErrorLetterMax;
                    return false;
                }
                if (this.MySelectCount > 0)
                {
                    if (this.MyUseSelectHighlight)
                    {
                        this.UpdateSelect(0, 0);
                    }
                    else
                    {
                        this.DeleteSelect();
                    }
                }
                EvreRaTextLetterFont Font = this.MyFontList[(Int32)this.MyCaretFontID];
                EvreRaTextLetterColor Color = this.MyColorList[(Int32)this.MyCaretColorID];
                // Taken after the possible deletion of the selection, which moves the caret.
                Int32 CaretIndex = this.MyCaretIndex + 1;
                Char[] LetterArray = Text.ToCharArray();
                if (this.MyUseRestore)
                {
                    this.AddRestoreInsertString(CaretIndex, Font.MyFont, Color.Color, LetterArray);
                }
                this.InsertString(false, Font, Color, CaretIndex, LetterArray);
                return true;
            }
            this.MyFlags = EvreRaTextLetterFlags.ErrorSystem;
            return false;
        }
        /// <summary>
        /// Undo: steps MyRestoreIndex back by one and applies the inverse of that entry, for
        /// example deleting an inserted range or reinserting a deleted selection. MyFlags starts as
        /// RestorePosition and collects the changes. Returns false when undo is disabled or nothing
        /// is left to undo.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public Boolean RestoreBackward()
        {
            this.ResetFlags();
            if (this.MyUseRestore)
            {
                Int32 J;
                UInt32[] ColorArray;
                EvreRaFont[] FontArray;
                Int32 Index = this.MyRestoreIndex;
                if (Index != 0)
                {
                    EvreRaTextLetterRestore MyRestore;
                    this.MyFlags = EvreRaTextLetterFlags.RestorePosition;
                    Int32 I = Index - 1;
                    this.MyRestoreIndex = I;
                    MyRestore = this.MyRestoreList[I];
                    switch (MyRestore.MyType)
                    {
                        // Fonts created together are removed together, and the empty state, caret
                        // font, border and layout are recomputed once after the loop.
                        case EvreRaTextLetterRestoreType.AddFont:
                            if (MyRestore.FontArray == null)
                            {
                                this.RemoveFont(true, this.GetFontItem(MyRestore.MyFont));
                                return true;
                            }
                            FontArray = MyRestore.FontArray;
                            J = 0;
                            if (0 < FontArray.Length)
                            {
                                do
                                {
                                    this.RemoveFont(false, this.GetFontItem(FontArray[J]));
                                }
                                while (++J < FontArray.Length);
                            }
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
                            return true;

                        case EvreRaTextLetterRestoreType.AddColor:
                            if (MyRestore.ColorArray == null)
                            {
                                this.RemoveColor(this.GetColorItem(MyRestore.MyColor));
                                return true;
                            }
                            ColorArray = MyRestore.ColorArray;
                            J = 0;
                            if (0 < ColorArray.Length)
                            {
                                do
                                {
                                    this.RemoveColor(this.GetColorItem(ColorArray[J]));
                                }
                                while (++J < ColorArray.Length);
                            }
                            return true;

                        case EvreRaTextLetterRestoreType.RemoveFont:
                            this.CreateFontItem(true, true, MyRestore.MyFont);
                            return true;

                        case EvreRaTextLetterRestoreType.RemoveColor:
                            this.CreateColorItem(MyRestore.MyColor);
                            return true;

                        case EvreRaTextLetterRestoreType.RemoveSeparator:
                            this.InsertRestoreSeparator(true, MyRestore);
                            return true;

                        case EvreRaTextLetterRestoreType.ChangedFont:
                            this.InsertRestoreChangedFont(MyRestore);
                            return true;

                        case EvreRaTextLetterRestoreType.ChangedColor:
                            this.InsertRestoreChangedColor(MyRestore);
                            return true;

                        case EvreRaTextLetterRestoreType.ChangedSeparator:
                            this.ChangedSeparator(true, MyRestore.MyIndex);
                            return true;

                        // Insert entries are undone by deleting the inserted count: 1 for a
                        // letter, 2 for a line break, MyCount for strings and inserted memory.
                        case EvreRaTextLetterRestoreType.InsertChar:
                            this.DeleteLetter(MyRestore.MyIndex, 1);
                            return true;

                        case EvreRaTextLetterRestoreType.InsertNewLine:
                            this.DeleteLetter(MyRestore.MyIndex, 2);
                            return true;

                        case EvreRaTextLetterRestoreType.InsertString:
                            this.DeleteLetter(MyRestore.MyIndex, MyRestore.MyCount);
                            return true;

                        case EvreRaTextLetterRestoreType.InsertMemory:
                            this.DeleteLetter(MyRestore.MyIndex, MyRestore.MyCount);
                            return true;

                        case EvreRaTextLetterRestoreType.DeleteChar:
                            this.InsertRestoreChar(true, MyRestore);
                            return true;

                        // A deleted line break is put back as a carriage return and line feed pair
                        // in the recorded font and color.
                        case EvreRaTextLetterRestoreType.DeleteNewLine:
                            this.InsertString(true, this.GetFontItem(MyRestore.MyFont), this.GetColorItem(MyRestore.MyColor), MyRestore.MyIndex, new Char[] { '\r', '\n' });
                            return true;

                        case EvreRaTextLetterRestoreType.DeleteSelect:
                            this.InsertRestore(true, MyRestore);
                            return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Redo: applies the entry at MyRestoreIndex again and advances the index, each case
        /// repeating the original operation from the stored data. Returns false when undo is
        /// disabled or no entry follows.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public Boolean RestoreForward()
        {
            this.ResetFlags();
            if (this.MyUseRestore)
            {
                EvreRaTextLetterRestore MyRestore;
                Int32 J;
                UInt32[] ColorArray;
                EvreRaFont[] FontArray;
                Int32 Index = this.MyRestoreIndex;
                if (Index != this.MyRestoreList.Count)
                {
                    this.MyFlags = EvreRaTextLetterFlags.RestorePosition;
                    MyRestore = this.MyRestoreList[Index];
                    ++this.MyRestoreIndex;
                    switch (MyRestore.MyType)
                    {
                        case EvreRaTextLetterRestoreType.AddFont:
                            if (MyRestore.FontArray == null)
                            {
                                this.CreateFontItem(true, true, MyRestore.MyFont);
                                return true;
                            }
                            FontArray = MyRestore.FontArray;
                            J = 0;
                            if (0 < FontArray.Length)
                            {
                                do
                                {
                                    this.CreateFontItem(false, false, FontArray[J]);
                                }
                                while (++J < FontArray.Length);
                            }
                            this.UpdateEmpty();
                            this.UpdateBorderSize();
                            this.UpdateWord();
                            this.UpdateWordMax();
                            this.UpdateWordRow();
                            this.UpdateCaretLocation();
                            if (this.MySelectCount > 0)
                            {
                                this.UpdateSelect(0, 0);
                            }
                            return true;

                        case EvreRaTextLetterRestoreType.AddColor:
                            if (MyRestore.ColorArray == null)
                            {
                                this.CreateColorItem(MyRestore.MyColor);
                                return true;
                            }
                            ColorArray = MyRestore.ColorArray;
                            J = 0;
                            if (0 < ColorArray.Length)
                            {
                                do
                                {
                                    this.CreateColorItem(ColorArray[J]);
                                }
                                while (++J < ColorArray.Length);
                            }
                            return true;

                        case EvreRaTextLetterRestoreType.RemoveFont:
                            this.RemoveFont(true, this.GetFontItem(MyRestore.MyFont));
                            return true;

                        case EvreRaTextLetterRestoreType.RemoveColor:
                            this.RemoveColor(this.GetColorItem(MyRestore.MyColor));
                            return true;

                        case EvreRaTextLetterRestoreType.RemoveSeparator:
                            this.RemoveSeparator(true, MyRestore.MyIndex, MyRestore.MyCount);
                            return true;

                        case EvreRaTextLetterRestoreType.ChangedFont:
                            this.ChangedFont(true, this.GetFontItem(MyRestore.MyFont), MyRestore.MyIndex, MyRestore.MyCount);
                            return true;

                        case EvreRaTextLetterRestoreType.ChangedColor:
                            this.ChangedColor(true, this.GetColorItem(MyRestore.MyColor), MyRestore.MyIndex, MyRestore.MyCount);
                            return true;

                        case EvreRaTextLetterRestoreType.ChangedSeparator:
                            this.ChangedSeparator(true, MyRestore.MyIndex);
                            return true;

                        // Fonts and colors are looked up by value, because the items present now
                        // may have been recreated since the entry was recorded.
                        case EvreRaTextLetterRestoreType.InsertChar:
                            this.InsertChar(true, this.GetFontItem(MyRestore.MyFont), this.GetColorItem(MyRestore.MyColor), MyRestore.MyIndex, MyRestore.MyLetter);
                            return true;

                        case EvreRaTextLetterRestoreType.InsertNewLine:
                            this.InsertString(true, this.GetFontItem(MyRestore.MyFont), this.GetColorItem(MyRestore.MyColor), MyRestore.MyIndex, new Char[] { '\r', '\n' });
                            return true;

                        case EvreRaTextLetterRestoreType.InsertString:
                            this.InsertString(true, this.GetFontItem(MyRestore.MyFont), this.GetColorItem(MyRestore.MyColor), MyRestore.MyIndex, MyRestore.MyLetterArray);
                            return true;

                        case EvreRaTextLetterRestoreType.InsertMemory:
                            this.InsertRestore(true, MyRestore);
                            return true;

                        case EvreRaTextLetterRestoreType.DeleteChar:
                            this.DeleteLetter(MyRestore.MyIndex, 1);
                            return true;

                        case EvreRaTextLetterRestoreType.DeleteNewLine:
                            this.DeleteLetter(MyRestore.MyIndex, 2);
                            return true;

                        case EvreRaTextLetterRestoreType.DeleteSelect:
                            this.DeleteLetter(MyRestore.MyIndex, MyRestore.MyCount);
                            return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Records the press point and enables MouseMove; selection does not start until the
        /// pointer leaves the start distance.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public Boolean MouseDown(Int32 X, Int32 Y)
        {
            this.ResetFlags();
            if (this.MyFontColorEmpty)
            {
                return false;
            }
            this.MyMouseDown = true;
            this.MyMouseSelect = false;
            this.MyMouseLocationX = X;
            this.MyMouseLocationY = Y;
            return true;
        }
        /// <summary>
        /// While the button is down, starts a drag once the pointer moves more than StartDistance
        /// from the press point on either axis. Each call then hit-tests the current point like
        /// GetIndexByLocation without the block rules and selects between anchor and pointer in
        /// either order; equal positions clear the selection. Example: StartDistance 4, press at
        /// (100,50), move to (103,55) starts a drag because Y moved 5.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean MouseMove(Int32 X, Int32 Y, Int32 StartDistance)
        {
            this.ResetFlags();
            if (this.MyFontColorEmpty == false && this.MyMouseDown)
            {
                Int32 Test;
                Int32 Index;
                Int32 UsedCount;
                if (this.MyMouseSelect == false)
                {
                    Int32 SpaceX = this.MyMouseLocationX - X;
                    Int32 SpaceY = this.MyMouseLocationY - Y;
                    if (SpaceX > StartDistance || SpaceX < -StartDistance)
                    {
                        this.MyMouseSelect = true;
                    }
                    if (SpaceY > StartDistance || SpaceY < -StartDistance)
                    {
                        this.MyMouseSelect = true;
                    }
                    if (this.MyMouseSelect == false)
                    {
                        return true;
                    }
                    // GetIndexByLocation returns the letter before the point, so +1 gives an
                    // insertion position, with 0 meaning before the first letter.
                    this.MySelectBegin = this.GetIndexByLocation(true, true, this.MyMouseLocationX, this.MyMouseLocationY) + 1;
                }
                if (this.MyInfoCount == 0)
                {
                    Test = -1;
                }
                else
                {
                    _TDROWHEADER* Item1 = this.pRow + 1;
                    _TDROWHEADER* Last = this.pRow + (this.MyRowCount - 1);
                    Double TempX = X / this.MyZoomFactor;
                    Double TempY = (Double)Y / this.MyZoomFactor;
                    while (Item1 < Last && !(Item1->dHeight > TempY))
                    {
                        ++Item1;
                    }
                    _TDROWHEADER* Item2 = Item1 - 1;
                    if (Item1 < Last)
                    {
                        switch (this.MyAlignment)
                        {
                            case EvreRaTextAlignment.Left:
                                Test = this.GetIndexByLocationLeft(true, Item2->EndIndex, Item1->EndIndex, TempX);
                                break;

                            case EvreRaTextAlignment.Center:
                                Test = this.GetIndexByLocationCenter(true, Item2->EndIndex, Item1->EndIndex, TempX, (Int32)(this.MyZoomFactor * (Item2->dCenterWidth + Item2->dStartX)));
                                break;

                            case EvreRaTextAlignment.Right:
                                Test = this.GetIndexByLocationRight(true, Item2->EndIndex, Item1->EndIndex, TempX, (Int32)(this.MyZoomFactor * (Item2->dCenterWidth + Item2->dStartX)));
                                break;

                            case EvreRaTextAlignment.Justified:
                                if ((UsedCount = Item2->UsedCount) == 0)
                                {
                                    Test = this.GetIndexByLocationLeft(true, Item2->EndIndex, Item1->EndIndex, TempX);
                                }
                                else
                                {
                                    Test = this.GetIndexByLocationJustified(true, Item2->EndIndex, Item1->EndIndex, TempX, UsedCount, (Int32)(this.MyZoomFactor * Item2->dStartX));
                                }
                                break;

                            default:
                                Test = -1;
                                break;
                        }
                    }
                    else
                    {
                        switch (this.MyAlignment)
                        {
                            case EvreRaTextAlignment.Left:
                                Test = this.GetIndexByLocationLeft(true, Item2->EndIndex, Item1->EndIndex, TempX);
                                break;

                            case EvreRaTextAlignment.Center:
                                Test = this.GetIndexByLocationCenter(true, Item2->EndIndex, Item1->EndIndex, TempX, (Int32)(this.MyZoomFactor * (Item2->dCenterWidth + Item2->dStartX)));
                                break;

                            case EvreRaTextAlignment.Right:
                                Test = this.GetIndexByLocationRight(true, Item2->EndIndex, Item1->EndIndex, TempX, (Int32)(this.MyZoomFactor * (Item2->dCenterWidth + Item2->dStartX)));
                                break;

                            case EvreRaTextAlignment.Justified:
                                Test = this.GetIndexByLocationLeft(true, Item2->EndIndex, Item1->EndIndex, TempX);
                                break;

                            default:
                                Test = -1;
                                break;
                        }
                    }
                }
                // Example: anchor 3 and pointer position 8 select 5 letters from 3; anchor 8 and
                // pointer 3 select the same range.
                Index = Test + 1;
                UsedCount = this.MySelectBegin;
                if (UsedCount < Index)
                {
                    this.UpdateSelect(UsedCount, Index - UsedCount);
                    this.MyUseSelectHighlight = false;
                    return true;
                }
                if (UsedCount > Index)
                {
                    this.UpdateSelect(Index, UsedCount - Index);
                    this.MyUseSelectHighlight = false;
                    return true;
                }
                this.UpdateSelect(0, 0);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Ends a press. After a drag the final selection runs between anchor and release point and
        /// the caret goes to its later end; after a plain click any selection is cleared and the
        /// caret moves to the clicked point. UseFocus raises FontIDCaret and ColorIDCaret even when
        /// the caret attributes do not change.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public Boolean MouseUp(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean UseFocus,
            Int32 X,
            Int32 Y)
        {
            this.ResetFlags();
            if (this.MyFontColorEmpty == false && this.MyMouseDown)
            {
                this.MyMouseDown = false;
                if (UseFocus)
                {
                    this.MyFlags |= EvreRaTextLetterFlags.FontIDCaret | EvreRaTextLetterFlags.ColorIDCaret;
                }
                Boolean MouseSelect = this.MyMouseSelect;
                // UseBlock is the opposite of MouseSelect: a click hit-tests with the block rules
                // mapping points above or below the text to its start or end, while a drag end
                // uses the selection rules.
                Byte UseBlock = (Byte)(MouseSelect ? 0 : 1);
                Int32 UsedCount2 = this.GetIndexByLocation(UseBlock == 1, MouseSelect, X, Y) + 1;
                Int32 Index;
                if (MouseSelect)
                {
                    this.MyMouseSelect = false;
                    if (this.MySelectBegin == UsedCount2)
                    {
                        this.UpdateSelect(0, 0);
                    }
                    Index = this.MySelectBegin;
                    if (Index < UsedCount2)
                    {
                        this.UpdateSelect(Index, UsedCount2 - Index);
                        this.MyUseSelectHighlight = false;
                    }
                    Index = this.MySelectBegin;
                    if (Index > UsedCount2)
                    {
                        this.UpdateSelect(UsedCount2, Index - UsedCount2);
                        this.MyUseSelectHighlight = false;
                        UsedCount2 = this.MySelectBegin;
                    }
                }
                else if (this.MySelectCount > 0)
                {
                    this.UpdateSelect(0, 0);
                }
                this.UpdateCaretIndex(UsedCount2 - 1);
                this.UpdateCaretID();
                this.UpdateCaretLocation();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Selects the run around the double-clicked letter, bounded by letters whose mark is above
        /// 1, boundary letters excluded. If the click falls inside the selection passed in, the run
        /// is bounded only by marks equal to 3, and if that equals the passed selection it is
        /// cleared. Example: marks [0,0,2,0,0,3,0] and a click on letter 3 select letters 3 to 4;
        /// clicking again with that selection selects 0 to 4.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe Boolean MouseDoubleClick(Int32 X, Int32 Y, Int32 SelectIndex, Int32 SelectCount)
        {
            this.ResetFlags();
            if (this.MyFontColorEmpty == false)
            {
                Int32 InfoCount = this.MyInfoCount;
                if (InfoCount != 0)
                {
                    Int32 Test;
                    Int32 UsedCount;
                    _TDINFOHEADER* pInfoItem;
                    _TDROWHEADER* Item1 = this.pRow + 1;
                    _TDROWHEADER* Last = this.pRow + (this.MyRowCount - 1);
                    Double TempX = X / this.MyZoomFactor;
                    Double TempY = (Double)Y / this.MyZoomFactor;
                    while (Item1 < Last && !(Item1->dHeight > TempY))
                    {
                        ++Item1;
                    }
                    _TDROWHEADER* Item2 = Item1 - 1;
                    if (Item1 < Last)
                    {
                        switch (this.MyAlignment)
                        {
                            case EvreRaTextAlignment.Left:
                                Test = this.GetIndexByLocationLeft(false, Item2->EndIndex, Item1->EndIndex, TempX);
                                break;

                            case EvreRaTextAlignment.Center:
                                Test = this.GetIndexByLocationCenter(false, Item2->EndIndex, Item1->EndIndex, TempX, (Int32)(this.MyZoomFactor * (Item2->dCenterWidth + Item2->dStartX)));
                                break;

                            case EvreRaTextAlignment.Right:
                                Test = this.GetIndexByLocationRight(false, Item2->EndIndex, Item1->EndIndex, TempX, (Int32)(this.MyZoomFactor * (Item2->dCenterWidth + Item2->dStartX)));
                                break;

                            case EvreRaTextAlignment.Justified:
                                if ((UsedCount = Item2->UsedCount) == 0)
                                {
                                    Test = this.GetIndexByLocationLeft(false, Item2->EndIndex, Item1->EndIndex, TempX);
                                }
                                else
                                {
                                    Test = this.GetIndexByLocationJustified(false, Item2->EndIndex, Item1->EndIndex, TempX, UsedCount, (Int32)(this.MyZoomFactor * Item2->dStartX));
                                }
                                break;

                            default:
                                Test = -1;
                                break;
                        }
                    }
                    else
                    {
                        switch (this.MyAlignment)
                        {
                            case EvreRaTextAlignment.Left:
                                Test = this.GetIndexByLocationLeft(false, Item2->EndIndex, Item1->EndIndex, TempX);
                                break;

                            case EvreRaTextAlignment.Center:
                                Test = this.GetIndexByLocationCenter(false, Item2->EndIndex, Item1->EndIndex, TempX, (Int32)(this.MyZoomFactor * (Item2->dCenterWidth + Item2->dStartX)));
                                break;

                            case EvreRaTextAlignment.Right:
                                Test = this.GetIndexByLocationRight(false, Item2->EndIndex, Item1->EndIndex, TempX, (Int32)(this.MyZoomFactor * (Item2->dCenterWidth + Item2->dStartX)));
                                break;

                            case EvreRaTextAlignment.Justified:
                                Test = this.GetIndexByLocationLeft(false, Item2->EndIndex, Item1->EndIndex, TempX);
                                break;

                            default:
                                Test = -1;
                                break;
                        }
                    }
                    // Test is the letter before the point, so SelectIndex - 1 is included and a
                    // click just before the first selected letter still counts as inside.
                    if (SelectCount != 0 && (Test >= SelectIndex - 1 && Test < SelectIndex + SelectCount))
                    {
                        Int32 Begin2 = 0;
                        Int32 End = InfoCount - 1;
                        if (Test >= 0)
                        {
                            pInfoItem = this.pInfo + Test;
                            while (Test >= 0)
                            {
                                if (pInfoItem->IsSeparator == 3)
                                {
                                    Begin2 = Test + 1;
                                    break;
                                }
                                --Test;
                                --pInfoItem;
                            }
                        }
                        ++Test;
                        if (Test < InfoCount)
                        {
                            pInfoItem = this.pInfo + Test;
                            while (Test < this.MyInfoCount)
                            {
                                if (pInfoItem->IsSeparator == 3)
                                {
                                    End = Test - 1;
                                    break;
                                }
                                ++Test;
                                ++pInfoItem;
                            }
                        }
                        this.UpdateSelect(Begin2, End - Begin2 + 1);
                        if (this.MySelectIndex == SelectIndex && this.MySelectCount == SelectCount)
                        {
                            this.UpdateSelect(0, 0);
                        }
                    }
                    else
                    {
                        Int32 Begin2 = 0;
                        Int32 End = InfoCount - 1;
                        if (Test >= 0)
                        {
                            pInfoItem = this.pInfo + Test;
                            while (Test >= 0)
                            {
                                if (pInfoItem->IsSeparator > 1)
                                {
                                    Begin2 = Test + 1;
                                    break;
                                }
                                --Test;
                                --pInfoItem;
                            }
                        }
                        ++Test;
                        if (Test < InfoCount)
                        {
                            pInfoItem = this.pInfo + Test;
                            while (Test < this.MyInfoCount)
                            {
                                if (pInfoItem->IsSeparator > 1)
                                {
                                    End = Test - 1;
                                    break;
                                }
                                ++Test;
                                ++pInfoItem;
                            }
                        }
                        this.UpdateSelect(Begin2, End - Begin2 + 1);
                    }
                    // Both outcomes make this a real selection, so typing replaces it rather than
                    // just clearing it.
                    this.MyUseSelectHighlight = false;
                    return true;
                }
            }
            return false;
        }
    }
}
