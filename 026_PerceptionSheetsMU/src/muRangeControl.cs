/*
 * Shows a measurement range either as a selectable combo box or as a read-only label, with a
 * scaled primary current to its right. Setters for layout, selection, factors and the mark flag
 * all call UpdateUI, which reads the range through GetValue, colours the caption red when the
 * range is missing and marking is on, and shows the "Primary"/"Card input" headers only while a
 * scaled value is displayed. UpdateRange picks a combo index for a given range value. Changes to
 * the combo selection or to the read-only label raise OnValueChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Perception.Sheets.MU
{
	public class muRangeControl : UserControl
	{
		private	bool								_markMissingInformation = false;
		private BaseVoltageCurrentSensor            _selectedSensor;
		/// <summary>
		/// Re-entrancy guard for UpdateUI: while it runs, setters or event handlers that call back
		/// into UpdateUI return at once instead of recursing.
		/// </summary>
		private bool								_isBusy;
		private bool								_selectable = true;

		/// <summary>
		/// Range value is multiplied by this and divided by _factorBurden to get the scaled label;
		/// a value of exactly 1 hides the scaled label.
		/// </summary>
		private double                              _factorCT = 1;
		private double                              _factorBurden = 1;
		/// <summary>
		/// Separate from the designer's toolTip1 and not in the components container, so OnDisposed
		/// disposes it.
		/// </summary>
		private ToolTip						_toolTip = new ToolTip();
		private string						_units = "";
		private	string						_tooltipPrimary = "The primary value at the input of the CT";
		private string						_tooltipSecondary = "The electrical value at the input of the card";

		private	System.ComponentModel.IContainer components;
		private	Panel panel1;
		private Panel pnlTitle;
		private	Label lblScaledRange;

		private Label lblRangeValue;
		private ComboBox cbxRange;
		private Label lblRange;
		private Label lblSecondary;
		private Label lblPrimary;
		private ToolTip toolTip1;

		public  event System.EventHandler OnValueChanged;


		/// <summary>
		/// Determines the ToolTip shown when the mouse hovers over this user control
		/// </summary>
		[Description("Determines the ToolTip shown when the mouse hovers over this user control")]
		[Category("Custom")]
		public string ToolTip
		{
			set
			{
				// Applies the text to the control and its direct children, skipping the four
				// fields whose tooltips come from UpdateToolTips.
				_toolTip.SetToolTip( this, value);
                foreach (Control ctrl in this.Controls)
                {
                    if(ctrl!=lblPrimary && ctrl != lblSecondary && ctrl !=lblRangeValue && ctrl != cbxRange)
                        _toolTip.SetToolTip(ctrl, value);
                }
			}
			get
			{
				return _toolTip.GetToolTip( this );
			}
		}

        /// <summary>
        /// Sets the ToolTip shown when the mouse hovers over the primary label.
        /// </summary>
        public string ToolTipPrimary
        {
            set
            {
                _tooltipPrimary = value;
                UpdateToolTips();
            }
            get
            {
                return _tooltipPrimary;
            }
        }

        /// <summary>
        /// The primary text goes on the Primary header and the scaled label; the secondary text
        /// goes on the Card input header, the read-only label and the combo box.
        /// </summary>
        private void UpdateToolTips()
        {
            toolTip1.SetToolTip(this.lblPrimary, _tooltipPrimary);
            toolTip1.SetToolTip(this.lblScaledRange, _tooltipPrimary);
            toolTip1.SetToolTip(this.lblSecondary, _tooltipSecondary);
            toolTip1.SetToolTip(this.lblRangeValue, _tooltipSecondary);
            toolTip1.SetToolTip(this.cbxRange, _tooltipSecondary);

        }

        /// <summary>
        /// Sets the ToolTip shown when the mouse hovers over the secondary control.
        /// </summary>
        public string ToolTipSecondary
        {
            set
            {
                _tooltipSecondary = value;
                UpdateToolTips();
            }
            get
            {
                return _tooltipSecondary;
            }
        }

		/// <summary>
		/// Sets the current primary to secondary factor 
		/// </summary>
		public double FactorCT
		{
			 // Re-runs UpdateUI so the scaled label reflects the new factor at once.
			 set { _factorCT    = value; UpdateUI(); }
            get { return _factorCT; }
		}

		/// <summary>
		/// Sets the Current burden (Ohm)
		/// </summary>
        public double FactorBurden
        {
            set { _factorBurden = value; UpdateUI(); }
            get { return _factorBurden; }
		}


/// <summary>
        /// constructor 
        /// </summary>
		public muRangeControl()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must follow InitializeComponent, because toolTip1 and the labels are created there.
            UpdateToolTips();
            Disposed += OnDisposed;
        }

        /// <summary>
        /// Handle Disposed event
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            _toolTip?.Dispose();
            _toolTip    = null;
        }

		#region Properties
		/// <summary>
		/// Marks the missing information.
		/// </summary>
		/// <value>True = mark</value>
		[Description("Mark the missing information")]
		[Category("Custom")]
		[DefaultValue(false)]
		public bool	MarkMissingInformation 
		{
			set 
			{
				_markMissingInformation = value;
				UpdateUI();
			}
			get 
			{
				return _markMissingInformation;
			}
		}

		/// <summary>
		/// Range items
		/// </summary>
		/// <value>The list of ranges of the combo box</value>
		[Description("The supported ranges")]
		[Category("Custom")]
		public ComboBox.ObjectCollection	Items 
		{
			set 
			{
				// Copies each item into the combo's own collection; the getter hands out that live
				// collection, not a copy.
				cbxRange.Items.Clear();
				for (int c=0; c<value.Count; c++) 
				{
					cbxRange.Items.Add(value[c]);
				}
			}
			get 
			{
				return cbxRange.Items;
			}
		}

		/// <summary>
		/// Left location of the OutputValue control
		/// </summary>
		[Description("Left location in pixels of the range value")]
		[Category("Custom")]
		[DefaultValue(63)]
		public int	Left_OutputValue
		{
			set 
			{
				// The combo and the read-only label share one position so toggling Selectable
				// swaps them in place; the caption ends one pixel before them, e.g. Left 63 gives
				// a caption width of 62.
				lblRangeValue.Left	= value;
				cbxRange.Left		= value;
				lblRange.Width		= cbxRange.Left -1;
				UpdateUI();
			}
			get 
			{
				return lblRangeValue.Left;
			}
		}

		/// <summary>
		/// Width of the OutputValue control
		/// </summary>
		[Description("Width in pixels of the output value")]
		[Category("Custom")]
		[DefaultValue(90)]
		public int	Width_OutputValue
		{
			set 
			{
				lblRangeValue.Width	= value;
				cbxRange.Width		= value;
				UpdateUI();
			}
			get 
			{
				return lblRangeValue.Width;
			}
		}

		/// <summary>
		/// Is range selectable or user informative?
		/// </summary>
		[Description("Defines if the range value is selectable")]
		[Category("Custom")]
		[DefaultValue(true)]
		public bool	Selectable
		{
			set 
			{
				// The combo box and the read-only label are always toggled as opposites.
				_selectable				= value;
				lblRangeValue.Visible	= (!value);
				cbxRange.Visible		= (value);
				UpdateUI();
			}
			get 
			{
				return _selectable;
			}
		}

		/// <summary>
		/// ForeColor of the range label
		/// </summary>
		[Description("The fore ground color of the label text")]
		[Category("Custom")]
		public Color	RangeForeColor
		{
			set 
			{
				lblRange.ForeColor	= value;
			}
			get 
			{
				return lblRange.ForeColor;
			}
		}

		/// <summary>
		/// Gets/Sets Range label text
		/// </summary>
		[Description("The label text")]
		[Category("Custom")]
		[DefaultValue("Range:")]
		public string	LabelText
		{
			set 
			{
				lblRange.Text = value;
			}
			get 
			{
				return lblRange.Text;
			}
		}

		/// <summary>
		/// Selected item of the list of ranges
		/// </summary>
		/// <value>The selected item of the range list</value>
		public object	SelectedItem
		{
			set 
			{
				// If the combo rejects the item, the selection is cleared rather than the
				// exception reaching the caller.
				try
				{
					cbxRange.SelectedItem = value;
				}
				catch
				{
					cbxRange.SelectedItem = null;
				}
				UpdateUI();
			}
			get 
			{
				return cbxRange.SelectedItem;
			}
		}

		/// <summary>
		/// Current index of the range list box
		/// </summary>
		public int	SelectedIndex
		{
			set 
			{
				// An index outside the item list throws in ComboBox; it is caught and the
				// selection cleared to -1 before UpdateUI runs.
				try
				{
					cbxRange.SelectedIndex  = value;
				}
				catch
				{
					cbxRange.SelectedIndex = -1;
				}
				UpdateUI();
			}
			get 
			{
				return cbxRange.SelectedIndex;
			}
		}

		#endregion Properties

		#region public methods

		/// <summary>
		/// Returns NaN when no range is set: in selectable mode a null selection or the
		/// cbxHelper.SELECT placeholder, otherwise an empty read-only label. The text is trimmed
		/// and a trailing Units suffix stripped before MUHelper.ConvertToDouble parses it, e.g.
		/// Units "V" and item " 10 V" become "10".
		/// </summary>
		public double	GetValue()
		{
			string value = "";
			if (Selectable) 
			{
				if (SelectedItem == null) 
				{
					return double.NaN;
				}
				value = SelectedItem.ToString();
				if (value == cbxHelper.SELECT) 
				{
					return double.NaN;
				}
			}
			else 
			{
				value = lblRangeValue.Text;
			}
			if (string.IsNullOrEmpty(value)) 
			{
				return double.NaN;
			}
			value = value.Trim();
			// The suffix is stripped only when Units is set; the second Trim removes the space
			// left between number and unit.
			if (!string.IsNullOrEmpty(Units) && value.EndsWith(Units)) 
			{
				value = value.Substring(0, value.Length-Units.Length);
				value = value.Trim();
			}
			return MUHelper.ConvertToDouble(value);

		}

		/// <summary>
		/// gets/Sets the Units
		/// </summary>
		[Description("Units")]
		[Category("Custom")]
		public string	Units
		{
			set { _units = value; }
			get { return _units; }
		}


        public  BaseVoltageCurrentSensor  SelectedSensor
        {
            set { _selectedSensor = value; }
            get { return _selectedSensor; }
        }

        /// <summary>
        /// Automatically and Manually both ask cbxHelper for the nearest combo index, passing the
        /// value by ref, so the returned range is whatever the helper leaves in that argument.
        /// FromCard keeps the caller's selIndex. A non-negative index is selected and the range
        /// returned; otherwise item 0 is selected and 0 returned.
        /// </summary>
        public double UpdateRange(rangeSelection selection, double rangeValue, ref int selIndex)
		{
			switch(selection)
			{
				case rangeSelection.Automatically:
					selIndex = cbxHelper.getNearestIndexFromRangeValue(cbxRange, ref rangeValue);
					break;
				case rangeSelection.Manually:
					double value = rangeValue;
					selIndex = cbxHelper.getNearestIndexFromRangeValue(cbxRange, ref value);
					rangeValue = value;
					break;
				case rangeSelection.FromCard:
					break;
			}
			if (selIndex >= 0)
			{
				SelectedIndex = selIndex;
				return rangeValue;
			}
			else
			{
				// Index 0 is what UpdateUI's read-only branch treats as no range, shown as "---".
				SelectedIndex = 0;
				return 0;
			}
		}

		#endregion //public methods

		/// <summary>
		/// Order is layout, caption colour, scaled text, then header visibility; the finally block
		/// clears _isBusy even if GetValue or the formatting throws.
		/// </summary>
		private void UpdateUI()
		{
			if (_isBusy) 
			{
				return;
			}

			try 
			{
				_isBusy = true;

				// Places the scaled label 3 px right of the combo and stretches it to the right
				// edge, e.g. combo Left 65 and Width 121 on a 284 px control give Left 189, Width
				// 95.
				lblScaledRange.Left	    = cbxRange.Left + cbxRange.Width + 3;
				lblScaledRange.Width	= this.Width - lblScaledRange.Left;
				double rngValue		    = GetValue();

				if (!Selectable) 
				{
					// In read-only mode index 0 or no selection counts as missing; any higher
					// index copies the combo text into the label.
					if (cbxRange.SelectedIndex < 1) 
					{
						lblRangeValue.Text	= "---";
						if (_markMissingInformation) 
						{
							lblRange.ForeColor	= Color.Red;
						}
						else 
						{
							lblRange.ForeColor	= SystemColors.ControlText;
						}
					}
					else 
					{
						// Writing the label text raises OnValueChanged through
						// lblRangeValue_TextChanged.
						lblRangeValue.Text	= cbxRange.Text;
						lblRange.ForeColor	= SystemColors.ControlText;
					}
				}
				else 
				{
					if (double.IsNaN(rngValue))
					{
						if (_markMissingInformation) 
						{
							lblRange.ForeColor	= Color.Red;
						}
						else 
						{
							lblRange.ForeColor	= SystemColors.ControlText;
						}
					}
					else 
					{
						lblRange.ForeColor	= SystemColors.ControlText;
					}
				}
				if (double.IsNaN(rngValue))
				{
					lblScaledRange.Text = "";
				}
				else 
				{
                    // Example: factor 1000, range 0.2, burden 2 give 100; a selected sensor caps
                    // this at its RangeMax_DC before MUHelper formats it and "A" is appended.
                    if (_factorCT != 1)
                    {

                        double maxRangeValue = _factorCT * rngValue / _factorBurden;
                        if (_selectedSensor != null && maxRangeValue > _selectedSensor.RangeMax_DC)
                        { 
                            // don't exceed the maximum DC range of the sensor
                            maxRangeValue = _selectedSensor.RangeMax_DC;
                        }
                        lblScaledRange.Text = MUHelper.ConvertDouble2String(maxRangeValue, 4, "A").Trim() + "A"; ;
                    }
                    else
                        lblScaledRange.Text = "";
				}

				// The headers appear only while a scaled value is shown, aligned above the scaled
				// label and the combo.
				if (lblScaledRange.Text == "" || lblScaledRange.Text == null) 
				{
					lblPrimary.Visible = false;
					lblSecondary.Visible = false;
				}
				else 
				{
					lblPrimary.Visible = true;
					lblSecondary.Visible = true;
					lblPrimary.Left  = lblScaledRange.Left;
					lblPrimary.Width = lblScaledRange.Width;
					lblSecondary.Left = cbxRange.Left;
					lblSecondary.Width = cbxRange.Width;
				}
			}
			finally 
			{
				_isBusy = false;
			}
		}

		/// <summary>
		/// The display is refreshed before listeners are notified; in read-only mode the label
		/// write inside UpdateUI also raises OnValueChanged.
		/// </summary>
		private void cbxRange_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.UpdateUI();
			if (OnValueChanged != null) OnValueChanged(this, new System.EventArgs() );
		}

		private void lblRangeValue_TextChanged(object sender, System.EventArgs e)
		{
			if (OnValueChanged != null) OnValueChanged(this, new System.EventArgs() );
		}

		/// <summary>
		/// Re-lays the scaled label so it keeps reaching the new right edge.
		/// </summary>
		private void muRangeControl_Resize(object sender, System.EventArgs e)
		{
			UpdateUI();
		}


		/// <summary>
		/// components holds toolTip1; _toolTip is released by OnDisposed instead.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblScaledRange = new System.Windows.Forms.Label();
            this.lblRangeValue = new System.Windows.Forms.Label();
            this.cbxRange = new System.Windows.Forms.ComboBox();
            this.lblRange = new System.Windows.Forms.Label();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblPrimary = new System.Windows.Forms.Label();
            this.lblSecondary = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblScaledRange);
            this.panel1.Controls.Add(this.lblRangeValue);
            this.panel1.Controls.Add(this.cbxRange);
            this.panel1.Controls.Add(this.lblRange);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 21);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(284, 26);
            this.panel1.TabIndex = 0;
            // 
            // lblScaledRange
            // 
            this.lblScaledRange.Location = new System.Drawing.Point(209, 0);
            this.lblScaledRange.Name = "lblScaledRange";
            this.lblScaledRange.Size = new System.Drawing.Size(74, 21);
            this.lblScaledRange.TabIndex = 7;
            this.lblScaledRange.Text = "===";
            this.lblScaledRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRangeValue
            // 
            this.lblRangeValue.Location = new System.Drawing.Point(65, 0);
            this.lblRangeValue.Name = "lblRangeValue";
            this.lblRangeValue.Size = new System.Drawing.Size(121, 21);
            this.lblRangeValue.TabIndex = 1;
            this.lblRangeValue.Text = "---";
            this.lblRangeValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRangeValue.Visible = false;
            this.lblRangeValue.TextChanged += new System.EventHandler(this.lblRangeValue_TextChanged);
            // 
            // cbxRange
            // 
            this.cbxRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxRange.FormattingEnabled = true;
            this.cbxRange.Location = new System.Drawing.Point(65, 0);
            this.cbxRange.Name = "cbxRange";
            this.cbxRange.Size = new System.Drawing.Size(121, 21);
            this.cbxRange.TabIndex = 5;
            this.cbxRange.SelectedIndexChanged += new System.EventHandler(this.cbxRange_SelectedIndexChanged);
            // 
            // lblRange
            // 
            this.lblRange.Location = new System.Drawing.Point(0, 0);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(57, 21);
            this.lblRange.TabIndex = 0;
            this.lblRange.Text = "Range:";
            this.lblRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTitle
            // 
            this.pnlTitle.Controls.Add(this.lblPrimary);
            this.pnlTitle.Controls.Add(this.lblSecondary);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(284, 21);
            this.pnlTitle.TabIndex = 0;
            // 
            // lblPrimary
            // 
            this.lblPrimary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPrimary.Location = new System.Drawing.Point(209, 3);
            this.lblPrimary.Name = "lblPrimary";
            this.lblPrimary.Size = new System.Drawing.Size(53, 13);
            this.lblPrimary.TabIndex = 1;
            this.lblPrimary.Text = "Primary:";
            // 
            // lblSecondary
            // 
            this.lblSecondary.Location = new System.Drawing.Point(65, 3);
            this.lblSecondary.Name = "lblSecondary";
            this.lblSecondary.Size = new System.Drawing.Size(86, 13);
            this.lblSecondary.TabIndex = 0;
            this.lblSecondary.Text = "Card input:";
            // 
            // muRangeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlTitle);
            this.Name = "muRangeControl";
            this.Size = new System.Drawing.Size(284, 47);
            this.Resize += new System.EventHandler(this.muRangeControl_Resize);
            this.panel1.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion Component Designer generated code
	}
}
