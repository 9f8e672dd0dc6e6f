/*
 * Names six colour types, Linear through RoundLight, numbered 0 to 5.
 */
namespace EvreRa
{
	public enum EvreRaColorType
	{
		Linear = 0,
		Sinus = 1,
		SinusLight = 2,
		Cosinus = 3,
		Round = 4,
		RoundLight = 5,
	}
}
