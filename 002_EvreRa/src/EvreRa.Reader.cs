/*
 * Abstract reader base that gives every read one shape: public IntPtr overloads turn the pointer
 * into void* and forward to internal overloads, and any overload taking an offset, or reading
 * everything, first calls SetPosition and stops on its failure. The base SetPosition, size-only
 * Read and size-only ToByteArray just fail, so a derived reader must override them and keep the
 * size, read-size and position fields current for the other members to work.
 */
using System.Runtime.InteropServices;

namespace EvreRa
{
    public abstract class EvreRaReader
    {
        /// <summary>
        /// Derived readers maintain these three fields; the base class reads them but never assigns
        /// them.
        /// </summary>
        protected long MySize;
        protected long MyReadSize;
        protected long MyPosition;

        protected string MyDescription;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanRead => false;

        /// <summary>
        /// True only when the position equals the size exactly; a position beyond the size yields
        /// false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReadEnd => MyPosition == MySize;

        public long SizeLarge => MySize;

        /// <summary>
        /// Clamps to int.MaxValue instead of wrapping: a size of 3,000,000,000 reports
        /// 2,147,483,647. Position and ReadSize clamp the same way, and the Large properties give
        /// the exact value.
        /// </summary>
        public int Size
        {
            get
            {
                var size = MySize;
                if (size > int.MaxValue)
                    return int.MaxValue;
                return (int)size;
            }
        }

        public long PositionLarge => MyPosition;

        public int Position
        {
            get
            {
                var position = MyPosition;
                if (position > int.MaxValue)
                    return int.MaxValue;
                return (int)position;
            }
        }

        public long ReadSizeLarge => MyReadSize;

        public int ReadSize
        {
            get
            {
                var size = MyReadSize;
                if (size > int.MaxValue)
                    return int.MaxValue;
                return (int)size;
            }
        }

        public string Description
        {
            get => MyDescription;
            set => MyDescription = value;
        }

        /// <summary>
        /// Inside these overloads the ReadEnd parameter hides the ReadEnd property. A failed seek
        /// returns false before any byte is requested.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Read([MarshalAs(UnmanagedType.U1)] bool ReadEnd, System.IntPtr Memory, long Offset, long Size)
        {
            if (!SetPosition(Offset)) return false;
            return Read(ReadEnd, Memory.ToPointer(), Size);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Read([MarshalAs(UnmanagedType.U1)] bool ReadEnd, System.IntPtr Memory, long Size)
        {
            return Read(ReadEnd, Memory.ToPointer(), Size);
        }

        /// <summary>
        /// Reads the whole source by seeking to 0 and requesting MySize bytes with ReadEnd false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Read(System.IntPtr Memory)
        {
            if (!SetPosition(0)) return false;
            return Read(false, Memory.ToPointer(), MySize);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal virtual unsafe bool Read([MarshalAs(UnmanagedType.U1)] bool ReadEnd, void* pMemory, long Offset, long Size)
        {
            if (!SetPosition(Offset)) return false;
            return Read(ReadEnd, pMemory, Size);
        }

        /// <summary>
        /// Every Read overload ends here; this base version reads nothing and returns false, so
        /// derived readers override it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal virtual unsafe bool Read([MarshalAs(UnmanagedType.U1)] bool ReadEnd, void* pMemory, long Size)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal virtual unsafe bool Read(void* pMemory)
        {
            if (!SetPosition(0)) return false;
            return Read(false, pMemory, MySize);
        }

        public virtual void Close()
        {
        }

        /// <summary>
        /// The base seek always fails, so each offset and whole-source overload fails until this is
        /// overridden.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetPosition(long Offset)
        {
            return false;
        }

        /// <summary>
        /// Mirrors the Read overloads but reports failure as null instead of false.
        /// </summary>
        public virtual byte[] ToByteArray([MarshalAs(UnmanagedType.U1)] bool ReadEnd, long Offset, long Size)
        {
            if (!SetPosition(Offset)) return null;
            return ToByteArray(ReadEnd, Size);
        }

        public virtual byte[] ToByteArray([MarshalAs(UnmanagedType.U1)] bool ReadEnd, long Size)
        {
            return null;
        }

        public virtual byte[] ToByteArray()
        {
            if (!SetPosition(0)) return null;
            return ToByteArray(false, MySize);
        }

        /// <summary>
        /// Falls back to the runtime type name when no description has been set.
        /// </summary>
        public override string ToString()
        {
            if (MyDescription == null)
                return GetType().ToString();
            return MyDescription;
        }
    }
}
