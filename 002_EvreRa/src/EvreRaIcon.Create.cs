using System;
using System.Runtime.InteropServices;

namespace EvreRa {
  public partial class EvreRaIcon {
    /// <summary>
    /// Every pixel takes Color; every mask byte is 1 when SetMask is set, else 0.
    /// </summary>
    public EvreRaIcon([MarshalAs(UnmanagedType.U1)] bool SetMask, int Width, int Height, uint Color) : this(Width, Height) {
      FillIcon(true, Color, SetMask);
    }
    /// <summary>
    /// Pixels are cleared to 0 when Clear is set; every mask byte is 1 when SetMask is set, else 0.
    /// </summary>
    public EvreRaIcon(int Width, int Height, [MarshalAs(UnmanagedType.U1)] bool Clear, [MarshalAs(UnmanagedType.U1)] bool SetMask) : this(Width, Height) {
      FillIcon(Clear, 0, SetMask);
    }
    private unsafe void FillIcon(bool Fill, uint Color, bool SetMask) {
      if (pMask != null) {
        long Length = (long)MyHeight * (long)MyWidth;
        byte MaskBit = (byte)(SetMask ? 1 : 0);
        long I;
        for (I = 0; I < Length; I++) {
          if (Fill) *(pMem + I) = Color;
          *(pMask + I) = MaskBit;
        }
      }
    }
  }
}
