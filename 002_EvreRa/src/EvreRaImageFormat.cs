/*
 * Byte-sized image format codes, from Unknown 0 to Tdp 10.
 */
namespace EvreRa
{
	public enum EvreRaImageFormat : byte
	{
		Unknown = 0,
		Bmp = 1,
		Emf = 2,
		Exif = 3,
		Gif = 4,
		Icon = 5,
		Jpeg = 6,
		Png = 7,
		Tiff = 8,
		Wmf = 9,
		Tdp = 10,
	}
}
