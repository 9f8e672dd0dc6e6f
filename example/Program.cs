static class Program
{
	// With a path as the first argument, the EvreRa window is also saved there as a PNG.
	static void Main(string[] args)
	{
		IOSystemExample.Run();
		ZendeLorExample.Run();
		EvreRaExample.Run(args.Length > 0 ? args[0] : null);
	}
}
