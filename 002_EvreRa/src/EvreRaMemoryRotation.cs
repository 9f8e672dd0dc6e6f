/*
 * Draws rotated and scaled 8-bit coverage maps in a single colour and computes the rectangle such
 * a draw may touch. The rectangle overload without a pivot centres both pivots for a destination
 * at the origin of the same size as the source. The six public draw methods differ only in the
 * quality flag and mode they pass to the private Draw. Draw checks the buffers and forwards to
 * EvreRaImageRotation.DrawRotation, giving the memory width both as row stride and as sampled
 * width.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace EvreRa {
  public class EvreRaMemoryRotation {
    /// <summary>
    /// This gives the same result as EvreRaImageRotation.GetRotationRect: corners rotated about the
    /// image pivot, grown by half a pixel, then scaled and placed with a one-pixel margin.
    /// </summary>
    public static Rectangle GetRotationRect(float RotX, float RotY, int PosX, int PosY, int Width, int Height, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle) {
      Matrix TransV = new Matrix(); TransV.Scale(1.0f, 1.0f);
      PointF P0 = new PointF(ImageRotX, ImageRotY);
      // Corners turn about the memory pivot; Scale(1,1) leaves the matrix unchanged.
      TransV.RotateAt(Angle, P0);
      PointF[] P1 = new PointF[4];
      PointF P2 = new PointF(0, 0);
      P1[0] = P2;
      PointF P3 = new PointF(ImageWidth, 0);
      P1[1] = P3;
      PointF P4 = new PointF(0, (float)ImageHeight);
      P1[2] = P4;
      PointF P5 = new PointF(ImageWidth, (float)ImageHeight);
      P1[3] = P5;
      TransV.TransformPoints(P1);
      float XMax = float.MinValue, YMax = float.MinValue, XMin = float.MaxValue, YMin = float.MaxValue;
      int I;
      for (I = 0; I < 4; I++) {
        float PRX = P1[I].X;
        float PRY = P1[I].Y;
        if (XMax < PRX)
          XMax = PRX;
        if (YMax < PRY)
          YMax = PRY;
        if (XMin > PRX)
          XMin = PRX;
        if (YMin > PRY)
          YMin = PRY;
      }
      // Half a pixel of growth on each side, for partly covered pixels.
      XMin -= 0.5f;
      YMin -= 0.5f;
      XMax += 0.5f;
      YMax += 0.5f;
      float FL = Height;
      float FW = Width;
      // The int casts truncate toward zero, so a negative fractional position moves right or down
      // by up to one pixel.
      Rectangle Rect = new Rectangle((int)(((double)XMin - ImageRotX) * FW / ImageWidth + RotX + PosX - 1.0), (int)(((double)YMin - ImageRotY) * FL / ImageHeight + RotY + PosY - 1.0), (int)(((double)XMax - XMin) * FW / ImageWidth + 3.0), (int)(((double)YMax - YMin) * FL / ImageHeight + 3.0));
      return Rect;
    }
    public static Rectangle GetRotationRect(int Width, int Height, float Angle) {
      float ImPosX, ImPosY;
      ImPosY = Height * 0.5f;
      ImPosX = Width * 0.5f;
      // A 10x10 source at angle 0 gives X=(-0.5-5)+5-1=-1.5, truncated to -1, and width 11+3=14:
      // the rectangle (-1,-1,14,14).
      return GetRotationRect(ImPosX, ImPosY, 0, 0, Width, Height, ImPosX, ImPosY, Width, Height, Angle);
    }
    // Memory holds one byte a pixel, the alpha with which Color is drawn; all six share
    // EvreRaImageRotation.DrawRotation (plain blend, Over composes the destination alpha, Inside
    // weights by it), quality bilinear or Fast nearest.
    private static unsafe void Draw(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float MemoryRotX, float MemoryRotY, int ImageWidth, int ImageHeight, float Angle, uint Color, bool Quality, int Mode) {
      // Each memory row must be exactly MemoryWidth bytes, since that value is the stride as well
      // as the width.
      if (Memory != null && Memory.pMem != null && Clip.pMem != null)
        EvreRaImageRotation.DrawRotation(Clip, RotX, RotY, PosX, PosY, Width, Height, Memory.pMem, MemoryWidth, MemoryWidth, MemoryHeight, MemoryRotX, MemoryRotY, ImageWidth, ImageHeight, Angle, Quality, Mode, Color);
    }
    /// <summary>
    /// Bilinear plain blend; with a memory byte of 255 and a Color alpha of 128, Color is mixed
    /// half and half into the destination.
    /// </summary>
    public static void DrawMemory(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float MemoryRotX, float MemoryRotY, int ImageWidth, int ImageHeight, float Angle, uint Color) { Draw(Clip, RotX, RotY, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, MemoryRotX, MemoryRotY, ImageWidth, ImageHeight, Angle, Color, true, 2); }
    /// <summary>
    /// Bilinear, also updating the destination alpha; over alpha 0 the colour is written fully.
    /// </summary>
    public static void DrawMemoryOver(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float MemoryRotX, float MemoryRotY, int ImageWidth, int ImageHeight, float Angle, uint Color) { Draw(Clip, RotX, RotY, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, MemoryRotX, MemoryRotY, ImageWidth, ImageHeight, Angle, Color, true, 3); }
    /// <summary>
    /// Bilinear; destination pixels with alpha 0 stay untouched.
    /// </summary>
    public static void DrawMemoryInside(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float MemoryRotX, float MemoryRotY, int ImageWidth, int ImageHeight, float Angle, uint Color) { Draw(Clip, RotX, RotY, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, MemoryRotX, MemoryRotY, ImageWidth, ImageHeight, Angle, Color, true, 4); }
    /// <summary>
    /// Nearest sampling: each destination pixel takes one memory byte as its coverage.
    /// </summary>
    public static void DrawMemoryFast(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float MemoryRotX, float MemoryRotY, int ImageWidth, int ImageHeight, float Angle, uint Color) { Draw(Clip, RotX, RotY, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, MemoryRotX, MemoryRotY, ImageWidth, ImageHeight, Angle, Color, false, 2); }
    public static void DrawMemoryFastOver(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float MemoryRotX, float MemoryRotY, int ImageWidth, int ImageHeight, float Angle, uint Color) { Draw(Clip, RotX, RotY, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, MemoryRotX, MemoryRotY, ImageWidth, ImageHeight, Angle, Color, false, 3); }
    public static void DrawMemoryFastInside(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaMemory Memory, int MemoryWidth, int MemoryHeight, float MemoryRotX, float MemoryRotY, int ImageWidth, int ImageHeight, float Angle, uint Color) { Draw(Clip, RotX, RotY, PosX, PosY, Width, Height, Memory, MemoryWidth, MemoryHeight, MemoryRotX, MemoryRotY, ImageWidth, ImageHeight, Angle, Color, false, 4); }
  }
}
