using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ZendeLor
{
    /// <summary>
    /// Decoding with System.Drawing. libgdiplus decodes each GIF frame over the one before it,
    /// whatever that frame's disposal, so a frame's transparent pixels show the frame before; and
    /// it does not give the loop count, per-frame delay, disposal or rectangle. Those are read
    /// from the GIF's own blocks, each frame is decoded alone (its transparent pixels stay
    /// transparent), and the frames are composited in MyRenderTarget.
    /// </summary>
    public unsafe partial class TDAnimatePlayer
    {
        //The encoded file, kept for its blocks
        private byte[] MySource;

        //Per frame: delay (1/100 s), disposal and rectangle; null for a still picture
        private int[] MyFrameDelays;
        private TDAnimateDisposal[] MyFrameDisposals;
        private RectangleF[] MyFrameRects;

        //Per frame: the frame alone as a GIF (screen, global colours, its own blocks)
        private byte[][] MyFrameSources;

        //Composite before a frame whose disposal is Previous
        private Bitmap MySaved;

        public void Release()
        {
            if (pDecoder != null)
            {
                pDecoder->Release();
                pDecoder = null;
            }
            if (MySaved != null)
                MySaved.Dispose();
            MySaved = null;
            MySource = null;
            MyFrameDelays = null;
            MyFrameDisposals = null;
            MyFrameRects = null;
            MyFrameSources = null;
            MyFrameIndex = 0;
            MyFrameCount = 0;
            MyFramePosition = 0;
            MyFrameDelay = 0;
            MyLoopCount = 0;
            MyWidth = 0;
            MyHeight = 0;
            MyPixelAspectRatio = 0;
            MyDisposal = TDAnimateDisposal.Undefined;
            MyFileType = TDFileType.Unknown;
            MyState = TDPlayerState.Stop;
            MyRenderTarget.Release();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool OpenDecoderFromStream(TDMemoryPointer Memory)
        {
            MemoryStream Stream = Memory.GetStream();
            return OpenDecoder(Stream == null ? null : Stream.ToArray());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool OpenDecoderFromFilename(char* Filename)
        {
            try
            {
                return OpenDecoder(File.ReadAllBytes(new string(Filename)));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool OpenDecoder(byte[] Data)
        {
            if (Data == null)
                return false;
            try
            {
                pDecoder = IWICBitmapDecoder.Create(Image.FromStream(new MemoryStream(Data)));
            }
            catch (Exception)
            {
                return false;
            }
            MySource = Data;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetFrameCount()
        {
            Image image = pDecoder->Image;
            //libgdiplus lists the frames of a GIF without a loop extension under Page, not Time
            MyFrameCount = (Array.IndexOf(image.FrameDimensionsList, FrameDimension.Time.Guid) >= 0 || image.RawFormat.Equals(ImageFormat.Gif)) ? image.GetFrameCount(new FrameDimension(image.FrameDimensionsList[0])) : 1;
            return MyFrameCount > 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetFrameSize()
        {
            MyWidth = pDecoder->Image.Width;
            MyHeight = pDecoder->Image.Height;
            return true;
        }

        /// <summary>
        /// Reads the screen descriptor (size, background, aspect), the NETSCAPE2.0 loop count and,
        /// for every image, its graphic control (delay, disposal) and rectangle.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetFrameInfo()
        {
            byte[] data = MySource;
            if (data.Length < 13 || Encoding.ASCII.GetString(data, 0, 3) != "GIF")
                return false;
            List<int> delays = new List<int>();
            List<TDAnimateDisposal> disposals = new List<TDAnimateDisposal>();
            List<RectangleF> rects = new List<RectangleF>();
            List<byte[]> sources = new List<byte[]>();
            int delay = 0, first = -1;
            TDAnimateDisposal disposal = TDAnimateDisposal.Undefined;
            MyWidth = GetGifValue(data, 6);
            MyHeight = GetGifValue(data, 8);
            int pos = 13;
            if ((data[10] & 0x80) != 0)
            {
                //Background is an index into the global colour table that follows
                int color = 13 + data[11] * 3;
                MyBackColor = 0xFF000000u | (uint)(data[color] << 16 | data[color + 1] << 8 | data[color + 2]);
                pos += 3 << ((data[10] & 7) + 1);
            }
            int header = pos;
            while (pos + 10 <= data.Length)
            {
                if (data[pos] == 0x21)
                {
                    int block = pos + 2;
                    if (data[pos + 1] == 0xF9 && data[block] >= 4)
                    {
                        first = pos;
                        disposal = (TDAnimateDisposal)((data[block + 1] >> 2) & 7);
                        delay = GetGifValue(data, block + 2);
                    }
                    else if (data[pos + 1] == 0xFF && data[block] == 11 && block + 16 <= data.Length && Encoding.ASCII.GetString(data, block + 1, 11) == "NETSCAPE2.0")
                    {
                        MyLoopCount = GetGifValue(data, block + 14);
                    }
                    pos = SkipGifBlocks(data, block);
                }
                else if (data[pos] == 0x2C)
                {
                    if (first < 0)
                        first = pos;
                    rects.Add(new RectangleF(GetGifValue(data, pos + 1), GetGifValue(data, pos + 3), GetGifValue(data, pos + 5), GetGifValue(data, pos + 7)));
                    delays.Add(delay);
                    disposals.Add(disposal);
                    delay = 0;
                    disposal = TDAnimateDisposal.Undefined;
                    int flags = data[pos + 9];
                    pos += 10 + (((flags & 0x80) != 0) ? 3 << ((flags & 7) + 1) : 0);
                    //The LZW code size byte, then the image data
                    pos = Math.Min(SkipGifBlocks(data, pos + 1), data.Length);
                    sources.Add(GetGifFrame(data, header, first, pos));
                    first = -1;
                }
                else
                {
                    break;
                }
            }
            if (rects.Count < MyFrameCount)
                return false;
            MyFrameDelays = delays.ToArray();
            MyFrameDisposals = disposals.ToArray();
            MyFrameRects = rects.ToArray();
            MyFrameSources = sources.ToArray();
            SetPixelAspectRatio(data[12]);
            return true;
        }

        private static int GetGifValue(byte[] Data, int Pos)
        {
            return Data[Pos] | (Data[Pos + 1] << 8);
        }

        //The screen and global colours, the blocks from First to End and the trailer
        private static byte[] GetGifFrame(byte[] Data, int Header, int First, int End)
        {
            byte[] frame = new byte[Header + End - First + 1];
            Array.Copy(Data, frame, Header);
            Array.Copy(Data, First, frame, Header, End - First);
            frame[frame.Length - 1] = 0x3B;
            return frame;
        }

        //Position after a chain of data sub-blocks ending in a zero size
        private static int SkipGifBlocks(byte[] Data, int Pos)
        {
            while (Pos < Data.Length && Data[Pos] != 0)
                Pos += Data[Pos] + 1;
            return Pos + 1;
        }

        /// <summary>
        /// Draws frame Index over the composite after disposing of the frame before it as that
        /// frame asked, and sets MyFrameDelay (100-ns ticks), MyDisposal and MyFrameRect.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetCurrectFrame(int Index)
        {
            if (pDecoder == null || Index < 0 || Index >= MyFrameCount)
                return false;
            Image image = pDecoder->Image;
            //A still picture opens without sizing the target
            if (MyRenderTarget.MyBitmap == null)
                MyRenderTarget.Resize(MyWidth, MyHeight);
            if (MyFrameRects == null)
            {
                MyRenderTarget.DrawImage(image, new RectangleF(0, 0, image.Width, image.Height), true);
                return true;
            }
            //Frame 0 starts from the empty composite, also after Stop
            if (Index == 0)
                MyRenderTarget.Remove();
            else if (MyDisposal == TDAnimateDisposal.Background)
                MyRenderTarget.Clear(MyFrameRect, MyBackColor);
            else if (MyDisposal == TDAnimateDisposal.Previous && MySaved != null)
                MyRenderTarget.DrawImage(MySaved, MyFrameRect, true);
            MyDisposal = MyFrameDisposals[Index];
            MyFrameRect = MyFrameRects[Index];
            MyFrameDelay = MyFrameDelays[Index] * 100000L;
            if (MyDisposal == TDAnimateDisposal.Previous)
            {
                if (MySaved != null)
                    MySaved.Dispose();
                MySaved = new Bitmap(MyRenderTarget.MyBitmap);
            }
            //Decoded alone, the frame's transparent pixels leave the composite as it is
            using (Image frame = Image.FromStream(new MemoryStream(MyFrameSources[Index])))
                MyRenderTarget.DrawImage(frame, MyFrameRect, false);
            return true;
        }

        /// <summary>
        /// Draws the composed frame at the top-left of a 32-bit ARGB buffer of MemoryWidth x
        /// MemoryHeight, cleared first to BackColor, as TDIconPlayer.MakeImage does.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool MakeImage(IntPtr Memory, Int32 MemoryWidth, Int32 MemoryHeight)
        {
            Bitmap myFrame = MyRenderTarget.MyBitmap;
            if (Memory.ToPointer() == null || myFrame == null)
                return false;
            using (Bitmap myBitmap = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory))
            using (Graphics myGraphics = Graphics.FromImage(myBitmap))
            {
                myGraphics.Clear(Color.FromArgb((Int32)MyBackColor));
                myGraphics.DrawImage(myFrame, new Rectangle(0, 0, myFrame.Width, myFrame.Height));
                ZendeLorGraphics.WriteBack(myBitmap);
            }
            return true;
        }
    }
}
