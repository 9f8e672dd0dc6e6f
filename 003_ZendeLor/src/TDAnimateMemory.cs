using System.Runtime.InteropServices;

namespace ZendeLor
{
    /// <summary>
    /// One native frame record of a picture paint animation, laid out as TDAnimateMemoryValue.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ANIMATEMEMORY
    {
        public byte Type;
        public short PosX;
        public short PosY;
        public short Width;
        public short Height;
        public short Index;
    }

    /// <summary>
    /// A malloc'ed block of MyFrames frame records; TDPictureAnimationImageItem frees it.
    /// </summary>
    public unsafe class TDAnimateMemory
    {
        internal ANIMATEMEMORY* pMem;

        internal int MyFrames;
    }
}
