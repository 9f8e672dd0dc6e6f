/*
 * A single bit, 0x80000, marks mpeg1. When it is clear, the value reads as mpeg2.
 */
namespace ZendeLor
{
    public enum TDMP3Mpeg : uint
    {
        mpeg2 = 0x00000000,
        mpeg1 = 0x00080000
    }
}
