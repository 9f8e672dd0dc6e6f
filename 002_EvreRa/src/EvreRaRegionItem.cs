/*
 * Holds the settings of one region shape: its type (Rect, RectRound or Elliptic), position, size,
 * the RoundX and RoundY values, the X and Y reference modes, two reference flags and a combine
 * mode. It has no behavior of its own. Constructors fill the fields, and the properties read or
 * replace them with no validation, so whatever consumes an item must handle any values it holds.
 * The bool accessors and constructor parameters carry MarshalAs(U1) so they cross interop as one
 * byte.
 */
using System;
using System.Runtime.InteropServices;

namespace EvreRa
{
    /// <summary>
    /// A plain mutable holder. Nothing ties the fields together, so changing Type after
    /// construction does not reset or fill RoundX and RoundY.
    /// </summary>
    public class EvreRaRegionItem
    {
        private bool m_RefWidth;
        /// <summary>
        /// 使用宽度参考。
        /// </summary>
        public bool RefWidth
        {
            // U1 marshals the bool as a single byte (0 or 1) instead of the default 4-byte Win32
            // BOOL when the accessor is used across interop.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_RefWidth;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_RefWidth = value;
            }
        }
        private bool m_RefHeight;
        /// <summary>
        /// 使用高度参考。
        /// </summary>
        public bool RefHeight
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_RefHeight;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_RefHeight = value;
            }
        }
        /// <summary>
        /// Stored exactly as passed; negative coordinates are accepted.
        /// </summary>
        private int m_X;
        /// <summary>
        /// 区域X。
        /// </summary>
        public int X
        {
            get
            {
                return this.m_X;
            }
            set
            {
                this.m_X = value;
            }
        }
        private int m_Y;
        /// <summary>
        /// 区域Y。
        /// </summary>
        public int Y
        {
            get
            {
                return this.m_Y;
            }
            set
            {
                this.m_Y = value;
            }
        }
        /// <summary>
        /// Width and Height are not checked, so zero or negative sizes are kept as given.
        /// </summary>
        private int m_Width;
        /// <summary>
        /// 区域宽度。
        /// </summary>
        public int Width
        {
            get
            {
                return this.m_Width;
            }
            set
            {
                this.m_Width = value;
            }
        }
        private int m_Height;
        /// <summary>
        /// 区域高度。
        /// </summary>
        public int Height
        {
            get
            {
                return this.m_Height;
            }
            set
            {
                this.m_Height = value;
            }
        }
        /// <summary>
        /// Only the RectRound constructor sets RoundX and RoundY; items made any other way keep 0
        /// unless a caller assigns them.
        /// </summary>
        private int m_RoundX;
        /// <summary>
        /// X轴圆角曲度。
        /// </summary>
        public int RoundX
        {
            get
            {
                return this.m_RoundX;
            }
            set
            {
                this.m_RoundX = value;
            }
        }
        private int m_RoundY;
        /// <summary>
        /// Y轴圆角曲度。
        /// </summary>
        public int RoundY
        {
            get
            {
                return this.m_RoundY;
            }
            set
            {
                this.m_RoundY = value;
            }
        }
        private EvreRaRegionPosX m_PosX;
        /// <summary>
        /// X轴参考。
        /// </summary>
        public EvreRaRegionPosX PosX
        {
            get
            {
                return this.m_PosX;
            }
            set
            {
                this.m_PosX = value;
            }
        }
        private EvreRaRegionPosY m_PosY;
        /// <summary>
        /// Y轴参考。
        /// </summary>
        public EvreRaRegionPosY PosY
        {
            get
            {
                return this.m_PosY;
            }
            set
            {
                this.m_PosY = value;
            }
        }
        private EvreRaRegionCombine m_Combine;
        /// <summary>
        /// 区域组合方式。
        /// </summary>
        public EvreRaRegionCombine Combine
        {
            get
            {
                return this.m_Combine;
            }
            set
            {
                this.m_Combine = value;
            }
        }
        /// <summary>
        /// Type is chosen by the constructors. The parameterless one leaves it at the enum's zero
        /// value.
        /// </summary>
        private EvreRaRegionType m_Type;
        /// <summary>
        /// 区域类型。
        /// </summary>
        public EvreRaRegionType Type
        {
            get
            {
                return this.m_Type;
            }
            set
            {
                this.m_Type = value;
            }
        }

        /// <summary>
        /// Always sets Type to RectRound; this is the only constructor that takes RoundX and
        /// RoundY.
        /// </summary>
        public EvreRaRegionItem(EvreRaRegionPosX PosX, EvreRaRegionPosY PosY, [MarshalAs(UnmanagedType.U1)] bool RefWidth, [MarshalAs(UnmanagedType.U1)] bool RefHeight, int X, int Y, int Width, int Height, int RoundX, int RoundY, EvreRaRegionCombine Combine)
        {
            this.m_RefWidth = RefWidth;
            this.m_RefHeight = RefHeight;
            this.m_Type = EvreRaRegionType.RectRound;
            this.m_Combine = Combine;
            this.m_PosX = PosX;
            this.m_PosY = PosY;
            this.m_X = X;
            this.m_Y = Y;
            this.m_Width = Width;
            this.m_Height = Height;
            this.m_RoundX = RoundX;
            this.m_RoundY = RoundY;
        }

        /// <summary>
        /// UseElliptic picks Elliptic when true and Rect when false. RoundX and RoundY are not
        /// assigned and stay 0.
        /// </summary>
        public EvreRaRegionItem([MarshalAs(UnmanagedType.U1)] bool UseElliptic, EvreRaRegionPosX PosX, EvreRaRegionPosY PosY, [MarshalAs(UnmanagedType.U1)] bool RefWidth, [MarshalAs(UnmanagedType.U1)] bool RefHeight, int X, int Y, int Width, int Height, EvreRaRegionCombine Combine)
        {
            this.m_RefWidth = RefWidth;
            this.m_RefHeight = RefHeight;
            EvreRaRegionType regionType;
            if (!UseElliptic)
            {
                regionType = EvreRaRegionType.Rect;
            }
            else
            {
                regionType = EvreRaRegionType.Elliptic;
            }
            EvreRaRegionType selectedType = regionType;
            this.m_Type = selectedType;
            this.m_Combine = Combine;
            this.m_PosX = PosX;
            this.m_PosY = PosY;
            this.m_X = X;
            this.m_Y = Y;
            this.m_Width = Width;
            this.m_Height = Height;
        }

        /// <summary>
        /// Leaves every field at its default: both flags false, all integers 0 and each enum at its
        /// zero value.
        /// </summary>
        public EvreRaRegionItem()
        {
        }
    }
}
