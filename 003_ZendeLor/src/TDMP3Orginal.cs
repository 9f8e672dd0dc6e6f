/*
 * Bit 2 of a uint, value 4, reads as Orginal when set and Copy when clear.
 */
namespace ZendeLor
{
    public enum TDMP3Orginal : uint
    {
        Copy = 0x00000000,
        Orginal = 0x00000004
    }
}
