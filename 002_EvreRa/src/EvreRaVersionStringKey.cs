/*
 * Standard version string keys, Comments 0 to SpecialBuild 11, in alphabetical order.
 */
namespace EvreRa
{
	public enum EvreRaVersionStringKey
	{
		Comments = 0,
		CompanyName = 1,
		FileDescription = 2,
		FileVersion = 3,
		InternalName = 4,
		LegalCopyright = 5,
		LegalTrademarks = 6,
		OriginalFilename = 7,
		PrivateBuild = 8,
		ProductName = 9,
		ProductVersion = 10,
		SpecialBuild = 11,
	}
}
