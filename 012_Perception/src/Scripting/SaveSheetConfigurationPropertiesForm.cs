/*
 * Modal dialog for choosing a sheet and the file its configuration is saved to. The caller fills
 * the sheet list with SetSaveLoadSheets, sets SelectedObject and SelectedConfigFile, shows the
 * form, and reads both properties back after OK. The browse button opens a save-file dialog that
 * is created on first use. That dialog is filtered by the chosen sheet's own file filter, and the
 * path picked there is written into the text box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Properties;
using Perception.Sheets;
using Perception.DXperience;

namespace Perception.Scripting
{
	internal class SaveSheetConfigurationPropertiesForm : PerceptionForm
	{
		public SaveSheetConfigurationPropertiesForm(string actionName)
		{
			InitializeComponent();
			tbConfigFile.AutoCompleteSource = AutoCompleteSource.FileSystem;
			tbConfigFile.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
		}

		/// <summary>
		/// The sheet list, file box and browse button are enabled only when the list has items and
		/// one of them is selected. This check runs only from SetSaveLoadSheets and from the
		/// SelectedObject setter, not on changes made in the combo box itself.
		/// </summary>
		private void CheckEnabled()
		{
			bool bEnable = (cmbSheetName.Items.Count > 0) && (SelectedObject != null);
			cmbSheetName.Enabled = bEnable;
			tbConfigFile.Enabled = bEnable;
			btnBrowse.Enabled = bEnable;
		}

		/// <summary>
		/// The button's DialogResult of OK is what ShowDialog returns to the caller; Close only
		/// ends the modal loop.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Items are added after the existing ones, so calling this twice lists every sheet twice.
		/// </summary>
		public void SetSaveLoadSheets(List<object> sheets)
		{
			foreach(object item in sheets)
			{
				cmbSheetName.Items.Add(item);
			}
			CheckEnabled();
		}

		internal object SelectedObject
		{
			get { return cmbSheetName.SelectedItem; }
			set
			{
				cmbSheetName.SelectedItem = value;
				CheckEnabled();
			}
		}

		internal string SelectedConfigFile
		{
			get { return tbConfigFile.Text; }
			set { tbConfigFile.Text = value; }
		}

		/// <summary>
		/// Created on the first browse and reused on later clicks; Dispose releases it.
		/// </summary>
		private SaveFileDialog m_SaveFileDialog = null;

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			if(m_SaveFileDialog == null)
			{
				m_SaveFileDialog = new SaveFileDialog();
				m_SaveFileDialog.Title = Resources.IDS_ACTION_SAVESHEETCONFIG_BROWSE_CAPTION;
			}

			// Browsing works only for items that wrap an ISaveLoadSheet, because the dialog's
			// filter comes from that sheet. Any other item, or no selection, returns without
			// showing the dialog.
			Perception.Interfaces.NamedObject<ISaveLoadSheet> no = SelectedObject as Perception.Interfaces.NamedObject<ISaveLoadSheet>;
			ISaveLoadSheet sheet = no == null ? null : no.Data;
			if (sheet == null)
				return;

			m_SaveFileDialog.Filter = sheet.Filter;
			// Seeds the dialog with the path already typed, so the user can start from the current
			// value.
			m_SaveFileDialog.FileName = SelectedConfigFile;
			if (m_SaveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				SelectedConfigFile = m_SaveFileDialog.FileName;
			}
		}

		#region Disposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(m_SaveFileDialog != null)
				{
					m_SaveFileDialog.Dispose();
					m_SaveFileDialog = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveSheetConfigurationPropertiesForm));
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.cmbSheetName = new System.Windows.Forms.ComboBox();
			this.lblSheet = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tbConfigFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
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
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// tbConfigFile
			// 
			resources.ApplyResources(this.tbConfigFile, "tbConfigFile");
			this.tbConfigFile.Name = "tbConfigFile";
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// SaveSheetConfigurationPropertiesForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.tbConfigFile);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblSheet);
			this.Controls.Add(this.cmbSheetName);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveSheetConfigurationPropertiesForm";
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
		private Label label1;
		private TextBox tbConfigFile;
		private Button btnBrowse;
	}
}
