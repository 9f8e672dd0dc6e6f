using System;

namespace EvreRa
{
	public partial class EvreRaColor
	{
		private static void CreateLiniear(uint[] ColorArray, int Start, int Count, uint Begin, uint End)
		{
			CreateCurve(ColorArray, Start, Count, 0, 0, 0, Begin, Begin, End);
		}
		private static void CreateSinus(uint[] ColorArray, int Start, int Count, double Factor, uint Begin, uint End)
		{
			CreateCurve(ColorArray, Start, Count, 1, Factor, 0, Begin, Begin, End);
		}
		private static void CreateSinus(uint[] ColorArray, int Start, int Count, double Factor, double FactorBetween, uint Begin, uint Between, uint End)
		{
			CreateCurve(ColorArray, Start, Count, 1, Factor, FactorBetween, Begin, Between, End);
		}
		private static void CreateCosinus(uint[] ColorArray, int Start, int Count, double Factor, uint Begin, uint End)
		{
			CreateCurve(ColorArray, Start, Count, 2, Factor, 0, Begin, Begin, End);
		}
		/// <summary>
		/// Fills Count entries from Start, the first being Begin and the last End. The position t
		/// (0..1) runs linearly, bent by Factor toward a quarter sine (Curve 1, fast start) or
		/// one minus a quarter cosine (Curve 2, slow start). Between sits at t = FactorBetween.
		/// Each ARGB channel is interpolated on its own.
		/// </summary>
		private static void CreateCurve(uint[] ColorArray, int Start, int Count, int Curve, double Factor, double FactorBetween, uint Begin, uint Between, uint End)
		{
			for (int i = 0; i < Count; i++)
			{
				double t = Count > 1 ? (double)i / (Count - 1) : 0;
				if (Curve == 1)
					t = (1 - Factor) * t + Factor * Math.Sin(t * Math.PI * 0.5);
				else if (Curve == 2)
					t = (1 - Factor) * t + Factor * (1 - Math.Cos(t * Math.PI * 0.5));
				if (t <= FactorBetween && FactorBetween > 0)
					ColorArray[Start + i] = MixColor(Begin, Between, t / FactorBetween);
				else
					ColorArray[Start + i] = MixColor(Between, End, (t - FactorBetween) / (1 - FactorBetween));
			}
		}
		private static uint MixColor(uint A, uint B, double t)
		{
			uint c = 0;
			for (int s = 0; s < 32; s += 8)
			{
				double a = (A >> s) & 0xff, b = (B >> s) & 0xff;
				c |= (uint)(a + (b - a) * t + 0.5) << s;
			}
			return c;
		}
	}
}
