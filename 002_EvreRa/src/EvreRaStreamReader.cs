using System;
using System.IO;
using System.Runtime.InteropServices;

namespace EvreRa
{
    /// <summary>
    /// An EvreRaReader over a seekable Stream.
    /// </summary>
    public class EvreRaStreamReader : EvreRaReader
    {
        private Stream MyStream;
        private byte[] MyBuffer;

        public override bool CanRead => MyStream != null;

        /// <summary>
        /// Reads from Stream, BufferSize bytes at a time; Description names the source. False
        /// if the stream is null or cannot read and seek.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Install(Stream Stream, int BufferSize, string Description)
        {
            if (Stream == null || !Stream.CanRead || !Stream.CanSeek)
                return false;
            Stream = ToLocalStream(Stream);
            MyStream = Stream;
            MyBuffer = new byte[BufferSize < 1 ? 1 : BufferSize];
            MySize = Stream.Length;
            MyPosition = Stream.Position;
            MyReadSize = 0;
            MyDescription = Description;
            return true;
        }

        /// <summary>
        /// A stream from another AppDomain is a proxy whose Read under Mono fills only a copy of
        /// the buffer: its bytes are copied once into a local stream at the same position.
        /// </summary>
        internal static Stream ToLocalStream(Stream Stream)
        {
            if (!System.Runtime.Remoting.RemotingServices.IsTransparentProxy(Stream))
                return Stream;
            var Copy = new MemoryStream();
            long Position = Stream.Position;
            Stream.Position = 0;
            Stream.CopyTo(Copy);
            Copy.Position = Position;
            return Copy;
        }

        public override bool SetPosition(long Offset)
        {
            if (MyStream == null || Offset < 0 || Offset > MySize)
                return false;
            MyStream.Position = Offset;
            MyPosition = Offset;
            return true;
        }

        /// <summary>
        /// Reads Size bytes to pMemory. With ReadEnd a read that meets the end of the source
        /// succeeds with what is there; without it all Size bytes must be read.
        /// </summary>
        internal override unsafe bool Read(bool ReadEnd, void* pMemory, long Size)
        {
            if (MyStream == null || Size < 0)
                return false;
            byte* p = (byte*)pMemory;
            long Done = 0;
            while (Done < Size)
            {
                int n = MyStream.Read(MyBuffer, 0, (int)Math.Min(MyBuffer.Length, Size - Done));
                if (n <= 0)
                    break;
                Marshal.Copy(MyBuffer, 0, (IntPtr)(p + Done), n);
                Done += n;
            }
            MyPosition += Done;
            MyReadSize += Done;
            return Done == Size || (ReadEnd && MyPosition == MySize);
        }

        public override byte[] ToByteArray(bool ReadEnd, long Size)
        {
            if (MyStream == null || Size < 0)
                return null;
            if (ReadEnd && Size > MySize - MyPosition)
                Size = MySize - MyPosition;
            var Array = new byte[Size];
            unsafe
            {
                fixed (byte* p = Array)
                {
                    if (!Read(ReadEnd, p, Size))
                        return null;
                }
            }
            return Array;
        }

        public override void Close()
        {
            if (MyStream != null)
            {
                MyStream.Dispose();
                MyStream = null;
            }
        }
    }
}
