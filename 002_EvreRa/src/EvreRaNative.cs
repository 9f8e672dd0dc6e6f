using System.Runtime.InteropServices;

namespace EvreRa
{
	// Opaque native handles; only pointers to them are used.
	public struct HDC__ { public int unused; }
	public struct HBITMAP__ { public int unused; }
	public struct HFONT__ { public int unused; }

	/// <summary>
	/// Windows FILETIME (the framework's own copy is not accessible).
	/// </summary>
	public struct _FILETIME
	{
		public uint dwLowDateTime;
		public uint dwHighDateTime;
	}

	/// <summary>
	/// VS_FIXEDFILEINFO of a version resource: 52 bytes, 13 DWORDs.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct tagVS_FIXEDFILEINFO
	{
		public uint dwSignature;
		public uint dwStrucVersion;
		public uint dwFileVersionMS;
		public uint dwFileVersionLS;
		public uint dwProductVersionMS;
		public uint dwProductVersionLS;
		public uint dwFileFlagsMask;
		public uint dwFileFlags;
		public uint dwFileOS;
		public uint dwFileType;
		public uint dwFileSubtype;
		public uint dwFileDateMS;
		public uint dwFileDateLS;
	}

	/// <summary>
	/// PE section header, 40 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 40)]
	public unsafe struct _IMAGE_SECTION_HEADER
	{
		[FieldOffset(0)] public fixed byte Name[8];
		[FieldOffset(8)] public uint PhysicalAddress;
		[FieldOffset(8)] public uint VirtualSize;
		[FieldOffset(12)] public uint VirtualAddress;
		[FieldOffset(16)] public uint SizeOfRawData;
		[FieldOffset(20)] public uint PointerToRawData;
		[FieldOffset(24)] public uint PointerToRelocations;
		[FieldOffset(28)] public uint PointerToLinenumbers;
		[FieldOffset(32)] public ushort NumberOfRelocations;
		[FieldOffset(34)] public ushort NumberOfLinenumbers;
		[FieldOffset(36)] public uint Characteristics;
	}

	// The text records below. Where the writer (EvreRaTextLetter, EvreRaImageLetter) and the
	// readers (EvreRaControl's letter drawers) name one field differently, both names share one
	// offset.

	/// <summary>
	/// One letter of a text: 5 packed bytes. Byte 0: 0 normal, 1 separator, 2 space, 3 new line.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 5)]
	public struct _TDINFOHEADER
	{
		[FieldOffset(0)] public byte IsSeparator;
		[FieldOffset(0)] public byte Type;
		[FieldOffset(0)] public byte KernType;
		[FieldOffset(1)] public byte FontID;
		[FieldOffset(1)] public byte Font;
		[FieldOffset(1)] public byte Code;
		[FieldOffset(2)] public byte ColorID;
		[FieldOffset(2)] public byte Color;
		[FieldOffset(3)] public ushort LetterID;
		[FieldOffset(3)] public ushort Letter;
		[FieldOffset(3)] public ushort Param;
	}

	/// <summary>
	/// One word: 29 packed bytes, its width at byte 5.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 29)]
	public struct _TDWORDHEADER
	{
		// Info index of the word's first letter.
		[FieldOffset(0)] public int Index;
		// 1: ends at a separator mark (a row may break after it, adding the break glyph);
		// 2: starts with a new line (a row always breaks before it).
		[FieldOffset(4)] public byte Type;
		// Width of the letters before the trailing spaces.
		[FieldOffset(5)] public double dWidth;
		// Width and number of the trailing spaces.
		[FieldOffset(13)] public double dSpaceWidth;
		[FieldOffset(21)] public int SpaceCount;
		// Width of the break glyph when Type has 1.
		[FieldOffset(25)] public float BreakWidth;
	}

