namespace EvreRa
{
	public partial class EvreRaStretch
	{
		// How DrawBlocks writes a block's mean: RGB forces alpha 255, ARGB copies the mean alpha,
		// Alpha blends over the target and combines both alphas (as EvreRaSurface.DrawImageAlpha),
		// AlphaBG blends against the target as an opaque background and keeps its alpha (as
		// EvreRaControl.DrawImageAlpha).
		private const int ModeRGB = 0;
		private const int ModeARGB = 1;
		internal const int ModeAlpha = 2;
		private const int ModeAlphaBG = 3;

		/// <summary>
		/// Source blocks for target positions Begin to End - 1 when Size target pixels from Pos show
		/// ImageSize source pixels from ImageStart, mapped as the Array workers map them. An empty
		/// block (enlarging) becomes the one source pixel at its start.
		/// </summary>
		private static void RatioBlocks(long[] B, long[] E, int Begin, int End, int Pos, int Size, int ImageStart, int ImageSize)
		{
			long Origin = (long)Size * ImageStart / ImageSize;
			for (int i = Begin; i < End; i++)
			{
				long n = i - Pos + Origin;
				B[i] = ImageSize * n / Size;
				E[i] = (n + 1) * ImageSize / Size;
				if (E[i] <= B[i])
				{
					E[i] = B[i] + 1;
				}
			}
		}

		/// <summary>
		/// Source blocks of a whole factor: target i covers [Factor*i, Factor*i + Factor). With Edge,
		/// the last whole block runs on to Limit, taking the leftover pixels of the image edge.
		/// </summary>
		private static void FactorBlocks(long[] B, long[] E, int Begin, int End, int Factor, bool Edge, int Limit)
		{
			for (int i = Begin; i < End; i++)
			{
				B[i] = (long)Factor * i;
				E[i] = B[i] + Factor;
				if (Edge && E[i] + Factor > Limit)
				{
					E[i] = Limit;
				}
			}
		}

		/// <summary>
		/// Writes every clip pixel (x, y) from the mean of the source block [X0[x], X1[x]) by
		/// [Y0[y], Y1[y]), in the given mode. The tables are indexed by target coordinates.
		/// </summary>
		private static unsafe void DrawBlocks(EvreRaClip Clip, EvreRaImage Image, long[] X0, long[] X1, long[] Y0, long[] Y1, int Mode)
		{
			long myMemWidth = Clip.MyMemWidth;
			long myMemWidth2 = Image.MyMemWidth;
			for (long y = Clip.MyYb; y < Clip.MyYe; y++)
			{
				byte* ptr = (byte*)(Clip.pMem + y * myMemWidth);
				for (long x = Clip.MyXb; x < Clip.MyXe; x++)
				{
					ulong Blue = 0uL, Green = 0uL, Red = 0uL, Alpha = 0uL;
					for (long sy = Y0[y]; sy < Y1[y]; sy++)
					{
						byte* ptr2 = (byte*)(Image.pMem + sy * myMemWidth2 + X0[x]);
						byte* ptr3 = (byte*)(Image.pMem + sy * myMemWidth2 + X1[x]);
						for (; ptr2 < ptr3; ptr2 += 4)
						{
							Blue += ptr2[0];
							Green += ptr2[1];
							Red += ptr2[2];
							Alpha += ptr2[3];
						}
					}
					ulong Count = (ulong)((X1[x] - X0[x]) * (Y1[y] - Y0[y]));
					PutPixel(ptr + x * 4, (uint)(Blue / Count), (uint)(Green / Count), (uint)(Red / Count), (uint)(Alpha / Count), Mode);
				}
			}
		}

