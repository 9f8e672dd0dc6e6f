using System;

namespace EvreRa
{
	public partial class EvreRaIconCursorViewer
	{
		/// <summary>
		/// Reads an .ico or .cur file: ICONDIR (type 1 icon, 2 cursor) and its 16-byte entries,
		/// whose planes and bit-count words hold a cursor's hotspot. Entries that are not a DIB
		/// (PNG) are left out; false if none is read.
		/// </summary>
		private Boolean ReadHeader()
		{
			byte[] Header = this.MyReader.ToByteArray(false, 0, 6);
			if(Header == null || BitConverter.ToUInt16(Header, 0) != 0)
				return false;
			Int32 Type = BitConverter.ToUInt16(Header, 2);
			Int32 Count = BitConverter.ToUInt16(Header, 4);
			if((Type != 1 && Type != 2) || Count == 0)
				return false;
			this.MyHasIcon = Type == 1;

			byte[] Entries = this.MyReader.ToByteArray(false, 6, Count * 16);
			if(Entries == null)
				return false;
			for(Int32 N = 0; N < Count; N++)
			{
				Int32 E = N * 16;
				Int32 HotspotX = this.MyHasIcon ? 0 : BitConverter.ToUInt16(Entries, E + 4);
				Int32 HotspotY = this.MyHasIcon ? 0 : BitConverter.ToUInt16(Entries, E + 6);
				ReadIconCursorMemory(BitConverter.ToUInt32(Entries, E + 12), BitConverter.ToInt32(Entries, E + 8), HotspotX, HotspotY);
			}
			return this.MyItemList.Count != 0;
		}

		/// <summary>
		/// Adds one item for the DIB image (BITMAPINFOHEADER, palette, XOR bitmap, AND mask) at
		/// Offset; its header height counts both bitmaps. False if it is not a BI_RGB DIB.
		/// </summary>
		private Boolean ReadIconCursorMemory(Int64 Offset, Int32 ResourceSize, Int32 HotspotX, Int32 HotspotY)
		{
			byte[] Header = this.MyReader.ToByteArray(false, Offset, 40);
			// a PNG entry starts with 0x89 "PNG", read here as a header size far above 124
			if(Header == null || BitConverter.ToUInt32(Header, 0) < 40 || BitConverter.ToUInt32(Header, 0) > 124 || BitConverter.ToUInt32(Header, 16) != 0)
				return false;

			var Item = new EvreRaIconCursorItem();
			Item.Offset = (Int32)Offset;
			Item.ResourceSize = ResourceSize;
			Item.Width = BitConverter.ToInt32(Header, 4);
			Item.Height = BitConverter.ToInt32(Header, 8) / 2;
			Item.BitCount = BitConverter.ToUInt16(Header, 14);
			Item.ColorCount = BitConverter.ToInt32(Header, 32);
			if(Item.ColorCount == 0 && Item.BitCount <= 8)
				Item.ColorCount = 1 << Item.BitCount;
			Item.HotspotX = HotspotX;
			Item.HotspotY = HotspotY;
			if(Item.Width < 1 || Item.Height < 1)
				return false;
			this.MyItemList.Add(Item);
			return true;
		}

		/// <summary>
		/// Decodes the item's XOR bitmap into Icon's pixels and its AND mask into Icon's mask
		/// (1 = transparent). Below 32 bits, masked pixels get alpha 0, others 0xFF.
		/// </summary>
		private unsafe Boolean ReadIconImage(EvreRaIconCursorItem Item, EvreRaIcon Icon)
		{
			if(Icon.pMem == null || Icon.pMask == null)
				return false;
			byte[] Header = this.MyReader.ToByteArray(false, Item.Offset, 4);
			if(Header == null)
				return false;
			Int64 PaletteOffset = Item.Offset + BitConverter.ToUInt32(Header, 0);
			Int32 PaletteCount = Item.BitCount <= 8 ? Item.ColorCount : 0;
			UInt32[] Palette = EvreRaBitmapViewer.ReadPalette(this.MyReader, PaletteOffset, PaletteCount);
			Int64 XorSize = EvreRaBitmapViewer.GetRowSize(Item.Width, Item.BitCount);
			Int64 AndSize = EvreRaBitmapViewer.GetRowSize(Item.Width, 1);
			byte[] Data = this.MyReader.ToByteArray(false, PaletteOffset + PaletteCount * 4L, (XorSize + AndSize) * Item.Height);
			if(Palette == null || Data == null)
				return false;

			fixed(byte* pData = Data)
			{
				byte* pAnd = pData + XorSize * Item.Height;
				for(Int32 Y = 0; Y < Item.Height; Y++)
				{
					// rows are stored bottom-up
					Int64 Row = (Int64)(Item.Height - 1 - Y) * Item.Width;
					UInt32* pDest = Icon.pMem + Row;
					byte* pMask = Icon.pMask + Row;
					byte* pAndRow = pAnd + AndSize * Y;
					EvreRaBitmapViewer.ReadPixelRow(pData + XorSize * Y, Item.BitCount, Palette, pDest, Item.Width);
					for(Int32 X = 0; X < Item.Width; X++)
					{
						byte Bit = (byte)((pAndRow[X >> 3] >> (7 - (X & 7))) & 1);
						pMask[X] = Bit;
						if(Bit != 0 && Item.BitCount < 32)
							pDest[X] &= 0x00FFFFFF;
					}
				}
			}
			return true;
		}

