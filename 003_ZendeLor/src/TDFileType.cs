/*
 * Classifies media kinds as byte values 0x00 to 0x0E, with Unknown as the zero default.
 */
using System;
namespace ZendeLor
{
    //  MEDIA TYPE in ZendeLor
    public enum TDFileType : Byte
    {
        Unknown = 0x00,
        Various = 0x01,
        IconAnimate = 0x03,
        IconFrames = 0x04,
        Resource = 0x05,
        ResourceFrames = 0x06,
        Picture = 0x07,
        PictureAudio = 0x08,
        PictureAnimation = 0x09,
        Animate = 0x0A,
        Audio = 0x0B,
        Video = 0x0C,
        VideoAudio = 0x0D,
        Document = 0x0E,
        /// <summary>
        /// Icon is declared last but holds 2, which fills the gap between Various and IconAnimate.
        /// </summary>
        Icon = 0x02
    }
}
