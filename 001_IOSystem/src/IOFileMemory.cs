/*
 * Owns one block of unmanaged memory obtained from Module1.malloc in a constructor and handed back
 * to Module1.free by Release, Dispose or the finalizer. The size is stored once as a ulong and is
 * set only when the allocation returned a non-null pointer, so a failed or non-positive request
 * leaves both pointer and size at zero. The size properties expose that one value in four integer
 * widths, and the two flag properties tell a caller when the narrower ones no longer hold it.
 */
using System;
using System.Security;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace IOSystem
{
	public class IOFileMemory : IDisposable
	{
		private unsafe byte* pMem;
		private ulong MySize;
		/// <summary>
		/// True once the size exceeds int.MaxValue, the point past which SSize no longer shows the
		/// real size; 3,000,000,000 bytes gives true.
		/// </summary>
		public bool HasSLargeSize
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool result;
				if (this.MySize > 2147483647L)
					result = true;
				else
					result = false;
				return result;
			}
		}

		/// <summary>
		/// True once the size exceeds uint.MaxValue, the point past which USize no longer shows the
		/// real size.
		/// </summary>
		public bool HasULargeSize
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool result;
				if (this.MySize > 4294967295L)
					result = true;
				else
					result = false;
				return result;
			}
		}

		public unsafe IntPtr Memory
		{
			get
			{
                return (IntPtr) pMem;
			}
		}

		public uint USize
		{
			get
			{
				// Narrowing cast; check HasULargeSize before trusting this for very large blocks.
				return (uint)this.MySize;
			}
		}

		public int SSize
		{
			get
			{
				return (int)this.MySize;
			}
		}

		public ulong ULargeSize
		{
			get
			{
				return this.MySize;
			}
		}

		public long SLargeSize
		{
			get
			{
				return (long)this.MySize;
			}
		}

		/// <summary>
		/// A size of zero or less allocates nothing.
		/// </summary>
		public unsafe IOFileMemory(long Size)
		{
			if (Size > 0L)
			{
				void* ptr = Module1.malloc((ulong)Size);
				this.pMem = (byte*)ptr;
				if (ptr != null)
				{
					this.MySize = (ulong)Size;
				}
			}
		}

		public unsafe IOFileMemory(ulong Size)
		{
			if (Size != 0uL)
			{
				void* ptr = Module1.malloc(Size);
				this.pMem = (byte*)ptr;
				if (ptr != null)
				{
					this.MySize = Size;
				}
			}
		}

        /// <summary>
        /// Clearing the pointer and size after freeing makes a repeated call do nothing rather than
        /// free the same block twice.
        /// </summary>
        private unsafe void FreeMemory()
        {
            IntPtr iptr = Memory;
            void* p = iptr.ToPointer();
            if (p != null)
            {
                Module1.free(p);
                pMem = null;
                MySize = 0uL;
            }
        }

      
		
		/// <summary>
		/// Adds the extended-length prefix unless it is already there, so C:\a becomes \\?\C:\a and
		/// \\?\C:\a is returned unchanged.
		/// </summary>
		private string GetExtendedPath(string FilePath)
		{
			string result;
			if (FilePath.StartsWith("\\\\?\\"))
			{
				result = FilePath;
			}
			else
			{
				result = "\\\\?\\" + FilePath;
			}
			return result;
		}

		public unsafe void Release()
		{
			byte* ptr = this.pMem;
			if (ptr != null)
			{
				Module1.free((void*)ptr);
				this.pMem = null;
				this.MySize = 0uL;
			}
		}
         /// <summary>
         /// Both branches free the block in the same way, so the finalizer still frees it when
         /// Dispose was never called.
         /// </summary>
         [HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				byte* ptr = this.pMem;
				if (ptr != null)
				{
					Module1.free((void*)ptr);
					this.pMem = null;
					this.MySize = 0uL;
				}
			}
			else
			{
                FreeMemory();
			}
		}
		~IOFileMemory()
		{
			this.Dispose(false);
		}
		public void Dispose()
		{
			this.Dispose(true);
			// The block is already freed at this point, so the finalizer would have nothing left
			// to do.
			GC.SuppressFinalize(this);
		}
	}
}
