using System.Windows.Forms;
using Perception.PowerWizard;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.Common.UserControls.CustomDialog_UserControls
{
    /// <summary>
    /// An averaging mode in the averaging method combo box. Each mode shows the value of the given
    /// settings it averages by: off, the interval in ms, the RTFDB interval in s, the RTFDB cycles.
    /// </summary>
    internal class AveragingModeComboItem : ComboBoxEnumerationFormatter<PWAveragingMode>
    {
        internal AveragingModeComboItem(PWAveragingMode mode, string text)
            : base(mode, text)
        {
        }

        internal PWAveragingMode Mode => Value;

        internal static void FillAveragingModeCombo(ComboBox combo, IPWAveragerSettings settings)
        {
            if (combo == null)
            {
                return;
            }

            double interval = settings?.Interval ?? 0.0;
            int samples = settings?.Samples ?? 0;

            combo.Items.Clear();
            combo.Items.Add(new AveragingModeComboItem(PWAveragingMode.None, Resources.IDS_AVERAGING_OFF));
            combo.Items.Add(new AveragingModeComboItem(PWAveragingMode.Interval, string.Format(Resources.IDS_AVERAGING_INTERVAL, interval * 1000.0)));
            combo.Items.Add(new AveragingModeComboItem(PWAveragingMode.RTFDBInterval, string.Format(Resources.IDS_AVERAGING_RTFDB_INTERVAL, interval)));
            combo.Items.Add(new AveragingModeComboItem(PWAveragingMode.RTFDBSamples, string.Format(Resources.IDS_AVERAGING_RTFDB_CYCLES, samples)));
            SetSelectedAveragingMode(combo, settings);
        }

        /// <summary>
        /// Selects the item of the settings' mode; no settings select off.
        /// </summary>
        internal static void SetSelectedAveragingMode(ComboBox combo, IPWAveragerSettings settings)
        {
            if (combo == null)
            {
                return;
            }

            PWAveragingMode mode = settings?.Mode ?? PWAveragingMode.None;
            foreach (object item in combo.Items)
            {
                if (item is AveragingModeComboItem modeItem && modeItem.Mode == mode)
                {
                    combo.SelectedItem = item;
                    return;
                }
            }
        }
    }
}
