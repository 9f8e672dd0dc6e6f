/*
 * Draws rectangle outlines, thick frames, rounded frames, surface borders and single-pixel lines
 * into the surface's 32-bit pixel buffer. That buffer is addressed through pMem with a row stride
 * of MyMemWidth pixels. Most public shape methods first reject boxes with no size or lying wholly
 * outside the clip window bounded by MyBeginX/MyMaxX and MyBeginY/MyMaxY. They then split the
 * shape into horizontal and vertical lines or filled bands and pass those to the line and fill
 * routines. Outline shapes fall back to one or two plain lines when a side is under three pixels.
 * Rounded and elliptical shapes pick a Small, Large or Array helper by size. The line routines at
 * the end write pixels directly, either a solid color or a per-channel table lookup chosen by how
 * bright the existing pixel is.
 */
using System;
using System.Runtime.InteropServices;

namespace EvreRa
{
    public partial class EvreRaSurface : IDisposable
    {
        /// <summary>
        /// Draws an ellipse outline Size pixels thick inside the Width by Height box. Shapes too
        /// thin to show a ring collapse to simpler fills. A box of two pixels or less in either
        /// direction becomes a filled rectangle, and a ring whose thickness reaches half the width
        /// or height becomes a filled ellipse, since no hollow middle would remain.
        /// </summary>
        public void DrawEllipseSize(int PosX, int PosY, int Width, int Height, int Size, uint Color)
        {
            // The box must have positive size and overlap the clip window; for example PosX +
            // Width > MyBeginX means its right edge passes the window's left edge. A negative Size
            // draws nothing.
            if (Width >= 1 && Height >= 1 && Size >= 0 && PosX < MyMaxX && PosX + Width > MyBeginX && PosY < MyMaxY && PosY + Height > MyBeginY)
            {
                if (Width > 2 && Height > 2)
                {
                    // Size 0 or 1 draws the plain one-pixel outline.
                    if (Size <= 1)
                    {
                        DrawEllipse(PosX, PosY, Width, Height, Color);
                    }
                    else if (Width > Size * 2 && Height > Size * 2)
                    {
                        // The ring routine is chosen by height alone: above 16000 uses the Array
                        // variant, 1001 to 16000 the Large one and 1000 or less the Small one. For
                        // example, Height 1200 goes to DrawEllipseSizeLarge whatever the width.
                        if (Height > 16000)
                        {
                            DrawEllipseSizeArray(PosX, PosY, Width, Height, Size, Color);
                        }
                        else if (Height > 1000)
                        {
                            DrawEllipseSizeLarge(PosX, PosY, Width, Height, Size, Color);
                        }
                        else
                        {
                            DrawEllipseSizeSmall(PosX, PosY, Width, Height, Size, Color);
                        }
                    }
                    else
                    {
                        // Example: Width 10 with Size 5 fails 10 > 10, so the ring would meet
                        // itself and the whole ellipse is filled.
                        FillEllipse(PosX, PosY, Width, Height, Color);
                    }
                }
                else
                {
                    FillRectangle(PosX, PosY, Width, Height, Color);
                }
            }
        }

        /// <summary>
        /// Draws a one-pixel outline of the Width by Height box. The visibility test only rejects
        /// boxes with no area or lying wholly outside the clip window; a partly visible box is
        /// passed on with its coordinates unchanged.
        /// </summary>
        public void DrawRectangle(int PosX, int PosY, int Width, int Height, uint Color)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                // A box under three pixels tall has no interior, so it is drawn as one or two
                // full-width rows instead of four edges.
                if (Height < 3)
                {
                    DrawLineXIntern(PosX, PosY, Width, Color);
                    if (Height == 2)
                    {
                        DrawLineXIntern(PosX, PosY + 1, Width, Color);
                    }
                    return;
                }

