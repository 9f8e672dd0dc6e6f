/*
 * Numbers video formats with int values that run without gaps from Base at 0x00 to MJPG at 0x33,
 * which gives 52 members in all.
 */
namespace ZendeLor
{
    //VIDEO FORMAT in Video Info Header
    public enum JalviRaFormatType : int
    {
        /// <summary>
        /// Base is zero, so a new or cleared field of this type reads as Base.
        /// </summary>
        Base = 0x00,
        RGB32 = 0x01,
        ARGB32 = 0x02,
        RGB24 = 0x03,
        RGB555 = 0x04,
        RGB565 = 0x05,
        RGB8 = 0x06,
        AI44 = 0x07,
        AYUV = 0x08,
        YUY2 = 0x09,
        YVYU = 0x0A,
        YVU9 = 0x0B,
        UYVY = 0x0C,
        NV11 = 0x0D,
        NV12 = 0x0E,
        YV12 = 0x0F,
        I420 = 0x10,
        IYUV = 0x11,
        Y210 = 0x12,
        Y216 = 0x13,
        Y410 = 0x14,
        Y416 = 0x15,
        Y41P = 0x16,
        Y41T = 0x17,
        Y42T = 0x18,
        P210 = 0x19,
        P216 = 0x1A,
        P010 = 0x1B,
        P016 = 0x1C,
        v210 = 0x1D,
        v216 = 0x1E,
        v410 = 0x1F,
        MP43 = 0x20,
        MP4S = 0x21,
        M4S2 = 0x22,
        MP4V = 0x23,
        WMV1 = 0x24,
        WMV2 = 0x25,
        WMV3 = 0x26,
        WVC1 = 0x27,
        MSS1 = 0x28,
        MSS2 = 0x29,
        MPG1 = 0x2A,
        DVSL = 0x2B,
        DVSD = 0x2C,
        DVHD = 0x2D,
        DV25 = 0x2E,
        DV50 = 0x2F,
        DVH1 = 0x30,
        DVC = 0x31,
        H264 = 0x32,
        /// <summary>
        /// Casting an int above 0x33 to this enum raises no error and yields an unnamed value, so
        /// callers must range-check it.
        /// </summary>
        MJPG = 0x33
    }
}
