/*
 * Walks through IOSystem's file, stream, time and system-information calls, printing each result.
 * The font record is written, read back from the same temporary file, and the file is deleted once
 * the reader is closed. The stream part writes text into a 16-byte native block and reads it back
 * from position 0.
 */
using System;
using System.Drawing;
using System.IO;
using IOSystem;

// Uses IOSystem as a caller would: a font record in a file, a stream over a native block, a file
// time and a special folder.
static class IOSystemExample
{
	public static void Run()
	{
		string path = Path.Combine(Path.GetTempPath(), "iosystem-example.bin");
		using (IOFileWriter writer = new IOFileWriter())
		{
			writer.Create(path);
			writer.WriteFont(new Font(FontFamily.GenericSerif, 11.5f, FontStyle.Italic));
			Console.WriteLine("IOSystem: wrote a font record of {0} bytes to {1}", writer.Size, writer.Path);
		}
		using (IOFileReader reader = new IOFileReader())
		{
			reader.Open(path);
			Font font = reader.ReadFont();
			Console.WriteLine("IOSystem: read back {0} {1} {2}, end of file {3}", font.Name, font.SizeInPoints, font.Style, reader.EndOfFile);
		}
		IOFile.Delete(path);

		using (IOFileStream stream = new IOFileStream(16L))
		{
			StreamWriter text = new StreamWriter(stream);
			text.Write("native block");
			text.Flush();
			// After Flush the position equals the bytes written: 12 for "native block" in UTF-8,
			// which fits in the 16-byte block.
			byte[] bytes = new byte[stream.Position];
			stream.Position = 0;
			int count = stream.Read(bytes, 0, bytes.Length);
			Console.WriteLine("IOSystem: stream over a {0}-byte block holds \"{1}\"", stream.Length, System.Text.Encoding.UTF8.GetString(bytes, 0, count));
		}

		ulong fileTime = IOTime.DateToFileTime(new DateTime(2000, 1, 1));
		// The 64-bit value goes back as two halves: shifting right by 32 gives the high part, and
		// the uint cast keeps the low one.
		Console.WriteLine("IOSystem: 2000-01-01 is FILETIME {0}, back to {1:u}", fileTime, IOTime.FileToDateTime(fileTime >> 32, (uint)fileTime));
		Console.WriteLine("IOSystem: desktop folder {0}, free memory {1} MB", IOSpecialFolderInfo.Desktop, IOMemory.UnusedPhyscialMemory >> 20);
	}
}
