using System;

namespace EvreRa
{
	public unsafe partial class EvreRaControl
	{
		/// <summary>
		/// Blends Color over the buffer through a coverage mask of Width x Height samples: Step
		/// bytes from one sample to the next in a row, Stride bytes from row to row. The mask's
		/// top-left lies at (PosX, PosY); only pixels inside [Xb, Xe) x [Yb, Ye) change. Each
		/// sample times the colour's alpha weighs the colour against the pixel, as the other
		/// blends do on blue, green and red; a full weight writes Color as it is.
		/// </summary>
		void DrawLetterMask(byte* pMask, int Step, long Stride, int PosX, int PosY, int Width, int Height,
			int Xb, int Xe, int Yb, int Ye, uint Color)
		{
			if (pMask == null || pMem == null)
			{
				return;
			}

			if (Xb < PosX) Xb = PosX;
			if (Xe > PosX + Width) Xe = PosX + Width;
			if (Yb < PosY) Yb = PosY;
			if (Ye > PosY + Height) Ye = PosY + Height;

			uint Alpha = Color >> 24;
			uint Red = (Color >> 16) & 0xFF;
			uint Green = (Color >> 8) & 0xFF;
			uint Blue = Color & 0xFF;
			uint a;
			uint u;
			byte* pS;
			byte* pD;
			byte* pE;

			for (int Y = Yb; Y < Ye; Y++)
			{
				pS = pMask + (Y - PosY) * Stride + (long)(Xb - PosX) * Step;
				pD = (byte*)(pMem + (long)Y * MyMemWidth + Xb);
				pE = pD + (long)(Xe - Xb) * 4;

				for (; pD < pE; pD += 4, pS += Step)
				{
					a = *pS * Alpha / 255;

					if (a == 255)
					{
						*(uint*)pD = Color;
					}
					else if (a != 0)
					{
						u = 255 - a;
						pD[0] = (byte)((Blue * a + pD[0] * u) / 255);
						pD[1] = (byte)((Green * a + pD[1] * u) / 255);
						pD[2] = (byte)((Red * a + pD[2] * u) / 255);
					}
				}
			}
		}

		/// <summary>
		/// Draws one glyph of a text letter: its MemAlpha block (Width x Height coverage bytes)
		/// tinted with Color, top-left at (PosX, PosY).
		/// </summary>
		void DrawTextLetterImage(_TDLETTERHEADER* pLetter, int PosX, int PosY, int Width, int Height,
			int Xb, int Xe, int Yb, int Ye, uint Color)
		{
			DrawLetterMask(pLetter->MemAlpha, 1, Width, PosX, PosY, Width, Height, Xb, Xe, Yb, Ye, Color);
		}

		/// <summary>
		/// Draws one glyph image of an image letter, its alpha channel as the coverage, tinted with
		/// Color. A letter without an image draws nothing.
		/// </summary>
		void DrawImageLetterImage(EvreRaImage Image, int PosX, int PosY, int Xb, int Xe, int Yb, int Ye, uint Color)
		{
			if (Image == null || Image.pMem == null)
			{
				return;
			}

			DrawLetterMask((byte*)Image.pMem + 3, 4, (long)Image.MyMemWidth * 4, PosX, PosY,
				Image.MyWidth, Image.MyHeight, Xb, Xe, Yb, Ye, Color);
		}

		void DrawTextLetterSelectLeftLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
		{
			DrawTextLetterSelectLine(Letter, CaretX, CaretY, TextX, TextY, Ib, Ie, dLineAscent, TextX, TextX + LineWidth, 0, 0, LineHeight, Xb, Xe, Yb, Ye, false);
		}

		void DrawTextLetterSelectHighlightLeftLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
		{
			DrawTextLetterSelectLine(Letter, CaretX, CaretY, TextX, TextY, Ib, Ie, dLineAscent, TextX, TextX + LineWidth, 0, 0, LineHeight, Xb, Xe, Yb, Ye, true);
		}

		void DrawTextLetterSelectCenterLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
		{
			int LineX = (Letter.MyDisplayWidth - LineWidth) / 2 + TextX;
			DrawTextLetterSelectLine(Letter, CaretX, CaretY, TextX, TextY, Ib, Ie, dLineAscent, LineX, LineX + LineWidth, 0, 0, LineHeight, Xb, Xe, Yb, Ye, false);
		}

		void DrawTextLetterSelectHighlightCenterLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
		{
			int LineX = (Letter.MyDisplayWidth - LineWidth) / 2 + TextX;
			DrawTextLetterSelectLine(Letter, CaretX, CaretY, TextX, TextY, Ib, Ie, dLineAscent, LineX, LineX + LineWidth, 0, 0, LineHeight, Xb, Xe, Yb, Ye, true);
		}

		void DrawTextLetterSelectRightLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
		{
			DrawTextLetterSelectLine(Letter, CaretX, CaretY, TextX, TextY, Ib, Ie, dLineAscent, Letter.MyDisplayWidth - LineWidth + TextX, Letter.MyDisplayWidth + TextX, 0, 0, LineHeight, Xb, Xe, Yb, Ye, false);
		}

		void DrawTextLetterSelectHighlightRightLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int LineWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
		{
			DrawTextLetterSelectLine(Letter, CaretX, CaretY, TextX, TextY, Ib, Ie, dLineAscent, Letter.MyDisplayWidth - LineWidth + TextX, Letter.MyDisplayWidth + TextX, 0, 0, LineHeight, Xb, Xe, Yb, Ye, true);
		}

		void DrawTextLetterSelectJustifiedLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int SpaceCount, int WordWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
		{
			DrawTextLetterSelectLine(Letter, CaretX, CaretY, TextX, TextY, Ib, Ie, dLineAscent, TextX, Letter.MyDisplayWidth + TextX, SpaceCount, WordWidth, LineHeight, Xb, Xe, Yb, Ye, false);
		}

		void DrawTextLetterSelectHighlightJustifiedLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int SpaceCount, int WordWidth, int LineHeight, int Xb, int Xe, int Yb, int Ye)
		{
			DrawTextLetterSelectLine(Letter, CaretX, CaretY, TextX, TextY, Ib, Ie, dLineAscent, TextX, Letter.MyDisplayWidth + TextX, SpaceCount, WordWidth, LineHeight, Xb, Xe, Yb, Ye, true);
		}

