/*
 * Parses a Windows version resource (VS_VERSIONINFO) from a byte range and exposes its fixed file
 * information and its per-language string tables. EvreRaVersionViewer.Install copies the bytes
 * into an unmanaged buffer through an EvreRaReader. ReadVersionInfo then walks the tree with one
 * cursor, MyOffset, which ReadHeader, ReadValueString and the block readers advance in turn, each
 * rounding up to a 4-byte boundary. String tables become EvreRaVersionLanguage objects with
 * eight-hex-digit keys, and Translation values become EvreRaVersionVarLanguage lists. The version
 * properties read and write the fixed block in place, GetCurrectLanguage picks a table by culture,
 * and Release or Dispose frees the buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace EvreRa
{
	/// <summary>
	/// One string table of a version resource: an eight-hex-digit key, whose first four digits are
	/// the language ID and last four the code page, plus its name/value strings in file order.
	/// </summary>
	public class EvreRaVersionLanguage
	{
		/// <summary>
		/// Every setter in this class writes the language ID as four lowercase hex digits followed
		/// by the fixed suffix 04b0; only the internal constructor stores a key exactly as read
		/// from the file.
		/// </summary>
		private String MyKey;

		private List<EvreRaVersionString> MyStringList;

		internal UInt32 Offset;

		internal UInt16 Length;

		public String Key
		{
			get
			{
				return this.MyKey;
			}
		}

		/// <summary>
		/// The getter turns the key's language ID into a culture and returns its two-letter ISO
		/// name, or an empty string when no culture can be built. The setter accepts any culture
		/// name that GetCultureInfo accepts; null, empty or unknown names reset the key to language
		/// 0.
		/// </summary>
		public String TwoLetter
		{
			get
			{
				try
				{
					CultureInfo culture = CultureInfo.GetCultureInfo(this.LCID);
					return culture.TwoLetterISOLanguageName;
				}
				catch(Exception)
				{
					return String.Empty;
				}
			}
			set
			{
				if(value != null && value != String.Empty)
				{
					try
					{
						CultureInfo culture = CultureInfo.GetCultureInfo(value);
						int lcid = culture.LCID;

						this.MyKey = lcid.ToString("x4") + "04b0";
					}
					catch(Exception)
					{
						this.MyKey = "000004b0";
					}
				}
				else
				{
					this.MyKey = "000004b0";
				}
			}
		}

		/// <summary>
		/// Same round trip as TwoLetter but returns the three-letter ISO name; the setter likewise
		/// takes any culture name and falls back to language 0.
		/// </summary>
		public String ThreeLetter
		{
			get
			{
				try
				{
					CultureInfo culture = CultureInfo.GetCultureInfo(this.LCID);
					return culture.ThreeLetterISOLanguageName;
				}
				catch(Exception)
				{
					return String.Empty;
				}
			}
			set
			{
				if(value != null && value != String.Empty)
				{
					try
					{
						CultureInfo culture = CultureInfo.GetCultureInfo(value);
						int lcid = culture.LCID;

						this.MyKey = lcid.ToString("x4") + "04b0";
					}
					catch(Exception)
					{
						this.MyKey = "000004b0";
					}
				}
				else
				{
					this.MyKey = "000004b0";
				}
			}
		}

		/// <summary>
		/// Returns null both for language 0 and for an ID that GetCultureInfo rejects, so callers
		/// must handle null; setting null stores language 0.
		/// </summary>
		public CultureInfo CultureInfo
		{
			get
			{
				int LanguageID = 0;
				// TryParse leaves LanguageID at 0 when the first four characters are not hex, so a
				// malformed key is treated like language 0.
				Int32.TryParse(this.MyKey.Substring(0, 4), NumberStyles.HexNumber, null, out LanguageID);
				if(LanguageID == 0)
				{
					return null;
				}

				CultureInfo culture = null;
				try
				{
					culture = CultureInfo.GetCultureInfo(this.LCID);
				}
				catch(Exception)
				{
					return null;
				}

				return culture;
			}
			set
			{
				if(value == null)
				{
					this.MyKey = "000004b0";
				}
				else
				{
					int lcid = value.LCID;
					this.MyKey = lcid.ToString("x4") + "04b0";
				}
			}
		}

		/// <summary>
		/// Reads the first four key characters as hex, e.g. key 041104b0 gives 0x0411 = 1041. The
		/// setter clamps to 0..65535, so the ID always fits in the four digits the getter parses.
		/// </summary>
		public Int32 LCID
		{
			get
			{
				int LanguageID = 0;
				Int32.TryParse(this.MyKey.Substring(0, 4), NumberStyles.HexNumber, null, out LanguageID);
				return LanguageID;
			}
			set
			{
				if(value < 0)
					value = 0;
				else if(value > UInt16.MaxValue)
					value = UInt16.MaxValue;

				this.MyKey = value.ToString("x4") + "04b0";
			}
		}

		/// <summary>
		/// Example: LCID 0x0809 gives 0x0809 &amp; 0x3FF = 0x009, the same primary ID as 0x0409;
		/// GetCurrectLanguage uses this match as its fallback.
		/// </summary>
		public UInt16 PrimaryID
		{
			get
			{
				// PRIMARYLANGID: the low 10 bits of the language ID
				return (UInt16)(this.LCID & 0x3FF);
			}
		}

		public List<EvreRaVersionString> StringList
		{
			get
			{
				return this.MyStringList;
			}
		}

		/// <summary>
		/// Keeps the key as parsed; ReadStringLanguage lets only eight-character keys reach this
		/// constructor.
		/// </summary>
		internal EvreRaVersionLanguage(String Key)
		{
			this.MyKey = Key;

			this.MyStringList = new List<EvreRaVersionString>();
		}

		/// <summary>
		/// Clamps like the LCID setter, so a negative value yields 0000 and anything above 65535
		/// yields ffff.
		/// </summary>
		public EvreRaVersionLanguage(Int32 LCID)
		{
			int lcid = LCID;

			if(LCID < 0)
				lcid = 0;
			else if(LCID > UInt16.MaxValue)
				lcid = UInt16.MaxValue;

			this.MyKey = lcid.ToString("x4") + "04b0";

			this.MyStringList = new List<EvreRaVersionString>();
		}

		/// <summary>
		/// Language 0, the same key the setters fall back to on bad input.
		/// </summary>
		public EvreRaVersionLanguage()
		{
			this.MyKey = "000004b0";

			this.MyStringList = new List<EvreRaVersionString>();
		}

		/// <summary>
		/// Appends without checking for an existing key, so repeated keys are all kept, in order.
		/// </summary>
		public void AddItem(EvreRaVersionStringKey KeyEnum, String Value)
		{
			this.MyStringList.Add(new EvreRaVersionString(KeyEnum, Value));
		}

		internal void AddItem(String Key, String Value)
		{
			this.MyStringList.Add(new EvreRaVersionString(Key, Value));
		}
	}

	/// <summary>
	/// Holds the values of one Translation entry; each UInt32 is copied from the file as one
	/// little-endian word, with the language ID in its low half and the code page in its high half.
	/// </summary>
	public class EvreRaVersionVarLanguage
	{
		private List<UInt32> MyItemList;

		internal UInt32 Offset;

		internal UInt32 OffsetValue;

		internal UInt16 Length;

		public List<UInt32> ItemList
		{
			get
			{
				return this.MyItemList;
			}
		}

		public EvreRaVersionVarLanguage()
		{
			this.MyItemList = new List<UInt32>();
		}

		public void AddItem(UInt32 Key)
		{
			this.MyItemList.Add(Key);
		}
	}

	unsafe public partial class EvreRaVersionViewer : IDisposable
	{
		#region Default Variables

		///////////////////////////////////////////////////////////////////////////////////////////
		// Header
		private static UInt32 KeyLength;

		private static UInt16 ValueLength;

		private static UInt16 Type;

		///////////////////////////////////////////////////////////////////////////////////////////
		// StringFileInfo
		private static UInt32 StringFileInfoKeyLength;

		private static UInt16 StringFileInfoValueLength;

		private static UInt16 StringFileInfoType;

		///////////////////////////////////////////////////////////////////////////////////////////
		// VarFileInfo
		private static UInt32 VarFileInfoKeyLength;

		private static UInt16 VarFileInfoValueLength;

		private static UInt16 VarFileInfoType;

		///////////////////////////////////////////////////////////////////////////////////////////
		// VarLanguage
		private static UInt32 VarLanguageKeyLength;

		private static UInt16 VarLanguageValueLength;

		private static UInt16 VarLanguageType;

		///////////////////////////////////////////////////////////////////////////////////////////
		// Language
		private static UInt32 LanguageKeyLength;

		private static UInt16 LanguageValueLength;

		private static UInt16 LanguageType;

		///////////////////////////////////////////////////////////////////////////////////////////
		// String
		private static UInt16 StringType;

		///////////////////////////////////////////////////////////////////////////////////////////
		// Fixed
		private static UInt32 FixedFileInfoSignature;

		///////////////////////////////////////////////////////////////////////////////////////////
		// KeyString
		private static String KeyString;

		private static String StringFileInfoKeyString;

		private static String VarFileInfoKeyString;

		private static String VarLanguageKeyString;

		#endregion

		#region Default Functions

		/// <summary>
		/// Sets the expected header values. The key lengths are byte counts of the UTF-16 key plus
		/// its terminator, e.g. VS_VERSION_INFO has 15 characters, so (15+1)*2 = 32, and an
		/// eight-digit language key gives (8+1)*2 = 18. ValueLength 52 is the thirteen 4-byte
		/// fields of the fixed block, and type 1 marks text data while 0 marks binary data.
		/// </summary>
		static EvreRaVersionViewer()
		{
			KeyLength = 32;

			ValueLength = 52;

			Type = 0;

			StringFileInfoKeyLength = 30;

			StringFileInfoValueLength = 0;

			StringFileInfoType = 1;

			VarFileInfoKeyLength = 24;

			VarFileInfoValueLength = 0;

			VarFileInfoType = 1;

			VarLanguageKeyLength = 24;

			VarLanguageValueLength = 4;

			VarLanguageType = 0;

			LanguageKeyLength = 18;

			LanguageValueLength = 0;

			LanguageType = 1;

			StringType = 1;

			FixedFileInfoSignature = 0xfeef04bd;

			KeyString = "VS_VERSION_INFO";

			StringFileInfoKeyString = "StringFileInfo";

			VarFileInfoKeyString = "VarFileInfo";

			VarLanguageKeyString = "Translation";
		}

		/// <summary>
		/// Unmanaged buffer owned by this instance, allocated with AllocHGlobal and freed only in
		/// Release; every parse offset is relative to its start.
		/// </summary>
		unsafe private byte* pMemory;

		/// <summary>
		/// Parse cursor shared by all Read methods; each leaves it on the next 4-byte boundary
		/// after what it consumed.
		/// </summary>
		private UInt32 MyOffset;

		/// <summary>
		/// Byte count of pMemory; it stays 0 after the parameterless Install.
		/// </summary>
		private UInt32 MySize;

		/// <summary>
		/// MyLength, MyValueLength, MyType and MyKey hold the most recent header read by ReadHeader
		/// and are overwritten by the next call, so each caller checks them right after reading.
		/// </summary>
		private UInt16 MyLength;

		private UInt16 MyValueLength;

		private UInt16 MyType;

		private String MyKey;

		private String MyValueString;

		/// <summary>
		/// Points at the fixed block; every version property dereferences it, so those properties
		/// may only be used while a buffer is installed.
		/// </summary>
		unsafe private tagVS_FIXEDFILEINFO* pFixedMemory;

		private List<EvreRaVersionLanguage> MyVersionLanguageList;

		private List<EvreRaVersionVarLanguage> MyVersionVarLanguageList;

		/// <summary>
		/// Table being filled; ReadString appends to it, so ReadStringLanguage must set it before
		/// any ReadString call.
		/// </summary>
		private EvreRaVersionLanguage MyVersionLanguage;

		private EvreRaVersionVarLanguage MyVersionVarLanguage;

		#endregion

		#region Public

		public UInt32 Signature
		{
			get
			{
				return *(UInt32*)this.pFixedMemory;
			}
		}

		/// <summary>
		/// The structure version is one 4-byte field at offset 4; on little-endian memory its high
		/// word, the major part, sits at +6 and the minor part at +4.
		/// </summary>
		public Int32 StrucVersionMajor
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 6);
			}
		}

		public Int32 StrucVersionMinor
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 4);
			}
		}

		/// <summary>
		/// The file version is two 4-byte fields at +8 and +12, each with its more significant word
		/// at the higher address: major +10, minor +8, build +14, private +12. Setters clamp to
		/// 0..65535 and store the bits through Int16, so 65535 is written as -1 and reads back as
		/// 65535.
		/// </summary>
		public Int32 FileVersionMajor
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 10);
			}
			set
			{
				int s32 = value;

				if(value < 0)
					s32 = 0;
				else if(value > 0xffff)
					s32 = 0xffff;

				*(Int16*)((Byte*)this.pFixedMemory + 10) = (Int16)s32;
			}
		}

		public Int32 FileVersionMinor
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 8);
			}
			set
			{
				int s32 = value;

				if(value < 0)
					s32 = 0;
				else if(value > 0xffff)
					s32 = 0xffff;

				*(Int16*)((Byte*)this.pFixedMemory + 8) = (Int16)s32;
			}
		}

		public Int32 FileVersionBuild
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 14);
			}
			set
			{
				int s32 = value;

				if(value < 0)
					s32 = 0;
				else if(value > 0xffff)
					s32 = 0xffff;

				*(Int16*)((Byte*)this.pFixedMemory + 14) = (Int16)s32;
			}
		}

		public Int32 FileVersionPrivate
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 12);
			}
			set
			{
				int s32 = value;

				if(value < 0)
					s32 = 0;
				else if(value > 0xffff)
					s32 = 0xffff;

				*(Int16*)((Byte*)this.pFixedMemory + 12) = (Int16)s32;
			}
		}

		/// <summary>
		/// The product version uses the same layout at +16 and +20: major +18, minor +16, build
		/// +22, private +20.
		/// </summary>
		public Int32 ProductVersionMajor
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 18);
			}
			set
			{
				int s32 = value;

				if(value < 0)
					s32 = 0;
				else if(value > 0xffff)
					s32 = 0xffff;

				*(Int16*)((Byte*)this.pFixedMemory + 18) = (Int16)s32;
			}
		}

		public Int32 ProductVersionMinor
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 16);
			}
			set
			{
				int s32 = value;

				if(value < 0)
					s32 = 0;
				else if(value > 0xffff)
					s32 = 0xffff;

				*(Int16*)((Byte*)this.pFixedMemory + 16) = (Int16)s32;
			}
		}

		public Int32 ProductVersionBuild
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 22);
			}
			set
			{
				int s32 = value;

				if(value < 0)
					s32 = 0;
				else if(value > 0xffff)
					s32 = 0xffff;

				*(Int16*)((Byte*)this.pFixedMemory + 22) = (Int16)s32;
			}
		}

		public Int32 ProductVersionPrivate
		{
			get
			{
				return *(UInt16*)((Byte*)this.pFixedMemory + 20);
			}
			set
			{
				int s32 = value;

				if(value < 0)
					s32 = 0;
				else if(value > 0xffff)
					s32 = 0xffff;

				*(Int16*)((Byte*)this.pFixedMemory + 20) = (Int16)s32;
			}
		}

		/// <summary>
		/// Raw mask word at +24, which marks which bits of FileFlags are meaningful.
		/// </summary>
		public EvreRaVersionFileFlags FileFlagsMask
		{
			get
			{
				return (EvreRaVersionFileFlags)(*(UInt32*)((Byte*)this.pFixedMemory + 24));
			}
		}

		/// <summary>
		/// The getter ANDs the flags word at +28 with the mask at +24, e.g. flags 0x3 with mask 0x1
		/// read as 0x1. The setter stores the value unmasked, so bits outside the mask stay in
		/// memory but are not returned.
		/// </summary>
		public EvreRaVersionFileFlags FileFlags
		{
			get
			{
				UInt32 flags = (*(UInt32*)((Byte*)this.pFixedMemory + 28) & *(UInt32*)((Byte*)this.pFixedMemory + 24));

				return (EvreRaVersionFileFlags)flags;
			}
			set
			{
				*(Int32*)((Byte*)this.pFixedMemory + 28) = (Int32)value;
			}
		}

		public EvreRaVersionFileOS FileOS
		{
			get
			{
				return (EvreRaVersionFileOS)(*(UInt32*)((Byte*)this.pFixedMemory + 32));
			}
			set
			{
				*(Int32*)((Byte*)this.pFixedMemory + 32) = (Int32)value;
			}
		}

		public EvreRaVersionDriver FileSubtype
		{
			get
			{
				return (EvreRaVersionDriver)(*(UInt32*)((Byte*)this.pFixedMemory + 40));
			}
		}

		public List<EvreRaVersionLanguage> VersionLanguageList
		{
			get
			{
				return this.MyVersionLanguageList;
			}
		}

		public List<EvreRaVersionVarLanguage> VersionVarLanguageList
		{
			get
			{
				return this.MyVersionVarLanguageList;
			}
		}
		#endregion

		#region Internal
		/// <summary>
		/// Builds a viewer with a default fixed block and no string tables, so the version
		/// properties can be set without reading a file.
		/// </summary>
		public EvreRaVersionViewer()
		{
			Install();
		}

		/// <summary>
		/// With Install false nothing is allocated, and pFixedMemory stays null until a later
		/// install sets it.
		/// </summary>
		internal EvreRaVersionViewer(Boolean Install)
		{
			if(Install)
				this.Install();
		}

		/// <summary>
		/// Frees the unmanaged buffer when Dispose was never called.
		/// </summary>
		~EvreRaVersionViewer()
		{
			this.Release();
		}

		/// <summary>
		/// Copies Size bytes at Offset from the reader into a new buffer and parses them. A null or
		/// unreadable reader, a negative or oversized range, a failed allocation, a short read or
		/// malformed data all return false; failures after allocation also call Release, which
		/// nulls both lists. Alignment is counted from the buffer start, so Offset must point at
		/// the start of the version structure.
		/// </summary>
		unsafe public Boolean Install(EvreRaReader Reader, Int64 Offset, Int64 Size)
		{
			if(Reader == null)
				return false;
			if(!Reader.CanRead)
				return false;
			if(Offset < 0 || Size < 0 || Size > Int32.MaxValue)
				return false;

			uint cb = (UInt32)Size;
			void* v = null;
			try
			{
				// AllocHGlobal throws OutOfMemoryException rather than returning null; catching it
				// leaves v null, so the check below returns false.
				v = (void*)Marshal.AllocHGlobal((Int32)cb);
			}
			catch(OutOfMemoryException)
			{
			}
			this.pMemory = (Byte*)v;
			if(v == null)
				return false;

			if(!Reader.Read(false, v, Offset, Size))
			{
				this.Release();
				return false;
			}

			// The parse starts at the buffer start with fresh lists, so tables from an earlier
			// parse are not mixed in.
			this.MyOffset = 0;

			this.MySize = cb;

			this.MyVersionLanguageList = new List<EvreRaVersionLanguage>();

			this.MyVersionVarLanguageList = new List<EvreRaVersionVarLanguage>();

			if(!ReadVersionInfo())
			{
				this.Release();
				return false;
			}

			return true;
		}

		unsafe private void Install()
		{
			this.MyVersionLanguageList = new List<EvreRaVersionLanguage>();

			this.MyVersionVarLanguageList = new List<EvreRaVersionVarLanguage>();

			void* v = (void*)Marshal.AllocHGlobal(52);
			this.pMemory = (Byte*)v;
			this.pFixedMemory = (tagVS_FIXEDFILEINFO*)v;

			*(Int32*)this.pFixedMemory = unchecked((Int32)0xfeef04bd); // Int32 型の範囲を超える
			*(Int32*)((Byte*)this.pFixedMemory + 4) = 0x00010000;
			*(Int32*)((Byte*)this.pFixedMemory + 8) = 0x00010000;
			*(Int32*)((Byte*)this.pFixedMemory + 12) = 0x00000001;
			*(Int32*)((Byte*)this.pFixedMemory + 16) = 0x00010000;
			*(Int32*)((Byte*)this.pFixedMemory + 20) = 0x00000001;
			*(Int32*)((Byte*)this.pFixedMemory + 24) = 0x0000003f;
			*(Int32*)((Byte*)this.pFixedMemory + 28) = 0x00000000;
			*(Int32*)((Byte*)this.pFixedMemory + 32) = 0x00000004;
			*(Int32*)((Byte*)this.pFixedMemory + 40) = 0x00000000;
			*(Int32*)((Byte*)this.pFixedMemory + 44) = 0x00000000;
			*(Int32*)((Byte*)this.pFixedMemory + 48) = 0x00000000;
		}

		/// <summary>
		/// Writes the upper 16 bits of the 4-byte field at Offset, which on little-endian memory
		/// sit at Offset+2, after clamping value to 0..65535 like the property setters do;
		/// SetLowWord writes the lower half at Offset itself.
		/// </summary>
		unsafe private void SetHighWord(UInt32 Offset, int value)
		{
			int s32 = value;

			if(value < 0)
				s32 = 0;
			else if(value > UInt16.MaxValue)
				s32 = ushort.MaxValue;

			*(Int16*)((Byte*)this.pFixedMemory + Offset + 2U) = (Int16)s32;
		}

		unsafe private void SetLowWord(UInt32 Offset, int value)
		{
			int s32 = value;

			if(value < 0)
				s32 = 0;
			else if(value > UInt16.MaxValue)
				s32 = ushort.MaxValue;

			*(Int16*)((Byte*)this.pFixedMemory + Offset) = (Int16)s32;
		}

		unsafe private UInt16 GetHighWord(UInt32 Offset)
		{
			return *(UInt16*)((Byte*)this.pFixedMemory + Offset + 2U);
		}

		unsafe private UInt16 GetLowWord(UInt32 Offset)
		{
			return *(UInt16*)((Byte*)this.pFixedMemory + Offset);
		}

		/// <summary>
		/// Reads the 6-byte header (total length, value length, type) at the cursor, then the
		/// null-terminated UTF-16 key, and leaves the cursor on the next 4-byte boundary. Returns
		/// false when fewer than 6 bytes remain or no terminator appears before the buffer end.
		/// Example: the root at 0 with the 15-character key ends at 6 + 16*2 = 38, rounded up to
		/// 40.
		/// </summary>
		unsafe private Boolean ReadHeader()
		{
			UInt32 offset = this.MyOffset;

			if(offset + 6 > this.MySize)
				return false;

			byte* p = this.pMemory;

			this.MyLength = *(UInt16*)(p + offset);
			this.MyValueLength = *(UInt16*)(p + offset + 2U);
			this.MyType = *(UInt16*)(p + offset + 4U);

			this.MyOffset = offset + 6U;

			// l counts the whole UTF-16 characters left after the header; the scan stops there, so
			// the key cannot run past the buffer.
			int l = (int)(this.MySize - offset - 6) >> 1;
			if(l <= 0)
				return false;

			int i = 0;
			Char* k = (Char*)(p + offset + 6U);
			while(i < l && *(UInt16*)k != 0)
			{
				i++;
				k++;
			}
			if(i >= l)
				return false;
			this.MyKey = new String((Char*)(p + offset + 6U), 0, i);

			// Adding 3 and clearing the low two bits rounds up to a multiple of 4, e.g. 38 becomes
			// 40 and 40 stays 40.
			this.MyOffset = ((this.MyOffset + ((UInt32)(i * 2) + 2) + 3) >> 2) << 2;

			return true;
		}

		/// <summary>
		/// Reads a null-terminated UTF-16 string with the same bounded scan as ReadHeader and
		/// aligns the cursor past it; an empty value still consumes its 2-byte terminator.
		/// </summary>
		unsafe private Boolean ReadValueString()
		{
			int l = (int)(this.MySize - this.MyOffset) >> 1;
			if(l <= 0)
				return false;

			int i = 0;
			Char* k = (Char*)(this.pMemory + this.MyOffset);
			while(i < l && *(UInt16*)k != 0)
			{
				i++;
				k++;
			}
			if(i >= l)
				return false;
			this.MyValueString = new String((Char*)(this.pMemory + this.MyOffset), 0, i);

			this.MyOffset = ((this.MyOffset + ((UInt32)(i * 2) + 2) + 3) >> 2) << 2;

			return true;
		}

		/// <summary>
		/// Reads one name/value pair into MyVersionLanguage. The header's value length counts
		/// UTF-16 characters including the terminator, so the value 1.0 needs 4; any other count
		/// fails the whole parse. The cursor ends after the aligned value, not at the entry's own
		/// total length.
		/// </summary>
		private Boolean ReadString()
		{
			if(!ReadHeader())
				return false;

			if(this.MyType != StringType)
				return false;

			if(!ReadValueString())
				return false;

			if(this.MyValueLength != (this.MyValueString.Length + 1))
				return false;

			this.MyVersionLanguage.AddItem(this.MyKey, this.MyValueString);

			return true;
		}

		/// <summary>
		/// Reads one string table. Its header must carry an eight-character key, text type and zero
		/// value length; ReadString then runs until the cursor reaches the end given by the
		/// header's total length. Example: a table at 100 with length 78 ends at 100+78 rounded up
		/// to 180. The result is true only if the cursor lands exactly on that end.
		/// </summary>
		private Boolean ReadStringLanguage()
		{
			UInt32 nextoffset = this.MyOffset;

			if(!ReadHeader())
				return false;

			if(this.MyKey.Length != 8)
				return false;
			if(this.MyType != LanguageType)
				return false;
			if(this.MyValueLength != LanguageValueLength)
				return false;

			this.MyVersionLanguage = new EvreRaVersionLanguage(this.MyKey);

			nextoffset = ((nextoffset + this.MyLength + 3) >> 2) << 2;

			// An empty table, whose header alone reaches the end, adds a language with no strings.
			while(this.MyOffset < nextoffset)
			{
				if(!ReadString())
					return false;
			}

			this.MyVersionLanguageList.Add(this.MyVersionLanguage);

			return this.MyOffset == nextoffset;
		}

		/// <summary>
		/// Reads one Translation entry: binary type, a value length that is a multiple of 4, then
		/// every 4-byte word from the aligned cursor up to the entry end. Example: 6 header bytes
		/// plus the 24-byte key give 30, aligned to 32, so an entry with one word has a length of
		/// 36.
		/// </summary>
		unsafe private Boolean ReadVarLanguage()
		{
			UInt32 nextoffset = this.MyOffset;

			if(!ReadHeader())
				return false;

			if(this.MyKey != VarLanguageKeyString)
				return false;
			if(this.MyType != VarLanguageType)
				return false;
			if(this.MyValueLength % VarLanguageValueLength != 0)
				return false;

			nextoffset = ((nextoffset + this.MyLength + 3) >> 2) << 2;
			// The word loop has no bounds check of its own, so the entry end must lie inside the
			// buffer before any word is read.
			if(nextoffset > this.MySize)
				return false;

			this.MyVersionVarLanguage = new EvreRaVersionVarLanguage();

			UInt32* p = (UInt32*)(this.pMemory + this.MyOffset);
			// The cursor and the end are both multiples of 4, so stepping by 4 lands exactly on
			// the end.
			while(this.MyOffset < nextoffset)
			{
				UInt32 id = *p;
				this.MyVersionVarLanguage.AddItem(id);
				p++;
				this.MyOffset += 4;
			}

			this.MyVersionVarLanguageList.Add(this.MyVersionVarLanguage);

			return this.MyOffset == nextoffset;
		}

		/// <summary>
		/// Checks the root header for the expected key, binary type and 52-byte value, reads the
		/// fixed block, then consumes child blocks until the buffer ends. A StringFileInfo block
		/// must hold at least one table, because the do loop runs once before its test. A
		/// VarFileInfo header is followed here by exactly one Translation entry, and any other key
		/// fails the parse.
		/// </summary>
		private Boolean ReadVersionInfo()
		{
			if(!ReadHeader())
				return false;
			if(this.MyKey != KeyString)
				return false;
			if(this.MyType != Type)
				return false;
			if(this.MyValueLength != ValueLength)
				return false;
			if(!ReadFixedFileInfo())
				return false;

			// The root's total length is not consulted; children are read until the cursor reaches
			// MySize, and the final check then allows alignment padding, e.g. a size of 754
			// requires the cursor to end at 756.
			while(this.MyOffset < this.MySize)
			{
				UInt32 nextoffset = this.MyOffset;
				if(!ReadHeader())
					return false;

				if(this.MyKey == StringFileInfoKeyString)
				{
					if(this.MyType != StringFileInfoType)
						return false;
					if(this.MyValueLength != StringFileInfoValueLength)
						return false;

					// one string table per language
					nextoffset = ((nextoffset + this.MyLength + 3) >> 2) << 2;
					do
					{
						if(!ReadStringLanguage())
							return false;
					}
					while(this.MyOffset < nextoffset);
				}
				else if(this.MyKey == VarFileInfoKeyString)
				{
					if(this.MyType != VarFileInfoType)
						return false;
					if(this.MyValueLength != VarFileInfoValueLength)
						return false;

					if(!ReadVarLanguage())
						return false;
				}
				else
				{
					return false;
				}
			}

			// the last value may be padded past a size that is not a multiple of 4
			return this.MyOffset == ((this.MySize + 3) >> 2) << 2;
		}

		/// <summary>
		/// Frees the buffer and clears the pointers, cursor, size and both lists; a second call
		/// finds pMemory null and does nothing.
		/// </summary>
		unsafe public void Release()
		{
			byte* p = this.pMemory;
			if(p != null)
			{
				void* v = (void*)p;
				Marshal.FreeHGlobal((IntPtr)v);
				this.pMemory = null;
				this.pFixedMemory = null;
				this.MyOffset = 0;
				this.MySize = 0;
				this.MyVersionLanguageList = null;
				this.MyVersionVarLanguageList = null;
			}
		}

		/// <summary>
		/// Picks a string table for a culture name. An exact LCID match returns at once; otherwise
		/// the last table sharing the primary ID wins, then a language-0 table, then the first
		/// table. A single table is returned without comparison. Example: for 0x0809 with tables
		/// 0409 and 0000 there is no exact match, and 0x0409 &amp; 0x3FF equals 0x0809 &amp; 0x3FF,
		/// so 0409 is chosen.
		/// </summary>
		public EvreRaVersionLanguage GetCurrectLanguage(String Letter)
		{
			if(this.MyVersionLanguageList == null || this.MyVersionLanguageList.Count == 0)
				return null;
			else if(this.MyVersionLanguageList.Count == 1)
				return this.MyVersionLanguageList[0];

			// An unknown or empty name gives 0, which then matches a language-0 table exactly.
			int LanguageID = GetLCID(Letter);
			// PRIMARYLANGID: the low 10 bits of the language ID
			int Key = LanguageID & 0x3FF;

			EvreRaVersionLanguage defaultlanguage = null;
			EvreRaVersionLanguage languageprimary = null;

			foreach(EvreRaVersionLanguage language in this.MyVersionLanguageList)
			{
				// lcid 0 is tested before the primary ID, so a language-0 table is never taken as
				// a primary match.
				int lcid = language.LCID;
				if(lcid == LanguageID)
					return language;
				else if(lcid == 0)
					defaultlanguage = language;
				else if(language.PrimaryID == Key)
					languageprimary = language;
			}

			if(languageprimary != null)
				return languageprimary;
			if(defaultlanguage != null)
				return defaultlanguage;

			return this.MyVersionLanguageList[0];
		}

		/// <summary>
		/// Same selection as the overload above, using the LCID of the current thread culture.
		/// </summary>
		public EvreRaVersionLanguage GetCurrectLanguage()
		{
			if(this.MyVersionLanguageList == null || this.MyVersionLanguageList.Count == 0)
				return null;
			else if(this.MyVersionLanguageList.Count == 1)
				return this.MyVersionLanguageList[0];

			int LanguageID = CultureInfo.CurrentCulture.LCID;
			// PRIMARYLANGID: the low 10 bits of the language ID
			int Key = LanguageID & 0x3FF;

			EvreRaVersionLanguage defaultlanguage = null;
			EvreRaVersionLanguage languageprimary = null;

			foreach(EvreRaVersionLanguage language in this.MyVersionLanguageList)
			{
				int lcid = language.LCID;
				if(lcid == LanguageID)
					return language;
				else if(lcid == 0)
					defaultlanguage = language;
				else if(language.PrimaryID == Key)
					languageprimary = language;
			}

			if(languageprimary != null)
				return languageprimary;
			if(defaultlanguage != null)
				return defaultlanguage;

			return this.MyVersionLanguageList[0];
		}

		/// <summary>
		/// Returns the LCID of any culture name that GetCultureInfo accepts, and 0 instead of
		/// throwing for null, empty or unknown names.
		/// </summary>
		public static Int32 GetLCID(String Letter)
		{
			int lcid = 0;
			CultureInfo culture = null;

			if(Letter != null && Letter != String.Empty)
			{
				try
				{
					culture = CultureInfo.GetCultureInfo(Letter);
					lcid = culture.LCID;
				}
				catch(Exception)
				{
					return lcid;
				}
			}

			return lcid;
		}

		/// <summary>
		/// Both paths release the unmanaged buffer, the only resource held, so the finalizer and
		/// Dispose have the same effect.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(Boolean Closing)
		{
			if(Closing)
				Release();
			else
				Release();
		}

		/// <summary>
		/// Frees the buffer now and skips the finalizer, which would otherwise call Release again.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