		/// <summary>
		/// Writes one B, G, R, A value into the target pixel by Mode (see ModeRGB).
		/// </summary>
		internal static unsafe void PutPixel(byte* Target, uint B, uint G, uint R, uint A, int Mode)
		{
			if (Mode <= ModeARGB || A == 255)
			{
				Target[0] = (byte)B;
				Target[1] = (byte)G;
				Target[2] = (byte)R;
				if (Mode != ModeAlphaBG)
				{
					Target[3] = (byte)(Mode == ModeRGB ? 255u : A);
				}
			}
			else if (A != 0)
			{
				// Source weight a*255, target weight d*255 - a*d; with an opaque target this is
				// (src*a + dst*(255-a)) / 255.
				uint D = Mode == ModeAlphaBG ? 255u : Target[3];
				uint F = A * 255u;
				uint K = D * 255u - A * D;
				Target[0] = (byte)((B * F + Target[0] * K) / (F + K));
				Target[1] = (byte)((G * F + Target[1] * K) / (F + K));
				Target[2] = (byte)((R * F + Target[2] * K) / (F + K));
				if (Mode == ModeAlpha)
				{
					Target[3] = (byte)(D - A * D / 255u + A);
				}
			}
		}

		/// <summary>
		/// Scales the source rectangle into the target rectangle (PosX, PosY, Width, Height), writing
		/// only the clip: each target pixel gets the mean of the source pixels it covers.
		/// </summary>
		private static void DrawImageBlocks(EvreRaClip Clip, int PosX, int PosY, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight, int Mode)
		{
			// A clip wholly left of or above the surface (negative end) draws nothing.
			if (Clip.MyXe <= Clip.MyXb || Clip.MyYe <= Clip.MyYb) return;
			long[] X0 = new long[Clip.MyXe];
			long[] X1 = new long[Clip.MyXe];
			long[] Y0 = new long[Clip.MyYe];
			long[] Y1 = new long[Clip.MyYe];
			RatioBlocks(X0, X1, Clip.MyXb, Clip.MyXe, PosX, Width, ImageX, ImageWidth);
			RatioBlocks(Y0, Y1, Clip.MyYb, Clip.MyYe, PosY, Height, ImageY, ImageHeight);
			DrawBlocks(Clip, Image, X0, X1, Y0, Y1, Mode);
		}

		/// <summary>
		/// Shrinks the image by a whole Factor with its origin at 0, 0, writing only the clip. Right
		/// and Bottom let the last whole column or row take the image's leftover edge pixels.
		/// </summary>
		private static void CompressFactor(EvreRaClip Clip, EvreRaImage Image, int Factor, bool Right, bool Bottom, int Mode)
		{
			if (Clip.MyXe <= Clip.MyXb || Clip.MyYe <= Clip.MyYb) return;
			long[] X0 = new long[Clip.MyXe];
			long[] X1 = new long[Clip.MyXe];
			long[] Y0 = new long[Clip.MyYe];
			long[] Y1 = new long[Clip.MyYe];
			FactorBlocks(X0, X1, Clip.MyXb, Clip.MyXe, Factor, Right, Image.MyWidth);
			FactorBlocks(Y0, Y1, Clip.MyYb, Clip.MyYe, Factor, Bottom, Image.MyHeight);
			DrawBlocks(Clip, Image, X0, X1, Y0, Y1, Mode);
		}

		// Unscaled copies: (X, Y) is the target position of the image, (PosX, PosY) the source origin.
		public static void DrawImageARGB(EvreRaClip Clip, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) => DrawImageBlocks(Clip, X, Y, Width, Height, Image, PosX, PosY, Width, Height, ModeARGB);
		public static void DrawImageAlpha(EvreRaClip Clip, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) => DrawImageBlocks(Clip, X, Y, Width, Height, Image, PosX, PosY, Width, Height, ModeAlpha);
		public static void DrawImageAlphaBG(EvreRaClip Clip, int X, int Y, int Width, int Height, EvreRaImage Image, int PosX, int PosY) => DrawImageBlocks(Clip, X, Y, Width, Height, Image, PosX, PosY, Width, Height, ModeAlphaBG);

