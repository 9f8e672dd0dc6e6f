/*
 * Lists the resources of a Windows executable read through an EvreRaReader and turns chosen
 * entries into images, icons, cursors or a version viewer. Open releases any earlier state and
 * runs ReadDosHeader, whose failure makes Open return false. When a CLR header was found, Open
 * also loads the file into a separate AppDomain and adds manifest resources whose names
 * ReadExtention accepts. Every getter indexes into MyResourceList, so indexes hold only until the
 * next Open or Release. The domain and its proxy live until Release or Dispose unloads them, and
 * manifest bitmaps are read through that proxy on each call.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;

namespace EvreRa
{
	public partial class EvreRaExecuteViewer: IDisposable
	{
		private Boolean MyHasHeader64Bit;
		private Boolean MyHasManifest;
		private Boolean MyHasVersion;
		private Boolean MyHasCLRHeader;
		private Boolean MyHasResouce;
		/// <summary>
		/// Position of the version entry in MyResourceList; GetDrawVersion checks both its range
		/// and the entry's type before use.
		/// </summary>
		private Int32 MyVersionIndex;
		private Int64 MyResouceSize;
		private EvreRaReader MyReader;
		private UInt32 MyLanguageID;
		private UInt32 MyResourceID;
		private UInt32 MyTypeID;
		private EvreRaExecuteResourceType MyResourceType;
		private String MyTypeName;
		private String MyResourceName;
		/// <summary>
		/// Proxy to the EvreRaExecuteAssembly inside MyDomain, used again for manifest bitmap
		/// streams.
		/// </summary>
		private EvreRaExecuteAssembly MyExecuteAssembly;
		/// <summary>
		/// AppDomain holding the reflection-only assembly; unloading it frees that assembly.
		/// </summary>
		private System.AppDomain MyDomain;
		/// <summary>
		/// Null before Open and after Release; each Open creates a new list.
		/// </summary>
		private List<EvreRaExecuteResourceItem> MyResourceList;

		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

		public EvreRaExecuteViewer()
		{
		}

		~EvreRaExecuteViewer()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases on the calling thread, so the domain is unloaded synchronously, and then skips
		/// the finalizer.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(Boolean Disposing)
		{
			// The finalizer thread cannot unload a domain (Mono hangs or fails): a pool thread
			// does it, and at process end it is left to the runtime.
			if(!Disposing && MyDomain != null)
			{
				if(!Environment.HasShutdownStarted)
					System.Threading.ThreadPool.QueueUserWorkItem(Domain => AppDomain.Unload((AppDomain)Domain), MyDomain);
				// Clearing MyDomain here means Release below finds no domain and never calls
				// AppDomain.Unload on the finalizer thread.
				MyDomain = null;
			}
			Release();
		}

		public Boolean HasHeader64Bit
		{
			get { return MyHasHeader64Bit; }
		}

		public Boolean HasManifest
		{
			get { return MyHasManifest; }
		}

		public Boolean HasVersion
		{
			get { return MyHasVersion; }
		}

		public Boolean HasCLRHeader
		{
			get { return MyHasCLRHeader; }
		}

		public Boolean HasResouce
		{
			get { return MyHasResouce; }
		}

		public Int64 ResouceSize
		{
			get { return MyResouceSize; }
		}

		public List<EvreRaExecuteResourceItem> ResourceList
		{
			get { return MyResourceList; }
		}

		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

		private unsafe Boolean ReadSectionHeader(_IMAGE_SECTION_HEADER *pSecHeader, Int64 Offset)
		{
			// section name ".rsrc" padded with zeros
			if(*(Int64*)pSecHeader == 0x637273722E)
			{
				// PointerToRawData is the section's file offset, widened as unsigned; it is passed
				// both as the resource directory root and as the start position, together with the
				// section's VirtualAddress.
				Int64 Address = (UInt32)pSecHeader->PointerToRawData;
				UInt32 Va = (UInt32)pSecHeader->VirtualAddress;
				return ReadResourceType(Address, Address, Va);
			}
			// Any other section returns true without reading anything.
			return true;
		}

		/// <summary>
		/// Always returns true; an exception at any step ends the scan but keeps the items already
		/// added.
		/// </summary>
		private Boolean ReadManifestResource()
		{
			try
			{
				//---------------------------------------------
				var SetupInfo = AppDomain.CurrentDomain.SetupInformation;
				// The new domain reuses this domain's setup and a copy of its evidence.
				var Evidence = new System.Security.Policy.Evidence(AppDomain.CurrentDomain.Evidence);
				//---------------------------------------------

				MyDomain = System.AppDomain.CreateDomain("Domain" + System.Threading.Thread.CurrentThread.ManagedThreadId, Evidence, SetupInfo);

				// The helper is created inside MyDomain from this library's own file, and Unwrap
				// yields a proxy, so the loaded assembly stays in that domain and goes away when
				// it is unloaded.
				var Value = (EvreRaExecuteAssembly)MyDomain.CreateInstanceFrom(System.Reflection.Assembly.GetExecutingAssembly().Location, typeof(EvreRaExecuteAssembly).FullName).Unwrap();
				MyExecuteAssembly = Value;

				//---------------------------------------------

				var ByteArray = MyReader.ToByteArray();
				// The whole file image goes to the helper; the names come back empty if it does
				// not load as an assembly.
				var NameArray = Value.GetManifestResourceNames(ByteArray);

				for(Int32 N=0;N<NameArray.Length;N++)
				{
					var Name = NameArray[N];
					// Names ReadExtention rejects are skipped, and types other than the three
					// cases below add nothing.
					if(ReadExtention(Name))
					{
						//----------------------------------

						switch(MyResourceType)
						{
							case EvreRaExecuteResourceType.Bitmap:
							{
								// Only the name is stored; GetDrawImage reopens the stream each
								// time the bitmap is drawn.
								var Item = new EvreRaExecuteResourceItem();
								Item.ManifestResource = true;
								Item.ResourceType = EvreRaExecuteResourceType.Bitmap;
								Item.ResourceName = Name;
								MyResourceList.Add(Item);
								break;
							}

							case EvreRaExecuteResourceType.GroupCursor:
							{
								System.IO.Stream Stream = Value.GetManifestResourceStream(Name);
								if(Stream != null)
								{
									var StreamReader = new EvreRaStreamReader();
									// If the stream cannot be installed or opened by the
									// icon/cursor viewer, this name adds no entries.
									if(StreamReader.Install(Stream, 10000, Name))
									{
										var Viewer = new EvreRaIconCursorViewer();
										if(Viewer.Open(StreamReader))
										{
											// Each image in the file becomes its own Cursor entry
											// sharing one viewer; a file with 3 images adds 3
											// entries with sub-indexes 0, 1 and 2.
											for(Int32 I=0;I<Viewer.ItemList.Count;I++)
											{
												var Item = new EvreRaExecuteResourceItem();
												Item.ManifestResource = true;
												Item.ResourceType = EvreRaExecuteResourceType.Cursor;
												Item.IconCursorViewer = Viewer;
												Item.IconCursorViewerIndex = I;
												MyResourceList.Add(Item);
											}
										}
									}
								}
								break;
							}

							case EvreRaExecuteResourceType.GroupIcon:
							{
								System.IO.Stream Stream = Value.GetManifestResourceStream(Name);
								if(Stream != null)
								{
									var StreamReader = new EvreRaStreamReader();
									if(StreamReader.Install(Stream, 10000, Name))
									{
										var Viewer = new EvreRaIconCursorViewer();
										if(Viewer.Open(StreamReader))
										{
											for(Int32 I=0;I<Viewer.ItemList.Count;I++)
											{
												var Item = new EvreRaExecuteResourceItem();
												Item.ManifestResource = true;
												// Same as the cursor case, but the entries are
												// tagged Icon.
												Item.ResourceType = EvreRaExecuteResourceType.Icon;
												Item.IconCursorViewer = Viewer;
												Item.IconCursorViewerIndex = I;
												MyResourceList.Add(Item);
											}
										}
									}
								}
								break;
							}
						}
					}
				}
			}
			catch(Exception) {}
			return true;
		}

		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

		public void Release()
		{
			// Does nothing unless Open has set MyReader, so a second call has no effect.
			if(MyReader != null)
			{
				MyHasCLRHeader = false;
				MyHasManifest = false;
				MyHasVersion = false;
				MyHasResouce = false;
				MyResouceSize = 0;
				MyReader = null;
				MyResourceList = null;
				MyExecuteAssembly = null;
				var Value = MyDomain;
				if(Value != null)
				{
					// Unloads on the calling thread; the finalizer path has already cleared
					// MyDomain, so it never reaches here.
					AppDomain.Unload(Value);
					MyDomain = null;
				}
			}
		}

		/// <summary>
		/// Returns false for a null or unreadable reader and when ReadDosHeader fails; in that last
		/// case MyReader and an empty list stay set. The manifest scan does not affect the return
		/// value.
		/// </summary>
		public Boolean Open(EvreRaReader Reader)
		{
			if(Reader == null) return false;
			if(!Reader.CanRead) return false;
			Release();
			MyReader = Reader;
			MyResourceList = new List<EvreRaExecuteResourceItem>();
			if(!ReadDosHeader()) return false;
			if(MyHasCLRHeader)
			{
				ReadManifestResource();
			}
			return true;
		}

		/// <summary>
		/// Returns null before Open, for an index out of range, or for types other than Icon,
		/// Cursor and Bitmap; only the icon/cursor viewer receives BackColor.
		/// </summary>
		public EvreRaImage GetDrawImage(Int32 Index, UInt32 BackColor)
		{
			var Value = MyResourceList;
			if(Value != null && Index >= 0 && Index < Value.Count)
			{
				var Item = MyResourceList[Index];
				switch(Item.ResourceType)
				{
					case EvreRaExecuteResourceType.Icon:
					{
						var Viewer = Item.IconCursorViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawImage(Item.IconCursorViewerIndex, BackColor);
						}
						break;
					}

					case EvreRaExecuteResourceType.Cursor:
					{
						var Viewer = Item.IconCursorViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawImage(Item.IconCursorViewerIndex, BackColor);
						}
						break;
					}

					case EvreRaExecuteResourceType.Bitmap:
					{
						if(Item.ManifestResource)
						{
							return EvreRaImage.FromStream(MyExecuteAssembly.GetManifestResourceStream(Item.ResourceName));
						}

						var Viewer = Item.BitmapViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawImage();
						}
						break;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the overload with BackColor, cursors give null here, and icons are drawn with
		/// back colour 0.
		/// </summary>
		public EvreRaImage GetDrawImage(Int32 Index)
		{
			var Value = MyResourceList;
			if(Value != null && Index >= 0 && Index < Value.Count)
			{
				var Item = MyResourceList[Index];
				switch(Item.ResourceType)
				{
					case EvreRaExecuteResourceType.Icon:
					{
						var Viewer = Item.IconCursorViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawImage(Item.IconCursorViewerIndex, 0);
						}
						break;
					}

					case EvreRaExecuteResourceType.Bitmap:
					{
						if(Item.ManifestResource)
						{
							return EvreRaImage.FromStream(MyExecuteAssembly.GetManifestResourceStream(Item.ResourceName));
						}

						var Viewer = Item.BitmapViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawImage();
						}
						break;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Only Icon and Cursor entries give a result, both through the shared viewer with the
		/// entry's sub-index.
		/// </summary>
		public EvreRaIcon GetDrawIcon(Int32 Index)
		{
			var Value = MyResourceList;
			if(Value != null && Index >= 0 && Index < Value.Count)
			{
				var Item = MyResourceList[Index];
				switch(Item.ResourceType)
				{
					case EvreRaExecuteResourceType.Cursor:
					{
						var Viewer = Item.IconCursorViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawIcon(Item.IconCursorViewerIndex);
						}
						break;
					}

					case EvreRaExecuteResourceType.Icon:
					{
						var Viewer = Item.IconCursorViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawIcon(Item.IconCursorViewerIndex);
						}
						break;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same selection as GetDrawIcon, but asks the viewer for a cursor.
		/// </summary>
		public EvreRaCursor GetDrawCursor(Int32 Index)
		{
			var Value = MyResourceList;
			if(Value != null && Index >= 0 && Index < Value.Count)
			{
				var Item = MyResourceList[Index];
				switch(Item.ResourceType)
				{
					case EvreRaExecuteResourceType.Cursor:
					{
						var Viewer = Item.IconCursorViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawCursor(Item.IconCursorViewerIndex);
						}
						break;
					}

					case EvreRaExecuteResourceType.Icon:
					{
						var Viewer = Item.IconCursorViewer;
						if(Viewer != null)
						{
							return Viewer.GetDrawCursor(Item.IconCursorViewerIndex);
						}
						break;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a new viewer on each call from the version entry's offset and size in MyReader.
		/// Returns null unless HasVersion is set, MyVersionIndex is in range and that entry is a
		/// Version resource.
		/// </summary>
		public EvreRaVersionViewer GetDrawVersion()
		{
			if(MyHasVersion)
			{
				var Value = MyResourceList;
				if(Value != null)
				{
					var Index = MyVersionIndex;
					if(Index >= 0 && Index < Value.Count)
					{
						var Item = MyResourceList[Index];
						if(Item.ResourceType != EvreRaExecuteResourceType.Version) return null;
						var VersionViewer = new EvreRaVersionViewer(false);
						if(!VersionViewer.Install(MyReader, Item.ResourceOffset, Item.ResourceSize)) return null;
						return VersionViewer;
					}
				}
			}
			return null;
		}
	}
}
