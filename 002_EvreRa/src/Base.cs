/*
 * Defines the library's small geometry value types: double-based rectangle, point, size and
 * padding structs, an index/count pair, a raw pixel-memory clip descriptor, and the integer
 * TDClipRectangle class. TDClipRectangle intersects a drawing area with a clip area when it is
 * constructed. It stores both the clipped region and the offsets inside the drawing area that fall
 * inside the clip. Its GetRect methods derive new rectangles that stay clipped to the current clip
 * region, so nested drawing areas keep narrowing the same clip. The value structs only store
 * numbers and do no validation.
 */
using System;

namespace EvreRa
{
    /// <summary>
    /// 表示矩形
    /// </summary>
    [Serializable]
    public struct RectangleD
    {
        /// <summary>
        /// Only the corner and the size are stored, and Right and Bottom are computed from them.
        /// Setting Right keeps X and changes the width, so X=10 followed by Right=50 gives
        /// Width=40. Setting Left or X moves the whole rectangle because the width stays the same.
        /// Nothing keeps Width or Height non-negative, so setting Right below X gives a negative
        /// width.
        /// </summary>
        private double MyX;
        private double MyY;
        private double MyWidth;
        private double MyHeight;

        /// <summary>
        /// 获取左上角X坐标
        /// </summary>
        public double X
        {
            get { return MyX; }
            set { MyX = value; }
        }
        /// <summary>
        /// 获取左上角Y坐标
        /// </summary>
        public double Y
        {
            get { return MyY; }
            set { MyY = value; }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get { return MyWidth; }
            set { MyWidth = value; }
        }
        /// <summary>
        /// 长度
        /// </summary>
        public double Height
        {
            get { return MyHeight; }
            set { MyHeight = value; }
        }

        /// <summary>
        /// 左X
        /// </summary>
        public double Left { get { return MyX; } set { MyX = value; } }
        /// <summary>
        /// 上Y
        /// </summary>
        public double Top { get { return MyY; } set { MyY = value; } }
        /// <summary>
        /// 右X (X+Width)
        /// </summary>
        public double Right { get { return MyWidth + MyX; } set { MyWidth = value - MyX; } }
        /// <summary>
        /// 底Y (Y+Height)
        /// </summary>
        public double Bottom { get { return MyHeight + MyY; } set { MyHeight = value - MyY; } }

        /// <summary>
        /// 构造RectangleD结构的新实例
        /// </summary>
        /// <param name="X">左上角X坐标</param>
        /// <param name="Y">左上角Y坐标</param>
        /// <param name="Width">宽度</param>
        /// <param name="Height">长度</param>
        public RectangleD(double X, double Y, double Width, double Height)
        {
            // Values are copied as given, with no check for negative sizes.
            MyX = X; MyY = Y;
            MyWidth = Width; MyHeight = Height;
        }

        /// <summary>
        ///  将 RectangleD 转换为可读的字符串。
        /// </summary>
        /// <returns>表示此 RectangleD 的 String。</returns>
        public override string ToString()
        {
            // Concatenating a double formats it with the current culture, so the decimal separator
            // in this text depends on the thread culture.
            return "{X=" + MyX + " Y=" + MyY + " Width=" + MyWidth + " Height=" + MyHeight + "}";
        }
    }

    /// <summary>
    /// 表示坐标点
    /// </summary>
    [Serializable]
    public struct PointD
    {
        private double MyX;
        private double MyY;

        /// <summary>
        /// 获取点的X坐标
        /// </summary>
        public double X
        {
            get { return MyX; }
            set { MyX = value; }
        }
        /// <summary>
        /// 获取点的Y坐标
        /// </summary>
        public double Y
        {
            get { return MyY; }
            set { MyY = value; }
        }

        /// <summary>
        /// 构造PointD结构的新实例
        /// </summary>
        /// <param name="X">X坐标</param>
        /// <param name="Y">Y坐标</param>
        public PointD(double X, double Y)
        {
            MyX = X; MyY = Y;
        }

