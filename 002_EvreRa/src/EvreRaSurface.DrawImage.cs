/*
 * Copies 32-bit pixel images into this surface's pixel buffer pMem in several ways: a copy keyed
 * on full alpha, a copy keyed on a color, per-pixel alpha blending, blending through lookup
 * tables, a color-keyed blend of two images, and an alpha mask. MakePixelMemory and
 * DrawPixelMemory form a pair: the first compares an image with the surface and packs each
 * differing pixel as a coordinate-and-color record, and the second writes such records into the
 * surface. MakePixelMemory and each method here that touches pixels directly first drop an image
 * lying wholly outside the valid rectangle. That rectangle runs from MyBeginX/MyBeginY up to, but
 * not including, MyMaxX/MyMaxY. These methods then clamp the image to that rectangle and walk
 * rows, using MyMemWidth as the row stride in pixels. The overloads taking Enable only pass their
 * arguments to an enabled or a disabled variant. Pixels are handled as four bytes, with byte 3
 * used as alpha and bytes 0 to 2 as color channels.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvreRa
{
    public partial class EvreRaSurface : IDisposable
    {
        #region 创建差异位图
        /// <summary>
        /// 创建差异位图 调用程序负责销毁内存 EvreRaMemory,如果无差异返回NULL
        /// </summary>
        /// <param name="Image">位图,内存尺寸必须为32位</param>
        /// <param name="PosX">起始位置</param>
        /// <param name="PosY">结束位置</param>
        /// <returns>差异内存,如果无差异返回NULL</returns>
        public unsafe EvreRaMemory MakePixelMemory(EvreRaImage Image, int PosX, int PosY)
        {
            // A null image, or one without pixel memory, returns null. That is the same result as
            // an image that would change nothing, so the return value alone cannot tell these
            // cases apart.
            if (Image != null)
            {
                //判断数据是否有效
                uint* p = Image.pMem;
                if (p != null)
                {
                    int i1 = MyMaxY;//取当前有效区域底位置
                    int i2 = MyMaxX;//取当前有效区域右位置
                    // The four nested tests reject an image with no overlap with the valid
                    // rectangle, whose right and bottom limits are exclusive. An image starting
                    // exactly at MyMaxX, or one whose right edge PosX + MyWidth equals MyBeginX,
                    // is rejected.
                    if (PosX < i2)//判断当前图形起始横坐标是否小于当前有效区域右位置
                    {
                        int i7 = PosX + Image.MyWidth;//取当前图形右坐标=起始横坐标+图形有效区域横位置
                        int i4 = MyBeginX;//取当前有效区域左位置
                        if (i7 > i4)//判断当前图形右坐标是否大于当前有效区域左位置
                        {
                            if (PosY < i1)//判断当前图形起始纵坐标是否小于当前有效区域底坐标
                            {
                                int it = PosY + Image.MyHeight;//取当前图形底坐标=起始纵坐标+图形有效区高度
                                int i3 = MyBeginY;//取当前有效区域顶坐标
                                if (it > i3)//判断当前图像底坐标是否大于当前有效区域顶坐标
                                {
                                    #region 取位图显示坐标
                                    // x0..x1 and x2..x3 end up as half-open surface ranges of
                                    // columns and rows, the intersection of the image rectangle
                                    // with the valid rectangle.
                                    int x0;//坐标1
                                    int x1;//坐标2
                                    int x2;//坐标3
                                    int x3;//坐标4

                                    x0 = PosX;//取图形起始横坐标
                                    x1 = i7;//取图形结束横坐标
                                    x2 = PosY;//取图形起始纵坐标
                                    x3 = it;//取图形结束纵坐标

                                    // Clamping example: with a valid column range of 0 to 100 and
                                    // an image 30 wide at PosX -10, x0 becomes 0 and x1 becomes
                                    // 20, so only image columns 10 to 29 are compared.
                                    if (PosX < i4) //判断当前图形起始横坐标是否小于当前有效区域左位置
                                    { x0 = i4; }//如果是则设置为当前有效区域左位置
                                    if (x1 > i2)//判断图形结束横坐标是否大于当前有效区域右位置
                                    { x1 = i2; }//如果是则设置为当前有效区域右位置
                                    if (PosY < i3)//判断图形起始纵坐标是否小于当前有效区域顶位置
                                    { x2 = i3; }//是则设置为当前有效区域顶位置
                                    if (x3 > i1)//判断图形结束纵坐标是否大于当前有效区域底位置
                                    { x3 = i1; }//是则设置为当前有效区域底位置
                                    #endregion

                                    #region 判断是否有差异
                                    // EqualImage receives the unclamped position. Its result is
                                    // used below as the number of records when the buffer is
                                    // sized, so the scan must not find more differing pixels than
                                    // i8.
                                    int i8 = EqualImage(Image, PosX, PosY);//判断图形在当前面中显示是否有差异
                                    if (i8 == 0)//当无差异时 
                                    { return null; }//返回NULL
                                    #endregion

                                    #region 整理内存指针
                                    // Surface and image share one coordinate system through x4 and
                                    // x5: image column = surface column - PosX, and image row =
                                    // surface row - PosY. With PosX = -10, surface column 0 reads
                                    // image column 10.
                                    uint* pp = pMem;//取当前图形点阵内存起始地址
                                    long l1 = MyMemWidth;//取当前图形点阵内存实际宽度
                                    uint* p1 = p;//取图形点阵内存起始地址
                                    long l2 = Image.MyMemWidth;//取图形点阵内存实际宽度
                                    int x4 = -PosX;//取相对显示的左坐标
                                    int x5 = -PosY;//取相对显示的顶坐标
                                    #endregion

                                    EvreRaMemory m_return;//初始化返回值
                                    // The compact 8-byte record is chosen only when both exclusive
                                    // limits are below 32767. Every written x is below MyMaxX and
                                    // every y is below MyMaxY, so the values fit in 16 bits and
                                    // read back unchanged when DrawPixelMemory loads them as
                                    // signed shorts.
                                    if (i2 < 32767 && i1 < 32767)//根据当前有效区域右位置和底位置判断是否可以使用ushort来保存内存
                                    {
                                        #region 根据对比区域ushort来保存内存
                                        // Layout: one type byte, then i8 records, each holding x
                                        // (2 bytes), y (2 bytes) and the image's 32-bit pixel. For
                                        // i8 = 3 that is 3 * 8 + 1 = 25 bytes.
                                        m_return = new EvreRaMemory((i8 * 8) + 1, false);//初始化返回值
                                        byte* pT = (byte*)m_return.pMem;//取对比内存指针
                                        pT[0] = 0;//设置类型为ushort数据
                                        pT += 1;//内存指针后移一位
                                        // The loops visit the clamped rectangle row by row, left
                                        // to right, so records come out in that order.
                                        for (ushort i1x = (ushort)x2; i1x < (ushort)x3; i1x++)//取所需要打印的纵坐标
                                        {
                                            // Row addresses are byte offsets: row index times
                                            // stride in pixels times 4. The surface row is then
                                            // indexed by absolute column i2x, while the image
                                            // column is shifted by x4.
                                            uint* pY1 = (uint*)((i1x * l1 * 4) + (byte*)pp);//取当前面内存显示纵坐标地址
                                            uint* pY2 = (uint*)(((i1x + x5) * l2 * 4) + (byte*)p1);//取图形内存显示纵坐标地址
                                            for (ushort i2x = (ushort)x0; i2x < (ushort)x1; i2x++)//取需要打印的横坐标
                                            {
                                                uint* pX2 = (uint*)((((i2x + x4) * 4) + (byte*)pY2));//取图像内存显示横坐表地址
                                                // Whole 32-bit values are compared, so a pixel that
                                                // differs only in its alpha byte still produces a
                                                // record. The stored color is the image's pixel, not
                                                // the surface's, so replaying the buffer reproduces
                                                // the drawing rather than undoing it.
                                                if (pX2[0] != pY1[i2x])//如果图像内存与界面内存不相同时
                                                {
                                                    ((ushort*)pT)[0] = i2x;//写入横坐标
                                                    ((ushort*)pT)[1] = i1x;//写入纵坐标
                                                    pT += 4;//T指针后移两个像素
                                                    ((uint*)pT)[0] = pX2[0];//写入图形内存到对比内存
                                                    // After a record, pT sits at the start of the next
                                                    // 8-byte slot.
                                                    pT += 4;//对比内存指针后移一个像素
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        #region 根据对比区域int来保存内存
                                        // Wide format, used once either limit reaches 32767: type
                                        // byte 1, then records of two 4-byte ints plus the pixel,
                                        // 12 bytes each. For i8 = 3 the buffer is 37 bytes.
                                        m_return = new EvreRaMemory((i8 * 12) + 1, false);//初始化返回值
                                        byte* pT = (byte*)m_return.pMem;//取对比内存指针
                                        pT[0] = 1;//设置类型为int数据
                                        pT += 1;//内存指针后移一位
                                        // This is the same scan as the 16-bit branch, but with int
                                        // counters, so coordinates of 32767 or more are not cut to
                                        // 16 bits.
                                        for (int i1x = x2; i1x < x3; i1x++)//取所需要打印的纵坐标
                                        {
                                            uint* pY1 = (uint*)((i1x * l1 * 4) + (byte*)pp);//取当前面内存显示纵坐标地址
                                            uint* pY2 = (uint*)(((i1x + x5) * l2 * 4) + (byte*)p1);//取图形内存显示纵坐标地址
                                            for (int i2x = x0; i2x < x1; i2x++)//取需要打印的横坐标
                                            {
                                                uint* pX2 = (uint*)((((i2x + x4) * 4) + (byte*)pY2));//取图像内存显示横坐表地址
                                                if (pX2[0] != pY1[i2x])//如果图像内存与界面内存不相同时
                                                {
                                                    ((int*)pT)[0] = i2x;//写入横坐标
                                                    ((int*)pT)[1] = i1x;//写入纵坐标
                                                    pT += 8;//T指针后移两个像素
                                                    ((uint*)pT)[0] = pX2[0];//写入图形内存到对比内存
                                                    pT += 4;//对比内存指针后移一个像素
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                    // The scans above only read pMem. The surface changes only
                                    // when this result is later passed to DrawPixelMemory.
                                    return m_return;//返回数据
                                }
                            }
                            // Reached when the image lies entirely above or below the valid
                            // rectangle.
                            return null;
                        }
                    }

                    // Reached when the image lies entirely left or right of the valid rectangle.
                    return null;
                }
            }
            // Reached for a null image or an image without pixel memory.
            return null;
        }
        #endregion

        #region 根据对比内存来重绘
        /// <summary>
        /// 根据对比内存来重绘
        /// </summary>
        /// <param name="Memory">差异内容</param>
        public unsafe void DrawPixelMemory(EvreRaMemory Memory)
        {
            // A null memory, a null buffer, or a type byte other than 0 or 1 makes this call do
            // nothing.
            if (Memory != null)
            {
                byte* pT = (byte*)Memory.pMem;
                if (pT != null)
                {
                    byte bType = pT[0];
                    if (bType == 0)
                    {
                        // The size must be exactly one type byte plus whole 8-byte records; any
                        // other size is ignored entirely rather than partly drawn. Example: 25
                        // bytes gives 24 / 8 = 3 records, while 26 bytes fails because 3 * 8 + 1
                        // is 25.
                        long i0 = Memory.MyByteSize;//取内存大小
                        long i1 = i0 - 1;//取有效数据大小
                        if (i0 == ((i1 / 8) * 8) + 1)
                        {
                            // A buffer of exactly 1 byte passes the check with a count of 0, so
                            // nothing is written.
                            int iCount = (int)i1 / 8;//取重绘长度
                            pT += 1;//跳过类型
                            uint* pX1 = pMem;//取当前图形点阵内存起始地址
                            long l1 = MyMemWidth;//取当前图形点阵内存实际宽度                           
                            while (iCount > 0)
                            {
                                // Coordinates are read as signed 16-bit values. Records built by
                                // MakePixelMemory hold values below 32767, which read back the
                                // same.
                                short p1 = ((short*)pT)[0];//横坐标
                                short p2 = ((short*)pT)[1];//纵坐标
                                pT += 4;//跳过坐标
                                // Each record is checked against this surface's current valid
                                // rectangle, not the one in force when the buffer was built. A
                                // record outside it is skipped, but the pointer still moves past
                                // its 4-byte pixel.
                                if (p1 >= MyBeginX && p1 < MyMaxX
                                    && p2 >= MyBeginY && p2 < MyMaxY)
                                {
                                    ((uint*)((((p2 * l1) + p1) * 4) + (byte*)pX1))[0] = ((uint*)pT)[0];//写入数据
                                }
                                pT += 4;//跳过数据
                                iCount--;
                            }
                        }
                    }
                    else if (bType == 1)
                    {
                        // The same validation for the wide format: the size must be 1 plus a
                        // multiple of 12, so 37 bytes yields 3 records and 38 bytes yields none.
                        long i0 = Memory.MyByteSize;//取内存大小
                        long i1 = i0 - 1;//取有效数据大小
                        if (i0 == ((i1 / 12) * 12) + 1)
                        {
                            int iCount = (int)i1 / 12;//取重绘长度
                            pT += 1;//跳过类型
                            uint* pX1 = pMem;//取当前图形点阵内存起始地址
                            long l1 = MyMemWidth;//取当前图形点阵内存实际宽度                           
                            while (iCount > 0)
                            {
                                int p1 = ((int*)pT)[0];//横坐标
                                int p2 = ((int*)pT)[1];//纵坐标
                                pT += 8;//跳过坐标
                                // Same bounds check as the 16-bit branch. The write offset is (y *
                                // stride + x) * 4 bytes, computed in long because the stride is a
                                // long.
                                if (p1 >= MyBeginX && p1 < MyMaxX
                                    && p2 >= MyBeginY && p2 < MyMaxY)
                                {
                                    ((uint*)((((p2 * l1) + p1) * 4) + (byte*)pX1))[0] = ((uint*)pT)[0];//写入数据
                                }
                                pT += 4;//跳过数据
                                iCount--;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 图形绘制
        /// <summary>
        /// 根据是否有效绘制图形处理非透明图形
        /// </summary>
        /// <param name="Enable">是否有效</param>
        /// <param name="X">显示横坐标</param>
        /// <param name="Y">显示纵坐标</param>
        /// <param name="Width">宽度</param>
        /// <param name="Height">高度</param>
        /// <param name="Image">要显示的图像</param>
        /// <param name="PosX">起始横坐标</param>
        /// <param name="PosY">起始纵坐标</param>
        /// <param name="BackColor">禁用背影</param>
        public void DrawImage([MarshalAs(UnmanagedType.U1)]bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY, uint BackColor)
        {
            // When enabled, the image is drawn normally. When disabled, the call goes to the
            // disabled variant together with BackColor, which the enabled path does not use.
            if (Enable)
            {
                DrawImage(X, Y, Width, Height, Image, PosX, PosY);
            }
            else
            {
                DrawImageDisable(X, Y, Width, Height, Image, PosX, PosY, BackColor);
            }
        }
        /// <summary>
        /// 根据是否有效绘制图形处理非透明图形
        /// </summary>
        /// <param name="Enable">是否有效</param>
        /// <param name="X">显示横坐标</param>
        /// <param name="Y">显示纵坐标</param>
        /// <param name="Width">宽度</param>
        /// <param name="Height">高度</param>
        /// <param name="Image">要显示的图像</param>
        /// <param name="PosX">起始横坐标</param>
        /// <param name="PosY">起始纵坐标</param>
        public void DrawImage([MarshalAs(UnmanagedType.U1)]bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
        {
            // Same routing as the overload above, but the disabled variant gets no BackColor.
            if (Enable)
            {
                DrawImage(X, Y, Width, Height, Image, PosX, PosY);
            }
            else
            {
                DrawImageDisable(X, Y, Width, Height, Image, PosX, PosY);
            }
        }

        /// <summary>
        /// 根据是否有效绘制图形处理非透明图形
        /// </summary>
        /// <param name="Enable">是否有效</param>
        /// <param name="Image">要显示的图像</param>
        /// <param name="PosX">起始横坐标</param>
        /// <param name="PosY">起始纵坐标</param>
        /// <param name="BackColor">禁用背影</param>
        public void DrawImage([MarshalAs(UnmanagedType.U1)]bool Enable, EvreRaImage Image, int PosX, int PosY, uint BackColor)
        {
            // Whole-image form: no X/Y/Width/Height window is passed, and BackColor reaches only
            // the disabled path.
            if (Enable)
            {
                DrawImage(Image, PosX, PosY);
            }
            else
            {
                DrawImageDisable(Image, PosX, PosY, BackColor);
            }
        }
        /// <summary>
        /// 根据是否有效绘制图形处理非透明图形
        /// </summary>
        /// <param name="Enable">是否有效</param>
        /// <param name="Image">要显示的图像</param>
        /// <param name="PosX">起始横坐标</param>
        /// <param name="PosY">起始纵坐标</param>
        public void DrawImage([MarshalAs(UnmanagedType.U1)]bool Enable, EvreRaImage Image, int PosX, int PosY)
        {
            // Routes the whole-image draw by Enable, with no extra arguments.
            if (Enable)
            {
                DrawImage(Image, PosX, PosY);
            }
            else
            {
                DrawImageDisable(Image, PosX, PosY);
            }
        }

        /// <summary>
        /// 根据是否可用绘制对比透明图形
        /// </summary>
        /// <param name="Enable">是否可用</param>
        /// <param name="X">需要被显示的横坐标</param>
        /// <param name="Y">需要被显示的纵坐标</param>
        /// <param name="Width">需要被显示的横坐标宽度</param>
        /// <param name="Height">需要被显示的纵坐标高度</param>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public void DrawImageTransparent([MarshalAs(UnmanagedType.U1)]bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
        {
            // The window arguments go unchanged to whichever variant Enable selects.
            if (Enable)
            {
                DrawImageTransparent(X, Y, Width, Height, Image, PosX, PosY);
            }
            else
            {
                DrawImageTransparentDisable(X, Y, Width, Height, Image, PosX, PosY);
            }
        }

        /// <summary>
        /// 根据是否可用绘制对比透明图形
        /// </summary>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public void DrawImageTransparent([MarshalAs(UnmanagedType.U1)]bool Enable, EvreRaImage Image, int PosX, int PosY)
        {
            // Whole-image transparent draw, routed by Enable.
            if (Enable)
            {
                DrawImageTransparent(Image, PosX, PosY);
            }
            else
            {
                DrawImageTransparentDisable(Image, PosX, PosY);
            }
        }

        /// <summary>
        /// 绘制对比透明图形
        /// </summary>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public unsafe void DrawImageTransparent(EvreRaImage Image, int PosX, int PosY)
        {
            // A null image or missing pixel memory draws nothing, and so does an image lying
            // entirely outside the valid rectangle.
            if (Image != null)
            {
                //判断数据是否有效
                uint* p = Image.pMem;
                if (p != null)
                {
                    int i7 = MyMaxX;//取当前有效区域右位置
                    // The right and bottom limits are exclusive, so an image starting exactly at
                    // MyMaxX or MyMaxY draws nothing.
                    if (PosX < i7)//判断当前图形起始横坐标是否小于当前有效区域右位置
                    {
                        int i0 = PosX + Image.MyWidth;//取当前图形右坐标=起始横坐标+图形有效区域横位置
                        int i8 = MyBeginX;//取当前有效区域左位置
                        if (i0 > i8)//判断当前图形右坐标是否大于当前有效区域左位置
                        {
                            int i1 = MyMaxY;//取当前有效区域底位置
                            int i3 = MyBeginY;//取当前有效区顶位置
                            if (PosY < i1)//判断当前图形起始纵坐标是否小于当前有效区域底坐标
                            {
                                int i2 = PosY + Image.MyHeight;//取当前图形底坐标=起始纵坐标+图形有效区高度
                                if (i2 > i3)//判断当前图像底坐标是否大于当前有效区域顶坐标
                                {
                                    int x0 = PosX;//取图形起始横坐标
                                    int x1 = i0;//取图形结束横坐标
                                    int x2 = PosY;//取图形起始纵坐标
                                    int x3 = i2;//取图形结束纵坐标

                                    // Clamping example: with valid rows 0 to 50 and an image 20
                                    // high at PosY 40, x2 stays 40 and x3 becomes 50, so only the
                                    // image's first 10 rows are drawn.
                                    if (PosX < i8) //判断当前图形起始横坐标是否小于当前有效区域左位置
                                    { x0 = i8; }//如果是则设置为当前有效区域左位置
                                    if (x1 > i7)//判断图形结束横坐标是否大于当前有效区域右位置
                                    { x1 = i7; }//如果是则设置为当前有效区域右位置
                                    if (PosY < i3)//判断图形起始纵坐标是否小于当前有效区域顶位置
                                    { x2 = i3; }//是则设置为当前有效区域顶位置
                                    if (x3 > i1)//判断图形结束纵坐标是否大于当前有效区域底位置
                                    { x3 = i1; }//是则设置为当前有效区域底位置

                                    #region 整理内存指针
                                    // l4 is the clamped row width in pixels. If it is zero or
                                    // negative, the inner loop does nothing, because its end
                                    // pointer is then not past its start.
                                    long l4 = x1 - x0;//取每次绘制长度
                                    uint* pp = pMem;//取当前图形点阵内存起始地址
                                    long l1 = MyMemWidth;//取当前图形点阵内存实际宽度
                                    uint* p1 = p;//取图形点阵内存起始地址
                                    long l2 = Image.MyMemWidth;//取图形点阵内存实际宽度
                                    int x4 = -PosX;//取相对显示的左坐标
                                    int x5 = -PosY;//取相对显示的顶坐标
                                    #endregion
                                    for (long i1x = x2; i1x < x3; i1x++)//取所需要打印的纵坐标
                                    {
                                        // pY1 points at surface pixel (x0, row) and pY2 at the
                                        // matching image pixel (x0 - PosX, row - PosY). Both are
                                        // byte offsets of (row * stride + column) * 4 from their
                                        // buffers.
                                        uint* pY1 = (uint*)((((i1x * l1) + x0) * 4) + (byte*)pp);//取当前面内存显示纵坐标地址
                                        uint* pY2 = (uint*)(((((i1x + x5) * l2) + (x0 + x4)) * 4) + (byte*)p1);//取图形内存显示纵坐标地址
                                        uint* pX1 = pY1;//取需要显示横坐标开始地址
                                        // pX1 walks the surface row one pixel at a time, and pX1 -
                                        // pY1 is the pixel index from the row start, reused to
                                        // reach the image pixel.
                                        for (uint* pX2 = (uint*)((l4 * 4) + (byte*)pY1); pX1 < pX2; pX1 += 1)//取需要打印的横坐标
                                        {
                                            // Only pixels whose byte 3 is exactly 255 are copied,
                                            // as whole 32-bit values. Any other value, including
                                            // partial alpha, leaves the surface pixel as it was,
                                            // so no blending happens here.
                                            if (((((pX1 - pY1) * 4) + 3) + (byte*)pY2)[0] == 255)
                                            {
                                                ((uint*)pX1)[0] = ((uint*)((pX1 - pY1) + pY2))[0];//写入图形内存到对比内存                                               
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 绘制对比透明图形
        /// </summary>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public unsafe void DrawImageTransparentColor(EvreRaImage Image, int PosX, int PosY,UInt32 Color)
        {
            // Color-key copy with the same null checks, rejection and clamping as
            // DrawImageTransparent.
            if (Image != null)
            {
                //判断数据是否有效
                uint* p = Image.pMem;
                if (p != null)
                {
                    int i7 = MyMaxX;//取当前有效区域右位置
                    if (PosX < i7)//判断当前图形起始横坐标是否小于当前有效区域右位置
                    {
                        int i0 = PosX + Image.MyWidth;//取当前图形右坐标=起始横坐标+图形有效区域横位置
                        int i8 = MyBeginX;//取当前有效区域左位置
                        if (i0 > i8)//判断当前图形右坐标是否大于当前有效区域左位置
                        {
                            int i1 = MyMaxY;//取当前有效区域底位置
                            int i3 = MyBeginY;//取当前有效区顶位置
                            if (PosY < i1)//判断当前图形起始纵坐标是否小于当前有效区域底坐标
                            {
                                int i2 = PosY + Image.MyHeight;//取当前图形底坐标=起始纵坐标+图形有效区高度
                                if (i2 > i3)//判断当前图像底坐标是否大于当前有效区域顶坐标
                                {
                                    // Clamped ranges are built exactly as in the methods above, so
                                    // the same example holds.
                                    int x0 = PosX;//取图形起始横坐标
                                    int x1 = i0;//取图形结束横坐标
                                    int x2 = PosY;//取图形起始纵坐标
                                    int x3 = i2;//取图形结束纵坐标

                                    if (PosX < i8) //判断当前图形起始横坐标是否小于当前有效区域左位置
                                    { x0 = i8; }//如果是则设置为当前有效区域左位置
                                    if (x1 > i7)//判断图形结束横坐标是否大于当前有效区域右位置
                                    { x1 = i7; }//如果是则设置为当前有效区域右位置
                                    if (PosY < i3)//判断图形起始纵坐标是否小于当前有效区域顶位置
                                    { x2 = i3; }//是则设置为当前有效区域顶位置
                                    if (x3 > i1)//判断图形结束纵坐标是否大于当前有效区域底位置
                                    { x3 = i1; }//是则设置为当前有效区域底位置

                                    #region 整理内存指针
                                    long l4 = x1 - x0;//取每次绘制长度
                                    uint* pp = pMem;//取当前图形点阵内存起始地址
                                    long l1 = MyMemWidth;//取当前图形点阵内存实际宽度
                                    uint* p1 = p;//取图形点阵内存起始地址
                                    long l2 = Image.MyMemWidth;//取图形点阵内存实际宽度
                                    int x4 = -PosX;//取相对显示的左坐标
                                    int x5 = -PosY;//取相对显示的顶坐标
                                    // uColor holds the current image pixel, so the key test and
                                    // the write share one read.
                                    uint uColor;
                                    #endregion
                                    for (long i1x = x2; i1x < x3; i1x++)//取所需要打印的纵坐标
                                    {
                                        uint* pY1 = (uint*)((((i1x * l1) + x0) * 4) + (byte*)pp);//取当前面内存显示纵坐标地址
                                        // The image pointer starts at column x0 - PosX, so a
                                        // left-clipped image begins partway into its row.
                                        uint* pY2 = (uint*)(((((i1x + x5) * l2) + (x0 + x4)) * 4) + (byte*)p1);//取图形内存显示纵坐标地址
                                        uint* pX1 = pY1;//取需要显示横坐标开始地址
                                        for (uint* pX2 = (uint*)((l4 * 4) + (byte*)pY1); pX1 < pX2; pX1 += 1)//取需要打印的横坐标
                                        {
                                            uColor = ((uint*)((pX1 - pY1) + pY2))[0];

                                            // The key compares all 32 bits, alpha byte included. A
                                            // pixel with the key's color bytes but a different
                                            // alpha byte is still copied, and pixels equal to
                                            // Color leave the surface unchanged.
                                            if (uColor != Color)
                                            {
                                                ((int*)pX1)[0] = (int)uColor;//写入图形内存到对比内存                                               
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// 根据是否可用绘制对比透明图形
        /// </summary>
        /// <param name="Enable">是否可用</param>
        /// <param name="X">需要被显示的横坐标</param>
        /// <param name="Y">需要被显示的纵坐标</param>
        /// <param name="Width">需要被显示的横坐标宽度</param>
        /// <param name="Height">需要被显示的纵坐标高度</param>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public void DrawImageAlpha([MarshalAs(UnmanagedType.U1)]bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
        {
            // Windowed alpha draw, routed by Enable.
            if (Enable)
            {
                DrawImageAlpha(X, Y, Width, Height, Image, PosX, PosY);
            }
            else
            {
                DrawImageAlphaDisable(X, Y, Width, Height, Image, PosX, PosY);
            }
        }

        /// <summary>
        /// 根据是否可用绘制对比透明图形
        /// </summary>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public void DrawImageAlpha([MarshalAs(UnmanagedType.U1)]bool Enable, EvreRaImage Image, int PosX, int PosY)
        {
            // Whole-image alpha draw, routed by Enable.
            if (Enable)
            {
                DrawImageAlpha(Image, PosX, PosY);
            }
            else
            {
                DrawImageAlphaDisable(Image, PosX, PosY);
            }
        }

        /// <summary>
        /// 绘制区域透明图形
        /// </summary>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public unsafe void DrawImageAlpha(EvreRaImage Image, int PosX, int PosY)
        {
            // Blends each clamped image pixel over the surface pixel, weighted by the image's
            // alpha byte. Null checks, rejection and clamping match the other draw methods.
            if (Image != null)
            {
                //判断数据是否有效
                UInt32* p = Image.pMem;
                if (p != null)
                {
                    int i7 = MyMaxX;//取当前有效区域右位置
                    if (PosX < i7)//判断当前图形起始横坐标是否小于当前有效区域右位置
                    {
                        int i0 = PosX + Image.MyWidth;//取当前图形右坐标=起始横坐标+图形有效区域横位置
                        int i8 = MyBeginX;//取当前有效区域左位置
                        if (i0 > i8)//判断当前图形右坐标是否大于当前有效区域左位置
                        {
                            int i1 = MyMaxY;//取当前有效区域底位置
                            int i3 = MyBeginY;//取当前有效区顶位置
                            if (PosY < i1)//判断当前图形起始纵坐标是否小于当前有效区域底坐标
                            {
                                int i2 = PosY + Image.MyHeight;//取当前图形底坐标=起始纵坐标+图形有效区高度
                                if (i2 > i3)//判断当前图像底坐标是否大于当前有效区域顶坐标
                                {
                                    int x0 = PosX;//取图形起始横坐标
                                    int x1 = i0;//取图形结束横坐标
                                    int x2 = PosY;//取图形起始纵坐标
                                    int x3 = i2;//取图形结束纵坐标

                                    if (PosX < i8) //判断当前图形起始横坐标是否小于当前有效区域左位置
                                    { x0 = i8; }//如果是则设置为当前有效区域左位置
                                    if (x1 > i7)//判断图形结束横坐标是否大于当前有效区域右位置
                                    { x1 = i7; }//如果是则设置为当前有效区域右位置
                                    if (PosY < i3)//判断图形起始纵坐标是否小于当前有效区域顶位置
                                    { x2 = i3; }//是则设置为当前有效区域顶位置
                                    if (x3 > i1)//判断图形结束纵坐标是否大于当前有效区域底位置
                                    { x3 = i1; }//是则设置为当前有效区域底位置

                                    uint* pp = pMem;//取当前图形点阵内存起始地址
                                    long l1 = MyMemWidth;//取当前图形点阵内存实际宽度
                                    uint* p1 = p;//取图形点阵内存起始地址                                
                                    long l2 = Image.MyMemWidth;//取图形点阵内存实际宽度    
                                    int x4 = -PosX;//取相对显示的左坐标
                                    int x5 = -PosY;//取相对显示的顶坐标
                                    // Unlike the transparent methods, l4 here is the row width in
                                    // bytes, used as a byte offset to form the end pointer pTo.
                                    long l4 = (x1 - x0) * 4; //取每次绘制长度
                                    for (long i1x = x2; i1x < x3; i1x++)//取所需要打印的纵坐标
                                    {
                                        // pY starts at surface pixel (x0, row), and pT at image
                                        // pixel (x0 - PosX, row - PosY).
                                        uint* pY = (uint*)(((i1x * l1 + x0) * 4) + (byte*)pp);//取当前面内存显示纵坐标地址
                                        uint* pT = (uint*)((((i1x + x5) * l2) + (x0 + x4)) * 4 + (byte*)p1);//取当前的图形显示的对应地址
                                        uint* pX = pY;//取纵坐标水平起始地址
                                        // pA points at byte 3 of the current image pixel and is
                                        // stepped as a uint pointer, so each step moves 4 bytes
                                        // and it stays on the alpha byte. pA[-1], pA[-2] and
                                        // pA[-3] are bytes 2, 1 and 0 of the same pixel, and pA
                                        // minus 3 bytes is its start.
                                        uint* pA = (uint*)((byte*)pT + 3);//取Alpha值
                                        byte* pTo = (byte*)pX + l4;
                                        while (pX < pTo)
                                        {
                                            byte bA = ((byte*)pA)[0];
                                            // Alpha 255 copies the whole image pixel, alpha byte
                                            // included. Alpha 0 leaves the surface pixel
                                            // unchanged. Anything in between blends, with the
                                            // formula chosen by the surface pixel's own alpha.
                                            if (bA == 255)
                                            {
                                                ((uint*)pX)[0] = ((uint*)((byte*)pA - 3))[0];
                                            }
                                            else if (bA != 0)
                                            {
                                                // bA1 is the surface pixel's alpha before this pixel
                                                // is blended.
                                                byte bA1 = ((byte*)pX)[3];
                                                // Opaque destination: each color byte becomes (src *
                                                // a + dst * (255 - a)) / 255, truncated, and the
                                                // alpha byte stays 255. Example: a = 128, source 200
                                                // and destination 100 give (25600 + 12700) / 255 =
                                                // 150.
                                                if (bA1 == 255)
                                                {
                                                    uint uA = (uint)bA;
                                                    uint uA1 = (uint)255 - uA;
                                                    ((byte*)pX)[2] = (byte)(((((byte*)pA)[-1] * uA + ((byte*)pX)[2] * uA1)) / 255);
                                                    ((byte*)pX)[1] = (byte)(((((byte*)pA)[-2] * uA + ((byte*)pX)[1] * uA1)) / 255);
                                                    ((byte*)pX)[0] = (byte)(((((byte*)pA)[-3] * uA + ((byte*)pX)[0] * uA1)) / 255);
                                                }
                                                else
                                                {
                                                    // Translucent destination: the new alpha is bA1 - bA
                                                    // * bA1 / 255 + bA with truncated division. Each
                                                    // color is a weighted average, with weight bA * 255
                                                    // for the source and bA1 * (255 - bA) for the
                                                    // destination. Example: bA = 100 over bA1 = 200
                                                    // gives 200 - 78 + 100 = 222.
                                                    uint bA11 = (uint)bA;
                                                    uint uA = bA11;
                                                    // uA is bA * bA1, reused for the alpha result and
                                                    // for the destination weight.
                                                    uA *= (uint)bA1;
                                                    ((byte*)pX)[3] = (byte)((uint)bA1 - ((uint)uA / (uint)255) + (uint)bA);
                                                    bA11 *= (uint)255;
                                                    // uA1 = bA1 * 255 - bA * bA1 = bA1 * (255 - bA),
                                                    // which is never negative because bA is at most 255.
                                                    // Example: bA = 128 over bA1 = 0 makes uA1 zero, so
                                                    // every color byte becomes the source byte and the
                                                    // alpha becomes 128.
                                                    uint uA1 = (uint)((uint)bA1 * (uint)255) - uA;
                                                    // bA11, the sum of both weights, is at least bA *
                                                    // 255 and never zero here, because bA is not 0. The
                                                    // weighted sums stay below 2^32, since each term is
                                                    // at most 255 * 255 * 255.
                                                    bA11 = (uint)(uA1 + bA11);
                                                    ((byte*)pX)[2] = (byte)((((uint)((byte*)pA)[-1] * (uint)bA * (uint)255 + (uint)((byte*)pX)[2] * (uint)uA1) / (uint)bA11));
                                                    ((byte*)pX)[1] = (byte)((((uint)((byte*)pA)[-2] * (uint)bA * (uint)255 + (uint)((byte*)pX)[1] * (uint)uA1) / (uint)bA11));
                                                    ((byte*)pX)[0] = (byte)((((uint)((byte*)pA)[-3] * (uint)bA * (uint)255 + (uint)((byte*)pX)[0] * (uint)uA1) / (uint)bA11));
                                                }
                                            }
                                            // The surface pointer and the alpha pointer advance
                                            // together, one pixel each.
                                            pX += 1;
                                            pA += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// 绘制区域透明图形
        /// </summary>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public unsafe void DrawImageAlphaTransparentColor(EvreRaImage Image,EvreRaImage BackImage, int PosX, int PosY,UInt32 Color)
        {
            // Both images must be present and have pixel memory, and their width and height must
            // match; otherwise nothing is drawn. BackImage supplies the pixel wherever Image holds
            // exactly Color.
            if (Image != null && BackImage!=null)
            {
                //判断数据是否有效
                UInt32* p = Image.pMem;
                UInt32* p2 = BackImage.pMem;
                if (p != null && p2!=null)
                {
                    // Sizes must match because both images are addressed with the same row and
                    // column offsets from PosX and PosY, each through its own stride.
                    int iOX = Image.MyWidth;
                    if (iOX == BackImage.MyWidth)
                    {
                        int iOY = Image.MyHeight;
                        if (iOY == BackImage.MyHeight)
                        {
                            int i7 = MyMaxX;//取当前有效区域右位置
                            if (PosX < i7)//判断当前图形起始横坐标是否小于当前有效区域右位置
                            {
                                int i0 = PosX + iOX;//取当前图形右坐标=起始横坐标+图形有效区域横位置
                                int i8 = MyBeginX;//取当前有效区域左位置
                                if (i0 > i8)//判断当前图形右坐标是否大于当前有效区域左位置
                                {
                                    int i1 = MyMaxY;//取当前有效区域底位置
                                    int i3 = MyBeginY;//取当前有效区顶位置
                                    if (PosY < i1)//判断当前图形起始纵坐标是否小于当前有效区域底坐标
                                    {
                                        int i2 = PosY + iOY;//取当前图形底坐标=起始纵坐标+图形有效区高度
                                        if (i2 > i3)//判断当前图像底坐标是否大于当前有效区域顶坐标
                                        {
                                            // Clamping is done as in the other methods, using
                                            // Image's width and height, which equal BackImage's.
                                            int x0 = PosX;//取图形起始横坐标
                                            int x1 = i0;//取图形结束横坐标
                                            int x2 = PosY;//取图形起始纵坐标
                                            int x3 = i2;//取图形结束纵坐标

                                            if (PosX < i8) //判断当前图形起始横坐标是否小于当前有效区域左位置
                                            { x0 = i8; }//如果是则设置为当前有效区域左位置
                                            if (x1 > i7)//判断图形结束横坐标是否大于当前有效区域右位置
                                            { x1 = i7; }//如果是则设置为当前有效区域右位置
                                            if (PosY < i3)//判断图形起始纵坐标是否小于当前有效区域顶位置
                                            { x2 = i3; }//是则设置为当前有效区域顶位置
                                            if (x3 > i1)//判断图形结束纵坐标是否大于当前有效区域底位置
                                            { x3 = i1; }//是则设置为当前有效区域底位置

                                            uint* pp = pMem;//取当前图形点阵内存起始地址
                                            long l1 = MyMemWidth;//取当前图形点阵内存实际宽度
                                            uint* p1 = p;//取图形点阵内存起始地址                                
                                            long l2 = Image.MyMemWidth;//取图形点阵内存实际宽度    
                                            long l3 = BackImage.MyMemWidth;//取背景图形点阵内存实际宽度
                                            int x4 = -PosX;//取相对显示的左坐标
                                            int x5 = -PosY;//取相对显示的顶坐标
                                            // l4 is the clamped row width in bytes and sets where
                                            // the loop over pX stops.
                                            long l4 = (x1 - x0) * 4; //取每次绘制长度
                                            for (long i1x = x2; i1x < x3; i1x++)//取所需要打印的纵坐标
                                            {
                                                uint* pY = (uint*)(((i1x * l1 + x0) * 4) + (byte*)pp);//取当前面内存显示纵坐标地址
                                                uint* pT = (uint*)((((i1x + x5) * l2) + (x0 + x4)) * 4 + (byte*)p1);//取当前的图形显示的对应地址
                                                // pT2 walks BackImage with its own stride l3, but at
                                                // the same clamped column and row as pT.
                                                uint* pT2 = (uint*)((((i1x + x5) * l3) + (x0 + x4)) * 4 + (byte*)p2);//取当前的图形显示的对应地址
                                                uint* pX = pY;//取纵坐标水平起始地址
                                                uint* pA = (uint*)((byte*)pT + 3);//取Alpha值
                                                // pA2 sits on byte 3 of the BackImage pixel, as pA
                                                // does for Image.
                                                uint* pA2 = (uint*)((byte*)pT2 + 3);//取Alpha值
                                                byte* p3 = (byte*)pX + l4;        
                                                while (pX < p3)
                                                {
                                                    // The key test reads the full 32-bit Image pixel, at
                                                    // pA minus 3 bytes, and compares it with Color. On a
                                                    // match the BackImage pixel is blended, otherwise
                                                    // the Image pixel is, using the rule of
                                                    // DrawImageAlpha: copy at alpha 255, skip at 0,
                                                    // blend in between.
                                                    if (((uint*)((byte*)pA - 3))[0] == Color)
                                                    {
                                                        // The alpha used on a match is BackImage's, so a
                                                        // fully transparent BackImage pixel leaves the
                                                        // surface unchanged even where Image holds the key.
                                                        byte bA = ((byte*)pA2)[0];
                                                        if (bA == 255)
                                                        {
                                                            ((int*)pX)[0] = ((int*)((byte*)pA2 - 3))[0];
                                                        }
                                                        else if (bA != 0)
                                                        {
                                                            // Blends the BackImage pixel over an opaque
                                                            // destination with the same truncated formula as
                                                            // DrawImageAlpha.
                                                            byte bA1 = ((byte*)pX)[3];
                                                            if (bA1 == 255)
                                                            {
                                                                uint uA = (uint)bA;
                                                                uint uA1 = (uint)255 - uA;
                                                                ((byte*)pX)[2] = (byte)(((((byte*)pA2)[-1] * uA + ((byte*)pX)[2] * uA1)) / 255);
                                                                ((byte*)pX)[1] = (byte)(((((byte*)pA2)[-2] * uA + ((byte*)pX)[1] * uA1)) / 255);
                                                                ((byte*)pX)[0] = (byte)(((((byte*)pA2)[-3] * uA + ((byte*)pX)[0] * uA1)) / 255);
                                                            }
                                                            else
                                                            {
                                                                // Translucent destination: the same alpha and
                                                                // weighted colors as DrawImageAlpha, with the
                                                                // BackImage pixel as the source.
                                                                uint bA11 = (uint)bA;
                                                                uint uA = bA11;
                                                                uA *= (uint)bA1;
                                                                ((byte*)pX)[3] = (byte)((uint)bA1 - ((uint)uA / (uint)255) + (uint)bA);
                                                                bA11 *= (uint)255;
                                                                uint uA1 = (uint)((uint)bA1 * (uint)255) - uA;
                                                                bA11 = (uint)(uA1 + bA11);
                                                                ((byte*)pX)[2] = (byte)((((uint)((byte*)pA2)[-1] * (uint)bA * (uint)255 + (uint)((byte*)pX)[2] * (uint)uA1) / (uint)bA11));
                                                                ((byte*)pX)[1] = (byte)((((uint)((byte*)pA2)[-2] * (uint)bA * (uint)255 + (uint)((byte*)pX)[1] * (uint)uA1) / (uint)bA11));
                                                                ((byte*)pX)[0] = (byte)((((uint)((byte*)pA2)[-3] * (uint)bA * (uint)255 + (uint)((byte*)pX)[0] * (uint)uA1) / (uint)bA11));
                                                            }
                                                        }                                                        
                                                    }
                                                    else
                                                    {
                                                        // Pixels that do not match the key take the Image
                                                        // pixel through the same three-way rule.
                                                        byte bA = ((byte*)pA)[0];
                                                        if (bA == 255)
                                                        {
                                                            ((int*)pX)[0] = ((int*)((byte*)pA - 3))[0];
                                                        }
                                                        else if (bA != 0)
                                                        {
                                                            // bA1 again selects between the opaque-destination
                                                            // and translucent-destination formulas.
                                                            byte bA1 = ((byte*)pX)[3];
                                                            if (bA1 == 255)
                                                            {
                                                                uint uA = (uint)bA;
                                                                uint uA1 = (uint)255 - uA;
                                                                ((byte*)pX)[2] = (byte)(((((byte*)pA)[-1] * uA + ((byte*)pX)[2] * uA1)) / 255);
                                                                ((byte*)pX)[1] = (byte)(((((byte*)pA)[-2] * uA + ((byte*)pX)[1] * uA1)) / 255);
                                                                ((byte*)pX)[0] = (byte)(((((byte*)pA)[-3] * uA + ((byte*)pX)[0] * uA1)) / 255);
                                                            }
                                                            else
                                                            {
                                                                // Same arithmetic as the translucent branch of
                                                                // DrawImageAlpha, so bA11 is never zero here either.
                                                                uint bA11 = (uint)bA;
                                                                uint uA = bA11;
                                                                uA *= (uint)bA1;
                                                                ((byte*)pX)[3] = (byte)((uint)bA1 - ((uint)uA / (uint)255) + (uint)bA);
                                                                bA11 *= (uint)255;
                                                                uint uA1 = (uint)((uint)bA1 * (uint)255) - uA;
                                                                bA11 = (uint)(uA1 + bA11);
                                                                ((byte*)pX)[2] = (byte)((((uint)((byte*)pA)[-1] * (uint)bA * (uint)255 + (uint)((byte*)pX)[2] * (uint)uA1) / (uint)bA11));
                                                                ((byte*)pX)[1] = (byte)((((uint)((byte*)pA)[-2] * (uint)bA * (uint)255 + (uint)((byte*)pX)[1] * (uint)uA1) / (uint)bA11));
                                                                ((byte*)pX)[0] = (byte)((((uint)((byte*)pA)[-3] * (uint)bA * (uint)255 + (uint)((byte*)pX)[0] * (uint)uA1) / (uint)bA11));
                                                            }
                                                        }
                                                    }   
                                                    // All three pointers advance together. pA and pA2
                                                    // are uint pointers, so each step is 4 bytes and
                                                    // keeps them on the alpha byte.
                                                    pX += 1;
                                                    pA += 1;
                                                    pA2 += 1;
                                               }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// 绘制区域透明图形
        /// </summary>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public unsafe void DrawImageAlphaBackColor(EvreRaImage Image, int PosX, int PosY,EvreRaAlphaBackColor AlphaColor)
        {
            // AlphaColor and its memory must be non-null, as well as the image. The four tables it
            // exposes take the place of the per-pixel arithmetic used by DrawImageAlpha.
            if (Image != null && AlphaColor!=null && AlphaColor.pMem!=null)
            {
                //判断数据是否有效
                UInt32* p = Image.pMem;
                if (p != null)
                {
                    int i7 = MyMaxX;//取当前有效区域右位置
                    if (PosX < i7)//判断当前图形起始横坐标是否小于当前有效区域右位置
                    {
                        int i0 = PosX + Image.MyWidth;//取当前图形右坐标=起始横坐标+图形有效区域横位置
                        int i8 = MyBeginX;//取当前有效区域左位置
                        if (i0 > i8)//判断当前图形右坐标是否大于当前有效区域左位置
                        {
                            int i1 = MyMaxY;//取当前有效区域底位置
                            int i3 = MyBeginY;//取当前有效区顶位置
                            if (PosY < i1)//判断当前图形起始纵坐标是否小于当前有效区域底坐标
                            {
                                int i2 = PosY + Image.MyHeight;//取当前图形底坐标=起始纵坐标+图形有效区高度
                                if (i2 > i3)//判断当前图像底坐标是否大于当前有效区域顶坐标
                                {
                                    // Clamping is done as in the other draw methods.
                                    int x0 = PosX;//取图形起始横坐标
                                    int x1 = i0;//取图形结束横坐标
                                    int x2 = PosY;//取图形起始纵坐标
                                    int x3 = i2;//取图形结束纵坐标

                                    if (PosX < i8) //判断当前图形起始横坐标是否小于当前有效区域左位置
                                    { x0 = i8; }//如果是则设置为当前有效区域左位置
                                    if (x1 > i7)//判断图形结束横坐标是否大于当前有效区域右位置
                                    { x1 = i7; }//如果是则设置为当前有效区域右位置
                                    if (PosY < i3)//判断图形起始纵坐标是否小于当前有效区域顶位置
                                    { x2 = i3; }//是则设置为当前有效区域顶位置
                                    if (x3 > i1)//判断图形结束纵坐标是否大于当前有效区域底位置
                                    { x3 = i1; }//是则设置为当前有效区域底位置

                                    #region 处理背影颜色数据
                                    // Tables are indexed as alpha * 256 + value, so each must hold
                                    // at least 65536 bytes; the largest index used is 255 * 256 +
                                    // 255 = 65535.
                                    byte* p5 = AlphaColor.pAlpha;//预先合成透明处理
                                    byte* p6 = AlphaColor.pRed;//预先合成透明处理
                                    byte* p7 = AlphaColor.pGreen;//预先合成透明处理
                                    byte* p8 = AlphaColor.pBlue;//预先合成透明处理
                                    #endregion

                                    uint* pp = pMem;//取当前图形点阵内存起始地址
                                    long l1 = MyMemWidth;//取当前图形点阵内存实际宽度
                                    uint* p1 = p;//取图形点阵内存起始地址                                
                                    long l2 = Image.MyMemWidth;//取图形点阵内存实际宽度    
                                    int x4 = -PosX;//取相对显示的左坐标
                                    int x5 = -PosY;//取相对显示的顶坐标
                                    // l4 is a byte count, added to the image row start to give the
                                    // loop's end p3.
                                    long l4 = (x1 - x0) * 4; //取每次绘制长度
                                    for (long i1x = x2; i1x < x3; i1x++)//取所需要打印的纵坐标
                                    {
                                        uint* pY = (uint*)(((i1x * l1 + x0) * 4) + (byte*)pp);//取当前面内存显示纵坐标地址
                                        // pT starts at image pixel (x0 - PosX, row - PosY), and pX
                                        // at surface pixel (x0, row).
                                        uint* pT = (uint*)((((i1x + x5) * l2) + (x0 + x4)) * 4 + (byte*)p1);//取当前的图形显示的对应地址
                                        uint* pX = pY;//取纵坐标水平起始地址
                                        // The row end p3 is measured along the image row, so pT
                                        // drives the loop while pX follows.
                                        uint* p3 = (uint*)(l4 + (byte*)pT);
                                        while (pT < p3)
                                        {
                                            // Alpha 255 copies the image pixel and alpha 0 skips
                                            // it. Partial alpha takes every output byte from the
                                            // tables.
                                            byte bA = ((byte*)pT)[3];
                                            if (bA == 255)
                                            {
                                                ((int*)pX)[0] = ((int*)pT)[0];
                                            }
                                            else if (bA != 0)
                                            {
                                                // bA1 re-reads the same byte as bA. The old surface
                                                // bytes are not read in this branch, so the result
                                                // depends only on the source pixel and the tables,
                                                // and the alpha byte comes from pAlpha at alpha *
                                                // 256 + alpha.
                                                byte bA1 = ((byte*)pT)[3];
                                                // uA = alpha * 256 selects one 256-entry row of each
                                                // table, and the channel value picks the entry.
                                                // Example: alpha 128 and channel value 200 read
                                                // index 128 * 256 + 200 = 32968.
                                                uint uA = (uint)(bA1 * 256); //取对应的Alpha
                                                ((byte*)pX)[3] = ((byte*)(bA + uA + (byte*)p5))[0];
                                                ((byte*)pX)[2] = ((byte*)(((byte*)pT)[2] + uA + (byte*)p6))[0];
                                                ((byte*)pX)[1] = ((byte*)(((byte*)pT)[1] + uA + (byte*)p7))[0];
                                                ((byte*)pX)[0] = ((byte*)(((byte*)pT)[0] + uA + (byte*)p8))[0];
                                            }
                                            // pT and pX advance together, one pixel each.
                                            pT += 1;
                                            pX += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// 绘制区域透明图形
        /// </summary>
        /// <param name="Image">图形</param>
        /// <param name="PosX">图形的起始水平坐标</param>
        /// <param name="PosY">图形的起始垂直坐标</param>
        public unsafe void DrawImageMask(EvreRaImage Image, int PosX, int PosY)
        {
            // Works only on alpha bytes: where the clamped image's byte 3 is 0, the surface's byte
            // 3 is set to 0. Other image values, and all color bytes, leave the surface as it was.
            if (Image != null)
            {
                //判断数据是否有效
                uint* p = Image.pMem;
                if (p != null)
                {
                    int i7 = MyMaxX;//取当前有效区域右位置
                    if (PosX < i7)//判断当前图形起始横坐标是否小于当前有效区域右位置
                    {
                        int i0 = PosX + Image.MyWidth;//取当前图形右坐标=起始横坐标+图形有效区域横位置
                        int i8 = MyBeginX;//取当前有效区域左位置
                        if (i0 > i8)//判断当前图形右坐标是否大于当前有效区域左位置
                        {
                            int i1 = MyMaxY;//取当前有效区域底位置
                            int i3 = MyBeginY;//取当前有效区顶位置
                            if (PosY < i1)//判断当前图形起始纵坐标是否小于当前有效区域底坐标
                            {
                                int i2 = PosY + Image.MyHeight;//取当前图形底坐标=起始纵坐标+图形有效区高度
                                if (i2 > i3)//判断当前图像底坐标是否大于当前有效区域顶坐标
                                {
                                    // Clamping is done as in the other draw methods, so only
                                    // surface pixels inside the valid rectangle are touched.
                                    int x0 = PosX;//取图形起始横坐标
                                    int x1 = i0;//取图形结束横坐标
                                    int x2 = PosY;//取图形起始纵坐标
                                    int x3 = i2;//取图形结束纵坐标

                                    if (PosX < i8) //判断当前图形起始横坐标是否小于当前有效区域左位置
                                    { x0 = i8; }//如果是则设置为当前有效区域左位置
                                    if (x1 > i7)//判断图形结束横坐标是否大于当前有效区域右位置
                                    { x1 = i7; }//如果是则设置为当前有效区域右位置
                                    if (PosY < i3)//判断图形起始纵坐标是否小于当前有效区域顶位置
                                    { x2 = i3; }//是则设置为当前有效区域顶位置
                                    if (x3 > i1)//判断图形结束纵坐标是否大于当前有效区域底位置
                                    { x3 = i1; }//是则设置为当前有效区域底位置

                                    uint* pp = pMem;//取当前图形点阵内存起始地址
                                    long l1 = MyMemWidth;//取当前图形点阵内存实际宽度
                                    uint* p1 = p;//取图形点阵内存起始地址                                
                                    long l2 = Image.MyMemWidth;//取图形点阵内存实际宽度    
                                    int x4 = -PosX;//取相对显示的左坐标
                                    int x5 = -PosY;//取相对显示的顶坐标
                                    // l4 is the clamped row width in bytes.
                                    long l4 = (x1 - x0) * 4; //取每次绘制长度
                                    for (long i1x = x2; i1x < x3; i1x++)//取所需要打印的纵坐标
                                    {
                                        // Both row pointers start 3 bytes into their first pixel,
                                        // on the alpha byte, and are then stepped by 4 bytes so
                                        // they stay on it.
                                        uint* pY = (uint*)(((i1x * l1 + x0) * 4 + 3) + (byte*)pp);//取当前面内存显示纵坐标地址
                                        uint* pT = (uint*)((((i1x + x5) * l2) + (x0 + x4)) * 4 + 3 + (byte*)p1);//取当前的图形显示的对应地址
                                        byte* pX = (byte*)pY;//取纵坐标水平起始地址
                                        // pTo is l4 bytes past the first alpha byte, so the loop
                                        // visits exactly x1 - x0 pixels.
                                        byte* pTo = (byte*)(l4 + (byte*)pY);//取纵坐标水平结束地址
                                        while (pX < pTo)
                                        {
                                            // Only an image alpha of exactly 0 has an effect.
                                            // Nonzero image alpha never raises the surface alpha,
                                            // so this method can only lower alpha bytes to zero.
                                            if (((byte*)pT)[0] == 0)
                                            {
                                                ((sbyte*)pX)[0] = 0;
                                            }
                                            // Stepping pX by 4 moves it to the alpha byte of the
                                            // next surface pixel.
                                            pX += 4;
                                            // pT is a uint pointer, so it is stepped through a
                                            // byte cast to move exactly 4 bytes, keeping it on the
                                            // next image pixel's alpha byte.
                                            pT = (uint*)(((byte*)pT) + 4);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        #endregion 图形绘制
    }
}
