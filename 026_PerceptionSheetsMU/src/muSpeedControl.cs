/*
 * A labelled speed field with a unit label. It shows the value in an editable text box or in a
 * read-only label, depending on Editable. Setting Speed stores a number and formats it into both
 * controls through UpdateUI. Reading Speed parses the currently visible text back, so typed edits
 * are returned and the stored number is not. Marking missing information turns the caption red,
 * but only in read-only mode.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Perception.Common;

namespace Perception.Sheets.MU
{
    public partial class muSpeedControl : UserControl
    {
        private bool _markMissingInformation = false;
        private ToolTip _toolTip = new ToolTip();
        private string _units = "";
        /// <summary>
        /// Holds only the last value assigned through Speed. It is used for display, never for
        /// reads.
        /// </summary>
        private double _speed;
        private bool _editable = true;

        #region Description_of_properties_and_methods

        #region Properties

        [Description("Determines the ToolTip shown when the mouse hovers over this usercontrol"), Category("Custom")]
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(this); }
            // The tooltip is applied to this control and to each child control that exists at the
            // time of the call.
            set
            {
                _toolTip.SetToolTip(this, value);
                foreach (Control control in this.Controls)
                    _toolTip.SetToolTip(control, value);
            }
        }

        [DefaultValue(false), Description("Mark the missing information"), Category("Custom")]
        public bool MarkMissingInformation { get { return _markMissingInformation; } set { _markMissingInformation = value; UpdateUI(); } }

        [DefaultValue("n_nom"), Description("Defines the label text"), Category("Custom")]
        public string Label { get { return lblLabel.Text; } set { lblLabel.Text = value; } }

        [DefaultValue(true), Description("Defines if the speed value is editable"), Category("Custom")]
        public bool Editable
        {
            // Editable is kept in its own field. The setter below keeps the two value controls
            // mutually exclusive to match it.
            get { return _editable; }
            // UpdateUI runs again so the caption colour is recalculated for the new mode.
            set
            {
                _editable = value;
                lblSpeedValue.Visible = !value;
                txtSpeedValue.Visible = value;
                UpdateUI();
            }
        }

        [Description("The fore ground color of the label text"), Category("Custom")]
        public Color LabelForeColor { get { return lblLabel.ForeColor; } set { lblLabel.ForeColor = value; } }

        [Description("Units"), Category("Custom")]
        public string Units { get { return _units; } set { _units = value;UpdateUI(); } }

        /// <summary>
        /// The getter returns GetValue(), which parses the displayed text. A set followed by a get
        /// therefore goes through formatting and parsing.
        /// </summary>
        [DefaultValue(0), Description("Defines the speed value"), Category("Custom")]
        public double Speed { get { return GetValue(); } set { _speed = value; UpdateUI(); } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The text comes from whichever control is active. The combo placeholder text, an empty
        /// string and null all give NaN. A trailing Units suffix is removed before parsing: with
        /// Units "RPM", "1500 RPM" becomes "1500".
        /// </summary>
        public double GetValue()
        {
            string valStr = "";
            if (this.Editable)
            {
                valStr = txtSpeedValue.Text;
                if (valStr == cbxHelper.SELECT)
                    return double.NaN;
            }
            else
                valStr = this.lblSpeedValue.Text;
            if (string.IsNullOrEmpty(valStr))
                return double.NaN;
            valStr = valStr.Trim();
            if (!string.IsNullOrEmpty(Units) && valStr.EndsWith(Units))
            {
                valStr = valStr.Substring(0, valStr.Length - Units.Length);
                valStr = valStr.Trim();
            }
            return MUHelper.ConvertToDouble(valStr);
        }

        /// <summary>
        /// A NaN speed is shown as "---". Both value controls always receive the same text, and the
        /// unit label follows _units.
        /// </summary>
        private void UpdateUI()
        {   
            string sValue;
            if (double.IsNaN(_speed))
                sValue =  "---";
            else
                sValue = MUHelper.ConvertDouble2String(_speed,5,Units);
            this.lblSpeedValue.Text = sValue;
            this.txtSpeedValue.Text = sValue;
            lblUnit.Text = _units;

            if (!this.Editable)
            {
                if (_markMissingInformation)
                    lblLabel.ForeColor = Color.Red;
                else
                    lblLabel.ForeColor = SystemColors.ControlText;
                this.lblSpeedValue.Text = this.txtSpeedValue.Text;
            }
        }

        /// <summary>
        /// The visible text is joined to Units with a space. If Units is empty, the result ends in
        /// a trailing space.
        /// </summary>
        public string SpeedAsString()
        {
            if (this.Editable)
                return txtSpeedValue.Text + " " + Units;
            else
                return lblSpeedValue.Text + " " + Units;
        }
        #endregion Methods

        #endregion description_of_properties_and_methods

        #region Constructor
        public muSpeedControl()
        {
            InitializeComponent();
            this.Disposed += OnDisposed;
        }

        /// <summary>
        /// The tooltip is owned by this control, so it is disposed together with the control.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            _toolTip?.Dispose();
            _toolTip = null;
        }      
        #endregion Constructor
    }
}
