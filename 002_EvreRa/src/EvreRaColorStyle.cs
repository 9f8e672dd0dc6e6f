/*
 * Selects which palette group and curve type UpdateStyle applies.
 */
namespace EvreRa
{
	public enum EvreRaColorStyle
	{
		Button = 0,
		ButtonLight = 1,
		ButtonHover = 2,
		ButtonLightHover = 3,
		ButtonPress = 4,
		ButtonLightPress = 5,
		Border = 6,
		BorderLight = 7,
	}
}
