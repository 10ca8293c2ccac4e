namespace Perception.Core.Numerics
{
    using System;

    /// <summary>
    /// Comparison of floating point values within a tolerance.
    /// </summary>
    public static class FloatCompare
    {
        /// <summary>
        /// 0 when the values differ by no more than the tolerance, else -1 when a is below b and 1
        /// when it is above. NaN equals NaN and lies below every number.
        /// </summary>
        public static int Compare(double a, double b, double tolerance)
        {
            if (double.IsNaN(a) || double.IsNaN(b))
            {
                return double.IsNaN(a) ? (double.IsNaN(b) ? 0 : -1) : 1;
            }
            if (a == b || System.Math.Abs(a - b) <= System.Math.Abs(tolerance))
            {
                return 0;
            }
            return a < b ? -1 : 1;
        }
    }
}
