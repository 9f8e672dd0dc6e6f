/*
 * Draws laid-out text as per-glyph images, clipped to the pixel rectangle Xb..Xe by Yb..Ye, with
 * left, centred, right and justified alignment, plus single-colour shadow versions of the per-row
 * routines. The whole-text routines walk packed 40-byte row headers from Letter.pRow and skip rows
 * that end above the clip top. They stop after the first drawn row that ends below the clip
 * bottom, then draw each row's glyph range either inline or through a per-row routine. Every
 * per-row loop walks packed 5-byte glyph records from Letter.pInfo and keeps an unzoomed pen
 * position RowX, converting it to pixels only when drawing. Glyph bitmaps go to
 * DrawImageLetterImage and underline and strikeout bars to DrawImageLetterRectangle, and both
 * receive the clip rectangle.
 */
using System;
namespace EvreRa
{
    public partial class EvreRaControl
    {
        #region Letter Draw

        /// <summary>
        /// Draws one row, glyph records Ib up to but not including Ie, centred in the text box.
        /// TextY is the row's top in pixels, dLineAscent the zoomed distance from row top to
        /// baseline, and LineWidth the zoomed row width. Each glyph takes its own colour from
        /// MyColorArray through the record's Color index.
        /// </summary>
        unsafe void DrawImageLetterCenterLine(EvreRaImageLetter Letter, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int LineWidth, int Xb, int Xe, int Yb, int Ye)
        {
            EvreRaImageLetterValue Value;
            _TDINFOHEADER* pInfo;
            int x;
            double RowX;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            uint TextColor;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int LineMax, w;
            int Ie2;

            ZoomFactor = Letter.MyMainItem.ZoomFactor;
            // Centre offset is half the gap between the zoomed box width and the row width,
            // truncated by integer division. Example: MyTextWidth 200, ZoomFactor 1, LineWidth 151
            // gives (200 - 151) / 2 = 24, so the row starts 24 px right of the given TextX. From
            // here on TextX holds the row's left edge.
            TextX = ((int)(Letter.MyTextWidth * ZoomFactor) - LineWidth) / 2 + TextX;
            // Ie2 is the row's last record; only there does a KernType 1 record also draw its
            // font's separator image after itself.
            Ie2 = Ie - 1;
            // w is the row's right edge in pixels; an underline or strikeout bar whose right end
            // would pass it is not drawn.
            w = TextX + LineWidth;
            // Baseline offset truncated to whole pixels; each glyph's ImageY is measured from it.
            LineMax = (int)dLineAscent;

            // Record Ib begins Ib * 5 bytes after Letter.pInfo, one 5-byte record per index; pInfo
            // then moves one record per pass in step with Ib.
            pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);

