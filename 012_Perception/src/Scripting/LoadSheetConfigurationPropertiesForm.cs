/*
 * Collects a sheet choice and a configuration file path for a script action. The caller fills the
 * sheet list with SetSaveLoadSheets, presets SelectedObject and SelectedConfigFile, shows the
 * dialog, and reads the same properties back when it returns OK. The path can be typed with
 * file-system autocompletion or picked through an open-file dialog whose filter comes from the
 * selected sheet. The input controls are enabled only when the list holds at least one sheet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Perception.DXperience;
using Perception.Interfaces;
using Perception.Sheets;
using Perception.Properties;

namespace Perception.Scripting
{
	/// <summary>
	/// SaveLoadSheet dialog properties
	/// </summary>
	internal class LoadSheetConfigurationPropertiesForm: PerceptionForm
	{
		#region Private data members

		/// <summary>
		/// Dialog box to select a file to load.
		/// </summary>
		private OpenFileDialog m_OpenFileDialog;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox cmbSheetName;
		private System.Windows.Forms.Label lblSheet;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbConfigFile;
		private System.Windows.Forms.Button btnBrowse;

		#endregion

		#region Control events handlers

		/// <summary>
		/// Creates the dialog for the given action name.
		/// </summary>
		public LoadSheetConfigurationPropertiesForm(String actionName)
		{
			//Create controls.
			this.InitializeComponent();

			//Enable file system auto completion.
			this.tbConfigFile.AutoCompleteSource = AutoCompleteSource.FileSystem;
			this.tbConfigFile.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

			//Create title.
			this.Text = String.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
		}

		/// <summary>
		/// Check whether should be controls enabled, or not.
		/// </summary>
		private void CheckEnabled()
		{
			// All inputs stay disabled while the list is empty.
			bool bEnable = this.cmbSheetName.Items.Count > 0;
			this.cmbSheetName.Enabled = bEnable;
			this.tbConfigFile.Enabled = bEnable;
			this.btnBrowse.Enabled = bEnable;
		}

		/// <summary>
		/// The button's DialogResult sets the value ShowDialog returns, so OK and Cancel differ
		/// only in that result.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		#endregion

		public void SetSaveLoadSheets(List<object> sheets)
		{
			// Items are appended, not replaced, so calling this twice lists each sheet twice;
			// CheckEnabled then reflects the new count.
			foreach (object o in sheets)
			{
				this.cmbSheetName.Items.Add(o);
			}

			CheckEnabled();
		}

		internal object SelectedObject
		{
			get { return this.cmbSheetName.SelectedItem; }
			set
			{
				this.cmbSheetName.SelectedItem = value;
				CheckEnabled();
			}
		}

		internal String SelectedConfigFile
		{
			get { return this.tbConfigFile.Text; }
			set { this.tbConfigFile.Text = value; }
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			//Init dialog if needed.
			if (this.m_OpenFileDialog == null)
			{
				// Created on first use and kept for later clicks, so it is disposed in Dispose
				// rather than here.
				this.m_OpenFileDialog = new OpenFileDialog();
				this.m_OpenFileDialog.Title = Resources.IDS_ACTION_LOADSHEETCONFIG_BROWSE_CAPTION;
			}

			// Without a selected item holding an ISaveLoadSheet there is no filter to offer, so
			// the click does nothing.
			NamedObject<ISaveLoadSheet> obj = SelectedObject as NamedObject<ISaveLoadSheet>;
			ISaveLoadSheet sheet = obj == null ? null : obj.Data as ISaveLoadSheet;

			if (sheet == null)
			{
				return;
			}

			//Set the filter from the sheet, and open the file dialog.
			this.m_OpenFileDialog.Filter = sheet.Filter;
			// Seeds the dialog with the current path so browsing starts from it; only an OK result
			// overwrites the text box.
			this.m_OpenFileDialog.FileName = SelectedConfigFile;
			if (this.m_OpenFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				SelectedConfigFile = this.m_OpenFileDialog.FileName;
			}
		}


		/// <summary>
		/// The file dialog is not in components, so it is disposed explicitly and the field is
		/// cleared.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.m_OpenFileDialog != null)
				{
					this.m_OpenFileDialog.Dispose();
					this.m_OpenFileDialog = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadSheetConfigurationPropertiesForm));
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
			// LoadSheetConfigurationPropertiesForm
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
			this.Name = "LoadSheetConfigurationPropertiesForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
