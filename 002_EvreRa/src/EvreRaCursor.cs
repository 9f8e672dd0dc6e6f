/*
 * Adds a hotspot to the masked icon image, plus a way to stamp another image's non-zero pixels
 * into this cursor's pixels and mask. Each constructor runs the base constructor first, then
 * stores the hotspot, and disposes the object again if that step throws. DrawXorMask walks a
 * same-sized source row by row using the source's own row stride. It indexes this cursor's buffers
 * as tightly packed rows.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace EvreRa {
  public class EvreRaCursor: EvreRaIcon {
    internal int MyHotspotX;
    internal int MyHotspotY;
    public int HotspotX { get { return MyHotspotX; } set {
        // Clamped to 0..65535, so -5 is stored as 0 and 70000 as 65535.
        if (value < 0) value = 0; else if (value > 0xffff) value = 0xffff;
        MyHotspotX = value;
      } }
    public int HotspotY { get { return MyHotspotY; } set {
        if (value < 0) value = 0; else if (value > 0xffff) value = 0xffff;
        MyHotspotY = value;
      } }
    /// <summary>
    /// Returns false where the base icon returns true.
    /// </summary>
    public override bool IsIcon { [return:MarshalAs(UnmanagedType.U1)] get { return false; } }
    public EvreRaCursor([MarshalAs(UnmanagedType.U1)] bool SetMask, int Width, int Height, int HotspotX, int HotspotY, uint Color) : base(SetMask, Width, Height, Color) {
      bool OK = false;
      try {
        // Stored directly, without the clamping the properties apply.
        MyHotspotX = HotspotX;
        MyHotspotY = HotspotY;
        OK = true;
      }
      finally {
        if (!OK) Dispose(true);
      }
    }
    public EvreRaCursor(int Width, int Height, int HotspotX, int HotspotY, [MarshalAs(UnmanagedType.U1)] bool Clear, [MarshalAs(UnmanagedType.U1)] bool SetMask) : base(Width, Height, Clear, SetMask) {
      bool OK = false;
      try {
        MyHotspotX = HotspotX;
        MyHotspotY = HotspotY;
        OK = true;
      }
      finally {
        if (!OK) Dispose(true);
      }
    }
    internal EvreRaCursor(int Width, int Height, int HotspotX, int HotspotY) : base(Width, Height) {
      bool OK = false;
      try {
        MyHotspotX = HotspotX;
        MyHotspotY = HotspotY;
        OK = true;
      }
      finally {
        if (!OK) Dispose(true);
      }
    }
    public unsafe void DrawXorMask(EvreRaImage Image) {
      // Does nothing unless both pixel buffers exist, the source is a different object and the
      // sizes match exactly.
      if (pMem != null && Image != null && Image.pMem != null && !object.ReferenceEquals(Image, this) && Image.MyWidth == MyWidth && Image.MyHeight == MyHeight) {
        int Y;
        uint* PS = (uint*)Image.Memory;
        int SL = Image.MyMemWidth;
        for (Y = 0; Y < MyHeight; Y++) {
          int MyW = MyWidth;
          int MyIndex = MyW * Y;
          uint* PD = pMem + MyIndex;
          byte* PM = pMask + MyIndex;
          uint* P = PS;
          int X;
          for (X = 0; X < MyWidth; X++) {
            uint C = *P;
            // Zero source pixels leave this cursor unchanged; a non-zero one replaces the pixel
            // and sets its mask byte to 1.
            if (C != 0) {
              *PD = C;
              *PM = 1;
            }
            PD++;
            PM++;
            P++;
          }
          PS += SL;
        }
      }
    }
  }
}
