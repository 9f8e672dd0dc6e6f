/*
 * Bundles a raw pointer to memory viewed as 32-bit elements with a memory width and four bounds,
 * so a region of that memory can be passed around by value. Both constructors store their
 * arguments exactly as given: one takes an IntPtr and the internal one takes a raw pointer. Every
 * property reads a field back, and Width and Height are derived as Xe minus Xb and Ye minus Yb.
 */
namespace ZendeLor
{
    using System; using System.Collections; using System.ComponentModel; using System.Diagnostics; using System.Drawing; using System.Windows.Forms; using System.Runtime.InteropServices; [Serializable] public struct ZendeLorClip
    {
        internal unsafe uint* pMem;
        /// <summary>
        /// Memory width, kept as a long and returned untouched by MemoryWidth; nothing here checks
        /// it against the four bounds.
        /// </summary>
        internal long MyMemWidth;
        internal int MyXb;
        internal int MyXe;
        internal int MyYb;
        internal int MyYe;
        public unsafe IntPtr Memory
        {
            get
            {
                IntPtr pt = new IntPtr(this.pMem);
                return pt;
            }
        }
        public long MemoryWidth
        {
            get
            {
                return this.MyMemWidth;
            }
        }
        public int Xb
        {
            get
            {
                return this.MyXb;
            }
        }
        public int Xe
        {
            get
            {
                return this.MyXe;
            }
        }
        public int Yb
        {
            get
            {
                return this.MyYb;
            }
        }
        public int Ye
        {
            get
            {
                return this.MyYe;
            }
        }
        /// <summary>
        /// Plain difference, so Xb=10 and Xe=50 give 40. The bounds are never reordered, so an Xe
        /// below Xb yields a negative width; Height works the same way from Yb and Ye.
        /// </summary>
        public int Width
        {
            get
            {
                return (this.MyXe - this.MyXb);
            }
        }
        public int Height
        {
            get
            {
                return (this.MyYe - this.MyYb);
            }
        }
        /// <summary>
        /// ToPointer only converts the address; the struct neither copies nor frees the memory it
        /// points at.
        /// </summary>
        public unsafe ZendeLorClip(IntPtr Mem, long MemWidth, int Xb, int Xe, int Yb, int Ye)
        {
            this.pMem = ((uint*) Mem.ToPointer());
            this.MyMemWidth = MemWidth;
            this.MyXb = Xb;
            this.MyXe = Xe;
            this.MyYb = Yb;
            this.MyYe = Ye;
        }

        internal unsafe ZendeLorClip(void* pMem, long MemWidth, int Xb, int Xe, int Yb, int Ye)
        {
            this.pMem = ((uint*) pMem);
            this.MyMemWidth = MemWidth;
            this.MyXb = Xb;
            this.MyXe = Xe;
            this.MyYb = Yb;
            this.MyYe = Ye;
        }
    }
}
