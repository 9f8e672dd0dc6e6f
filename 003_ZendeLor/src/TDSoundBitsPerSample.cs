/*
 * Each value equals its bit depth, so dividing it by 8 gives bytes per sample.
 */
namespace ZendeLor
{
    public enum TDSoundBitsPerSample : int
    {
        Bits_8 = 8,
        Bits_16 = 16,
        Bits_24 = 24,
        Bits_32 = 32
    }
}
