/*
 * Wraps Media Foundation playback of audio and video from memory, holding raw native pointers for
 * a player, a media source and item, a source reader, a sample and a callback, along with cached
 * stream facts such as size, stride, frame rate, duration and position. The constructor starts
 * Media Foundation, and every dispose path releases the native objects and then calls MFShutdown.
 * Opening from memory first releases any earlier source, then passes a TDMemoryPointer to the
 * OpenSource overload that takes one. Seeking goes through Position or VideoPosition, which store
 * the time and then forward it to SetAudioPosition or SetVideoPosition for the streams present.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ZendeLor
{
    public partial class JalviRaPlayer : IDisposable
    {
        public unsafe bool HasHandle
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Reports a handle when either the player pointer or the reader pointer is set;
                // only when both are null is the result false.
                return (pPlayer == null && pReader == null) ? false : true;
            }
        }

        public bool HasVideo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return MyHasVideo;
            }
        }

        public bool HasAudio
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return MyHasAudio;
            }
        }

        public bool HasError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return MyHasError;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                MyHasError = value;
            }
        }

        public bool Repeat
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return MyRepeat;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                MyRepeat = value;
            }
        }

        public int Width
        {
            get
            {
                return MyWidth;
            }
        }

        public int Height
        {
            get
            {
                return MyHeight;
            }
        }

        public System.Drawing.Size Size
        {
            get
            {
                return new System.Drawing.Size(MyWidth, MyHeight);
            }
        }

        public int Stride
        {
            get
            {
                return MyStride;
            }
        }

        public int Numerator
        {
            get
            {
                return MyNumerator;
            }
        }

        public int Denominator
        {
            get
            {
                return MyDenominator;
            }
        }

        public int FrameRate
        {
            get
            {
                return MyFrameRate;
            }
        }

        public int SampleMaxCount
        {
            get
            {
                return MySampleMaxCount;
            }
            set
            {
                MySampleMaxCount = value;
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
                return MyPosition;
            }
            set
            {
                MyPosition = value;
                // The shared position field is written first, then each stream that is present is
                // seeked; with neither audio nor video, only the stored value changes.
                if (MyHasAudio)
                {
                    SetAudioPosition(value);
                }
                if (MyHasVideo)
                {
                    SetVideoPosition(MyPosition);
                }
            }
        }

        public long VideoPosition
        {
            get
            {
                return MyPosition;
            }
            set
            {
                // Shares MyPosition with Position, so setting this also changes what Position
                // reads, but only the video stream is moved and the audio stream stays where it
                // was.
                MyPosition = value;
                if (MyHasVideo)
                {
                    SetVideoPosition(value);
                }
            }
        }

        public long SamplePosition
        {
            get
            {
                return MySamplePosition;
            }
        }

        public int AudioDelay
        {
            get
            {
                // The stored delay is 10000 times the public value: setting 250 stores 2,500,000,
                // and reading divides with truncation, so a stored 2,509,999 still reads as 250.
                return (int)(MyAudioDelay / 10000L);
            }
            set
            {
                MyAudioDelay = value * 10000L;
            }
        }

        public JalviRaFormatType FormatType
        {
            get
            {
                return MyVideoFormatType;
            }
        }

        public TDFileType FileType
        {
            get
            {
                return MyFileType;
            }
        }

        public TDPlayerState State
        {
            get
            {
                return MyState;
            }
        }

        public JalviRaPlayer()
        {

            // Runs before any native object exists; in the dispose paths the matching MFShutdown
            // comes only after Release, so native objects are freed while Media Foundation is
            // still running.
            NativeMethods.MFStartup(131184U, 0U);

            // Playback loops by default and the sample cap starts at 5000, until a caller changes
            // Repeat or SampleMaxCount.
            MyRepeat = true;

            MyVideoPosition = new JalviRaPosition(2560);

            MySampleMaxCount = 5000;
        }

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
            // Both branches release native objects and shut Media Foundation down; the false
            // branch takes the same steps through OnFinalize.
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
            // Tells the garbage collector not to finalize this object, since Dispose(true) has
            // already released the native objects and shut Media Foundation down.
            GC.SuppressFinalize(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OpenSource(IntPtr Memory, long MemorySize)
        {
            // Releases any earlier source before the input is checked, so a rejected call with a
            // null pointer or a non-positive size still leaves the player empty.
            Release();

            if (Memory.ToPointer() == null || MemorySize <= 0L)
                return false;


            TDMemoryPointer memoryPointer = new TDMemoryPointer(Memory, MemorySize);
            return OpenSource(memoryPointer);
        }

        /// <summary>
        /// HasHandle treats the player as open when pPlayer or pReader is non-null.
        /// </summary>
        private unsafe IMFPMediaPlayer* pPlayer;

        private unsafe IMFMediaSource* pSource;

        private unsafe IMFPMediaItem* pItem;

        private unsafe IMFSourceReader* pReader;

        private unsafe IMFSample* pSample;

        private unsafe TDPlayerCallback* pCallback;

        private bool MyHasAudio;

        private bool MyHasVideo;

        private bool MyHasError;

        private bool MyRepeat;

        private long MyDuration;

        private long MyPosition;

        private long MySamplePosition;

        private long MyFrameTime;

        /// <summary>
        /// Held at 10000 times the value seen through the AudioDelay property.
        /// </summary>
        private long MyAudioDelay;

        private int MyWidth;

        private int MyHeight;

        private int MyStride;

        private int MySampleWidth;

        private int MySampleHeight;

        private int MySampleStride;

        private int MyFrameRate;

        private int MyNumerator;

        private int MyDenominator;

        private int MySampleMaxCount;

        private string MyFilePath;

        private TDMemoryPointer MyMemory;

        private TDPlayerState MyState;

        private TDFileType MyFileType;

        private JalviRaPosition MyVideoPosition;

        private JalviRaFormatType MyVideoFormatType;

        private TDDownloadMemory MyDownloadMemory;

        private IJalviRaStream MyStream;
    }
}
