/*
 * Icon size choices; the values are 0, 1, 2 and 4, skipping 3.
 */
namespace EvreRa
{
	public enum EvreRaIconSize
	{
		Large_32x = 0,
		Small_16x = 1,
		ExtraLarge_48x = 2,
		Jumbo_256x = 4,
	}
}
