namespace Perception.Core.Numerics
{
    using System;

    /// <summary>
    /// Round axis scales: the range from one value to the other is widened to a step of 1, 2 or
    /// 5 times a power of ten, so that it is cut into about the asked number of divisions.
    /// </summary>
    public static class NiceScale
    {
        /// <summary>
        /// The tick values from the (rounded) first value to the (rounded) second, in that
        /// direction; empty when a value is not a number. divisions is the number of steps
        /// between the ticks.
        /// </summary>
        public static double[] Make(double from, double to, int requestedDivisions, out int divisions)
        {
            divisions = 0;
            if (double.IsNaN(from) || double.IsNaN(to) || double.IsInfinity(from) || double.IsInfinity(to))
            {
                return new double[0];
            }
            double low = System.Math.Min(from, to);
            double high = System.Math.Max(from, to);
            if (high == low)
            {
                double pad = low == 0 ? 1 : System.Math.Abs(low) * 0.1;
                low -= pad;
                high += pad;
            }
            int wanted = System.Math.Max(1, requestedDivisions);
            double step = NiceNumber((high - low) / wanted);
            double start = System.Math.Floor(low / step) * step;
            double end = System.Math.Ceiling(high / step) * step;
            divisions = System.Math.Max(1, (int)System.Math.Round((end - start) / step));

            double[] ticks = new double[divisions + 1];
            for (int i = 0; i <= divisions; i++)
            {
                // Rounded to the step's precision, so that 0.1 * 3 is written 0.3.
                ticks[i] = System.Math.Round(start + i * step, System.Math.Max(0, System.Math.Min(15, 1 - (int)System.Math.Floor(System.Math.Log10(step)))));
            }
            if (from > to)
            {
                Array.Reverse(ticks);
            }
            return ticks;
        }

        private static double NiceNumber(double range)
        {
            double exponent = System.Math.Floor(System.Math.Log10(range));
            double fraction = range / System.Math.Pow(10, exponent);
            double nice = fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10;
            return nice * System.Math.Pow(10, exponent);
        }
    }
}
