/*
 * Builds three inputs in memory, a small document with a BMP preview, a GIF byte table and an ICO
 * saved from a drawn bitmap, and opens each through WithNative, which lends a native copy of the
 * bytes to the player's OpenSource. One 16 by 16 buffer of 32-bit pixels is shared by all three:
 * each MakeImage or MakeImageQuality overwrites it, and the print that follows reads it before the
 * next player draws.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using ZendeLor;

// Uses ZendeLor as a caller would: the thumbnail of a text-writer document, a two-frame GIF played
// frame by frame, and an icon's sequences, each drawn into a 32-bit buffer.
static class ZendeLorExample
{
	static readonly byte[] TwoFrameGif = {
		0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 0x02, 0x00, 0x02, 0x00, 0x81, 0x00, 0x00, 0x00, 0x00, 0x00, 0xFF, 0x00, 0x00, 0x00, 0xFF, 0x00, 0x00, 0x00, 0xFF,
		0x21, 0xFF, 0x0B, 0x4E, 0x45, 0x54, 0x53, 0x43, 0x41, 0x50, 0x45, 0x32, 0x2E, 0x30, 0x03, 0x01, 0x00, 0x00, 0x00,
		0x21, 0xF9, 0x04, 0x04, 0x32, 0x00, 0x00, 0x00, 0x2C, 0x00, 0x00, 0x00, 0x00, 0x02, 0x00, 0x02, 0x00, 0x00, 0x02, 0x03, 0x4C, 0x98, 0x14, 0x00,
		0x21, 0xF9, 0x04, 0x04, 0x32, 0x00, 0x00, 0x00, 0x2C, 0x00, 0x00, 0x00, 0x00, 0x02, 0x00, 0x02, 0x00, 0x00, 0x02, 0x03, 0x94, 0x28, 0x15, 0x00, 0x3B };

	public static void Run()
	{
		// 16 × 16 pixels × 4 bytes = 1024 bytes, freed only at the end, after every player has
		// been disposed.
		IntPtr buffer = Marshal.AllocHGlobal(16 * 16 * 4);

		// A "TDTW" document: one byte, format, flags (8: a preview follows), preview size, preview.
		byte[] preview = Save(Draw(24, 12, Color.SteelBlue), ImageFormat.Bmp);
		MemoryStream doc = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(doc);
		writer.Write("TDTW".ToCharArray());
		writer.Write(new byte[] { 0, 1, 8 });
		// BinaryWriter writes the int as four little-endian bytes, so the preview's length sits
		// just in front of it.
		writer.Write(preview.Length);
		writer.Write(preview);
		using (TDDocumentThumbnail thumbnail = new TDDocumentThumbnail())
		{
			bool opened = WithNative(doc.ToArray(), (p, n) => thumbnail.OpenSource(p, n));
			// Draws into the band from y 4 to 11; pixel (8,8) lies inside it, at byte offset (8 ×
			// 16 + 8) × 4 = 544.
			thumbnail.MakeImageQuality(buffer, 16, 16, new Rectangle(0, 4, 16, 8));
			Console.WriteLine("ZendeLor: document opened {0}, preview {1}, pixel (8,8) {2:X8}", opened, thumbnail.Size, Marshal.ReadInt32(buffer, (8 * 16 + 8) * 4));
		}

		using (TDAnimatePlayer player = new TDAnimatePlayer())
		{
			WithNative(TwoFrameGif, (p, n) => player.OpenSource(p, n));
			player.Play();
			for (int i = 0; i < player.FrameCount; ++i)
			{
				player.WaitForFrame(1000);
				TDFrameState state = player.MakeFrame();
				player.MakeImage(buffer, 16, 16);
				// ReadInt32 with no offset reads pixel (0,0).
				Console.WriteLine("ZendeLor: GIF {0} frame {1} of {2}: {3}, pixel {4:X8}", player.Size, player.FramePosition, player.FrameCount, state, Marshal.ReadInt32(buffer));
			}
		}

		MemoryStream ico = new MemoryStream();
		Icon.FromHandle(Draw(16, 16, Color.Orange).GetHicon()).Save(ico);
		using (TDIconPlayer icons = new TDIconPlayer())
		{
			WithNative(ico.ToArray(), (p, n) => icons.OpenSource(p, n));
			icons.MakeImage(buffer, 16, 16);
			Console.WriteLine("ZendeLor: icon of {0} sequence(s), {1}, pixel {2:X8}", icons.SequenceCount, icons.Size, Marshal.ReadInt32(buffer));
		}
		Marshal.FreeHGlobal(buffer);
	}

	static Bitmap Draw(int w, int h, Color c)
	{
		Bitmap b = new Bitmap(w, h);
		using (Graphics g = Graphics.FromImage(b))
			g.Clear(c);
		return b;
	}

	static byte[] Save(Bitmap b, ImageFormat format)
	{
		MemoryStream m = new MemoryStream();
		b.Save(m, format);
		return m.ToArray();
	}

	/// <summary>
	/// The native copy is freed as soon as open returns, so the pointer is good only during the
	/// callback; the length is passed as a long.
	/// </summary>
	static bool WithNative(byte[] data, Func<IntPtr, long, bool> open)
	{
		IntPtr p = Marshal.AllocHGlobal(data.Length);
		Marshal.Copy(data, 0, p, data.Length);
		bool result = open(p, data.Length);
		Marshal.FreeHGlobal(p);
		return result;
	}
}
