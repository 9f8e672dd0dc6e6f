/*
 * Holds a device context and a bitmap whose 32-bit pixels are reached through pBitmapMem, and
 * measures images by pixel brightness. Each pixel is read as blue, green and red bytes whose sum
 * runs from 0 (black) to 765 (white); the GetImageWidth methods find the darkest pixel in the left
 * and/or right edge column and turn it into a fraction of a pixel. MakeDisplayRectangle finds the
 * bounding box of all non-white pixels in the bitmap. MakeDisplayImage scales one EvreRaImage's
 * pixels into another's memory through GDI+. Release, ReleaseContents and Dispose delete the
 * bitmap before the device context, and each nulls its field so repeat calls do nothing.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using EvreRa;
namespace EvreRa
{
    // 文字列画像管理用クラス

    public unsafe class EvreRaText : IDisposable
    {
        /// <summary>
        /// Bounding box of the non-white pixels; in this class only MakeDisplayRectangle writes
        /// these fields.
        /// </summary>
        private int MyImageX;
        private int MyImageY;
        private int MyImageWidth;
        private int MyImageHeight;
        // ビットマップのポインタメモリ
        internal unsafe uint* pBitmapMem;
        internal unsafe global::EvreRa.HDC__* MyHDC;
        internal unsafe global::EvreRa.HBITMAP__* MyHBitmap;
        /// <summary>
        /// Bitmap width in pixels, also used as the row stride in pixels when scanning pBitmapMem.
        /// </summary>
        internal int MyBitmapWidth;
        internal int MyBitmapHeight;


        // 描画用テキストの表示幅、高さを取得
        public int Width
        {


            get { return MyBitmapWidth; }

        }

        // 描画用テキストの表示幅、高さを取得
        public int Height
        {


            get { return MyBitmapHeight; }

        }
        // コンストラクタ
        public unsafe EvreRaText()
        {
            // The field still has its default null here, so a device context is always created
            // during construction.
            if ((IntPtr)MyHDC == IntPtr.Zero)
            {
                MyHDC = global::EvreRa.Module1.CreateCompatibleDC(null);
            }


        }

        // デストラクタ
        private void Class_Terminate()
        {
            ReleaseContents();
        }

        // 内容のリリース
        private unsafe void ReleaseContents()
        {
            // pBitmapMem is cleared together with MyHBitmap so both are null at the same time.
            if ((IntPtr)MyHBitmap != IntPtr.Zero)
            {
                global::EvreRa.Module1.DeleteObject(MyHBitmap);
                MyHBitmap = null;
                pBitmapMem = (uint*)IntPtr.Zero.ToPointer();

            }
            if ((IntPtr)MyHDC != IntPtr.Zero)
            {
                global::EvreRa.Module1.DeleteDC(MyHDC);
                MyHDC = null;
            }
        }

        // ビットマップリリース
        private unsafe void ReleaseBitmap()
        {
            // Drops only the bitmap; the device context stays for reuse.
            if ((IntPtr)MyHBitmap != IntPtr.Zero)
            {
                global::EvreRa.Module1.DeleteObject(MyHBitmap);
                MyHBitmap = null;
                pBitmapMem = (uint*)IntPtr.Zero.ToPointer();
            }
        }

        private unsafe void CreateDevice()
        {


            // Creates a device context only when none exists, so repeated calls leave exactly one.
            if ((IntPtr)MyHDC == IntPtr.Zero)
            {
                MyHDC = global::EvreRa.Module1.CreateCompatibleDC(null);
            }
        }

        private unsafe void ReleaseDevice()
        {

            // Frees only the device context; the bitmap and pBitmapMem are left untouched.
            if ((IntPtr)MyHDC != IntPtr.Zero)
            {
                global::EvreRa.Module1.DeleteDC(MyHDC);
                MyHDC = null;
            }

        }

        // ベタ画面の左辺狭い方
        public static unsafe double GetImageWidth(EvreRaImage Image)
        {
            // Result is 0 when Image is null or has no pixel memory.
            double funcResult = 0;
            if (Image != null)
            {
                if (Image.pMem != null)
                {
                    // イメージがどれぐらい空白かを計算
                    uint* pMem;
                    int Rmax, Rmin, RR;

                    // 変数初期化
                    int MemWidth, Width;
                    pMem = Image.pMem;
                    MemWidth = (int)Image.MyMemWidth;
                    Width = Image.MyWidth;
                    byte* pb = (byte*)pMem;
                    Rmin = 255 * 3;
                    Rmax = 255 * 3;
                    int mw = MemWidth * 4;
                    // One past the last row: MyHeight rows of MemWidth pixels at 4 bytes each; the
                    // loop below runs once per row.
                    byte* maxmem = (byte*)((long)pMem + (Image.MyHeight * MemWidth * 4));
                    byte* RMem = (byte*)((long)pMem + mw - 4);
                    // RMem is the last pixel of the first memory row (MemWidth - 1, not MyWidth -
                    // 1), and lMem is its green byte, so lMem[-1], lMem[0] and lMem[1] are its
                    // blue, green and red bytes.
                    byte* lMem = RMem + 1;
                    if (pb < maxmem)
                    {
                        do
                        {
                            RR = ((int)pb[2] + (int)pb[0] + (int)pb[1]);
                            if (Rmin > RR)
                            {
                                Rmin = RR;
                            }
                            pb += mw;
                            // Rmax holds the darkest sum seen on the right edge column, just as
                            // Rmin does for the left edge column.
                            RR = ((int)lMem[-1] + (int)lMem[1] + (int)*lMem);
                            if (Rmax > RR)
                            {
                                Rmax = RR;
                            }
                            lMem += mw;
                        } while (pb < maxmem);
                    }

                    if (Width == 1)
                    {
                        // A one-pixel-wide image has a single column, so only the left scan
                        // counts: an all-white column (765) gives 0 and a pure black pixel gives
                        // 1.
                        funcResult = (765 - Rmin) / (double)765;
                    }
                    else
                    {
                        // Each edge subtracts between 0 (a black pixel in it) and 1 (all white);
                        // for example, Width 10 with an all-white left edge (765) and a black
                        // pixel on the right (0) gives 10 - 1 - 0 = 9.
                        funcResult = (double)Width - (double)Rmin / (double)765 - (double)Rmax / (double)765;
                    }
                }
            }
            return funcResult;
        }

        // ベタ画面の左辺狭い方
        private unsafe double GetImageWidth(uint* pMem, int Width, int Height)
        {

            byte* pb = (byte*)pMem;
            byte* lMem;
            int Rmin, Rmax, RR;
            byte* maxmem;
            int mw;
            mw = Width * 4;
            // Here rows are tightly packed at Width pixels, and lMem points at the blue byte of
            // each row's last pixel.
            lMem = (byte*)((long)pMem + mw - 4);
            maxmem = (byte*)((long)pMem + (Width * Height * 4));
            Rmin = 255 * 3;
            Rmax = 255 * 3;
            if (pb < maxmem)
            {
                do
                {
                    RR = (pb[2] + pb[1] + pb[0]);
                    if (Rmin > RR)
                    {
                        Rmin = RR;
                    }
                    pb += mw;
                    RR = (lMem[2] + lMem[1] + lMem[0]);
                    if (Rmax > RR)
                    {
                        Rmax = RR;
                    }
                    lMem += mw;
                } while (pb < maxmem);
            }
            if (Width == 1)
            {
                return (765d - Rmin) / 765;
            }
            else
            {
                // Same formula as the static overload, but the stride and right edge come from the
                // Width argument.
                return (double)Width - (double)Rmin / 765 - (double)Rmax / 765;
            }
        }

        // ベタ画面の左辺下限
        public static unsafe double GetImageWidthA(EvreRaImage Image)
        {
            double funcResult = 0;
            if (Image != null)
            {
                if (Image.pMem != null)
                {
                    // イメージがどれぐらい空白かを計算
                    uint* pMem;
                    long MemWidth;
                    int Rmin, RR;

                    // 変数初期化
                    pMem = Image.pMem;
                    MemWidth = Image.MyMemWidth;
                    byte* pb = (byte*)pMem;
                    // Starting at 765 (white) means an image with no rows gives 1.
                    Rmin = 765;
                    int mw2 = (int)(MemWidth * 4 * Image.MyHeight);
                    byte* maxmem = (byte*)((long)pMem + mw2);
                    MemWidth *= 4;
                    if (pb < maxmem)
                    {
                        Int32 mw = (int)MemWidth;
                        do
                        {
                            RR = ((int)pb[2] + (int)pb[0] + (int)pb[1]);
                            if (Rmin > RR)
                            {
                                Rmin = RR;
                            }
                            pb += mw;
                        } while (pb < maxmem);
                    }
                    // Fraction of the darkest left-edge pixel: 0 if any pixel there is black, 1 if
                    // the whole column is white.
                    funcResult = (double)Rmin / 765;
                }
            }

            return funcResult;
        }

        // ベタ画面の左辺下限
        private unsafe double GetImageWidthA(uint* pMem, int Width, int Height)
        {
            int Rmin;
            byte* pb = (byte*)pMem;
            byte* maxmem;
            int RR;
            int mw;
            // Stride is Width * 4 bytes here, so the rows must be tightly packed.
            maxmem = (byte*)((long)pMem + (Width * Height * 4));
            mw = Width * 4;
            Rmin = 765;
            if (pb < maxmem)
            {
                do
                {
                    RR = (pb[2] + pb[0] + pb[1]);
                    if (Rmin > RR)
                    {
                        Rmin = RR;
                    }
                    pb += mw;
                } while (pb < maxmem);
            }
            return (double)Rmin / 765;
        }

        // 表示部分と一致させる
        private unsafe void MakeDisplayRectangle(int Width, int Height)
        {
            uint* pb;
            uint* lLine;
            int i, j;
            int rc;
            int Left, Top;
            int Right, Bottom;
            int LineCount;

            uint* pMem;
            int MemWidth;

            // 枠の初期化
            Left = Width; Top = -1;
            Right = 0; Bottom = -1;

            pMem = pBitmapMem;
            // m_BitMapWidth は　画面幅に管理されているため、メモリ幅を使う
            MemWidth = MyBitmapWidth;
            LineCount = 0;
            if (LineCount < Height)
            {
                int mw = MemWidth * 4;
                do
                {
                    lLine = pMem;
                    pb = pMem;
                    for (i = 0; i < Width; i++)
                    {
                        // A pixel counts as blank only if it is exactly 0xffffffff, which includes
                        // full alpha; opaque white with any other alpha counts as content.
                        if (pb[i] != 0xffffffff)
                        {
                            // 左位置の補正
                            if ((Left > i))
                            {
                                Left = i;
                            }
                            if ((Top == -1))
                            {
                                Top = LineCount;
                            }
                            rc = i;
                            // Scans the rest of the row so that rc ends on the rightmost non-white
                            // pixel, even when there are white gaps before it.
                            for (j = i + 1; j < Width; j++)
                            {
                                if (pb[j] != 0xffffffff)
                                {
                                    rc = j;
                                }
                            }
                            if ((Right < rc))
                            {
                                Right = rc;
                            }
                            // Only rows holding at least one non-white pixel update Bottom, so
                            // trailing blank rows are left out.
                            Bottom = LineCount;
                            break;
                        }
                    }
                    LineCount = LineCount + 1;
                    pMem = (uint*)((long)lLine + mw);
                } while (LineCount < Height);
            }
            // With no non-white pixel at all only MyImageWidth is set to 0; MyImageX, MyImageY and
            // MyImageHeight keep their earlier values.
            if (Top == -1)
            {
                MyImageWidth = 0;
            }
            else
            {
                MyImageX = Left;
                MyImageY = Top;
                // For example, non-white pixels at (3,2), (7,2) and (5,4) give Left 3, Top 2,
                // Right 7, Bottom 4, so width 5 and height 3.
                MyImageWidth = (Right - Left + 1);
                MyImageHeight = (Bottom - Top + 1);
            }
        }


        public unsafe void Release()
        {
            // Same order as ReleaseContents: bitmap first, then the device context.
            if ((IntPtr)MyHBitmap != IntPtr.Zero)
            {
                global::EvreRa.Module1.DeleteObject(MyHBitmap);
                MyHBitmap = null;
                pBitmapMem = (uint*)IntPtr.Zero.ToPointer();
            }


            if ((IntPtr)MyHDC != IntPtr.Zero)
            {
                global::EvreRa.Module1.DeleteDC(MyHDC);
                MyHDC = null;
            }
        }

        public static unsafe void MakeDisplayImage(EvreRaImage Image, EvreRaImage ImageDisplay)
        {

            Bitmap objBitmap;
            IntPtr bMem, lMem;
            RectangleF lRect;
            Graphics objImageGraph;
            int iw, ih, liw, lih;
            // Does nothing unless both images exist and both have pixel memory.
            if (Image != null && Image.pMem != null)
            {
                if (ImageDisplay != null && ImageDisplay.pMem != null)
                {

                    iw = Image.MyWidth;
                    ih = iw;
                    liw = Image.MyHeight;
                    bMem = Image.Memory;
                    // 描画イメージのベースを作る
                    objBitmap = new Bitmap(iw, liw, ih * 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb, bMem);
                    // 表示フォームのベースを作る
                    lMem = ImageDisplay.Memory;
                    iw = ImageDisplay.MyWidth;
                    lih = iw;
                    liw = ImageDisplay.MyHeight;
                    Bitmap lBitmap = new Bitmap(iw, liw, lih * 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb, lMem);
                    objImageGraph = Graphics.FromImage(lBitmap);
                    // SourceCopy replaces destination pixels, alpha included, instead of blending
                    // over them; bicubic interpolation smooths the scaling, so a 200 by 50 source
                    // drawn into a 100 by 25 display is halved on both axes.
                    objImageGraph.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    objImageGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                    // Imageを指定した位置に描画する
                    lRect = new RectangleF(0, 0, ImageDisplay.MyWidth, ImageDisplay.MyHeight);
                    // The whole source is stretched to the full display size. Under libgdiplus the
                    // wrapping Bitmap keeps what is drawn until its bits are locked; locking them
                    // once after drawing writes the pixels into ImageDisplay's memory.
                    objImageGraph.DrawImage(objBitmap, lRect);
                    // The Graphics is disposed before the bits are locked, so all drawing is
                    // finished by then.
                    if (objImageGraph != null)
                        objImageGraph.Dispose();
                    lBitmap.UnlockBits(lBitmap.LockBits(new Rectangle(0, 0, iw, liw), System.Drawing.Imaging.ImageLockMode.ReadOnly, lBitmap.PixelFormat));
                }
            }

        }

        // ベタ画面の左辺狭い方
        public static unsafe double GetImageWidthC(EvreRaImage Image)
        {
            // Result is 0 when Image is null or has no pixel memory.
            double funcResult = 0;
            if (Image != null)
            {

                if (Image.pMem != null)
                {
                    // イメージがどれぐらい空白かを計算
                    uint* pMem;
                    int lw;

                    long MemWidth;
                    int Rmin, RR;
                    // 変数初期化
                    pMem = Image.pMem;
                    MemWidth = Image.MyMemWidth;
                    byte* pb = (byte*)pMem;
                    int mw2 = (int)(Image.MyHeight * MemWidth * 4);
                    byte* maxmem = (byte*)((long)pMem + mw2);
                    // Byte offset of the last visible pixel in each row (MyWidth - 1), while rows
                    // advance by the full memory stride MyMemWidth.
                    lw = (Image.MyWidth - 1) * 4;
                    MemWidth *= 4;
                    Rmin = 255 * 3;
                    if (pb < maxmem)
                    {
                        Int32 mw = (int)MemWidth;
                        do
                        {
                            RR = pb[lw] + pb[lw + 1] + pb[lw + 2];
                            if (Rmin > RR)
                            {
                                Rmin = RR;
                            }
                            pb += mw;
                        } while (pb < maxmem);
                    }
                    // Fraction of the darkest right-edge pixel: 0 if any is black, 1 if the column
                    // is all white.
                    funcResult = (double)Rmin / 765;
                }
            }

            return funcResult;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches call ReleaseContents, so disposing and finalization free the same
            // handles.
            if (disposing)
            {
                ReleaseContents();
            }
            else
            {
                ReleaseContents();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // ReleaseContents has already freed the bitmap and device context, so a later
            // finalizer run is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
