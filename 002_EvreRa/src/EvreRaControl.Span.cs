namespace EvreRa
{
    // Span and fill primitives: the X twins of MemLineY/DrawLineYIntern and their blended forms.
    public unsafe partial class EvreRaControl
    {
        // Span ops: write the colour, blend it by its top byte, or pick Light/Dark by the pixel.
        private const int SpanCopy = 0, SpanAlpha = 1, SpanSelectAlpha = 2;

        /// <summary>
        /// Blends Front's colour by A over Back; Back's alpha byte is kept.
        /// (src*a + dst*(255-a)) / 255, as DrawImageAlpha does.
        /// </summary>
        private static uint SpanBlend(uint Front, uint Back, uint A)
        {
            uint N = 255u - A;
            uint B = ((Front & 0xFF) * A + (Back & 0xFF) * N) / 255u;
            uint G = (((Front >> 8) & 0xFF) * A + ((Back >> 8) & 0xFF) * N) / 255u;
            uint R = (((Front >> 16) & 0xFF) * A + ((Back >> 16) & 0xFF) * N) / 255u;
            return (Back & 0xFF000000) | (R << 16) | (G << 8) | B;
        }

        /// <summary>
        /// Unclipped span of Count pixels from (PosX, PosY), Step 1 across or MyMemWidth down.
        /// </summary>
        private void MemSpan(int PosX, int PosY, int Count, long Step, int Op, uint Color, uint DarkColor)
        {
            uint* p = pMem + ((long)MyMemWidth * PosY + PosX);
            for (; Count > 0; Count--, p += Step)
            {
                uint c = Color;
                if (Op == SpanSelectAlpha)
                {
                    // Light pixels (channel sum above 384) get DarkColor, as in DrawLineXSelectColor.
                    uint v = *p;
                    if ((v & 0xFF) + ((v >> 8) & 0xFF) + ((v >> 16) & 0xFF) > 384) c = DarkColor;
                }
                if (Op == SpanCopy) *p = c;
                else if ((c >> 24) != 0) *p = SpanBlend(c, *p, c >> 24);
            }
        }

        /// <summary>
        /// Clips a row (Vertical false) or column span to [MyBeginX, MyMaxX) x [MyBeginY, MyMaxY)
        /// and draws it.
        /// </summary>
        private void DrawSpan(bool Vertical, int PosX, int PosY, int Length, int Op, uint Color, uint DarkColor)
        {
            int b = Vertical ? PosY : PosX;
            int e = b + Length;
            int o = Vertical ? PosX : PosY;
            if (Vertical ? (o < MyBeginX || o >= MyMaxX) : (o < MyBeginY || o >= MyMaxY)) return;
            int lo = Vertical ? MyBeginY : MyBeginX, hi = Vertical ? MyMaxY : MyMaxX;
            if (b < lo) b = lo;
            if (e > hi) e = hi;
            if (b >= e) return;
            if (Vertical) MemSpan(o, b, e - b, MyMemWidth, Op, Color, DarkColor);
            else MemSpan(b, o, e - b, 1, Op, Color, DarkColor);
        }

        /// <summary>
        /// Clipped rectangle, one row span at a time.
        /// </summary>
        private void FillSpan(int PosX, int PosY, int Width, int Height, int Op, uint Color)
        {
            int Xb = PosX < MyBeginX ? MyBeginX : PosX, Xe = Width + PosX > MyMaxX ? MyMaxX : Width + PosX;
            int Yb = PosY < MyBeginY ? MyBeginY : PosY, Ye = Height + PosY > MyMaxY ? MyMaxY : Height + PosY;
            if (Width < 1 || Height < 1 || Xb >= Xe) return;
            for (int y = Yb; y < Ye; y++) MemSpan(Xb, y, Xe - Xb, 1, Op, Color, 0);
        }

        /// <summary>一括水平ライン (no clipping, like MemLineY)</summary>
        private void MemLineX(int PosX, int PosY, int Width, uint Color) { MemSpan(PosX, PosY, Width, 1, SpanCopy, Color, 0); }
        private void MemLineXAlpha(int PosX, int PosY, int Width, uint Color) { MemSpan(PosX, PosY, Width, 1, SpanAlpha, Color, 0); }
        private void MemLineYAlpha(int PosX, int PosY, int Height, uint Color) { MemSpan(PosX, PosY, Height, MyMemWidth, SpanAlpha, Color, 0); }

        /// <summary>Horizontal run clipped to the drawable area.</summary>
        protected void DrawLineX(int PosX, int PosY, int Width, uint Color) { DrawSpan(false, PosX, PosY, Width, SpanCopy, Color, 0); }
        private void DrawLineXIntern(int PosX, int PosY, int Width, uint Color) { DrawSpan(false, PosX, PosY, Width, SpanCopy, Color, 0); }
        /// <summary>Runs blended by the colour's top byte.</summary>
        protected void DrawLineXAlpha(int PosX, int PosY, int Width, uint Color) { DrawSpan(false, PosX, PosY, Width, SpanAlpha, Color, 0); }
        protected void DrawLineYAlpha(int PosX, int PosY, int Height, uint Color) { DrawSpan(true, PosX, PosY, Height, SpanAlpha, Color, 0); }
        private void DrawLineXInternAlpha(int PosX, int PosY, int Width, uint Color) { DrawSpan(false, PosX, PosY, Width, SpanAlpha, Color, 0); }
        private void DrawLineYInternAlpha(int PosX, int PosY, int Height, uint Color) { DrawSpan(true, PosX, PosY, Height, SpanAlpha, Color, 0); }
        /// <summary>Blended DarkColor over light pixels, LightColor over dark ones.</summary>
        protected void DrawLineXSelectColorAlpha(int PosX, int PosY, int Width, uint LightColor, uint DarkColor) { DrawSpan(false, PosX, PosY, Width, SpanSelectAlpha, LightColor, DarkColor); }
        protected void DrawLineYSelectColorAlpha(int PosX, int PosY, int Height, uint LightColor, uint DarkColor) { DrawSpan(true, PosX, PosY, Height, SpanSelectAlpha, LightColor, DarkColor); }

        /// <summary>Solid rectangle clipped to the drawable area.</summary>
        protected void FillRectangle(int PosX, int PosY, int Width, int Height, uint Color) { FillSpan(PosX, PosY, Width, Height, SpanCopy, Color); }
        private void FillRectangleIntern(int PosX, int PosY, int Width, int Height, uint Color) { FillSpan(PosX, PosY, Width, Height, SpanCopy, Color); }
        protected void FillRectangleAlpha(int PosX, int PosY, int Width, int Height, uint Color) { FillSpan(PosX, PosY, Width, Height, SpanAlpha, Color); }
        private void FillRectangleInternAlpha(int PosX, int PosY, int Width, int Height, uint Color) { FillSpan(PosX, PosY, Width, Height, SpanAlpha, Color); }

        /// <summary>
        /// Columns PosX+k, Height high, in ColorArray[Index+k]: the Y form of DrawColorLineX's
        /// partial overload.
        /// </summary>
        protected void DrawColorLineY(int PosX, int PosY, int Height, EvreRaColor Color, int Index, int Count)
        {
            uint[] ColorArray = Color.MyColorArray;
            if (Index < 0 || Count <= 0 || ColorArray.Length < Index + Count || Height <= 0) return;
            for (int i = 0; i < Count; i++) DrawLineY(PosX + i, PosY, Height, ColorArray[Index + i]);
        }
    }
}
