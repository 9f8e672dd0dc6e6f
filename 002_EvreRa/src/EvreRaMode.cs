namespace EvreRa
{
	/// <summary>
	/// Pixel mode stored as one byte.
	/// </summary>
	public enum EvreRaMode : byte
	{
		Normal = 0,
		Transparent = 1,
		Alpha = 2,
	}
}
