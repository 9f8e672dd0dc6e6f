/*
 * Fills small images from a formula and runs one EvreRaStretch call per case, then reads single
 * pixels back with Px, so each expected value can be worked out by hand. The cases cover averaging
 * when shrinking, repetition when enlarging, forced opaque alpha, blending over opaque and
 * transparent targets, a transparent key, writing only inside the clip, and the 2x border corner.
 */
using System;
using EvreRa;
using Xunit;
using static Tests.TestFiles;

namespace Tests
{
	// EvreRaStretch scales a source rectangle of an EvreRaImage into an EvreRaClip.
	public unsafe class StretchTests
	{
		// An image whose pixel i holds Pixel(i).
		static EvreRaImage Make(int Width, int Height, Func<int, uint> Pixel)
		{
			EvreRaImage Image = new EvreRaImage(Width, Height, true);
			uint* p = (uint*)Image.Memory;
			// Pixels are row-major, so i is y * Width + x; pixel (2, 1) of a 3-wide image gets
			// Pixel(5).
			for (int i = 0; i < Width * Height; i++)
				p[i] = Pixel(i);
			return Image;
		}

		static EvreRaClip Whole(EvreRaImage Image) => new EvreRaClip(Image.Memory, Image.Width, 0, Image.Width, 0, Image.Height);

		// 4 x 4 source: alpha 0x80, red = 16 * i, blue = 8 * i.
		static EvreRaImage Source() => Make(4, 4, i => 0x80000000u | (uint)(i * 16) << 16 | (uint)(i * 8));

		[Fact]
		public void HalfSizeAveragesEachTwoByTwoBlock()
		{
			using (EvreRaImage Target = new EvreRaImage(2, 2, true))
			{
				EvreRaStretch.DrawImageARGB(Whole(Target), 0, 0, 2, 2, Source(), 0, 0, 4, 4);
				// Block (1, 1) holds pixels 10, 11, 14 and 15: red mean 200, blue mean 100.
				Assert.Equal(0x80C80064u, Px(Target, 1, 1));
				// Block (0, 0) holds pixels 0, 1, 4 and 5, whose indices sum to 10: red 16 * 10 /
				// 4 = 40 (0x28), blue 8 * 10 / 4 = 20 (0x14), and alpha 0x80 is kept.
				Assert.Equal(0x80280014u, Px(Target, 0, 0));
			}
		}

		[Fact]
		public void RGBShrinkWritesOpaqueAlpha()
		{
			using (EvreRaImage Target = new EvreRaImage(2, 2, true))
			{
				EvreRaStretch.DrawImageRGB(Whole(Target), 0, 0, 2, 2, Source(), 0, 0, 4, 4);
				// The colour is the same block mean as the ARGB shrink, but the alpha byte comes
				// out 0xFF instead of the source's 0x80.
				Assert.Equal(0xFF280014u, Px(Target, 0, 0));
			}
		}

		[Fact]
		public void EnlargeRepeatsSourcePixels()
		{
			using (EvreRaImage Target = new EvreRaImage(4, 4, true))
			{
				EvreRaImage Image = Make(2, 2, i => 0xFF000000u | (uint)i);
				EvreRaStretch.DrawImageARGB(Whole(Target), 0, 0, 4, 4, Image, 0, 0, 2, 2);
				// Each 2 x 2 block of the target repeats one source pixel: (1, 1) takes source 0
				// and (2, 2) takes source 3.
				Assert.Equal(0xFF000000u, Px(Target, 1, 1));
				Assert.Equal(0xFF000003u, Px(Target, 2, 2));
			}
		}

		[Fact]
		public void ShrinkBelowTwoAveragesUnevenBlocks()
		{
			// 3 columns into 2: target 0 covers column 0, target 1 columns 1 and 2.
			using (EvreRaImage Target = new EvreRaImage(2, 1, true))
			{
				EvreRaImage Image = Make(3, 1, i => 0xFF000000u | (uint)(i * 10));
				EvreRaStretch.DrawImageARGB(Whole(Target), 0, 0, 2, 1, Image, 0, 0, 3, 1);
				Assert.Equal(0xFF000000u, Px(Target, 0, 0));
				// The source values are 0, 10 and 20, so target 1 takes (10 + 20) / 2 = 15, which
				// is 0x0F.
				Assert.Equal(0xFF00000Fu, Px(Target, 1, 0));
			}
		}

