/*
 * Configuration dialog for an archive-folder script action. The user picks one of four ways to
 * choose the next archive folder (date-time, date, fixed folder or increment). For the fixed way,
 * the user keeps a most-recently-used list of folders in a drop-down. The caller fills the dialog
 * through NextFolderMethod, SetFolderSelectionList and SelectedFolder, in that order, because
 * SetFolderSelectionList clears the list; it reads the same members back after the dialog closes.
 * Every radio change and drop-down selection change runs UpdateUI. UpdateUI enables the
 * fixed-folder controls only for the fixed way and refreshes the example label, which for the
 * generated ways is computed from the storage location read once in the constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Perception.Properties;
using Perception.ILO.Engine;
using Perception.Common.Helpers;

namespace Perception.Scripting
{
	/// <summary>
	/// Configures the SetArchiveFolderAction
	/// </summary>
	internal class SetArchiveFolderConfigurationDialog : Perception.DXperience.PerceptionForm
	{

        /// <summary>
        /// Remote storage location read once at construction. It is null when the factory returns
        /// no manager, and it is passed as-is to the example path generators.
        /// </summary>
        private string _storagepath;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.ComboBox cbxFixedFolderSelection;
        private System.Windows.Forms.RadioButton radioFixedFolderName;
        private System.Windows.Forms.RadioButton radioDate;        
        private System.Windows.Forms.RadioButton radioDateTime;
        private System.Windows.Forms.RadioButton radioIncrement;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem removeTheSelectedFolderFromTheListToolStripMenuItem;
        private System.Windows.Forms.Label lblExampleFolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOpenFixedFolderBrowser;
        private System.Windows.Forms.ToolStripMenuItem clearCompleteFolderListToolStripMenuItem;
		

        /// <summary>
        /// UpdateUI runs only after _storagepath is set, because UpdateExample needs it for the
        /// increment and date examples; this way the example label is filled before the caller sets
        /// any method.
        /// </summary>
        public SetArchiveFolderConfigurationDialog(SetArchiveFolderAction scriptAction)
		{
			InitializeComponent();
            Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, scriptAction.Text);
            lblInfo.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            _storagepath = GetStoragepath();
            UpdateUI();
        }

        internal SetArchiveFolderAction.NextFolderMethod NextFolderMethod
        {
            // Checks DateTime, Date and Fixed in turn; when none of those radios is checked,
            // including when no radio is checked at all, the result is Increment.
            get
            {
                if (radioDateTime.Checked)
                    return SetArchiveFolderAction.NextFolderMethod.DateTime;
                else if (radioDate.Checked)
                    return SetArchiveFolderAction.NextFolderMethod.Date;
                else if (radioFixedFolderName.Checked)
                    return SetArchiveFolderAction.NextFolderMethod.Fixed;
                else
                    return SetArchiveFolderAction.NextFolderMethod.Increment;
            }
            set
            {
                // Any value other than DateTime, Date or Fixed checks the increment radio.
                // Checking a radio raises its CheckedChanged event, so UpdateUI refreshes the
                // controls and example.
                if (value == SetArchiveFolderAction.NextFolderMethod.DateTime)
                    this.radioDateTime.Checked = true;
                else if (value == SetArchiveFolderAction.NextFolderMethod.Date)
                    this.radioDate.Checked = true;
                else if (value == SetArchiveFolderAction.NextFolderMethod.Fixed)
                    this.radioFixedFolderName.Checked = true;
                else
                    this.radioIncrement.Checked = true;
            }
        }
        internal string SelectedFolder
        {
            get
            {
                // With the DropDownList style this is the selected item's text, or an empty string
                // when nothing is selected.
                return cbxFixedFolderSelection.Text;
            }
            set
            {
                // Null or empty leaves the current selection untouched. A folder already in the
                // list, matched case-insensitively, is selected where it stands; an unknown one is
                // put at the front and selected. Unlike AddFolderToSelectionList, an existing
                // entry is not moved to the front.
                string strNewFolderValue = value;

                //nothing to do
                if (string.IsNullOrEmpty(strNewFolderValue))
                    return;

                //we try to find the new folder name in the drop down list
                int index = FindFolderItemIndex(strNewFolderValue);
                if(index >= 0)
                {
                    cbxFixedFolderSelection.SelectedIndex = index;
                    return;
                }
                //we haven´t found our new value, so we need to add the new folder to the combo box
                //change the list and select the new folder
                cbxFixedFolderSelection.Items.Insert(0, strNewFolderValue);
                cbxFixedFolderSelection.SelectedIndex = 0;
            
            }
        }

        /// <summary>
        /// Shared CheckedChanged handler of all four radios. A switch raises it for the radio being
        /// unchecked and for the one being checked, so UpdateUI may run twice; each run only
        /// recomputes from the current state.
        /// </summary>
        private void SelectionChanged(object sender, System.EventArgs e)
        {
            UpdateUI();
        }
        internal void UpdateUI()
        {
            this.cbxFixedFolderSelection.Enabled = radioFixedFolderName.Checked;
            this.btnOpenFixedFolderBrowser.Enabled = radioFixedFolderName.Checked;
            UpdateExample();
        }

        /// <summary>
        /// For fixed, the example is the selected folder itself. For the other ways it is the path
        /// SetArchiveFolderAction would generate from the storage location, with the flag true for
        /// DateTime and false for Date. "---" appears only when no radio is checked.
        /// </summary>
        private void UpdateExample() 
        {
            if (radioFixedFolderName.Checked)
                lblExampleFolder.Text = cbxFixedFolderSelection.Text;
            else if (radioIncrement.Checked) 
            {
                lblExampleFolder.Text = SetArchiveFolderAction.GetNextIncrementedStoragePath(_storagepath);
            }				
            else if (radioDateTime.Checked)
                lblExampleFolder.Text = SetArchiveFolderAction.GetNextDateTime(_storagepath,true);
            else if (radioDate.Checked)
                lblExampleFolder.Text = SetArchiveFolderAction.GetNextDateTime(_storagepath,false);
            else
                lblExampleFolder.Text = "---";
        }



        /// <summary>
        /// The null-conditional makes this return null instead of throwing when the factory yields
        /// no manager.
        /// </summary>
        private string GetStoragepath()
        {
            RecordingManager rm = RecordingManagerFactory.Create();
            return rm?.RemoteStorageLocation;
        }
        

        /// <summary>
        /// The browser starts at the selected folder only when it exists on disk. On OK the chosen
        /// path goes through AddFolderToSelectionList, so it ends up first in the list and
        /// selected.
        /// </summary>
        private void btnOpenFixedFolderBrowser_Click(object sender, System.EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(cbxFixedFolderSelection.Text) && System.IO.Directory.Exists(cbxFixedFolderSelection.Text))
                    dlg.SelectedPath = cbxFixedFolderSelection.Text;
                dlg.Description = Resources.IDS_ACTION_ARCHIVE_SELECT_ARCHIVE_FOLDER;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    string folder = dlg.SelectedPath;
                    AddFolderToSelectionList(folder);
                }
            }
        }

        /// <summary>
        /// Linear search comparing each item's text ordinally, ignoring case; it returns the first
        /// match or -1, and an empty list gives -1 at once. For example, items {"C:\A", "C:\B"} and
        /// "c:\b" give 1.
        /// </summary>
        private int FindFolderItemIndex(string strFolder) 
        { 
            //we first try to find the correct entry to pick in dorp down list
            if(cbxFixedFolderSelection.Items.Count == 0)
                return -1;

            for (int i = 0; i < cbxFixedFolderSelection.Items.Count; i++)
            {
                if (cbxFixedFolderSelection.Items[i].ToString().Equals(strFolder, StringComparison.OrdinalIgnoreCase))
                    return i;
    
            }
            return -1;
        }
        /// <summary>
        /// Keeps the list most-recently-used first without duplicates. For example, list {A, B, C}
        /// plus B becomes {B, A, C} with B selected, and list {A} plus D becomes {D, A}.
        /// </summary>
        private void AddFolderToSelectionList(string strNewFolder)
        {
            //we first try to find the correct entry to pick in dorp down list
            int index = FindFolderItemIndex(strNewFolder);
            
            //it is already in the list, so we delete it
            if(index >= 0)
                cbxFixedFolderSelection.Items.RemoveAt(index);

            //now insert it in front
            cbxFixedFolderSelection.Items.Insert(0,strNewFolder);
            //and select this entry
            cbxFixedFolderSelection.SelectedIndex = 0;
        }

        /// <summary>
        /// The position is captured before removal so the selection can stay near where it was. For
        /// example, removing index 2 from {A, B, C} leaves {A, B} and selects index 1 (the last),
        /// while removing index 0 selects the new index 0 (B).
        /// </summary>
        private void removeTheSelectedFolderFromTheListToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (cbxFixedFolderSelection.SelectedItem == null)
                return;
            
            //get selected index
            int selectedindex = cbxFixedFolderSelection.SelectedIndex;

            //remove the selected entry
            cbxFixedFolderSelection.Items.Remove(cbxFixedFolderSelection.SelectedItem);

            //if the list is empty then we have nothiong more to do here
            if (cbxFixedFolderSelection.Items.Count < 1)
                return;

            //select another entry, if index in in range, we select the same index position, otherwise select the last entry
            if (selectedindex < cbxFixedFolderSelection.Items.Count)
                cbxFixedFolderSelection.SelectedIndex = selectedindex;
            else
                cbxFixedFolderSelection.SelectedIndex = cbxFixedFolderSelection.Items.Count -1;
        }

        /// <summary>
        /// Removes every entry, including the selected one, so SelectedFolder then returns an empty
        /// string and GetFolderSelectionList returns null.
        /// </summary>
        private void clearCompleteFolderListToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            cbxFixedFolderSelection.Items.Clear();
        }

        //read stored output folder names
        internal void SetFolderSelectionList(string[] folderSelectionList)
        {
            // Replaces the list rather than merging into it. Null leaves the list empty; otherwise
            // entries keep their given order and the first one is selected.
            cbxFixedFolderSelection.Items.Clear();

            if (folderSelectionList == null)
                return;

            for (int i = 0; i < folderSelectionList.Length; i++)
            {
                cbxFixedFolderSelection.Items.Add(folderSelectionList[i]);
            }
            if (cbxFixedFolderSelection.Items.Count > 0)
                cbxFixedFolderSelection.SelectedIndex = 0;
        }
        //write the list of stored output folder names
        internal string[] GetFolderSelectionList()
        {
            // An empty list yields null instead of an empty array, which SetFolderSelectionList
            // accepts back. Items are stored as their ToString text.
            int count = cbxFixedFolderSelection.Items.Count;
            if (count < 1)
                return null;

            string[] strArray = new string[count];
            for (int i = 0; i < count; i++)
            {
                strArray[i] = cbxFixedFolderSelection.Items[i].ToString();
                
            }
            return strArray;
        }

        #region Application.ContextMenu Handling

        /// <summary>
        /// Clear is offered only when there are two or more entries, and remove only when there is
        /// at least one. Setting Available to false hides the item instead of greying it out.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //let´s check state of drop down folder list
            if (cbxFixedFolderSelection.Items.Count < 2)
                clearCompleteFolderListToolStripMenuItem.Available = false;
            else
                clearCompleteFolderListToolStripMenuItem.Available = true;

            if (cbxFixedFolderSelection.Items.Count < 1)
                removeTheSelectedFolderFromTheListToolStripMenuItem.Available = false;
            else
                removeTheSelectedFolderFromTheListToolStripMenuItem.Available = true;
        }


        #endregion

        private void cbxFixedFolderSelection_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateUI();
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

        /// <summary>
        /// The drop-down is DropDownList, so folders can only be picked or added through the
        /// browser, not typed. Its two resource entries are placeholders until
        /// SetFolderSelectionList replaces them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetArchiveFolderConfigurationDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.cbxFixedFolderSelection = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeTheSelectedFolderFromTheListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearCompleteFolderListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.radioFixedFolderName = new System.Windows.Forms.RadioButton();
            this.radioDate = new System.Windows.Forms.RadioButton();
            this.radioDateTime = new System.Windows.Forms.RadioButton();
            this.radioIncrement = new System.Windows.Forms.RadioButton();
            this.lblExampleFolder = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOpenFixedFolderBrowser = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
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
            // cbxFixedFolderSelection
            // 
            this.cbxFixedFolderSelection.ContextMenuStrip = this.contextMenuStrip1;
            this.cbxFixedFolderSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFixedFolderSelection.FormattingEnabled = true;
            this.cbxFixedFolderSelection.Items.AddRange(new object[] {
            resources.GetString("cbxFixedFolderSelection.Items"),
            resources.GetString("cbxFixedFolderSelection.Items1")});
            resources.ApplyResources(this.cbxFixedFolderSelection, "cbxFixedFolderSelection");
            this.cbxFixedFolderSelection.Name = "cbxFixedFolderSelection";
            this.cbxFixedFolderSelection.SelectedIndexChanged += new System.EventHandler(this.cbxFixedFolderSelection_SelectedIndexChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeTheSelectedFolderFromTheListToolStripMenuItem,
            this.clearCompleteFolderListToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // removeTheSelectedFolderFromTheListToolStripMenuItem
            // 
            this.removeTheSelectedFolderFromTheListToolStripMenuItem.Name = "removeTheSelectedFolderFromTheListToolStripMenuItem";
            resources.ApplyResources(this.removeTheSelectedFolderFromTheListToolStripMenuItem, "removeTheSelectedFolderFromTheListToolStripMenuItem");
            this.removeTheSelectedFolderFromTheListToolStripMenuItem.Click += new System.EventHandler(this.removeTheSelectedFolderFromTheListToolStripMenuItem_Click);
            // 
            // clearCompleteFolderListToolStripMenuItem
            // 
            this.clearCompleteFolderListToolStripMenuItem.Name = "clearCompleteFolderListToolStripMenuItem";
            resources.ApplyResources(this.clearCompleteFolderListToolStripMenuItem, "clearCompleteFolderListToolStripMenuItem");
            this.clearCompleteFolderListToolStripMenuItem.Click += new System.EventHandler(this.clearCompleteFolderListToolStripMenuItem_Click);
            // 
            // radioFixedFolderName
            // 
            resources.ApplyResources(this.radioFixedFolderName, "radioFixedFolderName");
            this.radioFixedFolderName.Name = "radioFixedFolderName";
            this.radioFixedFolderName.TabStop = true;
            this.radioFixedFolderName.CheckedChanged += new System.EventHandler(this.SelectionChanged);
            // 
            // radioDate
            // 
            resources.ApplyResources(this.radioDate, "radioDate");
            this.radioDate.Name = "radioDate";
            this.radioDate.TabStop = true;
            this.radioDate.CheckedChanged += new System.EventHandler(this.SelectionChanged);
            // 
            // radioDateTime
            // 
            resources.ApplyResources(this.radioDateTime, "radioDateTime");
            this.radioDateTime.Name = "radioDateTime";
            this.radioDateTime.TabStop = true;
            this.radioDateTime.CheckedChanged += new System.EventHandler(this.SelectionChanged);
            // 
            // radioIncrement
            // 
            resources.ApplyResources(this.radioIncrement, "radioIncrement");
            this.radioIncrement.Name = "radioIncrement";
            this.radioIncrement.TabStop = true;
            this.radioIncrement.CheckedChanged += new System.EventHandler(this.SelectionChanged);
            // 
            // lblExampleFolder
            // 
            this.lblExampleFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblExampleFolder, "lblExampleFolder");
            this.lblExampleFolder.Name = "lblExampleFolder";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnOpenFixedFolderBrowser
            // 
            resources.ApplyResources(this.btnOpenFixedFolderBrowser, "btnOpenFixedFolderBrowser");
            this.btnOpenFixedFolderBrowser.Name = "btnOpenFixedFolderBrowser";
            this.btnOpenFixedFolderBrowser.Click += new System.EventHandler(this.btnOpenFixedFolderBrowser_Click);
            // 
            // SetArchiveFolderConfigurationDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnOpenFixedFolderBrowser);
            this.Controls.Add(this.lblExampleFolder);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxFixedFolderSelection);
            this.Controls.Add(this.radioFixedFolderName);
            this.Controls.Add(this.radioDate);
            this.Controls.Add(this.radioDateTime);
            this.Controls.Add(this.radioIncrement);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetArchiveFolderConfigurationDialog";
            this.ShowIcon = false;
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
