/*
 * Draws rounded-rectangle outlines, one pixel or several pixels thick, straight into the 32-bit
 * pixel buffer pMem. It also stretches packed 32-bit images into that buffer by nearest-neighbour
 * block copying, and builds ARGB color ramps as uint arrays. Drawing addresses a pixel as row *
 * MyMemWidth + column, and the outline routines clip against the window from MyBeginX/MyBeginY up
 * to, but not including, MyMaxX/MyMaxY. A thick outline is a stack of concentric rings one pixel
 * apart: the outer rings use the two-pixel Double routines and the innermost ring uses the
 * single-pixel routine; each draws four straight edges and then hands the corners to a routine
 * picked by radius size. The ramp builders share the curve (1 - s²/(n-1)²)^Factor and differ in
 * direction and in how many colors they chain.
 */
using System;
using System.Drawing;

namespace EvreRa
{

	public partial class EvreRaControl : ITDMessage, IDisposable
	{
		/// <summary>
		/// Draws the four corner arcs of a two-pixel-wide rounded outline from per-row and
		/// per-column ellipse tables, for radii too large for the Small and Large routines. Callers
		/// have already drawn the straight edges and clamped RoundX and RoundY to at most half of
		/// Width and Height, which keeps every table index below inside the arrays.
		/// </summary>
		private unsafe void DrawRectangleRoundSizeDoubleArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
		{
			int limit;
			// The left corners span columns PosX to PosX + RoundX, clipped here to the horizontal
			// window.
			int startX = PosX;
			int endX = PosX + RoundX;
			limit = MyBeginX;
			if (PosX < limit)
			{
				startX = limit;
			}
			limit = MyMaxX;
			if (endX > limit)
			{
				endX = limit;
			}
			// Vertical clip range shared by all four column passes; maxY is exclusive.
			int minY = PosY;
			int maxY = Height + PosY;
			limit = MyBeginY;
			if (PosY < limit)
			{
				minY = limit;
			}
			limit = MyMaxY;
			if (maxY > limit)
			{
				maxY = limit;
			}
			uint* memory = pMem;
			// MyMemWidth is pixels per buffer row, so a pixel's byte offset is (row * memWidth +
			// column) * 4.
			long memWidth = MyMemWidth;
			// The row tables are sized Height and the column tables Width, but EllipseArray fills
			// them for a full ellipse of diameter 2*RoundX by 2*RoundY, which fits because of the
			// callers' clamping.
			int[] rowLeft = new int[Height];
			int[] rowRight = new int[Height];
			int[] columnTop = new int[Width];
			int[] columnBottom = new int[Width];
			EllipseArray(RoundX * 2, RoundY * 2, rowLeft, columnTop, rowRight, columnBottom);
			// The bottom arc values are relative to the ellipse's own top, so they are shifted
			// down to make the ellipse's bottom edge meet the rectangle's bottom edge. For
			// example, PosY = 10, Height = 50, RoundY = 20 gives bottomBase = 20, and an ellipse
			// bottom value of 39 lands on row 59, the last row of the rectangle.
			int bottomBase = PosY - RoundY * 2 + Height;
			// Left-corner column pass: one column per step, writing the top arc and the bottom arc
			// of that column wherever they fall inside the vertical clip.
			if (startX < endX)
			{
				int offsetX = startX << 2;
				int column = startX - PosX;
				int count = endX - startX;
				do
				{
					int top = columnTop[column] + PosY;
					int bottom = columnBottom[column] + bottomBase;
					if (top >= minY && top < maxY)
					{
						*(uint*)((byte*)memory + (int)(top * memWidth * 4L) + offsetX) = Color;
					}
					if (bottom >= minY && bottom < maxY)
					{
						*(uint*)((byte*)memory + (int)(bottom * memWidth * 4L) + offsetX) = Color;
					}
					// The second write one row inward is what makes this outline two pixels wide
					// at every corner column.
					top++;
					bottom--;
					if (top >= minY && top < maxY)
					{
						*(uint*)((byte*)memory + (int)(top * memWidth * 4L) + offsetX) = Color;
					}
					if (bottom >= minY && bottom < maxY)
					{
						*(uint*)((byte*)memory + (int)(bottom * memWidth * 4L) + offsetX) = Color;
					}
					column++;
					offsetX += 4;
					count--;
				}
				while (count > 0);
			}
			// The right corners span the last RoundX columns of the rectangle.
			int rightStart = PosX - RoundX + Width;
			int rightEnd = Width + PosX;
			// rightBase is the screen column that matches ellipse column 0 for the right half, so
			// the right pass reads the ellipse tables from index RoundX onward. For example, PosX
			// = 0, Width = 100, RoundX = 20 gives rightStart = 80, rightBase = 60 and a first
			// column index of 20.
			int rightBase = rightStart - RoundX;
			limit = MyBeginX;
			if (rightStart < limit)
			{
				rightStart = limit;
			}
			limit = MyMaxX;
			if (rightEnd > limit)
			{
				rightEnd = limit;
			}
			if (rightStart < rightEnd)
			{
				int offsetX = rightStart << 2;
				int column = rightStart - rightBase;
				int count = rightEnd - rightStart;
				do
				{
					int top = columnTop[column] + PosY;
					int bottom = columnBottom[column] + bottomBase;
					if (top >= minY && top < maxY)
					{
						*(uint*)((byte*)memory + (int)(top * memWidth * 4L) + offsetX) = Color;
					}
					if (bottom >= minY && bottom < maxY)
					{
						*(uint*)((byte*)memory + (int)(bottom * memWidth * 4L) + offsetX) = Color;
					}
					top++;
					bottom--;
					if (top >= minY && top < maxY)
					{
						*(uint*)((byte*)memory + (int)(top * memWidth * 4L) + offsetX) = Color;
					}
					if (bottom >= minY && bottom < maxY)
					{
						*(uint*)((byte*)memory + (int)(bottom * memWidth * 4L) + offsetX) = Color;
					}
					column++;
					offsetX += 4;
					count--;
				}
				while (count > 0);
			}
			// The row passes below fill the steep parts of the arcs, where one pixel per column
			// leaves vertical gaps; they clip against the full rectangle width.
			int clipLeft = PosX;
			int clipRight = Width + PosX;
			limit = MyBeginX;
			if (PosX < limit)
			{
				clipLeft = limit;
			}
			limit = MyMaxX;
			if (clipRight > limit)
			{
				clipRight = limit;
			}
			// Top corner rows run from PosY to PosY + RoundY, clipped vertically; row is the
			// matching ellipse row.
			int y = PosY;
			int topEnd = PosY + RoundY;
			limit = MyBeginY;
			if (PosY < limit)
			{
				y = limit;
			}
			limit = MyMaxY;
			if (topEnd > limit)
			{
				topEnd = limit;
			}
			// Right-side row positions come from the ellipse's right half and are moved right by
			// innerWidth to reach the rectangle's right edge.
			int innerWidth = Width - RoundX * 2;
			if (y < topEnd)
			{
				int row = y - PosY;
				do
				{
					int left = rowLeft[row] + PosX;
					int right = rowRight[row] + PosX;
					// Bottom-arc row of the right point's ellipse column, read before the shift so
					// the index stays inside the ellipse tables.
					int bottomY = columnBottom[right - PosX] + bottomBase;
					right = innerWidth + right;
					// A row is skipped when it coincides with the top arc at the left point's
					// column or the bottom arc at the right point's column, since the column
					// passes have already written that pixel.
					if (y != columnTop[left - PosX] + PosY && y != bottomY)
					{
						if (left >= clipLeft && left < clipRight)
						{
							*(uint*)((byte*)memory + (int)(y * memWidth * 4L) + left * 4) = Color;
						}
						// The left != right test avoids writing the same pixel twice when both
						// ends of a row fall on one column.
						if (left != right && right >= clipLeft && right < clipRight)
						{
							*(uint*)((byte*)memory + (int)(y * memWidth * 4L) + right * 4) = Color;
						}
					}
					y++;
					row++;
				}
				while (y < topEnd);
			}
			// Bottom corner rows are the last RoundY rows of the rectangle. bottomRowBase maps
			// them to ellipse rows RoundY through 2*RoundY - 1, the lower half of the tables.
			int bottomStart = PosY - RoundY + Height;
			int bottomEnd = Height + PosY;
			int bottomRowBase = bottomStart - RoundY;
			limit = MyBeginY;
			if (bottomStart < limit)
			{
				bottomStart = limit;
			}
			limit = MyMaxY;
			if (bottomEnd > limit)
			{
				bottomEnd = limit;
			}
			y = bottomStart;
			if (bottomStart < bottomEnd)
			{
				int row = bottomStart - bottomRowBase;
				do
				{
					int left = rowLeft[row] + PosX;
					int right = rowRight[row] + PosX;
					int bottomY = columnBottom[right - PosX] + bottomBase;
					right = innerWidth + right;
					if (y != columnTop[left - PosX] + PosY && y != bottomY)
					{
						if (left >= clipLeft && left < clipRight)
						{
							*(uint*)((byte*)memory + (int)(y * memWidth * 4L) + left * 4) = Color;
						}
						if (left != right && right >= clipLeft && right < clipRight)
						{
							*(uint*)((byte*)memory + (int)(y * memWidth * 4L) + right * 4) = Color;
						}
					}
					y++;
					row++;
				}
				while (y < bottomEnd);
			}
		}

