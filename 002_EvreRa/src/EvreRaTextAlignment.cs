/*
 * Text alignment, 0 to 3: left, center, right or justified.
 */
namespace EvreRa
{
	public enum EvreRaTextAlignment : byte
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Justified = 3,
	}
}
