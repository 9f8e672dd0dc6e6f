/*
 * Draws clipped horizontal, vertical and sloped lines straight into the control's pixel buffer
 * pMem, which holds 4 bytes per pixel and MyMemWidth pixels per row. The horizontal and vertical
 * methods first clip their span to a rectangle. That rectangle runs from (MyBeginX, MyBeginY)
 * inclusive to (MyMaxX, MyMaxY) exclusive. They then walk a byte pointer across the span, 4 bytes
 * per pixel for X lines or MyMemWidth * 4 bytes per pixel for Y lines. Most variants measure the
 * brightness of bytes 0 to 2 and treat bright and dark pixels differently, so the line contrasts
 * with what lies beneath it. The treatment is black or white, an Alpha blend, caller colors, or
 * lookup tables from EvreRaAlphaColor or EvreRaItemColor. DrawLine draws a sloped line in one
 * color by evaluating the line equation at each step. Every method assumes pMem and the clip
 * fields already describe a buffer of at least MyMaxY rows of MyMemWidth pixels.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EvreRa
{
    public partial class EvreRaControl : ITDMessage, System.IDisposable
    {
        /// <summary>
        /// Blends a one-row span of Width pixels starting at (PosX, PosY) toward one of two greys,
        /// with Alpha as the weight of the grey. Pixels whose bytes 0 to 2 average above 127 move
        /// toward grey Dark, and the others move toward grey Light. Byte 3 of each pixel is never
        /// touched.
        /// </summary>
        protected unsafe void DrawLineXGridAlpha(int PosX, int PosY, int Width, byte Alpha, byte Light, byte Dark)
        {
            // A Width of 0 or less draws nothing, and so does a row outside [MyBeginY, MyMaxY),
            // since the whole span lies on that one row.
            if (Width >= 1 && PosY >= MyBeginY && PosY < this.MyMaxY)
            {
                int MaxX = this.MyMaxX;
                if (PosX < MaxX)
                {
                    int BeginX = this.MyBeginX;
                    // The span must reach past the left clip edge: with MyBeginX 0, PosX -10 and
                    // Width 5 the span ends at -5 and nothing is drawn.
                    if ((Width + PosX) > BeginX)
                    {
                        int MeEndX;
                        int MaxEndX = this.MyMaxX;
                        // Clamp the exclusive end to MyMaxX: with MyMaxX 100, PosX 90 and Width 30
                        // the end 120 becomes 100, so 10 pixels are drawn.
                        if ((Width + PosX) >= MaxEndX)
                        {
                            MeEndX = MaxEndX;
                        }
                        else
                        {
                            MeEndX = Width + PosX;
                        }
                        // The start moves right to the clip edge only after the end has been
                        // computed from the caller's PosX; PosX -10 with Width 30 and MyBeginX 0
                        // draws columns 0 to 19.
                        if (PosX < BeginX)
                        {
                            PosX = BeginX;
                        }
                        // Byte address of pixel (PosX, PosY) in rows of MyMemWidth 4-byte pixels;
                        // the end pointer is exclusive, (MeEndX - PosX) pixels further on.
                        byte* PMemAddrBegin = (byte*) (((((long)(this.MyMemWidth * PosY)) + PosX) * 4L) + ((long) this.pMem));
                        byte* PMemAddrEnd = (byte* )(((((long)(MeEndX - PosX)) * 4L) + PMemAddrBegin));
                        // Both greys are pre-scaled by Alpha once, so the loop only adds a
                        // constant per channel; with Alpha 128 and Light 255 the light term is
                        // 128.
                        int Grey = (Alpha * Light) / 0xff;
                        byte LightBlue = (byte)Grey;
                        byte LightGreen = (byte)Grey;
                        byte LightRed = (byte)Grey;
                        Grey = (Alpha * Dark) / 0xff;
                        byte DarkRed = (byte)Grey;
                        byte DarkGreen = (byte)Grey;
                        byte DarkBlue = (byte)Grey;
                        // Weight kept from the existing pixel. Each term is floored, so channel *
                        // CheckAlpha / 255 + Alpha * grey / 255 never exceeds CheckAlpha + Alpha =
                        // 255 and the sum always fits in a byte.
                        int CheckAlpha = 0xff - Alpha;
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            byte Red = *((byte* )(PMemAddrBegin + 2));
                            byte Green = *((byte* )(PMemAddrBegin + 1));
                            byte Blue = *PMemAddrBegin;
                            // The integer mean picks the grey. With Alpha 128 and Dark 0, a bright
                            // byte 200 becomes 200 * 127 / 255 = 99. With Light 255, a dark byte
                            // 50 becomes 24 + 128 = 152. The sbyte casts store just the low 8
                            // bits, so 152 lands in memory as 152.
                            if ((((Blue + Green) + Red) / 3) > 0x7f)
                            {
                                *((sbyte*) PMemAddrBegin) = (sbyte) (((Blue * CheckAlpha) / 0xff) + DarkBlue);
                                *((sbyte*) (PMemAddrBegin + 1)) = (sbyte) (((Green * CheckAlpha) / 0xff) + DarkGreen);
                                *((sbyte*) (PMemAddrBegin + 2)) = (sbyte) (((Red * CheckAlpha) / 0xff) + DarkRed);
                            }
                            else
                            {
                                *((sbyte*) PMemAddrBegin) = (sbyte) (((Blue * CheckAlpha) / 0xff) + LightBlue);
                                *((sbyte*) (PMemAddrBegin + 1)) = (sbyte) (((Green * CheckAlpha) / 0xff) + LightGreen);
                                *((sbyte*) (PMemAddrBegin + 2)) = (sbyte) (((Red * CheckAlpha) / 0xff) + LightRed);
                            }
                            // Advance one 4-byte pixel.
                            PMemAddrBegin += 4;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same span and clipping as DrawLineXGridAlpha, but bytes 0, 1 and 2 are each replaced
        /// through a per-channel lookup table. A pixel whose mean is above 127 uses Dark's pBlue,
        /// pGreen and pRed tables, and any other pixel uses Light's tables.
        /// </summary>
        protected unsafe void DrawLineXAlphaColor(int PosX, int PosY, int Width, EvreRaAlphaColor Light, EvreRaAlphaColor Dark)
        {
            // Any null color object or null pMem, a Width below 1, or a row outside the clip rows
            // returns before any table is read.
            if (((Width >= 1) && (Light != null)) && (((Light.pMem != null) && (Dark != null)) && ((Dark.pMem != null) && ((PosY >= this.MyBeginY) && (PosY < this.MyMaxY)))))
            {
                int MaxX = this.MyMaxX;
                if (PosX < MaxX)
                {
                    int BeginX = this.MyBeginX;
                    if ((Width + PosX) > BeginX)
                    {
                        int MeEndX;
                        int MaxEndX = this.MyMaxX;
                        if ((Width + PosX) >= MaxEndX)
                        {
                            MeEndX = MaxEndX;
                        }
                        else
                        {
                            MeEndX = Width + PosX;
                        }
                        if (PosX < BeginX)
                        {
                            PosX = BeginX;
                        }
                        // Start and exclusive end addresses on row PosY, computed the same way as
                        // in DrawLineXGridAlpha.
                        byte* PMemAddrBegin = (byte*) (((((long)(this.MyMemWidth * PosY)) + PosX) * 4L) + ((long) this.pMem));
                        byte* PMemAddrEnd = (byte* )(((((long)(MeEndX - PosX)) * 4L) + PMemAddrBegin));
                        // Each table is indexed by the current channel byte, so entries 0 to 255
                        // of every table are read. pRed, pDarkGreen and pDarkBlue all come from
                        // Dark, and the light branch reads Light.pRed directly.
                        byte* pGreen = Light.pGreen;
                        byte* pBlue = Light.pBlue;
                        byte* pRed = Dark.pRed;
                        byte* pDarkGreen = Dark.pGreen;
                        byte* pDarkBlue = Dark.pBlue;
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            byte Red = *((byte* )(PMemAddrBegin + 2));
                            byte Green = *((byte* )(PMemAddrBegin + 1));
                            byte Blue = *PMemAddrBegin;
                            // Byte 0 goes through a blue table, byte 1 through a green table and
                            // byte 2 through a red table; byte 3 is kept.
                            if ((((Green + Red) + Blue) / 3) > 0x7f)
                            {
                                *PMemAddrBegin = (byte) pDarkBlue[Blue];
                                *((byte*)(PMemAddrBegin + 1)) = (byte) pDarkGreen[Green];
                                *((byte*)(PMemAddrBegin + 2)) = (byte) pRed[Red];
                            }
                            else
                            {
                                *PMemAddrBegin = (byte) pBlue[Blue];
                                *((byte*)(PMemAddrBegin + 1)) = (byte) pGreen[Green];
                                *((byte*)(PMemAddrBegin + 2)) = (byte) Light.pRed[Red];
                            }
                            PMemAddrBegin += 4;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a one-row span in pure black or white, chosen per pixel so it stands out on any
        /// background. If bytes 0 to 2 sum to more than 384 the pixel becomes 0,0,0, otherwise it
        /// becomes 255,255,255. Byte 3 is kept.
        /// </summary>
        protected unsafe void DrawLineXSelect(int PosX, int PosY, int Width)
        {
            if (Width >= 1 && PosY >= MyBeginY && PosY < MyMaxY)
            {
                int MaxX = MyMaxX;
                if (PosX < MaxX)
                {
                    int BeginX = MyBeginX;
                    if ((Width + PosX) > BeginX)
                    {
                        int MeEndX;
                        // CheckEndX is the unclamped exclusive end; it is clamped to MaxX before
                        // the start is moved to BeginX.
                        int CheckEndX = Width + PosX;
                        if (CheckEndX >= MaxX)
                        {
                            MeEndX = MaxX;
                        }
                        else
                        {
                            MeEndX = CheckEndX;
                        }
                        if (PosX < BeginX)
                        {
                            PosX = BeginX;
                        }
                        // Begin and end are both measured from the start of row PosY, so the end
                        // equals the begin plus (MeEndX - PosX) pixels.
                        byte* PMemAddrBegin = ((byte*)((long)(MyMemWidth * PosY + PosX) * 4 + (long)pMem));
                        byte* PMemAddrEnd = ((byte*)((long)(MyMemWidth * PosY + MeEndX) * 4 + (long)pMem));
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            // Bright or dark by sum: 200,200,0 sums to 400 and turns black, while
                            // 128,128,128 sums to exactly 384 and turns white.
                            if ((*(PMemAddrBegin + 2) + *(PMemAddrBegin + 1) + *PMemAddrBegin) > 384)
                            {
                                // 暗线条
                                *(PMemAddrBegin + 2) = 0;
                                *(PMemAddrBegin + 1) = 0;
                                *(PMemAddrBegin + 0) = 0;
                            }
                            else
                            {
                                //亮线条
                                *(PMemAddrBegin + 2) = (byte)0xFF;
                                *(PMemAddrBegin + 1) = (byte)0xFF;
                                *(PMemAddrBegin + 0) = (byte)0xFF;
                            }
                            // Step one pixel; sizeof(uint) is 4, the pixel size.
                            PMemAddrBegin += sizeof(uint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like DrawLineXSelect but blended by Alpha: each of bytes 0 to 2 is scaled by (255 -
        /// Alpha) / 255, and dark pixels then get Alpha added. Alpha 0 leaves every pixel
        /// unchanged, and Alpha 255 gives the same black or white as DrawLineXSelect.
        /// </summary>
        protected unsafe void DrawLineXSelectAlpha(int PosX, int PosY, int Width, byte Alpha)
        {
            if (Width >= 1 && PosY >= MyBeginY && PosY < MyMaxY)
            {
                Int32 MaxX = MyMaxX;
                if (PosX < MaxX)
                {
                    Int32 BeginX = MyBeginX;
                    if ((Width + PosX) > BeginX)
                    {
                        Int32 MeEndX;
                        Int32 CheckEndX = Width + PosX;
                        if (CheckEndX >= MaxX)
                        {
                            MeEndX = MaxX;
                        }
                        else
                        {
                            MeEndX = CheckEndX;
                        }
                        if (PosX < BeginX)
                        {
                            PosX = BeginX;
                        }
                        // pMeEnd is a copy of the buffer start used for both address computations.
                        UInt32* pMeEnd = pMem;
                        Byte* PMemAddrBegin = (Byte*)((MyMemWidth * PosY + PosX) * 4 + (Int64)pMeEnd);
                        Byte* PMemAddrEnd = (Byte*)((MyMemWidth * PosY + MeEndX) * 4 + (Int64)pMeEnd);
                        // With Alpha 64, CheckAlpha is 191, so a bright byte 200 becomes 200 * 191
                        // / 255 = 149 and a dark byte 100 becomes 74 + 64 = 138. The largest
                        // result, 255 * 191 / 255 + 64, is 255, so no byte wraps.
                        Byte CheckAlpha = (Byte)(0xFF - Alpha);
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            Byte Blue = *(PMemAddrBegin + 2);
                            Byte Green = *(PMemAddrBegin + 1);
                            Byte Red = *(PMemAddrBegin + 0);
                            // Same more-than-384 test as DrawLineXSelect; the local names label
                            // offsets 2, 1 and 0, and each value is written back to the offset it
                            // was read from.
                            if ((Red + Green + Blue) > 384)
                            {
                                // 暗线条
                                *(PMemAddrBegin + 2) = (Byte)((Blue * CheckAlpha) / 0xFF);
                                *(PMemAddrBegin + 1) = (Byte)((Green * CheckAlpha) / 0xFF);
                                *(PMemAddrBegin + 0) = (Byte)((Red * CheckAlpha) / 0xFF);
                            }
                            else
                            {
                                //亮线条
                                *(PMemAddrBegin + 2) = (Byte)((Blue * CheckAlpha) / 0xFF + Alpha);
                                *(PMemAddrBegin + 1) = (Byte)((Green * CheckAlpha) / 0xFF + Alpha);
                                *(PMemAddrBegin + 0) = (Byte)((Red * CheckAlpha) / 0xFF + Alpha);
                            }
                            PMemAddrBegin += sizeof(UInt32);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each pixel of the clipped row with a full 32-bit value: DarkColor where bytes 0
        /// to 2 sum above 384 and LightColor elsewhere. Unlike the other X variants, byte 3 is
        /// overwritten too, with whatever the caller's color holds there.
        /// </summary>
        protected unsafe void DrawLineXSelectColor(int PosX, int PosY, int Width, UInt32 LightColor, UInt32 DarkColor)
        {
            if (Width >= 1 && PosY >= MyBeginY && PosY < MyMaxY)
            {
                Int32 MaxX = MyMaxX;
                if (PosX < MaxX)
                {
                    Int32 BeginX = MyBeginX;
                    if ((Width + PosX) > BeginX)
                    {
                        Int32 MeEndX;
                        Int32 CheckEndX = Width + PosX;
                        if (CheckEndX >= MaxX)
                        {
                            MeEndX = MaxX;
                        }
                        else
                        {
                            MeEndX = CheckEndX;
                        }
                        if (PosX < BeginX)
                        {
                            PosX = BeginX;
                        }
                        UInt32* pMeEnd = pMem;
                        Byte* PMemAddrBegin = (Byte*)((MyMemWidth * PosY + PosX) * 4 + (Int64)pMeEnd);
                        Byte* PMemAddrEnd = (Byte*)((MyMemWidth * PosY + MeEndX) * 4 + (Int64)pMeEnd);
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            // Only the brightness test reads the pixel; the following store
                            // replaces all four bytes at once.
                            if ((*(PMemAddrBegin + 2) + *(PMemAddrBegin + 1) + *PMemAddrBegin) > 384)
                            {
                                // 暗线条
                                *((UInt32*)PMemAddrBegin) = DarkColor;
                            }
                            else
                            {
                                //亮线条
                                *((UInt32*)PMemAddrBegin) = LightColor;
                            }
                            PMemAddrBegin += sizeof(UInt32);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fills a one-column span of Height pixels downward from (PosX, PosY) with Color. Nothing
        /// is drawn when Height is below 1 or when the column lies outside [MyBeginX, MyMaxX).
        /// </summary>
        protected unsafe void DrawLineY(int PosX, int PosY, int Height, UInt32 Color)
        {
            if (Height >= 1 && PosX >= MyBeginX && PosX < MyMaxX)
            {
                Int32 MaxY = MyMaxY;
                if (PosY < MaxY)
                {
                    Int32 BeginY = MyBeginY;
                    if ((Height + PosY) > BeginY)
                    {
                        Int32 MeEndY;
                        Int32 CheckEndY = Height + PosY;
                        // Clamp the exclusive end row: PosY 90 and Height 30 with MyMaxY 100 stop
                        // after row 99.
                        if (CheckEndY >= MaxY)
                        {
                            MeEndY = MaxY;
                        }
                        else
                        {
                            MeEndY = CheckEndY;
                        }
                        // Raise the start only after the end row is fixed, so PosY -5 and Height
                        // 10 with MyBeginY 0 draw rows 0 to 4.
                        if (PosY < BeginY)
                        {
                            PosY = BeginY;
                        }
                        Int32 MyWidth = MyMemWidth;
                        UInt32* PMemAddrBegin = ((UInt32*)((MyWidth * PosY + PosX) * 4 + (Int64)pMem));
                        // The end pointer lies (MeEndY - PosY) whole rows below the start in the
                        // same column, so the loop stops right after the last clipped row.
                        UInt32* PMemAddrEnd = (UInt32*)((UInt64)PMemAddrBegin + (UInt64)((MeEndY - PosY) * MyWidth * 4));
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            *PMemAddrBegin = Color;
                            // Step one row down, MyMemWidth pixels of 4 bytes.
                            PMemAddrBegin = (UInt32*)(MyWidth * 4 + (Int64)PMemAddrBegin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recolors a one-column span through one of two byte lookup tables. Pixels whose bytes 0
        /// to 2 average above 127 use Dark.pMem, and others use Light.pMem. The same table serves
        /// all three bytes, and byte 3 is untouched.
        /// </summary>
        protected unsafe void DrawLineYItemColor(int PosX, int PosY, int Height, EvreRaItemColor Light, EvreRaItemColor Dark)
        {
            // Each null check returns before any table is read; Height below 1 also draws nothing.
            if (Height >= 1 && Light != null)
            {
                byte* pMemLight = Light.pMem;
                if (pMemLight != null && Dark != null)
                {
                    byte* pMemDark = Dark.pMem;
                    if (pMemDark != null)
                    {
                        if (PosX >= MyBeginX && PosX < MyMaxX)
                        {
                            Int32 MaxY = MyMaxY;
                            if (PosY < MaxY)
                            {
                                Int32 BeginY = MyBeginY;
                                if ((Height + PosY) > BeginY)
                                {
                                    Int32 MeEndY;
                                    Int32 CheckEndY = Height + PosY;
                                    if (CheckEndY >= MaxY)
                                    {
                                        MeEndY = MaxY;
                                    }
                                    else
                                    {
                                        MeEndY = CheckEndY;
                                    }
                                    if (PosY < BeginY)
                                    {
                                        PosY = BeginY;
                                    }
                                    Int32 MyWidth = MyMemWidth;
                                    // Row stride in bytes as a 64-bit value, used both for the
                                    // span length and for the step between pixels.
                                    Int64 MyWidthLong = (Int64)MyWidth << 2;
                                    UInt32* PMemAddrBegin = ((UInt32*)((MyWidth * PosY + PosX) * 4 + (Int64)pMem));
                                    UInt32* PMemAddrEnd = (UInt32*)((UInt64)PMemAddrBegin + (UInt64)((MeEndY - PosY) * MyWidthLong));
                                    byte* LightTable = pMemLight;
                                    byte* DarkTable = pMemDark;
                                    while (PMemAddrBegin < PMemAddrEnd)
                                    {
                                        // The local names label offsets 2, 1 and 0. Each byte is
                                        // looked up at its own value, so entries 0 to 255 of the
                                        // chosen table are read.
                                        Byte BlueMr = *((Byte*)PMemAddrBegin + 2);
                                        Byte GreenMr = *((Byte*)PMemAddrBegin + 1);
                                        Byte RedMr = *((Byte*)PMemAddrBegin + 0);
                                        if (((RedMr + GreenMr + BlueMr) / 3) > 0x7F)
                                        {
                                            *((Byte*)PMemAddrBegin + 0) = DarkTable[RedMr];
                                            *((Byte*)PMemAddrBegin + 1) = DarkTable[GreenMr];
                                            *((Byte*)PMemAddrBegin + 2) = DarkTable[BlueMr];
                                        }
                                        else
                                        {
                                            *((Byte*)PMemAddrBegin + 0) = LightTable[RedMr];
                                            *((Byte*)PMemAddrBegin + 1) = LightTable[GreenMr];
                                            *((Byte*)PMemAddrBegin + 2) = LightTable[BlueMr];
                                        }
                                        PMemAddrBegin = (UInt32*)(MyWidthLong + (Int64)PMemAddrBegin);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-table form: bytes 0, 1 and 2 of every pixel in the clipped column are replaced by
        /// ItemColor.pMem at their own value, with no brightness test. Byte 3 is left as it was.
        /// </summary>
        protected unsafe void DrawLineYItemColor(int PosX, int PosY, int Height, EvreRaItemColor ItemColor)
        {
            // A null ItemColor, a null table or a Height below 1 returns without drawing.
            if (Height >= 1 && ItemColor != null)
            {
                byte* pMemDark = ItemColor.pMem;
                if (pMemDark != null)
                {
                    if (PosX >= MyBeginX && PosX < MyMaxX)
                    {
                        Int32 MaxY = MyMaxY;
                        if (PosY < MaxY)
                        {
                            Int32 BeginY = MyBeginY;
                            if ((Height + PosY) > BeginY)
                            {
                                Int32 MeEndY;
                                Int32 CheckEndY = Height + PosY;
                                if (CheckEndY >= MaxY)
                                {
                                    MeEndY = MaxY;
                                }
                                else
                                {
                                    MeEndY = CheckEndY;
                                }
                                if (PosY < BeginY)
                                {
                                    PosY = BeginY;
                                }
                                Int32 MyWidth = MyMemWidth;
                                Int64 MyWidthLong = (Int64)MyWidth << 2;
                                UInt32* PMemAddrBegin = ((UInt32*)((MyWidth * PosY + PosX) * 4 + (Int64)pMem));
                                UInt32* PMemAddrEnd = (UInt32*)((UInt64)PMemAddrBegin + (UInt64)((MeEndY - PosY) * MyWidthLong));
                                byte* Table = pMemDark;
                                // Each store reads its byte before overwriting it, so each channel
                                // is remapped from its original value.
                                while (PMemAddrBegin < PMemAddrEnd)
                                {
                                    *((Byte*)PMemAddrBegin + 0) = Table[*((Byte*)PMemAddrBegin + 0)];
                                    *((Byte*)PMemAddrBegin + 1) = Table[*((Byte*)PMemAddrBegin + 1)];
                                    *((Byte*)PMemAddrBegin + 2) = Table[*((Byte*)PMemAddrBegin + 2)];
                                    PMemAddrBegin = (UInt32*)(MyWidthLong + (Int64)PMemAddrBegin);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawLineXGridAlpha: the same Alpha-weighted blend toward grey
        /// Dark for bright pixels and grey Light for dark ones. It runs down a clipped column,
        /// stepping one row per pixel.
        /// </summary>
        protected unsafe void DrawLineYGridAlpha(int PosX, int PosY, int Height, byte Alpha, byte Light, byte Dark)
        {
            if (Height >= 1 && PosX >= MyBeginX && PosX < MyMaxX)
            {
                int MaxY = this.MyMaxY;
                if (PosY < MaxY)
                {
                    int BeginY = this.MyBeginY;
                    if ((Height + PosY) > BeginY)
                    {
                        int MeEndY;
                        int MaxEndY = this.MyMaxY;
                        if ((Height + PosY) >= MaxEndY)
                        {
                            MeEndY = MaxEndY;
                        }
                        else
                        {
                            MeEndY = Height + PosY;
                        }
                        if (PosY < BeginY)
                        {
                            PosY = BeginY;
                        }
                        int MyWidth = this.MyMemWidth;
                        long MyWidthLong = ((long)MyWidth) << 2;
                        byte* PMemAddrBegin = (byte*) ((((long)(MyWidth * PosY)) + PosX) * 4L + ((long) this.pMem));
                        // The end pointer lies (MeEndY - PosY) rows below the start; the product
                        // is taken in 64 bits through MyWidthLong.
                        byte* PMemAddrEnd = (byte*) ((((long)((MeEndY - PosY) * MyWidthLong)) + PMemAddrBegin));

                        // Greys are pre-scaled once, as in the horizontal form. Alpha 255 with
                        // Dark 0 makes bright pixels fully black, and Alpha 0 leaves every pixel
                        // as it was.
                        int Grey = (Alpha * Light) / 0xff;
                        byte LightBlue = (byte)Grey;
                        byte LightGreen = (byte)Grey;
                        byte LightRed = (byte)Grey;
                        Grey = (Alpha * Dark) / 0xff;
                        byte DarkBlue = (byte)Grey;
                        byte DarkGreen = (byte)Grey;
                        byte DarkRed = (byte)Grey;
                        int CheckAlpha = 0xff - Alpha;
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            byte Red = *((byte* )(PMemAddrBegin + 2));
                            byte Green = *((byte* )(PMemAddrBegin + 1));
                            byte Blue = *PMemAddrBegin;
                            // A mean over 127 takes the dark grey; for example 10,20,30 has mean
                            // 20 and blends toward Light.
                            if ((((Blue + Green) + Red) / 3) > 0x7f)
                            {
                                *((sbyte*) PMemAddrBegin) = (sbyte) (((Blue * CheckAlpha) / 0xff) + DarkBlue);
                                *((sbyte*) (PMemAddrBegin + 1)) = (sbyte) (((Green * CheckAlpha) / 0xff) + DarkGreen);
                                *((sbyte*) (PMemAddrBegin + 2)) = (sbyte) (((Red * CheckAlpha) / 0xff) + DarkRed);
                            }
                            else
                            {
                                *((sbyte*) PMemAddrBegin) = (sbyte) (((Blue * CheckAlpha) / 0xff) + LightBlue);
                                *((sbyte*) (PMemAddrBegin + 1)) = (sbyte) (((Green * CheckAlpha) / 0xff) + LightGreen);
                                *((sbyte*) (PMemAddrBegin + 2)) = (sbyte) (((Red * CheckAlpha) / 0xff) + LightRed);
                            }
                            // Step down one row in bytes.
                            PMemAddrBegin = (byte*)(MyWidthLong + PMemAddrBegin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawLineXAlphaColor. Bytes 0, 1 and 2 of each pixel in the
        /// clipped column go through the blue, green and red tables: Dark's when the mean is above
        /// 127, Light's otherwise. Any null color or null pMem skips drawing.
        /// </summary>
        protected unsafe void DrawLineYAlphaColor(int PosX, int PosY, int Height, EvreRaAlphaColor Light, EvreRaAlphaColor Dark)
        {
            if (((Height >= 1) && (Light != null)) && (((Light.pMem != null) && (Dark != null)) && ((Dark.pMem != null) && ((PosX >= this.MyBeginX) && (PosX < this.MyMaxX)))))
            {
                int MaxY = this.MyMaxY;
                if (PosY < MaxY)
                {
                    int BeginY = this.MyBeginY;
                    if ((Height + PosY) > BeginY)
                    {
                        int MeEndY;
                        int MaxEndY = this.MyMaxY;
                        if ((Height + PosY) >= MaxEndY)
                        {
                            MeEndY = MaxEndY;
                        }
                        else
                        {
                            MeEndY = Height + PosY;
                        }
                        if (PosY < BeginY)
                        {
                            PosY = BeginY;
                        }
                        int MyWidth = this.MyMemWidth;
                        long MyWidthLong = ((long)MyWidth) << 2;
                        byte* PMemAddrBegin = (byte*)((((long)(MyWidth * PosY)) + PosX) * 4L + ((long)this.pMem));
                        byte* PMemAddrEnd = (byte*)((((long)((MeEndY - PosY) * MyWidthLong)) + PMemAddrBegin));
                        byte* pBlue = Light.pBlue;
                        byte* pGreen = Light.pGreen;
                        byte* pRed = Dark.pRed;
                        byte* pDarkGreen = Dark.pGreen;
                        byte* pDarkBlue = Dark.pBlue;
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            byte Red = *((byte*)(PMemAddrBegin + 2));
                            byte Green = *((byte*)(PMemAddrBegin + 1));
                            byte Blue = *PMemAddrBegin;
                            if ((((Blue + Green) + Red) / 3) > 0x7f)
                            {
                                *((byte*)(PMemAddrBegin + 0)) = (byte)pDarkBlue[Blue];
                                *((byte*)(PMemAddrBegin + 1)) = (byte)pDarkGreen[Green];
                                *((byte*)(PMemAddrBegin + 2)) = (byte)pRed[Red];
                            }
                            else
                            {
                                *((byte*)(PMemAddrBegin + 0)) = (byte)pBlue[Blue];
                                *((byte*)(PMemAddrBegin + 1)) = (byte)pGreen[Green];
                                *((byte*)(PMemAddrBegin + 2)) = (byte)Light.pRed[Red];
                            }
                            // Step one row; only bytes 0 to 2 of the pixel were changed.
                            PMemAddrBegin = (byte*)(MyWidthLong + PMemAddrBegin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawLineXSelect: each pixel in the clipped column turns black
        /// when bytes 0 to 2 sum above 384 and white otherwise. Byte 3 stays unchanged.
        /// </summary>
        protected unsafe void DrawLineYSelect(int PosX, int PosY, int Height)
        {
            if (Height >= 1 && PosX >= MyBeginX && PosX < MyMaxX)
            {
                Int32 MaxY = MyMaxY;
                if (PosY < MaxY)
                {
                    Int32 CheckEndY = Height + PosY;
                    Int32 BeginY = MyBeginY;
                    // The start is raised before the end is clamped here. The two clip steps don't
                    // depend on each other, so the resulting span matches the other Y methods.
                    if (CheckEndY > BeginY)
                    {
                        Int32 MeEndY = CheckEndY;
                        if (PosY < BeginY)
                        {
                            PosY = BeginY;
                        }
                        if (MeEndY > MaxY)
                        {
                            MeEndY = MaxY;
                        }
                        Int32 MyWidth = MyMemWidth;
                        UInt32* pMe = pMem;
                        Byte* PMemAddrBegin = (Byte*)((MyWidth * PosY + PosX) * 4 + (Int64)pMe);
                        // Exclusive end at row MeEndY in the same column, so the loop covers
                        // MeEndY - PosY rows.
                        Byte* PMemAddrEnd = (Byte*)((MyWidth * MeEndY + PosX) * 4 + (Int64)pMe);
                        // MyWidth becomes the byte stride here; both pointers above need it as a
                        // pixel count, so this shift must stay after them.
                        MyWidth = MyWidth << 2;
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            // BE2 points at byte 2; BE2 - 1 and BE2 - 2 reach bytes 1 and 0.
                            Byte *BE2 = (PMemAddrBegin + 2);
                            if (*BE2 + *(BE2 - 1) + *(BE2 - 2) > 384)
                            {
                                *(BE2 - 2) = 0;
                                *(BE2 - 1) = 0;
                                *BE2 = 0;
                            }
                            else
                            {
                                *(BE2 - 2) = (Byte)255;
                                *(BE2 - 1) = (Byte)255;
                                *BE2 = (Byte)255;
                            }
                            // Step down one row.
                            PMemAddrBegin += MyWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawLineXSelectAlpha: bytes 0 to 2 are scaled by (255 - Alpha) /
        /// 255, then dark pixels get Alpha added. Bright pixels thus fade toward black and dark
        /// ones toward white.
        /// </summary>
        protected unsafe void DrawLineYSelectAlpha(int PosX, int PosY, int Height, Byte Alpha)
        {
            if (Height >= 1 && PosX >= MyBeginX && PosX < MyMaxX)
            {
                Int32 MaxY = MyMaxY;
                if (PosY < MaxY)
                {
                    Int32 BeginY = MyBeginY;
                    if ((Height + PosY) > BeginY)
                    {
                        Int32 MeEndY;
                        Int32 CheckEndY = Height + PosY;
                        if (CheckEndY >= MaxY)
                        {
                            MeEndY = MaxY;
                        }
                        else
                        {
                            MeEndY = CheckEndY;
                        }
                        if (PosY < BeginY)
                        {
                            PosY = BeginY;
                        }
                        Int32 MyWidth = MyMemWidth;
                        UInt32* pMe = pMem;
                        Byte* PMemAddrBegin = ((Byte*)((MyWidth * PosY + PosX) * 4 + (Int64)pMe));
                        Byte* PMemAddrEnd = ((Byte*)((MyWidth * MeEndY + PosX) * 4 + (Int64)pMe));
                        Byte CheckAlpha = (Byte)(0xFF - Alpha);
                        // Switch MyWidth to a byte stride only after the pointers above, which
                        // used it as a pixel count.
                        MyWidth = MyWidth << 2;
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            Byte BlueMr = *(PMemAddrBegin + 2);
                            Byte GreenMr = *(PMemAddrBegin + 1);
                            Byte RedMr = *(PMemAddrBegin + 0);
                            Byte* PMemAddrBE2 = (PMemAddrBegin + 2);
                            // A sum above 384 takes the darkening branch; with Alpha 255 the
                            // result is pure black or white, and with Alpha 0 nothing changes.
                            if ((RedMr + GreenMr + BlueMr) > 384)
                            {
                                // 暗线条
                                *(PMemAddrBE2 - 2) = (Byte)((RedMr * CheckAlpha) / 0xFF);
                                *(PMemAddrBE2 - 1) = (Byte)((GreenMr * CheckAlpha) / 0xFF);
                                *PMemAddrBE2 = (Byte)((BlueMr * CheckAlpha) / 0xFF);
                            }
                            else
                            {
                                //亮线条
                                *(PMemAddrBE2 - 2) = (Byte)((RedMr * CheckAlpha) / 0xFF + Alpha);
                                *(PMemAddrBE2 - 1) = (Byte)((GreenMr * CheckAlpha) / 0xFF + Alpha);
                                *PMemAddrBE2 = (Byte)((BlueMr * CheckAlpha) / 0xFF + Alpha);
                            }
                            // Step down one row.
                            PMemAddrBegin += MyWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawLineXSelectColor. Each pixel in the clipped column is
        /// replaced as a whole 32-bit value, byte 3 included: DarkColor when bytes 0 to 2 sum above
        /// 384, LightColor otherwise.
        /// </summary>
        protected unsafe void DrawLineYSelectColor(int PosX, int PosY, int Height, UInt32 LightColor, UInt32 DarkColor)
        {
            if (Height >= 1 && PosX >= MyBeginX && PosX < MyMaxX)
            {
                Int32 MaxY = MyMaxY;
                if (PosY < MaxY)
                {
                    Int32 BeginY = MyBeginY;
                    if ((Height + PosY) > BeginY)
                    {
                        Int32 MeEndY;
                        Int32 CheckEndY = Height + PosY;
                        if (CheckEndY >= MaxY)
                        {
                            MeEndY = MaxY;
                        }
                        else
                        {
                            MeEndY = CheckEndY;
                        }
                        if (PosY < BeginY)
                        {
                            PosY = BeginY;
                        }
                        Int32 MyWidth = MyMemWidth;
                        UInt32* pMe = pMem;
                        Byte* PMemAddrBegin = ((Byte*)((MyWidth * PosY + PosX) * 4 + (Int64)pMe));
                        Byte* PMemAddrEnd = ((Byte*)((MyWidth * MeEndY + PosX) * 4 + (Int64)pMe));
                        // Byte stride set after the pointer math, as in DrawLineYSelect.
                        MyWidth = MyWidth << 2;
                        while (PMemAddrBegin < PMemAddrEnd)
                        {
                            if ((*(PMemAddrBegin + 1 + 1) + *PMemAddrBegin + *(PMemAddrBegin + 1)) > 384)
                            {
                                // 暗线条
                                *((UInt32*)PMemAddrBegin) = DarkColor;
                            }
                            else
                            {
                                //亮线条
                                *((UInt32*)PMemAddrBegin) = LightColor;
                            }
                            PMemAddrBegin += MyWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a straight line from (APosX, APosY) to (BPosX, BPosY) in Color, both ends
        /// included. It steps one pixel at a time along the axis with the larger extent. The other
        /// coordinate is computed afresh from point A with the line equation and rounded by
        /// Convert.ToInt32 (round half to even), so rounding errors never accumulate. The main-axis
        /// range is trimmed to the clip rectangle first, and each pixel is still checked on the
        /// other axis before it is written.
        /// </summary>
        protected unsafe void DrawLine(int APosX, int APosY, int BPosX, int BPosY, UInt32 Color)
        {
            // Coarse rejection: the line is skipped only when both ends lie past the same edge of
            // the clip rectangle. A line that misses the rectangle can still reach the loops,
            // which discard its pixels one by one.
            if (APosY < MyMaxY || BPosY < MyMaxY)
            {
                if (APosY >= MyBeginY || BPosY >= MyBeginY)
                {
                    if (APosX < MyMaxX || BPosX < MyMaxX)
                    {
                        if (APosX >= MyBeginX || BPosX >= MyBeginX)
                        {
                            UInt32* pMe = pMem;
                            // When A equals B, the four tests above place that single point inside
                            // the rectangle, so it is written directly with no further clipping.
                            int MyWidth = MyMemWidth;
                            // 判断 两点是否相等
                            if ((APosX == BPosX) && (APosY == BPosY))
                            {
                                *((UInt32*)((MyWidth * APosY + APosX) * 4 + (Int64)pMe)) = Color;
                            }
                            else
                            {
                                //  计算两点的差值
                                double dPosX = BPosX - APosX;
                                // Differences are doubles, so the slope divisions below keep their
                                // fractions until Convert.ToInt32 rounds them.
                                double dPosY = BPosY - APosY;
                                // 判断 那个值的差价最大
                                if (Math.Abs(dPosX) >= Math.Abs(dPosY))
                                {
                                    // X 轴 作为判断基础
                                    int StartX;
                                    int EndX;
                                    // Order the ends so the loop runs from smaller to larger X,
                                    // whichever order the caller gave.
                                    if (dPosX > 0)
                                    {
                                        StartX = APosX;
                                        EndX = BPosX;
                                    }
                                    else
                                    {
                                        StartX = BPosX;
                                        EndX = APosX;
                                    }
                                    // 计算 线的 开始和结束 的 Y 轴坐标
                                    int BeginDrawY = Convert.ToInt32((StartX - APosX) * dPosY / dPosX) + APosY;
                                    // Y of the line at each end, from y = (x - APosX) * dPosY /
                                    // dPosX + APosY. For a horizontal line dPosY is 0, but the
                                    // entry tests then keep APosY inside [MyBeginY, MyMaxY), so no
                                    // trim below that divides by dPosY is taken.
                                    int CheckDrawY = Convert.ToInt32((EndX - APosX) * dPosY / dPosX) + APosY;
                                    // 开始对边界进行裁切
                                    if (CheckDrawY < MyBeginY)
                                    {
                                        // 裁切 越过 上边界  的 一侧
                                        EndX = Convert.ToInt32((MyBeginY - APosY - 1) * dPosX / dPosY) + APosX;
                                    }
                                    // 裁切完成后在来判断 另外一线
                                    if (CheckDrawY > MyMaxY)
                                    {
                                        // 裁切 越过 下边界 的 一侧 (前提 另一端 没有 越过上边界)
                                        EndX = Convert.ToInt32((MyMaxY - APosY) * dPosX / dPosY) + APosX;
                                    }
                                    // 判断 另外一头 是否 越界
                                    if (BeginDrawY < MyBeginY)
                                    {
                                        // 线 头 越过边界 裁切 线头
                                        StartX = Convert.ToInt32(((MyBeginY - APosY - 1) * dPosX) / dPosY) + APosX;
                                    }
                                    // When an end's Y falls outside the rows, its X moves to where
                                    // the line meets row MyBeginY - 1 or row MyMaxY. Both rows lie
                                    // just outside the rectangle, and the per-pixel row check in
                                    // the loop drops any pixel still outside.
                                    if (BeginDrawY > MyMaxY)
                                    {
                                        // 线 头 越过 下边界 进行裁切(前提  尾部 没有越上边界)
                                        StartX = Convert.ToInt32((MyMaxY - APosY) * dPosX / dPosY) + APosX;
                                    }
                                    // 对 X 轴 进行左右的 边界 检查
                                    if (StartX < MyBeginX)
                                    {
                                        // 越过 左 边界
                                        StartX = MyBeginX;
                                    }
                                    // Clamp the column range to [MyBeginX, MyMaxX - 1]; if that
                                    // leaves StartX greater than EndX, the loop draws nothing.
                                    if (EndX >= MyMaxX)
                                    {
                                        // 越过 右 边界
                                        EndX = MyMaxX - 1;
                                    }
                                    // 都裁切 完毕后开始绘制
                                    int CheckY = StartX;
                                    // CheckY walks the columns, and dCheckPosX is its distance
                                    // from APosX, used to recompute Y each step. For example, A
                                    // (0,0) and B (10,5) give Y = round(x * 0.5): x 1 gives 0.5,
                                    // rounded to 0, and x 3 gives 1.5, rounded to 2.
                                    int dCheckPosX = StartX - APosX;
                                    while (CheckY <= EndX)
                                    {
                                        int CheckPosY = Convert.ToInt32(dCheckPosX * dPosY / dPosX) + APosY;
                                        // Columns are already clamped, so only the row is checked
                                        // before the write.
                                        if (CheckPosY >= MyBeginY && CheckPosY < MyMaxY)
                                        {
                                            *((UInt32*)((CheckPosY * MyWidth + CheckY) * 4 + (Int64)pMe)) = Color;
                                        }
                                        // 加人计数
                                        CheckY += 1;
                                        dCheckPosX += 1;
                                    }
                                }
                                else
                                {
                                    // Y 计算
                                    // Y 轴 作为判断基础
                                    int StartY;
                                    int EndY;
                                    // Y-major case, mirroring the one above. The ends are ordered
                                    // by Y, the range is trimmed against the left and right edges,
                                    // rows are clamped, and X is recomputed from A for each row.
                                    if (dPosY > 0)
                                    {
                                        StartY = APosY;
                                        EndY = BPosY;
                                    }
                                    else
                                    {
                                        StartY = BPosY;
                                        EndY = APosY;
                                    }
                                    // 计算 线的 开始和结束 的 X 轴坐标
                                    int BeginDrawX = Convert.ToInt32((StartY - APosY) * dPosX / dPosY) + APosX;
                                    // For a vertical line dPosX is 0, but the entry tests then
                                    // keep APosX inside [MyBeginX, MyMaxX), so no trim below that
                                    // divides by dPosX is taken.
                                    int CheckDrawX = Convert.ToInt32((EndY - APosY) * dPosX / dPosY) + APosX;
                                    // 开始对边界进行裁切
                                    if (CheckDrawX < MyBeginX)
                                    {
                                        // 裁切 越过 左边界  的 一侧
                                        EndY = Convert.ToInt32((MyBeginX - APosX - 1) * dPosY / dPosX) + APosY;
                                    }
                                    // 裁切完成后在来判断 另外一线
                                    if (CheckDrawX > MyMaxX)
                                    {
                                        // 裁切 越过 右边界 的 一侧 (前提 另一端 没有 越过左边界)
                                        EndY = Convert.ToInt32((MyMaxX - APosX) * dPosY / dPosX) + APosY;
                                    }
                                    // 判断 另外一头 是否 越界
                                    if (BeginDrawX < MyBeginX)
                                    {
                                        // 线 头 越过边界 裁切 线为
                                        StartY = Convert.ToInt32(((MyBeginX - APosX - 1) * dPosY) / dPosX) + APosY;
                                    }
                                    // Trimming the start mirrors the end: columns MyBeginX - 1 and
                                    // MyMaxX lie just outside, and the column check in the loop
                                    // removes any leftover pixel.
                                    if (BeginDrawX > MyMaxX)
                                    {
                                        // 线 头 越过 右边界 进行裁切(前提  尾部 没有越上边界)
                                        StartY = Convert.ToInt32((MyMaxX - APosX) * dPosY / dPosX) + APosY;
                                    }
                                    // 对 Y 轴 进行上下的 边界 检查
                                    if (StartY < MyBeginY)
                                    {
                                        // 越过 上 边界
                                        StartY = MyBeginY;
                                    }
                                    // After these clamps StartY is at least MyBeginY and EndY at
                                    // most MyMaxY - 1, so every row the loop visits is inside the
                                    // clip rows.
                                    if (EndY >= MyMaxY)
                                    {
                                        // 越过 下 边界
                                        EndY = MyMaxY - 1;
                                    }
                                    // 都裁切 完毕后开始绘制
                                    int CheckX;
                                    int CheckY = StartY;
                                    // X for each row comes from dCheckPosY rather than from an
                                    // added step; at B's row the formula gives exactly BPosX
                                    // unless that end was trimmed.
                                    int dCheckPosY = StartY - APosY;
                                    while (CheckY <= EndY)
                                    {
                                        CheckX = Convert.ToInt32(dCheckPosY * dPosX / dPosY) + APosX;
                                        // Rows are already clamped, so only the column is checked
                                        // before the write.
                                        if (CheckX >= MyBeginX && CheckX < MyMaxX)
                                        {
                                            *((UInt32*)((CheckY * MyWidth + CheckX) * 4 + (Int64)pMe)) = Color;
                                        }
                                        // 加人计数
                                        CheckY += 1;
                                        dCheckPosY += 1;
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
