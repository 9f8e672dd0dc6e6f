/*
 * Region combine operations, 0 to 5; Normal equals Nothing.
 */
namespace EvreRa
{
	public enum EvreRaRegionCombine : byte
	{
		Nothing = 0,
		AND = 1,
		OR = 2,
		XOR = 3,
		DIFF = 4,
		COPY = 5,
		// Name EvreRaRegion uses.
		Normal = Nothing,
	}
}
