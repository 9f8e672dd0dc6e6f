/*
 * Two classes that each allocate one native block of 262144 bytes and split it into four
 * 65536-byte planes, with a pointer kept to each: blue at the start, then green, red and alpha.
 * The constructors that take a color hand it to SetColor once the planes are set up. The
 * front-color class also holds separate alpha, red, green and blue bytes behind read-only
 * properties. Release, Dispose and the finalizer each check pMem for null before freeing and then
 * null it, so whichever runs first frees the block and any later call skips the free.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Drawing;
using System.Runtime.InteropServices;


namespace EvreRa
{
    public partial class EvreRaAlphaBackColor : IDisposable
    {
        /// <summary>
        /// Exposes the start of the whole block as a native-sized integer; once the block is freed
        /// this reads zero, because pMem is then null.
        /// </summary>
        public unsafe nint Memory
        {
            get
            {
                var retval = new IntPtr(pMem);
                return retval;
            }
        }
        
        
        public unsafe EvreRaAlphaBackColor(uint Color)
        {
            // 262144 is four planes of 65536 bytes; the offsets below are 0, 1, 2 and 3 times
            // 65536, so the alpha plane ends exactly at the end of the block.
            var p = (byte*)Module1.malloc(262144u);
            pMem = (byte*)p;
            pBlue = (byte*)p;
            pGreen = (byte*)(p + 65536);
            pRed = (byte*)(p + 131072);
            pAlpha = (byte*)(p + 196608);
            // Runs only after all four plane pointers are assigned.
            SetColor(Color);
        }
        
        
        /// <summary>
        /// Sets up the same four planes but never calls SetColor, so MyColor stays 0.
        /// </summary>
        public unsafe EvreRaAlphaBackColor()
        {
            var p = (byte*)Module1.malloc(262144u);
            pMem = (byte*)p;
            pBlue = (byte*)p;
            pGreen = (byte*)(p + 65536);
            pRed = (byte*)(p + 131072);
            pAlpha = (byte*)(p + 196608);
        }
        
        
        /// <summary>
        /// Finalizer path: frees the block through DisposeUnmanaged unless Release or Dispose has
        /// already done so.
        /// </summary>
        ~EvreRaAlphaBackColor()
        {
            Dispose(false);
        }
        
        
        unsafe void DisposeManaged()
        {
            var bptr = pMem;
            if (bptr != null)
            {
                Module1.free(bptr);
                pMem = null;
            }
        }
        
        
        unsafe void DisposeUnmanaged()
        {
            var bptr = pMem;
            if (bptr != null)
            {
                Module1.free(bptr);
                pMem = null;
            }
        }
        
        
        /// <summary>
        /// Frees the block early; because pMem is reset to null, a second call, a later Dispose and
        /// the finalizer all skip the free.
        /// </summary>
        public unsafe void Release()
        {
            var bptr = pMem;
            if (bptr != null)
            {
                Module1.free(bptr);
                pMem = null;
            }
        }
        
        
        /// <summary>
        /// Start of the 262144-byte block and the only pointer passed to free; the four plane
        /// pointers below point into this same block.
        /// </summary>
        internal unsafe byte* pMem;
        
        internal unsafe byte* pAlpha;
        
        internal unsafe byte* pRed;
        
        internal unsafe byte* pGreen;
        
        internal unsafe byte* pBlue;
        
        internal uint MyColor;
        
        /// <summary>
        /// Reading returns MyColor, but writing goes through SetColor rather than storing the value
        /// directly.
        /// </summary>
        public uint Color
        {
            get
            {
                return MyColor;
            }
            set
            {
                SetColor(value);
            }
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in the same null-checked free, so Dispose(true) and the
            // finalizer's Dispose(false) leave the object in the same state.
            if (disposing)
            {
                {
                    var bptr = pMem;
                    if (bptr != null)
                    {
                        Module1.free(bptr);
                        pMem = null;
                    }
                }
            }
            else
            {
                DisposeUnmanaged();
            }
        }
        
        
        /// <summary>
        /// Suppressing finalization after the free stops the finalizer from running Dispose(false)
        /// again later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    
    
    public partial class EvreRaAlphaFrontColor : IDisposable
    {
        public unsafe nint Memory
        {
            get
            {
                var retval = new IntPtr(pMem);
                return retval;
            }
        }
        
        
        /// <summary>
        /// Same layout as the back-color block: blue, green, red and alpha planes at 65536-byte
        /// steps inside one 262144-byte allocation.
        /// </summary>
        public unsafe EvreRaAlphaFrontColor(uint Color)
        {
            var p = (byte*)Module1.malloc(262144u);
            pMem = (byte*)p;
            pBlue = (byte*)p;
            pGreen = (byte*)(p + 65536);
            pRed = (byte*)(p + 131072);
            pAlpha = (byte*)(p + 196608);
            SetColor(Color);
        }
        
        
        public unsafe EvreRaAlphaFrontColor()
        {
            var p = (byte*)Module1.malloc(262144u);
            pMem = (byte*)p;
            pBlue = (byte*)p;
            pGreen = (byte*)(p + 65536);
            pRed = (byte*)(p + 131072);
            pAlpha = (byte*)(p + 196608);
        }
        
        
        ~EvreRaAlphaFrontColor()
        {
            Dispose(false);
        }
        
        
        unsafe void DisposeManaged()
        {
            var bptr = pMem;
            if (bptr != null)
            {
                Module1.free(bptr);
                pMem = null;
            }
        }
        
        
        unsafe void DisposeUnmanaged()
        {
            var bptr = pMem;
            if (bptr != null)
            {
                Module1.free(bptr);
                pMem = null;
            }
        }
        
        
        public unsafe void Release()
        {
            var bptr = pMem;
            if (bptr != null)
            {
                Module1.free(bptr);
                pMem = null;
            }
        }
        
        
        internal unsafe byte* pMem;
        
        internal unsafe byte* pAlpha;
        
        internal unsafe byte* pRed;
        
        internal unsafe byte* pGreen;
        
        internal unsafe byte* pBlue;
        
        internal uint MyColor;
        
        /// <summary>
        /// Single alpha, red, green and blue bytes kept apart from the four planes and readable
        /// only through the properties below.
        /// </summary>
        internal byte MyAlpha;
        
        internal byte MyRed;
        
        internal byte MyGreen;
        
        internal byte MyBlue;
        
        public byte Alpha
        {
            get
            {
                return MyAlpha;
            }
        }
        
        public byte Red
        {
            get
            {
                return MyRed;
            }
        }
        
        public byte Green
        {
            get
            {
                return MyGreen;
            }
        }
        
        public byte Blue
        {
            get
            {
                return MyBlue;
            }
        }
        
        public uint Color
        {
            get
            {
                return MyColor;
            }
            set
            {
                SetColor(value);
            }
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // As in the back-color class, both branches perform the same null-checked free of
            // pMem.
            if (disposing)
            {
                {
                    var bptr = pMem;
                    if (bptr != null)
                    {
                        Module1.free(bptr);
                        pMem = null;
                    }
                }
            }
            else
            {
                DisposeUnmanaged();
            }
        }
        
        
        /// <summary>
        /// After Dispose the block is gone and finalization is suppressed, so only the null-checked
        /// paths remain safe to call.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
