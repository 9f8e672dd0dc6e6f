namespace EvreRa
{
    public partial class EvreRaAlphaBackColor
    {
        /// <summary>
        /// Row a (alpha * 256) and column v hold an image pixel of alpha a and channel value v
        /// laid over this back colour: the alpha plane holds the resulting alpha, the colour
        /// planes the resulting channel (DrawImageAlphaBackColor reads them).
        /// </summary>
        public unsafe void SetColor(uint Color)
        {
            MyColor = Color;
            if (pMem != null)
                FillPlanes(pAlpha, pRed, pGreen, pBlue, Color, false);
        }

        /// <summary>
        /// Fills the four 256 x 256 planes with "top over bottom" for every row alpha and column
        /// value: Front puts Color on top of a pixel (row = its alpha, column = its channel), Back
        /// puts a pixel (row = its alpha, column = its channel) on top of Color.
        /// </summary>
        internal static unsafe void FillPlanes(byte* pA, byte* pR, byte* pG, byte* pB, uint Color, bool Front)
        {
            uint ca = Color >> 24;
            for (uint a = 0; a < 256; a++)
            {
                for (uint v = 0; v < 256; v++)
                {
                    uint i = a * 256 + v;
                    uint ta = Front ? ca : a, ba = Front ? a : ca;
                    pA[i] = (byte)(ta + ba - ta * ba / 255);
                    pR[i] = Front ? Over((Color >> 16) & 0xff, ta, v, ba) : Over(v, ta, (Color >> 16) & 0xff, ba);
                    pG[i] = Front ? Over((Color >> 8) & 0xff, ta, v, ba) : Over(v, ta, (Color >> 8) & 0xff, ba);
                    pB[i] = Front ? Over(Color & 0xff, ta, v, ba) : Over(v, ta, Color & 0xff, ba);
                }
            }
        }

        // Channel of top (alpha ta) over bottom (alpha ba), weighted as DrawImageAlpha does.
        static byte Over(uint Top, uint ta, uint Bottom, uint ba)
        {
            uint w = ba * 255 - ta * ba;
            uint d = ta * 255 + w;
            return d == 0 ? (byte)0 : (byte)((Top * ta * 255 + Bottom * w) / d);
        }
    }

    public partial class EvreRaAlphaFrontColor
    {
        /// <summary>
        /// Row a (target alpha * 256) and column v (target channel) hold this colour laid over
        /// that target pixel (FillRectangleAlphaFrontColor reads them); also sets MyAlpha..MyBlue.
        /// </summary>
        public unsafe void SetColor(uint Color)
        {
            MyColor = Color;
            MyAlpha = (byte)(Color >> 24);
            MyRed = (byte)(Color >> 16);
            MyGreen = (byte)(Color >> 8);
            MyBlue = (byte)Color;
            if (pMem != null)
                EvreRaAlphaBackColor.FillPlanes(pAlpha, pRed, pGreen, pBlue, Color, true);
        }
    }
}
