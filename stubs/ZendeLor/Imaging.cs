// Stands in for the Windows Imaging Component (IWICImagingFactory, IWICBitmapDecoder) and Direct2D
// (ID2D1Factory). Nothing here decodes or draws: the frames are decoded by System.Drawing in
// TDAnimatePlayer, and the decoder stand-in only holds that image, so a non-null pointer means a
// decoder is open.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ZendeLor
{
	internal struct ID2D1Factory
	{
	}

	internal struct IWICImagingFactory
	{
	}

	internal unsafe struct IWICBitmapDecoder
	{
		private IntPtr MyImage;

		internal Image Image
		{
			get { return (Image)GCHandle.FromIntPtr(MyImage).Target; }
		}

		internal static IWICBitmapDecoder* Create(Image Source)
		{
			IWICBitmapDecoder* decoder = (IWICBitmapDecoder*)Module1.malloc((ulong)sizeof(IWICBitmapDecoder));
			decoder->MyImage = GCHandle.ToIntPtr(GCHandle.Alloc(Source));
			return decoder;
		}

		// Frees the stand-in and disposes the image it holds.
		internal uint Release()
		{
			GCHandle handle = GCHandle.FromIntPtr(MyImage);
			((Image)handle.Target).Dispose();
			handle.Free();
			fixed (IWICBitmapDecoder* p = &this)
				Module1.free(p);
			return 0;
		}
	}
}
