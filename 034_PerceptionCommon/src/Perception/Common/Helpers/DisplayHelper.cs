namespace Perception.Common.Helpers
{
    using Perception.Core.Conversion;

    public static class DisplayHelper
    {
        /// <summary>
        /// A time (seconds) of the linked display's time axis as text, in seconds with an engineering
        /// prefix; the invalid-value text for NaN.
        /// </summary>
        public static string ConvertTimeToString(object display, double time)
        {
            return double.IsNaN(time) ? FloatingPoint.InvalidValue : FloatingPoint.ConvertDoubleToString(time, 6, "s");
        }
    }
}
