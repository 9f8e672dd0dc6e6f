using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace EvreRa
{
    /// <summary>
    /// A 32-bit ARGB pixel block; rows are packed, so MyMemWidth equals MyWidth.
    /// </summary>
    public unsafe partial class EvreRaImage : EvreRaMemory
    {
        internal int MyWidth;
        internal int MyHeight;
        internal int MyMemWidth;

        public int Width
        {
            get { return MyWidth; }
        }

        public int Height
        {
            get { return MyHeight; }
        }

        /// <summary>
        /// Width by Height pixels, cleared to 0 when Clear is set. With a side below 1, or when
        /// the memory cannot be had, the image stays empty (pMem null, sizes 0).
        /// </summary>
        public EvreRaImage(int Width, int Height, [MarshalAs(UnmanagedType.U1)] bool Clear)
            : base((Width >= 1 && Height >= 1) ? (long)Width * Height * 4 : 0, Clear)
        {
            if (pMem != null)
            {
                MyWidth = Width;
                MyHeight = Height;
                MyMemWidth = Width;
            }
        }

        /// <summary>
        /// A copy of the Bitmap's pixels as 32-bit ARGB; the Bitmap may be disposed afterwards.
        /// </summary>
        public EvreRaImage(Bitmap Bitmap) : this(Bitmap.Width, Bitmap.Height, false)
        {
            if (pMem != null)
            {
                BitmapData Data = Bitmap.LockBits(new Rectangle(0, 0, MyWidth, MyHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    byte* pSour = (byte*)Data.Scan0;
                    uint* pDest = pMem;
                    for (int y = 0; y < MyHeight; y++)
                    {
                        uint* pRow = (uint*)(pSour + (long)y * Data.Stride);
                        for (int x = 0; x < MyWidth; x++)
                            *pDest++ = pRow[x];
                    }
                }
                finally
                {
                    Bitmap.UnlockBits(Data);
                }
            }
        }

        /// <summary>
        /// Decodes an image file (BMP, PNG, GIF, JPEG, ICO…) from the stream; null when the
        /// stream is null or holds no image.
        /// </summary>
        public static EvreRaImage FromStream(Stream Stream)
        {
            if (Stream == null)
                return null;
            try
            {
                using (var Bitmap = new Bitmap(EvreRaStreamReader.ToLocalStream(Stream)))
                    return new EvreRaImage(Bitmap);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public override void Release()
        {
            base.Release();
            MyWidth = 0;
            MyHeight = 0;
            MyMemWidth = 0;
        }
    }
}
