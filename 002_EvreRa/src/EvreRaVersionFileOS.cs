/*
 * File OS codes join a high-word system with a low-word layer, for example NT_Windows32 = 0x40000
 * | 4.
 */
namespace EvreRa
{
	public enum EvreRaVersionFileOS : uint
	{
		Unknown = 0x00000000,
		Windows16 = 0x00000001,
		Windows32 = 0x00000004,
		Dos = 0x00010000,
		DOS_Windows16 = 0x00010001,
		DOS_Windows32 = 0x00010004,
		NT = 0x00040000,
		NT_Windows32 = 0x00040004,
		WindowsCE = 0x00050000,
	}
}
