namespace Perception.UserKeys.Scripting
{
    internal partial class DisplayRestoreLayoutScriptActionDialog : System.Windows.Forms.Form
    {
        private Perception.Components.Display _currentDisplay;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayRestoreLayoutScriptActionDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.lblActionDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
			this.cbxDisplayName = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// lblActionDescription
			// 
			resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
			this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
			this.lblActionDescription.Name = "lblActionDescription";
			// 
			// cbxDisplayName
			// 
			resources.ApplyResources(this.cbxDisplayName, "cbxDisplayName");
			this.cbxDisplayName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxDisplayName.FormattingEnabled = true;
			this.cbxDisplayName.Name = "cbxDisplayName";
			// 
			// DisplayRestoreLayoutScriptActionDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.cbxDisplayName);
			this.Controls.Add(this.lblActionDescription);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DisplayRestoreLayoutScriptActionDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label2;
		private Perception.Controls.Extended_Controls.BorderedLabel lblActionDescription;
		private System.Windows.Forms.ComboBox cbxDisplayName;
    }
}
