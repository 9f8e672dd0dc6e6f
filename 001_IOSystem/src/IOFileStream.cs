/*
 * Presents a fixed-length block of unmanaged memory as a readable, writable, seekable Stream. The
 * block is either supplied by the caller and left for the caller to free, or allocated here
 * through Module1.malloc and freed in Release; MyOwnerMemory records which. Read and Write copy
 * with Marshal.Copy at MyPosition and never cross MyLength, which can shrink but never grow.
 * Dispose reaches Release, which forgets the pointer and zeroes length and position, so the stream
 * then reads nothing.
 */
using IOSystem;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace IOSystem
{
	public class IOFileStream : Stream
	{
		/// <summary>
		/// Set only by the allocating constructor; Release frees the block only when this is true.
		/// </summary>
		private bool MyOwnerMemory;
		private unsafe byte* pMemory;
		private long MyLength;
		private long MyPosition;
		public unsafe IntPtr Memory
		{
			get
			{
				IntPtr memory = new IntPtr((void*)this.pMemory);
				return memory;
			}
		}

		public override bool CanRead
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public override bool CanWrite
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public override long Length
		{
			get
			{
				return this.MyLength;
			}
		}

		public override long Position
		{
			get
			{
				return this.MyPosition;
			}
			// Clamps into 0..Length, so with Length 100 a value of -5 becomes 0 and 150 becomes
			// 100; a position equal to Length is allowed and means the end.
			set
			{
                    long nonNegative;
                    if (value >= 0L)
                    {
                        nonNegative = value;
                    }
                    else
                    {
                        nonNegative = 0L;
                    }
					value = nonNegative;
					long length = this.MyLength;
                     long clamped;
                    if (value < length)
                    {
                        clamped = value;
                    }
                    else
                    {
                        clamped = length;
                    }
					value = clamped;
					this.MyPosition = value;
			}
		}
		/// <summary>
		/// Only stores the caller's pointer and length; nothing is copied and the memory stays the
		/// caller's to keep alive and free.
		/// </summary>
		public unsafe IOFileStream(IntPtr Memory, long Length)
		{
			bool noErr = false;
			try
			{
				this.pMemory = (byte*)Memory.ToPointer();
				this.MyLength = Length;
				noErr = true;
			}
			finally
			{
				// Reached only when an assignment above threw, so the half-built stream is
				// disposed before the exception leaves.
				if (!noErr)
				{
                    base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Allocates Length bytes and marks them as owned, so Release will free them.
		/// </summary>
		public unsafe IOFileStream(long Length)
		{
			bool noErr = false;
			try
			{
				this.MyOwnerMemory = true;
				this.pMemory = (byte*)Module1.malloc((ulong)Length);
				this.MyLength = Length;
				noErr = true;
			}
			finally
			{
				if (!noErr)
				{
					base.Dispose(true);
				}
			}
		}

        /// <summary>
        /// Leaves a null pointer and length 0, so Fit returns 0 and every read returns 0.
        /// </summary>
        public IOFileStream()
        {

        }

		private void DisposeManaged()
		{
			this.DisposeUnmanaged();
		}

		private void DisposeUnmanaged()
		{
			this.Release();
		}

		/// <summary>
		/// Memory is released in both paths, and the finally blocks still run the base Dispose when
		/// Release throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					this.DisposeUnmanaged();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		/// <summary>
		/// Owned memory is freed, but the pointer is forgotten in either case, so borrowed memory
		/// is never touched again.
		/// </summary>
		public unsafe void Release()
		{
			byte* memory = this.pMemory;
			if (memory != null)
			{
				if (this.MyOwnerMemory)
				{
					Module1.free((void*)memory);
				}
			}
			this.pMemory = null;
			this.MyLength = 0L;
			this.MyPosition = 0L;
		}
         /// <summary>
         /// Unlike the Position setter this does not clamp; it returns -1 when the new position
         /// lies outside 0..Length-1, so with Length 100 Seek(0, End) stores 100 and returns -1,
         /// and later reads find nothing through Fit.
         /// </summary>
         public override long Seek(long offset, SeekOrigin origin)
        {
             switch (origin)
            {
                case SeekOrigin.Begin:
                    MyPosition = offset;
                    break;
                case SeekOrigin.Current:
                    MyPosition += offset;
                    break;
                case SeekOrigin.End:
                    MyPosition = MyLength + offset;
                    break;
            }
            long position = MyPosition;
            if (position >= 0L && position < MyLength)
            {
                return position;
            }
            return -1L;
        }

		/// <summary>
		/// Bytes between the position and the length; none when Seek left the position outside.
		/// </summary>
		private int Fit(int count)
		{
			if (this.MyPosition < 0L || this.MyPosition >= this.MyLength)
			{
				return 0;
			}
			// With Length 100, position 90 and count 20 this gives min(20, 10) = 10.
			return (int)Math.Min((long)count, this.MyLength - this.MyPosition);
		}

		/// <summary>
		/// Copies from the block at the position and stops at the length.
		/// </summary>
		public unsafe override int Read(byte[] buffer, int offset, int count)
		{
			int bytesRead = this.Fit(count);
			if (bytesRead > 0)
			{
				Marshal.Copy(new IntPtr((void*)(this.pMemory + this.MyPosition)), buffer, offset, bytesRead);
				this.MyPosition += bytesRead;
			}
			return bytesRead;
		}

		/// <summary>
		/// The length never grows, so a write that does not fit before it is refused whole.
		/// </summary>
		public unsafe override void Write(byte[] buffer, int offset, int count)
		{
			// With position 90, length 100 and count 20 Fit gives 10, so the call throws and
			// nothing is copied.
			if (this.Fit(count) < count)
			{
				throw new NotSupportedException("IOFileStream cannot grow past its length.");
			}
			Marshal.Copy(buffer, offset, new IntPtr((void*)(this.pMemory + this.MyPosition)), count);
			this.MyPosition += count;
		}

		/// <summary>
		/// Only a shorter length is taken; the block keeps its memory and the position is clamped.
		/// </summary>
		public override void SetLength(long value)
		{
			if (value < 0L || value > this.MyLength)
			{
				throw new NotSupportedException("IOFileStream cannot grow past its length.");
			}
			this.MyLength = value;
			// Putting the position back through the setter clamps it to the new length; position
			// 80 with a new length of 50 becomes 50.
			this.Position = this.MyPosition;
		}

		/// <summary>
		/// Writes go straight into the block, so there is no buffer to push out.
		/// </summary>
		public override void Flush()
		{
		}
	}
}
