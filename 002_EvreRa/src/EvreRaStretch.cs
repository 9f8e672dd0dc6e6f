/*
 * Draws a rectangle of a 32-bit-per-pixel source image into a clip's pixel buffer, scaled to a
 * target width and height. The public dispatchers return early on a null image or null pixel
 * buffers. They send equal-size requests to unscaled overloads, and otherwise pick a routine from
 * the truncated source-to-target ratio on each axis and from the clip's right edge. The Array
 * routines shown build per-column source start/end tables once per call, then per-row spans, and
 * write each destination pixel from its source block. Each routine here writes only the half-open
 * clip range MyXb..MyXe by MyYb..MyYe.
 */
using System.Drawing;

namespace EvreRa
{
	public partial class EvreRaStretch
	{
		/// <summary>
		/// Downscales RGB images by at least 4 on both axes. Each destination pixel gets the
		/// truncated average of red, green and blue over its source block, and its byte 3 is set to
		/// 255. There is no single-pixel shortcut, so every block is summed and divided by its
		/// pixel count. Example: a 4 by 4 block whose red bytes total 2000 gives red 2000 / 16 =
		/// 125.
		/// </summary>
		public static unsafe void CompressWidth4XToxXHeight4XToxXRGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			int x = Clip.MyXb;
			int clipEndX = Clip.MyXe;
			long y = Clip.MyYb;
			long clipEndY = Clip.MyYe;
			// Strides count 32-bit pixels; every address below multiplies them by 4 to get bytes.
			long dstStride = Clip.MyMemWidth;
			long srcStride = Image.MyMemWidth;
			uint* dstMem = Clip.pMem;
			uint* srcMem = Image.pMem;
			// The column tables are indexed directly by destination x, so they are sized to the
			// clip's right edge. Slots below Clip.MyXb stay zero and are never read.
			long[] srcStartX = new long[clipEndX];
			long[] srcEndX = new long[clipEndX];
			// originX converts the source offset ImageX into destination pixels, so column
			// numbering below starts at the requested part of the image. Example: Width 250,
			// ImageX 40 and ImageWidth 1000 give originX 10.
			long originX = Width * ImageX / ImageWidth;
			// originY does the same for rows, using the height ratio.
			long originY = Height * ImageY / ImageHeight;
			x = Clip.MyXb;
			if (x < clipEndX)
			{
				long left = PosX;
				long srcWidth = ImageWidth;
				long dstWidth = Width;
				do
				{
					// col is the destination column measured from the image's scaled origin. Its
					// source span is [ImageWidth*col/Width, (col+1)*ImageWidth/Width). Example:
					// ImageWidth 1000, Width 250, PosX 10, originX 0 and x 12 give col 2 and span
					// [8, 12), which is four source columns.
					long col = x - left + originX;
					// Each column's end equals the next column's start, so neighbouring spans tile
					// the source row with no gaps or overlaps.
					srcStartX[x] = srcWidth * col / dstWidth;
					srcEndX[x] = (col + 1) * srcWidth / dstWidth;
					x++;
				}
				while (x < clipEndX);
			}
			y = Clip.MyYb;
			// With an empty clip height nothing is drawn, although the column tables have already
			// been built.
			if (y >= clipEndY)
			{
				return;
			}
			long top = PosY;
			long srcHeight = ImageHeight;
			long dstHeight = Height;
			do
			{
				// Destination row address in bytes: row y times stride times 4 from the clip's
				// base pointer.
				uint* dstRow = (uint*)((long)dstMem + y * dstStride * 4);
				// srcEndY first holds the destination row relative to the scaled origin and is
				// overwritten two lines down.
				long srcEndY = y - top + originY;
				// Source row span [srcStartY, srcEndY) for this target row is computed the same way
				// as the columns.
				long srcStartY = srcHeight * srcEndY / dstHeight;
				srcEndY = (srcEndY + 1L) * srcHeight / dstHeight;
				// srcRow is the first source row of the block. Column offsets from the tables are
				// added to it per destination pixel.
				uint* srcRow = (uint*)((long)srcMem + srcStartY * srcStride * 4);
				// srcEndRow is the exclusive end row of the block. The inner do-loop steps one
				// source stride at a time until it reaches it.
				uint* srcEndRow = (uint*)((long)srcMem + srcEndY * srcStride * 4);
				x = Clip.MyXb;
				if (x < clipEndX)
				{
					// blockHeight is the number of source rows averaged for every pixel in this
					// destination row.
					long blockHeight = srcEndY - srcStartY;
					// dstRed addresses byte 2 of the pixel at x, the red byte in the code's B, G,
					// R, A byte order. Bytes 0, 1 and 3 are reached at offsets -2, -1 and +1.
					byte* dstRed = (byte*)dstRow + x * 4 + 2;
					do
					{
						// blockRow steps one stride per source row and serves only as the loop
						// counter against srcEndRow. spanStart and spanEnd move with it.
						uint* blockRow = srcRow;
						long startX = srcStartX[x];
						long endX = srcEndX[x];
						// count is the number of source pixels in the block, used as the divisor
						// for each channel.
						long count = (endX - startX) * blockHeight;
						ulong red = 0uL;
						ulong green = 0uL;
						ulong blue = 0uL;
						if (srcRow < srcEndRow)
						{
							// Stride in bytes, used to move the span down one source row.
							int strideBytes = (int)(srcStride * 4);
							// spanEnd is the exclusive end of the block's columns in the block's
							// first row, and spanStart is its first pixel.
							uint* spanEnd = (uint*)((long)srcRow + endX * 4);
							uint* spanStart = (uint*)((long)srcRow + startX * 4);
							do
							{
								byte* pixel = (byte*)spanStart;
								if (spanStart < spanEnd)
								{
									// Unrolled by four pixels. The end is tested after every
									// pixel, so blocks whose width is not a multiple of 4 stop
									// exactly at spanEnd.
									while (true)
									{
										// Bytes 2, 1 and 0 of each pixel feed red, green and blue.
										// Byte 3 is not read.
										red += *(pixel + 2);
										green += *(pixel + 1);
										blue += *pixel;
										if (pixel + 4 >= spanEnd)
										{
											break;
										}
										red += *(pixel + 6);
										green += *(pixel + 5);
										blue += *(pixel + 4);
										if (pixel + 8 >= spanEnd)
										{
											break;
										}
										red += *(pixel + 10);
										green += *(pixel + 9);
										blue += *(pixel + 8);
										if (pixel + 12 >= spanEnd)
										{
											break;
										}
										red += *(pixel + 14);
										green += *(pixel + 13);
										blue += *(pixel + 12);
										// Four pixels are 16 bytes. This check is the only one
										// made after pixel itself has moved.
										pixel += 16;
										if ((ulong)pixel >= (ulong)spanEnd)
										{
											break;
										}
									}
								}
								// All three pointers move down one source row together, so the
								// span keeps the same columns in each row of the block.
								blockRow = (uint*)((long)blockRow + (long)strideBytes);
								spanStart = (uint*)((long)spanStart + (long)strideBytes);
								spanEnd = (uint*)((long)spanEnd + (long)strideBytes);
							}
							while (blockRow < srcEndRow);
						}
						*(dstRed + 1) = byte.MaxValue;
						*dstRed = (byte)(red / (ulong)count);
						// Channels are divided separately and truncate toward zero. Example: green
						// bytes 10, 11, 11, 11 give 43 / 4 = 10.
						dstRed[-1] = (byte)(green / (ulong)count);
						dstRed[-2] = (byte)(blue / (ulong)count);
						x++;
						// dstRed moves one 4-byte pixel right, matching the x increment.
						dstRed += 4;
					}
					while (x < clipEndX);
				}
				// Each destination row recomputes its source row span, while columns reuse the
				// tables.
				y++;
			}
			while (y < clipEndY);
		}

