/*
 * Provides a global-memory drag medium that owns no memory: Handle is always zero, Release does
 * nothing, and only Tag keeps caller state.
 */
using System;

namespace IOSystem
{
	public class IODragGlobalMemoryDefault : IIODragHandle
	{
		private object myTag;

		public virtual IntPtr Handle
		{
			get
			{
                IntPtr t;
                t = default(IntPtr);
                return t;
			}
		}

		public virtual IODragMediumType HandleType
		{
			get
			{
                return IODragMediumType.GlobalMemory;
			}
		}

		public virtual object Tag
		{
			get
			{
                return myTag;
			}
			set
			{
                myTag = value;
			}
		}

		public virtual void Release()
		{
		}
	}
}
