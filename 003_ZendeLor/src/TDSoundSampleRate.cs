/*
 * Each value is the rate in hertz. No member is zero, so a default field holds an unnamed value.
 */
namespace ZendeLor
{
    public enum TDSoundSampleRate : int
    {
        Rates_6000 = 6000,
        Rates_8000 = 8000,
        Rates_11025 = 11025,
        Rates_12000 = 12000,
        Rates_16000 = 16000,
        Rates_22000 = 22000,
        Rates_32000 = 32000,
        Rates_44100 = 44100,
        Rates_48000 = 48000
    }
}
