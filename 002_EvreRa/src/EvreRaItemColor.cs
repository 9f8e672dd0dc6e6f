using System;

namespace EvreRa
{
    /// <summary>
    /// A 256-entry byte table that maps one colour channel value to another.
    /// </summary>
    public unsafe class EvreRaItemColor : IDisposable
    {
        internal byte* pMem;

        /// <summary>
        /// Every channel value v maps to v blended with the grey Level by Alpha, as
        /// DrawLineXGridAlpha does: v*(255-Alpha)/255 + Alpha*Level/255.
        /// </summary>
        public EvreRaItemColor(byte Alpha, byte Level)
        {
            pMem = (byte*)Module1.malloc(256u);
            EvreRaAlphaColor.FillTable(pMem, Alpha, Level);
        }

        ~EvreRaItemColor()
        {
            Release();
        }

        public void Release()
        {
            if (pMem != null)
            {
                Module1.free(pMem);
                pMem = null;
            }
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// 256-entry byte tables, one block with one table per channel, indexed by channel value.
    /// </summary>
    public unsafe class EvreRaAlphaColor : IDisposable
    {
        internal byte* pMem;
        internal byte* pRed;
        internal byte* pGreen;
        internal byte* pBlue;

        /// <summary>
        /// Each channel's table blends the value toward that channel of Color by Color's alpha.
        /// The block holds the blue, green and red tables in that order.
        /// </summary>
        public EvreRaAlphaColor(uint Color)
        {
            pMem = (byte*)Module1.malloc(768u);
            pBlue = pMem;
            pGreen = pMem + 256;
            pRed = pMem + 512;
            byte Alpha = (byte)(Color >> 24);
            FillTable(pBlue, Alpha, (byte)Color);
            FillTable(pGreen, Alpha, (byte)(Color >> 8));
            FillTable(pRed, Alpha, (byte)(Color >> 16));
        }

        internal static void FillTable(byte* pTable, byte Alpha, byte Level)
        {
            uint Value = (uint)(Alpha * Level / 255);
            uint Inverse = 255u - Alpha;
            for (uint v = 0; v < 256; v++)
                pTable[v] = (byte)(v * Inverse / 255u + Value);
        }

        ~EvreRaAlphaColor()
        {
            Release();
        }

        public void Release()
        {
            if (pMem != null)
            {
                Module1.free(pMem);
                pMem = pRed = pGreen = pBlue = null;
            }
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }
    }
}
