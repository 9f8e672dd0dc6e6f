using System;
using System.Diagnostics;
using System.IO;
using EvreRa;

namespace Tests
{
    // What several test classes use: an executable that Mono's compiler builds, and one pixel of
    // an EvreRa image.
    static unsafe class TestFiles
    {
        // An empty program built by mcs with Options, beside the Files they name.
        public static byte[] BuildExe(string Options, params (string Name, byte[] Data)[] Files)
        {
            string dir = Path.Combine(Path.GetTempPath(), "exe-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var f in Files) File.WriteAllBytes(Path.Combine(dir, f.Name), f.Data);
            File.WriteAllText(Path.Combine(dir, "a.cs"), "class A { static void Main() {} }");
            Process.Start(new ProcessStartInfo("mcs", Options + " -out:a.exe a.cs") { WorkingDirectory = dir, UseShellExecute = false }).WaitForExit();
            byte[] exe = File.ReadAllBytes(Path.Combine(dir, "a.exe"));
            Directory.Delete(dir, true);
            return exe;
        }

        public static uint Px(EvreRaImage Image, int X, int Y) => ((uint*)Image.Memory)[Y * Image.Width + X];
    }
}
