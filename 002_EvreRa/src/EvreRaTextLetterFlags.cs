/*
 * Bit flags for text letter changes. Each group has a mask joining its bits: FontChanged 0x3F
 * covers FontAdd through FontIDCaret, ColorChanged 0xFC0 the six colour bits, DisplayChanged joins
 * width and height, and ErrorOccurred 0xF8000000 covers the five error bits. Test a group with a
 * nonzero AND against its mask.
 */
using System;

namespace EvreRa
{
	[Flags]
	public enum EvreRaTextLetterFlags : uint
	{
		Nothing = 0x00000000,
		FontAdd = 0x00000001,
		FontRemove = 0x00000002,
		FontUsed = 0x00000004,
		FontUnused = 0x00000008,
		FontID = 0x00000010,
		FontIDCaret = 0x00000020,
		FontChanged = 0x0000003F,
		ColorAdd = 0x00000040,
		ColorRemove = 0x00000080,
		ColorUsed = 0x00000100,
		ColorUnused = 0x00000200,
		ColorID = 0x00000400,
		ColorIDCaret = 0x00000800,
		ColorChanged = 0x00000FC0,
		LetterAdd = 0x00001000,
		LetterRemove = 0x00002000,
		LetterID = 0x00004000,
		LetterChanged = 0x0000F000,
		RestoreAdd = 0x00010000,
		RestoreRemove = 0x00020000,
		RestoreCombine = 0x00040000,
		RestorePosition = 0x00080000,
		RestoreChanged = 0x000F0000,
		DisplayWidth = 0x00100000,
		DisplayHeight = 0x00200000,
		DisplayChanged = 0x00300000,
		SelectChanged = 0x00400000,
		CaretPosition = 0x00800000,
		WordMaxWidth = 0x01000000,
		BorderSize = 0x02000000,
		Separator = 0x04000000,
		ErrorFontMax = 0x08000000,
		ErrorColorMax = 0x10000000,
		ErrorLetterMax = 0x20000000,
		ErrorMemory = 0x40000000,
		ErrorSystem = 0x80000000,
		ErrorOccurred = 0xF8000000,
	}
}
