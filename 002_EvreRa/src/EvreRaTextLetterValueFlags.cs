/*
 * Byte-sized letter change flags, one bit each: add, remove, ID.
 */
using System;

namespace EvreRa
{
	[Flags]
	public enum EvreRaTextLetterValueFlags : byte
	{
		Nothing = 0,
		LetterAdd = 1,
		LetterRemove = 2,
		LetterID = 4,
	}
}
