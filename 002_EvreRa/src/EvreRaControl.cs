/*
 * Rasterises into a raw 32-bit pixel buffer and manages the GDI memory device context and bitmap
 * handles behind it. Pixel (x, y) is always addressed as pMem plus (MyMemWidth * y + x) * 4 bytes.
 * Apart from MemLineY and DrawAlpha, the drawing methods clip to the half-open rectangle
 * MyBeginX..MyMaxX by MyBeginY..MyMaxY. None of these methods assign pMem, MyMemWidth or the clip
 * fields, so those must be valid before any drawing call. Thick lines are built from per-row span
 * tables filled by LineArrayLR and then blended in place; the ellipse routines trace a quarter
 * curve in two regions and mirror each point four ways. The handle methods create and delete
 * through Module1 and set each handle to null after deleting it, so repeated release calls do
 * nothing.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace EvreRa
{
    public partial class EvreRaControl : ITDMessage, IDisposable
    {
        /// <summary>
        /// 生のメモリーから設定した幅
        /// </summary>
        private int MyWidth;
        /// <summary>
        /// 生のメモリーから設定した高さ
        /// </summary>
        private int MyHeight;

        /// <summary>
        /// 書き込み可能な範囲の開始位置のX
        /// </summary>
        private int MyBeginX;
        /// <summary>
        /// Read-only clip origin for derived classes; the pixel writers treat it as inclusive, so a
        /// pixel at x equal to BeginX is drawn.
        /// </summary>
        protected int BeginX
        {
            get { return MyBeginX; }
        }

        /// <summary>
        /// 書き込み可能な範囲の開始位置のY
        /// </summary>
        private int MyBeginY;
        /// <summary>
        /// Inclusive top edge of the clip rectangle, tested as PosY &gt;= MyBeginY by every clipped
        /// writer.
        /// </summary>
        protected int BeginY
        {
            get { return MyBeginY; }
        }

        /// <summary>
        /// 書き込み可能な範囲の終了位置のY
        /// </summary>
        private int MyMaxY;
        /// <summary>
        /// Exclusive bottom edge: writers accept PosY &lt; MyMaxY only, so with BeginY 0 and MaxY 5
        /// the rows 0 through 4 are drawable.
        /// </summary>
        protected int MaxY
        {
            get { return MyMaxY; }
        }

        /// <summary>
        /// 書き込み可能な範囲の終了位置のX
        /// </summary>
        private int MyMaxX;
        /// <summary>
        /// Exclusive right edge, tested as PosX &lt; MyMaxX, in the same way MaxY bounds the rows.
        /// </summary>
        protected int MaxX
        {
            get { return MyMaxX; }
        }

        /// <summary>
        /// Set to null together with MyHBitmap in ReleaseResources and ReleaseBitmap, so it is not
        /// left pointing at memory of a bitmap those methods have deleted.
        /// </summary>
        private unsafe uint* pBitmapMem;
        /// <summary>
        /// Memory device context made by CreateDevice; ReleaseResources and ReleaseDevice delete it
        /// and set it to null, which lets CreateDevice make a fresh one on its next call.
        /// </summary>
        private unsafe HDC__* MyHDC;
        /// <summary>
        /// Bitmap handle deleted with DeleteObject; a null value is what tells ReleaseResources and
        /// ReleaseBitmap that there is nothing to free.
        /// </summary>
        private unsafe HBITMAP__* MyHBitmap;
        private int MyBitmapWidth;
        private int MyBitmapHeight;
        /// <summary>
        /// Base of the 32-bit pixel buffer that every drawing method writes, with rows packed
        /// MyMemWidth pixels apart and no extra padding in the address math.
        /// </summary>
        private unsafe uint* pMem;
        /// <summary>
        /// Row pitch in pixels: one row step is MyMemWidth * 4 bytes, for example 400 bytes when
        /// MyMemWidth is 100.
        /// </summary>
        private int MyMemWidth;

        //***********************************************
        //* Member
        //***********************************************
        //Member Nomal Variable
        protected EvreRaDevice MyDevice;
        protected TDClipRectangle MyClipRect;
        protected Rectangle MyDisplayRect;
        protected Point MyMouseLocation;
        protected int MyMouseWheelXDelta;
        protected int MyMouseWheelYDelta;
        protected MouseEventArgs MyMouseEventArgs;
        protected MouseButtons MyMouseButton;
        protected List<EvreRaControl> MyChildList;
        protected bool MyKeyControlDown;
        protected bool MyKeyAltDown;
        protected bool MyActivated;
        protected bool MyEnabled;
        protected bool MyUseDoubleClick;

        //***********************************************
        //* コンストラクタ
        //***********************************************

        public EvreRaControl()
        {
            // Only MyEnabled starts true; the other flags stay false and the pointers and handles
            // start null, which is the state the release methods test for.
            MyEnabled = true;
        }

        ///***********************************************
        ///* 解放時
        ///***********************************************
        private void Destroy()
        {
            ///* 有効にしていたリソースを解放
            ReleaseResources();
        }

        ///***********************************************
        ///* 解放時
        ///***********************************************
        private unsafe void ReleaseResources()
        {
            ///* ビットマップは使いまわしが効かないので毎回消す
            if (MyHBitmap != null)
            {
                // The bitmap is deleted before the device context, and its pixel pointer is
                // cleared along with the handle because that memory is treated as belonging to the
                // bitmap.
                Module1.DeleteObject((void*)MyHBitmap);

                MyHBitmap = null;
                pBitmapMem = null;
            }
            if (MyHDC != null)
            {
                ///* デバイスを消去 
                Module1.DeleteDC(MyHDC);
                // Nulling the handle makes a second call skip this block and lets CreateDevice
                // build a new context later.
                MyHDC = null;
            }
        }

        ///***********************************************
        ///* 解放時
        ///***********************************************
        private unsafe void ReleaseBitmap()
        {
            ///* ビットマップは使いまわしが効かないので毎回消す
            if (MyHBitmap != null)
            {
                // Unlike ReleaseResources this leaves MyHDC alone, so a later CreateDevice call
                // finds it set and keeps using it.
                Module1.DeleteObject((void*)MyHBitmap);

                MyHBitmap = null;
                pBitmapMem = null;
            }
        }

        ///***********************************************
        ///* HDCのデバイス作成
        ///***********************************************
        private unsafe void CreateDevice()
        {
            if (MyHDC == null)
            {
                // A null argument asks Win32 for a memory DC compatible with the screen; the null
                // check above means repeated calls keep one context instead of creating another
                // each time.
                MyHDC = Module1.CreateCompatibleDC(null);
            }
        }

        ///***********************************************
        ///* HDCのデバイス解放
        ///***********************************************
        private unsafe void ReleaseDevice()
        {
            if (MyHDC != null)
            {
                ///* デバイスを消去
                Module1.DeleteDC(MyHDC);
                // Only the context is freed here; MyHBitmap and pBitmapMem stay as they are, and
                // ReleaseResources is the method that frees both.
                MyHDC = null;
            }
        }

        ///! <summary>
        ///! ビットマップからメモリ取得
        ///! </summary>
        ///! <param name="Bitmap">対象ビットマップ</param>
        ///! <param name="Stride">1行あたりのバイト数</param>
        ///! <returns>画像データ</returns>
        private unsafe uint* GetBitmapMemory(Bitmap Bitmap, ref int Stride)
        {
            // A null bitmap returns null and leaves Stride at whatever value the caller passed in.
            if (Bitmap == null)
            {
                return null;
            }
            Rectangle rect = new Rectangle(0, 0, Bitmap.Width, Bitmap.Height);
            ///* ロック中はGC待ち（解放する場合はLockBitsの前に呼ぶ）
            System.Drawing.Imaging.BitmapData WorkBitmapData = Bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, Bitmap.PixelFormat);
            ///* 動的メモリを取得
            System.IntPtr ip = WorkBitmapData.Scan0;
            void* p = ip.ToPointer();
            // Stride is the byte length of one row as LockBits reports it, which can be larger
            // than Width times the pixel size because GDI+ pads rows to four bytes.
            Stride = WorkBitmapData.Stride;
            ///* アンロック
            Bitmap.UnlockBits(WorkBitmapData);
            // The returned address is the Scan0 taken while the bits were locked, cast to uint*
            // whatever the PixelFormat is, so 32-bit pixel steps match the rows only for four-byte
            // formats.
            return (uint*)p;
        }

        ///! ビットマップからメモリ取得
        ///! param name="Bitmap">対象ビットマップ/param>
        ///! return>画像データ</returns>
        private unsafe uint* GetBitmapMemory(Bitmap Bitmap)
        {
            // Same lookup as the overload above, for callers that do not need the row length; null
            // in gives null out.
            if (Bitmap == null)
            {
                return null;
            }
            Rectangle rect = new Rectangle(0, 0, Bitmap.Width, Bitmap.Height);
            ///* ロック中はGC待ち（解放する場合はLockBitsの前に呼ぶ）
            System.Drawing.Imaging.BitmapData WorkBitmapData = Bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, Bitmap.PixelFormat);
            ///* 動的メモリを取得
            System.IntPtr ip = WorkBitmapData.Scan0;
            void* p = ip.ToPointer();
            ///* アンロック
            Bitmap.UnlockBits(WorkBitmapData);
            return (uint*)p;
        }

        /// <summary>
        /// アルファを垂直方向のみ書き込む
        /// </summary>
        /// <param name="Xb">開始位置X</param>
        /// <param name="Xe">終端位置X</param>
        /// <param name="Yb">開始位置Y</param>
        /// <param name="Ye">終端位置Y</param>
        private unsafe void DrawAlpha(int Xb, int Xe, int Yb, int Ye)
        {
            int cx;
            uint* p;
            int cy;

            // Sets the top (alpha) byte of every pixel in columns Xb to Xe-1 of rows Yb to Ye-1
            // and keeps the colour bytes; for example Xb 2, Xe 4, Yb 1, Ye 3 touches (2,1), (3,1),
            // (2,2) and (3,2).
            int w = MyMemWidth;
            // p points at the start of row Yb, not at column Xb, because the inner loop indexes
            // columns from the row start with cx; no clipping against MyBeginX or the other bounds
            // happens here.
            p = (uint*)(w * Yb * 4 + (long)pMem);
            // Yb >= Ye writes nothing; when Xb >= Xe the rows are still stepped, but no pixel
            // changes.
            if (Yb < Ye)
            {
                int w4 = w * 4;
                cy = Ye - Yb;
                do
                {
                    cx = Xb;
                    if (Xb < Xe)
                    {
                        do
                        {
                            *(p + cx) |= 0xFF000000;
                            cx++;
                        } while (cx < Xe);
                    }
                    // Moves to the next row by w4 bytes, the full pitch, whatever the column range
                    // was.
                    p = (uint*)(w4 + (long)p);
                    cy--;
                } while (cy > 0);
            }
        }

        /// <summary>
        /// 一括垂直ライン
        /// </summary>
        private unsafe void MemLineY(int PosX, int PosY, int Height, uint Color)
        {
            uint* p;
            int w = MyMemWidth;
            // No clipping: Height pixels are written at column PosX from row PosY downward, so the
            // caller must keep the line inside the buffer. pe is one row past the last pixel, and
            // a Height of 0 or less puts pe at or before p, so nothing is written.
            p = (uint*)((w * PosY + PosX) * 4 + (long)pMem);
            uint* pe = (uint*)(w * Height * 4 + (long)p);
            if (p < pe)
            {
                int w4 = w * 4;
                do
                {
                    *p = Color;
                    p = (uint*)(w4 + (long)p);
                } while (p < pe);
            }
        }

        /// <summary>
        /// 一括矩形
        /// </summary>
        private void MemRectangle(int PosX, int PosY, int Width, int Height, uint Color)
        {
            // Draws a one-pixel outline: rows PosY and PosY+Height-1 go to MemLineX, and columns
            // PosX and PosX+Width-1 get MemLineY between them. With Width 5 and Height 3, MemLineX
            // runs at PosY and PosY+2, and MemLineY writes one pixel at PosY+1 in columns PosX and
            // PosX+4.
            if (Width >= 1 && Height >= 1)
            {
                MemLineX(PosX, PosY, Width, Color);
                // Height 1 has only one row, so the second MemLineX would redraw it; at Height 2
                // the two rows already form the whole outline, and Height-2 for the sides would be
                // 0.
                if (Height != 1)
                {
                    MemLineX(PosX, Height + PosY - 1, Width, Color);
                    if (Height != 2)
                    {
                        MemLineY(PosX, PosY + 1, Height - 2, Color);
                        // When Width is 1, both side calls hit the same column.
                        MemLineY(Width + PosX - 1, PosY + 1, Height - 2, Color);
                    }
                }
            }
        }

        /// <summary>
        /// 点描画をクリッピングして行う
        /// </summary>
        private unsafe void DrawPixelChecked(int PosX, int PosY, uint Color)
        {
            uint* p;
            // Same clip as DrawPixelIntern, but the store is skipped when the pixel already holds
            // Color, so the visible result is identical.
            if (PosX >= MyBeginX && PosX < MyMaxX && PosY >= MyBeginY && PosY < MyMaxY)
            {
                p = (uint*)((MyMemWidth * PosY + PosX) * 4 + (long)pMem);
                if (*p != Color)
                {
                    *p = Color;
                }
            }
        }

        /// <summary>
        /// 点描画
        /// </summary>
        private unsafe void DrawPixelIntern(int PosX, int PosY, uint Color)
        {
            // Both axes are tested against the half-open clip rectangle, and a pixel outside it is
            // dropped silently.
            if (PosX >= MyBeginX && PosX < MyMaxX && PosY >= MyBeginY && PosY < MyMaxY)
            {
                *(uint*)((MyMemWidth * PosY + PosX) * 4 + (long)pMem) = Color;
            }
        }

        /// <summary>
        /// 垂直ライン
        /// </summary>
        private unsafe void DrawLineYIntern(int PosX, int PosY, int Height, uint Color)
        {
            // Only the column is rejected when it lies outside the clip; the row range is clamped
            // instead of rejected.
            if (PosX >= MyBeginX && PosX < MyMaxX && Height >= 1)
            {
                uint* p;
                int w;
                int h = PosY + Height;
                // Example: PosY -3, Height 10, BeginY 0, MaxY 5 gives h 7, which is clamped to 5,
                // and PosY is raised to 0, so rows 0 to 4 are written. A line lying fully above or
                // below the clip leaves h - PosY at 0 or less, so pe <= p and nothing is drawn.
                if (PosY < MyBeginY)
                {
                    PosY = MyBeginY;
                }
                if (h > MyMaxY)
                {
                    h = MyMaxY;
                }
                w = MyMemWidth;
                p = (uint*)((w * PosY + PosX) * 4 + (long)pMem);
                uint* pe = (uint*)((h - PosY) * w * 4 + (long)p);  //一個進んだポインタを登録
                if (p < pe)
                {
                    int w4 = w * 4;
                    do
                    {
                        *p = Color;
                        p = (uint*)(w4 + (long)p);
                    } while (p < pe);
                }
            }
        }

        /// <summary>
        /// 太さ指定楕円のための補助ルーチン
        /// </summary>
        private void LineArrayLR(int Width, int Height, int Size, int[] LeftArray, int[] RightArray)
        {
            // Builds per-row span tables for a Width by Height line swept by a Size-pixel square:
            // for row j from 0 to Height+Size-1, LeftArray[j] is the leftmost and RightArray[j]
            // the rightmost x offset covered. Nothing is written when Size < 1, a dimension is
            // negative, LeftArray is null, or either array has fewer than Size + Height entries.
            if (Size >= 1 && Width >= 0 && Height >= 0 && LeftArray != null)
            {
                int x, x2, x0, c, b2, i, wsx, cx;
                double w1, w;
                int l = Size + Height;
                if (LeftArray.Length >= l && RightArray != null && RightArray.Length >= l)
                {
                    // From here Size is the brush reach beyond its first pixel. Rows 0 to Size all
                    // start at column 0, because the brush placed at the line start already covers
                    // them.
                    Size--;
                    w = Width;
                    w1 = Height;
                    cx = 0;
                    if (0 <= Size)
                    {
                        do
                        {
                            LeftArray[cx] = 0;
                            cx++;
                        } while (cx <= Size);
                    }
                    // For lines flatter than 45 degrees, every column x is rounded to a row x2.
                    // The first x that reaches a row sets that row's left edge, shifted down by
                    // Size, and the last x on a row overwrites its right edge.
                    if (Width > Height)
                    {
                        wsx = 0;
                        x = 0;
                        if (0 <= Width)
                        {
                            do
                            {
                                // Example: Width 4, Height 2, Size 2 maps x 0 to 4 onto rows 0, 1,
                                // 1, 2, 2, which leaves LeftArray as [0,0,1,3] and, after the fill
                                // below, RightArray as [1,3,5,5].
                                x2 = (int)(x * w1 / w + 0.5);
                                // wsx starts at 0, so row 0 keeps the zero left edge already
                                // written above.
                                if (wsx != x2)
                                {
                                    wsx = x2;
                                    LeftArray[x2 + Size] = x;
                                }
                                RightArray[x2] = x + Size;
                                x++;
                            } while (x <= Width);
                        }
                    }
                    else
                    {
                        // For steep lines, every row c is rounded to a column; the left edge goes
                        // Size rows lower and the right edge stays on the same row. Height 0
                        // forces Width 0 here, and the test avoids dividing by zero.
                        c = 0;
                        if (0 <= Height)
                        {
                            do
                            {
                                x0 = Height == 0 ? 0 : (int)(c * w / w1 + 0.5);
                                LeftArray[c + Size] = x0;
                                RightArray[c] = x0 + Size;
                                c++;
                            } while (c <= Height);
                        }
                    }
                    // The last Size+1 rows, from Height onward, all end at Width+Size, the far
                    // side of the brush at the final column; at index Height this equals the value
                    // the loops already wrote.
                    Width = Size + Width;
                    i = Height;
                    b2 = Size + Height;
                    if (Height <= b2)
                    {
                        do
                        {
                            RightArray[i] = Width;
                            i++;
                        } while (i <= b2);
                    }
                }
            }
        }

        /// <summary>
        /// 選択色アルファブレンド直線（配列クリッピング）
        /// </summary>
        private unsafe void DrawLineSizeSelectAlphaArray(int APosX, int APosY, int BPosX, int BPosY, int Size, byte Alpha)
        {
            byte* cp, bp;
            uint invAlpha;
            int dw;
            int dx;

            // Draws a Size-thick line from A to B by rewriting the pixels inside LineArrayLR
            // spans. Each B, G and R byte is scaled by (255-Alpha)/255, and pixels whose channel
            // sum is 384 or less also get Alpha added, so bright pixels darken and dark ones
            // lighten while the alpha byte stays as it was.
            int width = BPosX - APosX;
            int emx1, emx2, emy1, emy2, x, y, x1, y1, x2;
            uint* pm;
            int p2;
            int height = BPosY - APosY;
            byte blue, red, green;
            int b2, r2;
            int g3;
            int[] r;
            int[] l;
            byte* bp0;
            int w;
            byte* cp1;
            int w4;
            long memWidth8;
            int y2, y3, x3, x4;
            int h = Math.Abs(width);
            p2 = Math.Abs(height);
            // dw is half the thickness; the band reaches dw pixels left of and above the leftmost
            // and topmost endpoint coordinates.
            dw = Size / 2;
            int width2;
            if (width >= 0)
            {
                width2 = APosX;
            }
            else
            {
                width2 = BPosX;
            }
            // emx1..emx2 and emy1..emy2 (end exclusive) form the band's bounding box, clamped to
            // the clip rectangle. For A (10,5), B (20,8) and Size 3 they are 9..22 and 4..10
            // before clamping.
            emx1 = width2 - dw;
            emx2 = emx1 + h + Size;
            x3 = MyBeginX;
            if (emx1 < x3)
            {
                emx1 = x3;
            }
            x4 = MyMaxX;
            if (emx2 > x4)
            {
                emx2 = x4;
            }
            int height2;
            if (height >= 0)
            {
                height2 = APosY;
            }
            else
            {
                height2 = BPosY;
            }
            emy1 = height2 - dw;
            emy2 = emy1 + p2 + Size;
            y2 = MyBeginY;
            if (emy1 < y2)
            {
                emy1 = y2;
            }
            y3 = MyMaxY;
            if (emy2 > y3)
            {
                emy2 = y3;
            }
            // w is 1 for an even Size and 0 for an odd one. A Size 4 band spans from the endpoint
            // minus 2 to the endpoint plus 1, so the right reference of a mirrored line is
            // endpoint + dw - w.
            w4 = dw * 2;
            w = Size;
            if (w4 == w)
            {
                w = 1;
            }
            else
            {
                w = 0;
            }
            // x2 is always the top endpoint's y minus dw, the row where table index 0 applies.
            // When the line runs down and to the right, or is vertical, x is the left reference
            // and width ends up >= 0. When it runs down and to the left, x is the right reference
            // of the top endpoint and width ends up negative, which selects the mirrored loop.
            if (width >= 0)
            {
                if (height >= 0)
                {
                    x = APosX - dw;
                    x2 = APosY - dw;
                }
                else
                {
                    if (width == 0)
                    {
                        x = width2 - dw;
                    }
                    else
                    {
                        x = (BPosX - w) + dw;
                    }
                    x2 = BPosY - dw;
                    // width is negated only so that its sign picks the branch below; its size is
                    // not read again, because h keeps the absolute difference.
                    width = -width;
                }
            }
            else
            {
                if (height >= 0)
                {
                    x = (APosX - w) + dw;
                    x2 = APosY - dw;
                }
                else
                {
                    x = BPosX - dw;
                    x2 = BPosY - dw;
                    width = -width;
                }
            }
            invAlpha = 255u - Alpha;
            pm = pMem;
            memWidth8 = MyMemWidth;
            b2 = Size + p2;
            // b2 holds the table length here and is reused later for the blue channel. Because of
            // the argument order in LineArrayLR(h, p2, Size, r, l), r receives the left offsets
            // and l the right ones.
            r = new int[b2];
            l = new int[b2];
            LineArrayLR(h, p2, Size, r, l);
            if (width >= 0)
            {
                x3 = emy1;
                if (emy1 < emy2)
                {
                    // y3 is the table row for the first clipped row. Since x2 is the unclamped
                    // emy1, y3 starts at 0 or more, and emy2 keeps it below Size + p2.
                    y3 = emy1 - x2;
                    do
                    {
                        // The row span is x + r[j] through x + l[j] inclusive, so x1 gets +1 to
                        // make it exclusive before both ends are clamped to emx1..emx2. An empty
                        // or off-screen span leaves bp >= cp1, and the row is untouched.
                        x4 = r[y3] + x;
                        x1 = x + l[y3] + 1;
                        if (x4 < emx1)
                        {
                            x4 = emx1;
                        }
                        if (x1 > emx2)
                        {
                            x1 = emx2;
                        }
                        // Byte offset of row x3, computed in long from the pitch and narrowed to
                        // int.
                        dx = (int)(x3 * memWidth8 * 4);
                        bp = (byte*)(x4 * 4 + dx + (long)pm);
                        cp1 = (byte*)(x1 * 4 + dx + (long)pm);
                        if (bp < cp1)
                        {
                            do
                            {
                                red = *(bp + 2);
                                green = *(bp + 1);
                                blue = *bp;
                                // Example with Alpha 128: a grey of 200 (sum 600) becomes
                                // 200*127/255 = 99, and a grey of 50 (sum 150) becomes 24 + 128 =
                                // 152. The result stays at 255 or less, because c*invAlpha/255 +
                                // Alpha cannot pass 255.
                                if (blue + green + red > 384)
                                {
                                    *bp = (byte)(blue * invAlpha / 255);
                                    *(bp + 1) = (byte)(green * invAlpha / 255);
                                    *(bp + 2) = (byte)(red * invAlpha / 255);
                                }
                                else
                                {
                                    *bp = (byte)(blue * invAlpha / 255 + Alpha);
                                    *(bp + 1) = (byte)(green * invAlpha / 255 + Alpha);
                                    *(bp + 2) = (byte)(red * invAlpha / 255 + Alpha);
                                }
                                bp += 4;
                            } while (bp < cp1);
                        }
                        x3++;
                        y3++;
                    } while (x3 < emy2);
                }
            }
            else
            {
                y = emy1;
                if (emy1 < emy2)
                {
                    y1 = emy1 - x2;
                    do
                    {
                        // Mirrored case: the span runs from x - l[j] to x - r[j], the same table
                        // read leftward from the right reference.
                        x1 = x - l[y1];
                        x4 = x - r[y1] + 1;
                        if (x1 < emx1)
                        {
                            x1 = emx1;
                        }
                        if (x4 > emx2)
                        {
                            x4 = emx2;
                        }
                        // dw no longer holds half the thickness: it becomes the row's byte offset,
                        // and b2, g3 and r2 become channel values.
                        dw = (int)(y * memWidth8 * 4);
                        cp = (byte*)(x1 * 4 + dw + (long)pm);
                        bp0 = (byte*)(x4 * 4 + dw + (long)pm);
                        if (cp < bp0)
                        {
                            do
                            {
                                r2 = *(cp + 2);
                                g3 = *(cp + 1);
                                b2 = *cp;
                                if (b2 + g3 + r2 > 384)
                                {
                                    *cp = (byte)(b2 * invAlpha / 255);
                                    *(cp + 1) = (byte)(g3 * invAlpha / 255);
                                    *(cp + 2) = (byte)(r2 * invAlpha / 255);
                                }
                                else
                                {
                                    *cp = (byte)(b2 * invAlpha / 255 + Alpha);
                                    *(cp + 1) = (byte)(g3 * invAlpha / 255 + Alpha);
                                    *(cp + 2) = (byte)(r2 * invAlpha / 255 + Alpha);
                                }
                                cp += 4;
                            } while (cp < bp0);
                        }
                        y++;
                        y1++;
                    } while (y < emy2);
                }
            }
        }

        /// <summary>
        /// 太さ指定（上下角度付き）楕円描画
        /// </summary>
        private unsafe void DrawEllipseWidthEx(int PosX, int PosY, int Width, int Height, uint Color)
        {
            int x, y;
            // Outlines the ellipse in the box PosX, PosY, Width, Height by midpoint tracing with
            // half axes a = Width/2 and b = Height/2, plotting four mirrored points per step, each
            // clipped. Region one starts at the left and right extremes and advances one row per
            // pass. Region two then advances one column per pass toward the middle column. For odd
            // sizes, single centre pixels are drawn separately.
            int weidth2 = Width / 2;
            double d;
            int up;
            int down;
            int left;
            int right;
            double hw2;
            double wh2;
            int rup;
            int rdown;
            int lup;
            int ldown;
            int height2 = Height / 2;
            wh2 = weidth2 * weidth2;
            hw2 = height2 * height2;
            x = weidth2;
            y = 0;
            // right is PosX + a - 1 for an even Width and the centre column for an odd one, so
            // right + a is PosX + Width - 1 in both cases; for Width 5, right is PosX+2 and the
            // far column is PosX+4.
            right = PosX + weidth2 - 1;
            int right2;
            int left2;
            int center = PosX + weidth2;
            // down and up are the two middle rows, which merge into one for an odd Height. The
            // variable left holds a row (down), not a column.
            down = PosY + height2;
            up = down - 1;
            left = down;
            if (weidth2 * 2 != Width)
            {
                right = right + 1;
            }
            if (height2 * 2 != Height)
            {
                up = up + 1;
            }
            int r;
            r = weidth2;
            // d is the midpoint decision value. Region one runs only if (a - 0.5)b² > a², meaning
            // the curve at the side is steep enough for rows to advance faster than columns.
            d = wh2 - (r - 0.25) * hw2;
            double r2;
            if ((r - 0.5) * hw2 > (0 + 1) * wh2)
            {
                // left2 tracks the right-hand column and right2 the left-hand one, starting at
                // PosX+Width-1 and PosX. ldown walks down from up and lup walks up from down, so
                // with an even Height the first rows plotted are the two middle rows.
                left2 = right + weidth2;
                ldown = up;
                right2 = center - weidth2;
                lup = left;
                do
                {
                    // A negative d means the midpoint lies inside the curve and the column stays;
                    // otherwise both columns step one pixel toward the centre.
                    if (d < 0)
                    {
                        d += (y * 2 + 3) * wh2;
                    }
                    else
                    {
                        d = d + (y * 2 + 3) * wh2 - (x * 2 - 2) * hw2;
                        x--;
                        left2--;
                        right2++;
                    }
                    y++;
                    ldown++;
                    lup--;
                    if (ldown >= MyBeginY && ldown < MyMaxY)
                    {
                        if (left2 >= MyBeginX && left2 < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * ldown + left2) * 4 + (long)pMem) = Color;
                        }
                        if (right2 >= MyBeginX && right2 < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * ldown + right2) * 4 + (long)pMem) = Color;
                        }
                    }
                    if (lup >= MyBeginY && lup < MyMaxY)
                    {
                        if (left2 >= MyBeginX && left2 < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * lup + left2) * 4 + (long)pMem) = Color;
                        }
                        if (right2 >= MyBeginX && right2 < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * lup + right2) * 4 + (long)pMem) = Color;
                        }
                    }
                } while ((x - 0.5) * hw2 > (y + 1) * wh2);
            }
            // An odd Width has a centre column whose top and bottom pixels the loops never reach,
            // and an odd Height has a middle row whose side pixels are written here. If region one
            // never ran, so x is still a and y is 0, the four side pixels on both middle rows of
            // an even Height are drawn instead.
            if (weidth2 * 2 != Width)
            {
                DrawPixelIntern(PosX + weidth2, PosY, Color);
                DrawPixelIntern(PosX + weidth2, Height + PosY - 1, Color);
            }
            if (height2 * 2 != Height)
            {
                DrawPixelIntern(PosX, down, Color);
                DrawPixelIntern(Width + PosX - 1, down, Color);
            }
            else if (x == weidth2 && y == 0)
            {
                DrawPixelIntern(PosX, down, Color);
                DrawPixelIntern(Width + PosX - 1, down, Color);
                DrawPixelIntern(PosX, down - 1, Color);
                DrawPixelIntern(Width + PosX - 1, down - 1, Color);
            }
            // The region two decision uses the midpoint (x-1, y+0.5): (x-1)²b² + (y+0.5)²a² -
            // a²b². A positive d moves only the column; otherwise the row also moves outward.
            r2 = y + 0.5;
            r = x - 1;
            d = r * hw2 * r + r2 * wh2 * r2 - hw2 * wh2;
            // Example with Width and Height 4: region one plots columns PosX and PosX+3 on rows
            // PosY+1 and PosY+2. Here d starts at 4 + 9 - 16 = -3, so y rises to 2 and x falls to
            // 1, plotting columns PosX+1 and PosX+2 on rows PosY and PosY+3, and the loop stops.
            if (x > 1)
            {
                rup = right + x;
                rdown = up + y;
                lup = center - x;
                ldown = left - y;
                do
                {
                    if (d > 0)
                    {
                        d = d - (x * 2 - 3) * hw2;
                    }
                    else
                    {
                        d = d + (y * 2 + 2) * wh2 - (x * 2 - 3) * hw2;
                        y++;
                        rdown++;
                        ldown--;
                    }
                    x--;
                    rup--;
                    lup++;
                    if (rdown >= MyBeginY && rdown < MyMaxY)
                    {
                        if (rup >= MyBeginX && rup < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * rdown + rup) * 4 + (long)pMem) = Color;
                        }
                        if (lup >= MyBeginX && lup < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * rdown + lup) * 4 + (long)pMem) = Color;
                        }
                    }
                    // With an odd Height, up equals down, so at y 0 both rows are the same; this
                    // test keeps that row from being written twice.
                    if (rdown != ldown && ldown >= MyBeginY && ldown < MyMaxY)
                    {
                        if (rup >= MyBeginX && rup < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * ldown + rup) * 4 + (long)pMem) = Color;
                        }
                        if (lup >= MyBeginX && lup < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * ldown + lup) * 4 + (long)pMem) = Color;
                        }
                    }
                } while (x > 1);
            }
        }

        /// <summary>
        /// 太さ指定（上下角度付き）楕円描画
        /// </summary>
        private unsafe void DrawEllipseHeightEx(int PosX, int PosY, int Width, int Height, uint Color)
        {
            int x, y;
            double d;
            // Traces the same outline as DrawEllipseWidthEx with the axes swapped: x counts rows
            // from the middle and y counts columns. Region one starts at the top and bottom pixels
            // and steps one column outward per pass, and region two walks rows toward the middle
            // row.
            int weidth2 = Width / 2;
            int height2 = Height / 2;
            int up;
            int down;
            int right;
            int lup;
            int ldown;
            double wh2 = weidth2 * weidth2;
            double hw2 = height2 * height2;
            y = 0;
            x = height2;
            int rup;
            int rdown;
            int left;
            // right2 is PosX + a - 1, and left2 becomes the centre column for an odd Width. left3
            // is the centre column PosX + a, and r2 holds the middle row down, not a column.
            int right2 = PosX + weidth2 - 1;
            int left2 = right2;
            double r;
            int r2;
            int left3 = PosX + weidth2;
            down = PosY + height2;
            up = down - 1;
            r2 = down;
            if (weidth2 * 2 != Width)
            {
                left2 = left2 + 1;
            }
            if (height2 * 2 != Height)
            {
                up = up + 1;
            }
            r = height2;
            d = hw2 - (r - 0.25) * wh2;
            double x1;
            if ((r - 0.5) * wh2 > (0 + 1) * hw2)
            {
                // right starts at left2 and left starts at left3, so for an even Width the first
                // columns plotted are the two middle ones. ldown starts on the bottom row
                // PosY+Height-1 and lup on the top row PosY.
                right = left2;
                ldown = up + height2;
                left = left3;
                lup = r2 - height2;
                do
                {
                    if (d < 0)
                    {
                        d += (y * 2 + 3) * hw2;
                    }
                    else
                    {
                        d = d + (y * 2 + 3) * hw2 - (x * 2 - 2) * wh2;
                        x--;
                        ldown--;
                        lup++;
                    }
                    y++;
                    right++;
                    left--;
                    if (ldown >= MyBeginY && ldown < MyMaxY)
                    {
                        if (right >= MyBeginX && right < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * ldown + right) * 4 + (long)pMem) = Color;
                        }
                        if (left >= MyBeginX && left < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * ldown + left) * 4 + (long)pMem) = Color;
                        }
                    }
                    if (lup >= MyBeginY && lup < MyMaxY)
                    {
                        if (right >= MyBeginX && right < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * lup + right) * 4 + (long)pMem) = Color;
                        }
                        if (left >= MyBeginX && left < MyMaxX)
                        {
                            *(uint*)((MyMemWidth * lup + left) * 4 + (long)pMem) = Color;
                        }
                    }
                } while ((x - 0.5) * wh2 > (y + 1) * hw2);
            }
            // For an odd Width, the single centre column's top and bottom pixels are drawn here.
            // If region one never ran on an even Width, both middle columns get their top and
            // bottom pixels; for an odd Height, the middle row's side pixels are added.
            if (weidth2 * 2 != Width)
            {
                DrawPixelIntern(PosX + weidth2, PosY, Color);
                DrawPixelIntern(PosX + weidth2, Height + PosY - 1, Color);
            }
            else if (x == height2 && y == 0)
            {
                DrawPixelIntern(PosX + weidth2, PosY, Color);
                DrawPixelIntern(PosX + weidth2, Height + PosY - 1, Color);
                DrawPixelIntern(right2, PosY, Color);
                DrawPixelIntern(right2, Height + PosY - 1, Color);
            }
            if (height2 * 2 != Height)
            {
                DrawPixelIntern(PosX, down, Color);
                DrawPixelIntern(Width + PosX - 1, down, Color);
            }
            r = x - 1;
            x1 = y + 0.5;
            // Region two tests the midpoint at column offset y + 0.5 and row offset x - 1. A
            // positive d moves only the rows inward; otherwise the columns also step outward.
            d = x1 * hw2 * x1 + r * wh2 * r - hw2 * wh2;
            if (x > 1)
            {
                rdown = up + x;
                rup = left2 + y;
                ldown = r2 - x;
                lup = left3 - y;
                do
                {
                    if (d > 0)
                    {
                        d = d - (x * 2 - 3) * wh2;
                    }
                    else
                    {
                        d = d + (y * 2 + 2) * hw2 - (x * 2 - 3) * wh2;
                        y++;
                        rup++;
                        lup--;
                    }
                    x--;
                    rdown--;
                    ldown++;
                    if (rup >= MyBeginX && rup < MyMaxX)
                    {
                        if (rdown >= MyBeginY && rdown < MyMaxY)
                        {
                            *(uint*)((MyMemWidth * rdown + rup) * 4 + (long)pMem) = Color;
                        }
                        if (ldown >= MyBeginY && ldown < MyMaxY)
                        {
                            *(uint*)((MyMemWidth * ldown + rup) * 4 + (long)pMem) = Color;
                        }
                    }
                    // For an odd Width, rup and lup coincide at y 0, and this test keeps that
                    // column from being written twice.
                    if (rup != lup && lup >= MyBeginX && lup < MyMaxX)
                    {
                        if (rdown >= MyBeginY && rdown < MyMaxY)
                        {
                            *(uint*)((MyMemWidth * rdown + lup) * 4 + (long)pMem) = Color;
                        }
                        if (ldown >= MyBeginY && ldown < MyMaxY)
                        {
                            *(uint*)((MyMemWidth * ldown + lup) * 4 + (long)pMem) = Color;
                        }
                    }
                } while (x > 1);
            }
        }


        /// <summary>
        /// 太さ付き楕円描画
        /// </summary>
        private unsafe void DrawEllipseWidth(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
        {
            int x, y;
            uint* p;
            int memWidth;
            int memLeft;
            int memRight;
            int memTop;
            int memBottom;
            double d;
            double jx;
            double jy;
            int rx, lx, dy, uy;
            int dOffset, uOffset;
            // Draws the four corner arcs of a rounded rectangle: quarter ellipses with radii
            // RoundX and RoundY centred at (left, top), (right, top), (left, bottom) and (right,
            // bottom); the straight edges between them are not drawn. Instead of an integer
            // decision value it tests x²/RoundX² + y²/RoundY² against 1 directly, with rx2 and ry2
            // holding the reciprocal squares.
            double rx2 = 1.0 / (RoundX * RoundX);
            double ry2 = 1.0 / (RoundY * RoundY);
            x = RoundX;
            y = 0;
            // right, left, bottom and top are the arc centres. For PosX 0, Width 20 and RoundX 5,
            // left is 5 and right is 14, so the arcs reach columns 0 and 19.
            int right = Width + (PosX - RoundX) - 1;
            int left = PosX + RoundX;
            int bottom = Height + (PosY - RoundY) - 1;
            int top = PosY + RoundY;
            d = RoundX - 0.5;
            jx = d * d * rx2;
            p = pMem;
            memWidth = MyMemWidth;
            memLeft = MyBeginX;
            memRight = MyMaxX;
            memTop = MyBeginY;
            memBottom = MyMaxY;
            d = 0 + 1.0;
            // Region one runs only if the midpoint (RoundX - 0.5, 1) lies inside. Each pass moves
            // one row away from the centre rows and moves the column in by one when the midpoint
            // falls outside.
            if (d * d * ry2 + jx <= 1)
            {
                rx = right + RoundX;
                lx = left - RoundX;
                uy = top;
                // dOffset and uOffset are row starts in pixels (row * memWidth). They step by
                // memWidth before each plot, so the first rows plotted are bottom+1 and top-1, and
                // the centre rows themselves are not drawn here.
                dOffset = memWidth * bottom;
                uOffset = memWidth * top;
                do
                {
                    y++;
                    dOffset = memWidth + dOffset;
                    uy--;
                    uOffset = uOffset - memWidth;
                    jy = y * y * ry2;
                    // The column can step at most once per row. If the point is still outside
                    // after that step, the loop condition fails and region two takes over, moving
                    // a column on every pass.
                    if (jx + jy > 1)
                    {
                        x--;
                        rx--;
                        lx++;
                        d = x - 0.5;
                        jx = d * d * rx2;
                    }
                    if (y + bottom >= memTop && y + bottom < memBottom)
                    {
                        if (rx >= memLeft && rx < memRight)
                        {
                            *(uint*)((dOffset + rx) * 4 + (long)p) = Color;
                        }
                        if (lx >= memLeft && lx < memRight)
                        {
                            *(uint*)((dOffset + lx) * 4 + (long)p) = Color;
                        }
                    }
                    if (uy >= memTop && uy < memBottom)
                    {
                        if (rx >= memLeft && rx < memRight)
                        {
                            *(uint*)((uOffset + rx) * 4 + (long)p) = Color;
                        }
                        if (lx >= memLeft && lx < memRight)
                        {
                            *(uint*)((uOffset + lx) * 4 + (long)p) = Color;
                        }
                    }
                } while (jx + jy <= 1);
            }
            // In region two each pass steps one column inward and moves the row outward only when
            // the point (x, y + 0.5) lies inside; jy is recomputed only when y changes.
            d = y + 0.5;
            jy = d * d * ry2;
            if (x > 1)
            {
                rx = right + x;
                dy = y + bottom;
                lx = left - x;
                uy = top - y;
                dOffset = (y + bottom) * memWidth;
                uOffset = uy * memWidth;
                do
                {
                    x--;
                    rx--;
                    lx++;
                    if (x * x * rx2 + jy < 1)
                    {
                        y++;
                        dy++;
                        dOffset = memWidth + dOffset;
                        uy--;
                        uOffset = uOffset - memWidth;
                        d = y + 0.5;
                        jy = d * d * ry2;
                    }
                    if (dy >= memTop && dy < memBottom)
                    {
                        if (rx >= memLeft && rx < memRight)
                        {
                            *(uint*)((dOffset + rx) * 4 + (long)p) = Color;
                        }
                        if (lx >= memLeft && lx < memRight)
                        {
                            *(uint*)((dOffset + lx) * 4 + (long)p) = Color;
                        }
                    }
                    // dy equals uy only when bottom equals top and y is 0, which needs Height =
                    // 2*RoundY + 1 and region one skipped; the test keeps that row from being
                    // written twice.
                    if (dy != uy && uy >= memTop && uy < memBottom)
                    {
                        if (rx >= memLeft && rx < memRight)
                        {
                            *(uint*)((uOffset + rx) * 4 + (long)p) = Color;
                        }
                        if (lx >= memLeft && lx < memRight)
                        {
                            *(uint*)((uOffset + lx) * 4 + (long)p) = Color;
                        }
                    }
                } while (x > 1);
            }
        }

        /// <summary>
        /// 太さ付き楕円描画
        /// </summary>
        unsafe void DrawEllipseWidth(int PosX, int PosY, int Width, int Height, uint Color)
        {
            int x, y;
            // Full ellipse outline using the same normalised test as the rounded-rectangle
            // overload, laid out like DrawEllipseWidthEx: half axes Width/2 and Height/2, right
            // and center columns, up and down middle rows, and odd-size centre pixels drawn with
            // DrawPixelIntern.
            int weidth2 = Width / 2;
            int height2 = Height / 2;
            uint* p;
            int memWidth;
            int memLeft;
            int memRight;
            int memTop;
            int memBottom;
            double d;
            double jx;
            double jy;
            int rx, lx, dy, uy;
            int dOffset, uOffset;
            // For a Width or Height below 2 the half axis is 0, and the double division yields
            // infinity instead of throwing.
            double rx2 = 1.0 / (weidth2 * weidth2);
            double ry2 = 1.0 / (height2 * height2);
            x = weidth2;
            y = 0;
            int right = PosX + weidth2 - 1;
            int center = PosX + weidth2;
            int down = PosY + height2;
            int up = down - 1;
            if (weidth2 * 2 != Width)
            {
                right = right + 1;
            }
            if (height2 * 2 != Height)
            {
                up = up + 1;
            }
            d = weidth2 - 0.5;
            jx = d * d * rx2;
            p = pMem;
            memWidth = MyMemWidth;
            memLeft = MyBeginX;
            memRight = MyMaxX;
            memTop = MyBeginY;
            memBottom = MyMaxY;
            d = 0 + 1.0;
            if (d * d * ry2 + jx <= 1)
            {
                rx = right + weidth2;
                lx = center - weidth2;
                uy = down;
                // The offsets start at rows up and down and step before plotting, so region one
                // writes from up+1 downward and from down-1 upward; for an even Height these are
                // the two middle rows.
                dOffset = memWidth * up;
                uOffset = memWidth * down;
                do
                {
                    y++;
                    dOffset = memWidth + dOffset;
                    uy--;
                    uOffset = uOffset - memWidth;
                    jy = y * y * ry2;
                    if (jx + jy > 1)
                    {
                        x--;
                        rx--;
                        lx++;
                        d = x - 0.5;
                        jx = d * d * rx2;
                    }
                    // y + up is the row that dOffset now addresses, and it is used for the clip
                    // test.
                    if (y + up >= memTop && y + up < memBottom)
                    {
                        if (rx >= memLeft && rx < memRight)
                        {
                            *(uint*)((dOffset + rx) * 4 + (long)p) = Color;
                        }
                        if (lx >= memLeft && lx < memRight)
                        {
                            *(uint*)((dOffset + lx) * 4 + (long)p) = Color;
                        }
                    }
                    if (uy >= memTop && uy < memBottom)
                    {
                        if (rx >= memLeft && rx < memRight)
                        {
                            *(uint*)((uOffset + rx) * 4 + (long)p) = Color;
                        }
                        if (lx >= memLeft && lx < memRight)
                        {
                            *(uint*)((uOffset + lx) * 4 + (long)p) = Color;
                        }
                    }
                } while (jx + jy <= 1);
            }
            if (weidth2 * 2 != Width)
            {
                DrawPixelIntern(PosX + weidth2, PosY, Color);
                DrawPixelIntern(PosX + weidth2, Height + PosY - 1, Color);
            }
            if (height2 * 2 != Height)
            {
                DrawPixelIntern(PosX, down, Color);
                DrawPixelIntern(Width + PosX - 1, down, Color);
            }
            else if (x == weidth2 && y == 0)
            {
                DrawPixelIntern(PosX, down, Color);
                DrawPixelIntern(Width + PosX - 1, down, Color);
                DrawPixelIntern(PosX, down - 1, Color);
                DrawPixelIntern(Width + PosX - 1, down - 1, Color);
            }
            d = y + 0.5;
            jy = d * d * ry2;
            // Region two stops once x reaches 1, so the innermost columns plotted are right+1 and
            // center-1.
            if (x > 1)
            {
                rx = right + x;
                dy = y + up;
                lx = center - x;
                uy = down - y;
                dOffset = (y + up) * memWidth;
                uOffset = uy * memWidth;
                do
                {
                    x--;
                    rx--;
                    lx++;
                    if (x * x * rx2 + jy < 1)
                    {
                        y++;
                        dy++;
                        dOffset = memWidth + dOffset;
                        uy--;
                        uOffset = uOffset - memWidth;
                        d = y + 0.5;
                        jy = d * d * ry2;
                    }
                    if (dy >= memTop && dy < memBottom)
                    {
                        if (rx >= memLeft && rx < memRight)
                        {
                            *(uint*)((dOffset + rx) * 4 + (long)p) = Color;
                        }
                        if (lx >= memLeft && lx < memRight)
                        {
                            *(uint*)((dOffset + lx) * 4 + (long)p) = Color;
                        }
                    }
                    // With an odd Height, up equals down, so at y 0 dy and uy name the same row
                    // and the second write is skipped.
                    if (dy != uy && uy >= memTop && uy < memBottom)
                    {
                        if (rx >= memLeft && rx < memRight)
                        {
                            *(uint*)((uOffset + rx) * 4 + (long)p) = Color;
                        }
                        if (lx >= memLeft && lx < memRight)
                        {
                            *(uint*)((uOffset + lx) * 4 + (long)p) = Color;
                        }
                    }
                } while (x > 1);
            }
        }

        //* End Of Class


    }

}
