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
	/// Draws a sub-rectangle of Image enlarged by Factor, with source pixel (ImageX, ImageY)
	/// landing at (PosX, PosY). A Factor below 1 draws nothing, and Factor 1 goes to the plain
	/// copy. Any Width or Height below 1, a null Image, or an image without pixel memory also draws
	/// nothing.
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
			if (Image != null && Image.pMem != null && Width >= 1 && Height >= 1)
			{
				int num = this.MyMaxX;
				if (PosX < num)
				{
					int num2 = this.MyBeginX;
					if (Width + PosX > num2)
					{
						int num3 = this.MyMaxY;
						if (PosY < num3)
						{
							int num4 = this.MyBeginY;
							if (Height + PosY > num4)
							{
								int width = Image.MyWidth;
								// ImageX may be negative. The source rectangle only has to overlap
								// the image somewhere, and the exact clamp to the image edges
								// happens further down in destination space.
								if (ImageX < width && width + ImageX > 0)
								{
									int height = Image.MyHeight;
									if (ImageY < height && height + ImageY > 0)
									{
										// The destination rectangle [PosX, PosX+Width) x [PosY,
										// PosY+Height) is first clamped to the control's drawable
										// area, [MyBeginX, MyMaxX) x [MyBeginY, MyMaxY).
										int num5 = PosX;
										int num6 = Width + PosX;
										int num7 = PosY;
										int num8 = Height + PosY;
										if (PosX < num2)
										{
											num5 = num2;
										}
										if (num6 > num)
										{
											num6 = num;
										}
										if (PosY < num4)
										{
											num7 = num4;
										}
										if (num8 > num3)
										{
											num8 = num3;
										}
										// These values are long so that Factor times an image
										// coordinate cannot overflow int before the clamp.
										long num9 = (long)ImageX;
										long num10 = (long)ImageY;
										long num11 = (long)Factor;
										long num12 = (long)PosX;
										// This is where the image's left edge lands on screen once
										// enlarged. With PosX=10, ImageX=2 and Factor=3, column 0
										// of the image lands at 10-2*3=4. With Image.Width=8 the
										// right edge lands at (8-2)*3+10=28.
										long num13 = num12 - num11 * num9;
										long num14 = ((long)Image.Width - num9) * num11 + num12;
										long num15 = (long)PosY;
										long num16 = num15 - num11 * num10;
										long num17 = ((long)Image.Height - num10) * num11 + num15;
										// The area is clamped to the enlarged image as well, so
										// the expanded drawer never reads outside the image. The
										// casts back to int are in range because each bound only
										// moves inward, past an int value already held.
										if ((long)num5 < num13)
										{
											num5 = (int)num13;
										}
										if ((long)num6 > num14)
										{
											num6 = (int)num14;
										}
										if ((long)num7 < num16)
										{
											num7 = (int)num16;
										}
										if ((long)num8 > num17)
										{
											num8 = (int)num17;
										}
										// Clamping can leave an empty rectangle, and in that case
										// no clip is built.
										if (num6 - num5 >= 1 && num8 - num7 >= 1)
										{
											// The clip carries the destination buffer, its row
											// stride, and the final half-open pixel bounds. The
											// Pos and Image offsets still go to the drawer
											// unchanged, so it can map each clipped pixel back to
											// its source pixel.
											EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, num5, num6, num7, num8);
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
	/// This is the same as the overload above with the source origin fixed at image pixel (0, 0).
	/// The enlarged image therefore spans Image.MyWidth*Factor by Image.MyHeight*Factor pixels from
	/// (PosX, PosY).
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
				int num = this.MyMaxX;
				if (PosX < num)
				{
					int num2 = this.MyBeginX;
					if (Width + PosX > num2)
					{
						int num3 = this.MyMaxY;
						if (PosY < num3)
						{
							int num4 = this.MyBeginY;
							if (Height + PosY > num4)
							{
								int num5 = PosX;
								int num6 = Width + PosX;
								int num7 = PosY;
								int num8 = Height + PosY;
								if (PosX < num2)
								{
									num5 = num2;
								}
								if (num6 > num)
								{
									num6 = num;
								}
								if (PosY < num4)
								{
									num7 = num4;
								}
								if (num8 > num3)
								{
									num8 = num3;
								}
								long num9 = Factor;
								// Only the right and bottom edges need clamping to the image. The
								// left and top already start at PosX/PosY, which is image column
								// and row 0.
								long num10 = Image.MyWidth * num9 + (long)PosX;
								long num11 = Image.MyHeight * num9 + (long)PosY;
								if ((long)num6 > num10)
								{
									num6 = (int)num10;
								}
								if ((long)num8 > num11)
								{
									num8 = (int)num11;
								}
								if (num6 - num5 >= 1 && num8 - num7 >= 1)
								{
									EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, num5, num6, num7, num8);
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
	/// Draws the whole image enlarged by Factor at (PosX, PosY). Its size comes from the image
	/// itself.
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
				// This is the enlarged size in destination pixels. For a 16x12 image at Factor 2
				// the result is 32x24.
				int num = Image.MyWidth * Factor;
				int num2 = Image.MyHeight * Factor;
				int num3 = this.MyMaxX;
				if (PosX < num3)
				{
					int num4 = this.MyBeginX;
					if (PosX + num > num4)
					{
						int num5 = this.MyMaxY;
						if (PosY < num5)
						{
							int num6 = this.MyBeginY;
							if (PosY + num2 > num6)
							{
								int num7 = PosX;
								int num8 = PosX + num;
								int num9 = PosY;
								int num10 = PosY + num2;
								if (PosX < num4)
								{
									num7 = num4;
								}
								if (num8 > num3)
								{
									num8 = num3;
								}
								if (PosY < num6)
								{
									num9 = num6;
								}
								if (num10 > num5)
								{
									num10 = num5;
								}
								// No empty check is needed here. The four overlap tests above
								// guarantee that the clamped rectangle has at least one column and
								// one row.
								EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, num7, num8, num9, num10);
								EvreRaExpanded.DrawImageFactor(evreRaClip, Factor, PosX, PosY, Image, 0, 0);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// This is the alpha-blended form of the sub-rectangle expansion. Clipping is the same as for
	/// DrawImageExpandedFactor, and only the final drawer differs.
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
				int num = this.MyMaxX;
				if (PosX < num)
				{
					int num2 = this.MyBeginX;
					if (Width + PosX > num2)
					{
						int num3 = this.MyMaxY;
						if (PosY < num3)
						{
							int num4 = this.MyBeginY;
							if (Height + PosY > num4)
							{
								int width = Image.MyWidth;
								if (ImageX < width && width + ImageX > 0)
								{
									int height = Image.MyHeight;
									if (ImageY < height && height + ImageY > 0)
									{
										int num5 = PosX;
										int num6 = Width + PosX;
										int num7 = PosY;
										int num8 = Height + PosY;
										if (PosX < num2)
										{
											num5 = num2;
										}
										if (num6 > num)
										{
											num6 = num;
										}
										if (PosY < num4)
										{
											num7 = num4;
										}
										if (num8 > num3)
										{
											num8 = num3;
										}
										long num9 = (long)ImageX;
										long num10 = (long)ImageY;
										long num11 = (long)Factor;
										long num12 = (long)PosX;
										long num13 = num12 - num11 * num9;
										long num14 = ((long)Image.Width - num9) * num11 + num12;
										long num15 = (long)PosY;
										long num16 = num15 - num11 * num10;
										long num17 = ((long)Image.Height - num10) * num11 + num15;
										if ((long)num5 < num13)
										{
											num5 = (int)num13;
										}
										if ((long)num6 > num14)
										{
											num6 = (int)num14;
										}
										if ((long)num7 < num16)
										{
											num7 = (int)num16;
										}
										if ((long)num8 > num17)
										{
											num8 = (int)num17;
										}
										if (num6 - num5 >= 1 && num8 - num7 >= 1)
										{
											EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, num5, num6, num7, num8);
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
	/// This is the alpha-blended expansion with the source origin at image pixel (0, 0). See the
	/// non-alpha overload for the clamping rules.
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
				int num = this.MyMaxX;
				if (PosX < num)
				{
					int num2 = this.MyBeginX;
					if (Width + PosX > num2)
					{
						int num3 = this.MyMaxY;
						if (PosY < num3)
						{
							int num4 = this.MyBeginY;
							if (Height + PosY > num4)
							{
								int num5 = PosX;
								int num6 = Width + PosX;
								int num7 = PosY;
								int num8 = Height + PosY;
								if (PosX < num2)
								{
									num5 = num2;
								}
								if (num6 > num)
								{
									num6 = num;
								}
								if (PosY < num4)
								{
									num7 = num4;
								}
								if (num8 > num3)
								{
									num8 = num3;
								}
								long num9 = Factor;
								long num10 = Image.MyWidth * num9 + (long)PosX;
								long num11 = Image.MyHeight * num9 + (long)PosY;
								if ((long)num6 > num10)
								{
									num6 = (int)num10;
								}
								if ((long)num8 > num11)
								{
									num8 = (int)num11;
								}
								if (num6 - num5 >= 1 && num8 - num7 >= 1)
								{
									EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, num5, num6, num7, num8);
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
	/// This is the alpha-blended expansion of the whole image at (PosX, PosY).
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
				int num = Image.MyWidth * Factor;
				int num2 = Image.MyHeight * Factor;
				int num3 = this.MyMaxX;
				if (PosX < num3)
				{
					int num4 = this.MyBeginX;
					if (PosX + num > num4)
					{
						int num5 = this.MyMaxY;
						if (PosY < num5)
						{
							int num6 = this.MyBeginY;
							if (PosY + num2 > num6)
							{
								int num7 = PosX;
								int num8 = PosX + num;
								int num9 = PosY;
								int num10 = PosY + num2;
								if (PosX < num4)
								{
									num7 = num4;
								}
								if (num8 > num3)
								{
									num8 = num3;
								}
								if (PosY < num6)
								{
									num9 = num6;
								}
								if (num10 > num5)
								{
									num10 = num5;
								}
								EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, num7, num8, num9, num10);
								EvreRaExpanded.DrawImageFactorAlpha(evreRaClip, Factor, PosX, PosY, Image, 0, 0);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Expands Image together with BackImage, passing Color on to the drawer. Both images must have
	/// pixel memory and exactly the same width and height, or nothing is drawn.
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
				int num = Image.MyWidth;
				// The size check comes first because the drawer walks both images with one set of
				// coordinates.
				if (num == BackImage.MyWidth)
				{
					int myHeight = Image.MyHeight;
					if (myHeight == BackImage.MyHeight)
					{
						int num2 = num * Factor;
						int num3 = myHeight * Factor;
						int num4 = this.MyMaxX;
						if (PosX < num4)
						{
							int num5 = this.MyBeginX;
							if (PosX + num2 > num5)
							{
								int num6 = this.MyMaxY;
								if (PosY < num6)
								{
									int num7 = this.MyBeginY;
									if (PosY + num3 > num7)
									{
										int num8 = PosX;
										int num9 = PosX + num2;
										int num10 = PosY;
										int num11 = PosY + num3;
										if (PosX < num5)
										{
											num8 = num5;
										}
										if (num9 > num4)
										{
											num9 = num4;
										}
										if (PosY < num7)
										{
											num10 = num7;
										}
										if (num11 > num6)
										{
											num11 = num6;
										}
										EvreRaClip evreRaClip = new EvreRaClip((void*)this.pMem, (long)this.MyMemWidth, num8, num9, num10, num11);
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
	/// Paints Color over every destination pixel whose source pixel in Image is fully opaque (alpha
	/// exactly 255). Destination pixels under partly transparent or transparent source pixels are
	/// left as they were. The source rectangle starts at image pixel (PosX, PosY), and its top-left
	/// goes to (X, Y).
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
						// The source rectangle is clamped to the image before the destination is
						// clipped. The destination start shifts by the same amount. For example,
						// PosX=-3, X=20 and Width=10 become PosX=0, X=23 and Width=7.
						if (PosX < 0)
						{
							X -= PosX;
							Width += PosX;
							PosX = 0;
						}
						if (Width + PosX > myWidth)
						{
							Width = myWidth - PosX;
						}
						// Clamping at both ends can leave nothing, for example when Width is
						// smaller than -PosX.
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
								int num = this.MyMaxX;
								if (X < num)
								{
									int num2 = this.MyBeginX;
									if (Width + X > num2)
									{
										int num3 = this.MyMaxY;
										if (Y < num3)
										{
											int num4 = this.MyBeginY;
											if (Height + Y > num4)
											{
												int num5 = X;
												int num6 = Width + X;
												int num7 = Y;
												int num8 = Height + Y;
												if (X < num2)
												{
													num5 = num2;
												}
												if (num6 > num)
												{
													num6 = num;
												}
												if (Y < num4)
												{
													num7 = num4;
												}
												if (num8 > num3)
												{
													num8 = num3;
												}
												uint* ptr = this.pMem;
												long myMemWidth = (long)this.MyMemWidth;
												uint* ptr2 = pMem;
												long myMemWidth2 = (long)Image.MyMemWidth;
												// This fixed offset maps a destination coordinate to
												// its source coordinate: source column = destination
												// column + (PosX - X). Row mapping works the same
												// way with num10.
												long num9 = (long)(PosX - X);
												long num10 = (long)(PosY - Y);
												long num11 = (long)num7;
												long num12 = (long)num8;
												if (num11 < num12)
												{
													long num13 = num10;
													long num14 = (long)num5;
													long num15 = (long)num6;
													do
													{
														// Addresses are built in bytes at 4 bytes per pixel,
														// using each buffer's own MyMemWidth stride, not its
														// visible width.
														uint* ptr3 = (uint*)((long)(num11 * myMemWidth * 4L) + (long)ptr);
														uint* ptr4 = (uint*)((long)((num13 + num11) * myMemWidth2 * 4L) + (long)ptr2);
														long num16 = num14;
														if (num16 < num15)
														{
															int num17 = (int)(num9 * 4L);
															int num18;
															do
															{
																num18 = (int)(num16 * 4L);
																// Byte +3 of each 32-bit pixel is the alpha channel,
																// the top byte of the little-endian uint.
																if (*(byte*)((long)ptr4 + (long)(num17 + num18 + 3)) == 255)
																{
																	*(int*)((long)num18 + (long)ptr3) = (int)Color;
																}
																num16 += 1L;
															}
															while (num16 < num15);
														}
														num11 += 1L;
													}
													while (num11 < num12);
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
	/// This is the shadow pass for the whole image at (PosX, PosY). Image pixel (0, 0) maps to
	/// destination (PosX, PosY).
	/// </summary>
	protected void DrawImageShadowTransparent(EvreRaImage Image, int PosX, int PosY, uint Color)
	{
		if (Image != null)
		{
			uint* pMem = Image.pMem;
			if (pMem != null)
			{
				int num = this.MyMaxX;
				if (PosX < num)
				{
					int num2 = PosX + Image.MyWidth;
					int num3 = this.MyBeginX;
					if (num2 > num3)
					{
						int num4 = this.MyMaxY;
						if (PosY < num4)
						{
							int num5 = PosY + Image.MyHeight;
							int num6 = this.MyBeginY;
							if (num5 > num6)
							{
								int num7 = PosX;
								int num8 = num2;
								int num9 = PosY;
								int num10 = num5;
								if (PosX < num3)
								{
									num7 = num3;
								}
								if (num8 > num)
								{
									num8 = num;
								}
								if (PosY < num6)
								{
									num9 = num6;
								}
								if (num10 > num4)
								{
									num10 = num4;
								}
								uint* ptr = this.pMem;
								long myMemWidth = (long)this.MyMemWidth;
								uint* ptr2 = pMem;
								long myMemWidth2 = (long)Image.MyMemWidth;
								// The source column is the destination column minus PosX, folded
								// into the row pointer. It is safe to read at a destination index
								// because the index is clipped to where the image lies.
								long num11 = (long)(-(long)PosX);
								long num12 = (long)(-(long)PosY);
								long num13 = (long)num9;
								long num14 = (long)num10;
								if (num13 < num14)
								{
									long num15 = num12;
									long num16 = (long)num7;
									long num17 = (long)num8;
									do
									{
										uint* ptr3 = (uint*)((long)(num13 * myMemWidth * 4L) + (long)ptr);
										uint* ptr4 = (uint*)((long)(((num15 + num13) * myMemWidth2 + num11) * 4L) + (long)ptr2);
										long num18 = num16;
										if (num18 < num17)
										{
											int num19;
											do
											{
												num19 = (int)(num18 * 4L);
												if (*(byte*)((long)ptr4 + (long)num19 + 3L) == 255)
												{
													*(int*)((long)num19 + (long)ptr3) = (int)Color;
												}
												num18 += 1L;
											}
											while (num18 < num17);
										}
										num13 += 1L;
									}
									while (num13 < num14);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// These Enable overloads select the normal or the disabled look. The disabled drawers, not
	/// this switch, decide how that look is rendered.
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

	protected void DrawImage(bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
	{
		if (Enable)
		{
			this.DrawImage(X, Y, Width, Height, Image, PosX, PosY);
			return;
		}
		this.DrawImageDisable(X, Y, Width, Height, Image, PosX, PosY);
	}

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
	/// Copies only fully opaque pixels: alpha 0xFF, which is 4278190080u or more. Every other
	/// pixel, even a nearly opaque one, leaves the destination untouched. The whole pixel,
	/// including its alpha byte, is written.
	/// </summary>
	protected void DrawImageTransparent(EvreRaImage Image, int PosX, int PosY)
	{
		if (Image != null)
		{
			uint* pMem = Image.pMem;
			if (pMem != null)
			{
				int num = this.MyMaxX;
				if (PosX < num)
				{
					int num2 = PosX + Image.MyWidth;
					int num3 = this.MyBeginX;
					if (num2 > num3)
					{
						int num4 = this.MyMaxY;
						if (PosY < num4)
						{
							int num5 = PosY + Image.MyHeight;
							int num6 = this.MyBeginY;
							if (num5 > num6)
							{
								int num7 = PosX;
								int num8 = num2;
								int num9 = PosY;
								int num10 = num5;
								if (PosX < num3)
								{
									num7 = num3;
								}
								if (num8 > num)
								{
									num8 = num;
								}
								if (PosY < num6)
								{
									num9 = num6;
								}
								if (num10 > num4)
								{
									num10 = num4;
								}
								// This is the row length in pixels after clipping. It becomes a
								// byte span for the end-of-row pointer.
								long num11 = (long)num8 - (long)num7;
								long num12 = (long)num9;
								long num13 = (long)num10;
								if (num12 < num13)
								{
									int num14 = (int)(num11 * 4L);
									long num15 = (long)num7;
									long myMemWidth = (long)Image.MyMemWidth;
									long num16 = (long)(-(long)PosX);
									long num17 = (long)(-(long)PosY);
									do
									{
										uint* ptr = (uint*)((long)this.pMem + (num12 * (long)this.MyMemWidth + num15) * 4L);
										uint* ptr2 = ptr;
										uint* ptr3 = (uint*)((long)ptr + (long)num14);
										if (ptr2 < ptr3)
										{
											// The source pointer for this row starts at image
											// column (num15 - PosX), which is the column under the
											// first clipped destination pixel.
											uint* ptr4 = (uint*)((long)pMem + ((num17 + num12) * myMemWidth + (num16 + num15)) * 4L);
											do
											{
												uint num18 = *ptr4;
												if (num18 >= 4278190080u)
												{
													*ptr2 = num18;
												}
												ptr2 = ptr2 + 1;
												ptr4 = ptr4 + 1;
											}
											while (ptr2 < ptr3);
										}
										num12 += 1L;
									}
									while (num12 < num13);
								}
							}
						}
					}
				}
			}
		}
	}

	protected void DrawImageAlpha(bool Enable, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY)
	{
		if (Enable)
		{
			this.DrawImageAlpha(X, Y, Width, Height, Image, PosX, PosY);
			return;
		}
		this.DrawImageAlphaDisable(X, Y, Width, Height, Image, PosX, PosY);
	}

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
	/// Alpha-blends the whole image at (PosX, PosY). Alpha 255 copies the colour channels, alpha 0
	/// skips the pixel, and anything else mixes them. The destination's own alpha byte is never
	/// changed.
	/// </summary>
	protected void DrawImageAlpha(EvreRaImage Image, int PosX, int PosY)
	{
		if (Image != null)
		{
			uint* pMem = Image.pMem;
			if (pMem != null)
			{
				int num = this.MyMaxX;
				if (PosX < num)
				{
					int num2 = PosX + Image.MyWidth;
					int num3 = this.MyBeginX;
					if (num2 > num3)
					{
						int num4 = this.MyMaxY;
						if (PosY < num4)
						{
							int num5 = PosY + Image.MyHeight;
							int num6 = this.MyBeginY;
							if (num5 > num6)
							{
								int num7 = PosX;
								int num8 = num2;
								int num9 = PosY;
								int num10 = num5;
								if (PosX < num3)
								{
									num7 = num3;
								}
								if (num8 > num)
								{
									num8 = num;
								}
								if (PosY < num6)
								{
									num9 = num6;
								}
								if (num10 > num4)
								{
									num10 = num4;
								}
								byte* ptr = (byte*)this.pMem;
								long myMemWidth = (long)this.MyMemWidth;
								uint* ptr2 = pMem;
								long myMemWidth2 = (long)Image.MyMemWidth;
								long num11 = (long)(-(long)PosX);
								long num12 = (long)(-(long)PosY);
								long num13 = (long)(num8 - num7) << 2;
								long num14 = (long)num9;
								long num15 = (long)num10;
								if (num14 < num15)
								{
									int num16 = (int)num13;
									long num17 = (long)num7;
									do
									{
										long num19 = (num14 * myMemWidth + num17) * 4L;
										byte* ptr3 = ptr + num19;
										byte* ptr4 = ptr3 + num16;
										if (ptr3 < ptr4)
										{
											// The source pointer sits on the alpha byte, so the
											// blue, green and red channels are read at -3, -2 and
											// -1.
											byte* ptr5 = (byte*)ptr2 + ((num12 + num14) * myMemWidth2 + (num11 + num17)) * 4L + 3;
											do
											{
												byte b = *ptr5;
												if (b == 255)
												{
													ptr3[0] = ptr5[-3];
													ptr3[1] = ptr5[-2];
													ptr3[2] = ptr5[-1];
												}
												else if (b != 0)
												{
													uint num20 = (uint)b;
													uint num21 = 255u - num20;
													// This is integer blending: (src*a + dst*(255-a)) /
													// 255. With a=128, src=200 and dst=100 it gives
													// (25600+12700)/255 = 150. The sum is at most
													// 255*255, so the value fits in a byte.
													ptr3[2] = (byte)((ptr5[-1] * num20 + ptr3[2] * num21) / 255u);
													ptr3[1] = (byte)((ptr5[-2] * num20 + ptr3[1] * num21) / 255u);
													ptr3[0] = (byte)((ptr5[-3] * num20 + ptr3[0] * num21) / 255u);
												}
												ptr3 = ptr3 + 4;
												ptr5 = ptr5 + 4;
											}
											while (ptr3 < ptr4);
										}
										num14 += 1L;
									}
									while (num14 < num15);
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
