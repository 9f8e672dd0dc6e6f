/*
 * Loads an .ico, .cur or .ani into a set of Bitmap sequences and plays one sequence as timed
 * frames. It can read from a file, a raw memory block or a TDMemoryPointer. Each sequence holds
 * one image size. It has one Bitmap for each step, in the order the steps play. OpenSource builds
 * the sequences and selects the one that is largest in both dimensions; MySequenceIndex stays -1
 * until a sequence is selected. Play, Pause and Stop return false while it is -1. Playback follows
 * the same clock as the animation player: WaitForFrame sleeps until MyFrameTime, then MakeFrame
 * moves MyFramePosition. The MakeFrameImage methods draw the Bitmap at that position into a
 * caller's 32-bit ARGB buffer; the MakeImage methods always draw the sequence's first Bitmap.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ZendeLor
{
    public class TDIconPlayer : IDisposable
    {
        //MyRepeat
        [MarshalAs(UnmanagedType.U1)]
        private bool MyRepeat;
        /// <summary>
        /// Read by MakeFrame at the end of the frames: true wraps back to frame 0, false stops
        /// playback and reports Ended.
        /// </summary>
        public bool Repeat { [return: MarshalAs(UnmanagedType.U1)] get { return MyRepeat; } [param: MarshalAs(UnmanagedType.U1)] set { MyRepeat = value; } }

        //MyHasHeader
        [MarshalAs(UnmanagedType.U1)]
        private bool MyHasHeader;

        //Width
        public int Width { get { return MySize.Width; } }

        //Height
        public int Height { get { return MySize.Height; } }

        //Size
        public Size Size { get { return MySize; } }

        //MyFrameRate
        private int MyFrameRate; //in milliseconds

        //FrameRate
        public int FrameRate { get { return MyFrameRate; } }

        //MyFrameCount
        private int MyFrameCount;

        //MyFrameTime
        private long MyFrameTime;

        //MyFramePosition
        private long MyFramePosition;

        //MySequenceIndex
        private int MySequenceIndex;

        //MyFrameIndex
        private int MyFrameIndex;

        //MySequenceArray
        private List<Bitmap>[] MySequenceArray;

        //MyState
        private TDPlayerState MyState;

        //MySize
        private Size MySize;

        //MyBackColor
        private UInt32 MyBackColor;

        //----------
        //+Propertys
        //----------

        //SequenceCount
        public int SequenceCount
        {
            // Returns 0 before any source is loaded and after Release; otherwise one for each
            // image size found in the first frame.
            get
            {
                if (MySequenceArray == null)
                {
                    return 0;
                }

                return MySequenceArray.Length;
            }
        }

        //FrameCount
        public int FrameCount { get { return MyFrameCount; } }

        //FrameIndex
        public int FrameIndex { get { return MyFrameIndex; } }

        //FramePosition
        public Int64 FramePosition
        {
            get { return MyFramePosition; }
            // Only the upper bound is clamped, to the last frame. With 6 frames, 10 becomes 5.
            // Negative values are kept as given, and MakeFrameImage indexes a sequence with this
            // value.
            set
            {
                Int32 Count = MyFrameCount;

                if (value >= Count)
                {
                    value = Count - 1;
                }

                MyFramePosition = value;
            }
        }

        //BackColor
        public UInt32 BackColor { get { return MyBackColor; } set { MyBackColor = value; } }

        //FileType
        public TDFileType FileType { get { return TDFileType.IconAnimate; } }

        //State
        public TDPlayerState State { get { return MyState; } }

        //---------------
        //+Construct/Dest
        //---------------

        //Construct
        public TDIconPlayer()
        {
            // No sequence is selected until OpenSource fills them
            MySequenceIndex = -1;
        }

        //Dest
        ~TDIconPlayer()
        {
            // The finalizer and Dispose both end in Release, whatever the Disposing flag is.
            Dispose(false);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool Disposing)
        {
            Release();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //--------
        //+Actions
        //--------

        //Release
        public void Release()
        {
            // Resets the player to its empty state and drops the reference to the sequence array.
            // MySequenceIndex goes back to -1, so playback and drawing calls fail until a new
            // source is opened.
            MyFrameCount = 0;
            MyFrameRate = 0;
            MyFrameIndex = 0;
            MyFramePosition = 0;
            MySequenceIndex = -1;
            MyHasHeader = false;
            MyState = TDPlayerState.Stop;
            MySequenceArray = null;
            MySize = new System.Drawing.Size();
        }

        //OpenSource
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OpenSource(IntPtr Memory, Int64 MemorySize)
        {
            // Returns false for a null pointer or a size of 0 or less; otherwise parses the block
            // through the TDMemoryPointer overload.
            Release();
            if (Memory.ToPointer() == null || MemorySize <= 0)
                return false;
            return OpenSource(new TDMemoryPointer(Memory, MemorySize));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OpenSource(string FilePath)
        {
            Release();
            byte[] myFile;
            try
            {
                // The whole file is read into memory. Any exception, such as a missing file or
                // denied access, becomes a plain false.
                myFile = System.IO.File.ReadAllBytes(FilePath);
            }
            catch (Exception)
            {
                return false;
            }
            // The array stays pinned only while the overload below parses it. An empty file
            // returns false before any parsing.
            fixed (byte* pFile = myFile)
            {
                return myFile.Length > 0 && OpenSource(new TDMemoryPointer((IntPtr)pFile, myFile.Length));
            }
        }

        /// <summary>
        /// Fills the sequences from an .ico or .cur (one sequence a size, of one frame) or an .ani
        /// (one sequence a size of its frames, each holding the frames in step order), takes the
        /// frame count and rate, and selects the largest sequence. The images are decoded, so the
        /// memory is not kept.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OpenSource(TDMemoryPointer Memory)
        {
            // myFrames gets one entry for each frame, and each entry lists that frame's images by
            // size. mySteps gets the frame number of each playback step. myRate starts at 0 and
            // only changes if a rate chunk is found.
            Release();
            byte* pMem = Memory.pMem;
            if (pMem == null)
                return false;
            List<List<Bitmap>> myFrames = new List<List<Bitmap>>();
            List<int> mySteps = new List<int>();
            int myRate = 0;
            //"RIFF" "ACON": an animated cursor
            if (Memory.MyByteSize >= 12 && *(uint*)pMem == 0x46464952 && *(uint*)(pMem + 8) == 0x4E4F4341)
                ReadAniChunks(pMem + 12, pMem + Memory.MyByteSize, myFrames, mySteps, ref myRate);
            else
                myFrames.Add(ReadIconImages(pMem, Memory.MyByteSize));
            // Drops frames that were not icon directories or gave no decoded image, so a damaged
            // frame does not stop the rest from loading.
            myFrames.RemoveAll(myImages => myImages == null || myImages.Count == 0);
            if (myFrames.Count == 0)
                return false;
            // With no step list, the frames play once each in file order; for example, 3 frames
            // give steps 0, 1, 2.
            if (mySteps.Count == 0)
                for (int i = 0; i < myFrames.Count; ++i)
                    mySteps.Add(i);
            // The number of sequences comes from the images in the first frame. Sequence k takes
            // image k of each step's frame. Frames 0 and 1 with two sizes each and steps [0, 0, 1]
            // give sequence 0 = [f0 size 0, f0 size 0, f1 size 0]. Sequence 1 follows the same
            // steps with size 1.
            MySequenceArray = new List<Bitmap>[myFrames[0].Count];
            for (int k = 0; k < MySequenceArray.Length; ++k)
            {
                MySequenceArray[k] = new List<Bitmap>();
                foreach (int myStep in mySteps)
                {
                    // A step number below 0 uses frame 0, and one past the end uses the last
                    // frame. A frame with fewer images than the first frame repeats its last image
                    // for the missing sizes.
                    List<Bitmap> myImages = myFrames[Math.Min(Math.Max(myStep, 0), myFrames.Count - 1)];
                    MySequenceArray[k].Add(myImages[Math.Min(k, myImages.Count - 1)]);
                }
            }
            // One frame for each step. This can be more than the number of stored frames when
            // steps repeat a frame.
            MyFrameCount = mySteps.Count;
            //Rates are in jiffies (1/60 s)
            MyFrameRate = myRate * 1000 / 60;
            MyHasHeader = true;
            // Selects the sequence that is largest in both dimensions. If none is larger than 0×0,
            // the call returns false even though the sequences stay filled.
            return SetSequenceIndex(GetSequenceIndexMaxSize());
        }

        //The images of an icon directory (ICONDIR, then 16-byte entries), or null if it is none
        private static unsafe List<Bitmap> ReadIconImages(byte* pMem, long MemorySize)
        {
            // The directory header needs 6 bytes: a zero 16-bit word, a type byte of 1 or 2, and a
            // 16-bit entry count at offset 4.
            if (MemorySize < 6 || *(ushort*)pMem != 0 || (pMem[2] != 1 && pMem[2] != 2))
                return null;
            List<Bitmap> myImages = new List<Bitmap>();
            for (int i = 0; i < *(ushort*)(pMem + 4); ++i)
            {
                // Entries start right after the 6-byte header and take 16 bytes each.
                byte* pEntry = pMem + 6 + i * 16;
                // Stops at the first entry whose 16 bytes, or whose image at its offset and
                // length, would pass the buffer end. The long cast keeps the sum of the two 32-bit
                // fields from wrapping.
                if (pEntry + 16 - pMem > MemorySize || (long)*(uint*)(pEntry + 12) + *(uint*)(pEntry + 8) > MemorySize)
                    break;
                // Each entry gives the image length at offset 8 and its start at offset 12. An
                // image that fails to decode is skipped, so the list can be shorter than the entry
                // count.
                Bitmap myImage = TDFileIcon.DecodeIconImage(pMem + *(uint*)(pEntry + 12), *(uint*)(pEntry + 8));
                if (myImage != null)
                    myImages.Add(myImage);
            }
            return myImages;
        }

        //The chunks of an .ani: "anih" (frame rate), "seq " (frame of each step), "icon" (in LIST "fram")
        private static unsafe void ReadAniChunks(byte* pChunk, byte* pEnd, List<List<Bitmap>> Frames, List<int> Steps, ref int Rate)
        {
            // Each chunk has an 8-byte header: a 4-byte id, then a 4-byte size of the body that
            // follows.
            while (pChunk + 8 <= pEnd)
            {
                uint myId = *(uint*)pChunk;
                uint mySize = *(uint*)(pChunk + 4);
                byte* p = pChunk + 8;
                // A chunk whose body would pass pEnd ends parsing of this level; chunks read
                // before it are kept.
                if (mySize > pEnd - p)
                    return;
                // A list chunk recurses into its body after skipping its 4-byte list type, adding
                // to the same Frames, Steps and Rate. A header chunk of at least 32 bytes sets
                // Rate from the int at body offset 28. A step chunk adds each whole 4-byte int to
                // Steps. An icon chunk adds the images of its body as one frame.
                if (myId == 0x5453494C)
                    ReadAniChunks(p + 4, p + mySize, Frames, Steps, ref Rate);
                else if (myId == 0x68696E61 && mySize >= 32)
                    Rate = *(int*)(p + 28);
                else if (myId == 0x20716573)
                    for (uint i = 0; i + 4 <= mySize; i += 4)
                        Steps.Add(*(int*)(p + i));
                else if (myId == 0x6E6F6369)
                    Frames.Add(ReadIconImages(p, mySize));
                // Bodies are padded to an even length: a 5-byte body puts the next chunk 6 bytes
                // after it. Chunks with other ids are skipped this way.
                pChunk = p + mySize + (mySize & 1);
            }
        }

        //GetSequenceSize
        public Size GetSequenceSize(int SequenceIndex)
        {
            // Returns the size of the sequence's first Bitmap, or 0×0 for an index out of range, a
            // missing or empty sequence, or a null first Bitmap.
            if (MySequenceArray != null)
            {
                if ((SequenceIndex >= 0) && (SequenceIndex < MySequenceArray.Length))
                {
                    List<Bitmap> Sequence = MySequenceArray[SequenceIndex];
                    if (Sequence != null)
                    {
                        if (Sequence.Count != 0)
                        {
                            Bitmap MyBitmap = MySequenceArray[SequenceIndex][0];

                            if (MyBitmap == null)
                                return new System.Drawing.Size(0, 0);

                            return MyBitmap.Size;
                        }
                    }
                }
            }

            return new System.Drawing.Size(0, 0);
        }

        //GetSequenceMaxSize
        public Size GetSequenceMaxSize(ref int SequenceIndex)
        {
            //Check null
            SequenceIndex = -1;

            // The index is set to -1 before any check, so every early return also reports that no
            // sequence was found.
            if (MySequenceArray == null)
            {
                return Size.Empty;
            }

            //Check length
            if (MySequenceArray.Length == 0)
            {
                return Size.Empty;
            }

            //Declaration
            System.Drawing.Size MaxSize;
            System.Drawing.Size Temp;

            //Initialization
            MaxSize = new System.Drawing.Size(0, 0);

            //Find
            for (int i = 0; i < MySequenceArray.Length; ++i)
            {
                //Check null
                if (MySequenceArray[i] == null)
                {
                    // One missing sequence ends the whole search with 0×0 and -1, even if other
                    // sequences are fine.
                    SequenceIndex = -1;
                    return new System.Drawing.Size(0, 0);
                }

                //Check empty
                if (MySequenceArray[i].Count == 0)
                {
                    SequenceIndex = -1;
                    return new System.Drawing.Size(0, 0);
                }

                //Check null
                if (MySequenceArray[i][0] == null)
                {
                    SequenceIndex = -1;
                    return new System.Drawing.Size(0, 0);
                }

                //Get size
                Temp = MySequenceArray[i][0].Size;

                //Compare size
                if ((MaxSize.Width < Temp.Width) && (MaxSize.Height < Temp.Height))
                {
                    //Change index
                    SequenceIndex = i;

                    //Change size
                    MaxSize = Temp;
                }
            }

            //End
            return MaxSize;
        }

        //GetSequenceIndexMaxSize
        public Int32 GetSequenceIndexMaxSize()
        {
            //Check null
            if (MySequenceArray == null)
            {
                return -1;
            }

            //Check length
            if (MySequenceArray.Length == 0)
            {
                return -1;
            }

            //Declaration
            System.Drawing.Size MaxSize;
            System.Drawing.Size Temp;
            int SequenceIndex;

            //Initialization
            MaxSize = new System.Drawing.Size(0, 0);
            SequenceIndex = -1;

            //Find
            for (int i = 0; i < MySequenceArray.Length; ++i)
            {
                //Check null
                if (MySequenceArray[i] == null)
                {
                    // Same rules as GetSequenceMaxSize: any missing or empty sequence, or null
                    // first Bitmap, gives -1.
                    return -1;
                }

                //Check empty
                if (MySequenceArray[i].Count == 0)
                {
                    return -1;
                }

                //Check null
                if (MySequenceArray[i][0] == null)
                {
                    return -1;
                }

                //Get size
                Temp = MySequenceArray[i][0].Size;

                //Compare size
                if ((MaxSize.Width < Temp.Width) && (MaxSize.Height < Temp.Height))
                {
                    //Change index
                    SequenceIndex = i;

                    //Change size
                    MaxSize = Temp;
                }
            }

            //End
            return SequenceIndex;
        }

        //SetSequenceIndex
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetSequenceIndex(Int32 SequenceIndex)
        {
            // Changes only the selected sequence and Size. The frame index, position and play
            // state stay as they were.
            if (MySequenceArray != null)
            {
                if ((SequenceIndex >= 0) && (SequenceIndex < MySequenceArray.Length))
                {
                    MySequenceIndex = SequenceIndex;
                    MySize = GetSequenceSize(SequenceIndex);
                    return true;
                }
            }

            return false;
        }

        //Play
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Play()
        {
            // Fails until a sequence is selected, either by OpenSource or by SetSequenceIndex.
            if (MySequenceIndex == -1)
                return false;

            if (MyFrameIndex == -1)
                return false;

            switch (MyState)
            {
                case TDPlayerState.Stop:
                    // Starting or resuming sets the frame time to now, so WaitForFrame returns at
                    // once and the time spent paused is not caught up.
                    MyFrameTime = System.DateTime.Now.Ticks;
                    MyState = TDPlayerState.Play;
                    return true;

                case TDPlayerState.Play:
                    return true;

                case TDPlayerState.Pause:
                    MyFrameTime = System.DateTime.Now.Ticks;
                    MyState = TDPlayerState.Play;
                    return true;
            }

            // Reached only for a state value other than Stop, Play and Pause.
            return false;
        }

        //Play
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Play(Int32 SequenceIndex)
        {
            // Selects the sequence and starts it. Play keeps the current frame index, so switching
            // sizes mid-play carries on from the same step.
            if (MySequenceArray != null)
            {
                if ((SequenceIndex >= 0) && (SequenceIndex < MySequenceArray.Length))
                {
                    MySequenceIndex = SequenceIndex;
                    MySize = GetSequenceSize(SequenceIndex);
                    return Play();
                }
            }

            // An invalid index also clears the current selection, so later Play, Pause and Stop
            // calls fail until a valid one is set.
            MySequenceIndex = -1;
            return false;
        }

        //Pause
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Pause()
        {
            if (MySequenceIndex == -1)
                return false;

            if (MyFrameIndex == -1)
                return false;

            if (MyState == TDPlayerState.Pause)
                return false;

            // Any state except Pause moves to Pause, including Stop.
            MyState = TDPlayerState.Pause;
            return true;
        }

        //Stop
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Stop()
        {
            if (MySequenceIndex == -1)
                return false;

            if (MyFrameIndex == -1)
                return false;

            if (MyState == TDPlayerState.Stop)
                return false;

            // Rewinds to the first frame and sets the frame time to now.
            MyFrameIndex = 0;
            MyFramePosition = 0;
            MyFrameTime = System.DateTime.Now.Ticks;
            MyState = TDPlayerState.Stop;
            return true;
        }

        //WaitForFrame
        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitForFrame(Int32 TimeOut)
        {
            long Now;
            long Time;

            Now = System.DateTime.Now.Ticks;
            Time = MyFrameTime;

            if (Now >= Time)
                return true;

            // Ticks are 100 ns, so 10000 ticks make 1 ms. A frame due in 30 ms with a TimeOut of
            // 50 sleeps 30 and returns true; with a TimeOut of 10 it sleeps 10 and returns false.
            Int32 Sleep = (Int32)((Time - Now) / 10000);

            if (TimeOut >= Sleep)
            {
                System.Threading.Thread.Sleep(Sleep);
                return true;
            }

            System.Threading.Thread.Sleep(TimeOut);
            return false;
        }

        //MakeFrame
        public TDFrameState MakeFrame()
        {
            int myFrameIndex;

            //Auto-Increase
            if (MyState != TDPlayerState.Play)
            {
                // When not playing, the frame time moves on by 150000 ticks (15 ms), so a
                // WaitForFrame loop keeps polling at that pace.
                MyFrameTime += 150000;

                myFrameIndex = MyFrameIndex;

                //Compare
                if (myFrameIndex - 1 == MyFramePosition)
                {
                    // The index is already one past the position, so the frame shown has not
                    // changed.
                    return TDFrameState.Nothing;
                }

                // Nothing is drawn here; MakeFrameImage reads MyFramePosition. A seek to 4 while
                // paused at index 2 sets the index to 5 and reports Video once, then Nothing.
                MyFrameIndex = (int)(MyFramePosition + 1);
                return TDFrameState.Video;
            }

            //Ended?
            if (MyFrameIndex >= MyFrameCount)
            {
                // At the end the index returns to 0; with Repeat on, frame 0 becomes the position
                // in this same call.
                MyFrameIndex = 0;

                if (!MyRepeat)
                {
                    MyFramePosition = 0;
                    MyState = TDPlayerState.Stop;
                    return TDFrameState.Ended;
                }
            }

            // The current index becomes the drawable position and the index moves one past it.
            int myTemp = MyFrameIndex;

            //Save position
            MyFramePosition = myTemp;

            //Set next time
            MyFrameTime += MyFrameRate * 10000;

            //Set next index
            MyFrameIndex = myTemp + 1;

            //Return
            return TDFrameState.Video;
        }

        //MakeImage
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImage(IntPtr Memory, Int32 MemoryWidth, Int32 MemoryHeight, RectangleF DestRectF, RectangleF SourceRectF)
        {
            //Convert data
            if (Memory.ToPointer() == null)
                return false;

            //Declaration
            Bitmap myBitmap1;
            // Scales the sequence's first Bitmap, whatever the frame position, from SourceRectF
            // into DestRectF with bicubic filtering. The caller's buffer is used as the target
            // with a stride of width × 4 bytes in 32-bit ARGB. It must therefore hold at least
            // width × height × 4 bytes.
            Bitmap myBitmap2;
            Graphics myGraphics;
            int mySequenceIndex;
            List<Bitmap> myMemberBitmap;

            //Check null
            mySequenceIndex = MySequenceIndex;
            // Also depends on MySequenceArray matching the selection; both are set together by
            // OpenSource and SetSequenceIndex.
            if (mySequenceIndex == -1)
                return false;

            //Set MemberBitmap
            myMemberBitmap = MySequenceArray[mySequenceIndex];

            //Get MemberBitmap
            myBitmap2 = myMemberBitmap[0];
            if (myBitmap2 == null)
                return false;

            //Make bitmap
            myBitmap1 = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);

            //Make graphics
            myGraphics = Graphics.FromImage(myBitmap1);

            //Clear
            Color myBackColor = Color.FromArgb((Int32)MyBackColor);
            // BackColor is read as a packed ARGB value, so 0xFF000000 clears to opaque black and 0
            // to fully transparent.
            myGraphics.Clear(myBackColor);

            //Set interpolation mode
            myGraphics.InterpolationMode = InterpolationMode.Bicubic;
            myGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            //Draw
            myGraphics.DrawImage(myBitmap2, DestRectF, SourceRectF, GraphicsUnit.Pixel);

            // The Graphics is disposed before the target is handed to ZendeLorGraphics.WriteBack,
            // then the Bitmap wrapper over the caller's buffer is disposed.
            myGraphics.Dispose();
            ZendeLorGraphics.WriteBack(myBitmap1);
            myBitmap1.Dispose();

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImage(IntPtr Memory, Int32 MemoryWidth, Int32 MemoryHeight)
        {
            //Convert data
            if (Memory.ToPointer() == null)
                return false;

            //Declaration
            Bitmap myBitmap;
            // Draws the first Bitmap of the sequence unscaled at the top-left corner of the
            // caller's buffer, after clearing to BackColor. Its buffer needs are the same as the
            // scaled overload's: stride width × 4, 32-bit ARGB.
            Bitmap myMemberBitmap;
            Graphics myGraphics;
            int mySequenceIndex;
            List<Bitmap> myMemberBitmapList;


            //Check null
            mySequenceIndex = MySequenceIndex;
            if (mySequenceIndex == -1)
                return false;

            //Set MemberBitmapList
            myMemberBitmapList = MySequenceArray[mySequenceIndex];

            //Get MemberBitmap
            myMemberBitmap = myMemberBitmapList[0];
            if (myMemberBitmap == null)
                return false;

            //Make bitmap
            myBitmap = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);

            //Make graphics
            myGraphics = Graphics.FromImage(myBitmap);

            //Clear
            Color myBackColor = Color.FromArgb((Int32)MyBackColor);
            myGraphics.Clear(myBackColor);

            //Set interpolation mode
            myGraphics.InterpolationMode = InterpolationMode.Bicubic;
            myGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            //Draw
            myGraphics.DrawImage(myMemberBitmap, 0, 0);

            myGraphics.Dispose();
            ZendeLorGraphics.WriteBack(myBitmap);
            myBitmap.Dispose();

            return true;
        }

        //MakeImageQuality
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImageQuality(IntPtr Memory, Int32 MemoryWidth, Int32 MemoryHeight, RectangleF DestRectF, RectangleF SourceRectF)
        {
            //Convert data
            if (Memory.ToPointer() == null)
                return false;

            //Declaration
            Bitmap myBitmap1;
            // Same as the scaled MakeImage, except for HighQualityBicubic filtering. It still
            // draws the first Bitmap, not the one at the frame position.
            Bitmap myBitmap2;
            Graphics myGraphics;
            int mySequenceIndex;
            List<Bitmap> myMemberBitmap;

            //Check null
            mySequenceIndex = MySequenceIndex;
            if (mySequenceIndex == -1)
                return false;

            //Set MemberBitmap
            myMemberBitmap = MySequenceArray[mySequenceIndex];

            //Get MemberBitmap
            myBitmap2 = myMemberBitmap[0];
            if (myBitmap2 == null)
                return false;

            //Make bitmap
            myBitmap1 = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);

            //Make graphics
            myGraphics = Graphics.FromImage(myBitmap1);

            //Clear
            Color myBackColor = Color.FromArgb((Int32)MyBackColor);
            myGraphics.Clear(myBackColor);

            //Set interpolation mode
            myGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            myGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            //Draw
            myGraphics.DrawImage(myBitmap2, DestRectF, SourceRectF, GraphicsUnit.Pixel);

            myGraphics.Dispose();
            ZendeLorGraphics.WriteBack(myBitmap1);
            myBitmap1.Dispose();

            return true;
        }

        //MakeFrameImage
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeFrameImage(IntPtr Memory, Int32 MemoryWidth, Int32 MemoryHeight, RectangleF DestRectF, RectangleF SourceRectF)
        {
            //Convert data
            if (Memory.ToPointer() == null)
                return false;

            //Declaration
            Graphics myGraphics;
            // Draws the Bitmap at MyFramePosition in the selected sequence with Low interpolation.
            // Every sequence has FrameCount entries, so a position from 0 to FrameCount - 1 is in
            // range.
            Bitmap myBitmap;
            int mySequenceIndex;
            List<Bitmap> myMemberBitmap;
            Color myBackColor;

            //GetSequence
            mySequenceIndex = MySequenceIndex;
            if (mySequenceIndex == -1)
                return false;

            //GetMemberBitmap
            myMemberBitmap = MySequenceArray[mySequenceIndex];
            // The position is cast to int and used directly as the list index; MakeFrame and the
            // FramePosition setter are what keep it in range.
            myBitmap = myMemberBitmap[(int)MyFramePosition];
            if (myBitmap == null)
                return false;

            //Make graphics
            Bitmap myTarget = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);
            myGraphics = Graphics.FromImage(myTarget);

            //Clear
            myBackColor = Color.FromArgb((Int32)MyBackColor);
            myGraphics.Clear(myBackColor);

            //Set interpolation mode
            myGraphics.InterpolationMode = InterpolationMode.Low;
            // Low interpolation is the cheapest of the scaling modes used in this class.
            myGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            //Draw
            myGraphics.DrawImage(myBitmap, DestRectF, SourceRectF, GraphicsUnit.Pixel);

            myGraphics.Dispose();
            ZendeLorGraphics.WriteBack(myTarget);
            myTarget.Dispose();

            return true;
        }

        //MakeFrameImageQuality
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeFrameImageQuality(IntPtr Memory, Int32 MemoryWidth, Int32 MemoryHeight, RectangleF DestRectF, RectangleF SourceRectF)
        {
            //Convert data
            if (Memory.ToPointer() == null)
                return false;

            //Declaration
            Graphics myGraphics;
            // Same as MakeFrameImage but with HighQualityBicubic filtering, for a smoother result
            // when the frame is scaled.
            Bitmap myBitmap;
            int mySequenceIndex;
            List<Bitmap> myMemberBitmap;
            Color myBackColor;

            //GetSequence
            mySequenceIndex = MySequenceIndex;
            if (mySequenceIndex == -1)
                return false;

            //GetMemberBitmap
            myMemberBitmap = MySequenceArray[mySequenceIndex];
            // Reads the same frame as MakeFrameImage, the one at MyFramePosition.
            myBitmap = myMemberBitmap[(int)MyFramePosition];
            if (myBitmap == null)
                return false;

            //Make graphics
            Bitmap myTarget = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);
            myGraphics = Graphics.FromImage(myTarget);

            //Clear
            myBackColor = Color.FromArgb((Int32)MyBackColor);
            myGraphics.Clear(myBackColor);

            //Set interpolation mode
            myGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            myGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            //Draw
            myGraphics.DrawImage(myBitmap, DestRectF, SourceRectF, GraphicsUnit.Pixel);

            // The Graphics is released first so WriteBack receives a target with no drawing still
            // open on it.
            myGraphics.Dispose();
            ZendeLorGraphics.WriteBack(myTarget);
            myTarget.Dispose();

            return true;
        }
    }
}
