using System;

namespace EvreRa
{
	// Horizontal twins of MemLineY/DrawLineYIntern, rectangle fills and their alpha-blended forms.
	public partial class EvreRaSurface
	{
		/// <summary>
		/// Unclipped horizontal line of Width pixels from PosX on row PosY. Zero or negative Width
		/// writes nothing.
		/// </summary>
		private unsafe void MemLineX(int PosX, int PosY, int Width, uint Color)
		{
			uint* pImageMem = pMem + (PosY * MyMemWidth + PosX);
			uint* psend = pImageMem + Width;
			while (pImageMem < psend)
			{
				*pImageMem = Color;
				pImageMem++;
			}
		}

		/// <summary>Unclipped horizontal line blended with the alpha byte of Color.</summary>
		private unsafe void MemLineXAlpha(int PosX, int PosY, int Width, uint Color)
		{
			uint* pImageMem = pMem + (PosY * MyMemWidth + PosX);
			uint* psend = pImageMem + Width;
			while (pImageMem < psend)
			{
				BlendPixel(pImageMem, Color);
				pImageMem++;
			}
		}

		/// <summary>Unclipped vertical line blended with the alpha byte of Color.</summary>
		private unsafe void MemLineYAlpha(int PosX, int PosY, int Height, uint Color)
		{
			long MemWidth = MyMemWidth;
			uint* pImageMem = pMem + (PosY * MemWidth + PosX);
			uint* psend = pImageMem + Height * MemWidth;
			while (pImageMem < psend)
			{
				BlendPixel(pImageMem, Color);
				pImageMem += MemWidth;
			}
		}

		/// <summary>
		/// Blends Color over one pixel by its alpha byte, by the rule of DrawImageAlpha: 255
		/// replaces, 0 keeps, an opaque pixel stays opaque, a translucent one gets the combined alpha.
		/// </summary>
		private static unsafe void BlendPixel(uint* p, uint Color)
		{
			EvreRaStretch.PutPixel((byte*)p, Color & 0xFF, (Color >> 8) & 0xFF, (Color >> 16) & 0xFF, Color >> 24, EvreRaStretch.ModeAlpha);
		}

		/// <summary>
		/// Clips the rectangle to [BeginX, MaxX) x [BeginY, MaxY); false when nothing is left.
		/// </summary>
		private bool ClipRectangle(ref int PosX, ref int PosY, ref int Width, ref int Height)
		{
			if (Width < 1 || Height < 1) return false;
			int EndX = PosX + Width, EndY = PosY + Height;
			if (PosX < MyBeginX) PosX = MyBeginX;
			if (PosY < MyBeginY) PosY = MyBeginY;
			if (EndX > MyMaxX) EndX = MyMaxX;
			if (EndY > MyMaxY) EndY = MyMaxY;
			Width = EndX - PosX;
			Height = EndY - PosY;
			return Width >= 1 && Height >= 1;
		}

		/// <summary>Horizontal line covering columns [PosX, PosX + Width), clipped.</summary>
		public void DrawLineX(int PosX, int PosY, int Width, uint Color)
		{
			FillRectangleIntern(PosX, PosY, Width, 1, Color);
		}

		/// <summary>Clipped horizontal line; a row outside [BeginY, MaxY) writes nothing.</summary>
		private void DrawLineXIntern(int PosX, int PosY, int Width, uint Color)
		{
			FillRectangleIntern(PosX, PosY, Width, 1, Color);
		}

		/// <summary>Clipped horizontal line blended with the alpha byte of Color.</summary>
		private void DrawLineXAlphaIntern(int PosX, int PosY, int Width, uint Color)
		{
			FillRectangleAlpha(PosX, PosY, Width, 1, Color);
		}

		/// <summary>Clipped vertical line blended with the alpha byte of Color.</summary>
		private void DrawLineYAlphaIntern(int PosX, int PosY, int Height, uint Color)
		{
			FillRectangleAlpha(PosX, PosY, 1, Height, Color);
		}

		/// <summary>Fills the rectangle with Color, clipped to the clip area.</summary>
		public void FillRectangle(int PosX, int PosY, int Width, int Height, uint Color)
		{
			FillRectangleIntern(PosX, PosY, Width, Height, Color);
		}

		private void FillRectangleIntern(int PosX, int PosY, int Width, int Height, uint Color)
		{
			if (ClipRectangle(ref PosX, ref PosY, ref Width, ref Height))
			{
				for (int y = PosY; y < PosY + Height; y++) MemLineX(PosX, y, Width, Color);
			}
		}

		/// <summary>Blends Color over the rectangle by its alpha byte, clipped.</summary>
		public void FillRectangleAlpha(int PosX, int PosY, int Width, int Height, uint Color)
		{
			if (ClipRectangle(ref PosX, ref PosY, ref Width, ref Height))
			{
				for (int y = PosY; y < PosY + Height; y++) MemLineXAlpha(PosX, y, Width, Color);
			}
		}
	}
}
