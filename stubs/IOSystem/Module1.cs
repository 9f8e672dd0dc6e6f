using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

[assembly: InternalsVisibleTo("Tests")]

namespace IOSystem
{
	/// <summary>
	/// Stands in for the module class that held IOSystem's Windows (kernel32, user32) and C-runtime
	/// calls. Same names and arguments, done over .NET: native memory through Marshal, handles as
	/// ids into a small table of .NET objects (a FileStream, a ManualResetEvent, a global block),
	/// ticks from Stopwatch, and a per-thread last error as Windows keeps it.
	/// </summary>
	internal static unsafe class Module1
	{
		private static readonly Dictionary<long, object> MyHandles = new Dictionary<long, object>();
		private static long MyNextHandle;
		[ThreadStatic] private static uint MyLastError;
		// What ExitWindowsEx was last given; nothing is shut down.
		internal static uint ExitFlags;
		internal static uint ExitReason;

		private static void* AddHandle(object Value)
		{
			lock (MyHandles)
			{
				MyHandles.Add(++MyNextHandle, Value);
				return (void*)MyNextHandle;
			}
		}

		// The object behind a handle, or null (and ERROR_INVALID_HANDLE) when there is none.
		private static T GetHandle<T>(void* Handle) where T : class
		{
			object Value;
			lock (MyHandles) MyHandles.TryGetValue((long)Handle, out Value);
			if (!(Value is T)) MyLastError = 6;
			return Value as T;
		}

		// Records the Win32 code an exception carries (0x8007xxxx), else ERROR_GEN_FAILURE. Mono
		// reports a full disk as ERROR_HANDLE_DISK_FULL (39); a write there gives ERROR_DISK_FULL.
		private static int Fail(Exception e)
		{
			MyLastError = (e.HResult & 0xFFFF0000) == 0x80070000 ? (uint)(e.HResult & 0xFFFF) : 31u;
			if (MyLastError == 39) MyLastError = 112;
			return 0;
		}

		internal static void* malloc(ulong Size)
		{
			try { return (void*)Marshal.AllocHGlobal((IntPtr)(long)Size); }
			catch (OutOfMemoryException) { return null; }
		}

		internal static void free(void* Memory)
		{
			Marshal.FreeHGlobal((IntPtr)Memory);
		}

		internal static uint GetLastError()
		{
			return MyLastError;
		}

		internal static ulong GetTickCount64()
		{
			return (ulong)(Stopwatch.GetTimestamp() * 1000.0 / Stopwatch.Frequency);
		}

		internal static int CloseHandle(void* Handle)
		{
			object Value;
			lock (MyHandles)
			{
				if (!MyHandles.TryGetValue((long)Handle, out Value)) { MyLastError = 6; return 0; }
				MyHandles.Remove((long)Handle);
			}
			// Bytes that a failed WriteFile left in the stream's buffer are dropped; the file closes.
			try { (Value as IDisposable)?.Dispose(); }
			catch (IOException) { }
			return 1;
		}

		/// <summary>
		/// Access, share mode and disposition carry the Win32 values, which FileAccess (from the
		/// GENERIC_READ/GENERIC_WRITE bits), FileShare and FileMode share. INVALID_HANDLE_VALUE
		/// (-1) on failure.
		/// </summary>
		internal static void* CreateFileW(string FileName, uint DesiredAccess, uint ShareMode, void* SecurityAttributes, uint CreationDisposition, uint FlagsAndAttributes, void* TemplateFile)
		{
			try
			{
				FileAccess Access = (FileAccess)(((DesiredAccess >> 31) & 1) | ((DesiredAccess >> 29) & 2));
				return AddHandle(new FileStream(FileName, (FileMode)CreationDisposition, Access, (FileShare)ShareMode));
			}
			catch (Exception e) { Fail(e); return (void*)-1; }
		}

		internal static int GetFileSizeEx(void* File, long* FileSize)
		{
			FileStream Stream = GetHandle<FileStream>(File);
			if (Stream == null) return 0;
			try { *FileSize = Stream.Length; return 1; }
			catch (Exception e) { return Fail(e); }
		}

		internal static int ReadFile(void* File, void* Buffer, uint NumberOfBytesToRead, uint* NumberOfBytesRead, void* Overlapped)
		{
			*NumberOfBytesRead = 0;
			FileStream Stream = GetHandle<FileStream>(File);
			if (Stream == null) return 0;
			try
			{
				byte[] Bytes = new byte[NumberOfBytesToRead];
				int Count = Stream.Read(Bytes, 0, Bytes.Length);
				if (Count > 0) Marshal.Copy(Bytes, 0, (IntPtr)Buffer, Count);
				*NumberOfBytesRead = (uint)Count;
				return 1;
			}
			catch (Exception e) { return Fail(e); }
		}

