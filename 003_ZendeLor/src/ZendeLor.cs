/*
 * Loads an image for an executable held in memory and scales it into a caller-supplied 32-bit ARGB
 * pixel buffer, and separately owns six native int buffers. TDFileIcon.OpenExeSource resets its
 * state, checks the buffer, and passes it to IsExecute and HasDosHeader; it reports success only
 * if MyBitmap is set afterwards. SetIconResourceOffset records the offset and byte size of up to
 * 20 icon resources in two parallel arrays. MakeImage then draws MyBitmap into the target buffer,
 * keeping its aspect ratio through the rectangle from GetImageRect. JalviRaPosition allocates its
 * buffers with Module1.malloc when constructed and frees them in Release.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.ExceptionServices;

namespace ZendeLor
{
    public partial class TDFileIcon : IDisposable
    {
        private Bitmap MyBitmap;

        private int MyWidth;

        private int MyHeight;

        private int MyIconCount;

        /// <summary>
        /// Parallel to MyIconByteSizes: entry i of each describes the same resource, and only the
        /// first MyIconCount entries are valid.
        /// </summary>
        private ulong[] MyIconOffsets;

        private uint[] MyIconByteSizes;

        public bool HasImage
        {
            get
            {
                return (this.MyBitmap != null) ? true : false;
            }
        }

        public Size Size
        {
            get
            {
                return new Size(this.MyWidth, this.MyHeight);
            }
            // Only the stored width and height change; MyBitmap is left as it is.
            set
            {
                this.MyWidth = value.Width;
                this.MyHeight = value.Height;
            }
        }

        public int Width
        {
            get
            {
                return this.MyWidth;
            }
            set
            {
                this.MyWidth = value;
            }
        }

        public int Height
        {
            get
            {
                return this.MyHeight;
            }
            set
            {
                this.MyHeight = value;
            }
        }

        public TDFileIcon()
        {
            // The length of 20 matches the cap that SetIconResourceOffset checks, so the index it
            // writes stays inside both arrays.
            this.MyIconOffsets = new ulong[20];
            this.MyIconByteSizes = new uint[20];
        }
        private void DestroyIcon()
        {
            this.MyBitmap = null;
            this.MyIconCount = 0;
        }

        private void FinalizeIcon()
        {
            this.MyBitmap = null;
            this.MyIconCount = 0;
        }
        private unsafe bool SetIconResourceOffset(byte* pMem, uint ImageByteSize, ulong Offset, ulong ByteSize)
        {
            // Rejects a resource whose end would run past the buffer. For example, with ByteSize
            // 1000, Offset 900 and ImageByteSize 200, the end is 1100, which is over 1000, so
            // nothing is recorded.
            if (ByteSize < (ulong)ImageByteSize + Offset)
            {
                return false;
            }
            int iconCount = this.MyIconCount;
            // Once 20 entries are stored, further resources are refused rather than written past
            // the arrays.
            if (iconCount == 20)
            {
                return false;
            }
            this.MyIconByteSizes[iconCount] = ImageByteSize;
            this.MyIconOffsets[this.MyIconCount] = Offset;
            this.MyIconCount++;
            return true;
        }

        /// <summary>
        /// Returns the largest rectangle with the source's aspect ratio that fits in NewWidth x
        /// NewHeight, centred on the axis that has spare room. Each fitted length is at least 1
        /// pixel.
        /// </summary>
        private Rectangle GetImageRect(int Width, int Height, int NewWidth, int NewHeight)
        {
            long fitWidth;
            long fitHeight;
            long limit;
            long srcWidth;
            long srcHeight;
            // Portrait case. For example, a 100x200 source into 64x64 gives fitWidth = 100*64/200
            // = 32, so the result is Rectangle(16, 0, 32, 64).
            if (Width < Height)
            {
                fitWidth = (long)Width * (long)NewHeight / (long)Height;
                fitWidth = (fitWidth == 0L) ? 1L : fitWidth;
                limit = (long)NewWidth;
                if (fitWidth <= limit)
                {
                    return new Rectangle((int)(limit - fitWidth) / 2, 0, (int)fitWidth, NewHeight);
                }
            }
            srcHeight = (long)Height;
            limit = (long)NewWidth;
            srcWidth = (long)Width;
            // Fits to the full width first. For example, 200x100 into 64x64 gives fitHeight 32 and
            // Rectangle(0, 16, 64, 32). This path is also reached when a portrait fit was too
            // wide.
            fitHeight = limit * srcHeight / srcWidth;
            fitHeight = (fitHeight == 0L) ? 1L : fitHeight;
            long maxHeight = (long)NewHeight;
            if (fitHeight <= maxHeight)
            {
                return new Rectangle(0, (int)(maxHeight - fitHeight) / 2, NewWidth, (int)fitHeight);
            }
            // The height-fitted result did not fit, so the height is fixed instead. For example,
            // 100x100 into 64x32 gives fitHeight 64, which is over 32, so fitWidth = 32 and the
            // result is Rectangle(16, 0, 32, 32).
            fitWidth = maxHeight * srcWidth / srcHeight;
            fitWidth = (fitWidth == 0L) ? 1L : fitWidth;
            return new Rectangle((int)(limit - fitWidth) / 2, 0, (int)fitWidth, NewHeight);
        }
        
        public void Release()
        {
            this.MyBitmap = null;
            this.MyIconCount = 0;
        }

        public unsafe bool OpenExeSource(TDMemoryPointer Memory)
        {
            // State is cleared first, so a failed open leaves no image from an earlier call.
            this.MyBitmap = null;
            this.MyIconCount = 0;
            long byteSize;
            byte* pMem;
            // The buffer must be non-null and larger than 520 bytes before IsExecute is asked
            // about it.
            if ((pMem = (byte*)Memory.pMem) != null && (byteSize = Memory.MyByteSize) > 520L && IsExecute(pMem, (ulong)byteSize))
            {
                HasDosHeader(pMem, (ulong)byteSize);
                // The result of HasDosHeader is not used; success means only that MyBitmap was
                // assigned during the call.
                return (this.MyBitmap != null) ? true : false;
            }
            return false;
        }

        public unsafe bool MakeImage(IntPtr Memory, int MemoryWidth, int MemoryHeight)
        {
            if ((void*)Memory == null)
            {
                return false;
            }
            Bitmap myBitmap;
            if ((myBitmap = this.MyBitmap) == null)
            {
                return false;
            }
            Rectangle imageRect = this.GetImageRect(this.MyBitmap.Width, myBitmap.Height, MemoryWidth, MemoryHeight);
            // Wraps the caller's memory directly with a stride of MemoryWidth*4, so the buffer
            // must hold at least MemoryWidth*MemoryHeight*4 bytes. Pixels outside imageRect keep
            // their previous contents.
            using (Bitmap bitmap = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb, Memory))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(this.MyBitmap, imageRect);
                // Runs while the wrapping bitmap is still alive, before both using blocks dispose
                // it and the Graphics.
                ZendeLorGraphics.WriteBack(bitmap);
            }
            return true;
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches do the same work, clearing the image reference and the icon count.
            if (disposing)
            {
                this.MyBitmap = null;
                this.MyIconCount = 0;
                return;
            }
            this.MyBitmap = null;
            this.MyIconCount = 0;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public class JalviRaPosition : IDisposable
    {
        /// <summary>
        /// Each of the six pointers addresses MySize ints from Module1.malloc, or is null after
        /// Release.
        /// </summary>
        private unsafe int* pPosY;

        private unsafe int* pPosU;

        private unsafe int* pPosV;

        private unsafe int* pPosYB;

        private unsafe int* pPosUB;

        private unsafe int* pPosVB;

        private int MyBeginX;

        private int MyEndX;

        private int MySrcPosX;

        private int MySrcWidth;

        private int MyDestPosX;

        private int MyDestWidth;

        private float MySrcPosXF;

        private float MySrcWidthF;

        private float MyDestPosXF;

        private float MyDestWidthF;

        private int MySize;

        public unsafe IntPtr MemoryY
        {
            get
            {
                return (IntPtr)((void*)this.pPosY);
            }
        }

        public unsafe IntPtr MemoryU
        {
            get
            {
                return (IntPtr)((void*)this.pPosU);
            }
        }

        public unsafe IntPtr MemoryV
        {
            get
            {
                return (IntPtr)((void*)this.pPosV);
            }
        }

        public unsafe IntPtr MemoryYB
        {
            get
            {
                return (IntPtr)((void*)this.pPosYB);
            }
        }

        public unsafe IntPtr MemoryUB
        {
            get
            {
                return (IntPtr)((void*)this.pPosUB);
            }
        }

        public unsafe IntPtr MemoryVB
        {
            get
            {
                return (IntPtr)((void*)this.pPosVB);
            }
        }

        /// <summary>
        /// Returns the same pointer as MemoryYB.
        /// </summary>
        public unsafe IntPtr MemoryBeginX
        {
            get
            {
                return (IntPtr)((void*)this.pPosYB);
            }
        }

        /// <summary>
        /// Returns the same pointer as MemoryUB.
        /// </summary>
        public unsafe IntPtr MemoryEndX
        {
            get
            {
                return (IntPtr)((void*)this.pPosUB);
            }
        }

        public JalviRaPosition(int Size)
        {
            // Sizes below 500 are raised to 500, so every buffer holds at least 500 ints.
            if (Size < 500)
            {
                Size = 500;
            }
            this.Resize(Size);
        }
        private void DestroyPositions()
        {
            this.Release();
        }

        private void FinalizePositions()
        {
            this.Release();
        }

        /// <summary>
        /// Frees only the pointers that are non-null and then nulls all six, so a second call frees
        /// nothing twice.
        /// </summary>
        private unsafe void Release()
        {
            int* posY;
            if ((posY = this.pPosY) != null)
            {
                Module1.free((void*)posY);
            }
            int* posU;
            if ((posU = this.pPosU) != null)
            {
                Module1.free((void*)posU);
            }
            int* posV;
            if ((posV = this.pPosV) != null)
            {
                Module1.free((void*)posV);
            }
            int* posYB;
            if ((posYB = this.pPosYB) != null)
            {
                Module1.free((void*)posYB);
            }
            int* posUB;
            if ((posUB = this.pPosUB) != null)
            {
                Module1.free((void*)posUB);
            }
            int* posVB;
            if ((posVB = this.pPosVB) != null)
            {
                Module1.free((void*)posVB);
            }
            this.pPosY = null;
            this.pPosU = null;
            this.pPosV = null;
            this.pPosYB = null;
            this.pPosUB = null;
            this.pPosVB = null;
        }

        private unsafe void Resize(int Size)
        {
            // Converts the count of ints to bytes. For example, Size 500 gives 2000 bytes for each
            // of the six buffers.
            ulong size = (ulong)(Size * 4);
            this.pPosY = (int*)Module1.malloc(size);
            this.pPosU = (int*)Module1.malloc(size);
            this.pPosV = (int*)Module1.malloc(size);
            this.pPosYB = (int*)Module1.malloc(size);
            this.pPosUB = (int*)Module1.malloc(size);
            this.pPosVB = (int*)Module1.malloc(size);
            this.MySize = Size;
        }


        /// <summary>
        /// Resets only the two range fields; the buffer contents and their allocation are left as
        /// they are.
        /// </summary>
        public void Clear()
        {
            this.MyBeginX = 0;
            this.MyEndX = 0;
        }


        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches release the native buffers. This is the only memory in the class that
            // the garbage collector does not reclaim.
            if (disposing)
            {
                this.Release();
                return;
            }
            this.Release();
        }


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
