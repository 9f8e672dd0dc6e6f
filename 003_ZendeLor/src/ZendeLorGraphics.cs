/*
 * Picks a scaling routine for drawing a source rectangle of image memory into a destination
 * buffer, for YUY2 and NV12 sources and for plain and Alpha drawing. Each public Quality method
 * rejects any rectangle or buffer dimension under 1. It then compares the source and destination
 * rectangle sizes on both axes and passes all of its arguments unchanged to one compress, direct
 * or 2X to 5X stretch routine. Two private helpers pick among 1X to 4X routines for 24-bit and
 * 32-bit sources from a pair of integer quality levels, and GetStretchQuality turns a size ratio
 * and a quality factor into such a level. A class-wide static pointer is exposed as YUVMemory, and
 * StartUp calls CreateYUVMemory.
 */
namespace ZendeLor
{
    using System; using System.Collections; using System.ComponentModel; using System.Diagnostics; using System.Drawing; using System.Windows.Forms; using System.Runtime.InteropServices; public partial class ZendeLorGraphics
    {
        /// <summary>
        /// Static, so every caller shares one pointer; it starts as a null pointer, and YUVMemory
        /// then returns IntPtr.Zero.
        /// </summary>
        private static unsafe uint* pYUVMemory;
        public static unsafe IntPtr YUVMemory
        {
            get
            {
                IntPtr pt = new IntPtr(ZendeLorGraphics.pYUVMemory);
                return pt;
            }
        }

        /// <summary>
        /// Turns a source-to-destination size into an integer quality level. QualityFactor is
        /// clamped to 1..100 and MaxFactor to 1..200 first, and the result is then clamped to
        /// 1..MaxFactor. DestValue must be nonzero: a zero divisor gives infinity or NaN, which
        /// Convert.ToInt32 rejects with an OverflowException.
        /// </summary>
        private static int GetStretchQuality(double QualityFactor, int MaxFactor, int ScrValue, int DestValue)
        {
            int Value;
            double DestValue2;
            int Factor;
            int Value2;
            if (QualityFactor < 1.0)
            {
                QualityFactor = 1.0;
            }
            else
            {
                if (QualityFactor > 100.0)
                {
                    QualityFactor = 100.0;
                }
            }
            if (MaxFactor < 1)
            {
                MaxFactor = 1;
            }
            else
            {
                if (MaxFactor > 200)
                {
                    MaxFactor = 200;
                }
            }
            DestValue2 = ((double) DestValue);
            // Computes ceil((Dest*(Q-1) + Src) / (Dest*Q)), which equals ceil((Src/Dest + Q - 1) /
            // Q). With Q=1 this is the plain ratio rounded up: Src=300 and Dest=100 give 3.
            // Raising Q pulls the level toward 1: Q=2 gives (100+300)/200 = 2, and Q=4 gives
            // 600/400 = 1.5, rounded up to 2.
            Value = Convert.ToInt32(Math.Ceiling(((DestValue2 * (QualityFactor - 1.0)) + ((double) ScrValue)) / (DestValue2 * QualityFactor)));
            // For positive sizes the quotient is above zero, so its ceiling is already at least 1.
            // This floor catches a zero source size (Src=0 with Q=1 gives 0) and negative values.
            if (Value >= 1)
            {
                Value2 = Value;
            }
            else
            {
                Value2 = 1;
            }
            Value = Value2;
            // Caps the level, e.g. a ratio of 500 with Q=1 and MaxFactor=200 returns 200.
            if (Value <= MaxFactor)
            {
                Factor = Value;
            }
            else
            {
                Factor = MaxFactor;
            }
            Value = Factor;
            return Value;
        }
        
        /// <summary>
        /// Routes by the larger of the two quality levels: both under 2 uses Stretch1X, both under
        /// 3 uses Compress2X, both under 4 uses Compress3X, and anything else uses Compress4X.
        /// Example: QualityX=1 and QualityY=3 fail the first two tests on Y and land on Compress3X.
        /// Levels of 0 or below count as under 2. When either level exceeds 4, it returns false and
        /// draws nothing, leaving larger factors to the caller. Unlike the 32-bit variant, it
        /// passes a separate source memory width alongside ScrWidth.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static unsafe bool DrawImage24BitStretch1XCompress4X(int QualityX, int QualityY, byte* pScrMem, int ScrMemWidth, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight)
        {
            bool Result;
            if ((QualityX <= 4) && (QualityY <= 4))
            {
                if ((QualityX < 2) && (QualityY < 2))
                {
                    ZendeLorGraphics.DrawImage24BitStretch1X(pScrMem, ScrMemWidth, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
                    Result = true;
                }
                else
                {
                    if ((QualityX < 3) && (QualityY < 3))
                    {
                        ZendeLorGraphics.DrawImage24BitCompress2X(pScrMem, ScrMemWidth, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
                        Result = true;
                    }
                    else
                    {
                        if ((QualityX < 4) && (QualityY < 4))
                        {
                            ZendeLorGraphics.DrawImage24BitCompress3X(pScrMem, ScrMemWidth, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
                            Result = true;
                        }
                        else
                        {
                            ZendeLorGraphics.DrawImage24BitCompress4X(pScrMem, ScrMemWidth, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
                            Result = true;
                        }
                    }
                }
            }
            else
            {
                Result = false;
            }
            return Result;
        }
        
        /// <summary>
        /// Uses the same routing and the same false result above 4 as the 24-bit variant, but reads
        /// uint* sources; no source memory width is passed, only ScrWidth and ScrHeight.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static unsafe bool DrawImage32BitStretch1XCompress4X(int QualityX, int QualityY, uint* pScrMem, int ScrWidth, int ScrHeight, uint* pDestMem, int DestWidth, int DestHeight)
        {
            bool Result;
            if ((QualityX <= 4) && (QualityY <= 4))
            {
                if ((QualityX < 2) && (QualityY < 2))
                {
                    ZendeLorGraphics.DrawImage32BitStretch1X(pScrMem, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
                    Result = true;
                }
                else
                {
                    if ((QualityX < 3) && (QualityY < 3))
                    {
                        ZendeLorGraphics.DrawImage32BitCompress2X(pScrMem, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
                        Result = true;
                    }
                    else
                    {
                        if ((QualityX < 4) && (QualityY < 4))
                        {
                            ZendeLorGraphics.DrawImage32BitCompress3X(pScrMem, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
                            Result = true;
                        }
                        else
                        {
                            ZendeLorGraphics.DrawImage32BitCompress4X(pScrMem, ScrWidth, ScrHeight, pDestMem, DestWidth, DestHeight);
                            Result = true;
                        }
                    }
                }
            }
            else
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Its only step is CreateYUVMemory; none of the Quality dispatchers below call it
        /// themselves.
        /// </summary>
        public static void StartUp()
        {
            ZendeLorGraphics.CreateYUVMemory();
        }

        /// <summary>
        /// When any rectangle side or any buffer dimension is under 1, nothing is drawn and no
        /// error is raised. Otherwise the ladder below picks exactly one routine. Position and
        /// every other argument are forwarded untouched, and this method does no clipping or
        /// placement itself.
        /// </summary>
        public static void DrawImageYUY2Quality(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect)
        {
            float SrcRectWidth;
            float SrcRectHeight;
            float DestRectWidth;
            DestRectWidth = DestRect.Width;
            float DestRectHeight = DestRect.Height;
            SrcRectWidth = SrcRect.Width;
            SrcRectHeight = SrcRect.Height;
            if ((!(DestRectWidth < 1f)) && ((!(DestRectHeight < 1f)) && ((!(SrcRectWidth < 1f)) && ((!(SrcRectHeight < 1f)) && ((SrcWidth >= 1) && ((SrcHeight >= 1) && ((DestWidth >= 1) && (DestHeight >= 1))))))))
            {
                // Shrinking by more than half on either axis takes priority over every other case:
                // Src 500×100 into Dest 200×100 takes CompressX2 because 500 > 400, even though
                // the height is unchanged.
                if ((SrcRectWidth > (DestRectWidth * 2.0)) || (SrcRectHeight > (DestRectHeight * 2.0)))
                {
                    ZendeLorGraphics.DrawImageYUY2CompressX2(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                }
                else
                {
                    // Any remaining shrink, up to 2x, on either axis goes to the direct routine,
                    // so a mixed case such as Src 300×100 into Dest 200×400 never reaches a
                    // stretch routine. The strict > sends an equal-size copy on to
                    // StretchQuality2X below, unlike DrawImageQuality, which uses >=.
                    if ((((double) SrcRectWidth) > ((double) DestRectWidth)) || (((double) SrcRectHeight) > ((double) DestRectHeight)))
                    {
                        ZendeLorGraphics.DrawImageYUY2(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                    }
                    else
                    {
                        // From here on, neither axis shrinks. The ladder takes the first N for
                        // which Src*N exceeds Dest on some axis, so the axis with the smaller
                        // enlargement decides. For example, Src 100×100 into Dest 250×180 gives 2X
                        // because 200 > 180 on height, although the width grows 2.5 times.
                        if (((SrcRectWidth * 2.0) > DestRectWidth) || ((SrcRectHeight * 2.0) > DestRectHeight))
                        {
                            ZendeLorGraphics.DrawImageYUY2StretchQuality2X(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                        }
                        else
                        {
                            if (((SrcRectWidth * 3.0) > DestRectWidth) || ((SrcRectHeight * 3.0) > DestRectHeight))
                            {
                                ZendeLorGraphics.DrawImageYUY2StretchQuality3X(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                            }
                            else
                            {
                                if (((SrcRectWidth * 4.0) > DestRectWidth) || ((SrcRectHeight * 4.0) > DestRectHeight))
                                {
                                    ZendeLorGraphics.DrawImageYUY2StretchQuality4X(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                                }
                                else
                                {
                                    // Reached only with an enlargement of at least 4x on both
                                    // axes, e.g. 100×100 into 400×400, since 400 > 400 fails.
                                    ZendeLorGraphics.DrawImageYUY2StretchQuality5X(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same guard and ladder as DrawImageYUY2Quality, with the same strict &gt; at the
        /// direct tier, so an equal-size copy goes to StretchQuality2X. SrcSampleMemWidth and
        /// SrcSampleHeight are forwarded untouched and play no part in the choice; only SrcWidth,
        /// SrcHeight and the two rectangles are tested.
        /// </summary>
        public static void DrawImageNV12Quality(JalviRaPosition Position, int SrcSampleMemWidth, int SrcSampleHeight, IntPtr SrcMemory, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect)
        {
            float SrcRectWidth;
            float SrcRectHeight;
            float DestRectWidth;
            DestRectWidth = DestRect.Width;
            float DestRectHeight = DestRect.Height;
            SrcRectWidth = SrcRect.Width;
            SrcRectHeight = SrcRect.Height;
            if ((!(DestRectWidth < 1f)) && ((!(DestRectHeight < 1f)) && ((!(SrcRectWidth < 1f)) && ((!(SrcRectHeight < 1f)) && ((SrcWidth >= 1) && ((SrcHeight >= 1) && ((DestWidth >= 1) && (DestHeight >= 1))))))))
            {
                if ((SrcRectWidth > (DestRectWidth * 2.0)) || (SrcRectHeight > (DestRectHeight * 2.0)))
                {
                    ZendeLorGraphics.DrawImageNV12CompressX2(Position, SrcSampleMemWidth, SrcSampleHeight, SrcMemory, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                }
                else
                {
                    if ((((double) SrcRectWidth) > ((double) DestRectWidth)) || (((double) SrcRectHeight) > ((double) DestRectHeight)))
                    {
                        ZendeLorGraphics.DrawImageNV12(Position, SrcSampleMemWidth, SrcSampleHeight, SrcMemory, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                    }
                    else
                    {
                        if (((SrcRectWidth * 2.0) > DestRectWidth) || ((SrcRectHeight * 2.0) > DestRectHeight))
                        {
                            ZendeLorGraphics.DrawImageNV12StretchQuality2X(Position, SrcSampleMemWidth, SrcSampleHeight, SrcMemory, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                        }
                        else
                        {
                            if (((SrcRectWidth * 3.0) > DestRectWidth) || ((SrcRectHeight * 3.0) > DestRectHeight))
                            {
                                ZendeLorGraphics.DrawImageNV12StretchQuality3X(Position, SrcSampleMemWidth, SrcSampleHeight, SrcMemory, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                            }
                            else
                            {
                                if (((SrcRectWidth * 4.0) > DestRectWidth) || ((SrcRectHeight * 4.0) > DestRectHeight))
                                {
                                    ZendeLorGraphics.DrawImageNV12StretchQuality4X(Position, SrcSampleMemWidth, SrcSampleHeight, SrcMemory, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                                }
                                else
                                {
                                    ZendeLorGraphics.DrawImageNV12StretchQuality5X(Position, SrcSampleMemWidth, SrcSampleHeight, SrcMemory, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same guard and ladder as the YUY2 dispatcher, except that the direct tier uses
        /// &gt;=. A 1:1 draw therefore goes to DrawImage rather than a stretch routine. So does any
        /// case where one axis keeps its size, e.g. Src 100×100 into Dest 100×300.
        /// </summary>
        public static void DrawImageQuality(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect)
        {
            float SrcRectWidth;
            float SrcRectHeight;
            float DestRectWidth;
            DestRectWidth = DestRect.Width;
            float DestRectHeight = DestRect.Height;
            SrcRectWidth = SrcRect.Width;
            SrcRectHeight = SrcRect.Height;
            if ((!(DestRectWidth < 1f)) && ((!(DestRectHeight < 1f)) && ((!(SrcRectWidth < 1f)) && ((!(SrcRectHeight < 1f)) && ((SrcWidth >= 1) && ((SrcHeight >= 1) && ((DestWidth >= 1) && (DestHeight >= 1))))))))
            {
                if ((SrcRectWidth > (DestRectWidth * 2.0)) || (SrcRectHeight > (DestRectHeight * 2.0)))
                {
                    ZendeLorGraphics.DrawImageCompressX2(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                }
                else
                {
                    if ((((double) SrcRectWidth) >= ((double) DestRectWidth)) || (((double) SrcRectHeight) >= ((double) DestRectHeight)))
                    {
                        ZendeLorGraphics.DrawImage(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                    }
                    else
                    {
                        if (((SrcRectWidth * 2.0) > DestRectWidth) || ((SrcRectHeight * 2.0) > DestRectHeight))
                        {
                            ZendeLorGraphics.DrawImageStretchQuality2X(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                        }
                        else
                        {
                            if (((SrcRectWidth * 3.0) > DestRectWidth) || ((SrcRectHeight * 3.0) > DestRectHeight))
                            {
                                ZendeLorGraphics.DrawImageStretchQuality3X(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                            }
                            else
                            {
                                if (((SrcRectWidth * 4.0) > DestRectWidth) || ((SrcRectHeight * 4.0) > DestRectHeight))
                                {
                                    ZendeLorGraphics.DrawImageStretchQuality4X(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                                }
                                else
                                {
                                    ZendeLorGraphics.DrawImageStretchQuality5X(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors DrawImageQuality, including the &gt;= at the direct tier, but dispatches to the
        /// Alpha-suffixed routines instead.
        /// </summary>
        public static void DrawImageQualityAlpha(JalviRaPosition Position, IntPtr SrcMemory, int SrcMemWidth, int SrcWidth, int SrcHeight, RectangleF SrcRect, IntPtr DestMemory, int DestWidth, int DestHeight, RectangleF DestRect)
        {
            float SrcRectWidth;
            float SrcRectHeight;
            float DestRectWidth;
            DestRectWidth = DestRect.Width;
            float DestRectHeight = DestRect.Height;
            SrcRectWidth = SrcRect.Width;
            SrcRectHeight = SrcRect.Height;
            if ((!(DestRectWidth < 1f)) && ((!(DestRectHeight < 1f)) && ((!(SrcRectWidth < 1f)) && ((!(SrcRectHeight < 1f)) && ((SrcWidth >= 1) && ((SrcHeight >= 1) && ((DestWidth >= 1) && (DestHeight >= 1))))))))
            {
                if ((SrcRectWidth > (DestRectWidth * 2.0)) || (SrcRectHeight > (DestRectHeight * 2.0)))
                {
                    ZendeLorGraphics.DrawImageCompressX2Alpha(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                }
                else
                {
                    if ((((double) SrcRectWidth) >= ((double) DestRectWidth)) || (((double) SrcRectHeight) >= ((double) DestRectHeight)))
                    {
                        ZendeLorGraphics.DrawImageAlpha(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                    }
                    else
                    {
                        if (((SrcRectWidth * 2.0) > DestRectWidth) || ((SrcRectHeight * 2.0) > DestRectHeight))
                        {
                            ZendeLorGraphics.DrawImageStretchQuality2XAlpha(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                        }
                        else
                        {
                            if (((SrcRectWidth * 3.0) > DestRectWidth) || ((SrcRectHeight * 3.0) > DestRectHeight))
                            {
                                ZendeLorGraphics.DrawImageStretchQuality3XAlpha(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                            }
                            else
                            {
                                if (((SrcRectWidth * 4.0) > DestRectWidth) || ((SrcRectHeight * 4.0) > DestRectHeight))
                                {
                                    ZendeLorGraphics.DrawImageStretchQuality4XAlpha(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                                }
                                else
                                {
                                    ZendeLorGraphics.DrawImageStretchQuality5XAlpha(Position, SrcMemory, SrcMemWidth, SrcWidth, SrcHeight, SrcRect, DestMemory, DestWidth, DestHeight, DestRect);
                                }
                            }
                        }
                    }
                }
            }
        }

        public ZendeLorGraphics()
        {
        }
        static ZendeLorGraphics()
        {
        }
    }
}
