/*
 * Pairs the base image's 32-bit pixel buffer with a one-byte-per-pixel mask allocated from the C
 * runtime heap. Neither buffer has row padding, so index Y*Width+X addresses the same pixel in
 * both. Release releases the base memory and then frees the mask. The constructor releases the
 * base memory at once if the mask cannot be allocated. The other methods set mask bytes from a
 * colour, from zero pixels, one pixel at a time or from another image, and one computes the byte
 * size of an icon file.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace EvreRa {
  public partial class EvreRaIcon: EvreRaImage {
    /// <summary>
    /// The mask comes from this runtime's malloc, so it must be freed by the matching free, which
    /// Release does.
    /// </summary>
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern unsafe void* malloc(UIntPtr Size);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern unsafe void free(void* Memory);
    internal unsafe byte* pMask;
    public unsafe IntPtr MaskMemory { get {
        IntPtr P = new IntPtr(pMask);
        return P;
      } }
    public virtual bool IsIcon { [return:MarshalAs(UnmanagedType.U1)] get { return true; } }
    internal unsafe EvreRaIcon(int Width, int Height) : base(Width, Height, false) {
      bool OK = false;
      try {
        // A width or height below 1 allocates nothing and leaves pMask null.
        if (Width >= 1 && Height >= 1) {
          void* P = malloc(new UIntPtr((uint)Width * (uint)Height));
          pMask = (byte*)P;
          // When the mask allocation fails, the base pixel memory is released too, so the object
          // ends with neither buffer.
          if (P == null)
            base.Release();
        }
        OK = true;
      }
      finally {
        if (!OK) Dispose(true);
      }
    }
    public override unsafe void Release() {
      // Nothing happens while pMask is null, so a second call does nothing.
      if (pMask != null) {
        base.Release();
        free(pMask);
        pMask = null;
      }
    }
    public unsafe void ChangedMask([MarshalAs(UnmanagedType.U1)] bool SetBit, uint Color) {
      uint* PM = pMem;
      if (PM != null) {
        // Every pixel exactly equal to Color gets mask byte SetBit; others keep their mask byte.
        byte MaskBit = (byte)(SetBit ? 1 : 0);
        long Length = (long)MyHeight * (long)MyWidth;
        uint* P = PM;
        byte* PMask = pMask;
        long I;
        for (I = 0; I < Length; I++) {
          if (*P == Color)
            *(PMask + I) = MaskBit;
          P++;
        }
      }
    }
    public unsafe void UpdateMask() {
      byte* PMask = pMask;
      if (PMask != null) {
        long Length = (long)MyHeight * (long)MyWidth;
        uint* PM = pMem;
        byte* PMasks = PMask;
        long I;
        for (I = 0; I < Length; I++) {
          *PMasks = (*PM != 0) ? (byte)0 : (byte)1;
          PMasks++;
          PM++;
        }
      }
    }
    public unsafe void SetMask(int X, int Y, [MarshalAs(UnmanagedType.U1)] bool SetBit) {
      byte* PMask = pMask;
      if (PMask != null) {
        // Coordinates outside 0..Width-1 or 0..Height-1 are ignored without error.
        if (X >= 0) {
          int MaskWidth = MyWidth;
          if (X < MaskWidth) {
            if (Y >= 0) {
              if (Y < MyHeight) {
                byte MaskBit = (byte)(SetBit ? 1 : 0);
                *(PMask + MaskWidth * Y + X) = MaskBit;
              }
            }
          }
        }
      }
    }
    public unsafe void SetMaskWithPixel(int X, int Y, [MarshalAs(UnmanagedType.U1)] bool SetBit, uint Color) {
      byte* PMask = pMask;
      if (PMask != null) {
        if (X >= 0) {
          int MaskWidth = MyWidth;
          if (X < MaskWidth) {
            if (Y >= 0) {
              if (Y < MyHeight) {
                // The mask byte and the pixel are written at the same packed index.
                byte MaskBit = (byte)(SetBit ? 1 : 0);
                *(PMask + MaskWidth * Y + X) = MaskBit;
                *(pMem + MyWidth * Y + X) = Color;
              }
            }
          }
        }
      }
    }
    public unsafe void DrawMask(EvreRaImage Image) {
      // Same preconditions and strides as the cursor's DrawXorMask.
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
            // A non-zero source pixel sets this pixel to 0 and its mask byte to 1; zero source
            // pixels change nothing.
            if (*P != 0) {
              *PD = 0;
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
    public static unsafe long GetImageToFileIconSize(EvreRaImage Image) {
      if (Image != null && Image.pMem != null) {
        // Mask rows take one bit a pixel, rounded up to whole bytes and then to whole four-byte
        // words. Width 33 gives (33+7)/8=5 bytes and (5+3)/4=2 words, that is 8 bytes a row, so a
        // 33x10 image adds 80 bytes to MyByteSize and the fixed 62.
        return (((((Image.MyWidth + 7) / 8 + 3) / 4) * Image.MyHeight) << 2) + Image.MyByteSize + 62L;
      } else {
        // Null image or no pixel memory.
        return 0;
      }
    }
  }
}
