/*
 * Lets the user edit a message-box script action's title, message text, icon and timeout in a
 * modal form. Each property reads or writes one control directly, so the controls hold all the
 * state. MessageDialogScriptAction.Configure sets the four properties, calls ShowDialog and reads
 * them back only when it returns OK. The icon combo box is filled in the constructor in a fixed
 * order, and the MessageBoxIcon getter and setter map that order index by index. The data-source
 * button runs DataSourceSetupForm and inserts or replaces a placeholder in the message text.
 */
using Perception.Controls.Setup_Controls;
using Perception.DXperience;
using Perception.Interfaces.InfoComment;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Scripting
{
    internal class MessageDialogConfigurationDialog : PerceptionForm
    {
        IContainer components;
        Button btnOK;
        Button btnCancel;
        Label label5;
        NumericUpDown nupTimeOut;
        Label label4;
        Label label3;
        ComboBox cbxIcon;
        TextBox txtTitle;
        Label label2;
        Button btnAddDataSource;
        Controls.PlaceholderCommentTextBox plcMessagetext;
        Label label1;

        internal string MessageTitle
        {
            get
            {
                return txtTitle.Text;
            }
            set
            {
                txtTitle.Text = value;
            }
        }

        internal string MessageText
        {
            get
            {
                return plcMessagetext.Text;
            }
            set
            {
                plcMessagetext.Text = value;
            }
        }

        /// <summary>
        /// The getter maps the combo index to the icon: indexes 0 to 5 follow the order in which
        /// the constructor adds the items. Any other index, including -1 when nothing is selected,
        /// yields Information. The setter is the reverse, so Warning selects index 3. A value not
        /// listed in the switch leaves the current selection unchanged.
        /// </summary>
        internal Perception.Common.PerceptionMessageBoxIcon MessageBoxIcon
        {
            get
            {
                switch (cbxIcon.SelectedIndex)
                {
                    case 0:
                        return Common.PerceptionMessageBoxIcon.None;
                    case 1:
                        return Common.PerceptionMessageBoxIcon.Error;
                    case 2:
                        return Common.PerceptionMessageBoxIcon.Question;
                    case 3:
                        return Common.PerceptionMessageBoxIcon.Warning;
                    case 4:
                        return Common.PerceptionMessageBoxIcon.Information;
                    case 5:
                        return Common.PerceptionMessageBoxIcon.LifeBelt;
                    default:
                        return Common.PerceptionMessageBoxIcon.Information;
                }
            }
            set
            {
                switch (value)
                {
                    case Common.PerceptionMessageBoxIcon.None:
                        cbxIcon.SelectedIndex = 0;
                        break;
                    case Common.PerceptionMessageBoxIcon.Error:
                        cbxIcon.SelectedIndex = 1;
                        break;
                    case Common.PerceptionMessageBoxIcon.Question:
                        cbxIcon.SelectedIndex = 2;
                        break;
                    case Common.PerceptionMessageBoxIcon.Warning:
                        cbxIcon.SelectedIndex = 3;
                        break;
                    case Common.PerceptionMessageBoxIcon.Information:
                        cbxIcon.SelectedIndex = 4;
                        break;
                    case Common.PerceptionMessageBoxIcon.LifeBelt:
                        cbxIcon.SelectedIndex = 5;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The decimal Value is cast to int, which drops any fraction. InitializeComponent sets
        /// Maximum to 3600, and NumericUpDown throws ArgumentOutOfRangeException when it is given a
        /// value outside its range.
        /// </summary>
        internal int TimeOut
        {
            get
            {
                return (int)nupTimeOut.Value;
            }
            set
            {
                nupTimeOut.Value = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because it creates cbxIcon. The items are added in
        /// exactly the order the MessageBoxIcon switch expects, so reordering them changes which
        /// icon each index means. The caption puts actionName into the resource format string.
        /// </summary>
        internal MessageDialogConfigurationDialog(string actionName)
        {
            this.InitializeComponent();

            this.cbxIcon.Items.Clear();
            this.cbxIcon.Items.Add(Properties.Resources.IDS_ACTION_MESSAGE_ICON_NONE);
            this.cbxIcon.Items.Add(Properties.Resources.IDS_ACTION_MESSAGE_ICON_ERROR);
            this.cbxIcon.Items.Add(Properties.Resources.IDS_ACTION_MESSAGE_ICON_QUESTION);
            this.cbxIcon.Items.Add(Properties.Resources.IDS_ACTION_MESSAGE_ICON_WARNING);
            this.cbxIcon.Items.Add(Properties.Resources.IDS_ACTION_MESSAGE_ICON_INFORMATION);
            this.cbxIcon.Items.Add(Properties.Resources.IDS_ACTION_MESSAGE_ICON_LIFEBELT);
            this.Text = string.Format(Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
        }

        private void btnAddDataSource_Click(object sender, EventArgs e)
        {
            EditProperties(plcMessagetext);
        }
        /// <summary>
        /// Common.Parser.GetPlaceHolder fills placeHolder from the edit box and returns a position.
        /// A non-empty placeholder is preloaded into the setup form, which is then titled for
        /// editing properties; otherwise it is titled for inserting. Nothing in the box changes
        /// unless the setup form returns OK.
        /// </summary>
        private void EditProperties(Controls.PlaceholderCommentTextBox plcEditBox)
        {
            string placeHolder = string.Empty;
            int position = Common.Parser.GetPlaceHolder(plcEditBox, ref placeHolder);

            using (DataSourceSetupForm dsSetupForm = new DataSourceSetupForm())
            {
                if (!string.IsNullOrEmpty(placeHolder))
                {
                    dsSetupForm.Setup.PlaceHolder = placeHolder;
                    dsSetupForm.Text = Properties.Resources.IDS_ACTION_PUSH_DATA_SOURCE_PROPERTIES;
                }
                else
                {
                    dsSetupForm.Text = Properties.Resources.IDS_ACTION_PUSH_DATA_SOURCE_INSERT;
                }

                if (dsSetupForm.ShowDialog(this) == DialogResult.OK)
                {
                    // The caret is saved before Select moves it. After the replacement it is put
                    // back at the old offset, so with a caret at 12 the caret returns to 12 even
                    // if the new placeholder is longer.
                    int currentCursor = plcEditBox.SelectionStart;

                    //select old placeholder to replace it by the new one
                    if (placeHolder.Length > 0)
                    {
                        plcEditBox.Select(position, placeHolder.Length);
                    }

                    // When no old placeholder was found, this replaces whatever the user had
                    // selected, or inserts at the caret when nothing is selected.
                    plcEditBox.SelectedText = dsSetupForm.Setup.PlaceHolder;
                    plcEditBox.SelectionStart = currentCursor;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from the form's resources through ApplyResources. btnOK
        /// and btnCancel carry DialogResult OK and Cancel and are the Accept and Cancel buttons, so
        /// Enter and Escape close the form with the results that Configure checks. cbxIcon gets no
        /// items here; the constructor adds them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDialogConfigurationDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.nupTimeOut = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbxIcon = new System.Windows.Forms.ComboBox();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnAddDataSource = new System.Windows.Forms.Button();
            this.plcMessagetext = new Perception.Controls.PlaceholderCommentTextBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nupTimeOut)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // nupTimeOut
            // 
            resources.ApplyResources(this.nupTimeOut, "nupTimeOut");
            this.nupTimeOut.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.nupTimeOut.Name = "nupTimeOut";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbxIcon
            // 
            this.cbxIcon.FormattingEnabled = true;
            resources.ApplyResources(this.cbxIcon, "cbxIcon");
            this.cbxIcon.Name = "cbxIcon";
            // 
            // txtTitle
            // 
            resources.ApplyResources(this.txtTitle, "txtTitle");
            this.txtTitle.Name = "txtTitle";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnAddDataSource
            // 
            this.btnAddDataSource.Image = global::Perception.Properties.Resources.DataSource_Icon_16x16;
            resources.ApplyResources(this.btnAddDataSource, "btnAddDataSource");
            this.btnAddDataSource.Name = "btnAddDataSource";
            this.btnAddDataSource.Click += new System.EventHandler(this.btnAddDataSource_Click);
            // 
            // plcMessagetext
            // 
            this.plcMessagetext.AllowDrop = true;
            this.plcMessagetext.CommentDataSource = ((Perception.Interfaces.InfoComment.ICommentDataSource)(null));
            resources.ApplyResources(this.plcMessagetext, "plcMessagetext");
            this.plcMessagetext.Name = "plcMessagetext";
            this.plcMessagetext.OriginalText = "";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // MessageDialogConfigurationDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label5);
            this.Controls.Add(this.nupTimeOut);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbxIcon);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnAddDataSource);
            this.Controls.Add(this.plcMessagetext);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageDialogConfigurationDialog";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.nupTimeOut)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