        /// <summary>
        ///  将 PointD 转换为可读的字符串。
        /// </summary>
        /// <returns>表示此 PointD 的 String。</returns>
        public override string ToString()
        {
            // Uses the same culture-dependent number formatting as RectangleD.ToString.
            return "{X=" + MyX + " Y=" + MyY + "}";
        }
    }

    /// <summary>
    /// 表示大小
    /// </summary>
    [Serializable]
    public struct SizeD
    {
        private double MyWidth;
        private double MyHeight;

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get { return MyWidth; }
            set { MyWidth = value; }
        }
        /// <summary>
        /// 长度
        /// </summary>
        public double Height
        {
            get { return MyHeight; }
            set { MyHeight = value; }
        }

        /// <summary>
        /// 构造SizeD结构的新实例
        /// </summary>
        /// <param name="Width">宽度</param>
        /// <param name="Height">长度</param>
        public SizeD(double Width, double Height)
        {
            // Values are stored as given, and negative sizes are not rejected.
            MyWidth = Width; MyHeight = Height;
        }

        /// <summary>
        ///  将 SizeD 转换为可读的字符串。
        /// </summary>
        /// <returns>表示此 SizeD 的 String。</returns>
        public override string ToString()
        {
            return "{Width=" + MyWidth + " Height=" + MyHeight + "}";
        }
    }

    /// <summary>
    /// 定义具有用于边距四个浮点数的 structure，这些浮点数表示矩形框的四个边。
    /// </summary>
    [Serializable]
    public struct PaddingD
    {
        /// <summary>
        /// Each field is the thickness of one side, and no sign check is made on any of them.
        /// </summary>
        private double MyLeft;
        private double MyRight;
        private double MyTop;
        private double MyBottom;

        /// <summary>
        /// 左边的边距宽度
        /// </summary>
        public double Left
        {
            get { return MyLeft; }
            set { MyLeft = value; }
        }
        /// <summary>
        /// 顶部的边距宽度
        /// </summary>
        public double Top
        {
            get { return MyTop; }
            set { MyTop = value; }
        }
        /// <summary>
        /// 右边的边距宽度
        /// </summary>
        public double Right
        {
            get { return MyRight; }
            set { MyRight = value; }
        }
        /// <summary>
        /// 底部的边距宽度
        /// </summary>
        public double Bottom
        {
            get { return MyBottom; }
            set { MyBottom = value; }
        }

        /// <summary>
        /// 获取左右边距的和
        /// </summary>
        public double Horizontal
        {
            // Total horizontal space the padding takes up; for example, Left=2 and Right=3 give 5.
            get { return MyRight + MyLeft; }
        }
        /// <summary>
        /// 获取顶部和底部边距的和
        /// </summary>
        public double Vertical
        {
            // Total vertical space the padding takes up; for example, Top=4 and Bottom=1 give 5.
            get { return MyBottom + MyTop; }
        }

        /// <summary>
        /// 构造PaddingD结构的新实例
        /// </summary>
        /// <param name="Left">左边距厚度</param>
        /// <param name="Top">上边距厚度</param>
        /// <param name="Right">右边距厚度</param>
        /// <param name="Bottom">下边距厚度</param>
        public PaddingD(double Left, double Top, double Right, double Bottom)
        {
            MyLeft = Left;
            MyTop = Top;
            MyRight = Right;
            MyBottom = Bottom;
        }
        /// <summary>
        /// 构造PaddingD结构的新实例
        /// </summary>
        /// <param name="Value">厚度</param>
        public PaddingD(double Value)
        {
            // Uniform padding, with the same thickness applied to all four sides.
            MyLeft = Value;
            MyTop = Value;
            MyRight = Value;
            MyBottom = Value;
        }

        /// <summary>
        ///  将 PaddingD 转换为可读的字符串。
        /// </summary>
        /// <returns>表示此 PaddingD 的 String。</returns>
        public override string ToString()
        {
            return "{Left=" + MyLeft + " Top=" + MyTop + " Right=" + MyRight + " Bottom=" + MyBottom + "}";
        }
    }

    /// <summary>
    /// 表示剪切矩形
    /// </summary>
    [Serializable]
    public unsafe struct EvreRaClip
    {
        /// <summary>
        /// Start of the pixel memory, addressed as 32-bit units. The struct only stores this
        /// address, and nothing here allocates or frees it.
        /// </summary>
        internal unsafe uint* pMem;
        /// <summary>
        /// Length of one row of memory, used as the stride between rows.
        /// </summary>
        internal long MyMemWidth;
        /// <summary>
        /// Bounds of the region inside the memory. Width and Height are computed as Xe-Xb and
        /// Ye-Yb.
        /// </summary>
        internal int MyXb;
        internal int MyXe;
        internal int MyYb;
        internal int MyYe;

        /// <summary>
        /// 获取是否为空
        /// </summary>
        public bool IsEmpty
        {
            // Only the pointer is tested, so a clip with non-null memory and zero-size bounds
            // still reports not empty.
            get { return (UIntPtr)pMem == (UIntPtr)0; }
        }
        /// <summary>
        /// 获取内存
        /// </summary>
        public IntPtr Memory
        {
            // Hands back the same address that was stored, wrapped as an IntPtr.
            get { return new IntPtr(pMem); }
        }
        /// <summary>
        /// 获取一行内存的宽度，单位字节。
        /// </summary>
        public long MemoryWidth
        {
            get { return MyMemWidth; }
        }
        /// <summary>
        /// 获取剪切区域中 X 轴最前面的坐标
        /// </summary>
        public int Xb
        {
            get { return MyXb; }
        }
        /// <summary>
        /// 获取剪切区域中 X 轴最后面的坐标
        /// </summary>
        public int Xe
        {
            get { return MyXe; }
        }
        /// <summary>
        /// 获取剪切区域中 Y 轴最前面的坐标
        /// </summary>
        public int Yb
        {
            get { return MyYb; }
        }
        /// <summary>
        /// 获取剪切区域中 Y 轴最后面的坐标
        /// </summary>
        public int Ye
        {
            get { return MyYe; }
        }

        /// <summary>
        /// 获取宽度
        /// </summary>
        public int Width
        {
            // For example, Xb=10 and Xe=30 give 20. There is no check that Xe is at least Xb, so
            // the result can be negative.
            get { return (MyXe - MyXb); }
        }
        /// <summary>
        /// 获取高度
        /// </summary>
        public int Height
        {
            get { return (MyYe - MyYb); }
        }

        /// <summary>
        /// 构造TDDrawClip结构的新实例
        /// </summary>
        /// <param name="Mem">内存</param>
        /// <param name="MemWidth">每行内存的长度，单位字节（实际上是像素）</param>
        /// <param name="Xb">X轴最前面的坐标</param>
        /// <param name="Xe">X轴最后面的坐标</param>
        /// <param name="Yb">Y轴最前面的坐标</param>
        /// <param name="Ye">Y轴最后面的坐标</param>
        public EvreRaClip(IntPtr Mem, long MemWidth, int Xb, int Xe, int Yb, int Ye)
        {
            // Passing IntPtr.Zero yields an instance for which IsEmpty is true.
            pMem = (uint*)Mem.ToPointer();
            MyMemWidth = MemWidth;
            MyXb = Xb;
            MyXe = Xe;
            MyYb = Yb;
            MyYe = Ye;
        }
        /// <summary>
        /// Internal overload for callers that already hold a raw pointer. It fills the fields
        /// exactly like the public constructor.
        /// </summary>
        internal EvreRaClip(void* pMem, long MemWidth, int Xb, int Xe, int Yb, int Ye)
        {
            this.pMem = (uint*)pMem;
            MyMemWidth = MemWidth;
            MyXb = Xb;
            MyXe = Xe;
            MyYb = Yb;
            MyYe = Ye;
        }
    }

    /// <summary>
    /// 表示索引和数量
    /// </summary>
    [Serializable]
    public struct TDIndexCount
    {
        private int MyIndex;
        private int MyCount;

        /// <summary>
        /// 获取是否为空，此属性仅判断数据。
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Only Count decides emptiness, and Index is ignored. A negative Count is not
                // treated as empty.
                return MyCount == 0;
            }
        }

        /// <summary>
        /// 获取开始索引
        /// </summary>
        public int Index
        {
            get { return MyIndex; }
            set { MyIndex = value; }
        }
        /// <summary>
        /// 获取数量
        /// </summary>
        public int Count
        {
            get { return MyCount; }
            set { MyCount = value; }
        }

        /// <summary>
        /// 构造TDIndexCount结构的新实例
        /// </summary>
        /// <param name="Index">开始索引</param>
        /// <param name="Count">数量</param>
        public TDIndexCount(int Index, int Count)
        {
            MyIndex = Index;
            MyCount = Count;
        }

        /// <summary>
        ///  将 TDIndexCount 转换为可读的字符串。
        /// </summary>
        /// <returns>表示此 TDIndexCount 的 String。</returns>
        public override string ToString()
        {
            return "{Index=" + MyIndex + " Count=" + MyCount + "}";
        }
    }


    /// <summary>
    /// 表示绘图矩形
    /// </summary>
    [Serializable]
    public class TDClipRectangle
    {
        /// <summary>
        /// False by default. Any constructor whose argument check fails leaves this false and every
        /// other field 0, so IsEmpty reports true.
        /// </summary>
        private bool MyNoEmpty;

        #region 绘画位置属性

        /// <summary>
        /// Drawing area exactly as passed to the constructor, not clipped. X/Y/Width/Height and
        /// DisplayRect expose these.
        /// </summary>
        private int MyX;
        private int MyY;
        private int MyWidth;
        private int MyHeight;

        /// <summary>
        /// 获取或设置是否为空，设置时必须设置为true，此属性仅判断数据。
        /// </summary>
        public bool IsEmpty
        {
            get { return !MyNoEmpty; }
            set
            {
                // Only assigning true has an effect: it clears every field back to the
                // failed-construction state. Assigning false is ignored and cannot mark an
                // instance as non-empty.
                if (value)
                {
                    MyNoEmpty = false;
                    MyX = 0;
                    MyY = 0;
                    MyWidth = 0;
                    MyHeight = 0;
                    MyBeginX = 0;
                    MyBeginY = 0;
                    MyMaxX = 0;
                    MyMaxY = 0;
                    MyClipX = 0;
                    MyClipY = 0;
                    MyClipWidth = 0;
                    MyClipHeight = 0;
                }
            }
        }
        /// <summary>
        /// 绘图区域的X左上角位置（获取到的位置不必然是要进行绘制的。）
        /// </summary>
        public int X
        {
            get { return MyX; }
        }
        /// <summary>
        /// 绘图区域的Y左上角位置（获取到的位置不必然是要进行绘制的。）
        /// </summary>
        public int Y
        {
            get { return MyY; }
        }
        /// <summary>
        /// 绘图区域的宽度（获取到的宽度不必然是要进行绘制的。）
        /// </summary>
        public int Width
        {
            get { return MyWidth; }
        }
        /// <summary>
        /// 绘图区域的高度（获取到的高度不必然是要进行绘制的。）
        /// </summary>
        public int Height
        {
            get { return MyHeight; }
        }
        /// <summary>
        /// 显示矩形坐标（获取到的坐标不必然是要进行绘制的。）
        /// </summary>
        public System.Drawing.Rectangle DisplayRect
        {
            // Unclipped area. Use ClipRect or BeginX/MaxX to find what is actually drawn.
            get { return new System.Drawing.Rectangle(MyX, MyY, MyWidth, MyHeight); }
        }

        #endregion

        #region 剪切属性

        /// <summary>
        /// MyClipX/MyClipY and the clip size give the intersection in the same coordinate space as
        /// PosX and ClipX. MyBeginX/MyMaxX and MyBeginY/MyMaxY are offsets inside the drawing area,
        /// from 0 to its width or height, that fall inside the clip.
        /// </summary>
        private int MyClipX;
        private int MyClipY;
        private int MyClipWidth;
        private int MyClipHeight;
        private int MyBeginX;
        private int MyBeginY;
        private int MyMaxX;
        private int MyMaxY;

        /// <summary>
        /// 剪切区域的X左上角位置开始位置（获取到的位置代表需要进行绘制的剪切矩形位置）
        /// </summary>
        public int BeginX
        {
            get { return MyBeginX; }
        }
        /// <summary>
        /// 剪切区域的Y左上角位置开始位置（获取到的位置代表需要进行绘制的剪切矩形位置）
        /// </summary>
        public int BeginY
        {
            get { return MyBeginY; }
        }
        /// <summary>
        /// 剪切区域的X最右边位置（获取到的位置代表需要进行绘制的剪切矩形位置）
        /// </summary>
        public int MaxX
        {
            get { return MyMaxX; }
        }
        /// <summary>
        /// 剪切区域的Y最底边位置（获取到的位置代表需要进行绘制的剪切矩形位置）
        /// </summary>
        public int MaxY
        {
            get { return MyMaxY; }
        }
        /// <summary>
        /// 获取需要绘制的宽度（剪切矩形的宽度）
        /// </summary>
        public int DrawWidth
        {
            // In every constructor shown, this difference equals MyClipWidth.
            get { return MyMaxX - MyBeginX; }
        }
        /// <summary>
        /// 获取需要绘制的高度（剪切矩形的高度）
        /// </summary>
        public int DrawHeight
        {
            // In every constructor shown, this difference equals MyClipHeight.
            get { return MyMaxY - MyBeginY; }
        }

        /// <summary>
        /// 获取绘制单元的X轴的剪切矩形相对于源图的位置
        /// </summary>
        public int ClipX
        {
            get { return MyClipX; }
        }
        /// <summary>
        /// 获取绘制单元的Y轴的剪切矩形相对于源图的位置
        /// </summary>
        public int ClipY
        {
            get { return MyClipY; }
        }
        /// <summary>
        /// 获取绘制单元的剪切矩形的宽度
        /// </summary>
        public int ClipWidth
        {
            get { return MyClipWidth; }
        }
        /// <summary>
        /// 获取绘制单元的剪切矩形的高度
        /// </summary>
        public int ClipHeight
        {
            get { return MyClipHeight; }
        }
        /// <summary>
        /// 获取绘制单元的剪切矩形
        /// </summary>
        public System.Drawing.Rectangle ClipRect
        {
            get { return new System.Drawing.Rectangle(MyClipX, MyClipY, MyClipWidth, MyClipHeight); }
        }
        #endregion

        /// <summary>
        /// 初始化TDClipRectangle类的新实例。
        /// </summary>
        /// <param name="ClipX">剪切区域X的左上角位置（相对于源图）</param>
        /// <param name="ClipY">剪切区域Y的左上角位置（相对于源图）</param>
        /// <param name="ClipWidth">剪切区域的宽度</param>
        /// <param name="ClipHeight">剪切区域的高度</param>
        /// <param name="PosX">绘图区域的X左上角位置</param>
        /// <param name="PosY">绘图区域的Y左上角位置</param>
        /// <param name="Width">绘图区域的宽度</param>
        /// <param name="Height">绘图区域的高度</param>
        public TDClipRectangle(int ClipX, int ClipY, int ClipWidth, int ClipHeight, int PosX, int PosY, int Width, int Height)
        {
            // Requires a non-negative clip origin and positive sizes. It also requires the
            // half-open ranges [PosX, PosX+Width) and [ClipX, ClipX+ClipWidth) to overlap, and
            // likewise in Y. If any test fails, the instance stays empty.
            if (ClipX >= 0 && ClipY >= 0 && ClipWidth >= 1 && ClipHeight >= 1 && Width >= 1 && Height >= 1 && PosX < ClipX + ClipWidth && PosX + Width > ClipX && PosY < ClipY + ClipHeight && PosY + Height > ClipY)
            {
                MyX = PosX; MyY = PosY;
                MyWidth = Width; MyHeight = Height;

                // Case where the drawing area starts inside the clip. Its left edge becomes the
                // clip edge, and drawing starts at offset 0 of the area.
                if (PosX > ClipX)
                {
                    MyClipX = PosX;
                    // Shrinks ClipWidth to the part of the clip to the right of PosX. For example,
                    // ClipX=10, ClipWidth=100 and PosX=50 leave 60, so a Width of 80 gives MaxX=60
                    // and MyClipWidth=60.
                    ClipWidth = ClipX - PosX + ClipWidth;
                    MyBeginX = 0;

                    //设置MyMaxX
                    if (Width > ClipWidth)
                    {
                        MyMaxX = ClipWidth;
                        //指定剪切矩形的宽度
                        MyClipWidth = ClipWidth;
                    }
                    else
                    {
                        MyMaxX = Width;
                        MyClipWidth = Width;
                    }
                }
                else
                {
                    // Case where the drawing area starts at or left of the clip, including PosX
                    // equal to ClipX. The intersection starts at ClipX.
                    MyClipX = ClipX;
                    // Width becomes the part of the drawing area from ClipX onward. For example,
                    // ClipX=10 with PosX=-20 and Width=50 gives 20.
                    Width = PosX - ClipX + Width;
                    // MyBeginX is still 0 in a new instance, so beginX is ClipX-PosX. That is the
                    // offset inside the area where the clip begins; in the example above it is 30.
                    var beginX = ClipX - PosX + MyBeginX;
                    MyBeginX = beginX;

                    //设置MyMaxX
                    if (Width > ClipWidth)
                    {
                        // The area extends past the clip's right edge, so drawing stops after
                        // ClipWidth columns.
                        MyMaxX = beginX + ClipWidth;
                        //指定剪切矩形的宽度
                        MyClipWidth = ClipWidth;
                    }
                    else
                    {
                        // Continuing the example, MaxX=30+20=50 and MyClipWidth=20. Columns 30 to
                        // 50 of the area are drawn at x 10 to 30.
                        MyMaxX = beginX + Width;
                        MyClipWidth = Width;
                    }
                }
                // Y is handled exactly as X above, using the top edges and heights.
                if (PosY > ClipY)
                {
                    MyClipY = PosY;
                    // Remaining clip height below PosY. For example, ClipY=0, ClipHeight=40 and
                    // PosY=25 leave 15.
                    ClipHeight = ClipY - PosY + ClipHeight;
                    MyBeginY = 0;

                    //设置MyMaxY
                    if (Height > ClipHeight)
                    {
                        MyMaxY = ClipHeight;
                        //指定剪切矩形的高度
                        MyClipHeight = ClipHeight;
                    }
                    else
                    {
                        MyMaxY = Height;
                        MyClipHeight = Height;
                    }
                }
                else
                {
                    MyClipY = ClipY;
                    Height = PosY - ClipY + Height;
                    // Offset inside the area where the clip's top begins. MyBeginY is still 0
                    // here.
                    var beginY = ClipY - PosY + MyBeginY;
                    MyBeginY = beginY;

                    //设置MyMaxY
                    if (Height > ClipHeight)
                    {
                        MyMaxY = beginY + ClipHeight;
                        //指定剪切矩形的高度
                        MyClipHeight = ClipHeight;
                    }
                    else
                    {
                        MyMaxY = beginY + Height;
                        MyClipHeight = Height;
                    }
                }
                // Set only after all clip values are computed, so a failed check leaves the
                // instance empty.
                MyNoEmpty = true;
            }
        }
        /// <summary>
        /// 初始化TDClipRectangle类的新实例。
        /// </summary>
        /// <param name="PosX">绘图区域的X左上角位置</param>
        /// <param name="PosY">绘图区域的Y左上角位置</param>
        /// <param name="Width">绘图区域的宽度</param>
        /// <param name="Height">绘图区域的高度</param>
        public TDClipRectangle(int PosX, int PosY, int Width, int Height)
        {
            //错误检查
            if (Width >= 1 && Height >= 1)
            {
                // No clip is applied: the clip equals the drawing area, and BeginX/BeginY stay 0.
                // PosX and PosY are not checked for sign. If they are negative, GetRect on this
                // instance always returns an empty rectangle, because the 8-argument constructor
                // needs ClipX and ClipY to be at least 0.
                MyX = PosX; MyY = PosY;
                MyWidth = Width; MyHeight = Height;
                MyClipX = PosX; MyClipY = PosY;
                MyClipWidth = Width; MyClipHeight = Height;
                MyMaxX = Width; MyMaxY = Height;

                MyNoEmpty = true;
            }
        }
        /// <summary>
        /// 初始化TDClipRectangle类的新实例。
        /// </summary>
        /// <param name="Width">绘图区域的宽度</param>
        /// <param name="Height">绘图区域的高度</param>
        public TDClipRectangle(int Width, int Height)
        {
            //错误检查
            if (Width >= 1 && Height >= 1)
            {
                // Same as the 4-argument form, with the area placed at the origin.
                MyWidth = Width; MyHeight = Height;
                MyClipWidth = Width; MyClipHeight = Height;
                MyMaxX = Width; MyMaxY = Height;

                MyNoEmpty = true;
            }
        }
        /// <summary>
        /// 初始化TDClipRectangle类的新实例。
        /// </summary>
        public TDClipRectangle() { }

        /// <summary>
        /// 以当前剪切区域和绘图区域来创建一个新的绘图矩形。
        /// </summary>
        /// <param name="PosX">绘图区域的X左上角位置</param>
        /// <param name="PosY">绘图区域的Y左上角位置</param>
        /// <param name="Width">绘图区域的宽度</param>
        /// <param name="Height">绘图区域的高度</param>
        public TDClipRectangle GetRect(int PosX, int PosY, int Width, int Height)
        {
            // The new area is offset from this rectangle's X/Y and clipped to this rectangle's
            // clip region. If this instance is empty, its clip size is 0, so the result is always
            // empty too.
            return new TDClipRectangle(MyClipX, MyClipY, MyClipWidth, MyClipHeight, MyX + PosX, MyY + PosY, Width, Height);
        }
        /// <summary>
        /// 创建当前剪切区域相同大小的绘图矩形。
        /// </summary>
        /// <param name="Width">绘图区域的宽度</param>
        /// <param name="Height">绘图区域的高度</param>
        public TDClipRectangle GetRect(int Width, int Height)
        {
            // Keeps this rectangle's position and clip but uses a new size. For example, asking
            // for a larger size still draws only inside the current clip.
            return new TDClipRectangle(MyClipX, MyClipY, MyClipWidth, MyClipHeight, MyX, MyY, Width, Height);
        }

        /// <summary>
        ///  将 TDClipRectangle 转换为可读的字符串。
        /// </summary>
        /// <returns>表示此 TDClipRectangle 的 String。</returns>
        public override string ToString()
        {
            // The second brace group shows BeginX, BeginY, MaxX and MaxY, the drawn offsets inside
            // the area.
            return "{X=" + MyX + " Y=" + MyY + " Width=" + MyWidth + " Height=" + MyHeight + "}-{BX=" + MyBeginX + " BY=" + MyBeginY + " MX=" + MyMaxX + " MY=" + MyMaxY + "}";
        }
    }
}
