using System;

namespace EvreRa
{
	// The 1:1 image draws the bool wrappers call, their "disabled" forms, and the column colour bar.
	public partial class EvreRaSurface
	{
		/// <summary>Copies the Width x Height block of Image at ImageX, ImageY to X, Y.</summary>
		public void DrawImage(int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY) { DrawImageBlock(X, Y, Width, Height, Image, ImageX, ImageY, EvreRaMode.Normal, false, false, 0); }
		/// <summary>Copies the whole Image to PosX, PosY.</summary>
		public void DrawImage(EvreRaImage Image, int PosX, int PosY) { DrawImageBlock(PosX, PosY, int.MaxValue, int.MaxValue, Image, 0, 0, EvreRaMode.Normal, false, false, 0); }
		/// <summary>Draws the opaque (alpha 255) pixels of the block; the others stay.</summary>
		public void DrawImageTransparent(int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY) { DrawImageBlock(X, Y, Width, Height, Image, ImageX, ImageY, EvreRaMode.Transparent, false, false, 0); }
		/// <summary>Blends the block over the surface by each pixel's alpha, as DrawImageAlpha(Image, x, y).</summary>
		public void DrawImageAlpha(int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY) { DrawImageBlock(X, Y, Width, Height, Image, ImageX, ImageY, EvreRaMode.Alpha, false, false, 0); }

		// Disabled look: each pixel is drawn in its grey value, mixed half and half with BackColor
		// where one is given.
		public void DrawImageDisable(int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, uint BackColor) { DrawImageBlock(X, Y, Width, Height, Image, ImageX, ImageY, EvreRaMode.Normal, true, true, BackColor); }
		public void DrawImageDisable(int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY) { DrawImageBlock(X, Y, Width, Height, Image, ImageX, ImageY, EvreRaMode.Normal, true, false, 0); }
		public void DrawImageDisable(EvreRaImage Image, int PosX, int PosY, uint BackColor) { DrawImageBlock(PosX, PosY, int.MaxValue, int.MaxValue, Image, 0, 0, EvreRaMode.Normal, true, true, BackColor); }
		public void DrawImageDisable(EvreRaImage Image, int PosX, int PosY) { DrawImageBlock(PosX, PosY, int.MaxValue, int.MaxValue, Image, 0, 0, EvreRaMode.Normal, true, false, 0); }
		public void DrawImageTransparentDisable(int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY) { DrawImageBlock(X, Y, Width, Height, Image, ImageX, ImageY, EvreRaMode.Transparent, true, false, 0); }
		public void DrawImageTransparentDisable(EvreRaImage Image, int PosX, int PosY) { DrawImageBlock(PosX, PosY, int.MaxValue, int.MaxValue, Image, 0, 0, EvreRaMode.Transparent, true, false, 0); }
		public void DrawImageAlphaDisable(int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY) { DrawImageBlock(X, Y, Width, Height, Image, ImageX, ImageY, EvreRaMode.Alpha, true, false, 0); }
		public void DrawImageAlphaDisable(EvreRaImage Image, int PosX, int PosY) { DrawImageBlock(PosX, PosY, int.MaxValue, int.MaxValue, Image, 0, 0, EvreRaMode.Alpha, true, false, 0); }

		/// <summary>
		/// The one 1:1 image routine: the block of Image at ImageX, ImageY goes to X, Y, clipped
		/// to the image and to the clip area. Mode: Normal copies, Transparent copies alpha-255
		/// pixels only, Alpha blends. Disable turns each pixel grey first (alpha kept).
		/// </summary>
		private unsafe void DrawImageBlock(int X, int Y, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, EvreRaMode Mode, bool Disable, bool UseBackColor, uint BackColor)
		{
			if (Image == null || Image.pMem == null || pMem == null) return;
			if (ImageX < 0) { X -= ImageX; Width += ImageX; ImageX = 0; }
			if (ImageY < 0) { Y -= ImageY; Height += ImageY; ImageY = 0; }
			if (Width > Image.MyWidth - ImageX) Width = Image.MyWidth - ImageX;
			if (Height > Image.MyHeight - ImageY) Height = Image.MyHeight - ImageY;
			if (X < MyBeginX) { ImageX += MyBeginX - X; Width -= MyBeginX - X; X = MyBeginX; }
			if (Y < MyBeginY) { ImageY += MyBeginY - Y; Height -= MyBeginY - Y; Y = MyBeginY; }
			if (Width > MyMaxX - X) Width = MyMaxX - X;
			if (Height > MyMaxY - Y) Height = MyMaxY - Y;
			if (Width < 1 || Height < 1) return;
			for (long row = 0; row < Height; row++)
			{
				uint* pDest = pMem + ((Y + row) * MyMemWidth + X);
				uint* pSource = Image.pMem + ((ImageY + row) * Image.MyMemWidth + ImageX);
				for (int i = 0; i < Width; i++)
				{
					uint Color = pSource[i];
					if (Disable) Color = DisableColor(Color, UseBackColor, BackColor);
					if (Mode == EvreRaMode.Normal || (Mode == EvreRaMode.Transparent && (Color >> 24) == 255))
						pDest[i] = Color;
					else if (Mode == EvreRaMode.Alpha)
						BlendPixel(pDest + i, Color);
				}
			}
		}

		/// <summary>Grey value (0.299 R + 0.587 G + 0.114 B) of Color, optionally averaged with BackColor; alpha kept.</summary>
		internal static uint DisableColor(uint Color, bool UseBackColor, uint BackColor)
		{
			uint Grey = (((Color >> 16) & 0xFF) * 299 + ((Color >> 8) & 0xFF) * 587 + (Color & 0xFF) * 114) / 1000;
			uint R = Grey, G = Grey, B = Grey;
			if (UseBackColor)
			{
				R = (Grey + ((BackColor >> 16) & 0xFF)) / 2;
				G = (Grey + ((BackColor >> 8) & 0xFF)) / 2;
				B = (Grey + (BackColor & 0xFF)) / 2;
			}
			return (Color & 0xFF000000) | (R << 16) | (G << 8) | B;
		}

		/// <summary>
		/// Draws Count columns, each Height pixels tall; column PosX + n takes colour array entry
		/// Index + n (the column form of DrawColorLineX's Index/Count overload). Ignored unless
		/// Index and Count lie within the array and Height is at least 1.
		/// </summary>
		public void DrawColorLineY(int PosX, int PosY, int Height, EvreRaColor Color, int Index, int Count)
		{
			uint[] ColorArray = Color.MyColorArray;
			if (Index >= 0 && Count >= 1 && ColorArray.Length >= (Index + Count) && Height >= 1)
			{
				for (int i = 0; i < Count; i++) DrawLineY(PosX + i, PosY, Height, ColorArray[Index + i]);
			}
		}
	}
}