		/// <summary>
		/// Draws a rounded outline Size pixels thick as concentric rings, each one pixel further
		/// inside the previous one. A Size of 1 or less draws a single one-pixel outline.
		/// </summary>
		protected void DrawRectangleRoundSize(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, int Size, uint Color)
		{
			if (Size <= 1)
			{
				DrawRectangleRoundSize(PosX, PosY, Width, Height, RoundX, RoundY, Color);
				return;
			}
			// After the decrement, Size is the number of two-pixel rings. For example, Size = 3
			// draws Double rings at insets 0 and 1 and a single ring at inset 2, so the outline
			// covers insets 0 to 2.
			Size--;
			if (0 < Size)
			{
				int x = PosX;
				int width = Width;
				int heightDifference = Height - Width;
				int offsetY = PosY - PosX;
				int count = Size;
				do
				{
					// Ring i sits at PosX + i, PosY + i with width Width - 2i. heightDifference +
					// width equals Height - 2i, and offsetY + x equals PosY + i, so both
					// dimensions shrink together.
					DrawRectangleRoundSizeDouble(x, offsetY + x, width, heightDifference + width, RoundX, RoundY, Color);
					width -= 2;
					x++;
					count--;
				}
				while (count > 0);
			}
			// The innermost ring is one pixel wide and uses the same radii as the outer rings;
			// they are not reduced per inset.
			DrawRectangleRoundSize(PosX + Size, PosY + Size, Width - Size * 2, Height - Size * 2, RoundX, RoundY, Color);
		}

