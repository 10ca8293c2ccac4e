/*
 * Lets the user edit a notification action's text, type, category and log-only flag in a modal
 * form. Each property reads or writes one control directly. NotificationScriptAction.Configure
 * sets the properties, calls ShowDialog and reads them back on OK. The type maps straight to the
 * combo box index, so the order of the four resource items in cbxNotificationType must follow the
 * NotificationType values. The data-source button inserts or replaces a placeholder in the
 * notification text through DataSourceSetupForm.
 */
using Perception.Controls;
using Perception.Controls.Setup_Controls;
using Perception.DXperience;
using Perception.Interfaces.InfoComment;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Scripting
{
    internal class NotificationScriptActionConfigurationForm : PerceptionForm
    {
        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private Button btnAddDataSource1;
        private Controls.PlaceholderCommentTextBox plcNotificationText;
        private System.Windows.Forms.CheckBox chkLogOnly;
        private System.Windows.Forms.TextBox txtCategory;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbxNotificationType;
        private System.Windows.Forms.Label label1;
        private global::Perception.Controls.Extended_Controls.BorderedLabel lblActionDescription;

        internal string NotificationMessagetext
        {
            get
            {
                return plcNotificationText.Text;
            }
            set
            {
                plcNotificationText.Text = value;
            }
        }

        /// <summary>
        /// The getter returns Information when nothing is selected (index -1). Otherwise it casts
        /// the index directly, so index 2 gives the NotificationType whose value is 2. The setter
        /// ignores negative values. A value at or beyond the item count makes ComboBox throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal Common.NotificationType NotificationType
        {
            get
            {
                int iIndicator = cbxNotificationType.SelectedIndex;
                if (iIndicator < 0)
                    return Common.NotificationType.Information;
                else
                {
                    return (Common.NotificationType)iIndicator;
                }
            }
            set
            {
                int iIndex = (int)value;
                if (iIndex > -1) { cbxNotificationType.SelectedIndex = iIndex; }
            }
        }

        internal bool LogOnly
        {
            get
            {
                return chkLogOnly.Checked;
            }
            set
            {
                chkLogOnly.Checked = value;
            }
        }

        internal string NotificationCategory
        {
            get
            {
                return txtCategory.Text;
            }
            set
            {
                txtCategory.Text = value;
            }
        }

        /// <summary>
        /// Unlike the message dialog, the type items come from resources in InitializeComponent, so
        /// only the caption is set here.
        /// </summary>
        internal NotificationScriptActionConfigurationForm(string actionName)
        {
            this.InitializeComponent();
            this.Text = string.Format(Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
        }

        private void btnAddDataSource1_Click(object sender, EventArgs e)
        {
            EditProperties(this.plcNotificationText);
        }

        /// <summary>
        /// GetPlaceHolder fills placeHolder from the box and returns its position. A found
        /// placeholder is preloaded into the setup form, which is then titled for editing
        /// properties; otherwise it is titled for inserting. The box changes only when the setup
        /// form returns OK.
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
                    // The caret is saved before Select moves it, and it is restored after the new
                    // placeholder has replaced the old one or the current selection.
                    int currentCursor = plcEditBox.SelectionStart;

                    //select old placeholder to replace it by the new one
                    if (placeHolder.Length > 0)
                    {
                        plcEditBox.Select(position, placeHolder.Length);
                    }

                    plcEditBox.SelectedText = dsSetupForm.Setup.PlaceHolder;
                    plcEditBox.SelectionStart = currentCursor;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from ApplyResources. OK and Cancel carry their
        /// DialogResult values and serve as the Accept and Cancel buttons, which is the result
        /// Configure checks.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationScriptActionConfigurationForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAddDataSource1 = new System.Windows.Forms.Button();
            this.plcNotificationText = new Perception.Controls.PlaceholderCommentTextBox();
            this.chkLogOnly = new System.Windows.Forms.CheckBox();
            this.txtCategory = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbxNotificationType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblActionDescription = new global::Perception.Controls.Extended_Controls.BorderedLabel();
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
            // btnAddDataSource1
            // 
            this.btnAddDataSource1.Image = global::Perception.Properties.Resources.DataSource_Icon_16x16;
            resources.ApplyResources(this.btnAddDataSource1, "btnAddDataSource1");
            this.btnAddDataSource1.Name = "btnAddDataSource1";
            this.btnAddDataSource1.Click += new System.EventHandler(this.btnAddDataSource1_Click);
            // 
            // plcNotificationText
            // 
            this.plcNotificationText.AllowDrop = true;
            this.plcNotificationText.CommentDataSource = ((Perception.Interfaces.InfoComment.ICommentDataSource)(null));
            resources.ApplyResources(this.plcNotificationText, "plcNotificationText");
            this.plcNotificationText.Name = "plcNotificationText";
            this.plcNotificationText.OriginalText = "";
            // 
            // chkLogOnly
            // 
            resources.ApplyResources(this.chkLogOnly, "chkLogOnly");
            this.chkLogOnly.Name = "chkLogOnly";
            // 
            // txtCategory
            // 
            resources.ApplyResources(this.txtCategory, "txtCategory");
            this.txtCategory.Name = "txtCategory";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbxNotificationType
            // 
            this.cbxNotificationType.FormattingEnabled = true;
            this.cbxNotificationType.Items.AddRange(new object[] {
            resources.GetString("cbxNotificationType.Items"),
            resources.GetString("cbxNotificationType.Items1"),
            resources.GetString("cbxNotificationType.Items2"),
            resources.GetString("cbxNotificationType.Items3")});
            resources.ApplyResources(this.cbxNotificationType, "cbxNotificationType");
            this.cbxNotificationType.Name = "cbxNotificationType";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblActionDescription
            // 
            resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
            this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
            this.lblActionDescription.Name = "lblActionDescription";
            // 
            // NotificationScriptActionConfigurationForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblActionDescription);
            this.Controls.Add(this.btnAddDataSource1);
            this.Controls.Add(this.plcNotificationText);
            this.Controls.Add(this.chkLogOnly);
            this.Controls.Add(this.txtCategory);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbxNotificationType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NotificationScriptActionConfigurationForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
