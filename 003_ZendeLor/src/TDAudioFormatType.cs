/*
 * Numbers audio formats with int values 0x0000 to 0x000E, where Nothing at zero is the default.
 */
namespace ZendeLor
{
    //AUDIO FORMAT in Wave Format
    public enum TDAudioFormatType : int
    {
        Nothing = 0x0000,
        PCM = 0x0001,
        Float = 0x0002,
        /// <summary>
        /// This member is declared before DTS but holds 4. The numeric values run without gaps
        /// regardless of declaration order.
        /// </summary>
        Dolby_AC3_SPDIF = 0x0004,
        DTS = 0x0003,
        DRM = 0x0005,
        WMAudioV8 = 0x0006,
        WMAudioV9 = 0x0007,
        WMAudio_Lossless = 0x0008,
        WMASPDIF = 0x0009,
        MSP1 = 0x000A,
        MP3 = 0x000B,
        MPEG = 0x000C,
        AAC = 0x000D,
        ADTS = 0x000E,
    }
}
