using System;

namespace EvreRa
{
	// The *Small and *Large size classes draw the same shape as the *Array routine: they call it.
	public unsafe partial class EvreRaSurface
	{
		private void DrawEllipseSmall(int PosX, int PosY, int Width, int Height, uint Color) { DrawEllipseArray(PosX, PosY, Width, Height, Color); }
		private void DrawEllipseLarge(int PosX, int PosY, int Width, int Height, uint Color) { DrawEllipseArray(PosX, PosY, Width, Height, Color); }
		private void DrawEllipseSizeSmall(int PosX, int PosY, int Width, int Height, int Size, uint Color) { DrawEllipseSizeArray(PosX, PosY, Width, Height, Size, Color); }
		private void DrawEllipseSizeLarge(int PosX, int PosY, int Width, int Height, int Size, uint Color) { DrawEllipseSizeArray(PosX, PosY, Width, Height, Size, Color); }
		private void FillEllipseSmall(int PosX, int PosY, int Width, int Height, uint Color) { FillEllipseArray(PosX, PosY, Width, Height, Color); }
		private void FillEllipseLarge(int PosX, int PosY, int Width, int Height, uint Color) { FillEllipseArray(PosX, PosY, Width, Height, Color); }
		private void DrawLineSizeSmall(int APosX, int APosY, int BPosX, int BPosY, int Size, uint Color) { DrawLineSizeArray(APosX, APosY, BPosX, BPosY, Size, Color); }
		private void DrawLineSizeLarge(int APosX, int APosY, int BPosX, int BPosY, int Size, uint Color) { DrawLineSizeArray(APosX, APosY, BPosX, BPosY, Size, Color); }
		private void DrawLineEllipseSizeSmall(int APosX, int APosY, int BPosX, int BPosY, int Size, uint Color) { DrawLineEllipseSizeArray(APosX, APosY, BPosX, BPosY, Size, Color); }
		private void DrawLineEllipseSizeLarge(int APosX, int APosY, int BPosX, int BPosY, int Size, uint Color) { DrawLineEllipseSizeArray(APosX, APosY, BPosX, BPosY, Size, Color); }
		private void DrawRectangleRoundSmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
		private void DrawRectangleRoundLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
		private void DrawRectangleRoundSizeDoubleSmall(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundSizeDoubleArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }
		private void DrawRectangleRoundSizeDoubleLarge(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color) { DrawRectangleRoundSizeDoubleArray(PosX, PosY, Width, Height, RoundX, RoundY, Color); }

