using System.Drawing;

namespace EvreRa
{
	public partial class EvreRaStretch
	{
		/// <summary>
		/// Shrinks by averaging for the case where both ratios are at least 4. Each target pixel in
		/// the clip gets the mean blue, green and red of the source block it covers, and its alpha
		/// is set to 255. Width, Height, ImageWidth and ImageHeight are divisors, so none may be
		/// zero.
		/// </summary>
		public static unsafe void CompressWidth4XToxXHeight4XToxXRGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			int num = Clip.MyXb;
			int myXe = Clip.MyXe;
			long num2 = Clip.MyYb;
			long myYe = Clip.MyYe;
			long myMemWidth = Clip.MyMemWidth;
			long myMemWidth2 = Image.MyMemWidth;
			uint* pMem = Clip.pMem;
			uint* pMem2 = Image.pMem;
			// Both tables are indexed by absolute target x, so they are sized to MyXe. Entries
			// below MyXb are never written or read.
			long[] array = new long[myXe];
			long[] array2 = new long[myXe];
			// Converts the source origin ImageX into target units so that it can be added to a
			// target offset. For example, Width 100, ImageX 40 and ImageWidth 400 give 10.
			long num3 = Width * ImageX / ImageWidth;
			long num4 = Height * ImageY / ImageHeight;
			num = Clip.MyXb;
			if (num < myXe)
			{
				long num5 = PosX;
				long num6 = ImageWidth;
				long num7 = Width;
				do
				{
					// Target column offset within the drawn region, measured from the source
					// origin.
					long num8 = num - num5 + num3;
					// The block for a column is [floor(n*ImageWidth/Width),
					// floor((n+1)*ImageWidth/Width)). For example, ImageWidth 400, Width 100 and n
					// 5 give columns 20 to 24, so neighbouring blocks tile without gaps or
					// overlap.
					array[num] = num6 * num8 / num7;
					// End column is exclusive. When ImageWidth/Width is at least 4, every block is
					// at least 4 columns wide, so the divisor below is never zero on this path.
					array2[num] = (num8 + 1) * num6 / num7;
					num++;
				}
				while (num < myXe);
			}
			num2 = Clip.MyYb;
			if (num2 >= myYe)
			{
				return;
			}
			long num9 = PosY;
			long num10 = ImageHeight;
			long num11 = Height;
			do
			{
				// Row start in the target. MyMemWidth is a stride in pixels, so it is multiplied
				// by 4 bytes.
				uint* ptr = (uint*)((long)pMem + num2 * myMemWidth * 4);
				long num12 = num2 - num9 + num4;
				// Source row span [num13, num12) for this target row is computed the same way as
				// the columns.
				long num13 = num10 * num12 / num11;
				num12 = (num12 + 1L) * num10 / num11;
				uint* ptr2 = (uint*)((long)pMem2 + num13 * myMemWidth2 * 4);
				// ptr3 is the exclusive end row of the block. The inner do-loop steps one source
				// stride at a time until it reaches it.
				uint* ptr3 = (uint*)((long)pMem2 + num12 * myMemWidth2 * 4);
				num = Clip.MyXb;
				if (num < myXe)
				{
					// Block height in source rows. Multiplied by the width, it gives the pixel
					// count.
					long num14 = num12 - num13;
					// Points at byte 2 of the pixel, which is red in little-endian BGRA. The
					// writes below reach bytes +1 (alpha) to -2 (blue).
					byte* ptr4 = (byte*)ptr + num * 4 + 2;
					do
					{
						uint* ptr6 = ptr2;
						long num15 = array[num];
						long num16 = array2[num];
						// Number of source pixels averaged. For example, a 4 by 4 block gives 16.
						long num17 = (num16 - num15) * num14;
						ulong num18 = 0uL;
						ulong num19 = 0uL;
						ulong num20 = 0uL;
						if (ptr2 < ptr3)
						{
							// Source stride in bytes, added to all three row cursors on each block
							// row.
							int num21 = (int)(myMemWidth2 * 4);
							// Exclusive end and start of the block's columns within the current
							// source row.
							uint* ptr7 = (uint*)((long)ptr2 + num16 * 4);
							uint* ptr5 = (uint*)((long)ptr2 + num15 * 4);
							do
							{
								byte* ptr8 = (byte*)ptr5;
								if (ptr5 < ptr7)
								{
									// Unrolled by four pixels. The end is tested after every
									// pixel, so blocks whose width is not a multiple of 4 stop
									// exactly at ptr7.
									while (true)
									{
										num18 += *(ptr8 + 2);
										num19 += *(ptr8 + 1);
										num20 += *ptr8;
										if (ptr8 + 4 >= ptr7)
										{
											break;
										}
										num18 += *(ptr8 + 6);
										num19 += *(ptr8 + 5);
										num20 += *(ptr8 + 4);
										if (ptr8 + 8 >= ptr7)
										{
											break;
										}
										num18 += *(ptr8 + 10);
										num19 += *(ptr8 + 9);
										num20 += *(ptr8 + 8);
										if (ptr8 + 12 >= ptr7)
										{
											break;
										}
										num18 += *(ptr8 + 14);
										num19 += *(ptr8 + 13);
										num20 += *(ptr8 + 12);
										ptr8 += 16;
										if ((ulong)ptr8 >= (ulong)ptr7)
										{
											break;
										}
									}
								}
								// All three cursors advance by one stride together, keeping the
								// column span fixed while moving down a row.
								ptr6 = (uint*)((long)ptr6 + (long)num21);
								ptr5 = (uint*)((long)ptr5 + (long)num21);
								ptr7 = (uint*)((long)ptr7 + (long)num21);
							}
							while (ptr6 < ptr3);
						}
						*(ptr4 + 1) = byte.MaxValue;
						*ptr4 = (byte)(num18 / (ulong)num17);
						// Integer mean, truncated. The sum of 8-bit values divided by the count
						// stays within 0 to 255.
						ptr4[-1] = (byte)(num19 / (ulong)num17);
						ptr4[-2] = (byte)(num20 / (ulong)num17);
						num++;
						ptr4 += 4;
					}
					while (num < myXe);
				}
				num2++;
			}
			while (num2 < myYe);
		}

