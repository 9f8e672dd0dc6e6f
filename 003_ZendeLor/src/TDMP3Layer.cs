/*
 * Layer codes occupy bits 17 and 18 of a uint, and Layer1 at 0x60000 sets both.
 */
namespace ZendeLor
{
    public enum TDMP3Layer : uint
    {
        Nothing = 0x00000000,
        Layer3 = 0x00020000,
        Layer2 = 0x00040000,
        Layer1 = 0x00060000
    }
}
