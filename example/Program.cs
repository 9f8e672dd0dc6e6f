static class Program
{
	static void Main()
	{
		IOSystemExample.Run();
		ZendeLorExample.Run();
	}
}
