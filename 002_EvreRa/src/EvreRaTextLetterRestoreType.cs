/*
 * Kinds of restore entries, numbered from Empty 0 through font, colour and separator changes to
 * insert and delete edits.
 */
namespace EvreRa
{
	public enum EvreRaTextLetterRestoreType : byte
	{
		Empty = 0,
		AddFont = 1,
		AddColor = 2,
		RemoveFont = 3,
		RemoveColor = 4,
		RemoveSeparator = 5,
		ChangedFont = 6,
		ChangedColor = 7,
		ChangedSeparator = 8,
		InsertChar = 9,
		InsertNewLine = 10,
		InsertString = 11,
		InsertMemory = 12,
		DeleteChar = 13,
		DeleteNewLine = 14,
		DeleteSelect = 15,
	}
}
