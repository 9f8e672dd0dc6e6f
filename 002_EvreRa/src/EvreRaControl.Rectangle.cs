/*
 * Draws rectangle outlines, rounded outlines and border bands into the control's 32-bit pixel
 * memory, clipped to columns MyBeginX up to MyMaxX and rows MyBeginY up to MyMaxY. The plain
 * outline methods share one pattern. They reject a rectangle that is empty or wholly outside that
 * range. A shape under three pixels thick becomes one or two straight lines. Otherwise they draw
 * full-width top and bottom rows plus side columns shortened by one pixel at each end, so no
 * corner pixel is written twice. The color-array variants repeat that outline ring by ring inward,
 * the rounded variants shorten the straight edges by the radii and hand the corners to
 * size-specific arc routines, and the ItemColor line routines rewrite existing pixels through byte
 * tables rather than painting a fixed color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreRa
{
    public unsafe partial class EvreRaControl : IDisposable, ITDMessage
    {
        /// <summary>
        /// Draws nested one-pixel frames, ColorArray[0] outermost and each later entry one pixel
        /// further in on every side. Example: a 10×6 rectangle with three colors gives rings of
        /// 10×6, 8×4 and then 6×2. The last ring is under three rows high, so it is drawn as two
        /// full rows and ends the loop. Only the original rectangle is tested against the clip
        /// range.
        /// </summary>
        protected void DrawRectangleColorArray(int PosX, int PosY, int Width, int Height,uint[] ColorArray)
        {
            uint t;
            int i;

            // The rectangle spans columns PosX to PosX+Width-1, so it misses the clip range when
            // it starts at or past MyMaxX or ends at or before MyBeginX; rows are tested the same
            // way.
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (PosX + Width) <= MyBeginX || PosY >= MyMaxY || (PosY + Height) <= MyBeginY)
                return;
            for (i = 0; i < ColorArray.Length; i++)
            {
                if (Width < 1 || Height < 1)
                    break;
                t = ColorArray[i];
                // A strip under three rows has no interior, so it is drawn as one or two
                // full-width rows and no further ring can fit inside it.
                if (Height < 3)
                {
                    DrawLineX(PosX, PosY, Width, t);
                    if (Height == 2) DrawLineX(PosX, PosY + 1, Width, t);
                    break;
                }
                // Likewise a strip under three columns becomes one or two full-height columns.
                if (Width < 3)
                {
                    DrawLineY(PosX, PosY, Height, t);
                    if (Width == 2) DrawLineY(PosX + 1, PosY, Height, t);
                    break;
                }
                // The top and bottom rows take the full width, while the side columns start one
                // row lower and are two rows shorter, so each corner pixel is written exactly
                // once.
                DrawLineX(PosX, PosY, Width, t);
                DrawLineX(PosX, Height + PosY - 1, Width, t);
                DrawLineY(PosX, PosY + 1, Height - 2, t);
                DrawLineY(Width + PosX - 1, PosY + 1, Height - 2, t);
                // Step inward for the next color: the origin moves one pixel right and down, and
                // each size loses one pixel per side.
                PosX++;
                PosY++;
                Width -= 2;
                Height -= 2;
            }
        }
        /// <summary>
        /// Same outline as the integer overload below, with the position and size taken from Rect.
        /// </summary>
        protected void DrawRectangleAlpha(Rectangle Rect, uint Color)
        {
            int PosX, PosY;
            int Width, Height;

            PosX = Rect.X;
            PosY = Rect.Y;
            Width = Rect.Width;
            Height = Rect.Height;
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (PosX + Width) <= MyBeginX || PosY >= MyMaxY || (PosY + Height) <= MyBeginY)
                return;
            if (Height < 3)
            {
                DrawLineXAlpha(PosX, PosY, Width, Color);
                if (Height == 2) DrawLineXAlpha(PosX, PosY + 1, Width, Color);
                return;
            }
            if (Width < 3)
            {
                DrawLineYAlpha(PosX, PosY, Height, Color);
                if (Width == 2) DrawLineYAlpha(PosX + 1, PosY, Height, Color);
                return;
            }
            DrawLineXAlpha(PosX, PosY, Width, Color);
            DrawLineXAlpha(PosX, Height + PosY - 1, Width, Color);
            DrawLineYAlpha(PosX, PosY + 1, Height - 2, Color);
            DrawLineYAlpha(Width + PosX - 1, PosY + 1, Height - 2, Color);
        }
        /// <summary>
        /// Square alpha outline; DrawRectangleRoundAlpha and DrawRectangleRoundBorderAlpha fall
        /// back to it when either radius is under two.
        /// </summary>
        protected void DrawRectangleAlpha(int PosX, int PosY, int Width, int Height, uint Color)
        {
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX || PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (Height < 3)
            {
                DrawLineXAlpha(PosX, PosY, Width, Color);
                if (Height == 2) DrawLineXAlpha(PosX, PosY + 1, Width, Color);
                return;
            }
            if (Width < 3)
            {
                DrawLineYAlpha(PosX, PosY, Height, Color);
                if (Width == 2) DrawLineYAlpha(PosX + 1, PosY, Height, Color);
                return;
            }
            DrawLineXAlpha(PosX, PosY, Width, Color);
            DrawLineXAlpha(PosX, Height + PosY - 1, Width, Color);
            DrawLineYAlpha(PosX, PosY + 1, Height - 2, Color);
            DrawLineYAlpha(Width + PosX - 1, PosY + 1, Height - 2, Color);
        }
        /// <summary>
        /// Alpha counterpart of DrawRectangleColorArray, drawing the same inward rings through
        /// DrawLineXAlpha and DrawLineYAlpha; DrawRectangleRoundAlphaColorArray uses it when either
        /// radius is under two.
        /// </summary>
        protected void DrawRectangleAlphaColorArray(int PosX, int PosY, int Width, int Height,uint[] ColorArray)
        {
            uint t;
            int i;

            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (PosX + Width) <= MyBeginX || PosY >= MyMaxY || (PosY + Height) <= MyBeginY)
                return;
            for (i = 0; i < ColorArray.Length; i++)
            {
                if (Width < 1 || Height < 1)
                    break;
                t = ColorArray[i];
                if (Height < 3)
                {
                    DrawLineXAlpha(PosX, PosY, Width, t);
                    if (Height == 2) DrawLineXAlpha(PosX, PosY + 1, Width, t);
                    break;
                }
                if (Width < 3)
                {
                    DrawLineYAlpha(PosX, PosY, Height, t);
                    if (Width == 2) DrawLineYAlpha(PosX + 1, PosY, Height, t);
                    break;
                }
                DrawLineXAlpha(PosX, PosY, Width, t);
                DrawLineXAlpha(PosX, Height + PosY - 1, Width, t);
                DrawLineYAlpha(PosX, PosY + 1, Height - 2, t);
                DrawLineYAlpha(Width + PosX - 1, PosY + 1, Height - 2, t);
                PosX++;
                PosY++;
                Width -= 2;
                Height -= 2;
            }
        }



        /// <summary>
        /// 以ItemColor繪製外框
        /// </summary>
        protected void DrawRectangleItemColor(int PosX, int PosY, int Width, int Height,
            EvreRaItemColor Light, EvreRaItemColor Dark)
        {
            // The rows go through DrawLineXItemColor, which rewrites each pixel from its current
            // value. The side columns stop one pixel short of the rows, so the corner pixels are
            // left to the rows alone and are not fed back through a table a second time.
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (Height < 3)
            {
                DrawLineXItemColor(PosX, PosY, Width, Light, Dark);
                if (Height == 2) DrawLineXItemColor(PosX, PosY + 1, Width, Light, Dark);
                return;
            }
            if (Width < 3)
            {
                DrawLineYItemColor(PosX, PosY, Height, Light, Dark);
                if (Width == 2) DrawLineYItemColor(PosX + 1, PosY, Height, Light, Dark);
                return;
            }
            DrawLineXItemColor(PosX, PosY, Width, Light, Dark);
            DrawLineXItemColor(PosX, Height + PosY - 1, Width, Light, Dark);
            DrawLineYItemColor(PosX, PosY + 1, Height - 2, Light, Dark);
            DrawLineYItemColor(Width + PosX - 1, PosY + 1, Height - 2, Light, Dark);
        }
        /// <summary>
        /// 以ItemColor繪製外框
        /// </summary>
        protected void DrawRectangleItemColor(int PosX, int PosY, int Width, int Height,
            EvreRaItemColor ItemColor)
        {
            // Single-table version: each color byte of the outline's pixels is passed through
            // ItemColor's table, with the same thin-shape and corner handling as the Light/Dark
            // overload.
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (Height < 3)
            {
                DrawLineXItemColor(PosX, PosY, Width, ItemColor);
                if (Height == 2) DrawLineXItemColor(PosX, PosY + 1, Width, ItemColor);
                return;
            }
            if (Width < 3)
            {
                DrawLineYItemColor(PosX, PosY, Height, ItemColor);
                if (Width == 2) DrawLineYItemColor(PosX + 1, PosY, Height, ItemColor);
                return;
            }
            DrawLineXItemColor(PosX, PosY, Width, ItemColor);
            DrawLineXItemColor(PosX, Height + PosY - 1, Width, ItemColor);
            DrawLineYItemColor(PosX, PosY + 1, Height - 2, ItemColor);
            DrawLineYItemColor(Width + PosX - 1, PosY + 1, Height - 2, ItemColor);
        }

        /// <summary>
        /// 以Light/Dark繪製
        /// </summary>
        protected void DrawRectangleAlphaColor(int PosX, int PosY, int Width, int Height,
            EvreRaAlphaColor Light, EvreRaAlphaColor Dark)
        {
            // Frame drawn with a Light and Dark EvreRaAlphaColor pair, using the same layout and
            // corner rule as the other frames.
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (Height < 3)
            {
                DrawLineXAlphaColor(PosX, PosY, Width, Light, Dark);
                if (Height == 2) DrawLineXAlphaColor(PosX, PosY + 1, Width, Light, Dark);
                return;
            }
            if (Width < 3)
            {
                DrawLineYAlphaColor(PosX, PosY, Height, Light, Dark);
                if (Width == 2) DrawLineYAlphaColor(PosX + 1, PosY, Height, Light, Dark);
                return;
            }
            DrawLineXAlphaColor(PosX, PosY, Width, Light, Dark);
            DrawLineXAlphaColor(PosX, Height + PosY - 1, Width, Light, Dark);
            DrawLineYAlphaColor(PosX, PosY + 1, Height - 2, Light, Dark);
            DrawLineYAlphaColor(Width + PosX - 1, PosY + 1, Height - 2, Light, Dark);
        }

        /// <summary>
        /// 以Alpha繪製框框
        /// </summary>
        protected void DrawRectangleSelectAlpha(int PosX, int PosY, int Width, int Height, byte Alpha)
        {
            // Outline drawn through the SelectAlpha line routines with one Alpha byte in place of
            // a color; the layout and corner rule match DrawRectangleAlpha.
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (Height < 3)
            {
                DrawLineXSelectAlpha(PosX, PosY, Width, Alpha);
                if (Height == 2) DrawLineXSelectAlpha(PosX, PosY + 1, Width, Alpha);
                return;
            }
            if (Width < 3)
            {
                DrawLineYSelectAlpha(PosX, PosY, Height, Alpha);
                if (Width == 2) DrawLineYSelectAlpha(PosX + 1, PosY, Height, Alpha);
                return;
            }
            DrawLineXSelectAlpha(PosX, PosY, Width, Alpha);
            DrawLineXSelectAlpha(PosX, Height + PosY - 1, Width, Alpha);
            DrawLineYSelectAlpha(PosX, PosY + 1, Height - 2, Alpha);
            DrawLineYSelectAlpha(Width + PosX - 1, PosY + 1, Height - 2, Alpha);
        }
        /// <summary>
        /// 以顏色繪製外框
        /// </summary>
        protected void DrawRectangleSelectColor(int PosX, int PosY, int Width, int Height, uint LightColor, uint DarkColor)
        {
            // The LightColor and DarkColor pair is passed unchanged to every SelectColor line
            // routine; the layout matches the other outlines.
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (Height < 3)
            {
                DrawLineXSelectColor(PosX, PosY, Width, LightColor, DarkColor);
                if (Height == 2) DrawLineXSelectColor(PosX, PosY + 1, Width, LightColor, DarkColor);
                return;
            }
            if (Width < 3)
            {
                DrawLineYSelectColor(PosX, PosY, Height, LightColor, DarkColor);
                if (Width == 2) DrawLineYSelectColor(PosX + 1, PosY, Height, LightColor, DarkColor);
                return;
            }
            DrawLineXSelectColor(PosX, PosY, Width, LightColor, DarkColor);
            DrawLineXSelectColor(PosX, Height + PosY - 1, Width, LightColor, DarkColor);
            DrawLineYSelectColor(PosX, PosY + 1, Height - 2, LightColor, DarkColor);
            DrawLineYSelectColor(Width + PosX - 1, PosY + 1, Height - 2, LightColor, DarkColor);
        }
        /// <summary>
        /// 以顏色繪製外框
        /// </summary>
        protected void DrawRectangleSelectColorAlpha(int PosX, int PosY, int Width, int Height, uint LightColor, uint DarkColor)
        {
            // Same layout as DrawRectangleSelectColor, but it goes through the SelectColorAlpha
            // line routines.
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (Height < 3)
            {
                DrawLineXSelectColorAlpha(PosX, PosY, Width, LightColor, DarkColor);
                if (Height == 2) DrawLineXSelectColorAlpha(PosX, PosY + 1, Width, LightColor, DarkColor);
                return;
            }
            if (Width < 3)
            {
                DrawLineYSelectColorAlpha(PosX, PosY, Height, LightColor, DarkColor);
                if (Width == 2) DrawLineYSelectColorAlpha(PosX + 1, PosY, Height, LightColor, DarkColor);
                return;
            }
            DrawLineXSelectColorAlpha(PosX, PosY, Width, LightColor, DarkColor);
            DrawLineXSelectColorAlpha(PosX, Height + PosY - 1, Width, LightColor, DarkColor);
            DrawLineYSelectColorAlpha(PosX, PosY + 1, Height - 2, LightColor, DarkColor);
            DrawLineYSelectColorAlpha(Width + PosX - 1, PosY + 1, Height - 2, LightColor, DarkColor);
        }
        #region DrawRectangleRound
        /// <summary>
        /// 繪製空心圓角矩形線條
        /// </summary>
        protected void DrawRectangleRound(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            int Width2, Height2;

            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX || PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            // Shapes under three pixels thick ignore the radii and become straight lines.
            if (Height < 3)
            {
                DrawLineXIntern(PosX, PosY, Width, Color);
                if (Height == 2) DrawLineXIntern(PosX, PosY + 1, Width, Color);
                return;
            }
            if (Width < 3)
            {
                DrawLineYIntern(PosX, PosY, Height, Color);
                if (Width == 2) DrawLineYIntern(PosX + 1, PosY, Height, Color);
                return;
            }
            int Count;

            // Width2 and Height2 are the radii doubled, the space both corners take from one edge.
            // Example: Width 20 with RoundX 4 gives Count 12, so the top and bottom rows run from
            // PosX+4 to PosX+15 and leave four pixels at each end for the arcs.
            Width2 = RoundX << 1;
            Height2 = RoundY << 1;
            Count = Width - Width2;
            DrawLineXIntern(RoundX + PosX, PosY, Count, Color);
            DrawLineXIntern(RoundX + PosX, Height + PosY - 1, Count, Color);
            Count = Height - Height2;
            DrawLineYIntern(PosX, RoundY + PosY, Count, Color);
            DrawLineYIntern(Width + PosX - 1, RoundY + PosY, Count, Color);
            // The arcs come from DrawEllipseWidth when the horizontal radius is at least the
            // vertical one, and from DrawEllipseHeight otherwise; both receive the whole rectangle
            // and both radii.
            if (Width2 >= Height2)
                DrawEllipseWidth(PosX, PosY, Width, Height, RoundX, RoundY, Color);
            else
                DrawEllipseHeight(PosX, PosY, Width, Height, RoundX, RoundY, Color);
            return;
        }
        /// <summary>
        /// 繪製空心圓角矩形線條
        /// </summary>
        protected void DrawRectangleRoundAlpha(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX || PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            int Width2, Height2;

            // Radii under two fall back to the square outline of DrawRectangleAlpha; unlike
            // DrawRectangleRound, no separate thin-shape case is made here.
            if (RoundX >= 2 && RoundY >= 2)
            {
                int Count;
                Width2 = RoundX * 2;
                Height2 = RoundY * 2;
                Count = Width - Width2;
                DrawLineXAlpha(RoundX + PosX, PosY, Count, Color);
                DrawLineXAlpha(RoundX + PosX, Height + PosY - 1, Count, Color);
                Count = Height - Height2;
                DrawLineYAlpha(PosX, RoundY + PosY, Count, Color);
                DrawLineYAlpha(Width + PosX - 1, RoundY + PosY, Count, Color);
                // When both doubled radii are at most 16000, the doubled RoundY alone decides
                // between Small (at most 1000) and Large. Larger radii go to the Array routine.
                // Example: RoundX 600 and RoundY 400 double to 1200 and 800, so Small is picked
                // even though the doubled RoundX exceeds 1000.
                if ((RoundY * 2) <= 16000 && (RoundX * 2) <= 16000)
                {
                    if ((RoundY * 2) <= 1000)
                        DrawRectangleRoundAlphaSmall(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                    else
                        DrawRectangleRoundAlphaLarge(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                }
                else
                {
                    DrawRectangleRoundAlphaArray(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                }
            }
            else
            {
                DrawRectangleAlpha(PosX, PosY, Width, Height, Color);
            }
            return;
        }
        /// <summary>
        /// 繪製空心圓角矩形線條
        /// </summary>
        protected void DrawRectangleRoundBorderAlpha(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            int Width2, Height2;

            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX || PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (RoundX >= 2 && RoundY >= 2)
            {
                int Count;
                Width2 = RoundX << 1;
                Height2 = RoundY << 1;
                Count = Width - Width2;
                DrawLineXAlpha(RoundX + PosX, PosY, Count, Color);
                DrawLineXAlpha(RoundX + PosX, Height + PosY - 1, Count, Color);
                Count = Height - Height2;
                DrawLineYAlpha(PosX, RoundY + PosY, Count, Color);
                DrawLineYAlpha(Width + PosX - 1, RoundY + PosY, Count, Color);
                // Here the thresholds apply to the radii themselves rather than doubled, and Small
                // needs both radii at most 1000. Example: RoundY 600 with RoundX 300 picks Small
                // here, whereas DrawRectangleRoundAlpha doubles RoundY to 1200 and picks Large.
                if (RoundY <= 16000 && RoundX <= 16000)
                {
                    if (RoundY <= 1000 && RoundX <= 1000)
                        DrawRectangleRoundBorderAlphaSmall(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                    else
                        DrawRectangleRoundBorderAlphaLarge(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                }
                else
                {
                    DrawRectangleRoundBorderAlphaArray(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                }
            }
            else
            {
                DrawRectangleAlpha(PosX, PosY, Width, Height, Color);
            }
        }
        /// <summary>
        /// 繪製空心圓角矩形線條
        /// </summary>
        protected void DrawRectangleRoundAlphaColorArray(bool UseRoundSub, int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray)
        {
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (PosX + Width) <= MyBeginX || PosY >= MyMaxY || (PosY + Height) <= MyBeginY)
                return;
            // With both radii at least two, RoundY alone sets the size tier: above 16000 the Array
            // routine, above 1000 Large, otherwise Small. Smaller radii use the square nested
            // rings of DrawRectangleAlphaColorArray.
            if (RoundX >= 2 && RoundY >= 2)
            {
                // UseRoundSub switches to the X and Y routine families: the Y family when RoundX
                // is smaller than RoundY, and the X family otherwise, so equal radii go to X.
                if (UseRoundSub)
                {
                    if (RoundX < RoundY)
                    {
                        if (RoundY > 16000)
                            DrawRectangleRoundAlphaColorArrayYArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                        else if (RoundY > 1000)
                            DrawRectangleRoundAlphaColorArrayYLarge(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                        else
                            DrawRectangleRoundAlphaColorArrayYSmall(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                    }
                    else
                    {
                        if (RoundY > 16000)
                            DrawRectangleRoundAlphaColorArrayXArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                        else if (RoundY > 1000)
                            DrawRectangleRoundAlphaColorArrayXLarge(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                        else
                            DrawRectangleRoundAlphaColorArrayXSmall(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                    }
                }
                else
                {
                    if (RoundY > 16000)
                        DrawRectangleRoundAlphaColorArrayArray(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                    else if (RoundY > 1000)
                        DrawRectangleRoundAlphaColorArrayLarge(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                    else
                        DrawRectangleRoundAlphaColorArraySmall(PosX, PosY, Width, Height, RoundX, RoundY, ColorArray);
                }
            }
            else
            {
                DrawRectangleAlphaColorArray(PosX, PosY, Width, Height, ColorArray);
            }
            return;
        }

        #endregion

        /// <summary>
        /// Fills bands of the given thickness along the edges of the whole control area, MyWidth by
        /// MyHeight, rather than of a given rectangle. Negative thicknesses count as zero, and when
        /// opposite bands meet or overlap the whole area is filled with Color.
        /// </summary>
        protected void DrawBorder(int Left, int Right, int Top, int Bottom, uint Color)
        {
            int Width, Height;

            Width = MyWidth;
            if (Width < 1)
                return;
            Height = MyHeight;
            if (Height < 1)
                return;
            if (Left < 0) Left = 0;
            if (Right < 0) Right = 0;
            if (Top < 0) Top = 0;
            if (Bottom < 0) Bottom = 0;
            if (Left + Right >= Width || Top + Bottom >= Height)
            {
                FillRectangle(0, 0, Width, Height, Color);
                return;
            }
            // The left band covers columns 0 to Left-1 and is drawn only if it reaches past
            // MyBeginX into the clip range. The side bands span only the rows between the top and
            // bottom bands, so the corner areas belong to those bands. Example: a 100×50 area with
            // Left 2, Top 1 and Bottom 3 fills 2 columns by 46 rows starting at row 1.
            if (Left > MyBeginX)
            {
                // A band one pixel thick is drawn as a line rather than as a one-wide fill.
                if (Left == 1)
                    DrawLineY(0, Top, Height - Top - Bottom, Color);
                else
                    FillRectangle(0, Top, Left, Height - Top - Bottom, Color);
            }
            Width = MyWidth;
            // The right band covers columns Width-Right to Width-1, which reach the clip range
            // only when Width-Right is below MyMaxX.
            if (Right > (Width - MyMaxX))
            {
                if (Right == 1)
                    DrawLineY(Width - 1, Top, MyHeight - Top - Bottom, Color);
                else
                    FillRectangle(Width - Right, Top, Right, MyHeight - Top - Bottom, Color);
            }
            // The top band covers rows 0 to Top-1 at full width and is drawn only if it reaches
            // past MyBeginY.
            if (Top > MyBeginY)
            {
                if (Top == 1)
                    DrawLineX(0, 0, MyWidth, Color);
                else
                    FillRectangle(0, 0, MyWidth, Top, Color);
            }
            Height = MyHeight;
            // The bottom band starts at row Height-Bottom, which is inside the clip range only
            // when it is below MyMaxY.
            if (Bottom > (Height - MyMaxY))
            {
                if (Bottom == 1)
                    DrawLineX(0, Height - 1, MyWidth, Color);
                else
                    FillRectangle(0, Height - Bottom, MyWidth, Bottom, Color);
            }
        }
        /// <summary>
        /// Draws nested rings inside a rectangle that is first cut down to the clip range, so the
        /// rings follow the clipped edges rather than the original ones; ColorArray[0] is the
        /// outermost ring.
        /// </summary>
        protected void DrawBorder(int PosX, int PosY, int Width, int Height, uint[] ColorArray)
        {
            int Left, Top;
            int Right, Bottom;
            int Size;
            int i;

            if (Width < 1 || Height < 1)
                return;
            if (PosX >= MyMaxX || ((Width + PosX) <= MyBeginX) || PosY >= MyMaxY || ((Height + PosY) <= MyBeginY))
                return;

            Left = PosX;
            Right = Width + PosX;
            if (PosX < MyBeginX) Left = MyBeginX;
            if (Right > MyMaxX) Right = MyMaxX;

            Top = PosY;
            Bottom = Height + PosY;
            if (PosY < MyBeginY) Top = MyBeginY;
            if (Bottom > MyMaxY) Bottom = MyMaxY;

            Width = Right - Left;
            Height = Bottom - Top;
            Size = ColorArray.Length - 1;
            if (Size >= 0)
            {
                int x;
                int y;
                int Count;
                int Extra;

                // The loop starts at the innermost ring, Size pixels in from each side, and grows
                // one pixel per side per step. y turns an x origin into the matching y origin, and
                // Extra keeps the height offset from Count. Example: a clipped 10×6 area at (5,3)
                // with three colors gives Size 2, y -2 and Extra -4, producing rings at (7,5) 6×2,
                // (6,4) 8×4 and (5,3) 10×6.
                x = Left + Size;
                Count = Width - (Size << 1);
                y = Top - Left;
                Extra = Height - Width;
                for (i = Size; i >= 0; i--)
                {
                    MemRectangle(x, x + y, Count, Count + Extra, ColorArray[i]);
                    Count += 2;
                    x--;
                }
            }
        }
        /// <summary>
        /// Paints concentric one-pixel rings around the whole control area straight into memory,
        /// ColorArray[0] on the outer edge, without testing the clip range.
        /// </summary>
        protected void DrawBorder(uint[] ColorArray)
        {
            int Width, Height;
            int Right, Bottom;
            int Size;
            int i;

            Width = MyWidth;
            if (Width < 1)
                return;
            Height = MyHeight;
            if (Height < 1)
                return;
            Bottom = Height - 1;

            Right = Width;
            Size = ColorArray.Length;
            // The row ring count is capped so that the top and bottom stripes meet at most in one
            // middle row. Example: with Height 5 and four colors only three are used, and row 2 is
            // written by both stripes with ColorArray[2].
            if ((Size << 1) > Height) Size = (Height + 1) >> 1;
            for (i = 0; i < Size; i++)
            {
                MemLineX(0, i, Right, ColorArray[i]);
                MemLineX(0, Bottom, Right, ColorArray[i]);
                Bottom--;
            }
            Size = ColorArray.Length;
            if ((Size << 1) > Right) Size = (Right + 1) >> 1;
            // Bottom is reused as a byte offset to the rightmost column, four bytes per pixel, and
            // moves one pixel left per ring; the left column is reached by adding i to pMem as a
            // uint pointer.
            Bottom = (MyWidth - 1) << 2;
            // The columns are written after the rows and cover the full height, so where a column
            // crosses a row stripe near a corner, the column's color is the one that remains.
            for (i = 0; i < Size; i++)
            {
                uint v;
                uint* p, e;
                int j;
                v = ColorArray[i];
                j = MyMemWidth;
                p = pMem + i;
                // e is one stride past the last row. Each step of MyMemWidth moves one row down,
                // so MyMemWidth is the memory row length in pixels and can differ from MyWidth.
                e = p + j * Height;
                if ((p) < (e))
                    do
                    {
                        *p = v;
                        p += j;
                    }
                    while ((p) < (e));

                v = ColorArray[i];
                j = MyMemWidth;
                p = (uint*)((byte*)pMem + Bottom);
                e = p + j * Height;
                if ((p) < (e))
                    do
                    {
                        *p = v;
                        p += j;
                    }
                    while ((p) < (e));

                Bottom -= 1 << 2;

            }
        }
        /// <summary>
        /// Two-tone frame: left and top in ColorA, right and bottom in ColorB, each edge running
        /// its full length. The rows are drawn last, so they make the final write at all four
        /// corners.
        /// </summary>
        protected void DrawBorderLine(int PosX, int PosY, int Width, int Height, uint ColorA, uint ColorB)
        {
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            DrawLineYIntern(PosX, PosY, Height, ColorA);
            DrawLineYIntern(Width + PosX - 1, PosY, Height, ColorB);
            DrawLineXIntern(PosX, PosY, Width, ColorA);
            DrawLineXIntern(PosX, Height + PosY - 1, Width, ColorB);
        }
        protected void DrawBorderLine(int PosX, int PosY, int Width, int Height,
            int Left, int Right, int Top, int Bottom, uint Color)
        {
            if (Width < 1 || Height < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            // When opposite bands meet or overlap, the whole rectangle is filled. Each band spans
            // its full side, so a corner area is covered by both a side band and a top or bottom
            // band. A zero or negative thickness skips that side.
            if (Left + Right >= Width || Top + Bottom >= Height)
            {
                FillRectangleIntern(PosX, PosY, Width, Height, Color);
                return;
            }
            if (Left > 0)
            {
                if (Left == 1)
                    DrawLineYIntern(PosX, PosY, Height, Color);
                else
                    FillRectangleIntern(PosX, PosY, Left, Height, Color);
            }
            if (Right > 0)
            {
                if (Right == 1)
                    DrawLineYIntern(Width + PosX - 1, PosY, Height, Color);
                else
                    FillRectangleIntern(PosX - Right + Width, PosY, Right, Height, Color);
            }
            if (Top > 0)
            {
                if (Top == 1)
                    DrawLineXIntern(PosX, PosY, Width, Color);
                else
                    FillRectangleIntern(PosX, PosY, Width, Top, Color);
            }
            if (Bottom > 0)
            {
                if (Bottom == 1)
                    DrawLineXIntern(PosX, Height + PosY - 1, Width, Color);
                else
                    FillRectangleIntern(PosX, PosY - Bottom + Height, Width, Bottom, Color);
            }
        }
        protected void DrawBorderLine(bool Left, bool Right, bool Top, bool Bottom,
            int PosX, int PosY, int Width, int Height, int Size, uint Color)
        {
            // Same band drawing for the sides flagged true, all with one thickness: Size 1 draws
            // lines and larger sizes fill bands of that width.
            if (Width < 1 || Height < 1 || Size < 1 || PosX >= MyMaxX || (Width + PosX) <= MyBeginX ||
                PosY >= MyMaxY || (Height + PosY) <= MyBeginY)
                return;
            if (Size == 1)
            {
                if (Left) DrawLineYIntern(PosX, PosY, Height, Color);
                if (Right) DrawLineYIntern(Width + PosX - 1, PosY, Height, Color);
                if (Top) DrawLineXIntern(PosX, PosY, Width, Color);
                if (Bottom) DrawLineXIntern(PosX, Height + PosY - 1, Width, Color);
            }
            else
            {
                if (Left) FillRectangleIntern(PosX, PosY, Size, Height, Color);
                if (Right) FillRectangleIntern(PosX - Size + Width, PosY, Size, Height, Color);
                if (Top) FillRectangleIntern(PosX, PosY, Width, Size, Color);
                if (Bottom) FillRectangleIntern(PosX, PosY - Size + Height, Width, Size, Color);

            }
        }

        /// <summary>
        /// Rewrites an existing row of pixels through one of two byte tables instead of painting. A
        /// pixel whose three color bytes average above 127 is remapped through Dark's table, a
        /// darker one through Light's, and its fourth byte is set to 255. Each table is read at
        /// indices 0 to 255.
        /// </summary>
        protected void DrawLineXItemColor(int PosX, int PosY, int Width, EvreRaItemColor Light, EvreRaItemColor Dark)
        {
            if (Width < 1) return;
            // A missing color object or a null table pointer makes the call return without
            // drawing.
            if ((Light == null)) return;
            byte* p, e;
            byte o, t, k;
            byte* pl;
            byte* pd;
            int x;
            int Count;
            pl = Light.pMem;
            if (pl == null) return;
            if (Dark == null) return;
            pd = Dark.pMem;
            if (pd == null) return;
            // The row must lie in the clip rows; the span is then cut to columns MyBeginX up to
            // MyMaxX, and Count becomes the exclusive end column.
            if (PosY < MyBeginY || PosY >= MyMaxY) return;
            Count = MyMaxX;
            if (PosX >= Count)
                return;
            x = MyBeginX;
            if ((Width + PosX) <= x)
                return;
            Count = Width + PosX;
            if ((PosX) < (x))
                PosX = x;
            if ((Count) > MyMaxX)
                Count = MyMaxX;
            // MyMemWidth is a row stride in pixels, so the pixel index is multiplied by four to
            // get a byte address.
            p = (byte*)pMem + (MyMemWidth * PosY + PosX) * 4;
            e = p + (Count - PosX) * 4;
            if (p < e)
                do
                {
                    k = p[2];
                    t = p[1];
                    o = p[0];
                    // The average uses integer division. Example: bytes 200, 180 and 160 sum to
                    // 540 and average 180, so Dark is used; bytes 100, 120 and 140 average 120, so
                    // Light is used.
                    if (((o + t + k) / 3) > 127)
                    {
                        p[0] = pd[o];
                        p[1] = pd[t];
                        p[2] = pd[k];
                    }
                    else
                    {
                        p[0] = pl[o];
                        p[1] = pl[t];
                        p[2] = pl[k];
                    }
                    p[3] = (byte)(255);
                    p = p + 4;

                }
                while (p < e);
        }
        /// <summary>
        /// Single-table remap: each of the first three bytes of every pixel in the clipped span is
        /// replaced by ItemColor's table entry at that byte's value. Unlike the two-table version,
        /// the fourth byte is left as it was.
        /// </summary>
        protected void DrawLineXItemColor(int PosX, int PosY, int Width, EvreRaItemColor ItemColor)
        {
            if (Width < 1) return;
            if ((ItemColor == null)) return;
            byte* p, e;
            byte* c;
            int x;
            int Count;
            c = ItemColor.pMem;
            if (c == null) return;
            if (PosY < MyBeginY || PosY >= MyMaxY) return;
            Count = MyMaxX;
            if (PosX >= Count)
                return;
            x = MyBeginX;
            if ((Width + PosX) <= x)
                return;
            Count = Width + PosX;
            if ((PosX) < (x))
                PosX = x;
            if ((Count) > MyMaxX)
                Count = MyMaxX;
            p = (byte*)pMem + (MyMemWidth * PosY + PosX) * 4;
            e = p + (Count - PosX) * 4;
            if (p < e)
                do
                {
                    p[0] = c[p[0]];
                    p[1] = c[p[1]];
                    p[2] = c[p[2]];
                    p = p + 4;

                }
                while (p < e);
        }



    }
}
