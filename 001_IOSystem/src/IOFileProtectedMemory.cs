/*
 * Owns a malloc'd byte buffer with a fixed capacity (MemorySize), plus an index and a used size
 * that are both kept within that capacity. The constructor records MemoryNoAllocate when the
 * capacity is zero or the allocation fails, leaving every counter at zero. Reset repositions index
 * and size without touching the buffer, and Release frees the buffer and zeroes everything.
 * GetStringLength sizes a string at one byte per char or two.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace IOSystem
{
	public class IOFileProtectedMemory : IDisposable
	{
		private unsafe byte* pMemory;

		private uint MyIndex;

		private uint MySize;

		private uint MyMemorySize;

		private IOFileProtectedError MyError;

		public unsafe IntPtr Memory
		{
			get
			{
				return new IntPtr(pMemory);
			}
		}

		public uint MemorySize
		{
			get
			{
				return MyMemorySize;
			}
		}

		public uint Index
		{
			get
			{
				return MyIndex;
			}
		}

		public uint Size
		{
			get
			{
				return MySize;
			}
			set
			{
				// Setting Size also moves Index to the same clamped value; with capacity 100,
				// setting 150 gives Index = Size = 100.
				uint memorySize = MyMemorySize;
				uint clamped = 0u;
				clamped = ((value <= memorySize) ? value : memorySize);
				value = clamped;
				MyIndex = value;
				MySize = value;
			}
		}

		public IOFileProtectedError Error
		{
			get
			{
				return MyError;
			}
		}

		public unsafe IOFileProtectedMemory(uint Size, uint MemorySize)
			: base()
		{
			if (MemorySize == 0)
			{
				MyError = IOFileProtectedError.MemoryNoAllocate;
				return;
			}
			byte* memory = (byte*)(void*)Module1.malloc(MemorySize);
			pMemory = memory;
			if (memory == null)
			{
				MyError = IOFileProtectedError.MemoryNoAllocate;
				return;
			}
			MyMemorySize = MemorySize;
			// The starting size is clamped to capacity and Index starts at the same value; for
			// example, Size 20 with MemorySize 16 gives 16 for both.
			uint start = Size;
			uint clamped = 0u;
			clamped = ((Size > MemorySize) ? MemorySize : Size);
			start = clamped;
			MyIndex = start;
			MySize = start;
		}

		public unsafe void Release()
		{
			byte* memory;
			if ((memory = pMemory) != (void*)null)
			{
				Module1.free((void*)memory);
				pMemory = (byte*)null;
			}
			MyIndex = 0u;
			MySize = 0u;
			MyMemorySize = 0u;
			MyError = IOFileProtectedError.Nothing;
		}

		public void Reset(uint Index, uint Size)
		{
			// Index and Size are clamped independently, so Index may end up beyond Size.
			uint memorySize = MyMemorySize;
			uint clampedIndex = 0u;
			clampedIndex = ((Index <= memorySize) ? Index : memorySize);
			Index = clampedIndex;
			uint clampedSize = 0u;
			clampedSize = ((Size <= memorySize) ? Size : memorySize);
			Size = clampedSize;
			MyIndex = Index;
			MySize = Size;
			MyError = IOFileProtectedError.Nothing;
		}

		public void Reset()
		{
			MyIndex = 0u;
			MySize = 0u;
			MyError = IOFileProtectedError.Nothing;
		}

		public static uint GetStringLength(string Value, ref bool UseChar)
		{
			// A null or empty string gives 0 and counts as single-byte.
			if (Value == null || Value == string.Empty)
			{
				UseChar = true;
				return 0u;
			}
			for (int i = 0; i < Value.Length; i = checked(i + 1))
			{
				// One char above U+00FF makes the whole string two bytes per char with UseChar
				// false; "abc" gives 3, while a three-char string holding such a char gives 6.
				if (Value[i] > '\u00ff')
				{
					UseChar = false;
					return (uint)(Value.Length * 2);
				}
			}
			UseChar = true;
			return checked((uint)Value.Length);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (!disposing)
			{
				Release();
			}
			else
			{
				Release();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
