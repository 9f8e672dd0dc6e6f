namespace EvreRa
{
    public unsafe partial class EvreRaImageLetter
    {
        // Breaks the words into rows at the text width (the rule EvreRaTextLetter uses), then
        // gives each row its ascent and top from the fonts of its letters.
        void UpdateRow()
        {
            this.MyRowCount = EvreRaTextLetter.MakeRows(this.pWord, this.MyWordCount, this.MyTextWidth, this.pRow, this.MyInfoCount);
            double Top = 0;
            _TDROWHEADER* Row = this.pRow;
            _TDROWHEADER* RowEnd = Row + (this.MyRowCount - 1);
            for (; Row < RowEnd; ++Row)
            {
                double Ascent = 0, Descent = 0;
                for (_TDINFOHEADER* p = this.pInfo + Row->EndIndex, e = this.pInfo + (Row + 1)->EndIndex; p < e; ++p)
                {
                    EvreRaImageLetterFont Font = this.MyFontArray[p->FontID];
                    if (Ascent < Font.rAscent) Ascent = Font.rAscent;
                    if (Descent < Font.rDescent) Descent = Font.rDescent;
                }
                Row->dLineY = Ascent;
                Row->dHeight = Top;
                Top += Ascent + Descent;
            }
            RowEnd->dHeight = Top;
            this.MyTextHeight = (int)Top;
            this.MyHasMultiLine = this.MyRowCount > 2;
        }
    }
}
