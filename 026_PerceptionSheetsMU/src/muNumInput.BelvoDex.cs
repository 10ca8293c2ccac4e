/*
 * Holds the private logic of the numeric input control. It parses and reformats the typed text,
 * records whether it is a valid number, colours the field and label, and raises onValueChanged.
 * Text reaches UpdateTextField either when the delayed text box raises TypingFinished or through
 * SetDoubleValue. UpdateTextField parses the text with MUHelper.ConvertToDouble, writes back a
 * reformatted string, then calls UpdateUI and raises the event. UpdateUI combines the
 * _isValidValue flag with property fields from the other part of the class. Clicking an empty
 * field fills in a default value, which onGetDefaultValue subscribers may supply.
 */
using System;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public partial class muNumInput : UserControl
    {
        #region Event handlers...

        /// <summary>
        /// Event handler for the change of the input variable
        /// </summary>
        public event EventHandler onValueChanged;

        /// <summary>
        /// Event handler to retrieve the default value
        /// </summary>
        public event GetDefaultValueEventHandler onGetDefaultValue;

        #endregion

        #region Private functions...
        /// <summary>
        /// Pixel gap between the right edge of the text box and the unit label.
        /// </summary>
        private const int SPACING_UNIT_LABEL = 4;
        /// <summary>
        /// Starts as text that an empty field never equals, so the first UpdateTextField run, even
        /// on empty text, is treated as a change.
        /// </summary>
        private string _oldtext = "xyxyxyx";
        private bool _isBusy = false;
        /// <summary>
        /// Set by UpdateTextField. Empty text counts as valid; only unparsable text makes it false.
        /// </summary>
        private bool _isValidValue = true;
        /// <summary>
        /// Sentinel that SetDoubleValue turns into an empty field.
        /// </summary>
        private const double EMPTY_VALUE = double.MinValue;

        private void UpdateUI()
        {
            if (_isBusy)
            {
                return;
            }
            try
            {
                _isBusy = true;
                // With the designer's Left 63 and Width 90, the unit label is placed at 63 + 90 +
                // 4 = 157.
                lblUnit.Left = txtInputValue.Left + txtInputValue.Width + SPACING_UNIT_LABEL;
                lblInputLabel.Visible = _showLabel;
                lblUnit.Visible = _showUnits;
                lblUnit.Text = _unit;
                // Unparsable text takes priority over the accepted and missing-information
                // colouring.
                if (_isValidValue)
                {
                    // Empty field: only the label colour is decided, marked when
                    // MarkMissingInformation is on; the background is not changed here.
                    if (string.IsNullOrEmpty(txtInputValue.Text.Trim()))
                    {
                        if (_markMissingInformation)
                        {
                            lblInputLabel.ForeColor = _colorUnacceptedEntryLabel;
                        }
                        else
                        {
                            lblInputLabel.ForeColor = System.Drawing.SystemColors.ControlText;
                        }
                    }
                    else if (_acceptedEntry)
                    {
                        txtInputValue.BackColor = System.Drawing.SystemColors.Window;
                        lblInputLabel.ForeColor = System.Drawing.SystemColors.ControlText;
                    }
                    else
                    {
                        // Valid number the application rejected: the background always gets the
                        // unaccepted colour, and the label is marked only with
                        // MarkMissingInformation.
                        txtInputValue.BackColor = _colorUnacceptedEntry;
                        if (_markMissingInformation)
                        {
                            lblInputLabel.ForeColor = _colorUnacceptedEntryLabel;
                        }
                        else
                        {
                            lblInputLabel.ForeColor = System.Drawing.SystemColors.ControlText;
                        }
                    }
                }
                else
                {
                    // Unparsable text gets the invalid-number background, and the label is set
                    // back to the normal colour.
                    txtInputValue.BackColor = _colorInvalidNumericalEntry;
                    lblInputLabel.ForeColor = System.Drawing.SystemColors.ControlText;
                }
            }
            finally
            {
                _isBusy = false;
            }
        }

        private void txtInputValue_Click(object sender, EventArgs e)
        {
            if (txtInputValue.Text.Trim() == "")
            {
                if (onGetDefaultValue != null)
                {
                    // Passed by ref, so a subscriber can overwrite _defaultValue. The new value is
                    // kept for later clicks.
                    onGetDefaultValue(ref _defaultValue);
                }
                // Goes through UpdateTextField, so the filled-in default is validated, reformatted
                // and reported by onValueChanged.
                SetDoubleValue(_defaultValue);
                UpdateUI();
            }
        }

        private void UpdateTextField()
        {
            string s1 = txtInputValue.Text.Trim();
            // Work is done only when the trimmed text differs from the last text processed.
            if (_oldtext != s1)
            {
                _oldtext = s1;
                if (string.IsNullOrEmpty(s1))
                {
                    _isValidValue = true;
                }
                else
                {
                    // ConvertToDouble returns NaN when the text cannot be read as a number.
                    double X = MUHelper.ConvertToDouble(s1);
                    if (double.IsNaN(X))
                    {
                        _isValidValue = false;
                    }
                    else
                    {
                        _isValidValue = true;
                        // Rewrites the field in the canonical format for _signif and _unit; an
                        // empty result clears the field.
                        string resultStr = MUHelper.ConvertDouble2String(X, _signif, _unit);
                        if (string.IsNullOrEmpty(resultStr))
                        {
                            txtInputValue.Text = "";
                        }
                        else
                        {
                            txtInputValue.Text = resultStr.Trim();
                        }
                    }
                }

                UpdateUI();

                // Raised for every detected change, including a change to empty or unparsable
                // text.
                if (onValueChanged != null)
                {
                    onValueChanged(this, new EventArgs());
                }
            }
        }

        private double GetDoubleValue()
        {
            if (string.IsNullOrEmpty(txtInputValue.Text.Trim()))
            {
                // Empty text reads as NaN. Otherwise the untrimmed text is parsed.
                return double.NaN;
            }
            return MUHelper.ConvertToDouble(txtInputValue.Text);
        }

        private void SetDoubleValue(double value)
        {
            // Exact comparison with double.MinValue; any other value, NaN included, is formatted.
            if (value == EMPTY_VALUE)
            {
                txtInputValue.Text = "";
            }
            else
            {
                txtInputValue.Text = MUHelper.ConvertDouble2String(value, _signif, _unit);
            }

            // Runs the change detection so a programmatic value updates validity and raises
            // onValueChanged, unless the text is unchanged.
            UpdateTextField();
        }
        #endregion

        #region Event handlers...
        private void txtInputValue_TypingFinished(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // If the event arrives off the UI thread, it is re-posted asynchronously to the
                // control's thread and handled there.
                BeginInvoke(new EventHandler(txtInputValue_TypingFinished), new object[] { sender, e });
                return;
            }
            UpdateTextField();
        }
        #endregion
    }
}
