using System;

namespace EvreRa
{
	public partial class EvreRaBitmapViewer
	{
		// Palette as ARGB with alpha 0xFF, read by ReadBitmapHeader.
		UInt32[] MyPalette;

		/// <summary>
		/// Reads BITMAPFILEHEADER at the reader's position, then the info header after it; the
		/// pixels start at bfOffBits from the file header.
		/// </summary>
		bool ReadFileHeader()
		{
			Int64 Start = MyReader.PositionLarge;
			byte[] Header = MyReader.ToByteArray(false, 14);
			if (Header == null || Header[0] != (byte)'B' || Header[1] != (byte)'M')
				return (false);
			if (!ReadBitmapHeader())
				return (false);
			MyOffset = (Int32)(Start + BitConverter.ToUInt32(Header, 10));
			return (true);
		}

		/// <summary>
		/// Reads BITMAPINFOHEADER and its palette at the reader's position; the pixels are taken
		/// to follow the palette (as in an RT_BITMAP resource).
		/// </summary>
		bool ReadBitmapHeader()
		{
			Int64 Start = MyReader.PositionLarge;
			byte[] Header = MyReader.ToByteArray(false, 40);
			if (Header == null)
				return (false);
			UInt32 HeaderSize = BitConverter.ToUInt32(Header, 0);
			UInt32 Compression = BitConverter.ToUInt32(Header, 16);
			// BI_RGB, or BI_BITFIELDS (its three masks follow a 40-byte header)
			if (HeaderSize < 40 || (Compression != 0 && Compression != 3))
				return (false);
			MyWidth = BitConverter.ToInt32(Header, 4);
			MyHeight = BitConverter.ToInt32(Header, 8);
			MyDisplayHeight = Math.Abs(MyHeight);
			MyBitCount = BitConverter.ToUInt16(Header, 14);
			MyColorCount = BitConverter.ToInt32(Header, 32);
			if (MyColorCount == 0 && MyBitCount <= 8)
				MyColorCount = 1 << MyBitCount;
			Int64 PaletteOffset = Start + HeaderSize + ((Compression == 3 && HeaderSize == 40) ? 12 : 0);
			MyPalette = ReadPalette(MyReader, PaletteOffset, MyBitCount <= 8 ? MyColorCount : 0);
			if (MyPalette == null)
				return (false);
			MyOffset = (Int32)(PaletteOffset + (Int64)MyPalette.Length * 4);
			return (true);
		}

		/// <summary>
		/// Reads Count RGBQUAD entries at Offset as ARGB with alpha 0xFF.
		/// </summary>
		internal static UInt32[] ReadPalette(EvreRaReader Reader, Int64 Offset, Int32 Count)
		{
			byte[] Data = Reader.ToByteArray(false, Offset, (Int64)Count * 4);
			if (Data == null)
				return (null);
			UInt32[] Palette = new UInt32[Count];
			for (Int32 I = 0; I < Count; I++)
				Palette[I] = BitConverter.ToUInt32(Data, I * 4) | 0xFF000000;
			return (Palette);
		}

		/// <summary>
		/// Decodes one DIB row of 1, 4, 8, 24 or 32 bits into Width ARGB pixels; palette and
		/// 24-bit colours get alpha 0xFF, 32-bit pixels are copied as they are.
		/// </summary>
		internal static unsafe void ReadPixelRow(byte* pRow, Int32 BitCount, UInt32[] Palette, UInt32* pDest, Int32 Width)
		{
			for (Int32 X = 0; X < Width; X++)
			{
				switch (BitCount)
				{
					case 1: *pDest++ = Palette[(pRow[X >> 3] >> (7 - (X & 7))) & 1]; break;
					case 4: *pDest++ = Palette[(pRow[X >> 1] >> ((X & 1) == 0 ? 4 : 0)) & 15]; break;
					case 8: *pDest++ = Palette[pRow[X]]; break;
					case 24: *pDest++ = 0xFF000000 | (UInt32)pRow[X * 3] | ((UInt32)pRow[X * 3 + 1] << 8) | ((UInt32)pRow[X * 3 + 2] << 16); break;
					default: *pDest++ = *((UInt32*)pRow + X); break;
				}
			}
		}

		/// <summary>
		/// Bytes of one DIB row: rows are padded to 4 bytes.
		/// </summary>
		internal static Int64 GetRowSize(Int32 Width, Int32 BitCount)
		{
			return ((((Int64)Width * BitCount) + 31) >> 5) << 2;
		}

		/// <summary>
		/// Decodes the pixel rows of a 1, 4, 8 or 24-bit bitmap into a new image; bottom-up rows
		/// (positive height) are flipped. Null when a size or read fails.
		/// </summary>
		unsafe EvreRaImage GetBitmapImagePalette()
		{
			if (MyWidth < 1 || MyDisplayHeight < 1)
				return (null);
			Int64 RowSize = GetRowSize(MyWidth, MyBitCount);
			byte[] Data = MyReader.ToByteArray(false, MyOffset, RowSize * MyDisplayHeight);
			if (Data == null)
				return (null);
			EvreRaImage Image = new EvreRaImage(MyWidth, MyDisplayHeight, false);
			if (Image.pMem == null)
				return (null);
			fixed (byte* pData = Data)
			{
				for (Int32 Y = 0; Y < MyDisplayHeight; Y++)
				{
					Int32 DestY = (MyHeight > 0) ? MyDisplayHeight - 1 - Y : Y;
					ReadPixelRow(pData + RowSize * Y, MyBitCount, MyPalette, Image.pMem + (Int64)DestY * Image.MyMemWidth, MyWidth);
				}
			}
			return (Image);
		}

		EvreRaImage GetBitmapImage1Bit() { return (GetBitmapImagePalette()); }
		EvreRaImage GetBitmapImage4Bit() { return (GetBitmapImagePalette()); }
		EvreRaImage GetBitmapImage8Bit() { return (GetBitmapImagePalette()); }
		EvreRaImage GetBitmapImage24Bit() { return (GetBitmapImagePalette()); }
	}
}
