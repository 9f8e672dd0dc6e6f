using System;
namespace ZendeLor
{
    //AUDIO HEADER TYPE in Picture Paint Project
    public enum TDAudioHeaderType : Byte
    {
        /// <summary>
        /// Numbering differs from TDHeaderType. Asf is 3 here and 2 there, so never cast one to the
        /// other.
        /// </summary>
        Nothing = 0x00,
        ID3v2 = 0x01,
        Riff = 0x02,
        Asf = 0x03
    }
}
