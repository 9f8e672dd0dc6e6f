/*
 * Version driver subtype; only Unknown, zero, is named here.
 */
namespace EvreRa
{
	public enum EvreRaVersionDriver : uint
	{
		Unknown = 0,
	}
}
