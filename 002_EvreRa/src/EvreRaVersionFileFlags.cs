/*
 * Version file flag bits; Debug 1 through SpecialBuild 32, one bit each.
 */
using System;

namespace EvreRa
{
	[Flags]
	public enum EvreRaVersionFileFlags : uint
	{
		Nothing = 0,
		Debug = 1,
		InfoInferred = 16,
		Patched = 4,
		PreRelease = 2,
		PrivateBuild = 8,
		SpecialBuild = 32,
	}
}