		// The source rectangle shrunk over the whole target Width by Height from 0, 0; the clip
		// picks the part drawn (EvreRaSurface/EvreRaControl.DrawImageCompressRegion pass MyMaxX, MyMaxY).
		public static void CompressRGBArray(EvreRaClip Clip, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight) => DrawImageBlocks(Clip, 0, 0, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, ModeRGB);
		public static void CompressRGBLarge(EvreRaClip Clip, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight) => DrawImageBlocks(Clip, 0, 0, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, ModeRGB);
		public static void CompressRGBSmall(EvreRaClip Clip, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight) => DrawImageBlocks(Clip, 0, 0, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, ModeRGB);
		public static void CompressARGBArray(EvreRaClip Clip, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight) => DrawImageBlocks(Clip, 0, 0, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, ModeARGB);
		public static void CompressARGBLarge(EvreRaClip Clip, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight) => DrawImageBlocks(Clip, 0, 0, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, ModeARGB);
		public static void CompressARGBSmall(EvreRaClip Clip, int Width, int Height, EvreRaImage Image, int ImageX, int ImageY, int ImageWidth, int ImageHeight) => DrawImageBlocks(Clip, 0, 0, Width, Height, Image, ImageX, ImageY, ImageWidth, ImageHeight, ModeARGB);

		// Whole-factor shrinks from 0, 0 (EvreRaCompressMode x2 to x4).
		public static void Compress2XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 2, false, false, ModeRGB);
		public static void Compress3XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 3, false, false, ModeRGB);
		public static void Compress4XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 4, false, false, ModeRGB);
		public static void Compress2XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 2, false, false, ModeARGB);
		public static void Compress3XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 3, false, false, ModeARGB);
		public static void Compress4XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 4, false, false, ModeARGB);

		// The last shrunk column (Right), row (Bottom) or both (Corner), averaged with the leftover
		// edge pixels that an image size not divisible by the factor leaves (DrawImageCompressBorder).
		public static void CompressBorderRight2XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 2, true, false, ModeRGB);
		public static void CompressBorderBottom2XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 2, false, true, ModeRGB);
		public static void CompressBorderCorner2XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 2, true, true, ModeRGB);
		public static void CompressBorderRight3XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 3, true, false, ModeRGB);
		public static void CompressBorderBottom3XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 3, false, true, ModeRGB);
		public static void CompressBorderCorner3XRGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 3, true, true, ModeRGB);
		public static void CompressBorderRightxXRGB(EvreRaClip Clip, EvreRaImage Image, int Factor) => CompressFactor(Clip, Image, Factor, true, false, ModeRGB);
		public static void CompressBorderBottomxXRGB(EvreRaClip Clip, EvreRaImage Image, int Factor) => CompressFactor(Clip, Image, Factor, false, true, ModeRGB);
		public static void CompressBorderCornerxXRGB(EvreRaClip Clip, EvreRaImage Image, int Factor) => CompressFactor(Clip, Image, Factor, true, true, ModeRGB);
		public static void CompressBorderRight2XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 2, true, false, ModeARGB);
		public static void CompressBorderBottom2XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 2, false, true, ModeARGB);
		public static void CompressBorderCorner2XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 2, true, true, ModeARGB);
		public static void CompressBorderRight3XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 3, true, false, ModeARGB);
		public static void CompressBorderBottom3XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 3, false, true, ModeARGB);
		public static void CompressBorderCorner3XARGB(EvreRaClip Clip, EvreRaImage Image) => CompressFactor(Clip, Image, 3, true, true, ModeARGB);
		public static void CompressBorderRightxXARGB(EvreRaClip Clip, EvreRaImage Image, int Factor) => CompressFactor(Clip, Image, Factor, true, false, ModeARGB);
		public static void CompressBorderBottomxXARGB(EvreRaClip Clip, EvreRaImage Image, int Factor) => CompressFactor(Clip, Image, Factor, false, true, ModeARGB);
		public static void CompressBorderCornerxXARGB(EvreRaClip Clip, EvreRaImage Image, int Factor) => CompressFactor(Clip, Image, Factor, true, true, ModeARGB);
	}
}
