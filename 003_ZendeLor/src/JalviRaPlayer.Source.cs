using System;
using System.Runtime.InteropServices;

namespace ZendeLor
{
    public partial class JalviRaPlayer
    {
        /// <summary>
        /// Makes a media source over the caller's block (which must stay valid while it is open):
        /// a source reader for its video stream, whose size, frame rate and format it takes, and a
        /// player for its audio stream. Refuses a block with neither.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OpenSource(TDMemoryPointer Memory)
        {
            Release();
            if (Memory.pMem == null || IMFMediaSource.Create(Memory.pMem, Memory.MyByteSize, out pSource) < 0)
                return false;
            MyHasVideo = pSource->MyHasVideo;
            MyHasAudio = pSource->MyHasAudio;
            MyDuration = pSource->MyDuration;
            if (MyHasVideo)
            {
                IMFSourceReader.CreateFromMediaSource(pSource, out pReader);
                MyWidth = MySampleWidth = pSource->MyWidth;
                MyHeight = MySampleHeight = pSource->MyHeight;
                int bits = pSource->MyVideoBitCount;
                //Planar 4:2:0 rows hold one luma byte a pixel; packed rows are kept to 4 bytes
                MyStride = MySampleStride = (bits == 12) ? MyWidth : ((MyWidth * bits / 8 + 3) & ~3);
                MyNumerator = pSource->MyNumerator;
                MyDenominator = pSource->MyDenominator;
                MyFrameRate = (MyDenominator != 0) ? MyNumerator / MyDenominator : 0;
                MyVideoFormatType = GetFormatType(pSource->MyVideoType, bits);
            }
            if (MyHasAudio)
            {
                IMFPMediaPlayer.Create(out pPlayer);
                pPlayer->CreateMediaItemFromObject(pSource, out pItem);
                pPlayer->SetMediaItem(pItem);
            }
            MyFileType = MyHasVideo ? (MyHasAudio ? TDFileType.VideoAudio : TDFileType.Video) : TDFileType.Audio;
            MyMemory = Memory;
            return true;
        }

        //The format of a BITMAPINFOHEADER's compression: uncompressed RGB by its bit count, else its FOURCC, which the enum names
        private static JalviRaFormatType GetFormatType(uint Compression, int BitCount)
        {
            if (Compression == 0)
                return (BitCount == 32) ? JalviRaFormatType.RGB32 : ((BitCount == 24) ? JalviRaFormatType.RGB24 : JalviRaFormatType.Base);
            char[] fourcc = { (char)(Compression & 0xFF), (char)((Compression >> 8) & 0xFF), (char)((Compression >> 16) & 0xFF), (char)(Compression >> 24) };
            JalviRaFormatType format;
            return Enum.TryParse(new string(fourcc), true, out format) ? format : JalviRaFormatType.Base;
        }

        public unsafe void Release()
        {
            if (pPlayer != null)
                pPlayer->Release();
            if (pItem != null)
                pItem->Release();
            if (pReader != null)
                pReader->Release();
            if (pSource != null)
                pSource->Release();
            pPlayer = null;
            pItem = null;
            pReader = null;
            pSource = null;
            MyHasVideo = false;
            MyHasAudio = false;
            MyDuration = 0;
            MyPosition = 0;
            MySamplePosition = 0;
            MyWidth = MyHeight = MyStride = 0;
            MySampleWidth = MySampleHeight = MySampleStride = 0;
            MyNumerator = MyDenominator = MyFrameRate = 0;
            MyVideoFormatType = JalviRaFormatType.Base;
            MyFileType = TDFileType.Unknown;
            MyState = TDPlayerState.Stop;
            MyMemory.SetEmpty();
        }

        private unsafe void SetAudioPosition(long Position)
        {
            if (pPlayer != null)
                pPlayer->SetPosition(Position);
        }

        //The reader's next sample starts at Position
        private unsafe void SetVideoPosition(long Position)
        {
            if (pReader != null && pReader->SetCurrentPosition(Position) >= 0)
                MySamplePosition = Position;
        }
    }
}
