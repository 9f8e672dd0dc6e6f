/*
 * Holds one key/value string pair of a version resource plus internal offset and length fields,
 * and reports each string's size as two-byte characters with a terminator.
 */
using Microsoft.Win32;
using System;
using System.CodeDom;
using System.Drawing.Drawing2D;

namespace IOSystem
{
	public class IOResourceVersionString
	{
		private string MyKey;

		private string MyValue;

		internal uint Offset;

		internal uint OffsetValue;

		internal ushort Length;

		public string Key
		{
			get
			{
                return MyKey;
			}
		}

		public IOResourceVersionStringKey KeyEnum
		{
			get
			{
				try
				{
                    IOResourceVersionStringKey t = (IOResourceVersionStringKey)Enum.Parse(typeof(IOResourceVersionStringKey), MyKey, true);
                    return t;
				}
				catch (Exception)
				{
				}
				// Keys matching no enum name, ignoring case, and a null key fall back to Comments.
				return IOResourceVersionStringKey.Comments;
			}
			set
			{
				MyKey = ((Enum)value).ToString();
			}
		}

		public string Value
		{
			get
			{
                return MyValue;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				MyValue = value;
			}
		}

		public ushort ValueLength
		{
			get
			{
                // Counts characters, terminator included, not bytes: "1.0" gives 4.
                return (ushort)(MyValue.Length + 1);
			}
		}

		public uint KeySize
		{
			get
			{
                // Bytes, terminator included: "FileVersion" has 11 characters and gives 24.
                return (uint)((MyKey.Length + 1) * 2);
			}
		}

		public uint ValueSize
		{
			get
			{
                return (uint)((MyValue.Length + 1) * 2);
			}
		}

		/// <summary>
		/// Stores Value as given; only the other constructor and the Value setter turn null into an
		/// empty string.
		/// </summary>
		internal IOResourceVersionString(string Key, string Value)
		{
			MyKey = Key;
			MyValue = Value;
		}

		public IOResourceVersionString(IOResourceVersionStringKey KeyEnum, string Value)
		{
			if (Value == null)
			{
				Value = string.Empty;
			}
			MyKey = ((Enum)KeyEnum).ToString();
			MyValue = Value;
		}
	}
}
