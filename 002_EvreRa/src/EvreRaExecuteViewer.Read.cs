using System;

namespace EvreRa
{
	public partial class EvreRaExecuteViewer
	{
		/// <summary>
		/// Reads the DOS header ("MZ", e_lfanew at 0x3C), the PE signature, file header and
		/// optional header (PE32 or PE32+), takes the resource and CLR data directories, then
		/// walks the section table. False for a file that is no PE image.
		/// </summary>
		private unsafe Boolean ReadDosHeader()
		{
			byte[] Dos = MyReader.ToByteArray(false, 0, 64);
			if(Dos == null || Dos[0] != (byte)'M' || Dos[1] != (byte)'Z') return false;
			Int64 PeOffset = BitConverter.ToUInt32(Dos, 0x3C);

			// signature (4) and IMAGE_FILE_HEADER (20)
			byte[] Pe = MyReader.ToByteArray(false, PeOffset, 24);
			if(Pe == null || BitConverter.ToUInt32(Pe, 0) != 0x00004550) return false;
			Int32 SectionCount = BitConverter.ToUInt16(Pe, 6);
			Int32 OptionalSize = BitConverter.ToUInt16(Pe, 20);

			byte[] Optional = MyReader.ToByteArray(false, PeOffset + 24, OptionalSize);
			if(Optional == null || OptionalSize < 2) return false;
			UInt16 Magic = BitConverter.ToUInt16(Optional, 0);
			if(Magic != 0x10B && Magic != 0x20B) return false;
			MyHasHeader64Bit = Magic == 0x20B;
			// NumberOfRvaAndSizes, then the data directories (8 bytes each)
			Int32 DirOffset = MyHasHeader64Bit ? 112 : 96;
			Int32 DirCount = (OptionalSize >= DirOffset) ? (Int32)BitConverter.ToUInt32(Optional, DirOffset - 4) : 0;
			if(DirCount > 2 && DirOffset + 24 <= OptionalSize)
			{
				MyResouceSize = BitConverter.ToUInt32(Optional, DirOffset + 2 * 8 + 4);
				MyHasResouce = MyResouceSize != 0;
			}
			if(DirCount > 14 && DirOffset + 120 <= OptionalSize)
				MyHasCLRHeader = BitConverter.ToUInt32(Optional, DirOffset + 14 * 8) != 0;

			Int64 SectionOffset = PeOffset + 24 + OptionalSize;
			for(Int32 N = 0; N < SectionCount; N++, SectionOffset += sizeof(_IMAGE_SECTION_HEADER))
			{
				_IMAGE_SECTION_HEADER SecHeader;
				if(!MyReader.Read(false, &SecHeader, SectionOffset, sizeof(_IMAGE_SECTION_HEADER))) return false;
				if(!ReadSectionHeader(&SecHeader, SectionOffset)) return false;
			}
			return true;
		}

		/// <summary>
		/// Walks the resource directory at Offset: types, then names, then languages. Base is
		/// the section's file offset and Va its virtual address; data entries hold addresses.
		/// </summary>
		private Boolean ReadResourceType(Int64 Base, Int64 Offset, UInt32 Va)
		{
			return ReadResourceDirectory(Base, Offset, Va, 0);
		}