		// The bytes reach the system before it returns, so a full disk fails this call.
		internal static int WriteFile(void* File, void* Buffer, uint NumberOfBytesToWrite, uint* NumberOfBytesWritten, void* Overlapped)
		{
			*NumberOfBytesWritten = 0;
			FileStream Stream = GetHandle<FileStream>(File);
			if (Stream == null) return 0;
			try
			{
				byte[] Bytes = new byte[NumberOfBytesToWrite];
				if (Bytes.Length > 0) Marshal.Copy((IntPtr)Buffer, Bytes, 0, Bytes.Length);
				Stream.Write(Bytes, 0, Bytes.Length);
				Stream.Flush();
				*NumberOfBytesWritten = NumberOfBytesToWrite;
				return 1;
			}
			catch (Exception e) { return Fail(e); }
		}

		internal static int FlushFileBuffers(void* File)
		{
			FileStream Stream = GetHandle<FileStream>(File);
			if (Stream == null) return 0;
			try { Stream.Flush(true); return 1; }
			catch (Exception e) { return Fail(e); }
		}

		/// <summary>
		/// Without a high part the distance is a signed 32-bit value. Returns the low 32 bits of
		/// the new position, or 0xFFFFFFFF on failure (method: 0 begin, 1 current, 2 end).
		/// </summary>
		internal static uint SetFilePointer(void* File, int DistanceToMove, int* DistanceToMoveHigh, uint MoveMethod)
		{
			FileStream Stream = GetHandle<FileStream>(File);
			if (Stream == null) return 0xFFFFFFFF;
			long Distance = DistanceToMoveHigh == null ? DistanceToMove : ((long)*DistanceToMoveHigh << 32) | (uint)DistanceToMove;
			try
			{
				long Position = Stream.Seek(Distance, (SeekOrigin)MoveMethod);
				if (DistanceToMoveHigh != null) *DistanceToMoveHigh = (int)(Position >> 32);
				return (uint)Position;
			}
			catch (Exception e) { Fail(e); return 0xFFFFFFFF; }
		}

		internal static int DeleteFileW(string FileName)
		{
			if (!System.IO.File.Exists(FileName)) { MyLastError = 2; return 0; }
			try { System.IO.File.Delete(FileName); return 1; }
			catch (Exception e) { return Fail(e); }
		}

		// The handle is an id for the block, which never moves; GlobalLock gives its memory.
		internal static void* GlobalAlloc(uint Flags, ulong Bytes)
		{
			void* Memory = malloc(Bytes);
			if (Memory == null) { MyLastError = 8; return null; }
			return AddHandle(new StrongBox<IntPtr>((IntPtr)Memory));
		}

		internal static void* GlobalLock(void* Memory)
		{
			StrongBox<IntPtr> Block = GetHandle<StrongBox<IntPtr>>(Memory);
			return Block == null ? null : (void*)Block.Value;
		}

		// Locks are not counted: the block never moves, so it is left unlocked (0).
		internal static int GlobalUnlock(void* Memory)
		{
			return 0;
		}

		internal static void* GlobalFree(void* Memory)
		{
			StrongBox<IntPtr> Block = GetHandle<StrongBox<IntPtr>>(Memory);
			if (Block == null) return Memory;
			lock (MyHandles) MyHandles.Remove((long)Memory);
			free((void*)Block.Value);
			return null;
		}

		internal static int SetEvent(void* Event)
		{
			ManualResetEvent Value = GetHandle<ManualResetEvent>(Event);
			return Value != null && Value.Set() ? 1 : 0;
		}

		internal static int ResetEvent(void* Event)
		{
			ManualResetEvent Value = GetHandle<ManualResetEvent>(Event);
			return Value != null && Value.Reset() ? 1 : 0;
		}

		// Reads MemTotal and MemAvailable of /proc/meminfo (kB) into the two physical counts.
		internal static int GlobalMemoryStatusEx(_MEMORYSTATUSEX* Buffer)
		{
			foreach (string Line in System.IO.File.ReadAllLines("/proc/meminfo"))
			{
				string[] Part = Line.Split(new char[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
				if (Part[0] == "MemTotal") Buffer->ullTotalPhys = ulong.Parse(Part[1]) * 1024;
				if (Part[0] == "MemAvailable") Buffer->ullAvailPhys = ulong.Parse(Part[1]) * 1024;
			}
			return 1;
		}

		internal static int ExitWindowsEx(uint Flags, uint Reason)
		{
			ExitFlags = Flags;
			ExitReason = Reason;
			return 1;
		}
	}
}
