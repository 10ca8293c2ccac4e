/*
 * Modal dialog that lets the user pick one sheet by name from a list the caller supplies with
 * SetSheets. Before showing the form, the caller can preselect a name through SelectedSheet, and
 * after OK it reads the name back. The combo box is a drop-down list, so only supplied names can
 * be chosen. SelectedSheet returns null when nothing is selected or the selected item is not a
 * string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Properties;
using Perception.DXperience;

namespace Perception.Scripting
{
	internal class SelectSheetPropertiesForm : PerceptionForm
	{
		public SelectSheetPropertiesForm(string actionName)
		{
			InitializeComponent();
			this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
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
		/// Names are added after any existing items; the list is never cleared here.
		/// </summary>
		public void SetSheets(List<string> sheetNames)
		{
			foreach(string strSheet in sheetNames)
			{
				cmbSheetName.Items.Add(strSheet);
			}
		}

		internal string SelectedSheet
		{
			get { return cmbSheetName.SelectedItem as string; }
			set { cmbSheetName.SelectedItem = value; }
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectSheetPropertiesForm));
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.cmbSheetName = new System.Windows.Forms.ComboBox();
			this.lblSheet = new System.Windows.Forms.Label();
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
			// cmbSheetName
			// 
			resources.ApplyResources(this.cmbSheetName, "cmbSheetName");
			this.cmbSheetName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSheetName.FormattingEnabled = true;
			this.cmbSheetName.Name = "cmbSheetName";
			// 
			// lblSheet
			// 
			resources.ApplyResources(this.lblSheet, "lblSheet");
			this.lblSheet.Name = "lblSheet";
			// 
			// SelectSheetPropertiesForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblSheet);
			this.Controls.Add(this.cmbSheetName);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectSheetPropertiesForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.ComponentModel.IContainer components = null;
		private Button btnOk;
		private Button btnCancel;
		private ComboBox cmbSheetName;
		private Label lblSheet;

	}
}
