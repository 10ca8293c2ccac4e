/*
 * Dialog for MU sheet options that exposes its controls as properties: a caller sets the values
 * before showing it and reads them back after the user presses OK. The temperature unit maps onto
 * three radio buttons. The browse button, hidden in the layout, lets the user pick a setup folder
 * into a read-only text box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    internal partial class SetupForm : Form
    {
        internal SetupForm()
        {
            InitializeComponent();
        }

        #region Properties
        /// <summary>
        /// The box is read-only, so only code or the browse dialog changes this text.
        /// </summary>
        internal string SetupLocation
        {
            get { return txtSelectedFolder.Text; }
            set { txtSelectedFolder.Text = value; }
        }

        internal bool MarkMissingInformation
        {
            get { return chkMarkMissingInformations.Checked; }
            set { chkMarkMissingInformations.Checked = value; }
        }

        internal TemperatureUnits TemperatureUnits
        {
            // Celsius wins if checked, then Fahrenheit; any other state, including no button
            // checked, reads as Kelvin.
            get
            {
                if (radioCelcius.Checked)
                {
                    return TemperatureUnits.Celsius;
                }
                else if (radioFahrenheit.Checked)
                {
                    return TemperatureUnits.Fahrenheit;
                }
                else return TemperatureUnits.Kelvin;
            }
            // Any value other than Celsius or Fahrenheit selects Kelvin; all three buttons are set
            // each time so exactly one stays checked.
            set
            {
                if (value == TemperatureUnits.Celsius)
                {
                    this.radioCelcius.Checked = true;
                    this.radioFahrenheit.Checked = false;
                    this.radioKelvin.Checked = false;
                }
                else if (value == TemperatureUnits.Fahrenheit)
                {
                    this.radioCelcius.Checked = false;
                    this.radioFahrenheit.Checked = true;
                    this.radioKelvin.Checked = false;

                }
                else
                {
                    this.radioCelcius.Checked = false;
                    this.radioFahrenheit.Checked = false;
                    this.radioKelvin.Checked = true;
                }
            }
        }

        #endregion

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // The browser starts at the current folder; on cancel the text is left unchanged.
                dlg.SelectedPath = txtSelectedFolder.Text;
                dlg.Description = "Select folder containing the files containing configuration data";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    txtSelectedFolder.Text = dlg.SelectedPath;
                }
            }
        }
    }
}
