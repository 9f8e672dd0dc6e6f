/*
 * Abstract writer base mirroring the reader: public IntPtr Write overloads turn the pointer into
 * void* and forward to internal overloads, and the offset overloads call SetPosition first and
 * return false if it fails. The base size-only Write and SetPosition both fail, so derived writers
 * override them and keep the size, written-size and position fields current.
 */
using System.Runtime.InteropServices;

namespace EvreRa
{
    public abstract class EvreRaWriter
    {
        protected long MySize, MyWriteSize, MyPosition;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanWrite => false;

        public long SizeLarge => MySize;

        /// <summary>
        /// Clamps to int.MaxValue instead of wrapping, as Position and WriteSize do; the Large
        /// properties give the full value.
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

        public long WriteSizeLarge => MyWriteSize;

        public int WriteSize
        {
            get
            {
                var size = MyWriteSize;
                if (size > int.MaxValue)
                    return int.MaxValue;
                return (int)size;
            }
        }

        /// <summary>
        /// The seek runs before the write, so a failed seek returns false without calling Write at
        /// all.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Write(System.IntPtr Memory, long Offset, long Size)
        {
            if (!SetPosition(Offset)) return false;
            return Write(Memory.ToPointer(), Size);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Write(System.IntPtr Memory, long Size)
        {
            return Write(Memory.ToPointer(), Size);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal virtual unsafe bool Write(void* pMemory, long Offset, long Size)
        {
            if (!SetPosition(Offset)) return false;
            return Write(pMemory, Size);
        }

        /// <summary>
        /// Every Write overload ends here; the base version writes nothing and returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal virtual unsafe bool Write(void* pMemory, long Size)
        {
            return false;
        }

        public virtual void Close()
        {
        }

        /// <summary>
        /// The base seek always fails, so every offset-based Write fails until a derived writer
        /// overrides this.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetPosition(long Offset)
        {
            return false;
        }
    }
}
