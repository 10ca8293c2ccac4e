/*
 * Keeps WinForms ComboBoxes and the custom muSelectionInput and muRangeControl controls in step
 * with data. A localized SELECT placeholder marks "nothing chosen", and the reset methods return
 * to it. Comparison methods tell whether an item list differs from a given list, and lookup
 * methods select an item by text, sensor name, numeric value or range. Several methods have one
 * overload per control type. Values are read back through MUHelper.ConvertToDouble, with NaN
 * meaning no number is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    internal class cbxHelper
    {
        #region properties

        /// <summary>
        /// Localized placeholder text, read from the resources on each access; resets search for
        /// it, and the value getters return NaN while it is selected.
        /// </summary>
        internal static string SELECT
        {
            get { return Properties.Resources.IDS_Select; }
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Leaves the placeholder as the only item and selects it, so a cleared box shows SELECT
        /// rather than an empty selection.
        /// </summary>
        internal static void ClearComboBoxItems(ComboBox cbx)
        {
            cbx.Items.Clear();
            cbx.Items.Add(SELECT);
            cbx.SelectedIndex = 0;
        }

        /// <summary>
        /// Selects the first item whose text equals SELECT; if none matches it selects index 0, and
        /// an empty control keeps its current selection.
        /// </summary>
        internal static void ResetComboBoxIndex(muSelectionInput muSelBx)
        {
            for (int n = 0; n < muSelBx.ItemsCount; n++)
            {
                if (muSelBx.GetItem(n).ToString() == SELECT)
                {
                    muSelBx.SelectedIndex = n;
                    return;
                }
            }
            if (muSelBx.ItemsCount > 0)
            {
                muSelBx.SelectedIndex = 0;
            }
        }

        internal static void ResetComboBoxIndex(ComboBox cbx)
        {
            for (int n = 0; n < cbx.Items.Count; n++)
            {
                if (cbx.Items[n].ToString() == SELECT)
                {
                    cbx.SelectedIndex = n;
                    return;
                }
            }
            if (cbx.Items.Count > 0)
            {
                cbx.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// True only when the counts are equal and each item's ToString matches the list entry at
        /// the same position, e.g. items "1","2" against list 2,1 gives false; two empty lists
        /// compare equal.
        /// </summary>
        internal static bool CompareComboBoxItemsWithList(muSelectionInput muSelBx, List<object> list)
        {
            if (muSelBx.ItemsCount != list.Count)
            {
                return false;
            }
            for (int n = 0; n < muSelBx.ItemsCount; n++)
            {
                if (muSelBx.GetItem(n).ToString() != list[n].ToString())
                {
                    return false;
                }
            }
            return true;
        }

        internal static bool CompareComboBoxItemsWithList(muRangeControl cbx, List<object> list)
        {
            if (cbx.Items.Count != list.Count)
            {
                return false;
            }
            for (int n = 0; n < cbx.Items.Count; n++)
            {
                if (cbx.Items[n].ToString() != list[n].ToString())
                {
                    return false;
                }
            }
            return true;
        }

        internal static bool CompareComboBoxItemsWithList(ComboBox cbx, List<object> list)
        {
            if (cbx.Items.Count != list.Count)
            {
                return false;
            }
            for (int n = 0; n < cbx.Items.Count; n++)
            {
                if (cbx.Items[n].ToString() != list[n].ToString())
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Returns the selected item when it is a BaseSensor, and null when nothing is selected or
        /// the selection is the placeholder or any other type.
        /// </summary>
        internal static BaseSensor GetSelectedBaseSensor(ComboBox cbx)
        {
            if (cbx.SelectedItem == null)
            {
                return null;
            }
            if (cbx.SelectedItem is BaseSensor)
            {
                return cbx.SelectedItem as BaseSensor;
            }
            return null;
        }

        /// <summary>
        /// Matches loosely: the first item whose sensor Name, or whose text for a non-sensor item,
        /// is contained in sensorName wins. So with "S 10" listed before "S 100", the name "S 100"
        /// selects "S 10". Null, empty or unmatched names fall back to ResetComboBoxIndex.
        /// </summary>
        internal static void SetBaseSensorIndex(muSelectionInput muSelBx, string sensorName)
        {
            if (!string.IsNullOrEmpty(sensorName))
            {
                for (int n = 0; n < muSelBx.ItemsCount; n++)
                {
                    string currentText = muSelBx.GetItem(n).ToString();
                    object item = muSelBx.GetItem(n);

                    if (item is BaseSensor)
                    {
                        BaseSensor test = item as BaseSensor;
                        if (sensorName.Contains(test.Name))
                        {
                            muSelBx.SelectedIndex = n;
                            return;
                        }
                    }
                    else if (sensorName.Contains(currentText))
                    {
                        muSelBx.SelectedIndex = n;
                        return;
                    }
                }
            }
            ResetComboBoxIndex(muSelBx);
        }

        /// <summary>
        /// Unlike the muSelectionInput overload, this one needs an exact match of Name or text;
        /// null, empty or unmatched names reset to the placeholder.
        /// </summary>
        internal static void SetBaseSensorIndex(ComboBox cbx, string sensorName)
        {
            if (!string.IsNullOrEmpty(sensorName))
            {
                for (int n = 0; n < cbx.Items.Count; n++)
                {
                    if (cbx.Items[n] is BaseSensor)
                    {
                        if ((cbx.Items[n] as BaseSensor).Name == sensorName)
                        {
                            cbx.SelectedIndex = n;
                            return;
                        }
                    }
                    else if (cbx.Items[n].ToString() == sensorName)
                    {
                        cbx.SelectedIndex = n;
                        return;
                    }
                }
            }
            ResetComboBoxIndex(cbx);
        }
        /// <summary>
        /// Returns the index of the RangeValue equal to |value| by exact double comparison, e.g.
        /// -10 matches an item of 10; returns -1 when none matches.
        /// </summary>
        internal static int getIndexFromRangeValue(ComboBox cbx, double value)
        {
            value = Math.Abs(value);
            for (int n = 0; n < cbx.Items.Count; n++)
            {
                if ((cbx.Items[n] is RangeValue) && ((cbx.Items[n] as RangeValue).Value == value))
                {
                    return n;
                }
            }
            return -1;
        }

        /// <summary>
        /// Picks the first RangeValue in list order whose Value is at least |value| and writes that
        /// Value back into value. With items 1, 10, 100 and value -7 it returns the index of 10 and
        /// sets value to 10. The result is the smallest fitting range only when the items are in
        /// ascending order.
        /// </summary>
        internal static int getNearestIndexFromRangeValue(ComboBox cbx, ref double value)
        {
            value = Math.Abs(value);
            for (int n = 0; n < cbx.Items.Count; n++)
            {
                if (cbx.Items[n] is RangeValue)
                {
                    RangeValue item = cbx.Items[n] as RangeValue;
                    // NaN fails this test, so a NaN input returns -1; a value above every range
                    // also returns -1, with value left as its absolute value.
                    if ((value >= 0) && (value <= item.Value))
                    {
                        value = item.Value;
                        return n;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search over a muRangeControl's Items.
        /// </summary>
        internal static int getNearestIndexFromRangeValue(muRangeControl cbx, ref double value)
        {
            value = Math.Abs(value);
            for (int n = 0; n < cbx.Items.Count; n++)
            {
                if (cbx.Items[n] is RangeValue)
                {
                    RangeValue item = cbx.Items[n] as RangeValue;
                    if ((value >= 0) && (value <= item.Value))
                    {
                        value = item.Value;
                        return n;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Matches item text ignoring case with ordinal comparison; without a match it selects
        /// index 0 rather than searching for the placeholder, and an empty box is left unchanged.
        /// </summary>
        internal static void SetComboBoxToValueIndex(ComboBox cbx, string value)
        {
            for (int n = 0; n < cbx.Items.Count; n++)
            {
                if (cbx.Items[n].ToString().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    cbx.SelectedIndex = n;
                    return;
                }
            }
            if (cbx.Items.Count > 0)
            {
                cbx.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Parses each item's text and selects the first whose number equals value exactly; items
        /// that parse to NaN are skipped, and without a match the selection returns to the
        /// placeholder via ResetComboBoxIndex.
        /// </summary>
        internal static void SetComboBoxToDoubleValueIndex(muSelectionInput muSelInp, double value)
        {
            for (int n = 0; n < muSelInp.ItemsCount; n++)
            {
                double iValue = MUHelper.ConvertToDouble(muSelInp.GetItem(n).ToString());
                if ((!double.IsNaN(iValue)) && (iValue == value))
                {
                    muSelInp.SelectedIndex = n;
                    return;
                }
            }
            ResetComboBoxIndex(muSelInp);
        }

        internal static void SetComboBoxToDoubleValueIndex(ComboBox cbx, double value)
        {
            for (int n = 0; n < cbx.Items.Count; n++)
            {
                double iValue = MUHelper.ConvertToDouble(cbx.Items[n].ToString());
                if ((!double.IsNaN(iValue)) && (iValue == value))
                {
                    cbx.SelectedIndex = n;
                    return;
                }
            }
            ResetComboBoxIndex(cbx);
        }

        /// <summary>
        /// Reads the selected item's text, or the typed Text when nothing is selected; empty text
        /// or the placeholder gives NaN, and anything else goes through MUHelper.ConvertToDouble.
        /// </summary>
        internal static double GetComboBoxDoubleValue(ComboBox cbx)
        {
            string temp = "";

            if (cbx.SelectedItem == null)
            {
                temp = cbx.Text;
            }
            else
            {
                temp = cbx.SelectedItem.ToString();
            }

            if (string.IsNullOrEmpty(temp) || (temp == SELECT))
            {
                return double.NaN;
            }

            return MUHelper.ConvertToDouble(temp);
        }

        /// <summary>
        /// Same reading for a muSelectionInput.
        /// </summary>
        internal static double GetComboBoxDoubleValue(muSelectionInput muSelInp)
        {
            string temp = "";

            if (muSelInp.SelectedItem == null)
            {
                temp = muSelInp.Text;
            }
            else
            {
                temp = muSelInp.SelectedItem.ToString();
            }

            if (string.IsNullOrEmpty(temp) || (temp == SELECT))
            {
                return double.NaN;
            }

            return MUHelper.ConvertToDouble(temp);
        }

        #endregion
    }
}
