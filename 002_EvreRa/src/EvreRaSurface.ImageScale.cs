/*
 * Draws EvreRaImage pixel buffers onto this surface's 32-bit pixel memory with scaling: stretched
 * into a rectangle, stretched over the whole surface, enlarged by a whole-number factor, or drawn
 * through a mask. Most methods follow the same path. They return early on a null image or buffer
 * and on empty sizes, and reject a target lying wholly outside the visible area MyBeginX..MyMaxX
 * by MyBeginY..MyMaxY. They then intersect the target with that area, wrap the result with the
 * surface memory and row width in an EvreRaClip, and pass the clip, the unclipped target and a
 * source rectangle to EvreRaStretch or EvreRaExpanded. DrawImageHighFast runs its own
 * nearest-pixel loop instead. The methods only read the surface fields and keep nothing between
 * calls.
 */
using System;

namespace EvreRa
{
    public unsafe partial class EvreRaSurface : IDisposable
    {
        #region DrawImageQuality
        /// <summary>
        /// Stretches the whole image into the rectangle at PosX, PosY with Width by Height, clipped
        /// to the surface's visible area. Any mode other than EvreRaMode.Other takes the RGB path;
        /// only Other takes the ARGB path.
        /// </summary>
        public unsafe void DrawImageQuality(EvreRaMode DrawMode, int PosX, int PosY, int Width, int Height, EvreRaImage Image)
        {
            // The image object and its pixel buffer must both exist; if either is missing the call
            // returns without drawing anything.
            if (Image != null)
            if (Image.pMem != null)
            {
            // A zero or negative width or height draws nothing. This also guarantees that the end
            // coordinates x2 and y2 computed below lie right of and below PosX and PosY.
            if (Width >= 1 && Height >= 1)
            {
                int MaxX = MyMaxX;
                // These four tests reject a target lying wholly right of, left of, below or above
                // the visible area. MyMaxX and MyMaxY act as exclusive ends, since a target
                // starting exactly at MaxX is rejected. Example: with a visible area 0..640, PosX
                // -20 and Width 100, the right end 80 is past 0, so drawing goes on.
                if (PosX < MaxX)
                {
                    int BeginX = MyBeginX;
                    if (Width + PosX > BeginX)
                    {
                        int MaxY = MyMaxY;
                        if (PosY < MaxY)
                        {
                            int BeginY = MyBeginY;
                            if (Height + PosY > BeginY)
                            {
                                // Intersect the target with the visible area: x1 and y1 take the
                                // larger start, x2 and y2 the smaller end. In the example above x1
                                // becomes 0 and x2 stays 80.
                                int x1 = PosX;
                                int x2 = Width + PosX;
                                int y1 = PosY;
                                int y2 = Height + PosY;
                                if (PosX < BeginX)
                                    x1 = BeginX;
                                if (x2 > MaxX)
                                    x2 = MaxX;
                                if (PosY < BeginY)
                                    y1 = BeginY;
                                if (y2 > MaxY)
                                    y2 = MaxY;
                                if (DrawMode != EvreRaMode.Other)
                                {
                                    // The clip carries only the intersected area, while the
                                    // stretcher still gets the full PosX, PosY, Width and Height.
                                    // It therefore receives both the target size to scale to and
                                    // the area it may write, separately. The source is the whole
                                    // image, from 0,0 over MyWidth by MyHeight.
                                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                    EvreRaStretch.DrawImageRGB(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                                }
                                else
                                {
                                    // Same clip and arguments as the other branch; only the
                                    // routine differs, and this branch is taken for
                                    // EvreRaMode.Other alone.
                                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                    EvreRaStretch.DrawImageARGB(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                                }
                            }
                        }
                    }
                }
            }
            }
        }
        /// <summary>
        /// Stretches the whole image over the surface from 0,0 to MyMaxX by MyMaxY, with the mode
        /// choosing the RGB or ARGB routine exactly as in the overload above. There is no size or
        /// placement test, since the target is the surface itself.
        /// </summary>
        public unsafe void DrawImageQuality(EvreRaMode DrawMode, EvreRaImage Image)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
                if (DrawMode != EvreRaMode.Other)
                {
                    int MaxY = MyMaxY;
                    int MaxX = MyMaxX;
                    // The clip is the visible area as it stands. The target rectangle is anchored
                    // at the origin rather than at MyBeginX, MyBeginY, and its size is taken from
                    // the end coordinates MaxX and MaxY.
                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, MyBeginX, MaxX, MyBeginY, MaxY);
                    EvreRaStretch.DrawImageRGB(Clip, 0, 0, MaxX, MaxY, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                }
                else
                {
                    int MaxY = MyMaxY;
                    int MaxX = MyMaxX;
                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, MyBeginX, MaxX, MyBeginY, MaxY);
                    EvreRaStretch.DrawImageARGB(Clip, 0, 0, MaxX, MaxY, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                }
            }
        }
        #endregion
        #region DrawImageQualityTransparent
        /// <summary>
        /// Stretches the whole image into PosX, PosY, Width by Height through
        /// DrawImageTransparentARGB, which also receives Color. The null, size and placement tests
        /// and the clipping follow the same steps as DrawImageQuality; there is no mode choice.
        /// </summary>
        public unsafe void DrawImageQualityTransparent(int PosX, int PosY, int Width, int Height, EvreRaImage Image, uint Color)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
            if (Width >= 1 && Height >= 1)
            {
                int MaxX = MyMaxX;
                if (PosX < MaxX)
                {
                    int BeginX = MyBeginX;
                    if (Width + PosX > BeginX)
                    {
                        int MaxY = MyMaxY;
                        if (PosY < MaxY)
                        {
                            int BeginY = MyBeginY;
                            if (Height + PosY > BeginY)
                            {
                                int x1 = PosX;
                                int x2 = Width + PosX;
                                int y1 = PosY;
                                int y2 = Height + PosY;
                                if (PosX < BeginX)
                                    x1 = BeginX;
                                if (x2 > MaxX)
                                    x2 = MaxX;
                                if (PosY < BeginY)
                                    y1 = BeginY;
                                if (y2 > MaxY)
                                    y2 = MaxY;
                                // Color is not read by this method; it is handed on unchanged with
                                // the clip, the unclipped target and the whole image as source.
                                EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                EvreRaStretch.DrawImageTransparentARGB(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight, Color);
                            }
                        }
                    }
                }
            }
            }
        }
        /// <summary>
        /// Stretches the whole image over the whole surface with the transparent-color routine,
        /// clipped to the visible area.
        /// </summary>
        public unsafe void DrawImageQualityTransparent(EvreRaImage Image, uint Color)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
                uint* Pix = this.pMem;
                // Like DrawImageHighFast, this overload also returns when the surface itself has
                // no pixel memory.
                if (Pix != null)
                {
                    EvreRaClip Clip = new EvreRaClip(Pix, this.MyMemWidth, MyBeginX, MyMaxX, MyBeginY, MyMaxY);
                    // The target here is MyWidth by MyHeight from the origin, where the
                    // whole-surface DrawImageQuality uses MyMaxX by MyMaxY.
                    EvreRaStretch.DrawImageTransparentARGB(Clip, 0, 0, MyWidth, MyHeight, Image, 0, 0, Image.MyWidth, Image.MyHeight, Color);
                }
            }
        }
        #endregion
        #region DrawImageQualityAlpha
        /// <summary>
        /// Stretches a chosen source rectangle of the image into the target rectangle through
        /// DrawImageAlpha. The source is forced inside the image, and the target is clipped to the
        /// visible area.
        /// </summary>
        public unsafe void DrawImageQualityAlpha(int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
            // All four sizes must be at least 1; an empty target or an empty source draws nothing.
            if (Width >= 1 && Height >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
            {
                int MaxX = MyMaxX;
                if (PosX < MaxX)
                {
                    int BeginX = MyBeginX;
                    if (Width + PosX > BeginX)
                    {
                        int MaxY = MyMaxY;
                        if (PosY < MaxY)
                        {
                            int BeginY = MyBeginY;
                            if (Height + PosY > BeginY)
                            {
                                // Pull the source rectangle inside the image in three steps.
                                // Negative starts go to 0 first, then a size larger than the image
                                // is cut to the image size, and only then is a start that overruns
                                // the far edge moved back. That order keeps ImageBeginX -
                                // ImageWidth at 0 or above. Example: with an image 100 wide,
                                // ImageX 80 and ImageWidth 50 give ImageX 50; ImageWidth 150
                                // becomes 100, and ImageX then becomes 0.
                                if (ImageX < 0)
                                    ImageX = 0;
                                if (ImageY < 0)
                                    ImageY = 0;
                                // ImageBeginX and ImageBeginY hold the image's full width and
                                // height, which serve as the far edges of the source here.
                                int ImageBeginX = Image.MyWidth;
                                int ImageBeginY = Image.MyHeight;
                                if (ImageWidth > ImageBeginX)
                                    ImageWidth = ImageBeginX;
                                if (ImageHeight > ImageBeginY)
                                    ImageHeight = ImageBeginY;
                                if (ImageX + ImageWidth > ImageBeginX)
                                    ImageX = ImageBeginX - ImageWidth;
                                if (ImageY + ImageHeight > ImageBeginY)
                                    ImageY = ImageBeginY - ImageHeight;
                                int x1 = PosX;
                                int x2 = Width + PosX;
                                int y1 = PosY;
                                int y2 = Height + PosY;
                                if (PosX < BeginX)
                                    x1 = BeginX;
                                if (x2 > MaxX)
                                    x2 = MaxX;
                                if (PosY < BeginY)
                                    y1 = BeginY;
                                if (y2 > MaxY)
                                    y2 = MaxY;
                                EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                // The clamped source rectangle goes to the stretcher along with
                                // the unclipped target, while the clip limits the written pixels
                                // to the visible part.
                                EvreRaStretch.DrawImageAlpha(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                            }
                        }
                    }
                }
            }
            }
        }
        /// <summary>
        /// Same placement tests and clipping as the overload above, with the whole image as the
        /// source.
        /// </summary>
        public unsafe void DrawImageQualityAlpha(int PosX, int PosY, int Width, int Height, EvreRaImage Image)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
            if (Width >= 1 && Height >= 1)
            {
                int MaxX = MyMaxX;
                if (PosX < MaxX)
                {
                    int BeginX = MyBeginX;
                    if (Width + PosX > BeginX)
                    {
                        int MaxY = MyMaxY;
                        if (PosY < MaxY)
                        {
                            int BeginY = MyBeginY;
                            if (Height + PosY > BeginY)
                            {
                                int x1 = PosX;
                                int x2 = Width + PosX;
                                int y1 = PosY;
                                int y2 = Height + PosY;
                                if (PosX < BeginX)
                                    x1 = BeginX;
                                if (x2 > MaxX)
                                    x2 = MaxX;
                                if (PosY < BeginY)
                                    y1 = BeginY;
                                if (y2 > MaxY)
                                    y2 = MaxY;
                                EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                // The source is the whole image, so no source clamping is needed.
                                EvreRaStretch.DrawImageAlpha(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                            }
                        }
                    }
                }
            }
            }
        }
        /// <summary>
        /// Stretches the whole image with DrawImageAlpha over the surface from 0,0 to MyMaxX by
        /// MyMaxY, clipped to the visible area.
        /// </summary>
        public unsafe void DrawImageQualityAlpha(EvreRaImage Image)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
                // The clip struct is filled field by field instead of through its constructor. C#
                // lets this local be passed only after every field has been assigned, so these six
                // assignments set the whole struct.
                EvreRaClip Clip;
                Clip.pMem = this.pMem;
                Clip.MyMemWidth = MyMemWidth;
                Clip.MyXb = MyBeginX;
                int x2 = MyMaxX;
                Clip.MyXe = x2;
                Clip.MyYb = MyBeginY;
                int y2 = MyMaxY;
                Clip.MyYe = y2;
                // The end coordinates x2 and y2 double as the target width and height because the
                // target starts at the origin.
                EvreRaStretch.DrawImageAlpha(Clip, 0, 0, x2, y2, Image, 0, 0, Image.MyWidth, Image.MyHeight);
            }
        }
        /// <summary>
        /// Same source clamping, placement tests and clipping as the source-rectangle
        /// DrawImageQualityAlpha, drawn through DrawImageAlphaBG instead of DrawImageAlpha.
        /// </summary>
        public unsafe void DrawImageQualityAlphaBack(int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
                if (Width >= 1 && Height >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
                {
                    int MaxX = MyMaxX;
                    if (PosX < MaxX)
                    {
                        int BeginX = MyBeginX;
                        if (Width + PosX > BeginX)
                        {
                            int MaxY = MyMaxY;
                            if (PosY < MaxY)
                            {
                                int BeginY = MyBeginY;
                                if (Height + PosY > BeginY)
                                {
                                    // Clamp the source in the same order as DrawImageQualityAlpha:
                                    // starts to 0, sizes to the image, then overrunning starts
                                    // moved back so the rectangle ends at the image edge.
                                    if (ImageX < 0)
                                        ImageX = 0;
                                    if (ImageY < 0)
                                        ImageY = 0;
                                    int ImageBeginX = Image.MyWidth;
                                    int ImageBeginY = Image.MyHeight;
                                    if (ImageWidth > ImageBeginX)
                                        ImageWidth = ImageBeginX;
                                    if (ImageHeight > ImageBeginY)
                                        ImageHeight = ImageBeginY;
                                    if (ImageX + ImageWidth > ImageBeginX)
                                        ImageX = ImageBeginX - ImageWidth;
                                    if (ImageY + ImageHeight > ImageBeginY)
                                        ImageY = ImageBeginY - ImageHeight;
                                    int x1 = PosX;
                                    int x2 = Width + PosX;
                                    int y1 = PosY;
                                    int y2 = Height + PosY;
                                    if (PosX < BeginX)
                                        x1 = BeginX;
                                    if (x2 > MaxX)
                                        x2 = MaxX;
                                    if (PosY < BeginY)
                                        y1 = BeginY;
                                    if (y2 > MaxY)
                                        y2 = MaxY;
                                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                    // The clamped source and the unclipped target go to
                                    // DrawImageAlphaBG, with the clip bounding what is written.
                                    EvreRaStretch.DrawImageAlphaBG(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Places the whole image into the target rectangle through DrawImageAlphaBG, with the same
        /// placement tests and clipping as the other overloads.
        /// </summary>
        public unsafe void DrawImageQualityAlphaBack(int PosX, int PosY, int Width, int Height, EvreRaImage Image)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
            if (Width >= 1 && Height >= 1)
            {
                int MaxX = MyMaxX;
                if (PosX < MaxX)
                {
                    int BeginX = MyBeginX;
                    if (Width + PosX > BeginX)
                    {
                        int MaxY = MyMaxY;
                        if (PosY < MaxY)
                        {
                            int BeginY = MyBeginY;
                            if (Height + PosY > BeginY)
                            {
                                int x1 = PosX;
                                int x2 = Width + PosX;
                                int y1 = PosY;
                                int y2 = Height + PosY;
                                if (PosX < BeginX)
                                    x1 = BeginX;
                                if (x2 > MaxX)
                                    x2 = MaxX;
                                if (PosY < BeginY)
                                    y1 = BeginY;
                                if (y2 > MaxY)
                                    y2 = MaxY;
                                EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                // Source is the whole image, from 0,0 over its full width and
                                // height.
                                EvreRaStretch.DrawImageAlphaBG(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                            }
                        }
                    }
                }
            }
            }
        }
        /// <summary>
        /// Stretches the whole image through DrawImageAlphaBG over the surface from 0,0 to MyMaxX
        /// by MyMaxY.
        /// </summary>
        public unsafe void DrawImageQualityAlphaBack(EvreRaImage Image)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
                // Filled field by field like in DrawImageQualityAlpha(Image); every field must be
                // set before the local can be passed.
                EvreRaClip Clip;
                Clip.pMem = this.pMem;
                Clip.MyMemWidth = MyMemWidth;
                Clip.MyXb = MyBeginX;
                int x2 = MyMaxX;
                Clip.MyXe = x2;
                Clip.MyYb = MyBeginY;
                int y2 = MyMaxY;
                Clip.MyYe = y2;
                EvreRaStretch.DrawImageAlphaBG(Clip, 0, 0, x2, y2, Image, 0, 0, Image.MyWidth, Image.MyHeight);
            }
        }
        #endregion
        #region DrawImageQualityRegion
        /// <summary>
        /// Stretches the image so that the chosen source width and height span the surface's MyMaxX
        /// and MyMaxY, writing only where X, Y, Width, Height meets the visible area. The size test
        /// checks the surface's MyWidth and MyHeight rather than Width and Height. A non-positive
        /// Width or Height leaves x2 &lt;= x1 or y2 &lt;= y1 after clipping, and the return further
        /// down catches it.
        /// </summary>
        public unsafe void DrawImageQualityRegion(EvreRaMode DrawMode, int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
            if (MyWidth >= 1 && MyHeight >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
            {
                int ImageBeginX = Image.MyWidth;
                int ImageBeginY = Image.MyHeight;
                // Here an oversized source width or height also resets its start to 0 before the
                // size is cut to the image size.
                if (ImageWidth > ImageBeginX)
                {
                    ImageX = 0;
                    ImageWidth = ImageBeginX;
                }
                if (ImageHeight > ImageBeginY)
                {
                    ImageY = 0;
                    ImageHeight = ImageBeginY;
                }
                // Then a start that would run past the image edge is moved back. Example: with an
                // image 200 wide, ImageX 150 and ImageWidth 100 give ImageX 100.
                if (ImageX + ImageWidth > ImageBeginX)
                    ImageX = ImageBeginX - ImageWidth;
                if (ImageY + ImageHeight > ImageBeginY)
                    ImageY = ImageBeginY - ImageHeight;

                // The clip starts as the requested region in surface coordinates, X to X + Width
                // and Y to Y + Height.
                int x1 = X;
                int x2 = X + Width;
                int y1 = Y;
                int y2 = Y + Height;

                int MaxX = MyMaxX;
                int BeginX = MyBeginX;
                // Here the clip rectangle is cut only against the visible area, so a rectangle
                // outside the area can give x2 <= x1 or y2 <= y1; that is rejected below.
                if (X < BeginX)
                    x1 = BeginX;
                if (x2 > MaxX)
                    x2 = MaxX;

                int BeginY = MyBeginY;
                int MaxY = MyMaxY;
                if (Y < BeginY)
                    y1 = BeginY;
                if (y2 > MaxY)
                    y2 = MaxY;
                // A region wholly outside the surface draws nothing.
                if (x1 >= x2 || y1 >= y2) return;

                // This is the target size of the whole stretched image: the surface end, scaled by
                // full image size over chosen source size, so the chosen part covers MyMaxX by
                // MyMaxY. Example: MyMaxX 640, an image 200 wide and ImageWidth 100 give TWidth
                // 1280, twice the surface. The long cast keeps the product from overflowing int
                // before the division. ImageWidth and ImageHeight are at least 1 by the test
                // above, so the division is defined.
                int TWidth = (int)(((long)MaxX * ImageBeginX / ImageWidth));
                int THeight = (int)(((long)MaxY * ImageBeginY / ImageHeight));
                if (DrawMode != EvreRaMode.Other)
                {
                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                    // The target starts at the origin with the computed size. The source handed
                    // over starts at ImageX, ImageY and spans the image's full width and height,
                    // and the clip limits writing to the requested region.
                    EvreRaStretch.DrawImageRGB(Clip, 0, 0, TWidth, THeight, Image, ImageX, ImageY, ImageBeginX, ImageBeginY);
                }
                else
                {
                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                    // Same call for EvreRaMode.Other, through the ARGB routine.
                    EvreRaStretch.DrawImageARGB(Clip, 0, 0, TWidth, THeight, Image, ImageX, ImageY, ImageBeginX, ImageBeginY);
                }
            }
            }
        }
        /// <summary>
        /// Stretches the whole image over the surface from 0,0 to MyMaxX by MyMaxY, like the
        /// whole-surface DrawImageQuality, but writes only where PosX, PosY, Width, Height meets
        /// the visible area. The rectangle acts as a window onto that full-surface picture.
        /// Example: a 100 by 50 rectangle at 10,10 repaints just that part of the stretched image.
        /// </summary>
        public unsafe void DrawImageQualityRegion(EvreRaMode DrawMode, int PosX, int PosY, int Width, int Height, EvreRaImage Image)
        {
            if (Image != null)
            if (Image.pMem != null)
            {
            if (Width >= 1 && Height >= 1)
            {
                int MaxX = MyMaxX;
                if (PosX < MaxX)
                {
                    int BeginX = MyBeginX;
                    if (Width + PosX > BeginX)
                    {
                        int MaxY = MyMaxY;
                        if (PosY < MaxY)
                        {
                            int BeginY = MyBeginY;
                            if (Height + PosY > BeginY)
                            {
                                int x1 = PosX;
                                int x2 = Width + PosX;
                                int y1 = PosY;
                                int y2 = Height + PosY;
                                if (PosX < BeginX)
                                    x1 = BeginX;
                                if (x2 > MaxX)
                                    x2 = MaxX;
                                if (PosY < BeginY)
                                    y1 = BeginY;
                                if (y2 > MaxY)
                                    y2 = MaxY;
                                if (DrawMode != EvreRaMode.Other)
                                {
                                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                    // The rectangle only shapes the clip; the target passed is the
                                    // surface size from the origin, and the source is the whole
                                    // image.
                                    EvreRaStretch.DrawImageRGB(Clip, 0, 0, MaxX, MaxY, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                                }
                                else
                                {
                                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                    EvreRaStretch.DrawImageARGB(Clip, 0, 0, MaxX, MaxY, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                                }
                            }
                        }
                    }
                }
            }
            }
        }
        #endregion
        #region DrawImageExpandedFactor
        /// <summary>
        /// Enlarges the image by the whole-number Factor and draws it within PosX, PosY, Width by
        /// Height. The bounds below treat image column 0 as landing at PosX - ImageX * Factor, so
        /// image pixel ImageX, ImageY sits at PosX, PosY. A Factor below 1 draws nothing.
        /// </summary>
        public unsafe void DrawImageExpandedFactor(int Factor, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY)
        {
            if (Factor >= 1)
            {
                // A Factor of 1 needs no enlarging, so the call goes to DrawImage with the same
                // arguments.
                if (Factor == 1)
                    DrawImage(PosX, PosY, Width, Height, Image, ImageX, ImageY);
                else
                {
                    if (Image != null)
                    if (Image.pMem != null)
                    {
                    if (Width >= 1 && Height >= 1)
                    {
                        int MaxX = MyMaxX;
                        if (PosX < MaxX)
                        {
                            int BeginX = MyBeginX;
                            if (Width + PosX > BeginX)
                            {
                                int MaxY = MyMaxY;
                                if (PosY < MaxY)
                                {
                                    int BeginY = MyBeginY;
                                    if (Height + PosY > BeginY)
                                    {
                                        int ImageWidth = Image.MyWidth;
                                        // ImageX must lie strictly between minus the image width
                                        // and the image width, and ImageY likewise for the height;
                                        // outside that range nothing is drawn.
                                        if (ImageX < ImageWidth && ImageWidth + ImageX > 0)
                                        {
                                            int ImageHeight = Image.MyHeight;
                                            if (ImageY < ImageHeight && ImageHeight + ImageY > 0)
                                            {
                                                int x1 = PosX;
                                                int x2 = Width + PosX;
                                                int y1 = PosY;
                                                int y2 = Height + PosY;
                                                if (PosX < BeginX)
                                                    x1 = BeginX;
                                                if (x2 > MaxX)
                                                    x2 = MaxX;
                                                if (PosY < BeginY)
                                                    y1 = BeginY;
                                                if (y2 > MaxY)
                                                    y2 = MaxY;

                                                // The arithmetic is done in long so that ImageX *
                                                // Factor and the image size times Factor are
                                                // computed without int overflow before the
                                                // comparisons.
                                                long ileft = ImageX;
                                                long itop = ImageY;
                                                long ifactor = Factor;

                                                // dright and dbottom mark where the image's right
                                                // and bottom edges land: the image columns from
                                                // ImageX onward, each Factor wide, starting at PosX.
                                                // The image size is read through Width and Height
                                                // here. Example: Factor 3, PosX 10, ImageX 4 and an
                                                // image 20 wide give dright 10 + 16 * 3 = 58.
                                                long dleft = PosX;
                                                long dright = (long)(Image.Width - ileft) * ifactor + dleft;
                                                long dtop = PosY;
                                                long dbottom = (long)(Image.Height - itop) * ifactor + dtop;

                                                // tleft and ttop mark where image column 0 and row 0
                                                // land, ImageX * Factor left of PosX and ImageY *
                                                // Factor above PosY. In the example tleft is 10 - 12
                                                // = -2. The clip is then cut to these edges, so no
                                                // surface pixel outside the enlarged image is
                                                // written.
                                                long tleft = dleft - (ileft * ifactor);
                                                long tright = dright;
                                                long ttop = dtop - (itop * ifactor);
                                                long tbottom = dbottom;

                                                if (x1 < tleft)
                                                    x1 = (int)tleft;
                                                if (x2 > tright)
                                                    x2 = (int)tright;
                                                if (y1 < ttop)
                                                    y1 = (int)ttop;
                                                if (y2 > tbottom)
                                                    y2 = (int)tbottom;

                                                // Cutting to the image edges can empty the clip, for
                                                // instance when the enlarged image ends left of the
                                                // visible area. The draw is skipped unless at least
                                                // one column and one row remain.
                                                if ((x2 - x1) >= 1 && (y2 - y1) >= 1)
                                                {
                                                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                                    // The routine gets the clip, the factor, the
                                                    // unclipped PosX and PosY, and the image offset, not
                                                    // the clipped corner.
                                                    EvreRaExpanded.DrawImageFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    }
                }
            }
        }
        /// <summary>
        /// Same as the overload above, with the image starting at its top-left pixel.
        /// </summary>
        public unsafe void DrawImageExpandedFactor(int Factor, int PosX, int PosY, int Width, int Height, EvreRaImage Image)
        {
            if (Factor >= 1)
            {
                if (Factor == 1)
                    DrawImage(PosX, PosY, Width, Height, Image, 0, 0);
                else
                {
                    if (Image != null)
                    if (Image.pMem != null)
                    {
                    if (Width >= 1 && Height >= 1)
                    {
                        int MaxX = MyMaxX;
                        if (PosX < MaxX)
                        {
                            int BeginX = MyBeginX;
                            if (Width + PosX > BeginX)
                            {
                                int MaxY = MyMaxY;
                                if (PosY < MaxY)
                                {
                                    int BeginY = MyBeginY;
                                    if (Height + PosY > BeginY)
                                    {
                                        int x1 = PosX;
                                        int x2 = Width + PosX;
                                        int y1 = PosY;
                                        int y2 = Height + PosY;
                                        if (PosX < BeginX)
                                            x1 = BeginX;
                                        if (x2 > MaxX)
                                            x2 = MaxX;
                                        if (PosY < BeginY)
                                            y1 = BeginY;
                                        if (y2 > MaxY)
                                            y2 = MaxY;

                                        // Only the right and bottom image edges need cutting here.
                                        // With the image starting at pixel 0, its left edge is
                                        // PosX, and x1 is already at least PosX. Example: Factor 4
                                        // and an image 30 wide at PosX 5 end at 125.
                                        long ifactor = Factor;
                                        long dright = (long)(Image.MyWidth) * ifactor + PosX;
                                        long dbottom = (long)(Image.MyHeight) * ifactor + PosY;

                                        if (x2 > dright)
                                            x2 = (int)dright;
                                        if (y2 > dbottom)
                                            y2 = (int)dbottom;

                                        // A clip emptied by the cut to the image edges draws
                                        // nothing.
                                        if ((x2 - x1) >= 1 && (y2 - y1) >= 1)
                                        {
                                            EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                            EvreRaExpanded.DrawImageFactor(Clip, Factor, PosX, PosY, Image, 0, 0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    }
                }
            }
        }
        /// <summary>
        /// Enlarges the whole image by Factor at PosX, PosY with no caller-given bounds. A Factor
        /// of 1 goes to DrawImage, and a Factor below 1 draws nothing.
        /// </summary>
        public unsafe void DrawImageExpandedFactor(int Factor, int PosX, int PosY, EvreRaImage Image)
        {
            if (Factor >= 1)
            {
                if (Factor == 1)
                    DrawImage(Image, PosX, PosY);
                else
                {
                    if (Image != null)
                    if (Image.pMem != null)
                    {
                        // The enlarged size stands in for a caller's Width and Height, so the
                        // usual placement tests and clipping apply. No further cut to the image
                        // edges is needed because this rectangle is exactly the enlarged image.
                        int Width = Image.MyWidth * Factor;
                        int Height = Image.MyHeight * Factor;

                        int MaxX = MyMaxX;
                        if (PosX < MaxX)
                        {
                            int BeginX = MyBeginX;
                            if (PosX + Width > BeginX)
                            {
                                int MaxY = MyMaxY;
                                if (PosY < MaxY)
                                {
                                    int BeginY = MyBeginY;
                                    if (PosY + Height > BeginY)
                                    {
                                        int x1 = PosX;
                                        int x2 = PosX + Width;
                                        int y1 = PosY;
                                        int y2 = PosY + Height;
                                        if (PosX < BeginX)
                                            x1 = BeginX;
                                        if (x2 > MaxX)
                                            x2 = MaxX;
                                        if (PosY < BeginY)
                                            y1 = BeginY;
                                        if (y2 > MaxY)
                                            y2 = MaxY;
                                        // The clip is the enlarged image's rectangle intersected
                                        // with the visible area.
                                        EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                        EvreRaExpanded.DrawImageFactor(Clip, Factor, PosX, PosY, Image, 0, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region DrawImageExpandedFactorAlpha
        /// <summary>
        /// Same placement, image-offset test, image-edge bounds and clipping as
        /// DrawImageExpandedFactor with ImageX and ImageY, drawn through DrawImageFactorAlpha. A
        /// Factor of 1 goes to DrawImageAlpha instead.
        /// </summary>
        public unsafe void DrawImageExpandedFactorAlpha(int Factor, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY)
        {
            if (Factor >= 1)
            {
                if (Factor == 1)
                    DrawImageAlpha(PosX, PosY, Width, Height, Image, ImageX, ImageY);
                else
                {
                    if (Image != null)
                    if (Image.pMem != null)
                    {
                    if (Width >= 1 && Height >= 1)
                    {
                        int MaxX = MyMaxX;
                        if (PosX < MaxX)
                        {
                            int BeginX = MyBeginX;
                            if (Width + PosX > BeginX)
                            {
                                int MaxY = MyMaxY;
                                if (PosY < MaxY)
                                {
                                    int BeginY = MyBeginY;
                                    if (Height + PosY > BeginY)
                                    {
                                        int ImageWidth = Image.MyWidth;
                                        if (ImageX < ImageWidth && ImageWidth + ImageX > 0)
                                        {
                                            int ImageHeight = Image.MyHeight;
                                            if (ImageY < ImageHeight && ImageHeight + ImageY > 0)
                                            {
                                                int x1 = PosX;
                                                int x2 = Width + PosX;
                                                int y1 = PosY;
                                                int y2 = Height + PosY;
                                                if (PosX < BeginX)
                                                    x1 = BeginX;
                                                if (x2 > MaxX)
                                                    x2 = MaxX;
                                                if (PosY < BeginY)
                                                    y1 = BeginY;
                                                if (y2 > MaxY)
                                                    y2 = MaxY;

                                                // As in DrawImageExpandedFactor, column 0 of the
                                                // image lands at PosX - ImageX * Factor, and the
                                                // clip is cut to the enlarged image's edges in long
                                                // arithmetic.
                                                long ileft = ImageX;
                                                long itop = ImageY;
                                                long ifactor = Factor;

                                                long dleft = PosX;
                                                long dright = (long)(Image.Width - ileft) * ifactor + dleft;
                                                long dtop = PosY;
                                                long dbottom = (long)(Image.Height - itop) * ifactor + dtop;

                                                long tleft = dleft - (ileft * ifactor);
                                                long tright = dright;
                                                long ttop = dtop - (itop * ifactor);
                                                long tbottom = dbottom;

                                                if (x1 < tleft)
                                                    x1 = (int)tleft;
                                                if (x2 > tright)
                                                    x2 = (int)tright;
                                                if (y1 < ttop)
                                                    y1 = (int)ttop;
                                                if (y2 > tbottom)
                                                    y2 = (int)tbottom;

                                                if ((x2 - x1) >= 1 && (y2 - y1) >= 1)
                                                {
                                                    EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                                    // Only a clip with at least one column and one row
                                                    // reaches the alpha routine.
                                                    EvreRaExpanded.DrawImageFactorAlpha(Clip, Factor, PosX, PosY, Image, ImageX, ImageY);
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    }
                }
            }
        }
        /// <summary>
        /// Same as DrawImageExpandedFactor without an image offset, drawn through
        /// DrawImageFactorAlpha; only the right and bottom image edges need cutting.
        /// </summary>
        public unsafe void DrawImageExpandedFactorAlpha(int Factor, int PosX, int PosY, int Width, int Height, EvreRaImage Image)
        {
            if (Factor >= 1)
            {
                if (Factor == 1)
                    DrawImageAlpha(PosX, PosY, Width, Height, Image, 0, 0);
                else
                {
                    if (Image != null)
                    if (Image.pMem != null)
                    {
                    if (Width >= 1 && Height >= 1)
                    {
                        int MaxX = MyMaxX;
                        if (PosX < MaxX)
                        {
                            int BeginX = MyBeginX;
                            if (Width + PosX > BeginX)
                            {
                                int MaxY = MyMaxY;
                                if (PosY < MaxY)
                                {
                                    int BeginY = MyBeginY;
                                    if (Height + PosY > BeginY)
                                    {
                                        int x1 = PosX;
                                        int x2 = Width + PosX;
                                        int y1 = PosY;
                                        int y2 = Height + PosY;
                                        if (PosX < BeginX)
                                            x1 = BeginX;
                                        if (x2 > MaxX)
                                            x2 = MaxX;
                                        if (PosY < BeginY)
                                            y1 = BeginY;
                                        if (y2 > MaxY)
                                            y2 = MaxY;

                                        // The right and bottom edges of the enlarged image are
                                        // PosX and PosY plus the image size times Factor.
                                        long ifactor = Factor;
                                        long dright = (long)(Image.MyWidth) * ifactor + PosX;
                                        long dbottom = (long)(Image.MyHeight) * ifactor + PosY;

                                        if (x2 > dright)
                                            x2 = (int)dright;
                                        if (y2 > dbottom)
                                            y2 = (int)dbottom;

                                        if ((x2 - x1) >= 1 && (y2 - y1) >= 1)
                                        {
                                            EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                            EvreRaExpanded.DrawImageFactorAlpha(Clip, Factor, PosX, PosY, Image, 0, 0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    }
                }
            }
        }
        /// <summary>
        /// Enlarges the whole image by Factor at PosX, PosY through DrawImageFactorAlpha, with the
        /// enlarged size as the target rectangle. A Factor of 1 goes to DrawImageAlpha.
        /// </summary>
        public unsafe void DrawImageExpandedFactorAlpha(int Factor, int PosX, int PosY, EvreRaImage Image)
        {
            if (Factor >= 1)
            {
                if (Factor == 1)
                    DrawImageAlpha(Image, PosX, PosY);
                else
                {
                    if (Image != null)
                    if (Image.pMem != null)
                    {
                        // The enlarged image is the target rectangle, so no extra image-edge cut
                        // follows the clipping.
                        int Width = Image.MyWidth * Factor;
                        int Height = Image.MyHeight * Factor;

                        int MaxX = MyMaxX;
                        if (PosX < MaxX)
                        {
                            int BeginX = MyBeginX;
                            if (PosX + Width > BeginX)
                            {
                                int MaxY = MyMaxY;
                                if (PosY < MaxY)
                                {
                                    int BeginY = MyBeginY;
                                    if (PosY + Height > BeginY)
                                    {
                                        int x1 = PosX;
                                        int x2 = PosX + Width;
                                        int y1 = PosY;
                                        int y2 = PosY + Height;
                                        if (PosX < BeginX)
                                            x1 = BeginX;
                                        if (x2 > MaxX)
                                            x2 = MaxX;
                                        if (PosY < BeginY)
                                            y1 = BeginY;
                                        if (y2 > MaxY)
                                            y2 = MaxY;
                                        EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                        EvreRaExpanded.DrawImageFactorAlpha(Clip, Factor, PosX, PosY, Image, 0, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Enlarges the image by Factor at PosX, PosY through a mask image. UseMaskOverride chooses
        /// between the override and the plain mask routines, and MaskTransparentColor is passed on.
        /// A Factor below 1 draws nothing.
        /// </summary>
        public unsafe void DrawImageAlphaExpandedFactor(bool UseMaskOverride, int Factor, int PosX, int PosY, EvreRaImage Image, EvreRaImage Mask, uint MaskTransparentColor)
        {
            if (Factor >= 1)
            {
                // For Factor 1 the clip is the whole visible area and the target the full surface
                // from 0,0. The image position is handed over as the source offset -PosX, -PosY
                // rather than by moving the target.
                if (Factor == 1)
                {
                    if (UseMaskOverride)
                    {
                        EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, MyBeginX, MyMaxX, MyBeginY, MyMaxY);
                        EvreRaExpanded.DrawImageMaskOverrideAlpha(Clip, 0, 0, this.MyWidth, this.MyHeight, Image, -PosX, -PosY, Mask, MaskTransparentColor);
                    }
                    else
                    {
                        EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, MyBeginX, MyMaxX, MyBeginY, MyMaxY);
                        EvreRaExpanded.DrawImageMaskAlpha(Clip, 0, 0, this.MyWidth, this.MyHeight, Image, -PosX, -PosY, Mask, MaskTransparentColor);
                    }
                }
                else
                {
                    if (Image != null)
                    if (Image.pMem != null)
                    {
                        if (Mask != null)
                        if (Mask.pMem != null)
                        {
                            // For larger factors the mask must match the image in both width and
                            // height; any mismatch draws nothing.
                            int ImageWidth = Image.MyWidth;
                            if (ImageWidth == Mask.MyWidth)
                            {
                                int ImageHeight = Image.MyHeight;
                                if (ImageHeight == Mask.MyHeight)
                                {
                                    // The enlarged image size is the target rectangle for the
                                    // placement tests and the clipping below.
                                    int Width = ImageWidth * Factor;
                                    int Height = ImageHeight * Factor;

                                    int MaxX = MyMaxX;
                                    if (PosX < MaxX)
                                    {
                                        int BeginX = MyBeginX;
                                        if (PosX + Width > BeginX)
                                        {
                                            int MaxY = MyMaxY;
                                            if (PosY < MaxY)
                                            {
                                                int BeginY = MyBeginY;
                                                if (PosY + Height > BeginY)
                                                {
                                                    int x1 = PosX;
                                                    int x2 = PosX + Width;
                                                    int y1 = PosY;
                                                    int y2 = PosY + Height;
                                                    if (PosX < BeginX)
                                                        x1 = BeginX;
                                                    if (x2 > MaxX)
                                                        x2 = MaxX;
                                                    if (PosY < BeginY)
                                                        y1 = BeginY;
                                                    if (y2 > MaxY)
                                                        y2 = MaxY;
                                                    // Both branches build the same clip and pass the
                                                    // same arguments; only the mask routine differs.
                                                    if (UseMaskOverride)
                                                    {
                                                        EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                                        EvreRaExpanded.DrawImageMaskOverrideAlphaFactor(Clip, Factor, PosX, PosY, Image, 0, 0, Mask, MaskTransparentColor);
                                                    }
                                                    else
                                                    {
                                                        EvreRaClip Clip = new EvreRaClip(this.pMem, this.MyMemWidth, x1, x2, y1, y2);
                                                        EvreRaExpanded.DrawImageMaskAlphaFactor(Clip, Factor, PosX, PosY, Image, 0, 0, Mask, MaskTransparentColor);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region DrawImageHighFast
        /// <summary>
        /// Scales the whole image over the whole surface by picking, for each visible surface
        /// pixel, the nearest image pixel and copying its value unchanged, without blending. Both
        /// the image buffer and the surface buffer must exist.
        /// </summary>
        public unsafe void DrawImageHighFast(EvreRaImage Image)
        {
            if (Image != null)
            {
                uint* pSource = Image.pMem;
                if (pSource != null)
                {
                    uint* pDest = pMem;
                    if (pDest != null)
                    {
                        int BeginX = MyBeginX;
                        int MaxX = MyMaxX;
                        int DestTop = MyBeginY;
                        int DestBottom = MyMaxY;
                        // The sizes and row widths are copied into long locals so that the
                        // per-pixel products below are computed in 64-bit.
                        long SourceHeight = Image.MyHeight;
                        long iSourceHeight = SourceHeight;
                        int iWidth = Image.MyWidth;
                        long SWidth = iWidth;
                        long SourceMemHeight = SourceHeight;
                        long DestMemWidth = this.MyMemWidth;
                        long SourceMemWidth = Image.MyMemWidth;
                        int DWidth = this.MyWidth;
                        int HDWidth = DWidth;
                        int DHeight = this.MyHeight;
                        uint* LineOffsetAdr = pDest;
                        uint* sColorAdr = pSource;
                        // When the image is narrower than the surface, both width terms drop by 1.
                        // The scale becomes (image width - 1) / (surface width - 1), so the last
                        // surface column maps exactly onto the last image column. Example: image
                        // 100, surface 200: column 199 gives 199 * 99 / 199 = 99.
                        if (iWidth < DWidth)
                        {
                            SWidth = SWidth - 1;
                            HDWidth = HDWidth - 1;
                        }
                        // The same adjustment for rows, decided by comparing against Height. The
                        // row scale then becomes image height - 1 over MyHeight - 1.
                        if (iSourceHeight < this.Height)
                        {
                            SourceMemHeight = SourceMemHeight - 1L;
                            DHeight = DHeight - 1;
                        }

                        // Rows and columns run over the visible area only, but positions are
                        // scaled from surface coordinate 0. The image therefore spans the whole
                        // surface, and only its visible part is written. MyMemWidth is the surface
                        // row stride in pixels.
                        for (long Top = DestTop; Top < DestBottom; Top++)
                        {
                            uint* DestLineAdr = (uint*)(LineOffsetAdr + (Top * DestMemWidth));
                            // SourceInY is the whole image row. SourceOffY is the fraction left
                            // over on a 0..254 scale, found as the scaled position times 255 minus
                            // the whole part times 255.
                            long Level2Top = Top * SourceMemHeight;
                            long SourceInY = Level2Top / DHeight;
                            long SourceOffY = ((Level2Top * 255) / DHeight) - (SourceInY * 255);
                            for (int Left = BeginX; Left < MaxX; Left++)
                            {
                                // Columns use the same split against HDWidth: SourceInX is the
                                // whole image column, and SourceOffX is its fraction on the 0..254
                                // scale.
                                long Level2Left = Left * SWidth;
                                long SourceInX = Level2Left / HDWidth;
                                long SourceOffX = ((Level2Left * 255) / HDWidth) - (SourceInX * 255);
                                // A fraction above 128, a little over half of 255, rounds to the
                                // next image column or row; otherwise the lower one is used.
                                // Example: image 100, surface 200 and column 2 give 2 * 99 / 199,
                                // whole part 0 and fraction 50490 / 199 = 253, so image column 1
                                // is copied.
                                if (SourceOffX > 128)
                                {
                                    if (SourceOffY > 128)
                                    {
                                        // Both fractions above 128: the pixel one row down and one
                                        // column right is copied.
                                        DestLineAdr[Left] = *(sColorAdr + ((SourceInY + 1) * SourceMemWidth) + (SourceInX + 1));
                                    }
                                    else
                                    {
                                        DestLineAdr[Left] = *(sColorAdr + (SourceInY * SourceMemWidth) + (SourceInX + 1));
                                    }
                                }
                                else
                                {
                                    if (SourceOffY > 128)
                                    {
                                        DestLineAdr[Left] = *(sColorAdr + ((SourceInY + 1) * SourceMemWidth) + SourceInX);
                                    }
                                    else
                                    {
                                        // Both fractions at or below 128: the pixel at the
                                        // whole-part position is copied. Example: with the sizes
                                        // above, column 198 gives a fraction of exactly 128, so
                                        // image column 98 is used.
                                        DestLineAdr[Left] = *(sColorAdr + (SourceInY * SourceMemWidth) + SourceInX);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
