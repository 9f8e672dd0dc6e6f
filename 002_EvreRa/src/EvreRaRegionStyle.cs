/*
 * Byte-sized region styles: rectangle, round rectangle or expanded style.
 */
namespace EvreRa
{
	public enum EvreRaRegionStyle : byte
	{
		Rectangle = 0,
		RoundRectangle = 1,
		ExpandedStyle = 2,
	}
}
