/*
 * IOMemoryPointer is a non-owning view, holding a pointer, a size and an offset, over unmanaged
 * memory that it can copy into a MemoryStream. IOMemory reports the available physical memory
 * through GlobalMemoryStatusEx and keeps the last successful reading.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;


namespace IOSystem
{
	public struct IOMemoryPointer
	{
		internal unsafe byte* pMem;
		internal long MyOffset;
		internal long MyByteSize;
		public unsafe IntPtr Memory
		{
			get
			{
				IntPtr t = new IntPtr((void*)this.pMem);
				return t;
			}
		}
		public long Offset
		{
			get
			{
				return this.MyOffset;
			}
		}
		public long ByteSize
		{
			get
			{
				return this.MyByteSize;
			}
		}
		/// <summary>
		/// A ByteSize of zero or less leaves the view empty; a null pointer keeps the size at 0.
		/// </summary>
		public unsafe IOMemoryPointer(IntPtr Memory, long ByteSize)
		{
			if (ByteSize > 0)
			{
				void* value = Memory.ToPointer();
				this.pMem = (byte*)value;
				if (value != null)
				{
					this.MyByteSize = ByteSize;
				}
			}
		}
		public unsafe void SetEmpty()
		{
			this.pMem = null;
			this.MyByteSize = 0L;
			this.MyOffset = 0L;
		}
		/// <summary>
		/// Returns null for an empty view; otherwise copies all ByteSize bytes into a new managed
		/// array, so the size must fit in an int.
		/// </summary>
		public unsafe MemoryStream GetStream()
		{
			byte[] buffer;
			byte* source = this.pMem;
			MemoryStream stream;
			if (source == null)
			{
				stream = null;
			}
			else
			{
				buffer = new byte[(int)this.MyByteSize];
				IntPtr ptr = new IntPtr((void*)source);
				Marshal.Copy(ptr, buffer, 0, (int)this.MyByteSize);
				stream = new MemoryStream(buffer);
			}
			return stream;
		}
	}
	public class IOMemory
	{
		/// <summary>
		/// Last successful reading, which is returned again when the query fails, or 0 if none has
		/// succeeded.
		/// </summary>
		private static ulong MyUnusedPhyscialMemory;
		private static ulong MyVariationPhyscialMemory;
		public static unsafe long UnusedPhyscialMemory
		{
			get
			{
				// Asked for on each read, since free memory keeps changing.
				_MEMORYSTATUSEX Status = default(_MEMORYSTATUSEX);
				// The structure's length is filled in before the call, which the API checks.
				Status.dwLength = (uint)sizeof(_MEMORYSTATUSEX);
				if (Module1.GlobalMemoryStatusEx(&Status) != 0)
				{
					IOMemory.MyUnusedPhyscialMemory = Status.ullAvailPhys;
				}
				return (long)IOMemory.MyUnusedPhyscialMemory;
			}
		}
	}
}
