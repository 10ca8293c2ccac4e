using System.Windows.Forms;
using Perception.PowerWizard;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.Common.UserControls.CustomDialog_UserControls
{
    /// <summary>
    /// A fluctuation mode in the fluctuation method combo box, showing the interval in s or the
    /// number of cycles of the given settings.
    /// </summary>
    internal class FluctuationModeComboItem : ComboBoxEnumerationFormatter<PWFluctuationMode>
    {
        internal FluctuationModeComboItem(PWFluctuationMode mode, string text)
            : base(mode, text)
        {
        }

        internal PWFluctuationMode Mode => Value;

        internal static void FillFluctuationModeCombo(ComboBox combo, IPWFluctuationSettings settings)
        {
            if (combo == null)
            {
                return;
            }

            combo.Items.Clear();
            combo.Items.Add(new FluctuationModeComboItem(PWFluctuationMode.None, Resources.IDS_FLUCTUATION_OFF));
            combo.Items.Add(new FluctuationModeComboItem(PWFluctuationMode.Interval, string.Format(Resources.IDS_FLUCTUATION_INTERVAL, settings?.Interval ?? 0.0)));
            combo.Items.Add(new FluctuationModeComboItem(PWFluctuationMode.Samples, string.Format(Resources.IDS_FLUCTUATION_CYCLES, settings?.Samples ?? 0)));
            SetSelectedFluctuationMode(combo, settings);
        }

        /// <summary>
        /// Selects the item of the settings' mode; no settings select off.
        /// </summary>
        internal static void SetSelectedFluctuationMode(ComboBox combo, IPWFluctuationSettings settings)
        {
            if (combo == null)
            {
                return;
            }

            PWFluctuationMode mode = settings?.Mode ?? PWFluctuationMode.None;
            foreach (object item in combo.Items)
            {
                if (item is FluctuationModeComboItem modeItem && modeItem.Mode == mode)
                {
                    combo.SelectedItem = item;
                    return;
                }
            }
        }
    }
}
