/*
 * Plays audio through Media Foundation, holding native player, item, source and callback pointers
 * along with cached duration, state and source data. The constructor starts Media Foundation, and
 * each dispose path calls Release and then MFShutdown. Opening from memory releases any earlier
 * source and passes a TDMemoryPointer to the overload that takes one.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ZendeLor
{
    public partial class TDSoundPlayer : IDisposable
    {
        private void OnDispose()
        {
            Release();
            NativeMethods.MFShutdown();
        }

        private void OnFinalize()
        {
            Release();
            NativeMethods.MFShutdown();
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches run Release and then MFShutdown; the false branch does so through
            // OnFinalize.
            if (disposing)
            {
                Release();
                NativeMethods.MFShutdown();
                return;
            }
            OnFinalize();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool Repeat
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return MyRepeat;
            }
        }

        public long Duration
        {
            get
            {
                return MyDuration;
            }
        }

        public long Position
        {
            get
            {
                // Starts at zero and returns whatever GetAudioPosition leaves in it; no position
                // is cached, so each read queries the player again.
                long position = 0L;
                GetAudioPosition(ref position);
                return position;
            }
            set
            {
                SetAudioPosition(value);
            }
        }

        public TDPlayerState State
        {
            get
            {
                return MyState;
            }
        }

        public TDMemoryPointer MemoryPointer
        {
            get
            {
                return MyMemory;
            }
        }

        public TDDownloadMemory DownloadMemory
        {
            get
            {
                return MyDownloadMemory;
            }
        }

        public TDSoundPlayer()
        {

            NativeMethods.MFStartup(131184U, 0U);

            // Looping is on by default, and this class exposes Repeat as read-only.
            MyRepeat = true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OpenSource(IntPtr Memory, long MemorySize)
        {
            Release();
            // The earlier source is released even when this call then rejects a null pointer or a
            // non-positive size.
            if (Memory.ToPointer() == null || MemorySize <= 0L)
            {
                return false;
            }
            TDMemoryPointer memoryPointer = new TDMemoryPointer(Memory, MemorySize);
            return OpenSource(memoryPointer);
        }

        public TDAudioFormatType GetAudioFormatType()
        {
            TDAudioFormatType af = TDAudioFormatType.Nothing;
            // If GetAudioFormat reports failure, the result is Nothing, even if a value was
            // written into af.
            return GetAudioFormat(ref af) ? af : TDAudioFormatType.Nothing;
        }

        private unsafe IMFPMediaPlayer* pPlayer;

        private unsafe IMFPMediaItem* pItem;

        private unsafe IMFMediaSource* pSource;

        private unsafe TDSoundCallback* pCallback;

        private bool MyRepeat;

        private long MyDuration;

        private string MyFilePath;

        private TDMemoryPointer MyMemory;

        private TDPlayerState MyState;

        private TDDownloadMemory MyDownloadMemory;
    }
}
