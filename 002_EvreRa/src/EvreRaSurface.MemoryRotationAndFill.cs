/*
 * Draws rotated memory buffers and fills ellipses and plain, alpha-blended and rounded rectangles
 * onto the surface's pixel memory. The six rotation methods share one pattern. Each checks the
 * source buffer's size, gets the rotated bounding rectangle, tests it against the surface clip
 * bounds MyBeginX..MyMaxX and MyBeginY..MyMaxY, builds a clamped EvreRaClip and hands off to one
 * EvreRaMemoryRotation draw routine. The fill methods reject empty or fully off-surface shapes and
 * then choose a helper by size. FillRectangleAlphaFrontColor blends each pixel directly, using the
 * colour and lookup tables carried by an EvreRaAlphaFrontColor.
 */
using System;
using System.Drawing;
using MYDebug;
using MYFrontend;

#pragma warning disable 162
#pragma warning disable 219

namespace EvreRa
{
    public partial class EvreRaSurface : IDisposable
    {
        /// <summary>
        /// Returns the unclipped rotated bounding rectangle when something was drawn, and an empty
        /// Rectangle when the buffer is missing, mis-sized or wholly outside the clip area.
        /// </summary>
        public unsafe Rectangle DrawMemoryRotationQuality(int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float Angle, UInt32 Color)
        {
            // Both the wrapper object and its pointer are checked, so an unallocated EvreRaMemory
            // is ignored and not dereferenced.
            if (Memory != null && Memory.pMem != null)
            {
                // The product is formed in Int64 so that large dimensions such as 50000 x 50000 do
                // not overflow int before the comparison with MyByteSize.
                if (Memory.MyByteSize != (Int64)MemoryWidth * (Int64)MemoryHeight)
                {
                    return new Rectangle();
                }
                // The bounding rectangle is computed with pivots at size*0.5, while the draw call
                // below uses (size-1)*0.5. For Width 10 these are 5 and 4.5.
                Rectangle myrect = EvreRaMemoryRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, MemoryWidth * 0.5f, MemoryHeight * 0.5f, MemoryWidth, MemoryHeight, Angle);
                // This is a strict overlap test on half-open ranges. A rectangle whose Right
                // equals MyBeginX touches the clip edge but draws nothing and takes the
                // empty-result path.
                if (myrect.X < MyMaxX && myrect.Right > MyBeginX && myrect.Y < MyMaxY && myrect.Bottom > MyBeginY)
                {
                    int MyL = myrect.X;
                    int MyR = myrect.Right;
                    int MyT = myrect.Y;
                    int MyB = myrect.Bottom;
                    // The bounding box is clamped to the clip area on each side, so the EvreRaClip
                    // never covers pixels outside the surface's permitted region.
                    int clipL = MyBeginX;
                    if (MyL < clipL)
                        MyL = clipL;
                    int clipR = MyMaxX;
                    if (MyR > clipR)
                        MyR = clipR;
                    int clipT = MyBeginY;
                    if (MyT < clipT)
                        MyT = clipT;
                    int clipB = MyMaxY;
                    if (MyB > clipB)
                        MyB = clipB;
                    // The clip refers to the surface's own pMem and row width MyMemWidth, so the
                    // rotation routine writes into this surface limited to [MyL,MyR) x [MyT,MyB).
                    EvreRaClip MyClip = new EvreRaClip(pMem, MyMemWidth, MyL, MyR, MyT, MyB);
                    // The source pivot is the centre of the pixel grid: for a 5-wide buffer
                    // (5-1)*0.5 = 2, the middle column. The destination pivot is computed the same
                    // way from Width and Height.
                    EvreRaMemoryRotation.DrawMemory(MyClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, (MemoryWidth - 1) * 0.5f, (MemoryHeight - 1) * 0.5f, MemoryWidth, MemoryHeight, Angle, Color);
                    // The caller gets myrect before clipping, not the clamped MyL..MyB box.
                    return myrect;
                }
                return new Rectangle();
            }
            return new Rectangle();
        }

