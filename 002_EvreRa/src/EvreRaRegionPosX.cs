/*
 * Horizontal position kinds: left, middle, right or a percent value.
 */
namespace EvreRa
{
	public enum EvreRaRegionPosX : byte
	{
		Left = 0,
		Middle = 1,
		Right = 2,
		Percent = 3,
	}
}
