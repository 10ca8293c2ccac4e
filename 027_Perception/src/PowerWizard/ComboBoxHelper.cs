/*
 * Helpers for combo boxes: one disposes and empties the item list, and the others select the
 * ComboBoxFormatter item that best matches a number, either directly or queued through QueueOnUI.
 */
using Perception.Common.ExtensionMethods;
using Perception.Core.Extensions;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    static class ComboBoxHelper
    {
        /// <summary>
        /// Items are disposed before Clear so they are still in the list when disposal runs; a null
        /// combo box is ignored.
        /// </summary>
        internal static void DisposeAndClearItems(this ComboBox combobox)
        {
            if (combobox != null)
            {
                combobox.Items.Dispose();
                combobox.Items.Clear();
            }
        }

        internal static void SetupComboboxValueInvoked(ComboBox comboBox, double? value)
        {
                // The selection runs later through QueueOnUI, so its exact-match result is
                // discarded.
                comboBox.QueueOnUI(()=> SetupComboboxValue(comboBox, value));
        }
 
        /// <summary>
        /// Selects the last item whose numeric Value is at most the target or equal within
        /// DoubleCompare's tolerance, and returns whether that item is a near-exact match. With
        /// items 10, 20, 50 and target 30 it selects 20 and returns false. If no item qualifies,
        /// index stays 0 and the first item is selected; an empty list selects nothing. A null
        /// target becomes NaN, for which the &lt;= test is false.
        /// </summary>
        internal static bool SetupComboboxValue(ComboBox combobox, double? value)
        {
            if (combobox == null) return false;
            int index = 0;
            bool bExactMatch = false;

            double dValue = value==null ? double.NaN : value.Value;
            for (int i = 0; i < combobox.Items.Count; i++)
            {
                ComboBoxFormatter comboFormatter = (combobox.Items[i] as ComboBoxFormatter);
                if (comboFormatter != null)
                {
                    if (comboFormatter.Value <= dValue || DoubleCompare(comboFormatter.Value, dValue))
                    {
                        index = i;
                        bExactMatch = DoubleCompare(comboFormatter.Value, dValue);
                    }
                }
            }
            if (index < combobox.Items.Count)
            {
                combobox.SelectedIndex = index;
            }

            return bExactMatch;
        }

        /// <summary>
        /// Tolerance is relative, 1e-5 of |d1|: for example 0.0002 when d1 is 20. When d1 is zero,
        /// a fixed 0.00001 is used so that zero can still match tiny values.
        /// </summary>
        internal static bool DoubleCompare(double d1, double d2)
        {
            double tolerance = 0.00001 * Math.Abs(d1);
            if (tolerance == 0) tolerance = 0.00001;

            int compare = Perception.Core.Numerics.FloatCompare.Compare(d1, d2, tolerance);
            return compare == 0;
        }

    }
}