                // Likewise, a box under three pixels wide becomes one or two full-height columns.
                if (Width < 3)
                {
                    DrawLineYIntern(PosX, PosY, Height, Color);
                    if (Width == 2)
                    {
                        DrawLineYIntern(PosX + 1, PosY, Height, Color);
                    }
                }
                else
                {
                    // Top and bottom rows take the full width, so the side columns start one row
                    // down and are two rows shorter, and no corner pixel is written twice.
                    // Example: 5 by 4 at (0,0) gives rows y=0 and y=3 of width 5, and columns x=0
                    // and x=4 covering y=1..2.
                    DrawLineXIntern(PosX, PosY, Width, Color);
                    DrawLineXIntern(PosX, Height + PosY - 1, Width, Color);
                    DrawLineYIntern(PosX, PosY + 1, Height - 2, Color);
                    DrawLineYIntern(Width + PosX - 1, PosY + 1, Height - 2, Color);
                }
            }
        }

        /// <summary>
        /// Same outline layout as DrawRectangle, but every edge goes through the alpha Intern line
        /// routines. The same split keeps each edge pixel to exactly one call, so no corner is
        /// processed twice.
        /// </summary>
        public void DrawRectangleAlpha(int PosX, int PosY, int Width, int Height, uint Color)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                if (Height < 3)
                {
                    DrawLineXAlphaIntern(PosX, PosY, Width, Color);
                    if (Height == 2)
                    {
                        DrawLineXAlphaIntern(PosX, PosY + 1, Width, Color);
                    }
                    return;
                }

                if (Width < 3)
                {
                    DrawLineYAlphaIntern(PosX, PosY, Height, Color);
                    if (Width == 2)
                    {
                        DrawLineYAlphaIntern(PosX + 1, PosY, Height, Color);
                    }
                }
                else
                {
                    DrawLineXAlphaIntern(PosX, PosY, Width, Color);
                    DrawLineXAlphaIntern(PosX, Height + PosY - 1, Width, Color);
                    DrawLineYAlphaIntern(PosX, PosY + 1, Height - 2, Color);
                    DrawLineYAlphaIntern(Width + PosX - 1, PosY + 1, Height - 2, Color);
                }
            }
        }

        /// <summary>
        /// Outline whose pixels are remapped through the Light or Dark tables rather than
        /// overwritten, using the DrawLineXItemColor and DrawLineYItemColor routines below. Because
        /// each pass transforms the pixel already there, the non-overlapping edge layout matters: a
        /// corner passed twice would be looked up twice.
        /// </summary>
        public void DrawRectangleItemColor(int PosX, int PosY, int Width, int Height, EvreRaItemColor Light, EvreRaItemColor Dark)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                if (Height < 3)
                {
                    DrawLineXItemColor(PosX, PosY, Width, Light, Dark);
                    if (Height == 2)
                    {
                        DrawLineXItemColor(PosX, PosY + 1, Width, Light, Dark);
                    }
                    return;
                }

                if (Width < 3)
                {
                    DrawLineYItemColor(PosX, PosY, Height, Light, Dark);
                    if (Width == 2)
                    {
                        DrawLineYItemColor(PosX + 1, PosY, Height, Light, Dark);
                    }
                }
                else
                {
                    DrawLineXItemColor(PosX, PosY, Width, Light, Dark);
                    DrawLineXItemColor(PosX, Height + PosY - 1, Width, Light, Dark);
                    DrawLineYItemColor(PosX, PosY + 1, Height - 2, Light, Dark);
                    DrawLineYItemColor(Width + PosX - 1, PosY + 1, Height - 2, Light, Dark);
                }
            }
        }

        /// <summary>
        /// Same outline layout using the per-channel EvreRaAlphaColor tables. The horizontal edges
        /// go through DrawLineXAlphaColor below, so each edge pixel is looked up once.
        /// </summary>
        public void DrawRectangleAlphaColor(int PosX, int PosY, int Width, int Height, EvreRaAlphaColor Light, EvreRaAlphaColor Dark)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                if (Height < 3)
                {
                    DrawLineXAlphaColor(PosX, PosY, Width, Light, Dark);
                    if (Height == 2)
                    {
                        DrawLineXAlphaColor(PosX, PosY + 1, Width, Light, Dark);
                    }
                    return;
                }

                if (Width < 3)
                {
                    DrawLineYAlphaColor(PosX, PosY, Height, Light, Dark);
                    if (Width == 2)
                    {
                        DrawLineYAlphaColor(PosX + 1, PosY, Height, Light, Dark);
                    }
                }
                else
                {
                    DrawLineXAlphaColor(PosX, PosY, Width, Light, Dark);
                    DrawLineXAlphaColor(PosX, Height + PosY - 1, Width, Light, Dark);
                    DrawLineYAlphaColor(PosX, PosY + 1, Height - 2, Light, Dark);
                    DrawLineYAlphaColor(Width + PosX - 1, PosY + 1, Height - 2, Light, Dark);
                }
            }
        }

        /// <summary>
        /// Draws a rectangular frame Size pixels thick as four filled bands. Size 0 or 1 gives the
        /// one-pixel outline, and a box of two pixels or less either way is filled.
        /// </summary>
        public void DrawRectangleSize(int PosX, int PosY, int Width, int Height, int Size, uint Color)
        {
            if (Width >= 1 && Height >= 1 && Size >= 0 && PosX < MyMaxX && PosX + Width > MyBeginX && PosY < MyMaxY && PosY + Height > MyBeginY)
            {
                if (Width > 2 && Height > 2)
                {
                    if (Size <= 1)
                    {
                        DrawRectangle(PosX, PosY, Width, Height, Color);
                        return;
                    }

                    if (Width > Size * 2 && Height > Size * 2)
                    {
                        // Top and bottom bands take the full width; the side bands fill only the
                        // Height - 2*Size rows between them, so no bands overlap. Example: Width
                        // 10, Height 8, Size 2 at (0,0) gives top rows 0..1, bottom rows 6..7, and
                        // side bands at columns 0..1 and 8..9 covering rows 2..5.
                        FillRectangle(PosX, PosY, Width, Size, Color);
                        FillRectangle(PosX, PosY - Size + Height, Width, Size, Color);
                        int sideHeight = Height - Size * 2;
                        FillRectangle(PosX, Size + PosY, Size, sideHeight, Color);
                        FillRectangle(PosX - Size + Width, Size + PosY, Size, sideHeight, Color);
                    }
                    else
                    {
                        // The bands would meet or cross, as with Width 6 and Size 3, so the frame
                        // is drawn solid.
                        FillRectangle(PosX, PosY, Width, Height, Color);
                    }
                }
                else
                {
                    FillRectangle(PosX, PosY, Width, Height, Color);
                }
            }
        }

        /// <summary>
        /// Draws nested one-pixel outlines, one per array entry, from the outer edge inward, each
        /// ring one pixel inside the last. The loop ends when the colors run out, or once a ring
        /// under three pixels in either direction has been drawn as one or two lines, since nothing
        /// is left inside it. The visibility test runs once, on the outer box only.
        /// </summary>
        public void DrawRectangleColorArray(int PosX, int PosY, int Width, int Height, uint[] ColorArray)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && PosX + Width > MyBeginX && PosY < MyMaxY && PosY + Height > MyBeginY)
            {
                for (int i = 0; i < ColorArray.Length; i++)
                {
                    if (Width < 1 || Height < 1)
                    {
                        break;
                    }

                    uint color = ColorArray[i];
                    // Example: 7 by 5 with three colors draws a 7x5 ring and a 5x3 ring; then the
                    // 3x1 box is a single row in the third color and the loop stops.
                    if (Height < 3)
                    {
                        DrawLineX(PosX, PosY, Width, color);
                        if (Height == 2)
                        {
                            DrawLineX(PosX, PosY + 1, Width, color);
                        }
                        break;
                    }
                    else if (Width < 3)
                    {
                        DrawLineY(PosX, PosY, Height, color);
                        if (Width == 2)
                        {
                            DrawLineY(PosX + 1, PosY, Height, color);
                        }
                        break;
                    }
                    else
                    {
                        // Full ring laid out as in DrawRectangle; then the box steps one pixel
                        // inward on every side for the next color.
                        DrawLineX(PosX, PosY, Width, color);
                        DrawLineX(PosX, Height + PosY - 1, Width, color);
                        DrawLineY(PosX, PosY + 1, Height - 2, color);
                        DrawLineY(Width + PosX - 1, PosY + 1, Height - 2, color);
                        PosX++;
                        PosY++;
                        Width -= 2;
                        Height -= 2;
                    }
                }
            }
        }

        /// <summary>
        /// Same nesting and stopping rules as DrawRectangleColorArray, but every ring goes through
        /// DrawLineXAlphaIntern and DrawLineYAlphaIntern instead of DrawLineX and DrawLineY.
        /// </summary>
        public void DrawRectangleColorArrayAlpha(int PosX, int PosY, int Width, int Height, uint[] ColorArray)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && PosX + Width > MyBeginX && PosY < MyMaxY && PosY + Height > MyBeginY)
            {
                for (int i = 0; i < ColorArray.Length; i++)
                {
                    if (Width < 1 || Height < 1)
                    {
                        break;
                    }

                    uint color = ColorArray[i];
                    if (Height < 3)
                    {
                        DrawLineXAlphaIntern(PosX, PosY, Width, color);
                        if (Height == 2)
                        {
                            DrawLineXAlphaIntern(PosX, PosY + 1, Width, color);
                        }
                        break;
                    }
                    else if (Width < 3)
                    {
                        DrawLineYAlphaIntern(PosX, PosY, Height, color);
                        if (Width == 2)
                        {
                            DrawLineYAlphaIntern(PosX + 1, PosY, Height, color);
                        }
                        break;
                    }
                    else
                    {
                        DrawLineXAlphaIntern(PosX, PosY, Width, color);
                        DrawLineXAlphaIntern(PosX, Height + PosY - 1, Width, color);
                        DrawLineYAlphaIntern(PosX, PosY + 1, Height - 2, color);
                        DrawLineYAlphaIntern(Width + PosX - 1, PosY + 1, Height - 2, color);
                        PosX++;
                        PosY++;
                        Width -= 2;
                        Height -= 2;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a one-pixel rounded outline: the four straight edges here, then the corner arcs of
        /// radii RoundX and RoundY from a helper. Radii of 2 or less in either direction give a
        /// square-cornered DrawRectangle.
        /// </summary>
        public void DrawRectangleRound(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                if (RoundX > 2 && RoundY > 2)
                {
                    // Radii are capped at half the side so opposite corners cannot overlap.
                    // Example: Width 20 and RoundX 15 gives RoundX 10 and a top edge of length 0.
                    if (RoundX * 2 > Width)
                    {
                        RoundX = Width / 2;
                    }

                    if (RoundY * 2 > Height)
                    {
                        RoundY = Height / 2;
                    }

                    // The cap reaches 0 when a side is 1 pixel (1 / 2 = 0); then there are no
                    // corners to draw and the plain outline is used.
                    if (RoundX > 0 && RoundY > 0)
                    {
                        int diameterX = RoundX * 2;
                        int diameterY = RoundY * 2;
                        // Straight edges start one radius in from each end; the horizontal ones
                        // sit on the first and last rows, the vertical ones on the first and last
                        // columns.
                        int lineWidth = Width - diameterX;
                        DrawLineXIntern(RoundX + PosX, PosY, lineWidth, Color);
                        DrawLineXIntern(RoundX + PosX, Height + PosY - 1, lineWidth, Color);
                        int lineHeight = Height - diameterY;
                        DrawLineYIntern(PosX, RoundY + PosY, lineHeight, Color);
                        DrawLineYIntern(Width + PosX - 1, RoundY + PosY, lineHeight, Color);
                        // If either diameter is over 16000, the Array helper is used. Otherwise
                        // the vertical diameter alone picks Small (up to 1000) or Large. Example:
                        // RoundX 700 with RoundY 400 gives 800 <= 1000 and goes to
                        // DrawRectangleRoundSmall despite a horizontal diameter of 1400.
                        if (RoundY * 2 <= 16000 && RoundX * 2 <= 16000)
                        {
                            if (RoundY * 2 <= 1000)
                            {
                                DrawRectangleRoundSmall(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                            }
                            else
                            {
                                DrawRectangleRoundLarge(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                            }
                        }
                        else
                        {
                            DrawRectangleRoundArray(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                        }
                    }
                    else
                    {
                        DrawRectangle(PosX, PosY, Width, Height, Color);
                    }
                }
                else
                {
                    DrawRectangle(PosX, PosY, Width, Height, Color);
                }
            }
        }

        /// <summary>
        /// Draws one rounded ring for DrawRectangleRoundSize. Unlike DrawRectangleRound it has no
        /// minimum radius, draws the straight edges with DrawLineX and DrawLineY, and calls the
        /// SizeDouble corner helpers.
        /// </summary>
        public void DrawRectangleRoundSizeDouble(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                if (RoundX * 2 > Width)
                {
                    RoundX = Width / 2;
                }

                if (RoundY * 2 > Height)
                {
                    RoundY = Height / 2;
                }

                // A radius of 0 or less after capping, from a 1-pixel side or a zero or negative
                // input, falls back to the square outline.
                if (RoundX > 0 && RoundY > 0)
                {
                    int lineWidth = Width - RoundX * 2;
                    DrawLineX(RoundX + PosX, PosY, lineWidth, Color);
                    DrawLineX(RoundX + PosX, Height + PosY - 1, lineWidth, Color);
                    int lineHeight = Height - RoundY * 2;
                    DrawLineY(PosX, RoundY + PosY, lineHeight, Color);
                    DrawLineY(Width + PosX - 1, RoundY + PosY, lineHeight, Color);
                    if (RoundY * 2 <= 16000 && RoundX * 2 <= 16000)
                    {
                        // Here both diameters must be 1000 or less for the Small helper, so RoundX
                        // 700 with RoundY 400 goes to the Large one.
                        if (RoundY * 2 <= 1000 && RoundX * 2 <= 1000)
                        {
                            DrawRectangleRoundSizeDoubleSmall(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                        }
                        else
                        {
                            DrawRectangleRoundSizeDoubleLarge(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                        }
                    }
                    else
                    {
                        DrawRectangleRoundSizeDoubleArray(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                    }
                }
                else
                {
                    DrawRectangle(PosX, PosY, Width, Height, Color);
                }
            }
        }

        /// <summary>
        /// Draws a rounded frame Size pixels thick as Size concentric one-pixel rounded rings, each
        /// one pixel inside the previous. Every ring keeps the same RoundX and RoundY. Size 0 or 1
        /// draws a single DrawRectangleRound ring. There is no visibility test here; each ring call
        /// makes its own.
        /// </summary>
        public void DrawRectangleRoundSize(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, int Size, uint Color)
        {
            if (Size <= 1)
            {
                DrawRectangleRound(PosX, PosY, Width, Height, RoundX, RoundY, Color);
                return;
            }

            // After the decrement, Size counts the rings drawn by the loop, and the innermost ring
            // is drawn afterwards with DrawRectangleRound. Example: Size 3 gives loop rings at
            // insets 0 and 1, then DrawRectangleRound at inset 2 with Width - 4 and Height - 4.
            Size--;
            if (0 < Size)
            {
                int currentX = PosX;
                int currentWidth = Width;
                // heightDelta and offsetY let one moving pair, currentX and currentWidth, give
                // every ring. The ring's y is PosY + (currentX - PosX) and its height is Height -
                // (Width - currentWidth), so each step moves y by 1 and shrinks the height by 2,
                // just like x and width.
                int heightDelta = Height - Width;
                int offsetY = PosY - PosX;
                for (int remaining = Size; remaining != 0; remaining--)
                {
                    DrawRectangleRoundSizeDouble(currentX, offsetY + currentX, currentWidth, heightDelta + currentWidth, RoundX, RoundY, Color);
                    currentWidth -= 2;
                    currentX++;
                }
            }

            DrawRectangleRound(PosX + Size, PosY + Size, Width - Size * 2, Height - Size * 2, RoundX, RoundY, Color);
        }

        /// <summary>
        /// Fills margins of the given thicknesses along the edges of the whole surface, in surface
        /// coordinates rather than a box. Negative margins count as 0, and a surface with no width
        /// or height is left alone. If left plus right reaches the surface width, or top plus
        /// bottom reaches its height, no interior would remain and the whole surface is filled.
        /// </summary>
        public void DrawBorder(int Left, int Right, int Top, int Bottom, uint Color)
        {
            int myWidth = MyWidth;
            if (myWidth >= 1)
            {
                int myHeight = MyHeight;
                if (myHeight >= 1)
                {
                    if (Left < 0)
                    {
                        Left = 0;
                    }

                    if (Right < 0)
                    {
                        Right = 0;
                    }

                    if (Top < 0)
                    {
                        Top = 0;
                    }

                    if (Bottom < 0)
                    {
                        Bottom = 0;
                    }

                    if (Left + Right < myWidth && Top + Bottom < myHeight)
                    {
                        // The left band is drawn only when it reaches past MyBeginX; for example,
                        // MyBeginX 4 with Left 3 skips it. Side bands cover only the rows between
                        // the top and bottom margins, because the top and bottom bands span the
                        // full width and supply the corners.
                        if (Left > MyBeginX)
                        {
                            if (Left == 1)
                            {
                                DrawLineY(0, Top, myHeight - Top - Bottom, Color);
                            }
                            else
                            {
                                FillRectangle(0, Top, Left, myHeight - Top - Bottom, Color);
                            }
                        }

                        myWidth = MyWidth;
                        // The right band is drawn only when it reaches left of MyMaxX, that is
                        // when Right exceeds MyWidth - MyMaxX. Example: MyWidth 100 and MyMaxX 98
                        // need Right of at least 3, which puts column 97 inside the window.
                        if (Right > myWidth - MyMaxX)
                        {
                            if (Right == 1)
                            {
                                DrawLineY(myWidth - 1, Top, MyHeight - Top - Bottom, Color);
                            }
                            else
                            {
                                FillRectangle(myWidth - Right, Top, Right, MyHeight - Top - Bottom, Color);
                            }
                        }

                        // Top and bottom bands span the full surface width and use the same reach
                        // test, against MyBeginY and against MyHeight - MyMaxY.
                        if (Top > MyBeginY)
                        {
                            if (Top == 1)
                            {
                                DrawLineX(0, 0, MyWidth, Color);
                            }
                            else
                            {
                                FillRectangle(0, 0, MyWidth, Top, Color);
                            }
                        }

                        myHeight = MyHeight;
                        if (Bottom > myHeight - MyMaxY)
                        {
                            if (Bottom == 1)
                            {
                                DrawLineX(0, myHeight - 1, MyWidth, Color);
                            }
                            else
                            {
                                FillRectangle(0, myHeight - Bottom, MyWidth, Bottom, Color);
                            }
                        }
                    }
                    else
                    {
                        FillRectangle(0, 0, myWidth, myHeight, Color);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a two-tone one-pixel outline: ColorA on the left and top edges, ColorB on the
        /// right and bottom. Every edge runs its full length and the rows are drawn after the
        /// columns, so the rows win the corners. As a result, top-right ends as ColorA and
        /// bottom-left as ColorB.
        /// </summary>
        public void DrawBorderLine(int PosX, int PosY, int Width, int Height, uint ColorA, uint ColorB)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                DrawLineYIntern(PosX, PosY, Height, ColorA);
                DrawLineYIntern(Width + PosX - 1, PosY, Height, ColorB);
                DrawLineXIntern(PosX, PosY, Width, ColorA);
                DrawLineXIntern(PosX, Height + PosY - 1, Width, ColorB);
            }
        }

        /// <summary>
        /// Draws each side as a band of its own thickness inside the box: 1 gives a line, more
        /// gives a filled band, and 0 or less skips that side. Each band spans the full length of
        /// its side, so two drawn sides both write their shared corner.
        /// </summary>
        public void DrawBorderLine(int PosX, int PosY, int Width, int Height, int Left, int Right, int Top, int Bottom, uint Color)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                if (Left > 0)
                {
                    if (Left == 1)
                    {
                        DrawLineYIntern(PosX, PosY, Height, Color);
                    }
                    else
                    {
                        FillRectangleIntern(PosX, PosY, Left, Height, Color);
                    }
                }

                if (Right > 0)
                {
                    if (Right == 1)
                    {
                        DrawLineYIntern(Width + PosX - 1, PosY, Height, Color);
                    }
                    else
                    {
                        // The right band starts Right pixels before the box's right edge; for
                        // example, PosX 10, Width 20 and Right 3 cover x 27..29.
                        FillRectangleIntern(PosX - Right + Width, PosY, Right, Height, Color);
                    }
                }

                if (Top > 0)
                {
                    if (Top == 1)
                    {
                        DrawLineXIntern(PosX, PosY, Width, Color);
                    }
                    else
                    {
                        FillRectangleIntern(PosX, PosY, Width, Top, Color);
                    }
                }

                if (Bottom > 0)
                {
                    if (Bottom == 1)
                    {
                        DrawLineXIntern(PosX, Height + PosY - 1, Width, Color);
                    }
                    else
                    {
                        FillRectangleIntern(PosX, PosY - Bottom + Height, Width, Bottom, Color);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the chosen sides of the box with one common thickness, Size, which must be at
        /// least 1. The MarshalAs attributes make each flag a one-byte boolean when the method is
        /// reached through interop.
        /// </summary>
        public void DrawBorderLine([MarshalAs(UnmanagedType.U1)] bool Left, [MarshalAs(UnmanagedType.U1)] bool Right, [MarshalAs(UnmanagedType.U1)] bool Top, [MarshalAs(UnmanagedType.U1)] bool Bottom, int PosX, int PosY, int Width, int Height, int Size, uint Color)
        {
            if (Width >= 1 && Height >= 1 && Size >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
            {
                // Thickness 1 uses single lines. Larger sizes fill bands Size pixels deep that
                // span the full side, so adjacent chosen sides overlap at the corners.
                if (Size == 1)
                {
                    if (Left)
                    {
                        DrawLineYIntern(PosX, PosY, Height, Color);
                    }

                    if (Right)
                    {
                        DrawLineYIntern(Width + PosX - 1, PosY, Height, Color);
                    }

                    if (Top)
                    {
                        DrawLineXIntern(PosX, PosY, Width, Color);
                    }

                    if (Bottom)
                    {
                        DrawLineXIntern(PosX, Height + PosY - 1, Width, Color);
                    }

                    return;
                }

                if (Left)
                {
                    FillRectangleIntern(PosX, PosY, Size, Height, Color);
                }

                if (Right)
                {
                    FillRectangleIntern(PosX - Size + Width, PosY, Size, Height, Color);
                }

                if (Top)
                {
                    FillRectangleIntern(PosX, PosY, Width, Size, Color);
                }

                if (Bottom)
                {
                    FillRectangleIntern(PosX, PosY - Size + Height, Width, Size, Color);
                }
            }
        }

        /// <summary>
        /// Recolors one clipped row of pixels by table lookup instead of writing a fixed color.
        /// Each pixel's first three bytes are averaged: above 127 the Dark table maps all three,
        /// otherwise the Light table, so bright and dark pixels are remapped differently. Both
        /// tables are indexed by a byte value and so must hold 256 entries. A null item or null
        /// table skips the call.
        /// </summary>
        public unsafe void DrawLineXItemColor(int PosX, int PosY, int Width, EvreRaItemColor Light, EvreRaItemColor Dark)
        {
            if (Width >= 1 && Light != null)
            {
                byte* lightTable = Light.pMem;
                if (lightTable != null && Dark != null)
                {
                    byte* darkTable = Dark.pMem;
                    if (darkTable != null && PosY >= MyBeginY && PosY < MyMaxY)
                    {
                        int maxX = MyMaxX;
                        if (PosX < maxX)
                        {
                            int beginX = MyBeginX;
                            if (Width + PosX > beginX)
                            {
                                // The row must lie in [MyBeginY, MyMaxY), and the span is cut to
                                // [MyBeginX, MyMaxX). Example: PosX -3 with Width 10 and MyBeginX
                                // 0 gives x 0..6.
                                int endX = Width + PosX;
                                if (PosX < beginX)
                                {
                                    PosX = beginX;
                                }

                                if (endX > maxX)
                                {
                                    endX = maxX;
                                }

                                // pMem is read as bytes here: pixel (x, y) starts at byte (x + y *
                                // MyMemWidth) * 4, with blue, green, red and alpha in bytes 0 to 3
                                // as this code reads them.
                                byte* ptr = (byte*)((long)pMem + PosX * 4 + MyMemWidth * PosY * 4);
                                byte* end = ptr + (endX - PosX) * 4;
                                while (ptr < end)
                                {
                                    byte blue = ptr[0];
                                    byte green = ptr[1];
                                    byte red = ptr[2];
                                    // Example: blue 200, green 180, red 160 averages 180 and goes
                                    // through the Dark table; blue 100, green 120, red 140
                                    // averages 120 and takes the Light table.
                                    if ((blue + green + red) / 3 > 127)
                                    {
                                        ptr[0] = darkTable[blue];
                                        ptr[1] = darkTable[green];
                                        ptr[2] = darkTable[red];
                                    }
                                    else
                                    {
                                        ptr[0] = lightTable[blue];
                                        ptr[1] = lightTable[green];
                                        ptr[2] = lightTable[red];
                                    }

                                    // Alpha is set to 255 on every pixel touched.
                                    ptr[3] = byte.MaxValue;
                                    ptr += 4;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-table form: each channel of each pixel in the clipped row goes through the same
        /// table with no brightness test, and alpha is set to 255.
        /// </summary>
        public unsafe void DrawLineXItemColor(int PosX, int PosY, int Width, EvreRaItemColor ItemColor)
        {
            if (Width >= 1 && ItemColor != null)
            {
                byte* table = ItemColor.pMem;
                if (table != null && PosY >= MyBeginY && PosY < MyMaxY)
                {
                    int maxX = MyMaxX;
                    if (PosX < maxX)
                    {
                        int beginX = MyBeginX;
                        if (Width + PosX > beginX)
                        {
                            int endX = Width + PosX;
                            if (PosX < beginX)
                            {
                                PosX = beginX;
                            }

                            if (endX > maxX)
                            {
                                endX = maxX;
                            }

                            byte* ptr = (byte*)((long)pMem + PosX * 4 + MyMemWidth * PosY * 4);
                            byte* end = ptr + (endX - PosX) * 4;
                            while (ptr < end)
                            {
                                ptr[0] = table[ptr[0]];
                                ptr[1] = table[ptr[1]];
                                ptr[2] = table[ptr[2]];
                                ptr[3] = byte.MaxValue;
                                ptr += 4;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blends one clipped row toward a constant level per channel, using Light for dark pixels
        /// and Dark for bright ones, by the same average-over-127 test. Each channel becomes c *
        /// (255 - Alpha) / 255 + Alpha * level / 255, with the constant part computed once before
        /// the loop. Alpha 0 leaves the color bytes unchanged but still sets alpha to 255.
        /// </summary>
        public unsafe void DrawLineXGridAlpha(int PosX, int PosY, int Width, byte Alpha, byte Light, byte Dark)
        {
            if (Width >= 1 && PosY >= MyBeginY && PosY < MyMaxY)
            {
                int maxX = MyMaxX;
                if (PosX < maxX)
                {
                    int beginX = MyBeginX;
                    if (Width + PosX > beginX)
                    {
                        int endX = Width + PosX;
                        if (PosX < beginX)
                        {
                            PosX = beginX;
                        }

                        if (endX > maxX)
                        {
                            endX = maxX;
                        }

                        byte* ptr = (byte*)((long)pMem + PosX * 4 + MyMemWidth * PosY * 4);
                        byte* end = ptr + (endX - PosX) * 4;
                        // Example: Alpha 128, Light 255, Dark 0 give lightValue 128, darkValue 0
                        // and inverse 127. A black pixel then becomes 0 + 128 = 128 per channel,
                        // and a white one becomes 255 * 127 / 255 + 0 = 127.
                        byte lightValue = (byte)(Alpha * Light / 255);
                        byte darkValue = (byte)(Alpha * Dark / 255);
                        uint inverse = 255u - Alpha;
                        while (ptr < end)
                        {
                            byte blue = ptr[0];
                            byte green = ptr[1];
                            byte red = ptr[2];
                            if ((blue + green + red) / 3 > 127)
                            {
                                ptr[0] = (byte)(blue * inverse / 255u + darkValue);
                                ptr[1] = (byte)(green * inverse / 255u + darkValue);
                                ptr[2] = (byte)(red * inverse / 255u + darkValue);
                            }
                            else
                            {
                                ptr[0] = (byte)(blue * inverse / 255u + lightValue);
                                ptr[1] = (byte)(green * inverse / 255u + lightValue);
                                ptr[2] = (byte)(red * inverse / 255u + lightValue);
                            }

                            ptr[3] = byte.MaxValue;
                            ptr += 4;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the two-table DrawLineXItemColor, but each EvreRaAlphaColor supplies a
        /// separate table per channel through pRed, pGreen and pBlue, so the mapping can differ per
        /// channel. Only pMem of each item is null-checked before the channel tables are read.
        /// </summary>
        public unsafe void DrawLineXAlphaColor(int PosX, int PosY, int Width, EvreRaAlphaColor Light, EvreRaAlphaColor Dark)
        {
            if (Width >= 1 && Light != null && Light.pMem != null && Dark != null && Dark.pMem != null && PosY >= MyBeginY && PosY < MyMaxY)
            {
                int maxX = MyMaxX;
                if (PosX < maxX)
                {
                    int beginX = MyBeginX;
                    if (Width + PosX > beginX)
                    {
                        int endX = Width + PosX;
                        if (PosX < beginX)
                        {
                            PosX = beginX;
                        }

                        if (endX > maxX)
                        {
                            endX = maxX;
                        }

                        byte* ptr = (byte*)((long)pMem + PosX * 4 + MyMemWidth * PosY * 4);
                        byte* end = ptr + (endX - PosX) * 4;
                        byte* lightRed = Light.pRed;
                        byte* lightGreen = Light.pGreen;
                        byte* lightBlue = Light.pBlue;
                        byte* darkRed = Dark.pRed;
                        byte* darkGreen = Dark.pGreen;
                        byte* darkBlue = Dark.pBlue;
                        while (ptr < end)
                        {
                            byte blue = ptr[0];
                            byte green = ptr[1];
                            byte red = ptr[2];
                            if ((blue + green + red) / 3 > 127)
                            {
                                ptr[0] = darkBlue[blue];
                                ptr[1] = darkGreen[green];
                                ptr[2] = darkRed[red];
                            }
                            else
                            {
                                ptr[0] = lightBlue[blue];
                                ptr[1] = lightGreen[green];
                                ptr[2] = lightRed[red];
                            }

                            ptr[3] = byte.MaxValue;
                            ptr += 4;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes Color to a vertical run of pixels clipped to the window; if the column is outside
        /// [MyBeginX, MyMaxX), nothing is drawn. Here pMem is stepped as uint, one element per
        /// pixel, so each row advance adds MyMemWidth elements.
        /// </summary>
        public unsafe void DrawLineY(int PosX, int PosY, int Height, uint Color)
        {
            if (Height >= 1 && PosX >= MyBeginX && PosX < MyMaxX)
            {
                int maxY = MyMaxY;
                if (PosY < maxY)
                {
                    int beginY = MyBeginY;
                    if (Height + PosY > beginY)
                    {
                        // Example: PosY -5, Height 10, MyBeginY 0 and MyMaxY 100 write rows 0..4.
                        int endY = Height + PosY;
                        if (PosY < beginY)
                        {
                            PosY = beginY;
                        }

                        if (endY > maxY)
                        {
                            endY = maxY;
                        }

                        // The stride is held as a long, so PosY * memWidth and the end-pointer
                        // offset are computed in 64 bits.
                        long memWidth = MyMemWidth;
                        uint* ptr = pMem + (PosY * memWidth + PosX);
                        uint* end = ptr + (endY - PosY) * memWidth;
                        while (ptr < end)
                        {
                            *ptr = Color;
                            ptr += memWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column form of the two-table DrawLineXItemColor: the same brightness test and tables,
        /// stepping MyMemWidth * 4 bytes per row. Unlike the row form, it leaves byte 3 of each
        /// pixel as it was.
        /// </summary>
        public unsafe void DrawLineYItemColor(int PosX, int PosY, int Height, EvreRaItemColor Light, EvreRaItemColor Dark)
        {
            if (Height >= 1 && Light != null)
            {
                byte* lightTable = Light.pMem;
                if (lightTable != null && Dark != null)
                {
                    byte* darkTable = Dark.pMem;
                    if (darkTable != null && PosX >= MyBeginX && PosX < MyMaxX)
                    {
                        int maxY = MyMaxY;
                        if (PosY < maxY)
                        {
                            int beginY = MyBeginY;
                            if (Height + PosY > beginY)
                            {
                                int endY = Height + PosY;
                                if (PosY < beginY)
                                {
                                    PosY = beginY;
                                }

                                if (endY > maxY)
                                {
                                    endY = maxY;
                                }

                                long memWidth = MyMemWidth;
                                long rowBytes = memWidth * 4;
                                byte* ptr = (byte*)((long)pMem + PosX * 4 + PosY * memWidth * 4);
                                byte* end = ptr + (endY - PosY) * rowBytes;
                                while (ptr < end)
                                {
                                    byte blue = ptr[0];
                                    byte green = ptr[1];
                                    byte red = ptr[2];
                                    if ((blue + green + red) / 3 > 127)
                                    {
                                        ptr[0] = darkTable[blue];
                                        ptr[1] = darkTable[green];
                                        ptr[2] = darkTable[red];
                                    }
                                    else
                                    {
                                        ptr[0] = lightTable[blue];
                                        ptr[1] = lightTable[green];
                                        ptr[2] = lightTable[red];
                                    }

                                    ptr += rowBytes;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column form of the single-table DrawLineXItemColor; each channel goes through the one
        /// table and alpha is set to 255, stepping one row of bytes per pixel.
        /// </summary>
        public unsafe void DrawLineYItemColor(int PosX, int PosY, int Height, EvreRaItemColor ItemColor)
        {
            if (Height >= 1 && ItemColor != null)
            {
                byte* table = ItemColor.pMem;
                if (table != null && PosX >= MyBeginX && PosX < MyMaxX)
                {
                    int maxY = MyMaxY;
                    if (PosY < maxY)
                    {
                        int beginY = MyBeginY;
                        if (Height + PosY > beginY)
                        {
                            int endY = Height + PosY;
                            if (PosY < beginY)
                            {
                                PosY = beginY;
                            }

                            if (endY > maxY)
                            {
                                endY = maxY;
                            }

                            long memWidth = MyMemWidth;
                            long rowBytes = memWidth * 4;
                            byte* ptr = (byte*)((long)pMem + PosX * 4 + PosY * memWidth * 4);
                            byte* end = ptr + (endY - PosY) * rowBytes;
                            while (ptr < end)
                            {
                                ptr[0] = table[ptr[0]];
                                ptr[1] = table[ptr[1]];
                                ptr[2] = table[ptr[2]];
                                ptr[3] = byte.MaxValue;
                                ptr += rowBytes;
                            }
                        }
                    }
                }
            }
        }
    }
}
