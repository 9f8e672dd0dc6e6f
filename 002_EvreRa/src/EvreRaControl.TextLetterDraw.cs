/*
 * Draws the rows of a text document into the control's 32-bit pixel buffer, with one row walker
 * for each alignment (left, center, right, justified) and per-row drawers for right-aligned and
 * justified text, plus image-letter rows. A row walker reads pairs of adjacent row headers, skips
 * rows above the clip band, and stops after the first row that reaches past it. For each row it
 * picks a selection drawer or a plain drawer. A per-row drawer walks the row's info records in
 * index order, keeps a running pen position in unzoomed units, and draws glyphs, underline and
 * strikeout bars, optional space, separator and new-line marks, and the caret. Every draw call
 * gets the same clip rectangle (Xb, Xe, Yb, Ye), and DrawImageLetterRectangle writes straight into
 * pMem using MyMemWidth as the row stride in pixels.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using EvreRa;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace EvreRa
{
    public unsafe partial class EvreRaControl : ITDMessage, IDisposable
    {
        /// <summary>
        /// Draws the info records Ib to Ie-1 (Ie excluded) as one right-aligned row whose top is at
        /// TextY. The caller passes the row's zoomed natural width as LineWidth and the distance to
        /// the next row as LineHeight. dLineAscent is the zoomed baseline offset from the row top.
        /// Everything is shifted right by DisplayWidth - LineWidth, so the natural width ends at
        /// the display's right edge. For example, DisplayWidth 400, LineWidth 250 and TextX 10
        /// start the text at 160 and end it at 410.
        /// </summary>
        private void DrawTextLetterRightLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
        {
            _TDFONTHEADER* pFont;
            int X;
            int CodeMetricsWidth;
            // pInfo starts at record Ib, and the loop moves it one record forward each time Ib is
            // incremented, so the two always refer to the same entry.
            _TDINFOHEADER* pInfo = (_TDINFOHEADER*)(Ib * sizeof(_TDINFOHEADER) + (long)Letter.pInfo);
            int W;
            uint Color;
            double d;
            _TDLETTERHEADER* pLetter;
            double OffsetX;
            _TDFONTHEADER* pFontArray;
            byte Type;
            _TDCOLORHEADER* pColorArray;
            int LetterX;
            int AdvanceWidth;
            int BaseY;
            int StrikeoutSize;
            int LineSize;
            int MarkTop;
            int MarkLineSize;
            int MarkX;
            int MarkLeft;
            double ZoomFactor;
            int CaretIndex;
            int LastIndex;
            int DisplayWidth;
            int RightEdge;
            bool ShowCaret;
            _TDFONTHEADER* pFontBase;
            bool ShowNewLine, ShowSeparator, ShowSpace;

            pFontBase = Letter.pFont;
            pColorArray = Letter.pColor;
            ShowCaret = Letter.MyShowCaret;
            ShowSpace = Letter.MyShowSpace;
            ShowSeparator = Letter.MyShowSeparator;
            ShowNewLine = Letter.MyShowNewLine;
            // Guide lines span the whole display width in MyLineColor. One sits at the baseline.
            // The other is centred on the row's bottom edge, since half of its thickness is
            // subtracted from TextY + LineHeight.
            if (Letter.MyShowLines)
            {
                DrawTextLetterRectangle(TextX, (int)dLineAscent + TextY, Letter.MyDisplayWidth, Letter.MyLineSize, Xb, Xe, Yb, Ye, Letter.MyLineColor);
                LineSize = (int)Letter.MyLineSize;
                DrawTextLetterRectangle(TextX, TextY - LineSize / 2 + LineHeight, Letter.MyDisplayWidth, LineSize, Xb, Xe, Yb, Ye, Letter.MyLineColor);
            }
            CaretIndex = Letter.MyCaretIndex;
            // LastIndex marks the row's final entry, which decides whether a break glyph is added
            // and which way the new-line mark faces.
            LastIndex = Ie - 1;
            DisplayWidth = Letter.MyDisplayWidth;
            // RightEdge must be computed from the unshifted TextX before the next line moves TextX
            // to the right-aligned start. Swapping the two lines would push the edge past the
            // display by the same shift.
            RightEdge = DisplayWidth + TextX;
            TextX = DisplayWidth - LineWidth + TextX;
            // A CaretIndex of -1 places the caret before the first entry, so it is drawn only when
            // this row begins at index 0. Otherwise the caret is drawn after the entry whose index
            // equals CaretIndex.
            if (ShowCaret && Ib == 0 && CaretIndex == -1)
            {
                DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight, Xb, Xe, Yb, Ye, (pColorArray + Letter.MyCaretColorID)->Color);
            }
            // d is the pen position in unzoomed units. Each on-screen x is taken as
            // (int)(ZoomFactor * d) + TextX, so rounding errors do not build up along the row.
            d = 0;
            ZoomFactor = Letter.MyZoomFactor;
            if (Ib < Ie)
            {
                do
                {
                    Type = pInfo->Type;
                    // Type 3 entries draw no glyph and do not move the pen. They only produce the
                    // new-line mark when ShowNewLine is set.
                    if (Type != 3)
                    {
                        // Fonts are records indexed by the info font byte. Each font holds a
                        // pointer to its own table of glyph records.
                        pFont = (_TDFONTHEADER*)(pInfo->Font * sizeof(_TDFONTHEADER) + (long)pFontBase);
                        pLetter = (_TDLETTERHEADER*)(pInfo->Letter * sizeof(_TDLETTERHEADER) + (long)pFont->pLetter);
                        // Colors come from the palette through the record's color index. The same
                        // color is used for the glyph and all of its decorations.
                        Color = (pColorArray + pInfo->Color)->Color;
                        OffsetX = ZoomFactor * d;
                        // The glyph's LeftX is added without scaling, while the pen offset is the
                        // zoomed d. The glyph's own bitmap offset is therefore used as stored.
                        X = (int)(pLetter->LeftX + OffsetX) + TextX;
                        CodeMetricsWidth = pLetter->Width;
                        // Only horizontal culling happens here. A glyph is skipped when its span
                        // [X, X + Width) misses [Xb, Xe). Vertical clipping is left to the image
                        // drawer through Yb and Ye.
                        if (CodeMetricsWidth + X > Xb && X < Xe)
                        {
                            DrawTextLetterImage(pLetter, X, (int)(pLetter->TopY + dLineAscent) + TextY, CodeMetricsWidth, pLetter->Height, Xb, Xe, Yb, Ye, Color);
                        }
                        // LetterX is the cell's left edge, taken from the pen before BodyWidth is
                        // added. AdvanceWidth below is the distance to the truncated position
                        // after it.
                        LetterX = (int)OffsetX + TextX;
                        d = pLetter->BodyWidth + d;
                        // A type 1 entry that ends the row also gets its font's BreakLetter glyph,
                        // placed just after the entry's advance.
                        if (Type == 1 && Ib == LastIndex)
                        {
                            DrawTextLetterImage(&pFont->BreakLetter, (int)(ZoomFactor * d + pFont->BreakLetter.LeftX) + TextX, (int)(pFont->BreakLetter.TopY + dLineAscent) + TextY, pFont->BreakLetter.Width, pFont->BreakLetter.Height, Xb, Xe, Yb, Ye, Color);
                        }
                        // Both cell edges use the same truncation, so neighbouring cells meet
                        // exactly. With zoom 1.5 and body widths 10 and 7, the first cell covers 0
                        // to 15. The second covers (int)1.5*10 = 15 to (int)1.5*17 = 25, a width
                        // of 10.
                        AdvanceWidth = (int)(ZoomFactor * d) - LetterX + TextX;
                        if (LetterX + AdvanceWidth > Xb && LetterX < Xe)
                        {
                            // BaseY is the top of the font's ascent in this row (dLineAscent -
                            // AscentHeight). The separator and space marks hang from it.
                            BaseY = (int)(dLineAscent - pFont->AscentHeight) + TextY;
                            // Underline, strikeout and separator marks are drawn only when the
                            // cell ends at or before RightEdge. The space mark below has no such
                            // check and can reach beyond the display width.
                            if (LetterX + AdvanceWidth <= RightEdge)
                            {
                                // The bar's thickness comes from UpperLineTop, and its top is
                                // placed UpperLineBottom above the baseline. A thickness of zero
                                // or less means no bar.
                                W = pFont->UpperLineTop;
                                if (W > 0)
                                {
                                    DrawTextLetterRectangle(LetterX, (int)(dLineAscent - pFont->UpperLineBottom) + TextY, AdvanceWidth, W, Xb, Xe, Yb, Ye, Color);
                                }
                                // The middle bar works the same way: thickness from MiddleLineTop,
                                // top at MiddleLineBottom above the baseline.
                                StrikeoutSize = pFont->MiddleLineTop;
                                if (StrikeoutSize > 0)
                                {
                                    DrawTextLetterRectangle(LetterX, (int)(dLineAscent - pFont->MiddleLineBottom) + TextY, AdvanceWidth, StrikeoutSize, Xb, Xe, Yb, Ye, Color);
                                }
                                // The separator mark is a MyLineSize-thick bar across the top of
                                // the cell, plus a vertical bar at the cell's right end that is
                                // DescentWidth tall.
                                if (ShowSeparator && Type == 1)
                                {
                                    DrawTextLetterRectangle(LetterX, BaseY, AdvanceWidth, Letter.MyLineSize, Xb, Xe, Yb, Ye, Color);
                                    LineSize = (int)Letter.MyLineSize;
                                    DrawTextLetterRectangle(LetterX + AdvanceWidth - LineSize, BaseY, LineSize, (int)(pFont->DescentWidth), Xb, Xe, Yb, Ye, Color);
                                }
                            }
                            // The space mark is a single MyLineSize-thick bar across the cell at
                            // BaseY.
                            if (ShowSpace && Type == 2)
                            {
                                DrawTextLetterRectangle(LetterX, BaseY, AdvanceWidth, Letter.MyLineSize, Xb, Xe, Yb, Ye, Color);
                            }
                        }
                    }
                    else if (ShowNewLine)
                    {
                        // The new-line mark takes its size from the record's font. The arm length
                        // W is the font's DescentWidth.
                        pFontArray = (_TDFONTHEADER*)(pInfo->Font * sizeof(_TDFONTHEADER) + (long)pFontBase);
                        Color = (pColorArray + pInfo->Color)->Color;
                        W = (int)pFontArray->DescentWidth;
                        MarkTop = (int)(dLineAscent - pFontArray->AscentHeight) + TextY;
                        MarkLineSize = Letter.MyLineSize;
                        // Despite its name, CodeMetricsWidth here is the y of the lower horizontal
                        // bar. It is the mark top plus the rounded ascent + descent height, minus
                        // one line thickness, so the bar's bottom meets the font's full height.
                        CodeMetricsWidth = (int)(pFontArray->DescentWidth + pFontArray->AscentHeight + 0.5) - MarkLineSize + MarkTop;
                        // On the row's last entry, the mark starts at the pen and its two corner
                        // pieces point right. On other entries it ends one line thickness before
                        // the pen and its arms point left (MarkLeft = MarkX - W).
                        if (Ib == LastIndex)
                        {
                            MarkX = (int)(ZoomFactor * d) + TextX;
                            DrawTextLetterRectangle(MarkX, MarkTop, MarkLineSize, MarkLineSize + W, Xb, Xe, Yb, Ye, Color);
                            LineSize = Letter.MyLineSize;
                            DrawTextLetterRectangle(LineSize + MarkX, MarkTop, W, LineSize, Xb, Xe, Yb, Ye, Color);
                            LineSize = Letter.MyLineSize;
                            DrawTextLetterRectangle(MarkX, CodeMetricsWidth - W, LineSize, LineSize + W, Xb, Xe, Yb, Ye, Color);
                            LineSize = Letter.MyLineSize;
                            DrawTextLetterRectangle(LineSize + MarkX, CodeMetricsWidth, W, LineSize, Xb, Xe, Yb, Ye, Color);
                        }
                        else
                        {
                            MarkX = (int)(ZoomFactor * d) - MarkLineSize + TextX;
                            DrawTextLetterRectangle(MarkX, MarkTop, MarkLineSize, MarkLineSize + W, Xb, Xe, Yb, Ye, Color);
                            MarkLeft = MarkX - W;
                            DrawTextLetterRectangle(MarkLeft, MarkTop, W, Letter.MyLineSize, Xb, Xe, Yb, Ye, Color);
                            LineSize = Letter.MyLineSize;
                            DrawTextLetterRectangle(MarkX, CodeMetricsWidth - W, LineSize, LineSize + W, Xb, Xe, Yb, Ye, Color);
                            DrawTextLetterRectangle(MarkLeft, CodeMetricsWidth, W, Letter.MyLineSize, Xb, Xe, Yb, Ye, Color);
                        }
                    }
                    // The caret is drawn after the entry it follows. That entry's glyph and marks
                    // are already in place, so the caret ends up on top of them.
                    if (ShowCaret && CaretIndex == Ib)
                    {
                        DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight, Xb, Xe, Yb, Ye, (pColorArray + Letter.MyCaretColorID)->Color);
                    }
                    Ib = Ib + 1;
                    pInfo = (_TDINFOHEADER*)((long)pInfo + sizeof(_TDINFOHEADER));
                } while (Ib < Ie);
            }
        }

        /// <summary>
        /// Draws entries Ib to Ie-1 as one justified row starting at TextX. Type 2 gaps, except a
        /// final one, are stretched so that WordWidth plus all stretched gaps fill DisplayWidth.
        /// WordWidth arrives already zoomed, and SpaceCount must not be 0. The only caller routes
        /// rows with no spaces to the left-aligned drawer.
        /// </summary>
        private void DrawTextLetterJustifiedLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int SpaceCount, int WordWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
        {
            _TDFONTHEADER* pFont;
            int OffsetWidth;
            double OffsetY;
            int ZoomSpaceWidth;
            _TDINFOHEADER* pInfo = (_TDINFOHEADER*)(Ib * sizeof(_TDINFOHEADER) + (long)Letter.pInfo);
            uint Color;
            _TDLETTERHEADER* pLetter;
            int DisplayWidth, DecorationSize, MarkTop;
            byte Type;
            int OffsetX;
            _TDFONTHEADER* pFontArray;
            int MarkX;
            _TDCOLORHEADER* pColorArray;
            int W;
            double ZoomFactor;
            double x;
            int LastIndex, Width, Height, CaretIndex, LineSize, MarkLineSize, MarkBottom, MarkLeft;
            bool ShowCaret;
            _TDFONTHEADER* pFontBase;
            double SpaceWidth;
            int RightEdge;
            bool ShowNewLine, ShowSeparator, ShowSpace;

            pFontBase = Letter.pFont;
            pColorArray = Letter.pColor;
            ShowCaret = Letter.MyShowCaret;
            ShowSpace = Letter.MyShowSpace;
            ShowSeparator = Letter.MyShowSeparator;
            ShowNewLine = Letter.MyShowNewLine;
            ZoomFactor = Letter.MyZoomFactor;
            DisplayWidth = Letter.MyDisplayWidth;
            // SpaceWidth is in unzoomed units because the pen is zoomed later. With DisplayWidth
            // 300, WordWidth 240, 4 spaces and zoom 1.5, each gap is 60 / 4 / 1.5 = 10, which
            // becomes 15 pixels on screen and fills 60 across the four gaps.
            SpaceWidth = (double)(DisplayWidth - WordWidth) / (double)SpaceCount / ZoomFactor;
            CaretIndex = Letter.MyCaretIndex;
            LastIndex = Ie - 1;
            // SpaceWidth and RightEdge must be taken from DisplayWidth before the guide-line block
            // below reuses that variable to hold the line thickness.
            RightEdge = DisplayWidth + TextX;
            if (Letter.MyShowLines)
            {
                DrawTextLetterRectangle(TextX, (int)dLineAscent + TextY, DisplayWidth, Letter.MyLineSize, Xb, Xe, Yb, Ye, Letter.MyLineColor);
                // From here on, DisplayWidth holds MyLineSize. The second guide line reads
                // Letter.MyDisplayWidth again for its length.
                DisplayWidth = (int)Letter.MyLineSize;
                DrawTextLetterRectangle(TextX, TextY - DisplayWidth / 2 + LineHeight, Letter.MyDisplayWidth, DisplayWidth, Xb, Xe, Yb, Ye, Letter.MyLineColor);
            }
            if (ShowCaret && Ib == 0 && CaretIndex == -1)
            {
                DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight, Xb, Xe, Yb, Ye, (pColorArray + Letter.MyCaretColorID)->Color);
            }
            // x is the pen in unzoomed units. It grows by BodyWidth for ordinary entries and by
            // SpaceWidth for stretched gaps.
            x = 0;
            if (Ib < Ie)
            {
                do
                {
                    Type = pInfo->Type;
                    if (Type != 3)
                    {
                        pFont = (_TDFONTHEADER*)(pInfo->Font * sizeof(_TDFONTHEADER) + (long)pFontBase);
                        pLetter = (_TDLETTERHEADER*)(pInfo->Letter * sizeof(_TDLETTERHEADER) + (long)pFont->pLetter);
                        Color = (pColorArray + pInfo->Color)->Color;
                        // The names are swapped against their use here: OffsetY is the horizontal
                        // zoomed pen offset, Width is the glyph's screen x, and Height is the
                        // glyph's width. Culling tests the span [Width, Width + Height) against
                        // [Xb, Xe).
                        OffsetY = x * ZoomFactor;
                        Width = (int)(pLetter->LeftX + OffsetY) + TextX;
                        Height = pLetter->Width;
                        if (Height + Width > Xb && Width < Xe)
                        {
                            DrawTextLetterImage(pLetter, Width, (int)(pLetter->TopY + dLineAscent) + TextY, Height, pLetter->Height, Xb, Xe, Yb, Ye, Color);
                        }
                        OffsetX = (int)OffsetY + TextX;
                        // Only type 2 gaps before the last entry are stretched. A trailing gap
                        // keeps its own BodyWidth, so the stretch is shared among SpaceCount gaps
                        // and the row ends on its words.
                        if (Type == 2 && Ib != LastIndex)
                        {
                            x = x + SpaceWidth;
                        }
                        else
                        {
                            x = pLetter->BodyWidth + x;
                            // The break glyph goes after a type 1 entry only when that entry ends
                            // the row, which is also the path that advances by BodyWidth.
                            if (Type == 1 && Ib == LastIndex)
                            {
                                DrawTextLetterImage(&pFont->BreakLetter, (int)(x * ZoomFactor + pFont->BreakLetter.LeftX) + TextX, (int)(pFont->BreakLetter.TopY + dLineAscent) + TextY, pFont->BreakLetter.Width, pFont->BreakLetter.Height, Xb, Xe, Yb, Ye, Color);
                            }
                        }
                        // ZoomSpaceWidth is the cell width between the truncated pen positions
                        // before and after this entry. For a stretched gap it includes the
                        // stretch, so underline, strikeout and the space mark span the widened
                        // gap.
                        ZoomSpaceWidth = (int)(x * ZoomFactor) - OffsetX + TextX;
                        if (OffsetX + ZoomSpaceWidth > Xb && OffsetX < Xe)
                        {
                            OffsetWidth = (int)(dLineAscent - pFont->AscentHeight) + TextY;
                            // Decorations are skipped for any cell that would end past RightEdge.
                            // The space mark is still drawn for such cells.
                            if (OffsetX + ZoomSpaceWidth <= RightEdge)
                            {
                                DecorationSize = pFont->UpperLineTop;
                                if (DecorationSize > 0)
                                {
                                    DrawTextLetterRectangle(OffsetX, (int)(dLineAscent - pFont->UpperLineBottom) + TextY, ZoomSpaceWidth, DecorationSize, Xb, Xe, Yb, Ye, Color);
                                }
                                DecorationSize = pFont->MiddleLineTop;
                                if (DecorationSize > 0)
                                {
                                    DrawTextLetterRectangle(OffsetX, (int)(dLineAscent - pFont->MiddleLineBottom) + TextY, ZoomSpaceWidth, DecorationSize, Xb, Xe, Yb, Ye, Color);
                                }
                                if (ShowSeparator && Type == 1)
                                {
                                    DrawTextLetterRectangle(OffsetX, OffsetWidth, ZoomSpaceWidth, Letter.MyLineSize, Xb, Xe, Yb, Ye, Color);
                                    LineSize = (int)Letter.MyLineSize;
                                    DrawTextLetterRectangle(OffsetX + ZoomSpaceWidth - LineSize, OffsetWidth, LineSize, (int)(pFont->DescentWidth), Xb, Xe, Yb, Ye, Color);
                                }
                            }
                            if (ShowSpace && Type == 2)
                            {
                                DrawTextLetterRectangle(OffsetX, OffsetWidth, ZoomSpaceWidth, Letter.MyLineSize, Xb, Xe, Yb, Ye, Color);
                            }
                        }
                    }
                    else if (ShowNewLine)
                    {
                        // The new-line mark geometry matches the right-aligned drawer. MarkBottom
                        // is the y of the lower bar, and the mark is anchored at the zoomed pen x.
                        pFontArray = (_TDFONTHEADER*)(pInfo->Font * sizeof(_TDFONTHEADER) + (long)pFontBase);
                        Color = (pColorArray + pInfo->Color)->Color;
                        W = (int)pFontArray->DescentWidth;
                        MarkTop = (int)(dLineAscent - pFontArray->AscentHeight) + TextY;
                        MarkLineSize = Letter.MyLineSize;
                        MarkBottom = (int)(pFontArray->DescentWidth + pFontArray->AscentHeight + 0.5) - MarkLineSize + MarkTop;
                        if (Ib == LastIndex)
                        {
                            MarkX = (int)(x * ZoomFactor) + TextX;
                            DrawTextLetterRectangle(MarkX, MarkTop, MarkLineSize, MarkLineSize + W, Xb, Xe, Yb, Ye, Color);
                            LineSize = Letter.MyLineSize;
                            DrawTextLetterRectangle(LineSize + MarkX, MarkTop, W, LineSize, Xb, Xe, Yb, Ye, Color);
                            LineSize = Letter.MyLineSize;
                            DrawTextLetterRectangle(MarkX, MarkBottom - W, LineSize, LineSize + W, Xb, Xe, Yb, Ye, Color);
                            LineSize = Letter.MyLineSize;
                            DrawTextLetterRectangle(LineSize + MarkX, MarkBottom, W, LineSize, Xb, Xe, Yb, Ye, Color);
                        }
                        else
                        {
                            MarkX = (int)(x * ZoomFactor) - MarkLineSize + TextX;
                            DrawTextLetterRectangle(MarkX, MarkTop, MarkLineSize, MarkLineSize + W, Xb, Xe, Yb, Ye, Color);
                            MarkLeft = MarkX - W;
                            DrawTextLetterRectangle(MarkLeft, MarkTop, W, Letter.MyLineSize, Xb, Xe, Yb, Ye, Color);
                            LineSize = Letter.MyLineSize;
                            DrawTextLetterRectangle(MarkX, MarkBottom - W, LineSize, LineSize + W, Xb, Xe, Yb, Ye, Color);
                            DrawTextLetterRectangle(MarkLeft, MarkBottom, W, Letter.MyLineSize, Xb, Xe, Yb, Ye, Color);
                        }
                    }
                    if (ShowCaret && CaretIndex == Ib)
                    {
                        DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight, Xb, Xe, Yb, Ye, (pColorArray + Letter.MyCaretColorID)->Color);
                    }
                    // Ib and pInfo move together, so the caret test and the LastIndex tests always
                    // refer to the record being drawn.
                    Ib = Ib + 1;
                    pInfo = (_TDINFOHEADER*)((long)pInfo + sizeof(_TDINFOHEADER));
                } while (Ib < Ie);
            }
        }

        /// <summary>
        /// Walks all row headers and draws the rows that meet the clip band with the left-aligned
        /// drawers. A row is the pair (Row, Row1): Row gives the start index, top Y, ascent and
        /// widths, and Row1 gives the end index and the next top Y. MyRowCount headers therefore
        /// describe MyRowCount - 1 rows, and fewer than two headers draw nothing.
        /// </summary>
        private unsafe void DrawTextLetterLeft(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye)
        {
            _TDROWHEADER* pRow = Letter.pRow;
            _TDROWHEADER* Row;
            double ZoomFactor;
            _TDROWHEADER* Row1;
            int OffsetY;
            int FirstIndex;
            int Height;
            int LastIndex;
            int SelectCount;
            _TDROWHEADER* pEnd;
            int Width;
            bool HasSelection;
            int SelectBegin;
            int SelectEnd;
            bool Drawn;
            double dyb;
            double dye;

            Row1 = (_TDROWHEADER*)((long)pRow + sizeof(_TDROWHEADER));
            // pEnd points one past the last header. The loop compares Row1 against it, so the
            // final header is only ever read as a row terminator.
            pEnd = (_TDROWHEADER*)(Letter.MyRowCount * sizeof(_TDROWHEADER) + (long)pRow);
            SelectCount = Letter.MySelectCount;
            HasSelection = SelectCount > 0;
            SelectBegin = Letter.MySelectIndex;
            // The selection is the half-open index range [SelectBegin, SelectEnd). A count of zero
            // or less means no selection, and every row goes to the plain drawer.
            SelectEnd = SelectBegin + SelectCount;
            ZoomFactor = Letter.MyZoomFactor;
            // The clip band's top and bottom are turned into unzoomed document Y so they can be
            // compared with row Y values directly. With Yb 100, TextY 20 and zoom 2, dyb is 40.
            dyb = (Yb - TextY) / ZoomFactor;
            dye = (Ye - TextY) / ZoomFactor;
            if (Row1 < pEnd)
            {
                Row = (_TDROWHEADER*)((long)Row1 - sizeof(_TDROWHEADER));
                do
                {
                    // A row is skipped while its bottom (Row1->Y) is at or above dyb. A row ending
                    // at exactly 40 in the example above is not drawn, and one ending at 41 is.
                    if (Row1->Y > dyb)
                    {
                        // Row top and bottom are both truncated from their zoomed values, and the
                        // height is their difference, so consecutive rows share a boundary without
                        // gaps. Height is the zoomed natural width (Speed + Width), despite its
                        // name.
                        OffsetY = (int)(Row->Y * ZoomFactor);
                        Height = (int)((Row->Speed + Row->Width) * ZoomFactor);
                        Width = (int)(Row1->Y * ZoomFactor) - OffsetY;
                        Drawn = false;
                        if (HasSelection)
                        {
                            // The overlap test is LastIndex > SelectBegin and FirstIndex <
                            // SelectEnd. With SelectBegin 5 and count 3 (end 8), a row covering 0
                            // to 5 is plain, and rows covering 4 to 9 or 7 to 12 go to a selection
                            // drawer.
                            LastIndex = Row1->Ib;
                            if (LastIndex > SelectBegin)
                            {
                                FirstIndex = Row->Ib;
                                if (FirstIndex < SelectEnd)
                                {
                                    // MyUseSelectHighlight chooses between the two selection
                                    // drawers. Both get the same arguments as the plain drawer,
                                    // including caret position and clip bounds.
                                    if (Letter.MyUseSelectHighlight)
                                    {
                                        DrawTextLetterSelectHighlightLeftLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                                    }
                                    else
                                    {
                                        DrawTextLetterSelectLeftLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                                    }
                                    Drawn = true;
                                }
                            }
                        }
                        // Drawn ensures each visible row is painted exactly once, either by a
                        // selection drawer or by the plain one.
                        if (!Drawn)
                        {
                            DrawTextLetterLeftLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, Row->Ib, Row1->Ib, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                        }
                        // The walk stops after drawing the first row whose bottom lies below dye.
                        // That row can be partly visible, and no later row can be.
                        if (Row1->Y > dye)
                        {
                            break;
                        }
                    }
                    // Both pointers advance together, so Row is always the header just before
                    // Row1.
                    Row1 = (_TDROWHEADER*)((long)Row1 + sizeof(_TDROWHEADER));
                    Row = (_TDROWHEADER*)((long)Row + sizeof(_TDROWHEADER));
                } while (Row1 < pEnd);
            }
        }

        /// <summary>
        /// Same row walk, culling and selection test as the left-aligned walker. Only the called
        /// line drawers differ: the center selection and plain drawers get the zoomed natural width
        /// and the row height.
        /// </summary>
        private unsafe void DrawTextLetterCenter(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye)
        {
            _TDROWHEADER* pRow = Letter.pRow;
            _TDROWHEADER* Row;
            double ZoomFactor;
            _TDROWHEADER* Row1;
            int OffsetY;
            int FirstIndex;
            int Height;
            int LastIndex;
            int SelectCount;
            _TDROWHEADER* pEnd;
            int Width;
            bool HasSelection;
            int SelectBegin;
            int SelectEnd;
            bool Drawn;
            double dyb;
            double dye;

            Row1 = (_TDROWHEADER*)((long)pRow + sizeof(_TDROWHEADER));
            pEnd = (_TDROWHEADER*)(Letter.MyRowCount * sizeof(_TDROWHEADER) + (long)pRow);
            SelectCount = Letter.MySelectCount;
            HasSelection = SelectCount > 0;
            SelectBegin = Letter.MySelectIndex;
            SelectEnd = SelectBegin + SelectCount;
            ZoomFactor = Letter.MyZoomFactor;
            dyb = (Yb - TextY) / ZoomFactor;
            dye = (Ye - TextY) / ZoomFactor;
            if (Row1 < pEnd)
            {
                Row = (_TDROWHEADER*)((long)Row1 - sizeof(_TDROWHEADER));
                do
                {
                    if (Row1->Y > dyb)
                    {
                        OffsetY = (int)(Row->Y * ZoomFactor);
                        // As in the other walkers, Height is the zoomed natural width of the row,
                        // and Width is the zoomed distance to the next row's top.
                        Height = (int)((Row->Speed + Row->Width) * ZoomFactor);
                        Width = (int)(Row1->Y * ZoomFactor) - OffsetY;
                        Drawn = false;
                        if (HasSelection)
                        {
                            LastIndex = Row1->Ib;
                            if (LastIndex > SelectBegin)
                            {
                                FirstIndex = Row->Ib;
                                if (FirstIndex < SelectEnd)
                                {
                                    if (Letter.MyUseSelectHighlight)
                                    {
                                        DrawTextLetterSelectHighlightCenterLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                                    }
                                    else
                                    {
                                        DrawTextLetterSelectCenterLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                                    }
                                    Drawn = true;
                                }
                            }
                        }
                        if (!Drawn)
                        {
                            DrawTextLetterCenterLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, Row->Ib, Row1->Ib, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                        }
                        if (Row1->Y > dye)
                        {
                            break;
                        }
                    }
                    Row1 = (_TDROWHEADER*)((long)Row1 + sizeof(_TDROWHEADER));
                    Row = (_TDROWHEADER*)((long)Row + sizeof(_TDROWHEADER));
                } while (Row1 < pEnd);
            }
        }

        /// <summary>
        /// Same row walk as the left and center walkers, sending each visible row to a
        /// right-aligned drawer. DrawTextLetterRightLine uses the zoomed natural width to shift the
        /// row so it ends at the display edge.
        /// </summary>
        private unsafe void DrawTextLetterRight(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye)
        {
            _TDROWHEADER* pRow = Letter.pRow;
            _TDROWHEADER* Row;
            double ZoomFactor;
            _TDROWHEADER* Row1;
            int OffsetY;
            int FirstIndex;
            int Height;
            int LastIndex;
            int SelectCount;
            _TDROWHEADER* pEnd;
            int Width;
            bool HasSelection;
            int SelectBegin;
            int SelectEnd;
            bool Drawn;
            double dyb;
            double dye;

            Row1 = (_TDROWHEADER*)((long)pRow + sizeof(_TDROWHEADER));
            pEnd = (_TDROWHEADER*)(Letter.MyRowCount * sizeof(_TDROWHEADER) + (long)pRow);
            SelectCount = Letter.MySelectCount;
            HasSelection = SelectCount > 0;
            SelectBegin = Letter.MySelectIndex;
            SelectEnd = SelectBegin + SelectCount;
            ZoomFactor = Letter.MyZoomFactor;
            dyb = (Yb - TextY) / ZoomFactor;
            dye = (Ye - TextY) / ZoomFactor;
            if (Row1 < pEnd)
            {
                Row = (_TDROWHEADER*)((long)Row1 - sizeof(_TDROWHEADER));
                do
                {
                    if (Row1->Y > dyb)
                    {
                        OffsetY = (int)(Row->Y * ZoomFactor);
                        // This value fills DrawTextLetterRightLine's LineWidth parameter, which
                        // sets how far the row is shifted right. Width fills the LineHeight
                        // parameter used for the lower guide line.
                        Height = (int)((Row->Speed + Row->Width) * ZoomFactor);
                        Width = (int)(Row1->Y * ZoomFactor) - OffsetY;
                        Drawn = false;
                        if (HasSelection)
                        {
                            LastIndex = Row1->Ib;
                            if (LastIndex > SelectBegin)
                            {
                                FirstIndex = Row->Ib;
                                if (FirstIndex < SelectEnd)
                                {
                                    if (Letter.MyUseSelectHighlight)
                                    {
                                        DrawTextLetterSelectHighlightRightLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                                    }
                                    else
                                    {
                                        DrawTextLetterSelectRightLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                                    }
                                    Drawn = true;
                                }
                            }
                        }
                        if (!Drawn)
                        {
                            // Without a selection overlap, the row's entries from Row->Ib up to
                            // but not including Row1->Ib are drawn right-aligned.
                            DrawTextLetterRightLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, Row->Ib, Row1->Ib, Row->Ascent * ZoomFactor, Height, Width, Xb, Xe, Yb, Ye);
                        }
                        if (Row1->Y > dye)
                        {
                            break;
                        }
                    }
                    Row1 = (_TDROWHEADER*)((long)Row1 + sizeof(_TDROWHEADER));
                    Row = (_TDROWHEADER*)((long)Row + sizeof(_TDROWHEADER));
                } while (Row1 < pEnd);
            }
        }

        /// <summary>
        /// Same row walk as the other alignments. A row with a space count of 0 has no gap to stretch. Such
        /// a row, for example a single word or a paragraph end, is drawn left-aligned.
        /// </summary>
        private unsafe void DrawTextLetterJustified(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye)
        {
            _TDROWHEADER* pRow = Letter.pRow;
            _TDROWHEADER* Row;
            double ZoomFactor;
            _TDROWHEADER* Row1;
            int OffsetY;
            int LineWidth;
            int LineHeight;
            _TDROWHEADER* pEnd;
            int SpaceCount;
            bool HasSelection;
            int SelectCount;
            int SelectEnd;
            int SelectBegin;
            int FirstIndex;
            int LastIndex;
            bool Drawn;
            double dyb;
            double dye;

            Row1 = (_TDROWHEADER*)((long)pRow + sizeof(_TDROWHEADER));
            pEnd = (_TDROWHEADER*)(Letter.MyRowCount * sizeof(_TDROWHEADER) + (long)pRow);
            SelectCount = Letter.MySelectCount;
            HasSelection = SelectCount > 0;
            SelectBegin = Letter.MySelectIndex;
            SelectEnd = SelectBegin + SelectCount;
            ZoomFactor = Letter.MyZoomFactor;
            dyb = (Yb - TextY) / ZoomFactor;
            dye = (Ye - TextY) / ZoomFactor;
            if (Row1 < pEnd)
            {
                Row = (_TDROWHEADER*)((long)Row1 - sizeof(_TDROWHEADER));
                do
                {
                    if (Row1->Y > dyb)
                    {
                        // Culling, row height and the stop test work exactly as in the other
                        // walkers. Only the choice of line drawer depends on the row's space
                        // count.
                        OffsetY = (int)(Row->Y * ZoomFactor);
                        // The natural width plus the extra width are summed for the left-aligned
                        // fallback. The justified drawers get only the natural word width, the
                        // field Speed, and stretch the spaces to fill the rest.
                        LineWidth = (int)((Row->Width + Row->Speed) * ZoomFactor);
                        LineHeight = (int)(Row1->Y * ZoomFactor) - OffsetY;
                        // CenterSpaceCount gives the number of gaps the justified drawers stretch.
                        // It becomes the divisor for the extra width.
                        SpaceCount = Row->CenterSpaceCount;
                        Drawn = false;
                        if (SpaceCount == 0)
                        {
                            if (HasSelection)
                            {
                                LastIndex = Row1->Ib;
                                if (LastIndex > SelectBegin)
                                {
                                    FirstIndex = Row->Ib;
                                    if (FirstIndex < SelectEnd)
                                    {
                                        if (Letter.MyUseSelectHighlight)
                                        {
                                            DrawTextLetterSelectHighlightLeftLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, LineWidth, LineHeight, Xb, Xe, Yb, Ye);
                                        }
                                        else
                                        {
                                            DrawTextLetterSelectLeftLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, LineWidth, LineHeight, Xb, Xe, Yb, Ye);
                                        }
                                        Drawn = true;
                                    }
                                }
                            }
                            if (!Drawn)
                            {
                                DrawTextLetterLeftLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, Row->Ib, Row1->Ib, Row->Ascent * ZoomFactor, LineWidth, LineHeight, Xb, Xe, Yb, Ye);
                            }
                        }
                        else
                        {
                            // The same selection overlap test is repeated in the justified branch,
                            // so both branches send a row to a selection drawer under identical
                            // conditions.
                            if (HasSelection)
                            {
                                LastIndex = Row1->Ib;
                                if (LastIndex > SelectBegin)
                                {
                                    FirstIndex = Row->Ib;
                                    if (FirstIndex < SelectEnd)
                                    {
                                        if (Letter.MyUseSelectHighlight)
                                        {
                                            // The justified drawers get SpaceCount and the zoomed
                                            // Speed value as WordWidth, not LineWidth. The gap
                                            // stretch is DisplayWidth minus this WordWidth, split
                                            // across SpaceCount gaps.
                                            DrawTextLetterSelectHighlightJustifiedLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, SpaceCount, (int)(Row->Speed * ZoomFactor), LineHeight, Xb, Xe, Yb, Ye);
                                        }
                                        else
                                        {
                                            DrawTextLetterSelectJustifiedLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, FirstIndex, LastIndex, Row->Ascent * ZoomFactor, SpaceCount, (int)(Row->Speed * ZoomFactor), LineHeight, Xb, Xe, Yb, Ye);
                                        }
                                        Drawn = true;
                                    }
                                }
                            }
                            if (!Drawn)
                            {
                                DrawTextLetterJustifiedLine(Letter, CaretX, CaretY, TextX, OffsetY + TextY, Row->Ib, Row1->Ib, Row->Ascent * ZoomFactor, SpaceCount, (int)(Row->Speed * ZoomFactor), LineHeight, Xb, Xe, Yb, Ye);
                            }
                        }
                        // The loop stops after the first drawn row whose bottom passes the clip
                        // band's lower edge.
                        if (Row1->Y > dye)
                        {
                            break;
                        }
                    }
                    Row1 = (_TDROWHEADER*)((long)Row1 + sizeof(_TDROWHEADER));
                    Row = (_TDROWHEADER*)((long)Row + sizeof(_TDROWHEADER));
                } while (Row1 < pEnd);
            }
        }

        /// <summary>
        /// Fills a solid rectangle of TextColor into the pixel buffer, clipped to [Xb, Xe) by [Yb,
        /// Ye). Pixels are overwritten with the raw 32-bit value, with no blending. A zero or
        /// negative size, or a rectangle that misses the clip area, returns without writing.
        /// </summary>
        private unsafe void DrawImageLetterRectangle(int PosX, int PosY, int Width, int Height, int Xb, int Xe, int Yb, int Ye, uint TextColor)
        {
            uint* Data;
            long X;

            if (Width < 1 || Height < 1)
            {
                return;
            }
            // CodeMetricsWidth is the rectangle's exclusive right edge and W its exclusive bottom
            // edge. Touching but not overlapping the clip area counts as a miss.
            int CodeMetricsWidth = (int)(Width + PosX);
            if (CodeMetricsWidth <= Xb || PosX >= Xe)
            {
                return;
            }
            int W = (int)(Height + PosY);
            if (W <= Yb || PosY >= Ye)
            {
                return;
            }
            // The clip parameters are value copies, so narrowing them to the rectangle here does
            // not affect the caller. For PosX 5, Width 10 and clip 0 to 12, the bounds become 5 to
            // 12 and the fill width becomes 7.
            if (Xb < PosX)
            {
                Xb = PosX;
            }
            if (Xe > CodeMetricsWidth)
            {
                Xe = CodeMetricsWidth;
            }
            if (Yb < PosY)
            {
                Yb = PosY;
            }
            if (Ye > W)
            {
                Ye = W;
            }
            // MyMemWidth is the buffer's row stride in 32-bit pixels. Row X starts X * MyMemWidth
            // * 4 bytes after pMem.
            uint* pMem = this.pMem;
            long MyMemWidth = (long)((int)(this.MyMemWidth));
            Width = Xe - Xb;
            X = (long)Yb;
            long ib = (long)((int)(Ye));
            int ic;
            int ie;
            if (X < ib)
            {
                // ic is the byte offset of the first column and ie the byte length of one row
                // span. Each row writes ie / 4 pixels starting at column Xb.
                ic = Xb * 4;
                ie = Width * 4 + 0;
                do
                {
                    // Rows Yb to Ye - 1 are filled one after another, each from its own row start
                    // in the buffer.
                    Data = (uint*)((X * MyMemWidth * 4) + ic + (long)pMem);
                    uint* pEnd = (uint*)(ie + (long)Data);
                    if (Data < pEnd)
                    {
                        do
                        {
                            *(int*)Data = (int)TextColor;
                            Data = (uint*)((long)Data + 4);
                        } while (Data < pEnd);
                    }
                    X = X + 1;
                } while (X < ib);
            }
        }

        /// <summary>
        /// Draws info records Ib to Ie - 1 of an image-letter row from TextX, with underline and
        /// strikeout bars. It draws no caret and no space, separator or new-line marks. Type 3
        /// records are skipped entirely and do not move the pen.
        /// </summary>
        private void DrawImageLetterLeftLine(EvreRaImageLetter Letter, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int LineWidth, int Xb, int Xe, int Yb, int Ye)
        {
            EvreRaImageLetterValue t;
            _TDINFOHEADER* pInfo = (_TDINFOHEADER*)(Ib * sizeof(_TDINFOHEADER) + (long)Letter.pInfo);
            int X;
            double x;
            EvreRaImageLetterFont Font;
            int OffsetWidth;
            uint Color;
            double d;
            int W;
            EvreRaImage Image;
            int CodeMetricsWidth;
            byte Type;
            int AscentY, RightEdge;
            int LastIndex = Ie - 1;
            // RightEdge is the end of the row's own width here, not of a display width. Bars are
            // drawn only for cells that end within it.
            RightEdge = TextX + LineWidth;
            // AscentY is the baseline truncated once. Glyph images are placed relative to it,
            // while the bars below use the untruncated dLineAscent.
            AscentY = (int)(dLineAscent);
            x = 0;
            // d is the zoom factor from the main item, and x is the unzoomed pen. Screen positions
            // are (int)(d * x) + TextX, as in the text drawers.
            d = Letter.MyMainItem.ZoomFactor;
            if (Ib < Ie)
            {
                do
                {
                    // The record type is read as the first byte of the info record.
                    Type = *(byte*)pInfo;
                    if (Type != 3)
                    {
                        Color = (uint)(Letter.MyColorArray[pInfo->Color]);
                        // Letter values are looked up by font, then by letter index. The same font
                        // index later selects the separator glyph and the font metrics.
                        t = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                        Image = t.Image;
                        // A letter without an image draws nothing but still advances the pen by
                        // its rWidth, so it takes up space like a blank.
                        if (Image != null)
                        {
                            // dImageX is added unscaled to the zoomed pen, the same way LeftX is
                            // handled for text glyphs.
                            W = (int)(t.dImageX + d * x) + TextX;
                            if (Image.MyWidth + W > Xb && W < Xe)
                            {
                                DrawImageLetterImage(Image, W, t.ImageY + AscentY + TextY, Xb, Xe, Yb, Ye, Color);
                            }
                        }
                        // X is the cell's left edge before the advance. OffsetWidth below is the
                        // truncated distance to the new pen position, so neighbouring cells meet.
                        X = (int)(d * x) + TextX;
                        x = t.rWidth + x;
                        // A type 1 record that ends the row also gets its font's separator image,
                        // placed after the record's advance.
                        if (Type == 1 && Ib == LastIndex)
                        {
                            t = Letter.MySeparatorArray[pInfo->Font];
                            DrawImageLetterImage(t.Image, (int)(t.dImageX + d * x) + TextX, t.ImageY + AscentY + TextY, Xb, Xe, Yb, Ye, Color);
                        }
                        OffsetWidth = (int)(d * x) - X + TextX;
                        // Bars require the cell to overlap [Xb, Xe) and to end at or before
                        // RightEdge. Both checks are combined in one test here.
                        if (X + OffsetWidth > Xb && X < Xe && X + OffsetWidth <= RightEdge)
                        {
                            Font = Letter.MyFontArray[pInfo->Font];
                            // UnderlineSize and StrikeoutSize are truncated to whole pixels. A
                            // size below 1 skips the bar. Each bar is placed at its offset below
                            // dLineAscent and spans the cell width.
                            CodeMetricsWidth = (int)Font.UnderlineSize;
                            if (CodeMetricsWidth > 0)
                            {
                                DrawImageLetterRectangle(X, (int)(dLineAscent - Font.dUnderlineY) + TextY, OffsetWidth, CodeMetricsWidth, Xb, Xe, Yb, Ye, Color);
                            }
                            W = (int)Font.StrikeoutSize;
                            if (W > 0)
                            {
                                DrawImageLetterRectangle(X, (int)(dLineAscent - Font.dStrikeoutY) + TextY, OffsetWidth, W, Xb, Xe, Yb, Ye, Color);
                            }
                        }
                    }
                    Ib = Ib + 1;
                    pInfo = (_TDINFOHEADER*)((long)pInfo + sizeof(_TDINFOHEADER));
                } while (Ib < Ie);
            }
        }
    }
}
