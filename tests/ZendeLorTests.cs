/*
 * Tests the ZendeLor media players and image helpers on files built byte by byte in memory: a
 * document with a BMP preview, GIFs, icons, an executable with an icon, a WAVE and an AVI header.
 * Each file is copied into native memory by Native and opened from a pointer and length. Drawing
 * goes through Buffer, which passes a filled native 32-bit block to the draw call and copies the
 * pixels back as ARGB values to check single points. Other tests cover frame compositing and
 * timing, YUY2 and NV12 conversion, sound and video positions, and refusal of null, empty and
 * non-media input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using IOSystem;
using Xunit;
using ZendeLor;

public class ZendeLorTests
{
    //Copies Data into native memory for the call; the block lives until the call returns
    static T Native<T>(byte[] Data, Func<IntPtr, T> Use)
    {
        // At least one byte, so an empty array still gets a real block; Use must not keep the
        // pointer, because the block is freed when it returns.
        IntPtr p = Marshal.AllocHGlobal(Math.Max(Data.Length, 1));
        Marshal.Copy(Data, 0, p, Data.Length);
        // The finally frees the block even when Use throws.
        try { return Use(p); } finally { Marshal.FreeHGlobal(p); }
    }

    //Runs Draw on a w x h 32-bit buffer filled with Fill and returns its pixels
    static uint[] Buffer(int w, int h, uint Fill, Action<IntPtr> Draw)
    {
        IntPtr p = Marshal.AllocHGlobal(w * h * 4);
        int[] pixels = new int[w * h];
        // Marshal.Copy takes int arrays, so the fill is cast; a value such as 0xFF000000 keeps its
        // bits as a negative int.
        for (int i = 0; i < pixels.Length; ++i) pixels[i] = (int)Fill;
        Marshal.Copy(pixels, 0, p, pixels.Length);
        Draw(p);
        Marshal.Copy(p, pixels, 0, pixels.Length);
        Marshal.FreeHGlobal(p);
        // Back to uint so the pixels compare with ARGB constants such as 0xFFFF0000.
        return Array.ConvertAll(pixels, v => (uint)v);
    }

    /// <summary>
    /// Encodes a solid-colour bitmap in the given format.
    /// </summary>
    static byte[] Image(int w, int h, Color c, ImageFormat Format)
    {
        using (Bitmap b = new Bitmap(w, h))
        using (MemoryStream m = new MemoryStream())
        {
            using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
            b.Save(m, Format);
            return m.ToArray();
        }
    }

    static byte[] Bytes(Action<BinaryWriter> Write)
    {
        MemoryStream m = new MemoryStream();
        Write(new BinaryWriter(m));
        return m.ToArray();
    }

    //A GIF of an 8x8 screen (palette black, red, green, blue; background 0) looping Loops times (none below 0: it plays once); a frame of colour 0 is transparent
    static byte[] Gif(int Loops, params (int x, int y, int w, int h, byte color, int delay, int disposal)[] Frames) => Bytes(w =>
    {
        // In GIF89a, packed byte 0x81 means a global colour table of 2^(1+1) = 4 entries (12
        // bytes) follows; the background index and aspect are 0.
        w.Write("GIF89a".ToCharArray()); w.Write((ushort)8); w.Write((ushort)8); w.Write(new byte[] { 0x81, 0, 0, 0, 0, 0, 255, 0, 0, 0, 255, 0, 0, 0, 255 });
        // A looping application extension: sub-block length 3, id 1, and a 16-bit loop count, of
        // which only the low byte is set, then a terminator.
        if (Loops >= 0) { w.Write(new byte[] { 0x21, 0xFF, 11 }); w.Write("NETSCAPE2.0".ToCharArray()); w.Write(new byte[] { 3, 1, (byte)Loops, 0, 0 }); }
        foreach (var f in Frames)
        {
            // A graphic control extension: disposal in bits 2–4, the transparent flag in bit 0
            // when the frame's colour is 0, the delay in hundredths of a second, and transparent
            // index 0.
            w.Write(new byte[] { 0x21, 0xF9, 4, (byte)(f.disposal << 2 | (f.color == 0 ? 1 : 0)) }); w.Write((ushort)f.delay); w.Write((ushort)0);
            // An image descriptor at the frame's position and size, with no local colour table.
            w.Write((byte)0x2C); w.Write((ushort)f.x); w.Write((ushort)f.y); w.Write((ushort)f.w); w.Write((ushort)f.h); w.Write((byte)0);
            //LZW with 2-bit pixels: a clear code before every two literal codes keeps codes 3 bits wide
            List<byte> data = new List<byte>();
            // With minimum code size 2, clear is code 4 and end is code 5. Codes are packed least
            // significant bit first into acc, and a byte is emitted whenever 8 bits are ready.
            int acc = 0, n = 0;
            for (int i = 0; i <= f.w * f.h; ++i)
                foreach (int code in (i == f.w * f.h) ? new[] { 5 } : (i % 2 == 0) ? new[] { 4, (int)f.color } : new[] { (int)f.color })
                    for (acc |= code << n, n += 3; n >= 8; acc >>= 8, n -= 8) data.Add((byte)acc);
            // Flushes the last partial byte.
            if (n > 0) data.Add((byte)acc);
            // Minimum code size, one data sub-block and its terminator.
            w.Write((byte)2); w.Write((byte)data.Count); w.Write(data.ToArray()); w.Write((byte)0);
        }
        w.Write((byte)0x3B);
    });

    /// <summary>
    /// Loops 3. A red full screen kept in place, a green 4 × 4 at (4, 4) restored to the
    /// background, and a blue 2 × 2 at (0, 0) kept.
    /// </summary>
    static readonly byte[] ThreeFrames = Gif(3, (0, 0, 8, 8, 1, 10, 1), (4, 4, 4, 4, 2, 20, 2), (0, 0, 2, 2, 3, 30, 1));

    //An .ico of 32-bit DIB images, one a colour and size
    static byte[] Ico(params (int size, Color color)[] Images) => Bytes(w =>
    {
        // ICONDIR header: reserved 0, type 1, image count.
        w.Write((ushort)0); w.Write((ushort)1); w.Write((ushort)Images.Length);
        // Image data starts after the 6-byte header and one 16-byte entry per image.
        int offset = 6 + 16 * Images.Length;
        foreach (var i in Images)
        {
            // 40-byte header, 32-bit colour pixels, and an AND mask with rows padded to 32 bits. A
            // 16-pixel icon gives 40 + 1024 + 64 = 1128 bytes.
            int bytes = 40 + i.size * i.size * 4 + i.size * 4 * ((i.size + 31) / 32);
            // The entry's colour count and reserved bytes are written together as one zero ushort.
            w.Write((byte)i.size); w.Write((byte)i.size); w.Write((ushort)0); w.Write((ushort)1); w.Write((ushort)32); w.Write(bytes); w.Write(offset);
            offset += bytes;
        }
        foreach (var i in Images)
        {
            // BITMAPINFOHEADER with the height doubled to cover the colour and mask parts, one
            // plane, 32 bits, and the remaining 24 bytes zero.
            w.Write(40); w.Write(i.size); w.Write(i.size * 2); w.Write((ushort)1); w.Write((ushort)32); w.Write(new byte[24]);
            // ToArgb written little-endian gives the blue, green, red, alpha byte order a 32-bit
            // DIB uses.
            for (int p = 0; p < i.size * i.size; ++p) w.Write(i.color.ToArgb());
            // An all-zero AND mask leaves every pixel shown.
            w.Write(new byte[i.size * 4 * ((i.size + 31) / 32)]);
        }
    });

    [Fact]
    public void DocumentThumbnailReachesTheCallersBuffer()
    {
        byte[] preview = Image(16, 8, Color.Red, ImageFormat.Bmp);
        byte[] body = Bytes(w =>
        {
            w.Write((byte)1); w.Write(1); w.Write((byte)0);
            // Each string is an int character count followed by UTF-16 bytes.
            foreach (string s in new[] { "Pictures", "One" }) { w.Write(s.Length); w.Write(System.Text.Encoding.Unicode.GetBytes(s)); }
            w.Write((byte)0); w.Write(0); w.Write(0); w.Write(0L); w.Write(preview.Length); w.Write(preview);
        });
        // The 8-byte length field counts the whole document: signature, the field itself and the
        // body.
        byte[] doc = Bytes(w => { w.Write("TDPC".ToCharArray()); w.Write(4L + 8 + body.Length); w.Write(body); });
        using (TDDocumentThumbnail thumbnail = new TDDocumentThumbnail())
        {
            Assert.True(Native(doc, p => thumbnail.OpenSource(p, doc.Length)));
            Assert.Equal(new Size(16, 8), thumbnail.Size);
            Assert.Equal(TDFileType.Document, thumbnail.FileType);
            // The 16 × 8 preview drawn into a 32 × 16 rectangle makes the centre pixel (16, 8)
            // red.
            uint[] drawn = Buffer(32, 16, 0xFF000000, p => thumbnail.MakeImage(p, 32, 16, new Rectangle(0, 0, 32, 16)));
            Assert.Equal(0xFFFF0000, drawn[16 * 8 + 16]);
            // Every pixel of the 8 × 4 buffer ends up red.
            uint[] scaled = Buffer(8, 4, 0xFF000000, p => thumbnail.MakeImageQuality(2.0, 4, p, 8, 4));
            Assert.All(scaled, v => Assert.Equal(0xFFFF0000, v));
        }
    }

    [Fact]
    public void AnimatedGifIsCompositedFrameByFrame()
    {
        using (TDAnimatePlayer player = new TDAnimatePlayer())
        {
            Assert.True(Native(ThreeFrames, p => player.OpenSource(p, ThreeFrames.Length)));
            // The background index 0 is black in the palette, so BackColor is opaque black; the
            // loop count comes from the extension.
            Assert.Equal((3, 3, new Size(8, 8), TDFileType.Animate, 0xFF000000), (player.FrameCount, player.LoopCount, player.Size, player.FileType, player.BackColor));
            Assert.True(player.Play());
            // Three MakeFrame calls composite frames 0 to 2.
            for (int i = 0; i < 3; ++i) Assert.Equal(TDFrameState.Video, player.MakeFrame());
            uint[] frame = Buffer(8, 8, 0, p => player.MakeImage(p, 8, 8));
            //Frame 2 blue at (0,0); frame 1 green at (4,4) was disposed to the background; frame 0 red stays
            Assert.Equal((0xFF0000FFu, 0xFF000000u, 0xFFFF0000u), (frame[0], frame[5 * 8 + 5], frame[3 * 8 + 3]));
        }
        //Green restored to the previous red; the transparent left half leaves that red as it is
        byte[] previous = Gif(0, (0, 0, 8, 8, 1, 10, 1), (0, 0, 8, 8, 2, 10, 3), (0, 0, 4, 8, 0, 10, 1));
        using (TDAnimatePlayer player = new TDAnimatePlayer())
        {
            Native(previous, p => player.OpenSource(p, previous.Length));
            player.Play();
            for (int i = 0; i < 3; ++i) player.MakeFrame();
            uint[] frame = Buffer(8, 8, 0, p => player.MakeImage(p, 8, 8));
            // Pixel 0 lies in the transparent half and pixel 6 lies outside frame 2; both show the
            // red that the restore-previous disposal brought back.
            Assert.Equal((0xFFFF0000u, 0xFFFF0000u), (frame[0], frame[6]));
        }
    }

    [Fact]
    public void IconSequencesAndTheLargestIsSelected()
    {
        byte[] ico = Ico((16, Color.Lime), (32, Color.Blue));
        using (TDIconPlayer player = new TDIconPlayer())
        {
            Assert.True(Native(ico, p => player.OpenSource(p, ico.Length)));
            // Two sequences of one frame each; Size is the larger image's 32 × 32, while sequence
            // 0 keeps its own 16 × 16.
            Assert.Equal((2, 1, new Size(32, 32)), (player.SequenceCount, player.FrameCount, player.Size));
            Assert.Equal(new Size(16, 16), player.GetSequenceSize(0));
            uint[] drawn = Buffer(32, 32, 0, p => player.MakeImage(p, 32, 32));
            // The centre pixel is blue, from the 32-pixel image.
            Assert.Equal(0xFF0000FF, drawn[16 * 32 + 16]);
        }
    }

    [Fact]
    public void IconOfAnExecutable()
    {
        // mcs embeds the two-image icon into an otherwise empty program.
        byte[] exe = Tests.TestFiles.BuildExe("-win32icon:a.ico", ("a.ico", Ico((16, Color.Lime), (32, Color.Blue))));
        using (TDFileIcon icon = new TDFileIcon())
        {
            Assert.True(Native(exe, p => icon.OpenExeSource(new IOMemoryPointer(p, exe.Length))));
            Assert.Equal(0xFF0000FF, Buffer(32, 32, 0, p => icon.MakeImage(p, 32, 32))[16 * 32 + 16]);
            // Width takes effect at the next open, so the executable is opened again, and the
            // centre then shows the 16-pixel lime icon.
            icon.Width = 16;
            Assert.True(Native(exe, p => icon.OpenExeSource(new IOMemoryPointer(p, exe.Length))));
            Assert.Equal(0xFF00FF00, Buffer(32, 32, 0, p => icon.MakeImage(p, 32, 32))[16 * 32 + 16]);
        }
    }

    [Fact]
    public void Yuy2AndNv12FramesAreConvertedAndScaled()
    {
        // Run before the graphics draw calls below.
        ZendeLorGraphics.StartUp();
        using (JalviRaPosition position = new JalviRaPosition(500))
        {
            //YUY2 4x2 of pure red (Y 81, U 90, V 240), enlarged to 8x4
            byte[] yuy2 = new byte[16];
            // YUY2 packs two pixels into four bytes (Y0, U, Y1, V), so 4 × 2 pixels take 16 bytes.
            for (int i = 0; i < 16; i += 4) { yuy2[i] = 81; yuy2[i + 1] = 90; yuy2[i + 2] = 81; yuy2[i + 3] = 240; }
            uint[] red = Buffer(8, 4, 0, d => Native(yuy2, s => { ZendeLorGraphics.DrawImageYUY2Quality(position, s, 8, 4, 2, new RectangleF(0, 0, 4, 2), d, 8, 4, new RectangleF(0, 0, 8, 4)); return 0; }));
            // Every pixel must be within 5 of opaque full red.
            Assert.All(red, v => Assert.True((v >> 16 & 0xFF) > 250 && (v >> 8 & 0xFF) < 5 && (v & 0xFF) < 5 && v >> 24 == 0xFF, v.ToString("X8")));
            //NV12 8x4 of pure green (Y 145, U 54, V 34), shrunk by 4 into 2x1 of a 4x1 buffer
            byte[] nv12 = new byte[8 * 4 + 8 * 2];
            for (int i = 0; i < 32; ++i) nv12[i] = 145;
            for (int i = 32; i < nv12.Length; i += 2) { nv12[i] = 54; nv12[i + 1] = 34; }
            uint[] green = Buffer(4, 1, 0, d => Native(nv12, s => { ZendeLorGraphics.DrawImageNV12Quality(position, 8, 4, s, 8, 4, new RectangleF(0, 0, 8, 4), d, 4, 1, new RectangleF(2, 0, 2, 1)); return 0; }));
            // The target rectangle starts at x 2, so pixel 1 keeps the 0 fill and pixel 2 is
            // green.
            Assert.Equal(0u, green[1]);
            Assert.True((green[2] >> 8 & 0xFF) > 250 && (green[2] >> 16 & 0xFF) < 5, green[2].ToString("X8"));
        }
    }

    //A RIFF WAVE of one second of 16-bit mono PCM at 8000 Hz
    static readonly byte[] Wave = Bytes(w =>
    {
        // fmt chunk: PCM, mono, 8000 Hz, 16000 bytes per second, 2-byte blocks, 16 bits. 16000
        // data bytes make one second.
        w.Write("RIFF".ToCharArray()); w.Write(36 + 16000); w.Write("WAVEfmt ".ToCharArray()); w.Write(16);
        w.Write((ushort)1); w.Write((ushort)1); w.Write(8000); w.Write(16000); w.Write((ushort)2); w.Write((ushort)16);
        w.Write("data".ToCharArray()); w.Write(16000); w.Write(new byte[16000]);
    });

    [Fact]
    public void SoundFromMemoryHasDurationFormatAndPosition()
    {
        using (TDSoundPlayer sound = new TDSoundPlayer())
        {
            Assert.True(Native(Wave, p => sound.OpenSource(p, Wave.Length)));
            // Duration is in 100-nanosecond units: 10,000,000 is one second.
            Assert.Equal(10000000L, sound.Duration);
            Assert.Equal(TDAudioFormatType.PCM, sound.GetAudioFormatType());
            sound.Position = 4000000;
            // A position past the one-second duration is not taken, so the earlier 0.4 s stays.
            sound.Position = 20000000;
            Assert.Equal(4000000L, sound.Position);
        }
    }

    [Fact]
    public void VideoFromMemoryHasSizeFormatAndPosition()
    {
        byte[] avi = Bytes(w =>
        {
            // RIFF size is everything after the size field; the main header says 40,000 µs per
            // frame (25 fps) and 25 frames, and 64 × 48.
            w.Write("RIFF".ToCharArray()); w.Write(4 + 12 + 64 + 12 + 64 + 48); w.Write("AVI LIST".ToCharArray()); w.Write(4 + 64 + 12 + 64 + 48); w.Write("hdrlavih".ToCharArray()); w.Write(56);
            w.Write(40000); w.Write(new byte[12]); w.Write(25); w.Write(new byte[8]); w.Write(0); w.Write(64); w.Write(48); w.Write(new byte[16]);
            // Video stream header with YUY2 as the handler and a rate of 25 per unit of scale.
            w.Write("LIST".ToCharArray()); w.Write(4 + 64 + 48); w.Write("strlstrh".ToCharArray()); w.Write(56); w.Write("vidsYUY2".ToCharArray()); w.Write(new byte[12]); w.Write(1); w.Write(25); w.Write(new byte[28]);
            // BITMAPINFOHEADER: 64 × 48, 16 bits, YUY2 compression; there is no frame data after
            // the headers.
            w.Write("strf".ToCharArray()); w.Write(40); w.Write(40); w.Write(64); w.Write(48); w.Write((ushort)1); w.Write((ushort)16); w.Write("YUY2".ToCharArray()); w.Write(new byte[20]);
        });
        using (JalviRaPlayer video = new JalviRaPlayer())
        {
            Assert.True(Native(avi, p => video.OpenSource(p, avi.Length)));
            Assert.Equal((true, false, TDFileType.Video), (video.HasVideo, video.HasAudio, video.FileType));
            // Stride is 64 pixels × 2 bytes, and 25 frames at 25 fps last one second.
            Assert.Equal((new Size(64, 48), 128, 25, JalviRaFormatType.YUY2, 10000000L), (video.Size, video.Stride, video.FrameRate, video.FormatType, video.Duration));
            video.Position = 2000000;
            // 0.2 s falls exactly on frame 5 at 25 fps, so the sample position equals the
            // requested one.
            Assert.Equal(2000000L, video.SamplePosition);
        }
    }

    [Fact]
    public void ImageOwnsAPixelBlock()
    {
        ZendeLorImage image = new ZendeLorImage(1, 4, 3);
        Assert.NotEqual(IntPtr.Zero, image.Memory);
        // Writes pixel 11, byte offset 44, of the image's block.
        Marshal.WriteInt32(image.Memory, 11 * 4, 0x12345678);
        ZendeLorClip clip = new ZendeLorClip(image.Memory, image.MemoryWidth, 1, 4, 1, 3);
        // Through the clip, the same offset reads the value back, so the clip uses the image's
        // memory.
        Assert.Equal((3, 2, 0x12345678), (clip.Width, clip.Height, Marshal.ReadInt32(clip.Memory, 11 * 4)));
        image.Release();
        Assert.Equal(IntPtr.Zero, image.Memory);
    }

    [Fact]
    public void AnimationEndsWithoutRepeatAndWaitsForTheDelay()
    {
        // No loop extension; each frame's delay is 100 hundredths, one second.
        byte[] slow = Gif(0, (0, 0, 8, 8, 1, 100, 1), (0, 0, 8, 8, 2, 100, 1));
        using (TDAnimatePlayer player = new TDAnimatePlayer())
        {
            Native(slow, p => player.OpenSource(p, slow.Length));
            player.Repeat = false;
            player.Play();
            Assert.Equal(TDFrameState.Video, player.MakeFrame());
            // The first frame's one-second delay has not passed, so a zero wait returns false.
            Assert.False(player.WaitForFrame(0));
            Assert.Equal(TDFrameState.Video, player.MakeFrame());
            // With Repeat off, the call after the last frame reports Ended and stops the player.
            Assert.Equal((TDFrameState.Ended, TDPlayerState.Stop), (player.MakeFrame(), player.State));
        }
    }

    [Fact]
    public void FramePositionIsClampedAndDrawnWhileStopped()
    {
        using (TDAnimatePlayer player = new TDAnimatePlayer())
        {
            Native(ThreeFrames, p => player.OpenSource(p, ThreeFrames.Length));
            player.FramePosition = 10;
            // A frame position past the end clamps to the last index, 2.
            Assert.Equal(2L, player.FramePosition);
            Assert.Equal(TDFrameState.Video, player.MakeFrame());
            // While stopped, one frame is made for the new position and then there is nothing
            // more; it draws frame 2's blue at (0, 0).
            Assert.Equal(TDFrameState.Nothing, player.MakeFrame());
            Assert.Equal(0xFF0000FFu, Buffer(8, 8, 0, p => player.MakeImage(p, 8, 8))[0]);
        }
    }

    [Fact]
    public void GifWithoutLoopExtensionAnimatesAndStopRestartsFromAnEmptyComposite()
    {
        // Loops -1 writes no loop extension; frame 0 is red 4 × 4 at (2, 2) and frame 1 is blue at
        // (0, 0).
        byte[] once = Gif(-1, (2, 2, 4, 4, 1, 10, 1), (0, 0, 1, 1, 3, 10, 1));
        using (TDAnimatePlayer player = new TDAnimatePlayer())
        {
            Native(once, p => player.OpenSource(p, once.Length));
            Assert.Equal((2, TDFileType.Animate), (player.FrameCount, player.FileType));
            player.Play();
            player.MakeFrame();
            player.MakeFrame();
            // Stop and Play start again from an empty composite, so one MakeFrame shows frame 0
            // alone.
            player.Stop();
            player.Play();
            player.MakeFrame();
            //Frame 0 alone: the blue pixel of frame 1 is gone
            Assert.Equal(0xFF000000u, Buffer(8, 8, 0, p => player.MakeImage(p, 8, 8))[0]);
        }
    }

    [Fact]
    public void OpenRefusesNullEmptyAndForeignInput()
    {
        // 600 bytes of text, which no player recognises as media.
        byte[] text = System.Text.Encoding.ASCII.GetBytes(new string('x', 600));
        Assert.False(new TDAnimatePlayer().OpenSource(IntPtr.Zero, 10));
        Assert.False(Native(text, p => new TDSoundPlayer().OpenSource(p, 0)));
        Assert.False(Native(text, p => new TDSoundPlayer().OpenSource(p, text.Length)));
        Assert.False(Native(text, p => new JalviRaPlayer().OpenSource(p, text.Length)));
        Assert.False(Native(text, p => new TDIconPlayer().OpenSource(p, text.Length)));
        // MakeImage fails on an icon player that was never opened.
        Buffer(1, 1, 0, p => Assert.False(new TDIconPlayer().MakeImage(p, 1, 1)));
        Assert.False(Native(text, p => new TDFileIcon().OpenExeSource(new IOMemoryPointer(p, text.Length))));
        //A document cut short: the reader's error stays set past the end
        byte[] cut = Bytes(w => { w.Write("TDTW".ToCharArray()); w.Write(new byte[] { 0, 1, 8 }); w.Write(500); w.Write(new byte[10]); });
        TDDocumentThumbnail thumbnail = new TDDocumentThumbnail();
        Assert.False(Native(cut, p => thumbnail.OpenSource(p, cut.Length)));
        Assert.False(thumbnail.HasImage);
    }
}
