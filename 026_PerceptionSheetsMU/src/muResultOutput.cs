/*
 * Shows one computed number as a label, a read-only value box and a unit label, with the text
 * formatted by MUHelper.Round2Number. Each setter that affects the display stores its value and
 * then calls UpdateUI, which rebuilds the border, positions, visibility and texts from the fields,
 * so callers can set properties in any order. A raw value of NaN means "no result" and is shown as
 * dashes. Focusing the value box switches it to unrounded text and leaving it switches back.
 * RoundedValue and UnRoundedValue give the same formatting as plain strings with the unit
 * appended.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public class muResultOutput : UserControl
    {
        /// <summary>
        /// Gap in pixels between the right edge of the value box and the unit label.
        /// </summary>
        private const int SPACING_UNIT_LABEL = 4;
        /// <summary>
        /// Used only by the ToolTip property. It is separate from the toolTip1 that SetToolTipText
        /// and AddToolTipText write to, so the two hold their texts independently. It is not in the
        /// components container, so OnDisposed releases it.
        /// </summary>
        private ToolTip _toolTip = new ToolTip();
        private bool _showLabel = true;
        private bool _showUnits = true;
        /// <summary>
        /// When true, the absolute value is formatted and Round2Number receives the uncertainty
        /// flag.
        /// </summary>
        private bool _isUncertaintyValue = false;
        /// <summary>
        /// NaN marks "no result"; UpdateUI and both value-string getters skip formatting for it.
        /// </summary>
        private double _rawValue = 0.0d;
        private bool _showRoudedValue = true;
        private int _maxDecimalDigitsDisplayed = 5;
        private string _unit = "";
        /// <summary>
        /// Re-entrancy guard for UpdateUI.
        /// </summary>
        private bool _isBusy = false;
        private BorderStyle _borderStyleOutput = BorderStyle.FixedSingle;

        private IContainer components;
        private Label lblUnit;
        private TextBox txtOutputValue;
        private Label lblOutputLabel;
        private ToolTip toolTip1;

        [Description("Determines the ToolTip shown when the mouse hovers over this user control"),
        Category("Custom")]
        public string ToolTip
        {
            get
            {
                return _toolTip.GetToolTip(this);
            }
            set
            {
                _toolTip.SetToolTip(this, value);
                // Each direct child gets the same text, so hovering the label, value box or unit
                // label shows it too.
                foreach (var item in this.Controls)
                {
                    _toolTip.SetToolTip((Control)item, value);
                }
            }
        }

        /// <summary>
        /// Unit that is shown
        /// </summary>
        [DefaultValue(""),
        Description("The unit of the output value"),
        Category("Custom")]
        public string Unit
        {
            set
            {
                _unit = value;
                UpdateUI();
            }
            get
            {
                return _unit;
            }
        }

        [DefaultValue(true),
        Description("Show the units"),
        Category("Custom")]
        public bool ShowUnits
        {
            set
            {
                _showUnits = value;
                UpdateUI();
            }
            get
            {
                return _showUnits;
            }
        }

        [DefaultValue(true),
        Description("Show the label"),
        Category("Custom")]
        public bool ShowLabel
        {
            set
            {
                _showLabel = value;
                UpdateUI();
            }
            get
            {
                return _showLabel;
            }
        }

        [DefaultValue(false),
        Description("Defines if the displayed value is an uncertainty value, it is using different rounding"),
        Category("Custom")]
        public bool IsUncertaintyValue
        {
            set
            {
                _isUncertaintyValue = value;
                UpdateUI();
            }
            get
            {
                return _isUncertaintyValue;
            }
        }

        [DefaultValue("Var1"),
        Description("The name of the shown variable"),
        Category("Custom")]
        public string VariableName
        {
            set
            {
                // Writes straight to the label without UpdateUI, because no other displayed value
                // depends on it.
                lblOutputLabel.Text = value;
            }
            get
            {
                return lblOutputLabel.Text;
            }
        }

        [DefaultValue(0),
        Description("The raw value the shown variable"),
        Category("Custom")]
        public double RawValue
        {
            set
            {
                _rawValue = value;
                UpdateUI();
            }
            get
            {
                return _rawValue;
            }
        }

        public string RoundedValue
        {
            get
            {
                if (double.IsNaN(_rawValue))
                {
                    // For NaN, Round2Number is not called, so the unit appears exactly as set.
                    return "--- " + this.Unit;
                }
                // Round2Number returns an array. Index 0 is used as the unit text, 1 as the
                // rounded text and 2 as the unrounded text, both here and in UpdateUI. For an
                // uncertainty, -0.25 is formatted as 0.25.
                var v = MUHelper.Round2Number(IsUncertaintyValue ? Math.Abs(_rawValue) : _rawValue, Unit, _isUncertaintyValue, _maxDecimalDigitsDisplayed);
                return v[1] + " " + v[0];
            }
        }
        public string UnRoundedValue
        {
            get
            {
                if (double.IsNaN(_rawValue))
                {
                    return "--- " + this.Unit;
                }
                var v = MUHelper.Round2Number(IsUncertaintyValue ? Math.Abs(_rawValue) : _rawValue, Unit, _isUncertaintyValue, _maxDecimalDigitsDisplayed);
                return v[2] + " " + v[0];
            }
        }

        [DefaultValue(151),
        Description("Left location in pixels of the output value"),
        Category("Custom")]
        public int Left_OutputValue
        {
            set
            {
                // UpdateUI runs afterwards so the unit label's left edge follows the box's new
                // right edge.
                txtOutputValue.Left = value;
                UpdateUI();
            }
            get
            {
                return txtOutputValue.Left;
            }
        }

        [DefaultValue(150),
        Description("Width in pixels of the output value"),
        Category("Custom")]
        public int Width_OutputValue
        {
            set
            {
                txtOutputValue.Width = value;
                UpdateUI();
            }
            get
            {
                return txtOutputValue.Width;
            }
        }

        [DefaultValue(5),
        Description("The maximum number of digits displayed"),
        Category("Custom")]
        public int MaxDecimalDigitsDisplayed
        {
            set
            {
                _maxDecimalDigitsDisplayed = value;
                UpdateUI();
            }
            get
            {
                return _maxDecimalDigitsDisplayed;
            }
        }

        [DefaultValue(true),
        Description("Show the rounded value"),
        Category("Custom")]
        public bool ShowRoudedValue
        {
            set
            {
                _showRoudedValue = value;
                UpdateUI();
            }
            get
            {
                return _showRoudedValue;
            }
        }

        [DefaultValue(BorderStyle.FixedSingle),
        Description("Specifies the border style for a output control."),
        Category("Custom")]
        public BorderStyle BorderStyleOutput
        {
            set
            {
                _borderStyleOutput = value;
                UpdateUI();
            }
            get
            {
                return _borderStyleOutput;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public muResultOutput()
        {
            InitializeComponent();

            this.Disposed += OnDisposed;
        }

        /// <summary>
        /// Releases only _toolTip; toolTip1 belongs to components and is released in Dispose.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            if (_toolTip != null)
            {
                _toolTip.Dispose();
                _toolTip = null;
            }
        }

        /// <summary>
        /// Defines the tooltip for the control together with all tooltips
        /// </summary>
        public void SetToolTipText(string tooltipText, bool valueOnly = false)
        {
            // Replaces the text rather than appending. With valueOnly true, the label and unit
            // keep their previous tooltips.
            toolTip1.SetToolTip(this.txtOutputValue, tooltipText);
            if (!valueOnly)
            {
                toolTip1.SetToolTip(this.txtOutputValue, tooltipText);
                toolTip1.SetToolTip(this.lblOutputLabel, tooltipText);
                toolTip1.SetToolTip(this.lblUnit, tooltipText);
            }
        }

        /// <summary>
        /// Appends the text to the tooltips of the label, the value and the unit
        /// </summary>
        public void AddToolTipText(string tooltipText)
        {
            // Duplicates are checked only against the label's tooltip, and a match leaves all
            // three tooltips unchanged. An empty string always counts as contained, so appending
            // "" does nothing.
            if (toolTip1.GetToolTip(this.lblOutputLabel).Contains(tooltipText))
            {
                return;
            }
            toolTip1.SetToolTip(this.lblOutputLabel, toolTip1.GetToolTip(this.lblOutputLabel) + tooltipText);
            toolTip1.SetToolTip(this.txtOutputValue, toolTip1.GetToolTip(this.txtOutputValue) + tooltipText);
            toolTip1.SetToolTip(this.lblUnit, toolTip1.GetToolTip(this.lblUnit) + tooltipText);
        }

        private void UpdateUI()
        {
            if (_isBusy)
            {
                return;
            }
            try
            {
                _isBusy = true;
                txtOutputValue.BorderStyle = _borderStyleOutput;
                // A borderless box sits 4 px lower; a bordered one sits at the top edge.
                if (_borderStyleOutput == BorderStyle.None)
                {
                    txtOutputValue.Top = 4;
                }
                else
                {
                    txtOutputValue.Top = 0;
                }

                // Example: Left 151 plus Width 150 plus 4 gives 305.
                lblUnit.Left = txtOutputValue.Left + txtOutputValue.Width + SPACING_UNIT_LABEL;
                lblOutputLabel.Visible = _showLabel;
                lblUnit.Visible = _showUnits;
                if (double.IsNaN(_rawValue))
                {
                    lblUnit.Text = this.Unit;
                    txtOutputValue.Text = "---";
                }
                else
                {
                    // The unit text comes from the helper's result rather than from Unit, so it
                    // can differ from the raw unit.
                    var v = MUHelper.Round2Number(IsUncertaintyValue ? Math.Abs(_rawValue) : _rawValue, Unit, _isUncertaintyValue, _maxDecimalDigitsDisplayed);
                    lblUnit.Text = v[0];
                    if (_showRoudedValue)
                    {
                        txtOutputValue.Text = v[1];
                    }
                    else
                    {
                        txtOutputValue.Text = v[2];
                    }
                }
            }
            finally
            {
                _isBusy = false;
            }
        }

        // //// Events
        private void txtOutputValue_Enter(object sender, EventArgs e)
        {
            // This writes the field directly, so Leave later sets it back to true even if the
            // caller set ShowRoudedValue to false.
            _showRoudedValue = false;
            UpdateUI();
        }

        private void txtOutputValue_Leave(object sender, EventArgs e)
        {
            _showRoudedValue = true;
            UpdateUI();
        }

        private void muResultOutput_Resize(object sender, EventArgs e)
        {
            // Example: with the value box at 151, the label becomes 145 wide, leaving a 6 px gap.
            lblOutputLabel.Width = txtOutputValue.Left - 6;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblUnit = new Label();
            this.txtOutputValue = new TextBox();
            this.lblOutputLabel = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblUnit
            // 
            this.lblUnit.Dock = DockStyle.Right;
            this.lblUnit.Location = new System.Drawing.Point(307, 0);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(47, 20);
            this.lblUnit.TabIndex = 7;
            this.lblUnit.Text = "W";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtOutputValue
            // 
            this.txtOutputValue.Location = new System.Drawing.Point(151, 0);
            this.txtOutputValue.Name = "txtOutputValue";
            this.txtOutputValue.ReadOnly = true;
            this.txtOutputValue.Size = new System.Drawing.Size(150, 20);
            this.txtOutputValue.TabIndex = 6;
            this.txtOutputValue.TextAlign = HorizontalAlignment.Right;
            this.txtOutputValue.Enter += new EventHandler(this.txtOutputValue_Enter);
            this.txtOutputValue.Leave += new EventHandler(this.txtOutputValue_Leave);
            // 
            // lblOutputLabel
            // 
            this.lblOutputLabel.Dock = DockStyle.Left;
            this.lblOutputLabel.Location = new System.Drawing.Point(0, 0);
            this.lblOutputLabel.Name = "lblOutputLabel";
            this.lblOutputLabel.Size = new System.Drawing.Size(145, 20);
            this.lblOutputLabel.TabIndex = 5;
            this.lblOutputLabel.Text = "P_in";
            this.lblOutputLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // muResultOutput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.txtOutputValue);
            this.Controls.Add(this.lblOutputLabel);
            this.Name = "muResultOutput";
            this.Size = new System.Drawing.Size(354, 20);
            this.Resize += new EventHandler(this.muResultOutput_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