		/// <summary>
		/// Draws a one-pixel rounded outline. Rectangles that are empty or lie wholly outside the
		/// clip window are ignored.
		/// </summary>
		private void DrawRectangleRoundSize(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
		{
			if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
			{
				// Radii of 2 or less in either direction give a plain rectangle instead of rounded
				// corners.
				if (RoundX > 2 && RoundY > 2)
				{
					// A radius larger than half the side is clamped. For example, Width = 30 with
					// RoundX = 20 gives RoundX = 15, so the corners meet and the top edge line has
					// length 0.
					if (RoundX << 1 > Width)
					{
						RoundX = Width / 2;
					}
					if (RoundY << 1 > Height)
					{
						RoundY = Height / 2;
					}
					// Clamping can make a radius 0 (for example Width = 1 gives RoundX = 0), and
					// that case also falls back to a plain rectangle.
					if (RoundX > 0 && RoundY > 0)
					{
						int diameterX = RoundX * 2;
						int diameterY = RoundY * 2;
						int lineWidth = Width - diameterX;
						// The straight edges run between the corners: the horizontal ones skip
						// RoundX pixels at each end and the vertical ones skip RoundY.
						DrawLineXIntern(RoundX + PosX, PosY, lineWidth, Color);
						DrawLineXIntern(RoundX + PosX, Height + PosY - 1, lineWidth, Color);
						int lineHeight = Height - diameterY;
						DrawLineYIntern(PosX, RoundY + PosY, lineHeight, Color);
						DrawLineYIntern(Width + PosX - 1, RoundY + PosY, lineHeight, Color);
						// The corner routine is chosen by diameter: up to 1000 in the vertical
						// diameter uses the Small routine, up to 16000 in both uses the Large
						// routine, and anything larger uses the table-based Array routine.
						if (RoundY * 2 <= 16000 && RoundX * 2 <= 16000)
						{
							if (RoundY * 2 <= 1000)
							{
								DrawRectangleRoundSmall(PosX, PosY, Width, Height, RoundX, RoundY, Color);
							}
							else
							{
								DrawRectangleRoundLarge(PosX, PosY, Width, Height, RoundX, RoundY, Color);
							}
						}
						else
						{
							DrawRectangleRoundArray(PosX, PosY, Width, Height, RoundX, RoundY, Color);
						}
					}
					else
					{
						DrawRectangle(PosX, PosY, Width, Height, Color);
					}
				}
				else
				{
					DrawRectangle(PosX, PosY, Width, Height, Color);
				}
			}
		}

		/// <summary>
		/// Draws one two-pixel-wide rounded ring for the thick outline. Unlike the single-pixel
		/// routine it rounds any positive radius, draws its edges with DrawLineX/DrawLineY, and
		/// uses the Small routine only when both diameters are at most 1000.
		/// </summary>
		private void DrawRectangleRoundSizeDouble(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
		{
			if (Width >= 1 && Height >= 1 && PosX < MyMaxX && Width + PosX > MyBeginX && PosY < MyMaxY && Height + PosY > MyBeginY)
			{
				if (RoundX << 1 > Width)
				{
					RoundX = Width / 2;
				}
				if (RoundY << 1 > Height)
				{
					RoundY = Height / 2;
				}
				if (RoundX > 0 && RoundY > 0)
				{
					int lineWidth = Width - RoundX * 2;
					DrawLineX(RoundX + PosX, PosY, lineWidth, Color);
					DrawLineX(RoundX + PosX, Height + PosY - 1, lineWidth, Color);
					int lineHeight = Height - RoundY * 2;
					DrawLineY(PosX, RoundY + PosY, lineHeight, Color);
					DrawLineY(Width + PosX - 1, RoundY + PosY, lineHeight, Color);
					if (RoundY * 2 <= 16000 && RoundX * 2 <= 16000)
					{
						if (RoundY * 2 <= 1000 && RoundX * 2 <= 1000)
						{
							DrawRectangleRoundSizeDoubleSmall(PosX, PosY, Width, Height, RoundX, RoundY, Color);
						}
						else
						{
							DrawRectangleRoundSizeDoubleLarge(PosX, PosY, Width, Height, RoundX, RoundY, Color);
						}
					}
					else
					{
						DrawRectangleRoundSizeDoubleArray(PosX, PosY, Width, Height, RoundX, RoundY, Color);
					}
				}
				else
				{
					DrawRectangle(PosX, PosY, Width, Height, Color);
				}
			}
		}

		/// <summary>
		/// Scales a tightly packed source image up or down to fill the whole MyWidth by MyHeight
		/// area from the buffer origin. Each source pixel becomes a solid block whose width and
		/// height come from precomputed tables, and pixel values are stored unchanged.
		/// </summary>
		private unsafe void StretchWidthHeight32BitAlpha(uint* pImage, uint ImageWidth, uint ImageHeight)
		{
			uint* memory = pMem;
			uint memWidth = (uint)MyMemWidth;
			uint targetWidth = (uint)MyWidth;
			uint targetHeight = (uint)MyHeight;
			uint targetY = 0u;
			// One block width per source column and one block height per source row.
			uint[] columnWidths = new uint[(int)ImageWidth];
			uint[] rowHeights = new uint[(int)ImageHeight];
			uint x = 0u;
			if (0u < ImageWidth)
			{
				ulong total = targetWidth;
				ulong parts = ImageWidth;
				do
				{
					// floor((x+1)*T/N) - floor(x*T/N) spreads T target pixels over N sources so
					// the blocks add up to exactly T. For example, T = 10 and N = 4 gives 2, 3, 2,
					// 3. When T < N some blocks are 0 wide and those source pixels are dropped.
					columnWidths[(int)x] = (uint)((x + 1u) * total / parts - x * total / parts);
					x++;
				}
				while (x < ImageWidth);
			}
			uint y = 0u;
			if (0u < ImageHeight)
			{
				ulong total = targetHeight;
				ulong parts = ImageHeight;
				do
				{
					rowHeights[(int)y] = (uint)((y + 1u) * total / parts - y * total / parts);
					y++;
				}
				while (y < ImageHeight);
			}
			y = 0u;
			if (0u < ImageHeight)
			{
				// Source rows have no padding: one row is ImageWidth * 4 bytes.
				int imageStride = (int)ImageWidth * 4;
				do
				{
					uint rowHeight = rowHeights[(int)y];
					uint targetX = 0u;
					x = 0u;
					if (0u < ImageWidth)
					{
						int rowOffset = (int)(targetY * memWidth);
						do
						{
							uint columnWidth = columnWidths[(int)x];
							uint pixel = pImage[x];
							// Top-left corner of this source pixel's block, at the running targetX
							// and targetY.
							uint* target = (uint*)((byte*)memory + (rowOffset + (int)targetX) * 4);
							if (0u < rowHeight)
							{
								uint lineBytes = memWidth * 4u;
								uint* line = target;
								uint lines = rowHeight;
								do
								{
									if (0u < columnWidth)
									{
										uint* destination = line;
										uint count = columnWidth;
										do
										{
											*destination = pixel;
											destination++;
											count--;
										}
										while (count > 0u);
									}
									// Move down one buffer row, which is memWidth pixels rather
									// than the block width.
									line = (uint*)((byte*)line + (int)lineBytes);
									lines--;
								}
								while (lines > 0u);
							}
							targetX = columnWidth + targetX;
							x++;
						}
						while (x < ImageWidth);
					}
					targetY = rowHeight + targetY;
					// Advance to the next source row; targetY has already moved by this row's
					// block height.
					pImage = (uint*)((byte*)pImage + imageStride);
					y++;
				}
				while (y < ImageHeight);
			}
		}

		/// <summary>
		/// Same nearest-neighbour block stretch as StretchWidthHeight32BitAlpha, filling the
		/// MyWidth by MyHeight area from a packed source image.
		/// </summary>
		private unsafe void StretchWidthHeight32Bit(uint* pImage, uint ImageWidth, uint ImageHeight)
		{
			uint* memory = pMem;
			uint memWidth = (uint)MyMemWidth;
			uint targetWidth = (uint)MyWidth;
			uint targetHeight = (uint)MyHeight;
			uint targetY = 0u;
			uint[] columnWidths = new uint[(int)ImageWidth];
			uint[] rowHeights = new uint[(int)ImageHeight];
			uint x = 0u;
			if (0u < ImageWidth)
			{
				ulong total = targetWidth;
				ulong parts = ImageWidth;
				do
				{
					columnWidths[(int)x] = (uint)((x + 1u) * total / parts - x * total / parts);
					x++;
				}
				while (x < ImageWidth);
			}
			uint y = 0u;
			if (0u < ImageHeight)
			{
				ulong total = targetHeight;
				ulong parts = ImageHeight;
				do
				{
					rowHeights[(int)y] = (uint)((y + 1u) * total / parts - y * total / parts);
					y++;
				}
				while (y < ImageHeight);
			}
			y = 0u;
			if (0u < ImageHeight)
			{
				int imageStride = (int)ImageWidth * 4;
				do
				{
					uint rowHeight = rowHeights[(int)y];
					uint targetX = 0u;
					x = 0u;
					if (0u < ImageWidth)
					{
						int rowOffset = (int)(targetY * memWidth);
						do
						{
							uint columnWidth = columnWidths[(int)x];
							uint pixel = pImage[x];
							uint* target = (uint*)((byte*)memory + (rowOffset + (int)targetX) * 4);
							if (0u < rowHeight)
							{
								uint lineBytes = memWidth * 4u;
								uint* line = target;
								uint lines = rowHeight;
								do
								{
									if (0u < columnWidth)
									{
										uint* destination = line;
										uint count = columnWidth;
										do
										{
											*destination = pixel;
											destination++;
											count--;
										}
										while (count > 0u);
									}
									line = (uint*)((byte*)line + (int)lineBytes);
									lines--;
								}
								while (lines > 0u);
							}
							targetX = columnWidth + targetX;
							x++;
						}
						while (x < ImageWidth);
					}
					targetY = rowHeight + targetY;
					pImage = (uint*)((byte*)pImage + imageStride);
					y++;
				}
				while (y < ImageHeight);
			}
		}

		/// <summary>
		/// Fills a Width by Height window at PosX, PosY with part of the source image as if it were
		/// scaled to NewWidth by NewHeight. RefX and RefY give the window's position inside that
		/// scaled image. There is no clipping here, so the window and the resulting source indices
		/// must already lie inside both buffers.
		/// </summary>
		private unsafe void StretchWidthHeight(int PosX, int PosY, int Width, int Height, uint* pImage, int ImageWidth, int ImageHeight, int NewWidth, int NewHeight, int RefX, int RefY)
		{
			int memWidth = MyMemWidth;
			uint* start = (uint*)((byte*)pMem + (memWidth * PosY + PosX) * 4);
			if (0 < Height)
			{
				// Source coordinates use integer accumulators: source x = (RefX + x) * ImageWidth
				// / NewWidth, floored. For example, ImageWidth = 100, NewWidth = 200, RefX = 10
				// reads source columns 5, 5, 6, 6 and so on.
				int sourceY = ImageHeight * RefY;
				int lineBytes = memWidth * 4;
				uint* line = start;
				int rows = Height;
				do
				{
					uint* sourceLine = (uint*)((byte*)pImage + sourceY / NewHeight * ImageWidth * 4);
					int x = 0;
					if (0 < Width)
					{
						int sourceX = ImageWidth * RefX;
						do
						{
							line[x] = sourceLine[sourceX / NewWidth];
							x++;
							sourceX = ImageWidth + sourceX;
						}
						while (x < Width);
					}
					sourceY = ImageHeight + sourceY;
					line = (uint*)((byte*)line + lineBytes);
					rows--;
				}
				while (rows > 0);
			}
		}

		/// <summary>
		/// Returns a new array holding a linear ramp from Begin to End, or an empty array when
		/// Count is below 1.
		/// </summary>
		protected uint[] CreateLiniearColor(int Count, Color Begin, Color End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] array = new uint[Count];
			CreateLiniearColor(array, 0, Count, Begin, End);
			return array;
		}

		/// <summary>
		/// Writes a linear ARGB ramp of Count entries into ColorArray starting at Index. Nothing
		/// happens for a null or empty array, and a one-element array always gets Begin at slot 0,
		/// whatever Index and Count are.
		/// </summary>
		protected void CreateLiniearColor(uint[] ColorArray, int Index, int Count, Color Begin, Color End)
		{
			if (ColorArray != null)
			{
				int length = ColorArray.Length;
				if (length != 0)
				{
					if (length == 1)
					{
						ColorArray[0] = (uint)Begin.ToArgb();
						return;
					}
					int beginA = Begin.A;
					double deltaA = End.A - beginA;
					int beginR = Begin.R;
					double deltaR = End.R - beginR;
					int beginG = Begin.G;
					double deltaG = End.G - beginG;
					int beginB = Begin.B;
					double deltaB = End.B - beginB;
					// The factor runs from 0 to 1 over position / (Count - 1). The last entry is
					// pinned to 1.0 so it is exactly End, which also means Count = 1 writes End
					// and not Begin.
					int position = 0;
					if (0 < Count)
					{
						int last = Count - 1;
						do
						{
							double factor;
							if (position == last)
							{
								factor = 1.0;
							}
							else
							{
								factor = (double)position / (double)last;
							}
							// Convert.ToInt32 rounds to nearest, with ties to even. For example, R
							// from 0 to 255 with Count = 3 gives 0, 128, 255.
							Color color = Color.FromArgb(Convert.ToInt32((double)(uint)Begin.A + factor * deltaA), Convert.ToInt32((double)(uint)Begin.R + factor * deltaR), Convert.ToInt32((double)(uint)Begin.G + factor * deltaG), Convert.ToInt32((double)(uint)Begin.B + factor * deltaB));
							ColorArray[position + Index] = (uint)color.ToArgb();
							position++;
						}
						while (position < Count);
					}
				}
			}
		}

		/// <summary>
		/// Builds a three-color ramp Begin to Middle to End along one shared curve f(s) = (1 -
		/// s²/(Count-1)²)^Factor. FactorBegin sets the fraction of entries that belong to the
		/// Begin-to-Middle part.
		/// </summary>
		protected uint[] CreateSinusColor(int Count, double Factor, double FactorBegin, Color Begin, Color Middle, Color End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] array = new uint[Count];
			// Fewer than four entries just take Begin, Middle and End in order.
			if (Count < 4)
			{
				array[0] = (uint)Begin.ToArgb();
				if (Count > 1)
				{
					array[1] = (uint)Middle.ToArgb();
				}
				if (Count > 2)
				{
					array[2] = (uint)End.ToArgb();
				}
				return array;
			}
			if (FactorBegin < 0.0)
			{
				FactorBegin = 0.0;
			}
			else if (FactorBegin > 1.0)
			{
				FactorBegin = 1.0;
			}
			// For example, Count = 10 with FactorBegin = 0.25 gives 2.5, which rounds to 2 entries
			// for the first part and 8 for the second.
			int beginCount = Convert.ToInt32((double)Count * FactorBegin);
			int endCount = Count - beginCount;
			int position = 0;
			double square = (Count - 1) * (Count - 1);
			// A first part of 0 to 2 entries is written as fixed colors, and position then skips
			// past it.
			if (beginCount < 3)
			{
				if (beginCount > 0)
				{
					array[0] = (uint)Begin.ToArgb();
				}
				if (beginCount == 2)
				{
					array[1] = (uint)Middle.ToArgb();
				}
				position = beginCount;
			}
			else
			{
				// The first part walks s from Count-1 down to endCount. Dividing by f(endCount)
				// makes its last entry exactly Middle, while its first entry, where f is 0, is
				// Begin.
				double scale = 1.0 / Math.Pow(1.0 - (double)(endCount * endCount) / square, Factor);
				int beginA = Begin.A;
				double toMiddleA = Middle.A - beginA;
				int beginR = Begin.R;
				double toMiddleR = Middle.R - beginR;
				int beginG = Begin.G;
				double toMiddleG = Middle.G - beginG;
				int beginB = Begin.B;
				double toMiddleB = Middle.B - beginB;
				int sourceStep = Count - 1;
				if (sourceStep >= endCount)
				{
					do
					{
						double factor = Math.Pow(1.0 - (double)(sourceStep * sourceStep) / square, Factor) * scale;
						Color color = Color.FromArgb(Convert.ToInt32((double)(uint)Begin.A + factor * toMiddleA), Convert.ToInt32((double)(uint)Begin.R + factor * toMiddleR), Convert.ToInt32((double)(uint)Begin.G + factor * toMiddleG), Convert.ToInt32((double)(uint)Begin.B + factor * toMiddleB));
						array[position] = (uint)color.ToArgb();
						sourceStep--;
						position++;
					}
					while (sourceStep >= endCount);
				}
			}
			// A second part of 1 or 2 entries is fixed: End goes in the last slot and, for two
			// entries, Middle in the first.
			if (endCount < 3)
			{
				if (endCount > 0)
				{
					array[position + endCount - 1] = (uint)End.ToArgb();
				}
				if (endCount == 2)
				{
					array[position] = (uint)Middle.ToArgb();
				}
				return array;
			}
			// The second part continues the same curve for s from endCount-1 down to 0, rescaled
			// so it starts at Middle (factor 0) and ends at End (f(0) = 1). Middle therefore
			// appears at the end of the first part and again at the start of the second.
			int first = endCount - 1;
			double baseValue = Math.Pow(1.0 - (double)(first * first) / square, Factor);
			int middleA = Middle.A;
			double toEndA = End.A - middleA;
			int middleR = Middle.R;
			double toEndR = End.R - middleR;
			int middleG = Middle.G;
			double toEndG = End.G - middleG;
			int middleB = Middle.B;
			double toEndB = End.B - middleB;
			int targetStep = first;
			if (targetStep >= 0)
			{
				double range = 1.0 - baseValue;
				do
				{
					double factor = (Math.Pow(1.0 - (double)(targetStep * targetStep) / square, Factor) - baseValue) / range;
					Color color = Color.FromArgb(Convert.ToInt32((double)(uint)Middle.A + factor * toEndA), Convert.ToInt32((double)(uint)Middle.R + factor * toEndR), Convert.ToInt32((double)(uint)Middle.G + factor * toEndG), Convert.ToInt32((double)(uint)Middle.B + factor * toEndB));
					array[position] = (uint)color.ToArgb();
					targetStep--;
					position++;
				}
				while (targetStep >= 0);
			}
			return array;
		}

