/*
 * Wraps a drop-down list with a label and a question-mark picture box for choosing one input
 * value, where a placeholder entry means nothing has been chosen. Every change to the selection,
 * items or display options runs UpdateUI. UpdateUI recomputes IsValid and colours the label red
 * for missing input when MarkMissingInformation is set. In auto mode it enables the question-mark
 * button only for a valid selection. Any change of the combo box's selected index raises
 * SelectedItemChanged after UpdateUI, and Reset raises OnReset. DoubleValue parses item text
 * through MUHelper.ConvertToDouble, and clicking the question mark opens the data sheet of a
 * selected IDataSheet item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public class muSelectionInput : UserControl
    {
        /// <summary>
        /// Used only by the ToolTip property and not in the components container, so OnDisposed
        /// releases it.
        /// </summary>
        private ToolTip _toolTip = new ToolTip();
        private const string SELECT = "Select";
        private bool _autoEnableQuestionmarkButton = true;
        private bool _showQuestionmarkButton = true;
        private bool _markMissingInformation = false;
        /// <summary>
        /// Re-entrancy guard for UpdateUI.
        /// </summary>
        private bool _isBusy = false;
        /// <summary>
        /// Cached by UpdateUI, so IsValid reflects the state as of the last UpdateUI run.
        /// </summary>
        private bool _isValid = true;

        private IContainer components;
        private Label lblInputLabel;
        private ComboBox cmbSelections;
        private PictureBox pictureBox1;

        [Description("Selected index has changed"),
        Category("Custom")]
        public event EventHandler SelectedItemChanged;

        [Description("When selection is reseted"),
        Category("Custom")]
        public event EventHandler OnReset;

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
                foreach (Control item in this.Controls)
                {
                    // The picture box always gets its own fixed hint instead of the passed text.
                    if (item == pictureBox1)
                    {
                        _toolTip.SetToolTip(item, "Click here to open the corresponding datasheet");
                    }
                    else
                    {
                        _toolTip.SetToolTip(item, value);
                    }
                }
            }
        }

        [DefaultValue(true),
        Description("Indicates if the entry is valid or not"),
        Category("Custom")]
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
        }

        public override string Text
        {
            get
            {
                return cmbSelections.Text;
            }
            set
            {
                cmbSelections.Text = value;
                UpdateUI();
            }
        }

        [DefaultValue(double.NaN),
        Description("The double value"),
        Category("Custom")]
        public double DoubleValue
        {
            get
            {
                return GetDoubleValue();
            }
            set
            {
                // When no item matches the value, SetDoubleValue keeps the current selection, and
                // UpdateUI then refreshes validity.
                SetDoubleValue(value);
                UpdateUI();
            }
        }

        [DefaultValue(true),
        Description("Enables the selection"),
        Category("Custom")]
        public bool EnableSelection
        {
            get
            {
                return cmbSelections.Enabled;
            }
            set
            {
                cmbSelections.Enabled = value;
                UpdateUI();
            }
        }

        [DefaultValue(true),
        Description("Show question mark button"),
        Category("Custom")]
        public bool ShowQuestionmarkButton
        {
            get
            {
                return _showQuestionmarkButton;
            }
            set
            {
                _showQuestionmarkButton = value;
                // When hidden, UpdateUI also stops changing the button's enabled state and image.
                pictureBox1.Visible = value;
                UpdateUI();
            }
        }

        [DefaultValue(true),
        Description("Automatically disable question mark button when text 'Select' is active"),
        Category("Custom")]
        public bool AutoEnableQuestionmarkButton
        {
            get
            {
                return _autoEnableQuestionmarkButton;
            }
            set
            {
                _autoEnableQuestionmarkButton = value;
                UpdateUI();
            }
        }

        [DefaultValue(true),
        Description("Enables question mark button, only works if automatically disable question mark is false"),
        Category("Custom")]
        public bool EnableQuestionmarkButton
        {
            get
            {
                return pictureBox1.Enabled;
            }
            set
            {
                // In auto mode while shown, the UpdateUI call below immediately overwrites this
                // from the current validity. The setting only sticks when auto mode is off or the
                // button is hidden.
                pictureBox1.Enabled = value;
                UpdateUI();
            }
        }

        [DefaultValue(false),
        Description("Mark the missing information"),
        Category("Custom")]
        public bool MarkMissingInformation
        {
            get
            {
                return _markMissingInformation;
            }
            set
            {
                _markMissingInformation = value;
                UpdateUI();
            }
        }

        [DefaultValue("Var1"),
        Description("The name of the input variable"),
        Category("Custom")]
        public string VariableName
        {
            set
            {
                lblInputLabel.Text = value;
            }
            get
            {
                return lblInputLabel.Text;
            }
        }

        [DefaultValue(""),
        Description("Specifying the name of an object property"),
        Category("Custom")]
        public string DisplayMember
        {
            set
            {
                cmbSelections.DisplayMember = value;
            }
            get
            {
                return cmbSelections.DisplayMember;
            }
        }

        [DefaultValue(64),
        Description("Left location in pixels of the combo-box"),
        Category("Custom")]
        public int Left_OutputValue
        {
            set
            {
                cmbSelections.Left = value;
                // Keeps 22 px to the right of the combo box. Example: control width 200 and value
                // 64 give 200 - (21 + 1 + 64) = 114.
                cmbSelections.Width = this.Width - (21 + 1 + value);
                UpdateUI();
            }
            get
            {
                return cmbSelections.Left;
            }
        }

        public object SelectedItem
        {
            set
            {
                cmbSelections.SelectedItem = value;
                UpdateUI();
            }
            get
            {
                return cmbSelections.SelectedItem;
            }
        }

        public object GetItem(int index)
        {
            // An out-of-range index returns null instead of throwing.
            if (index < 0 || index >= cmbSelections.Items.Count)
                return null;

            return cmbSelections.Items[index];
        }

        public int SelectedIndex
        {
            set
            {
                cmbSelections.SelectedIndex = value;
                UpdateUI();
            }
            get
            {
                return cmbSelections.SelectedIndex;
            }
        }

        public int ItemsCount
        {
            get
            {
                return cmbSelections.Items.Count;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public muSelectionInput()
        {
            InitializeComponent();

            this.Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // Drops all subscribers so they are no longer referenced after disposal.
            SelectedItemChanged = null;
            OnReset = null;
            if (_toolTip != null)
            {
                _toolTip.Dispose();
                _toolTip = null;
            }
        }

        /// <summary>
        /// With addSelect false, the list is left empty with no selection, so UpdateUI marks the
        /// input invalid.
        /// </summary>
        public void Clear(bool addSelect = true)
        {
            cmbSelections.Items.Clear();
            if (addSelect)
            {
                cmbSelections.Items.Add(cbxHelper.SELECT);
                cmbSelections.SelectedIndex = 0;
            }
            UpdateUI();
        }

        public int AddItem(object item, bool noDuplicates = false)
        {
            int k = -1;

            // Duplicates are found with Items.IndexOf, which compares using Equals. Example: with
            // items Select and "A", AddItem("A", true) returns 1 and adds nothing.
            if (noDuplicates)
            {
                k = cmbSelections.Items.IndexOf(item);
            }
            if (k < 0)
            {
                k = cmbSelections.Items.Add(item);
            }
            UpdateUI();
            return k;
        }

        /// <summary>
        /// Adds range of selections
        /// </summary>
        public void AddRange(object[] items)
        {
            // Adds items without any duplicate check.
            cmbSelections.Items.AddRange(items);
            UpdateUI();
        }

        /// <summary>
        /// Get the index of the given value
        /// </summary>
        public int IndexOf(object value)
        {
            return cmbSelections.Items.IndexOf(value);
        }

        public void Reset()
        {
            // Selects the first item, which is the placeholder when the list was built by the
            // designer or by Clear(true).
            if (cmbSelections.Items.Count > 0)
            {
                cmbSelections.SelectedIndex = 0;
            }
            else
            {
                Clear(true);
            }
            UpdateUI();
            // Raised after UpdateUI so handlers already see the updated IsValid.
            OnReset?.Invoke(this, new EventArgs());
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

                // Valid requires a selected item whose text is not the placeholder, so an empty
                // list or a placeholder selection is invalid.
                _isValid = (SelectedItem != null && SelectedItem.ToString() != cbxHelper.SELECT);
                if (_isValid)
                {
                    // Valid information
                    lblInputLabel.ForeColor = System.Drawing.SystemColors.ControlText;
                    // Only in auto mode and while shown. Otherwise the button keeps the enabled
                    // state set through EnableQuestionmarkButton.
                    if (_autoEnableQuestionmarkButton && _showQuestionmarkButton)
                    {
                        pictureBox1.Enabled = true;
                        pictureBox1.Image = Properties.Resources.Question16x16;
                    }
                }
                else
                {
                    // No valid information
                    if (_markMissingInformation)
                    {
                        // Red marks missing input only when the caller has asked for it; otherwise
                        // the default text colour is used.
                        lblInputLabel.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        lblInputLabel.ForeColor = System.Drawing.SystemColors.ControlText;
                    }
                    if (_autoEnableQuestionmarkButton && _showQuestionmarkButton)
                    {
                        pictureBox1.Enabled = false;
                        pictureBox1.Image = Properties.Resources.Question_Disabled_16x16;
                    }
                }
            }
            finally
            {
                _isBusy = false;
            }
        }

        // Events
        private void cmbSelections_SelectedIndexChanged(object sender, EventArgs e)
        {
            // UpdateUI runs before subscribers are notified, so they read a current IsValid.
            UpdateUI();
            SelectedItemChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Get the current selection as double
        /// </summary>
        private double GetDoubleValue()
        {
            if (SelectedItem == null)
            {
                return double.NaN;
            }
            // Trimming makes a whitespace-only item return NaN instead of being parsed.
            var text = SelectedItem.ToString().Trim();
            if (string.IsNullOrEmpty(text))
            {
                return double.NaN;
            }
            else
            {
                return MUHelper.ConvertToDouble(text);
            }
        }

        /// <summary>
        /// Set the value to a specific double value, the selection is kept
        /// if the value is not available
        /// </summary>
        private void SetDoubleValue(double value)
        {
            if (double.IsNaN(value))
            {
                // FindStringExact returns -1 when the placeholder is absent, which clears the
                // selection. The loop below then changes nothing, because NaN never equals any
                // number.
                cmbSelections.SelectedIndex = cmbSelections.FindStringExact(SELECT);
            }

            // Starts at 1 to skip the first item, and compares exact doubles. Example: with items
            // Select, "1" and "2.5", the value 2.5 selects index 2.
            for (int i = 1; i < cmbSelections.Items.Count; i++)
            {
                var val = MUHelper.ConvertToDouble(cmbSelections.Items[i].ToString());
                if (value == val)
                {
                    cmbSelections.SelectedIndex = i;
                    return;
                }
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Items that do not implement IDataSheet, including the placeholder, lead to the "No
            // information available" message below.
            if (SelectedItem is IDataSheet)
            {
                IDataSheet ids = SelectedItem as IDataSheet;
                if(ids != null)
                {
                    // A false result from OpenSetupPDF brings its message up as a warning box.
                    if(!MUHelper.OpenSetupPDF(ids.DataSheetFileName, out var errorMessage))
                    {
                        MessageBox.Show(this, errorMessage, "Show Data Sheet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }
            }
            MessageBox.Show(this, "No information available", "Show Data Sheet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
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
            this.lblInputLabel = new Label();
            this.cmbSelections = new ComboBox();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblInputLabel
            // 
            this.lblInputLabel.AutoSize = true;
            this.lblInputLabel.Location = new System.Drawing.Point(0, 4);
            this.lblInputLabel.Name = "lblInputLabel";
            this.lblInputLabel.Size = new System.Drawing.Size(41, 13);
            this.lblInputLabel.TabIndex = 7;
            this.lblInputLabel.Text = "Inputlbl";
            this.lblInputLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbSelections
            // 
            this.cmbSelections.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbSelections.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSelections.FormattingEnabled = true;
            this.cmbSelections.Items.AddRange(new object[] { SELECT });
            this.cmbSelections.Location = new System.Drawing.Point(64, 0);
            this.cmbSelections.Name = "cmbSelections";
            this.cmbSelections.Size = new System.Drawing.Size(114, 21);
            this.cmbSelections.TabIndex = 8;
            this.cmbSelections.SelectedIndexChanged += new EventHandler(this.cmbSelections_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pictureBox1.Image = Properties.Resources.Question_Disabled_16x16;
            this.pictureBox1.Location = new System.Drawing.Point(184, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            // 
            // muSelectionInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.cmbSelections);
            this.Controls.Add(this.lblInputLabel);
            this.Name = "muSelectionInput";
            this.Size = new System.Drawing.Size(200, 21);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
