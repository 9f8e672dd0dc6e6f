using System;
using System.Runtime.ExceptionServices;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace EvreRa
{
    public partial class EvreRaMemory : IDisposable
    {
        public unsafe bool HasMemory
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var retval = (pMem != null) ? 1 : 0;
                return retval != 0;
            }
        }
        
        
        // retval Returns the size of this classes internal memory block
        /// <summary>
        /// &#xA;        Returns the size of this classes internal memory block&#xA;        
        /// </summary>
        /// <returns>unsigned 32-bit integer</returns>
        public uint UByteSize
        {
            get
            {
                return (uint)MyByteSize;
            }
        }
        
        // retval Returns the size of this classes internal memory block
        /// <summary>
        /// &#xA;        Returns the size of this classes internal memory block&#xA;        
        /// </summary>
        /// <returns>unsigned 64-bit integer</returns>
        public ulong ULargeByteSize
        {
            get
            {
                return (ulong)MyByteSize;
            }
        }
        
        // retval Returns the size of this classes internal memory block
        /// <summary>
        /// &#xA;        Returns the size of this classes internal memory block&#xA;        
        /// </summary>
        /// <returns>signed 32-bit integer</returns>
        public int SByteSize
        {
            get
            {
                return (int)MyByteSize;
            }
        }
        
        // retval Returns the size of this classes internal memory block
        /// <summary>
        /// &#xA;        Returns the size of this classes internal memory block&#xA;        
        /// </summary>
        /// <returns>signed 64-bit integer</returns>
        public long SLargeByteSize
        {
            get
            {
                return MyByteSize;
            }
        }
        
        // retval Returns a pointer to the memory owned by this class
        /// <summary>
        /// &#xA;        Returns a pointer to the memory owned by this class&#xA;        
        /// </summary>
        /// <returns>pointer to the internal memory block</returns>
        public unsafe nint Memory
        {
            get
            {
                var retval = new IntPtr(pMem);
                return retval;
            }
        }
        
        // retval Returns the parent object whose memory this class refers to
        /// <summary>
        /// &#xA;        Returns the parent object whose memory this class refers to, or null&#xA;        
        /// </summary>
        /// <returns>EvreRaMemory object</returns>
        public EvreRaMemory Parent
        {
            get
            {
                return MyParent;
            }
        }
        
        // ByteArray Bytes to copy into the memory owned by this class
        /// <summary>
        /// &#xA;        Creates a memory block holding a copy of the bytes of ByteArray&#xA;        
        /// </summary>
        /// <param name="ByteArray">array of bytes</param>
        public unsafe EvreRaMemory(byte[] ByteArray)
        {
            // A null or empty array leaves the object without memory and with size 0.
            if (ByteArray != null && ByteArray.LongLength != 0L)
            {
                MyByteSize = ByteArray.LongLength;
                // The length is cast to uint for malloc and to int for the copy, so arrays longer
                // than int range are not handled.
                var memptr = Module1.malloc((uint)SLargeByteSize);
                pMem = (uint*)memptr;
                // If allocation fails, the size is reset to 0 so that the size properties agree
                // with HasMemory.
                if (memptr == null)
                {
                    MyByteSize = 0;
                }
                else
                {
                    var mem = new IntPtr(memptr);
                    Marshal.Copy(ByteArray, 0, mem, SByteSize);
                }
            }
        }
        
        
        public EvreRaMemory()
        {
        }
        
        
        // ByteSize Size of the new block, Clear sets its bytes to 0
        /// <summary>
        /// Creates a memory block of ByteSize bytes; a size of 0 or less, or a failed allocation,
        /// leaves the object without memory and with size 0.
        /// </summary>
        public unsafe EvreRaMemory(long ByteSize, [MarshalAs(UnmanagedType.U1)] bool Clear)
        {
            // malloc takes a 32-bit size: a larger block cannot be had
            if (ByteSize > 0 && ByteSize <= UInt32.MaxValue)
            {
                pMem = (uint*)Module1.malloc((uint)ByteSize);
                if (pMem != null)
                {
                    MyByteSize = ByteSize;
                    if (Clear)
                    {
                        byte* p = (byte*)pMem;
                        byte* end = p + ByteSize;
                        while (p < end)
                            *p++ = 0;
                    }
                }
            }
        }
        
        
        ~EvreRaMemory()
        {
            Dispose(false);
        }
        
        
        void DisposeManaged()
        {
            Release();
        }
        
        
        void DisposeUnmanaged()
        {
            Release();
        }
        
        
        public virtual unsafe void Release()
        {
            // A child that refers to a parent's memory only drops its references. The parent keeps
            // ownership and frees the block.
            if (MyParent != null)
            {
                MyParent = null;
                pMem = null;
                MyByteSize = 0;
                return;
            }
            var bptr = pMem;
            if (bptr != null)
            {
                Module1.free(bptr);
                pMem = null;
                MyByteSize = 0;
            }
        }
        
        // ByteSize new ByteSize of the internal block owned by this class
        /// <summary>
        /// &#xA;        Will manually resize the internal memory of this class only if the ByteSize is greater&#xA;        than the current size
        /// &#xA;        This will Release all internal memory before resizing with an additional 1/6th extra&#xA;        
        /// </summary>
        /// <param name="ByteSize">signed 64-bit integer</param>
        public unsafe void Resize(long ByteSize)
        {
            // The block only grows. A request that is equal or smaller keeps the existing memory
            // and its contents.
            if (MyByteSize < ByteSize)
            {
                Release();
                if (ByteSize != 0)
                {
                    // The new block has one sixth more room than asked for. For example, a request
                    // of 600 allocates 700, and MyByteSize records 700. The old contents are not
                    // kept.
                    MyByteSize = (ByteSize / 6L) + ByteSize;
                    pMem = (uint*)Module1.malloc((uint)MyByteSize);
                }
            }
        }
        
        // MemSize Requested Size for the returned RGB memory
        // retval Returns a new object with 24-bit RGB memory, or an empty object if this has no memory or too little
        /// <summary>
        /// &#xA;        Creates a memory array of three byte (24-bit) color components that are&#xA;        shared across Red Green and Blue colors.&#xA;        
        /// </summary>
        /// <param name="MemSize">signed 64-bit integer</param>
        /// <returns>EvreRaMemory with RGB memory</returns>
        public unsafe EvreRaMemory CreateRBGMemory(long MemSize)
        {
            if (pMem != null && MyByteSize >= MemSize)
            {
                // MemSize is taken as a count of 4-byte source pixels in bytes and turned into a
                // 3-byte output size. For example, 400 bytes becomes 300, and the fourth byte of
                // each source pixel is dropped.
                MemSize = MemSize / 4L * 3L;
                var t = new EvreRaMemory(MemSize, false);
                var p = (byte*)t.pMem;
                var end = p + MemSize;
                // If the new object has no memory, it is returned empty rather than written into.
                if (p == null)
                {
                    return t;
                }
                var sp = (byte*)pMem;
                if (p < end)
                {
                    do
                    {
                        p[0] = sp[0];
                        p[1] = sp[1];
                        p[2] = sp[2];
                        p += 3;
                        sp += 4;
                    }
                    while (p < end);
                }
                return t;
            }
            // If this object has no memory, or fewer bytes than MemSize, an empty object is
            // returned, never null.
            return new EvreRaMemory(0L, false);
        }
        
        // retval Returns a byte array containing the bytes of data that are owned by this class
        /// <summary>
        /// &#xA;        Returns a byte array containing all bytes that are contained in memory&#xA;        and are owned by this class. If this has no memory, then it returns&#xA;        a 0 length array.&#xA;        
        /// </summary>
        /// <returns>0-index based array of bytes, 0 length array if no data</returns>
        public unsafe byte[] ToArray()
        {
            byte[] t;
            var p = pMem;
            if (p == null)
            {
                return new byte[0];
            }
            // The size is cast to int, so blocks larger than int range are not handled.
            t = new byte[(int)MyByteSize];
            var sptr = new IntPtr(p);
            Marshal.Copy(sptr, t, 0, (int)MyByteSize);
            return t;
        }
        
        // Offset Byte start location to begin copying bytes from
        // ByteSize Number of bytes to return starting at the Offset
        // retval Returns a byte array containing the bytes of data that are owned by this class
        /// <summary>
        /// &#xA;        Returns a byte array starting from a specific location.&#xA;        The returned array's length will be equal to ByteSize. The&#xA;        array returned starts from index 0.&#xA;        If the internal memory is not available, or the specified range&#xA;        overflows the boundary of the internal memory, this returns a zero&#xA;        length array.&#xA;        
        /// </summary>
        /// <param name="Offset">signed 64-bit integer</param>
        /// <param name="ByteSize">signed 64-bit integer</param>
        /// <returns>0-index based byte array with a length equal to ByteSize, otherwise zero length array</returns>
        public unsafe byte[] ToArray(long Offset, long ByteSize)
        {
            byte[] t;
            int sz;
            var p = pMem;
            if (p == null)
            {
                return new byte[0];
            }
            if (Offset >= 0 && ByteSize > 0)
            {
                // The requested range must fit entirely inside the block. Any overlap past the end
                // gives an empty array instead of a partial copy.
                if (Offset + ByteSize > MyByteSize)
                {
                    return new byte[0];
                }
                sz = (int)ByteSize;
                t = new byte[sz];
                var sptr = new IntPtr((int)Offset + (byte*)p);
                Marshal.Copy(sptr, t, 0, sz);
                return t;
            }
            return new byte[0];
        }
        
        // Format The format to return and save this file data as in a stream
        // retval Returns a stream that contains an encoded image from memory, or null on failure
        /// <summary>
        /// &#xA;        Creates a stream that contains this memory data of ARGB 8-bit colors&#xA;        which can be saved back to a re-usable image.&#xA;        
        /// </summary>
        /// <param name="Format">an ImageFormat</param>
        /// <returns>MemoryStream object with the saved image encoded in the specified Format</returns>
        public unsafe MemoryStream ToStreamMemory(ImageFormat Format)
        {
            if (pMem == null)
            {
                return null;
            }
            var Mem = new MemoryStream();
            // The memory is treated as a square of 4-byte ARGB pixels. For example, 40000 bytes
            // gives 10000 pixels and a side of 100.
            var Size = Convert.ToInt32(Math.Pow(MyByteSize / 4L, 0.5));
            // Sizes that are not an exact square of 4-byte pixels return null instead of an image.
            // The same happens if the size was grown by Resize.
            if (Size * Size << 2 != MyByteSize)
            {
                return null;
            }
            try
            {
                var Ptr = new IntPtr(pMem);
                // The bitmap wraps pMem directly without copying it. The stride is Size times 4,
                // and the bitmap is not disposed after saving.
                var img = new Bitmap(Size, Size, Size << 2, PixelFormat.Format32bppArgb, Ptr);
                img.Save(Mem, Format);
            }
            catch (Exception)
            {
                return null;
            }
            return Mem;
        }
        
        internal unsafe uint* pMem;
        
        internal long MyByteSize;
        
        internal EvreRaMemory MyParent;
        
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Release();
            }
            else
            {
                Release();
            }
        }
        
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