		/// <summary>
		/// Returns a two-color ramp that changes quickly just after Begin and flattens out toward
		/// End. Entry i gets Begin + f(last - i) * (End - Begin).
		/// </summary>
		protected uint[] CreateSinusColor(int Count, double Factor, Color Begin, Color End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] array = new uint[Count];
			if (Count == 1)
			{
				array[0] = (uint)Begin.ToArgb();
				return array;
			}
			int beginA = Begin.A;
			double deltaA = End.A - beginA;
			int beginR = Begin.R;
			double deltaR = End.R - beginR;
			int beginG = Begin.G;
			double deltaG = End.G - beginG;
			int beginB = Begin.B;
			double deltaB = End.B - beginB;
			int last = Count - 1;
			double square = last * last;
			int step = 0;
			if (0 < Count)
			{
				// The loop fills the array from the back, so step 0 (factor 1) lands on the last
				// slot as End. For example, Count = 3 with Factor = 1 gives Begin, Begin + 0.75 *
				// delta, End.
				int position = last;
				do
				{
					double factor = Math.Pow(1.0 - (double)(step * step) / square, Factor);
					Color color = Color.FromArgb(Convert.ToInt32((double)(uint)Begin.A + factor * deltaA), Convert.ToInt32((double)(uint)Begin.R + factor * deltaR), Convert.ToInt32((double)(uint)Begin.G + factor * deltaG), Convert.ToInt32((double)(uint)Begin.B + factor * deltaB));
					array[position] = (uint)color.ToArgb();
					step++;
					position--;
				}
				while (step < Count);
			}
			return array;
		}

