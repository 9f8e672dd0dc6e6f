/*
 * Byte-sized flags, one bit each: five font changes, then three letter changes.
 */
using System;

namespace EvreRa
{
	[Flags]
	public enum EvreRaTextLetterFontFlags : byte
	{
		Nothing = 0,
		FontAdd = 1,
		FontRemove = 2,
		FontUsed = 4,
		FontUnused = 8,
		FontID = 16,
		LetterAdd = 32,
		LetterRemove = 64,
		LetterID = 128,
	}
}
