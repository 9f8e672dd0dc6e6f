/*
 * Describes one file-system change as an action plus an optional new name and old name; the
 * shorter constructors leave the omitted names null.
 */
namespace IOSystem
{
	public class IOWatcherInfo
	{
		private string NameStr;
		private string OldNameStr;
		private IOSystemFileAction ActionNo;

		public string Name
		{
			get
			{
				return NameStr;
			}
			set
			{
				NameStr = value;
			}
		}

		public string OldName
		{
			get
			{
				return OldNameStr;
			}
			set
			{
				OldNameStr = value;
			}
		}

		public IOSystemFileAction Action
		{
			get
			{
				return ActionNo;
			}
			set
			{
				ActionNo = value;
			}
		}

		public IOWatcherInfo(string Name, string OldName, IOSystemFileAction Action)
			: base()
		{
			NameStr = Name;
			OldNameStr = OldName;
			ActionNo = Action;
		}

		public IOWatcherInfo(string Name, IOSystemFileAction Action)
			: base()
		{
			NameStr = Name;
			ActionNo = Action;
		}

		public IOWatcherInfo(IOSystemFileAction Action)
			: base()
		{
			ActionNo = Action;
		}

		public override string ToString()
		{
			// A null Name prints only the action and ignores OldName; with both names set the
			// output is "action, old, new", otherwise it is "action, name".
			if (NameStr == null)
			{
				return ActionNo.ToString();
			}
			if (OldNameStr != null)
			{
				return ActionNo.ToString() + ", " + OldNameStr + ", " + NameStr;
			}
			return ActionNo.ToString() + ", " + NameStr;
		}
	}
}
