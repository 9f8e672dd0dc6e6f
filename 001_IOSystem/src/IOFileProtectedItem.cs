/*
 * Holds a name, path, type byte, index and size for one entry; only the name is set at
 * construction, and the other fields stay zero or null until they are assigned.
 */
namespace IOSystem
{
	public class IOFileProtectedItem
	{
		private byte MyType;

		private string MyName;

		private string MyPath;

		private int MyIndex;

		private long MySize;

		public byte Type
		{
			get
			{
				return MyType;
			}
			set
			{
				MyType = value;
			}
		}

		public string Name
		{
			get
			{
				return MyName;
			}
			set
			{
				MyName = value;
			}
		}

		public string Path
		{
			get
			{
				return MyPath;
			}
			set
			{
				MyPath = value;
			}
		}

		public int Index
		{
			get
			{
				return MyIndex;
			}
			set
			{
				MyIndex = value;
			}
		}

		public long Size
		{
			get
			{
				return MySize;
			}
			set
			{
				MySize = value;
			}
		}

		public IOFileProtectedItem(string Name)
			: base()
		{
			MyName = Name;
		}
	}
}
