/*
 * Holds the entries of an icon or cursor list read through an EvreRaReader and hands out one entry
 * at a time, by index, as a drawable image, icon or cursor. Install or Open stores the reader and
 * a fresh empty list before ReadIconCursorMemory or ReadHeader runs. The icon/cursor flag, reader
 * and list are shared by every getter. Release, Dispose and the finalizer drop the reader and
 * list, after which every getter returns null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace EvreRa
{
	/// <summary>
	/// Plain per-entry values; the viewer picks a drawing routine from BitCount.
	/// </summary>
	public class EvreRaIconCursorItem
	{
		internal Int32 BitCount;

		internal Int32 Offset;

		internal Int32 Width;

		internal Int32 Height;

		internal Int32 ResourceSize;

		internal Int32 ColorCount;

		internal Int32 HotspotX;

		internal Int32 HotspotY;

		public EvreRaIconCursorItem()
		{
		}
	}

	public partial class EvreRaIconCursorViewer : IDisposable
	{
		#region Default Functions

		private Boolean MyHasIcon;

		private Int32 MyHotspotX;

		private Int32 MyHotspotY;

		private EvreRaReader MyReader;

		private List<EvreRaIconCursorItem> MyItemList;
		#endregion

		#region Public
		public Boolean IsIconList
		{
			get
			{
				return this.MyHasIcon;
			}
		}

		/// <summary>
		/// This is only the negation of the flag, so a new viewer that Install has not yet set
		/// reports itself as a cursor list.
		/// </summary>
		public Boolean IsCursorList
		{
			get
			{
				return !this.MyHasIcon;
			}
		}

		/// <summary>
		/// Returns the live list, not a copy; it is null before Install or Open and after Release
		/// or Dispose.
		/// </summary>
		public List<EvreRaIconCursorItem> ItemList
		{
			get
			{
				return this.MyItemList;
			}
		}
		#endregion

		#region Internal
		public EvreRaIconCursorViewer()
		{
		}

		~EvreRaIconCursorViewer()
		{
			this.MyReader = null;
			this.MyItemList = null;
		}

		public Boolean Install(Boolean HasIcon, EvreRaReader Viewer, Int64 Offset, Int32 ResourceSize, Int32 HotspotX, Int32 HotspotY)
		{
			this.MyHasIcon = HasIcon;

			this.MyHotspotX = HotspotX;

			this.MyHotspotY = HotspotY;

			this.MyReader = Viewer;

			// A new list on each call keeps entries from an earlier read out of this one.
			this.MyItemList = new List<EvreRaIconCursorItem>();

			return ReadIconCursorMemory(Offset, ResourceSize, HotspotX, HotspotY);
		}

		public void Release()
		{
			this.MyReader = null;

			this.MyItemList = null;
		}

		public Boolean Open(EvreRaReader Reader)
		{
			if(Reader == null)
				return false;

			this.MyReader = Reader;

			this.MyItemList = new List<EvreRaIconCursorItem>();

			// The reader and empty list stay set even when ReadHeader fails and false is returned.
			if(ReadHeader())
				return true;

			return false;
		}

		public EvreRaImage GetDrawImage(Int32 Index, UInt32 BackColor)
		{
			// A null list or an out-of-range index yields null; with 3 entries, index 3 returns
			// null.
			if(this.MyItemList != null && Index >= 0 && Index < this.MyItemList.Count)
			{
				EvreRaIconCursorItem iconcursoritem = this.MyItemList[Index];

				// Only bit counts 1, 4, 8, 24 and 32 have routines; any other value, such as 16,
				// leaves the switch and returns null.
				switch(iconcursoritem.BitCount)
				{
					case 1:
						if(this.MyHasIcon)
							return GetIconImage1Bit(iconcursoritem, BackColor);
						else
							return GetCursorImage1Bit(iconcursoritem, BackColor);
					case 4:
						if(this.MyHasIcon)
							return GetIconImage4Bit(iconcursoritem, BackColor);
						else
							return GetCursorImage4Bit(iconcursoritem, BackColor);
					case 8:
						if(this.MyHasIcon)
							return GetIconImage8Bit(iconcursoritem, BackColor);
						else
							return GetCursorImage8Bit(iconcursoritem, BackColor);
					case 24:
						if(this.MyHasIcon)
							return GetIconImage24Bit(iconcursoritem, BackColor);
						else
							return GetCursorImage24Bit(iconcursoritem, BackColor);
					case 32:
						if(this.MyHasIcon)
							return GetIconImage32Bit(iconcursoritem, BackColor);
						else
							return GetCursorImage32Bit(iconcursoritem, BackColor);
				}
			}

			return null;
		}

		public EvreRaIcon GetDrawIcon(Int32 Index)
		{
			if(this.MyItemList != null && Index >= 0 && Index < this.MyItemList.Count)
			{
				EvreRaIconCursorItem iconcursoritem = this.MyItemList[Index];

				switch(iconcursoritem.BitCount)
				{
					case 1:
						return GetIcon1Bit(iconcursoritem);
					case 4:
						return GetIcon4Bit(iconcursoritem);
					case 8:
						return GetIcon8Bit(iconcursoritem);
					case 24:
						return GetIcon24Bit(iconcursoritem);
					case 32:
						return GetIcon32Bit(iconcursoritem);
				}
			}

			return null;
		}

		public EvreRaCursor GetDrawCursor(Int32 Index)
		{
			if(this.MyItemList != null && Index >= 0 && Index < this.MyItemList.Count)
			{
				EvreRaIconCursorItem iconcursoritem = this.MyItemList[Index];

				switch(iconcursoritem.BitCount)
				{
					case 1:
						return GetCursor1Bit(iconcursoritem);
					case 4:
						return GetCursor4Bit(iconcursoritem);
					case 8:
						return GetCursor8Bit(iconcursoritem);
					case 24:
						return GetCursor24Bit(iconcursoritem);
					case 32:
						return GetCursor32Bit(iconcursoritem);
				}
			}

			return null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(Boolean Closing)
		{
			// Both branches end with the reader and list cleared, since Release does the same
			// work.
			if(Closing)
			{
				this.MyReader = null;
				this.MyItemList = null;
			}
			else
			{
				Release();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// The references are already cleared, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
