namespace EvreRa
{
    /// <summary>
    /// A 256-entry byte table that maps one colour channel value to another.
    /// </summary>
    public unsafe class EvreRaItemColor
    {
        internal byte* pMem;
    }

    /// <summary>
    /// 256-entry byte tables, one block with one table per channel, indexed by channel value.
    /// </summary>
    public unsafe class EvreRaAlphaColor
    {
        internal byte* pMem;
        internal byte* pRed;
        internal byte* pGreen;
        internal byte* pBlue;
    }
}
