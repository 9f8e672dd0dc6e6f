/*
 * Byte-sized rotation choices, 0 to 3: left, right, vertical, horizontal.
 */
namespace EvreRa
{
	public enum EvreRaRotation : byte
	{
		Left = 0,
		Right = 1,
		Vertical = 2,
		Horizontal = 3,
	}
}
