/*
 * Caret and edit key actions, numbered 0 to 10, from StepNext to Separator.
 */
namespace EvreRa
{
	public enum EvreRaTextLetterCaretKey
	{
		StepNext = 0,
		StepFirst = 1,
		LineUp = 2,
		LineDown = 3,
		LineBegin = 4,
		LineEnd = 5,
		TextBegin = 6,
		TextEnd = 7,
		NewLine = 8,
		Delete = 9,
		Separator = 10,
	}
}
