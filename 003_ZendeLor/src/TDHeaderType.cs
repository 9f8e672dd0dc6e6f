/*
 * Numbers header kinds as byte values 0x00 to 0x0E, with Nothing as zero.
 */
using System;
namespace ZendeLor
{
    //HEADER TYPE in ZendeLor
    public enum TDHeaderType : Byte
    {
        Nothing = 0x00,
        ID3v2 = 0x01,
        Asf = 0x02,
        RiffWav = 0x03,
        RiffAcon = 0x04,
        Dos = 0x05,
        /// <summary>
        /// Symbol, Icon, DrawImage and the Help members are listed out of numeric order. Each value
        /// from 6 to 0x0A is still used once.
        /// </summary>
        Symbol = 0x07,
        Icon = 0x06,
        HelpWriter = 0x09,
        HelpReader = 0x0A,
        DrawImage = 0x08,
        TextWriter = 0x0B,
        PicturePaintProject = 0x0C,
        PicturePaintCollection = 0x0D,
        PicturePaintAnimation = 0x0E
    }
}
