using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace ZendeLor
{
    /// <summary>
    /// Reads little-endian values from a document held in memory (the caller's block, or a file
    /// read into a block the reader owns). A read past the end sets MyError, which stays set until
    /// the next OpenSource; every later read then returns 0 or null.
    /// </summary>
    internal unsafe class ZendeLorReader
    {
        internal long MySize;

        internal bool MyError;

        private long MyPosition;

        private byte* pMem;

        //Block read from a file; freed by Release
        private byte* pFileMem;

        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenSource(TDMemoryPointer Memory)
        {
            Release();
            if (Memory.pMem == null)
                return false;
            pMem = Memory.pMem;
            MySize = Memory.MyByteSize;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenSource(string FilePath)
        {
            Release();
            byte[] file;
            try
            {
                file = File.ReadAllBytes(FilePath);
            }
            catch (Exception)
            {
                return false;
            }
            if (file.Length == 0)
                return false;
            pFileMem = (byte*)Module1.malloc((ulong)file.Length);
            Marshal.Copy(file, 0, (IntPtr)pFileMem, file.Length);
            pMem = pFileMem;
            MySize = file.Length;
            return true;
        }

        public void Release()
        {
            if (pFileMem != null)
            {
                Module1.free(pFileMem);
                pFileMem = null;
            }
            pMem = null;
            MySize = 0;
            MyPosition = 0;
            MyError = false;
        }

        //Returns the next ByteCount bytes and moves past them, or null (setting MyError) past the end
        private byte* Take(long ByteCount)
        {
            if (MyError || ByteCount < 0 || ByteCount > MySize - MyPosition)
            {
                MyError = true;
                return null;
            }
            byte* p = pMem + MyPosition;
            MyPosition += ByteCount;
            return p;
        }

        //Little-endian value of ByteCount bytes
        private ulong GetValue(int ByteCount)
        {
            byte* p = Take(ByteCount);
            ulong value = 0;
            for (int i = ByteCount - 1; p != null && i >= 0; --i)
                value = (value << 8) | p[i];
            return value;
        }

        public byte GetUInt8() { return (byte)GetValue(1); }

        public ushort GetUInt16() { return (ushort)GetValue(2); }

        public uint GetUInt32() { return (uint)GetValue(4); }

        public int GetInt32() { return (int)GetValue(4); }

        public long GetInt64() { return (long)GetValue(8); }

        /// <summary>
        /// A 4-byte count of UTF-16 code units, then the units.
        /// </summary>
        public string GetString()
        {
            int length = GetInt32();
            byte* p = Take(length * 2L);
            if (p == null)
                return null;
            char[] chars = new char[length];
            for (int i = 0; i < length; ++i)
                chars[i] = (char)(p[i * 2] | (p[i * 2 + 1] << 8));
            return new string(chars);
        }

        /// <summary>
        /// Reads Size bytes and decodes them as an image (PNG, BMP, JPEG, GIF...). Bytes that are
        /// not an image give null without an error; too few bytes give null and set MyError.
        /// </summary>
        public Bitmap GetBitmap(int Size)
        {
            byte* p = Take(Size);
            if (p == null)
                return null;
            try
            {
                using (UnmanagedMemoryStream stream = new UnmanagedMemoryStream(p, Size))
                using (Bitmap image = new Bitmap(stream))
                {
                    return new Bitmap(image);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