		/// <summary>
		/// Corner arcs of a rounded outline (the caller draws the straight edges), picked by the
		/// wider axis of the corner ellipse as in EvreRaControl.DrawRectangleRound.
		/// </summary>
		private void DrawRectangleRoundArray(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
		{
			if (RoundX >= RoundY)
				DrawEllipseWidth(PosX, PosY, Width, Height, RoundX, RoundY, Color);
			else
				DrawEllipseHeight(PosX, PosY, Width, Height, RoundX, RoundY, Color);
		}

		/// <summary>
		/// One-pixel ellipse outline: a rounded outline whose radii are half the sides. The straight
		/// edges are the middle pixel of an odd side or the middle two of an even one: the arcs
		/// leave those tips out when their first phase is skipped (a steep or flat ellipse).
		/// </summary>
		private void DrawEllipseArray(int PosX, int PosY, int Width, int Height, uint Color)
		{
			int RoundX = Width / 2, RoundY = Height / 2, MidX = (Width - 1) / 2, MidY = (Height - 1) / 2;
			DrawLineXIntern(MidX + PosX, PosY, Width - MidX * 2, Color);
			DrawLineXIntern(MidX + PosX, Height + PosY - 1, Width - MidX * 2, Color);
			DrawLineYIntern(PosX, MidY + PosY, Height - MidY * 2, Color);
			DrawLineYIntern(Width + PosX - 1, MidY + PosY, Height - MidY * 2, Color);
			DrawRectangleRoundArray(PosX, PosY, Width, Height, RoundX, RoundY, Color);
		}

		/// <summary>
		/// Elliptical ring Size pixels thick, the colour twin of DrawAlphaEllipseSizeArray: the top
		/// and bottom Size rows are full outer spans, the rows between draw the outer-to-inner span
		/// on each side, the inner edges taken from EllipseArraySizeLR.
		/// </summary>
		private void DrawEllipseSizeArray(int PosX, int PosY, int Width, int Height, int Size, uint Color)
		{
			int[] OuterLeft = new int[Height], OuterRight = new int[Height], InnerLeft = new int[Height], InnerRight = new int[Height];
			EllipseArrayLR(Width, Height, OuterLeft, OuterRight);
			EllipseArraySizeLR(Width, Height, Size, InnerLeft, InnerRight);
			for (int y = 0; y < Height; y++)
			{
				if (y < Size || y >= Height - Size)
				{
					DrawLineXIntern(PosX + OuterLeft[y], PosY + y, OuterRight[y] - OuterLeft[y] + 1, Color);
				}
				else
				{
					DrawLineXIntern(PosX + OuterLeft[y], PosY + y, InnerLeft[y] - OuterLeft[y] + 1, Color);
					DrawLineXIntern(PosX + InnerRight[y], PosY + y, OuterRight[y] - InnerRight[y] + 1, Color);
				}
			}
		}

		/// <summary>
		/// Per-row left and right column (inclusive) of a filled Width x Height ellipse into
		/// pLeft/pRight, each Height entries: the pointer form of EllipseArrayLR.
		/// </summary>
		private void EllipseMemoryLR(int Width, int Height, int* pLeft, int* pRight)
		{
			if (pLeft != null && pRight != null && Width > 0 && Height > 0)
			{
				int[] Left = new int[Height], Right = new int[Height];
				EllipseArrayLR(Width, Height, Left, Right);
				for (int i = 0; i < Height; i++)
				{
					pLeft[i] = Left[i];
					pRight[i] = Right[i];
				}
			}
		}

		/// <summary>
		/// Alpha-blended filled ellipse stepping Y first (the twin of FillEllipseWidthAlpha, as in
		/// EvreRaControl): each row is blended once, when the walk leaves it.
		/// </summary>
		private void FillEllipseHeightAlpha(int PosX, int PosY, int Width, int Height, int RoundX, int RoundY, uint Color)
		{
			int xx, yy;
			int x3, x4;
			int y3;
			int Stopx;
			int Istopx, Istopy;
			int LineBegin, LineEnd;
			double rx2, ry2;
			double testy, testx;
			int Stopy;
			xx = 0;
			yy = RoundY;

			Istopx = (int)(Width + PosX - RoundX) - 1;
			Stopx = (int)(PosX + RoundX);
			Istopy = (int)(Height + PosY - RoundY) - 1;
			Stopy = (int)(PosY + RoundY);

			rx2 = 1d / (RoundX * RoundX);
			ry2 = 1d / (RoundY * RoundY);

			testy = ((double)RoundY - 0.5d);
			testy = testy * testy * ry2;

			if ((1d * 1d * rx2 + testy) <= 1d)
			{
				y3 = (int)(Istopy + RoundY);
				x3 = (int)(Stopy - RoundY);
				x4 = (int)(Stopx + 1);
				do
				{
					xx++;
					x4--;
					testx = xx * xx * rx2;
					if ((testy + testx) > 1)
					{
						LineBegin = x4;
						LineEnd = xx + Istopx - 1;

						if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
						if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
						if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineXAlpha(LineBegin, y3, LineEnd - LineBegin, Color); }
						if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineXAlpha(LineBegin, x3, LineEnd - LineBegin, Color); }

						yy--;
						y3--; x3++;

						testy = ((double)yy - 0.5d);
						testy = testy * testy * ry2;
					}
				} while ((testy + testx) <= 1d);
			}

			// The row where the two phases meet is drawn once here.
			y3 = (int)(Istopy + yy);
			int Tempa = (int)(Stopx - xx);
			LineBegin = Tempa;
			LineEnd = (int)(xx + Istopx);

			if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
			if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
			if (y3 >= MyBeginY && y3 < MyMaxY) { MemLineXAlpha(LineBegin, y3, LineEnd - LineBegin, Color); }
			x3 = (int)(Stopy - yy);
			if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineXAlpha(LineBegin, x3, LineEnd - LineBegin, Color); }

			testy = ((double)xx + 0.5d);
			testx = (testy) * (testy) * (rx2);

			if (yy > 1)
			{
				x4 = (int)(xx + Istopx);
				do
				{
					yy--;
					x3++;
					if ((yy * yy * ry2 + testx) < 1)
					{
						xx++;
						Tempa--;
						x4++;

						testy = ((double)xx + 0.5d);
						testx = (testy) * (testy) * (rx2);
					}

					LineBegin = Tempa;
					LineEnd = x4;

					if (Tempa == x4)
					{
						LineBegin = Tempa - 1;
						LineEnd = x4 + 1;
					}

					if (LineBegin < MyBeginX) { LineBegin = (int)MyBeginX; }
					if (LineEnd > MyMaxX) { LineEnd = (int)MyMaxX; }
					if (yy + Istopy >= MyBeginY && yy + Istopy < MyMaxY) { MemLineXAlpha(LineBegin, yy + Istopy, LineEnd - LineBegin, Color); }
					if (x3 >= MyBeginY && x3 < MyMaxY) { MemLineXAlpha(LineBegin, x3, LineEnd - LineBegin, Color); }
				} while (yy > 1);
			}
		}
	}
}
