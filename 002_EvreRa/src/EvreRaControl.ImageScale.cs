/*
 * Draws EvreRaImage pixel buffers into the control's own pixel memory pMem, whose row stride is
 * MyMemWidth, limited to the window MyBeginX..MyMaxX by MyBeginY..MyMaxY. Each drawing method
 * intersects the requested destination with that window and clamps the source rectangle to the
 * image. It then packs the result into an EvreRaClip and hands the pixel work to an EvreRaStretch
 * routine or to StretchWidthHeight, chosen by compress factor, colour mode or alpha handling.
 * DrawImageCompressBorder handles the leftover edge pixels beyond the whole blocks of an integer
 * reduction. GetImageRect and GetImageSize only compute a fit-inside layout and touch no pixels,
 * and none of the methods assign the control's fields.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;


namespace EvreRa
{
   public partial class EvreRaControl : ITDMessage, IDisposable
   {
      /// <summary>
      /// Draws the leftover right column and bottom row that an image whose size is not a multiple
      /// of Mode leaves after a Mode-times reduction, plus the corner where they meet. Example: a
      /// 101 x 50 image at x2 reduces to 50 x 25, leaving SpareCols = 1 spare column and
      /// SpareRows = 0 spare rows, so only the right edge is drawn.
      /// </summary>
      protected unsafe void DrawImageCompressBorder([MarshalAs(UnmanagedType.U1)] bool Alpha, EvreRaCompressMode Mode, EvreRaImage Image)
      {
         // Several locals carry meanings other than their names: iCenterPosX holds the clip's
         // bottom limit MyMaxY, iCenterHeight the first visible column, iCenterWidth the end
         // column, and iCenterPosY first the clip top and later the y of the bottom row.
         Int32 SpareCols, SpareRows, MaxX, BeginX, BottomRows, iTop, iCenterPosY, iCenterPosX, iCenterWidth, iCenterHeight, iQW, iQH, Width, Height;
         // (int)Mode serves as the reduction factor throughout; factors below 2 are skipped, as is
         // a missing image or pixel buffer.
         if (Image != null && Image.pMem != null && (int)Mode >= 2)
         {
            Int32 iW = Image.MyWidth, iH = Image.MyHeight;
            // The image must hold at least one full block in each direction, so iQW and iQH below
            // are at least 1.
            if (iW >= (int)Mode && iH >= (int)Mode)
            {
               // iQW and iQH are the reduced size; integer division drops the partial block.
               // Example: 103 x 50 at x4 gives 25 x 12.
               iQW = iW / (int)Mode;
               iQH = iH / (int)Mode;

               Width = MyWidth;
               Height = MyHeight;

               // The remainder is what the division dropped. Continuing the example: 103 - 25 * 4
               // = 3 spare columns and 50 - 12 * 4 = 2 spare rows.
               SpareCols = iW - (iQW * (int)Mode);
               SpareRows = iH - (iQH * (int)Mode);
               
               // When the control is narrower or shorter than the reduced image, the reduced
               // image's last column or row falls outside the control, so that remainder is not
               // drawn.
               if (Width < iQW) { SpareCols = 0; }
               if (Height < iQH) { SpareRows = 0; }

               if (SpareCols != 0 || SpareRows != 0)
               {
                  // From here Width and Height are the smaller of the control size and the reduced
                  // size, so the edges go at the reduced image's last column and row. Example: a
                  // 101 x 50 image at x2 on a 200 x 100 control gives Width 50 and Height 25.
                  if (Width > iQW) { Width = iQW; }
                  if (Height > iQH) { Height = iQH; }

                  // The nested checks below go on only when the clip window overlaps the reduced
                  // area in both axes: MaxX above 0 and BeginX below Width horizontally, MyMaxY
                  // above 0 and MyBeginY below Height vertically.
                  MaxX = MyMaxX;
                  if (MaxX > 0)
                  {
                     BeginX = MyBeginX;
                     if (BeginX < Width)
                     {
                        iCenterPosX = MyMaxY;
                        if (iCenterPosX > 0)
                        {
                           iCenterPosY = MyBeginY;
                           if (iCenterPosY < Height && Width >= 1 && Height >= 1)
                           {
                              // The next lines intersect the clip window with the reduced area at
                              // the origin: columns iCenterHeight up to iCenterWidth and rows iTop
                              // up to iH. Example: BeginX 10, MaxX 40 and Width 50 give columns 10
                              // to 40, so the right edge is drawn at x = 39.
                              iCenterHeight = 0;
                              iCenterWidth = Width;
                              iTop = 0;
                              iH = Height;

                              if (0 < BeginX) { iCenterHeight = BeginX; }
                              if (Width > MaxX) { iCenterWidth = MaxX; }

                              if (0 < iCenterPosY) { iTop = iCenterPosY; }
                              if (Height > iCenterPosX) { iH = iCenterPosX; }

                              // Each case draws the right column first, then the bottom row, then
                              // the corner only when both a spare column and a spare row exist.
                              // The x2 routines take no remainder count, the x3 ones take it as an
                              // extra argument, and x4 uses the general routines with an explicit
                              // factor.
                              switch (Mode)
                              {
                                 case EvreRaCompressMode.x2:
                                    if (SpareCols > 0)
                                    {
                                       // The right column sits at the last visible reduced column
                                       // and spans rows iTop to iH.
                                       if (Alpha) { DrawImageCompressRight2XAlpha(iCenterWidth - 1, iTop, iH, Image); }
                                       else { DrawImageCompressRight2X(iCenterWidth - 1, iTop, iH, Image); }
                                    }

                                    if (SpareRows > 0)
                                    {
                                       // The alpha branch ends with break, which leaves the switch
                                       // so the opaque bottom and corner calls below do not run as
                                       // well.
                                       if (Alpha)
                                       {
                                          // The bottom row is drawn at the last visible reduced
                                          // row, across columns iCenterHeight to iCenterWidth;
                                          // iCenterPosY is reused to carry that y into the corner
                                          // call.
                                          iCenterPosY = iH - 1;
                                          DrawImageCompressBottom2XAlpha(iCenterHeight, iCenterWidth, iCenterPosY, Image);
                                          // The corner is where the right column at iCenterWidth -
                                          // 1 meets the bottom row at iH - 1.
                                          if (SpareCols > 0) { DrawImageCompressCorner2XAlpha(iCenterWidth - 1, iCenterPosY, Image); }
                                          break;
                                       }

                                       iCenterPosY = iH - 1;
                                       DrawImageCompressBottom2X(iCenterHeight, iCenterWidth, iCenterPosY, Image);
                                       if (SpareCols > 0) { DrawImageCompressCorner2X(iCenterWidth - 1, iCenterPosY, Image); }
                                    }
                                    break;

                                 case EvreRaCompressMode.x3:
                                    if (SpareCols > 0)
                                    {
                                       // At x3 the remainder can be 1 or 2, so SpareCols goes
                                       // along with the column position.
                                       if (Alpha) { DrawImageCompressRight3XAlpha(iCenterWidth - 1, SpareCols, iTop, iH, Image); }
                                       else { DrawImageCompressRight3X(iCenterWidth - 1, SpareCols, iTop, iH, Image); }
                                    }

                                    if (SpareRows > 0)
                                    {
                                       // As in the x2 case, break after the alpha calls keeps the
                                       // opaque calls from running too; SpareRows goes to both the
                                       // bottom row and the corner so they share one remainder
                                       // height.
                                       if (Alpha)
                                       {
                                          iCenterPosY = iH - 1;
                                          DrawImageCompressBottom3XAlpha(iCenterHeight, iCenterWidth, iCenterPosY, SpareRows, Image);
                                          if (SpareCols > 0) { DrawImageCompressCorner3XAlpha(iCenterWidth - 1, SpareCols, iCenterPosY, SpareRows, Image); }
                                          break;
                                       }

                                       iCenterPosY = iH - 1;
                                       DrawImageCompressBottom3X(iCenterHeight, iCenterWidth, iCenterPosY, SpareRows, Image);
                                       if (SpareCols > 0) { DrawImageCompressCorner3X(iCenterWidth - 1, SpareCols, iCenterPosY, SpareRows, Image); }
                                    }
                                    break;

                                 case EvreRaCompressMode.x4:
                                    if (SpareCols > 0)
                                    {
                                       // At x4 the leftover count is passed as SpareCols + 4 together
                                       // with the factor 4, so the general routines receive the
                                       // remainder plus one full block. Example: a 103-wide image
                                       // has SpareCols = 3, passed as 7.
                                       if (Alpha) { DrawImageCompressRightAlpha(iCenterWidth - 1, SpareCols + 4, iTop, iH, 4, Image); }
                                       else { DrawImageCompressRight(iCenterWidth - 1, SpareCols + 4, iTop, iH, 4, Image); }
                                    }

                                    if (SpareRows > 0)
                                    {
                                       if (Alpha)
                                       {
                                          // The same remainder-plus-one-block count is used for
                                          // rows; BottomRows is shared by the bottom row and the corner
                                          // so both use the same height.
                                          BottomRows = SpareRows + 4;
                                          iCenterPosY = iH - 1;
                                          DrawImageCompressBottomAlpha(iCenterHeight, iCenterWidth, iCenterPosY, BottomRows, 4, Image);
                                          if (SpareCols > 0) { DrawImageCompressCornerAlpha(iCenterWidth - 1, SpareCols + 4, iCenterPosY, BottomRows, 4, Image); }
                                          // This break skips the opaque x4 calls that follow.
                                          break;
                                       }

                                       BottomRows = SpareRows + 4;
                                       iCenterPosY = iH - 1;
                                       DrawImageCompressBottom(iCenterHeight, iCenterWidth, iCenterPosY, BottomRows, 4, Image);
                                       if (SpareCols > 0) { DrawImageCompressCorner(iCenterWidth - 1, SpareCols + 4, iCenterPosY, BottomRows, 4, Image); }
                                    }
                                    break;
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Draws the image reduced by the integer factor Mode, anchored at 0, 0 of the control; the
      /// area PosX, PosY, Width, Height, after clamping to the reduced size and to the clip window,
      /// only limits which pixels are written.
      /// </summary>
      protected unsafe void DrawImageCompressRegion(EvreRaMode DrawMode, EvreRaCompressMode Mode, Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, EvreRaImage Image)
      {
         Int32 Xb, Xe, Yb, Ye;

         // Empty requests, a missing image or buffer, and images smaller than one block in either
         // direction draw nothing.
         if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
         {
            Int32 iW = Image.MyWidth;
            if (iW >= (int)Mode)
            {
               Int32 iH = Image.MyHeight;
               if (iH >= (int)Mode)
               {
                  // Negative positions move to 0 without shortening Width or Height; the next
                  // clamps then cap the far edge at the reduced size.
                  if (PosX < 0) { PosX = 0; }
                  if (PosY < 0) { PosY = 0; }

                  Int32 iQW = iW / (int)Mode;
                  // Example: a 640-wide image at x2 has iQW = 320; PosX 300 with Width 100 would
                  // reach 400, so Width becomes 20. If PosX is already at or past iQW, Width drops
                  // below 1 and the check below skips drawing.
                  if (PosX + Width > iQW) { Width = iQW - PosX; }

                  Int32 iQH = iH / (int)Mode;
                  if (PosY + Height > iQH) { Height = iQH - PosY; }

                  if (Width >= 1 && Height >= 1)
                  {
                     Int32 MaxX = MyMaxX;
                     // These four tests require the area to overlap the clip window in both axes;
                     // all ends are exclusive, so an area that only touches the window's edge is
                     // skipped.
                     if (PosX < MaxX)
                     {
                        Int32 BeginX = MyBeginX;
                        if (Width + PosX > BeginX)
                        {
                           Int32 MaxY = MyMaxY;
                           if (PosY < MaxY)
                           {
                              Int32 BeginY = MyBeginY;
                              if (Height + PosY > BeginY)
                              {
                                 // Xb..Xe and Yb..Ye become the half-open intersection of the area
                                 // with the clip window.
                                 Xb = PosX;
                                 Xe = Width + PosX;
                                 Yb = PosY;
                                 Ye = Height + PosY;

                                 if (PosX < BeginX) { Xb = BeginX; }
                                 if (Xe > MaxX) { Xe = MaxX; }
                                 if (PosY < BeginY) { Yb = BeginY; }
                                 if (Ye > MaxY) { Ye = MaxY; }

                                 // The Compress routines receive only the clip and the image, so
                                 // the intersection alone decides what gets drawn; RGB selects the
                                 // opaque routine and any other DrawMode the ARGB one.
                                 switch (Mode)
                                 {
                                    // x1 draws the whole image unscaled from 0, 0, with the
                                    // computed clip limiting what is written.
                                    case EvreRaCompressMode.x1:
                                       if (DrawMode == EvreRaMode.RGB)
                                       {
                                          EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                                          EvreRaStretch.DrawImageRGB(Clip, 0, 0, iW, iH, Image, 0, 0, iW, iH);
                                       }
                                       else
                                       {
                                          EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                                          EvreRaStretch.DrawImageARGB(Clip, 0, 0, iW, iH, Image, 0, 0, iW, iH);
                                       }
                                       break;

                                    case EvreRaCompressMode.x2:
                                       if (DrawMode == EvreRaMode.RGB)
                                       {
                                          EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                                          EvreRaStretch.Compress2XRGB(Clip, Image);
                                       }
                                       else
                                       {
                                          EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                                          EvreRaStretch.Compress2XARGB(Clip, Image);
                                       }
                                       break;

                                    case EvreRaCompressMode.x3:
                                       if (DrawMode == EvreRaMode.RGB)
                                       {
                                          EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                                          EvreRaStretch.Compress3XRGB(Clip, Image);
                                       }
                                       else
                                       {
                                          EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                                          EvreRaStretch.Compress3XARGB(Clip, Image);
                                       }
                                       break;

                                    case EvreRaCompressMode.x4:
                                       if (DrawMode == EvreRaMode.RGB)
                                       {
                                          EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                                          EvreRaStretch.Compress4XRGB(Clip, Image);
                                       }
                                       else
                                       {
                                          EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                                          EvreRaStretch.Compress4XARGB(Clip, Image);
                                       }
                                       break;
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Draws the source rectangle ImageX, ImageY, ImageWidth, ImageHeight of the image reduced
      /// into the control, with the destination clipped to X, Y, Width, Height and to the clip
      /// window.
      /// </summary>
      protected unsafe void DrawImageCompressRegion(EvreRaMode DrawMode, Int32 X, Int32 Y, Int32 Width, Int32 Height, EvreRaImage Image, Int32 ImageX, Int32 ImageY, Int32 ImageWidth, Int32 ImageHeight)
      {
         Int32 Xb, Xe, Yb, Ye;

         // This tests the control's own size rather than Width and Height.
         if (Image != null && Image.pMem != null && MyWidth >= 1 && MyHeight >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
         {
            Int32 iMaxX = Image.MyWidth;
            // A source wider than the image is replaced by the whole width from column 0; the
            // height is handled the same way below.
            if (ImageWidth > iMaxX)
            {
               ImageX = 0;
               ImageWidth = iMaxX;
            }

            Int32 iMaxY = Image.MyHeight;
            if (ImageHeight > iMaxY)
            {
               ImageY = 0;
               ImageHeight = iMaxY;
            }

            // A source rectangle running off the far edge is shifted back so it ends at the edge.
            // Example: a 640-wide image with ImageX 600 and ImageWidth 100 gets ImageX 540.
            if (ImageX + ImageWidth > iMaxX) { ImageX = iMaxX - ImageWidth; }
            if (ImageY + ImageHeight > iMaxY) { ImageY = iMaxY - ImageHeight; }

            // The clip is the destination rectangle intersected with the clip window.
            Xb = X;
            Xe = X + Width;
            Yb = Y;
            Ye = Y + Height;

            Int32 BeginX = MyBeginX;
            if (X < BeginX) { Xb = BeginX; }

            Int32 MaxX = MyMaxX;
            if (Xe > MaxX) { Xe = MaxX; }

            Int32 BeginY = MyBeginY;
            if (Y < BeginY) { Yb = BeginY; }

            Int32 MaxY = MyMaxY;
            if (Ye > MaxY) { Ye = MaxY; }

            // The routine is chosen by MaxX alone, and MaxX and MaxY, not Width and Height, go as
            // the destination size. Example: MaxX 800 picks the Small routine, 1920 the Large one
            // and 20000 the Array one; the ARGB branches below use the same thresholds.
            if (DrawMode == EvreRaMode.RGB)
            {
               if (MaxX > 16000)
               {
                  EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                  EvreRaStretch.CompressRGBArray(Clip, MaxX, MaxY, Image, ImageX, ImageY, ImageWidth, ImageHeight);
               }
               else if (MaxX > 1000)
               {
                  EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                  EvreRaStretch.CompressRGBLarge(Clip, MaxX, MaxY, Image, ImageX, ImageY, ImageWidth, ImageHeight);
               }
               else
               {
                  EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                  EvreRaStretch.CompressRGBSmall(Clip, MaxX, MaxY, Image, ImageX, ImageY, ImageWidth, ImageHeight);
               }
            }
            else if (MaxX > 16000)
            {
               EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
               EvreRaStretch.CompressARGBArray(Clip, MaxX, MaxY, Image, ImageX, ImageY, ImageWidth, ImageHeight);
            }
            else if (MaxX > 1000)
            {
               EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
               EvreRaStretch.CompressARGBLarge(Clip, MaxX, MaxY, Image, ImageX, ImageY, ImageWidth, ImageHeight);
            }
            else
            {
               EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
               EvreRaStretch.CompressARGBSmall(Clip, MaxX, MaxY, Image, ImageX, ImageY, ImageWidth, ImageHeight);
            }
         }
      }

      /// <summary>
      /// Scales the source rectangle of the image into PosX, PosY, Width, Height, clipped to the
      /// clip window; RGB mode draws opaque, any other mode uses the ARGB routine.
      /// </summary>
      protected unsafe void DrawImageQuality(EvreRaMode DrawMode, Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, EvreRaImage Image, Int32 ImageX, Int32 ImageY, Int32 ImageWidth, Int32 ImageHeight)
      {
         if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
         {
            Int32 MaxX = MyMaxX;
            // The four tests require the destination to overlap the clip window in both axes, with
            // exclusive ends; otherwise nothing is drawn.
            if (PosX < MaxX)
            {
               Int32 BeginX = MyBeginX;
               if (Width + PosX > BeginX)
               {
                  Int32 MaxY = MyMaxY;
                  if (PosY < MaxY)
                  {
                     Int32 BeginY = MyBeginY;
                     if (Height + PosY > BeginY)
                     {
                        // The source rectangle is clamped: negative origins become 0, sizes are
                        // capped at the image size, and an origin that would run past the far edge
                        // is pulled back. Example: a 100-wide image with ImageX 80 and ImageWidth
                        // 50 gets ImageX 50.
                        if (ImageX < 0) { ImageX = 0; }
                        if (ImageY < 0) { ImageY = 0; }

                        Int32 MaxWidth = Image.MyWidth;
                        if (ImageWidth > MaxWidth) { ImageWidth = MaxWidth; }

                        Int32 MaxHeight = Image.MyHeight;
                        if (ImageHeight > MaxHeight) { ImageHeight = MaxHeight; }

                        if (ImageX + ImageWidth > MaxWidth) { ImageX = MaxWidth - ImageWidth; }
                        if (ImageY + ImageHeight > MaxHeight) { ImageY = MaxHeight - ImageHeight; }

                        // Xb..Xe and Yb..Ye are the destination intersected with the clip window.
                        Int32 Xb = PosX;
                        Int32 Xe = Width + PosX;
                        Int32 Yb = PosY;
                        Int32 Ye = Height + PosY;

                        if (PosX < BeginX) { Xb = BeginX; }
                        if (Xe > MaxX) { Xe = MaxX; }
                        if (PosY < BeginY) { Yb = BeginY; }
                        if (Ye > MaxY) { Ye = MaxY; }

                        // The unclipped destination rectangle is passed together with the clip, so
                        // the source-to-destination mapping uses the full Width and Height while
                        // the clip holds the part that may be written.
                        if (DrawMode == EvreRaMode.RGB)
                        {
                           EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                           EvreRaStretch.DrawImageRGB(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                        }
                        else
                        {
                           EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                           EvreRaStretch.DrawImageARGB(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Same steps as the overload above with the whole image as source, so no source clamping is
      /// needed.
      /// </summary>
      protected unsafe void DrawImageQuality(EvreRaMode DrawMode, Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, EvreRaImage Image)
      {
         if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
         {
            Int32 MaxX = MyMaxX;
            if (PosX < MaxX)
            {
               Int32 BeginX = MyBeginX;
               if (Width + PosX > BeginX)
               {
                  Int32 MaxY = MyMaxY;
                  if (PosY < MaxY)
                  {
                     Int32 BeginY = MyBeginY;
                     if (Height + PosY > BeginY)
                     {
                        Int32 Xb = PosX;
                        Int32 Xe = Width + PosX;
                        Int32 Yb = PosY;
                        Int32 Ye = Height + PosY;

                        if (PosX < BeginX) { Xb = BeginX; }
                        if (Xe > MaxX) { Xe = MaxX; }
                        if (PosY < BeginY) { Yb = BeginY; }
                        if (Ye > MaxY) { Ye = MaxY; }

                        if (DrawMode == EvreRaMode.RGB)
                        {
                           EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                           EvreRaStretch.DrawImageRGB(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                        }
                        else
                        {
                           EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                           EvreRaStretch.DrawImageARGB(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Stretches the whole image over 0, 0 to MaxX, MaxY with the clip set to the full clip
      /// window; no overlap test is made here.
      /// </summary>
      protected unsafe void DrawImageQuality(EvreRaMode DrawMode, EvreRaImage Image)
      {
         if (Image != null && Image.pMem != null)
         {
            Int32 MaxX;
            Int32 MaxY;
            if (DrawMode == EvreRaMode.RGB)
            {
               MaxY = MyMaxY;
               MaxX = MyMaxX;
               EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, MyBeginX, MaxX, MyBeginY, MaxY);
               EvreRaStretch.DrawImageRGB(Clip, 0, 0, MaxX, MaxY, Image, 0, 0, Image.MyWidth, Image.MyHeight);
            }
            else
            {
               MaxY = MyMaxY;
               MaxX = MyMaxX;
               EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, MyBeginX, MaxX, MyBeginY, MaxY);
               EvreRaStretch.DrawImageARGB(Clip, 0, 0, MaxX, MaxY, Image, 0, 0, Image.MyWidth, Image.MyHeight);
            }
         }
      }

      /// <summary>
      /// Alpha counterpart of the source-rectangle DrawImageQuality: the same overlap test, source
      /// clamping and clip, drawn with DrawImageAlpha and without a colour-mode choice.
      /// </summary>
      protected unsafe void DrawImageQualityAlpha(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, EvreRaImage Image, Int32 ImageX, Int32 ImageY, Int32 ImageWidth, Int32 ImageHeight)
      {
         if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
         {
            Int32 MaxX = MyMaxX;
            if (PosX < MaxX)
            {
               Int32 BeginX = MyBeginX;
               if (Width + PosX > BeginX)
               {
                  Int32 MaxY = MyMaxY;
                  if (PosY < MaxY)
                  {
                     Int32 BeginY = MyBeginY;
                     if (Height + PosY > BeginY)
                     {
                        if (ImageX < 0) { ImageX = 0; }
                        if (ImageY < 0) { ImageY = 0; }

                        Int32 MaxWidth = Image.MyWidth;
                        if (ImageWidth > MaxWidth) { ImageWidth = MaxWidth; }

                        Int32 MaxHeight = Image.MyHeight;
                        if (ImageHeight > MaxHeight) { ImageHeight = MaxHeight; }

                        if (ImageX + ImageWidth > MaxWidth) { ImageX = MaxWidth - ImageWidth; }
                        if (ImageY + ImageHeight > MaxHeight) { ImageY = MaxHeight - ImageHeight; }

                        Int32 Xb = PosX;
                        Int32 Xe = Width + PosX;
                        Int32 Yb = PosY;
                        Int32 Ye = Height + PosY;

                        if (PosX < BeginX) { Xb = BeginX; }
                        if (Xe > MaxX) { Xe = MaxX; }
                        if (PosY < BeginY) { Yb = BeginY; }
                        if (Ye > MaxY) { Ye = MaxY; }

                        EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                        EvreRaStretch.DrawImageAlpha(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Alpha counterpart drawing the whole image into PosX, PosY, Width, Height, clipped to the
      /// clip window.
      /// </summary>
      protected unsafe void DrawImageQualityAlpha(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, EvreRaImage Image)
      {
         if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
         {
            Int32 MaxX = MyMaxX;
            if (PosX < MaxX)
            {
               Int32 BeginX = MyBeginX;
               if (Width + PosX > BeginX)
               {
                  Int32 MaxY = MyMaxY;
                  if (PosY < MaxY)
                  {
                     Int32 BeginY = MyBeginY;
                     if (Height + PosY > BeginY)
                     {
                        Int32 Xb = PosX;
                        Int32 Xe = Width + PosX;
                        Int32 Yb = PosY;
                        Int32 Ye = Height + PosY;

                        if (PosX < BeginX) { Xb = BeginX; }
                        if (Xe > MaxX) { Xe = MaxX; }
                        if (PosY < BeginY) { Yb = BeginY; }
                        if (Ye > MaxY) { Ye = MaxY; }

                        EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                        EvreRaStretch.DrawImageAlpha(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Stretches the whole image over 0, 0 to MaxX, MaxY with DrawImageAlpha, clipped to the full
      /// clip window.
      /// </summary>
      protected unsafe void DrawImageQualityAlpha(EvreRaImage Image)
      {
         if (Image != null && Image.pMem != null)
         {
            Int32 MaxX = MyMaxX;
            Int32 MaxY = MyMaxY;
            EvreRaClip Clip;
            // The clip is filled field by field, which the language permits because EvreRaClip is
            // a struct; every field has to be set before the local is passed.
            Clip.pMem = pMem;
            Clip.MyMemWidth = MyMemWidth;
            Clip.MyXb = MyBeginX;
            Clip.MyXe = MaxX;
            Clip.MyYb = MyBeginY;
            Clip.MyYe = MaxY;
            EvreRaStretch.DrawImageAlpha(Clip, 0, 0, MaxX, MaxY, Image, 0, 0, Image.MyWidth, Image.MyHeight);
         }
      }

      /// <summary>
      /// Same overlap test, source clamping and clip as DrawImageQualityAlpha with a source
      /// rectangle, but the pixels go through DrawImageAlphaBG.
      /// </summary>
      protected unsafe void DrawImageQualityAlphaBack(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, EvreRaImage Image, Int32 ImageX, Int32 ImageY, Int32 ImageWidth, Int32 ImageHeight)
      {
         if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1 && ImageWidth >= 1 && ImageHeight >= 1)
         {
            Int32 MaxX = MyMaxX;
            if (PosX < MaxX)
            {
               Int32 BeginX = MyBeginX;
               if (Width + PosX > BeginX)
               {
                  Int32 MaxY = MyMaxY;
                  if (PosY < MaxY)
                  {
                     Int32 BeginY = MyBeginY;
                     if (Height + PosY > BeginY)
                     {
                        if (ImageX < 0) { ImageX = 0; }
                        if (ImageY < 0) { ImageY = 0; }

                        Int32 MaxWidth = Image.MyWidth;
                        if (ImageWidth > MaxWidth) { ImageWidth = MaxWidth; }

                        Int32 MaxHeight = Image.MyHeight;
                        if (ImageHeight > MaxHeight) { ImageHeight = MaxHeight; }

                        if (ImageX + ImageWidth > MaxWidth) { ImageX = MaxWidth - ImageWidth; }
                        if (ImageY + ImageHeight > MaxHeight) { ImageY = MaxHeight - ImageHeight; }

                        Int32 Xb = PosX;
                        Int32 Xe = Width + PosX;
                        Int32 Yb = PosY;
                        Int32 Ye = Height + PosY;

                        if (PosX < BeginX) { Xb = BeginX; }
                        if (Xe > MaxX) { Xe = MaxX; }
                        if (PosY < BeginY) { Yb = BeginY; }
                        if (Ye > MaxY) { Ye = MaxY; }

                        EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                        EvreRaStretch.DrawImageAlphaBG(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Whole-image version of the DrawImageAlphaBG drawing, scaled into PosX, PosY, Width,
      /// Height.
      /// </summary>
      protected unsafe void DrawImageQualityAlphaBack(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height, EvreRaImage Image)
      {
         if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
         {
            Int32 MaxX = MyMaxX;
            if (PosX < MaxX)
            {
               Int32 BeginX = MyBeginX;
               if (Width + PosX > BeginX)
               {
                  Int32 MaxY = MyMaxY;
                  if (PosY < MaxY)
                  {
                     Int32 BeginY = MyBeginY;
                     if (Height + PosY > BeginY)
                     {
                        Int32 Xb = PosX;
                        Int32 Xe = Width + PosX;
                        Int32 Yb = PosY;
                        Int32 Ye = Height + PosY;

                        if (PosX < BeginX) { Xb = BeginX; }
                        if (Xe > MaxX) { Xe = MaxX; }
                        if (PosY < BeginY) { Yb = BeginY; }
                        if (Ye > MaxY) { Ye = MaxY; }

                        EvreRaClip Clip = new EvreRaClip(pMem, MyMemWidth, Xb, Xe, Yb, Ye);
                        EvreRaStretch.DrawImageAlphaBG(Clip, PosX, PosY, Width, Height, Image, 0, 0, Image.MyWidth, Image.MyHeight);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Stretches the whole image over 0, 0 to MaxX, MaxY through DrawImageAlphaBG.
      /// </summary>
      protected unsafe void DrawImageQualityAlphaBack(EvreRaImage Image)
      {
         if (Image != null && Image.pMem != null)
         {
            Int32 MaxX = MyMaxX;
            Int32 MaxY = MyMaxY;
            EvreRaClip Clip;
            // All six fields are set here, as a struct local needs before it is passed.
            Clip.pMem = pMem;
            Clip.MyMemWidth = MyMemWidth;
            Clip.MyXb = MyBeginX;
            Clip.MyXe = MaxX;
            Clip.MyYb = MyBeginY;
            Clip.MyYe = MaxY;
            EvreRaStretch.DrawImageAlphaBG(Clip, 0, 0, MaxX, MaxY, Image, 0, 0, Image.MyWidth, Image.MyHeight);
         }
      }

      /// <summary>
      /// Computes where an image of Width x Height goes, centred, inside a NewWidth x NewHeight
      /// box. Without stretching, an image that fits keeps its size; otherwise, if the MaxWidth x
      /// MaxHeight box fits inside, that box is used as is, whatever the image's aspect; otherwise
      /// the image is scaled to fit with its aspect kept, filling one side fully. Width and Height
      /// must be nonzero on the scaling path, as both serve as divisors.
      /// </summary>
      protected System.Drawing.Rectangle GetImageRect([MarshalAs(UnmanagedType.U1)] bool UseStretch, Int32 Width, Int32 Height, Int32 MaxWidth, Int32 MaxHeight, Int32 NewWidth, Int32 NewHeight)
      {
         System.Drawing.Rectangle rectangle;

         if (UseStretch || Width > NewWidth || Height > NewHeight)
         {
            // Example: stretching a 100 x 100 image with Max 300 x 300 into 500 x 500 gives (100,
            // 100, 300, 300).
            if (MaxWidth <= NewWidth && MaxHeight <= NewHeight) { rectangle = new System.Drawing.Rectangle((NewWidth - MaxWidth) / 2, (NewHeight - MaxHeight) / 2, MaxWidth, MaxHeight); }
            else
            {
               // When the Max box does not fit, portrait images first try full height, scaling the
               // width by NewHeight / Height.
               if (Width < Height)
               {
                  // The products are taken in long so two large Int32 values cannot overflow; a
                  // result of 0 is raised to 1 so a very thin image still gets one pixel.
                  long iFitWidth = ((long)Width * (long)NewHeight) / (long)Height;
                  if (iFitWidth == 0L) { iFitWidth = 1L; }

                  long iNewWidth = (long)NewWidth;
                  // Example: 300 x 400 into 200 x 200 gives a fit width of 150, so the result is
                  // (25, 0, 150, 200). If the fit width is too wide, control falls through to the
                  // width-limited path.
                  if (iFitWidth <= iNewWidth)
                  {
                     rectangle = new System.Drawing.Rectangle(((Int32)(iNewWidth - iFitWidth)) / 2, 0, (Int32)iFitWidth, NewHeight);
                     return rectangle;
                  }
               }

               // Width-limited path, used for landscape or square images and for portrait ones
               // that failed above: the height scales by NewWidth / Width. Example: 400 x 300 into
               // 200 x 200 gives height 150 and (0, 25, 200, 150).
               long iOldHeight = (long)Height;
               long iNewWidth2 = (long)NewWidth;
               long iOldWidth = (long)Width;

               long iFitHeight = iNewWidth2 * iOldHeight / iOldWidth;
               if (iFitHeight == 0L) { iFitHeight = 1L; }

               long iNewHeight = (long)NewHeight;
               if (iFitHeight <= iNewHeight) { rectangle = new System.Drawing.Rectangle(0, ((Int32)(iNewHeight - iFitHeight)) / 2, NewWidth, (Int32)iFitHeight); }
               else
               {
                  // When even that height is too tall, the width is fitted to the full NewHeight
                  // instead. Example: 400 x 300 into 200 x 100 gives height 150, which exceeds
                  // 100, so the width is 100 * 400 / 300 = 133 and the result is (33, 0, 133,
                  // 100).
                  long iFitWidth = iNewHeight * iOldWidth / iOldHeight;
                  if (iFitWidth == 0L) { iFitWidth = 1L; }

                  rectangle = new System.Drawing.Rectangle(((Int32)(iNewWidth2 - iFitWidth)) / 2, 0, (Int32)iFitWidth, NewHeight);
               }
            }
         }
         else { rectangle = new System.Drawing.Rectangle((NewWidth - Width) / 2, (NewHeight - Height) / 2, Width, Height); }

         return rectangle;
      }

      /// <summary>
      /// Same layout as the overload above without the MaxWidth x MaxHeight step: an image that
      /// must shrink, or any image when stretching, is scaled to fit with its aspect kept and
      /// centred; otherwise it keeps its size and is centred.
      /// </summary>
      protected System.Drawing.Rectangle GetImageRect([MarshalAs(UnmanagedType.U1)] bool UseStretch, Int32 Width, Int32 Height, Int32 NewWidth, Int32 NewHeight)
      {
         System.Drawing.Rectangle rectangle;

         if (UseStretch || Width > NewWidth || Height > NewHeight)
         {
            if (Width < Height)
            {
               // Long arithmetic and the minimum of 1 work as in the overload above; a portrait
               // image that fits at full height returns at once.
               long iFitWidth = ((long)Width * (long)NewHeight) / (long)Height;
               if (iFitWidth == 0L) { iFitWidth = 1L; }

               long iNewWidth = (long)NewWidth;
               if (iFitWidth <= iNewWidth)
               {
                  rectangle = new System.Drawing.Rectangle(((Int32)(iNewWidth - iFitWidth)) / 2, 0, (Int32)iFitWidth, NewHeight);
                  return rectangle;
               }
            }

            long iOldHeight = (long)Height;
            long iNewWidth2 = (long)NewWidth;
            long iOldWidth = (long)Width;

            long iFitHeight = iNewWidth2 * iOldHeight / iOldWidth;
            if (iFitHeight == 0L) { iFitHeight = 1L; }

            long iNewHeight = (long)NewHeight;
            if (iFitHeight <= iNewHeight) { rectangle = new System.Drawing.Rectangle(0, ((Int32)(iNewHeight - iFitHeight)) / 2, NewWidth, (Int32)iFitHeight); }
            else
            {
               long iFitWidth = iNewHeight * iOldWidth / iOldHeight;
               if (iFitWidth == 0L) { iFitWidth = 1L; }

               rectangle = new System.Drawing.Rectangle(((Int32)(iNewWidth2 - iFitWidth)) / 2, 0, (Int32)iFitWidth, NewHeight);
            }
         }
         else { rectangle = new System.Drawing.Rectangle((NewWidth - Width) / 2, (NewHeight - Height) / 2, Width, Height); }

         return rectangle;
      }

      /// <summary>
      /// Returns only the size that GetImageRect with the same arguments would place, without the
      /// centring offsets; the branches and their order match.
      /// </summary>
      protected System.Drawing.Size GetImageSize([MarshalAs(UnmanagedType.U1)] bool UseStretch, Int32 Width, Int32 Height, Int32 MaxWidth, Int32 MaxHeight, Int32 NewWidth, Int32 NewHeight)
      {
         System.Drawing.Size size;

         // Example: without stretching, 80 x 60 into 200 x 200 keeps 80 x 60.
         if (!UseStretch && Width <= NewWidth && Height <= NewHeight) { size = new System.Drawing.Size(Width, Height); }
         else if (MaxWidth <= NewWidth && MaxHeight <= NewHeight) { size = new System.Drawing.Size(MaxWidth, MaxHeight); }
         else
         {
            if (Width < Height)
            {
               long iFitWidth = ((long)Width * (long)NewHeight) / (long)Height;
               if (iFitWidth == 0L) { iFitWidth = 1L; }

               if (iFitWidth <= (long)NewWidth)
               {
                  size = new System.Drawing.Size((Int32)iFitWidth, NewHeight);
                  return size;
               }
            }

            long iOldHeight = (long)Height;
            long iOldWidth = (long)Width;

            // Example: 400 x 300 into 200 x 200 gives 200 x 150; with 200 x 100 the height is too
            // tall and the result is 133 x 100.
            long iFitHeight = (long)NewWidth * iOldHeight / iOldWidth;
            if (iFitHeight == 0L) { iFitHeight = 1L; }

            long iNewHeight = (long)NewHeight;
            if (iFitHeight <= iNewHeight) { size = new System.Drawing.Size(NewWidth, (Int32)iFitHeight); }
            else
            {
               long iFitWidth = iNewHeight * iOldWidth / iOldHeight;
               if (iFitWidth == 0L) { iFitWidth = 1L; }

               size = new System.Drawing.Size((Int32)iFitWidth, NewHeight);
            }
         }

         return size;
      }

      /// <summary>
      /// Size counterpart of the five-argument GetImageRect, with no MaxWidth x MaxHeight step.
      /// </summary>
      protected System.Drawing.Size GetImageSize([MarshalAs(UnmanagedType.U1)] bool UseStretch, Int32 Width, Int32 Height, Int32 NewWidth, Int32 NewHeight)
      {
         System.Drawing.Size size;

         if (!UseStretch && Width <= NewWidth && Height <= NewHeight) { size = new System.Drawing.Size(Width, Height); }
         else
         {
            if (Width < Height)
            {
               long iFitWidth = ((long)Width * (long)NewHeight) / (long)Height;
               if (iFitWidth == 0L) { iFitWidth = 1L; }

               if (iFitWidth <= (long)NewWidth)
               {
                  size = new System.Drawing.Size((Int32)iFitWidth, NewHeight);
                  return size;
               }
            }

            long iOldHeight = (long)Height;
            long iOldWidth = (long)Width;

            long iFitHeight = (long)NewWidth * iOldHeight / iOldWidth;
            if (iFitHeight == 0L) { iFitHeight = 1L; }

            long iNewHeight = (long)NewHeight;
            if (iFitHeight <= iNewHeight) { size = new System.Drawing.Size(NewWidth, (Int32)iFitHeight); }
            else
            {
               long iFitWidth = iNewHeight * iOldWidth / iOldHeight;
               if (iFitWidth == 0L) { iFitWidth = 1L; }

               size = new System.Drawing.Size((Int32)iFitWidth, NewHeight);
            }
         }

         return size;
      }

      /// <summary>
      /// Enlarges the whole image into X, Y, Width, Height, clipped to the clip window, by handing
      /// StretchWidthHeight a source pointer and offsets for the first visible pixel. It only
      /// enlarges: a target narrower or shorter than the image draws nothing.
      /// </summary>
      protected unsafe void DrawImageStretch(Int32 X, Int32 Y, Int32 Width, Int32 Height, EvreRaImage Image)
      {
         if (Image != null)
         {
            UInt32* pmem = Image.pMem;
            if (pmem != null && Width >= 1 && Height >= 1)
            {
               Int32 MaxWidth = Image.MyWidth;
               if (Width >= MaxWidth)
               {
                  Int32 MaxHeight = Image.MyHeight;
                  if (Height >= MaxHeight)
                  {
                     Int32 MaxX = MyMaxX;
                     if (X < MaxX)
                     {
                        Int32 BeginX = MyBeginX;
                        if (Width + X > BeginX)
                        {
                           Int32 MaxY = MyMaxY;
                           if (Y < MaxY)
                           {
                              Int32 BeginY = MyBeginY;
                              if (Height + Y > BeginY)
                              {
                                 Int32 Xb = X;
                                 Int32 Xe = Width + X;
                                 Int32 Yb = Y;
                                 Int32 Ye = Height + Y;

                                 if (X < BeginX) { Xb = BeginX; }
                                 if (Xe > MaxX) { Xe = MaxX; }
                                 if (Y < BeginY) { Yb = BeginY; }
                                 if (Ye > MaxY) { Ye = MaxY; }

                                 // MinX and MinY find the source pixel under the clip's top-left
                                 // corner by scaling the clipped-off distance back to source
                                 // units, in Int64 so the products cannot overflow. Example: a
                                 // 100-wide image stretched to 300 at X = -50 with BeginX 0 clips
                                 // 50 columns, so MinX = 50 * 100 / 300 = 16.
                                 Int64 MaxWidthLong = MaxWidth;
                                 Int64 stretchWidth = Xb - X;
                                 Int64 pWidth = Width;
                                 Int64 MinX = stretchWidth * MaxWidthLong / pWidth;

                                 long MaxHeightLong = MaxHeight;
                                 Int64 stretchHeight = Yb - Y;
                                 Int64 pHeight = Height;
                                 Int64 MinY = stretchHeight * MaxHeightLong / pHeight;

                                 // pStart addresses that source pixel, using the image's
                                 // MyMemWidth as the row stride.
                                 UInt32* pStart = pmem + (Image.MyMemWidth * MinY + MinX);
                                 // minX and minY say how far into that source pixel's stretched
                                 // block the clip starts, in destination pixels. Continuing the
                                 // example: source column 16 begins at 300 * 16 / 100 = 48, so
                                 // minX = 50 - 48 = 2.
                                 Int64 minX = stretchWidth - pWidth * MinX / MaxWidthLong;
                                 Int64 minY = stretchHeight - pHeight * MinY / MaxHeightLong;
                                 // StretchWidthHeight receives the clipped origin and size, the
                                 // source start, the image size, the full target size and those
                                 // offsets.
                                 StretchWidthHeight(Xb, Yb, Xe - Xb, Ye - Yb, pStart, MaxWidth, MaxHeight, Width, Height, (Int32)minX, (Int32)minY);
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
      }
   }
}
