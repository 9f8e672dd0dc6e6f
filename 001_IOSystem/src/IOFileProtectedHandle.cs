/*
 * Keeps a Win32 file handle together with its path, position, size and last error. The constructor
 * stores only the path, so Handle stays zero until MyHandle is assigned. Close releases the handle
 * and resets the other state, and Delete and Dispose both go through Close.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace IOSystem
{
	public class IOFileProtectedHandle : IDisposable
	{
		internal unsafe void* MyHandle;

		internal ulong MyPosition;

		internal ulong MySize;

		internal string MyFilePath;

		internal IOFileProtectedError MyError;

		public unsafe IntPtr Handle
		{
			get
			{
				void* handle;
				return new IntPtr(handle = MyHandle);
			}
		}

		public string FilePath
		{
			get
			{
				return MyFilePath;
			}
		}

		public ulong Position
		{
			get
			{
				return MyPosition;
			}
		}

		public ulong Size
		{
			get
			{
				return MySize;
			}
		}

		public IOFileProtectedError Error
		{
			get
			{
				return MyError;
			}
		}

		public IOFileProtectedHandle(string FilePath)
			: base()
		{
			MyFilePath = FilePath;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Close()
		{
			// Returns false when no handle is held, so a second Close does nothing and leaves
			// position, size and error untouched.
			void* handle = MyHandle;
			if (handle == null)
			{
				return false;
			}
			Module1.CloseHandle(handle);
			MyHandle = null;
			MyPosition = 0uL;
			MySize = 0uL;
			MyError = IOFileProtectedError.Nothing;
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Delete()
		{
			// The file is deleted only after a successful Close, so a handle that was never opened
			// returns false without touching the file.
			if (!Close())
			{
				return false;
			}
			return IOFile.Delete(MyFilePath);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FlushBuffer()
		{
			void* handle = MyHandle;
			if (handle == null)
			{
				return false;
			}
			int flushed;
			// FlushFileBuffers returns nonzero on success, which maps to true; a missing handle
			// also gives false.
			if (Module1.FlushFileBuffers(handle) != 0)
			{
				flushed = 1;
			}
			else
			{
				flushed = 0;
			}
			return (byte)flushed != 0;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both values of disposing simply Close the handle.
			if (!disposing)
			{
				Close();
			}
			else
			{
				Close();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
