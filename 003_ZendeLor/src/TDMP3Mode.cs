/*
 * Channel modes occupy bits 6 and 7 of a uint, and SingleChannel at 0xC0 sets both.
 */
namespace ZendeLor
{
    public enum TDMP3Mode : uint
    {
        Stereo = 0x00000000,
        JointStereo = 0x00000040,
        DualChannel = 0x00000080,
        SingleChannel = 0x000000C0
    }
}