            // RowX is the pen position from the row start in unzoomed units. It is scaled by
            // ZoomFactor and truncated only when a pixel position is needed, so rounding never
            // builds up from glyph to glyph.
            RowX = 0;
            //------------------------------------------------------------------
            //-------------------インデックスループ--------------------
            if (Ib < Ie)
            {
                do
                {
                    // A KernType 3 record is skipped outright: nothing is drawn and RowX does not
                    // move, so it takes no width.
                    KernType = pInfo->KernType;
                    if (KernType != 3)
                    {
                        //色情報を取得
                        TextColor = Letter.MyColorArray[pInfo->Color];

                        //文字を表示
                        Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                        // A glyph with a null image still advances the pen and can still get
                        // underline and strikeout bars.
                        Image = Value.Image;
                        if (Image != null)
                        {
                            // The image's pixel x is the glyph's own offset dImageX plus the
                            // zoomed pen position, truncated together, plus the row's left edge.
                            ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + TextX;
                            // Only images that overlap the horizontal clip span are drawn: right
                            // edge past Xb and left edge before Xe.
                            if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                            {
                                // Vertical placement is the glyph's ImageY below the truncated
                                // baseline, measured from the row top TextY.
                                DrawImageLetterImage(Image, ImageX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }

                        // x is the pen's pixel position before this glyph's width is added; it
                        // becomes the left end of the glyph's bars.
                        x = (int)(ZoomFactor * RowX) + TextX;
                        RowX += Value.rWidth;

                        //スペース文字表示 Drawing space characters
                        if (KernType == 1 && Ib == Ie2)
                        {
                            // The separator lands at the pen position after the last glyph and
                            // uses the same colour. It skips the horizontal overlap test used for
                            // glyph images, but DrawImageLetterImage still gets the clip bounds.
                            Value = Letter.MySeparatorArray[pInfo->Font];
                            DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + TextX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                        }


                        // rcw is the distance between the rounded pen positions after and before
                        // the glyph, so the bars of neighbouring glyphs meet without gaps.
                        // Example: ZoomFactor 1.5, RowX 3 then 7, TextX 10: x = 4 + 10 = 14, rcw =
                        // 10 - 14 + 10 = 6.
                        rcw = (int)(ZoomFactor * RowX) - x + TextX;
                        // Bars are drawn only when the glyph's span reaches the clip span and does
                        // not end past the row's right edge w.
                        if (x + rcw >= Xb && x < Xe && x + rcw <= w)
                        {
                            // The font entry is needed only for the bar metrics, so it is fetched
                            // only when a bar may be drawn.
                            Font = Letter.MyFontArray[pInfo->Font];
                            //アンダーライン
                            UnderlineSize = Font.UnderlineSize;
                            if (UnderlineSize > 0)
                            {
                                // The underline's top is the baseline minus the font's
                                // dUnderlineY, truncated and measured from the row top; a size of
                                // zero or less draws no underline.
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + TextY, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                            //取消線
                            StrikeoutSize = Font.StrikeoutSize;
                            if (StrikeoutSize > 0)
                            {
                                // The strikeout follows the same rule, using dStrikeoutY and
                                // StrikeoutSize.
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + TextY, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }
                    }
                    // Index and record pointer advance together on every pass, including skipped
                    // KernType 3 records, so they never drift apart.
                    Ib++;
                    pInfo++;
                }
                while (Ib < Ie);
            }
        }

        /// <summary>
        /// Draws one row, records Ib up to but not including Ie, pushed against the right edge of
        /// the text box. The per-glyph steps match the centred routine, and each glyph again takes
        /// its colour from MyColorArray.
        /// </summary>
        unsafe void DrawImageLetterRightLine(EvreRaImageLetter Letter, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int LineWidth, int Xb, int Xe, int Yb, int Ye)
        {
            EvreRaImageLetterValue Value;
            _TDINFOHEADER* pInfo;
            int x;
            double RowX;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            uint TextColor;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int w2, LineMax;
            int w, Ie2;

            Ie2 = Ie - 1;
            // w is the box width in pixels; the assignment inside the expression also sets
            // ZoomFactor, which every later position relies on.
            w = (int)(Letter.MyTextWidth * (ZoomFactor = Letter.MyMainItem.ZoomFactor));
            // w2 is the box's right edge in pixels; bars are limited to it, not to the row's own
            // end.
            w2 = w + TextX;
            // Truncated baseline offset, added to each glyph's ImageY.
            LineMax = (int)dLineAscent;
            // Row's left edge is the box's right edge minus the row width. Example: w 200,
            // LineWidth 150, TextX 10 gives a left edge of 60.
            TextX = w - LineWidth + TextX;

            // Same 5-byte record addressing as the other routines.
            pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);
            RowX = 0;
            //------------------------------------------------------------------
            //-------------------インデックスループ--------------------
            if (Ib < Ie)
            {
                do
                {
                    // KernType 3 records are passed over with no drawing and no width.
                    KernType = pInfo->KernType;
                    if (KernType != 3)
                    {
                        //色情報を取得
                        TextColor = Letter.MyColorArray[pInfo->Color];

                        //文字を表示
                        Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                        Image = Value.Image;
                        if (Image != null)
                        {
                            // Image x from the glyph's offset plus the zoomed pen, relative to the
                            // right-aligned left edge.
                            ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + TextX;
                            if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                            {
                                DrawImageLetterImage(Image, ImageX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }

                        // Pen pixel position before the advance; left end of this glyph's bars.
                        x = (int)(ZoomFactor * RowX) + TextX;
                        RowX += Value.rWidth;

                        //スペース文字表示
                        if (KernType == 1 && Ib == Ie2)
                        {
                            // On the row's last record, a KernType 1 record also draws its font's
                            // separator image at the advanced pen.
                            Value = Letter.MySeparatorArray[pInfo->Font];
                            DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + TextX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                        }
                        // Pixel width between the rounded pen positions around this glyph.
                        rcw = (int)(ZoomFactor * RowX) - x + TextX;

                        // Bars must overlap the clip span and end at or before the box's right
                        // edge w2.
                        if (x + rcw >= Xb && x < Xe && x + rcw <= w2)
                        {
                            Font = Letter.MyFontArray[pInfo->Font];
                            //アンダーライン
                            UnderlineSize = Font.UnderlineSize;
                            if (UnderlineSize > 0)
                            {
                                // Underline top is the baseline minus dUnderlineY, measured from
                                // the row top TextY.
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + TextY, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                            //取消線
                            StrikeoutSize = Font.StrikeoutSize;
                            if (StrikeoutSize > 0)
                            {
                                // Strikeout placed the same way with dStrikeoutY.
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + TextY, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }
                    }
                    // Index and record pointer move together.
                    Ib++;
                    pInfo++;
                }
                while (Ib < Ie);
            }
        }

        /// <summary>
        /// Draws one row stretched to the full box width. Each KernType 2 record that is not the
        /// row's last advances by an equal share of the width left over after WordWidth, in place
        /// of its own width. SpaceCount must not be zero; DrawImageLetterJustified sends rows with
        /// a zero count to DrawImageLetterLeftLine instead. The row starts at TextX and bars are
        /// limited to the box's right edge.
        /// </summary>
        unsafe void DrawImageLetterJustifiedLine(EvreRaImageLetter Letter, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int SpaceCount, int WordWidth, int Xb, int Xe, int Yb, int Ye)
        {
            EvreRaImageLetterValue Value;
            double RowX;
            _TDINFOHEADER* pInfo;
            int x;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            uint TextColor;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int w, w2, LineMax;
            int Ie2;
            double pow;

            // Record Ib at byte offset Ib * 5 from Letter.pInfo.
            pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);

            RowX = 0;
            // w is the box width in pixels; the assignment also sets ZoomFactor before pow needs
            // it.
            w = (int)(Letter.MyTextWidth * (ZoomFactor = Letter.MyMainItem.ZoomFactor));
            // pow is each space's share of the leftover width, divided back by ZoomFactor because
            // RowX is kept unzoomed. Example: w 200, WordWidth 170, SpaceCount 3, ZoomFactor 2
            // gives 30 / 3 / 2 = 5 units, which is 10 px on screen.
            pow = (double)(w - WordWidth) / (double)SpaceCount / ZoomFactor;

            // Last record of the row, where a space keeps its normal width.
            Ie2 = Ie - 1;
            // Box's right edge in pixels; the limit for bars.
            w2 = w + TextX;
            // Truncated baseline offset for image placement.
            LineMax = (int)dLineAscent;

            //------------------------------------------------------------------
            //-------------------インデックスループ--------------------
            if (Ib < Ie)
            {
                do
                {
                    // KernType 3 records draw nothing and add no width.
                    KernType = pInfo->KernType;
                    if (KernType != 3)
                    {
                        //色情報を取得
                        TextColor = Letter.MyColorArray[pInfo->Color];

                        //文字を表示
                        Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                        Image = Value.Image;
                        if (Image != null)
                        {
                            // Image x from the glyph's offset plus the zoomed pen position.
                            ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + TextX;
                            if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                            {
                                DrawImageLetterImage(Image, ImageX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }

                        // Pen pixel position before the advance; left end of the bars.
                        x = (int)(ZoomFactor * RowX) + TextX;
                        // A stretched space takes pow instead of its own width. The last record
                        // falls through to its normal width, so a trailing space never receives a
                        // share.
                        if (KernType == 2 && Ib != Ie2)
                        {
                            RowX += pow;
                        }
                        else
                        {
                            // Normal advance for every other glyph, including the trailing space.
                            RowX += Value.rWidth;
                            //スペース文字表示
                            if (KernType == 1 && Ib == Ie2)
                            {
                                // At the row's end a KernType 1 record also draws its font's
                                // separator at the advanced pen.
                                Value = Letter.MySeparatorArray[pInfo->Font];
                                DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + TextX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }
                        // For a stretched space rcw covers the whole stretched gap, so an
                        // underline runs across it.
                        rcw = (int)(ZoomFactor * RowX) - x + TextX;

                        // Bars must meet the clip span and end at or before the box's right edge.
                        if (x + rcw >= Xb && x < Xe && x + rcw <= w2)
                        {
                            Font = Letter.MyFontArray[pInfo->Font];
                            //アンダーライン
                            UnderlineSize = Font.UnderlineSize;
                            if (UnderlineSize > 0)
                            {
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + TextY, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                            //取消線
                            StrikeoutSize = Font.StrikeoutSize;
                            if (StrikeoutSize > 0)
                            {
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + TextY, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }
                    }
                    // Index and record pointer advance together.
                    Ib++;
                    pInfo++;
                }
                while (Ib < Ie);
            }
        }

        #region Left

        /// <summary>
        /// Draws every row left-aligned at TextX, with the row loop and glyph loop inline. Rows
        /// that end at or above the clip top are skipped. After each drawn row the loop stops if
        /// that row ends below the clip bottom, which relies on the rows being stored in increasing
        /// Y order.
        /// </summary>
        unsafe void DrawImageLetterLeft(EvreRaImageLetter Letter, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye)
        {
            EvreRaImageLetterValue Value;
            double* pRow;
            _TDINFOHEADER* pInfo;
            int x;
            double RowX;
            int LineAscent;
            double dLineAscent;
            _TDROWHEADER* rp, rp2;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            uint TextColor;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int i, Ie, Ib, Ixe;
            double Yi, Ye2f;

            // Row headers are 40 bytes, five doubles each. rp starts at the second header and rp2
            // points one past the last. Each pass treats the header before rp as the current row
            // and rp as the header that closes it. With MyRowCount 3, rows 0 and 1 are drawn and
            // header 2 only supplies end values; a count of 0 or 1 draws nothing.
            rp2 = Letter.pRow;
            rp = (_TDROWHEADER*)(new IntPtr(rp2) + 40);
            rp2 = (_TDROWHEADER*)(new IntPtr(rp2) + Letter.MyRowCount * 40);
            ZoomFactor = Letter.MyMainItem.ZoomFactor;

            // Clip top and bottom are converted into the unzoomed units stored in the headers, so
            // rows can be tested without scaling. Example: Yb 100, TextY 40, ZoomFactor 2 gives Yi
            // 30.
            Yi = (Yb - TextY) / ZoomFactor;
            Ye2f = (Ye - TextY) / ZoomFactor;
            //------------------------------------------------------------------
            //-------------------行ポインタ--------------------
            if (rp < rp2)
            {
                // pRow views the current header as doubles, five doubles before rp. pRow[7] then
                // lies in the following header, in the slot that pRow[2] reads in the current one,
                // so it is the Y where the current row ends.
                pRow = (double*)rp - 5;
                do
                {
                    // A row is drawn only if it ends below the clip top.
                    if (pRow[7] > Yi)
                    {
                        // pRow[1] is the row's ascent, scaled to pixels.
                        dLineAscent = pRow[1] * ZoomFactor;
                        // Ie is the first int of the following header and Ib the first int of the
                        // current one, so the row covers records Ib to Ie - 1.
                        Ie = *(int*)rp;
                        Ib = *(int*)pRow;
                        // Row top in pixels, from the header's Y in pRow[2].
                        LineAscent = (int)(pRow[2] * ZoomFactor) + TextY;

                        pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);

                        // Ixe is the row's right end, the scaled sum of pRow[3] and pRow[4] past
                        // TextX; no bar may extend beyond it.
                        Ixe = (int)((pRow[4] + pRow[3]) * ZoomFactor) + TextX;
                        // LineAscent now holds the baseline in pixels: row top plus truncated
                        // ascent. Glyph ImageY values are added to it.
                        LineAscent = (int)dLineAscent + LineAscent;
                        // i marks the row's last record for the separator test.
                        i = Ie - 1;

                        RowX = 0;
                        ZoomFactor = Letter.MyMainItem.ZoomFactor;
                        //------------------------------------------------------------------
                        //-------------------インデックスループ--------------------
                        if (Ib < Ie)
                        {
                            do
                            {
                                KernType = pInfo->KernType;
                                if (KernType != 3)
                                {
                                    //色情報を取得
                                    TextColor = Letter.MyColorArray[pInfo->Color];

                                    //文字を表示
                                    Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                                    Image = Value.Image;
                                    if (Image != null)
                                    {
                                        // Image x from the glyph's offset plus the zoomed pen
                                        // position past TextX.
                                        ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + TextX;
                                        if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                                        {
                                            DrawImageLetterImage(Image, ImageX, Value.ImageY + LineAscent, Xb, Xe, Yb, Ye, TextColor);
                                        }
                                    }

                                    // Pen pixel position before the advance; left end of the bars.
                                    x = (int)(ZoomFactor * RowX) + TextX;
                                    RowX += Value.rWidth;

                                    //スペース文字表示
                                    if (KernType == 1 && Ib == i)
                                    {
                                        Value = Letter.MySeparatorArray[pInfo->Font];
                                        // Separator placed after the last glyph at the advanced
                                        // pen, on the same baseline.
                                        DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + TextX, Value.ImageY + LineAscent, Xb, Xe, Yb, Ye, TextColor);
                                    }

                                    // Pixel width between rounded pen positions, so neighbouring
                                    // bars join exactly.
                                    rcw = (int)(ZoomFactor * RowX) - x + TextX;
                                    // In this routine the left test is strict: a bar ending
                                    // exactly at Xb is not drawn.
                                    if (x + rcw > Xb && x < Xe && x + rcw <= Ixe)
                                    {
                                        Font = Letter.MyFontArray[pInfo->Font];
                                        //アンダーライン
                                        UnderlineSize = Font.UnderlineSize;
                                        if (UnderlineSize > 0)
                                        {
                                            // Subtracting the truncated ascent returns to the row
                                            // top, so the underline top is (int)(dLineAscent -
                                            // dUnderlineY) below it, the same placement the
                                            // per-row routines use.
                                            DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + LineAscent - (int)dLineAscent, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                                        }
                                        //取消線
                                        StrikeoutSize = Font.StrikeoutSize;
                                        if (StrikeoutSize > 0)
                                        {
                                            // Strikeout placed the same way with dStrikeoutY.
                                            DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + LineAscent - (int)dLineAscent, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                                        }
                                    }
                                }
                                Ib++;
                                pInfo++;
                            }
                            while (Ib < Ie);
                        } if (pRow[7] > Ye2f) break;
                    }
                    // rp moves 40 bytes and pRow five doubles, also 40 bytes, so pRow stays
                    // exactly one header behind rp.
                    rp = (_TDROWHEADER*)(new IntPtr(rp) + 40);
                    pRow += 5;
                }
                while (rp < rp2);
            }
        }
        #endregion

        #region Center
        /// <summary>
        /// Draws every row centred in the text box, with the same row selection and stopping rule
        /// as DrawImageLetterLeft. Each row gets its own starting x from its width.
        /// </summary>
        unsafe void DrawImageLetterCenter(EvreRaImageLetter Letter, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye)
        {
            EvreRaImageLetterValue Value;
            double* pRow;
            _TDINFOHEADER* pInfo;
            int x;
            double RowX;
            int LineAscent;
            double dLineAscent;
            _TDROWHEADER* rp, rp2;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            uint TextColor;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int LineWidth;
            int RowDrawBaseX;
            int i, Ie, Ib, Ixe;
            double Yi, Ye2f;

            rp2 = Letter.pRow;
            rp = (_TDROWHEADER*)(new IntPtr(rp2) + 40);
            rp2 = (_TDROWHEADER*)(new IntPtr(rp2) + Letter.MyRowCount * 40);
            ZoomFactor = Letter.MyMainItem.ZoomFactor;

            Yi = (Yb - TextY) / ZoomFactor;
            Ye2f = (Ye - TextY) / ZoomFactor;
            //------------------------------------------------------------------
            //-------------------行ポインタ--------------------
            if (rp < rp2)
            {
                pRow = (double*)rp - 5;
                do
                {
                    if (pRow[7] > Yi)
                    {
                        // Row width in pixels, the scaled sum of pRow[3] and pRow[4], the same
                        // measure DrawImageLetterLeft uses as its right limit.
                        LineWidth = (int)((pRow[4] + pRow[3]) * ZoomFactor);
                        dLineAscent = pRow[1] * ZoomFactor;
                        Ie = *(int*)rp;
                        // Row covers records from the current header's first int up to the
                        // following header's first int.
                        Ib = *(int*)pRow;
                        LineAscent = (int)(pRow[2] * ZoomFactor) + TextY;

                        pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);

                        RowX = 0;
                        ZoomFactor = Letter.MyMainItem.ZoomFactor;
                        // Centre offset of this row within the box. Example: MyTextWidth 300,
                        // ZoomFactor 1, LineWidth 200, TextX 5 gives (300 - 200) / 2 + 5 = 55.
                        RowDrawBaseX = ((int)(Letter.MyTextWidth * ZoomFactor) - LineWidth) / 2 + TextX;
                        i = Ie - 1;
                        // Ixe is the centred row's right end; bars may not pass it.
                        Ixe = RowDrawBaseX + LineWidth;
                        // Baseline in pixels: row top plus truncated ascent.
                        LineAscent = (int)dLineAscent + LineAscent;
                        //------------------------------------------------------------------
                        //-------------------インデックスループ--------------------
                        if (Ib < Ie)
                        {
                            do
                            {
                                KernType = pInfo->KernType;
                                if (KernType != 3)
                                {
                                    //色情報を取得
                                    TextColor = Letter.MyColorArray[pInfo->Color];

                                    //文字を表示
                                    Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                                    Image = Value.Image;
                                    if (Image != null)
                                    {
                                        // Image x relative to the centred row start.
                                        ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + RowDrawBaseX;
                                        if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                                        {
                                            DrawImageLetterImage(Image, ImageX, Value.ImageY + LineAscent, Xb, Xe, Yb, Ye, TextColor);
                                        }
                                    }


                                    // Pen pixel position before the advance; left end of the bars.
                                    x = (int)(ZoomFactor * RowX) + RowDrawBaseX;
                                    RowX += Value.rWidth;

                                    //スペース文字表示
                                    if (KernType == 1 && Ib == i)
                                    {
                                        Value = Letter.MySeparatorArray[pInfo->Font];
                                        DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + RowDrawBaseX, Value.ImageY + LineAscent, Xb, Xe, Yb, Ye, TextColor);
                                    }

                                    // Pixel width between rounded pen positions around this glyph.
                                    rcw = (int)(ZoomFactor * RowX) - x + RowDrawBaseX;

                                    // Bars must meet the clip span and end within the centred row.
                                    if (x + rcw >= Xb && x < Xe && x + rcw <= Ixe)
                                    {
                                        Font = Letter.MyFontArray[pInfo->Font];
                                        //アンダーライン
                                        UnderlineSize = Font.UnderlineSize;
                                        if (UnderlineSize > 0)
                                        {
                                            // Underline top is the baseline minus dUnderlineY,
                                            // measured from the row top.
                                            DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + LineAscent - (int)dLineAscent, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                                        }


                                        //取消線
                                        StrikeoutSize = Font.StrikeoutSize;
                                        if (StrikeoutSize > 0)
                                        {
                                            DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + LineAscent - (int)dLineAscent, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                                        }
                                    }
                                }
                                Ib++;
                                pInfo++;
                            }
                            while (Ib < Ie);
                        }
                        // Stop after drawing a row that ends below the clip bottom; every later
                        // row lies lower still.
                        if (pRow[7] > Ye2f) break;
                    }
                    // Step both header views forward by one 40-byte header.
                    rp = (_TDROWHEADER*)(new IntPtr(rp) + 40);
                    pRow += 5;
                }
                while (rp < rp2);
            }
        }
        /// <summary>
        /// Draws every row against the right edge of the text box, with the same row selection and
        /// stopping rule as DrawImageLetterLeft. Bars are limited to the box's right edge rather
        /// than the row's own end.
        /// </summary>
        unsafe void DrawImageLetterRight(EvreRaImageLetter Letter, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye)
        {
            EvreRaImageLetterValue Value;
            double* pRow;
            _TDINFOHEADER* pInfo;
            int x;
            double RowX;
            int LineAscent;
            double dLineAscent;
            _TDROWHEADER* rp, rp2;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            uint TextColor;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int w, rcx;
            int i, Ie, Ib, Ixe;
            double Yi, Ye2f;

            rp2 = Letter.pRow;
            rp = (_TDROWHEADER*)(new IntPtr(rp2) + 40);
            rp2 = (_TDROWHEADER*)(new IntPtr(rp2) + Letter.MyRowCount * 40);
            ZoomFactor = Letter.MyMainItem.ZoomFactor;

            Yi = (Yb - TextY) / ZoomFactor;
            Ye2f = (Ye - TextY) / ZoomFactor;
            //------------------------------------------------------------------
            //-------------------行ポインタ--------------------
            if (rp < rp2)
            {
                pRow = (double*)rp - 5;
                do
                {
                    if (pRow[7] > Yi)
                    {
                        dLineAscent = pRow[1] * ZoomFactor;
                        Ie = *(int*)rp;
                        Ib = *(int*)pRow;
                        LineAscent = (int)(pRow[2] * ZoomFactor) + TextY;

                        pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);

                        RowX = 0;
                        ZoomFactor = Letter.MyMainItem.ZoomFactor;
                        // Box width in pixels at the current zoom.
                        w = (int)(Letter.MyTextWidth * ZoomFactor);
                        i = Ie - 1;
                        // Ixe is the box's right edge; bars may end at most there.
                        Ixe = w + TextX;
                        // rcx is the row start: box right edge minus the scaled row width.
                        // Example: w 250, row width 180, TextX 0 gives 70.
                        rcx = w - (int)((pRow[4] + pRow[3]) * ZoomFactor) + TextX;
                        // Baseline in pixels: row top plus truncated ascent.
                        LineAscent = (int)dLineAscent + LineAscent;
                        //------------------------------------------------------------------
                        //-------------------インデックスループ--------------------
                        if (Ib < Ie)
                        {
                            do
                            {
                                KernType = pInfo->KernType;
                                if (KernType != 3)
                                {
                                    //色情報を取得
                                    TextColor = Letter.MyColorArray[pInfo->Color];

                                    //文字を表示
                                    Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                                    Image = Value.Image;
                                    if (Image != null)
                                    {
                                        // Image x relative to the right-aligned row start rcx.
                                        ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + rcx;
                                        if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                                        {
                                            DrawImageLetterImage(Image, ImageX, Value.ImageY + LineAscent, Xb, Xe, Yb, Ye, TextColor);
                                        }
                                    }

                                    // Pen pixel position before the advance; left end of the bars.
                                    x = (int)(ZoomFactor * RowX) + rcx;
                                    RowX += Value.rWidth;

                                    //スペース文字表示
                                    if (KernType == 1 && Ib == i)
                                    {
                                        Value = Letter.MySeparatorArray[pInfo->Font];
                                        DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + rcx, Value.ImageY + LineAscent, Xb, Xe, Yb, Ye, TextColor);
                                    }
                                    // Pixel width between rounded pen positions around this glyph.
                                    rcw = (int)(ZoomFactor * RowX) - x + rcx;

                                    // Bars must meet the clip span and end at or before the box's
                                    // right edge.
                                    if (x + rcw >= Xb && x < Xe && x + rcw <= Ixe)
                                    {
                                        Font = Letter.MyFontArray[pInfo->Font];
                                        //アンダーライン
                                        UnderlineSize = Font.UnderlineSize;
                                        if (UnderlineSize > 0)
                                        {
                                            DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + LineAscent - (int)dLineAscent, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                                        }

                                        //取消線
                                        StrikeoutSize = Font.StrikeoutSize;
                                        if (StrikeoutSize > 0)
                                        {
                                            DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + LineAscent - (int)dLineAscent, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                                        }
                                    }
                                }
                                Ib++;
                                pInfo++;
                            }
                            while (Ib < Ie);
                        }
                        // Stop once a drawn row ends below the clip bottom.
                        if (pRow[7] > Ye2f) break;
                    }
                    // Step both header views forward by one header.
                    rp = (_TDROWHEADER*)(new IntPtr(rp) + 40);
                    pRow += 5;
                }
                while (rp < rp2);
            }
        }
        #endregion

        #region Justified
        /// <summary>
        /// Walks the rows like DrawImageLetterLeft but hands each visible row to a per-row routine.
        /// The second int of the current header is the row's space count: zero sends the row to
        /// DrawImageLetterLeftLine, any other value to DrawImageLetterJustifiedLine. Row selection
        /// and the stop after a row ending below the clip bottom are the same as in the other
        /// whole-text routines.
        /// </summary>
        unsafe void DrawImageLetterJustified(EvreRaImageLetter Letter, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye)
        {
            double* pRow;
            double LineAscent;
            _TDROWHEADER* rp, rp2;
            double ZoomFactor;
            int wData;
            double Yi, Ye2f;

            rp2 = Letter.pRow;
            rp = (_TDROWHEADER*)(new IntPtr(rp2) + 40);
            rp2 = (_TDROWHEADER*)(new IntPtr(rp2) + Letter.MyRowCount * 40);
            ZoomFactor = Letter.MyMainItem.ZoomFactor;
            
            // Clip top and bottom in the headers' unzoomed units.
            Yi = (Yb - TextY) / ZoomFactor;
            Ye2f = (Ye - TextY) / ZoomFactor;
            if (rp < rp2)
            {
                // pRow is the current header as doubles, one header behind rp; pRow[7] is where
                // the current row ends.
                pRow = (double*)rp - 5;
                do
                {
                    if (pRow[7] > Yi)
                    {
                        // wData is the int stored right after the row's start index, used as the
                        // space count.
                        if ((wData = *((int*)pRow + 1)) == 0)
                        {
                            // Passes the row top in pixels as TextY, the range from the two
                            // headers, the scaled ascent, and the scaled sum of pRow[3] and
                            // pRow[4] as the row width.
                            DrawImageLetterLeftLine(Letter, TextX, (int)(pRow[2] * ZoomFactor) + TextY,
                                                                *(int*)pRow, *(int*)rp, LineAscent = pRow[1] * ZoomFactor, (int)((pRow[4] + pRow[3]) * ZoomFactor), Xb, Xe, Yb, Ye);
                        }
                        else
                        {
                            // Here only pRow[3] is scaled and passed as WordWidth, so the width
                            // that the per-row routine spreads over the spaces is the box width
                            // minus pRow[3].
                            DrawImageLetterJustifiedLine(Letter, TextX, (int)(pRow[2] * ZoomFactor) + TextY,
                                                                    *(int*)pRow, *(int*)rp, LineAscent = pRow[1] * ZoomFactor, wData, (int)(pRow[3] * ZoomFactor), Xb, Xe, Yb, Ye);
                        }
                        // Stop once a drawn row ends below the clip bottom.
                        if (pRow[7] > Ye2f) break;
                    }
                    // Advance to the next header pair.
                    rp = (_TDROWHEADER*)(new IntPtr(rp) + 40);
                    pRow += 5;
                }
                while (rp < rp2);
            }
        }
        #endregion
        #endregion
      
        #region Shadow Letter Draw

        /// <summary>
        /// Shadow version of a left-aligned row: the same glyph, separator and bar steps starting
        /// at TextX, but every image and bar uses the single TextColor passed in and the records'
        /// Color indexes are ignored.
        /// </summary>
        unsafe void DrawImageLetterShadowLeftLine(EvreRaImageLetter Letter, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int LineWidth, int Xb, int Xe, int Yb, int Ye, uint TextColor)
        {
            EvreRaImageLetterValue Value;
            _TDINFOHEADER* pInfo;
            int x;
            double RowX;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int LineMax, w;
            int Ie2;

            // Last record of the row, for the separator test.
            Ie2 = Ie - 1;
            // Row's right end in pixels; bars may not pass it.
            w = TextX + LineWidth;
            LineMax = (int)dLineAscent;

            pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);

            RowX = 0;
            // ZoomFactor is read here, before any pixel position is computed.
            ZoomFactor = Letter.MyMainItem.ZoomFactor;
            //------------------------------------------------------------------
            //-------------------インデックスループ--------------------
            if (Ib < Ie)
            {
                do
                {
                    KernType = pInfo->KernType;
                    // KernType 3 records take no width and draw nothing.
                    if (KernType != 3)
                    {
                        //文字を表示
                        Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                        Image = Value.Image;
                        if (Image != null)
                        {
                            // Image x from the glyph's offset plus the zoomed pen position.
                            ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + TextX;
                            if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                            {
                                DrawImageLetterImage(Image, ImageX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }

                        // Pen pixel position before the advance; left end of the bars.
                        x = (int)(ZoomFactor * RowX) + TextX;
                        RowX += Value.rWidth;

                        //スペース文字表示 Drawing space characters
                        if (KernType == 1 && Ib == Ie2)
                        {
                            Value = Letter.MySeparatorArray[pInfo->Font];
                            // Separator drawn in the shadow colour after the row's last glyph.
                            DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + TextX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                        }


                        // Pixel width between rounded pen positions around this glyph.
                        rcw = (int)(ZoomFactor * RowX) - x + TextX;
                        // As in DrawImageLetterLeft the left test is strict; bars must also end
                        // within the row.
                        if (x + rcw > Xb && x < Xe && x + rcw <= w)
                        {
                            Font = Letter.MyFontArray[pInfo->Font];
                            //アンダーライン
                            UnderlineSize = Font.UnderlineSize;
                            if (UnderlineSize > 0)
                            {
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + TextY, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                            //取消線
                            StrikeoutSize = Font.StrikeoutSize;
                            if (StrikeoutSize > 0)
                            {
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + TextY, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }
                    }
                    Ib++;
                    pInfo++;
                }
                while (Ib < Ie);
            }
        }

        /// <summary>
        /// Shadow version of a centred row: same centring and per-glyph steps as
        /// DrawImageLetterCenterLine, with the single TextColor used for every image and bar.
        /// </summary>
        unsafe void DrawImageLetterShadowCenterLine(EvreRaImageLetter Letter, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int LineWidth, int Xb, int Xe, int Yb, int Ye, uint TextColor)
        {
            EvreRaImageLetterValue Value;
            _TDINFOHEADER* pInfo;
            int x;
            double RowX;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int LineMax, w;
            int Ie2;

            ZoomFactor = Letter.MyMainItem.ZoomFactor;
            // Centre offset, as in DrawImageLetterCenterLine. Example: box 120 px, LineWidth 80
            // gives 20 px past TextX; TextX then holds the row start.
            TextX = ((int)(Letter.MyTextWidth * ZoomFactor) - LineWidth) / 2 + TextX;
            Ie2 = Ie - 1;
            // Row's right end; bars may not pass it.
            w = TextX + LineWidth;
            LineMax = (int)dLineAscent;

            pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);

            RowX = 0;
            //------------------------------------------------------------------
            //-------------------インデックスループ--------------------
            if (Ib < Ie)
            {
                do
                {
                    KernType = pInfo->KernType;
                    if (KernType != 3)
                    {
                        //文字を表示
                        Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                        Image = Value.Image;
                        if (Image != null)
                        {
                            // Image x relative to the centred row start.
                            ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + TextX;
                            if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                            {
                                DrawImageLetterImage(Image, ImageX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }

                        x = (int)(ZoomFactor * RowX) + TextX;
                        RowX += Value.rWidth;

                        //スペース文字表示
                        if (KernType == 1 && Ib == Ie2)
                        {
                            Value = Letter.MySeparatorArray[pInfo->Font];
                            // Separator at the advanced pen on the last record, in the shadow
                            // colour.
                            DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + TextX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                        }
                        // Pixel width between rounded pen positions.
                        rcw = (int)(ZoomFactor * RowX) - x + TextX;

                        // Bars must meet the clip span and end within the row.
                        if (x + rcw >= Xb && x < Xe && x + rcw <= w)
                        {
                            Font = Letter.MyFontArray[pInfo->Font];
                            //アンダーライン
                            UnderlineSize = Font.UnderlineSize;
                            if (UnderlineSize > 0)
                            {
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + TextY, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                            //取消線
                            StrikeoutSize = Font.StrikeoutSize;
                            if (StrikeoutSize > 0)
                            {
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + TextY, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }
                    }
                    Ib++;
                    pInfo++;
                }
                while (Ib < Ie);
            }
        }

        /// <summary>
        /// Shadow version of a right-aligned row: same placement and bar limit as
        /// DrawImageLetterRightLine, with the single TextColor used for every image and bar.
        /// </summary>
        unsafe void DrawImageLetterShadowRightLine(EvreRaImageLetter Letter, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int LineWidth, int Xb, int Xe, int Yb, int Ye, uint TextColor)
        {
            EvreRaImageLetterValue Value;
            _TDINFOHEADER* pInfo;
            int x;
            double RowX;
            double ZoomFactor;
            EvreRaImageLetterFont Font;
            int rcw;
            int ImageX;
            EvreRaImage Image;
            int StrikeoutSize, UnderlineSize;
            byte KernType;
            int LineMax, w2, w;
            int Ie2;

            Ie2 = Ie - 1;
            // Box width in pixels; the assignment also sets ZoomFactor.
            w = (int)(Letter.MyTextWidth * (ZoomFactor = Letter.MyMainItem.ZoomFactor));
            // Box's right edge, the limit for bars.
            w2 = w + TextX;
            LineMax = (int)dLineAscent;
            // Row start is the box's right edge minus the row width.
            TextX = w - LineWidth + TextX;

            pInfo = (_TDINFOHEADER*)(new IntPtr(Letter.pInfo) + Ib * 5);
            RowX = 0;
            //------------------------------------------------------------------
            //-------------------インデックスループ--------------------
            if (Ib < Ie)
            {
                do
                {
                    KernType = pInfo->KernType;
                    if (KernType != 3)
                    {
                        //文字を表示
                        Value = Letter.MyLetterArray[pInfo->Font][pInfo->Letter];
                        Image = Value.Image;
                        if (Image != null)
                        {
                            // Image x relative to the right-aligned row start.
                            ImageX = (int)(Value.dImageX + ZoomFactor * RowX) + TextX;
                            if (Image.MyWidth + ImageX > Xb && ImageX < Xe)
                            {
                                DrawImageLetterImage(Image, ImageX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }

                        // Pen pixel position before the advance; left end of the bars.
                        x = (int)(ZoomFactor * RowX) + TextX;
                        RowX += Value.rWidth;

                        //スペース文字表示
                        if (KernType == 1 && Ib == Ie2)
                        {
                            Value = Letter.MySeparatorArray[pInfo->Font];
                            DrawImageLetterImage(Value.Image, (int)(Value.dImageX + ZoomFactor * RowX) + TextX, Value.ImageY + LineMax + TextY, Xb, Xe, Yb, Ye, TextColor);
                        }
                        // Pixel width between rounded pen positions around this glyph.
                        rcw = (int)(ZoomFactor * RowX) - x + TextX;

                        // Bars must meet the clip span and end at or before the box's right edge.
                        if (x + rcw >= Xb && x < Xe && x + rcw <= w2)
                        {
                            Font = Letter.MyFontArray[pInfo->Font];
                            //アンダーライン
                            UnderlineSize = Font.UnderlineSize;
                            if (UnderlineSize > 0)
                            {
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dUnderlineY) + TextY, rcw, UnderlineSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                            //取消線
                            StrikeoutSize = Font.StrikeoutSize;
                            if (StrikeoutSize > 0)
                            {
                                DrawImageLetterRectangle(x, (int)(dLineAscent - Font.dStrikeoutY) + TextY, rcw, StrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
                            }
                        }
                    }
                    // Index and record pointer advance together, skipped records included.
                    Ib++;
                    pInfo++;
                }
                while (Ib < Ie);
            }
        }

        #endregion

        
    }
}
