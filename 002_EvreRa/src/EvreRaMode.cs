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
		// Names the drawing code uses: RGB copies colour only, Other keeps the alpha channel.
		RGB = Normal,
		Other = Alpha,
	}
}
