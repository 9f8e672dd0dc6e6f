/*
 * Draws an image into a clip's 4-byte pixel buffer at an integer zoom factor. Each
 * DrawImage…Factor wrapper forwards to DrawFactor with a mode number, plus the back image or mask
 * and colour where its variant needs them. DrawFactor narrows the clip to the enlarged image, maps
 * each destination pixel back to a source pixel by integer division, and then copies it or hands
 * it to BlendPixel. BlendPixel mixes colour bytes by alpha and never changes the destination's
 * alpha byte, except when it copies a whole opaque pixel.
 */
using System;

namespace EvreRa
{
    public partial class EvreRaExpanded
    {
        // Integer zoom: the size classes only mark the clip width, all share one worker.
        static void DrawImageFactorLarge(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, null, 0, 0); }
        static void DrawImageFactorMedium(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, null, 0, 0); }
        static void DrawImageFactorSmall(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, null, 0, 0); }
        /// <summary>
        /// Mode 1 blends every source pixel by its own alpha over what the clip already holds.
        /// </summary>
        static void DrawImageFactorAlphaLarge(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, null, 0, 1); }
        static void DrawImageFactorAlphaMedium(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, null, 0, 1); }
        static void DrawImageFactorAlphaSmall(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, null, 0, 1); }
        /// <summary>
        /// Mode 2 reads BackImage as Second, so it must cover the same image coordinates as Image.
        /// </summary>
        static void DrawImageFactorAlphaTransparentColorLarge(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, EvreRaImage BackImage, int ImageX, int ImageY, uint Color) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, BackImage, Color, 2); }
        static void DrawImageFactorAlphaTransparentColorMedium(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, EvreRaImage BackImage, int ImageX, int ImageY, uint Color) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, BackImage, Color, 2); }
        static void DrawImageFactorAlphaTransparentColorSmall(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, EvreRaImage BackImage, int ImageX, int ImageY, uint Color) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, BackImage, Color, 2); }
        /// <summary>
        /// Mode 3 may blend twice per pixel: first the image, then the mask pixel on top.
        /// </summary>
        static void DrawImageMaskAlphaFactorLarge(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Mask, uint MaskTransparentColor) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor, 3); }
        static void DrawImageMaskAlphaFactorMedium(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Mask, uint MaskTransparentColor) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor, 3); }
        static void DrawImageMaskAlphaFactorSmall(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Mask, uint MaskTransparentColor) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor, 3); }
        /// <summary>
        /// Mode 4 blends one pixel per position, whichever of mask and image the colour test picks.
        /// </summary>
        static void DrawImageMaskOverrideAlphaFactorLarge(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Mask, uint MaskTransparentColor) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor, 4); }
        static void DrawImageMaskOverrideAlphaFactorMedium(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Mask, uint MaskTransparentColor) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor, 4); }
        static void DrawImageMaskOverrideAlphaFactorSmall(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Mask, uint MaskTransparentColor) { DrawFactor(Clip, Factor, PosX, PosY, Image, ImageX, ImageY, Mask, MaskTransparentColor, 4); }

        /// <summary>
        /// Each source pixel from ImageX, ImageY on fills Factor x Factor destination pixels from
        /// PosX, PosY on, inside the clip. Mode: 0 copy, 1 alpha, 2 alpha where pixels equal to
        /// Color take the BackImage (Second) pixel, 3 mask alpha (the image laid down, then the
        /// Mask over it except where it equals Color), 4 mask override alpha (the Mask, or the
        /// image where the Mask equals Color); as DrawImageMaskAlpha / DrawImageMaskOverrideAlpha.
        /// </summary>
        static unsafe void DrawFactor(EvreRaClip Clip, int Factor, int PosX, int PosY, EvreRaImage Image, int ImageX, int ImageY, EvreRaImage Second, uint Color, int Mode)
        {
            // Where image pixel 0,0 lands; the clip is narrowed to the enlarged image.
            long tleft = PosX - (long)ImageX * Factor;
            long ttop = PosY - (long)ImageY * Factor;
            // All bounds are long so ImageX * Factor and Width * Factor cannot overflow int. If
            // the clip and the enlarged image do not overlap, XB >= XE or YB >= YE and nothing is
            // drawn.
            long XB = Math.Max(Clip.MyXb, tleft);
            long XE = Math.Min(Clip.MyXe, tleft + (long)Image.MyWidth * Factor);
            long YB = Math.Max(Clip.MyYb, ttop);
            long YE = Math.Min(Clip.MyYe, ttop + (long)Image.MyHeight * Factor);
            // Row strides are counted in pixels of each buffer, not in bytes.
            long DSL = Clip.MyMemWidth;
            long SSL = Image.MyMemWidth;
            for (long Y = YB; Y < YE; Y++)
            {
                // Y starts at YB >= ttop, so Y - ttop is never negative and the division picks the
                // source row. A Factor of 0 would divide by zero.
                long SY = (Y - ttop) / Factor;
                byte* pD = (byte*)(Clip.pMem + (Y * DSL + XB));
                uint* pS = Image.pMem + SY * SSL;
                // Second is read at the same SX, SY as Image; modes 2 to 4 dereference pT, so they
                // need a non-null Second.
                uint* pT = Second != null ? Second.pMem + SY * Second.MyMemWidth : null;
                for (long X = XB; X < XE; X++, pD += 4)
                {
                    // Example: PosX 10, ImageX 3, Factor 4 gives tleft -2; destination X 10 gives
                    // (10 + 2) / 4 = 3, which is ImageX, and X 11 to 13 also give 3.
                    long SX = (X - tleft) / Factor;
                    uint s = pS[SX];
                    switch (Mode)
                    {
                        // Mode 0 writes the whole source value, alpha byte included.
                        case 0:
                            *(uint*)pD = s;
                            break;
                        case 1:
                            BlendPixel(pD, s, false);
                            break;
                        case 2:
                            // KeepAlpha is true here, so even an opaque pixel leaves the
                            // destination's alpha byte as it was.
                            BlendPixel(pD, s == Color ? pT[SX] : s, true);
                            break;
                        case 3:
                            BlendPixel(pD, s, false);
                            if (pT[SX] != Color)
                                BlendPixel(pD, pT[SX], false);
                            break;
                        default:
                            // Any Mode other than 0 to 3 takes this path.
                            BlendPixel(pD, pT[SX] != Color ? pT[SX] : s, false);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Alpha 255 copies the pixel (only bytes 0-2 when KeepAlpha), alpha 0 leaves the
        /// destination, anything between blends bytes 0-2 as (src*a + dst*(255-a))/255.
        /// </summary>
        static unsafe void BlendPixel(byte* pD, uint c, bool KeepAlpha)
        {
            // The top byte of c is the alpha.
            uint a = c >> 24;
            // Only this path writes all four bytes, alpha included.
            if (a == 255 && !KeepAlpha)
            {
                *(uint*)pD = c;
            }
            else if (a != 0)
            {
                // The largest sum is 255 * 255 = 65025, well inside uint.
                uint _a = 0xff - a;
                // Example: a 128, source byte 200, destination byte 100 gives (200 * 128 + 100 *
                // 127) / 255 = 38300 / 255 = 150, truncated.
                pD[0] = (byte)(((c & 0xff) * a + pD[0] * _a) / 0xff);
                pD[1] = (byte)((((c >> 8) & 0xff) * a + pD[1] * _a) / 0xff);
                pD[2] = (byte)((((c >> 16) & 0xff) * a + pD[2] * _a) / 0xff);
            }
        }
    }
}