	/// <summary>
	/// One text row: 40 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 40)]
	public struct _TDROWHEADER
	{
		// Info index where the row ends (the next row's begin).
		[FieldOffset(0)] public int EndIndex;
		[FieldOffset(0)] public int iWord0;
		[FieldOffset(0)] public int Ib;
		[FieldOffset(4)] public int UsedCount;
		[FieldOffset(4)] public int iWord1;
		[FieldOffset(4)] public int CenterSpaceCount;
		// Base line (ascent) of the row.
		[FieldOffset(8)] public double dLineY;
		[FieldOffset(8)] public double rAscent;
		[FieldOffset(8)] public double Ascent;
		// Row top, cumulative from the first row.
		[FieldOffset(16)] public double dHeight;
		[FieldOffset(16)] public double rDescent;
		[FieldOffset(16)] public double Y;
		// Width of the row without its stretchable spaces (what justifying keeps), and the
		// width of those spaces; the readers add the two for the row's width.
		[FieldOffset(24)] public double dStartX;
		[FieldOffset(24)] public double rStart;
		[FieldOffset(24)] public double Speed;
		[FieldOffset(32)] public double dCenterWidth;
		[FieldOffset(32)] public double rWidth;
		[FieldOffset(32)] public double Width;
	}

	/// <summary>
	/// One colour: 9 packed bytes, the colour at byte 1.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 9)]
	public struct _TDCOLORHEADER
	{
		[FieldOffset(0)] public byte Index;
		[FieldOffset(1)] public uint Color;
		[FieldOffset(5)] public int Count;
	}

	/// <summary>
	/// One glyph of a font. The comments give the 32-bit packed offsets (48-byte record) that
	/// EvreRaControl.TextLetterDraw reads. MemAlpha holds Width x Height coverage bytes (0 none,
	/// 255 full), row by row; LeftX and TopY place its top left in display pixels from the pen
	/// position and the base line; dWidth is the advance in document units. A blank glyph has no
	/// image.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public unsafe struct _TDLETTERHEADER
	{
		[FieldOffset(0)] public char CharCode;		// +0
		[FieldOffset(2)] public ushort ID;			// +2
		[FieldOffset(4)] public int Width;			// +6
		[FieldOffset(8)] public int Height;			// +10
		[FieldOffset(12)] public int TopY;			// +18
		[FieldOffset(16)] public int Count;
		[FieldOffset(24)] public double LeftX;		// +22
		[FieldOffset(32)] public double dWidth;		// +38
		[FieldOffset(32)] public double BodyWidth;
		[FieldOffset(40)] public byte* MemAlpha;
	}

	/// <summary>
	/// One font of a text. The comments give the 32-bit packed offsets (119-byte record) that
	/// EvreRaControl.TextLetterDraw reads.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public unsafe struct _TDFONTHEADER
	{
		[FieldOffset(0)] public byte ID;					// +0
		[FieldOffset(8)] public double dAscent;				// +1
		[FieldOffset(8)] public double AscentHeight;
		[FieldOffset(8)] public double Ascent;
		[FieldOffset(16)] public double dDescent;			// +9
		[FieldOffset(16)] public double DescentWidth;
		[FieldOffset(16)] public double Height;
		[FieldOffset(24)] public double dUnderlineY;		// +17
		[FieldOffset(24)] public double UpperLineBottom;
		[FieldOffset(32)] public double dStrikeoutY;		// +25
		[FieldOffset(32)] public double MiddleLineBottom;
		// Descent and ascent in document units (the caret spans both; rows take their maxima);
		// the fields above are display pixels.
		[FieldOffset(40)] public double dEmSquare;
		[FieldOffset(48)] public double dSeparatorY;
		[FieldOffset(56)] public int UnderlineSize;			// +49
		[FieldOffset(56)] public int UpperLineTop;
		[FieldOffset(60)] public int StrikeoutSize;			// +53
		[FieldOffset(60)] public int MiddleLineTop;
		[FieldOffset(64)] public int LetterCount;
		[FieldOffset(72)] public _TDLETTERHEADER BreakLetter;	// +61
		[FieldOffset(120)] public _TDLETTERHEADER* pLetter;	// +109
		// Glyph ID for each char code, 0xFFFF for none.
		[FieldOffset(128)] public ushort* CharUsed;
		[FieldOffset(136)] public void* LetterUsed;
		// Records pLetter has room for.
		[FieldOffset(144)] public int LetterCountMemory;
	}

	/// <summary>
	/// Mask bytes of the flood fill: reachable, and already filled.
	/// </summary>
	public enum HitState : byte
	{
		IsItemHit = 1,
		IsItemHitEnd = 2,
	}

	/// <summary>
	/// From which side a fill span was reached.
	/// </summary>
	public enum Side : byte
	{
		CenterSide = 0,
		TopSide = 1,
		BottomSide = 2,
	}
}

// Namespaces named by using lines; they hold nothing.
namespace EvreRa.Native { }
namespace MYDebug { }
namespace MYFrontend { }
