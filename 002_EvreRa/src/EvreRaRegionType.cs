/*
 * Region shapes; Rectangle and RectangleRound equal Rect and RectRound.
 */
namespace EvreRa
{
	public enum EvreRaRegionType : byte
	{
		Rect = 0,
		RectRound = 1,
		Elliptic = 2,
		// Names EvreRaRegion uses.
		Rectangle = Rect,
		RectangleRound = RectRound,
	}
}