		[Fact]
		public void AlphaBlendsOverAnOpaqueTarget()
		{
			using (EvreRaImage Target = Make(2, 2, i => 0xFF0000FFu))
			{
				EvreRaStretch.DrawImageAlpha(Whole(Target), 0, 0, 2, 2, Source(), 0, 0, 4, 4);
				// Blue (20 * 128 + 255 * 127) / 255 = 137, red 40 * 128 / 255 = 20; alpha stays 255.
				Assert.Equal(0xFF140089u, Px(Target, 0, 0));
			}
		}

		[Fact]
		public void AlphaCombinesAlphaOfATranslucentTargetButAlphaBGKeepsIt()
		{
			using (EvreRaImage Over = Make(2, 2, i => 0x000000FFu))
			using (EvreRaImage Back = Make(2, 2, i => 0x000000FFu))
			{
				EvreRaStretch.DrawImageAlpha(Whole(Over), 0, 0, 2, 2, Source(), 0, 0, 4, 4);
				EvreRaStretch.DrawImageAlphaBG(Whole(Back), 0, 0, 2, 2, Source(), 0, 0, 4, 4);
				// Over alpha 0, DrawImageAlpha yields the source mean itself, alpha included;
				// DrawImageAlphaBG blends the colour as if the target were opaque and keeps the
				// target's alpha of 0.
				Assert.Equal(0x80280014u, Px(Over, 0, 0));
				Assert.Equal(0x00140089u, Px(Back, 0, 0));
			}
		}

		[Fact]
		public void TransparentSourcePixelsLeaveTheTarget()
		{
			using (EvreRaImage Target = Make(2, 2, i => 0xFF0000FFu))
			{
				EvreRaImage Image = Make(4, 4, i => 0u);
				EvreRaStretch.DrawImageAlpha(Whole(Target), 0, 0, 2, 2, Image, 0, 0, 4, 4);
				// Every source pixel is 0, so alpha 0 leaves the blend with nothing to add, and
				// key colour 0 skips every pixel.
				EvreRaStretch.DrawImageTransparentARGB(Whole(Target), 0, 0, 2, 2, Image, 0, 0, 4, 4, 0u);
				Assert.Equal(0xFF0000FFu, Px(Target, 1, 1));
			}
		}

		[Fact]
		public void OnlyTheClipIsWritten()
		{
			using (EvreRaImage Target = new EvreRaImage(2, 2, true))
			{
				// Stride 2, columns 1 to 2 and rows 0 to 1, so pixel (1, 0) is the only one inside
				// the clip.
				EvreRaClip Clip = new EvreRaClip(Target.Memory, 2, 1, 2, 0, 1);
				EvreRaStretch.DrawImageARGB(Clip, 0, 0, 2, 2, Source(), 0, 0, 4, 4);
				// Block (1, 0) holds pixels 2, 3, 6 and 7, index sum 18: red 72 (0x48) and blue 36
				// (0x24).
				Assert.Equal(0x80480024u, Px(Target, 1, 0));
				Assert.Equal(0u, Px(Target, 0, 0));
				Assert.Equal(0u, Px(Target, 1, 1));
			}
		}

		[Fact]
		public void BorderCornerTakesTheLeftoverEdgePixels()
		{
			// 5 x 5 image at x2: the last shrunk pixel (1, 1) averages columns and rows 2 to 4.
			using (EvreRaImage Target = new EvreRaImage(2, 2, true))
			{
				EvreRaImage Image = Make(5, 5, i => 0xFF000000u | (uint)i);
				EvreRaStretch.Compress2XARGB(Whole(Target), Image);
				// The plain 2x pass averages 2 x 2 blocks only: pixels 12, 13, 17 and 18 give 60 /
				// 4 = 15.
				Assert.Equal(0xFF00000Fu, Px(Target, 1, 1));
				// The clip holds only pixel (1, 1), which now averages the nine pixels 12 to 14,
				// 17 to 19 and 22 to 24: 162 / 9 = 18, which is 0x12.
				EvreRaStretch.CompressBorderCorner2XARGB(new EvreRaClip(Target.Memory, 2, 1, 2, 1, 2), Image);
				Assert.Equal(0xFF000012u, Px(Target, 1, 1));
			}
		}
	}
}
