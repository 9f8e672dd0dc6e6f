/*
 * Frequency codes occupy bits 10 and 11 of a uint. Both set, 0xC00, is _Unknown.
 */
namespace ZendeLor
{
    public enum TDMP3SampleFreq : uint
    {
        _44kHz = 0x00000000,
        _48kHz = 0x00000400,
        _32kHz = 0x00000800,
        _Unknown = 0x00000C00
    }
}
