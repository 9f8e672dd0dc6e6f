/*
 * Byte-sized save formats: Normal 0, Png 1, Tiff 2.
 */
namespace EvreRa
{
	public enum EvreRaSaveFormat : byte
	{
		Normal = 0,
		Png = 1,
		Tiff = 2,
	}
}
