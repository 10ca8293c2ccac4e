/*
 * Runtime dialog asking which folder the archive should switch to next. It shows the current
 * storage location read-only beside a proposed new folder. SetStorageLocation must be called
 * before the dialog is shown. For the fixed way with several stored folders, it swaps the text box
 * for a drop-down of those folders. With no stored list it leaves the text box empty, and
 * otherwise it proposes the action's generated next path. The change handlers of both controls
 * copy their text into _NewFolderName, which GetNewStorageLocation returns once the dialog has
 * closed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Perception.ILO.Engine;
using Perception.Properties;
using Perception.UserKeys;
using Perception.Common.Helpers;

namespace Perception.Scripting
{
	/// <summary>
	/// Lets the user pick the next archive folder.
	/// </summary>
	internal class SetArchiveFolderSelectionDialog : Perception.DXperience.PerceptionForm
	{
        #region Form UI
        /// <summary>
        /// Source of the folder method, the stored folder list and the fixed folder name read by
        /// SetStorageLocation.
        /// </summary>
        private SetArchiveFolderAction _scriptAction;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnFolderBrowser;
        private System.Windows.Forms.TextBox txtNewOutputFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtCurrentOutputFolder;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbxNewArchiveFolder;
        /// <summary>
        /// Text from whichever folder control changed last. It starts empty, so if neither control
        /// raises a change event, GetNewStorageLocation returns an empty string.
        /// </summary>
        private string _NewFolderName = string.Empty;
        #endregion

        internal SetArchiveFolderSelectionDialog(SetArchiveFolderAction scriptAction)
		{
			InitializeComponent();
            // Places the drop-down exactly over the text box, so whichever one is visible occupies
            // the same spot.
            this.cbxNewArchiveFolder.Left = this.txtNewOutputFolder.Left;
            this.cbxNewArchiveFolder.Top = this.txtNewOutputFolder.Top;
            lblInfo.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            _scriptAction = scriptAction;
        }

        internal void SetStorageLocation(string storagePath)
        {
            this.txtCurrentOutputFolder.Text = storagePath;

            //check if this script action has a fixed folder selection list asigned
            if (_scriptAction.NxtFolderMethod == SetArchiveFolderAction.NextFolderMethod.Fixed)
            {
                if (_scriptAction.FolderSelectionList == null)
                {
                    this.txtNewOutputFolder.Text = "";
                    return; 
                }
     
                // Only a list with more than one entry switches to the drop-down. A single-entry
                // list falls through to the generated path at the end of the method.
                if(_scriptAction.FolderSelectionList.Length > 1)
                {
                    this.txtNewOutputFolder.Visible = false;
                    this.cbxNewArchiveFolder.Visible = true;
                    this.btnFolderBrowser.Visible = false;
                    //fill the combo box with the folder selection list
                    for (int i = 0; i < _scriptAction.FolderSelectionList.Length; i++)
                    {
                        // Adding the first item and then setting SelectedIndex raises
                        // SelectedIndexChanged, which stores the chosen folder in _NewFolderName.
                        this.cbxNewArchiveFolder.Items.Add(_scriptAction.FolderSelectionList[i]);
                    }

                    //now try to find the corresponding fixed folder names in the folder selection list
                    //if there is a match, select this entry as default, otherwise use the first
                    if (string.IsNullOrEmpty(_scriptAction.FixedFolderName))
                    {
                        this.cbxNewArchiveFolder.SelectedIndex = 0;
                    }
                    else
                    {
                        // A match at index 0 and no match both end with the first entry selected,
                        // so the result is the same either way.
                        int index = GetCbxIndex(_scriptAction.FixedFolderName);
                        if(index > 0)
                            this.cbxNewArchiveFolder.SelectedIndex = index;
                        else
                            //fixed folder name was not found, so select the first entry
                            this.cbxNewArchiveFolder.SelectedIndex = 0;
                    }
                    return;
                }
            }
            else
            {
                // Methods other than fixed always show the text box and browser button and hide
                // the drop-down.
                this.txtNewOutputFolder.Visible = true;
                this.cbxNewArchiveFolder.Visible = false;
                this.btnFolderBrowser.Visible = true;
            }
            //no fixed folder name selected we generate a new folder name according to selected method
            this.txtNewOutputFolder.Text = _scriptAction.GetNextStoragePath(storagePath);
        }

        //try to find the strFolderName in the combo box items
        //return the index, if failed return -1
        internal int GetCbxIndex(string strFolderName)
        {
            // Exact, case-sensitive comparison, unlike the configuration dialog's lookup, so
            // "C:\A" does not match "c:\a".
            for (int i = 0; i < this.cbxNewArchiveFolder.Items.Count; i++)
            {
                if (strFolderName.Equals(this.cbxNewArchiveFolder.Items[i].ToString()))
                    return i;
                
            }
            return -1;
        }

        internal string GetNewStorageLocation()
        {
            return _NewFolderName;
        }

        /// <summary>
        /// The browser starts at the proposed folder when it exists, and at the current folder
        /// otherwise. On OK the choice goes into the text box and reaches _NewFolderName through
        /// TextChanged.
        /// </summary>
        private void FolderBrowser_Click(object sender, System.EventArgs e)
        {
            using(FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.ShowNewFolderButton = true;
                if (System.IO.Directory.Exists(this.txtNewOutputFolder.Text))
                    dlg.SelectedPath = this.txtNewOutputFolder.Text;
                else
                    dlg.SelectedPath = txtCurrentOutputFolder.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtNewOutputFolder.Text = dlg.SelectedPath;
                }
            }
        }

        
        private void OutputFolderSelectionDialog_Load(object sender, System.EventArgs e)
        {
            txtNewOutputFolder.Focus();
            txtNewOutputFolder.Select();
        }

        #region Form Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetArchiveFolderSelectionDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnFolderBrowser = new System.Windows.Forms.Button();
            this.txtNewOutputFolder = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtCurrentOutputFolder = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbxNewArchiveFolder = new System.Windows.Forms.ComboBox();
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
            // lblInfo
            // 
            this.lblInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // btnFolderBrowser
            // 
            resources.ApplyResources(this.btnFolderBrowser, "btnFolderBrowser");
            this.btnFolderBrowser.Name = "btnFolderBrowser";
            this.btnFolderBrowser.Click += new System.EventHandler(this.FolderBrowser_Click);
            // 
            // txtNewOutputFolder
            // 
            resources.ApplyResources(this.txtNewOutputFolder, "txtNewOutputFolder");
            this.txtNewOutputFolder.Name = "txtNewOutputFolder";
            this.txtNewOutputFolder.TextChanged += new System.EventHandler(this.txtNewOutputFolder_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtCurrentOutputFolder
            // 
            resources.ApplyResources(this.txtCurrentOutputFolder, "txtCurrentOutputFolder");
            this.txtCurrentOutputFolder.Name = "txtCurrentOutputFolder";
            this.txtCurrentOutputFolder.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbxNewArchiveFolder
            // 
            this.cbxNewArchiveFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxNewArchiveFolder.FormattingEnabled = true;
            resources.ApplyResources(this.cbxNewArchiveFolder, "cbxNewArchiveFolder");
            this.cbxNewArchiveFolder.Name = "cbxNewArchiveFolder";
            this.cbxNewArchiveFolder.SelectedIndexChanged += new System.EventHandler(this.cbxNewArchiveFolder_SelectedIndexChanged);
            // 
            // SetArchiveFolderSelectionDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.cbxNewArchiveFolder);
            this.Controls.Add(this.btnFolderBrowser);
            this.Controls.Add(this.txtNewOutputFolder);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtCurrentOutputFolder);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetArchiveFolderSelectionDialog";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.OutputFolderSelectionDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void txtNewOutputFolder_TextChanged(object sender, System.EventArgs e)
        {
            _NewFolderName = txtNewOutputFolder.Text;
        }
        private void cbxNewArchiveFolder_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            _NewFolderName = cbxNewArchiveFolder.Text;
        }
        #endregion
    }
}
