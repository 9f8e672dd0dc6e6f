// The native frame record of a picture paint animation is TDAnimateMemoryValue.
global using ANIMATEMEMORY = ZendeLor.TDAnimateMemoryValue;

namespace ZendeLor
{
    /// <summary>
    /// A malloc'ed block of MyFrames frame records; TDPictureAnimationImageItem frees it.
    /// </summary>
    public unsafe class TDAnimateMemory
    {
        internal ANIMATEMEMORY* pMem;

        internal int MyFrames;
    }
}
