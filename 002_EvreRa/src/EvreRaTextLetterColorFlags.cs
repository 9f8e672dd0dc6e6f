/*
 * Byte-sized colour change flags, one bit each, from ColorAdd 1 to ColorID 16.
 */
using System;

namespace EvreRa
{
	[Flags]
	public enum EvreRaTextLetterColorFlags : byte
	{
		Nothing = 0,
		ColorAdd = 1,
		ColorRemove = 2,
		ColorUsed = 4,
		ColorUnused = 8,
		ColorID = 16,
	}
}
