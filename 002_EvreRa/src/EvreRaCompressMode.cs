/*
 * Compression modes; Unknown and x1 share the value 1, so they compare equal.
 */
namespace EvreRa
{
	public enum EvreRaCompressMode
	{
		Unknown = 1,
		x1 = 1,
		x2 = 2,
		x3 = 3,
		x4 = 4
	}
}
