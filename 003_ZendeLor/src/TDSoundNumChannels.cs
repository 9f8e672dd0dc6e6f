/*
 * Each value equals its channel count. No member is zero, so the default value is unnamed.
 */
namespace ZendeLor
{
    public enum TDSoundNumChannels : int
    {
        Mono = 1,
        Stereo = 2,
        Channels_3 = 3,
        Channels_4 = 4,
        Channels_5 = 5,
        Channels_6 = 6,
        Channels_7 = 7,
        Channels_8 = 8
    }
}
