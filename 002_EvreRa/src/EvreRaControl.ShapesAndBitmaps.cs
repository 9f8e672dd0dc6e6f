/*
 * Software drawing routines that write straight into the control's 32-bit pixel buffer pMem, whose
 * rows are MyMemWidth pixels apart, clipped to the half-open window MyBeginX to MyMaxX by MyBeginY
 * to MyMaxY. Image routines walk clipped rows with raw pointers, treating byte 3 of each pixel as
 * alpha and bytes 0 to 2 as colour channels, and blend, copy, recolour or colour-key pixels.
 * Bitmap routines lock GDI+ bits for a direct copy or hand them to size-based fitting routines,
 * and a screen capture builds an EvreRaImage. Shape routines reject boxes outside the window, turn
 * thin boxes into lines and pass rounding and ellipses to helper calls.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace EvreRa
{
    public partial class EvreRaControl : ITDMessage, IDisposable
    {
        // inline Methoden ///////////////////////////////////////////////////

        // DrawImageAlphaTransparentColor /////////////////////////////////////

        protected unsafe void DrawImageAlphaTransparentColor( EvreRaImage Image, EvreRaImage BackImage,
            int PosX, int PosY, uint Color )
        {
            // Composites Image onto the control buffer pixel by pixel. Where an Image pixel equals
            // Color exactly in all 32 bits, the BackImage pixel at the same position is blended
            // instead, using BackImage's alpha. Otherwise the Image pixel is blended using its own
            // alpha byte. A null Image, a null BackImage or a null buffer in either one draws
            // nothing.
            if ( Image != null )
            {
                uint* pImage = Image.pMem;
                // BackImage may be null, which leaves pBack null, and the test below then skips
                // all drawing, just as for a missing Image buffer.
                uint* pBack = BackImage != null ? BackImage.pMem : null;

                if ( pImage != null && pBack != null )
                {
                    // diese Version hat das Level, es wird ein ColorKey berücksichtigt, durch davor
                    // ausgeführten Vergleich, wird das "interpoliert" dazwischen ...

                    int ImageWidth = Image.MyWidth;
                    // Both images are read at the same column and row offsets, so their widths and
                    // heights must match; a size mismatch draws nothing at all. Their MyMemWidth
                    // pitches are still read separately, so the two buffers may differ in row
                    // spacing.
                    int ImageHeight = Image.MyHeight;

                    // Image und BackImage haben die selbe Breite und Höhe?!

                    if ( ImageWidth == BackImage.MyWidth &&
                        ImageHeight == BackImage.MyHeight )
                    {
                        // Ende rechts?

                        if ( PosX < MyMaxX )
                        {
                            // Anfang links?

                            if ( PosX + ImageWidth > MyBeginX )
                            {
                                // Ende unten?

                                if ( PosY < MyMaxY )
                                {
                                    // Anfang oben?

                                    if ( PosY + ImageHeight > MyBeginY )
                                    {
                                        // ui für loop positieren ...

                                        int PixelBeginX = PosX;
                                        // The four nested tests above reject an image lying wholly
                                        // outside the window, and the Pixel bounds below are then
                                        // cut to it. For example, PosX = -5, width 20 and a window
                                        // from 0 to 100 give PixelBeginX 0 and PixelMaxX 15, so
                                        // destination columns 0 to 14 are drawn.
                                        int PixelBeginY = PosY;
                                        int PixelMaxX = PosX + ImageWidth;
                                        int PixelMaxY = PosY + ImageHeight;

                                        // Begrenzung wenn notwendig auf Control anwenden

                                        if ( PosX < MyBeginX )
                                            PixelBeginX = MyBeginX;
                                        if ( PixelMaxX > MyMaxX )
                                            PixelMaxX = MyMaxX;
                                        if ( PosY < MyBeginY )
                                            PixelBeginY = MyBeginY;
                                        if ( PixelMaxY > MyMaxY )
                                            PixelMaxY = MyMaxY;

                                        // wir laden hier "pDest" und benutzen
                                        // es nicht aus der Struct "Dest", das 
                                        // macht ein großen unterschied ...

                                        uint* pDest = pMem;

                                        // localen Width der Bilder laden (muss nicht wie hier angegeben
                                        // identisch sein ...

                                        int DestMemWidth = MyMemWidth;
                                        // Pitches count uint pixels, not bytes: row r of each
                                        // buffer starts r times its pitch pixels after its base
                                        // pointer, and each buffer keeps its own pitch apart from
                                        // its visible width.
                                        int ImageMemWidth = Image.MyMemWidth;
                                        int BackMemWidth = BackImage.MyMemWidth;

                                        // wir laden den Pointer für alle Zugriffe lokal hierhin

                                        uint* pImageBase = pImage;
                                        // FH, set below, is the clipped row length in bytes, four
                                        // per pixel, and each row loop stops when @base reaches
                                        // @base + FH. For example, columns 0 to 14 give FH = 60.
                                        uint* pBackBase = pBack;

                                        // next pixel is on the next 32-bit boundary
                                        int FH = ( 4 * ( PixelMaxX - PixelBeginX ) );

                                        // now loop on y

                                        int y, imageX, imageY, srcAlpha;
                                        uint srcWeight, destWeight;
                                        byte* @base;
                                        byte* eol;
                                        byte* pImageAlpha;
                                        byte* pBackAlpha;

                                        // imageX is the number of Image columns skipped by left
                                        // clipping and stays the same for every row. For example,
                                        // PosX = -5 and MyBeginX = 0 give imageX = 5.
                                        imageX = PixelBeginX - PosX;

                                        // Rows run from PixelBeginY up to but not including
                                        // PixelMaxY. Each destination row maps back to the same
                                        // image row in both images, so top clipping skips their
                                        // first rows.
                                        for ( y = PixelBeginY; y < PixelMaxY; y++ )
                                        {

                                            // @base pointer to the first pixel on the line
                                            // eol pointer to just past the end of the line

                                            @base = (byte*)( pDest + ( y * DestMemWidth + PixelBeginX ) );
                                            // @base addresses destination bytes one at a time.
                                            // Offsets 0 to 2 are the colour channels, and offset
                                            // 3, the destination alpha, is never written by this
                                            // method.
                                            eol = @base + FH;

                                            // only loop if this line is in the window
                                            if ( @base < eol )
                                            {
                                                // imageY is the matching row in Image and BackImage.
                                                // For example, PosY = -3 with MyBeginY = 0 starts
                                                // the loop at y = 0 and reads image row 3.
                                                imageY = y - PosY;

                                                // pImageAlpha und pBackAlpha zeigen auf den Alphawert des Pixels

                                                pImageAlpha = (byte*)( pImageBase + ( imageY * ImageMemWidth + imageX ) ) + 3;
                                                // Both pointers land on the alpha byte at offset 3
                                                // of the first visible pixel, so the colour channels
                                                // of that pixel are reached at -3, -2 and -1 from
                                                // them.
                                                pBackAlpha = (byte*)( pBackBase + ( imageY * BackMemWidth + imageX ) ) + 3;

                                                // we are going to loop forwards through memory
                                                // in 32-bit chunks, therefore 4 bytes at a time

                                                do
                                                {
                                                    // The colour-key test reads the whole 32-bit Image
                                                    // pixel, alpha included, so a pixel that matches
                                                    // Color in its channels but not in its alpha is
                                                    // drawn from Image, not from BackImage.
                                                    if ( *(uint*)( pImageAlpha - 3 ) == Color )
                                                    {
                                                        // On a key match the BackImage pixel is used with
                                                        // BackImage's alpha: 255 copies its three channels,
                                                        // 0 leaves the destination as it is, and any value
                                                        // between mixes the two by weight.
                                                        srcAlpha = *pBackAlpha;
                                                        if ( srcAlpha == 255 )
                                                        {
                                                            *@base = *( pBackAlpha - 3 );
                                                            *( @base + 1 ) = *( pBackAlpha - 2 );
                                                            *( @base + 2 ) = *( pBackAlpha - 1 );
                                                        }
                                                        else if ( srcAlpha != 0 )
                                                        {
                                                            // Weights srcWeight and 255 - srcWeight always sum to 255. For
                                                            // example, source 200, destination 100 and alpha 128
                                                            // give (200*128 + 100*127) / 255 = 38300 / 255 =
                                                            // 150. The largest product sum is 255*255 = 65025,
                                                            // so uint cannot overflow.
                                                            srcWeight = (uint)srcAlpha;
                                                            destWeight = 255 - srcWeight;

                                                            *( @base + 2 ) = (byte)( ( *( pBackAlpha - 1 ) * srcWeight + *( @base + 2 ) * destWeight ) / 255 );
                                                            *( @base + 1 ) = (byte)( ( *( pBackAlpha - 2 ) * srcWeight + *( @base + 1 ) * destWeight ) / 255 );
                                                            *@base = (byte)( ( *( pBackAlpha - 3 ) * srcWeight + *@base * destWeight ) / 255 );
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // Without a key match the Image pixel gets the same
                                                        // treatment with its own alpha: fully opaque copies,
                                                        // zero skips, partial blends with the same weighting
                                                        // as above.
                                                        srcAlpha = *pImageAlpha;
                                                        if ( srcAlpha == 255 )
                                                        {
                                                            *@base = *( pImageAlpha - 3 );
                                                            *( @base + 1 ) = *( pImageAlpha - 2 );
                                                            *( @base + 2 ) = *( pImageAlpha - 1 );
                                                        }
                                                        else if ( srcAlpha != 0 )
                                                        {
                                                            srcWeight = (uint)srcAlpha;
                                                            destWeight = 255 - srcWeight;

                                                            *( @base + 2 ) = (byte)( ( *( pImageAlpha - 1 ) * srcWeight + *( @base + 2 ) * destWeight ) / 255 );
                                                            *( @base + 1 ) = (byte)( ( *( pImageAlpha - 2 ) * srcWeight + *( @base + 1 ) * destWeight ) / 255 );
                                                            *@base = (byte)( ( *@base * destWeight + *( pImageAlpha - 3 ) * srcWeight ) / 255 );
                                                        }

                                                    }

                                                    // All three pointers move one pixel per step,
                                                    // keeping Image, BackImage and destination on the
                                                    // same column. The do-while body runs at least once,
                                                    // which the @base < eol test before the loop makes
                                                    // valid.
                                                    @base += 4;
                                                    pBackAlpha += 4;
                                                    pImageAlpha += 4;
                                                } while ( @base < eol );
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

        // DrawImageAlphaBackColor ////////////////////////////////////////////

        protected unsafe void DrawImageAlphaBackColor( EvreRaImage Image, int PosX, int PosY, EvreRaAlphaBackColor AlphaColor )
        {
            // Draws Image with its per-pixel alpha, but partial alpha is resolved through three
            // byte tables from AlphaColor instead of by reading the destination: the table entry
            // becomes the new channel value outright. Opaque pixels are copied and fully
            // transparent ones skipped, as in the colour-key version. Nothing is drawn when Image,
            // its buffer, AlphaColor or AlphaColor.pMem is null.
            if ( Image != null )
            {
                uint* pImage = Image.pMem;

                if ( pImage != null && AlphaColor != null && AlphaColor.pMem != null )
                {
                   int ImageWidth = Image.MyWidth;
                   // The window tests and clipping that follow match those of
                   // DrawImageAlphaTransparentColor, without any second image or size comparison.
                   int ImageHeight = Image.MyHeight;

                   // Ende rechts?

                   if ( PosX < MyMaxX )
                   {
                       // Anfang links?

                       if ( PosX + ImageWidth > MyBeginX )
                       {
                           // Ende unten?

                           if ( PosY < MyMaxY )
                           {
                               // Anfang oben?

                               if ( PosY + ImageHeight > MyBeginY )
                               {

                                   // ui für loop positieren ...

                                   int PixelBeginX = PosX;
                                   int PixelMaxX = PosX + ImageWidth;

                                   int PixelBeginY = PosY;
                                   int PixelMaxY = PosY + ImageHeight;

                                   // Begrenzung wenn notwendig auf Control anwenden

                                   if ( PosX < MyBeginX )
                                       PixelBeginX = MyBeginX;

                                   if ( PixelMaxX > MyMaxX )
                                       PixelMaxX = MyMaxX;

                                   if ( PosY < MyBeginY )
                                       PixelBeginY = MyBeginY;

                                   if ( PixelMaxY > MyMaxY )
                                       PixelMaxY = MyMaxY;

                                   // Each table holds one 256-byte row per alpha level, indexed by
                                   // alpha * 256 + source channel. Since alpha 255 and alpha 0
                                   // never reach the tables, the largest index read is 254 * 256 +
                                   // 255 = 65279.
                                   byte* pBlue = AlphaColor.pBlue;
                                   byte* pGreen = AlphaColor.pGreen;
                                   byte* pRed = AlphaColor.pRed;

                                   {

                                       // wir laden hier "pDest" und benutzen
                                       // es nicht aus der Struct "Dest", das 
                                       // macht ein großen unterschied ...

                                       uint* pDest = pMem;

                                       // localen Width der Bilder laden (muss nicht wie hier angegeben
                                       // identisch sein ...

                                       int DestMemWidth = MyMemWidth;
                                       // Only the destination pitch and the image pitch are needed
                                       // here, since the tables replace any second source buffer.
                                       int ImageMemWidth = Image.MyMemWidth;

                                       // wir laden den Pointer für alle Zugriffe lokal hierhin

                                       uint* pImageBase = pImage;

                                       // and here pointers to the three alpha tables

                                       byte* pBlueTable = pBlue;
                                       byte* pGreenTable = pGreen;
                                       byte* pRedTable = pRed;

                                       // next pixel is on the next 32-bit boundary
                                       int FH = ( 4 * ( PixelMaxX - PixelBeginX ) );

                                       // now loop on y

                                       int y, imageX, imageY, srcAlpha, xcount;
                                       byte* @base;
                                       byte* eol;
                                       byte* pImagePixel;

                                       // imageX, the number of Image columns cut off by left
                                       // clipping, is the same for all rows.
                                       imageX = PixelBeginX - PosX;

                                       for ( y = PixelBeginY; y < PixelMaxY; y++ )
                                       {

                                           // @base pointer to the first pixel on the line
                                           // eol pointer to just past the end of the line

                                           @base = (byte*)( pDest + ( y * DestMemWidth + PixelBeginX ) );
                                           // eol marks the end of the clipped row; the per-row
                                           // pixel count below is derived from it, and the inner
                                           // loop counts pixels instead of comparing with it.
                                           eol = @base + FH;

                                           // only loop if this line is in the window
                                           if ( @base < eol )
                                           {
                                               imageY = y - PosY;

                                               // The row offset uses the image's own pitch,
                                               // ImageMemWidth, which need not equal MyMemWidth.
                                               pImagePixel = (byte*)( pImageBase + ( imageY * ImageMemWidth + imageX ) );

                                               // we are going to loop forwards through memory
                                               // in 32-bit chunks, therefore 4 bytes at a time

                                               xcount = ( (int)( eol - @base ) - 1 >> 2 ) + 1;

                                               // xcount, set just above, is the pixel count of the
                                               // clipped row: the byte length minus one is shifted
                                               // right by two and then one is added, because in C#
                                               // the shift binds more loosely than the subtraction.
                                               // For FH = 40 that gives (39 >> 2) + 1 = 10, and the
                                               // do-while runs exactly ten times.
                                               do
                                               {
                                                   // pImagePixel points at the blue byte here, unlike the
                                                   // colour-key version, so +3 reaches alpha and +1 and
                                                   // +2 reach green and red.
                                                   srcAlpha = *( pImagePixel + 3 );

                                                   if ( srcAlpha == 255 )
                                                   {
                                                       *@base = *pImagePixel;
                                                       *( @base + 1 ) = *( pImagePixel + 1 );
                                                       *( @base + 2 ) = *( pImagePixel + 2 );
                                                   }
                                                   else if ( srcAlpha != 0 )
                                                   {
                                                       // alpha selects the 256-entry row for this alpha
                                                       // level. For srcAlpha 128 and a red value of 10 the
                                                       // red table is read at 128 * 256 + 10 = 32778, and
                                                       // the destination channel is overwritten without
                                                       // being read.
                                                       uint alpha = (uint)( srcAlpha * 256 );
                                                       *( @base + 2 ) = pRedTable[ *( pImagePixel + 2 ) + alpha ];
                                                       *( @base + 1 ) = pGreenTable[ *( pImagePixel + 1 ) + alpha ];
                                                       *@base = pBlueTable[ *pImagePixel + alpha ];
                                                   }

                                                   @base += 4;
                                                   pImagePixel += 4;

                                                   // Counting xcount down ends the row at the same
                                                   // pixel as comparing @base with eol would.
                                                   xcount--;
                                               } while ( xcount > 0 );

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

        // DrawImageTransparentColor //////////////////////////////////////////

        protected unsafe void DrawImageTransparentColor( int X, int Y, int Width, int Height, 
            EvreRaImage Image, int PosX, int PosY, uint Color )
        {
            // Uses Image's alpha as a mask to paint one solid colour. The Width by Height region
            // of Image starting at image position PosX, PosY maps to the destination at X, Y, and
            // each destination pixel whose Image pixel has alpha exactly 255 receives the whole
            // 32-bit Color. All other pixels, partly transparent ones included, keep their value.
            if ( Image != null )
            {
                uint* pImage = Image.pMem;

                if ( pImage != null )
                {
                    // A zero or negative size draws nothing.
                    if ( Width >= 1 && Height >= 1 )
                    {
                        // EvreRaImage liegt so im Bild das überhaupt was
                        // davon zu sehen ist?

                        int ImageWidth = Image.MyWidth;

                        // The source region must overlap the image horizontally and then
                        // vertically before it is clipped; the image height is read only once the
                        // horizontal test passes.
                        if ( PosX < ImageWidth && PosX + Width > 0 )
                        {
                            int ImageHeight = Image.MyHeight;

                            if ( PosY < ImageHeight && PosY + Height > 0 )
                            {

                                // clip

                                if ( PosX < 0 )
                                {
                                    // Cutting the source on the left moves the destination by the
                                    // same amount, so the visible part stays in place. For
                                    // example, X = 10, PosX = -3, Width = 20 becomes X = 13, Width
                                    // = 17, PosX = 0.
                                    X = X - PosX;
                                    Width += PosX;
                                    PosX = 0;
                                }

                                // A region running past the image's right edge is shortened: PosX
                                // = 5 and Width = 20 on an image 16 wide give Width = 11.
                                if ( Width + PosX > ImageWidth )
                                    Width = ImageWidth - PosX;

                                if ( Width >= 1 )
                                {
                                    if ( PosY < 0 )
                                    {
                                        // Rows are clipped the same way: Y moves down by the rows
                                        // cut above the image, and Height loses them.
                                        Y = Y - PosY;
                                        Height += PosY;
                                        PosY = 0;
                                    }

                                    if ( Height + PosY > ImageHeight )
                                        Height = ImageHeight - PosY;

                                    if ( Height >= 1 )
                                    {
                                        // Ende rechts?

                                        if ( X < MyMaxX )
                                        {
                                            // Anfang links?

                                            if ( Width + X > MyBeginX )
                                            {
                                                // Ende unten?

                                                if ( Y < MyMaxY )
                                                {
                                                    // Anfang oben?

                                                    if ( Height + Y > MyBeginY )
                                                    {
                                                        // ui für loop positieren ...

                                                        int PixelBeginX = X;
                                                        // These are the destination bounds of the clipped
                                                        // source region, which are then cut to the control
                                                        // window just as in the image draws above.
                                                        int PixelMaxX = Width + X;

                                                        int PixelBeginY = Y;
                                                        int PixelMaxY = Height + Y;

                                                        // Begrenzung wenn notwendig auf Control anwenden

                                                        if ( X < MyBeginX )
                                                            PixelBeginX = MyBeginX;

                                                        if ( PixelMaxX > MyMaxX )
                                                            PixelMaxX = MyMaxX;

                                                        if ( Y < MyBeginY )
                                                            PixelBeginY = MyBeginY;

                                                        if ( PixelMaxY > MyMaxY )
                                                            PixelMaxY = MyMaxY;

                                                        // wir laden hier "pDest" und benutzen
                                                        // es nicht aus der Struct "Dest", das 
                                                        // macht ein großen unterschied ...

                                                        uint* pDest = pMem;

                                                        // localen Width der Bilder laden (muss nicht wie hier angegeben
                                                        // identisch sein ...

                                                        int DestMemWidth = MyMemWidth;
                                                        int ImageMemWidth = Image.MyMemWidth;

                                                        // wir laden den Pointer für alle Zugriffe lokal hierhin

                                                        uint* pImageBase = pImage;

                                                        // OffsetX and OffsetY turn a destination position
                                                        // into an image position by addition, so image
                                                        // column = o + OffsetX. For example, X = 13 and PosX
                                                        // = 0 give OffsetX = -13, so destination column 13
                                                        // reads image column 0.
                                                        int OffsetX = PosX - X;
                                                        int OffsetY = PosY - Y;

                                                        for ( int i = PixelBeginY; i < PixelMaxY; i++ )
                                                        {
                                                            uint* pLine = pDest + i * DestMemWidth;
                                                            // pChar starts on the alpha byte at offset 3 of the
                                                            // image pixel under destination column PixelBeginX,
                                                            // so clipping to the window on the left skips the
                                                            // same number of image columns.
                                                            byte* pChar = (byte*)( pImageBase + ( ( i + OffsetY ) * ImageMemWidth + OffsetX + PixelBeginX ) ) + 3;

                                                            for ( int o = PixelBeginX; o < PixelMaxX; o++ )
                                                            {
                                                                // Only alpha exactly 255 counts, and Color is
                                                                // written as a full uint, including its own top
                                                                // byte.
                                                                if ( *pChar == 255 )
                                                                    pLine[ o ] = Color;

                                                                pChar += 4;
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
                }
            }
        }


        // DrawBitmap /////////////////////////////////////////////////////////

        protected unsafe void DrawBitmap( Bitmap Bitmap, int PosX, int PosY )
        {
            // Copies a GDI+ Bitmap unchanged into the control buffer at PosX, PosY: each 32-bit
            // source word is written whole, with no blending, inside the clipped window. A null
            // bitmap draws nothing.
            if ( Bitmap != null )
            {
                // Ende rechts?

                if ( PosX < MyMaxX )
                {
                    // Anfang links?

                    if ( Bitmap.Width + PosX > MyBeginX )
                    {
                        // Ende unten?

                        if ( PosY < MyMaxY )
                        {
                            // Anfang oben?

                            if ( Bitmap.Height + PosY > MyBeginY )
                            {

                                // ui für loop positieren ...

                                int PixelBeginX = PosX;
                                int PixelMaxX = Bitmap.Width + PosX;

                                int PixelBeginY = PosY;
                                int PixelMaxY = Bitmap.Height + PosY;

                                // Begrenzung wenn notwendig auf Control anwenden

                                if ( PosX < MyBeginX )
                                    PixelBeginX = MyBeginX;

                                if ( PixelMaxX > MyMaxX )
                                    PixelMaxX = MyMaxX;

                                if ( PosY < MyBeginY )
                                    PixelBeginY = MyBeginY;

                                if ( PixelMaxY > MyMaxY )
                                    PixelMaxY = MyMaxY;

                                unsafe
                                {
                                    // wir laden hier "pDest" und benutzen
                                    // es nicht aus der Struct "Dest", das 
                                    // macht ein großen unterschied ...

                                    uint* pDest;

                                    // vorm laden initialisieren...

                                    pDest = pMem;

                                    // localen Width der Bilder laden (muss nicht wie hier angegeben
                                    // identisch sein ...

                                    int DestMemWidth = MyMemWidth;

                                    // wir laden den Pointer für alle Zugriffe lokal hierhin

                                    Rectangle Rect = new Rectangle( 0, 0, Bitmap.Width, Bitmap.Height );

                                    // The bits are locked in the bitmap's own pixel format, but
                                    // the copy below reads one uint per pixel and steps rows by
                                    // BitmapWidth * 4 bytes. The bitmap must therefore hold 4
                                    // bytes per pixel, with rows packed at that width.
                                    BitmapData Data = Bitmap.LockBits( Rect, ImageLockMode.ReadOnly, Bitmap.PixelFormat );

                                    // Scan0 is the address of the first byte of row 0 in the
                                    // locked data.
                                    uint* pSrc = (uint*)Data.Scan0.ToPointer();

                                    int BitmapWidth = Bitmap.Width;

                                    // OffsetX and OffsetY turn a destination coordinate into a bitmap
                                    // coordinate by addition. For example, PosX = -4 gives OffsetX = 4,
                                    // so destination column 0 reads bitmap column 4.
                                    int OffsetX = PosX * -1;
                                    int OffsetY = PosY * -1;

                                    // This guards the do-while below, which would otherwise run
                                    // once on an empty row range.
                                    if ( PixelBeginY < PixelMaxY )
                                    {
                                        int DestPitch, SrcPitch;
                                        // PixelMaxYFix is the number of rows to copy and counts
                                        // down to zero.
                                        int PixelMaxYFix = PixelMaxY - PixelBeginY;

                                        // Both pitches are in bytes, four per pixel. The
                                        // destination pitch comes from MyMemWidth and the source
                                        // pitch from the bitmap width.
                                        DestPitch = DestMemWidth << 2;
                                        SrcPitch = BitmapWidth << 2;


                                        // pDestY points at the start of the first visible
                                        // destination row, and pSrcY at the start of the matching
                                        // bitmap row, OffsetY + PixelBeginY. For example, PosY =
                                        // -2 and MyBeginY = 0 start at bitmap row 2.
                                        byte* pDestY = (byte*)pDest + ( ( DestMemWidth * PixelBeginY ) << 2 );
                                        byte* pSrcY = (byte*)pSrc + ( ( ( OffsetY + PixelBeginY ) * BitmapWidth ) << 2 );

                                        do
                                        {
                                            int k = PixelBeginX;
                                            if ( k < PixelMaxX )
                                            {
                                                // pDestX is the row start and is indexed by the
                                                // absolute column k, which is reset to PixelBeginX
                                                // for every row. pSrcX starts at bitmap column
                                                // OffsetX + PixelBeginX and moves one pixel per
                                                // copy.
                                                uint* pDestX = (uint*)pDestY;
                                                uint* pSrcX = (uint*)( pSrcY + ( ( OffsetX + PixelBeginX ) << 2 ) );

                                                do
                                                {
                                                    pDestX[ k ] = *pSrcX;
                                                    k += 1;

                                                    pSrcX++;

                                                } while ( k < PixelMaxX );
                                            }

                                            pSrcY += SrcPitch;
                                            // Source and destination rows advance by their own
                                            // pitches, which differ whenever MyMemWidth differs
                                            // from the bitmap width.
                                            pDestY += DestPitch;

                                            PixelMaxYFix -= 1;

                                        } while ( PixelMaxYFix > 0 );
                                    }

                                    // The lock is released only after all rows are copied; no
                                    // pointer into Data is used after this.
                                    Bitmap.UnlockBits( Data );
                                }
                            }
                        }
                    }
                }
            }
        }


        // StretchBitmap //////////////////////////////////////////////////////

        protected void StretchBitmap( Bitmap Bitmap )  
        {
           // Locks the whole bitmap for reading and hands its pixels to one of twelve fitting
           // routines, chosen by pixel format and by whether the control is larger than the bitmap
           // in each axis. Formats other than 24-bit RGB, 32-bit RGB and 32-bit ARGB draw nothing,
           // though the lock is still taken and released. A null bitmap does nothing.
           if ( Bitmap != null )
           {
                // BitmapDaten auslesen ...

                Rectangle Rect = new Rectangle( 0, 0, Bitmap.Width, Bitmap.Height );
                BitmapData Data = Bitmap.LockBits( Rect, ImageLockMode.ReadOnly, Bitmap.PixelFormat );
                
                unsafe
                {
                    // und da hin ...

                    void* pSrc = Data.Scan0.ToPointer();


                    // Breite, Höhe und Format laden

                    int Width = Bitmap.Width;
                    int Height = Bitmap.Height;
                    // An axis where the control is larger is stretched, and one where it is equal
                    // or smaller is compressed, so equal sizes count as compress. For example, a
                    // 640 by 480 bitmap on an 800 by 400 control goes to the
                    // StretchWidthCompressHeight routine of its format.
                    PixelFormat PixelFormat = Bitmap.PixelFormat;

                    // Render Time 32Bit...

                    switch ( PixelFormat )
                    {
                        // Only the 24-bit routines receive Data.Stride. With 3 bytes per pixel,
                        // GDI+ pads rows to a multiple of 4 bytes, so a row can be longer than
                        // Width * 3. The 32-bit routines get the width and height alone.
                        case PixelFormat.Format24bppRgb:
                            if ( MyWidth > Width )
                            {
                                // Strecken beim Zeichnen (ist Langsam!)
    							
                                // memory offscreen
                                if ( MyHeight > Height )
                                   StretchWidthHeight24Bit( (byte*)pSrc, (uint)Data.Stride, (uint)Width, (uint)Height );
                                else
                                   StretchWidthCompressHeight24Bit( (byte*)pSrc, (uint)Data.Stride, (uint)Width, (uint)Height );
                            }
                            else if ( MyHeight > Height )
                            {
                                // Zusammenpacken beim Zeichnen !

                                // memory offscreen
                                CompressWidthStretchHeight24Bit( (byte*)pSrc, (uint)Data.Stride, (uint)Width, (uint)Height );
                            }
                            else
                            {
                                // Komplett wie Original !

                                // memory offscreen
                                CompressWidthHeight24Bit( (byte*)pSrc, (uint)Data.Stride, (uint)Width, (uint)Height );
                            }
                            break;

                        // 32-bit RGB and 32-bit ARGB follow the same four size cases but call
                        // separate routine sets; the Alpha-suffixed ones serve Format32bppArgb.
                        case PixelFormat.Format32bppRgb:

                            if ( MyWidth > Width )
                            {
                                // Strecken beim Zeichnen (ist Langsam!)
    							
                                // memory offscreen
                                if ( MyHeight > Height )
                                   StretchWidthHeight32Bit( (uint*)pSrc, (uint)Width, (uint)Height );
                                else
                                   StretchWidthCompressHeight32Bit( (byte*)pSrc, (uint)Width, (uint)Height );
                            }
                            else if ( MyHeight > Height )
                            {
                                // Zusammenpacken beim Zeichnen !

                                // memory offscreen
                                CompressWidthStretchHeight32Bit( (byte*)pSrc, (uint)Width, (uint)Height );
                            }
                            else
                            {
                                // Komplett wie Original !

                                // memory offscreen
                                CompressWidthHeight32Bit( (byte*)pSrc, (uint)Width, (uint)Height );
                            }
                            break;

                        case PixelFormat.Format32bppArgb:
                            if ( MyWidth > Width )
                            {
                                // Strecken beim Zeichnen (ist Langsam!)

                                // memory offscreen
                                if ( MyHeight > Height )
                                    StretchWidthHeight32BitAlpha( (uint*)pSrc, (uint)Width, (uint)Height );
                                else
                                    StretchWidthCompressHeight32BitAlpha( (byte*)pSrc, (uint)Width, (uint)Height );
                            }
                            else if ( MyHeight > Height )
                            {
                                // Zusammenpacken beim Zeichnen !

                                // memory offscreen
                                CompressWidthStretchHeight32BitAlpha( (byte*)pSrc, (uint)Width, (uint)Height );
                            }
                            else
                            {
                                // Komplett wie Original !

                                // memory offscreen
                                CompressWidthHeight32BitAlpha( (byte*)pSrc, (uint)Width, (uint)Height );
                            }
                            break;

                    }
                    // Unlocked only after the pixels are read: a converted copy is freed here.
                    Bitmap.UnlockBits( Data );
                    
                }
            }
        }

        // GetDesktopImage ////////////////////////////////////////////////////

        protected EvreRaImage GetDesktopImage( int PosX, int PosY, int Width, int Height )
        {
            // erstmal prüfen wen der getroffene Bildschirm im 
            // Mehrbildschirmbetrieb ist ...

            // von X-Pos und Y-Pos den jweiligen Screen ermitteln ...

            Point TopLeft = new Point( PosX, PosY );
            // Captures the screen rectangle PosX, PosY, Width by Height into a new EvreRaImage.
            // The top-left corner is clipped to the screen that contains it, and the far corner to
            // the screen that contains that one, so a region may span two monitors. Returns null
            // when the clipped size is empty or when capture or image creation throws.
            Screen ScreenLeft = Screen.FromPoint( TopLeft );

            Point BottomRight = new Point( Width + PosX, Height + PosY );
            // BottomRight is the point just past the rectangle, at Width + PosX and Height + PosY.
            Screen ScreenRight = Screen.FromPoint( BottomRight );

            // und nun etwas clippen ...

            if ( ScreenLeft != null )
            {
                Rectangle BoundsLeft = ScreenLeft.Bounds;

                if ( PosX < BoundsLeft.X )
                {
                    // Cutting the left side keeps the right edge where it was: PosX = -50 and
                    // Width = 200 on a screen starting at 0 give Width = 150 and PosX = 0.
                    Width = Width + PosX - BoundsLeft.X;
                    PosX = BoundsLeft.X;
                }

                if ( PosY < BoundsLeft.Y )
                {
                    // The top edge is clipped the same way against the first screen's Y.
                    Height = Height + PosY - BoundsLeft.Y;
                    PosY = BoundsLeft.Y;
                }
            }

            if ( ScreenRight != null )
            {
                // Only the right and bottom edges are clipped against the second screen. For
                // example, a screen whose Right is 1920 turns PosX = 1800, Width = 300 into Width
                // = 120.
                Rectangle BoundsRight = ScreenRight.Bounds;

                if ( PosX + Width > BoundsRight.Right )
                {
                    Width = BoundsRight.Right - PosX;
                }

                if ( PosY + Height > BoundsRight.Bottom )
                {
                    Height = BoundsRight.Bottom - PosY;
                }
            }

            // Clipping can shrink either size to zero or below, for example when the rectangle
            // lies wholly left of its screen, and then no capture is made.
            if ( Width >= 1 && Height >= 1 )
            {
                // Any exception from creating the bitmap, copying from the screen or building the
                // image is caught here and reported as a null result.
                try
                {
                    // Überwachtes Graphics-Object erstellen ...

                    using ( Bitmap ShotBitmap = new Bitmap( Width, Height, PixelFormat.Format32bppArgb ) )
                    using ( Graphics ShotGraphics = Graphics.FromImage( ShotBitmap ) )
                    {
                        // hier mal die wichtigen Parameter initialisiern ...

                        Size SourceSize = new Size( Width, Height );

                        // Screenshot machen ...

                        ShotGraphics.CopyFromScreen( PosX, PosY, 0, 0, SourceSize );

                        // The EvreRaImage is built while the bitmap is still alive. The using
                        // blocks dispose the bitmap and Graphics only after the return value
                        // exists.
                        EvreRaImage DDrawImage = new EvreRaImage( ShotBitmap );

                        return DDrawImage;
                    }
                }
                catch ( Exception ) { }

                return null;
            }

            return null;
        }

        // ZeichenTools ///////////////////////////////////////////////////////

        // FillEllipse ////////////////////////////////////////////////////////

        protected void FillEllipse( int PosX, int PosY, int Width, int Height, uint Color )
        {
            // Fills an ellipse inside the Width by Height box after rejecting boxes outside the
            // window. Boxes only one or two pixels thick become one or two straight lines;
            // otherwise wide boxes go to FillEllipseWidth and the rest to FillEllipseHeight. A
            // square box counts as tall here, while DrawEllipse sends squares to its Width
            // routine.
            if ( Width >= 1 && Height >= 1 )
            {
                // Ende rechts?

                if ( PosX < MyMaxX )
                {
                    // Anfang links?

                    if ( PosX + Width > MyBeginX )
                    {
                        // Ende unten?

                        if ( PosY < MyMaxY )
                        {
                            // Anfang oben?

                            if ( PosY + Height > MyBeginY )
                            {
                                if ( Width > Height )
                                {
                                    if ( Height < 3 )
                                    {
                                        // For example, a 40 by 2 box draws two 40-pixel rows, at
                                        // PosY and PosY + 1.
                                        DrawLineXIntern( PosX, PosY, Width, Color );

                                        if ( Height == 2 )
                                            DrawLineXIntern( PosX, PosY + 1, Width, Color );
                                    }
                                    else
                                    {
                                        FillEllipseWidth( PosX, PosY,
                                            Width, Height, Color );
                                    }
                                }
                                else
                                {
                                    if ( Width < 3 )
                                    {
                                        // A box narrower than three pixels and at least as tall as
                                        // wide becomes one or two full-height columns.
                                        DrawLineYIntern( PosX, PosY, Height, Color );

                                        if ( Width == 2 )
                                            DrawLineYIntern( PosX + 1, PosY, Height, Color );
                                    }
                                    else
                                    {
                                        FillEllipseHeight( PosX, PosY, Width, Height, Color );
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // FillRectangleRound /////////////////////////////////////////////////

        protected void FillRectangleRound( int PosX, int PosY, int Width, int Height, int RoundX, 
            int RoundY, uint Color )
        {
            // Fills a rectangle with corners rounded by RoundX horizontally and RoundY vertically.
            // Rectangles under three pixels in either direction become plain lines; height is
            // tested first, so a 2 by 2 box is drawn as two rows.
            if ( Width >= 1 && Height >= 1 )
            {
                // Ende rechts?

                if ( PosX < MyMaxX )
                {
                    // Anfang links?

                    if ( PosX + Width > MyBeginX )
                    {
                        // Ende unten?

                        if ( PosY < MyMaxY )
                        {
                            // Anfang oben?

                            if ( PosY + Height > MyBeginY )
                            {
                                if ( Height < 3 )
                                {
                                    DrawLineXIntern( PosX, PosY, Width, Color );

                                    if ( Height == 2 )
                                        DrawLineXIntern( PosX, PosY + 1, Width, Color );
                                }
                                else if ( Width < 3 )
                                {
                                    DrawLineYIntern( PosX, PosY, Height, Color );

                                    if ( Width == 2 )
                                        DrawLineYIntern( PosX + 1, PosY, Height, Color );
                                }
                                else
                                {
                                    // The straight band skips RoundY rows at the top and at the
                                    // bottom, which are left to the ellipse call that follows. For
                                    // example, Height 20 and RoundY 4 fill rows PosY + 4 to PosY +
                                    // 15, which is 12 rows.
                                    FillRectangleIntern( PosX, PosY + RoundY,
                                        Width, Height - ( RoundY << 1 ), Color );

                                    // The rounded ends go to the Width variant when RoundX is at
                                    // least RoundY, otherwise to the Height variant; both receive
                                    // Width + 1 and the full Height.
                                    if ( RoundX >= RoundY )
                                        FillEllipseWidth( PosX, PosY,
                                            Width + 1, Height, RoundX, RoundY, Color );
                                    else                                               
                                        FillEllipseHeight( PosX, PosY,
                                            Width + 1, Height, RoundX, RoundY, Color );
                                }
                            }
                        }
                    }
                }
            }
        }


        // also das selber wie FillRectangleRound aber mit Alphakorrektur ...

        protected void FillRectangleRoundAlpha( int PosX, int PosY, int Width, int Height, int RoundX,
            int RoundY, uint Color )
        {
            // Follows the same decisions as FillRectangleRound, with identical arguments, but each
            // line, band and ellipse call goes to the Alpha-suffixed helper.
            if ( Width >= 1 && Height >= 1 )
            {
                // Ende rechts?

                if ( PosX < MyMaxX )
                {
                    // Anfang links?

                    if ( PosX + Width > MyBeginX )
                    {
                        // Ende unten?

                        if ( PosY < MyMaxY )
                        {
                            // Anfang oben?

                            if ( PosY + Height > MyBeginY )
                            {
                                if ( Height < 3 )
                                {
                                    DrawLineXInternAlpha( PosX, PosY, Width, Color );

                                    if ( Height == 2 )
                                        DrawLineXInternAlpha( PosX, PosY + 1, Width, Color );
                                }
                                else if ( Width < 3 )
                                {
                                    DrawLineYInternAlpha( PosX, PosY, Height, Color );

                                    if ( Width == 2 )
                                        DrawLineYInternAlpha( PosX + 1, PosY, Height, Color );
                                }
                                else
                                {
                                    FillRectangleInternAlpha( PosX, PosY + RoundY,
                                        Width, Height - ( RoundY << 1 ), Color );

                                    if ( RoundX >= RoundY )
                                        FillEllipseWidthAlpha( PosX, PosY,
                                            Width + 1, Height, RoundX, RoundY, Color );
                                    else
                                        FillEllipseHeightAlpha( PosX, PosY,
                                            Width + 1, Height, RoundX, RoundY, Color );
                                }
                            }
                        }
                    }
                }
            }
        }


        // und nun das gleiche nur eben mit FillColorArrays ...


        protected void FillRectangleRoundXColorArray( int PosX, int PosY, int Width, int Height, 
            int RoundX, int RoundY, uint[] TopColorArray, uint[] BottomColorArray, uint MiddleColor )
        {
            // prüfen ob die FarbArrays gesetzt sind ...

            if ( TopColorArray != null )
            {
                // Fills a rounded rectangle with per-row colours: TopColorArray gives the first
                // rows, BottomColorArray the last rows, and MiddleColor the rows between. Nothing
                // is drawn when either array is null or empty, when both arrays together are
                // longer than Height, or when RoundY exceeds either array's length.
                int TopColorArrayLength = TopColorArray.Length;

                if ( TopColorArrayLength != 0 )
                {
                    if ( BottomColorArray != null )
                    {
                        int BottomColorArrayLength = BottomColorArray.Length;

                        if ( BottomColorArrayLength != 0 )
                        {
                            if ( Width >= 1 && Height >= 1 )
                            {
                                // Ende rechts?

                                if ( PosX < MyMaxX )
                                {
                                    // Anfang links?

                                    if ( PosX + Width > MyBeginX )
                                    {
                                        // Ende unten?

                                        if ( PosY < MyMaxY )
                                        {
                                            // Anfang oben?

                                            if ( Height + PosY > MyBeginY )
                                            {
                                                // nur nochmal sicherstellen das wir keinen Schrott
                                                // kriegen ...

                                                if ( BottomColorArrayLength + TopColorArrayLength <= Height &&
                                                    RoundY <= TopColorArrayLength && RoundY <= BottomColorArrayLength )
                                                {
                                                    // und weiter gehts

                                                    if ( Height < 3 )
                                                    {
                                                        // Given the length checks, a height under three can
                                                        // only be 2, with one entry per array; both rows
                                                        // still use MiddleColor, not the array colours.
                                                        DrawLineXIntern( PosX, PosY, Width, MiddleColor );

                                                        if ( Height == 2 )
                                                            DrawLineXIntern( PosX, PosY + 1, Width, MiddleColor );
                                                    }
                                                    else
                                                    {
                                                        // Top-Bereich

                                                        if ( Width >= 3 && RoundX >= 1 && RoundY >= 1 )
                                                        {
                                                            // Top entries from RoundY on are drawn as full-width
                                                            // rows from PosY + RoundY, while the first RoundY
                                                            // entries are left to the corners. When RoundY
                                                            // equals the array length, no straight rows are
                                                            // drawn from it.
                                                            if ( TopColorArrayLength > RoundY )
                                                            {
                                                                DrawLineXColorArray( PosX, PosY + RoundY, 
                                                                    Width, TopColorArray, RoundY,
                                                                    TopColorArrayLength - RoundY );
                                                            }

                                                            // Bottom-Bereich

                                                            int BottomLength = BottomColorArray.Length;

                                                            if ( BottomLength > RoundY )
                                                            {
                                                                // The bottom array ends at the last row. Only its
                                                                // first BottomLength - RoundY entries are drawn here, and
                                                                // the last RoundY rows are left to the ellipse fill.
                                                                DrawLineXColorArray( PosX, PosY + Height - BottomLength,
                                                                    Width, BottomColorArray, 0,
                                                                    BottomLength - RoundY );
                                                            }

                                                            int TopLength = TopColorArray.Length;

                                                            // The middle band starts right after the whole top
                                                            // array and ends just before the whole bottom array.
                                                            // For example, Height 30, top 8 and bottom 6 fill
                                                            // rows PosY + 8 to PosY + 23, 16 rows, with
                                                            // MiddleColor.
                                                            FillRectangle( PosX, PosY + TopLength,
                                                                Width, Height - TopLength - BottomColorArray.Length,
                                                                MiddleColor );

                                                            // The corners follow the same RoundX >= RoundY
                                                            // choice as FillRectangleRound, here with both
                                                            // arrays passed along.
                                                            if ( RoundX >= RoundY )
                                                            {
                                                                FillEllipseWidth( PosX, PosY, Width + 1, Height,
                                                                    RoundX, RoundY, TopColorArray, BottomColorArray );
                                                            }
                                                            else
                                                            {
                                                                FillEllipseHeight( PosX, PosY, Width + 1, Height,
                                                                    RoundX, RoundY, TopColorArray, BottomColorArray );
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // ... und wenn wir gar kein RoundX ... 

                                                            DrawLineXColorArray( PosX, PosY, Width, TopColorArray );

                                                            // Without rounding, or with Width under three, the
                                                            // rows are laid out plainly: the whole top array
                                                            // from PosY, MiddleColor in between, and the whole
                                                            // bottom array ending on the last row.
                                                            int TopLength = TopColorArray.Length;

                                                            FillRectangle( PosX, PosY + TopLength, Width,
                                                                Height - TopLength - BottomColorArray.Length, MiddleColor );

                                                            DrawLineXColorArray( PosX, PosY + Height - BottomColorArray.Length,
                                                                Width, BottomColorArray );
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
            }
        }


        /// <summary>
        /// Fills a rounded rectangle from one ColorArray split in two: the first half colours the
        /// top rows, the second half the bottom rows, and the entry at the split colours every row
        /// between. The array must be non-empty and no longer than Height, and RoundY must not
        /// exceed its length; otherwise nothing is drawn.
        /// </summary>
        protected void FillRectangleRoundXColorArray( int PosX, int PosY, int Width, int Height, 
            int RoundX, int RoundY, uint[] ColorArray )
        {
            // prüfen ob Array korrekt gesetzt ist ...

            if ( ColorArray != null )
            {
                int ColorArrayLength = ColorArray.Length;

                if ( ColorArrayLength != 0 )
                {
                    if ( Width >= 1 && Height >= 1 )
                    {
                        // Ende rechts?

                        if ( PosX < MyMaxX )
                        {
                            // Anfang links?

                            if ( PosX + Width > MyBeginX )
                            {
                                // Ende unten?

                                if ( PosY < MyMaxY )
                                {
                                    // Anfang oben?

                                    if ( Height + PosY > MyBeginY )
                                    {

                                        // nur nochmal sicherstellen das wir keinen Schrott
                                        // kriegen ...

                                        if ( ColorArrayLength <= Height && RoundY <= ColorArrayLength )
                                        {
                                            // und weiter gehts

                                            int center = ColorArrayLength >> 1;
                                            // center is half the length rounded down, so an odd
                                            // length gives the bottom half the extra entry. For
                                            // example, length 7 gives center 3 and bottomHalf 4,
                                            // and MiddleColor is ColorArray[3], the first
                                            // bottom-half entry.
                                            int bottomHalf = ColorArrayLength - center;

                                            uint MiddleColor = ColorArray[ center ];


                                            if ( Height < 3 )
                                            {
                                                DrawLineXIntern( PosX, PosY, Width, MiddleColor );

                                                if ( Height == 2 )
                                                    DrawLineXIntern( PosX, PosY + 1, Width, MiddleColor );
                                            }
                                            else if ( Width >= 3 && RoundX >= 1 && RoundY >= 1 )
                                            {
                                                // Top-Bereich

                                                if ( center > RoundY )
                                                {
                                                    // The top straight rows take entries RoundY to
                                                    // center - 1, because Length - RoundY - bottomHalf
                                                    // equals center - RoundY. For example, length 10 and
                                                    // RoundY 2 draw entries 2, 3 and 4 at PosY + 2 to
                                                    // PosY + 4.
                                                    DrawLineXColorArray( PosX, PosY + RoundY, Width, ColorArray,
                                                        RoundY, ColorArrayLength - RoundY - bottomHalf );
                                                }

                                                // Bottom-Bereich

                                                if ( bottomHalf > RoundY )
                                                {
                                                    // The bottom half ends on the last row, and its last
                                                    // RoundY entries are left to the corners, since the
                                                    // count Length - RoundY - center equals bottomHalf -
                                                    // RoundY. With length 10, Height 30 and RoundY 2,
                                                    // entries 5, 6 and 7 go to PosY + 25 to PosY + 27.
                                                    DrawLineXColorArray( PosX, PosY - bottomHalf + Height, Width, ColorArray,
                                                        center, ColorArrayLength - RoundY - center );
                                                }

                                                // The band spans Height - Length rows from PosY +
                                                // center, exactly the gap between the two halves;
                                                // with the same numbers that is rows PosY + 5 to
                                                // PosY + 24.
                                                FillRectangle( PosX, PosY + center, Width, Height - ColorArrayLength, MiddleColor );

                                                // The same array serves as both the top and the
                                                // bottom colour source for the corners.
                                                if ( RoundX >= RoundY )
                                                    FillEllipseWidth( PosX, PosY, Width + 1, Height,
                                                        RoundX, RoundY, ColorArray, ColorArray );
                                                else
                                                    FillEllipseHeight( PosX, PosY, Width + 1, Height,
                                                        RoundX, RoundY, ColorArray, ColorArray );
                                            }
                                            else
                                            {
                                                // ... und wenn wir gar kein RoundX ... 

                                                DrawLineXColorArray( PosX, PosY, Width, ColorArray, 0, center );

                                                // In the unrounded layout the top half starts at
                                                // PosY, the band follows, and the bottom half ends
                                                // on the last row, leaving no rows for corners.
                                                FillRectangle( PosX, PosY + center, Width,
                                                    Height - ColorArrayLength, MiddleColor );

                                                DrawLineXColorArray( PosX, PosY - bottomHalf + Height, Width,
                                                    ColorArray, center, bottomHalf );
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
        /// Fills a rounded rectangle exactly as tall as ColorArray, one entry per row. A null or
        /// empty array draws nothing, because a zero length fails the size test.
        /// </summary>
        protected void FillRectangleRoundXColorArray( int PosX, int PosY, int Width, int RoundX, int RoundY, 
            uint[] ColorArray )
        {
            // prüfen ob Array korrekt gesetzt ist ...

            if ( ColorArray != null )
            {
                int ColorArrayLength = ColorArray.Length;
                int Height = ColorArrayLength;

                if ( Width >= 1 && Height >= 1 )
                {
                    // Ende rechts?

                    if ( PosX < MyMaxX )
                    {
                        // Anfang links?

                        if ( PosX + Width > MyBeginX )
                        {
                            // Ende unten?

                            if ( PosY < MyMaxY )
                            {
                                // Anfang oben?

                                if ( Height + PosY > MyBeginY )
                                {
                                    if ( Height < 3 )
                                    {
                                        // One or two rows take the first one or two entries
                                        // directly.
                                        DrawLineXIntern( PosX, PosY, Width, ColorArray[ 0 ] );

                                        if ( Height == 2 )
                                            DrawLineXIntern( PosX, PosY + 1, Width, ColorArray[1] );
                                    }
                                    else if ( Width < 3 )
                                    {
                                        // A box under three pixels wide is drawn from the whole
                                        // array with no rounding.
                                        DrawLineXColorArray( PosX, PosY, Width, ColorArray );
                                    }
                                    else if ( RoundX >= 1 && RoundY >= 1 )
                                    {
                                        // RoundY is capped so both rounded ends fit in the array:
                                        // with length 5 and RoundY 4, RoundRows 8 exceeds 5, so
                                        // RoundY becomes 2 and RoundRows 4.
                                        int RoundRows = RoundY << 1;

                                        if ( RoundRows > ColorArrayLength )
                                        {
                                            RoundY = ColorArrayLength>>1;
                                            RoundRows = RoundY << 1;
                                        }

                                        // The straight rows are the array minus RoundY entries at
                                        // each end; with length 5 and RoundY 2 that is the single
                                        // entry 2, drawn at PosY + 2.
                                        DrawLineXColorArray( PosX, PosY + RoundY, Width, ColorArray,
                                            RoundY, ColorArrayLength - RoundRows );

                                        // The capped RoundY, not the caller's value, is what
                                        // reaches the corner fill.
                                        if ( RoundX >= RoundY )
                                            FillEllipseWidth( PosX, PosY, Width + 1, Height,
                                                RoundX, RoundY, ColorArray );
                                        else
                                            FillEllipseHeight( PosX, PosY, Width + 1, Height,
                                                RoundX, RoundY, ColorArray );
                                    }
                                    else
                                    {
                                        // ... und wenn wir gar kein RoundX ... 

                                        DrawLineXColorArray( PosX, PosY, Width , ColorArray );
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        // Zeichentools ///////////////////////////////////////////////////////

        // DrawEllipse ////////////////////////////////////////////////////////

        protected void DrawEllipse( int PosX, int PosY, int Width, int Height, uint Color )
        {
            // Outlines an ellipse in the Width by Height box. Boxes one or two pixels thick become
            // straight lines; boxes at least as wide as tall go to DrawEllipseWidth, and taller
            // ones to DrawEllipseHeight.
            if ( Width >= 1 && Height >= 1 )
            {
                // Ende rechts?

                if ( PosX < MyMaxX )
                {
                    // Anfang links?

                    if ( PosX + Width > MyBeginX )
                    {
                        // Ende unten?

                        if ( PosY < MyMaxY )
                        {
                            // Anfang oben?

                            if ( PosY + Height > MyBeginY )
                            {
                                // wird das ein Kreis? oder eine Horizontale Ellipse?

                                if ( Width >= Height )
                                {
                                    // For example, a 30 by 1 box draws one 30-pixel row at PosY.
                                    if ( Height < 3 )
                                    {
                                        DrawLineXIntern( PosX, PosY, Width, Color );

                                        if ( Height == 2 )
                                            DrawLineXIntern( PosX, PosY + 1, Width, Color );
                                    }
                                    else
                                    {
                                        DrawEllipseWidth( PosX, PosY,
                                            Width, Height, Color );
                                    }
                                }
                                else
                                {
                                    // vertikale Ellipse?

                                    if ( Width < 3 )
                                    {
                                        DrawLineYIntern( PosX, PosY, Height, Color );

                                        if ( Width == 2 )
                                            DrawLineYIntern( PosX + 1, PosY, Height, Color );
                                    }
                                    else
                                    {
                                        DrawEllipseHeight( PosX, PosY,
                                            Width, Height, Color );
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        // DrawRectangle //////////////////////////////////////////////////////

        protected void DrawRectangle( Rectangle Rect, uint Color )
        {
            // Outlines Rect one pixel thick from its X, Y, Width and Height, after the same
            // outside tests as the fills.
            int PosX = Rect.X;
            int PosY = Rect.Y;

            int Width = Rect.Width;
            int Height = Rect.Height;

            if ( Width >= 1 && Height >= 1 )
            {
                // Ende rechts?

                if ( PosX < MyMaxX )
                {
                    // Anfang links?

                    if ( PosX + Width > MyBeginX )
                    {
                        // Ende unten?

                        if ( PosY < MyMaxY )
                        {
                            // Anfang oben?

                            if ( PosY + Height > MyBeginY )
                            {
                                // einzelne Zeile?

                                if ( Height < 3 )
                                {
                                    // Thin boxes become two rows when Height is 2 or one row when
                                    // it is 1; a 2 by 2 box takes this branch, since height is
                                    // tested first.
                                    DrawLineXIntern( PosX, PosY, Width, Color );

                                    if ( Height == 2 )
                                        DrawLineXIntern( PosX, PosY + 1, Width, Color );
                                }
                                else if ( Width < 3 )
                                {
                                    DrawLineYIntern( PosX, PosY, Height, Color );

                                    if ( Width == 2 )
                                        DrawLineYIntern( PosX + 1, PosY, Height, Color );
                                }
                                else
                                {
                                    // Top and bottom rows span the full width, and the two columns
                                    // start one row down and are Height - 2 long, so no corner
                                    // pixel is drawn twice. For example, a 10 by 5 box at 0, 0
                                    // draws rows 0 and 4 and columns 0 and 9 over rows 1 to 3.
                                    DrawLineXIntern( PosX, PosY, Width, Color );
                                    DrawLineXIntern( PosX, PosY + Height - 1,
                                        Width, Color );

                                    DrawLineYIntern( PosX, PosY + 1, Height - 2, Color );
                                    DrawLineYIntern( PosX + Width - 1, PosY + 1,
                                        Height - 2, Color );
                                }
                            }
                        }
                    }
                }
            }
            
        }


        /// <summary>
        /// Draws the same outline as the Rectangle overload, taking position and size as separate
        /// integers.
        /// </summary>
        protected void DrawRectangle( int PosX, int PosY,
			int Width, int Height, uint Color )
        {
            if ( Width >= 1 && Height >= 1 )
            {
                // Ende rechts?

                if ( PosX < MyMaxX )
                {
                    // Anfang links?

                    if ( Width + PosX > MyBeginX )
                    {
                        // Ende unten?

                        if ( PosY < MyMaxY )
                        {
                            // Anfang oben?

                            if ( Height + PosY > MyBeginY )
                            {
                                // einzelne Zeile?

                                if ( Height < 3 )
                                {
                                    DrawLineXIntern( PosX, PosY, Width, Color );

                                    if ( Height == 2 )
                                        DrawLineXIntern( PosX, PosY + 1, Width, Color );
                                }
                                else if ( Width < 3 )
                                {
                                    DrawLineYIntern( PosX, PosY, Height, Color );

                                    if ( Width == 2 )
                                        DrawLineYIntern( PosX + 1, PosY, Height, Color );
                                }
                                else
                                {
                                    DrawLineXIntern( PosX, PosY, Width, Color );
                                    DrawLineXIntern( PosX, Height + PosY - 1,
                                        Width, Color );

                                    DrawLineYIntern( PosX, PosY + 1, Height - 2, Color );
                                    DrawLineYIntern( Width + PosX - 1, PosY + 1,
                                        Height - 2, Color );
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
