namespace Perception.Core.Conversion
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Time conversions for display.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Seconds as hours:minutes:seconds with the given number of decimals of the seconds,
        /// e.g. 3725.5 with 3 decimals gives "01:02:05.500"; negative times get a minus sign.
        /// </summary>
        public static string ConvertSecondsToString(double seconds, int decimals)
        {
            if (double.IsNaN(seconds) || double.IsInfinity(seconds))
            {
                return FloatingPoint.InvalidValue;
            }
            decimals = System.Math.Max(0, System.Math.Min(7, decimals));
            string sign = seconds < 0 ? "-" : string.Empty;
            double rounded = System.Math.Round(System.Math.Abs(seconds), decimals);
            long hours = (long)(rounded / 3600);
            long minutes = (long)((rounded - hours * 3600) / 60);
            double rest = rounded - hours * 3600 - minutes * 60;
            string secondsText = rest.ToString((decimals > 0 ? "00." + new string('0', decimals) : "00"), CultureInfo.CurrentCulture);
            return string.Format(CultureInfo.CurrentCulture, "{0}{1:00}:{2:00}:{3}", sign, hours, minutes, secondsText);
        }
    }
}
