/*
 * Holds a heap buffer and a Win32 event handle used as an exit signal. ExitSet and ExitReset set
 * or clear that event and do nothing when no handle is held. Disposal frees the buffer and closes
 * the event.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace IOSystem
{
	public class IOWatcher : IDisposable
	{
		private unsafe byte* pMem;

		private uint MyMemSize;

		private unsafe void* MyExitHandle;

		public long MemorySize
		{
			get
			{
				return MyMemSize;
			}
		}

		public unsafe IntPtr ExitHandle
		{
			get
			{
				void* exitHandle;
				return new IntPtr(exitHandle = MyExitHandle);
			}
		}

		private unsafe void Release()
		{
			// Each resource is nulled after release, so a repeated Release skips what is already
			// gone.
			byte* memory = pMem;
			if (memory != null)
			{
				Module1.free((void*)memory);
				pMem = (byte*)null;
			}
			void* exitHandle;
			if ((exitHandle = MyExitHandle) != (void*)null)
			{
				Module1.CloseHandle(exitHandle);
				MyExitHandle = null;
			}
		}

		public unsafe void ExitSet()
		{
			void* exitHandle;
			if ((exitHandle = MyExitHandle) != (void*)null)
			{
				Module1.SetEvent(exitHandle);
			}
		}

		public unsafe void ExitReset()
		{
			void* exitHandle;
			if ((exitHandle = MyExitHandle) != (void*)null)
			{
				Module1.ResetEvent(exitHandle);
			}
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
