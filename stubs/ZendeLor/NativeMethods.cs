// Stands in for Media Foundation's start-up calls (mfplat.dll MFStartup, MFShutdown), which this
// machine lacks. There is nothing to start: both report S_OK.
namespace ZendeLor
{
	internal static class NativeMethods
	{
		internal static int MFStartup(uint Version, uint Flags)
		{
			return 0;
		}

		internal static int MFShutdown()
		{
			return 0;
		}
	}
}
