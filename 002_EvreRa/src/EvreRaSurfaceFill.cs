/*
 * Draws ellipses and rounded rectangles directly into the pixel buffer at pMem, where a pixel
 * lives at byte offset (row * MyMemWidth + column) * 4. Every write is clipped to columns
 * MyBeginX..MyMaxX and rows MyBeginY..MyMaxY, with the upper bounds exclusive. Each method first
 * has EllipseArray, EllipseArrayLR or EllipseArraySizeLR fill offset tables indexed by column or
 * by row. It then walks the clipped columns or rows, adds PosX or PosY to a table entry, and
 * writes the pixel or span that results. The Color methods store whole 32-bit pixels, while the
 * Alpha methods point at byte 3 and store one byte every 4 bytes, so the other three bytes of each
 * pixel stay as they were.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace EvreRa {
	public unsafe partial class EvreRaSurface {
		/// <summary>
		/// Draws only the four corner arcs of a rounded rectangle in Color, not the straight edges
		/// between them. Corner tables come from one 2*RoundX by 2*RoundY ellipse: its left half
		/// serves the left corners and its right half the right corners. Indexing reaches
		/// 2*RoundX-1 in the Width-sized tables and 2*RoundY-1 in the Height-sized ones, so Width
		/// must be at least 2*RoundX and Height at least 2*RoundY.
		/// </summary>
		private void DrawRectangleRoundSizeDoubleArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) {
			int t, u;
			// unchecked lets the offset arithmetic wrap instead of throwing, even in a build with
			// overflow checking enabled.
			unchecked {
				// The left corner columns run from PosX to PosX+RoundX, clipped to the surface's
				// column range.
				int l = PosX;
				int r = PosX + RoundX;
				if (PosX < MyBeginX) { l = MyBeginX; }
				if (r > MyMaxX) { r = MyMaxX; }

				int x, xGap, xPosDec, xPosDec2, xPosDec3, xPosDec4;
				int y = PosY;
				int yMax = PosY + Height;
				int yDec, yDec2, yDec3, yPosDec, index;
				if (PosY < MyBeginY) { y = MyBeginY; }
				if (yMax > MyMaxY) { yMax = MyMaxY; }

				// MyMemWidth is the row stride in pixels; every byte offset multiplies it by 4 for
				// the pixel size.
				uint* mypMem = pMem;
				long myMemWidth = MyMemWidth;

				int[] arrayx2 = new int[Height]; int[] arrayy2 = new int[Height];
				int[] arrayx = new int[Width]; int[] arrayy = new int[Width];

				EllipseArray(RoundX * 2, RoundY * 2, arrayx2, arrayx, arrayy2, arrayy);
				// yPosDec is the top row of the corner ellipse placed against the bottom edge, and
				// arrayy entries added to it reach the bottom arcs. Example: PosY=20, Height=60,
				// RoundY=10 gives 60, so the ellipse covers rows 60..79 and ends on the
				// rectangle's last row, 79.
				yPosDec = PosY - RoundY * 2 + Height;

				// The guard is needed because the do-while always runs once; without it, a corner
				// clipped to nothing would still write one column.
				if (l < r) {
					// index is the byte offset of column l within a row. xPosDec2 is that column's
					// offset into the tables, so left clipping skips table entries instead of
					// shifting them.
					index = (l << 2);
					xPosDec2 = l - PosX;
					t = r - l;
					do {
						xPosDec = arrayx[xPosDec2] + PosY;
						xPosDec3 = arrayy[xPosDec2] + yPosDec;
						// Only the columns were clipped above, so each candidate row is tested
						// against y..yMax on its own.
						if (xPosDec >= y && xPosDec < yMax) { *(int*)((byte*)mypMem + (int)(xPosDec * myMemWidth * 4) + index) = (int)Color; }
						if (xPosDec3 >= y && xPosDec3 < yMax) { *(int*)((byte*)mypMem + (int)(xPosDec3 * myMemWidth * 4) + index) = (int)Color; }
						// The second pair moves one row inward, down from the top arc and up from
						// the bottom arc, which makes the column-pass arcs two pixels thick.
						xPosDec = xPosDec + 1;
						xPosDec3 = xPosDec3 - 1;
						if (xPosDec >= y && xPosDec < yMax) { *(int*)((byte*)mypMem + (int)(xPosDec * myMemWidth * 4) + index) = (int)Color; }
						if (xPosDec3 >= y && xPosDec3 < yMax) { *(int*)((byte*)mypMem + (int)(xPosDec3 * myMemWidth * 4) + index) = (int)Color; }
						xPosDec2 = xPosDec2 + 1;
						index = index + 4;
						--t;
					} while (t > 0);
				}

				// Right corner columns start RoundX before the right edge. x is where the
				// ellipse's left edge lands when its right half ends on PosX+Width, so yDec =
				// column - x indexes the right half of the tables. Example: PosX=10, Width=100,
				// RoundX=8 gives columns 102..109, x=94 and indices 8..15.
				yDec2 = PosX - RoundX + Width;
				xGap = Width + PosX;
				x = yDec2 - RoundX;
				if (yDec2 < MyBeginX) { yDec2 = MyBeginX; }
				if (xGap > MyMaxX) { xGap = MyMaxX; }
				if (yDec2 < xGap) {
					index = (yDec2 << 2);
					yDec = yDec2 - x;
					t = xGap - yDec2;
					do {
						yDec3 = arrayx[yDec] + PosY;
						xPosDec2 = arrayy[yDec] + yPosDec;
						if (yDec3 >= y && yDec3 < yMax) { *(int*)((byte*)mypMem + (int)(myMemWidth * yDec3 * 4) + index) = (int)Color; }
						if (xPosDec2 >= y && xPosDec2 < yMax) { *(int*)((byte*)mypMem + (int)(myMemWidth * xPosDec2 * 4) + index) = (int)Color; }
						yDec3 = yDec3 + 1;
						xPosDec2 = xPosDec2 - 1;
						if (yDec3 >= y && yDec3 < yMax) { *(int*)((byte*)mypMem + (int)(myMemWidth * yDec3 * 4) + index) = (int)Color; }
						if (xPosDec2 >= y && xPosDec2 < yMax) { *(int*)((byte*)mypMem + (int)(myMemWidth * xPosDec2 * 4) + index) = (int)Color; }
						yDec = yDec + 1;
						index = index + 4;
						--t;
					} while (t > 0);
				}

				// The row pass covers the top RoundY rows. The horizontal clip spans the whole
				// rectangle because the right-hand pixel is shifted across by Width - 2*RoundX.
				xPosDec3 = PosX;
				xGap = Width + PosX;
				xPosDec2 = RoundY + PosY;

				if (PosX < MyBeginX) { xPosDec3 = MyBeginX; }
				if (xGap > MyMaxX) { xGap = MyMaxX; }
				x = PosY;
				if (PosY < MyBeginY) { x = MyBeginY; }
				if (xPosDec2 > MyMaxY) { xPosDec2 = MyMaxY; }
				if (x < xPosDec2) {
					int i = Width - (RoundX * 2);
					// xPosDec is the row offset into the row tables. arrayx2 gives the left arc
					// column and arrayy2 the right-half column before it is shifted.
					xPosDec = x - PosY;
					do {
						t = arrayx2[xPosDec] + PosX;
						index = arrayy2[xPosDec] + PosX;
						int o = arrayy[index - PosX] + yPosDec;
						index = i + index;
						// The row is skipped when it equals the top-table row at the left column
						// or the bottom-table row at the unshifted right column, so pixels the
						// column pass placed are not written again. The right pixel is also
						// dropped when it coincides with the left one.
						if (x != arrayx[t - PosX] + PosY && x != o) {
							if (t >= xPosDec3 && t < xGap) { *(uint*)((byte*)mypMem + (int)(x * myMemWidth * 4) + t * 4) = Color; }
							if (t != index && index >= xPosDec3 && index < xGap) { *(uint*)((byte*)mypMem + (int)(x * myMemWidth * 4) + index * 4) = Color; }
						}
						x = x + 1;
						xPosDec = xPosDec + 1;
					} while (x < xPosDec2);
				}

				// For the bottom RoundY rows, yDec starts at the ellipse's top row, so row offsets
				// run from RoundY to 2*RoundY-1 (the lower half). Example: PosY=20, Height=60,
				// RoundY=10 covers rows 70..79 with offsets 10..19.
				xPosDec4 = PosY - RoundY + Height;
				int yGap = Height + PosY;
				yDec = xPosDec4 - RoundY;
				u = MyBeginY;
				if (xPosDec4 < u) { xPosDec4 = u; }
				u = MyMaxY;
				if (yGap > u) { yGap = u; }
				u = xPosDec4;
				if (xPosDec4 < yGap) {
					yDec = xPosDec4 - yDec;
					do {
						xPosDec2 = arrayx2[yDec] + PosX;
						x = arrayy2[yDec] + PosX;
						t = arrayy[x - PosX] + yPosDec;
						x = (Width - (RoundX * 2)) + x;
						if (u != arrayx[xPosDec2 - PosX] + PosY && u != t) {
							if (xPosDec2 >= xPosDec3 && xPosDec2 < xGap) { *(uint*)((byte*)mypMem + (int)(u * myMemWidth * 4) + xPosDec2 * 4) = Color; }
							if (xPosDec2 != x && x >= xPosDec3 && x < xGap) { *(uint*)((byte*)mypMem + (int)(u * myMemWidth * 4) + x * 4) = Color; }
						}
						u = u + 1;
						yDec = yDec + 1;
					} while (u < yGap);
				}
			}
		}
		/// <summary>
		/// Fills an ellipse inside the Width by Height box at PosX, PosY with Color, one horizontal
		/// span per row. EllipseArrayLR supplies left and right column offsets for each row offset.
		/// Each span includes both ends, hence the +1, and is clipped to r..xMax, where r holds the
		/// clipped left bound.
		/// </summary>
		private void FillEllipseArray(int PosX, int PosY, int Width, int Height, uint Color) {
			uint* t;
			int l, yMax;
			int r = PosX;
			int xMax = PosX + Width;
			int l2 = PosY;
			int r2 = PosY + Height;
			unchecked {
				if (PosX < MyBeginX) { r = MyBeginX; }
				if (xMax > MyMaxX) { xMax = MyMaxX; }
				if (PosY < MyBeginY) { l2 = MyBeginY; }
				if (r2 > MyMaxY) { r2 = MyMaxY; }
				uint* mypMem = pMem;
				long myMemWidth = MyMemWidth;
				int[] lengxarray = new int[Height];
				int[] lengxarray2 = new int[Height];
				EllipseArrayLR(Width, Height, lengxarray, lengxarray2);
				yMax = l2;
				if (l2 < r2) {
					// l is the first visible row's offset within the ellipse, so rows above
					// MyBeginY skip their table entries.
					l = l2 - PosY;
					do {
						int l3 = (lengxarray[l] + PosX);
						// Example: with PosX=5, a left entry of 3 and a right entry of 8, the span
						// covers columns 8..13, six pixels, unless clipping trims it.
						int r3 = (PosX + lengxarray2[l]) + 1;
						if (l3 < r) { l3 = r; }
						if (r3 > xMax) { r3 = xMax; }

						// t and maxr3 bound the span as pointers. The t < maxr3 guard rejects
						// spans that clipping made empty or inverted, which the do-while would
						// otherwise write once.
						t = (uint*)((byte*)mypMem + (int)(yMax * myMemWidth * 4) + l3 * 4);
						uint* maxr3 = (uint*)((byte*)t + (r3 - l3) * 4);
						if (t < maxr3)
							do {
								*(int*)t = (int)Color;
								t = (t + 1);
							} while (t < maxr3);
						yMax += 1;
						l += 1;
					} while (yMax < r2);
				}
			}
		}
		/// <summary>
		/// Sets only the alpha byte along an ellipse outline. The column pass plots the top-arc and
		/// bottom-arc rows for each clipped column from arryx and arryx2. The row pass then plots
		/// the left and right columns for each clipped row from arry and arryy2, so the curve is
		/// traced both by column and by row.
		/// </summary>
		private void DrawAlphaEllipseArray(int PosX, int PosY, int Width, int Height, byte Alpha) {
			int t, r2, l, r3;
			int l2 = PosX;
			int xMax = PosX + Width;
			int r;
			int l3;
			unchecked {
				byte* mypMem;
				long myMemWidth;

				if (PosX < MyBeginX) { l2 = MyBeginX; }
				if (xMax > MyMaxX) { xMax = MyMaxX; }
				l = PosY;
				r = PosY + Height;
				l3 = MyBeginY;
				if (PosY < l3) { l = l3; }
				l3 = MyMaxY;
				if (r > l3) { r = l3; }

				// Offsetting by 3 makes every computed pixel address land on the fourth byte of
				// that pixel, the one Alpha replaces.
				mypMem = (byte*)pMem + 3;
				myMemWidth = MyMemWidth;

				int[] arry = new int[Height];
				int[] arryx = new int[Width];
				int[] arryy2 = new int[Height];
				int[] arryx2 = new int[Width];

				EllipseArray(Width, Height, arry, arryx, arryy2, arryx2);
				r3 = l2;
				if (l2 < xMax) {
					l3 = l2 - PosX;
					do {
						int lRezut11 = (arryx[l3] + PosY);
						int lRezut21 = (arryx2[l3] + PosY);
						if (lRezut11 >= l && lRezut11 < r)
							*(byte*)((long)(lRezut11 * myMemWidth + r3) * 4 + mypMem) = Alpha;
						// At the ellipse's extreme columns both arcs can fall on one row; this
						// check keeps that byte from being written twice.
						if (lRezut11 != lRezut21) {
							if (lRezut21 >= l && lRezut21 < r)
								*(byte*)((long)(lRezut21 * myMemWidth + r3) * 4 + mypMem) = Alpha;
						}
						r3 += 1;
						l3 += 1;
					} while (r3 < xMax);
				}
				t = l;
				if (l < r) {
					r2 = l - PosY;
					do {
						int lOutput2 = (arry[r2] + PosX);
						int rOutput2 = (arryy2[r2] + PosX);
						// The row is skipped when it matches the row the column pass already wrote
						// at either of these columns.
						if (t != arryx[lOutput2 - PosX] + PosY && t != arryx2[rOutput2 - PosX] + PosY) {
							if (lOutput2 >= l2 && lOutput2 < xMax) { *(byte*)((long)(t * myMemWidth + lOutput2) * 4 + mypMem) = Alpha; }
							if (lOutput2 != rOutput2) {
								if (rOutput2 >= l2 && rOutput2 < xMax) { *(byte*)((long)(t * myMemWidth + rOutput2) * 4 + mypMem) = Alpha; }
							}
						}
						t += 1;
						r2 += 1;
					} while (t < r);
				}
			}
		}
		/// <summary>
		/// Sets the alpha byte over an elliptical ring that is Size rows thick at the top and
		/// bottom, in three bands. The first and last Size rows get the full outer span. The rows
		/// between get two spans: from the outer left edge to lyarray's column, and from lyarray2's
		/// column to the outer right edge. Example: PosY=0, Height=50, Size=5 gives full rows 0..4
		/// and 45..49 and two-span rows 5..44.
		/// </summary>
		private void DrawAlphaEllipseSizeArray(int PosX, int PosY, int Width, int Height, int Size, byte Alpha) {
			int index, index2, r3, index3, index4;
			int l = PosX;
			int r = PosX + Width;
			int l2 = PosY;
			int r2 = PosY + Height;
			int l3;

			unchecked {
				byte* mypMem;
				long myMemWidth;

				if (PosX < MyBeginX) { l = MyBeginX; }
				if (r > MyMaxX) { r = MyMaxX; }
				if (PosY < MyBeginY) { l2 = MyBeginY; }
				if (r2 > MyMaxY) { r2 = MyMaxY; }

				mypMem = (byte*)pMem + 3;
				myMemWidth = MyMemWidth;

				int[] lxarray = new int[Height], lxarray2 = new int[Height], lyarray = new int[Height], lyarray2 = new int[Height];

				EllipseArrayLR(Width, Height, lxarray, lxarray2);
				// All four tables are indexed by row offset; lyarray and lyarray2 serve below as
				// the inner edges of the left and right sides.
				EllipseArraySizeLR(Width, Height, Size, lyarray, lyarray2);

				// The top band ends at PosY+Size, clipped only against MyMaxY, because its start
				// l2 was already clipped against MyBeginY.
				r3 = Size + PosY;
				if (r3 > MyMaxY) { r3 = MyMaxY; }
				index4 = l2;
				if (l2 < r3) {
					index2 = l2 - PosY;
					do {
						l3 = lxarray[index2] + PosX;
						index = (PosX + lxarray2[index2]) + 1;
						if (l3 < l) { l3 = l; }
						if (index > r) { index = r; }
						byte* u = mypMem + (int)((myMemWidth * index4 + l3) * 4);
						byte* maxr3 = u + (index - l3) * 4;
						if (u < maxr3)
							do {
								*u = Alpha;
								u = (u + 4);
							} while (u < maxr3);
						index4 = index4 + 1;
						index2 = index2 + 1;
					} while (index4 < r3);
				}
				// The middle band runs from PosY+Size to PosY+Height-Size, and index keeps that
				// unclipped lower bound as the bottom band's start. When 2*Size reaches Height the
				// band is empty and skipped, and the top and bottom bands can overlap, writing the
				// same Alpha twice.
				r3 = Size + PosY;
				l3 = MyBeginY;
				if (r3 < l3) { r3 = l3; }
				index = Height + (PosY - Size);
				index3 = index;
				l3 = MyMaxY;
				if (index3 > l3) { index3 = l3; }

				if (r3 < index3) {
					index2 = r3 - PosY;
					do {
						int lOutput2 = lxarray[index2] + PosX;
						// The left span ends one past lyarray's column, so that inner column is
						// included; the right span likewise includes the outer right column.
						int rOutput2 = (PosX + lyarray[index2]) + 1;

						int lOutput3 = lyarray2[index2] + PosX;
						int rOutput3 = (PosX + lxarray2[index2]) + 1;

						// ll1 is the absolute row's pixel offset, shared by both spans of the row.
						long ll1 = (index2 + PosY) * myMemWidth;

						if (lOutput2 < l)
							lOutput2 = l;
						if (rOutput2 > r)
							rOutput2 = r;
						byte* t = mypMem + (int)((lOutput2 + ll1) * 4);
						byte* s = t + (rOutput2 - lOutput2) * 4;
						if (t < s)
							do {
								*t = Alpha;
								t = (t + 4);
							} while (t < s);

						if (lOutput3 < l)
							lOutput3 = l;
						if (rOutput3 > r)
							rOutput3 = r;
						t = mypMem + (int)((lOutput3 + ll1) * 4);
						s = t + (rOutput3 - lOutput3) * 4;
						if (t < s)
							do {
								*t = Alpha;
								t = (t + 4);
							} while (t < s);
						index2 = index2 + 1;
					} while (index2 + PosY < index3);
				}

				// The bottom band starts at PosY+Height-Size, clipped to MyBeginY, and ends at the
				// clipped r2.
				l2 = index;
				l3 = MyBeginY;
				if (l2 < l3) { l2 = l3; }
				l3 = l2;
				if (l2 < r2) {
					r3 = l2 - PosY;
					do {
						index = lxarray[r3] + PosX;
						index3 = (PosX + lxarray2[r3]) + 1;
						if (index < l) { index = l; }
						if (index3 > r) { index3 = r; }
						byte* u = mypMem + (int)((myMemWidth * l3 + index) * 4);
						byte* maxr3 = u + (index3 - index) * 4;
						if (u < maxr3)
							do {
								*u = Alpha;
								u = (u + 4);
							} while (u < maxr3);
						l3 = l3 + 1;
						r3 = r3 + 1;
					} while (l3 < r2);
				}
			}
		}
		/// <summary>
		/// Alpha-byte version of the corner-arc outline, one pixel thick. It writes only the arc
		/// pixels of the four corners taken from a 2*RoundX by 2*RoundY ellipse, with no inward
		/// neighbour and no straight edges between corners.
		/// </summary>
		private void DrawAlphaRectangleRoundArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, byte Alpha) {
			int t, l2, r;
			unchecked {
				int l = PosX;
				int r2 = PosX + RoundX;
				if (PosX < MyBeginX) { l = MyBeginX; }
				if (r2 > MyMaxX) { r2 = MyMaxX; }

				int y = PosY;
				int yGap = Height + PosY;

				byte* mypMem = (byte*)pMem + 3;

				long myMemWidth = MyMemWidth;

				int y2, y3;
				int[] arrayx2 = new int[Height]; int[] arrayy2 = new int[Height];
				int[] arrayx = new int[Width]; int[] arrayy = new int[Width];

				EllipseArray(RoundX * 2, RoundY * 2, arrayx2, arrayx, arrayy2, arrayy);
				// y3 is the top row of the corner ellipse placed against the bottom edge, so
				// arrayy entries added to it land on the bottom arcs.
				y3 = PosY - RoundY * 2 + Height;
				if (PosY < MyBeginY) { y = MyBeginY; }
				if (yGap > MyMaxY) { yGap = MyMaxY; }

				l2 = l;
				if (l < r2) {
					r = l - PosX;
					do {
						int xdecX = arrayx[r] + PosY;
						int xdecX2 = arrayy[r] + y3;
						if (xdecX >= y && xdecX < yGap) {
							*(byte*)((long)(xdecX * myMemWidth + l2) * 4 + mypMem) = Alpha;
						}
						if (xdecX2 >= y && xdecX2 < yGap) {
							*(byte*)((long)(xdecX2 * myMemWidth + l2) * 4 + mypMem) = Alpha;
						}
						l2 += 1;
						r += 1;
					} while (l2 < r2);
				}

				// x is the first right-corner column and x2 the ellipse's left edge when its right
				// half ends on PosX+Width, so decY indexes the right half of the tables.
				int x = PosX - RoundX + Width;
				int xMax = Width + PosX;
				int x2 = x - RoundX;
				t = MyBeginX;
				if (x < t) { x = t; }
				t = MyMaxX;
				if (xMax > t) { xMax = t; }
				t = x;
				if (x < xMax) {
					int decY = x - x2;
					do {
						int xdecX = arrayx[decY] + PosY;
						int xdecX2 = arrayy[decY] + y3;
						if (xdecX >= y && xdecX < yGap) {
							*(byte*)((long)(xdecX * myMemWidth + t) * 4 + mypMem) = Alpha;
						}
						if (xdecX2 >= y && xdecX2 < yGap) {
							*(byte*)((long)(xdecX2 * myMemWidth + t) * 4 + mypMem) = Alpha;
						}
						t = t + 1;
						decY = decY + 1;
					} while (t < xMax);
				}

				l = PosX;
				r2 = Width + PosX;
				l2 = MyBeginX;
				if (PosX < l2) { l = l2; }
				l2 = MyMaxX;
				if (r2 > l2) { r2 = l2; }
				l2 = PosY;
				int x3 = PosY + RoundY;
				y2 = MyBeginY;
				if (PosY < y2) { l2 = y2; }
				y2 = MyMaxY;
				if (x3 > y2) { x3 = y2; }
				// x is reused as the shift Width - 2*RoundX, which moves a right-half column from
				// the corner ellipse to the rectangle's right edge.
				x = Width - RoundX * 2;
				t = l2;
				if (l2 < x3) {
					xMax = l2 - PosY;
					do {
						int lRezut21 = arrayx2[xMax] + PosX;
						int rRezut21 = arrayy2[xMax] + PosX;
						int rRezut11 = arrayy[rRezut21 - PosX] + y3;
						rRezut21 = x + rRezut21;
						if (t != arrayx[lRezut21 - PosX] + PosY && t != rRezut11) {
							if (lRezut21 >= l && lRezut21 < r2) {
								*(byte*)((long)(t * myMemWidth + lRezut21) * 4 + mypMem) = Alpha;
							}
							// The right pixel is skipped when it equals the left one, so a
							// single-column row is written once.
							if (lRezut21 != rRezut21) {
								if (rRezut21 >= l && rRezut21 < r2) {
									*(byte*)((long)(t * myMemWidth + rRezut21) * 4 + mypMem) = Alpha;
								}
							}
						}
						t = t + 1;
						xMax = xMax + 1;
					} while (t < x3);
				}

				// Bottom rows start RoundY above the bottom edge. x4 is the ellipse's top row
				// there, so row minus x4 indexes the lower half of the row tables.
				int y4 = PosY - RoundY + Height;
				y = Height + PosY;
				int x4 = y4 - RoundY;
				r = MyBeginY;
				if (y4 < r) { y4 = r; }
				r = MyMaxY;
				if (y > r) { y = r; }
				r = y4;
				if (y4 < y) {
					xMax = y4 - x4;
					do {
						int lRezut21 = arrayx2[xMax] + PosX;
						int rRezut21 = arrayy2[xMax] + PosX;
						int rRezut11 = arrayy[rRezut21 - PosX] + y3;
						rRezut21 = x + rRezut21;
						if (r != arrayx[lRezut21 - PosX] + PosY && r != rRezut11) {
							if (lRezut21 >= l && lRezut21 < r2) {
								*(byte*)((long)(r * myMemWidth + lRezut21) * 4 + mypMem) = Alpha;
							}
							if (lRezut21 != rRezut21) {
								if (rRezut21 >= l && rRezut21 < r2) {
									*(byte*)((long)(r * myMemWidth + rRezut21) * 4 + mypMem) = Alpha;
								}
							}
						}
						r = r + 1;
						xMax = xMax + 1;
					} while (r < y);
				}
			}
		}
		/// <summary>
		/// Alpha-byte version of DrawRectangleRoundSizeDoubleArray, with the same tables and
		/// passes. The column pass also writes the pixel one row inward from each arc, while the
		/// row pass writes one pixel per side.
		/// </summary>
		private void DrawAlphaRectangleRoundSizeDoubleArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, byte Alpha) {
			int t, r2, r;

			unchecked {
				int l = PosX;
				int r3 = PosX + RoundX;
				if (PosX < MyBeginX) { l = MyBeginX; }
				if (r3 > MyMaxX) { r3 = MyMaxX; }

				int y = PosY;
				int yGap = Height + PosY;
				if (PosY < MyBeginY) { y = MyBeginY; }
				if (yGap > MyMaxY) { yGap = MyMaxY; }

				byte* mypMem = (byte*)pMem + 3;

				long myMemWidth = MyMemWidth;

				int y2, y3, index, index2;
				int[] arrayx2 = new int[Height]; int[] arrayy2 = new int[Height];
				int[] arrayx = new int[Width]; int[] arrayy = new int[Width];

				EllipseArray(RoundX * 2, RoundY * 2, arrayx2, arrayx, arrayy2, arrayy);
				y3 = PosY - RoundY * 2 + Height;

				r = l;
				if (l < r3) {
					index2 = l - PosX;
					do {
						index = arrayx[index2] + PosY;
						y2 = arrayy[index2] + y3;
						if (index >= y && index < yGap) {
							*(byte*)((long)(index * myMemWidth + r) * 4 + mypMem) = Alpha;
						}
						if (y2 >= y && y2 < yGap) {
							*(byte*)((long)(y2 * myMemWidth + r) * 4 + mypMem) = Alpha;
						}
						// Each arc steps one row inward for the second pixel, and each row is
						// checked against the clip again because the step can cross y or yGap.
						index = index + 1;
						y2 = y2 - 1;
						if (index >= y && index < yGap) {
							*(byte*)((long)(index * myMemWidth + r) * 4 + mypMem) = Alpha;
						}
						if (y2 >= y && y2 < yGap) {
							*(byte*)((long)(y2 * myMemWidth + r) * 4 + mypMem) = Alpha;
						}
						r = r + 1;
						index2 = index2 + 1;
					} while (r < r3);
				}

				int x = PosX - RoundX + Width;
				int xMax = Width + PosX;
				int x2 = x - RoundX;
				t = MyBeginX;
				if (x < t) { x = t; }
				t = MyMaxX;
				if (xMax > t) { xMax = t; }

				t = x;
				if (x < xMax) {
					index2 = x - x2;
					do {
						index = arrayx[index2] + PosY;
						y2 = arrayy[index2] + y3;
						if (index >= y && index < yGap) {
							*(byte*)((long)(index * myMemWidth + t) * 4 + mypMem) = Alpha;
						}
						if (y2 >= y && y2 < yGap) {
							*(byte*)((long)(y2 * myMemWidth + t) * 4 + mypMem) = Alpha;
						}
						index = index + 1;
						y2 = y2 - 1;
						if (index >= y && index < yGap) {
							*(byte*)((long)(index * myMemWidth + t) * 4 + mypMem) = Alpha;
						}
						if (y2 >= y && y2 < yGap) {
							*(byte*)((long)(y2 * myMemWidth + t) * 4 + mypMem) = Alpha;
						}
						t = t + 1;
						index2 = index2 + 1;
					} while (t < xMax);
				}

				l = PosX;
				r3 = Width + PosX;
				r2 = MyBeginX;
				if (PosX < r2) { l = r2; }
				r2 = MyMaxX;
				if (r3 > r2) { r3 = r2; }
				r2 = PosY;
				int x3 = PosY + RoundY;
				y2 = MyBeginY;
				if (PosY < y2) { r2 = y2; }
				y2 = MyMaxY;
				if (x3 > y2) { x3 = y2; }

				// x4 shifts a right-half column to the right corner; for example, Width=100 and
				// RoundX=8 give 84.
				int x4 = Width - (RoundX * 2);
				r = r2;
				if (r2 < x3) {
					xMax = r2 - PosY;
					do {
						int z3 = arrayx2[xMax] + PosX;
						int c1 = arrayy2[xMax] + PosX;
						int z2 = arrayy[c1 - PosX] + y3;
						c1 = x4 + c1;
						if (r != arrayx[z3 - PosX] + PosY && r != z2) {
							if (z3 >= l && z3 < r3) {
								*(byte*)((long)(r * myMemWidth + z3) * 4 + mypMem) = Alpha;
							}
							if (z3 != c1 && c1 >= l && c1 < r3) {
								*(byte*)((long)(r * myMemWidth + c1) * 4 + mypMem) = Alpha;
							}
						}
						r = r + 1;
						xMax = xMax + 1;
					} while (r < x3);
				}

				// For the bottom corner rows, xMax starts at RoundY (the lower half of the row
				// tables), or higher when MyBeginY clips the top of the band.
				int y4 = PosY - RoundY + Height;
				y = Height + PosY;
				x = y4 - RoundY;
				r2 = MyBeginY;
				if (y4 < r2) { y4 = r2; }
				r2 = MyMaxY;
				if (y > r2) { y = r2; }

				r2 = y4;
				if (y4 < y) {
					xMax = y4 - x;
					do {
						int c1 = arrayx2[xMax] + PosX;
						int z2 = arrayy2[xMax] + PosX;
						int z3 = arrayy[z2 - PosX] + y3;
						z2 = x4 + z2;
						if (r2 != arrayx[c1 - PosX] + PosY && r2 != z3) {
							if (c1 >= l && c1 < r3) {
								*(byte*)((long)(r2 * myMemWidth + c1) * 4 + mypMem) = Alpha;
							}
							if (c1 != z2 && z2 >= l && z2 < r3) {
								*(byte*)((long)(r2 * myMemWidth + z2) * 4 + mypMem) = Alpha;
							}
						}
						r2 = r2 + 1;
						xMax = xMax + 1;
					} while (r2 < y);
				}
			}
		}

		/// <summary>
		/// Alpha-byte version of FillEllipseArray: it uses the same per-row spans from
		/// EllipseArrayLR, but the pointer steps 4 bytes per pixel and writes only byte 3.
		/// </summary>
		private void FillAlphaEllipseArray(int PosX, int PosY, int Width, int Height, byte Alpha) {
			byte* t;
			int l, yMax;
			int r = PosX;
			int xMax = PosX + Width;
			int l2 = PosY;
			int r2 = PosY + Height;

			unchecked {
				if (PosX < MyBeginX) { r = MyBeginX; }
				if (xMax > MyMaxX) { xMax = MyMaxX; }
				if (PosY < MyBeginY) { l2 = MyBeginY; }
				if (r2 > MyMaxY) { r2 = MyMaxY; }

				byte* mypMem = (byte*)pMem + 3;

				long myMemWidth = MyMemWidth;

				int[] lengxarray = new int[Height], lengxarray2 = new int[Height];
				EllipseArrayLR(Width, Height, lengxarray, lengxarray2);
				yMax = l2;

				if (l2 < r2) {
					l = l2 - PosY;
					do {
						int l3 = lengxarray[l] + PosX;
						int r3 = PosX + (lengxarray2[l] + 1);

						if (l3 < r) { l3 = r; }
						if (r3 > xMax) { r3 = xMax; }
						t = (mypMem + (int)((myMemWidth * yMax + l3) * 4));
						byte* maxr3 = t + (r3 - l3) * 4;
						if (t < maxr3) {
							do {
								*t = Alpha;
								t = (t + 4);
							} while (t < maxr3);
						}
						yMax = yMax + 1;
						l = l + 1;
					} while (yMax < r2);
				}
			}
		}
		/// <summary>
		/// Sets the alpha byte over only the top RoundY rows and bottom RoundY rows of a rounded
		/// rectangle; this method leaves the rows between unchanged. Each row's span runs from
		/// lengxarray's column relative to PosX to one past lengxarray2's column relative to x, so
		/// a single 2*RoundX by 2*RoundY ellipse supplies both corners of the row.
		/// </summary>
		private void FillAlphaRectangleRoundArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, byte Alpha) {
			byte* t, u;
			int l, r, yMax;
			unchecked {
				int l2 = PosX;
				int r2 = PosX + Width;
				if (PosX < MyBeginX) { l2 = MyBeginX; }
				if (r2 > MyMaxX) { r2 = MyMaxX; }

				int y = PosY;
				int yGap = PosY + RoundY;
				if (PosY < MyBeginY) { y = MyBeginY; }
				if (yGap > MyMaxY) { yGap = MyMaxY; }

				byte* mypMem = (byte*)pMem + 3;

				long myMemWidth = MyMemWidth;

				int[] lengxarray = new int[Height], lengxarray2 = new int[Height];
				EllipseArrayLR(RoundX * 2, RoundY * 2, lengxarray, lengxarray2);
				// x is where the corner ellipse starts when its right edge meets PosX+Width.
				// Example: PosX=10, Width=100, RoundX=8 gives 94.
				int x = PosX - (RoundX * 2) + Width;

				l = y;
				if (y < yGap) {
					r = y - PosY;
					do {
						// y is reused here as the span's left column, while l carries the current
						// row.
						y = (lengxarray[r] + PosX);
						yMax = x + lengxarray2[r] + 1;
						if (y < l2) { y = l2; }
						if (yMax > r2) { yMax = r2; }
						t = mypMem + (int)((myMemWidth * l + y) * 4);
						u = t + (yMax - y) * 4;
						if (t < u)
							do {
								*t = Alpha;
								t = (t + 4);
							} while (t < u);
						l += 1;
						r += 1;
					} while (l < yGap);
				}

				// Bottom rows begin RoundY above the bottom edge. yGap is reused as the corner
				// ellipse's top row, so y = row - yGap indexes the lower half of the tables, from
				// RoundY to 2*RoundY-1 when unclipped.
				int y2 = PosY - RoundY + Height;
				int yGap2 = Height + PosY;
				yGap = y2 - RoundY;
				if (y2 < MyBeginY) { y2 = MyBeginY; }
				if (yGap2 > MyMaxY) { yGap2 = MyMaxY; }
				l = y2;
				if (y2 < yGap2) {
					y = y2 - yGap;
					do {
						yMax = lengxarray[y] + PosX;
						r = x + lengxarray2[y] + 1;
						if (yMax < l2) { yMax = l2; }
						if (r > r2) { r = r2; }
						u = mypMem + (int)((myMemWidth * l + yMax) * 4);
						byte* maxr3 = u + (r - yMax) * 4;
						if (u < maxr3)
							do {
								*u = Alpha;
								u = (u + 4);
							} while (u < maxr3);
						l += 1;
						y += 1;
					} while (l < yGap2);
				}
			}
		}
	}
}
