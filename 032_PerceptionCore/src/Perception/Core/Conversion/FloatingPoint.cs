namespace Perception.Core.Conversion
{
    using System;
    using System.Globalization;
    using Perception.Core.TechnicalUnits;
    using Perception.Win32;

    /// <summary>
    /// Numbers as the program shows them and reads them back, in the current culture. With units,
    /// a number is scaled to an engineering prefix (1500 with "Hz" gives "1.5 k", and the caller
    /// appends "Hz"), as far as the unit allows prefixes (percLib32's unit table); the text then
    /// ends with the prefix after a space. Without units the plain number is given. NaN and
    /// infinities give InvalidValue.
    /// </summary>
    public static class FloatingPoint
    {
        /// <summary>
        /// The text shown for a value that is not available.
        /// </summary>
        public const string InvalidValue = "---";

        private static readonly string[] s_prefixes = { "f", "p", "n", "\u00B5", "m", string.Empty, "k", "M", "G", "T", "P", "E" };
        private const int c_unitPrefixIndex = 5;

        public static string ConvertDoubleToString(double value)
        {
            return ConvertDoubleToString(value, 4, string.Empty);
        }

        /// <summary>
        /// The value with at most the given number of decimals (after scaling to the prefix the
        /// postfix unit allows), trailing zeros dropped: 0.0415 with 1 and "s" gives "41.5 m".
        /// </summary>
        public static string ConvertDoubleToString(double value, int authorizedMaximumFloatingPointPrecision, string postfix)
        {
            return Format(value, authorizedMaximumFloatingPointPrecision, postfix, true, true);
        }

        /// <summary>
        /// As ConvertDoubleToString, without trailing zeros of the fraction.
        /// </summary>
        public static string ConvertDoubleToStringTrimmed(this double value, int significantDigits, string units)
        {
            return Format(value, significantDigits, units, false, true);
        }

        public static string ConvertDoubleToStringTrimmed(double value, int significantDigits)
        {
            return Format(value, significantDigits, string.Empty, false, true);
        }

        /// <summary>
        /// The value with the given number of decimals (after scaling to the prefix).
        /// </summary>
        public static string ConvertDoubleToStringDecAcc(double value, int decimals, string units)
        {
            return Format(value, decimals, units, true, false);
        }

        public static string ConvertDoubleToStringDecAccTrimmed(double value, int decimals, string units)
        {
            return Format(value, decimals, units, true, true);
        }

        /// <summary>
        /// A byte count with an engineering prefix, e.g. 1536000 gives "1.536 M" (the caller
        /// appends "B").
        /// </summary>
        public static string ConvertToBytes(this long bytes)
        {
            return Format(bytes, 4, "B", false, true);
        }

        /// <summary>
        /// Reads a number as written by the user or by ConvertDoubleToString: an optional
        /// engineering prefix after it (k, M, m, u, ...) scales it. Text that is not a number
        /// gives NaN.
        /// </summary>
        public static double ConvertStringToDouble(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return double.NaN;
            }
            string trimmed = text.Trim();
            double result;
            if (TryParse(trimmed, out result))
            {
                return result;
            }

            // A prefix (and perhaps a space before it) after the number.
            string last = trimmed.Substring(trimmed.Length - 1);
            int index = Array.IndexOf(s_prefixes, last == "u" ? "\u00B5" : last);
            if (index >= 0 && index != c_unitPrefixIndex && TryParse(trimmed.Substring(0, trimmed.Length - 1).TrimEnd(), out result))
            {
                return result * System.Math.Pow(10, 3 * (index - c_unitPrefixIndex));
            }
            return double.NaN;
        }

        private static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static string Format(double value, int digits, string units, bool fixedDecimals, bool trimmed)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return InvalidValue;
            }
            digits = System.Math.Max(fixedDecimals ? 0 : 1, digits);
            bool withUnits = !string.IsNullOrEmpty(units);
            int prefix = c_unitPrefixIndex;
            double scaled = value;

            if (withUnits && value != 0)
            {
                int allowed = percLib32.EngineeringFormatFlags(units);
                int exponent = (int)System.Math.Floor(System.Math.Log10(System.Math.Abs(value)) / 3);
                if ((exponent < 0 && (allowed & (int)AllowEngineeringUnits.MilliAllowed) == 0) || (exponent > 0 && (allowed & (int)AllowEngineeringUnits.KiloAndMegaAllowed) == 0))
                {
                    exponent = 0;
                }
                exponent = System.Math.Max(-c_unitPrefixIndex, System.Math.Min(s_prefixes.Length - 1 - c_unitPrefixIndex, exponent));
                prefix = c_unitPrefixIndex + exponent;
                scaled = value / System.Math.Pow(1000, exponent);

                // Rounding may reach the next prefix: 999.96 with 4 digits is 1.000 k.
                int decimalsBefore = Decimals(scaled, digits, fixedDecimals);
                if (System.Math.Abs(System.Math.Round(scaled, decimalsBefore, MidpointRounding.AwayFromZero)) >= 1000 && prefix < s_prefixes.Length - 1 && (exponent >= 0 ? (allowed & (int)AllowEngineeringUnits.KiloAndMegaAllowed) != 0 : true))
                {
                    prefix++;
                    scaled /= 1000;
                }
            }

            int decimals = Decimals(scaled, digits, fixedDecimals);
            double rounded = System.Math.Round(scaled, decimals, MidpointRounding.AwayFromZero);
            // Rounding may add a digit in front (9.9996 is 10.00): the decimals follow it.
            decimals = System.Math.Min(decimals, Decimals(rounded, digits, fixedDecimals));
            string text = System.Math.Round(rounded, decimals, MidpointRounding.AwayFromZero).ToString("F" + decimals, CultureInfo.CurrentCulture);
            if (trimmed && decimals > 0)
            {
                string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                text = text.TrimEnd('0');
                if (text.EndsWith(separator, StringComparison.Ordinal))
                {
                    text = text.Substring(0, text.Length - separator.Length);
                }
            }
            return withUnits ? text + " " + s_prefixes[prefix] : text;
        }

        private static int Decimals(double scaled, int digits, bool fixedDecimals)
        {
            if (fixedDecimals)
            {
                return System.Math.Min(15, digits);
            }
            int integerDigits = scaled == 0 ? 1 : (int)System.Math.Floor(System.Math.Log10(System.Math.Abs(scaled))) + 1;
            return System.Math.Max(0, System.Math.Min(15, digits - integerDigits));
        }
    }
}
