/*
 * Stores a pointer-sized value in a new 8-byte movable global-memory block offered as a
 * global-memory drag medium; Handle returns the block, not the stored value, until Release frees
 * it.
 */
using System;


namespace IOSystem
{
	public class IODragGlobalMemoryHandle : IIODragHandle
	{
		private unsafe void* MyMemory;

		private object myTag;

		public virtual unsafe IntPtr Handle
		{
			get
			{
                IntPtr t = new System.IntPtr(MyMemory);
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

		public unsafe IODragGlobalMemoryHandle(IntPtr Handle)
		{
            // Flag 2 asks for movable memory, so the block must be locked to get a pointer before
            // writing the value into it.
            void* t = Module1.GlobalAlloc(2u, 8uL);
            MyMemory = t;
            if ((IntPtr)t != IntPtr.Zero)
            {
                *(long*)Module1.GlobalLock(t) = Handle.ToInt64();
                Module1.GlobalUnlock(MyMemory);
            }
		}

		public virtual unsafe void Release()
		{
            void* t = MyMemory;
            if ((IntPtr)t != IntPtr.Zero)
            {
                Module1.GlobalFree(t);
                // Clearing the field turns a second Release into a no-op and makes Handle return
                // zero.
                MyMemory = null;
            }
		}
	}
}
