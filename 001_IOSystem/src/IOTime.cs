/*
 * Converts between FILETIME values and DateTime ticks, which both count 100-nanosecond intervals,
 * by adding or subtracting the tick count of the FILETIME epoch. Results are clamped at
 * DateTime.MaxValue and at 0. MilliTicks returns Module1.GetTickCount64.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace IOSystem
{
	public class IOTime
	{
		private static ulong MyFileTimeRef = 504911232000000000ul; // ticks of 1601-01-01, the FILETIME epoch
		private static ulong MyDateTimeMax = (ulong)DateTime.MaxValue.Ticks;
		private static DateTime MyFileDateTimeMin = new DateTime(1601, 1, 1);
		private static int LastRandomValue;

		public static ulong FileToDateTimeReference
		{
			get
			{
				return IOTime.MyFileTimeRef;
			}
		}

		public static ulong DateTimeMax
		{
			get
			{
				return IOTime.MyDateTimeMax;
			}
		}

		public static DateTime FileDateTimeMin
		{
			get
			{
				return IOTime.MyFileDateTimeMin;
			}
		}

		public static long MilliTicks
		{
			get
			{
				return (long)Module1.GetTickCount64();
			}
		}

		
		public static DateTime FileToDateTime(ulong HighDateTime, uint LowDateTime)
		{
            // Rebuilds the 64-bit FILETIME as high * 2^32 + low; high 0 and low 0 give 1601-01-01.
            ulong TickCount = IOTime.MyFileTimeRef + HighDateTime * 4294967296ul + (ulong)LowDateTime;
			DateTime result;
			// A FILETIME beyond DateTime's range gives DateTime.MaxValue instead of an exception
			// from the constructor.
			if (TickCount > IOTime.MyDateTimeMax)
			{
				result = DateTime.MaxValue;
			}
			else
			{
				DateTime value = new DateTime((long)TickCount);
			result = value;
			}
			return result;
		}

		
		public static ulong DateToFileTime(DateTime DateTime)
		{
			ulong ticks = (ulong)DateTime.Ticks;
            ulong result;
			// Any date before the FILETIME epoch maps to 0.
			if (ticks < IOTime.MyFileTimeRef)
			{
				result = 0u;
			}
			else
			{
                result = checked(ticks - IOTime.MyFileTimeRef);
			}
			return result;
		}
	}
}