		/// <summary>
		/// Same block averaging as the RGB version, except that alpha is averaged too instead of
		/// being forced to 255.
		/// </summary>
		public static unsafe void CompressWidth4XToxXHeight4XToxXARGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			int num = Clip.MyXb;
			int myXe = Clip.MyXe;
			long num2 = Clip.MyYb;
			long myYe = Clip.MyYe;
			long myMemWidth = Clip.MyMemWidth;
			long myMemWidth2 = Image.MyMemWidth;
			uint* pMem = Clip.pMem;
			uint* pMem2 = Image.pMem;
			long[] array = new long[myXe];
			long[] array2 = new long[myXe];
			long num3 = Width * ImageX / ImageWidth;
			long num4 = Height * ImageY / ImageHeight;
			num = Clip.MyXb;
			if (num < myXe)
			{
				long num5 = PosX;
				long num6 = ImageWidth;
				long num7 = Width;
				do
				{
					long num8 = num - num5 + num3;
					array[num] = num6 * num8 / num7;
					array2[num] = (num8 + 1) * num6 / num7;
					num++;
				}
				while (num < myXe);
			}
			num2 = Clip.MyYb;
			if (num2 >= myYe)
			{
				return;
			}
			long num9 = PosY;
			long num10 = ImageHeight;
			long num11 = Height;
			do
			{
				uint* ptr = (uint*)((long)pMem + num2 * myMemWidth * 4);
				long num12 = num2 - num9 + num4;
				long num13 = num10 * num12 / num11;
				num12 = (num12 + 1L) * num10 / num11;
				uint* ptr2 = (uint*)((long)pMem2 + num13 * myMemWidth2 * 4);
				uint* ptr3 = (uint*)((long)pMem2 + num12 * myMemWidth2 * 4);
				num = Clip.MyXb;
				if (num < myXe)
				{
					long num14 = num12 - num13;
					byte* ptr4 = (byte*)ptr + num * 4 + 2;
					do
					{
						uint* ptr6 = ptr2;
						long num15 = array[num];
						long num16 = array2[num];
						// Pixel count of the block. It is unsigned, so the four channel sums
						// divide without casts.
						ulong num17 = (ulong)((num16 - num15) * num14);
						ulong num18 = 0uL;
						ulong num19 = 0uL;
						ulong num20 = 0uL;
						ulong num21 = 0uL;
						if (ptr2 < ptr3)
						{
							int num22 = (int)(myMemWidth2 * 4);
							uint* ptr7 = (uint*)((long)ptr2 + num16 * 4);
							uint* ptr5 = (uint*)((long)ptr2 + num15 * 4);
							do
							{
								byte* ptr8 = (byte*)ptr5;
								if (ptr5 < ptr7)
								{
									while (true)
									{
										// Byte 3 is alpha, then red, green and blue at bytes 2, 1
										// and 0.
										num18 += *(ptr8 + 3);
										num19 += *(ptr8 + 2);
										num20 += *(ptr8 + 1);
										num21 += *ptr8;
										if (ptr8 + 4 >= ptr7)
										{
											break;
										}
										num18 += *(ptr8 + 7);
										num19 += *(ptr8 + 6);
										num20 += *(ptr8 + 5);
										num21 += *(ptr8 + 4);
										if (ptr8 + 8 >= ptr7)
										{
											break;
										}
										num18 += *(ptr8 + 11);
										num19 += *(ptr8 + 10);
										num20 += *(ptr8 + 9);
										num21 += *(ptr8 + 8);
										if (ptr8 + 12 >= ptr7)
										{
											break;
										}
										num18 += *(ptr8 + 15);
										num19 += *(ptr8 + 14);
										num20 += *(ptr8 + 13);
										num21 += *(ptr8 + 12);
										ptr8 += 16;
										if ((ulong)ptr8 >= (ulong)ptr7)
										{
											break;
										}
									}
								}
								ptr6 = (uint*)((long)ptr6 + (long)num22);
								ptr5 = (uint*)((long)ptr5 + (long)num22);
								ptr7 = (uint*)((long)ptr7 + (long)num22);
							}
							while (ptr6 < ptr3);
						}
						*ptr4 = (byte)(num19 / num17);
						*(ptr4 + 1) = (byte)(num18 / num17);
						ptr4[-1] = (byte)(num20 / num17);
						ptr4[-2] = (byte)(num21 / num17);
						num++;
						ptr4 += 4;
					}
					while (num < myXe);
				}
				num2++;
			}
			while (num2 < myYe);
		}

		public static void StretchWidthHeight2XARGB()
		{
		}

		/// <summary>
		/// General resampler for opaque colour at any ratio. A block of at most one pixel is copied
		/// whole; larger blocks are averaged.
		/// </summary>
		public static unsafe void DrawImageRGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			int num = Clip.MyXb;
			int myXe = Clip.MyXe;
			long num2 = Clip.MyYb;
			long myYe = Clip.MyYe;
			long myMemWidth = Clip.MyMemWidth;
			long myMemWidth2 = Image.MyMemWidth;
			uint* pMem = Clip.pMem;
			uint* pMem2 = Image.pMem;
			long[] array = new long[myXe];
			long[] array2 = new long[myXe];
			long num3 = Width * ImageX / ImageWidth;
			long num4 = Height * ImageY / ImageHeight;
			num = Clip.MyXb;
			if (num < myXe)
			{
				long num5 = PosX;
				long num6 = ImageWidth;
				long num7 = Width;
				do
				{
					long num8 = num - num5 + num3;
					array[num] = num6 * num8 / num7;
					array2[num] = (num8 + 1) * num6 / num7;
					num++;
				}
				while (num < myXe);
			}
			num2 = Clip.MyYb;
			if (num2 >= myYe)
			{
				return;
			}
			long num9 = PosY;
			long num10 = ImageHeight;
			long num11 = Height;
			do
			{
				uint* ptr = (uint*)((long)pMem + num2 * myMemWidth * 4);
				long num12 = num2 - num9 + num4;
				long num13 = num10 * num12 / num11;
				long num14 = (num12 + 1L) * num10 / num11;
				uint* ptr2 = (uint*)((long)pMem2 + num13 * myMemWidth2 * 4);
				uint* ptr3 = (uint*)((long)pMem2 + num14 * myMemWidth2 * 4);
				num = Clip.MyXb;
				if (num < myXe)
				{
					long num15 = num14 - num13;
					do
					{
						uint* ptr5 = ptr2;
						long num16 = array[num];
						long num17 = array2[num];
						// Block pixel count. When enlarging, this is 1, because each target column
						// maps into a single source column.
						long num18 = (num17 - num16) * num15;
						// A single-pixel block is copied as a whole 32-bit value, including the
						// source alpha.
						if (num18 <= 1)
						{
							*(int*)(num * 4 + (long)ptr) = *(int*)((long)ptr2 + num16 * 4);
						}
						else
						{
							long num19 = 0L;
							long num20 = 0L;
							long num21 = 0L;
							if (ptr2 < ptr3)
							{
								int num22 = (int)(myMemWidth2 * 4);
								uint* ptr6 = (uint*)((long)ptr2 + num17 * 4);
								uint* ptr4 = (uint*)((long)ptr2 + num16 * 4);
								do
								{
									byte* ptr7 = (byte*)ptr4;
									if (ptr4 < ptr6)
									{
										do
										{
											num19 += *(ptr7 + 2);
											num20 += *(ptr7 + 1);
											num21 += *ptr7;
											ptr7 += 4;
										}
										while ((ulong)ptr7 < (ulong)ptr6);
									}
									ptr5 = (uint*)((long)ptr5 + (long)num22);
									ptr4 = (uint*)((long)ptr4 + (long)num22);
									ptr6 = (uint*)((long)ptr6 + (long)num22);
								}
								while (ptr5 < ptr3);
							}
							*((sbyte*)ptr + num * 4 + 1 + 1) = (sbyte)(num19 / num18);
							*((sbyte*)ptr + num * 4 + 1) = (sbyte)(num20 / num18);
							*(sbyte*)(num * 4 + (long)ptr) = (sbyte)(num21 / num18);
						}
						num++;
					}
					while (num < myXe);
				}
				num2++;
			}
			while (num2 < myYe);
		}

		/// <summary>
		/// General resampler for full colour with alpha. It copies single-pixel blocks and averages
		/// all four channels of larger ones.
		/// </summary>
		public static unsafe void DrawImageARGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			int num = Clip.MyXb;
			int myXe = Clip.MyXe;
			long num2 = Clip.MyYb;
			long myYe = Clip.MyYe;
			long myMemWidth = Clip.MyMemWidth;
			long myMemWidth2 = Image.MyMemWidth;
			uint* pMem = Clip.pMem;
			uint* pMem2 = Image.pMem;
			long[] array = new long[myXe];
			long[] array2 = new long[myXe];
			long num3 = Width * ImageX / ImageWidth;
			long num4 = Height * ImageY / ImageHeight;
			num = Clip.MyXb;
			if (num < myXe)
			{
				long num5 = PosX;
				long num6 = ImageWidth;
				long num7 = Width;
				do
				{
					long num8 = num - num5 + num3;
					array[num] = num6 * num8 / num7;
					array2[num] = (num8 + 1) * num6 / num7;
					num++;
				}
				while (num < myXe);
			}
			num2 = Clip.MyYb;
			if (num2 >= myYe)
			{
				return;
			}
			long num9 = PosY;
			long num10 = ImageHeight;
			long num11 = Height;
			do
			{
				uint* ptr = (uint*)((long)pMem + num2 * myMemWidth * 4);
				long num12 = num2 - num9 + num4;
				long num13 = num10 * num12 / num11;
				long num14 = (num12 + 1L) * num10 / num11;
				uint* ptr2 = (uint*)((long)pMem2 + num13 * myMemWidth2 * 4);
				uint* ptr3 = (uint*)((long)pMem2 + num14 * myMemWidth2 * 4);
				num = Clip.MyXb;
				if (num < myXe)
				{
					long num15 = num14 - num13;
					byte* ptr6 = (byte*)ptr + num * 4 + 2;
					do
					{
						uint* ptr8 = ptr2;
						long num16 = array[num];
						long num17 = array2[num];
						// Block pixel count. At 1 or less, the nearest source pixel is copied
						// unchanged.
						long num18 = (num17 - num16) * num15;
						if (num18 <= 1)
						{
							*(int*)(ptr6 - 2) = *(int*)((long)ptr2 + num16 * 4);
						}
						else
						{
							long num19 = 0L;
							long num20 = 0L;
							long num21 = 0L;
							long num22 = 0L;
							if (ptr2 < ptr3)
							{
								int num23 = (int)(myMemWidth2 * 4);
								uint* ptr9 = (uint*)((long)ptr2 + num17 * 4);
								uint* ptr7 = (uint*)((long)ptr2 + num16 * 4);
								do
								{
									byte* ptr10 = (byte*)ptr7;
									if (ptr7 < ptr9)
									{
										do
										{
											num19 += *(ptr10 + 3);
											num20 += *(ptr10 + 2);
											num21 += *(ptr10 + 1);
											num22 += *ptr10;
											ptr10 += 4;
										}
										while ((ulong)ptr10 < (ulong)ptr9);
									}
									ptr8 = (uint*)((long)ptr8 + (long)num23);
									ptr7 = (uint*)((long)ptr7 + (long)num23);
									ptr9 = (uint*)((long)ptr9 + (long)num23);
								}
								while (ptr8 < ptr3);
							}
							*(ptr6 + 1) = (byte)(num19 / num18);
							*ptr6 = (byte)(num20 / num18);
							ptr6[-1] = (byte)(num21 / num18);
							ptr6[-2] = (byte)(num22 / num18);
						}
						num++;
						ptr6 += 4;
					}
					while (num < myXe);
				}
				num2++;
			}
			while (num2 < myYe);
		}

		/// <summary>
		/// Like DrawImageARGBArray, but source pixels equal to Color are left out. A target pixel
		/// whose whole block is the key colour is not written, so the old target shows through.
		/// </summary>
		public static unsafe void DrawImageTransparentARGBArray(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight, uint Color)
		{
			int num = Clip.MyXb;
			int myXe = Clip.MyXe;
			long num2 = Clip.MyYb;
			long myYe = Clip.MyYe;
			long myMemWidth = Clip.MyMemWidth;
			long myMemWidth2 = Image.MyMemWidth;
			uint* pMem = Clip.pMem;
			uint* pMem2 = Image.pMem;
			long[] array = new long[myXe];
			long[] array2 = new long[myXe];
			long num3 = Width * ImageX / ImageWidth;
			long num4 = Height * ImageY / ImageHeight;
			num = Clip.MyXb;
			if (num < myXe)
			{
				long num5 = PosX;
				long num6 = ImageWidth;
				long num7 = Width;
				do
				{
					long num8 = num - num5 + num3;
					array[num] = num6 * num8 / num7;
					array2[num] = (num8 + 1) * num6 / num7;
					num++;
				}
				while (num < myXe);
			}
			num2 = Clip.MyYb;
			if (num2 >= myYe)
			{
				return;
			}
			long num9 = PosY;
			long num10 = ImageHeight;
			long num11 = Height;
			do
			{
				uint* ptr = (uint*)((long)pMem + num2 * myMemWidth * 4);
				long num12 = num2 - num9 + num4;
				long num13 = num10 * num12 / num11;
				long num14 = (num12 + 1L) * num10 / num11;
				uint* ptr2 = (uint*)((long)pMem2 + num13 * myMemWidth2 * 4);
				uint* ptr3 = (uint*)((long)pMem2 + num14 * myMemWidth2 * 4);
				num = Clip.MyXb;
				if (num < myXe)
				{
					long num15 = num14 - num13;
					byte* ptr6 = (byte*)ptr + num * 4 + 2;
					do
					{
						uint* ptr8 = ptr2;
						long num16 = array[num];
						long num17 = array2[num];
						// Single-pixel block: the pixel is copied only when it differs from the
						// key colour, comparing all 32 bits including alpha.
						if ((num17 - num16) * num15 <= 1)
						{
							uint num18 = *(uint*)((long)ptr2 + num16 * 4);
							if (num18 != Color)
							{
								*(int*)(ptr6 - 2) = (int)num18;
							}
						}
						else
						{
							long num19 = 0L;
							long num20 = 0L;
							long num21 = 0L;
							long num22 = 0L;
							// Counts only the non-key pixels, so the mean is taken over the
							// visible pixels alone. For example, with 3 of 4 pixels visible, the
							// sums are divided by 3.
							long num23 = 0L;
							if (ptr2 < ptr3)
							{
								int num24 = (int)(myMemWidth2 * 4);
								uint* ptr9 = (uint*)((long)ptr2 + num17 * 4);
								uint* ptr7 = (uint*)((long)ptr2 + num16 * 4);
								do
								{
									byte* ptr10 = (byte*)ptr7;
									if (ptr7 < ptr9)
									{
										do
										{
											// The match must be exact, including alpha. A
											// key-coloured pixel with any other alpha counts as
											// visible.
											if (*(uint*)ptr10 != Color)
											{
												num19 += *(ptr10 + 3);
												num20 += *(ptr10 + 2);
												num21 += *(ptr10 + 1);
												num22 += *ptr10;
												num23++;
											}
											ptr10 += 4;
										}
										while ((ulong)ptr10 < (ulong)ptr9);
									}
									ptr8 = (uint*)((long)ptr8 + (long)num24);
									ptr7 = (uint*)((long)ptr7 + (long)num24);
									ptr9 = (uint*)((long)ptr9 + (long)num24);
								}
								while (ptr8 < ptr3);
								// When every pixel in the block was the key colour, the count is
								// 0. No division happens and the target is left as it was.
								if (num23 > 0)
								{
									*(ptr6 + 1) = (byte)(num19 / num23);
									*ptr6 = (byte)(num20 / num23);
									ptr6[-1] = (byte)(num21 / num23);
									ptr6[-2] = (byte)(num22 / num23);
								}
							}
						}
						num++;
						ptr6 += 4;
					}
					while (num < myXe);
				}
				num2++;
			}
			while (num2 < myYe);
		}

		/// <summary>
		/// Chooses an ARGB scaling routine from the integer shrink ratios per axis. Null image
		/// memory or null target memory makes it draw nothing. Equal sizes use the unscaled copy.
		/// </summary>
		public static unsafe void DrawImageARGB(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			if (ImageWidth == Width && ImageHeight == Height)
			{
				DrawImageARGB(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			// Integer ratios: 0 means that axis is being enlarged. For example, ImageWidth 250 and
			// Width 100 give 2, which selects the 2X-to-3X routines.
			int num = ImageWidth / Width;
			int num2 = ImageHeight / Height;
			// Both axes shrinking by 4 or more use the unrolled block averager.
			if (num > 3 && num2 > 3)
			{
				int myXe;
				int num3 = (myXe = Clip.MyXe);
				// MyXe, the right edge of the clip, selects the Array, Large or Small variant.
				// Above 16000 uses the Array routines, above 1000 the Large ones, and anything
				// else the Small ones.
				if (num3 > 16000)
				{
					CompressWidth4XToxXHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num3 > 1000)
				{
					CompressWidth4XToxXHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					CompressWidth4XToxXHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// Any enlarging axis goes to the general resampler, which handles ratio 0 through
			// single-pixel copies.
			if (num == 0 || num2 == 0)
			{
				int myXe2;
				int num4 = (myXe2 = Clip.MyXe);
				if (num4 > 16000)
				{
					DrawImageARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num4 > 1000)
				{
					DrawImageARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// Holds when num is outside 1 to 3 and num2 is outside 1 to 3. Both ratios are at
			// least 1 here.
			if ((num <= 0 || num > 3) && (uint)(num2 - 1) > 2u)
			{
				int myXe3;
				int num5 = (myXe3 = Clip.MyXe);
				if (num5 > 16000)
				{
					DrawImageARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num5 > 1000)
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
				// From here on, at least one ratio is 1, 2 or 3. The routine is picked from the
				// pair, and a ratio of 4 or more uses the "4XToxX" form for that axis.
				if (num2 == 1)
				{
					switch (num)
					{
					case 1:
					{
						int myXe9;
						int num9 = (myXe9 = Clip.MyXe);
						if (num9 > 16000)
						{
							CompressWidth1XTo2XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num9 > 1000)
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
						int myXe10;
						int num10 = (myXe10 = Clip.MyXe);
						if (num10 > 16000)
						{
							CompressWidth2XTo3XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num10 > 1000)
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
						int myXe11;
						int num11 = (myXe11 = Clip.MyXe);
						if (num11 > 16000)
						{
							CompressWidth3XTo4XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num11 > 1000)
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
						int myXe8;
						int num8 = (myXe8 = Clip.MyXe);
						if (num8 > 16000)
						{
							CompressWidth4XToxXHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num8 > 1000)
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
				if (num2 == 2)
				{
					switch (num)
					{
					case 1:
					{
						int myXe15;
						int num15 = (myXe15 = Clip.MyXe);
						if (num15 > 16000)
						{
							CompressWidth1XTo2XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num15 > 1000)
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
						int myXe16;
						int num16 = (myXe16 = Clip.MyXe);
						if (num16 > 16000)
						{
							CompressWidth2XTo3XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num16 > 1000)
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
						int myXe17;
						int num17 = (myXe17 = Clip.MyXe);
						if (num17 > 16000)
						{
							CompressWidth3XTo4XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num17 > 1000)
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
						int myXe14;
						int num14 = (myXe14 = Clip.MyXe);
						if (num14 > 16000)
						{
							CompressWidth4XToxXHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num14 > 1000)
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
				else if (num == 1)
				{
					switch (num2)
					{
					case 3:
					{
						int myXe12;
						int num12 = (myXe12 = Clip.MyXe);
						if (num12 > 16000)
						{
							CompressWidth1XTo2XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num12 > 1000)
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
						int myXe13;
						int num13 = (myXe13 = Clip.MyXe);
						if (num13 > 16000)
						{
							CompressWidth1XTo2XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num13 > 1000)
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
				else if (num == 2)
				{
					switch (num2)
					{
					case 3:
					{
						int myXe9;
						int num9 = (myXe9 = Clip.MyXe);
						if (num9 > 16000)
						{
							CompressWidth2XTo3XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num9 > 1000)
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
						int myXe10;
						int num10 = (myXe10 = Clip.MyXe);
						if (num10 > 16000)
						{
							CompressWidth2XTo3XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num10 > 1000)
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
				else if (num == 3 && num2 == 3)
				{
					int myXe2;
					int num3 = (myXe2 = Clip.MyXe);
					if (num3 > 16000)
					{
						CompressWidth3XTo4XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (num3 > 1000)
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
					int myXe5;
					int num5 = (myXe5 = Clip.MyXe);
					if (num5 > 16000)
					{
						DrawImageARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (num5 > 1000)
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
		/// Key-colour draw. Equal sizes use the unscaled copy; otherwise the only branching is on
		/// clip width, with no ratio-specific routines.
		/// </summary>
		public static unsafe void DrawImageTransparentARGB(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight, uint Color)
		{
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			if (ImageWidth == Width && ImageHeight == Height)
			{
				DrawImageTransparentARGB(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, Color);
				return;
			}
			int myXe = Clip.MyXe;
			if (myXe > 16000)
			{
				DrawImageTransparentARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, Color);
			}
			else if (myXe > 1000)
			{
				DrawImageTransparentARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, Color);
			}
			else
			{
				DrawImageTransparentARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, Color);
			}
		}

		/// <summary>
		/// Unscaled key-colour copy. (X, Y) is the target position of the image and (PosX, PosY) is
		/// the source origin. Only clip rows and columns are visited.
		/// </summary>
		public static unsafe void DrawImageTransparentARGB(EvreRaClip Clip, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY, uint Color)
		{
			int myXb = Clip.MyXb;
			int myXe = Clip.MyXe;
			int myYe = Clip.MyYe;
			uint* pMem = Clip.pMem;
			long myMemWidth = Clip.MyMemWidth;
			uint* pMem2 = Image.pMem;
			long myMemWidth2 = Image.MyMemWidth;
			// Source offset added to target coordinates. For example, X 10 and PosX 0 give -10, so
			// target column 10 reads source column 0.
			long num = PosX - X;
			long num2 = PosY - Y;
			for (int i = Clip.MyYb; i < myYe; i++)
			{
				long num3 = i;
				uint* ptr = (uint*)((long)pMem + num3 * myMemWidth * 4);
				uint* ptr2 = (uint*)((long)pMem2 + (num3 + num2) * myMemWidth2 * 4 + num * 4);
				if (myXb >= myXe)
				{
					continue;
				}
				uint* ptr3 = (uint*)((long)ptr2 + (long)(myXb * 4));
				// Byte distance from the source row to the target row. Adding it to a source
				// address gives the matching target pixel, so a single cursor serves both.
				int num4 = (int)((long)ptr - (long)ptr2);
				for (int num5 = myXe - myXb; num5 > 0; num5--)
				{
					uint num6 = *(uint*)((long)ptr3 + 0L);
					// Key-coloured pixels are skipped and the target keeps its value. All other
					// pixels are copied whole.
					if (num6 != Color)
					{
						*(uint*)((long)ptr3 + (long)num4) = *ptr3;
					}
					ptr3++;
				}
			}
		}

		/// <summary>
		/// Alpha-blend dispatcher. It uses the same ratio and clip-width selection as
		/// DrawImageARGB, but with the CompressAlpha and DrawImageAlpha routines.
		/// </summary>
		public static unsafe void DrawImageAlpha(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			if (ImageWidth == Width && ImageHeight == Height)
			{
				DrawImageAlpha(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			int num = ImageWidth / Width;
			int num2 = ImageHeight / Height;
			if (num > 3 && num2 > 3)
			{
				int myXe;
				int num3 = (myXe = Clip.MyXe);
				if (num3 > 16000)
				{
					CompressAlphaWidth4XToxXHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num3 > 1000)
				{
					CompressAlphaWidth4XToxXHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					CompressAlphaWidth4XToxXHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// An enlarging axis gives a ratio of 0 and goes to the general alpha resampler.
			if (num == 0 || num2 == 0)
			{
				int myXe2;
				int num4 = (myXe2 = Clip.MyXe);
				if (num4 > 16000)
				{
					DrawImageAlphaArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num4 > 1000)
				{
					DrawImageAlphaLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageAlphaSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			if ((num <= 0 || num > 3) && (uint)(num2 - 1) > 2u)
			{
				int myXe3;
				int num5 = (myXe3 = Clip.MyXe);
				if (num5 > 16000)
				{
					DrawImageAlphaArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num5 > 1000)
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
				if (num2 == 1)
				{
					switch (num)
					{
					case 1:
					{
						int myXe9;
						int num9 = (myXe9 = Clip.MyXe);
						if (num9 > 16000)
						{
							CompressAlphaWidth1XTo2XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num9 > 1000)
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
						int myXe10;
						int num10 = (myXe10 = Clip.MyXe);
						if (num10 > 16000)
						{
							CompressAlphaWidth2XTo3XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num10 > 1000)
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
						int myXe11;
						int num11 = (myXe11 = Clip.MyXe);
						if (num11 > 16000)
						{
							CompressAlphaWidth3XTo4XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num11 > 1000)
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
						int myXe8;
						int num8 = (myXe8 = Clip.MyXe);
						if (num8 > 16000)
						{
							CompressAlphaWidth4XToxXHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num8 > 1000)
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
				else if (num2 == 2)
				{
					switch (num)
					{
					case 1:
					{
						int myXe15;
						int num15 = (myXe15 = Clip.MyXe);
						if (num15 > 16000)
						{
							CompressAlphaWidth1XTo2XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num15 > 1000)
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
						int myXe16;
						int num16 = (myXe16 = Clip.MyXe);
						if (num16 > 16000)
						{
							CompressAlphaWidth2XTo3XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num16 > 1000)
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
						int myXe17;
						int num17 = (myXe17 = Clip.MyXe);
						if (num17 > 16000)
						{
							CompressAlphaWidth3XTo4XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num17 > 1000)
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
						int myXe14;
						int num14 = (myXe14 = Clip.MyXe);
						if (num14 > 16000)
						{
							CompressAlphaWidth4XToxXHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num14 > 1000)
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
				else if (num == 1)
				{
					switch (num2)
					{
					case 3:
					{
						int myXe12;
						int num12 = (myXe12 = Clip.MyXe);
						if (num12 > 16000)
						{
							CompressAlphaWidth1XTo2XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num12 > 1000)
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
						int myXe13;
						int num13 = (myXe13 = Clip.MyXe);
						if (num13 > 16000)
						{
							CompressAlphaWidth1XTo2XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num13 > 1000)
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
				else if (num == 2)
				{
					switch (num2)
					{
					case 3:
					{
						int myXe9;
						int num9 = (myXe9 = Clip.MyXe);
						if (num9 > 16000)
						{
							CompressAlphaWidth2XTo3XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num9 > 1000)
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
						int myXe10;
						int num10 = (myXe10 = Clip.MyXe);
						if (num10 > 16000)
						{
							CompressAlphaWidth2XTo3XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num10 > 1000)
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
				else if (num == 3 && num2 == 3)
				{
					int myXe2;
					int num3 = (myXe2 = Clip.MyXe);
					if (num3 > 16000)
					{
						CompressAlphaWidth3XTo4XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (num3 > 1000)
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
					int myXe5;
					int num5 = (myXe5 = Clip.MyXe);
					if (num5 > 16000)
					{
						DrawImageAlphaArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (num5 > 1000)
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
		/// Dispatcher for the AlphaBG routines. The ratio table and clip-width thresholds match the
		/// other dispatchers.
		/// </summary>
		public static unsafe void DrawImageAlphaBG(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			if (ImageWidth == Width && ImageHeight == Height)
			{
				DrawImageAlphaBG(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			int num = ImageWidth / Width;
			int num2 = ImageHeight / Height;
			if (num > 3 && num2 > 3)
			{
				int myXe;
				int num3 = (myXe = Clip.MyXe);
				if (num3 > 16000)
				{
					CompressAlphaBGWidth4XToxXHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num3 > 1000)
				{
					CompressAlphaBGWidth4XToxXHeight4XToxXARGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					CompressAlphaBGWidth4XToxXHeight4XToxXARGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			if (num == 0 || num2 == 0)
			{
				int myXe2;
				int num4 = (myXe2 = Clip.MyXe);
				if (num4 > 16000)
				{
					DrawImageAlphaBGArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num4 > 1000)
				{
					DrawImageAlphaBGLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageAlphaBGSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			if ((num <= 0 || num > 3) && (uint)(num2 - 1) > 2u)
			{
				int myXe3;
				int num5 = (myXe3 = Clip.MyXe);
				if (num5 > 16000)
				{
					DrawImageAlphaBGArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num5 > 1000)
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
				if (num2 == 1)
				{
					switch (num)
					{
					case 1:
					{
						int myXe9;
						int num9 = (myXe9 = Clip.MyXe);
						if (num9 > 16000)
						{
							CompressAlphaBGWidth1XTo2XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num9 > 1000)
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
						int myXe10;
						int num10 = (myXe10 = Clip.MyXe);
						if (num10 > 16000)
						{
							CompressAlphaBGWidth2XTo3XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num10 > 1000)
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
						int myXe11;
						int num11 = (myXe11 = Clip.MyXe);
						if (num11 > 16000)
						{
							CompressAlphaBGWidth3XTo4XHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num11 > 1000)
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
						int myXe8;
						int num8 = (myXe8 = Clip.MyXe);
						if (num8 > 16000)
						{
							CompressAlphaBGWidth4XToxXHeight1XTo2XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num8 > 1000)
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
				if (num2 == 2)
				{
					switch (num)
					{
					case 1:
					{
						int myXe15;
						int num15 = (myXe15 = Clip.MyXe);
						if (num15 > 16000)
						{
							CompressAlphaBGWidth1XTo2XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num15 > 1000)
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
						int myXe16;
						int num16 = (myXe16 = Clip.MyXe);
						if (num16 > 16000)
						{
							CompressAlphaBGWidth2XTo3XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num16 > 1000)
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
						int myXe17;
						int num17 = (myXe17 = Clip.MyXe);
						if (num17 > 16000)
						{
							CompressAlphaBGWidth3XTo4XHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num17 > 1000)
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
						int myXe14;
						int num14 = (myXe14 = Clip.MyXe);
						if (num14 > 16000)
						{
							CompressAlphaBGWidth4XToxXHeight2XTo3XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num14 > 1000)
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
				// Here num2 is 3 or more, since num2 of 1 and 2 have already returned.
				if (num == 1)
				{
					switch (num2)
					{
					case 3:
					{
						int myXe12;
						int num12 = (myXe12 = Clip.MyXe);
						if (num12 > 16000)
						{
							CompressAlphaBGWidth1XTo2XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num12 > 1000)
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
						int myXe13;
						int num13 = (myXe13 = Clip.MyXe);
						if (num13 > 16000)
						{
							CompressAlphaBGWidth1XTo2XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num13 > 1000)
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
				if (num == 2)
				{
					switch (num2)
					{
					case 3:
					{
						int myXe9;
						int num9 = (myXe9 = Clip.MyXe);
						if (num9 > 16000)
						{
							CompressAlphaBGWidth2XTo3XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num9 > 1000)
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
						int myXe10;
						int num10 = (myXe10 = Clip.MyXe);
						if (num10 > 16000)
						{
							CompressAlphaBGWidth2XTo3XHeight4XToxXARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num10 > 1000)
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
				else if (num == 3 && num2 == 3)
				{
					int myXe2;
					int num3 = (myXe2 = Clip.MyXe);
					if (num3 > 16000)
					{
						CompressAlphaBGWidth3XTo4XHeight3XTo4XARGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (num3 > 1000)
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
					int myXe5;
					int num5 = (myXe5 = Clip.MyXe);
					if (num5 > 16000)
					{
						DrawImageAlphaBGArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (num5 > 1000)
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
		/// Opaque-colour dispatcher. Equal sizes reuse the unscaled ARGB copy, so source alpha is
		/// copied as well. Scaled paths use the RGB routines.
		/// </summary>
		public static unsafe void DrawImageRGB(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight)
		{
			if (Image == null || Image.pMem == null || Clip.pMem == null)
			{
				return;
			}
			if (ImageWidth == Width && ImageHeight == Height)
			{
				DrawImageARGB(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			int num = ImageWidth / Width;
			int num2 = ImageHeight / Height;
			// Both ratios of at least 4 take the RGB block averager, which writes alpha 255.
			if (num > 3 && num2 > 3)
			{
				int myXe;
				int num3 = (myXe = Clip.MyXe);
				if (num3 > 16000)
				{
					CompressWidth4XToxXHeight4XToxXRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num3 > 1000)
				{
					CompressWidth4XToxXHeight4XToxXRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					CompressWidth4XToxXHeight4XToxXRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			// An enlarging axis goes to DrawImageRGBArray and its Large and Small forms.
			if (num == 0 || num2 == 0)
			{
				int myXe2;
				int num4 = (myXe2 = Clip.MyXe);
				if (num4 > 16000)
				{
					DrawImageRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num4 > 1000)
				{
					DrawImageRGBLarge(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else
				{
					DrawImageRGBSmall(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				return;
			}
			if ((num <= 0 || num > 3) && (uint)(num2 - 1) > 2u)
			{
				int myXe3;
				int num5 = (myXe3 = Clip.MyXe);
				if (num5 > 16000)
				{
					DrawImageRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
				}
				else if (num5 > 1000)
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
				if (num2 == 1)
				{
					switch (num)
					{
					case 1:
					{
						int myXe9;
						int num9 = (myXe9 = Clip.MyXe);
						if (num9 > 16000)
						{
							CompressWidth1XTo2XHeight1XTo2XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num9 > 1000)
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
						int myXe10;
						int num10 = (myXe10 = Clip.MyXe);
						if (num10 > 16000)
						{
							CompressWidth2XTo3XHeight1XTo2XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num10 > 1000)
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
						int myXe11;
						int num11 = (myXe11 = Clip.MyXe);
						if (num11 > 16000)
						{
							CompressWidth3XTo4XHeight1XTo2XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num11 > 1000)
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
						int myXe8;
						int num8 = (myXe8 = Clip.MyXe);
						if (num8 > 16000)
						{
							CompressWidth4XToxXHeight1XTo2XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num8 > 1000)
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
				else if (num2 == 2)
				{
					switch (num)
					{
					case 1:
					{
						int myXe15;
						int num15 = (myXe15 = Clip.MyXe);
						if (num15 > 16000)
						{
							CompressWidth1XTo2XHeight2XTo3XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num15 > 1000)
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
						int myXe16;
						int num16 = (myXe16 = Clip.MyXe);
						if (num16 > 16000)
						{
							CompressWidth2XTo3XHeight2XTo3XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num16 > 1000)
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
						int myXe17;
						int num17 = (myXe17 = Clip.MyXe);
						if (num17 > 16000)
						{
							CompressWidth3XTo4XHeight2XTo3XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num17 > 1000)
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
						int myXe14;
						int num14 = (myXe14 = Clip.MyXe);
						if (num14 > 16000)
						{
							CompressWidth4XToxXHeight2XTo3XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num14 > 1000)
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
				else if (num == 1)
				{
					switch (num2)
					{
					case 3:
					{
						int myXe12;
						int num12 = (myXe12 = Clip.MyXe);
						if (num12 > 16000)
						{
							CompressWidth1XTo2XHeight3XTo4XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num12 > 1000)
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
						int myXe13;
						int num13 = (myXe13 = Clip.MyXe);
						if (num13 > 16000)
						{
							CompressWidth1XTo2XHeight4XToxXRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num13 > 1000)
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
				else if (num == 2)
				{
					switch (num2)
					{
					case 3:
					{
						int myXe9;
						int num9 = (myXe9 = Clip.MyXe);
						if (num9 > 16000)
						{
							CompressWidth2XTo3XHeight3XTo4XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num9 > 1000)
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
						int myXe10;
						int num10 = (myXe10 = Clip.MyXe);
						if (num10 > 16000)
						{
							CompressWidth2XTo3XHeight4XToxXRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
						}
						else if (num10 > 1000)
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
				else if (num == 3 && num2 == 3)
				{
					int myXe2;
					int num3 = (myXe2 = Clip.MyXe);
					if (num3 > 16000)
					{
						CompressWidth3XTo4XHeight3XTo4XRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (num3 > 1000)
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
					int myXe5;
					int num5 = (myXe5 = Clip.MyXe);
					if (num5 > 16000)
					{
						DrawImageRGBArray(Clip, PosX, PosY, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight);
					}
					else if (num5 > 1000)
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
