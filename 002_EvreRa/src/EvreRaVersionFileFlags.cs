using System;

namespace EvreRa
{
	/// <summary>
	/// Bit flags describing the build of a file.
	/// </summary>
	[Flags]
	public enum EvreRaVersionFileFlags : uint
	{
		Nothing = 0,
		Debug = 1,
		InfoInferred = 2,
		Patched = 4,
		PreRelease = 8,
		PrivateBuild = 16,
		SpecialBuild = 32,
	}
}
