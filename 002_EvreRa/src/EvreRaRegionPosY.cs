/*
 * Vertical position kinds: top, middle, bottom or a percent value.
 */
namespace EvreRa
{
	public enum EvreRaRegionPosY : byte
	{
		Top = 0,
		Middle = 1,
		Bottom = 2,
		Percent = 3,
	}
}
