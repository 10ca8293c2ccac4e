using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Common.UserControls.CustomDialog_UserControls
{
    /// <summary>
    /// An averaging or fluctuation interval in seconds in a combo box ("100 ms", "2 s", "1 min").
    /// </summary>
    internal class IntervalComboItem
    {
        /// <summary>
        /// The intervals offered, in seconds; a stored interval that is not among them is added.
        /// </summary>
        private static readonly double[] s_intervals = { 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 30, 60, 120, 300 };

        internal IntervalComboItem(double value)
        {
            Value = value;
        }

        internal double Value { get; }

        public override string ToString()
        {
            if (Value < 1.0)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} ms", Value * 1000.0);
            }
            if (Value >= 60.0 && Value % 60.0 == 0.0)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} min", Value / 60.0);
            }
            return string.Format(CultureInfo.CurrentCulture, "{0} s", Value);
        }

        internal static void FillAveragingIntervalCombo(ComboBox combo, double? interval)
        {
            if (combo == null)
            {
                return;
            }

            combo.Items.Clear();
            var intervals = s_intervals.ToList();
            if (interval.HasValue && interval.Value > 0.0 && !intervals.Any(i => IsSame(i, interval.Value)))
            {
                intervals.Add(interval.Value);
                intervals.Sort();
            }
            foreach (double value in intervals)
            {
                combo.Items.Add(new IntervalComboItem(value));
            }
            SetSelectedAveragingInterval(combo, interval);
        }

        /// <summary>
        /// Selects the item of the interval; an interval that is not listed leaves the selection.
        /// </summary>
        internal static void SetSelectedAveragingInterval(ComboBox combo, double? interval)
        {
            if (combo == null || !interval.HasValue)
            {
                return;
            }

            foreach (object item in combo.Items)
            {
                if (item is IntervalComboItem intervalItem && IsSame(intervalItem.Value, interval.Value))
                {
                    combo.SelectedItem = item;
                    return;
                }
            }
        }

        private static bool IsSame(double value1, double value2)
        {
            return Math.Abs(value1 - value2) <= 1e-9 * Math.Max(Math.Abs(value1), Math.Abs(value2));
        }
    }
}
