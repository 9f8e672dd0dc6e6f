// Stands in for the module class that held EvreRa's Windows and C-runtime calls: the C runtime
// (malloc, free), kernel32 (GetTickCount64), gdi32 (CreateCompatibleDC, DeleteDC, DeleteObject,
// CreateRectRgn, CreateRoundRectRgn, CreateEllipticRgn, CombineRgn) and user32 (SetWindowRgn),
// written over .NET: memory through Marshal, ticks from a Stopwatch, handles as entries in a
// small table of .NET objects (regions are System.Drawing.Region, applied with Control.Region).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvreRa
{
	internal static unsafe class Module1
	{
		public static void* malloc(uint Size)
		{
			try { return (void*)Marshal.AllocHGlobal((IntPtr)(long)Size); }
			catch (OutOfMemoryException) { return null; }
		}

		public static void free(void* Memory)
		{
			if (Memory != null) Marshal.FreeHGlobal((IntPtr)Memory);
		}

		static readonly Stopwatch MyClock = Stopwatch.StartNew();

		// Milliseconds since the assembly's first tick request.
		public static ulong GetTickCount64()
		{
			return (ulong)MyClock.ElapsedMilliseconds;
		}

		// Handle table: a handle is a key into it (never 0).
		static readonly Dictionary<long, object> MyHandles = new Dictionary<long, object>();
		static long MyNextHandle;

		static IntPtr AddHandle(object Item)
		{
			lock (MyHandles)
			{
				long h = ++MyNextHandle;
				MyHandles[h] = Item;
				return (IntPtr)h;
			}
		}

		static object GetHandle(IntPtr Handle)
		{
			lock (MyHandles)
			{
				object Item;
				MyHandles.TryGetValue((long)Handle, out Item);
				return Item;
			}
		}

		static int RemoveHandle(IntPtr Handle)
		{
			object Item;
			lock (MyHandles)
			{
				if (!MyHandles.TryGetValue((long)Handle, out Item)) return 0;
				MyHandles.Remove((long)Handle);
			}
			var d = Item as IDisposable;
			if (d != null) d.Dispose();
			return 1;
		}

		// A memory device context; here only a token.
		public static HDC__* CreateCompatibleDC(HDC__* hdc)
		{
			return (HDC__*)AddHandle(new object());
		}

		public static int DeleteDC(HDC__* hdc) { return RemoveHandle((IntPtr)hdc); }
		public static int DeleteDC(IntPtr hdc) { return RemoveHandle(hdc); }
		public static int DeleteObject(void* Handle) { return RemoveHandle((IntPtr)Handle); }
		public static int DeleteObject(IntPtr Handle) { return RemoveHandle(Handle); }

		public static IntPtr CreateRectRgn(int x1, int y1, int x2, int y2)
		{
			return AddHandle(new Region(Rectangle.FromLTRB(x1, y1, x2, y2)));
		}

		public static IntPtr CreateEllipticRgn(int x1, int y1, int x2, int y2)
		{
			var Path = new GraphicsPath();
			Path.AddEllipse(Rectangle.FromLTRB(x1, y1, x2, y2));
			return AddHandle(new Region(Path));
		}

		// w and h are the width and height of the ellipse that rounds the corners.
		public static IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int w, int h)
		{
			w = Math.Min(w, x2 - x1);
			h = Math.Min(h, y2 - y1);
			if (w < 1 || h < 1) return CreateRectRgn(x1, y1, x2, y2);
			var Path = new GraphicsPath();
			Path.AddArc(x1, y1, w, h, 180, 90);
			Path.AddArc(x2 - w, y1, w, h, 270, 90);
			Path.AddArc(x2 - w, y2 - h, w, h, 0, 90);
			Path.AddArc(x1, y2 - h, w, h, 90, 90);
			Path.CloseFigure();
			return AddHandle(new Region(Path));
		}

		// Mode: 1 AND, 2 OR, 3 XOR, 4 DIFF, 5 COPY. Returns 0 on error, else a non-zero
		// region kind (2, SIMPLEREGION, is enough for the callers).
		public static int CombineRgn(IntPtr Dest, IntPtr Src1, IntPtr Src2, uint Mode)
		{
			var d = GetHandle(Dest) as Region;
			var s1 = GetHandle(Src1) as Region;
			var s2 = GetHandle(Src2) as Region;
			if (d == null || s1 == null || (Mode != 5 && s2 == null)) return 0;
			var r = s1.Clone();
			switch (Mode)
			{
				case 1: r.Intersect(s2); break;
				case 2: r.Union(s2); break;
				case 3: r.Xor(s2); break;
				case 4: r.Exclude(s2); break;
				case 5: break;
				default: r.Dispose(); return 0;
			}
			d.MakeEmpty();
			d.Union(r);
			r.Dispose();
			return 2;
		}

		// The window takes the region over: it leaves the table and becomes Control.Region.
		public static int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, int Redraw)
		{
			var Window = Control.FromHandle(hWnd);
			if (Window == null) return 0;
			Region Rgn = null;
			if (hRgn != IntPtr.Zero)
			{
				Rgn = GetHandle(hRgn) as Region;
				if (Rgn == null) return 0;
				lock (MyHandles) MyHandles.Remove((long)hRgn);
			}
			Window.Region = Rgn;
			return 1;
		}

		// A font handle (gdi32 CreateFontIndirect): a table entry owning a copy of the
		// font; DeleteObject disposes it.
		public static HFONT__* CreateFontHandle(Font Item)
		{
			return (HFONT__*)AddHandle(Item.Clone());
		}

		public static Font GetFontHandle(HFONT__* Handle)
		{
			return GetHandle((IntPtr)Handle) as Font;
		}

		// C runtime memmove: the ranges may overlap.
		public static void* memmove(void* Dest, void* Src, ulong Count)
		{
			byte* d = (byte*)Dest, s = (byte*)Src;
			if (d > s && d < s + Count)
				for (long i = (long)Count - 1; i >= 0; --i) d[i] = s[i];
			else
				for (ulong i = 0; i < Count; ++i) d[i] = s[i];
			return Dest;
		}
	}
}
