using System.Runtime.InteropServices;

namespace IOSystem
{
	// Stand in for the Windows SDK structs FILETIME, WIN32_FIND_DATAW and MEMORYSTATUSEX, laid out
	// as windows.h lays them out.
	[StructLayout(LayoutKind.Sequential)]
	internal struct _FILETIME
	{
		public uint dwLowDateTime;
		public uint dwHighDateTime;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal unsafe struct _WIN32_FIND_DATAW
	{
		public uint dwFileAttributes;
		public _FILETIME ftCreationTime;
		public _FILETIME ftLastAccessTime;
		public _FILETIME ftLastWriteTime;
		public uint nFileSizeHigh;
		public uint nFileSizeLow;
		public uint dwReserved0;
		public uint dwReserved1;
		public fixed char cFileName[260];
		public fixed char cAlternateFileName[14];
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct _MEMORYSTATUSEX
	{
		public uint dwLength;
		public uint dwMemoryLoad;
		public ulong ullTotalPhys;
		public ulong ullAvailPhys;
		public ulong ullTotalPageFile;
		public ulong ullAvailPageFile;
		public ulong ullTotalVirtual;
		public ulong ullAvailVirtual;
		public ulong ullAvailExtendedVirtual;
	}
}