		/// <summary>
		/// Downscales ARGB images by at least 4 on both axes, with the same block averaging as the
		/// RGB version. Here byte 3 is averaged like the colour bytes instead of being forced to
		/// 255, and count is kept unsigned. Example: a 4 by 5 block whose byte-3 values total 5100
		/// gives 5100 / 20 = 255.
		/// </summary>
		public static unsafe void CompressWidth4XToxXHeight4XToxXARGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			int x = Clip.MyXb;
			int clipEndX = Clip.MyXe;
			long y = Clip.MyYb;
			long clipEndY = Clip.MyYe;
			long dstStride = Clip.MyMemWidth;
			long srcStride = Image.MyMemWidth;
			uint* dstMem = Clip.pMem;
			uint* srcMem = Image.pMem;
			// These tables are indexed by destination x and sized to Clip.MyXe, as in the RGB
			// routine.
			long[] srcStartX = new long[clipEndX];
			long[] srcEndX = new long[clipEndX];
			long originX = Width * ImageX / ImageWidth;
			long originY = Height * ImageY / ImageHeight;
			x = Clip.MyXb;
			if (x < clipEndX)
			{
				long left = PosX;
				long srcWidth = ImageWidth;
				long dstWidth = Width;
				do
				{
					// Same column mapping as the RGB routine: span [ImageWidth*col/Width,
					// (col+1)*ImageWidth/Width).
					long col = x - left + originX;
					srcStartX[x] = srcWidth * col / dstWidth;
					srcEndX[x] = (col + 1) * srcWidth / dstWidth;
					x++;
				}
				while (x < clipEndX);
			}
			y = Clip.MyYb;
			if (y >= clipEndY)
			{
				return;
			}
			long top = PosY;
			long srcHeight = ImageHeight;
			long dstHeight = Height;
			do
			{
				// Destination row in bytes, stride counted in 32-bit pixels.
				uint* dstRow = (uint*)((long)dstMem + y * dstStride * 4);
				// srcEndY briefly holds the destination row relative to the scaled origin before
				// it becomes the exclusive end row.
				long srcEndY = y - top + originY;
				// Start and exclusive end rows of the source block. Example: ImageHeight 800,
				// Height 100, relative row 3 gives rows [24, 32).
				long srcStartY = srcHeight * srcEndY / dstHeight;
				srcEndY = (srcEndY + 1L) * srcHeight / dstHeight;
				uint* srcRow = (uint*)((long)srcMem + srcStartY * srcStride * 4);
				// srcEndRow marks where the block's rows stop. blockRow is compared against it
				// after each source row.
				uint* srcEndRow = (uint*)((long)srcMem + srcEndY * srcStride * 4);
				x = Clip.MyXb;
				if (x < clipEndX)
				{
					// blockHeight is the same for every pixel in this destination row.
					long blockHeight = srcEndY - srcStartY;
					// dstRed points at byte 2 of the pixel at x. The other three bytes sit at -2,
					// -1 and +1.
					byte* dstRed = (byte*)dstRow + x * 4 + 2;
					do
					{
						uint* blockRow = srcRow;
						long startX = srcStartX[x];
						long endX = srcEndX[x];
						// Pixel count of the block as an unsigned divisor.
						ulong count = (ulong)((endX - startX) * blockHeight);
						ulong alpha = 0uL;
						ulong red = 0uL;
						ulong green = 0uL;
						ulong blue = 0uL;
						if (srcRow < srcEndRow)
						{
							// Byte stride for moving the span down one source row.
							int strideBytes = (int)(srcStride * 4);
							uint* spanEnd = (uint*)((long)srcRow + endX * 4);
							uint* spanStart = (uint*)((long)srcRow + startX * 4);
							do
							{
								byte* pixel = (byte*)spanStart;
								if (spanStart < spanEnd)
								{
									while (true)
									{
										// Byte 3 is summed into alpha alongside the three colour
										// bytes. The loop is unrolled by four pixels like the RGB
										// one.
										alpha += *(pixel + 3);
										red += *(pixel + 2);
										green += *(pixel + 1);
										blue += *pixel;
										if (pixel + 4 >= spanEnd)
										{
											break;
										}
										alpha += *(pixel + 7);
										red += *(pixel + 6);
										green += *(pixel + 5);
										blue += *(pixel + 4);
										if (pixel + 8 >= spanEnd)
										{
											break;
										}
										alpha += *(pixel + 11);
										red += *(pixel + 10);
										green += *(pixel + 9);
										blue += *(pixel + 8);
										if (pixel + 12 >= spanEnd)
										{
											break;
										}
										alpha += *(pixel + 15);
										red += *(pixel + 14);
										green += *(pixel + 13);
										blue += *(pixel + 12);
										// A full group of four advances the byte pointer by 16
										// before testing the end again.
										pixel += 16;
										if ((ulong)pixel >= (ulong)spanEnd)
										{
											break;
										}
									}
								}
								// The loop counter and the span boundaries advance by one source
								// stride together.
								blockRow = (uint*)((long)blockRow + (long)strideBytes);
								spanStart = (uint*)((long)spanStart + (long)strideBytes);
								spanEnd = (uint*)((long)spanEnd + (long)strideBytes);
							}
							while (blockRow < srcEndRow);
						}
						*dstRed = (byte)(red / count);
						*(dstRed + 1) = (byte)(alpha / count);
						// Each channel is averaged independently, so colour and alpha keep their
						// own truncated means.
						dstRed[-1] = (byte)(green / count);
						dstRed[-2] = (byte)(blue / count);
						// x and dstRed advance together, one destination pixel per step.
						x++;
						dstRed += 4;
					}
					while (x < clipEndX);
				}
				y++;
			}
			while (y < clipEndY);
		}

		public static void StretchWidthHeight2XARGB()
		{
		}

		/// <summary>
		/// Scales any source rectangle to Width by Height for RGB images. When a destination
		/// pixel's block holds at most one source pixel, that pixel's whole 32-bit value is copied.
		/// Larger blocks get the truncated average of the three colour bytes, and the destination's
		/// byte 3 keeps its old value.
		/// </summary>
		public static unsafe void DrawImageRGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			int x = Clip.MyXb;
			int clipEndX = Clip.MyXe;
			long y = Clip.MyYb;
			long clipEndY = Clip.MyYe;
			long dstStride = Clip.MyMemWidth;
			long srcStride = Image.MyMemWidth;
			uint* dstMem = Clip.pMem;
			uint* srcMem = Image.pMem;
			long[] srcStartX = new long[clipEndX];
			long[] srcEndX = new long[clipEndX];
			// Source offset in destination pixels, as in the compress routines.
			long originX = Width * ImageX / ImageWidth;
			long originY = Height * ImageY / ImageHeight;
			x = Clip.MyXb;
			if (x < clipEndX)
			{
				long left = PosX;
				long srcWidth = ImageWidth;
				long dstWidth = Width;
				do
				{
					// When enlarging, several destination columns map to the same source column.
					// Example: ImageWidth 1000, Width 2000, col 4 gives span [2, 2) and col 5
					// gives [2, 3), and both end up showing source column 2.
					long col = x - left + originX;
					srcStartX[x] = srcWidth * col / dstWidth;
					srcEndX[x] = (col + 1) * srcWidth / dstWidth;
					x++;
				}
				while (x < clipEndX);
			}
			y = Clip.MyYb;
			if (y >= clipEndY)
			{
				return;
			}
			long top = PosY;
			long srcHeight = ImageHeight;
			long dstHeight = Height;
			do
			{
				uint* dstRow = (uint*)((long)dstMem + y * dstStride * 4);
				// Destination row relative to the scaled origin, which is mapped to a source row
				// span the same way as columns.
				long row = y - top + originY;
				long srcStartY = srcHeight * row / dstHeight;
				long srcEndY = (row + 1L) * srcHeight / dstHeight;
				uint* srcRow = (uint*)((long)srcMem + srcStartY * srcStride * 4);
				uint* srcEndRow = (uint*)((long)srcMem + srcEndY * srcStride * 4);
				x = Clip.MyXb;
				if (x < clipEndX)
				{
					// Rows per block. When enlarging vertically this is 0 or 1.
					long blockHeight = srcEndY - srcStartY;
					do
					{
						uint* blockRow = srcRow;
						long startX = srcStartX[x];
						long endX = srcEndX[x];
						// count is at most 1 whenever neither axis shrinks, so pure enlargement
						// always takes the copy branch below.
						long count = (endX - startX) * blockHeight;
						// A count of 0, from an empty span, also copies the pixel at column startX
						// of row srcStartY, so the division in the else branch always has a count
						// of at least 2.
						if (count <= 1)
						{
							*(int*)(x * 4 + (long)dstRow) = *(int*)((long)srcRow + startX * 4);
						}
						else
						{
							// Sums are signed longs. A channel adds at most 255 per pixel, so they
							// stay far from overflow for any realistic block.
							long red = 0L;
							long green = 0L;
							long blue = 0L;
							if (srcRow < srcEndRow)
							{
								int strideBytes = (int)(srcStride * 4);
								uint* spanEnd = (uint*)((long)srcRow + endX * 4);
								uint* spanStart = (uint*)((long)srcRow + startX * 4);
								do
								{
									byte* pixel = (byte*)spanStart;
									if (spanStart < spanEnd)
									{
										// One pixel per pass. The do-while runs at least once
										// because the span was checked as non-empty.
										do
										{
											red += *(pixel + 2);
											green += *(pixel + 1);
											blue += *pixel;
											pixel += 4;
										}
										while ((ulong)pixel < (ulong)spanEnd);
									}
									// All three pointers move down one source row, keeping the
									// same columns.
									blockRow = (uint*)((long)blockRow + (long)strideBytes);
									spanStart = (uint*)((long)spanStart + (long)strideBytes);
									spanEnd = (uint*)((long)spanEnd + (long)strideBytes);
								}
								while (blockRow < srcEndRow);
							}
							*((sbyte*)dstRow + x * 4 + 1 + 1) = (sbyte)(red / count);
							*((sbyte*)dstRow + x * 4 + 1) = (sbyte)(green / count);
							*(sbyte*)(x * 4 + (long)dstRow) = (sbyte)(blue / count);
						}
						// Only x advances. Destination addresses are recomputed from x and dstRow
						// on every write.
						x++;
					}
					while (x < clipEndX);
				}
				y++;
			}
			while (y < clipEndY);
		}

		/// <summary>
		/// Same mapping and single-pixel copy as DrawImageRGBArray. Its averaged branch also writes
		/// the mean of byte 3, so every destination pixel in the clip gets all four bytes.
		/// </summary>
		public static unsafe void DrawImageARGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			int x = Clip.MyXb;
			int clipEndX = Clip.MyXe;
			long y = Clip.MyYb;
			long clipEndY = Clip.MyYe;
			long dstStride = Clip.MyMemWidth;
			long srcStride = Image.MyMemWidth;
			uint* dstMem = Clip.pMem;
			uint* srcMem = Image.pMem;
			long[] srcStartX = new long[clipEndX];
			long[] srcEndX = new long[clipEndX];
			long originX = Width * ImageX / ImageWidth;
			long originY = Height * ImageY / ImageHeight;
			x = Clip.MyXb;
			if (x < clipEndX)
			{
				long left = PosX;
				long srcWidth = ImageWidth;
				long dstWidth = Width;
				do
				{
					// Column span mapping identical to the other routines. Each span is
					// [ImageWidth*col/Width, (col+1)*ImageWidth/Width).
					long col = x - left + originX;
					srcStartX[x] = srcWidth * col / dstWidth;
					srcEndX[x] = (col + 1) * srcWidth / dstWidth;
					x++;
				}
				while (x < clipEndX);
			}
			y = Clip.MyYb;
			if (y >= clipEndY)
			{
				return;
			}
			long top = PosY;
			long srcHeight = ImageHeight;
			long dstHeight = Height;
			do
			{
				uint* dstRow = (uint*)((long)dstMem + y * dstStride * 4);
				// Destination row relative to the scaled origin.
				long row = y - top + originY;
				long srcStartY = srcHeight * row / dstHeight;
				long srcEndY = (row + 1L) * srcHeight / dstHeight;
				uint* srcRow = (uint*)((long)srcMem + srcStartY * srcStride * 4);
				uint* srcEndRow = (uint*)((long)srcMem + srcEndY * srcStride * 4);
				x = Clip.MyXb;
				if (x < clipEndX)
				{
					long blockHeight = srcEndY - srcStartY;
					// dstRed points at byte 2 of the current pixel. dstRed - 2 is the pixel's
					// start and is used for whole-pixel copies.
					byte* dstRed = (byte*)dstRow + x * 4 + 2;
					do
					{
						uint* blockRow = srcRow;
						long startX = srcStartX[x];
						long endX = srcEndX[x];
						// Block pixel count. 0 or 1 means a direct copy, anything larger means
						// averaging.
						long count = (endX - startX) * blockHeight;
						// A single pixel is copied as one 32-bit value, byte 3 included.
						if (count <= 1)
						{
							*(int*)(dstRed - 2) = *(int*)((long)srcRow + startX * 4);
						}
						else
						{
							// Four signed accumulators, one per byte of the pixel.
							long alpha = 0L;
							long red = 0L;
							long green = 0L;
							long blue = 0L;
							if (srcRow < srcEndRow)
							{
								int strideBytes = (int)(srcStride * 4);
								uint* spanEnd = (uint*)((long)srcRow + endX * 4);
								uint* spanStart = (uint*)((long)srcRow + startX * 4);
								do
								{
									byte* pixel = (byte*)spanStart;
									if (spanStart < spanEnd)
									{
										do
										{
											// Byte 3 is summed here as well, unlike in
											// DrawImageRGBArray.
											alpha += *(pixel + 3);
											red += *(pixel + 2);
											green += *(pixel + 1);
											blue += *pixel;
											pixel += 4;
										}
										while ((ulong)pixel < (ulong)spanEnd);
									}
									// Move the span and the row counter down one source row.
									blockRow = (uint*)((long)blockRow + (long)strideBytes);
									spanStart = (uint*)((long)spanStart + (long)strideBytes);
									spanEnd = (uint*)((long)spanEnd + (long)strideBytes);
								}
								while (blockRow < srcEndRow);
							}
							*(dstRed + 1) = (byte)(alpha / count);
							*dstRed = (byte)(red / count);
							// Each channel is divided and truncated separately. Example: byte-3
							// values 255, 255, 0, 0 over a 2 by 2 block give 510 / 4 = 127.
							dstRed[-1] = (byte)(green / count);
							dstRed[-2] = (byte)(blue / count);
						}
						// x and dstRed advance together by one destination pixel.
						x++;
						dstRed += 4;
					}
					while (x < clipEndX);
				}
				y++;
			}
			while (y < clipEndY);
		}

		/// <summary>
		/// Scaled ARGB drawing that treats source pixels equal to Color as holes. The comparison
		/// uses the full 32-bit value, so a pixel that differs from Color only in byte 3 is still
		/// drawn.
		/// </summary>
		public static unsafe void DrawImageTransparentARGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight, uint Color)
		{
			int x = Clip.MyXb;
			int clipEndX = Clip.MyXe;
			long y = Clip.MyYb;
			long clipEndY = Clip.MyYe;
			long dstStride = Clip.MyMemWidth;
			long srcStride = Image.MyMemWidth;
			uint* dstMem = Clip.pMem;
			uint* srcMem = Image.pMem;
			long[] srcStartX = new long[clipEndX];
			long[] srcEndX = new long[clipEndX];
			long originX = Width * ImageX / ImageWidth;
			long originY = Height * ImageY / ImageHeight;
			x = Clip.MyXb;
			if (x < clipEndX)
			{
				long left = PosX;
				long srcWidth = ImageWidth;
				long dstWidth = Width;
				do
				{
					// Column span mapping as in DrawImageARGBArray.
					long col = x - left + originX;
					srcStartX[x] = srcWidth * col / dstWidth;
					srcEndX[x] = (col + 1) * srcWidth / dstWidth;
					x++;
				}
				while (x < clipEndX);
			}
			y = Clip.MyYb;
			if (y >= clipEndY)
			{
				return;
			}
			long top = PosY;
			long srcHeight = ImageHeight;
			long dstHeight = Height;
			do
			{
				uint* dstRow = (uint*)((long)dstMem + y * dstStride * 4);
				// Destination row relative to the scaled origin, mapped to the source row span
				// [srcStartY, srcEndY).
				long row = y - top + originY;
				long srcStartY = srcHeight * row / dstHeight;
				long srcEndY = (row + 1L) * srcHeight / dstHeight;
				uint* srcRow = (uint*)((long)srcMem + srcStartY * srcStride * 4);
				uint* srcEndRow = (uint*)((long)srcMem + srcEndY * srcStride * 4);
				x = Clip.MyXb;
				if (x < clipEndX)
				{
					long blockHeight = srcEndY - srcStartY;
					byte* dstRed = (byte*)dstRow + x * 4 + 2;
					do
					{
						uint* blockRow = srcRow;
						long startX = srcStartX[x];
						long endX = srcEndX[x];
						// The product is the block's pixel count, the same quantity the other
						// routines name count.
						if ((endX - startX) * blockHeight <= 1)
						{
							// Single-pixel case: the pixel is copied only when it is not the key
							// colour. Otherwise the destination pixel keeps its value.
							uint srcValue = *(uint*)((long)srcRow + startX * 4);
							if (srcValue != Color)
							{
								*(int*)(dstRed - 2) = (int)srcValue;
							}
						}
						else
						{
							long alpha = 0L;
							long red = 0L;
							long green = 0L;
							long blue = 0L;
							// visible counts non-key pixels and is the divisor, so key pixels
							// neither darken nor lighten the average. Example: a 2 by 2 block with
							// one key pixel averages the other three.
							long visible = 0L;
							if (srcRow < srcEndRow)
							{
								int strideBytes = (int)(srcStride * 4);
								uint* spanEnd = (uint*)((long)srcRow + endX * 4);
								uint* spanStart = (uint*)((long)srcRow + startX * 4);
								do
								{
									byte* pixel = (byte*)spanStart;
									if (spanStart < spanEnd)
									{
										do
										{
											// Each source pixel is compared as a whole 32-bit
											// value against Color before any of its bytes are
											// summed.
											if (*(uint*)pixel != Color)
											{
												alpha += *(pixel + 3);
												red += *(pixel + 2);
												green += *(pixel + 1);
												blue += *pixel;
												visible++;
											}
											pixel += 4;
										}
										while ((ulong)pixel < (ulong)spanEnd);
									}
									// Advance the span and row counter by one source stride.
									blockRow = (uint*)((long)blockRow + (long)strideBytes);
									spanStart = (uint*)((long)spanStart + (long)strideBytes);
									spanEnd = (uint*)((long)spanEnd + (long)strideBytes);
								}
								while (blockRow < srcEndRow);
								// If every pixel in the block equals Color, the destination keeps
								// its old value. The same holds when the block has no rows, since
								// this write sits inside the row loop's guard.
								if (visible > 0)
								{
									*(dstRed + 1) = (byte)(alpha / visible);
									*dstRed = (byte)(red / visible);
									dstRed[-1] = (byte)(green / visible);
									dstRed[-2] = (byte)(blue / visible);
								}
							}
						}
						// dstRed follows x so the next write lands on the next destination pixel.
						x++;
						dstRed += 4;
					}
					while (x < clipEndX);
				}
				y++;
			}
			while (y < clipEndY);
		}

		/// <summary>
		/// Chooses a scaling routine for ARGB drawing. ratioX and ratioY are the truncated
		/// source-to-target size ratios. Each combination of 1, 2, 3 and 4-or-more per axis has its
		/// own Compress routine, while a zero ratio or a mixed 3 and 4-or-more pair goes to the
		/// general DrawImageARGB routines. Within each choice the clip's right edge selects the
		/// Array, Large or Small variant.
		/// </summary>
		public static unsafe void DrawImageARGB(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			// A null image or a null pixel buffer makes the call return without drawing. Clip
			// itself is dereferenced here and must not be null.
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			// Equal sizes need no scaling, so the unscaled overload receives the source offset
			// ImageX, ImageY.
			if (ImageWidth == Width && ImageHeight == Height)
			{
				DrawImageARGB(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			// Width and Height must be nonzero here because they divide. Example: ImageWidth 1000
			// and Width 300 give ratioX 3; ImageHeight 500 and Height 400 give ratioY 1.
			int ratioX = ImageWidth / Width;
			int ratioY = ImageHeight / Height;
			// Both ratios are 4 or more, so the 4X-and-more compressor is used on both axes.
			if (ratioX > 3 && ratioY > 3)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				// The variant depends on Clip.MyXe alone: above 16000 the Array routine, whose
				// column tables are heap arrays of that length, above 1000 Large, otherwise Small.
				if (clipEndX > 16000)
				{
					CompressWidth4XToxXHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					CompressWidth4XToxXHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					CompressWidth4XToxXHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// A zero ratio means the target is larger than the source on that axis.
			// DrawImageARGBArray above copies single pixels there and averages only where a block
			// holds several.
			if (ratioX == 0 || ratioY == 0)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					DrawImageARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					DrawImageARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// Holds when ratioX is outside 1 to 3 and ratioY is outside 1 to 3. Both ratios are at
			// least 1 here.
			if ((ratioX <= 0 || ratioX > 3) && (uint)(ratioY - 1) > 2u)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					DrawImageARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					DrawImageARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
			}
			else
			{
				// With ratioY 1, ratioX chooses among 1, 2, 3 and a default of 4 or more. Example:
				// ratioX 3 with ratioY 1, from the numbers above, selects
				// CompressWidth3XTo4XHeight1XTo2X.
				if (ratioY == 1)
				{
					switch (ratioX)
					{
					case 1:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth1XTo2XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth1XTo2XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth1XTo2XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 2:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth2XTo3XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth2XTo3XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth2XTo3XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth3XTo4XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth3XTo4XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth3XTo4XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth4XToxXHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth4XToxXHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth4XToxXHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
					return;
				}
				// ratioY 2 uses the same four-way split on ratioX as ratioY 1.
				if (ratioY == 2)
				{
					switch (ratioX)
					{
					case 1:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth1XTo2XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth1XTo2XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth1XTo2XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 2:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth2XTo3XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth2XTo3XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth2XTo3XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth3XTo4XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth3XTo4XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth3XTo4XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth4XToxXHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth4XToxXHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth4XToxXHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 1)
				{
					// From here ratioY is 3 or more. With ratioX 1 the split is ratioY 3 versus 4
					// or more.
					switch (ratioY)
					{
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth1XTo2XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth1XTo2XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth1XTo2XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth1XTo2XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth1XTo2XHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth1XTo2XHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 2)
				{
					// ratioX 2 splits on ratioY the same way.
					switch (ratioY)
					{
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth2XTo3XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth2XTo3XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth2XTo3XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth2XTo3XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth2XTo3XHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth2XTo3XHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 3 && ratioY == 3)
				{
					// Both ratios exactly 3 have their own compressor.
					int unusedEndX;
					int clipEndX = (unusedEndX = Clip.MyXe);
					if (clipEndX > 16000)
					{
						CompressWidth3XTo4XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (clipEndX > 1000)
					{
						CompressWidth3XTo4XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else
					{
						CompressWidth3XTo4XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
				}
				else
				{
					// The remaining pairs are ratioX 3 with ratioY 4 or more, or ratioX 4 or more
					// with ratioY 3. They use the general DrawImageARGB routines.
					int unusedEndX;
					int clipEndX = (unusedEndX = Clip.MyXe);
					if (clipEndX > 16000)
					{
						DrawImageARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (clipEndX > 1000)
					{
						DrawImageARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else
					{
						DrawImageARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
				}
			}
		}

		/// <summary>
		/// Transparent drawing has no ratio dispatch. After the null and equal-size checks, only
		/// the clip's right edge chooses among the Array, Large and Small variants.
		/// </summary>
		public static unsafe void DrawImageTransparentARGB(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight, uint Color)
		{
			// Same early return as the other dispatchers when the image or either buffer is
			// missing.
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			if (ImageWidth == Width && ImageHeight == Height)
			{
				// ImageX and ImageY become the unscaled overload's source position, and PosX and
				// PosY its destination position.
				DrawImageTransparentARGB(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, Color);
				return;
			}
			int clipEndX = Clip.MyXe;
			// Above 16000 the Array routine is used, with column tables as long as Clip.MyXe.
			if (clipEndX > 16000)
			{
				DrawImageTransparentARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, Color);
			}
			else if (clipEndX > 1000)
			{
				DrawImageTransparentARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, Color);
			}
			else
			{
				DrawImageTransparentARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, Color);
			}
		}

		/// <summary>
		/// Unscaled copy of the image onto the clip that skips pixels equal to Color. Source and
		/// destination pixels pair one-to-one with a fixed offset, and only the clip rectangle is
		/// written.
		/// </summary>
		public static unsafe void DrawImageTransparentARGB(EvreRaClip Clip, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY, uint Color)
		{
			int clipStartX = Clip.MyXb;
			int clipEndX = Clip.MyXe;
			int clipEndY = Clip.MyYe;
			uint* dstMem = Clip.pMem;
			long dstStride = Clip.MyMemWidth;
			uint* srcMem = Image.pMem;
			long srcStride = Image.MyMemWidth;
			// offsetX and offsetY shift destination coordinates into source coordinates. Example:
			// X 100 and PosX 0 give offsetX -100, so destination column 150 reads source column
			// 50.
			long offsetX = PosX - X;
			long offsetY = PosY - Y;
			for (int i = Clip.MyYb; i < clipEndY; i++)
			{
				long y = i;
				uint* dstRow = (uint*)((long)dstMem + y * dstStride * 4);
				// srcRow is positioned so that adding a destination column to it gives the
				// matching source pixel.
				uint* srcRow = (uint*)((long)srcMem + (y + offsetY) * srcStride * 4 + offsetX * 4);
				// With an empty clip width every row is skipped.
				if (clipStartX >= clipEndX)
				{
					continue;
				}
				// pixel walks the source row from the clip's left edge.
				uint* pixel = (uint*)((long)srcRow + (long)(clipStartX * 4));
				// dstDelta is the byte distance from the source row to the destination row. Adding
				// it to a source pixel's address gives the destination pixel in the same column.
				int dstDelta = (int)((long)dstRow - (long)srcRow);
				// remaining counts the clip's columns, one per pixel copied or skipped.
				for (int remaining = clipEndX - clipStartX; remaining > 0; remaining--)
				{
					uint srcValue = *(uint*)((long)pixel + 0L);
					// Key pixels leave the destination untouched, and the match uses the whole
					// 32-bit value.
					if (srcValue != Color)
					{
						*(uint*)((long)pixel + (long)dstDelta) = *pixel;
					}
					pixel++;
				}
			}
		}

		/// <summary>
		/// Alpha drawing follows the same ratio table as DrawImageARGB. It routes to the
		/// CompressAlpha family and, for zero or mixed 3 and 4-or-more ratios, to
		/// DrawImageAlphaArray, Large or Small.
		/// </summary>
		public static unsafe void DrawImageAlpha(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			// A missing image or buffer ends the call. Clip must not be null.
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			// Equal sizes go to the unscaled DrawImageAlpha overload with the source offset.
			if (ImageWidth == Width && ImageHeight == Height)
			{
				DrawImageAlpha(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			// Truncated ratios, as in DrawImageARGB. Width and Height must be nonzero.
			int ratioX = ImageWidth / Width;
			int ratioY = ImageHeight / Height;
			// Both axes reduced by 4 or more.
			if (ratioX > 3 && ratioY > 3)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					CompressAlphaWidth4XToxXHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					CompressAlphaWidth4XToxXHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					CompressAlphaWidth4XToxXHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// Enlargement on either axis goes to the general alpha routines.
			if (ratioX == 0 || ratioY == 0)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					DrawImageAlphaArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					DrawImageAlphaLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageAlphaSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			if ((ratioX <= 0 || ratioX > 3) && (uint)(ratioY - 1) > 2u)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					DrawImageAlphaArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					DrawImageAlphaLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageAlphaSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
			}
			else
			{
				// ratioY 1 and 2 split four ways on ratioX. After that, ratioY is 3 or more.
				if (ratioY == 1)
				{
					switch (ratioX)
					{
					case 1:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth1XTo2XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth1XTo2XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth1XTo2XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 2:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth2XTo3XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth2XTo3XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth2XTo3XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth3XTo4XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth3XTo4XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth3XTo4XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth4XToxXHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth4XToxXHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth4XToxXHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioY == 2)
				{
					switch (ratioX)
					{
					case 1:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth1XTo2XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth1XTo2XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth1XTo2XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 2:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth2XTo3XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth2XTo3XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth2XTo3XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth3XTo4XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth3XTo4XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth3XTo4XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth4XToxXHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth4XToxXHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth4XToxXHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 1)
				{
					// ratioX 1 with ratioY 3, or with 4 or more.
					switch (ratioY)
					{
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth1XTo2XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth1XTo2XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth1XTo2XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth1XTo2XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth1XTo2XHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth1XTo2XHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 2)
				{
					// ratioX 2 with ratioY 3, or with 4 or more.
					switch (ratioY)
					{
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth2XTo3XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth2XTo3XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth2XTo3XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaWidth2XTo3XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaWidth2XTo3XHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaWidth2XTo3XHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 3 && ratioY == 3)
				{
					int unusedEndX;
					int clipEndX = (unusedEndX = Clip.MyXe);
					if (clipEndX > 16000)
					{
						CompressAlphaWidth3XTo4XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (clipEndX > 1000)
					{
						CompressAlphaWidth3XTo4XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else
					{
						CompressAlphaWidth3XTo4XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
				}
				else
				{
					// ratioX 3 with ratioY 4 or more, or the reverse, uses the general alpha
					// routines.
					int unusedEndX;
					int clipEndX = (unusedEndX = Clip.MyXe);
					if (clipEndX > 16000)
					{
						DrawImageAlphaArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (clipEndX > 1000)
					{
						DrawImageAlphaLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else
					{
						DrawImageAlphaSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
				}
			}
		}

		/// <summary>
		/// Same dispatch as DrawImageAlpha, into the CompressAlphaBG family and the
		/// DrawImageAlphaBG routines. Each ratio group ends in an explicit return, which routes the
		/// same as the else-if chains in the other dispatchers.
		/// </summary>
		public static unsafe void DrawImageAlphaBG(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			// A missing image or buffer ends the call. Clip must not be null.
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			if (ImageWidth == Width && ImageHeight == Height)
			{
				// Equal sizes go to the unscaled DrawImageAlphaBG overload.
				DrawImageAlphaBG(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			// Truncated ratios. Example: ImageWidth 900 and Width 200 give ratioX 4.
			int ratioX = ImageWidth / Width;
			int ratioY = ImageHeight / Height;
			// Both ratios 4 or more use the 4X-and-more AlphaBG compressor.
			if (ratioX > 3 && ratioY > 3)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					CompressAlphaBGWidth4XToxXHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					CompressAlphaBGWidth4XToxXHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					CompressAlphaBGWidth4XToxXHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// A zero ratio on either axis means enlargement there and uses the general AlphaBG
			// routines.
			if (ratioX == 0 || ratioY == 0)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					DrawImageAlphaBGArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					DrawImageAlphaBGLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageAlphaBGSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			if ((ratioX <= 0 || ratioX > 3) && (uint)(ratioY - 1) > 2u)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					DrawImageAlphaBGArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					DrawImageAlphaBGLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageAlphaBGSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
			}
			else
			{
				// ratioY 1 chooses among ratioX 1, 2, 3 and 4 or more, then returns.
				if (ratioY == 1)
				{
					switch (ratioX)
					{
					case 1:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth1XTo2XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth1XTo2XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth1XTo2XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 2:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth2XTo3XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth2XTo3XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth2XTo3XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth3XTo4XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth3XTo4XHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth3XTo4XHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth4XToxXHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth4XToxXHeight1XTo2XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth4XToxXHeight1XTo2XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
					return;
				}
				// ratioY 2 uses the same four-way split and returns.
				if (ratioY == 2)
				{
					switch (ratioX)
					{
					case 1:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth1XTo2XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth1XTo2XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth1XTo2XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 2:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth2XTo3XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth2XTo3XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth2XTo3XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth3XTo4XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth3XTo4XHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth3XTo4XHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth4XToxXHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth4XToxXHeight2XTo3XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth4XToxXHeight2XTo3XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
					return;
				}
				// Here ratioY is 3 or more, since ratioY of 1 and 2 have already returned.
				if (ratioX == 1)
				{
					switch (ratioY)
					{
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth1XTo2XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth1XTo2XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth1XTo2XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth1XTo2XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth1XTo2XHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth1XTo2XHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
					return;
				}
				// ratioX 2 with ratioY 3, or with 4 or more.
				if (ratioX == 2)
				{
					switch (ratioY)
					{
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth2XTo3XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth2XTo3XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth2XTo3XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressAlphaBGWidth2XTo3XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressAlphaBGWidth2XTo3XHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressAlphaBGWidth2XTo3XHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 3 && ratioY == 3)
				{
					int unusedEndX;
					int clipEndX = (unusedEndX = Clip.MyXe);
					if (clipEndX > 16000)
					{
						CompressAlphaBGWidth3XTo4XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (clipEndX > 1000)
					{
						CompressAlphaBGWidth3XTo4XHeight3XTo4XARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else
					{
						CompressAlphaBGWidth3XTo4XHeight3XTo4XARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
				}
				else
				{
					// The leftover mixed pairs of 3 with 4 or more use the general AlphaBG
					// routines.
					int unusedEndX;
					int clipEndX = (unusedEndX = Clip.MyXe);
					if (clipEndX > 16000)
					{
						DrawImageAlphaBGArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (clipEndX > 1000)
					{
						DrawImageAlphaBGLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else
					{
						DrawImageAlphaBGSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
				}
			}
		}

		/// <summary>
		/// RGB drawing keeps the ARGB ratio table but calls the RGB routines. Of these, the Array
		/// ones shown above set byte 3 to 255 when compressing by 4 or more, and leave it unchanged
		/// when averaging in DrawImageRGBArray.
		/// </summary>
		public static unsafe void DrawImageRGB(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			// A missing image or buffer ends the call. Clip must not be null.
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			if (ImageWidth == Width && ImageHeight == Height)
			{
				// Equal sizes use the same unscaled overload that DrawImageARGB uses, so unscaled
				// RGB and ARGB drawing behave alike.
				DrawImageARGB(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			// Truncated ratios. Width and Height must be nonzero.
			int ratioX = ImageWidth / Width;
			int ratioY = ImageHeight / Height;
			// Both axes reduced by 4 or more use the RGB compressor, which writes byte 3 as 255.
			if (ratioX > 3 && ratioY > 3)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					CompressWidth4XToxXHeight4XToxXRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					CompressWidth4XToxXHeight4XToxXRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					CompressWidth4XToxXHeight4XToxXRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// Enlargement on either axis goes to the general RGB routines, which copy single
			// pixels whole.
			if (ratioX == 0 || ratioY == 0)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					DrawImageRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					DrawImageRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			if ((ratioX <= 0 || ratioX > 3) && (uint)(ratioY - 1) > 2u)
			{
				int unusedEndX;
				int clipEndX = (unusedEndX = Clip.MyXe);
				if (clipEndX > 16000)
				{
					DrawImageRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (clipEndX > 1000)
				{
					DrawImageRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
			}
			else
			{
				// ratioY 1 chooses among ratioX 1, 2, 3 and 4 or more.
				if (ratioY == 1)
				{
					switch (ratioX)
					{
					case 1:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth1XTo2XHeight1XTo2XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth1XTo2XHeight1XTo2XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth1XTo2XHeight1XTo2XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 2:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth2XTo3XHeight1XTo2XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth2XTo3XHeight1XTo2XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth2XTo3XHeight1XTo2XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth3XTo4XHeight1XTo2XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth3XTo4XHeight1XTo2XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth3XTo4XHeight1XTo2XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth4XToxXHeight1XTo2XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth4XToxXHeight1XTo2XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth4XToxXHeight1XTo2XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioY == 2)
				{
					// ratioY 2 uses the same four-way split on ratioX.
					switch (ratioX)
					{
					case 1:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth1XTo2XHeight2XTo3XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth1XTo2XHeight2XTo3XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth1XTo2XHeight2XTo3XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 2:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth2XTo3XHeight2XTo3XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth2XTo3XHeight2XTo3XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth2XTo3XHeight2XTo3XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth3XTo4XHeight2XTo3XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth3XTo4XHeight2XTo3XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth3XTo4XHeight2XTo3XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth4XToxXHeight2XTo3XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth4XToxXHeight2XTo3XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth4XToxXHeight2XTo3XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 1)
				{
					// ratioY is 3 or more from here. ratioX 1 splits on ratioY 3 versus 4 or more.
					switch (ratioY)
					{
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth1XTo2XHeight3XTo4XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth1XTo2XHeight3XTo4XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth1XTo2XHeight3XTo4XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth1XTo2XHeight4XToxXRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth1XTo2XHeight4XToxXRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth1XTo2XHeight4XToxXRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 2)
				{
					// ratioX 2 splits the same way.
					switch (ratioY)
					{
					case 3:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth2XTo3XHeight3XTo4XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth2XTo3XHeight3XTo4XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth2XTo3XHeight3XTo4XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					default:
					{
						int unusedEndX;
						int clipEndX = (unusedEndX = Clip.MyXe);
						if (clipEndX > 16000)
						{
							CompressWidth2XTo3XHeight4XToxXRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (clipEndX > 1000)
						{
							CompressWidth2XTo3XHeight4XToxXRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else
						{
							CompressWidth2XTo3XHeight4XToxXRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						break;
					}
					}
				}
				else if (ratioX == 3 && ratioY == 3)
				{
					// Both ratios exactly 3.
					int unusedEndX;
					int clipEndX = (unusedEndX = Clip.MyXe);
					if (clipEndX > 16000)
					{
						CompressWidth3XTo4XHeight3XTo4XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (clipEndX > 1000)
					{
						CompressWidth3XTo4XHeight3XTo4XRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else
					{
						CompressWidth3XTo4XHeight3XTo4XRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
				}
				else
				{
					// ratioX 3 with ratioY 4 or more, or ratioX 4 or more with ratioY 3, goes to
					// the general RGB routines.
					int unusedEndX;
					int clipEndX = (unusedEndX = Clip.MyXe);
					if (clipEndX > 16000)
					{
						DrawImageRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (clipEndX > 1000)
					{
						DrawImageRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else
					{
						DrawImageRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
				}
			}
		}
	}
}
