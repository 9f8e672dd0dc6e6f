/*
 * Describes one file-system entry: its name, directory, combined full path, size, attribute flags
 * and creation, last-access and last-write times. An entry is built either from plain values or
 * from a find-data record. With find data, the size comes from its two 32-bit halves, so high 1
 * and low 16 give 4,294,967,312, and each file time goes through IOTime.FileToDateTime. The Is
 * properties each test one IOSystemAttribute flag against Attributes. Every field can be set
 * later, but Path is worked out only in the constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace IOSystem
{
	public class IOSystemEntry
	{
		private IOSystemAttribute MyAttrib;
		private string MyName;
		private string MyDir;
		private string MyFullPath;
		private long MySize;
		private DateTime MyCreationTime;
		private DateTime MyLastAccessTime;
		private DateTime MyLastWriteTime;

		public bool IsReadOnly
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Each Is property is true only when every bit of its flag is set in Attributes;
				// the others below follow the same test with their own flag.
				bool result = (this.MyAttrib & IOSystemAttribute.ReadOnly) == IOSystemAttribute.ReadOnly;
				return result;
			}
		}

		public bool IsHidden
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Hidden) == IOSystemAttribute.Hidden;
				return result;
			}
		}

		public bool IsSystem
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.System) == IOSystemAttribute.System;
				return result;
			}
		}

		public bool IsDirectory
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Directory) == IOSystemAttribute.Directory;
				return result;
			}
		}

		public bool IsArchive
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Archive) == IOSystemAttribute.Archive;
				return result;
			}
		}

		public bool IsDevice
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Device) == IOSystemAttribute.Device;
				return result;
			}
		}

		public bool IsNormal
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Normal) == IOSystemAttribute.Normal;
				return result;
			}
		}

		public bool IsTemporary
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Temporary) == IOSystemAttribute.Temporary;
				return result;
			}
		}

		public bool IsSparseFile
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.SparseFile) == IOSystemAttribute.SparseFile;
				return result;
			}
		}

		public bool IsReparsePoint
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.ReparsePoint) == IOSystemAttribute.ReparsePoint;
				return result;
			}
		}

		public bool IsCompressed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Compressed) == IOSystemAttribute.Compressed;
				return result;
			}
		}

		public bool IsOffline
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Offline) == IOSystemAttribute.Offline;
				return result;
			}
		}

		public bool IsNotContentIndexed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.NotContentIndexed) == IOSystemAttribute.NotContentIndexed;
				return result;
			}
		}

		public bool IsEncrypted
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Encrypted) == IOSystemAttribute.Encrypted;
				return result;
			}
		}

		public bool IsVirtual
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = (this.MyAttrib & IOSystemAttribute.Virtual) == IOSystemAttribute.Virtual;
				return result;
			}
		}

		/// <summary>
		/// Replacing the attributes changes the answers of all the Is properties at once.
		/// </summary>
		public IOSystemAttribute Attributes
		{
			get
			{
				return this.MyAttrib;
			}
			set
			{
				this.MyAttrib = value;
			}
		}

		public string Name
		{
			get
			{
				return this.MyName;
			}
			set
			{
				this.MyName = value;
			}
		}

		public string Directory
		{
			get
			{
				return this.MyDir;
			}
			set
			{
				this.MyDir = value;
			}
		}

		/// <summary>
		/// Set separately from Name and Directory; changing either of those later does not update
		/// it.
		/// </summary>
		public string Path
		{
			get
			{
				return this.MyFullPath;
			}
			set
			{
				this.MyFullPath = value;
			}
		}

		/// <summary>
		/// Stored as given; the find-data constructor fills it from the two size halves.
		/// </summary>
		public long Size
		{
			get
			{
				return this.MySize;
			}
			set
			{
				this.MySize = value;
			}
		}

		public DateTime CreationTime
		{
			get
			{
				return this.MyCreationTime;
			}
			set
			{
				this.MyCreationTime = value;
			}
		}

		public DateTime LastAccessTime
		{
			get
			{
				return this.MyLastAccessTime;
			}
			set
			{
				this.MyLastAccessTime = value;
			}
		}

		public DateTime LastWriteTime
		{
			get
			{
				return this.MyLastWriteTime;
			}
			set
			{
				this.MyLastWriteTime = value;
			}
		}

		public IOSystemEntry(IOSystemAttribute Attributes, string Name, long Size, string Directory, DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime)
		{
			this.MyAttrib = Attributes;
			this.MyName = Name;
			this.MySize = Size;
			this.MyDir = Directory;
			DateTime dateTime = CreationTime;
			this.MyCreationTime = dateTime;
			dateTime = LastAccessTime;
			this.MyLastAccessTime = dateTime;
			DateTime lastWriteTime = LastWriteTime;
			this.MyLastWriteTime = lastWriteTime;
			// Path joins the two strings with no separator added, so Directory must end with one:
			// "C:\data\" plus "a.txt" gives "C:\data\a.txt". When either is null, Path stays null.
			if (Directory != null && Name != null)
			{
				this.MyFullPath = Directory + Name;
			}
		}

		/// <summary>
		/// Builds the entry from the walker's find data: attributes, the 64-bit size from its two
		/// halves and the three file times.
		/// </summary>
		internal unsafe IOSystemEntry(string Name, string Directory, _WIN32_FIND_DATAW* Data)
			: this((IOSystemAttribute)Data->dwFileAttributes, Name, ((long)Data->nFileSizeHigh << 32) | Data->nFileSizeLow, Directory,
				IOTime.FileToDateTime(Data->ftCreationTime.dwHighDateTime, Data->ftCreationTime.dwLowDateTime),
				IOTime.FileToDateTime(Data->ftLastAccessTime.dwHighDateTime, Data->ftLastAccessTime.dwLowDateTime),
				IOTime.FileToDateTime(Data->ftLastWriteTime.dwHighDateTime, Data->ftLastWriteTime.dwLowDateTime))
		{
		}

		/// <summary>
		/// Joins Name, Size, Attributes and the creation, last-access and last-write times with ",
		/// "; Directory and Path are left out, and the times use DateTime's default formatting.
		/// </summary>
		public override string ToString()
		{
			IOSystemAttribute myAttrib = this.MyAttrib;
			long mySize = this.MySize;
			string myName = this.MyName;
			string[] array = new string[]
			{
				myName,
				", ",
				mySize.ToString(),
				", "
			};
			string result = string.Concat(new string[]
			{
				string.Concat(new object[]
				{
					string.Concat(string.Concat(array), myAttrib.ToString()),
					", ",
					this.MyCreationTime,
					", "
				}),
				this.MyLastAccessTime.ToString(),
				", "
			}) + this.MyLastWriteTime;
			return result;
		}
	}
}
