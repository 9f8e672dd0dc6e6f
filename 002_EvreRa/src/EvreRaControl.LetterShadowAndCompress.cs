/*
 * Draws image-based text rows and downscaled images onto the control's drawing surface, clipping
 * all output to the control's MyBeginX..MyMaxX and MyBeginY..MyMaxY bounds. Entry methods
 * DrawImageLetterShadow, DrawImageLetter and DrawTextLetter first shrink the requested rectangle
 * to those bounds, then pass it to an alignment-specific routine. The shadow routines walk the
 * letter's row headers and info entries, place each glyph image through DrawImageLetterImage and
 * draw underline and strikeout bars through DrawImageLetterRectangle, all in the one TextColor.
 * The two DrawImageCompress overloads clip a destination rectangle and hand it to a fixed-ratio or
 * free-ratio reduction routine.
 */
using System;
using System.Windows.Forms;
using System.Runtime;

using EvreRa;

namespace EvreRa {
	public partial class EvreRaControl: ITDMessage, IDisposable {

		/// <summary>
		/// Draws one justified row from info entries Ib up to but excluding Ie, with TextY already
		/// the row's top on screen and dLineAscent already multiplied by the zoom. Glyph positions
		/// build up in dX in unzoomed units and are multiplied by the zoom only when drawn. Space
		/// entries that are not last in the row are stretched so the row fills the letter's text
		/// width. Callers must pass a SpaceCount that is not zero, because it is a divisor;
		/// DrawImageLetterShadowJustified only calls here when CenterSpaceCount is not zero.
		/// </summary>
		private unsafe void DrawImageLetterShadowJustifiedLine(EvreRaImageLetter Letter, int TextX, int TextY, int Ib, int Ie, double dLineAscent, int SpaceCount, int WordWidth, int Xb, int Xe, int Yb, int Ye, uint TextColor)
		{
			EvreRaImageLetterValue pValue;
			// Byte offset into the info table: Ib entries of sizeof(_TDINFOHEADER) each past
			// Letter.pInfo. Each entry's first byte is its kind, its second byte indexes the font
			// arrays, and Param picks the glyph within that font.
			_TDINFOHEADER* pInfo=(_TDINFOHEADER*)(Ib*sizeof(_TDINFOHEADER)+(long)Letter.pInfo);
			double dX=0;
			double dZoomFactor=Letter.MyMainItem.ZoomFactor;
			EvreRaImageLetterFont pFont;
			int nUnderlineSize;
			int nStrikeoutSize;
			EvreRaImage pImage;
			short sIndex;
			int nImageX;
			int nImageY;
			int nTextX=(int)(Letter.MyTextWidth*dZoomFactor);
			// Each counted space gets an equal share of the gap between the zoomed text width and
			// the words' width, converted back to unzoomed units. Example: text width 200,
			// WordWidth 340 at zoom 2 gives nTextX 400; (400-340)/3 spaces/2 = 10 units, drawn as
			// 20 pixels.
			double dSpaceAdd=(nTextX-WordWidth)/(double)(SpaceCount)/dZoomFactor;
			int nRowEnd=Ie-1;
			// Right edge of the row on screen; an underline or strikeout segment that would end
			// past it is not drawn.
			int nRowLimitX=nTextX+TextX;

			int nX;
			int nWidth;
			int nImageAscent=(int)(dLineAscent);
			for(;Ib<Ie;Ib++) {
				sIndex=*(byte*)pInfo;
				// Entries of kind 3 draw nothing and do not advance dX, but pInfo still moves past
				// them at the end of the loop.
				if (sIndex != 3) {

					pValue=Letter.MyLetterArray[*((byte*)pInfo+1)][pInfo->Param];
					pImage=pValue.Image;
					if (pImage != null) {
						// The glyph's own image offset is added to the running pen position. The
						// image is skipped when it lies wholly left of Xb or at or right of Xe.
						nImageX=(int)(pValue.dImageX+dX*dZoomFactor)+TextX;
						nImageY=pValue.ImageY;
						if (pImage.MyWidth+nImageX > Xb && nImageX < Xe) {
							DrawImageLetterImage(pImage, nImageX, nImageY+nImageAscent+TextY, Xb, Xe, Yb, Ye, TextColor);
						}
					}

					nX=(int)(dX*dZoomFactor)+TextX;

					// A space that is the row's last entry keeps its normal rWidth, so trailing
					// spaces are never stretched.
					if ((sIndex == 2) && Ib != nRowEnd) {
						dX+=dSpaceAdd;
					}
					else {
						dX+=pValue.rWidth;
						// A kind 1 entry at the row's end also draws that font's separator image
						// just after the glyph, at the advanced pen position.
						if ((sIndex == 1) && Ib == nRowEnd) {
							pValue=Letter.MySeparatorArray[*((byte*)pInfo+1)];
							DrawImageLetterImage(pValue.Image, (int)(pValue.dImageX+dX*dZoomFactor)+TextX, pValue.ImageY+nImageAscent+TextY, Xb, Xe, Yb, Ye, TextColor);
						}
					}
					// nWidth is the pixel span the entry just covered, found as the difference of
					// two rounded positions so neighbouring segments meet without gaps.
					nWidth=(int)(dX*dZoomFactor)-nX+TextX;
					// A decoration segment is drawn only if it touches the clip span and ends
					// within the row limit.
					if (nX+nWidth >= Xb && nX < Xe && nX+nWidth <= nRowLimitX) {

						pFont=Letter.MyFontArray[*((byte*)pInfo+1)];
						nUnderlineSize=pFont.UnderlineSize;
						if (nUnderlineSize > 0) {
							// The bar's top is the zoomed line ascent minus the font's underline
							// offset, measured from the row top.
							DrawImageLetterRectangle(nX, (int)(dLineAscent-pFont.dUnderlineY)+TextY, nWidth, nUnderlineSize, Xb, Xe, Yb, Ye, TextColor);
						}
						nStrikeoutSize=pFont.StrikeoutSize;
						if (nStrikeoutSize > 0) {
							DrawImageLetterRectangle(nX, (int)(dLineAscent-pFont.dStrikeoutY)+TextY, nWidth, nStrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
						}
					}
				}
				pInfo++;
			}
		}

		/// <summary>
		/// Draws every visible left-aligned row. Row i covers info entries from its own Ib up to
		/// the next header's Ib, so MyRowCount headers give MyRowCount-1 rows and the last header
		/// only closes the final row. A row is drawn when the next header's Y, which is its bottom,
		/// is below the clip top. The walk stops after the first drawn row whose bottom lies past
		/// the clip bottom.
		/// </summary>
		private unsafe void DrawImageLetterShadowLeft(EvreRaImageLetter Letter, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye, uint TextColor)
		{
			_TDROWHEADER* pRow=Letter.pRow;
			_TDROWHEADER* pRb=pRow+1;
			_TDROWHEADER* pRe=pRow+Letter.MyRowCount;
			EvreRaImageLetterValue pValue;
			_TDINFOHEADER* pInfo;
			double dX;
			double dZoomFactor=Letter.MyMainItem.ZoomFactor;

			// Clip bounds are turned into unzoomed text units so they can be compared with row Y
			// values. Example: Yb 120, TextY 100, zoom 2 gives dYb 10, so a row ending at Y 8 is
			// skipped.
			double dYb=(Yb-TextY)/dZoomFactor;
			double dYe=(Ye-TextY)/dZoomFactor;
			int nRowEnd;
			int nLineBegin;
			int nLineEnd;
			int nLineAscent;
			double dLineAscent;
			int nLineY;
			int nUnderlineSize;
			int nStrikeoutSize;

			EvreRaImageLetterFont pFont;
			short sIndex;
			int nImageX;
			EvreRaImage pImage;
			int nImageY;
			int nLimitX;
			int nX;
			int nWidth;
			if (pRb < pRe) {
				pRow=pRb-1;
				do {
					if (pRb->Y > dYb) {
						dLineAscent=pRow->Ascent*dZoomFactor;
						nLineEnd=pRb->Ib;
						nLineBegin=pRow->Ib;
						nLineY=(int)(pRow->Y*dZoomFactor)+TextY;
						pInfo=(_TDINFOHEADER*)(nLineBegin*sizeof(_TDINFOHEADER)+(long)Letter.pInfo);
						nRowEnd=nLineEnd-1;
						// The row's full width, words plus the Speed part, sets the limit for
						// underline and strikeout segments.
						nLimitX=(int)((pRow->Width+pRow->Speed)*dZoomFactor)+TextX;
						nLineAscent=(int)(dLineAscent);
						dX=0;
						dZoomFactor=Letter.MyMainItem.ZoomFactor;
						if (nLineBegin < nLineEnd) {
							do {
								sIndex=*(byte*)pInfo;
								if (sIndex != 3) {
									pValue=Letter.MyLetterArray[*((byte*)pInfo+1)][pInfo->Param];
									pImage=pValue.Image;
									if (pImage != null) {
										nImageX=(int)(pValue.dImageX+dX*dZoomFactor)+TextX;
										nImageY=pValue.ImageY;
										if (nImageX+pImage.MyWidth > Xb && nImageX < Xe) {
											DrawImageLetterImage(pImage, nImageX, nImageY+nLineAscent+nLineY, Xb, Xe, Yb, Ye, TextColor);
										}
									}
									nX=(int)(dX*dZoomFactor)+TextX;
									dX+=pValue.rWidth;
									// nLineBegin serves as the current entry index here, so this
									// matches only the row's last entry.
									if (sIndex == 1 && nLineBegin == nRowEnd) {
										pValue=Letter.MySeparatorArray[*((byte*)pInfo+1)];
										DrawImageLetterImage(pValue.Image, (int)(pValue.dImageX+dX*dZoomFactor)+TextX, pValue.ImageY+nLineAscent+nLineY, Xb, Xe, Yb, Ye, TextColor);
									}
									nWidth=(int)(dX*dZoomFactor)-nX+TextX;
									// This uses a strict test against Xb, where the centered,
									// right and justified-line routines use >=.
									if (nX+nWidth > Xb && nX < Xe && nX+nWidth <= nLimitX) {
										pFont=Letter.MyFontArray[*((byte*)pInfo+1)];
										
										nUnderlineSize=pFont.UnderlineSize;
										if (nUnderlineSize > 0) {
											DrawImageLetterRectangle(nX, (int)(dLineAscent-pFont.dUnderlineY)+nLineY, nWidth, nUnderlineSize, Xb, Xe, Yb, Ye, TextColor);
										}
										nStrikeoutSize=pFont.StrikeoutSize;
										if (nStrikeoutSize > 0) {
											DrawImageLetterRectangle(nX, (int)(dLineAscent-pFont.dStrikeoutY)+nLineY, nWidth, nStrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
										}
									}
								}
								nLineBegin++;
								pInfo++;
							} while (nLineBegin < nLineEnd);
						}
						// Once a drawn row reaches past the clip bottom, no later row can be
						// visible.
						if (pRb->Y > dYe) break;
					}
					pRow++;
					pRb = pRow + 1;
				} while (pRb < pRe);
			}
		}

		/// <summary>
		/// Same row walk and glyph drawing as DrawImageLetterShadowLeft, but each row is shifted
		/// right by half the space left over in the letter's text width.
		/// </summary>
		private unsafe void DrawImageLetterShadowCenter(EvreRaImageLetter Letter, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye, uint TextColor)
		{
			_TDROWHEADER* pRow=Letter.pRow;
			_TDROWHEADER* pRb=pRow+1;
			_TDROWHEADER* pRe=pRow+Letter.MyRowCount;
			EvreRaImageLetterValue pValue;
			_TDINFOHEADER* pInfo;
			double dX;
			double dZoomFactor=Letter.MyMainItem.ZoomFactor;

			double dYb=(Yb-TextY)/dZoomFactor;
			double dYe=(Ye-TextY)/dZoomFactor;
			int nRowEnd;
			int nLineBegin;
			int nLineEnd;
			int nLineAscent;
			double dLineAscent;
			int nLineY;
			int nUnderlineSize;
			int nStrikeoutSize;

			EvreRaImageLetterFont pFont;
			short sIndex;
			int nImageX;
			EvreRaImage pImage;
			int nImageY;
			int nWordWidth;
			int nCenterX;
			int nLimitX;
			int nX;
			int nWidth;
			if (pRb < pRe) {
				pRow=pRb-1;
				do {
					if (pRb->Y > dYb) {
						nWordWidth=(int)((pRow->Width+pRow->Speed)*dZoomFactor);
						dLineAscent=pRow->Ascent*dZoomFactor;
						nLineEnd=pRb->Ib;
						nLineBegin=pRow->Ib;
						nLineY=(int)(pRow->Y*dZoomFactor)+TextY;
						pInfo=(_TDINFOHEADER*)(nLineBegin*sizeof(_TDINFOHEADER)+(long)Letter.pInfo);
						dX=0;
						dZoomFactor=Letter.MyMainItem.ZoomFactor;
						int nTextWidth=(int)(Letter.MyTextWidth*dZoomFactor);
						// Integer halving of the free space. Example: text width 200, row width
						// 151 at zoom 1 gives (49)/2 = 24, so the row starts 24 pixels right of
						// TextX.
						nCenterX=(nTextWidth-nWordWidth)/2+TextX;
						nRowEnd=nLineEnd-1;
						// Decorations may not extend past the centered row's right end.
						nLimitX=nWordWidth+nCenterX;
						nLineAscent=(int)(dLineAscent);
						if (nLineBegin < nLineEnd) {
							do {
								sIndex=*(byte*)pInfo;
								if (sIndex != 3) {

									pValue=Letter.MyLetterArray[*((byte*)pInfo+1)][pInfo->Param];
									pImage=pValue.Image;
									if (pImage != null) {
										nImageX=(int)(pValue.dImageX+dX*dZoomFactor)+nCenterX;
										nImageY=pValue.ImageY;
										if (nImageX+pImage.MyWidth > Xb && nImageX < Xe) {
											DrawImageLetterImage(pImage, nImageX, nImageY+nLineAscent+nLineY, Xb, Xe, Yb, Ye, TextColor);
										}
									}

									nX=(int)(dX*dZoomFactor)+nCenterX;
									
									dX+=pValue.rWidth;
									if (sIndex == 1 && nLineBegin == nRowEnd) {
										pValue=Letter.MySeparatorArray[*((byte*)pInfo+1)];
										DrawImageLetterImage(pValue.Image, (int)(pValue.dImageX+dX*dZoomFactor)+nCenterX, pValue.ImageY+nLineAscent+nLineY, Xb, Xe, Yb, Ye, TextColor);
									}
									nWidth=(int)(dX*dZoomFactor)-nX+nCenterX;
									if (nX+nWidth >= Xb && nX < Xe && nX+nWidth <= nLimitX) {
										pFont=Letter.MyFontArray[*((byte*)pInfo+1)];
										
										nUnderlineSize=pFont.UnderlineSize;
										if (nUnderlineSize > 0) {
											DrawImageLetterRectangle(nX, (int)(dLineAscent-pFont.dUnderlineY)+nLineY, nWidth, nUnderlineSize, Xb, Xe, Yb, Ye, TextColor);
										}
										nStrikeoutSize=pFont.StrikeoutSize;
										if (nStrikeoutSize > 0) {
											DrawImageLetterRectangle(nX, (int)(dLineAscent-pFont.dStrikeoutY)+nLineY, nWidth, nStrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
										}
									}
								}
								nLineBegin++;
								pInfo++;
							} while (nLineBegin < nLineEnd);
						}
						if (pRb->Y > dYe) break;
					}
					pRow++;
					pRb = pRow + 1;
				} while (pRb < pRe);
			}
		}

		/// <summary>
		/// Same row walk as DrawImageLetterShadowLeft, but each row is placed so that it ends at
		/// the right edge of the letter's text width.
		/// </summary>
		private unsafe void DrawImageLetterShadowRight(EvreRaImageLetter Letter, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye, uint TextColor)
		{
			_TDROWHEADER* pRow=Letter.pRow;
			_TDROWHEADER* pRb=pRow+1;
			_TDROWHEADER* pRe=pRow+Letter.MyRowCount;
			EvreRaImageLetterValue pValue;
			_TDINFOHEADER* pInfo;
			double dX;
			double dZoomFactor=Letter.MyMainItem.ZoomFactor;

			double dYb=(Yb-TextY)/dZoomFactor;
			double dYe=(Ye-TextY)/dZoomFactor;
			int nRowEnd;
			int nLineBegin;
			int nLineEnd;
			int nLineAscent;
			double dLineAscent;
			int nLineY;
			int nUnderlineSize;
			int nStrikeoutSize;

			EvreRaImageLetterFont pFont;
			short sIndex;
			int nImageX;
			EvreRaImage pImage;
			int nImageY;
			int nCenter0X;
			int nLimitX;
			int nX;
			int nWidth;
			if (pRb < pRe) {
				pRow=pRb-1;
				do {
					if (pRb->Y > dYb) {
						dLineAscent=pRow->Ascent*dZoomFactor;
						nLineEnd=pRb->Ib;
						nLineBegin=pRow->Ib;
						nLineY=(int)(pRow->Y*dZoomFactor)+TextY;
						pInfo=(_TDINFOHEADER*)(nLineBegin*sizeof(_TDINFOHEADER)+(long)Letter.pInfo);
						dX=0;
						dZoomFactor=Letter.MyMainItem.ZoomFactor;
						int nTextWidth=(int)(Letter.MyTextWidth*dZoomFactor);
						nRowEnd=nLineEnd-1;
						nLimitX=nTextWidth+TextX;
						nLineAscent=(int)(dLineAscent);
						// Start of the row: text width minus row width. Example: 200 and 150 at
						// zoom 1 put the row 50 pixels right of TextX, so it ends at TextX+200.
						nCenter0X=nTextWidth-(int)((pRow->Width+pRow->Speed)*dZoomFactor)+TextX;
						if (nLineBegin < nLineEnd) {
							do {
								sIndex=*(byte*)pInfo;
								if (sIndex != 3) {

									pValue=Letter.MyLetterArray[*((byte*)pInfo+1)][pInfo->Param];
									pImage=pValue.Image;
									if (pImage != null) {
										nImageX=(int)(pValue.dImageX+dX*dZoomFactor)+nCenter0X;
										nImageY=pValue.ImageY;
										if (nImageX+pImage.MyWidth > Xb && nImageX < Xe) {
											DrawImageLetterImage(pImage, nImageX, nImageY+nLineAscent+nLineY, Xb, Xe, Yb, Ye, TextColor);
										}
									}

									nX=(int)(dX*dZoomFactor)+nCenter0X;
									
									dX+=pValue.rWidth;
									if (sIndex == 1 && nLineBegin == nRowEnd) {
										pValue=Letter.MySeparatorArray[*((byte*)pInfo+1)];
										DrawImageLetterImage(pValue.Image, (int)(pValue.dImageX+dX*dZoomFactor)+nCenter0X, pValue.ImageY+nLineAscent+nLineY, Xb, Xe, Yb, Ye, TextColor);
									}
									nWidth=(int)(dX*dZoomFactor)-nX+nCenter0X;
									if (nX+nWidth >= Xb && nX < Xe && nX+nWidth <= nLimitX) {
										pFont=Letter.MyFontArray[*((byte*)pInfo+1)];
										
										nUnderlineSize=pFont.UnderlineSize;
										if (nUnderlineSize > 0) {
											DrawImageLetterRectangle(nX, (int)(dLineAscent-pFont.dUnderlineY)+nLineY, nWidth, nUnderlineSize, Xb, Xe, Yb, Ye, TextColor);
										}
										nStrikeoutSize=pFont.StrikeoutSize;
										if (nStrikeoutSize > 0) {
											DrawImageLetterRectangle(nX, (int)(dLineAscent-pFont.dStrikeoutY)+nLineY, nWidth, nStrikeoutSize, Xb, Xe, Yb, Ye, TextColor);
										}
									}
								}
								nLineBegin++;
								pInfo++;
							} while (nLineBegin < nLineEnd);
						}
						if (pRb->Y > dYe) break;
					}
					pRow++;
					pRb = pRow + 1;
				} while (pRb < pRe);
			}
		}

		/// <summary>
		/// Walks visible rows with the same Y tests as the other alignments, but passes each row to
		/// a per-line routine instead of drawing it here.
		/// </summary>
		private unsafe void DrawImageLetterShadowJustified(EvreRaImageLetter Letter, int TextX, int TextY, int Xb, int Xe, int Yb, int Ye, uint TextColor)
		{
			_TDROWHEADER* pRow=Letter.pRow;
			_TDROWHEADER* pRb=pRow+1;
			_TDROWHEADER* pRe=pRow+Letter.MyRowCount;
			double dZoomFactor=Letter.MyMainItem.ZoomFactor;
			int nCenterSpaceCount;

			double dYb=(Yb-TextY)/dZoomFactor;
			double dYe=(Ye-TextY)/dZoomFactor;
			if (pRb < pRe) {
				pRow=pRb-1;
				do {
					if (pRb->Y > dYb) {
						nCenterSpaceCount=pRow->CenterSpaceCount;
						// Rows with no counted spaces cannot be stretched, so they go to
						// DrawImageLetterShadowLeftLine with their full Width+Speed. This also
						// keeps the space count passed to the justified routine from being zero.
						if (nCenterSpaceCount==0) {
							DrawImageLetterShadowLeftLine(Letter, TextX, (int)(pRow->Y*dZoomFactor)+TextY, pRow->Ib, pRb->Ib, pRow->Ascent*dZoomFactor, (int)((pRow->Width+pRow->Speed)*dZoomFactor), Xb, Xe, Yb, Ye, TextColor);
						}
						else {
							// Only the words' Width is passed, so the Speed part is shared out
							// among the spaces.
							DrawImageLetterShadowJustifiedLine(Letter, TextX, (int)(pRow->Y*dZoomFactor)+TextY, pRow->Ib, pRb->Ib, pRow->Ascent*dZoomFactor, nCenterSpaceCount, (int)(pRow->Width*dZoomFactor), Xb, Xe, Yb, Ye, TextColor);
						}
						if (pRb->Y > dYe) break;
					}
					pRow++;
					pRb = pRow + 1;
				} while (pRb < pRe);
			}
		}
		/// <summary>
		/// Intersects the rectangle PosX, PosY, Width, Height with the control's drawable bounds,
		/// then draws the letter's rows in TextColor for its alignment. TextX and TextY stay
		/// unclipped because they place the text, while the clipped span only limits output. An
		/// alignment value other than the four handled draws nothing.
		/// </summary>
		protected void DrawImageLetterShadow(EvreRaImageLetter Letter, int TextX, int TextY, int PosX, int PosY, int Width, int Height, uint TextColor)
		{
			int dx, dX, dy, dY;
			int eX=MyMaxX;
			// Returns early when the rectangle lies wholly outside the bounds; the right and
			// bottom bounds are exclusive. Example: PosX -10, Width 50, MyBeginX 0, MyMaxX 30
			// passes and is clipped to 0..30.
			if (PosX >= eX) return;
			int BeginX=MyBeginX;
			if (Width+PosX <= BeginX) return;
			int eY=MyMaxY;
			if (PosY >= eY) return;
			int BeginY=MyBeginY;
			if (Height+PosY <= BeginY) return;
			dX=PosX;
			dx=Width+PosX;
			dY=PosY;
			dy=Height+PosY;
			if (PosX < BeginX) dX=BeginX;
			if (dx > eX) dx=eX;
			if (PosY < BeginY) dY=BeginY;
			if (dy > eY) dy=eY;
			switch (Letter.MyAlignment) {
				case EvreRaTextAlignment.Left:
					DrawImageLetterShadowLeft(Letter, TextX, TextY, dX, dx, dY, dy, TextColor);
					break;
				case EvreRaTextAlignment.Center:
					DrawImageLetterShadowCenter(Letter, TextX, TextY, dX, dx, dY, dy, TextColor);
					break;
				case EvreRaTextAlignment.Right:
					DrawImageLetterShadowRight(Letter, TextX, TextY, dX, dx, dY, dy, TextColor);
					break;
				case EvreRaTextAlignment.Justified:
					DrawImageLetterShadowJustified(Letter, TextX, TextY, dX, dx, dY, dy, TextColor);
					break;
			}
		}
		/// <summary>
		/// Uses the same clipping and alignment dispatch as DrawImageLetterShadow, but calls the
		/// DrawImageLetter routines, which take no color.
		/// </summary>
		protected void DrawImageLetter(EvreRaImageLetter Letter, int TextX, int TextY, int PosX, int PosY, int Width, int Height)
		{
			int dx, dX, dy, dY;
			int eX=MyMaxX;
			if (PosX >= eX) return;
			int BeginX=MyBeginX;
			if (Width+PosX <= BeginX) return;
			int eY=MyMaxY;
			if (PosY >= eY) return;
			int BeginY=MyBeginY;
			if (Height+PosY <= BeginY) return;
			dX=PosX;
			dx=Width+PosX;
			dY=PosY;
			dy=Height+PosY;
			if (PosX < BeginX) dX=BeginX;
			if (dx > eX) dx=eX;
			if (PosY < BeginY) dY=BeginY;
			if (dy > eY) dy=eY;
			switch (Letter.MyAlignment) {
				case EvreRaTextAlignment.Left:
					DrawImageLetterLeft(Letter, TextX, TextY, dX, dx, dY, dy);
					break;
				case EvreRaTextAlignment.Center:
					DrawImageLetterCenter(Letter, TextX, TextY, dX, dx, dY, dy);
					break;
				case EvreRaTextAlignment.Right:
					DrawImageLetterRight(Letter, TextX, TextY, dX, dx, dY, dy);
					break;
				case EvreRaTextAlignment.Justified:
					DrawImageLetterJustified(Letter, TextX, TextY, dX, dx, dY, dy);
					break;
			}
		}

		/// <summary>
		/// Draws a text letter's guide lines, its caret, or its rows, inside the clipped rectangle.
		/// Nothing is drawn for a null letter or for one flagged MyFontColorEmpty.
		/// </summary>
		protected unsafe void DrawTextLetter(EvreRaTextLetter Letter, int TextX, int TextY, int PosX, int PosY, int Width, int Height)
		{
			if (Letter == null || Letter.MyFontColorEmpty) return;
			int dx, dX, dy, dY;
			int eX=MyMaxX;
			if (PosX >= eX) return;
			int BeginX=MyBeginX;
			if (Width+PosX <= BeginX) return;
			int eY=MyMaxY;
			if (PosY >= eY) return;
			int BeginY=MyBeginY;
			if (Height+PosY <= BeginY) return;
			dX=PosX;
			dx=Width+PosX;
			dY=PosY;
			dy=Height+PosY;
			if (PosX < BeginX) dX=BeginX;
			if (dx > eX) dx=eX;
			if (PosY < BeginY) dY=BeginY;
			if (dy > eY) dy=eY;
			// Caret coordinates are stored relative to the text origin and moved to screen space
			// here.
			int nCaretX=Letter.MyCaretX+TextX;
			int nCaretY=Letter.MyCaretY+TextY;
			// Guide lines: one bar of MyLineSize just left of TextX and one just right of the
			// display width, both spanning the unclipped PosY and Height, and a horizontal bar
			// centered on TextY. The clip span still limits what reaches the screen.
			if (Letter.MyShowLines) {
				int n1=Letter.MyLineSize;
				DrawTextLetterRectangle(TextX - n1, PosY, n1, Height, dX, dx, dY, dy, Letter.MyLineColor);
				DrawTextLetterRectangle(Letter.MyDisplayWidth + TextX, PosY, Letter.MyLineSize, Height, dX, dx, dY, dy, Letter.MyLineColor);
				int n2=Letter.MyLineSize;
				DrawTextLetterRectangle(TextX, TextY - n2/2, Letter.MyDisplayWidth, n2, dX, dx, dY, dy, Letter.MyLineColor);
			}
			_TDFONTHEADER* pFont;
			// A letter with no info entries has no rows. Only the caret font's ascent and height
			// lines and the caret can then be shown.
			if (Letter.MyInfoCount == 0) {
				if (Letter.MyShowLines) {
					// zoomfactor here holds TextY, the row top, and the line positions are offsets
					// from it.
					double zoomfactor=TextY;
					// Font headers are indexed by the caret font id.
					DrawTextLetterRectangle(TextX, (int)((double)(((_TDFONTHEADER*)((long)Letter.pFont + Letter.MyCaretFontID*sizeof(_TDFONTHEADER)))->Ascent) + zoomfactor), Letter.MyDisplayWidth, Letter.MyLineSize, dX, dx, dY, dy, Letter.MyLineColor);
					int nh=Letter.MyLineSize;
					pFont=(_TDFONTHEADER*)((long)Letter.pFont+Letter.MyCaretFontID*sizeof(_TDFONTHEADER));
					// The second line sits at ascent plus font height, moved up by half the line
					// size so that it is centered on that Y.
					DrawTextLetterRectangle(TextX, (int)((pFont->Ascent+zoomfactor)+pFont->Height) - nh/2, Letter.MyDisplayWidth, nh, dX, dx, dY, dy, Letter.MyLineColor);
				}
				if (Letter.MyShowCaret) {
					// The caret color is read as a uint one byte into a 9-byte entry of the color
					// table, chosen by MyCaretColorID.
					DrawTextLetterRectangle(nCaretX, nCaretY, Letter.MyCaretWidth, Letter.MyCaretHeight, dX, dx, dY, dy, (uint)(*((uint*)((long)Letter.pColor + Letter.MyCaretColorID*9 + 1))));
				}
			}
			else {
				// Rows exist, so the alignment routine draws them together with the caret
				// position.
				switch (Letter.MyAlignment) {
					case EvreRaTextAlignment.Left:
						DrawTextLetterLeft(Letter, nCaretX, nCaretY, TextX, TextY, dX, dx, dY, dy);
						break;
					case EvreRaTextAlignment.Center:
						DrawTextLetterCenter(Letter, nCaretX, nCaretY, TextX, TextY, dX, dx, dY, dy);
						break;
					case EvreRaTextAlignment.Right:
						DrawTextLetterRight(Letter, nCaretX, nCaretY, TextX, TextY, dX, dx, dY, dy);
						break;
					case EvreRaTextAlignment.Justified:
						DrawTextLetterJustified(Letter, nCaretX, nCaretY, TextX, TextY, dX, dx, dY, dy);
						break;
				}
			}
		}

		/// <summary>
		/// Draws Image reduced by a factor taken from the integer value of Mode. The destination is
		/// limited to the reduced image size and then clipped to the control bounds. Nothing is
		/// drawn if the image or its memory is null, if the size is below 1, or if the image is
		/// smaller than Mode in either dimension.
		/// </summary>
		protected unsafe void DrawImageCompress(bool Alpha, EvreRaCompressMode Mode, int X, int Y, int Width, int Height, EvreRaImage Image)
		{
			if (Image != null) {
				if (Image.pMem != null) {
					if (Width >= 1 && Height >= 1) {
						int bX, eX, bY, eY, nX, nY, bX0, bY0;
						int nImageWidth=Image.MyWidth;
						if (nImageWidth >= (int)(Mode)) {
							int nImageHeight=Image.MyHeight;
							if (nImageHeight >= (int)(Mode)) {

								// Width and Height are cut so that X+Width and Y+Height stay
								// within the reduced image size. Example: an image 300 wide with
								// Mode 3 gives nW 100, so X 20 and Width 100 become Width 80.
								int nW=nImageWidth / (int)(Mode);
								if (X+Width > nW) {
									Width=nW - X;
								}
								int nH=nImageHeight / (int)(Mode);
								if (Y+Height > nH) {
									Height=nH - Y;
								}
								// The cut can leave nothing to draw, so the size is checked again.
								if (Width >= 1 && Height >= 1) {

									eX=MyMaxX;
									if (X < eX) {
										bX0=MyBeginX;
										if (Width+X > bX0) {
											eY=MyMaxY;
											if (Y < eY) {
												bY0=MyBeginY;
												if (Height+Y > bY0) {
													bX=X;
													nX=Width+X;
													bY=Y;
													nY=Height+Y;
													if (X < bX0) bX=bX0;
													if (nX > eX) nX=eX;
													if (Y < bY0) bY=bY0;
													if (nY > eY) nY=eY;

													// Mode values 1 to 4 map to cases 0 to 3, and any
													// other value draws nothing.
													switch (((int)(Mode))-1) {
													case 0:
														// With a Mode value of 1, the routine is picked by
														// how many whole times the image fits into MyWidth
														// and MyHeight, each ratio raised to at least 1.
														// Example: image 1000x500, MyWidth 400, MyHeight 300
														// gives 2 and 1, which selects
														// DrawImageCompressWidth2XTo3XHeight1XTo2XAlpha.
														// This branch calls only Alpha routines, whatever
														// the Alpha flag is.
														int nXMostAll=nImageWidth/MyWidth;
														int nYMostAll=nImageHeight/MyHeight;
														if (nXMostAll < 1) nXMostAll=1;
														if (nYMostAll < 1 || nYMostAll == 1) {
															if (nXMostAll == 1) {
																DrawImageCompressWidth1XTo2XHeight1XTo2XAlpha(bX, nX, bY, nY, Image);
															}
															else if (nXMostAll == 2) {
																DrawImageCompressWidth2XTo3XHeight1XTo2XAlpha(bX, nX, bY, nY, Image);
															}
															else if (nXMostAll == 3) {
																DrawImageCompressWidth3XTo4XHeight1XTo2XAlpha(bX, nX, bY, nY, Image);
															}
															else {
																DrawImageCompressWidth4XToxXHeight1XTo2XAlpha(bX, nX, bY, nY, Image);
															}
														}
														else if (nYMostAll == 2) {
															if (nXMostAll == 1) {
																DrawImageCompressWidth1XTo2XHeight2XTo3XAlpha(bX, nX, bY, nY, Image);
															}
															else if (nXMostAll == 2) {
																DrawImageCompressWidth2XTo3XHeight2XTo3XAlpha(bX, nX, bY, nY, Image);
															}
															else if (nXMostAll == 3) {
																DrawImageCompressWidth3XTo4XHeight2XTo3XAlpha(bX, nX, bY, nY, Image);
															}
															else {
																DrawImageCompressWidth4XToxXHeight2XTo3XAlpha(bX, nX, bY, nY, Image);
															}
														}
														else {
															// Height ratio 3 or more: ratios 1 and 2 wide have
															// their own 3X and 4X-and-above height routines.
															if (nXMostAll == 1) {
																if (nYMostAll == 3) {
																	DrawImageCompressWidth1XTo2XHeight3XTo4XAlpha(bX, nX, bY, nY, Image);
																}
																else {
																	DrawImageCompressWidth1XTo2XHeight4XToxXAlpha(bX, nX, bY, nY, Image);
																}
															}
															else if (nXMostAll == 2) {
																if (nYMostAll == 3) {
																	DrawImageCompressWidth2XTo3XHeight3XTo4XAlpha(bX, nX, bY, nY, Image);
																}
																else {
																	DrawImageCompressWidth2XTo3XHeight4XToxXAlpha(bX, nX, bY, nY, Image);
																}
															}
															else if (nXMostAll == 3 && nYMostAll == 3) {
																DrawImageCompressWidth3XTo4XHeight3XTo4XAlpha(bX, nX, bY, nY, Image);
															}
															else {
																DrawImageCompressAlpha(bX, nX, bY, nY, Image);
															}
														}

														break;
													// Mode values 2, 3 and 4 pick the matching
													// fixed-ratio routine, using its alpha form when
													// Alpha is set.
													case 1:
														if (Alpha) {
															DrawImageCompress2XAlpha(bX, nX, bY, nY, Image);
														}
														else
														{
															DrawImageCompress2X(bX, nX, bY, nY, Image);
														}
														break;
													case 2:
														if (Alpha) {
															DrawImageCompress3XAlpha(bX, nX, bY, nY, Image);
														}
														else
														{
															DrawImageCompress3X(bX, nX, bY, nY, Image);
														}
														break;
													case 3:
														if (Alpha) {
															DrawImageCompress4XAlpha(bX, nX, bY, nY, Image);
														}
														else
														{
															DrawImageCompress4X(bX, nX, bY, nY, Image);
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
			}
		}

		/// <summary>
		/// Scales the whole image into the Width by Height rectangle at X, Y and draws only the
		/// part inside the control bounds. It acts only when the target is no larger than the image
		/// in both dimensions, so this overload only shrinks.
		/// </summary>
		protected unsafe void DrawImageCompress(int X, int Y, int Width, int Height, EvreRaImage Image)
		{
			if (Image != null) {
				int bX, eX, bY, eY, nX, nY, bX0, bY0;
				UInt32* pMemFrom=Image.pMem;
				if (pMemFrom != null) {
					if (Width >= 1 && Height >= 1) {
						int nImgWidth=Image.MyWidth;
						if (Width <= nImgWidth) {
							int nImgHeight=Image.MyHeight;
							if (Height <= nImgHeight) {
								eX=MyMaxX;
								if (X < eX) {
									bX0=MyBeginX;
									if (Width+X > bX0) {
										eY=MyMaxY;
										if (Y < eY) {
											bY0=MyBeginY;
											if (Height+Y > bY0) {
												bX=X;
												nX=Width+X;
												bY=Y;
												nY=Height+Y;
												if (X < bX0) bX=bX0;
												if (nX > eX) nX=eX;
												if (Y < bY0) bY=bY0;
												if (nY > eY) nY=eY;
												// Finds the source pixel under the first visible
												// destination pixel. The row is
												// (bY-Y)*imgHeight/Height, stepped by the MyMemWidth
												// row stride, and the column is
												// (bX-X)*imgWidth/Width; the long casts keep the
												// products from overflowing int. Example: 400x200
												// into 100x50 with clip starting 10 right and 5 down
												// gives row 20 and column 40.
												long nOffset=Image.MyMemWidth*((long)(bY-Y)*nImgHeight/Height)+(long)(bX-X)*nImgWidth/Width;
												// The offset counts 32-bit pixels, so it is
												// multiplied by 4 to get a byte address.
												byte* pFrom=(byte*)pMemFrom+nOffset*4;
												// Receives the clipped destination origin and size,
												// the source start, and the full source and target
												// sizes, so the scale ratio stays that of the whole
												// image.
												CompressWidthHeight(bX, bY, nX-bX, nY-bY, pFrom, nImgWidth, nImgHeight, Width, Height);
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
