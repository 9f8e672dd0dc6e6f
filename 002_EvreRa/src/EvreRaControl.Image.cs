/*
 * Draws EvreRaImage pixel buffers into this control's 32-bit pixel memory (pMem, row pitch
 * MyMemWidth pixels), limited to the half-open window MyBeginX..MyMaxX by MyBeginY..MyMaxY. Each
 * method first intersects the requested area with that window and, where needed, with the image's
 * own extent. It then either writes pixels itself or passes an EvreRaClip holding the surviving
 * rectangle to EvreRaExpanded for integer-factor enlargement. Pixels are four bytes with alpha in
 * the fourth byte: transparent copies keep only fully opaque pixels, shadow draws stamp one color
 * where the source is fully opaque, and alpha draws blend the first three bytes.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Drawing;

namespace EvreRa
{
public unsafe partial class EvreRaControl : ITDMessage, IDisposable
{
	/// <summary>
	/// Draws Image enlarged by Factor so that source pixel (ImageX, ImageY) lands at destination
	/// (PosX, PosY), limited to the box PosX..PosX+Width by PosY..PosY+Height. Factor below 1 draws
	/// nothing, and Factor 1 delegates to the unscaled DrawImage. Otherwise the box is clipped to
	/// the window and then to the enlarged image's edges, and EvreRaExpanded paints only that
	/// rectangle.
	/// </summary>
	protected void DrawImageExpandedFactor(int Factor, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY)
	{
		if (Factor >= 1)
		{
			if (Factor == 1)
			{
				this.DrawImage(PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			// A null image, an image without a buffer, or an empty box draws nothing.
			if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
			{
				int maxX = this.MyMaxX;
				// These four early tests reject a box lying wholly right of, left of, below or
				// above the window, which treats MyBeginX and MyBeginY as inclusive and MyMaxX and
				// MyMaxY as exclusive.
				if (PosX < maxX)
				{
					int beginX = this.MyBeginX;
					if (Width + PosX > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int beginY = this.MyBeginY;
							if (Height + PosY > beginY)
							{
								int width = Image.MyWidth;
								// Accepts only source offsets strictly between minus the image
								// size and the image size on each axis; anything else draws
								// nothing.
								if (ImageX < width && width + ImageX > 0)
								{
									int height = Image.MyHeight;
									if (ImageY < height && height + ImageY > 0)
									{
										int startX = PosX;
										int endX = Width + PosX;
										int startY = PosY;
										int endY = Height + PosY;
										// The box is clamped to the window so that startX..endX
										// and startY..endY stay inside the destination buffer.
										if (PosX < beginX)
										{
											startX = beginX;
										}
										if (endX > maxX)
										{
											endX = maxX;
										}
										if (PosY < beginY)
										{
											startY = beginY;
										}
										if (endY > maxY)
										{
											endY = maxY;
										}
										// The image-edge arithmetic is done in long so that Factor
										// times an offset or width cannot overflow int before the
										// comparisons.
										long imageX = (long)ImageX;
										long imageY = (long)ImageY;
										long factor = (long)Factor;
										long posX = (long)PosX;
										// Example: Factor 3, PosX 10, ImageX 2 and a 5-pixel-wide
										// image give imageLeft 4 and imageRight 19, so the
										// enlarged image covers columns 4 to 18. With ImageX -1
										// instead, imageLeft is 13 and the clamp below moves
										// startX past the empty margin.
										long imageLeft = posX - factor * imageX;
										long imageRight = ((long)Image.Width - imageX) * factor + posX;
										long posY = (long)PosY;
										long imageTop = posY - factor * imageY;
										long imageBottom = ((long)Image.Height - imageY) * factor + posY;
										if ((long)startX < imageLeft)
										{
											startX = (int)imageLeft;
										}
										if ((long)endX > imageRight)
										{
											endX = (int)imageRight;
										}
										if ((long)startY < imageTop)
										{
											startY = (int)imageTop;
										}
										if ((long)endY > imageBottom)
										{
											endY = (int)imageBottom;
										}
										// After the image-edge clamps the rectangle can be empty,
										// for example when the whole box falls in the margin left
										// by a negative ImageX, and then nothing is drawn.
										if (endX - startX >= 1 && endY - startY >= 1)
										{
											// The clip carries the destination buffer, its pitch
											// and the clipped rectangle, while PosX, PosY, ImageX
											// and ImageY go through unclipped so the expander can
											// map each clipped destination pixel back to its
											// source pixel.
											EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, startX, endX, startY, endY);
											EvreRaExpanded.DrawImageFactor(evreRaClip, Factor, PosX, PosY, Image, ImageX, ImageY);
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
	/// Same as the overload above with the source origin fixed at (0, 0): the image's top-left sits
	/// at (PosX, PosY). Only its right and bottom edges need clamping, because its left and top
	/// edges coincide with the box's.
	/// </summary>
	protected void DrawImageExpandedFactor(int Factor, int PosX, int PosY, int Width, int Height, EvreRaImage Image)
	{
		if (Factor >= 1)
		{
			if (Factor == 1)
			{
				this.DrawImage(PosX, PosY, Width, Height, Image, 0, 0);
				return;
			}
			if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
			{
				int maxX = this.MyMaxX;
				if (PosX < maxX)
				{
					int beginX = this.MyBeginX;
					if (Width + PosX > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int beginY = this.MyBeginY;
							if (Height + PosY > beginY)
							{
								int startX = PosX;
								int endX = Width + PosX;
								int startY = PosY;
								int endY = Height + PosY;
								if (PosX < beginX)
								{
									startX = beginX;
								}
								if (endX > maxX)
								{
									endX = maxX;
								}
								if (PosY < beginY)
								{
									startY = beginY;
								}
								if (endY > maxY)
								{
									endY = maxY;
								}
								long factor = Factor;
								// Example: Factor 4, a 10-pixel-wide image and PosX 0 give
								// imageRight 40, so a box 100 wide is cut to columns 0 to 39.
								long imageRight = Image.MyWidth * factor + (long)PosX;
								long imageBottom = Image.MyHeight * factor + (long)PosY;
								if ((long)endX > imageRight)
								{
									endX = (int)imageRight;
								}
								if ((long)endY > imageBottom)
								{
									endY = (int)imageBottom;
								}
								// The rectangle can still be empty here, and then nothing is
								// drawn.
								if (endX - startX >= 1 && endY - startY >= 1)
								{
									EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, startX, endX, startY, endY);
									EvreRaExpanded.DrawImageFactor(evreRaClip, Factor, PosX, PosY, Image, 0, 0);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws the whole image enlarged by Factor with its top-left at (PosX, PosY); the box is the
	/// image size times Factor, so a 16 by 8 image at Factor 3 covers 48 by 24 destination pixels
	/// before window clipping.
	/// </summary>
	protected void DrawImageExpandedFactor(int Factor, int PosX, int PosY, EvreRaImage Image)
	{
		if (Factor >= 1)
		{
			if (Factor == 1)
			{
				this.DrawImage(Image, PosX, PosY);
				return;
			}
			if (Image != null && Image.pMem != null)
			{
				int expandedWidth = Image.MyWidth * Factor;
				int expandedHeight = Image.MyHeight * Factor;
				int maxX = this.MyMaxX;
				if (PosX < maxX)
				{
					int beginX = this.MyBeginX;
					if (PosX + expandedWidth > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int beginY = this.MyBeginY;
							if (PosY + expandedHeight > beginY)
							{
								int startX = PosX;
								int endX = PosX + expandedWidth;
								int startY = PosY;
								int endY = PosY + expandedHeight;
								if (PosX < beginX)
								{
									startX = beginX;
								}
								if (endX > maxX)
								{
									endX = maxX;
								}
								if (PosY < beginY)
								{
									startY = beginY;
								}
								if (endY > maxY)
								{
									endY = maxY;
								}
								// Here the clip is the enlarged image's footprint intersected with
								// the window; the expander starts at source pixel (0, 0).
								EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, startX, endX, startY, endY);
								EvreRaExpanded.DrawImageFactor(evreRaClip, Factor, PosX, PosY, Image, 0, 0);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Alpha-blending counterpart of the first DrawImageExpandedFactor overload, with identical
	/// clipping; Factor 1 falls back to DrawImageAlpha and larger factors go to
	/// DrawImageFactorAlpha.
	/// </summary>
	protected void DrawImageExpandedFactorAlpha(int Factor, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY)
	{
		if (Factor >= 1)
		{
			if (Factor == 1)
			{
				this.DrawImageAlpha(PosX, PosY, Width, Height, Image, ImageX, ImageY);
				return;
			}
			if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
			{
				int maxX = this.MyMaxX;
				if (PosX < maxX)
				{
					int beginX = this.MyBeginX;
					if (Width + PosX > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int beginY = this.MyBeginY;
							if (Height + PosY > beginY)
							{
								int width = Image.MyWidth;
								if (ImageX < width && width + ImageX > 0)
								{
									int height = Image.MyHeight;
									if (ImageY < height && height + ImageY > 0)
									{
										int startX = PosX;
										int endX = Width + PosX;
										int startY = PosY;
										int endY = Height + PosY;
										if (PosX < beginX)
										{
											startX = beginX;
										}
										if (endX > maxX)
										{
											endX = maxX;
										}
										if (PosY < beginY)
										{
											startY = beginY;
										}
										if (endY > maxY)
										{
											endY = maxY;
										}
										// Same long-valued edge computation as the opaque version:
										// imageLeft and imageTop locate source pixel (0, 0),
										// imageRight and imageBottom the far edges.
										long imageX = (long)ImageX;
										long imageY = (long)ImageY;
										long factor = (long)Factor;
										long posX = (long)PosX;
										long imageLeft = posX - factor * imageX;
										long imageRight = ((long)Image.Width - imageX) * factor + posX;
										long posY = (long)PosY;
										long imageTop = posY - factor * imageY;
										long imageBottom = ((long)Image.Height - imageY) * factor + posY;
										if ((long)startX < imageLeft)
										{
											startX = (int)imageLeft;
										}
										if ((long)endX > imageRight)
										{
											endX = (int)imageRight;
										}
										if ((long)startY < imageTop)
										{
											startY = (int)imageTop;
										}
										if ((long)endY > imageBottom)
										{
											endY = (int)imageBottom;
										}
										if (endX - startX >= 1 && endY - startY >= 1)
										{
											EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, startX, endX, startY, endY);
											// Passes the unclipped origin and source offset so the
											// blending expander can locate source pixels for the
											// clipped rectangle.
											EvreRaExpanded.DrawImageFactorAlpha(evreRaClip, Factor, PosX, PosY, Image, ImageX, ImageY);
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
	/// Alpha-blending version with the image's top-left at (PosX, PosY) inside a caller-sized box;
	/// only the right and bottom image edges are clamped.
	/// </summary>
	protected void DrawImageExpandedFactorAlpha(int Factor, int PosX, int PosY, int Width, int Height, EvreRaImage Image)
	{
		if (Factor >= 1)
		{
			if (Factor == 1)
			{
				this.DrawImageAlpha(PosX, PosY, Width, Height, Image, 0, 0);
				return;
			}
			if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
			{
				int maxX = this.MyMaxX;
				if (PosX < maxX)
				{
					int beginX = this.MyBeginX;
					if (Width + PosX > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int beginY = this.MyBeginY;
							if (Height + PosY > beginY)
							{
								int startX = PosX;
								int endX = Width + PosX;
								int startY = PosY;
								int endY = Height + PosY;
								if (PosX < beginX)
								{
									startX = beginX;
								}
								if (endX > maxX)
								{
									endX = maxX;
								}
								if (PosY < beginY)
								{
									startY = beginY;
								}
								if (endY > maxY)
								{
									endY = maxY;
								}
								long factor = Factor;
								long imageRight = Image.MyWidth * factor + (long)PosX;
								long imageBottom = Image.MyHeight * factor + (long)PosY;
								if ((long)endX > imageRight)
								{
									endX = (int)imageRight;
								}
								if ((long)endY > imageBottom)
								{
									endY = (int)imageBottom;
								}
								if (endX - startX >= 1 && endY - startY >= 1)
								{
									EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, startX, endX, startY, endY);
									EvreRaExpanded.DrawImageFactorAlpha(evreRaClip, Factor, PosX, PosY, Image, 0, 0);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Alpha-blending version that draws the whole enlarged image, sized MyWidth times Factor by
	/// MyHeight times Factor.
	/// </summary>
	protected void DrawImageExpandedFactorAlpha(int Factor, int PosX, int PosY, EvreRaImage Image)
	{
		if (Factor >= 1)
		{
			if (Factor == 1)
			{
				this.DrawImageAlpha(Image, PosX, PosY);
				return;
			}
			if (Image != null && Image.pMem != null)
			{
				int expandedWidth = Image.MyWidth * Factor;
				int expandedHeight = Image.MyHeight * Factor;
				int maxX = this.MyMaxX;
				if (PosX < maxX)
				{
					int beginX = this.MyBeginX;
					if (PosX + expandedWidth > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int beginY = this.MyBeginY;
							if (PosY + expandedHeight > beginY)
							{
								int startX = PosX;
								int endX = PosX + expandedWidth;
								int startY = PosY;
								int endY = PosY + expandedHeight;
								if (PosX < beginX)
								{
									startX = beginX;
								}
								if (endX > maxX)
								{
									endX = maxX;
								}
								if (PosY < beginY)
								{
									startY = beginY;
								}
								if (endY > maxY)
								{
									endY = maxY;
								}
								EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, startX, endX, startY, endY);
								EvreRaExpanded.DrawImageFactorAlpha(evreRaClip, Factor, PosX, PosY, Image, 0, 0);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Enlarges Image together with BackImage and passes Color on to
	/// DrawImageFactorAlphaTransparentColor. Both images need buffers and exactly the same width
	/// and height; any mismatch draws nothing. Factor 1 uses the unscaled
	/// DrawImageAlphaTransparentColor.
	/// </summary>
	protected void DrawImageExpandedFactorAlphaTransparentColor(int Factor, int PosX, int PosY, EvreRaImage Image, EvreRaImage BackImage, uint Color)
	{
		if (Factor >= 1)
		{
			if (Factor == 1)
			{
				this.DrawImageAlphaTransparentColor(Image, BackImage, PosX, PosY, Color);
				return;
			}
			if (Image != null && Image.pMem != null && BackImage != null && BackImage.pMem != null)
			{
				int myWidth = Image.MyWidth;
				if (myWidth == BackImage.MyWidth)
				{
					int myHeight = Image.MyHeight;
					if (myHeight == BackImage.MyHeight)
					{
						// The footprint comes from the shared image size, so it matches both
						// images.
						int expandedWidth = myWidth * Factor;
						int expandedHeight = myHeight * Factor;
						int maxX = this.MyMaxX;
						if (PosX < maxX)
						{
							int beginX = this.MyBeginX;
							if (PosX + expandedWidth > beginX)
							{
								int maxY = this.MyMaxY;
								if (PosY < maxY)
								{
									int beginY = this.MyBeginY;
									if (PosY + expandedHeight > beginY)
									{
										int startX = PosX;
										int endX = PosX + expandedWidth;
										int startY = PosY;
										int endY = PosY + expandedHeight;
										if (PosX < beginX)
										{
											startX = beginX;
										}
										if (endX > maxX)
										{
											endX = maxX;
										}
										if (PosY < beginY)
										{
											startY = beginY;
										}
										if (endY > maxY)
										{
											endY = maxY;
										}
										EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, startX, endX, startY, endY);
										EvreRaExpanded.DrawImageFactorAlphaTransparentColor(evreRaClip, Factor, PosX, PosY, Image, BackImage, 0, 0, Color);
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
	/// Paints Color onto each destination pixel whose source pixel has alpha 255 and leaves the
	/// rest untouched, so the opaque shape of the source region becomes a flat-colored shadow. The
	/// source region (PosX, PosY, Width, Height) is clipped to the image first, then its
	/// destination at (X, Y) is clipped to the window.
	/// </summary>
	protected void DrawImageShadowTransparent(int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY, uint Color)
	{
		if (Image != null)
		{
			uint* pMem = Image.pMem;
			if (pMem != null && Width >= 1 && Height >= 1)
			{
				int myWidth = Image.MyWidth;
				if (PosX < myWidth && PosX + Width > 0)
				{
					int myHeight = Image.MyHeight;
					if (PosY < myHeight && PosY + Height > 0)
					{
						// Trimming the source's left edge shifts the destination by the same
						// amount so pixels stay aligned: X 100, PosX -5, Width 20 become X 105,
						// Width 15, PosX 0.
						if (PosX < 0)
						{
							X -= PosX;
							Width += PosX;
							PosX = 0;
						}
						// Trimming the right edge can leave no width at all, and then nothing is
						// drawn; the same holds for the vertical trims below.
						if (Width + PosX > myWidth)
						{
							Width = myWidth - PosX;
						}
						if (Width >= 1)
						{
							if (PosY < 0)
							{
								Y -= PosY;
								Height += PosY;
								PosY = 0;
							}
							if (Height + PosY > myHeight)
							{
								Height = myHeight - PosY;
							}
							if (Height >= 1)
							{
								// The source region is final now; the destination tests below work
								// on X, Y and the trimmed Width and Height.
								int maxX = this.MyMaxX;
								if (X < maxX)
								{
									int beginX = this.MyBeginX;
									if (Width + X > beginX)
									{
										int maxY = this.MyMaxY;
										if (Y < maxY)
										{
											int beginY = this.MyBeginY;
											if (Height + Y > beginY)
											{
												int startX = X;
												int endX = Width + X;
												int startY = Y;
												int endY = Height + Y;
												if (X < beginX)
												{
													startX = beginX;
												}
												if (endX > maxX)
												{
													endX = maxX;
												}
												if (Y < beginY)
												{
													startY = beginY;
												}
												if (endY > maxY)
												{
													endY = maxY;
												}
												// MyMemWidth values are pitches in pixels, so byte
												// addresses below multiply rows and columns by 4.
												uint* dstBase = this.pMem;
												long myMemWidth = (long)this.MyMemWidth;
												uint* srcBase = pMem;
												long srcMemWidth = (long)Image.MyMemWidth;
												// This fixed offset maps a destination coordinate to
												// its source coordinate: source column = destination
												// column + (PosX - X). Row mapping works the same
												// way with offsetY.
												long offsetX = (long)(PosX - X);
												long offsetY = (long)(PosY - Y);
												long row = (long)startY;
												long bottom = (long)endY;
												if (row < bottom)
												{
													long srcOffsetY = offsetY;
													long left = (long)startX;
													long right = (long)endX;
													do
													{
														// Destination and source rows are addressed
														// separately because the two buffers can have
														// different pitches.
														uint* dstRow = (uint*)((long)(row * myMemWidth * 4L) + (long)dstBase);
														uint* srcRow = (uint*)((long)((srcOffsetY + row) * srcMemWidth * 4L) + (long)srcBase);
														long column = left;
														if (column < right)
														{
															int offsetBytes = (int)(offsetX * 4L);
															int columnBytes;
															do
															{
																columnBytes = (int)(column * 4L);
																// Byte 3 of each four-byte source pixel is its
																// alpha; only exactly 255 casts shadow, so partly
																// transparent pixels leave the destination
																// unchanged.
																if (*(byte*)((long)srcRow + (long)(offsetBytes + columnBytes + 3)) == 255)
																{
																	*(int*)((long)columnBytes + (long)dstRow) = (int)Color;
																}
																column += 1L;
															}
															while (column < right);
														}
														row += 1L;
													}
													while (row < bottom);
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
	/// Whole-image shadow: the image's top-left sits at (PosX, PosY), and each fully opaque image
	/// pixel turns the destination pixel under it into Color.
	/// </summary>
	protected void DrawImageShadowTransparent(EvreRaImage Image, int PosX, int PosY, uint Color)
	{
		if (Image != null)
		{
			uint* pMem = Image.pMem;
			if (pMem != null)
			{
				int maxX = this.MyMaxX;
				if (PosX < maxX)
				{
					int imageRight = PosX + Image.MyWidth;
					int beginX = this.MyBeginX;
					if (imageRight > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int imageBottom = PosY + Image.MyHeight;
							int beginY = this.MyBeginY;
							if (imageBottom > beginY)
							{
								int startX = PosX;
								int endX = imageRight;
								int startY = PosY;
								int endY = imageBottom;
								if (PosX < beginX)
								{
									startX = beginX;
								}
								if (endX > maxX)
								{
									endX = maxX;
								}
								if (PosY < beginY)
								{
									startY = beginY;
								}
								if (endY > maxY)
								{
									endY = maxY;
								}
								uint* dstBase = this.pMem;
								long myMemWidth = (long)this.MyMemWidth;
								uint* srcBase = pMem;
								long srcMemWidth = (long)Image.MyMemWidth;
								long offsetX = (long)(-(long)PosX);
								long offsetY = (long)(-(long)PosY);
								long row = (long)startY;
								long bottom = (long)endY;
								if (row < bottom)
								{
									long srcOffsetY = offsetY;
									long left = (long)startX;
									long right = (long)endX;
									do
									{
										uint* dstRow = (uint*)((long)(row * myMemWidth * 4L) + (long)dstBase);
										// The source row pointer is pre-shifted by minus PosX
										// pixels, so the same columnBytes indexes both rows.
										// Example: with PosX 30, destination column 30 reads image
										// column 0.
										uint* srcRow = (uint*)((long)(((srcOffsetY + row) * srcMemWidth + offsetX) * 4L) + (long)srcBase);
										long column = left;
										if (column < right)
										{
											int columnBytes;
											do
											{
												columnBytes = (int)(column * 4L);
												if (*(byte*)((long)srcRow + (long)columnBytes + 3L) == 255)
												{
													*(int*)((long)columnBytes + (long)dstRow) = (int)Color;
												}
												column += 1L;
											}
											while (column < right);
										}
										row += 1L;
									}
									while (row < bottom);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Chooses the enabled or the disabled form of the boxed draw; BackColor reaches only the
	/// disabled form.
	/// </summary>
	protected void DrawImage(bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY, uint BackColor)
	{
		if (Enable)
		{
			this.DrawImage(X, Y, Width, Height, Image, PosX, PosY);
			return;
		}
		this.DrawImageDisable(X, Y, Width, Height, Image, PosX, PosY, BackColor);
	}

	/// <summary>
	/// Same choice without a background color.
	/// </summary>
	protected void DrawImage(bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
	{
		if (Enable)
		{
			this.DrawImage(X, Y, Width, Height, Image, PosX, PosY);
			return;
		}
		this.DrawImageDisable(X, Y, Width, Height, Image, PosX, PosY);
	}

	/// <summary>
	/// Whole-image form of the enabled or disabled choice; BackColor is used only when Enable is
	/// false.
	/// </summary>
	protected void DrawImage(bool Enable, EvreRaImage Image, int PosX, int PosY, uint BackColor)
	{
		if (Enable)
		{
			this.DrawImage(Image, PosX, PosY);
			return;
		}
		this.DrawImageDisable(Image, PosX, PosY, BackColor);
	}

	protected void DrawImage(bool Enable, EvreRaImage Image, int PosX, int PosY)
	{
		if (Enable)
		{
			this.DrawImage(Image, PosX, PosY);
			return;
		}
		this.DrawImageDisable(Image, PosX, PosY);
	}

	/// <summary>
	/// Enabled or disabled choice for the boxed transparent copy.
	/// </summary>
	protected void DrawImageTransparent(bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
	{
		if (Enable)
		{
			this.DrawImageTransparent(X, Y, Width, Height, Image, PosX, PosY);
			return;
		}
		this.DrawImageTransparentDisable(X, Y, Width, Height, Image, PosX, PosY);
	}

	protected void DrawImageTransparent(bool Enable, EvreRaImage Image, int PosX, int PosY)
	{
		if (Enable)
		{
			this.DrawImageTransparent(Image, PosX, PosY);
			return;
		}
		this.DrawImageTransparentDisable(Image, PosX, PosY);
	}

	/// <summary>
	/// Copies the whole image to (PosX, PosY) but writes only fully opaque pixels, whole and
	/// including their alpha byte; every other destination pixel keeps its value, with no blending.
	/// </summary>
	protected void DrawImageTransparent(EvreRaImage Image, int PosX, int PosY)
	{
		if (Image != null)
		{
			uint* pMem = Image.pMem;
			if (pMem != null)
			{
				int maxX = this.MyMaxX;
				if (PosX < maxX)
				{
					int imageRight = PosX + Image.MyWidth;
					int beginX = this.MyBeginX;
					if (imageRight > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int imageBottom = PosY + Image.MyHeight;
							int beginY = this.MyBeginY;
							if (imageBottom > beginY)
							{
								int startX = PosX;
								int endX = imageRight;
								int startY = PosY;
								int endY = imageBottom;
								if (PosX < beginX)
								{
									startX = beginX;
								}
								if (endX > maxX)
								{
									endX = maxX;
								}
								if (PosY < beginY)
								{
									startY = beginY;
								}
								if (endY > maxY)
								{
									endY = maxY;
								}
								// rowLength is the clipped width in pixels and becomes the byte
								// span that marks each row's end.
								long rowLength = (long)endX - (long)startX;
								long row = (long)startY;
								long bottom = (long)endY;
								if (row < bottom)
								{
									int rowBytes = (int)(rowLength * 4L);
									long left = (long)startX;
									long myMemWidth = (long)Image.MyMemWidth;
									long offsetX = (long)(-(long)PosX);
									long offsetY = (long)(-(long)PosY);
									do
									{
										// Each destination row starts at the clipped left column,
										// not at PosX.
										uint* dstRow = (uint*)((long)this.pMem + (row * (long)this.MyMemWidth + left) * 4L);
										uint* dst = dstRow;
										uint* dstEnd = (uint*)((long)dstRow + (long)rowBytes);
										if (dst < dstEnd)
										{
											// The source pointer for this row starts at image
											// column (left - PosX), which is the column under the
											// first clipped destination pixel.
											uint* src = (uint*)((long)pMem + ((offsetY + row) * myMemWidth + (offsetX + left)) * 4L);
											do
											{
												uint pixel = *src;
												// 4278190080 is 0xFF000000; alpha is the top byte of
												// the uint, so this comparison picks exactly the
												// pixels with alpha 255, whatever their color bits.
												if (pixel >= 4278190080u)
												{
													*dst = pixel;
												}
												dst = dst + 1;
												src = src + 1;
											}
											while (dst < dstEnd);
										}
										row += 1L;
									}
									while (row < bottom);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Enabled or disabled choice for the boxed alpha draw.
	/// </summary>
	protected void DrawImageAlpha(bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
	{
		if (Enable)
		{
			this.DrawImageAlpha(X, Y, Width, Height, Image, PosX, PosY);
			return;
		}
		this.DrawImageAlphaDisable(X, Y, Width, Height, Image, PosX, PosY);
	}

	/// <summary>
	/// Enabled or disabled choice for the whole-image alpha draw.
	/// </summary>
	protected void DrawImageAlpha(bool Enable, EvreRaImage Image, int PosX, int PosY)
	{
		if (Enable)
		{
			this.DrawImageAlpha(Image, PosX, PosY);
			return;
		}
		this.DrawImageAlphaDisable(Image, PosX, PosY);
	}

	/// <summary>
	/// Alpha-blends the whole image onto the destination at (PosX, PosY), clipped to the window;
	/// only the three color bytes of the destination are written, and its fourth byte is never
	/// changed.
	/// </summary>
	protected void DrawImageAlpha(EvreRaImage Image, int PosX, int PosY)
	{
		if (Image != null)
		{
			uint* pMem = Image.pMem;
			if (pMem != null)
			{
				int maxX = this.MyMaxX;
				if (PosX < maxX)
				{
					int imageRight = PosX + Image.MyWidth;
					int beginX = this.MyBeginX;
					if (imageRight > beginX)
					{
						int maxY = this.MyMaxY;
						if (PosY < maxY)
						{
							int imageBottom = PosY + Image.MyHeight;
							int beginY = this.MyBeginY;
							if (imageBottom > beginY)
							{
								int startX = PosX;
								int endX = imageRight;
								int startY = PosY;
								int endY = imageBottom;
								if (PosX < beginX)
								{
									startX = beginX;
								}
								if (endX > maxX)
								{
									endX = maxX;
								}
								if (PosY < beginY)
								{
									startY = beginY;
								}
								if (endY > maxY)
								{
									endY = maxY;
								}
								byte* dstBase = (byte*)this.pMem;
								long myMemWidth = (long)this.MyMemWidth;
								uint* srcBase = pMem;
								long srcMemWidth = (long)Image.MyMemWidth;
								long offsetX = (long)(-(long)PosX);
								long offsetY = (long)(-(long)PosY);
								// rowSpan is the clipped row width in bytes, four per pixel.
								long rowSpan = (long)(endX - startX) << 2;
								long row = (long)startY;
								long bottom = (long)endY;
								if (row < bottom)
								{
									int rowBytes = (int)rowSpan;
									long left = (long)startX;
									do
									{
										long dstOffset = (row * myMemWidth + left) * 4L;
										byte* dst = dstBase + dstOffset;
										byte* dstEnd = dst + rowBytes;
										if (dst < dstEnd)
										{
											// src points at the source pixel's alpha byte, so
											// src[-3], src[-2] and src[-1] are its three color
											// bytes; both pointers step one pixel, four bytes, at
											// a time.
											byte* src = (byte*)srcBase + ((offsetY + row) * srcMemWidth + (offsetX + left)) * 4L + 3;
											do
											{
												byte alpha = *src;
												// Alpha 255 copies the color bytes directly, alpha 0
												// leaves the destination pixel as it is, and any
												// other value blends.
												if (alpha == 255)
												{
													dst[0] = src[-3];
													dst[1] = src[-2];
													dst[2] = src[-1];
												}
												else if (alpha != 0)
												{
													// Example: alpha 128, source byte 200, destination
													// byte 100 gives (200 * 128 + 100 * 127) / 255 =
													// 38300 / 255, truncated to 150.
													uint srcWeight = (uint)alpha;
													uint dstWeight = 255u - srcWeight;
													// Each sum is at most 255 * 255 = 65025, so the uint
													// arithmetic cannot overflow; integer division
													// rounds down.
													dst[2] = (byte)((src[-1] * srcWeight + dst[2] * dstWeight) / 255u);
													dst[1] = (byte)((src[-2] * srcWeight + dst[1] * dstWeight) / 255u);
													dst[0] = (byte)((src[-3] * srcWeight + dst[0] * dstWeight) / 255u);
												}
												dst = dst + 4;
												src = src + 4;
											}
											while (dst < dstEnd);
										}
										row += 1L;
									}
									while (row < bottom);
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
