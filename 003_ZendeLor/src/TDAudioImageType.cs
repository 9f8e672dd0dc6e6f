/*
 * Names image roles as byte values 0x00 to 0x14, with Other as the zero default.
 */
using System;

namespace ZendeLor
{
    //-IMAGE TYPE in ASF STREAM AND ID3V2 HEADER
    public enum TDAudioImageType : Byte
    {
        /// <summary>
        /// Because the type is a byte, a value read from a one-byte field casts directly here.
        /// Values above 0x14 become unnamed members, and no error is raised.
        /// </summary>
        Other = 0x00,
        IconPNG = 0x01,
        IconOther = 0x02,
        CoverFront = 0x03,
        CoverBack = 0x04,
        LeafletPage = 0x05,
        Media = 0x06,
        LeadArtist = 0x07,
        ArtistPerformer = 0x08,
        Conductor = 0x09,
        BandOrchestra = 0x0A,
        Composer = 0x0B,
        Lyricist = 0x0C,
        Recording = 0x0D,
        DuringRecording = 0x0E,
        DuringPerformance = 0x0F,
        MovieScreenCapture = 0x10,
        BrightColouredFish = 0x11,
        Illustration = 0x12,
        BandArtistLogotype = 0x13,
        PublisherStudioLogotype = 0x14
    }
}