		/// <summary>
		/// Draws a row [Ib, Ie) that holds part of the selection, for every alignment: the pen
		/// starts at LineX, over- and strike-lines and separator marks end at LineRight, and with
		/// SpaceCount above 0 the inner spaces share the room that WordWidth leaves in the display
		/// width (justified). The first pass lays the back cells of the selected entries; the
		/// second draws the entries as the plain line drawers do. A selection draws its glyphs in
		/// the select text colour on the select back colour, a highlight keeps their own colours on
		/// the highlight colour; marks take the select colour where they cross a back cell.
		/// </summary>
		void DrawTextLetterSelectLine(EvreRaTextLetter Letter, int CaretX, int CaretY, int TextX, int TextY, int Ib, int Ie,
			double dLineAscent, int LineX, int LineRight, int SpaceCount, int WordWidth, int LineHeight,
			int Xb, int Xe, int Yb, int Ye, bool Highlight)
		{
			_TDFONTHEADER* pFl;
			_TDLETTERHEADER* pL;
			_TDINFOHEADER* pI;
			_TDCOLORHEADER* pC = Letter.pColor;
			double dFactor = Letter.MyZoomFactor;
			double dSpace = SpaceCount > 0 ? (double)(Letter.MyDisplayWidth - WordWidth) / SpaceCount / dFactor : 0;
			double dLeft;
			double dNext;
			int SelectB = Letter.MySelectIndex;
			int SelectE = SelectB + Letter.MySelectCount;
			uint BackColor = Highlight ? Letter.MySelectHighlightColor : Letter.MySelectBackColor;
			uint CaretColor = (pC + Letter.MyCaretColorID)->Color;
			uint TextColor;
			uint SelectColor;
			int LineSize = Letter.MyLineSize;
			int Index_B = Ie - 1;
			int Left;
			int Width;
			int Height;
			int W;
			int Bottom;

			for (int Pass = 0; Pass < 2; Pass++)
			{
				// The guide lines lie on the back cells, under the entries.
				if (Pass == 1 && Letter.MyShowLines)
				{
					DrawTextLetterRectangle(TextX, (int)dLineAscent + TextY, Letter.MyDisplayWidth, LineSize, Xb, Xe, Yb, Ye, Letter.MyLineColor);
					DrawTextLetterRectangle(TextX, TextY - LineSize / 2 + LineHeight, Letter.MyDisplayWidth, LineSize, Xb, Xe, Yb, Ye, Letter.MyLineColor);
				}

				if (Pass == 1 && Letter.MyShowCaret && Ib == 0 && Letter.MyCaretIndex == -1)
				{
					DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight, Xb, Xe, Yb, Ye, CaretColor);
				}

				dLeft = 0;
				pI = Letter.pInfo + Ib;

				for (int I = Ib; I < Ie; I++, pI++)
				{
					pFl = Letter.pFont + pI->Font;
					TextColor = (pC + pI->Color)->Color;
					SelectColor = Highlight ? TextColor : Letter.MySelectTextColor;
					Left = (int)(dFactor * dLeft) + LineX;

					if (pI->Type == 3)
					{
						// New-line mark: a bracket right of the pen on the row's last entry, left of
						// it otherwise.
						if (Pass == 1 && Letter.MyShowNewLine)
						{
							W = (int)pFl->DescentWidth;
							Height = (int)(dLineAscent - pFl->AscentHeight) + TextY;
							Bottom = (int)(pFl->DescentWidth + pFl->AscentHeight + 0.5) - LineSize + Height;
							if (I != Index_B) Left -= LineSize;
							Width = I == Index_B ? Left + LineSize : Left - W;
							DrawTextLetterSelectRectangle(Left, Height, LineSize, LineSize + W, Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
							DrawTextLetterSelectRectangle(Width, Height, W, LineSize, Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
							DrawTextLetterSelectRectangle(Left, Bottom - W, LineSize, LineSize + W, Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
							DrawTextLetterSelectRectangle(Width, Bottom, W, LineSize, Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
						}
					}
					else
					{
						pL = pFl->pLetter + pI->Letter;
						dNext = SpaceCount > 0 && pI->Type == 2 && I != Index_B ? dLeft + dSpace : dLeft + pL->BodyWidth;
						Width = (int)(dFactor * dNext) + LineX - Left;
						bool Selected = I >= SelectB && I < SelectE;

						if (Pass == 0)
						{
							if (Selected)
							{
								DrawTextLetterRectangle(Left, TextY, Width, LineHeight, Xb, Xe, Yb, Ye, BackColor);
							}
						}
						else
						{
							W = (int)(pL->LeftX + dFactor * dLeft) + LineX;

							if (W + pL->Width > Xb && W < Xe)
							{
								DrawTextLetterImage(pL, W, (int)(pL->TopY + dLineAscent) + TextY, pL->Width, pL->Height,
									Xb, Xe, Yb, Ye, Selected ? SelectColor : TextColor);
							}

							if (pI->Type == 1 && I == Index_B)
							{
								DrawTextLetterImage(&pFl->BreakLetter, (int)(dFactor * dNext + pFl->BreakLetter.LeftX) + LineX,
									(int)(pFl->BreakLetter.TopY + dLineAscent) + TextY, pFl->BreakLetter.Width, pFl->BreakLetter.Height,
									Xb, Xe, Yb, Ye, Selected ? SelectColor : TextColor);
							}

							if (Left + Width > Xb && Left < Xe)
							{
								Height = (int)(dLineAscent - pFl->AscentHeight) + TextY;

								if (Left + Width <= LineRight)
								{
									if (pFl->UpperLineTop > 0)
									{
										DrawTextLetterSelectRectangle(Left, (int)(dLineAscent - pFl->UpperLineBottom) + TextY, Width, pFl->UpperLineTop,
											Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
									}

									if (pFl->MiddleLineTop > 0)
									{
										DrawTextLetterSelectRectangle(Left, (int)(dLineAscent - pFl->MiddleLineBottom) + TextY, Width, pFl->MiddleLineTop,
											Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
									}

									if (Letter.MyShowSeparator && pI->Type == 1)
									{
										DrawTextLetterSelectRectangle(Left, Height, Width, LineSize, Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
										DrawTextLetterSelectRectangle(Left + Width - LineSize, Height, LineSize, (int)pFl->DescentWidth,
											Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
									}
								}

								if (Letter.MyShowSpace && pI->Type == 2)
								{
									DrawTextLetterSelectRectangle(Left, Height, Width, LineSize, Xb, Xe, Yb, Ye, TextColor, SelectColor, BackColor);
								}
							}
						}

						dLeft = dNext;
					}

					if (Pass == 1 && Letter.MyShowCaret && Letter.MyCaretIndex == I)
					{
						DrawTextLetterRectangle(CaretX, CaretY, Letter.MyCaretWidth, Letter.MyCaretHeight, Xb, Xe, Yb, Ye, CaretColor);
					}
				}
			}
		}
	}
}
