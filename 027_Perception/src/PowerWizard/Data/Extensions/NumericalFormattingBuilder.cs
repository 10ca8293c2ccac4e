using System;

namespace Perception.PowerWizard.Data.Extensions
{
    /// <summary>
    /// Kinds of the number formattings a data provider carries.
    /// </summary>
    internal enum FormattingType
    {
        /// <summary>
        /// Any formatting that is not a fixed one, such as an empty or a scientific one.
        /// </summary>
        NUM_FORMAT_GENERAL,

        /// <summary>
        /// A fixed number of digits: '#' per digit, '.' before the first decimal, optionally "u"
        /// and a unit prefix at the end ("##.###uk").
        /// </summary>
        NUM_FORMAT_FIXED
    }

    /// <summary>
    /// Reads a number formatting string into its kind and unit prefix.
    /// </summary>
    internal class NumericalFormattingBuilder
    {
        public NumericalFormattingBuilder(string numberFormatting)
        {
            FormattingType = FormattingType.NUM_FORMAT_GENERAL;
            if (string.IsNullOrEmpty(numberFormatting))
            {
                return;
            }

            string digits = numberFormatting;
            int unitIndex = numberFormatting.IndexOf('u');
            if (unitIndex >= 0)
            {
                digits = numberFormatting.Substring(0, unitIndex);
                if (unitIndex + 1 < numberFormatting.Length)
                {
                    UseUnitPrefix = true;
                    UnitPrefix = numberFormatting[unitIndex + 1];
                }
            }

            if (digits.IndexOf('#') >= 0 && digits.Trim('#', '.').Length == 0 && digits.IndexOf('.') == digits.LastIndexOf('.'))
            {
                FormattingType = FormattingType.NUM_FORMAT_FIXED;
            }
        }

        internal FormattingType FormattingType { get; }

        internal bool UseUnitPrefix { get; }

        internal char UnitPrefix { get; }
    }
}
