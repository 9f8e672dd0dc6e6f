/*
 * Bit-rate codes sit in bits 12 to 15 of a uint. Masking with 0xF000 isolates them, so 0xC000
 * reads as _128kbit.
 */
namespace ZendeLor
{
    public enum TDMP3BitRateMpeg2 : uint
    {
        _Nothing = 0x00000000,
        _160kbit = 0x0000E000,
        _144kbit = 0x0000D000,
        _128kbit = 0x0000C000,
        _112kbit = 0x0000B000,
        _96kbit = 0x0000A000,
        _80kbit = 0x00009000,
        _64kbit = 0x00008000,
        _56kbit = 0x00007000,
        _48kbit = 0x00006000,
        _40kbit = 0x00005000,
        _32kbit = 0x00004000,
        _24kbit = 0x00003000,
        _16kbit = 0x00002000,
        _8kbit = 0x00001000,
        _Unknown = 0x0000F000
    }
}