		/// <summary>
		/// Writes the three-color Begin to Middle to End ramp of CreateSinusColor(Count, Factor,
		/// FactorBegin, ...) into ColorArray[Index .. Index+Count-1], using Index as the write
		/// cursor.
		/// </summary>
		protected void CreateSinusColor(uint[] ColorArray, int Index, int Count, double Factor, double FactorBegin, Color Begin, Color Middle, Color End)
		{
			// Does nothing unless the whole target range lies inside the array.
			if (ColorArray != null && Index >= 0 && Count >= 1 && ColorArray.Length >= Index + Count)
			{
				if (Count < 4)
				{
					ColorArray[Index] = (uint)Begin.ToArgb();
					if (Count > 1)
					{
						ColorArray[Index + 1] = (uint)Middle.ToArgb();
					}
					if (Count > 2)
					{
						ColorArray[Index + 2] = (uint)End.ToArgb();
					}
				}
				else
				{
					if (FactorBegin < 0.0)
					{
						FactorBegin = 0.0;
					}
					else if (FactorBegin > 1.0)
					{
						FactorBegin = 1.0;
					}
					int beginCount = Convert.ToInt32((double)Count * FactorBegin);
					int endCount = Count - beginCount;
					double square = (Count - 1) * (Count - 1);
					if (beginCount < 3)
					{
						if (beginCount > 0)
						{
							ColorArray[Index] = (uint)Begin.ToArgb();
						}
						if (beginCount == 2)
						{
							ColorArray[Index + 1] = (uint)Middle.ToArgb();
						}
						// Index moves past the fixed first-part entries so the second part starts
						// right after them.
						Index = beginCount + Index;
					}
					else
					{
						double scale = 1.0 / Math.Pow(1.0 - (double)(endCount * endCount) / square, Factor);
						int beginA = Begin.A;
						double toMiddleA = Middle.A - beginA;
						int beginR = Begin.R;
						double toMiddleR = Middle.R - beginR;
						int beginG = Begin.G;
						double toMiddleG = Middle.G - beginG;
						int beginB = Begin.B;
						double toMiddleB = Middle.B - beginB;
						int sourceStep = Count - 1;
						if (sourceStep >= endCount)
						{
							do
							{
								double factor = Math.Pow(1.0 - (double)(sourceStep * sourceStep) / square, Factor) * scale;
								Color color = Color.FromArgb(Convert.ToInt32((double)(uint)Begin.A + factor * toMiddleA), Convert.ToInt32((double)(uint)Begin.R + factor * toMiddleR), Convert.ToInt32((double)(uint)Begin.G + factor * toMiddleG), Convert.ToInt32((double)(uint)Begin.B + factor * toMiddleB));
								ColorArray[Index] = (uint)color.ToArgb();
								sourceStep--;
								Index++;
							}
							while (sourceStep >= endCount);
						}
					}
					if (endCount < 3)
					{
						if (endCount > 0)
						{
							ColorArray[Index + endCount - 1] = (uint)End.ToArgb();
						}
						if (endCount == 2)
						{
							ColorArray[Index] = (uint)Middle.ToArgb();
						}
					}
					else
					{
						int first = endCount - 1;
						double baseValue = Math.Pow(1.0 - (double)(first * first) / square, Factor);
						int middleA = Middle.A;
						double toEndA = End.A - middleA;
						int middleR = Middle.R;
						double toEndR = End.R - middleR;
						int middleG = Middle.G;
						double toEndG = End.G - middleG;
						int middleB = Middle.B;
						double toEndB = End.B - middleB;
						int targetStep = first;
						if (targetStep >= 0)
						{
							double range = 1.0 - baseValue;
							do
							{
								double factor = (Math.Pow(1.0 - (double)(targetStep * targetStep) / square, Factor) - baseValue) / range;
								Color color = Color.FromArgb(Convert.ToInt32((double)(uint)Middle.A + factor * toEndA), Convert.ToInt32((double)(uint)Middle.R + factor * toEndR), Convert.ToInt32((double)(uint)Middle.G + factor * toEndG), Convert.ToInt32((double)(uint)Middle.B + factor * toEndB));
								ColorArray[Index] = (uint)color.ToArgb();
								targetStep--;
								Index++;
							}
							while (targetStep >= 0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the two-color ramp of CreateSinusColor(Count, Factor, Begin, End) into ColorArray
		/// from Index + Count - 1 back to Index. A null or empty array is left alone, and a
		/// one-element array gets Begin at slot 0.
		/// </summary>
		protected void CreateSinusColor(uint[] ColorArray, int Index, int Count, double Factor, Color Begin, Color End)
		{
			if (ColorArray != null)
			{
				int length = ColorArray.Length;
				if (length != 0)
				{
					if (length == 1)
					{
						ColorArray[0] = (uint)Begin.ToArgb();
						return;
					}
					int beginA = Begin.A;
					double deltaA = End.A - beginA;
					int beginR = Begin.R;
					double deltaR = End.R - beginR;
					int beginG = Begin.G;
					double deltaG = End.G - beginG;
					int beginB = Begin.B;
					double deltaB = End.B - beginB;
					// Count = 1 would make the curve's denominator 0, so that single entry is
					// written as Begin directly.
					if (Count == 1)
					{
						ColorArray[Index] = (uint)Begin.ToArgb();
						return;
					}
					double square = (Count - 1) * (Count - 1);
					int step = 0;
					if (0 < Count)
					{
						int position = Count + Index - 1;
						do
						{
							double factor = Math.Pow(1.0 - (double)(step * step) / square, Factor);
							Color color = Color.FromArgb(Convert.ToInt32((double)(uint)Begin.A + factor * deltaA), Convert.ToInt32((double)(uint)Begin.R + factor * deltaR), Convert.ToInt32((double)(uint)Begin.G + factor * deltaG), Convert.ToInt32((double)(uint)Begin.B + factor * deltaB));
							ColorArray[position] = (uint)color.ToArgb();
							step++;
							position--;
						}
						while (step < Count);
					}
				}
			}
		}

		/// <summary>
		/// Returns the mirror ramp of CreateSinusColor: entry i is End - f(i) * (End - Begin), so
		/// it starts at Begin, changes slowly at first and steeply near End.
		/// </summary>
		protected uint[] CreateCosinusColor(int Count, double Factor, Color Begin, Color End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] array = new uint[Count];
			if (Count == 1)
			{
				array[0] = (uint)Begin.ToArgb();
				return array;
			}
			int beginA = Begin.A;
			double deltaA = End.A - beginA;
			int beginR = Begin.R;
			double deltaR = End.R - beginR;
			int beginG = Begin.G;
			double deltaG = End.G - beginG;
			int beginB = Begin.B;
			double deltaB = End.B - beginB;
			double square = (Count - 1) * (Count - 1);
			int position = 0;
			if (0 < Count)
			{
				do
				{
					// For example, Count = 3 with Factor = 1 gives factors 1, 0.75, 0, which
					// produce Begin, Begin + 0.25 * delta, End.
					double factor = Math.Pow(1.0 - (double)(position * position) / square, Factor);
					Color color = Color.FromArgb(Convert.ToInt32((double)(uint)End.A - factor * deltaA), Convert.ToInt32((double)(uint)End.R - factor * deltaR), Convert.ToInt32((double)(uint)End.G - factor * deltaG), Convert.ToInt32((double)(uint)End.B - factor * deltaB));
					array[position] = (uint)color.ToArgb();
					position++;
				}
				while (position < Count);
			}
			return array;
		}

		/// <summary>
		/// Writes the CreateCosinusColor ramp into ColorArray starting at Index. A null or empty
		/// array is left alone, and a one-element array gets Begin at slot 0.
		/// </summary>
		protected void CreateCosinusColor(uint[] ColorArray, int Index, int Count, double Factor, Color Begin, Color End)
		{
			if (ColorArray != null)
			{
				int length = ColorArray.Length;
				if (length != 0)
				{
					if (length == 1)
					{
						ColorArray[0] = (uint)Begin.ToArgb();
						return;
					}
					int beginA = Begin.A;
					double deltaA = End.A - beginA;
					int beginR = Begin.R;
					double deltaR = End.R - beginR;
					int beginG = Begin.G;
					double deltaG = End.G - beginG;
					int beginB = Begin.B;
					double deltaB = End.B - beginB;
					double square = (Count - 1) * (Count - 1);
					int position = 0;
					if (0 < Count)
					{
						do
						{
							// Position 0 is pinned to factor 1 (Begin), because with Count = 1 the
							// denominator is 0 and the curve would give NaN.
							double factor = (position == 0) ? 1.0 : Math.Pow(1.0 - (double)(position * position) / square, Factor);
							Color color = Color.FromArgb(Convert.ToInt32((double)(uint)End.A - factor * deltaA), Convert.ToInt32((double)(uint)End.R - factor * deltaR), Convert.ToInt32((double)(uint)End.G - factor * deltaG), Convert.ToInt32((double)(uint)End.B - factor * deltaB));
							ColorArray[position + Index] = (uint)color.ToArgb();
							position++;
						}
						while (position < Count);
					}
				}
			}
		}

		/// <summary>
		/// Builds a ramp that goes Begin to Between to Middle over the first half and Middle to End
		/// over the rest.
		/// </summary>
		protected uint[] CreateRoundColor(int Count, double Factor, double FactorBetween, Color Begin, Color Between, Color Middle, Color End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] array = new uint[Count];
			// Short ramps use fixed colors: 1 gives Middle; 2 gives Middle, End; 3 gives Begin,
			// Middle, End; 4 gives Begin, Between, Middle, End.
			if (Count < 5)
			{
				if (Count == 1)
				{
					array[0] = (uint)Middle.ToArgb();
					return array;
				}
				if (Count == 2)
				{
					array[0] = (uint)Middle.ToArgb();
					array[1] = (uint)End.ToArgb();
					return array;
				}
				if (Count == 3)
				{
					array[0] = (uint)Begin.ToArgb();
					array[1] = (uint)Middle.ToArgb();
					array[2] = (uint)End.ToArgb();
					return array;
				}
				array[0] = (uint)Begin.ToArgb();
				array[1] = (uint)Between.ToArgb();
				array[2] = (uint)Middle.ToArgb();
				array[3] = (uint)End.ToArgb();
				return array;
			}
			// For example, Count = 9 gives half = 4: slots 0 to 3 come from the three-color curve
			// split by FactorBetween, and slots 4 to 8 from the cosine-style ramp, whose first
			// slot is exactly Middle.
			int half = Count / 2;
			CreateSinusColor(array, 0, half, Factor, FactorBetween, Begin, Between, Middle);
			CreateCosinusColor(array, half, Count - half, Factor, Middle, End);
			return array;
		}
	}
}
