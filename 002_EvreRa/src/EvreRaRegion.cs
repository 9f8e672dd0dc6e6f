using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace EvreRa
{
	/// <summary>
	/// Class for region.
	/// </summary>
	public class EvreRaRegion
	{
		/// <summary>
		/// Private field,Storage List.
		/// </summary>
		private List<EvreRaRegionItem> MyItemList;
		/// <summary>
		/// Property HasItem.
		/// </summary>
		public bool HasItem
		{get {if(this.MyItemList.Count != 0){return true;}else{return false;}}}
		/// <summary>
		/// Constructor Of Class.
		/// </summary>
		/// <param name="Type">Region's type.</param>
		public EvreRaRegion(EvreRaRegionType Type)
		{
			this.MyItemList = new List<EvreRaRegionItem>();
			switch(Type)
			{
				case EvreRaRegionType.Rectangle:
					// The default shape fills the whole form and starts a fresh region.
					MyItemList.Add(new EvreRaRegionItem(false,EvreRaRegionPosX.Left,EvreRaRegionPosY.Top,true,true,0,0,0,0,EvreRaRegionCombine.Normal));
		            break;
		        case EvreRaRegionType.RectangleRound:
					// The default rounded outline follows the form's size, with corner ellipses 12
					// wide and 11 high.
					MyItemList.Add(new EvreRaRegionItem(EvreRaRegionPosX.Left,EvreRaRegionPosY.Top,true,true,0,0,0,0,12,11,EvreRaRegionCombine.Normal));
					break;
		        case EvreRaRegionType.Elliptic:
					MyItemList.Add(new EvreRaRegionItem(true,EvreRaRegionPosX.Left,EvreRaRegionPosY.Top,true,true,0,0,0,0,EvreRaRegionCombine.Normal));
					break;
			}
		}
		/// <summary>
		/// Constructor Of Class.
		/// </summary>
		public EvreRaRegion()
		{
			this.MyItemList = new List<EvreRaRegionItem>();
		}
		/// <summary>
		/// Function GetRegion.
		/// </summary>
		/// <param name="Handle">Target region.</param>
		/// <param name="Width">Width of Form.</param>
		/// <param name="Height">Height of Form.</param>
		private IntPtr GetRegion(IntPtr Handle,int Width,int Height,EvreRaRegionItem Item)
		{
    		int OutX;
    		int OutY;
    		IntPtr RetVal;
    		int ItemWidth;
    		int ItemHeight;
    		if(Item.RefWidth == true)
    		{
    			// When RefWidth is set, Width acts as an offset from the form width. A Width of
    			// -20 on a 300-wide form gives a shape 280 wide.
    			ItemWidth = Item.Width + Width;
    		}
    		else{ItemWidth = Item.Width;}
    		if(Item.RefHeight == true)
    		{
    			ItemHeight = Item.Height + Height;
    		}
    		else{ItemHeight = Item.Height;}
    		switch(Item.PosX)
    		{
    			case EvreRaRegionPosX.Left:
    			OutX = Item.X;
    			break;
    			case EvreRaRegionPosX.Middle:
    			// The shape is centred in the free space and then shifted by X. A form 300 wide
    			// with an item 100 wide gives OutX = X + 100.
    			OutX = Item.X + ((Width-ItemWidth)/2);
    			break;
    			case EvreRaRegionPosX.Right:
    			// Right anchoring measures from the form's right edge, so X is normally zero or
    			// negative. X=-50 with Width=300 gives OutX=250.
    			OutX = Item.X + Width;
    			break;
    			case EvreRaRegionPosX.Percent:
    			// Percent anchoring scales by 100000, so X is in thousandths of a percent of the
    			// free space: with X=50000, Width=400 and ItemWidth=100,
    			// OutX=(50000*300)/100000=150, which centres the shape. The product
    			// X*(Width-ItemWidth) must stay inside int range.
    			OutX = (Item.X*(Width-ItemWidth))/100000;
    			break;
    			default:
    			OutX = 0;
    			break;
    		}
    		switch(Item.PosY)
    		{
    			case EvreRaRegionPosY.Top:
    			OutY = Item.Y;
    			break;
    			case EvreRaRegionPosY.Middle:
    			OutY = Item.Y + ((Height-ItemHeight)/2);
    			break;
    			case EvreRaRegionPosY.Bottom:
    			OutY = Item.Y + Height;
    			break;
    			case EvreRaRegionPosY.Percent:
    			OutY = (Item.Y*(Height-ItemHeight))/100000;
    			break;
    			default:
    			OutY = 0;
    			break;
    		}
    		// The right and bottom edges get one extra pixel because the region functions leave
    		// out the far edge. Form 300x200 with RefWidth, RefHeight and sizes of 0 gives a
    		// region from (0,0) to (301,201).
    		int OutRight = ItemWidth + OutX + 1;
    		int OutBottom = ItemHeight + OutY + 1;
    		RetVal = IntPtr.Zero;
			switch(Item.Type)
			{
				case EvreRaRegionType.Rectangle:
				RetVal = Module1.CreateRectRgn(OutX, OutY, OutRight, OutBottom);
				break;
				case EvreRaRegionType.RectangleRound:
				RetVal = Module1.CreateRoundRectRgn(OutX, OutY, OutRight, OutBottom, Item.RoundX, Item.RoundY);
				break;
				case EvreRaRegionType.Elliptic:
				RetVal = Module1.CreateEllipticRgn(OutX, OutY, OutRight, OutBottom);
				break;
			}
			if(Handle != IntPtr.Zero)
			{
				if(Item.Combine != EvreRaRegionCombine.Normal)
				{
					// Handle is changed in place and returned. The new shape's region is freed
					// because only Handle stays alive.
					Module1.CombineRgn(Handle,Handle,RetVal,(uint)Item.Combine);
					Module1.DeleteObject(RetVal);
					return Handle;
				}
				else
				{
					// A Normal item replaces Handle, so the incoming region is deleted and the new
					// shape's region is returned in its place.
					Module1.DeleteObject(Handle);
				}
			}
			return RetVal;
		}
		/// <summary>
		/// Function MakeRegion.
		/// </summary>
		/// <param name="Width">Width of Form.</param>
		/// <param name="Height">Height of Form.</param>
		internal IntPtr MakeRegion(int Width,int Height)
		{
			EvreRaRegionItem MyItem;
			IntPtr OutPut = IntPtr.Zero;
			IntPtr ResultRegion;
			int OutX;
    		int OutY;
    		int ItemWidth;
    		int ItemHeight;
    		foreach(EvreRaRegionItem Item in MyItemList)
    		{
    			MyItem = (EvreRaRegionItem)Item;
    			if(MyItem.RefWidth == true)
    			{
    				ItemWidth = MyItem.Width + Width;
    			}
    			else{ItemWidth = MyItem.Width;}
    			if(MyItem.RefHeight == true)
    			{
    				ItemHeight = MyItem.Height + Height;
    			}
    			else{ItemHeight = MyItem.Height;}
    			switch(MyItem.PosX)
    			{
    				case EvreRaRegionPosX.Left:
    				OutX = MyItem.X;
    				break;
    				case EvreRaRegionPosX.Middle:
    				OutX = MyItem.X + ((Width-ItemWidth)/2);
    				break;
    				case EvreRaRegionPosX.Right:
    				OutX = MyItem.X + Width;
    				break;
    				case EvreRaRegionPosX.Percent:
    				// Percent anchoring uses a scale of 100000, so X=100000 puts the shape flush
    				// right: X=100000, Width=400, ItemWidth=100 gives OutX=300.
    				OutX = (MyItem.X*(Width-ItemWidth))/100000;
    				break;
    				default:
    				OutX = 0;
    				break;
    			}
    			switch(MyItem.PosY)
    			{
    				case EvreRaRegionPosY.Top:
    				OutY = MyItem.Y;
    				break;
    				case EvreRaRegionPosY.Middle:
    				OutY = MyItem.Y + ((Height-ItemHeight)/2);
    				break;
    				case EvreRaRegionPosY.Bottom:
    				OutY = MyItem.Y + Height;
    				break;
    				case EvreRaRegionPosY.Percent:
    				OutY = (MyItem.Y*(Height-ItemHeight))/100000;
    				break;
    				default:
    				OutY = 0;
    				break;
    			}
    			int OutRight = ItemWidth + OutX + 1;
    			int OutBottom = ItemHeight + OutY + 1;
    			ResultRegion = IntPtr.Zero;
				switch(MyItem.Type)
				{
				case EvreRaRegionType.Rectangle:
					ResultRegion = Module1.CreateRectRgn(OutX, OutY, OutRight, OutBottom);
					break;
				case EvreRaRegionType.RectangleRound:
					ResultRegion = Module1.CreateRoundRectRgn(OutX, OutY, OutRight, OutBottom, MyItem.RoundX, MyItem.RoundY);
					break;
				case EvreRaRegionType.Elliptic:
					ResultRegion = Module1.CreateEllipticRgn(OutX, OutY, OutRight, OutBottom);
					break;
				}
				// The first item is never combined, whatever its Combine value is. It simply
				// becomes the starting region.
				if(OutPut != IntPtr.Zero)
				{
					if(MyItem.Combine != EvreRaRegionCombine.Normal)
					{
						// CombineRgn writes into OutPut, so OutPut keeps being the accumulated
						// region. The new shape has been merged into it and is deleted at once so
						// that its GDI handle does not leak.
						Module1.CombineRgn(OutPut,OutPut,ResultRegion,(uint)MyItem.Combine);
						Module1.DeleteObject(ResultRegion);
					}
					else
					{
						// A Normal item throws away everything built so far and starts again from
						// this shape. The old region is deleted first because otherwise its handle
						// would leak.
						Module1.DeleteObject(OutPut);
						OutPut =  ResultRegion;
					}
				}
				else{OutPut =  ResultRegion;}
			}
			// The caller owns the returned region and has to delete it or hand it on. It is
			// IntPtr.Zero when the list is empty.
			return OutPut;
		}
		/// <summary>
		/// Clear All Item.
		/// </summary>
		public void ClearList()
		{
			this.MyItemList.Clear();
		}
		/// <summary>
		/// Apped a item.
		/// </summary>
		/// <param name="Item">Item.</param>
		public void AddItem(EvreRaRegionItem Item)
		{
			// Null items are ignored, so the list never holds null.
			if(Item != null){MyItemList.Add(Item);}
		}
		/// <summary>
		/// Add Rectangle.
		/// </summary>
		/// <param name="PosX">Position X type.</param>
		/// <param name="PosY">Position Y type.</param>
		/// <param name="RefWidth">Add form with by width.</param>
		/// <param name="RefHeight">Add form with by height.</param>
		/// <param name="X">Position X.</param>
		/// <param name="Y">Position Y.</param>
		/// <param name="Width">Rectangle's width.</param>
		/// <param name="Height">Rectangle's height.</param>
		/// <param name="Combine">Method combine with other regions.</param>
        public void AddRectangle(EvreRaRegionPosX PosX,EvreRaRegionPosY PosY,bool RefWidth,bool RefHeight,int X,int Y,int Width,int Height,EvreRaRegionCombine Combine)
		{MyItemList.Add(new EvreRaRegionItem(false,PosX,PosY,RefWidth,RefHeight,X,Y,Width,Height,Combine));}
		/// <summary>
		/// Add RectangleRound.
		/// </summary>
		/// <param name="PosX">Position X type.</param>
		/// <param name="PosY">Position Y type.</param>
		/// <param name="RefWidth">Add form with by width.</param>
		/// <param name="RefHeight">Add form with by height.</param>
		/// <param name="X">Position X.</param>
		/// <param name="Y">Position Y.</param>
		/// <param name="Width">Rectangle's width.</param>
		/// <param name="Height">Rectangle's height.</param>
		/// <param name="RoundX">Round ellipse width.</param>
		/// <param name="RoundY">Round ellipse height.</param>
		/// <param name="Combine">Method combine with other regions.</param>
		public void AddRectangleRound(EvreRaRegionPosX PosX,EvreRaRegionPosY PosY,bool RefWidth,bool RefHeight,int X,int Y,int Width,int Height,int RoundX,int RoundY,EvreRaRegionCombine Combine)
		{MyItemList.Add(new EvreRaRegionItem(PosX,PosY,RefWidth,RefHeight,X,Y,Width,Height,RoundX,RoundY,Combine));}
		/// <summary>
		/// Add Elliptic.
		/// </summary>
		/// <param name="PosX">Position X type.</param>
		/// <param name="PosY">Position Y type.</param>
		/// <param name="RefWidth">Add form with by width.</param>
		/// <param name="RefHeight">Add form with by height.</param>
		/// <param name="X">Position X.</param>
		/// <param name="Y">Position Y.</param>
		/// <param name="Width">Elliptic's width.</param>
		/// <param name="Height">Elliptic's height.</param>
		/// <param name="Combine">Method combine with other regions.</param>
		public void AddElliptic(EvreRaRegionPosX PosX,EvreRaRegionPosY PosY,bool RefWidth,bool RefHeight,int X,int Y,int Width,int Height,EvreRaRegionCombine Combine)
		{MyItemList.Add(new EvreRaRegionItem(true,PosX,PosY,RefWidth,RefHeight,X,Y,Width,Height,Combine));}
		/// <summary>
		/// Update Region of a Form.
		/// </summary>
		/// <param name="Form">Target form.</param>
		/// <param name="Width">Width of Form.</param>
		/// <param name="Height">Height of Form.</param>
		public void UpdateRegion(Form Form,int Width,int Height)
		{
			if(Form != null)
			{
				// Reading Form.Handle creates the window handle if it does not exist yet.
				if(Form.Handle != IntPtr.Zero)
				{
					// A maximized form gets a plain rectangle, so the custom outline does not cut
					// off its edges. The extra pixel matches the exclusive right and bottom edges
					// used for the shapes.
					if(Form.WindowState == FormWindowState.Maximized)
				        Module1.SetWindowRgn(Form.Handle, Module1.CreateRectRgn(0,0,Width + 1,Height + 1), 0);
					else
					{
						int OutX;
    					int OutY;
    					int ItemWidth;
    					int ItemHeight;
						IntPtr RetVal = IntPtr.Zero;
						foreach(EvreRaRegionItem Item in MyItemList)
						{
    						if(Item.RefWidth == true)
    						{
    							ItemWidth = Item.Width + Width;
    						}
    						else{ItemWidth = Item.Width;}
    						if(Item.RefHeight == true)
    						{
    							ItemHeight = Item.Height + Height;
    						}
    						else{ItemHeight = Item.Height;}
    						switch(Item.PosX)
    						{
    							case EvreRaRegionPosX.Left:
    							OutX = Item.X;
    							break;
    							case EvreRaRegionPosX.Middle:
    							OutX = Item.X + ((Width-ItemWidth)/2);
    							break;
    							case EvreRaRegionPosX.Right:
    							OutX = Item.X + Width;
    							break;
    							case EvreRaRegionPosX.Percent:
    							// Percent anchoring uses a scale of 100000. With Item.X=25000,
    							// Width=500 and ItemWidth=100, OutX=(25000*400)/100000=100.
    							OutX = (Item.X*(Width-ItemWidth))/100000;
    							break;
    							default:
    							OutX = 0;
    							break;
    						}
    						switch(Item.PosY)
    						{
    							case EvreRaRegionPosY.Top:
    							OutY = Item.Y;
    							break;
    							case EvreRaRegionPosY.Middle:
    							OutY = Item.Y + ((Height-ItemHeight)/2);
    							break;
    							case EvreRaRegionPosY.Bottom:
    							OutY = Item.Y + Height;
    							break;
    							case EvreRaRegionPosY.Percent:
    							OutY = (Item.Y*(Height-ItemHeight))/100000;
    							break;
    							default:
    							OutY = 0;
    							break;
    						}
    						int OutRight = ItemWidth + OutX + 1;
    						int OutBottom = ItemHeight + OutY + 1;
    						IntPtr ResultRegion = IntPtr.Zero;
    						switch(Item.Type)
							{
								case EvreRaRegionType.Rectangle:
								ResultRegion = Module1.CreateRectRgn(OutX, OutY, OutRight, OutBottom);
								break;
								case EvreRaRegionType.RectangleRound:
								ResultRegion = Module1.CreateRoundRectRgn(OutX, OutY, OutRight, OutBottom, Item.RoundX, Item.RoundY);
								break;
								case EvreRaRegionType.Elliptic:
								ResultRegion = Module1.CreateEllipticRgn(OutX, OutY, OutRight, OutBottom);
								break;
							}
							if(RetVal != IntPtr.Zero)
							{
								if(Item.Combine != EvreRaRegionCombine.Normal)
								{
									// The merge result is written back into RetVal, and the
									// shape's own region is freed right away.
									Module1.CombineRgn(RetVal,RetVal,ResultRegion,(uint)Item.Combine);
									Module1.DeleteObject(ResultRegion);
								}
								else
								{
									// A Normal item discards the shapes built before it, so only
									// the items from the last Normal item onward shape the form.
									Module1.DeleteObject(RetVal);
									RetVal = ResultRegion;
								}
							}
							else{RetVal = ResultRegion;}
						}
				        // After SetWindowRgn the region belongs to the system, so it is not
				        // deleted here. With an empty list RetVal stays IntPtr.Zero.
				        Module1.SetWindowRgn(Form.Handle, RetVal, 0);
				    }
				}
			}
		}
		/// <summary>
		/// Update item.
		/// </summary>
		/// <param name="Index">Index of Item.</param>
		/// <param name="RoundX">Round ellipse width.</param>
		/// <param name="RoundY">Round ellipse height.</param>
		public void UpdateRound(int Index,int RoundX,int RoundY)
		{
			// An index outside the list is ignored. The change takes effect at the next region
			// build.
			if((Index >= 0)&&(Index < MyItemList.Count))
			{
				MyItemList[Index].RoundX = RoundX;
				MyItemList[Index].RoundY = RoundY;
			}
		}
		/// <summary>
		/// Update item.
		/// </summary>
		/// <param name="Index">Index of Item.</param>
		/// <param name="Type">Type of region.</param>
		public void UpdateType(int Index,EvreRaRegionType Type)
		{
			if((Index >= 0)&&(Index < MyItemList.Count))
			{
				MyItemList[Index].Type = Type;
			}
		}
	}
}
