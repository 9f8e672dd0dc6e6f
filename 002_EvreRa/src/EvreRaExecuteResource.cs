/*
 * Describes one executable resource and reads manifest resources out of a managed assembly image.
 * The viewer fills in EvreRaExecuteResourceItem's fields directly, and its string properties turn
 * them into display text, preferring names over numbers. EvreRaExecuteAssembly derives from
 * MarshalByRefObject, so it can live in another AppDomain and be called through a proxy.
 * GetManifestResourceNames must run first, because it loads the assembly that
 * GetManifestResourceStream reads from.
 */
using System;
using System.Globalization;

//!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
//!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
//!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
//!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
//!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

namespace EvreRa
{
	/// <summary>
	/// One entry of the viewer's resource list; icon and cursor entries point into a shared viewer
	/// through IconCursorViewerIndex, while manifest bitmaps keep only ResourceName.
	/// </summary>
	public class EvreRaExecuteResourceItem
	{
		internal Boolean ManifestResource;
		internal UInt32 LanguageID;
		internal UInt32 ResourceID;
		internal UInt32 CodePage;
		internal EvreRaExecuteResourceType ResourceType;
		internal Int64 ResourceOffset;
		internal Int32 ResourceSize;
		internal String TypeName;
		internal String ResourceName;
		internal Int32 IconCursorViewerIndex;
		internal EvreRaIconCursorViewer IconCursorViewer;
		internal EvreRaBitmapViewer BitmapViewer;

		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

		public EvreRaExecuteResourceItem()
		{
		}

		public EvreRaExecuteResourceType Type
		{
			get { return ResourceType; }
		}

		public String TypeString
		{
			get
			{
				if(TypeName != null) return TypeName;
				// Every value from 0 to Manifest (24) has an enum name, so only larger values fall
				// back to "Unknown"; a set TypeName overrides both.
				if(ResourceType > EvreRaExecuteResourceType.Manifest) return "Unknown";
				return ResourceType.ToString();
			}
		}

		public String ResourceString
		{
			get
			{
				if(ResourceName != null) return ResourceName;
				return ResourceID.ToString();
			}
		}

		public String LanguageString
		{
			get
			{
				// Zero is shown as "0"; other values are tried as a culture LCID, so 1033 gives
				// "en-US", and an LCID the runtime rejects falls back to the number.
				if(LanguageID != 0)
				{
					try
					{
						var Name = new CultureInfo((Int32)LanguageID).Name;
						return Name;
					}
					catch(Exception) {}
				}
				return LanguageID.ToString();
			}
		}

		public override String ToString()
		{
			String str;
			if(ResourceName != null) str = ResourceName;
			else str = ResourceID.ToString();
			return "Type=" + TypeString + ", Resource=" + str + ", Language=" + LanguageString + ", Offset=" + ResourceOffset + ", Size=" + ResourceSize;
		}
	};

	public class EvreRaExecuteAssembly : MarshalByRefObject
	{
		private System.Reflection.Assembly MyAssembly;

		public EvreRaExecuteAssembly()
		{
		}

		public String[] GetManifestResourceNames(byte[] ByteArray)
		{
			try
			{
				if(ByteArray != null && ByteArray.Length != 0)
				{
					// Reflection-only loading reads metadata and resources without running the
					// assembly's code; null, empty or unloadable bytes give an empty array.
					System.Reflection.Assembly Assembly = System.Reflection.Assembly.ReflectionOnlyLoad(ByteArray);
					MyAssembly = Assembly;
					String[] NameArray = Assembly.GetManifestResourceNames();
					return NameArray;
				}
			}
			catch(Exception) {}
			return new string[]{};
		}

		public System.IO.Stream GetManifestResourceStream(String ResourceName)
		{
			if(MyAssembly == null) return null;
			try
			{
				// A missing name gives null, and a lookup or cast that throws is swallowed and
				// also gives null.
				System.IO.UnmanagedMemoryStream ResourceStream = (System.IO.UnmanagedMemoryStream)MyAssembly.GetManifestResourceStream(ResourceName);
				return ResourceStream;
			}
			catch(Exception) {}
			return null;
		}
	};
}
