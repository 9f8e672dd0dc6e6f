/*
 * Holds one key/value pair of a version string table. The key is kept as text and can also be read
 * or set as an EvreRaVersionStringKey value. Sizes are given in UTF-16 bytes, including a
 * terminating null.
 */
using System;

namespace EvreRa
{
	public class EvreRaVersionString
	{
		string MyKey;
		string MyValue;

		internal UInt32 Offset;
		internal UInt32 OffsetValue;
		internal UInt16 Length;

		public String Key { get { return MyKey; } }
		public EvreRaVersionStringKey KeyEnum
		{
			get
			{
				try
				{
					// The parse ignores case. An unrecognized or unparsable key makes the getter
					// return Comments.
					return ((EvreRaVersionStringKey)Enum.Parse(typeof(EvreRaVersionStringKey), MyKey, true));
				}
				catch (Exception) { }
				return (EvreRaVersionStringKey.Comments);
			}

			set { MyKey = ((EvreRaVersionStringKey)value).ToString(); }
		}
		public String Value
		{
			get { return MyValue; }
			set
			{
				if (value == null)
					value = String.Empty;

				MyValue = value;
			}
		}

		/// <summary>
		/// The value's character count plus a terminating null, as wValueLength holds it.
		/// </summary>
		public UInt16 ValueLength { get { return (UInt16)(MyValue.Length + 1); } }
		/// <summary>
		/// Two bytes per character plus two for the null terminator. For example, the key
		/// "Comments" has 8 characters, giving 8 × 2 + 2 = 18 bytes.
		/// </summary>
		public UInt32 KeySize { get { return (uint)(MyKey.Length * 2 + 2); } }
		public UInt32 ValueSize { get { return (uint)(MyValue.Length * 2 + 2); } }

		internal EvreRaVersionString(string Key, string Value)
		{
			MyKey = Key;
			MyValue = Value;
		}

		public EvreRaVersionString(EvreRaVersionStringKey KeyEnum, string Value)
		{
			if (Value == null)
				Value = String.Empty;

			MyKey = KeyEnum.ToString();
			MyValue = Value;
		}
	}
}
