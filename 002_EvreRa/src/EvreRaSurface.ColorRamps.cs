/*
 * Builds colour ramps as arrays of packed 32-bit ARGB values, shifts, clamps and averages single
 * colours, and copies or rewrites pixels in the surface memory that pMem points to. The computed
 * ramps weight each blend by (1 − k²/(Count−1)²) raised to Factor, with k a slot's distance from
 * one end. CreateSinusColor measures k from the last slot, and CreateCosinusColor measures it from
 * the first. CreateRoundColor fills the first Count/2 slots with the former and the rest with the
 * latter. The uint overloads read their bits as ARGB. The surface methods clip to MyBeginX..MyMaxX
 * by MyBeginY..MyMaxY, with exclusive upper bounds, and step rows by MyMemWidth pixels.
 */
namespace EvreRa
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    public partial class EvreRaSurface : IDisposable
    {
        /// <summary>
        /// Fills Count slots with a two-part ramp: Begin to Middle over the first round(Count ×
        /// FactorBegin) slots, then Middle to End over the rest. Each curved part rescales the
        /// curve so it runs exactly from its start colour to its end colour. With positive Factor
        /// every weight stays within 0..1, so each channel stays between the two colours it blends.
        /// FactorBegin 1 ends the ramp on Middle and never uses End. FactorBegin 0 starts it on
        /// Middle and never uses Begin.
        /// </summary>
        public static uint[] CreateSinusColor(int Count, double Factor, double FactorBegin, Color Begin, Color Middle, Color End)
        {
            if (Count < 1)
            {
                return new uint[0];
            }
            uint[] colors = new uint[Count - 1 + 1];
            // Fewer than four slots cannot hold two curved parts, so the slots are Begin, Middle
            // and End in that order, cut short to Count.
            if (Count < 4)
            {
                colors[0] = (uint)Begin.ToArgb();
                if (Count > 1)
                {
                    colors[1] = (uint)Middle.ToArgb();
                }
                if (Count > 2)
                {
                    colors[2] = (uint)End.ToArgb();
                }
                return colors;
            }
            // FactorBegin is the share of slots given to the Begin-to-Middle part. Clamping it
            // keeps both part sizes within 0..Count.
            if (FactorBegin < 0)
            {
                FactorBegin = 0;
            }
            else if (FactorBegin > 1)
            {
                FactorBegin = 1;
            }
            // Math.Round rounds halves to even. Count 10 with FactorBegin 0.25 gives 2.5, which
            // becomes 2, so seqEnd is 2 and seqBegin is 8. seqEnd is the size of the first part
            // and seqBegin the size of the second, and the two always add up to Count.
            int seqEnd = checked((int)Math.Round(unchecked(Count * FactorBegin)));
            int seqBegin = Count - seqEnd;
            int index = 0;
            checked
            {
                int seqReverse = Count - 1;
                int seqReverseBegin;
                int seqReverseEnd;
                double head;
                int seqStep = default(int);
                // A first part of one or two slots gets fixed colours, Begin then Middle, instead
                // of a curve. Afterwards index points at the first slot of the second part.
                if (seqEnd < 3)
                {
                    if (seqEnd > 0)
                    {
                        colors[0] = (uint)Begin.ToArgb();
                    }
                    if (seqEnd == 2)
                    {
                        colors[1] = (uint)Middle.ToArgb();
                    }
                    index = seqEnd;
                }
                else
                {
                    // XDivisor rescales the first part so its weight reaches exactly 1 at its last
                    // slot, where the counter equals seqBegin. Example with Count 10, FactorBegin
                    // 0.5 and Factor 1: seqBegin is 5, the curve there is 1 − 25/81 = 56/81, and
                    // XDivisor is 81/56.
                    double XDivisor = 1d / Math.Pow(1.0 - (unchecked(seqBegin * seqBegin) / unchecked((double)(Count - 1) * (Count - 1))), Factor);
                    // The deltas are signed, so a channel that falls from Begin to Middle gets a
                    // negative delta.
                    int A = Begin.A;
                    int deltaA = unchecked(Middle.A - A);
                    int R = Begin.R;
                    int deltaR = unchecked(Middle.R - R);
                    int G = Begin.G;
                    int deltaG = unchecked(Middle.G - G);
                    int BColor = Begin.B;
                    int deltaB = unchecked(Middle.B - BColor);
                    if (seqReverse >= seqBegin)
                    {
                        // seqStep counts down from Count − 1, where the curve is 0 and the slot is
                        // Begin, to seqBegin, where the scaled weight is 1 and the slot is Middle.
                        // That is seqEnd iterations, filling slots 0 to seqEnd − 1.
                        seqStep = seqReverse;
                        do
                        {
                            double Xout = Math.Pow(1.0d - (unchecked(unchecked(seqStep) * unchecked(seqStep)) / unchecked((double)(Count - 1) * (Count - 1))), Factor) * XDivisor;
                            // Convert.ToInt32 rounds each blended channel to the nearest integer,
                            // with halves going to even. Color.FromArgb then requires every
                            // channel to lie within 0..255.
                            Color Color = Color.FromArgb(Convert.ToInt32(unchecked((double)Begin.A + unchecked(Xout * deltaA))), Convert.ToInt32(unchecked((double)Begin.R + unchecked(Xout * deltaR))), Convert.ToInt32(unchecked((double)Begin.G + unchecked(Xout * deltaG))), Convert.ToInt32(unchecked((double)Begin.B + unchecked(Xout * deltaB))));
                            colors[index] = (uint)Color.ToArgb();
                            seqStep = unchecked(seqStep - 1);
                            index = unchecked(index + 1);
                        }
                        while (seqStep >= seqBegin);
                    }
                }
                // A second part of one or two slots also gets fixed colours: End for one slot, or
                // Middle then End for two. The End write at index + seqBegin − 1 always lands on
                // the last slot of the array.
                if (seqBegin < 3)
                {
                    if (seqBegin > 0)
                    {
                        colors[unchecked(index + seqBegin - 1)] = (uint)End.ToArgb();
                    }
                    if (seqBegin == 2)
                    {
                        colors[index] = (uint)Middle.ToArgb();
                    }
                }
                else
                {
                    seqReverseBegin = unchecked(seqBegin - 1);
                    // head is the curve value at seqBegin − 1, the counter's first value.
                    // Subtracting head and dividing by 1 − head makes the weight 0 at the part's
                    // first slot and 1 at its last. In the Count 10, FactorBegin 0.5, Factor 1
                    // example, head is 65/81. Slot 5 therefore gets weight 0 (Middle), and slot 9,
                    // at counter 0, gets (1 − 65/81)/(16/81) = 1 (End).
                    head = Math.Pow(1d - (unchecked(seqReverseBegin * seqReverseBegin) / unchecked((double)(Count - 1) * (Count - 1))), Factor);
                    int MA = Middle.A;
                    int deltaMA = unchecked(End.A - MA);
                    int MR = Middle.R;
                    int deltaMR = unchecked(End.R - MR);
                    int MG = Middle.G;
                    int deltaMG = unchecked(End.G - MG);
                    int MB = Middle.B;
                    int deltaMB = unchecked(End.B - MB);
                    seqReverseEnd = seqReverseBegin;
                    if (seqReverseEnd >= 0)
                    {
                        double AR = 1d - head;
                        // The counter falls from seqBegin − 1 to 0 while index climbs from seqEnd
                        // to Count − 1, so this part fills the array to its end.
                        do
                        {
                            double Xout = (Math.Pow(1d - (unchecked(unchecked(seqReverseEnd) * unchecked(seqReverseEnd)) / unchecked((double)(Count - 1) * (Count - 1))), Factor) - head) / AR;
                            Color Color = Color.FromArgb(Convert.ToInt32(unchecked((double)Middle.A + unchecked(Xout * deltaMA))), Convert.ToInt32(unchecked((double)Middle.R + unchecked(Xout * deltaMR))), Convert.ToInt32(unchecked((double)Middle.G + unchecked(Xout * deltaMG))), Convert.ToInt32(unchecked((double)Middle.B + unchecked(Xout * deltaMB))));
                            colors[index] = (uint)Color.ToArgb();
                            seqReverseEnd = unchecked(seqReverseEnd - 1);
                            index = unchecked(index + 1);
                        }
                        while (seqReverseEnd >= 0);
                    }
                }
            }
            return colors;
        }

        /// <summary>
        /// Both uint values are cast bit for bit to int, so their top byte becomes alpha. The
        /// two-colour Color overload then builds the ramp.
        /// </summary>
        public static uint[] CreateSinusColor(int Count, double Factor, uint Begin, uint End)
        {
            Color Ec = Color.FromArgb(unchecked((int)End));
            Color Bc = Color.FromArgb(unchecked((int)Begin));
            return CreateSinusColor(Count, Factor, Bc, Ec);
        }

        /// <summary>
        /// Blends Begin to End over Count slots. Slot Count − 1 − k gets weight (1 −
        /// k²/(Count−1)²)^Factor on End − Begin. That makes slot 0 (k = Count − 1) Begin and the
        /// last slot (k = 0) End. With Factor 1 and Count 5, the weights from slot 0 upward are 0,
        /// 7/16, 3/4, 15/16 and 1.
        /// </summary>
        public static uint[] CreateSinusColor(int Count, double Factor, Color Begin, Color End)
        {
            if (Count < 1)
            {
                return new uint[0];
            }
            uint[] colors = new uint[Count - 1 + 1];
            checked
            {
                int deltaA = End.A - Begin.A;
                int deltaR = End.R - Begin.R;
                int deltaG = End.G - Begin.G;
                int deltaB = End.B - Begin.B;
                int lastIndex = Count - 1;
                double lastIndexSquared = unchecked(lastIndex * lastIndex);
                int seqEnd = Count - 1;
                int seqStep = 0;
                if (seqEnd >= seqStep)
                {
                    int seqReverse = lastIndex;
                    do
                    {
                        // k = 0 is pinned to weight 1. For Count 1 the divisor is 0, and the curve
                        // would otherwise be 0/0, which is NaN.
                        double Xout = (seqStep == 0) ? 1.0 : Math.Pow(1.0d - (unchecked(unchecked(seqStep) * unchecked(seqStep)) / lastIndexSquared), Factor);
                        Color Color = Color.FromArgb(Convert.ToInt32(unchecked((double)Begin.A + unchecked(Xout * deltaA))), Convert.ToInt32(unchecked((double)Begin.R + unchecked(Xout * deltaR))), Convert.ToInt32(unchecked((double)Begin.G + unchecked(Xout * deltaG))), Convert.ToInt32(unchecked((double)Begin.B + unchecked(Xout * deltaB))));
                        // seqReverse walks backwards while seqStep walks forwards, so the array is
                        // written from its end to its start.
                        colors[seqReverse] = (uint)Color.ToArgb();
                        seqStep = unchecked(seqStep + 1);
                        seqReverse = unchecked(seqReverse - 1);
                    }
                    while (seqStep <= seqEnd);
                }
                return colors;
            }
        }

        /// <summary>
        /// Writes the same two-part ramp as the array-returning overload into ColorArray[Index ..
        /// Index + Count − 1] and leaves every other slot untouched. It returns without writing
        /// when the array is null, Index is negative, Count is below 1, or the range does not fit.
        /// Index doubles as the write cursor, so once the first part is done it points at the
        /// second part's first slot.
        /// </summary>
        public static void CreateSinusColor(uint[] ColorArray, int Index, int Count, double Factor, double FactorBegin, Color Begin, Color Middle, Color End)
        {
            if (ColorArray == null || Index < 0 || Count < 1 || ColorArray.Length < Index + Count)
            {
                return;
            }
            // Small counts get Begin, Middle and End at Index, Index + 1 and Index + 2, cut short
            // to Count.
            if (Count < 4)
            {
                ColorArray[Index] = (uint)Begin.ToArgb();
                if (Count > 1)
                {
                    ColorArray[Index + 1] = (uint)Middle.ToArgb();
                }
                if (Count > 2)
                {
                    ColorArray[Index + 2] = (uint)End.ToArgb();
                }
                return;
            }
            if (FactorBegin < 0)
            {
                FactorBegin = 0;
            }
            else if (FactorBegin > 1)
            {
                FactorBegin = 1;
            }
            int seqEnd = checked((int)Math.Round(unchecked(Count * FactorBegin)));
            int seqBegin = Count - seqEnd;
            checked
            {
                Color NewPixel;
                if (seqEnd < 3)
                {
                    if (seqEnd > 0)
                    {
                        ColorArray[Index] = (uint)Begin.ToArgb();
                    }
                    if (seqEnd == 2)
                    {
                        ColorArray[Index + 1] = (uint)Middle.ToArgb();
                    }
                    // The cursor moves past the fixed first-part slots, ready for the second part.
                    Index = seqEnd + Index;
                }
                else
                {
                    double XDivisor = 1d / Math.Pow(1.0 - (unchecked(unchecked(seqBegin) * seqBegin) / unchecked((double)(Count - 1) * (Count - 1))), Factor);
                    int A = Begin.A;
                    int deltaA = unchecked(Middle.A - A);
                    int R = Begin.R;
                    int deltaR = unchecked(Middle.R - R);
                    int G = Begin.G;
                    int deltaG = unchecked(Middle.G - G);
                    int BColor = Begin.B;
                    int deltaB = unchecked(Middle.B - BColor);
                    int seqStep = Count - 1;
                    if (seqStep >= seqBegin)
                    {
                        do
                        {
                            double Xout = Math.Pow(1.0d - (unchecked(unchecked(seqStep) * unchecked(seqStep)) / unchecked((double)(Count - 1) * (Count - 1))), Factor) * XDivisor;
                            NewPixel = Color.FromArgb(Convert.ToInt32(unchecked((double)Begin.A + unchecked(Xout * deltaA))), Convert.ToInt32(unchecked((double)Begin.R + unchecked(Xout * deltaR))), Convert.ToInt32(unchecked((double)Begin.G + unchecked(Xout * deltaG))), Convert.ToInt32(unchecked((double)Begin.B + unchecked(Xout * deltaB))));
                            ColorArray[Index] = (uint)NewPixel.ToArgb();
                            seqStep = unchecked(seqStep - 1);
                            Index = unchecked(Index + 1);
                        }
                        while (seqStep >= seqBegin);
                    }
                }
                // One or two second-part slots get End at the last slot of the range and, when
                // there are two, Middle just before it. Returning here skips the curved second
                // part. With Count 4 and FactorBegin 0.5 both parts have two slots, so the range
                // reads Begin, Middle, Middle, End.
                if (seqBegin < 3)
                {
                    if (seqBegin > 0)
                    {
                        ColorArray[Index + unchecked(seqBegin - 1)] = (uint)End.ToArgb();
                    }
                    if (seqBegin == 2)
                    {
                        ColorArray[Index] = (uint)Middle.ToArgb();
                    }
                    return;
                }
                int seqReverseBegin = unchecked(seqBegin - 1);
                // head and 1 − head rescale the curve so the counter's first value, seqBegin − 1,
                // yields Middle and its last value, 0, yields End.
                double head = Math.Pow(1.0d - (unchecked(unchecked(seqReverseBegin) * seqReverseBegin) / unchecked((double)(Count - 1) * (Count - 1))), Factor);
                int MA = Middle.A;
                int deltaMA = unchecked(End.A - MA);
                int MR = Middle.R;
                int deltaMR = unchecked(End.R - MR);
                int MG = Middle.G;
                int deltaMG = unchecked(End.G - MG);
                int MB = Middle.B;
                int deltaMB = unchecked(End.B - MB);
                int seqReverseEnd = seqReverseBegin;
                if (seqReverseEnd >= 0)
                {
                    double AR = 1.0d - head;
                    do
                    {
                        double Xout = (Math.Pow(1.0d - (unchecked(unchecked(seqReverseEnd) * seqReverseEnd) / unchecked((double)(Count - 1) * (Count - 1))), Factor) - head) / AR;
                        NewPixel = Color.FromArgb(Convert.ToInt32(unchecked((double)Middle.A + unchecked(Xout * deltaMA))), Convert.ToInt32(unchecked((double)Middle.R + unchecked(Xout * deltaMR))), Convert.ToInt32(unchecked((double)Middle.G + unchecked(Xout * deltaMG))), Convert.ToInt32(unchecked((double)Middle.B + unchecked(Xout * deltaMB))));
                        ColorArray[Index] = (uint)NewPixel.ToArgb();
                        seqReverseEnd = unchecked(seqReverseEnd - 1);
                        Index = unchecked(Index + 1);
                    }
                    while (seqReverseEnd >= 0);
                }
            }
        }

        /// <summary>
        /// Writes the two-colour ramp into ColorArray[Index .. Index + Count − 1], with Begin at
        /// Index and End at Index + Count − 1. Only null and empty arrays are checked, so Index and
        /// Count must describe a range inside the array. Any write outside it throws
        /// IndexOutOfRangeException. A Count of 0 or less writes nothing.
        /// </summary>
        public static void CreateSinusColor(uint[] ColorArray, int Index, int Count, double Factor, Color Begin, Color End)
        {
            if (ColorArray == null || ColorArray.Length == 0)
            {
                return;
            }
            double Xout = default(double);
            checked
            {
                int deltaA = End.A - Begin.A;
                int deltaR = End.R - Begin.R;
                int deltaG = End.G - Begin.G;
                int deltaB = End.B - Begin.B;
                int lastIndex = Count - 1;
                double lastIndexSquared = unchecked(lastIndex * lastIndex);
                int seqEnd = Count - 1;
                for (int i = 0; i <= seqEnd; i = unchecked(i + 1))
                {
                    // i is the distance from the range's last slot. Pinning i = 0 to weight 1
                    // keeps a one-slot range from computing 0/0.
                    Xout = (i == 0) ? 1.0 : Math.Pow(1.0d - (unchecked(unchecked(i) * unchecked(i)) / lastIndexSquared), Factor);
                    Color NewPixel = Color.FromArgb(Convert.ToInt32(unchecked((double)Begin.A + unchecked(Xout * deltaA))), Convert.ToInt32(unchecked((double)Begin.R + unchecked(Xout * deltaR))), Convert.ToInt32(unchecked((double)Begin.G + unchecked(Xout * deltaG))), Convert.ToInt32(unchecked((double)Begin.B + unchecked(Xout * deltaB))));
                    // Count + Index − 1 − i maps i = 0 to the last slot of the range and i = Count
                    // − 1 to Index.
                    ColorArray[unchecked(Count + Index - 1 - i)] = (uint)NewPixel.ToArgb();
                }
            }
        }

        /// <summary>
        /// The bits are read as ARGB, as in the uint CreateSinusColor overload.
        /// </summary>
        public static uint[] CreateCosinusColor(int Count, double Factor, uint Begin, uint End)
        {
            Color Ec = Color.FromArgb(unchecked((int)End));
            Color Bc = Color.FromArgb(unchecked((int)Begin));
            return CreateCosinusColor(Count, Factor, Bc, Ec);
        }

        /// <summary>
        /// Blends Begin to End with the curve read from the start: slot k gets End − (1 −
        /// k²/(Count−1)²)^Factor × (End − Begin). Slot 0 has weight 1 and is Begin; the last slot
        /// has weight 0 and is End. With Factor 1 and Count 5, the share of End − Begin added to
        /// Begin runs 0, 1/16, 1/4, 9/16, 1. This mirrors the CreateSinusColor spacing of 0, 7/16,
        /// 3/4, 15/16, 1.
        /// </summary>
        public static uint[] CreateCosinusColor(int Count, double Factor, Color Begin, Color End)
        {
            if (Count < 1)
            {
                return new uint[0];
            }
            double Xout = default(double);
            checked
            {
                uint[] colors = new uint[Count - 1 + 1];
                int deltaA = End.A - Begin.A;
                int deltaR = End.R - Begin.R;
                int deltaG = End.G - Begin.G;
                int deltaB = End.B - Begin.B;
                int lastIndexSquared = unchecked((Count - 1) * (Count - 1));
                int seqEnd = Count - 1;
                int seqCount = 0;
                if (seqEnd >= seqCount)
                {
                    do
                    {
                        // Slot 0 is pinned to weight 1, which also keeps Count 1 from dividing 0
                        // by 0.
                        Xout = (seqCount == 0) ? 1.0 : Math.Pow(1.0d - (unchecked(unchecked(seqCount) * seqCount) / unchecked((double)lastIndexSquared)), Factor);
                        Color NewPixel = Color.FromArgb(Convert.ToInt32(unchecked((double)End.A - unchecked(Xout * deltaA))), Convert.ToInt32(unchecked((double)End.R - unchecked(Xout * deltaR))), Convert.ToInt32(unchecked((double)End.G - unchecked(Xout * deltaG))), Convert.ToInt32(unchecked((double)End.B - unchecked(Xout * deltaB))));
                        colors[seqCount] = (uint)NewPixel.ToArgb();
                        seqCount = unchecked(seqCount + 1);
                    }
                    while (seqCount <= seqEnd);
                }
                return colors;
            }
        }

        /// <summary>
        /// Writes the same ramp into ColorArray[Index .. Index + Count − 1], with Begin at Index
        /// and End at the range's last slot. As in the matching CreateSinusColor overload, only
        /// null and empty arrays are rejected, so the range must already lie inside the array.
        /// </summary>
        public static void CreateCosinusColor(uint[] ColorArray, int Index, int Count, double Factor, Color Begin, Color End)
        {
            if (ColorArray == null || ColorArray.Length == 0)
            {
                return;
            }
            double Xout = default(double);
            checked
            {
                int deltaA = End.A - Begin.A;
                int deltaR = End.R - Begin.R;
                int deltaG = End.G - Begin.G;
                int deltaB = End.B - Begin.B;
                int lastIndexSquared = unchecked((Count - 1) * (Count - 1));
                int seqEnd = Count - 1;
                for (int i = 0; i <= seqEnd; i = unchecked(i + 1))
                {
                    Xout = (i == 0) ? 1.0 : Math.Pow(1.0d - (unchecked(unchecked(i) * unchecked(i)) / unchecked((double)lastIndexSquared)), Factor);
                    Color NewPixel = Color.FromArgb(Convert.ToInt32(unchecked((double)End.A - unchecked(Xout * deltaA))), Convert.ToInt32(unchecked((double)End.R - unchecked(Xout * deltaR))), Convert.ToInt32(unchecked((double)End.G - unchecked(Xout * deltaG))), Convert.ToInt32(unchecked((double)End.B - unchecked(Xout * deltaB))));
                    ColorArray[unchecked(i + Index)] = (uint)NewPixel.ToArgb();
                }
            }
        }

        /// <summary>
        /// Converts the four uint colours bit for bit and forwards to the seven-argument Color
        /// overload. FactorBetween goes on as the FactorBegin of its first half.
        /// </summary>
        public static uint[] CreateRoundColor(int Count, double Factor, double FactorBetween, uint Begin, uint Between, uint Middle, uint End)
        {
            Color ec = Color.FromArgb(unchecked((int)End));
            Color mc = Color.FromArgb(unchecked((int)Middle));
            Color bc = Color.FromArgb(unchecked((int)Between));
            Color sc = Color.FromArgb(unchecked((int)Begin));
            return CreateRoundColor(Count, Factor, FactorBetween, sc, bc, mc, ec);
        }

        public static uint[] CreateRoundColor(int Count, double Factor, uint Begin, uint Middle, uint End)
        {
            Color Ec = Color.FromArgb(unchecked((int)End));
            Color Mc = Color.FromArgb(unchecked((int)Middle));
            Color Bc = Color.FromArgb(unchecked((int)Begin));
            return CreateRoundColor(Count, Factor, Bc, Mc, Ec);
        }

        /// <summary>
        /// Builds Begin → Between → Middle over the first Count/2 slots with the three-colour
        /// CreateSinusColor. It then builds Middle → End over the remaining slots with
        /// CreateCosinusColor.
        /// </summary>
        public static uint[] CreateRoundColor(int Count, double Factor, double FactorBetween, Color Begin, Color Between, Color Middle, Color End)
        {
            if (Count < 1)
            {
                return new uint[0];
            }
            uint[] colors = new uint[Count - 1 + 1];
            // Below five slots the colours are fixed. One slot is Middle; two are Middle, End;
            // three are Begin, Middle, End; four are Begin, Between, Middle, End.
            if (Count < 5)
            {
                if (Count == 1)
                {
                    colors[0] = (uint)Middle.ToArgb();
                    return colors;
                }
                if (Count == 2)
                {
                    colors[0] = (uint)Middle.ToArgb();
                    colors[1] = (uint)End.ToArgb();
                    return colors;
                }
                if (Count == 3)
                {
                    colors[0] = (uint)Begin.ToArgb();
                    colors[1] = (uint)Middle.ToArgb();
                    colors[2] = (uint)End.ToArgb();
                    return colors;
                }
                colors[0] = (uint)Begin.ToArgb();
                colors[1] = (uint)Between.ToArgb();
                colors[2] = (uint)Middle.ToArgb();
                colors[3] = (uint)End.ToArgb();
                return colors;
            }
            // Integer halving gives the first half the smaller share when Count is odd; Count 9
            // gives 4 and 5 slots.
            int mid = checked(Count / 2);
            // FactorBetween splits the first half between its Begin → Between and Between → Middle
            // parts, the same way FactorBegin does in the three-colour CreateSinusColor.
            CreateSinusColor(colors, 0, mid, Factor, FactorBetween, Begin, Between, Middle);
            CreateCosinusColor(colors, mid, checked(Count - mid), Factor, Middle, End);
            return colors;
        }

        /// <summary>
        /// Builds Begin → Middle over the first Count/2 slots and Middle → End over the rest. Count
        /// 4 gives Begin, Middle, Middle, End, because each two-slot half holds only its two end
        /// colours.
        /// </summary>
        public static uint[] CreateRoundColor(int Count, double Factor, Color Begin, Color Middle, Color End)
        {
            if (Count < 1)
            {
                return new uint[0];
            }
            uint[] colors = new uint[Count - 1 + 1];
            // One to three slots are fixed: Middle; then Middle, End; then Begin, Middle, End.
            if (Count < 4)
            {
                if (Count == 1)
                {
                    colors[0] = (uint)Middle.ToArgb();
                    return colors;
                }
                if (Count == 2)
                {
                    colors[0] = (uint)Middle.ToArgb();
                    colors[1] = (uint)End.ToArgb();
                    return colors;
                }
                colors[0] = (uint)Begin.ToArgb();
                colors[1] = (uint)Middle.ToArgb();
                colors[2] = (uint)End.ToArgb();
                return colors;
            }
            int mid = checked(Count / 2);
            CreateSinusColor(colors, 0, mid, Factor, Begin, Middle);
            CreateCosinusColor(colors, mid, checked(Count - mid), Factor, Middle, End);
            return colors;
        }

        /// <summary>
        /// Fills all of ColorArray with the ramp the five-argument overload returns for
        /// ColorArray.Length slots. From four slots up it writes in place instead of allocating.
        /// </summary>
        public static void CreateRoundColor(uint[] ColorArray, double Factor, Color Begin, Color Middle, Color End)
        {
            if (ColorArray == null)
            {
                return;
            }
            int Count = ColorArray.Length;
            if (Count == 0)
            {
                return;
            }
            if (Count < 4)
            {
                // The same fixed colours as the array-returning overload above.
                CreateRoundColor(Count, Factor, Begin, Middle, End).CopyTo(ColorArray, 0);
                return;
            }
            checked
            {
                // mid and min are the sizes of the two halves, and min takes the extra slot when
                // the length is odd.
                int mid = Count / 2;
                int min = Count - mid;
                CreateSinusColor(ColorArray, 0, mid, Factor, Begin, Middle);
                CreateCosinusColor(ColorArray, mid, min, Factor, Middle, End);
            }
        }

        /// <summary>
        /// Adds Add to red, green and blue alike, clamps each to 0..255 and returns an opaque
        /// colour, dropping the input's alpha. Example: R 250 with Add 10 gives 260, clamped to
        /// 255, and Add −300 sends every channel to 0. The additions are checked, so an Add near
        /// int.MaxValue throws OverflowException instead of wrapping.
        /// </summary>
        public static Color GetColorS(Color Color, int Add)
        {
            int Blue;
            int Green;
            int Red = checked(Color.R + Add);
            Green = checked(Color.G + Add);
            Blue = checked(Color.B + Add);
            if (Red > 255)
            {
                Red = 255;
            }
            else if (Red < 0)
            {
                Red = 0;
            }
            if (Green > 255)
            {
                Green = 255;
            }
            else if (Green < 0)
            {
                Green = 0;
            }
            if (Blue > 255)
            {
                Blue = 255;
            }
            else if (Blue < 0)
            {
                Blue = 0;
            }
            return Color.FromArgb(255, Red, Green, Blue);
        }

        /// <summary>
        /// Applies the same shift and clamp to separate int channels, which may start outside
        /// 0..255. The checked additions throw OverflowException on int overflow.
        /// </summary>
        public static Color GetColorS(int R, int G, int B, int Add)
        {
            checked
            {
                R = Add + R;
                G = Add + G;
                B = Add + B;
            }
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }
            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }
            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }
            return Color.FromArgb(255, R, G, B);
        }

        /// <summary>
        /// Clamps each channel into 0..255 without shifting it, so −5 becomes 0 and 300 becomes
        /// 255. Alpha is always 255.
        /// </summary>
        public static Color GetColorS(int R, int G, int B)
        {
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }
            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }
            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }
            return Color.FromArgb(255, R, G, B);
        }

        /// <summary>
        /// The uint is read bit for bit as ARGB. Its alpha is discarded and the result is opaque,
        /// as in the Color overload.
        /// </summary>
        public static Color GetColorS(uint Color, int Add)
        {
            Color AColor = System.Drawing.Color.FromArgb(unchecked((int)Color));
            int B;
            int G;
            int R = checked(AColor.R + Add);
            G = checked(AColor.G + Add);
            B = checked(AColor.B + Add);
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }
            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }
            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }
            return System.Drawing.Color.FromArgb(255, R, G, B);
        }

        /// <summary>
        /// Unlike the shifting overloads, this keeps the input's alpha byte.
        /// </summary>
        public static Color GetColorS(uint Color)
        {
            return System.Drawing.Color.FromArgb(unchecked((int)Color));
        }

        /// <summary>
        /// Applies the same shift and clamp as the uint GetColorS overload, but returns the packed
        /// ARGB bits with 0xFF in the top byte.
        /// </summary>
        public static uint GetColorU(uint Color, int Add)
        {
            Color AColor = System.Drawing.Color.FromArgb(unchecked((int)Color));
            int B;
            int G;
            int R = checked(AColor.R + Add);
            G = checked(AColor.G + Add);
            B = checked(AColor.B + Add);
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }
            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }
            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }
            Color NewColor = System.Drawing.Color.FromArgb(255, R, G, B);
            // An opaque colour's ToArgb is a negative int because the alpha byte sets the sign
            // bit. The unchecked cast keeps the same 32 bits as a uint.
            return unchecked((uint)NewColor.ToArgb());
        }

        public static uint GetColorU(int R, int G, int B, int Add)
        {
            checked
            {
                R = Add + R;
                G = Add + G;
                B = Add + B;
            }
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }
            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }
            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }
            Color Color = Color.FromArgb(255, R, G, B);
            return unchecked((uint)Color.ToArgb());
        }

        public static uint GetColorU(int R, int G, int B)
        {
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }
            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }
            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }
            Color Color = Color.FromArgb(255, R, G, B);
            return unchecked((uint)Color.ToArgb());
        }

        public static uint GetColorU(Color Color, int Add)
        {
            int B;
            int G;
            int R = checked(Color.R + Add);
            G = checked(Color.G + Add);
            B = checked(Color.B + Add);
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }
            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }
            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }
            Color NewColor = Color.FromArgb(255, R, G, B);
            return unchecked((uint)NewColor.ToArgb());
        }

        public static uint GetColorU(Color Color)
        {
            return unchecked((uint)Color.ToArgb());
        }

        /// <summary>
        /// Averages three packed ARGB values channel by channel, rounding down. Each channel is
        /// masked in place, the three masked values are summed and divided by 3, and the mask is
        /// applied again to drop fraction bits that spill below the channel. Example: 0xFF00 +
        /// 0xFF00 + 0 = 0x1FE00, and dividing by 3 gives 0xAA00, so that channel becomes 170.
        /// </summary>
        public static uint GetColorCombineU(uint ColorA, uint ColorB, uint ColorC)
        {
            // 0xFFFF000000 is a long literal, so this sum is done in long, and three alpha bytes
            // near 0xFF000000 cannot overflow. For a uint operand the mask keeps only bits 24–31.
            uint A = unchecked((uint)(checked((long)((ColorA & 0xFFFF000000) + (ColorB & 0xFFFF000000) + (ColorC & 0xFFFF000000))) / 3L) & 0xFF000000);
            // 65280 (0xFF00) selects bits 8–15 and 16711680 (0xFF0000) selects bits 16–23. Three
            // such values sum to at most 0x2FD00 or 0x2FD0000, which fits in a uint.
            uint R = checked(((ColorA & 65280) + (ColorB & 65280) + (ColorC & 65280)) / 3 & 65280);
            uint G = checked(((ColorA & 16711680) + (ColorB & 16711680) + (ColorC & 16711680)) / 3 & 16711680);
            uint B = checked(((ColorA & 255) + (ColorB & 255) + (ColorC & 255)) / 3 & 255);
            return A | R | G | B;
        }

        /// <summary>
        /// Averages two packed ARGB values channel by channel, rounding down, with a single shift
        /// for the three low channels. Each two-value sum is nine bits wide. The masks 510 (0x1FE),
        /// 130560 (0x1FE00) and 33423360 (0x1FE0000) clear each sum's lowest bit, so the right
        /// shift cannot push it into the channel below. Example for blue: 0xFF + 0x01 = 0x100,
        /// which the mask leaves as 0x100 and the shift turns into 0x80, or 128.
        /// </summary>
        public static uint GetColorCombineU(uint ColorA, uint ColorB)
        {
            uint RA = checked((ColorA & 65280) + (ColorB & 65280)) & 130560;
            uint GA = checked((ColorA & 16711680) + (ColorB & 16711680)) & 33423360;
            uint BA = checked((ColorA & 255) + (ColorB & 255)) & 510;
            uint Color = (RA | GA | BA) >> 1;
            // Alpha is averaged separately in long, since two alpha bytes at bits 24–31 can sum
            // past 32 bits.
            uint A = unchecked((uint)(checked((long)((ColorA & 0xFFFF000000) + (ColorB & 0xFFFF000000))) / 2L) & 0xFF000000);
            Color |= A;
            return Color;
        }

        /// <summary>
        /// Unlike the GetColorU overloads, this clamps and keeps the caller's alpha as well as the
        /// three colour channels.
        /// </summary>
        public static uint GetColorUFromARGB(int A, int R, int G, int B)
        {
            if (A > 255)
            {
                A = 255;
            }
            else if (A < 0)
            {
                A = 0;
            }
            if (R > 255)
            {
                R = 255;
            }
            else if (R < 0)
            {
                R = 0;
            }
            if (G > 255)
            {
                G = 255;
            }
            else if (G < 0)
            {
                G = 0;
            }
            if (B > 255)
            {
                B = 255;
            }
            else if (B < 0)
            {
                B = 0;
            }
            Color Color = Color.FromArgb(A, R, G, B);
            return unchecked((uint)Color.ToArgb());
        }

        /// <summary>
        /// Within the clip rectangle, replaces every pixel whose full 32-bit value, alpha included,
        /// equals OldColor with NewColor. Pixels that differ only in alpha are left as they are.
        /// Rows start at pMem + y × MyMemWidth, so MyMemWidth counts pixels, and MyMaxX and MyMaxY
        /// are exclusive.
        /// </summary>
        public unsafe void ChangedColor(uint OldColor, uint NewColor)
        {
            checked
            {
                for (int y = MyBeginY; y < MyMaxY; y++)
                {
                    uint* PMemLine = pMem + y * MyMemWidth;
                    int seqEnd = MyMaxX - 1;
                    for (int x = MyBeginX; x <= seqEnd; x++)
                    {
                        // The unchecked cast keeps the bit pattern, so colours with alpha 0x80 or
                        // above still match.
                        if (*(int*)(PMemLine + x) != unchecked((int)OldColor))
                        {
                            continue;
                        }

                        *(int*)(PMemLine + x) = unchecked((int)NewColor);
                    }
                }
            }
        }

        /// <summary>
        /// Copies a Width × Height block of four-byte pixels from PixelArray onto the surface with
        /// its top-left corner at (PosX, PosY), clipped to the surface rectangle. Nothing is
        /// written unless the array length is exactly Width × Height × 4. The bytes are copied
        /// unchanged, so each group of four must be the in-memory layout of one uint pixel.
        /// </summary>
        public unsafe void DrawPixelArray(byte[] PixelArray, int PosX, int PosY, int Width, int Height)
        {
            if (Width < 1 || Height < 1 || PixelArray == null || PixelArray.Length != checked(Width * Height << 2))
            {
                return;
            }
            int MaxX = MyMaxX;
            int BeginX = MyBeginX;
            int MaxY = MyMaxY;
            int BeginY = MyBeginY;
            checked
            {
                // A block wholly outside the rectangle is skipped, including one that only reaches
                // an exclusive bound.
                if (PosX >= MaxX || Width + PosX <= BeginX || PosY >= MaxY || Height + PosY <= BeginY)
                {
                    return;
                }
                int XBegin = PosX;
                int XEnd = Width + PosX;
                if (PosX < BeginX)
                {
                    XBegin = BeginX;
                }
                if (XEnd > MaxX)
                {
                    XEnd = MaxX;
                }
                int YBegin = PosY;
                int YEnd = Height + PosY;
                if (PosY < BeginY)
                {
                    YBegin = BeginY;
                }
                if (YEnd > MaxY)
                {
                    YEnd = MaxY;
                }
                // XWidth is the clipped row length in bytes; the shift applies to the whole
                // difference.
                int XWidth = XEnd - XBegin << 2;
                long MemWidth = MyMemWidth;
                long XLine = XBegin;
                uint* PMem = pMem;
                // PStart is the first destination pixel of the first clipped row, and PEnd is the
                // same column on the row just past the last one. The loop therefore runs once per
                // clipped row. With MemWidth a long, row × MemWidth is computed in long.
                uint* PStart = PMem + (YBegin * MemWidth + XLine);
                uint* PEnd = PMem + (YEnd * MemWidth + XLine);
                // This is the source offset in bytes of the first copied pixel: rows skipped above
                // plus columns skipped on the left, times four. Example: PosX −3, PosY −2, Width
                // 10 and a rectangle starting at 0,0 give XBegin 0, YBegin 0 and an offset of (2 ×
                // 10 + 3) × 4 = 92.
                int XLineBegin = (YBegin - PosY) * Width - PosX + XBegin << 2;
                // Width becomes the source row stride in bytes, while the destination stride stays
                // MemWidth pixels.
                Width <<= 2;
                if (PStart >= PEnd)
                {
                    return;
                }
                do
                {
                    IntPtr PDest = new IntPtr(PStart);
                    Marshal.Copy(PixelArray, XLineBegin, PDest, XWidth);
                    PStart += MemWidth;
                    XLineBegin = Width + XLineBegin;
                }
                while (PStart < PEnd);
            }
        }

        /// <summary>
        /// Does the reverse of DrawPixelArray: returns a new Width × Height × 4 byte array and
        /// copies into it the part of the block that overlaps the surface rectangle. It uses the
        /// same offsets that DrawPixelArray reads from. Bytes for pixels outside the rectangle stay
        /// zero. A Width or Height below 1, or a block wholly outside, yields an empty array.
        /// </summary>
        public unsafe byte[] MakePixelArray(int PosX, int PosY, int Width, int Height)
        {
            if (Width < 1 || Height < 1)
            {
                return new byte[0];
            }
            int MaxX = MyMaxX;
            int BeginX = MyBeginX;
            int MaxY = MyMaxY;
            int BeginY = MyBeginY;
            checked
            {
                if (PosX >= MaxX || Width + PosX <= BeginX || PosY >= MaxY || Height + PosY <= BeginY)
                {
                    return new byte[0];
                }

                // Shift binds more loosely than subtraction and addition, so this is Width ×
                // Height << 2, four bytes per pixel.
                byte[] ReturnMem = new byte[Width * Height << 2 - 1 + 1];
                int XBegin = PosX;
                int XEnd = Width + PosX;
                if (PosX < BeginX)
                {
                    XBegin = BeginX;
                }
                if (XEnd > MaxX)
                {
                    XEnd = MaxX;
                }
                int YBegin = PosY;
                int YEnd = Height + PosY;
                if (PosY < BeginY)
                {
                    YBegin = BeginY;
                }
                if (YEnd > MaxY)
                {
                    YEnd = MaxY;
                }
                int XWidth = XEnd - XBegin << 2;
                long MemWidth = MyMemWidth;
                long XLine = XBegin;
                uint* PMem = pMem;
                uint* PStart = PMem + (YBegin * MemWidth + XLine);
                uint* PEnd = PMem + (YEnd * MemWidth + XLine);
                // Destination byte offset of the first copied pixel, computed as in
                // DrawPixelArray.
                int StartIndex = (YBegin - PosY) * Width - PosX + XBegin << 2;
                Width <<= 2;
                if (PStart < PEnd)
                {
                    do
                    {
                        IntPtr PSource = new IntPtr(PStart);
                        Marshal.Copy(PSource, ReturnMem, StartIndex, XWidth);
                        PStart += MemWidth;
                        StartIndex = Width + StartIndex;
                    }
                    while (PStart < PEnd);
                }
                return ReturnMem;
            }
        }

        /// <summary>
        /// Fills outline tables for an ellipse filling a Width × Height box. For row y,
        /// LeftArray[y] and RightArray[y] hold its first and last columns; for column x,
        /// TopArray[x] and BottomArray[x] hold its first and last rows. The row tables need at
        /// least Height entries and the column tables at least Width, or nothing is written. The
        /// surface itself is not touched.
        /// </summary>
        public void EllipseArray(int Width, int Height, int[] LeftArray, int[] TopArray, int[] RightArray, int[] BottomArray)
        {
            if (LeftArray == null || LeftArray.Length < Height || RightArray == null || RightArray.Length < Height || TopArray == null || TopArray.Length < Width || BottomArray == null || BottomArray.Length < Width || Width <= 0 || Height <= 0)
            {
                return;
            }

            // A box two pixels or thinner in either direction is filled as the full rectangle.
            // Every column then spans rows 0..Height − 1 and every row spans columns 0..Width − 1.
            if (Width <= 2 || Height <= 2)
            {
                checked
                {
                    Width--;
                    Height--;
                    for (int i = 0; i <= Width; i++)
                    {
                        TopArray[i] = 0;
                        BottomArray[i] = Height;
                    }
                    for (int i = 0; i <= Height; i++)
                    {
                        LeftArray[i] = 0;
                        RightArray[i] = Width;
                    }
                }
            }
            else
            {
                // An odd size has one centre column or row, and an even size has two: LeftCenter
                // and RightCenter, or T and Bottom. Width 6 gives LeftCenter 2 and RightCenter 3;
                // Width 7 gives 3 and 3.
                int halfwidth = checked(Width / 2);
                int LeftCenter = halfwidth;
                int RightCenter = halfwidth;
                int Top = checked(Height / 2);
                int T = Top;
                int Bottom = Top;
                if (checked(halfwidth << 1) == Width)
                {
                    LeftCenter = checked(LeftCenter - 1);
                }
                if (checked(Top << 1) == Height)
                {
                    T = checked(T - 1);
                }
                checked
                {
                    Height--;
                    // ellipsem and ellipseh are the horizontal and vertical radii in whole pixels,
                    // measured from the centre. Height is now the last row index.
                    int ellipsem = (Width - 1) / 2;
                    double maxxdivisor = 1d / (ellipsem * ellipsem);
                    int ellipseh = Height / 2;
                    double ydivisor = 1d / (ellipseh * ellipseh);
                    int S = ellipsem;
                    int I = 0;
                    double Xin = S - 0.5d;
                    double InAdder = Xin * Xin * maxxdivisor;
                    double Yin = 0d + 0.5d;
                    double OutAdder = Yin * Yin * ydivisor;
                    // The walk starts at the leftmost and rightmost columns on the centre rows,
                    // and those rows start with the full width.
                    int OutsideIndex = LeftCenter - ellipsem;
                    TopArray[OutsideIndex] = T;
                    BottomArray[OutsideIndex] = Bottom;
                    TopArray[RightCenter + ellipsem] = T;
                    BottomArray[RightCenter + ellipsem] = Bottom;
                    LeftArray[T] = OutsideIndex;
                    RightArray[T] = RightCenter + ellipsem;
                    LeftArray[Bottom] = OutsideIndex;
                    RightArray[Bottom] = RightCenter + ellipsem;
                    int FarLeft = OutsideIndex;
                    int FarBottom = Bottom;
                    int FarRight = RightCenter + ellipsem;
                    int FarTop = T;
                    int Index = OutsideIndex;
                    while (true)
                    {
                        if (OutAdder + InAdder > 1d)
                        {
                            S--;
                            Index++;
                            FarRight--;
                            Xin = S - 0.5d;
                            InAdder = Xin * Xin * maxxdivisor;
                            TopArray[Index] = FarTop;
                            FarLeft = Index;
                            BottomArray[Index] = FarBottom;
                            TopArray[FarRight] = FarTop;
                            BottomArray[FarRight] = FarBottom;
                        }
                        else
                        {
                            I++;
                            FarTop--;
                            FarBottom++;
                            Yin = I + 0.5d;
                            OutAdder = Yin * Yin * ydivisor;
                            // The row step has gone outside, so the columns narrow before the new
                            // rows record their span. The new columns then take the new rows as
                            // their top and bottom.
                            if (OutAdder + InAdder > 1d)
                            {
                                S--;
                                Index++;
                                FarRight--;
                                Xin = S - 0.5d;
                                InAdder = Xin * Xin * maxxdivisor;
                                LeftArray[FarTop] = Index;
                                RightArray[FarTop] = FarRight;
                                LeftArray[FarBottom] = Index;
                                RightArray[FarBottom] = FarRight;
                                TopArray[Index] = FarTop;
                                FarLeft = Index;
                                BottomArray[Index] = FarBottom;
                                TopArray[FarRight] = FarTop;
                                BottomArray[FarRight] = FarBottom;
                            }
                            else
                            {
                                // Still inside, so the new rows take the current left and right
                                // columns.
                                LeftArray[FarTop] = FarLeft;
                                RightArray[FarTop] = FarRight;
                                LeftArray[FarBottom] = FarLeft;
                                RightArray[FarBottom] = FarRight;
                            }
                        }

                        if (S == 0)
                        {
                            break;
                        }
                    }
                    Height -= Bottom;
                    if (I != Height && I <= Height)
                    {
                        int EndI = I + Bottom;
                        int TopLine = T - I;
                        int BottomI = Height - I + 1;
                        do
                        {
                            LeftArray[TopLine] = LeftCenter;
                            RightArray[TopLine] = RightCenter;
                            LeftArray[EndI] = LeftCenter;
                            RightArray[EndI] = RightCenter;
                            TopLine--;
                            EndI++;
                            BottomI--;
                        }
                        while (BottomI != 0);
                    }
                }
            }
        }
    }
}
