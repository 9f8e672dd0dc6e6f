/*
 * Holds two separate helpers. IOSystemError is a mutable record of one failed file-system
 * operation: whether it was a directory, the error type and action, the names and destination
 * involved, and a message. IOShutDown maps a small enum onto ExitWindowsEx to log off, shut down,
 * reboot or power off, and uses Application.SetSuspendState to hibernate. IsFullDisk reads the
 * thread's last error code, so it says something only right after the failing call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;


namespace IOSystem
{
	public class IOSystemError
	{
		private bool MyIsDirectory;
		private IOSystemErrorType MyType;
		private IOSystemAction MyAction;
		private string MyName;
		private string MySource;
		private object MyDestination;
		private string MyMessage;
		public static bool IsFullDisk
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Compares against one fixed error code; any later call that resets the last error
				// changes the answer.
				bool result = Module1.GetLastError() == 112u;
				return result;
			}
		}
		public bool IsDirectory
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.MyIsDirectory;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.MyIsDirectory = value;
			}
		}
		public IOSystemErrorType Type
		{
			get
			{
				return this.MyType;
			}
			set
			{
				this.MyType = value;
			}
		}
		public IOSystemAction Action
		{
			get
			{
				return this.MyAction;
			}
			set
			{
				this.MyAction = value;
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
		public string Source
		{
			get
			{
				return this.MySource;
			}
			set
			{
				this.MySource = value;
			}
		}
		public object Destination
		{
			get
			{
				return this.MyDestination;
			}
			set
			{
				this.MyDestination = value;
			}
		}
		public string Message
		{
			get
			{
				return this.MyMessage;
			}
			set
			{
				this.MyMessage = value;
			}
		}
		public IOSystemError([param: MarshalAs(UnmanagedType.U1)] bool IsDirectory, IOSystemErrorType Type, IOSystemAction Action, string Name, string Source, object Destination, string Message)
		{
			this.MyIsDirectory = IsDirectory;
			this.MyType = Type;
			this.MyAction = Action;
			this.MyName = Name;
			this.MySource = Source;
			this.MyDestination = Destination;
			this.MyMessage = Message;
		}
		/// <summary>
		/// This overload leaves Message null.
		/// </summary>
		public IOSystemError([param: MarshalAs(UnmanagedType.U1)] bool IsDirectory, IOSystemErrorType Type, IOSystemAction Action, string Name, string Source, object Destination)
		{
			this.MyIsDirectory = IsDirectory;
			this.MyType = Type;
			this.MyAction = Action;
			this.MyName = Name;
			this.MySource = Source;
			this.MyDestination = Destination;
		}
		/// <summary>
		/// The directory flag, type and action always appear; Name, Source and Destination are
		/// appended only when non-null, and Message never is. A result looks like "False,
		/// &lt;type&gt;, &lt;action&gt;, a.txt".
		/// </summary>
		public override string ToString()
		{
			string result = string.Concat(new string[]
			{
				this.MyIsDirectory.ToString(),
				", ",
				this.MyType.ToString(),
				", ",
				this.MyAction.ToString()
			});
			if (this.MyName != null)
			{
				string name = this.MyName;
				result = result + ", " + name;
			}
			if (this.MySource != null)
			{
				string source = this.MySource;
				result = result + ", " + source;
			}
			object destination = this.MyDestination;
			if (destination != null)
			{
				string destinationText = destination.ToString();
				result = result + ", " + destinationText;
			}
			return result;
		}
	}
	public class IOShutDown
	{
		/// <summary>
		/// Maps the enum to an ExitWindowsEx mode. Values not listed keep mode at 0, which is the
		/// same mode as LogOff. Returns false only when ExitWindowsEx reports failure.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Run(IOShutDownEnum value)
		{
			uint mode = 0u;
			switch (value)
			{
			case IOShutDownEnum.LogOff:
				mode = 0u;
				break;
			case IOShutDownEnum.Shutdown:
				mode = 1u;
				break;
			case IOShutDownEnum.Reboot:
				mode = 2u;
				break;
			case IOShutDownEnum.PowerOff:
				mode = 8u;
				break;
			case IOShutDownEnum.PowerHibernate:
				// The two true arguments force the suspend and disable wake events; this branch
				// returns without reaching ExitWindowsEx.
				Application.SetSuspendState(PowerState.Hibernate, true, true);
				return true;
			}
			// The same second argument goes with every mode; a zero return from ExitWindowsEx
			// becomes false.
			int result = (Module1.ExitWindowsEx(mode, 262145u) == 0) ? 0 : 1;
			return result != 0;
		}
	}
}
