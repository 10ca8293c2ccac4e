/*
 * Shows a read-only computed value with its name and unit, formatting the raw number through
 * MUHelper.Round2Number, which also returns the unit label. Setting RawValue, Unit,
 * MaxDecimalDigitsDisplayed or ShowRoudedValue reruns UpdateUI, which writes the unit label and
 * either the rounded or the unrounded text; NaN shows "---". While the value box has focus it
 * shows the unrounded text, and the rounded text returns when focus leaves. Two tooltip objects
 * are in use: _toolTip, set through the ToolTip property, covers the control and its children,
 * while SetToolTipText and AddToolTipText edit toolTip1 on the name label only.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// This class contains the user control muIrregularStressOutput
    /// </summary>
    public partial class muIrregularStressOutput : UserControl
    {
        private const string SELECT = "Select";
        /// <summary>
        /// Created outside the designer's components container, so OnDisposed disposes it
        /// explicitly.
        /// </summary>
        private ToolTip _toolTip = new ToolTip();
        private bool _showRoudedValue = true;

        #region Properties...

        /// <summary>
        /// Determines the ToolTip shown when the mouse hovers over this user control
        /// </summary>
        [Description("Determines the ToolTip shown when the mouse hovers over this user control")]
        [Category("Custom")]
        public string ToolTip
        {
            // Reads the text registered on the control itself; the children carry the same text
            // only if it was set through this property.
            get { return _toolTip.GetToolTip(this); }
            set
            {
                _toolTip.SetToolTip(this, value);
                // Also sets the text on each current direct child so that hovering anywhere shows
                // it. Children added afterwards are not covered.
                foreach (var c in Controls)
                    _toolTip.SetToolTip((Control)c, value);
            }
        }

        /// <summary>
        /// Passed as the last argument of Round2Number to limit the displayed digits.
        /// </summary>
        private int _maxDecimalDigitsDisplayed = 5;
        /// <summary>
        /// The maximum number of digits displayed
        /// </summary>
        [System.ComponentModel.DefaultValue(5)]
        [System.ComponentModel.Description("The maximum number of digits displayed")]
        [System.ComponentModel.Category("Custom")]
        public int MaxDecimalDigitsDisplayed
        {
            get { return _maxDecimalDigitsDisplayed; }
            set
            {
                // Each setter stores the value and reformats at once.
                _maxDecimalDigitsDisplayed = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Show the rounded value
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Show the rounded value")]
        [System.ComponentModel.Category("Custom")]
        public bool ShowRoudedValue
        {
            get { return _showRoudedValue; }
            set
            {
                _showRoudedValue = value;
                UpdateUI();
            }
        }

        private string _unit = "";
        /// <summary>
        /// The unit of the output value
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The unit of the output value")]
        [System.ComponentModel.Category("Custom")]
        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// The name of the shown variable
        /// </summary>
        [System.ComponentModel.DefaultValue("Var1")]
        [System.ComponentModel.Description("The name of the shown variable")]
        [System.ComponentModel.Category("Custom")]
        public string VariableName
        {
            // Stored only in the label text, with no backing field.
            get { return lblOutputLabel.Text; }
            set { lblOutputLabel.Text = value; }
        }

        /// <summary>
        /// NaN is displayed as "---" instead of being formatted.
        /// </summary>
        private double _rawValue = 0;
        /// <summary>
        /// The raw value the shown variable
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        [System.ComponentModel.Description("The raw value the shown variable")]
        [System.ComponentModel.Category("Custom")]
        public double RawValue
        {
            get { return _rawValue; }
            set
            {
                _rawValue = value;
                UpdateUI();
            }
        }

        #endregion

        /// <summary>
        /// Constructor for muIrreagularStressOutput with default value 0
        /// </summary>
        public muIrregularStressOutput()
        {
            // UpdateUI is not called here, so the designer's texts stay until a property is set.
            InitializeComponent();
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            _toolTip?.Dispose();
            _toolTip = null;
        }

        /// <summary>
        /// Set or change the tooltip text
        /// </summary>
        /// <param name="tooltipText"></param>
        public void SetToolTipText(string tooltipText)
        {
            // Replaces the label's toolTip1 text completely.
            toolTip1.SetToolTip(lblOutputLabel, tooltipText);
        }

        /// <summary>
        /// Add text to the existing tooltip text
        /// </summary>
        /// <param name="tooltipText"></param>
        public void AddToolTipText(string tooltipText)
        {
            // A substring check keeps repeated calls from appending the same text twice. Text is
            // joined with no separator, so "Power" plus " in W" gives "Power in W", and a second
            // identical call does nothing.
            if (toolTip1.GetToolTip(lblOutputLabel).Contains(tooltipText))
                return;
            toolTip1.SetToolTip(lblOutputLabel, toolTip1.GetToolTip(lblOutputLabel) + tooltipText);
        }

        #region Private functions...
        /// <summary>
        /// Reentry guard: a call that arrives while an update is running returns at once.
        /// </summary>
        private bool _isBusy = false;
        private void UpdateUI()
        {
            if (_isBusy)
            {
                return;
            }

            try
            {
                _isBusy = true;
                // For NaN the unit label takes Unit as given, not the label from Round2Number.
                if (double.IsNaN(_rawValue))
                {
                    lblUnit.Text = Unit;
                    txtOutputValue.Text = "---";
                    return;
                }

                // From its use here, element 0 is the unit label, element 1 the rounded text and
                // element 2 the unrounded text.
                string[] S = MUHelper.Round2Number(_rawValue, Unit, false, _maxDecimalDigitsDisplayed);
                lblUnit.Text = S[0];
                if (_showRoudedValue)
                    txtOutputValue.Text = S[1];
                else
                    txtOutputValue.Text = S[2];
            }
            finally
            {
                // Runs on the NaN early return too, so the guard is always released.
                _isBusy = false;
            }
        }

        private void txtOutputValue_Enter(object sender, EventArgs e)
        {
            // Writes the field directly rather than through the property; the following UpdateUI
            // call has the same effect.
            _showRoudedValue = false;
            UpdateUI();
        }

        private void txtOutputValue_Leave(object sender, EventArgs e)
        {
            _showRoudedValue = true;
            UpdateUI();
        }
        #endregion
    }
}
