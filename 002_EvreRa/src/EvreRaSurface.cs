/*
 * Draws into a 32-bit pixel buffer reached through the raw pointer pMem, whose rows are MyMemWidth
 * pixels apart. All drawing is clipped to the half-open rectangle [MyBeginX, MyMaxX) × [MyBeginY,
 * MyMaxY). The constructors either wrap caller memory or share an EvreRaImage's buffer, and set
 * the clip rectangle to the full size with its origin at zero. Pixel routines address row *
 * MyMemWidth + column and write UInt32 colours. The ellipse routines trace the four corner arcs of
 * a rounded rectangle in two midpoint regions, then plot pixels or pass each clipped row to
 * MemLineX or MemLineXAlpha. A GDI device context and bitmap handle are kept alongside and
 * released by Dispose or the finalizer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using EvreRa.Native;

namespace EvreRa
{
  /// <summary>Stellt eine Eigenschaften und Parameter, um einen EvreRaSurface zu erstellen.</summary>
  public partial class EvreRaSurface : IDisposable
  {
    /// <summary>
    /// MyBeginX/MyBeginY and MyMaxX/MyMaxY form the clip rectangle: a pixel is written only if
    /// BeginX &lt;= x &lt; MaxX and BeginY &lt;= y &lt; MaxY. MyWidth and MyHeight keep the size
    /// given at construction, while the Width and Height properties are computed from the clip
    /// bounds instead.
    /// </summary>
    int MyWidth, MyHeight, MyBeginX, MyBeginY, MyMaxY, MyMaxX, MyBitmapWidth, MyBitmapHeight;
    /// <summary>
    /// Row pitch of pMem in pixels, not bytes, because it is added to a uint pointer; being a long,
    /// row * pitch is computed in 64 bits.
    /// </summary>
    long MyMemWidth;

    /// <summary>
    /// Target pixel buffer; the constructors only take the pointer over and Release only clears it,
    /// nothing in this class frees it.
    /// </summary>
    unsafe uint* pMem = null;
    /// <summary>
    /// Source pixels for CopyFromBitmap, read with a row stride of MyBitmapWidth pixels;
    /// ReleaseBitmap clears it together with the bitmap handle.
    /// </summary>
    unsafe uint* pBitmapMem = null;

    /// <summary>
    /// GDI memory device context, created lazily by CreateDevice; Dispose, the finalizer and
    /// ReleaseDevice delete it and null it, so a second cleanup does nothing.
    /// </summary>
    unsafe HDC__* MyHDC = null;
    unsafe HBITMAP__* MyHBitmap = null;

    /// <summary>Überprüft, ob ein Speicher für das Surface vorhanden ist. Gibt es keinen Speicher, gibt es hier ein false.</summary>
    public unsafe bool HasMemory
    {
      // The getter is true exactly when pMem is non-null; the U1 attribute marshals the result as
      // a one-byte boolean for native callers.
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Int32 TempVar;
        if (pMem != (uint*)(IntPtr.Zero))
        {
          TempVar = 1;
        }
        else
        {
          TempVar = 0;
        }
        return TempVar != 0;
      }
    }
    /// <summary> Zeigt die x-Position, in der der Surface gebeginnt zu zeichnen Dadurch kann Clipping des Surfaces eingezeichnet werden  </summary>
    public Int32 BeginX
    {
      get { return MyBeginX; }
    }

    /// <summary> Zeigt die y-Position, in der der Surface gebeginnt zu zeichnen Dadurch kann Clipping des Surfaces eingezeichnet werden  </summary>
    public Int32 BeginY
    {
      get { return MyBeginY; }
    }

    /// <summary> Zeigt die MaxY-Position, in der der Surface gebeginnt zu zeichnen Dadurch kann Clipping des Surfaces eingezeichnet werden  </summary>
    public int MaxY
    {
      get { return MyMaxY; }
    }

    /// <summary>Zeigt die MaxX-Position, in der der Surface gebeginnt zu zeichnen Dadurch kann Clipping des Surfaces eingezeichnet werden </summary>
    public Int32 MaxX
    {
      get { return MyMaxX; }
    }

    /// <summary>Zeigt höhe des Surfaces an</summary>
    public Int32 Height
    {
      get
      {
        // After Release, MyMaxY is Int32.MinValue and MyBeginY is 0, so this returns
        // Int32.MinValue rather than 0.
        return MyMaxY - MyBeginY;
      }
    }

    /// <summary>Zeigt die Breite des Surfaces an</summary>
    public Int32 Width
    {
      get
      {
        // Same computation as Height; after Release it also yields Int32.MinValue.
        return MyMaxX - MyBeginX;
      }
    }

    /// <summary>Initialisiert ein EvreRaSurface</summary>
    public unsafe EvreRaSurface(IntPtr MemPtr, UInt32 MemWidth, UInt32 Width, UInt32 Height)
    {
      // MemWidth is the row pitch in pixels and can be larger than Width; pixels past Width in
      // each row are outside the clip rectangle. MyBeginX and MyBeginY keep their default 0, so
      // the clip area is 0..Width × 0..Height.
      this.pMem = (UInt32*)MemPtr.ToPointer();
      this.MyMemWidth = MemWidth;
      this.MyMaxX = (Int32)Width;
      this.MyMaxY = (Int32)Height;
      this.MyWidth = (Int32)Width;
      this.MyHeight = (Int32)Height;
    }

    /// <summary>Initialisiert ein EvreRaSurface auf dem Speicher eines EvreRaImage.</summary>
    public unsafe EvreRaSurface(EvreRaImage Image)
    {
      // Only the pointer and pitch are taken over, so drawing on this surface changes the image's
      // pixels directly.
      this.pMem = Image.pMem;
      this.MyMemWidth = Image.MyMemWidth;
      Int32 sampHeight = Image.MyHeight;
      Int32 sampWidth = Image.MyWidth;
      this.MyMaxX = sampWidth;
      this.MyMaxY = sampHeight;
      this.MyWidth = sampWidth;
      this.MyHeight = sampHeight;
    }

    /// <summary>Initialisiert ein EvreRaSurface</summary>
    public EvreRaSurface()
    {
    }

    /// <summary>Disposed das EvreRaSurface</summary>
    public unsafe void Dispose()
    {
      // Deletes the bitmap before the device context; pMem is not touched here.
      ReleaseBitmap();
      if (MyHDC != null)
      {
        Module1.DeleteDC(MyHDC);
        MyHDC = null;
      }
    }

    /// <summary>
    /// Runs the same cleanup as Dispose; both steps test for null, so running it after Dispose does
    /// nothing.
    /// </summary>
    unsafe ~EvreRaSurface()
    {
      ReleaseBitmap();
      if (MyHDC != null)
      {
        Module1.DeleteDC(MyHDC);
        MyHDC = null;
      }
    }

    /// <summary>
    /// Acts only when a bitmap handle exists; pBitmapMem and the stored bitmap size are reset
    /// together with it.
    /// </summary>
    private unsafe void ReleaseBitmap()
    {
      if (MyHBitmap != null)
      {
        Module1.DeleteObject(MyHBitmap);
        pBitmapMem = null;
        MyHBitmap = null;
        MyBitmapWidth = 0;
        MyBitmapHeight = 0;
      }
    }

    /// <summary>
    /// Creates the memory DC only on first use; the null argument makes it compatible with the
    /// current screen.
    /// </summary>
    private unsafe void CreateDevice()
    {
      if (MyHDC == null)
      {
        MyHDC = Module1.CreateCompatibleDC(null);
      }
    }

    /// <summary>
    /// Same device-context cleanup as in Dispose, but leaves the bitmap in place.
    /// </summary>
    private unsafe void ReleaseDevice()
    {
      if (MyHDC != null)
      {
        Module1.DeleteDC(MyHDC);
        MyHDC = null;
      }
    }

    /// <summary>
    /// Detaches from the buffer without freeing it. Setting MyMaxX and MyMaxY to Int32.MinValue
    /// makes every "x &lt; MyMaxX" or "y &lt; MyMaxY" test fail, so the clipped routines write
    /// nothing afterwards.
    /// </summary>
    private unsafe void Release()
    {
      this.pMem = null;
      MyMemWidth = 0L;
      MyBeginX = 0;
      MyBeginY = 0;
      MyMaxX = Int32.MinValue;
      MyMaxY = Int32.MinValue;
      this.MyWidth = 0;
      this.MyHeight = 0;
    }

    /// <summary>
    /// Returns Scan0 as a uint pointer and the Stride in bytes, which GDI+ reports as negative for
    /// bottom-up bitmaps. A null Bitmap returns null and leaves Stride untouched; the bits are
    /// locked read-only only while these values are read.
    /// </summary>
    private unsafe UInt32* GetBitmapMemory(Bitmap Bitmap, ref Int32 Stride)
    {
      if (Bitmap == null)
      {
        return null;
      }
      BitmapData Data = Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Bitmap.Width, Bitmap.Height), ImageLockMode.ReadOnly, Bitmap.PixelFormat);
      void* TempVar = Data.Scan0.ToPointer();
      Stride = Data.Stride;
      Bitmap.UnlockBits(Data);
      return (UInt32*)TempVar;
    }

    /// <summary>
    /// Same as the overload above without reporting the stride.
    /// </summary>
    private unsafe UInt32* GetBitmapMemory(Bitmap Bitmap)
    {
      if (Bitmap == null)
      {
        return null;
      }
      BitmapData Data = Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Bitmap.Width, Bitmap.Height), ImageLockMode.ReadOnly, Bitmap.PixelFormat);
      void* TempVar = Data.Scan0.ToPointer();
      Bitmap.UnlockBits(Data);
      return (UInt32*)TempVar;
    }

    /// <summary>
    /// Copies a Width × Height block from pBitmapMem to pMem at (PosX, PosY), clipped to the clip
    /// rectangle. Example: PosX = -3, Width = 10, BeginX = 0, MaxX = 5 gives x1 = 0, x2 = 5, w = 5,
    /// and each source row is read from 3 pixels in.
    /// </summary>
    private unsafe void CopyFromBitmap(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height)
    {
      Int32 yb, y, x2, w, x, x1, x3, y1, h;
      uint* s;
      uint* sl;
      Int32 c;

      x1 = PosX;
      x2 = PosX + Width;
      x3 = MyBeginX;
      if (PosX < x3)
      {
        x1 = x3;
      }
      x3 = MyMaxX;
      if (x2 > x3)
      {
        x2 = x3;
      }
      y = PosY;
      y1 = PosY + Height;
      yb = MyBeginY;
      if (PosY < yb)
      {
        y = yb;
      }
      x3 = MyMaxY;
      if (y1 > x3)
      {
        y1 = x3;
      }
      // If the block lies wholly outside the clip rectangle, w or h is zero or negative and
      // nothing is copied.
      w = x2 - x1;
      h = y1 - y;
      if (w > 0 & h > 0)
      {
        // The source row is offset by the amount clipped off the left and top and advances by
        // MyBitmapWidth pixels per row.
        c = MyBitmapWidth;
        sl = pBitmapMem + ((long)(y - PosY) * c + (x1 - PosX));
        for (; y < y1; y++)
        {
          // Destination rows advance by the buffer pitch MyMemWidth, which can differ from the
          // source stride MyBitmapWidth.
          s = pMem + (y * this.MyMemWidth + x1);
          for (x = 0; x < w; x++)
          {
            // ORing with 0xFF000000 sets the top byte, so every copied pixel gets that byte at its
            // maximum whatever the source held there.
            s[x] = sl[x] | 0xFF000000;
          }
          sl += c;
        }
      }
    }

    /// <summary>
    /// Writes Height pixels down column PosX from row PosY with no clipping, so callers must pass
    /// coordinates already inside the buffer. Height &lt;= 0 writes nothing, because the end
    /// pointer is then not past the start.
    /// </summary>
    private unsafe void MemLineY(Int32 PosX, Int32 PosY, Int32 Height, UInt32 Color)
    {
      uint* pImageMem;
      uint* psend;
      long MemWidth;

      //Das bild wird von links nach rechts, von oben nach unten gelesen, daher brauchen wir diese Werte:
      MemWidth = this.MyMemWidth;
      pImageMem = pMem + (PosY * MemWidth + PosX);
      psend = pImageMem + Height * MemWidth;
      if (pImageMem < psend)
      {
        do
        {
          *pImageMem = Color;
          pImageMem += MemWidth;
        } while (pImageMem < psend);
      }
    }

    /// <summary>
    /// Clipped vertical line. A column outside [MyBeginX, MyMaxX), or Height &lt; 1, draws nothing,
    /// and the rows are clamped to [MyBeginY, MyMaxY). Example: PosY = -2, Height = 5, BeginY = 0
    /// gives end row 3 and start row 0, so rows 0 to 2 are written.
    /// </summary>
    private unsafe void DrawLineYIntern(Int32 PosX, Int32 PosY, Int32 Height, UInt32 Color)
    {
      uint* pImageMem;
      uint* psend;
      long MemWidth;
      Int32 sampHeight;
      if (PosX >= MyBeginX)
      {
        if (PosX < MyMaxX)
        {
          if (Height >= 1)
          {
            //1.) Clipping des Bildes
            sampHeight = PosY + Height;
            if (PosY < MyBeginY)
            {
              PosY = MyBeginY;
            }
            if (sampHeight > MyMaxY)
            {
              sampHeight = MyMaxY;
            }
            //Das bild wird von links nach rechts, von oben nach unten gelesen, daher brauchen wir diese Werte:
            MemWidth = this.MyMemWidth;
            pImageMem = pMem + (PosY * MemWidth + PosX);
            // If clamping leaves sampHeight <= PosY, the line lies wholly above or below the clip
            // area; for example PosY = 100 with MaxY = 50 gives a negative count. psend is then
            // not after pImageMem and the loop is skipped.
            psend = pImageMem + (sampHeight - PosY) * MemWidth;
            if (pImageMem < psend)
            {
              do
              {
                *pImageMem = Color;
                pImageMem += MemWidth;
              } while (pImageMem < psend);
            }
          }
        }
      }
    }

    // primitiv ellipse drawing functions
    unsafe void DrawEllipseWidth(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
    {
      uint* pEllpMem;
      long MemWidth;
      double InvRoundXPow2, InvRoundYPow2, XTerm, YTerm, xdiff;
      int ix, iy, YBegin, YEnd, LineClippedBeginX, LineClippedEndX;
      int KY1, KY2, KX1, KX2, Left, Right, Top, Bottom;

      // Outlines the four corner arcs of a rounded rectangle. Arcs with radii RoundX and RoundY
      // are centred at (Left, Top), (Right, Top), (Left, Bottom) and (Right, Bottom), so the
      // columns reach from PosX to PosX + Width - 1. Each step plots one offset (ix, iy) mirrored
      // into all four quadrants. RoundX = 0 makes InvRoundXPow2 positive infinity, which skips
      // both regions and draws nothing.
      InvRoundXPow2 = 1.0 / (RoundX * RoundX);
      InvRoundYPow2 = 1.0 / (RoundY * RoundY);
      ix = RoundX;
      iy = 0;
      Right = Width + (PosX - RoundX) - 1;
      Left = PosX + RoundX;
      Bottom = Height + (PosY - RoundY) - 1;
      Top = PosY + RoundY;
      xdiff = RoundX - 0.5;
      // Region 1 starts at the widest point (RoundX, 0) and steps iy by one. It moves ix inward
      // when the midpoint (ix - 0.5, iy) lies outside x²/RoundX² + y²/RoundY² = 1.
      XTerm = xdiff * xdiff * InvRoundXPow2;
      pEllpMem = pMem;
      MemWidth = MyMemWidth;
      LineClippedBeginX = MyBeginX;
      LineClippedEndX = MyMaxX;
      YBegin = MyBeginY;
      YEnd = MyMaxY;

      // Region 1 runs only if the first midpoint (RoundX - 0.5, 1) is inside. Example with RoundX
      // = RoundY = 2: XTerm = 0.5625 and 0.25 + 0.5625 <= 1, so offset (2, 1) is plotted. At iy =
      // 2 the sum is 1.5625, so ix drops to 1 and (1, 2) is plotted. The new sum 1.0625 ends the
      // loop, and region 2 is skipped because ix is 1.
      if (InvRoundYPow2 + XTerm <= 1)
      {
        KX2 = Right + RoundX;
        KY2 = Bottom;
        KX1 = Left - RoundX;
        KY1 = Top;
        // In this loop the row at iy = 0 is never plotted; the first rows written are Bottom + 1
        // and Top - 1.
        do
        {
          iy = iy + 1;
          KY2 = KY2 + 1;
          KY1 = KY1 - 1;
          YTerm = iy * iy * InvRoundYPow2;
          if (XTerm + YTerm > 1)
          {
            ix = ix - 1;
            KX2 = KX2 - 1;
            KX1 = KX1 + 1;
            xdiff = ix - 0.5;
            XTerm = xdiff * xdiff * InvRoundXPow2;
          }
          // Every mirrored pixel is tested against the clip rectangle on its own, so an arc that
          // is partly outside still draws its visible pixels.
          if (KY2 >= YBegin && KY2 < YEnd)
          {
            if (KX2 >= LineClippedBeginX && KX2 < LineClippedEndX)
            {
              pEllpMem[KY2 * MemWidth + KX2] = Color;
            }
            if (KX1 >= LineClippedBeginX && KX1 < LineClippedEndX)
            {
              pEllpMem[KY2 * MemWidth + KX1] = Color;
            }
          }
          if (KY1 >= YBegin && KY1 < YEnd)
          {
            if (KX2 >= LineClippedBeginX && KX2 < LineClippedEndX)
            {
              pEllpMem[KY1 * MemWidth + KX2] = Color;
            }
            if (KX1 >= LineClippedBeginX && KX1 < LineClippedEndX)
            {
              pEllpMem[KY1 * MemWidth + KX1] = Color;
            }
          }
        } while (XTerm + YTerm <= 1);
      }
      // Region 2 lowers ix by one on each pass and moves iy outward when the midpoint (ix, iy +
      // 0.5) is inside; it stops once ix reaches 1.
      xdiff = iy + 0.5;
      YTerm = xdiff * xdiff * InvRoundYPow2;
      if (ix > 1)
      {
        KX2 = Right + ix;
        KY2 = Bottom + iy;
        KX1 = Left - ix;
        KY1 = Top - iy;
        do
        {
          ix = ix - 1;
          KX2 = KX2 - 1;
          KX1 = KX1 + 1;
          if (ix * ix * InvRoundXPow2 + YTerm < 1)
          {
            iy = iy + 1;
            KY2 = KY2 + 1;
            KY1 = KY1 - 1;
            xdiff = iy + 0.5;
            YTerm = xdiff * xdiff * InvRoundYPow2;
          }
          if (KY2 >= YBegin && KY2 < YEnd)
          {
            if (KX2 >= LineClippedBeginX && KX2 < LineClippedEndX)
            {
              pEllpMem[KY2 * MemWidth + KX2] = Color;
            }
            if (KX1 >= LineClippedBeginX && KX1 < LineClippedEndX)
            {
              pEllpMem[KY2 * MemWidth + KX1] = Color;
            }
          }
          // When the two mirrored rows KY2 and KY1 are the same row, the second pair of writes is
          // skipped so the row is not written twice.
          if (KY2 != KY1 && KY1 >= YBegin && KY1 < YEnd)
          {
            if (KX2 >= LineClippedBeginX && KX2 < LineClippedEndX)
            {
              pEllpMem[KY1 * MemWidth + KX2] = Color;
            }
            if (KX1 >= LineClippedBeginX && KX1 < LineClippedEndX)
            {
              pEllpMem[KY1 * MemWidth + KX1] = Color;
            }
          }
        } while (ix > 1);
      }
    }

    /// <summary>
    /// Mirror of DrawEllipseWidth with the axes swapped. Region 1 starts at the top point (0,
    /// RoundY) and steps ix outward, moving iy in when the midpoint (ix, iy - 0.5) is outside;
    /// region 2 then steps iy down to 1. It uses the same corner centres, per-pixel clipping and
    /// four-way mirroring.
    /// </summary>
    unsafe void DrawEllipseHeight(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
    {
      uint* pEllpMem;
      long MemWidth;
      double InvRoundXPow2, InvRoundYPow2, XTerm, YTerm, xdiff;
      int ix, iy, YBegin, YEnd, LineClippedBeginX, LineClippedEndX;
      int KY1, KY2, KX1, KX2, Left, Right, Top, Bottom;

      InvRoundXPow2 = 1.0 / (RoundX * RoundX);
      InvRoundYPow2 = 1.0 / (RoundY * RoundY);
      ix = 0;
      iy = RoundY;
      Right = Width + (PosX - RoundX) - 1;
      Left = PosX + RoundX;
      Bottom = Height + (PosY - RoundY) - 1;
      Top = PosY + RoundY;
      xdiff = RoundY - 0.5;
      YTerm = xdiff * xdiff * InvRoundYPow2;
      pEllpMem = pMem;
      MemWidth = MyMemWidth;
      LineClippedBeginX = MyBeginX;
      LineClippedEndX = MyMaxX;
      YBegin = MyBeginY;
      YEnd = MyMaxY;

      // Region 1 runs only when the midpoint (1, RoundY - 0.5) is inside; RoundY = 0 makes
      // InvRoundYPow2 infinite and skips both regions.
      if (InvRoundXPow2 + YTerm <= 1)
      {
        // In this loop the column at ix = 0 is never plotted; the first columns written are Right
        // + 1 and Left - 1.
        KX2 = Right;
        KY2 = Bottom + RoundY;
        KX1 = Left;
        KY1 = Top - RoundY;
        do
        {
          ix = ix + 1;
          KX2 = KX2 + 1;
          KX1 = KX1 - 1;
          XTerm = ix * ix * InvRoundXPow2;
          if (XTerm + YTerm > 1)
          {
            iy = iy - 1;
            KY2 = KY2 - 1;
            KY1 = KY1 + 1;
            xdiff = iy - 0.5;
            YTerm = xdiff * xdiff * InvRoundYPow2;
          }
          if (KY2 >= YBegin && KY2 < YEnd)
          {
            if (KX2 >= LineClippedBeginX && KX2 < LineClippedEndX)
            {
              pEllpMem[KY2 * MemWidth + KX2] = Color;
            }
            if (KX1 >= LineClippedBeginX && KX1 < LineClippedEndX)
            {
              pEllpMem[KY2 * MemWidth + KX1] = Color;
            }
          }
          if (KY1 >= YBegin && KY1 < YEnd)
          {
            if (KX2 >= LineClippedBeginX && KX2 < LineClippedEndX)
            {
              pEllpMem[KY1 * MemWidth + KX2] = Color;
            }
            if (KX1 >= LineClippedBeginX && KX1 < LineClippedEndX)
            {
              pEllpMem[KY1 * MemWidth + KX1] = Color;
            }
          }
        } while (XTerm + YTerm <= 1);
      }
      xdiff = ix + 0.5;
      XTerm = xdiff * xdiff * InvRoundXPow2;
      if (iy > 1)
      {
        KY2 = Bottom + iy;
        KX2 = Right + ix;
        KY1 = Top - iy;
        KX1 = Left - ix;
        do
        {
          iy = iy - 1;
          KY2 = KY2 - 1;
          KY1 = KY1 + 1;
          if (iy * iy * InvRoundYPow2 + XTerm < 1)
          {
            ix = ix + 1;
            KX2 = KX2 + 1;
            KX1 = KX1 - 1;
            xdiff = ix + 0.5;
            XTerm = xdiff * xdiff * InvRoundXPow2;
          }
          if (KX2 >= LineClippedBeginX && KX2 < LineClippedEndX)
          {
            if (KY2 >= YBegin && KY2 < YEnd)
            {
              pEllpMem[KY2 * MemWidth + KX2] = Color;
            }
            if (KY1 >= YBegin && KY1 < YEnd)
            {
              pEllpMem[KY1 * MemWidth + KX2] = Color;
            }
          }
          // The left column is skipped when it coincides with the right one, so no pixel is
          // written twice.
          if (KX2 != KX1 && KX1 >= LineClippedBeginX && KX1 < LineClippedEndX)
          {
            if (KY2 >= YBegin && KY2 < YEnd)
            {
              pEllpMem[KY2 * MemWidth + KX1] = Color;
            }
            if (KY1 >= YBegin && KY1 < YEnd)
            {
              pEllpMem[KY1 * MemWidth + KX1] = Color;
            }
          }
        } while (iy > 1);
      }
    }

    /// <summary>
    /// Fills the rounded-rectangle corner areas row by row. For each row reached, MemLineX gets the
    /// span X1..X2 clipped to [MyBeginX, MyMaxX), with length LineEnd - LineBegin, and a colour
    /// chosen per row from ColorArray. The index is the row minus PosY: row PosY uses ColorArray[0]
    /// and row PosY + Height - 1 uses ColorArray[Height - 1], so the array needs at least Height
    /// entries.
    /// </summary>
    void FillEllipseWidth(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray)
    {
      double InvRoundXPow2, InvRoundYPow2, XTerm, YTerm, xdiff;
      int ix, iy, Left, Right, Top, Bottom;
      int X1, X2, Y1, Y2, ColorIndex1, ColorIndex2, LineBegin, LineEnd;

      InvRoundXPow2 = 1.0 / (RoundX * RoundX);
      InvRoundYPow2 = 1.0 / (RoundY * RoundY);
      ix = RoundX;
      iy = 0;
      Right = Width + (PosX - RoundX) - 1;
      Left = PosX + RoundX;
      Bottom = Height + (PosY - RoundY) - 1;
      Top = PosY + RoundY;
      xdiff = RoundX - 0.5;
      XTerm = xdiff * xdiff * InvRoundXPow2;
      if (InvRoundYPow2 + XTerm <= 1)
      {
        X2 = Right + RoundX;
        Y1 = Top;
        X1 = Left - RoundX;
        ColorIndex1 = Top - PosY;
        ColorIndex2 = Bottom - PosY;
        do
        {
          iy = iy + 1;
          Y1 = Y1 - 1;
          ColorIndex1 = ColorIndex1 - 1;
          YTerm = iy * iy * InvRoundYPow2;
          if (XTerm + YTerm > 1)
          {
            ix = ix - 1;
            X1 = X1 + 1;
            X2 = X2 - 1;
            xdiff = ix - 0.5;
            XTerm = xdiff * xdiff * InvRoundXPow2;
          }
          // A span lying wholly left or right of the clip columns yields a zero or negative
          // length, which is passed on unchanged.
          LineBegin = X1;
          LineEnd = X2;
          if (X1 < MyBeginX)
          {
            LineBegin = MyBeginX;
          }
          if (X2 > MyMaxX)
          {
            LineEnd = MyMaxX;
          }
          if (iy + Bottom >= MyBeginY && iy + Bottom < MyMaxY)
          {
            MemLineX(LineBegin, iy + Bottom, LineEnd - LineBegin, ColorArray[ColorIndex2 + iy]);
          }
          if (Y1 >= MyBeginY && Y1 < MyMaxY)
          {
            MemLineX(LineBegin, Y1, LineEnd - LineBegin, ColorArray[ColorIndex1]);
          }
        } while (XTerm + YTerm <= 1);
      }
      xdiff = iy + 0.5;
      YTerm = xdiff * xdiff * InvRoundYPow2;
      // In region 2 a row is filled only when iy advances, so each new row gets one span, taken
      // with the ix of that moment.
      if (ix > 1)
      {
        Y2 = Bottom + iy;
        Y1 = Top - iy;
        // ColorIndex2 and ColorIndex1 are kept equal to Y2 - PosY and Y1 - PosY as the rows move.
        ColorIndex2 = Bottom - PosY + iy;
        X1 = Left - ix;
        ColorIndex1 = Y1 - PosY;
        do
        {
          ix = ix - 1;
          X1 = X1 + 1;
          if (ix * ix * InvRoundXPow2 + YTerm < 1)
          {
            iy = iy + 1;
            Y2 = Y2 + 1;
            ColorIndex2 = ColorIndex2 + 1;
            Y1 = Y1 - 1;
            ColorIndex1 = ColorIndex1 - 1;
            xdiff = iy + 0.5;
            YTerm = xdiff * xdiff * InvRoundYPow2;
            LineBegin = X1;
            LineEnd = ix + Right;
            if (X1 < MyBeginX)
            {
              LineBegin = MyBeginX;
            }
            if (ix + Right > MyMaxX)
            {
              LineEnd = MyMaxX;
            }
            if (Y2 >= MyBeginY && Y2 < MyMaxY)
            {
              MemLineX(LineBegin, Y2, LineEnd - LineBegin, ColorArray[ColorIndex2]);
            }
            if (Y2 != Y1 && Y1 >= MyBeginY && Y1 < MyMaxY)
            {
              MemLineX(LineBegin, Y1, LineEnd - LineBegin, ColorArray[ColorIndex1]);
            }
          }
        } while (ix > 1);
      }
    }

    /// <summary>
    /// Single-colour form of the method above. Unlike it, region 2 refills the current row on every
    /// ix step with a narrower span each time, so later calls cover pixels already written.
    /// </summary>
    void FillEllipseWidth(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
    {
      double InvRoundXPow2, InvRoundYPow2, XTerm, YTerm, xdiff;
      int ix, iy, Left, Right, Top, Bottom;
      int X1, X2, Y1, Y2, LineBegin, LineEnd;

      InvRoundXPow2 = 1.0 / (RoundX * RoundX);
      InvRoundYPow2 = 1.0 / (RoundY * RoundY);
      ix = RoundX;
      iy = 0;
      Right = Width + (PosX - RoundX) - 1;
      Left = PosX + RoundX;
      Bottom = Height + (PosY - RoundY) - 1;
      Top = PosY + RoundY;
      xdiff = RoundX - 0.5;
      XTerm = xdiff * xdiff * InvRoundXPow2;
      if (InvRoundYPow2 + XTerm <= 1)
      {
        X2 = Right + RoundX;
        Y2 = Bottom;
        Y1 = Top;
        X1 = Left - RoundX;
        do
        {
          iy = iy + 1;
          Y2 = Y2 + 1;
          Y1 = Y1 - 1;
          YTerm = iy * iy * InvRoundYPow2;
          if (XTerm + YTerm > 1)
          {
            ix = ix - 1;
            X1 = X1 + 1;
            X2 = X2 - 1;
            xdiff = ix - 0.5;
            XTerm = xdiff * xdiff * InvRoundXPow2;
          }
          LineBegin = X1;
          LineEnd = X2;
          if (X1 < MyBeginX)
          {
            LineBegin = MyBeginX;
          }
          if (X2 > MyMaxX)
          {
            LineEnd = MyMaxX;
          }
          if (Y2 >= MyBeginY && Y2 < MyMaxY)
          {
            MemLineX(LineBegin, Y2, LineEnd - LineBegin, Color);
          }
          if (Y1 >= MyBeginY && Y1 < MyMaxY)
          {
            MemLineX(LineBegin, Y1, LineEnd - LineBegin, Color);
          }
        } while (XTerm + YTerm <= 1);
      }
      xdiff = iy + 0.5;
      YTerm = xdiff * xdiff * InvRoundYPow2;
      if (ix > 1)
      {
        Y2 = Bottom + iy;
        Y1 = Top - iy;
        X1 = Left - ix;
        do
        {
          ix = ix - 1;
          X1 = X1 + 1;
          if (ix * ix * InvRoundXPow2 + YTerm < 1)
          {
            iy = iy + 1;
            Y2 = Y2 + 1;
            Y1 = Y1 - 1;
            xdiff = iy + 0.5;
            YTerm = xdiff * xdiff * InvRoundYPow2;
          }
          LineBegin = X1;
          LineEnd = ix + Right;
          if (X1 < MyBeginX)
          {
            LineBegin = MyBeginX;
          }
          if (ix + Right > MyMaxX)
          {
            LineEnd = MyMaxX;
          }
          if (Y2 >= MyBeginY && Y2 < MyMaxY)
          {
            MemLineX(LineBegin, Y2, LineEnd - LineBegin, Color);
          }
          if (Y2 != Y1 && Y1 >= MyBeginY && Y1 < MyMaxY)
          {
            MemLineX(LineBegin, Y1, LineEnd - LineBegin, Color);
          }
        } while (ix > 1);
      }
    }

    /// <summary>
    /// Filled counterpart of DrawEllipseHeight, with a per-row colour from ColorArray indexed by
    /// row minus PosY. Region 1 widens the span along a row and emits that row only when iy is
    /// about to step inward, so each row there is filled once.
    /// </summary>
    void FillEllipseHeight(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint[] ColorArray)
    {
      double InvRoundXPow2, InvRoundYPow2, XTerm, YTerm, xdiff;
      int ix, iy, Left, Right, Top, Bottom;
      int X1, X2, Y1, Y2, ColorIndex1, ColorIndex2, LineBegin, LineEnd;

      InvRoundXPow2 = 1.0 / (RoundX * RoundX);
      InvRoundYPow2 = 1.0 / (RoundY * RoundY);
      ix = 0;
      iy = RoundY;
      Right = Width + (PosX - RoundX) - 1;
      Left = PosX + RoundX;
      Bottom = Height + (PosY - RoundY) - 1;
      Top = PosY + RoundY;
      xdiff = RoundY - 0.5;
      YTerm = xdiff * xdiff * InvRoundYPow2;
      if (InvRoundXPow2 + YTerm <= 1)
      {
        Y2 = Bottom + RoundY;
        Y1 = Top - RoundY;
        ColorIndex1 = Top - PosY - RoundY;
        // X1 is decremented before first use, so inside the loop it equals Left - ix + 1.
        X1 = Left + 1;
        ColorIndex2 = Bottom - PosY;
        do
        {
          ix = ix + 1;
          X1 = X1 - 1;
          XTerm = ix * ix * InvRoundXPow2;
          if (XTerm + YTerm > 1)
          {
            LineBegin = X1;
            LineEnd = ix + Right - 1;
            if (X1 < MyBeginX)
            {
              LineBegin = MyBeginX;
            }
            if (LineEnd > MyMaxX)
            {
              LineEnd = MyMaxX;
            }
            if (Y2 >= MyBeginY && Y2 < MyMaxY)
            {
              MemLineX(LineBegin, Y2, LineEnd - LineBegin, ColorArray[ColorIndex2 + iy]);
            }
            if (Y1 >= MyBeginY && Y1 < MyMaxY)
            {
              MemLineX(LineBegin, Y1, LineEnd - LineBegin, ColorArray[ColorIndex1]);
            }
            iy = iy - 1;
            Y2 = Y2 - 1;
            Y1 = Y1 + 1;
            ColorIndex1 = ColorIndex1 + 1;
            xdiff = iy - 0.5;
            YTerm = xdiff * xdiff * InvRoundYPow2;
          }
        } while (XTerm + YTerm <= 1);
      }
      // After region 1, the row where it stopped is filled once with the final ix, spanning Left -
      // ix to Right + ix. Region 2 then continues with the rows nearer the centre.
      Y2 = Bottom + iy;
      X1 = Left - ix;
      LineBegin = X1;
      LineEnd = ix + Right;
      if (LineBegin < MyBeginX)
      {
        LineBegin = MyBeginX;
      }
      if (LineEnd > MyMaxX)
      {
        LineEnd = MyMaxX;
      }
      if (Y2 >= MyBeginY && Y2 < MyMaxY)
      {
        MemLineX(LineBegin, Y2, LineEnd - LineBegin, ColorArray[Y2 - PosY]);
      }
      Y1 = Top - iy;
      if (Y1 >= MyBeginY && Y1 < MyMaxY)
      {
        MemLineX(LineBegin, Y1, LineEnd - LineBegin, ColorArray[Y1 - PosY]);
      }
      xdiff = ix + 0.5;
      XTerm = xdiff * xdiff * InvRoundXPow2;
      if (iy > 1)
      {
        // X2 is tracked from here on so that both span ends move outward together when ix grows.
        X2 = ix + Right;
        ColorIndex2 = Bottom - PosY + iy;
        ColorIndex1 = Y1 - PosY;
        do
        {
          iy = iy - 1;
          ColorIndex2 = ColorIndex2 - 1;
          Y1 = Y1 + 1;
          ColorIndex1 = ColorIndex1 + 1;
          if (iy * iy * InvRoundYPow2 + XTerm < 1)
          {
            ix = ix + 1;
            X1 = X1 - 1;
            X2 = X2 + 1;
            xdiff = ix + 0.5;
            XTerm = xdiff * xdiff * InvRoundXPow2;
          }
          LineBegin = X1;
          LineEnd = X2;
          // When X1 equals X2 the span length would be 0; widening it to X1 - 1 .. X2 + 1 passes a
          // length of 2 instead.
          if (X1 == X2)
          {
            LineBegin = X1 - 1;
            LineEnd = X2 + 1;
          }
          if (LineBegin < MyBeginX)
          {
            LineBegin = MyBeginX;
          }
          if (LineEnd > MyMaxX)
          {
            LineEnd = MyMaxX;
          }
          if (iy + Bottom >= MyBeginY && iy + Bottom < MyMaxY)
          {
            MemLineX(LineBegin, iy + Bottom, LineEnd - LineBegin, ColorArray[ColorIndex2]);
          }
          if (Y1 >= MyBeginY && Y1 < MyMaxY)
          {
            MemLineX(LineBegin, Y1, LineEnd - LineBegin, ColorArray[ColorIndex1]);
          }
        } while (iy > 1);
      }
    }

    /// <summary>
    /// Single-colour form. Region 1 fills both rows on every ix step as the span widens, and region
    /// 2 fills one row pair per iy step, widening collapsed spans as above.
    /// </summary>
    void FillEllipseHeight(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
    {
      double InvRoundXPow2, InvRoundYPow2, XTerm, YTerm, xdiff;
      int ix, iy, Left, Right, Top, Bottom;
      int X1, X2, Y1, Y2, LineBegin, LineEnd;

      InvRoundXPow2 = 1.0 / (RoundX * RoundX);
      InvRoundYPow2 = 1.0 / (RoundY * RoundY);
      ix = 0;
      iy = RoundY;
      Right = Width + (PosX - RoundX) - 1;
      Left = PosX + RoundX;
      Bottom = Height + (PosY - RoundY) - 1;
      Top = PosY + RoundY;
      xdiff = RoundY - 0.5;
      YTerm = xdiff * xdiff * InvRoundYPow2;
      if (InvRoundXPow2 + YTerm <= 1)
      {
        Y2 = Bottom + RoundY;
        Y1 = Top - RoundY;
        X1 = Left;
        do
        {
          ix = ix + 1;
          X1 = X1 - 1;
          XTerm = ix * ix * InvRoundXPow2;
          if (XTerm + YTerm > 1)
          {
            iy = iy - 1;
            Y2 = Y2 - 1;
            Y1 = Y1 + 1;
            xdiff = iy - 0.5;
            YTerm = xdiff * xdiff * InvRoundYPow2;
          }
          LineBegin = X1;
          LineEnd = ix + Right;
          if (X1 < MyBeginX)
          {
            LineBegin = MyBeginX;
          }
          if (ix + Right > MyMaxX)
          {
            LineEnd = MyMaxX;
          }
          if (Y2 >= MyBeginY && Y2 < MyMaxY)
          {
            MemLineX(LineBegin, Y2, LineEnd - LineBegin, Color);
          }
          if (Y1 >= MyBeginY && Y1 < MyMaxY)
          {
            MemLineX(LineBegin, Y1, LineEnd - LineBegin, Color);
          }
        } while (XTerm + YTerm <= 1);
      }
      // Region 2 moves iy toward 0 one row at a time and widens ix when the midpoint (ix + 0.5,
      // iy) is inside.
      xdiff = ix + 0.5;
      XTerm = xdiff * xdiff * InvRoundXPow2;
      if (iy > 1)
      {
        X2 = Right + ix;
        Y1 = Top - iy;
        X1 = Left - ix;
        do
        {
          iy = iy - 1;
          Y1 = Y1 + 1;
          if (iy * iy * InvRoundYPow2 + XTerm < 1)
          {
            ix = ix + 1;
            X1 = X1 - 1;
            X2 = X2 + 1;
            xdiff = ix + 0.5;
            XTerm = xdiff * xdiff * InvRoundXPow2;
          }
          LineBegin = X1;
          LineEnd = X2;
          if (X1 == X2)
          {
            LineBegin = X1 - 1;
            LineEnd = X2 + 1;
          }
          if (LineBegin < MyBeginX)
          {
            LineBegin = MyBeginX;
          }
          if (LineEnd > MyMaxX)
          {
            LineEnd = MyMaxX;
          }
          if (iy + Bottom >= MyBeginY && iy + Bottom < MyMaxY)
          {
            MemLineX(LineBegin, iy + Bottom, LineEnd - LineBegin, Color);
          }
          if (Y1 >= MyBeginY && Y1 < MyMaxY)
          {
            MemLineX(LineBegin, Y1, LineEnd - LineBegin, Color);
          }
        } while (iy > 1);
      }
    }

    /// <summary>
    /// Same stepping and clipping as the single-colour FillEllipseWidth, but rows go to
    /// MemLineXAlpha. In region 2 a row is issued only when iy advances, and the second row only
    /// when Y2 and Y1 differ, so no row is sent twice in that region.
    /// </summary>
    void FillEllipseWidthAlpha(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
    {
      double InvRoundXPow2, InvRoundYPow2, XTerm, YTerm, xdiff;
      int ix, iy, Left, Right, Top, Bottom;
      int X1, X2, Y1, Y2, LineBegin, LineEnd;

      InvRoundXPow2 = 1.0 / (RoundX * RoundX);
      InvRoundYPow2 = 1.0 / (RoundY * RoundY);
      ix = RoundX;
      iy = 0;
      Right = Width + (PosX - RoundX) - 1;
      Left = PosX + RoundX;
      Bottom = Height + (PosY - RoundY) - 1;
      Top = PosY + RoundY;
      xdiff = RoundX - 0.5;
      XTerm = xdiff * xdiff * InvRoundXPow2;
      if (InvRoundYPow2 + XTerm <= 1)
      {
        X2 = Right + RoundX;
        Y2 = Bottom;
        Y1 = Top;
        X1 = Left - RoundX;
        do
        {
          iy = iy + 1;
          Y2 = Y2 + 1;
          Y1 = Y1 - 1;
          YTerm = iy * iy * InvRoundYPow2;
          if (XTerm + YTerm > 1)
          {
            ix = ix - 1;
            X1 = X1 + 1;
            X2 = X2 - 1;
            xdiff = ix - 0.5;
            XTerm = xdiff * xdiff * InvRoundXPow2;
          }
          LineBegin = X1;
          LineEnd = X2;
          if (X1 < MyBeginX)
          {
            LineBegin = MyBeginX;
          }
          if (X2 > MyMaxX)
          {
            LineEnd = MyMaxX;
          }
          if (Y2 >= MyBeginY && Y2 < MyMaxY)
          {
            MemLineXAlpha(LineBegin, Y2, LineEnd - LineBegin, Color);
          }
          if (Y1 >= MyBeginY && Y1 < MyMaxY)
          {
            MemLineXAlpha(LineBegin, Y1, LineEnd - LineBegin, Color);
          }
        } while (XTerm + YTerm <= 1);
      }
      xdiff = iy + 0.5;
      YTerm = xdiff * xdiff * InvRoundYPow2;
      if (ix > 1)
      {
        Y2 = Bottom + iy;
        Y1 = Top - iy;
        X1 = Left - ix;
        do
        {
          ix = ix - 1;
          X1 = X1 + 1;
          if (ix * ix * InvRoundXPow2 + YTerm < 1)
          {
            iy = iy + 1;
            Y2 = Y2 + 1;
            Y1 = Y1 - 1;
            xdiff = iy + 0.5;
            YTerm = xdiff * xdiff * InvRoundYPow2;
            LineBegin = X1;
            LineEnd = ix + Right;
            if (X1 < MyBeginX)
            {
              LineBegin = MyBeginX;
            }
            if (ix + Right > MyMaxX)
            {
              LineEnd = MyMaxX;
            }
            if (Y2 >= MyBeginY && Y2 < MyMaxY)
            {
              MemLineXAlpha(LineBegin, Y2, LineEnd - LineBegin, Color);
            }
            if (Y2 != Y1 && Y1 >= MyBeginY && Y1 < MyMaxY)
            {
              MemLineXAlpha(LineBegin, Y1, LineEnd - LineBegin, Color);
            }
          }
        } while (ix > 1);
      }
    }
  }
}
