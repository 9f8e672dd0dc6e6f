/*
 * Wraps a Windows global-memory block that serves as a drag medium, exposing its raw handle and a
 * caller tag. Release unlocks any held view and then frees the block, while Unlocked only drops
 * the view and keeps the block.
 */
using System;

namespace IOSystem
{
	public class IOFileProtectedData : IIODragHandle
	{
		private unsafe void* MyMemory;

		private uint MyMemorySize;

		private unsafe uint* pCount;

		private unsafe byte* pMemory;

		private object MyTag;

		public virtual unsafe IntPtr Handle
		{
			get
			{
				void* ptr;
				return new IntPtr(ptr = MyMemory);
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
				return MyTag;
			}
			set
			{
				MyTag = value;
			}
		}

		public virtual unsafe void Release()
		{
			// A non-null pCount marks a locked view, so the block is unlocked before GlobalFree
			// and both view pointers are cleared.
			if (pCount != (void*)null)
			{
				Module1.GlobalUnlock(MyMemory);
				pCount = null;
				pMemory = null;
			}
			void* ptr;
			if ((ptr = MyMemory) != (void*)null)
			{
				Module1.GlobalFree(ptr);
				MyMemory = null;
			}
		}

		public unsafe void Unlocked()
		{
			if (pCount != (void*)null)
			{
				Module1.GlobalUnlock(MyMemory);
				pCount = null;
				pMemory = null;
			}
		}
	}
}
