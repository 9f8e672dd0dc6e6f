using System;
using System.Runtime.InteropServices;

namespace ZendeLor
{
    public partial class TDSoundPlayer
    {
        //Wave format tag of each TDAudioFormatType, indexed by its value (the Media Foundation audio subtypes)
        private static readonly ushort[] MyFormatTags = { 0x0000, 0x0001, 0x0003, 0x0008, 0x0092, 0x0009, 0x0161, 0x0162, 0x0163, 0x0164, 0x000A, 0x0055, 0x0050, 0x1610, 0x1600 };

        /// <summary>
        /// Makes a media source over the caller's block and hands it to a player as its item; the
        /// block must stay valid while the sound is open. Refuses a block with no audio stream.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OpenSource(TDMemoryPointer Memory)
        {
            Release();
            if (Memory.pMem == null)
                return false;
            if (IMFMediaSource.Create(Memory.pMem, Memory.MyByteSize, out pSource) < 0 || !pSource->MyHasAudio
                || IMFPMediaPlayer.Create(out pPlayer) < 0
                || pPlayer->CreateMediaItemFromObject(pSource, out pItem) < 0
                || pItem->GetDuration(out MyDuration) < 0
                || pPlayer->SetMediaItem(pItem) < 0)
            {
                Release();
                return false;
            }
            MyMemory = Memory;
            return true;
        }

        public unsafe void Release()
        {
            if (pPlayer != null)
                pPlayer->Release();
            if (pItem != null)
                pItem->Release();
            if (pSource != null)
                pSource->Release();
            pPlayer = null;
            pItem = null;
            pSource = null;
            MyDuration = 0;
            MyMemory.SetEmpty();
            MyFilePath = null;
            MyState = TDPlayerState.Stop;
        }

        private unsafe void GetAudioPosition(ref long Position)
        {
            if (pPlayer != null)
                pPlayer->GetPosition(out Position);
        }

        //A position outside 0 to Duration is refused by the player and the old one kept
        private unsafe void SetAudioPosition(long Position)
        {
            if (pPlayer != null)
                pPlayer->SetPosition(Position);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool GetAudioFormat(ref TDAudioFormatType Format)
        {
            if (pSource == null)
                return false;
            int index = Array.IndexOf(MyFormatTags, pSource->MyAudioTag);
            if (index <= 0)
                return false;
            Format = (TDAudioFormatType)index;
            return true;
        }
    }
}
