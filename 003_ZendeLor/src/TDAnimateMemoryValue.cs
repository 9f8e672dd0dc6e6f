/*
 * Defines a sequential record of one byte tag followed by five shorts for position, size and
 * index.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace ZendeLor
{
    [StructLayout(LayoutKind.Sequential)]
    public struct TDAnimateMemoryValue
    {
        /// <summary>
        /// Default packing puts a padding byte after Type, so PosX is at offset 2 and the record is
        /// 12 bytes.
        /// </summary>
        public byte Type;
        public short PosX;
        public short PosY;
        public short Width;
        public short Height;
        public short Index;
    }
}
