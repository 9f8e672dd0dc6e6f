/*
 * Builds small bitmap, icon, cursor, .res, version-block and WAV inputs in memory with
 * BinaryWriter helpers, then checks what the viewers decode from them: pixels, masks, hotspots,
 * version fields and resource lists. Each input is wrapped by Reader in a fresh stream reader
 * before a viewer's Open or Install sees it. The executable tests link generated files into an exe
 * through TestFiles.BuildExe, while others read runtime assemblies from disk. Checks that return
 * no pointer or buffer need nothing beyond plain asserts.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using EvreRa;
using Xunit;
using static Tests.TestFiles;

namespace Tests
{
    /// <summary>
    /// Declared unsafe because the tests read the icon mask through a byte pointer and pin the WAV
    /// buffers with fixed.
    /// </summary>
    public unsafe class ResourceTests
    {
        /// <summary>
        /// Both constants are ARGB with full alpha, the form the pixel asserts compare against.
        /// </summary>
        const uint Red = 0xFFFF0000, Green = 0xFF00FF00;

        // A DIB: info header, palette, XOR rows bottom-up (Px gives an index, or the colour at
        // 24/32 bits) and, for icons, the AND rows (Mask true = transparent)
        static byte[] Dib(int w, int h, int bits, uint[] pal, Func<int, int, uint> Px, Func<int, int, bool> Mask)
        {
            // Header fields in order: size 40, width, height (doubled when a mask follows, since
            // icon DIBs count XOR and AND rows together), planes 1 and bit count.
            var m = new MemoryStream(); var o = new BinaryWriter(m);
            o.Write(40); o.Write(w); o.Write(Mask == null ? h : h * 2); o.Write((short)1); o.Write((short)bits);
            // Compression, image size and both resolutions are zero, then colours used is the
            // palette length and colours important is zero.
            o.Write(0); o.Write(0); o.Write(0); o.Write(0); o.Write(pal == null ? 0 : pal.Length); o.Write(0);
            if (pal != null) foreach (uint c in pal) o.Write(c);
            // The loop's step sets bits to 1, so the second pass writes the AND mask at one bit
            // per pixel.
            for (int pass = 0; pass < (Mask == null ? 1 : 2); pass++, bits = 1)
                for (int y = h - 1; y >= 0; y--)
                {
                    // Rows are padded to 4 bytes: 16 pixels at 4 bits give (64 + 31) / 32 * 4 = 8
                    // bytes, and 3 pixels at 8 bits give 4.
                    var row = new byte[(w * bits + 31) / 32 * 4];
                    for (int x = 0; x < w; x++)
                    {
                        uint v = pass == 0 ? Px(x, y) : (Mask(x, y) ? 1u : 0u);
                        // At 24/32 bits v goes out little-endian, so 0xFF0000 becomes bytes 00 00
                        // FF (blue, green, red); below that, pixels fill each byte from the high
                        // bits, e.g. at 4 bits x = 0 shifts by 4 and x = 1 by 0.
                        if (bits >= 24) for (int k = 0; k < bits / 8; k++) row[x * bits / 8 + k] = (byte)(v >> (8 * k));
                        else row[x * bits / 8] |= (byte)(v << (8 - bits - x * bits % 8));
                    }
                    o.Write(row);
                }
            return m.ToArray();
        }
        // .ico (Type 1) or .cur (Type 2, hotspot in the planes/bit-count words) holding one image
        static byte[] Ico(int Type, int w, int h, int hx, int hy, byte[] dib)
        {
            var m = new MemoryStream(); var o = new BinaryWriter(m);
            // Icon directory: reserved 0, type and one entry; the entry's width and height are
            // single bytes, and the short 0 covers the colour count and reserved bytes.
            o.Write((short)0); o.Write((short)Type); o.Write((short)1); o.Write((byte)w); o.Write((byte)h);
            // The image offset 22 is the 6-byte directory plus the 16-byte entry, so the DIB
            // follows at once.
            o.Write((short)0); o.Write((short)hx); o.Write((short)hy); o.Write(dib.Length); o.Write(22); o.Write(dib);
            return m.ToArray();
        }
        /// <summary>
        /// Every call gives a new reader over its own MemoryStream, so no state passes between
        /// inputs.
        /// </summary>
        static EvreRaStreamReader Reader(byte[] b) { var r = new EvreRaStreamReader(); r.Install(new MemoryStream(b), 4096, "t"); return r; }

        [Fact] // an mcs-built PE32+ exe lists its icon, icon group, version and manifest icon
        public void ExecutableResourcesAreListedAndIconsDrawn()
        {
            // 16x16, 4-bit: left half red, right half masked (colour 0)
            byte[] ico = Ico(1, 16, 16, 0, 0, Dib(16, 16, 4, new uint[] { 0, 0xFF0000 }, (x, y) => x < 8 ? 1u : 0u, (x, y) => x >= 8));
            // The icon goes in twice, as the Win32 icon (an icon plus a group icon) and as a
            // manifest resource, which the list gives as the fourth entry.
            byte[] exe = TestFiles.BuildExe("-platform:x64 -win32icon:a.ico -resource:a.ico,app.a.ico", ("a.ico", ico));
            using (var v = new EvreRaExecuteViewer())
            {
                Assert.True(v.Open(Reader(exe)));
                Assert.True(v.HasHeader64Bit && v.HasCLRHeader && v.HasResouce && v.HasVersion);
                Assert.Equal(new[] { EvreRaExecuteResourceType.Icon, EvreRaExecuteResourceType.GroupIcon, EvreRaExecuteResourceType.Version, EvreRaExecuteResourceType.Icon },
                    v.ResourceList.ConvertAll(i => i.Type).ToArray());
                foreach (int n in new[] { 0, 3 })
                {
                    EvreRaIcon icon = v.GetDrawIcon(n);
                    // Palette index 1 on the left gives red; the masked right half uses index 0,
                    // so (15, 0) is 0.
                    Assert.Equal((16, 16, Red, 0u), (icon.Width, icon.Height, Px(icon, 0, 0), Px(icon, 15, 0)));
                    // Byte 15 of the mask is 1 for the masked pixel (15, 0).
                    Assert.Equal(1, ((byte*)icon.MaskMemory)[15]);
                    // Drawn over a back colour, the masked pixel (15, 15) shows that colour.
                    Assert.Equal(Green, Px(v.GetDrawImage(n, Green), 15, 15));
                }
                Assert.Equal("0.0.0.0", v.GetDrawVersion().VersionLanguageList[0].StringList.Find(s => s.Key == "FileVersion").Value);
            }
        }

        [Fact] // an RT_CURSOR resource (from a .res that mcs links) keeps the hotspot stored before its image
        public void ExecutableCursorKeepsHotspot()
        {
            // Every pixel is index 1 (red) and nothing is masked; the mask still doubles the
            // header height.
            byte[] cur = Dib(16, 16, 4, new uint[] { 0, 0xFF0000 }, (x, y) => 1u, (x, y) => false);
            var m = new MemoryStream(); var o = new BinaryWriter(m);
            foreach (int type in new[] { 0, 1 }) // the empty first entry, then the cursor (ID 1) with hotspot 7,9
            {
                // Each .res header is 32 bytes: data size, header size, type and name as 0xFFFF
                // followed by an ordinal, data version, memory flags, language, version and
                // characteristics; the first, type 0, is the empty entry and the second is
                // RT_CURSOR 1.
                o.Write(type == 0 ? 0 : cur.Length + 4); o.Write(32); o.Write(0xFFFF | type << 16); o.Write(0xFFFF | type << 16);
                o.Write(0); o.Write((short)0x1030); o.Write((short)0); o.Write(0L);
                // The cursor data is the two hotspot shorts and then the DIB, which is why its
                // size is cur.Length + 4.
                if (type == 1) { o.Write((short)7); o.Write((short)9); o.Write(cur); }
            }
            byte[] exe = TestFiles.BuildExe("-win32res:a.res", ("a.res", m.ToArray()));
            using (var v = new EvreRaExecuteViewer())
            {
                Assert.True(v.Open(Reader(exe)));
                EvreRaCursor c = v.GetDrawCursor(v.ResourceList.FindIndex(i => i.Type == EvreRaExecuteResourceType.Cursor));
                Assert.Equal((7, 9, Red), (c.HotspotX, c.HotspotY, Px(c, 3, 3)));
            }
        }

        [Fact] // the fixed version numbers of a Mono assembly (PE32) whose block size is no multiple of 4
        public void VersionBlockOfAMonoAssembly()
        {
            // The DLL sits beside the core library, and FileVersionInfo gives the expected numbers
            // independently.
            string path = Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "Microsoft.VisualBasic.dll");
            var info = FileVersionInfo.GetVersionInfo(path);
            using (var v = new EvreRaExecuteViewer())
            {
                Assert.True(v.Open(Reader(File.ReadAllBytes(path))));
                Assert.False(v.HasHeader64Bit);
                EvreRaVersionViewer ver = v.GetDrawVersion();
                // 0xfeef04bd is the VS_FIXEDFILEINFO signature.
                Assert.Equal(0xfeef04bdu, ver.Signature);
                Assert.Equal((info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart),
                    (ver.FileVersionMajor, ver.FileVersionMinor, ver.FileVersionBuild, ver.FileVersionPrivate));
            }
        }

        // A version block node: length, value length, type, key, then the value or the children
        static byte[] VerNode(string Key, int ValueLength, int Type, byte[] Value, params byte[][] Children)
        {
            var m = new MemoryStream(); var o = new BinaryWriter(m);
            // Length, value length and type start as zeros and are patched below once the node's
            // size is known.
            o.Write(0); o.Write((short)0); o.Write(System.Text.Encoding.Unicode.GetBytes(Key + "\0"));
            while (m.Length % 4 != 0) o.Write((byte)0);
            o.Write(Value);
            // Each child starts on a 4-byte boundary, but no padding follows the last one, so the
            // patched length excludes trailing padding.
            foreach (var c in Children) { while (m.Length % 4 != 0) o.Write((byte)0); o.Write(c); }
            byte[] b = m.ToArray();
            BitConverter.GetBytes((short)b.Length).CopyTo(b, 0); BitConverter.GetBytes((short)ValueLength).CopyTo(b, 2); BitConverter.GetBytes((short)Type).CopyTo(b, 4);
            return b;
        }

        [Fact] // a block of two string tables and two translations; a German culture without its own table falls back to de-DE
        public void VersionLanguagesFallBackToPrimaryLanguage()
        {
            // The key is the language followed by code page 04b0, e.g. "040904b0"; the single
            // FileDescription holds the last two digits of the language, and its value length 3
            // counts two characters plus the terminator.
            Func<string, byte[]> Table = lcid => VerNode(lcid + "04b0", 0, 1, new byte[0], VerNode("FileDescription", 3, 1, System.Text.Encoding.Unicode.GetBytes(lcid.Substring(2) + "\0")));
            // 52 bytes is the size of the fixed version block, of which only the signature is set.
            byte[] fixedInfo = new byte[52]; BitConverter.GetBytes(0xfeef04bdu).CopyTo(fixedInfo, 0);
            byte[] block = VerNode("VS_VERSION_INFO", 52, 0, fixedInfo, VerNode("StringFileInfo", 0, 1, new byte[0], Table("0409"), Table("0407")),
                VerNode("VarFileInfo", 0, 1, new byte[0], VerNode("Translation", 8, 0, BitConverter.GetBytes(0x04b0040704b00409L))));
            var ver = new EvreRaVersionViewer();
            Assert.True(ver.Install(Reader(block), 0, block.Length));
            // de-CH has no table of its own, so its lookup lands on the 0407 table and returns
            // "07".
            Assert.Equal("07", ver.GetCurrectLanguage("de-CH").StringList[0].Value);
            Assert.Equal(new uint[] { 0x04b00409, 0x04b00407 }, ver.VersionVarLanguageList[0].ItemList);
        }

        [Fact] // a viewer of a .NET file left to the finalizer unloads its domain without hanging
        public void UndisposedViewerIsFinalized()
        {
            // The viewer is opened on a pool thread and dropped without Dispose, leaving its
            // cleanup to the finalizer.
            System.Threading.Tasks.Task.Run(() => new EvreRaExecuteViewer().Open(Reader(File.ReadAllBytes(typeof(Bitmap).Assembly.Location)))).Wait();
            // Collection runs on another task; if finalizing blocked, the 20-second wait would
            // return false.
            Assert.True(System.Threading.Tasks.Task.Run(() => { GC.Collect(); GC.WaitForPendingFinalizers(); }).Wait(20000));
        }

        [Fact] // .bmp files of 8 bits (palette) and 24 bits (saved by System.Drawing)
        public void BitmapsOf8And24Bits()
        {
            // Palette entries read as blue, green and red; pixel (x + y) % 3 gives blue at (0, 0)
            // and green at (1, 0) and (0, 1).
            byte[] dib = Dib(3, 2, 8, new uint[] { 0x0000FF, 0x00FF00, 0xFF0000 }, (x, y) => (uint)((x + y) % 3), null);
            var m = new MemoryStream(); var o = new BinaryWriter(m);
            // File header: "BM", file size, two zero reserved shorts, and a data offset of 14 + 40
            // + 12 past the header and three palette entries.
            o.Write((byte)'B'); o.Write((byte)'M'); o.Write(14 + dib.Length); o.Write(0); o.Write(14 + 40 + 12); o.Write(dib);
            var v = new EvreRaBitmapViewer();
            Assert.True(v.Install(Reader(m.ToArray())));
            EvreRaImage img = v.GetDrawImage();
            Assert.Equal((8, 3, 2, 0xFF0000FFu, 0xFF00FF00u, 0xFF00FF00u), (v.BitCount, img.Width, img.Height, Px(img, 0, 0), Px(img, 1, 0), Px(img, 0, 1)));

            // Five 24-bit pixels make 15 bytes, so each row carries one padding byte.
            using (var b = new Bitmap(5, 3, PixelFormat.Format24bppRgb))
            using (var s = new MemoryStream())
            {
                for (int y = 0; y < 3; y++) for (int x = 0; x < 5; x++) b.SetPixel(x, y, Color.FromArgb(x * 50, y * 100, 7));
                b.Save(s, ImageFormat.Bmp);
                Assert.True(v.Install(Reader(s.ToArray())));
                img = v.GetDrawImage();
                for (int y = 0; y < 3; y++) for (int x = 0; x < 5; x++) Assert.Equal((uint)b.GetPixel(x, y).ToArgb(), Px(img, x, y));
            }
        }

        [Fact] // a top-down bitmap (negative height) keeps its row order
        public void TopDownBitmapIsNotFlipped()
        {
            byte[] dib = Dib(1, 2, 24, null, (x, y) => y == 0 ? 0xFF0000u : 0x00FF00u, null);
            // Offset 8 is the height field; Dib wrote rows bottom-up, so the first stored row is y
            // = 1 (green), which must appear on top.
            BitConverter.GetBytes(-2).CopyTo(dib, 8);
            var v = new EvreRaBitmapViewer();
            Assert.True(v.InstallFromBitmapHeader(Reader(dib), 0, dib.Length));
            Assert.Equal((2, Green, Red), (v.Height, Px(v.GetDrawImage(), 0, 0), Px(v.GetDrawImage(), 0, 1)));
        }

        [Fact] // .ico: 1-bit palette and AND mask; a masked white pixel inverts the background
        public void IconMaskOverBackColor()
        {
            var v = new EvreRaIconCursorViewer();
            // Column 0 is white and row 0 is masked.
            Assert.True(v.Open(Reader(Ico(1, 8, 8, 0, 0, Dib(8, 8, 1, new uint[] { 0, 0xFFFFFF }, (x, y) => x == 0 ? 1u : 0u, (x, y) => y == 0)))));
            Assert.True(v.IsIconList);
            EvreRaImage img = v.GetDrawImage(0, 0xFF102030);
            // Masked white XORs the back colour: 0xFF102030 ^ 0x00FFFFFF = 0xFFEFDFCF; masked
            // black leaves the back colour, and unmasked pixels keep their own colour.
            Assert.Equal((0xFFEFDFCFu, 0xFF102030u, 0xFFFFFFFFu, 0xFF000000u), (Px(img, 0, 0), Px(img, 1, 0), Px(img, 0, 1), Px(img, 1, 1)));
        }

        [Fact] // 32-bit icon pixels are blended over the background by their alpha
        public void IconAlphaIsBlended()
        {
            var v = new EvreRaIconCursorViewer();
            Assert.True(v.Open(Reader(Ico(1, 1, 1, 0, 0, Dib(1, 1, 32, null, (x, y) => 0x80FF0000u, (x, y) => false)))));
            // Alpha 0x80 = 128 over green: red 255 * 128 / 255 = 0x80, green 255 * 127 / 255 =
            // 0x7F.
            Assert.Equal(0xFF807F00u, Px(v.GetDrawImage(0, Green), 0, 0));
        }

        [Fact] // .cur: the entry's hotspot reaches the cursor
        public void CursorFileGivesHotspot()
        {
            var v = new EvreRaIconCursorViewer();
            // Type 2 marks a cursor file, so the entry's 3 and 5 are read as the hotspot.
            Assert.True(v.Open(Reader(Ico(2, 16, 16, 3, 5, Dib(16, 16, 4, new uint[] { 0, 0xFF0000 }, (x, y) => 1u, (x, y) => false)))));
            EvreRaCursor c = v.GetDrawCursor(0);
            Assert.Equal((false, false, 3, 5, Red), (v.IsIconList, c.IsIcon, c.HotspotX, c.HotspotY, Px(c, 7, 7)));
        }

        [Fact] // files that are no PE image, .bmp or .ico are refused
        public void ForeignFilesAreRefused()
        {
            // An MZ signature alone, without further headers, must still be refused.
            byte[] junk = new byte[256]; junk[0] = (byte)'M'; junk[1] = (byte)'Z';
            using (var v = new EvreRaExecuteViewer()) Assert.False(v.Open(Reader(junk)));
            Assert.False(new EvreRaBitmapViewer().Install(Reader(junk)));
            Assert.False(new EvreRaIconCursorViewer().Open(Reader(junk)));
        }

        [Fact] // FILETIME <-> DateTime
        public void FileTimeRoundTrip()
        {
            var d = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            ulong ft = EvreRaFileTime.DateToFileTime(d);
            Assert.Equal((ulong)d.ToFileTimeUtc(), ft);
            // A FILETIME counts 100-nanosecond units from 1601 UTC and is passed here split into
            // its high and low words.
            Assert.Equal(d.Ticks, EvreRaFileTime.FileToDateTime(ft >> 32, (uint)ft).Ticks);
            // A high word beyond the DateTime range gives MaxValue.
            Assert.Equal(DateTime.MaxValue, EvreRaFileTime.FileToDateTime(0x7FFFFFFF, 0));
            // A date before 1601 gives 0.
            Assert.Equal(0ul, EvreRaFileTime.DateToFileTime(new DateTime(1600, 1, 1)));
        }

        [Fact] // a WAV fmt header describes the PCM buffer
        public void SoundDescribesWavHeader()
        {
            byte[] fmt = new byte[16];
            BitConverter.GetBytes((short)1).CopyTo(fmt, 0); BitConverter.GetBytes((short)2).CopyTo(fmt, 2);
            // PCM, 2 channels, 44100 Hz; the byte rate is 44100 * 2 * 2 = 176400.
            BitConverter.GetBytes(44100).CopyTo(fmt, 4); BitConverter.GetBytes(176400).CopyTo(fmt, 8);
            BitConverter.GetBytes((short)4).CopyTo(fmt, 12); BitConverter.GetBytes((short)16).CopyTo(fmt, 14);
            // The buffers stay pinned for as long as the sound object holds their addresses, and
            // the using disposes it before they are unpinned.
            fixed (byte* f = fmt)
            fixed (byte* pcm = new byte[64])
            using (var s = new EvreRaSound(null, (IntPtr)f, (IntPtr)pcm, 64))
                Assert.Equal((1, 2, 44100L, 176400L, 4, 16, 64), (s.AudioFormat, s.NumChannels, s.SampleRate, s.ByteRate, s.BlockAlign, s.BitsPerSample, s.ByteSize));
        }
    }
}