		private EvreRaIcon GetIcon(EvreRaIconCursorItem Item)
		{
			var Icon = new EvreRaIcon(Item.Width, Item.Height);
			return ReadIconImage(Item, Icon) ? Icon : null;
		}

		private EvreRaCursor GetCursor(EvreRaIconCursorItem Item)
		{
			var Cursor = new EvreRaCursor(Item.Width, Item.Height, Item.HotspotX, Item.HotspotY);
			return ReadIconImage(Item, Cursor) ? Cursor : null;
		}

		/// <summary>
		/// The item drawn over BackColor: masked pixels XOR the background, the others are
		/// blended over it by their alpha.
		/// </summary>
		private unsafe EvreRaImage GetImage(EvreRaIconCursorItem Item, UInt32 BackColor)
		{
			var Icon = GetIcon(Item);
			if(Icon == null)
				return null;
			var Image = new EvreRaImage(Item.Width, Item.Height, false);
			if(Image.pMem != null)
			{
				Int64 Length = (Int64)Item.Width * Item.Height;
				for(Int64 I = 0; I < Length; I++)
				{
					UInt32 C = Icon.pMem[I];
					UInt32 A = C >> 24;
					UInt32 D = 0;
					if(Icon.pMask[I] != 0)
						D = BackColor ^ (C & 0x00FFFFFF);
					else
						for(Int32 S = 0; S < 32; S += 8)
						{
							UInt32 F = (S == 24) ? 255 : (C >> S) & 255;
							D |= ((F * A + ((BackColor >> S) & 255) * (255 - A)) / 255) << S;
						}
					Image.pMem[I] = D;
				}
			}
			Icon.Dispose();
			return Image;
		}

		private EvreRaImage GetIconImage1Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetIconImage4Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetIconImage8Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetIconImage24Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetIconImage32Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetCursorImage1Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetCursorImage4Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetCursorImage8Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetCursorImage24Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaImage GetCursorImage32Bit(EvreRaIconCursorItem Item, UInt32 BackColor) { return GetImage(Item, BackColor); }
		private EvreRaIcon GetIcon1Bit(EvreRaIconCursorItem Item) { return GetIcon(Item); }
		private EvreRaIcon GetIcon4Bit(EvreRaIconCursorItem Item) { return GetIcon(Item); }
		private EvreRaIcon GetIcon8Bit(EvreRaIconCursorItem Item) { return GetIcon(Item); }
		private EvreRaIcon GetIcon24Bit(EvreRaIconCursorItem Item) { return GetIcon(Item); }
		private EvreRaIcon GetIcon32Bit(EvreRaIconCursorItem Item) { return GetIcon(Item); }
		private EvreRaCursor GetCursor1Bit(EvreRaIconCursorItem Item) { return GetCursor(Item); }
		private EvreRaCursor GetCursor4Bit(EvreRaIconCursorItem Item) { return GetCursor(Item); }
		private EvreRaCursor GetCursor8Bit(EvreRaIconCursorItem Item) { return GetCursor(Item); }
		private EvreRaCursor GetCursor24Bit(EvreRaIconCursorItem Item) { return GetCursor(Item); }
		private EvreRaCursor GetCursor32Bit(EvreRaIconCursorItem Item) { return GetCursor(Item); }
	}
}
