using System;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using System.Drawing;

namespace EvreRa
{
	#region EvreRaBitmapViewerinterface
	public partial class EvreRaBitmapViewer
	{
		EvreRaReader MyReader;
		UInt16 MyBitCount;
		Int32 MyColorCount;
		Int32 MyOffset;
		Int32 MyWidth;
		Int32 MyHeight;
		Int32 MyDisplayHeight;

		public Int32 ColorCount { get { return MyColorCount; } }
		public Int32 BitCount { get { return MyBitCount; } }
		public Int32 Width { get { return MyWidth; } }
		public Int32 Height { get { return MyDisplayHeight; } }

		public EvreRaBitmapViewer()
		{
		}

		/// <summary>
		/// Reads 32-bpp pixel rows into a new image, one 4-byte uint per pixel, and returns null
		/// when any size check, seek or row read fails.
		/// </summary>
		unsafe EvreRaImage GetBitmapImage32Bit()
		{
			int absHeight;
			{
				Int32 heightAbs = MyHeight;

				absHeight = heightAbs;
				if (heightAbs < 0)
				{
					// Negating Int32.MinValue overflows and stays negative, so that height is
					// rejected here.
					if (heightAbs == Int32.MinValue)
						return (null);
					absHeight = -heightAbs;
				}
			}

			if (MyWidth < 0)
				return (null);

			if (!MyReader.SetPosition(MyOffset))
				return (null);

			{
				int deltaDataPtr, y;
				uint* currDataPtr, currDataRow;

				Int32 x = MyWidth;
				Int32 xcpy = x;
				EvreRaImage i32image = new EvreRaImage(x, absHeight, false);
				if ((currDataRow = i32image.pMem) == null)
					return (null);

				{
					// Width times 4 bytes, done in 64 bits so a large width cannot overflow. A
					// width of 100 gives 400 bytes.
					Int64 RowSize = ((long)xcpy) << 2;
					currDataPtr = currDataRow;
					// A positive height means the file stores rows bottom-up, so writing starts at
					// the last image row and steps back one row per read. A negative height is
					// top-down and is copied in order.
					if (MyHeight > 0)
					{
						// flip image
						deltaDataPtr = -xcpy;
						currDataPtr = (currDataRow = (currDataRow + ((long)(absHeight - 1) * xcpy)));
					}
					else
						deltaDataPtr = xcpy;

					for (y = 0; y < absHeight; y++)
					{
						// A short read aborts the whole image rather than returning a partly
						// filled one.
						if (!MyReader.Read(false, currDataPtr, RowSize))
							return (null);

						currDataPtr = currDataRow = (uint*)(deltaDataPtr + currDataRow);
					}
				}
				return (i32image);
			}
		}

		#region Release for reinstall
		public void Release()
		{
			// Nothing is reset when no reader is installed. MyDisplayHeight is never cleared here.
			if (MyReader != null)
			{
				MyReader = null;
				MyBitCount = 0;
				MyColorCount = 0;
				MyOffset = 0;
				MyWidth = 0;
				MyHeight = 0;
			}
		}
		#endregion

		#region EvreRaBitmapViewer GetDrawImage and Install
		/// <summary>
		/// Returns an image as a EvreRaImage object if data sequent to the file header is a
		/// Microsoft Windows Bitmap
		/// </summary>
		public EvreRaImage GetDrawImage()
		{
			if (MyReader == null)
				return (null);

			// Subtracting one maps bit counts 1 to 32 onto cases 0 to 31, and a bit count of 0
			// falls to the default and yields null.
			switch (MyBitCount - 1)
			{
				// BMP 1-bpp Mono
				case 0:
					return (GetBitmapImage1Bit());

				// BMP bit counts not yet implemented for rendering
				// 2-bpp to 3-bpp
				case 1:
				case 2: break;

				// BMP 4-bpp Color
				case 3:
					return (GetBitmapImage4Bit());

				// BMP bit counts not yet implemented for rendering
				// 5-bpp to 7-bpp
				case 4:
				case 5:
				case 6: break;

				// BMP 8-bpp Color
				case 7:
					return (GetBitmapImage8Bit());

				// BMP bit counts not yet implemented for rendering
				// 9-bpp to 23-bpp
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22: break;

				// BMP 24-bpp Color
				case 23:
					return (GetBitmapImage24Bit());

				// BMP bit counts not yet implemented for rendering
				// 25-bpp to 31-bpp
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30: break;

				// BMP 32-bpp Color
				case 31:
					return (GetBitmapImage32Bit());

				default: break;
			}
			return (null);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool InstallFromBitmapHeader(EvreRaReader Reader, Int64 Offset, Int64 Size)
		{
			if ((Reader != null) && Reader.CanRead
				&& (Size >= 1) && (Size <= int.MaxValue) && (Offset >= 0))
			{
				// The seek is checked before Release, so a failed seek leaves the previously
				// installed state untouched.
				if (!Reader.SetPosition(Offset))
					return (false);

				Release();
				MyReader = Reader;
				return (ReadBitmapHeader());
			}
			return (false);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Install(EvreRaReader Reader)
		{
			if ((Reader != null) && Reader.CanRead)
			{
				Release();
				MyReader = Reader;
				return (ReadFileHeader());
			}
			return (false);
		}
		#endregion
	}
	#endregion
}
