/*
 * Holds color gradients for drawing control states as arrays of 32-bit ARGB values. Static
 * properties lazily build sixteen-entry palettes, four colors each for the normal, hover, press
 * and border states, and UpdateStyle copies one group of four into the gradient endpoints. An
 * instance stores the endpoints, a curve type, two part sizes and two factors, and keeps a color
 * array whose length equals the sum of the part sizes. The constructors and UpdateStyle fill that
 * array at once through the CreateSinus, CreateCosinus and CreateLiniear helpers. The setters for
 * type, counts, endpoints and factors only store values or resize the array, so Update must be
 * called afterwards to refill it. Static Create overloads build separate arrays without needing an
 * instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace EvreRa
{
	public partial class EvreRaColor
	{
		/// <summary>
		/// Palette caches, each null until its property getter first runs; the getter then
		/// allocates the sixteen entries and returns that same array on every later call.
		/// </summary>
		private static uint[] MyGrayLight;
		private static uint[] MyBlueLight;
		private static uint[] MyGreenLight;
		private static uint[] MyRedLight;
		private static uint[] MyYellowLight;
		private static uint[] MyGray;
		private static uint[] MyBlue;
		private static uint[] MyGreen;
		private static uint[] MyRed;
		private static uint[] MyYellow;
		private static uint[] MyOrange;
		private static uint[] MyGrayDark;
		private static uint[] MyBlueDark;
		private static uint[] MyGreenDark;
		private static uint[] MyRedDark;
		private static uint[] MyYellowDark;
		/// <summary>
		/// Slot numbers within a sixteen-entry palette: 0 to 3 for the normal state, 4 to 7 for
		/// hover, 8 to 11 for press and 12 to 15 for border; each group holds Begin, Between,
		/// Middle and End in that order, and UpdateStyle reads exactly one group.
		/// </summary>
		private static int Index_Begin = 0;			// Anfang
		private static int Index_Between = 1;		// Zwischen
		private static int Index_Middle = 2;		// Mitte
		private static int Index_End = 3;			// Ende
		private static int Index_HoverBegin = 4;	// Hover Anfang
		private static int Index_HoverBetween = 5;	// Hover Zwischen
		private static int Index_HoverMiddle = 6;	// Hover Mitte
		private static int Index_HoverEnd = 7;		// Hover Ende
		private static int Index_PressBegin = 8;	// Pressen Anfang
		private static int Index_PressBetween = 9;	// Pressen Zwischen
		private static int Index_PressMiddle = 10;	// Pressen Mitte
		private static int Index_PressEnd = 11;		// Pressen Ende
		private static int Index_BorderBegin = 12;	// Rahmen Anfang
		private static int Index_BorderBetween = 13;// Rahmen Zwischen
		private static int Index_BorderMiddle = 14;	// Rahmen Mitte
		private static int Index_BorderEnd = 15;	// Rahmen Ende

		/// <summary>
		/// Gradient endpoints as ARGB values: the sinus helper is given MyBegin (plus MyBetween for
		/// the light types) and MyMiddle, the cosinus helper MyMiddle and MyEnd, so MyMiddle is the
		/// joint between the two parts.
		/// </summary>
		internal uint MyBegin;
		internal uint MyBetween;
		internal uint MyMiddle;
		internal uint MyEnd;
		/// <summary>
		/// Decides which helpers Update calls and how the Count, BeginCount and EndCount setters
		/// distribute entries.
		/// </summary>
		internal EvreRaColorType MyType;
		/// <summary>
		/// Sizes of the first (sinus) and second (cosinus) parts of MyColorArray; the second part
		/// starts at index MyBeginCount.
		/// </summary>
		internal int MyBeginCount;
		internal int MyEndCount;
		/// <summary>
		/// Passed to the helpers as curve factors; the Factor and FactorBetween setters clamp
		/// values into the range 0 to 1.
		/// </summary>
		internal double MyFactor;
		internal double MyFactorBetween;
		/// <summary>
		/// Output gradient; every setter that changes a count reallocates it to length MyBeginCount
		/// + MyEndCount when the length differs, and a new array is all zeros until Update or
		/// UpdateStyle fills it.
		/// </summary>
		internal uint[] MyColorArray;
		/// <summary>
		/// Returns the shared cached array itself, so a caller that writes into it changes the
		/// palette for every later caller; the same holds for every palette property below.
		/// </summary>
		public static uint[] GrayLight
		{
			get
			{
				if (MyGrayLight == null)
				{
					MyGrayLight = new uint[16] {
						0xFFF2F2F2, // 0
						0xFFFAFAFA, // 1
						0xFFF0F0F0, // 2
						0xFFE4E4E4, // 3
						0xFFF4F4F4, // 4
						0xFFFFFFFF, // 5
						0xFFF4F4F4, // 6
						0xFFDDDDDD, // 7
						0xFFE4E4E4, // 8
						0xFFE0E0E0, // 9
						0xFFE8E8E8, // 10
						0xFFEDEDED, // 11
						0xFFF2F2F2, // 12
						0xFFFFFFFF, // 13
						0xFFF6F6F6, // 14
						0xFFECECEC, };// 15
				}
				return MyGrayLight;
			}
		}
		public static uint[] Gray
		{
			get
			{
				if (MyGray == null)
				{
                    MyGray = new uint[16] {
						0xFFE8E8E8, // 0
						0xFFF0F0F0, // 1
						0xFFD0D0D0,	// 2
						0xFFB0B0B0,	// 3
						0xFFEAEAEA,	// 4
						0xFFF8F8F8,	// 5
						0xFFD6D6D6,	// 6
						0xFFA8A8A8,	// 7
						0xFFC0C0C0,	// 8
						0xFFB0B0B0,	// 9
						0xFFC0C0C0,	// 10
						0xFFD0D0D0,	// 11
						0xFFE0E0E0,	// 12
						0xFFE8E8E8,	// 13
						0xFFD8D8D8,	// 14
						0xFFC8C8C8, };// 15 
				}
				return MyGray;
			}
		}
		public static uint[] GrayDark
		{
			get
			{
				if (MyGrayDark == null)
				{
					MyGrayDark = new uint[16] {
						0xFFD0D0D0, // 0
						0xFFD8D8D8, // 1
						0xFFA0A0A0,	// 2
						0xFF707070,	// 3
						0xFFE0E0E0,	// 4
						0xFFF0F0F0,	// 5
						0xFFA8A8A8,	// 6
						0xFF606060,	// 7
						0xFF707070,	// 8
						0xFF606060,	// 9
						0xFF707070,	// 10
						0xFFB0B0B0,	// 11
						0xFFC0C0C0,	// 12
						0xFFD0D0D0,	// 13
						0xFFB8B8B8,	// 14
						0xFFB0B0B0, };// 15
				}
				return MyGrayDark;
			}
		}
		public static uint[] RedLight
		{
			get
			{
				if (MyRedLight == null)
				{
					MyRedLight = new uint[16] {
						0xFFFFE4E4,	// 0
						0xFFFFE8E8,	// 1
						0xFFFFE0E0,	// 2
						0xFFFFC8C8,	// 3
						0xFFFFF4F4,	// 4
						0xFFFFFAFA,	// 5
						0xFFFFE8E8,	// 6
						0xFFFFC0C0,	// 7
						0xFFFFC8C8,	// 8
						0xFFFFC0C0,	// 9
						0xFFFFD0D0,	// 10
						0xFFFFD8D8,	// 11
						0xFFFFF4F4,	// 12
						0xFFFFFAFA,	// 13
						0xFFFFF0F0,	// 14
						0xFFFFE0E0, };// 15
				}
				return MyRedLight;
			}
		}
		public static uint[] Red
		{
			get
			{
				if (MyRed == null)
				{
					MyRed = new uint[16] {
						0xFFFFB0B0, // 0
						0xFFFFC0C0, // 1
						0xFFFFA0A0, // 2
						0xFFFF8080, // 3
						0xFFFFC0C0, // 4
						0xFFFFD0D0, // 5
						0xFFFFB0B0, // 6
						0xFFFF6060, // 7
						0xFFFFA0A0,	// 8
						0xFFFF8080,	// 9
						0xFFFF9090,	// 10
						0xFFFFB0B0,	// 11
						0xFFFFC4C4,	// 12
						0xFFFFD0D0,	// 13
						0xFFFFB8B8,	// 14
						0xFFFFA0A0, };// 15
				}
				return MyRed;
			}

		}
		public static uint[] RedDark
		{
			get
			{
				if (MyRedDark == null)
				{
					MyRedDark = new uint[16] {
						0xFFFF7070,	// 0
						0xFFFF8080,	// 1
						0xFFFF0000,	// 2
						0xFFD00000,	// 3
						0xFFFFB0B0,	// 4
						0xFFFFC0C0,	// 5
						0xFFFF4040,	// 6
						0xFFC00000,	// 7
						0xFFFF0000,	// 8
						0xFFD00000,	// 9
						0xFFE00000,	// 10
						0xFFFF8080,	// 11
						0xFFFF8080,	// 12
						0xFFFF9090,	// 13
						0xFFFF7070,	// 14
						0xFFFF6060, };// 15
				}
				return MyRedDark;
			}
		}
		public static uint[] GreenLight
		{
			get
			{
				if (MyGreenLight == null)
				{
					MyGreenLight = new uint[16] {
						0xFFD0FFD0,	// 0
						0xFFE0FFE0,	// 1
						0xFFC0FFC0,	// 2
						0xFFA0FFA0,	// 3
						0xFFE8FFE8,	// 4
						0xFFF0FFF0,	// 5
						0xFFD8FFD8,	// 6
						0xFF80FF80,	// 7
						0xFFA0FFA0,	// 8
						0xFF80FF80,	// 9
						0xFFA0FFA0,	// 10
						0xFFD0FFD0,	// 11
						0xFFE8FFE8,	// 12
						0xFFF8FFF8,	// 13
						0xFFE8FFE8,	// 14
						0xFFC0FFC0, };// 15
				}
				return MyGreenLight;
			}
		}
		public static uint[] Green
		{
			get
			{
				if (MyGreen == null)
				{
					MyGreen = new uint[16] {
						0xFF90FF90,	// 0
						0xFFC0FFC0,	// 1
						0xFF80FF80,	// 2
						0xFF40DF40,	// 3
						0xFFA0FFA0,	// 4
						0xFFD0FFD0,	// 5
						0xFF80FF80,	// 6
						0xFF00DF00,	// 7
						0xFF00FF00,	// 8
						0xFF00EF00,	// 9
						0xFF40FF40,	// 10
						0xFF70FF70,	// 11
						0xFFB0FFB0,	// 12
						0xFFC8FFC8,	// 13
						0xFFA0FFA0,	// 14
						0xFF40FF40, };// 15
				}
				return MyGreen;
			}
		}
		public static uint[] GreenDark
		{
			get
			{
				if (MyGreenDark == null)
				{
					MyGreenDark = new uint[16] {
						0xFF80FF80,	// 0
						0xFFA0FFA0,	// 1
						0xFF00DF00,	// 2
						0xFF008F00,	// 3
						0xFFB0FFB0,	// 4
						0xFFC0FFC0,	// 5
						0xFF00EF00,	// 6
						0xFF008F00,	// 7
						0xFF00DF00,	// 8
						0xFF00BF00,	// 9
						0xFF00CF00,	// 10
						0xFF00FF00,	// 11
						0xFF40FF40,	// 12
						0xFF80FF80,	// 13
						0xFF00EF00,	// 14
						0xFF00DF00, };// 15
				}
				return MyGreenDark;
			}
		}
		public static uint[] BlueLight
		{
			get
			{
				if (MyBlueLight == null)
				{
					MyBlueLight = new uint[16] {
						0xFFE4F4FF,	// 0
						0xFFE8F0FF,	// 1
						0xFFE0E8FF,	// 2
						0xFFC8D8FF,	// 3
						0xFFF4F8FF,	// 4
						0xFFFAFFFF,	// 5
						0xFFE8F0FF,	// 6
						0xFFC0D0FF,	// 7
						0xFFC8D8FF,	// 8
						0xFFC0D0FF,	// 9
						0xFFD0E0FF,	// 10
						0xFFD8E8FF,	// 11
						0xFFF4F8FF,	// 12
						0xFFFAFFFF,	// 13
						0xFFF0F4FF,	// 14
						0xFFD8E8FF, };// 15
				}
				return MyBlueLight;
			}
		}
		public static uint[] Blue
		{
			get
			{
				if (MyBlue == null)
				{
					MyBlue = new uint[16] {
						0xFFBCC4FF,	// 0
						0xFFC8D8FF,	// 1
						0xFFB8C0FF,	// 2
						0xFF8090FF,	// 3
						0xFFD0D8FF,	// 4
						0xFFE8E8FF,	// 5
						0xFFC0C8FF,	// 6
						0xFF8090FF,	// 7
						0xFF90A0FF,	// 8
						0xFFA0A8FF,	// 9
						0xFFB0B8FF,	// 10
						0xFFB0C0FF,	// 11
						0xFFD4DCFF,	// 12
						0xFFE0E4FF,	// 13
						0xFFCCD4FF,	// 14
						0xFFB0C0FF, };// 15
				}
				return MyBlue;
			}
		}
		public static uint[] BlueDark
		{
			get
			{
				if (MyBlueDark == null)
				{
					MyBlueDark = new uint[16] {
						0xFF6060FF,	// 0
						0xFF8080FF,	// 1
						0xFF4040FF,	// 2
						0xFF0000DF,	// 3
						0xFFB0B0FF,	// 4
						0xFFC0C0FF,	// 5
						0xFF5050FF,	// 6
						0xFF0000CF,	// 7
						0xFF0000FF,	// 8
						0xFF0000DF,	// 9
						0xFF0000EF,	// 10
						0xFF8080FF,	// 11
						0xFF7078FF,	// 12
						0xFF8088FF,	// 13
						0xFF6068FF,	// 14
						0xFF5058FF, };// 15
				}
				return MyBlueDark;
			}
		}
		public static uint[] YellowLight
		{
			get
			{
				if (MyYellowLight == null)
				{
					MyYellowLight = new uint[16] {
						0xFFFFFFB0,	// 0
						0xFFFFFFD0,	// 1
						0xFFFFFFA0,	// 2
						0xFFFFFF00,	// 3
						0xFFFFFFD0,	// 4
						0xFFFFFFFF,	// 5
						0xFFFFFFC0,	// 6
						0xFFEFEF00,	// 7
						0xFFFFFF80,	// 8
						0xFFFFFF00,	// 9
						0xFFFFFF60,	// 10
						0xFFFFFFA0,	// 11
						0xFFFFFFE0,	// 12
						0xFFFFFFF0,	// 13
						0xFFFFFFA0,	// 14
						0xFFF0F0A0, };// 15
				}
				return MyYellowLight;
			}
		}
		public static uint[] Yellow
		{
			get
			{
				if (MyYellow == null)
				{
					MyYellow = new uint[16] {
						0xFFFFFF60,	// 0
						0xFFFFFFB0,	// 1
						0xFFFFFF00,	// 2
						0xFFEFEF00,	// 3
						0xFFFFFF60,	// 4
						0xFFFFFFFF,	// 5
						0xFFFFFF20,	// 6
						0xFFDFDF00,	// 7
						0xFFEFEF00,	// 8
						0xFFDFDF00,	// 9
						0xFFEFEF00,	// 10
						0xFFFFFF00,	// 11
						0xFFFFFF80,	// 12
						0xFFFFFFC0,	// 13
						0xFFFFFF60,	// 14
						0xFFF0F040, };// 15
				}
				return MyYellow;
			}
		}
		public static uint[] YellowDark
		{
			get
			{
				if (MyYellowDark == null)
				{
					MyYellowDark = new uint[16] {
						0xFFFFFF00,	// 0
						0xFFFFFF80,	// 1
						0xFFDFDF00,	// 2
						0xFFBFBF00,	// 3
						0xFFFFFF80,	// 4
						0xFFFFFFD0,	// 5
						0xFFEFEF00,	// 6
						0xFFAFAF00,	// 7
						0xFFCFCF00,	// 8
						0xFFAFAF00,	// 9
						0xFFBFBF00,	// 10
						0xFFDFDF00,	// 11
						0xFFFFFF00,	// 12
						0xFFFFFF40,	// 13
						0xFFEFEF40,	// 14
						0xFFDFDF80, };// 15
				}
				return MyYellowDark;
			}
		}
		public static uint[] Orange
		{
			get
			{
				if (MyOrange == null)
				{
					// Entries 8 to 11 and 12 to 15 repeat entries 0 to 3, so the press and border
					// styles get the same four colors as the normal button style.
					MyOrange = new uint[16] { 
						0xFFF5B478,	// 0
						0xFFFFD296,	// 1
						0xFFFFBE82,	// 2
						0xFFEBAA6E, // 3

						0xFFFAB97D,	// 4
						0xFFFFE6AA,	// 5 
						0xFFFFC88C,	// 6
						0xFFF0AF73,	// 7

						0xFFF5B478,	// 8
						0xFFFFD296,	// 9
						0xFFFFBE82,	// 10
						0xFFEBAA6E, // 11

						0xFFF5B478,	// 12
						0xFFFFD296,	// 13
						0xFFFFBE82,	// 14
						0xFFEBAA6E };// 15
				}
				return MyOrange;
			}
		}
		/// <summary>
		/// Plain accessors: changing an endpoint leaves ColorArray as it is until Update is called.
		/// </summary>
		public uint Begin { get { return MyBegin; } set { MyBegin = value; } }
		public uint Between { get { return MyBetween; } set { MyBetween = value; } }
		public uint Middle { get { return MyMiddle; } set { MyMiddle = value; } }
		public uint End { get { return MyEnd; } set { MyEnd = value; } }
		public EvreRaColorType Type
		{
			get
			{
				return MyType;
			}
			set
			{
				MyType = value;
				// Switching type first drops the count the new type has no use for: Cosinus keeps
				// only EndCount, Round and RoundLight keep both, and every other type keeps only
				// BeginCount.
				if (value == EvreRaColorType.Cosinus)
				{
					MyBeginCount = 0;
				}
				else if (value == EvreRaColorType.Round ||
					value == EvreRaColorType.RoundLight)
				{

				}
				else
				{
					MyEndCount = 0;
				}
				// Resizing happens only when the total changes; the zero-filled replacement is a
				// new reference, so an array fetched earlier through ColorArray no longer receives
				// later updates.
				int t = MyEndCount + MyBeginCount;
				if (MyColorArray == null || MyColorArray.Length != t)
				{
					MyColorArray = new uint[t];
				}
			}
		}
		public int Count
		{
			get
			{
				return MyEndCount + MyBeginCount;
			}
			set
			{
				// Negative totals are treated as 0 rather than rejected.
				if (value < 0)
				{
					value = 0;
				}
				int t;
				// Distribution follows the current type; with Round or RoundLight a value of 7
				// gives MyBeginCount 3 and MyEndCount 4, so an odd entry goes to the cosinus part.
				switch (MyType)
				{
					case EvreRaColorType.Cosinus:
						MyBeginCount = 0;
						MyEndCount = value;
						break;
					case EvreRaColorType.Round:
						// Rundes Farbschema
						t = value / 2;
						MyBeginCount = t;
						MyEndCount = value - t;
						break;
					case EvreRaColorType.RoundLight:
						// Rundes Licht Farbschema
						t = value / 2;
						MyBeginCount = t;
						MyEndCount = value - t;
						break;
					// Every other type, such as Linear, Sinus or SinusLight, puts all entries in
					// the first part.
					default:
						MyBeginCount = value;
						MyEndCount = 0;
						break;
				}
				int count = MyEndCount + MyBeginCount;
				if (MyColorArray == null || MyColorArray.Length != count)
				{
					MyColorArray = new uint[count];
				}
			}
		}
		public int BeginCount
		{
			get
			{
				return MyBeginCount;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				// A Cosinus gradient has no sinus part, so any requested begin count is forced to
				// 0.
				if (MyType == EvreRaColorType.Cosinus)
				{
					value = 0;
				}
				MyBeginCount = value;
				int count = MyEndCount + value;
				if (MyColorArray == null || MyColorArray.Length != count)
				{
					MyColorArray = new uint[count];
				}
			}
		}
		public int EndCount
		{
			get
			{
				return MyEndCount;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				// Only types with a cosinus part accept an end count; all others force it to 0.
				switch (MyType)
				{
					case EvreRaColorType.Cosinus:
					case EvreRaColorType.Round:
					case EvreRaColorType.RoundLight:
						break;
					default:
						value = 0;
						break;
				}
				MyEndCount = value;
				int count = MyBeginCount + value;
				if (MyColorArray == null || MyColorArray.Length != count)
				{
					MyColorArray = new uint[count];
				}
			}
		}
		public double Factor
		{
			get
			{
				return MyFactor;
			}
			// Out-of-range values are clamped, e.g. 1.5 is stored as 1 and -0.2 as 0; the array is
			// not recomputed.
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				else if (value > 1)
				{
					value = 1;
				}
				MyFactor = value;
			}
		}
		public double FactorBetween
		{
			get
			{
				return MyFactorBetween;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				else if (value > 1)
				{
					value = 1;
				}
				MyFactorBetween = value;
			}
		}
		/// <summary>
		/// Returns the live array, which a later count or type change may replace.
		/// </summary>
		public uint[] ColorArray { get { return MyColorArray; } }
		/// <summary>
		/// Builds a gradient from one state group of a sixteen-entry palette; any other palette,
		/// including null, yields an empty Linear gradient with zero counts.
		/// </summary>
		public EvreRaColor(EvreRaColorStyle Style, int Count, uint[] ColorArray)
		{
			if (ColorArray != null && ColorArray.Length == 16)
			{
				if (Count < 0)
				{
					Count = 0;
				}
				// The halves must be set before UpdateStyle, which writes into the array using
				// these counts; e.g. Count 9 gives 4 sinus and 5 cosinus entries.
				int t = Count / 2;
				MyBeginCount = t;
				MyEndCount = Count - t;
				MyColorArray = new uint[Count];
				UpdateStyle(Style, ColorArray);
			}
			else
			{
				MyType = EvreRaColorType.Linear;
				MyColorArray = new uint[0];
			}
		}
		/// <summary>
		/// Round light gradient: the sinus helper fills the first half from Begin via Between to
		/// Middle, the cosinus helper the rest from Middle to End.
		/// </summary>
		public EvreRaColor(int Count, double Factor, double FactorBetween, uint Begin, uint Between, uint Middle, uint End)
		{
			if (Count < 0)
			{
				Count = 0;
			}
			// Factors are clamped into 0 to 1 before use, as the property setters do.
			if (Factor < 0)
			{
				Factor = 0;
			}
			else if (Factor > 1)
			{
				Factor = 1;
			}
			if (FactorBetween < 0)
			{
				FactorBetween = 0;
			}
			else if (FactorBetween > 1)
			{
				FactorBetween = 1;
			}
			MyType = EvreRaColorType.RoundLight;
			// Rundes Licht Farbschema
			int first = Count / 2;
			int second = Count - first;
			MyBeginCount = first;
			MyEndCount = second;
			MyFactor = Factor;
			MyFactorBetween = FactorBetween;
			MyBegin = Begin;
			MyBetween = Between;
			MyMiddle = Middle;
			MyEnd = End;
			uint[] ColorArray = new uint[Count];
			MyColorArray = ColorArray;
			// With Count 0 the array stays empty and no helper is called.
			if (Count != 0)
			{
				CreateSinus(ColorArray, 0, first, Factor, FactorBetween, Begin, Between, Middle);
				CreateCosinus(MyColorArray, first, second, Factor, Middle, End);
			}
		}
		/// <summary>
		/// Same split as the light variant but without a Between color, so the sinus helper gets
		/// only Begin and Middle and MyFactorBetween stays 0.
		/// </summary>
		public EvreRaColor(int Count, double Factor, uint Begin, uint Middle, uint End)
		{
			if (Count < 0)
			{
				Count = 0;
			}
			if (Factor < 0)
			{
				Factor = 0;
			}
			else if (Factor > 1)
			{
				Factor = 1;
			}
			MyType = EvreRaColorType.Round;
			int first = Count / 2;
			int second = Count - first;
			MyBeginCount = first;
			MyEndCount = second;
			MyFactor = Factor;
			MyBegin = Begin;
			MyMiddle = Middle;
			MyEnd = End;
			uint[] ColorArray = new uint[Count];
			MyColorArray = ColorArray;
			if (Count != 0)
			{
				CreateSinus(ColorArray, 0, first, Factor, Begin, Middle);
				CreateCosinus(MyColorArray, first, second, Factor, Middle, End);
			}
		}
		/// <summary>
		/// Like the Count-based round light constructor, but the caller sets each part's size
		/// directly; negative sizes become 0.
		/// </summary>
		public EvreRaColor(double Factor, double FactorBetween, uint Begin, uint Between, int BeginCount, uint Middle, uint End, int EndCount)
		{
			if (BeginCount < 0)
			{
				BeginCount = 0;
			}
			if (EndCount < 0)
			{
				EndCount = 0;
			}
			if (Factor < 0)
			{
				Factor = 0;
			}
			else if (Factor > 1)
			{
				Factor = 1;
			}
            MyType = EvreRaColorType.RoundLight;
            // Rundes Licht Farbschema
			MyBeginCount = BeginCount;
			MyEndCount = EndCount;
			MyFactor = Factor;
			MyFactorBetween = FactorBetween;
			MyBegin = Begin;
			MyBetween = Between;
			MyMiddle = Middle;
			MyEnd = End;
			// The array length is the sum of both parts, so the cosinus part begins at index
			// BeginCount.
			int c = BeginCount + EndCount;
			uint[] ColorArray = new uint[c];
			MyColorArray = ColorArray;
			if (c != 0)
			{
				CreateSinus(ColorArray, 0, BeginCount, Factor, FactorBetween, Begin, Between, Middle);
				CreateCosinus(MyColorArray, BeginCount, EndCount, Factor, Middle, End);
			}
		}
		/// <summary>
		/// Round gradient with caller-chosen part sizes and no Between color.
		/// </summary>
		public EvreRaColor(double Factor, uint Begin, int BeginCount, uint Middle, uint End, int EndCount)
		{
			if (BeginCount < 0)
			{
				BeginCount = 0;
			}
			if (EndCount < 0)
			{
				EndCount = 0;
			}
			if (Factor < 0)
			{
				Factor = 0;
			}
			else if (Factor > 1)
			{
				Factor = 1;
			}
			MyType = EvreRaColorType.Round;
			MyBeginCount = BeginCount;
			MyEndCount = EndCount;
			MyFactor = Factor;
			MyBegin = Begin;
			MyMiddle = Middle;
			MyEnd = End;
			int c = BeginCount + EndCount;
			uint[] ColorArray = new uint[c];
			MyColorArray = ColorArray;
			if (c != 0)
			{
				CreateSinus(ColorArray, 0, BeginCount, Factor, Begin, Middle);
				CreateCosinus(MyColorArray, BeginCount, EndCount, Factor, Middle, End);
			}
		}
		/// <summary>
		/// Sinus-only light gradient: all Count entries go to the first part and MyEndCount stays
		/// 0.
		/// </summary>
		public EvreRaColor(int Count, double Factor, double FactorBetween, uint Begin, uint Between, uint Middle)
		{
			if (Count < 0)
			{
				Count = 0;
			}
			if (Factor < 0)
			{
				Factor = 0;
			}
			else if (Factor > 1)
			{
				Factor = 1;
			}
			if (FactorBetween < 0)
			{
				FactorBetween = 0;
			}
			else if (FactorBetween > 1)
			{
				FactorBetween = 1;
			}
			MyType = EvreRaColorType.SinusLight;
			MyBeginCount = Count;
			MyFactor = Factor;
			MyFactorBetween = FactorBetween;
			MyBegin = Begin;
			MyBetween = Between;
			MyMiddle = Middle;
			uint[] ColorArray = null;
			if (Count < 1)
			{
				ColorArray = new uint[0];
			}
			else
			{
				ColorArray = new uint[Count];
				CreateSinus(ColorArray, 0, Count, Factor, FactorBetween, Begin, Between, Middle);
			}
			MyColorArray = ColorArray;
		}
		/// <summary>
		/// The flag picks a single-part gradient; MarshalAs U1 makes the bool cross an interop
		/// boundary as one byte.
		/// </summary>
		public EvreRaColor([MarshalAs(UnmanagedType.U1)]bool Sinus, int Count, double Factor, uint Begin, uint Middle)
		{
			if (Count < 0)
			{
				Count = 0;
			}
			if (Factor < 0)
			{
				Factor = 0;
			}
			else if (Factor > 1)
			{
				Factor = 1;
			}
			MyFactor = Factor;
			uint[] ColorArray = null;
			if (Sinus)
			{
				MyType = EvreRaColorType.Sinus;
				MyBeginCount = Count;
				MyBegin = Begin;
				MyMiddle = Middle;
				if (Count < 1)
				{
					ColorArray = new uint[0];
				}
				else
				{
					ColorArray = new uint[Count];
					CreateSinus(ColorArray, 0, Count, Factor, Begin, Middle);
				}
				MyColorArray = ColorArray;
			}
			else
			{
				MyType = EvreRaColorType.Cosinus;
				MyEndCount = Count;
				// A Cosinus gradient keeps its two colors in MyMiddle and MyEnd because Update's
				// Cosinus case reads those fields, so Update reproduces this same array.
				MyMiddle = Begin;
				MyEnd = Middle;
				if (Count < 1)
				{
					ColorArray = new uint[0];
				}
				else
				{
					ColorArray = new uint[Count];
					CreateCosinus(ColorArray, 0, Count, Factor, Begin, Middle);
				}
				MyColorArray = ColorArray;
			}
		}
		/// <summary>
		/// Linear gradient from Begin to Middle over Count entries, held entirely in the first
		/// part.
		/// </summary>
		public EvreRaColor(int Count, uint Begin, uint Middle)
		{
			if (Count < 0)
			{
				Count = 0;
			}
			MyType = EvreRaColorType.Linear;
			MyBeginCount = Count;
			MyBegin = Begin;
			MyMiddle = Middle;
			uint[] ColorArray = null;
			if (Count < 1)
			{
				ColorArray = new uint[0];
			}
			else
			{
				ColorArray = new uint[Count];
				CreateLiniear(ColorArray, 0, Count, Begin, Middle);
			}
			MyColorArray = ColorArray;
		}
		/// <summary>
		/// Empty Linear gradient; counts, factors and colors keep their zero defaults until set.
		/// </summary>
		public EvreRaColor()
		{
			MyType = EvreRaColorType.Linear;
			MyColorArray = new uint[0];
		}
		/// <summary>
		/// Loads one state group of the palette into the endpoints, sets Round or RoundLight with
		/// Factor 1, and refills MyColorArray in place from the current MyBeginCount and
		/// MyEndCount; it never resizes, so the array length must already equal their sum.
		/// </summary>
		public void UpdateStyle(EvreRaColorStyle Style, uint[] ColorArray)
		{
			// A null palette or one of the wrong length empties the gradient and switches it to
			// Linear; the counts keep their values.
			if (ColorArray == null || ColorArray.Length != 16)
			{
				MyType = EvreRaColorType.Linear;
				MyColorArray = new uint[0];
			}
			else
			{
				switch (Style)
				{
					// Plain styles skip the Between slot and use Round; the light styles also read
					// Between and use a fixed FactorBetween of 0.4 for normal and border, 0.2 for
					// hover and 0.3 for press.
					case EvreRaColorStyle.Button:
						MyType = EvreRaColorType.Round;
						MyFactor = 1;
						MyBegin = ColorArray[Index_Begin];
						MyMiddle = ColorArray[Index_Middle];
						MyEnd = ColorArray[Index_End];
						int first = MyBeginCount;
						int second = MyEndCount;
						// With both counts 0 there is nothing to fill.
						if (first + second != 0)
						{
							CreateSinus(MyColorArray, 0, first, 1, MyBegin, MyMiddle);
							CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
						}
						break;
					case EvreRaColorStyle.ButtonLight:
						MyType = EvreRaColorType.RoundLight;
						MyFactor = 1;
						MyFactorBetween = 0.4;
						MyBegin = ColorArray[Index_Begin];
						MyBetween = ColorArray[Index_Between];
						MyMiddle = ColorArray[Index_Middle];
						MyEnd = ColorArray[Index_End];
						first = MyBeginCount;
						second = MyEndCount;
						if (first + second != 0)
						{
							CreateSinus(MyColorArray, 0, first, 1, 0.4, MyBegin, MyBetween, MyMiddle);
							CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
						}
						break;
					case EvreRaColorStyle.ButtonHover:
						MyType = EvreRaColorType.Round;
						MyFactor = 1;
						MyBegin = ColorArray[Index_HoverBegin];
						MyMiddle = ColorArray[Index_HoverMiddle];
						MyEnd = ColorArray[Index_HoverEnd];
						first = MyBeginCount;
						second = MyEndCount;
						if (first + second != 0)
						{
							CreateSinus(MyColorArray, 0, first, 1, MyBegin, MyMiddle);
							CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
						}
						break;
					case EvreRaColorStyle.ButtonLightHover:
						MyType = EvreRaColorType.RoundLight;
						MyFactor = 1;
						MyFactorBetween = 0.2;
						MyBegin = ColorArray[Index_HoverBegin];
						MyBetween = ColorArray[Index_HoverBetween];
						MyMiddle = ColorArray[Index_HoverMiddle];
						MyEnd = ColorArray[Index_HoverEnd];
						first = MyBeginCount;
						second = MyEndCount;
						if (first + second != 0)
						{
							CreateSinus(MyColorArray, 0, first, 1, 0.2, MyBegin, MyBetween, MyMiddle);
							CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
						}
						break;
					case EvreRaColorStyle.ButtonPress:
						MyType = EvreRaColorType.Round;
						MyFactor = 1;
						MyBegin = ColorArray[Index_PressBegin];
						MyMiddle = ColorArray[Index_PressMiddle];
						MyEnd = ColorArray[Index_PressEnd];
						first = MyBeginCount;
						second = MyEndCount;
						if (first + second != 0)
						{
							CreateSinus(MyColorArray, 0, first, 1, MyBegin, MyMiddle);
							CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
						}
						break;
					case EvreRaColorStyle.ButtonLightPress:
						MyType = EvreRaColorType.RoundLight;
						MyFactor = 1;
						MyFactorBetween = 0.3;
						MyBegin = ColorArray[Index_PressBegin];
						MyBetween = ColorArray[Index_PressBetween];
						MyMiddle = ColorArray[Index_PressMiddle];
						MyEnd = ColorArray[Index_PressEnd];
						first = MyBeginCount;
						second = MyEndCount;
						if (first + second != 0)
						{
							CreateSinus(MyColorArray, 0, first, 1, 0.3, MyBegin, MyBetween, MyMiddle);
							CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
						}
						break;
					case EvreRaColorStyle.Border:
						MyType = EvreRaColorType.Round;
						MyFactor = 1;
						MyBegin = ColorArray[Index_BorderBegin];
						MyMiddle = ColorArray[Index_BorderMiddle];
						MyEnd = ColorArray[Index_BorderEnd];
						first = MyBeginCount;
						second = MyEndCount;
						if (first + second != 0)
						{
							CreateSinus(MyColorArray, 0, first, 1, MyBegin, MyMiddle);
							CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
						}
						break;
					case EvreRaColorStyle.BorderLight:
						MyType = EvreRaColorType.RoundLight;
						MyFactor = 1;
						MyFactorBetween = 0.4;
						MyBegin = ColorArray[Index_BorderBegin];
						MyBetween = ColorArray[Index_BorderBetween];
						MyMiddle = ColorArray[Index_BorderMiddle];
						MyEnd = ColorArray[Index_BorderEnd];
						first = MyBeginCount;
						second = MyEndCount;
						if (first + second != 0)
						{
							CreateSinus(MyColorArray, 0, first, 1, 0.4, MyBegin, MyBetween, MyMiddle);
							CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
						}
						break;
					// Any other style value leaves the gradient unchanged.
					default:
						break;
				}
			}
		}
		/// <summary>
		/// Recomputes MyColorArray in place from the stored type, counts, factors and endpoints;
		/// call it after using the setters, which never refill the array.
		/// </summary>
		public void Update()
		{
			switch (MyType)
			{
				case EvreRaColorType.Linear:
					// Linear, Sinus and SinusLight fill only the first MyBeginCount entries;
					// Cosinus writes MyEndCount entries from index 0 because it has no first part.
					CreateLiniear(MyColorArray, 0, MyBeginCount, MyBegin, MyMiddle);
					break;
				case EvreRaColorType.Sinus:
					CreateSinus(MyColorArray, 0, MyBeginCount, MyFactor, MyBegin, MyMiddle);
					break;
				case EvreRaColorType.SinusLight:
					CreateSinus(MyColorArray, 0, MyBeginCount, MyFactor, MyFactorBetween, MyBegin, MyBetween, MyMiddle);
					break;
				case EvreRaColorType.Cosinus:
					CreateCosinus(MyColorArray, 0, MyEndCount, MyFactor, MyMiddle, MyEnd);
					break;
				// Round types fill the first MyBeginCount entries, then the rest from index
				// MyBeginCount, with MyMiddle shared by both calls as the joint color.
				case EvreRaColorType.Round:
					CreateSinus(MyColorArray, 0, MyBeginCount, MyFactor, MyBegin, MyMiddle);
					CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
					break;
				case EvreRaColorType.RoundLight:
					CreateSinus(MyColorArray, 0, MyBeginCount, MyFactor, MyFactorBetween, MyBegin, MyBetween, MyMiddle);
					CreateCosinus(MyColorArray, MyBeginCount, MyEndCount, MyFactor, MyMiddle, MyEnd);
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// The static helpers allocate a new array and fill it; a Count below 1 returns an empty
		/// array without calling the fill routine.
		/// </summary>
		public static uint[] CreateLiniear(int Count, uint Begin, uint End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] t = new uint[Count];
			CreateLiniear(t, 0, Count, Begin, End);
			return t;
		}
		public static uint[] CreateSinus(int Count, double Factor, double FactorBegin, uint Begin, uint Middle, uint End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] t = new uint[Count];
			// The arguments line up with the instance calls as FactorBetween, Begin, Between and
			// Middle, so here Middle takes the Between role and End the Middle role.
			CreateSinus(t, 0, Count, Factor, FactorBegin, Begin, Middle, End);
			return t;
		}
		public static uint[] CreateSinus(int Count, double Factor, uint Begin, uint End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] t = new uint[Count];
			CreateSinus(t, 0, Count, Factor, Begin, End);
			return t;
		}
		public static uint[] CreateCosinus(int Count, double Factor, uint Begin, uint End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] t = new uint[Count];
			CreateCosinus(t, 0, Count, Factor, Begin, End);
			return t;
		}
		public static uint[] CreateRound(int Count, double Factor, double FactorBetween, uint Begin, uint Between, uint Middle, uint End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] t = new uint[Count];
			// Arrays with fewer than five entries are set directly instead of curved: 1 gives
			// Middle; 2 gives Middle, End; 3 gives Begin, Middle, End; 4 gives all four colors in
			// order.
			if (Count < 5)
			{
				if (Count == 1)
				{
					t[0] = Middle;
				}
				else if (Count == 2)
				{
					t[0] = Middle;
					t[1] = End;
				}
				else if (Count == 3)
				{
					t[0] = Begin;
					t[1] = Middle;
					t[2] = End;
				}
				else
				{
					t[0] = Begin;
					t[1] = Between;
					t[2] = Middle;
					t[3] = End;
				}
				return t;
			}
			// For Count 9 the sinus part covers indices 0 to 3 and the cosinus part 4 to 8.
			int first = Count / 2;
			CreateSinus(t, 0, first, Factor, FactorBetween, Begin, Between, Middle);
			CreateCosinus(t, first, Count - first, Factor, Middle, End);
			return t;
		}
		public static uint[] CreateRound(int Count, double Factor, uint Begin, uint Middle, uint End)
		{
			if (Count < 1)
			{
				return new uint[0];
			}
			uint[] t = new uint[Count];
			// Without a Between color the direct cases stop at three entries, so curves start at
			// Count 4, which splits into 2 and 2.
			if (Count < 4)
			{
				if (Count == 1)
				{
					t[0] = Middle;
				}
				else if (Count == 2)
				{
					t[0] = Middle;
					t[1] = End;
				}
				else
				{
					t[0] = Begin;
					t[1] = Middle;
					t[2] = End;
				}
				return t;
			}
			int first = Count / 2;
			CreateSinus(t, 0, first, Factor, Begin, Middle);
			CreateCosinus(t, first, Count - first, Factor, Middle, End);
			return t;
		}
		/// <summary>
		/// Fills a caller's array in place; the short cases depend on the array length but the
		/// split uses Count, so Count is expected to equal ColorArray.Length. A null or empty array
		/// is left untouched.
		/// </summary>
		private static void CreateRound(uint[] ColorArray, int Count, double Factor, double FactorBetween, uint Begin, uint Between, uint Middle, uint End)
		{
			if (ColorArray != null)
			{
				int c = ColorArray.Length;
				if (c != 0)
				{
					if (c < 5)
					{
						if (c == 1)
						{
							ColorArray[0] = Middle;
						}
						else if (c == 2)
						{
							ColorArray[0] = Middle;
							ColorArray[1] = End;
						}
						else if (c == 3)
						{
							ColorArray[0] = Begin;
							ColorArray[1] = Middle;
							ColorArray[2] = End;
						}
						else
						{
							ColorArray[0] = Begin;
							ColorArray[1] = Between;
							ColorArray[2] = Middle;
							ColorArray[3] = End;
						}
					}
					else
					{
						int first = Count / 2;
						CreateSinus(ColorArray, 0, first, Factor, FactorBetween, Begin, Between, Middle);
						CreateCosinus(ColorArray, first, Count - first, Factor, Middle, End);
					}
				}
			}
		}
		/// <summary>
		/// Same as the overload above but without Between, assigning colors directly below four
		/// entries.
		/// </summary>
		private static void CreateRound(uint[] ColorArray, int Count, double Factor, uint Begin, uint Middle, uint End)
		{
			if (ColorArray != null)
			{
				int c = ColorArray.Length;
				if (c != 0)
				{
					if (c < 4)
					{
						if (c == 1)
						{
							ColorArray[0] = Middle;
						}
						else if (c == 2)
						{
							ColorArray[0] = Middle;
							ColorArray[1] = End;
						}
						else
						{
							ColorArray[0] = Begin;
							ColorArray[1] = Middle;
							ColorArray[2] = End;
						}
					}
					else
					{
						int first = Count / 2;
						CreateSinus(ColorArray, 0, first, Factor, Begin, Middle);
						CreateCosinus(ColorArray, first, Count - first, Factor, Middle, End);
					}
				}
			}
		}
		/// <summary>
		/// Channel extractors for the 0xAARRGGBB layout used by all colors here: for 0x80FF4020
		/// they return alpha 128, red 255, green 64 and blue 32, since the byte cast keeps only the
		/// low eight bits after each shift.
		/// </summary>
		public static byte GetColorAlpha(uint Color)
		{
			return (byte)(Color >> 24);
		}
		public static byte GetColorRed(uint Color)
		{
			return (byte)(Color >> 16);
		}
		public static byte GetColorGreen(uint Color)
		{
			return (byte)(Color >> 8);
		}
		public static byte GetColorBlue(uint Color)
		{
			return (byte)Color;
		}
	}
}
