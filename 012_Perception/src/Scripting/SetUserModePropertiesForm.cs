/*
 * Small modal form for picking one user mode from a drop-down for a script action. The owner fills
 * the list with SetUserModes, can preselect an entry through SelectedUserMode, shows the form and
 * reads SelectedUserMode back when the result is OK. Both buttons only close the form; the result
 * comes from the DialogResult set on each button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Perception.Properties;
using Perception.DXperience;

namespace Perception.Scripting
{
    internal class SetUserModePropertiesForm : PerceptionForm
    {
    

        
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox cmbUserMode;
        private System.Windows.Forms.Label lblUserMode;

        public SetUserModePropertiesForm(string actionName)
        {
            InitializeComponent();

            Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Appends to the existing items, so calling this twice repeats entries; each entry is
        /// displayed by its ToString text.
        /// </summary>
        public void SetUserModes(List<object> userModes)
        {
            foreach (object userMode in userModes)
                cmbUserMode.Items.Add(userMode);
        }

        internal object SelectedUserMode
        {
            // Null when nothing is selected, which the caller has to handle.
            get { return cmbUserMode.SelectedItem; }
            set { cmbUserMode.SelectedItem = value; }
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Designer generated UI
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetUserModePropertiesForm));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbUserMode = new System.Windows.Forms.ComboBox();
            this.lblUserMode = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cmbUserMode
            // 
            resources.ApplyResources(this.cmbUserMode, "cmbUserMode");
            this.cmbUserMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUserMode.FormattingEnabled = true;
            this.cmbUserMode.Name = "cmbUserMode";
            // 
            // lblUserMode
            // 
            resources.ApplyResources(this.lblUserMode, "lblUserMode");
            this.lblUserMode.Name = "lblUserMode";
            // 
            // SetUserModePropertiesForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblUserMode);
            this.Controls.Add(this.cmbUserMode);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetUserModePropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }
}
