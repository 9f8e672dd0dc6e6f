/*
 * Draws blended rounded-rectangle outlines and two-colour lines into the control's pixel buffer.
 * The outline routines take a table of per-row or per-column arc insets and pass it to
 * DrawRoundCornersAlpha. That routine turns each entry into one span per corner, mirrored, drawn
 * with DrawLineXAlpha or DrawLineYAlpha. The line routines walk a line point by point or row by
 * row, and each span goes to DrawLineXSelectColorAlpha, which picks the light or dark colour from
 * the pixel under it.
 */
using System;

namespace EvreRa
{
    // The *Small/*Large size classes draw what the *Array variants draw; only the storage of the
    // per-row spans differed, so they call the Array routine.
    public unsafe partial class EvreRaControl
    {
        private void DrawRectangleRoundSmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        private void DrawRectangleRoundLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        private void DrawRectangleRoundSizeDoubleSmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundSizeDoubleArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        private void DrawRectangleRoundSizeDoubleLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundSizeDoubleArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        /// <summary>
        /// The Alpha and BorderAlpha forms, Array included, all reach the same outline routine, so
        /// a plain Alpha call also draws only the corner arcs.
        /// </summary>
        private void DrawRectangleRoundAlphaSmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundBorderAlphaArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        private void DrawRectangleRoundAlphaLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundBorderAlphaArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        private void DrawRectangleRoundAlphaArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundBorderAlphaArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        private void DrawRectangleRoundBorderAlphaSmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundBorderAlphaArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        private void DrawRectangleRoundBorderAlphaLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundBorderAlphaArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
        private void DrawRectangleRoundAlphaColorArraySmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray) { DrawRectangleRoundAlphaColorArrayArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray); }
        private void DrawRectangleRoundAlphaColorArrayLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray) { DrawRectangleRoundAlphaColorArrayArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray); }
        private void DrawRectangleRoundAlphaColorArrayXSmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray) { DrawRectangleRoundAlphaColorArrayXArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray); }
        private void DrawRectangleRoundAlphaColorArrayXLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray) { DrawRectangleRoundAlphaColorArrayXArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray); }
        private void DrawRectangleRoundAlphaColorArrayYSmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray) { DrawRectangleRoundAlphaColorArrayYArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray); }
        private void DrawRectangleRoundAlphaColorArrayYLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray) { DrawRectangleRoundAlphaColorArrayYArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray); }
        private void DrawLineSizeSelectAlphaSmall(int APosX, int APosY, int BPosX, int BPosY, int Size, byte Alpha) { DrawLineSizeSelectAlphaArray(APosX, APosY, BPosX, BPosY, Size, Alpha); }
        private void DrawLineSizeSelectAlphaLarge(int APosX, int APosY, int BPosX, int BPosY, int Size, byte Alpha) { DrawLineSizeSelectAlphaArray(APosX, APosY, BPosX, BPosY, Size, Alpha); }
        private void DrawLineSizeSelectColorAlphaSmall(int APosX, int APosY, int BPosX, int BPosY, int Size, uint LightColor, uint DarkColor) { DrawLineSizeSelectColorAlphaArray(APosX, APosY, BPosX, BPosY, Size, LightColor, DarkColor); }
        private void DrawLineSizeSelectColorAlphaLarge(int APosX, int APosY, int BPosX, int BPosY, int Size, uint LightColor, uint DarkColor) { DrawLineSizeSelectColorAlphaArray(APosX, APosY, BPosX, BPosY, Size, LightColor, DarkColor); }

        /// <summary>
        /// Blended rounded outline: the four corner arcs from RoundArrayLeft (the straight sides
        /// are drawn by the caller).
        /// </summary>
        private void DrawRectangleRoundBorderAlphaArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            int[] LeftArray = new int[RoundY + 1];
            RoundArrayLeft(RoundX, RoundY, LeftArray);
            LeftArray[RoundY] = 0;
            DrawRectangleRoundBorderAlphaArray(PosX, PosY, Width, Height, RoundX, RoundY, LeftArray, Color);
        }
        /// <summary>
        /// Row mode: Round is the horizontal radius RoundX, and RoundY rows are drawn at the top
        /// and bottom of each side.
        /// </summary>
        private void DrawRectangleRoundBorderAlphaArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, int[] LeftArray, uint Color)
        {
            DrawRoundCornersAlpha(false, PosX, PosY, Width, Height, RoundX, RoundY, LeftArray, null, Color);
        }
        // One layer of a layered border: the pixels between this layer's arc and the next one's.
        private void DrawRectangleRoundAlphaXOutInArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, int[] OutArray, int[] InArray, uint Color)
        {
            // InArray holds the next layer's insets, so each row runs from this layer's arc up to
            // the inner arc rather than to the previous row's inset.
            DrawRoundCornersAlpha(false, PosX, PosY, Width, Height, RoundX, RoundY, OutArray, InArray, Color);
        }
        private void DrawRectangleRoundAlphaYOutInArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, int[] OutArray, int[] InArray, uint Color)
        {
            // RoundY and RoundX swap places, so entries index corner columns, run vertically up to
            // RoundY, and RoundX columns are drawn.
            DrawRoundCornersAlpha(true, PosX, PosY, Width, Height, RoundY, RoundX, OutArray, InArray, Color);
        }

        /// <summary>
        /// Blends the four mirrored corner arcs. Entry i of OutArray is the arc's inset on corner
        /// row i (Column: corner column i, from RoundArrayTop); its span runs to the previous
        /// entry's inset (to Round on entry 0), or to the inner arc InArray, shifted by one, when
        /// given. At least one pixel is drawn per entry.
        /// </summary>
        private void DrawRoundCornersAlpha(bool Column, int PosX, int PosY, int Width, int Height, int Round, int Count, int[] OutArray, int[] InArray, uint Color)
        {
            for (int i = 0; i < Count; i++)
            {
                // b is the inset of entry i from the rectangle's edge, where the span starts.
                int b = OutArray[i];
                // The span ends where the previous entry started, so steep arc steps stay joined.
                // Example: OutArray {5,2,1,0} with Round 6 gives spans 5..5, 2..4, 1..1 and 0..0.
                int e = i == 0 ? Round : (InArray != null ? InArray[i - 1] + 1 : OutArray[i - 1]);
                // When the inset does not change between entries, for example b = e = 3, e becomes
                // 4, so one pixel is still drawn.
                if (e <= b) e = b + 1;
                int n = e - b;
                if (!Column)
                {
                    // The right span is mirrored. With Width 20, b 2 and n 3, the left span covers
                    // columns 2..4 and the right span covers 15..17, which is Width-1-b back to
                    // Width-b-n.
                    int yT = PosY + i, yB = PosY + Height - 1 - i, xL = PosX + b, xR = PosX + Width - b - n;
                    DrawLineXAlpha(xL, yT, n, Color); DrawLineXAlpha(xR, yT, n, Color);
                    // On the middle row of an odd height, the top and bottom rows are the same
                    // row; drawing it twice would blend those pixels twice.
                    if (yB != yT) { DrawLineXAlpha(xL, yB, n, Color); DrawLineXAlpha(xR, yB, n, Color); }
                }
                else
                {
                    // The same mirroring with the axes exchanged: i selects the column, and b and
                    // n give the vertical span.
                    int xL = PosX + i, xR = PosX + Width - 1 - i, yT = PosY + b, yB = PosY + Height - b - n;
                    DrawLineYAlpha(xL, yT, n, Color); DrawLineYAlpha(xL, yB, n, Color);
                    // This skips the second column when both sides fall on the same column, so no
                    // pixel is blended twice.
                    if (xR != xL) { DrawLineYAlpha(xR, yT, n, Color); DrawLineYAlpha(xR, yB, n, Color); }
                }
            }
        }

        /// <summary>
        /// One-pixel two-colour line: each point gets the blended DarkColor over light pixels and
        /// LightColor over dark ones.
        /// </summary>
        private void DrawLineSelectColorAlpha(int APosX, int APosY, int BPosX, int BPosY, uint LightColor, uint DarkColor)
        {
            // n, the larger extent, moves the major axis one pixel per step, and both ends are
            // included, giving n+1 points.
            int dx = BPosX - APosX, dy = BPosY - APosY, n = Math.Max(Math.Abs(dx), Math.Abs(dy));
            for (int i = 0; i <= n; i++)
            {
                // The n == 0 check avoids dividing by zero when A equals B, so one point is drawn.
                // Math.Round rounds halves to even: from (0,0) to (4,2), y is 0 at i=1 and 2 at
                // i=3.
                int x = n == 0 ? APosX : APosX + (int)Math.Round((double)i * dx / n);
                int y = n == 0 ? APosY : APosY + (int)Math.Round((double)i * dy / n);
                // Each point is a one-pixel span, so the light or dark choice is made for that
                // pixel alone.
                DrawLineXSelectColorAlpha(x, y, 1, LightColor, DarkColor);
            }
        }

        /// <summary>
        /// Thick two-colour line: the rows and spans of DrawLineSizeSelectAlphaArray (LineArrayLR
        /// over the line's box, grown by half of Size), each drawn by DrawLineXSelectColorAlpha.
        /// </summary>
        private void DrawLineSizeSelectColorAlphaArray(int APosX, int APosY, int BPosX, int BPosY, int Size, uint LightColor, uint DarkColor)
        {
            // h and p2 are the line's horizontal and vertical extents, and dw is half the
            // thickness. For example, Size 5 gives dw 2, and Size 4 also gives dw 2, with w 1.
            int width = BPosX - APosX, height = BPosY - APosY, h = Math.Abs(width), p2 = Math.Abs(height), dw = Size / 2;
            // w moves a left-running line by one for an even Size, as in the Alpha variant.
            int w = dw * 2 == Size ? 1 : 0, x, y0;
            // The rows are always walked downward. An upward line therefore starts from B, and the
            // sign of width then only tells whether the line runs right or left.
            if (height >= 0)
            {
                y0 = APosY - dw;
                // For a rightward line, x is the box's left edge, dw left of A. For a leftward
                // line, x is the edge spans are mirrored from, dw right of A, less w.
                x = width >= 0 ? APosX - dw : APosX - w + dw;
            }
            else
            {
                y0 = BPosY - dw;
                x = width > 0 ? BPosX - w + dw : BPosX - dw;
                // width now holds the signed step from B to A, so its sign gives the line's
                // direction as walked downward.
                width = -width;
            }
            // There is one entry per row of the grown box: Size + p2 rows, starting at y0.
            int[] r = new int[Size + p2], l = new int[Size + p2];
            LineArrayLR(h, p2, Size, r, l);
            for (int i = 0; i < Size + p2; i++)
            {
                // r and l are offsets from x for the span's first and last pixel. For a leftward
                // line they are mirrored about x. With x 10, r 1 and l 3, the span covers 11..13,
                // or 7..9 when mirrored.
                int b = width >= 0 ? x + r[i] : x - l[i];
                int e = width >= 0 ? x + l[i] + 1 : x - r[i] + 1;
                // e - b is the width. DrawSpan draws nothing when it is zero or less, and clips
                // the rest to the drawable area.
                DrawLineXSelectColorAlpha(b, y0 + i, e - b, LightColor, DarkColor);
            }
        }
    }
}
