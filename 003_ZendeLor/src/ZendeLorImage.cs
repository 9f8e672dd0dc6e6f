/*
 * Owns one block of memory sized for Width×Height 32-bit elements, with its width, height, memory
 * width and a mode byte read back through properties. The sizing constructor gets the block from
 * Module1.malloc, and only Release gives it back, as the class has no finalizer or Dispose.
 */
namespace ZendeLor
{
    using System; using System.Collections; using System.ComponentModel; using System.Diagnostics; using System.Drawing; using System.Windows.Forms; using System.Runtime.InteropServices; public class ZendeLorImage
    {
        internal unsafe uint* pMem;
        internal byte MyMode;
        internal long MyByteSize;
        internal int MyMemWidth;
        internal int MyWidth;
        internal int MyHeight;
        public unsafe IntPtr Memory
        {
            get
            {
                IntPtr pt = new IntPtr(this.pMem);
                return pt;
            }
        }
        public int MemoryWidth
        {
            get
            {
                return this.MyMemWidth;
            }
        }
        public byte Mode
        {
            get
            {
                return this.MyMode;
            }
        }
        public int Width
        {
            get
            {
                return this.MyWidth;
            }
        }
        public int Height
        {
            get
            {
                return this.MyHeight;
            }
        }
        public Size Size
        {
            get
            {
                Size size = new Size(this.MyWidth, this.MyHeight);
                return size;
            }
        }
        public unsafe ZendeLorImage(byte Mode, int Width, int Height)
        {
            void* ptrTDMem;
            // Four bytes per element to match the uint* view: a 640×480 image takes 1,228,800
            // bytes.
            int ByteSize = (Width * Height) * 4;
            ptrTDMem = Module1.malloc(((ulong) ByteSize));
            this.pMem = ((uint*) ptrTDMem);
            // On a null result every field keeps its default, so Width, Height, MemoryWidth and
            // Mode read 0 and Memory reads IntPtr.Zero; no exception is thrown, and that is how a
            // caller sees the failure.
            if (ptrTDMem != ((void*) 0))
            {
                this.MyMode = Mode;
                this.MyByteSize = ByteSize;
                // Memory width equals Width, because the block is allocated with no extra per-row
                // space.
                this.MyMemWidth = Width;
                this.MyWidth = Width;
                this.MyHeight = Height;
            }
        }

        /// <summary>
        /// Frees the block and nulls the pointer, so a second call does nothing; Width, Height and
        /// the other fields keep their old values afterwards.
        /// </summary>
        public unsafe void Release()
        {
            uint* pTDMem = this.pMem;
            if (pTDMem != ((uint*) 0))
            {
                Module1.free(((void*) pTDMem));
                this.pMem = null;
            }
        }

        /// <summary>
        /// Leaves the pointer null and every size at 0, so Release on such an instance does
        /// nothing.
        /// </summary>
        public ZendeLorImage()
        {
        }
    }
}