        /// <summary>
        /// This has the same validation, bounding and clipping as DrawMemoryRotationQuality. Only
        /// the final call differs, going to EvreRaMemoryRotation.DrawMemoryOver.
        /// </summary>
        public unsafe Rectangle DrawMemoryRotationQualityOver(int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float Angle, UInt32 Color)
        {
            if (Memory != null && Memory.pMem != null)
            {
                if (Memory.MyByteSize != (Int64)MemoryWidth * (Int64)MemoryHeight)
                {
                    return new Rectangle();
                }
                Rectangle myrect = EvreRaMemoryRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, MemoryWidth * 0.5f, MemoryHeight * 0.5f, MemoryWidth, MemoryHeight, Angle);
                if (myrect.X < MyMaxX && myrect.Right > MyBeginX && myrect.Y < MyMaxY && myrect.Bottom > MyBeginY)
                {
                    int MyL = myrect.X;
                    int MyR = myrect.Right;
                    int MyT = myrect.Y;
                    int MyB = myrect.Bottom;
                    int clipL = MyBeginX;
                    if (MyL < clipL)
                        MyL = clipL;
                    int clipR = MyMaxX;
                    if (MyR > clipR)
                        MyR = clipR;
                    int clipT = MyBeginY;
                    if (MyT < clipT)
                        MyT = clipT;
                    int clipB = MyMaxY;
                    if (MyB > clipB)
                        MyB = clipB;
                    EvreRaClip MyClip = new EvreRaClip(pMem, MyMemWidth, MyL, MyR, MyT, MyB);
                    EvreRaMemoryRotation.DrawMemoryOver(MyClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, (MemoryWidth - 1) * 0.5f, (MemoryHeight - 1) * 0.5f, MemoryWidth, MemoryHeight, Angle, Color);
                    return myrect;
                }
                return new Rectangle();
            }
            return new Rectangle();
        }

        /// <summary>
        /// This has the same pipeline as DrawMemoryRotationQuality, ending in
        /// EvreRaMemoryRotation.DrawMemoryInside.
        /// </summary>
        public unsafe Rectangle DrawMemoryRotationQualityInside(int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float Angle, UInt32 Color)
        {
            if (Memory != null && Memory.pMem != null)
            {
                if (Memory.MyByteSize != (Int64)MemoryWidth * (Int64)MemoryHeight)
                {
                    return new Rectangle();
                }
                Rectangle myrect = EvreRaMemoryRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, MemoryWidth * 0.5f, MemoryHeight * 0.5f, MemoryWidth, MemoryHeight, Angle);
                if (myrect.X < MyMaxX && myrect.Right > MyBeginX && myrect.Y < MyMaxY && myrect.Bottom > MyBeginY)
                {
                    int MyL = myrect.X;
                    int MyR = myrect.Right;
                    int MyT = myrect.Y;
                    int MyB = myrect.Bottom;
                    int clipL = MyBeginX;
                    if (MyL < clipL)
                        MyL = clipL;
                    int clipR = MyMaxX;
                    if (MyR > clipR)
                        MyR = clipR;
                    int clipT = MyBeginY;
                    if (MyT < clipT)
                        MyT = clipT;
                    int clipB = MyMaxY;
                    if (MyB > clipB)
                        MyB = clipB;
                    EvreRaClip MyClip = new EvreRaClip(pMem, MyMemWidth, MyL, MyR, MyT, MyB);
                    EvreRaMemoryRotation.DrawMemoryInside(MyClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, (MemoryWidth - 1) * 0.5f, (MemoryHeight - 1) * 0.5f, MemoryWidth, MemoryHeight, Angle, Color);
                    return myrect;
                }
                return new Rectangle();
            }
            return new Rectangle();
        }

        /// <summary>
        /// This has the same pipeline as DrawMemoryRotationQuality, ending in
        /// EvreRaMemoryRotation.DrawMemoryFast.
        /// </summary>
        public unsafe Rectangle DrawMemoryRotationFast(int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float Angle, UInt32 Color)
        {
            if (Memory != null && Memory.pMem != null)
            {
                if (Memory.MyByteSize != (Int64)MemoryWidth * (Int64)MemoryHeight)
                {
                    return new Rectangle();
                }
                Rectangle myrect = EvreRaMemoryRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, MemoryWidth * 0.5f, MemoryHeight * 0.5f, MemoryWidth, MemoryHeight, Angle);
                if (myrect.X < MyMaxX && myrect.Right > MyBeginX && myrect.Y < MyMaxY && myrect.Bottom > MyBeginY)
                {
                    int MyL = myrect.X;
                    int MyR = myrect.Right;
                    int MyT = myrect.Y;
                    int MyB = myrect.Bottom;
                    int clipL = MyBeginX;
                    if (MyL < clipL)
                        MyL = clipL;
                    int clipR = MyMaxX;
                    if (MyR > clipR)
                        MyR = clipR;
                    int clipT = MyBeginY;
                    if (MyT < clipT)
                        MyT = clipT;
                    int clipB = MyMaxY;
                    if (MyB > clipB)
                        MyB = clipB;
                    EvreRaClip MyClip = new EvreRaClip(pMem, MyMemWidth, MyL, MyR, MyT, MyB);
                    EvreRaMemoryRotation.DrawMemoryFast(MyClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, (MemoryWidth - 1) * 0.5f, (MemoryHeight - 1) * 0.5f, MemoryWidth, MemoryHeight, Angle, Color);
                    return myrect;
                }
                return new Rectangle();
            }
            return new Rectangle();
        }

        /// <summary>
        /// This has the same pipeline as DrawMemoryRotationQuality, ending in
        /// EvreRaMemoryRotation.DrawMemoryFastOver.
        /// </summary>
        public unsafe Rectangle DrawMemoryRotationFastOver(int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float Angle, UInt32 Color)
        {
            if (Memory != null && Memory.pMem != null)
            {
                if (Memory.MyByteSize != (Int64)MemoryWidth * (Int64)MemoryHeight)
                {
                    return new Rectangle();
                }
                Rectangle myrect = EvreRaMemoryRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, MemoryWidth * 0.5f, MemoryHeight * 0.5f, MemoryWidth, MemoryHeight, Angle);
                if (myrect.X < MyMaxX && myrect.Right > MyBeginX && myrect.Y < MyMaxY && myrect.Bottom > MyBeginY)
                {
                    int MyL = myrect.X;
                    int MyR = myrect.Right;
                    int MyT = myrect.Y;
                    int MyB = myrect.Bottom;
                    int clipL = MyBeginX;
                    if (MyL < clipL)
                        MyL = clipL;
                    int clipR = MyMaxX;
                    if (MyR > clipR)
                        MyR = clipR;
                    int clipT = MyBeginY;
                    if (MyT < clipT)
                        MyT = clipT;
                    int clipB = MyMaxY;
                    if (MyB > clipB)
                        MyB = clipB;
                    EvreRaClip MyClip = new EvreRaClip(pMem, MyMemWidth, MyL, MyR, MyT, MyB);
                    EvreRaMemoryRotation.DrawMemoryFastOver(MyClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, (MemoryWidth - 1) * 0.5f, (MemoryHeight - 1) * 0.5f, MemoryWidth, MemoryHeight, Angle, Color);
                    return myrect;
                }
                return new Rectangle();
            }
            return new Rectangle();
        }

        /// <summary>
        /// This has the same pipeline as DrawMemoryRotationQuality, ending in
        /// EvreRaMemoryRotation.DrawMemoryFastInside.
        /// </summary>
        public unsafe Rectangle DrawMemoryRotationFastInside(int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float Angle, UInt32 Color)
        {
            if (Memory != null && Memory.pMem != null)
            {
                if (Memory.MyByteSize != (Int64)MemoryWidth * (Int64)MemoryHeight)
                {
                    return new Rectangle();
                }
                Rectangle myrect = EvreRaMemoryRotation.GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, MemoryWidth * 0.5f, MemoryHeight * 0.5f, MemoryWidth, MemoryHeight, Angle);
                if (myrect.X < MyMaxX && myrect.Right > MyBeginX && myrect.Y < MyMaxY && myrect.Bottom > MyBeginY)
                {
                    int MyL = myrect.X;
                    int MyR = myrect.Right;
                    int MyT = myrect.Y;
                    int MyB = myrect.Bottom;
                    int clipL = MyBeginX;
                    if (MyL < clipL)
                        MyL = clipL;
                    int clipR = MyMaxX;
                    if (MyR > clipR)
                        MyR = clipR;
                    int clipT = MyBeginY;
                    if (MyT < clipT)
                        MyT = clipT;
                    int clipB = MyMaxY;
                    if (MyB > clipB)
                        MyB = clipB;
                    EvreRaClip MyClip = new EvreRaClip(pMem, MyMemWidth, MyL, MyR, MyT, MyB);
                    EvreRaMemoryRotation.DrawMemoryFastInside(MyClip, (Width - 1) * 0.5f, (Height - 1) * 0.5f, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, (MemoryWidth - 1) * 0.5f, (MemoryHeight - 1) * 0.5f, MemoryWidth, MemoryHeight, Angle, Color);
                    return myrect;
                }
                return new Rectangle();
            }
            return new Rectangle();
        }

        /// <summary>
        /// Picks a fill strategy by height once the ellipse is known to be non-empty and to overlap
        /// the clip area.
        /// </summary>
        public void FillEllipse(int PosX, int PosY, int Width, int Height, uint Color)
        {
            // Zero or negative sizes and shapes lying fully outside the clip bounds return without
            // drawing.
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && PosX + Width > MyBeginX && PosY < MyMaxY && PosY + Height > MyBeginY)
            {
                // An ellipse two pixels or less in either direction is filled as a plain
                // rectangle.
                if (Width > 2 && Height > 2)
                {
                    // Height alone selects the helper. For example, 500 goes to FillEllipseSmall,
                    // 2000 to FillEllipseLarge and 20000 to FillEllipseArray.
                    if (Height > 16000)
                    {
                        FillEllipseArray(PosX, PosY, Width, Height, Color);
                    }
                    else if (Height > 1000)
                    {
                        FillEllipseLarge(PosX, PosY, Width, Height, Color);
                    }
                    else
                    {
                        FillEllipseSmall(PosX, PosY, Width, Height, Color);
                    }
                }
                else
                {
                    FillRectangle(PosX, PosY, Width, Height, Color);
                }
            }
        }

        /// <summary>
        /// Blends one colour over a rectangle with per-pixel treatment of the destination alpha
        /// byte. Fully opaque and fully transparent front colours take shortcuts.
        /// </summary>
        public unsafe void FillRectangleAlphaFrontColor(int PosX, int PosY, int Width, int Height, EvreRaAlphaFrontColor FrontColor)
        {
            // A null FrontColor or one without allocated table memory draws nothing.
            if (Width >= 1 && Height >= 1 && FrontColor != null && FrontColor.pMem != null)
            {
                int clipL = MyBeginX;
                int clipR = MyMaxX;
                int clipT = MyBeginY;
                int clipB = MyMaxY;
                // This is the same half-open overlap test as elsewhere, against locally cached
                // clip bounds.
                if (PosX < clipR && PosX + Width > clipL && PosY < clipB && PosY + Height > clipT)
                {
                    int ColorAlpha = FrontColor.MyAlpha;
                    // At alpha 255 blending reduces to overwriting, so the plain opaque fill is
                    // used.
                    if (ColorAlpha == 255)
                    {
                        FillRectangle(PosX, PosY, Width, Height, FrontColor.MyColor);
                        return;
                    }
                    // At alpha 0 the front colour contributes nothing, so no pixel is touched.
                    if (ColorAlpha == 0)
                    {
                        return;
                    }
                    //Clipping Before Operation for speed In The Loop
                    int MyL = PosX;
                    int MyR = PosX + Width;
                    if (PosX < clipL)
                        MyL = clipL;
                    if (MyR > clipR)
                        MyR = clipR;
                    int MyT = PosY;
                    int MyB = PosY + Height;
                    if (PosY < clipT)
                        MyT = clipT;
                    if (MyB > clipB)
                        MyB = clipB;
                    // Width is reused from here on as the clipped row length in bytes at four
                    // bytes per pixel. For 10 visible pixels it becomes 40.
                    Width = (MyR - MyL) * 4;
                    UInt32 MyColor = FrontColor.MyColor;
                    byte* ColorAlpha_pointer = FrontColor.pAlpha;
                    byte* ColorRed_pointer = FrontColor.pRed;
                    byte* ColorGreen_pointer = FrontColor.pGreen;
                    byte* ColorBlue_pointer = FrontColor.pBlue;
                    uint ColorAlpha_int = (uint)ColorAlpha;
                    // The front channels are premultiplied by alpha with integer truncation. Red
                    // 200 at alpha 128 gives 200*128/255 = 100.
                    byte ColorRed = (byte)(FrontColor.MyRed * ColorAlpha_int / 0xff);
                    byte ColorGreen = (byte)(FrontColor.MyGreen * ColorAlpha_int / 0xff);
                    byte ColorBlue = (byte)(FrontColor.MyBlue * ColorAlpha_int / 0xff);
                    // For alpha in 0..255, XOR with 0xff equals 255 - alpha, which is the weight
                    // kept from the destination. Alpha 128 gives 127.
                    uint BackColorAlpha = 0xff ^ ColorAlpha_int;
                    // This is the stride of one surface row in bytes, used to step from the end of
                    // one clipped row to the start of the next.
                    Int64 NextLineBytes = MyMemWidth * 4;
                    // The start is the first clipped pixel of row MyT. The end is column 0 of row
                    // MyB, so the row loop stops once the line pointer reaches row MyB at any MyL.
                    byte* pPixel_Line = (byte*)pMem + (MyT * MyMemWidth + MyL) * 4, pPixel_End = (byte*)pMem + (MyB * MyMemWidth) * 4;
                    // This marks one past the last clipped byte of the current row.
                    byte* pPixel_RightStop = pPixel_Line + Width;
                    //Loop 1: Every Line
                    while (pPixel_Line < pPixel_End)
                    {
                        // Loop 2: Every Color
                        byte* pPixel_Color = pPixel_Line + 2;
                        // Counts pixels in the row as ((bytes-1)>>2)+1. For 40 bytes that is
                        // (39>>2)+1 = 10.
                        uint pPixel_Color_Count = (((uint)(pPixel_RightStop - (byte*)pPixel_Line) - 1U) >> 2) + 1U;
                        while (pPixel_Color_Count > 0)
                        {
                            // pPixel_Color sits at byte offset 2 of the pixel. The code treats
                            // offset 0 as blue, 1 as green, 2 as red and 3 as the destination
                            // alpha read here.
                            byte pixel_target_alpha = pPixel_Color[1];
                            UInt32 new_target_alpha_int = pixel_target_alpha;
                            // A fully transparent destination takes MyColor unchanged. A fully
                            // opaque destination gets dest*(255-a)/255 plus the premultiplied
                            // channel: red 50 under alpha 128 becomes 50*127/255 + 100 = 124.
                            if (new_target_alpha_int == 0)
                            {
                                *((UInt32*)(pPixel_Color - 2)) = MyColor;
                            }
                            else if (new_target_alpha_int == 255)
                            {
                                *((pPixel_Color - 2)) = (byte)((*(pPixel_Color - 2) * BackColorAlpha / 0xff) + ColorBlue);
                                *((pPixel_Color - 1)) = (byte)((*(pPixel_Color - 1) * BackColorAlpha / 0xff) + ColorGreen);
                                *(pPixel_Color) = (byte)((*(pPixel_Color) * BackColorAlpha / 0xff) + ColorRed);
                            }
                            else
                            {
                                // The tables are indexed by destAlpha*256 + destChannel, giving
                                // 256 rows of 256 entries. The index uses the alpha read before
                                // this write, so overwriting the alpha byte first does not disturb
                                // the colour lookups.
                                new_target_alpha_int = new_target_alpha_int * 256;
                                *(pPixel_Color + 1) = *(ColorAlpha_pointer + (int)(pixel_target_alpha + new_target_alpha_int));
                                *(pPixel_Color) = *(ColorRed_pointer + (int)(*(pPixel_Color) + new_target_alpha_int));
                                *(pPixel_Color - 1) = *(ColorGreen_pointer + (int)(*(pPixel_Color - 1) + new_target_alpha_int));
                                *(pPixel_Color - 2) = *(ColorBlue_pointer + (int)(*(pPixel_Color - 2) + new_target_alpha_int));
                            }
                            // Advances one whole pixel, keeping the pointer at the red offset of
                            // the next pixel.
                            pPixel_Color += 4;
                            pPixel_Color_Count--;
                        }
                        // RightStop - Width is the current row start. Adding the stride moves to
                        // the same column on the next row, and a new right stop follows.
                        pPixel_Line = pPixel_RightStop + NextLineBytes - Width;
                        pPixel_RightStop = pPixel_Line + Width;
                    }
                }
            }
        }

        /// <summary>
        /// Fills an opaque rectangle with rounded corners of radii RoundX and RoundY. Very thin
        /// shapes become lines, and non-positive radii give a plain rectangle.
        /// </summary>
        public void FillRectangleRound(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && PosX + Width > MyBeginX && PosY < MyMaxY && PosY + Height > MyBeginY)
            {
                // With fewer than three rows there is no room for corners, so one or two
                // horizontal lines are drawn instead.
                if (Height < 3)
                {
                    DrawLineXIntern(PosX, PosY, Width, Color);
                    if (Height == 2)
                        DrawLineXIntern(PosX, PosY + 1, Width, Color);
                }
                else if (Width < 3)
                {
                    DrawLineYIntern(PosX, PosY, Height, Color);
                    if (Width == 2)
                        DrawLineYIntern(PosX + 1, PosY, Height, Color);
                }
                else
                {
                    // Radii are capped at half the side. For Width 20 and RoundX 15, RoundX
                    // becomes 10, so the two corners meet without overlapping.
                    if (RoundX * 2 > Width)
                        RoundX = Width / 2;

                    if (RoundY * 2 > Height)
                        RoundY = Height / 2;

                    // A zero or negative radius on either axis disables rounding and fills the
                    // full rectangle.
                    if (RoundX > 0 && RoundY > 0)
                    {
                        // The straight middle band spans the rows between the two rounded caps.
                        // For Height 10 and RoundY 3 it covers 4 rows starting at PosY+3.
                        int DummyCenterHeight = Height - 2 * RoundY;
                        if (DummyCenterHeight > 0)
                            FillRectangleIntern(PosX, PosY + RoundY, Width, DummyCenterHeight, Color);

                        // The helper is chosen by which radius is larger. Both receive Width+1 and
                        // the full height, so the caps are drawn over the whole box.
                        if (RoundX >= RoundY)
                            FillEllipseWidth(PosX, PosY, Width + 1, Height, RoundX, RoundY, Color);
                        else
                            FillEllipseHeight(PosX, PosY, Width + 1, Height, RoundX, RoundY, Color);
                    }
                    else
                        FillRectangleIntern(PosX, PosY, Width, Height, Color);
                }
            }
        }

        /// <summary>
        /// This is the alpha-blended counterpart of FillRectangleRound. Unlike the opaque version,
        /// it does not clamp RoundX and RoundY and has no branch for non-positive radii.
        /// </summary>
        public void FillRectangleRoundAlpha(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            if (Width >= 1 && Height >= 1 && PosX < MyMaxX && PosX + Width > MyBeginX && PosY < MyMaxY && PosY + Height > MyBeginY)
            {
                if (Height < 3)
                {
                    DrawLineXAlphaIntern(PosX, PosY, Width, Color);
                    if (Height == 2)
                        DrawLineXAlphaIntern(PosX, PosY + 1, Width, Color);
                }
                else if (Width < 3)
                {
                    DrawLineYAlphaIntern(PosX, PosY, Height, Color);
                    if (Width == 2)
                        DrawLineYAlphaIntern(PosX + 1, PosY, Height, Color);
                }
                else
                {
                    // The middle band height Height - 2*RoundY is passed as computed. With Height
                    // 10 and RoundY 3 that is 4 rows starting at PosY+3.
                    FillRectangleAlpha(PosX, PosY + RoundY, Width, Height - 2 * RoundY, Color);
                    if (RoundX >= RoundY)
                        FillEllipseWidthAlpha(PosX, PosY, Width + 1, Height, RoundX, RoundY, Color);
                    else
                        FillEllipseHeightAlpha(PosX, PosY, Width + 1, Height, RoundX, RoundY, Color);
                }
            }
        }

        /// <summary>
        /// Fills a rounded rectangle whose rows each take their colour from ColorArray, so the
        /// array length sets the height.
        /// </summary>
        public void FillRectangleRoundXColorArray(int PosX, int PosY, int Width, int RoundX, int RoundY, uint[] ColorArray)
        {
            if (ColorArray != null)
            {
                // One entry per row, so an empty array gives Height 0 and the size check below
                // skips drawing.
                int Height = ColorArray.Length;
                if (Width >= 1 && Height >= 1 && PosX < MyMaxX && PosX + Width > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
                {
                    // With one or two rows, each row is drawn as a line in its own array colour,
                    // ColorArray[0] and then ColorArray[1].
                    if (Height < 3)
                    {
                        DrawLineXIntern(PosX, PosY, Width, ColorArray[0]);
                        if (Height == 2)
                            DrawLineXIntern(PosX, PosY + 1, Width, ColorArray[1]);
                    }
                    else if (Width < 3)
                    {
                        // With a narrow width there are no corners to round, so the whole array is
                        // drawn row by row.
                        DrawLineXColorArray(PosX, PosY, Width, ColorArray);
                    }
                    else if (RoundX >= 1 && RoundY >= 1)
                    {
                        // RoundY is capped at half the height. For Height 9 and RoundY 6, RoundY
                        // becomes 4 and RoundYDouble becomes 8.
                        int RoundYDouble = RoundY * 2;
                        if (RoundYDouble > Height)
                        {
                            RoundY = Height / 2;
                            RoundYDouble = RoundY * 2;
                        }
                        // The middle band starts at row PosY+RoundY. The call passes RoundY and
                        // Height-RoundYDouble alongside the array, matching the band's first row
                        // offset and its row count. In the example above that is offset 4 and 1
                        // row.
                        DrawLineXColorArray(PosX, PosY + RoundY, Width, ColorArray, RoundY, Height - RoundYDouble);

                        // As in FillRectangleRound, the larger radius selects the cap helper, and
                        // the colour array is passed through so the caps use the colours of their
                        // rows.
                        if (RoundX >= RoundY)
                            FillEllipseWidth(PosX, PosY, Width + 1, Height, RoundX, RoundY, ColorArray);
                        else
                            FillEllipseHeight(PosX, PosY, Width + 1, Height, RoundX, RoundY, ColorArray);
                    }
                    else
                        DrawLineXColorArray(PosX, PosY, Width, ColorArray);
                }
            }
        }
    }
}