		private Boolean ReadResourceDirectory(Int64 Base, Int64 Offset, UInt32 Va, Int32 Level)
		{
			byte[] Directory = MyReader.ToByteArray(false, Offset, 16);
			if(Directory == null) return false;
			Int32 Count = BitConverter.ToUInt16(Directory, 12) + BitConverter.ToUInt16(Directory, 14);
			byte[] Entries = MyReader.ToByteArray(false, Offset + 16, Count * 8);
			if(Entries == null) return false;

			for(Int32 N = 0; N < Count; N++)
			{
				UInt32 NameValue = BitConverter.ToUInt32(Entries, N * 8);
				UInt32 DataValue = BitConverter.ToUInt32(Entries, N * 8 + 4);
				// high bit: a name (length-prefixed UTF-16 at that offset) instead of an ID
				String Name = null;
				if((NameValue & 0x80000000) != 0)
				{
					Int64 NameOffset = Base + (NameValue & 0x7FFFFFFF);
					byte[] Length = MyReader.ToByteArray(false, NameOffset, 2);
					byte[] Chars = (Length == null) ? null : MyReader.ToByteArray(false, NameOffset + 2, BitConverter.ToUInt16(Length, 0) * 2);
					if(Chars == null) return false;
					Name = System.Text.Encoding.Unicode.GetString(Chars);
					NameValue = 0;
				}

				if(Level == 0) { MyTypeID = NameValue; MyTypeName = Name; }
				else if(Level == 1) { MyResourceID = NameValue; MyResourceName = Name; }
				else MyLanguageID = NameValue;

				// high bit: a subdirectory, else a data entry
				Int64 Next = Base + (DataValue & 0x7FFFFFFF);
				if((DataValue & 0x80000000) != 0)
				{
					if(Level < 2 && !ReadResourceDirectory(Base, Next, Va, Level + 1)) return false;
				}
				else if(!ReadResourceData(Base, Next, Va)) return false;
			}
			return true;
		}

		/// <summary>
		/// Adds one list item for the data entry at Offset (address, size, code page), with a
		/// viewer for icons, cursors and bitmaps.
		/// </summary>
		private Boolean ReadResourceData(Int64 Base, Int64 Offset, UInt32 Va)
		{
			byte[] Data = MyReader.ToByteArray(false, Offset, 12);
			if(Data == null) return false;

			var Item = new EvreRaExecuteResourceItem();
			Item.LanguageID = MyLanguageID;
			Item.ResourceID = MyResourceID;
			Item.ResourceName = MyResourceName;
			Item.TypeName = MyTypeName;
			Item.CodePage = BitConverter.ToUInt32(Data, 8);
			Item.ResourceOffset = Base + (BitConverter.ToUInt32(Data, 0) - (Int64)Va);
			Item.ResourceSize = BitConverter.ToInt32(Data, 4);
			Item.ResourceType = (MyTypeName != null) ? EvreRaExecuteResourceType.Unknown : (EvreRaExecuteResourceType)MyTypeID;

			switch(Item.ResourceType)
			{
				case EvreRaExecuteResourceType.Icon:
				{
					var Viewer = new EvreRaIconCursorViewer();
					if(Viewer.Install(true, MyReader, Item.ResourceOffset, Item.ResourceSize, 0, 0))
						Item.IconCursorViewer = Viewer;
					break;
				}

				case EvreRaExecuteResourceType.Cursor:
				{
					// the image follows the hotspot's two words
					byte[] Hotspot = MyReader.ToByteArray(false, Item.ResourceOffset, 4);
					var Viewer = new EvreRaIconCursorViewer();
					if(Hotspot != null && Viewer.Install(false, MyReader, Item.ResourceOffset + 4, Item.ResourceSize - 4, BitConverter.ToUInt16(Hotspot, 0), BitConverter.ToUInt16(Hotspot, 2)))
						Item.IconCursorViewer = Viewer;
					break;
				}

				case EvreRaExecuteResourceType.Bitmap:
				{
					var Viewer = new EvreRaBitmapViewer();
					if(Viewer.InstallFromBitmapHeader(MyReader, Item.ResourceOffset, Item.ResourceSize))
						Item.BitmapViewer = Viewer;
					break;
				}

				case EvreRaExecuteResourceType.Version:
					MyHasVersion = true;
					MyVersionIndex = MyResourceList.Count;
					break;

				case EvreRaExecuteResourceType.Manifest:
					MyHasManifest = true;
					break;
			}
			MyResourceList.Add(Item);
			return true;
		}

		/// <summary>
		/// Sets MyResourceType from a manifest resource name's extension (.bmp, .ico, .cur);
		/// false for any other name.
		/// </summary>
		private Boolean ReadExtention(String Name)
		{
			switch(System.IO.Path.GetExtension(Name).ToLowerInvariant())
			{
				case ".bmp": MyResourceType = EvreRaExecuteResourceType.Bitmap; return true;
				case ".ico": MyResourceType = EvreRaExecuteResourceType.GroupIcon; return true;
				case ".cur": MyResourceType = EvreRaExecuteResourceType.GroupCursor; return true;
			}
			return false;
		}
	}
}
