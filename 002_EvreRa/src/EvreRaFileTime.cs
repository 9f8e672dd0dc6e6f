/*
 * Converts between Windows FILETIME values and DateTime. Both count 100-nanosecond units, but from
 * different starting points, so the conversion just adds or subtracts one fixed tick offset set up
 * in the static constructor. Results past DateTime.MaxValue clamp to it, and dates before 1601
 * become zero.
 */
using System;

namespace EvreRa
{
	unsafe static class NativeMethods
	{
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern unsafe ulong GetTickCount64();
	}

	public class EvreRaFileTime
	{
		static UInt64 MyFileTimeRef;
		static UInt64 MyDateTimeMax;
		static DateTime MyFileDateTimeMin;

		static EvreRaFileTime()
		{
			// DateTime ticks of the FILETIME epoch, 1601-01-01.
			MyFileTimeRef = 504911232000000000;
			MyDateTimeMax = (UInt64)DateTime.MaxValue.Ticks;
			MyFileDateTimeMin = new DateTime(1601, 1, 1);
		}

		public static UInt64 FileToDateTimeReference { get { return MyFileTimeRef; } }
		public static UInt64 DateTimeMax { get { return MyDateTimeMax; } }
		public static DateTime FileDateTimeMin { get { return MyFileDateTimeMin; } }
		public static Int64 MilliTicks { get { return (Int64)Module1.GetTickCount64(); } }

		public static DateTime FileToDateTime(UInt64 HighDateTime, UInt32 LowDateTime)
		{
			// The two 32-bit halves are joined into one count before the offset is added. For
			// example, HighDateTime 1 and LowDateTime 0 give the offset plus 4294967296 ticks.
			UInt64 Result = MyFileTimeRef + HighDateTime * 0x100000000UL + LowDateTime;
			if (Result > MyDateTimeMax)
				return (DateTime.MaxValue);

			return (new DateTime((Int64)Result));
		}

		public static UInt64 DateToFileTime(DateTime DateTime)
		{
			UInt64 Result = (UInt64)DateTime.Ticks;
			if (Result < MyFileTimeRef)
				return (0);

			// No underflow can happen here, because the check above already returned for earlier
			// dates.
			return (Result - MyFileTimeRef);
		}

		internal unsafe static DateTime FileToDateTimeInternal(_FILETIME* pFileTime)
		{
			// Reads the high dword at byte offset 4 and the low dword at offset 0, each as
			// unsigned, then combines them as FileToDateTime does.
			UInt64 Result = MyFileTimeRef + ((UInt32)((*(Int32*)((byte*)pFileTime + 4)))) * 0x100000000UL + ((UInt32)(*(Int32*)pFileTime));
			if (Result > MyDateTimeMax)
				return (DateTime.MaxValue);

			return (new DateTime((Int64)Result));
		}
	}
}
