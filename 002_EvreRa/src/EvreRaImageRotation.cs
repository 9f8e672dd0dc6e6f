/*
 * Rotates and scales images into a clipped destination and computes the area such a draw covers.
 * The size and rectangle helpers use a GDI+ Matrix, with angles in degrees, to turn the image's
 * four corners about a pivot and take their bounding box. GetRotationRect then scales that box to
 * the destination size and places it at the destination pivot with a margin. The draw methods work
 * the other way: each pixel of the clip window is mapped from its offset to the destination pivot
 * back into the source and sampled there. The two Fast methods do this in integer 1/255 units with
 * nearest sampling; the rest hand the work to DrawRotation.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace EvreRa {
  public class EvreRaImageRotation {
    public static int GetImageRotationSize(int Width, int Height) {
      double D1, D2;
      // Diagonal of the image grown by one pixel on each side, so the image fits at any angle;
      // 10x4 gives sqrt(12*12+6*6)=13.42, plus 0.5, giving 14.
      D1 = Width + 2;
      D2 = Height + 2;
      return Convert.ToInt32(Math.Pow((D2 * D2) + (D1 * D1), 0.5) + 0.5);
    }
    public static PointF GetRotationPoint(float PosX, float PosY, float Angle) {
      // Turns (PosX, PosY) about the origin by Angle degrees; Scale(1,1) leaves the identity
      // matrix unchanged.
      Matrix TransV = new Matrix(); TransV.Scale(1.0f, 1.0f);
      TransV.Rotate(Angle);
      PointF[] P1 = new PointF[1];
      PointF P2 = new PointF(PosX, PosY);
      P1[0] = P2;
      TransV.TransformPoints(P1);
      return P1[0];
    }
    public static Size GetRotationSize(float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle) {
      Matrix TransV = new Matrix(); TransV.Scale(1.0f, 1.0f);
      PointF P0 = new PointF(ImageRotX, ImageRotY);
      // The corners turn about the image pivot; the pivot moves the box but not its size.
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
      // Width and height of the corner box, rounded by adding 0.5 and truncating; 100x50 at 90
      // degrees gives 50x100.
      Size Size = new Size((int)((double)XMax - XMin + 0.5), (int)((double)YMax - YMin + 0.5));
      return Size;
    }
    public static Rectangle GetRotationRect(float RotX, float RotY, int PosX, int PosY, int Width, int Height, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle) {
      Matrix TransV = new Matrix(); TransV.Scale(1.0f, 1.0f);
      PointF P0 = new PointF(ImageRotX, ImageRotY);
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
      // Grows the box by half a pixel on every side to take in pixels only partly covered.
      XMin -= 0.5f;
      YMin -= 0.5f;
      XMax += 0.5f;
      YMax += 0.5f;
      float FL = Height;
      float FW = Width;
      // Offsets from the image pivot are scaled by Width/ImageWidth and placed at the destination
      // pivot, with 1 pixel before and 3 added to the size as margin. Image 10x10 with pivot 5,
      // Width 20, RotX 10, PosX 0, angle 0: X=(-5.5*2+10-1)=-2 and width 11*2+3=25, which encloses
      // the drawn 0..20.
      Rectangle Rect = new Rectangle((int)(((double)XMin - ImageRotX) * FW / ImageWidth + RotX + PosX - 1.0), (int)(((double)YMin - ImageRotY) * FL / ImageHeight + RotY + PosY - 1.0), (int)(((double)XMax - XMin) * FW / ImageWidth + 3.0), (int)(((double)YMax - YMin) * FL / ImageHeight + 3.0));
      return Rect;
    }
    public static Rectangle GetImageRotationRectAR(int PosX, int PosY, int Width, int Height, int ImageWidth, int ImageHeight, float Angle) {
      // Both pivots sit at the centres of the destination and the image.
      return GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, ImageWidth * 0.5f, ImageHeight * 0.5f, ImageWidth, ImageHeight, Angle);
    }
    public static unsafe Rectangle GetImageRotationRectAR(int PosX, int PosY, int Width, int Height, EvreRaImage Image, float Angle) {
      if (Image != null && Image.pMem != null) {
        int SW = Image.MyWidth;
        int SL = Image.MyHeight;
        return GetRotationRect(Width * 0.5f, Height * 0.5f, PosX, PosY, Width, Height, SW * 0.5f, SL * 0.5f, SW, SL, Angle);
      } else {
        // Empty rectangle when there is no image memory.
        Rectangle R;
        R = new Rectangle();
        return R;
      }
    }
    public static unsafe void DrawImageFastInside(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaImage Image, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle) {
      if (Image != null && Image.pMem != null && Clip.pMem != null) {
        Matrix TransV = new Matrix();
        TransV.Scale(1.0f, 1.0f);
        // Translate appended to the identity puts ImageRotX and ImageRotY in the offsets El[4] and
        // El[5]. Rotate is prepended, so it changes only El[0..3] and leaves the pivot in the
        // offsets.
        TransV.Translate(ImageRotX, ImageRotY, MatrixOrder.Append);
        TransV.Rotate(Angle);
        float[] El = TransV.Elements;
        int X, Y;
        // Destination pivot in 1/255 pixel units; all coordinates below stay in these units until
        // the final division by 255.
        long HRX = (long)(((double)PosX + RotX) * 255.0);
        long HRY = (long)(((double)PosY + RotY) * 255.0);
        long RM11 = (long)(El[0] * 255.0);
        long RM12 = (long)(El[1] * 255.0);
        long RM21 = (long)(El[2] * 255.0);
        long RM22 = (long)(El[3] * 255.0);
        int XB = Clip.MyXb;
        int XE = Clip.MyXe;
        int YE = Clip.MyYe;
        long DSL = Clip.MyMemWidth;
        long SSL = Image.MyMemWidth;
        uint* PD = Clip.pMem;
        uint* PS = Image.pMem;
        long MAX = Image.MyWidth * 255L;
        long MAY = Image.MyHeight * 255L;
        // Equals 128 plus the pivot times 255; the 128, about half a unit, makes the later
        // division by 255 round to the nearest source pixel rather than truncate.
        long ImR11S = 128 - (long)(El[4] * -255.0);
        long ImR12S = 128 - (long)(El[5] * -255.0);
        for (Y = Clip.MyYb; Y < YE; Y++) {
          uint* PDY = PD + Y * DSL;
          // Row offset from the pivot, scaled from destination size to source size by
          // ImageHeight/Height.
          long YI = ((Y * 255L) - HRY) * ImageHeight / Height;
          for (X = XB; X < XE; X++) {
            long XI = ((X * 255L) - HRX) * ImageWidth / Width;
            long ImX1, ImY1;
            ImX1 = YI * RM12;
            ImY1 = YI * RM22;
            // Applies the matrix transposed, which for a rotation is its inverse, so the
            // destination point maps back into the source. At angle 0, with pivots 10 and 5, Width
            // 20 and ImageWidth 10, X=14 gives XI=(3570-2550)*10/20=510 and
            // ImaX=128+1275+510=1913, which is source column 1913/255=7.
            long ImaX = ImR11S + (((RM11 * XI) + ImX1) / 255);
            long ImaY = ImR12S + (((RM21 * XI) + ImY1) / 255);
            // Bounds come from the image's real size, while ImageWidth and ImageHeight only set
            // the scale.
            if (ImaX >= 0 && ImaY >= 0 && ImaX < MAX && ImaY < MAY) {
              uint IRes = *(PS + (ImaY / 255) * SSL + ImaX / 255);
              // Zero source pixels count as transparent.
              if (IRes != 0)
                *(PDY + X) = IRes;
            }
          }
        }
      }
    }
    public static unsafe void DrawImageFastTransparent(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaImage Image, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle, uint TransparentColor) {
      if (Image != null && Image.pMem != null && Clip.pMem != null) {
        Matrix TransV = new Matrix();
        TransV.Scale(1.0f, 1.0f);
        TransV.Translate(ImageRotX, ImageRotY, MatrixOrder.Append);
        TransV.Rotate(Angle);
        float[] El = TransV.Elements;
        int X, Y;
        long HRX = (long)(((double)PosX + RotX) * 255.0);
        long HRY = (long)(((double)PosY + RotY) * 255.0);
        long RM11 = (long)(El[0] * 255.0);
        long RM12 = (long)(El[1] * 255.0);
        long RM21 = (long)(El[2] * 255.0);
        long RM22 = (long)(El[3] * 255.0);
        int XB = Clip.MyXb;
        int XE = Clip.MyXe;
        int YE = Clip.MyYe;
        long DSL = Clip.MyMemWidth;
        long SSL = Image.MyMemWidth;
        uint* PD = Clip.pMem;
        uint* PS = Image.pMem;
        long MAX = Image.MyWidth * 255L;
        long MAY = Image.MyHeight * 255L;
        long ImR11S = 128 - (long)(El[4] * -255.0);
        long ImR12S = 128 - (long)(El[5] * -255.0);
        for (Y = Clip.MyYb; Y < YE; Y++) {
          uint* PDY = PD + Y * DSL;
          long YI = ((Y * 255L) - HRY) * ImageHeight / Height;
          for (X = XB; X < XE; X++) {
            long XI = ((X * 255L) - HRX) * ImageWidth / Width;
            long ImX1, ImY1;
            ImX1 = YI * RM12;
            ImY1 = YI * RM22;
            long ImaX = ImR11S + (((RM11 * XI) + ImX1) / 255);
            long ImaY = ImR12S + (((RM21 * XI) + ImY1) / 255);
            if (ImaX >= 0 && ImaY >= 0 && ImaX < MAX && ImaY < MAY) {
              uint IRes = *(PS + (ImaY / 255) * SSL + ImaX / 255);
              // Differs from DrawImageFastInside only in the skipped value, so TransparentColor 0
              // gives the same result.
              if (IRes != TransparentColor)
                *(PDY + X) = IRes;
            }
          }
        }
      }
    }
    public static unsafe void DrawImageOver(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaImage Image, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle) {
      // Bilinear, mode 0: zero pixels are drawn too, and the edge is hard where the nearest source
      // pixel ends.
      if (Image != null && Image.pMem != null && Clip.pMem != null)
        DrawRotation(Clip, RotX, RotY, PosX, PosY, Width, Height, Image.pMem, Image.MyMemWidth, Image.MyWidth, Image.MyHeight, ImageRotX, ImageRotY, ImageWidth, ImageHeight, Angle, true, 0, 0);
    }
    public static unsafe void DrawImageInside(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaImage Image, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle) {
      // Bilinear, mode 1, with 0 as the skipped value: the smoothed counterpart of
      // DrawImageFastInside.
      if (Image != null && Image.pMem != null && Clip.pMem != null)
        DrawRotation(Clip, RotX, RotY, PosX, PosY, Width, Height, Image.pMem, Image.MyMemWidth, Image.MyWidth, Image.MyHeight, ImageRotX, ImageRotY, ImageWidth, ImageHeight, Angle, true, 1, 0);
    }
    public static unsafe void DrawImageFastOver(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaImage Image, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle) {
      // Nearest sampling, mode 0: each clip pixel over the source is replaced by one source pixel.
      if (Image != null && Image.pMem != null && Clip.pMem != null)
        DrawRotation(Clip, RotX, RotY, PosX, PosY, Width, Height, Image.pMem, Image.MyMemWidth, Image.MyWidth, Image.MyHeight, ImageRotX, ImageRotY, ImageWidth, ImageHeight, Angle, false, 0, 0);
    }
    public static unsafe void DrawImageTransparent(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, EvreRaImage Image, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle, uint TransparentColor) {
      // Bilinear, mode 1, skipping TransparentColor: the smoothed counterpart of
      // DrawImageFastTransparent.
      if (Image != null && Image.pMem != null && Clip.pMem != null)
        DrawRotation(Clip, RotX, RotY, PosX, PosY, Width, Height, Image.pMem, Image.MyMemWidth, Image.MyWidth, Image.MyHeight, ImageRotX, ImageRotY, ImageWidth, ImageHeight, Angle, true, 1, TransparentColor);
    }
    /// <summary>
    /// The one rotation worker behind the Over, Inside and Transparent draws and EvreRaMemoryRotation:
    /// each clip pixel is mapped back into the source as DrawImageFastInside does, then sampled by
    /// the nearest pixel or, with Quality, bilinear between the four around it. Mode 0 (Over) writes
    /// every sample that lands on the source, edge pixels repeated. Mode 1 leaves out source pixels
    /// equal to Color (Inside: 0) and, with Quality, blends the covered share over the destination
    /// so edges are smooth. Modes 2-4 take an 8-bit source as the alpha of Color (scaled by Color's
    /// alpha): 2 blends it over bytes 0-2, 3 composes it over the destination alpha too, 4 weights
    /// it by the destination alpha (draws only inside what is there).
    /// </summary>
    internal static unsafe void DrawRotation(EvreRaClip Clip, float RotX, float RotY, int PosX, int PosY, int Width, int Height, void* pSource, long SourceMemWidth, int SW, int SH, float ImageRotX, float ImageRotY, int ImageWidth, int ImageHeight, float Angle, bool Quality, int Mode, uint Color) {
      Matrix TransV = new Matrix();
      // Rotation only; the pivot is added to SX and SY directly instead of being read from the
      // matrix offsets.
      TransV.Rotate(Angle);
      float[] El = TransV.Elements;
      double HRX = (double)PosX + RotX;
      double HRY = (double)PosY + RotY;
      // Source pixels per destination pixel; Width 20 over ImageWidth 10 gives 0.5.
      double ScaleX = (double)ImageWidth / Width;
      double ScaleY = (double)ImageHeight / Height;
      long DSL = Clip.MyMemWidth;
      // The same buffer is read as 32-bit pixels in modes 0-1 and as bytes in modes 2-4, so
      // SourceMemWidth counts whichever unit the mode reads.
      uint* PS = (uint*)pSource;
      byte* PB = (byte*)pSource;
      double[] Sum = new double[4];
      for (int Y = Clip.MyYb; Y < Clip.MyYe; Y++) {
        byte* PDY = (byte*)(Clip.pMem + Y * DSL);
        double YI = (Y - HRY) * ScaleY;
        for (int X = Clip.MyXb; X < Clip.MyXe; X++) {
          double XI = (X - HRX) * ScaleX;
          // Transposed rotation as in DrawImageFastInside, but in doubles, with rounding left to
          // the floors below.
          double SX = ImageRotX + El[0] * XI + El[1] * YI;
          double SY = ImageRotY + El[2] * XI + El[3] * YI;
          // Nearest: the pixel whose centre is closest; Quality: the four around the point.
          long NX = (long)Math.Floor(SX + 0.5), NY = (long)Math.Floor(SY + 0.5);
          long X0 = Quality ? (long)Math.Floor(SX) : NX, Y0 = Quality ? (long)Math.Floor(SY) : NY;
          // Without Quality, AX and AY are 0, so only the first neighbour gets weight 1 and the
          // other three are skipped.
          double AX = Quality ? SX - X0 : 0, AY = Quality ? SY - Y0 : 0;
          // Tested on the nearest pixel; mode 0 skips a destination pixel only when that nearest
          // pixel is off the source.
          bool OnSource = NX >= 0 && NY >= 0 && NX < SW && NY < SH;
          if (Mode == 0 && !OnSource)
            continue;
          double Cover = 0;
          Sum[0] = Sum[1] = Sum[2] = Sum[3] = 0;
          for (int N = 0; N < 4; N++) {
            // Bit 0 of N picks the right column and bit 1 the lower row. AX 0.25 and AY 0.5 give
            // weights 0.375, 0.125, 0.375 and 0.125, which sum to 1.
            double W = ((N & 1) != 0 ? AX : 1 - AX) * ((N & 2) != 0 ? AY : 1 - AY);
            if (W <= 0)
              continue;
            long IX = X0 + (N & 1), IY = Y0 + (N >> 1);
            if (Mode == 0) {
              // Mode 0 repeats edge pixels for neighbours past the edge.
              IX = IX < 0 ? 0 : (IX >= SW ? SW - 1 : IX);
              IY = IY < 0 ? 0 : (IY >= SH ? SH - 1 : IY);
            } else if (IX < 0 || IY < 0 || IX >= SW || IY >= SH)
              continue;
            if (Mode >= 2) {
              Sum[3] += W * PB[IY * SourceMemWidth + IX];
              continue;
            }
            uint C = PS[IY * SourceMemWidth + IX];
            // A skipped colour adds no weight to Cover.
            if (Mode == 1 && C == Color)
              continue;
            Cover += W;
            for (int B = 0; B < 4; B++)
              Sum[B] += W * ((C >> (B * 8)) & 0xff);
          }
          byte* PD = PDY + X * 4;
          if (Mode < 2) {
            // No kept sample: the destination stays as it is.
            if (Cover <= 0)
              continue;
            // The covered share is laid over the destination; a full cover replaces it.
            double K = Cover >= 1 ? 1 : Cover;
            for (int B = 0; B < 4; B++)
              PD[B] = (byte)(Sum[B] / Cover * K + PD[B] * (1 - K) + 0.5);
            continue;
          }
          // A runs 0..255; a source byte of 255 with a Color alpha of 128 gives 128.
          double A = Sum[3] * (Color >> 24) / 255.0;
          double DA = PD[3];
          // A destination alpha of 0 makes A 0, so nothing is drawn there.
          if (Mode == 4)
            A = A * DA / 255.0;
          // Leaving out A of 0 keeps WC positive, so WC+WD is never zero.
          if (A <= 0)
            continue;
          // Mode 3 weights as DrawImageAlpha: Color by A*255, the destination by DA*(255-A).
          double WD = Mode == 3 ? DA * (255 - A) : 255 * (255 - A);
          double WC = Mode == 3 ? A * 255 : 255 * A;
          for (int B = 0; B < 3; B++)
            PD[B] = (byte)((((Color >> (B * 8)) & 0xff) * WC + PD[B] * WD) / (WC + WD) + 0.5);
          if (Mode == 3)
            PD[3] = (byte)(A + DA - A * DA / 255 + 0.5);
        }
      }
    }
  }
}
