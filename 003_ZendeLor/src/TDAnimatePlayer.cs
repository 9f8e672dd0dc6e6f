/*
 * Plays a multi-frame image through a WIC bitmap decoder, or shows a one-frame source as a still
 * picture. Each OpenSource overload releases the old state and opens a decoder from memory or a
 * file. It then reads the frame count. One frame stops at the frame size; more frames read the
 * frame info, size the render target and clear it. After that the caller drives playback: Play,
 * Pause and Stop set MyState, WaitForFrame sleeps until MyFrameTime, and MakeFrame draws into the
 * render target and schedules the next frame. Times are DateTime ticks. MyFrameIndex is the next
 * frame to draw and MyFramePosition the last drawn one, or the one asked for when not playing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Drawing;

namespace ZendeLor
{
    public unsafe partial class TDAnimatePlayer : IDisposable
    {
        //pDecoder
        private IWICBitmapDecoder* pDecoder;

        //MyRepeat
        [MarshalAs(UnmanagedType.U1)]
        private bool MyRepeat;
        /// <summary>
        /// Read by MakeFrame at the end of the frames: true wraps back to frame 0, false stops
        /// playback and reports Ended.
        /// </summary>
        public bool Repeat { [return: MarshalAs(UnmanagedType.U1)] get { return MyRepeat; } [param: MarshalAs(UnmanagedType.U1)] set { MyRepeat = value; } }

        //MyFrameIndex
        private int MyFrameIndex;

        //MyFrameCount
        private int MyFrameCount;

        //MyFramePosition
        private long MyFramePosition;

        //MyFrameDelay
        private long MyFrameDelay;

        //MyFrameTime
        private long MyFrameTime;

        //MyLoopCount
        private int MyLoopCount;

        //MyWidth
        private int MyWidth;

        //MyHeight
        private int MyHeight;

        //MyPixelAspectRatio
        private float MyPixelAspectRatio;

        //MyFileType
        private TDFileType MyFileType;

        //MyDisposal
        private TDAnimateDisposal MyDisposal;

        //MyState
        private TDPlayerState MyState;

        //MyRenderTarget
        private TDRenderTarget MyRenderTarget;

        //MyFrameRect
        RectangleF MyFrameRect;

        //MyBackColor
        private UInt32 MyBackColor;

        //----------
        //+Propertys
        //----------

        //FrameCount
        public int FrameCount { get { return MyFrameCount; } }

        //FrameIndex
        public int FrameIndex { get { return MyFrameIndex; } }

        //FramePosition
        public Int64 FramePosition
        {
            get { return MyFramePosition; }
            // Only the upper bound is clamped, to the last frame. With 10 frames, 25 becomes 9.
            // Values below zero are kept as given. With no frames loaded, any value of 0 or more
            // becomes -1.
            set
            {
                int Count = MyFrameCount;

                if (value >= Count)
                {
                    value = Count - 1;
                }

                MyFramePosition = value;
            }
        }

        //LoopCount
        public int LoopCount { get { return MyLoopCount; } }

        //Width
        public int Width { get { return MyWidth; } }

        //Height
        public int Height { get { return MyHeight; } }

        //Size
        public System.Drawing.Size Size 
        {
            // Built fresh on each read from the width and height, which SetPixelAspectRatio may
            // already have scaled.
            get
            {
                System.Drawing.Size mySize = new System.Drawing.Size(MyWidth, MyHeight);
                return mySize;
            }
        }

        //PixelAspectRatio
        public float PixelAspectRatio { get { return MyPixelAspectRatio; } }

        //BackColor
        public UInt32 BackColor { get { return MyBackColor; } set { MyBackColor = value; } }

        //FileType
        public TDFileType FileType { get { return MyFileType; } }

        //State
        public TDPlayerState State { get { return MyState; } }

        //---------------
        //+Construct/Dest
        //---------------

        //Construct
        public TDAnimatePlayer()
        {
            MyRenderTarget = new TDRenderTarget();
        }

        //Dest
        ~TDAnimatePlayer()
        {
            // The finalizer and Dispose both end in Release; the Disposing flag does not change
            // what is freed.
            Dispose(false);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool Disposing)
        {
            Release();
        }

        public void Dispose()
        {
            // SuppressFinalize follows the Release, so the finalizer does not run Release a second
            // time on this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //----------
        //+Functions
        //----------

        private void SetPixelAspectRatio(int PixelAspectRatio)
        {
            // A raw value of 0 leaves the size and MyPixelAspectRatio untouched.
            if (PixelAspectRatio != 0)
            {
                // Maps the raw byte to a ratio as (value + 15) / 64. For example, 49 gives 1.0, 17
                // gives 0.5 and 1 gives 0.25.
                float myPAR = ((float)PixelAspectRatio + 15.0f) / 64.0f;
                MyPixelAspectRatio = myPAR;
                // The test is on the raw value, so only 1 takes the width branch. A ratio of 0.5
                // from 17 turns a height of 100 into 200. Convert.ToInt32 rounds halves to even.
                if (PixelAspectRatio > 1)
                {
                    MyHeight = Convert.ToInt32(MyHeight / myPAR);
                }
                else
                {
                    MyWidth = Convert.ToInt32(MyWidth * myPAR);
                }
            }
        }

        /// <summary>
        /// Wraps the caller's block in a TDMemoryPointer and opens from it. It returns false on a
        /// null pointer or a size of 0 or less. Any step that fails calls Release before returning,
        /// so no half-opened decoder stays behind.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenSource(IntPtr Memory, Int64 MemorySize)
        {
            //Release old data
            Release();

            //Check pointer
            if (Memory.ToPointer() == null)
                return false;

            //Check size
            if (MemorySize <= 0)
                return false;

            //Create memory pointer class
            TDMemoryPointer myMemory = new TDMemoryPointer(Memory, MemorySize);

            //Make decoder
            if (!OpenDecoderFromStream(myMemory))
            {
                // The decoder could not be made. Release resets whatever was set so far before the
                // failure is reported.
                Release();
                return false;
            }

            //GetFrameCount
            if (!GetFrameCount())
            {
                Release();
                return false;
            }

            //Frame-count=1, source is picture
            if (MyFrameCount == 1)
            {
                //Get frame size
                if (!GetFrameSize())
                {
                    Release();
                    return false;
                }

                // A one-frame source skips GetFrameInfo, and the render target is neither resized
                // nor cleared. The caller can tell the two cases apart by FileType.
                MyFileType = TDFileType.Picture;
                return true;
            }

            //Get frame info
            if (!GetFrameInfo())
            {
                // Reached only with two or more frames.
                Release();
                return false;
            }

            //Resize render-target
            MyRenderTarget.Resize(MyWidth, MyHeight);

            //Clear
            MyRenderTarget.Clear(MyBackColor);

            //Success
            MyFileType = TDFileType.Animate;
            // The clear before this point uses the current BackColor, so that value must be set
            // before OpenSource to take effect here.
            return true;
        }

        /// <summary>
        /// The same steps as the pointer-and-size overload, but only pMem is checked. The byte size
        /// is not tested here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenSource(TDMemoryPointer Memory)
        {
            //Release old data
            Release();

            //Check pointer
            if (Memory.pMem == null)
                return false;

            //Make decoder
            if (!OpenDecoderFromStream(Memory))
            {
                Release();
                return false;
            }

            //GetFrameCount
            if (!GetFrameCount())
            {
                Release();
                return false;
            }

            //Frame-count=1, source is picture
            if (MyFrameCount == 1)
            {
                //Get frame size
                if (!GetFrameSize())
                {
                    Release();
                    return false;
                }

                MyFileType = TDFileType.Picture;
                return true;
            }

            //Get frame info
            if (!GetFrameInfo())
            {
                Release();
                return false;
            }

            //Resize render-target
            MyRenderTarget.Resize(MyWidth, MyHeight);

            //Clear
            MyRenderTarget.Clear(MyBackColor);

            //Success
            MyFileType = TDFileType.Animate;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenSource(string FilePath)
        {
            //Release old data
            Release();

            //Convert to unmanaged string
            IntPtr myFilePtr = Marshal.StringToHGlobalUni(FilePath);
            // StringToHGlobalUni makes an unmanaged, null-terminated UTF-16 copy of the path.
            char* myFilename = (char*)myFilePtr.ToPointer();

            //Make decoder
            if (!OpenDecoderFromFilename(myFilename))
            {
                // The unmanaged copy is freed on the failure path too, before Release.
                Marshal.FreeHGlobal(myFilePtr);
                Release();
                return false;
            }

            // Freed as soon as the decoder call returns; nothing later in this method reads the
            // buffer.
            Marshal.FreeHGlobal(myFilePtr);

            //GetFrameCount
            if (!GetFrameCount())
            {
                Release();
                return false;
            }

            //Frame-count=1, source is picture
            if (MyFrameCount == 1)
            {
                //GetFrameSize
                if (!GetFrameSize())
                {
                    Release();
                    return false;
                }

                MyFileType = TDFileType.Picture;
                return true;
            }
            
            //Get frame info
            if (!GetFrameInfo())
            {
                Release();
                return false;
            }

            //Resize render-target
            MyRenderTarget.Resize(MyWidth, MyHeight);

            //Clear
            MyRenderTarget.Clear(MyBackColor);

            //Success
            MyFileType = TDFileType.Animate;
            return true;
        }

        //Play
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Play()
        {
            //Check decoder
            if (pDecoder == null)
                return false;

            //Action
            switch (MyState)
            {
                // Starting from Stop sets the frame time to now, so the first WaitForFrame returns
                // at once.
                case TDPlayerState.Stop:
                    MyFrameTime = System.DateTime.Now.Ticks;
                    MyState = TDPlayerState.Play;
                    return true;

                case TDPlayerState.Play:
                    return true;

                // Resuming sets the frame time to now rather than to the time saved before the
                // pause, so the time spent paused is not caught up with a burst of frames.
                case TDPlayerState.Pause:
                    MyFrameTime = System.DateTime.Now.Ticks;
                    MyState = TDPlayerState.Play;
                    return true;
            }

            // Reached only for a state value other than Stop, Play and Pause.
            return false;
        }

        //Pause
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Pause()
        {
            //Check decoder
            if (pDecoder == null)
                return false;

            //Action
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
            //Check decoder
            if (pDecoder == null)
                return false;

            //Action
            if (MyState == TDPlayerState.Stop)
                return false;

            // Rewinds to frame 0. The next MakeFrame, while stopped, sees index 0 and position 0
            // and redraws frame 0.
            MyFrameIndex = 0;
            MyFramePosition = 0;
            MyFrameTime = System.DateTime.Now.Ticks;
            MyState = TDPlayerState.Stop;
            return true;
        }

        //WaitForFrame
        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitForFrame(int TimeOut)
        {
            //Already done?
            long Now = System.DateTime.Now.Ticks;
            // MyFrameTime holds the absolute tick count at which the next frame is due.
            long Time = MyFrameTime;
            if (Now >= Time)
                return true;

            //Calc ms
            int Sleep = (int)((Time - Now) / 10000);
            // Ticks are 100 ns, so 10000 ticks make 1 ms. If the frame is due in 40 ms, a TimeOut
            // of 100 sleeps 40 and returns true, while a TimeOut of 16 sleeps 16 and returns
            // false.
            if (TimeOut >= Sleep)
            {
                //Sleep until frame time
                Thread.Sleep(Sleep);
                return true;
            }

            //Sleep until timeout
            Thread.Sleep(TimeOut);

            //Was not framed
            return false;
        }

        //MakeFrame
        public TDFrameState MakeFrame()
        {
            //Auto-Increase
            int myFrameIndex;

            // When not playing, MakeFrame only catches the drawn frame up with MyFramePosition,
            // which a seek may have moved. MyFrameTime still moves on by 150000 ticks (15 ms), so
            // a WaitForFrame loop keeps polling at that pace.
            if (MyState != TDPlayerState.Play)
            {
                MyFrameTime += 150000;
                myFrameIndex = MyFrameIndex;
                Int64 myFramePosition = MyFramePosition;

                //Compare
                if (myFrameIndex - 1 == myFramePosition)
                {
                    // The frame at the position was the last one drawn, so there is nothing new.
                    return TDFrameState.Nothing;
                }

                //Out of sequence?
                if (myFrameIndex > myFramePosition)
                {
                    // A seek backwards starts over. The render target is reset and the drawing
                    // restarts from frame 0. For example, with index 5 and the position moved to
                    // 2, frames 0, 1 and 2 are redrawn and the index ends at 3.
                    MyFrameIndex = 0;
                    MyRenderTarget.Remove();
                }

                myFrameIndex = MyFrameIndex;

                //Check last frame
                if (myFrameIndex == MyFrameCount)
                {
                    return TDFrameState.Nothing;
                }

                // Draws each frame from the index through the position, in order. With index 5 and
                // position 7 it draws 5, 6 and 7 and leaves the index at 8.
                while (MyFrameIndex <= MyFramePosition)
                {
                    //Frame draw
                    if (!GetCurrectFrame(MyFrameIndex))
                    {
                        return TDFrameState.Error;
                    }

                    //Next
                    ++MyFrameIndex;
                }

                return TDFrameState.Video;
            }

            //Ended?
            if (MyFrameIndex >= MyFrameCount)
            {
                // The frames have run out. The render target is reset and the index returns to 0,
                // so a repeat starts clean at frame 0.
                MyRenderTarget.Remove();
                MyFrameIndex = 0;

                // With Repeat on, the code falls through and draws frame 0 in this same call. For
                // example, with 3 frames and index 3, it wraps to 0 and draws it.
                if (!MyRepeat)
                {
                    MyFramePosition = 0;
                    MyState = TDPlayerState.Stop;
                    return TDFrameState.Ended;
                }
            }

            //Frame draw
            if (!GetCurrectFrame(MyFrameIndex))
            {
                return TDFrameState.Error;
            }

            // The drawn frame becomes the position and the index moves one past it. MyFrameTime
            // advances from its last due time rather than from now, so a late frame does not push
            // back the ones after it.
            int myTemp = MyFrameIndex;

            //Save position
            MyFramePosition = myTemp;

            //Set next time
            MyFrameTime += MyFrameDelay;

            //Set next index
            MyFrameIndex = myTemp + 1;

            //Return
            return TDFrameState.Video;
        }
    }
}
