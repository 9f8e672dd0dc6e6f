/*
 * Draws a source image rotated by Angle into this surface's pixel buffer, computes the area such a
 * draw touches, and counts pixels where an image differs from the surface. All members here share
 * the surface state pMem, MyMemWidth and the clip window MyBeginX/MyBeginY (inclusive) to
 * MyMaxX/MyMaxY (exclusive). Each draw method first checks that the image and its pixel memory
 * exist. It then works out an affected rectangle, rejects it if it misses the window, and clamps
 * it to the window. Finally it wraps the buffer and the clamped bounds in an EvreRaClip and hands
 * the pixel work to an EvreRaImageRotation routine (Over, Inside, Transparent, each in Quality and
 * Fast form). AR variants size the affected area with GetRotationRect. The other variants grow the
 * destination box by a margin and pass GetRotationSize output to the drawing routine.
 */
using System;
using System.Drawing;

namespace EvreRa
{
    public unsafe partial class EvreRaSurface : IDisposable
    {
        /// <summary>
        /// Reports the surface area a rotated AR draw would cover, without drawing.
        /// GetRotationRect's box is intersected with the clip window, so the result never leaves
        /// MyBeginX..MyMaxX or MyBeginY..MyMaxY. A null image, an image with null pMem, or a box
        /// wholly outside the window yields an empty Rectangle (0,0,0,0).
        /// </summary>
        public Rectangle GetImageRotationRectAR(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                int iWidth = Image.MyWidth;
                int iHeight = Image.MyHeight;
                // Centers here are plain half sizes, so a 100-wide box and a 64-wide image give 50
                // and 32. The draw calls instead pass (size-1)*0.5f.
                Rectangle rct = EvreRaImageRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, iWidth * 0.5f, iHeight * 0.5f, iWidth, iHeight, Angle);
                // Overlap is tested on half-open ranges. A box whose Right equals MyBeginX covers
                // no window pixel and is rejected, as is one whose X equals MyMaxX.
                if (rct.X < MyMaxX && rct.Right > MyBeginX)
                {
                    if (rct.Y < MyMaxY && rct.Bottom > MyBeginY)
                    {
                        int pRight, pBottom, pLeft, pTop, pX, pY, pMX, pMY;
                        pX = rct.X; pY = rct.Y; pRight = rct.Right; pBottom = rct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        // Because the overlap test passed, clamping keeps pRight > pX and pBottom
                        // > pY, so the returned width and height are positive. Example: X -10,
                        // Right 40, window 0..320 gives X 0 and width 40.
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        return new Rectangle(pX, pY, pRight - pX, pBottom - pY);
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Same result shape as GetImageRotationRectAR, but the area is the destination box itself
        /// grown by a margin instead of the rotated corners. Visibility is tested on
        /// PosX..PosX+Width and PosY..PosY+Height before the margin is added.
        /// </summary>
        public Rectangle GetImageRotationRect(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                if (PosX < MyMaxX && PosX + Width > MyBeginX)
                {
                    if (PosY < MyMaxY && PosY + Height > MyBeginY)
                    {
                        Rectangle pRct = new Rectangle();
                        // The margin per side is Width / (2*MyWidth) + 1 in integer division. With
                        // Width 200 and MyWidth 50, X becomes PosX - 3 and Width grows by 200/50 +
                        // 2 = 6. When the image is more than twice as wide as the box, the margin
                        // is just 1. A MyWidth or MyHeight of zero makes these divisions throw
                        // DivideByZeroException.
                        pRct.X = PosX - Width / (Image.MyWidth << 1) - 1;
                        pRct.Y = PosY - Height / (Image.MyHeight << 1) - 1;
                        pRct.Width = Width + Width / Image.MyWidth + 2;
                        pRct.Height = Height + Height / Image.MyHeight + 2;
                        int pX, pY, pRight, pBottom, pLeft, pTop, pMX, pMY;
                        // Only the copy in pX..pBottom is clamped; pRct keeps the grown, unclamped
                        // bounds.
                        pX = pRct.X; pY = pRct.Y; pRight = pRct.Right; pBottom = pRct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        return new Rectangle(pX, pY, pRight - pX, pBottom - pY);
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Rotated draw through DrawImageOver, with the affected area taken from GetRotationRect.
        /// Only the clamped bounds go into the EvreRaClip. The returned rct is the unclamped box,
        /// so it may extend past the window. An empty Rectangle means nothing was drawn.
        /// </summary>
        public Rectangle DrawImageRotationQualityOverAR(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                int iWidth, iHeight;
                iWidth = Image.MyWidth; iHeight = Image.MyHeight;
                Rectangle rct = EvreRaImageRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, iWidth * 0.5f, iHeight * 0.5f, iWidth, iHeight, Angle);
                if (rct.X < MyMaxX && rct.Right > MyBeginX)
                {
                    if (rct.Y < MyMaxY && rct.Bottom > MyBeginY)
                    {
                        int pRight, pBottom, pLeft, pTop, pX, pY, pMX, pMY;
                        pX = rct.X; pY = rct.Y; pRight = rct.Right; pBottom = rct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        // The clip takes the clamped bounds, the surface buffer and its row stride
                        // in pixels, so the drawing routine receives the window limits together
                        // with the memory it writes to.
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        // Pivots are pixel-center positions: a 100-wide box turns about 49.5 and a
                        // 64-wide image about 31.5. In the AR variants the last size pair is the
                        // image's own size.
                        EvreRaImageRotation.DrawImageOver(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, sWidth, sHeight, Angle);
                        return rct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Non-AR counterpart of DrawImageRotationQualityOverAR. Visibility is judged on the
        /// unrotated box, the clip is the box grown by the margin used in GetImageRotationRect, and
        /// the return is that grown box pRct without clamping.
        /// </summary>
        public Rectangle DrawImageRotationQualityOver(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                if (PosX < MyMaxX && PosX + Width > MyBeginX)
                {
                    if (PosY < MyMaxY && PosY + Height > MyBeginY)
                    {
                        Rectangle pRct = new Rectangle();
                        // Same integer margin as GetImageRotationRect, so this method and that one
                        // agree on the area for equal arguments.
                        pRct.X = PosX - Width / (Image.MyWidth << 1) - 1;
                        pRct.Y = PosY - Height / (Image.MyHeight << 1) - 1;
                        pRct.Width = Width + Width / Image.MyWidth + 2;
                        pRct.Height = Height + Height / Image.MyHeight + 2;
                        int pX, pY, pRight, pBottom, pLeft, pTop, pMX, pMY;
                        pX = pRct.X; pY = pRct.Y; pRight = pRct.Right; pBottom = pRct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        // The image is measured about its own center at Angle. pSize then takes
                        // the place of the image size in the DrawImageOver call below.
                        Size pSize = EvreRaImageRotation.GetRotationSize(sWidth * 0.5f, sHeight * 0.5f, sWidth, sHeight, Angle);
                        // pSize does not alter the clip; the clip bounds stay the clamped grown
                        // box.
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        EvreRaImageRotation.DrawImageOver(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, pSize.Width, pSize.Height, Angle);
                        return pRct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Runs the same steps as DrawImageRotationQualityOverAR with DrawImageInside as the pixel
        /// routine. The returned rct and the empty cases are the same.
        /// </summary>
        public Rectangle DrawImageRotationQualityInsideAR(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                int iWidth, iHeight;
                iWidth = Image.MyWidth; iHeight = Image.MyHeight;
                Rectangle rct = EvreRaImageRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, iWidth * 0.5f, iHeight * 0.5f, iWidth, iHeight, Angle);
                if (rct.X < MyMaxX && rct.Right > MyBeginX)
                {
                    if (rct.Y < MyMaxY && rct.Bottom > MyBeginY)
                    {
                        int pRight, pBottom, pLeft, pTop, pX, pY, pMX, pMY;
                        pX = rct.X; pY = rct.Y; pRight = rct.Right; pBottom = rct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        // As in the other AR paths, the clip uses the clamped bounds while the
                        // unclamped rct is returned.
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        EvreRaImageRotation.DrawImageInside(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, sWidth, sHeight, Angle);
                        return rct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Runs the same steps as DrawImageRotationQualityOver, ending in DrawImageInside and
        /// returning the grown box pRct.
        /// </summary>
        public Rectangle DrawImageRotationQualityInside(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                if (PosX < MyMaxX && PosX + Width > MyBeginX)
                {
                    if (PosY < MyMaxY && PosY + Height > MyBeginY)
                    {
                        Rectangle pRct = new Rectangle();
                        pRct.X = PosX - Width / (Image.MyWidth << 1) - 1;
                        pRct.Y = PosY - Height / (Image.MyHeight << 1) - 1;
                        pRct.Width = Width + Width / Image.MyWidth + 2;
                        pRct.Height = Height + Height / Image.MyHeight + 2;
                        int pX, pY, pRight, pBottom, pLeft, pTop, pMX, pMY;
                        pX = pRct.X; pY = pRct.Y; pRight = pRct.Right; pBottom = pRct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        // pSize replaces sWidth and sHeight as the size pair given to
                        // DrawImageInside.
                        Size pSize = EvreRaImageRotation.GetRotationSize(sWidth * 0.5f, sHeight * 0.5f, sWidth, sHeight, Angle);
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        EvreRaImageRotation.DrawImageInside(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, pSize.Width, pSize.Height, Angle);
                        return pRct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// AR path ending in DrawImageTransparent. Color is not read here; it is only forwarded as
        /// the last argument.
        /// </summary>
        public Rectangle DrawImageRotationQualityTransparentAR(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle, uint Color)
        {
            if (Image != null && Image.pMem != null)
            {
                int iWidth, iHeight;
                iWidth = Image.MyWidth; iHeight = Image.MyHeight;
                Rectangle rct = EvreRaImageRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, iWidth * 0.5f, iHeight * 0.5f, iWidth, iHeight, Angle);
                if (rct.X < MyMaxX && rct.Right > MyBeginX)
                {
                    if (rct.Y < MyMaxY && rct.Bottom > MyBeginY)
                    {
                        int pRight, pBottom, pLeft, pTop, pX, pY, pMX, pMY;
                        pX = rct.X; pY = rct.Y; pRight = rct.Right; pBottom = rct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        // Color goes through unchanged; centers and size follow the other AR
                        // calls.
                        EvreRaImageRotation.DrawImageTransparent(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, sWidth, sHeight, Angle, Color);
                        return rct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Non-AR path ending in DrawImageTransparent, with Color forwarded unchanged.
        /// </summary>
        public Rectangle DrawImageRotationQualityTransparent(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle, uint Color)
        {
            if (Image != null && Image.pMem != null)
            {
                if (PosX < MyMaxX && PosX + Width > MyBeginX)
                {
                    if (PosY < MyMaxY && PosY + Height > MyBeginY)
                    {
                        Rectangle pRct = new Rectangle();
                        pRct.X = PosX - Width / (Image.MyWidth << 1) - 1;
                        pRct.Y = PosY - Height / (Image.MyHeight << 1) - 1;
                        pRct.Width = Width + Width / Image.MyWidth + 2;
                        pRct.Height = Height + Height / Image.MyHeight + 2;
                        int pX, pY, pRight, pBottom, pLeft, pTop, pMX, pMY;
                        pX = pRct.X; pY = pRct.Y; pRight = pRct.Right; pBottom = pRct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        // This size comes from Image.Width and Image.Height, whereas the Over and
                        // Inside non-AR variants use MyWidth and MyHeight. Whatever those
                        // properties return decides the size pair passed below.
                        Size pSize = EvreRaImageRotation.GetRotationSize(Image.Width * 0.5f, Image.Height * 0.5f, Image.Width, Image.Height, Angle);
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        // The pivot still uses MyWidth and MyHeight, while the size pair comes
                        // from pSize above.
                        EvreRaImageRotation.DrawImageTransparent(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, pSize.Width, pSize.Height, Angle, Color);
                        return pRct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Fast AR draw: identical clipping, pivots and returned rct to the Quality AR paths, with
        /// DrawImageFastOver doing the pixel work.
        /// </summary>
        public Rectangle DrawImageRotationFastOverAR(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                int iWidth, iHeight;
                iWidth = Image.MyWidth; iHeight = Image.MyHeight;
                Rectangle rct = EvreRaImageRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, iWidth * 0.5f, iHeight * 0.5f, iWidth, iHeight, Angle);
                if (rct.X < MyMaxX && rct.Right > MyBeginX)
                {
                    if (rct.Y < MyMaxY && rct.Bottom > MyBeginY)
                    {
                        int pRight, pBottom, pLeft, pTop, pX, pY, pMX, pMY;
                        pX = rct.X; pY = rct.Y; pRight = rct.Right; pBottom = rct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        // The Fast routine takes the same argument order as DrawImageOver, so the
                        // two are interchangeable at this call.
                        EvreRaImageRotation.DrawImageFastOver(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, sWidth, sHeight, Angle);
                        return rct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Fast non-AR draw. The grown-box margin and the GetRotationSize step match
        /// DrawImageRotationQualityOver, and the grown box pRct is returned.
        /// </summary>
        public Rectangle DrawImageRotationFastOver(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                if (PosX < MyMaxX && PosX + Width > MyBeginX)
                {
                    if (PosY < MyMaxY && PosY + Height > MyBeginY)
                    {
                        Rectangle pRct = new Rectangle();
                        pRct.X = PosX - Width / (Image.MyWidth << 1) - 1;
                        pRct.Y = PosY - Height / (Image.MyHeight << 1) - 1;
                        pRct.Width = Width + Width / Image.MyWidth + 2;
                        pRct.Height = Height + Height / Image.MyHeight + 2;
                        int pX, pY, pRight, pBottom, pLeft, pTop, pMX, pMY;
                        pX = pRct.X; pY = pRct.Y; pRight = pRct.Right; pBottom = pRct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        Size pSize = EvreRaImageRotation.GetRotationSize(sWidth * 0.5f, sHeight * 0.5f, sWidth, sHeight, Angle);
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        // The size pair is pSize from GetRotationSize on MyWidth and MyHeight.
                        EvreRaImageRotation.DrawImageFastOver(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, pSize.Width, pSize.Height, Angle);
                        return pRct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Fast AR draw through DrawImageFastInside, returning the unclamped rct or an empty
        /// Rectangle.
        /// </summary>
        public Rectangle DrawImageRotationFastInsideAR(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                int iWidth, iHeight;
                iWidth = Image.MyWidth; iHeight = Image.MyHeight;
                Rectangle rct = EvreRaImageRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, iWidth * 0.5f, iHeight * 0.5f, iWidth, iHeight, Angle);
                if (rct.X < MyMaxX && rct.Right > MyBeginX)
                {
                    if (rct.Y < MyMaxY && rct.Bottom > MyBeginY)
                    {
                        int pRight, pBottom, pLeft, pTop, pX, pY, pMX, pMY;
                        pX = rct.X; pY = rct.Y; pRight = rct.Right; pBottom = rct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        // The image size itself is passed as the size pair, as in every AR
                        // variant.
                        EvreRaImageRotation.DrawImageFastInside(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, sWidth, sHeight, Angle);
                        return rct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Fast non-AR draw through DrawImageFastInside, returning the grown box.
        /// </summary>
        public Rectangle DrawImageRotationFastInside(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle)
        {
            if (Image != null && Image.pMem != null)
            {
                if (PosX < MyMaxX && PosX + Width > MyBeginX)
                {
                    if (PosY < MyMaxY && PosY + Height > MyBeginY)
                    {
                        Rectangle pRct = new Rectangle();
                        pRct.X = PosX - Width / (Image.MyWidth << 1) - 1;
                        pRct.Y = PosY - Height / (Image.MyHeight << 1) - 1;
                        pRct.Width = Width + Width / Image.MyWidth + 2;
                        pRct.Height = Height + Height / Image.MyHeight + 2;
                        int pX, pY, pRight, pBottom, pLeft, pTop, pMX, pMY;
                        pX = pRct.X; pY = pRct.Y; pRight = pRct.Right; pBottom = pRct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        Size pSize = EvreRaImageRotation.GetRotationSize(sWidth * 0.5f, sHeight * 0.5f, sWidth, sHeight, Angle);
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        // The pivot comes from the image size, while the size pair comes from
                        // pSize.
                        EvreRaImageRotation.DrawImageFastInside(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, pSize.Width, pSize.Height, Angle);
                        return pRct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Fast AR draw through DrawImageFastTransparent, with Color forwarded unchanged.
        /// </summary>
        public Rectangle DrawImageRotationFastTransparentAR(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle, uint Color)
        {
            if (Image != null && Image.pMem != null)
            {
                int iWidth, iHeight;
                iWidth = Image.MyWidth; iHeight = Image.MyHeight;
                Rectangle rct = EvreRaImageRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, iWidth * 0.5f, iHeight * 0.5f, iWidth, iHeight, Angle);
                if (rct.X < MyMaxX && rct.Right > MyBeginX)
                {
                    if (rct.Y < MyMaxY && rct.Bottom > MyBeginY)
                    {
                        int pRight, pBottom, pLeft, pTop, pX, pY, pMX, pMY;
                        pX = rct.X; pY = rct.Y; pRight = rct.Right; pBottom = rct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        // The call matches the Quality transparent AR one apart from the routine
                        // name.
                        EvreRaImageRotation.DrawImageFastTransparent(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, sWidth, sHeight, Angle, Color);
                        return rct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Fast non-AR transparent draw, returning the grown box pRct.
        /// </summary>
        public Rectangle DrawImageRotationFastTransparent(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle, uint Color)
        {
            if (Image != null && Image.pMem != null)
            {
                if (PosX < MyMaxX && PosX + Width > MyBeginX)
                {
                    if (PosY < MyMaxY && PosY + Height > MyBeginY)
                    {
                        Rectangle pRct = new Rectangle();
                        pRct.X = PosX - Width / (Image.MyWidth << 1) - 1;
                        pRct.Y = PosY - Height / (Image.MyHeight << 1) - 1;
                        pRct.Width = Width + Width / Image.MyWidth + 2;
                        pRct.Height = Height + Height / Image.MyHeight + 2;
                        int pX, pY, pRight, pBottom, pLeft, pTop, pMX, pMY;
                        pX = pRct.X; pY = pRct.Y; pRight = pRct.Right; pBottom = pRct.Bottom; pLeft = MyBeginX; pTop = MyBeginY; pMX = MyMaxX; pMY = MyMaxY;
                        if (pX < pLeft) pX = pLeft;
                        if (pRight > pMX) pRight = pMX;
                        if (pY < pTop) pY = pTop;
                        if (pBottom > pMY) pBottom = pMY;
                        // As in the Quality transparent variant, this size is taken from
                        // Image.Width and Image.Height rather than MyWidth and MyHeight.
                        Size pSize = EvreRaImageRotation.GetRotationSize(Image.Width * 0.5f, Image.Height * 0.5f, Image.Width, Image.Height, Angle);
                        EvreRaClip oClip = new EvreRaClip(pMem, MyMemWidth, pX, pRight, pY, pBottom);
                        int sHeight = Image.MyHeight; int sWidth = Image.MyWidth;
                        EvreRaImageRotation.DrawImageFastTransparent(oClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Image, (sWidth - 1) * 0.5f, (sHeight - 1) * 0.5f, pSize.Width, pSize.Height, Angle, Color);
                        return pRct;
                    }
                    else return new Rectangle();
                }
                else return new Rectangle();
            }
            else return new Rectangle();
        }

        /// <summary>
        /// Places the image with its top-left at PosX,PosY and counts surface pixels inside the
        /// window whose 32-bit value differs from the image pixel over them. Any differing byte
        /// counts. The result is 0 for a null image, null pixel memory or no overlap, just as for a
        /// perfect match.
        /// </summary>
        public int EqualImage(EvreRaImage Image, int PosX, int PosY)
        {
            if (Image != null)
            {
                uint* iMem = Image.pMem;
                if (iMem != null)
                {
                    if (PosX < MyMaxX)
                    {
                        // pRight and pBottom are exclusive ends, so an image whose right edge
                        // lands exactly on MyBeginX is treated as not overlapping.
                        int pRight = PosX + Image.MyWidth;
                        if (pRight > MyBeginX)
                        {
                            if (PosY < MyMaxY)
                            {
                                int pBottom = PosY + Image.MyHeight;
                                if (pBottom > MyBeginY)
                                {
                                    // The compared area is clamped to the window. For example, a
                                    // 10-wide image at PosX -3 with MyBeginX 0 gives pX 0 and pMX
                                    // 7, which compares image columns 3..9.
                                    int pX = PosX; int pMX = pRight; int pY = PosY; int pMY = pBottom;
                                    // The two ifs on this line are independent and both run; the
                                    // same holds for the next line.
                                    if (PosX < MyBeginX) pX = MyBeginX; if (pMX > MyMaxX) pMX = MyMaxX;
                                    if (PosY < MyBeginY) pY = MyBeginY; if (pMY > MyMaxY) pMY = MyMaxY;
                                    uint* pMem, pImageMem;
                                    long SurfaceWidth, ImageWidth;
                                    // The local pMem shadows the field, hence this.pMem. Strides
                                    // are held as long so that row offsets like j*SurfaceWidth*4
                                    // are computed in 64-bit.
                                    pMem = this.pMem; SurfaceWidth = MyMemWidth; pImageMem = iMem; ImageWidth = Image.MyMemWidth;
                                    // Surface coordinates map to image coordinates by subtracting
                                    // the position: image row is j - PosY and image column is i -
                                    // PosX.
                                    long i; int offsetX = -PosX, offsetY = -PosY;
                                    int k = 0;
                                    uint* pImagePtr, pPtr;
                                    for (long j = pY, yy; j < pMY; j++)
                                    {
                                        yy = j + offsetY;
                                        // Byte address of surface row j: the base plus j times the
                                        // stride times 4, because each pixel is 4 bytes and
                                        // MyMemWidth counts pixels.
                                        pPtr = (uint*)(j * SurfaceWidth * 4 + (long)pMem);
                                        // Since pY is at least PosY and pMY at most PosY +
                                        // MyHeight, yy stays within 0..MyHeight-1, so the row read
                                        // falls inside the image.
                                        pImagePtr = (uint*)(yy * ImageWidth * 4 + (long)pImageMem);
                                        for (i = pX; i < pMX; i++)
                                        {
                                            // Both pixels are read as int and compared bit for
                                            // bit, with alpha included. Two colors that differ
                                            // only in alpha still count.
                                            if (*((int*)((i + offsetX) * 4 + (long)pImagePtr)) != *((int*)(i * 4 + (long)pPtr)))
                                            {
                                                k++;
                                            }
                                        }
                                    }
                                    // k is at most (pMX-pX)*(pMY-pY), the size of the clamped
                                    // area.
                                    return k;
                                }
                                else return 0;
                            }
                            else return 0;
                        }
                        else return 0;
                    }
                    else return 0;
                }
                else return 0;
            }
            else return 0;
        }
    }
}
