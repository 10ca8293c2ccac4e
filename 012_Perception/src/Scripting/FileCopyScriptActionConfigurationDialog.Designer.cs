using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;

using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.DXperience;
using Perception.Properties;

namespace Perception.Scripting
{
	/// <summary>
	/// Summary description for FileCopyScriptActionConfigurationDialog.
	/// </summary>
	partial class FileCopyScriptActionConfigurationDialog 
	{
		private IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private Label lblSourceFiles;
		internal TextBox txtSourceFile;
		private Controls.Extended_Controls.BorderedLabel lblActionDescription;
		private Button btnFileSelection;
		private Button btnFolderSelection;
		private Label label2;
		private Label labelTimeoutSeconds;
		private TextBox txtTimeout;
		private CheckBox chkTimeout;
		private CheckBox chkWait;
		private Button btnSelectFolder;
		private TextBox txtDestinationFolder;
		private Button btnSelectDestinationFolder;
        private CheckBox chkSkipMoveActiveRecordingWarning;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources
				= new ComponentResourceManager( typeof ( FileCopyScriptActionConfigurationDialog ) );
			btnOK = new Button();
			btnCancel = new Button();
			lblSourceFiles = new Label();
			txtSourceFile = new TextBox();
			lblActionDescription = new Controls.Extended_Controls.BorderedLabel();
			btnFileSelection = new Button();
			btnFolderSelection = new Button();
			txtDestinationFolder = new TextBox();
			label2 = new Label();
			labelTimeoutSeconds = new Label();
			txtTimeout = new TextBox();
			chkTimeout = new CheckBox();
			chkWait = new CheckBox();
			btnSelectFolder = new Button();
			btnSelectDestinationFolder = new Button();
			chkSkipMoveActiveRecordingWarning = new CheckBox();
			SuspendLayout();

			//
			// btnOK
			//
			resources.ApplyResources( btnOK, "btnOK" );
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Name = "btnOK";

			//
			// btnCancel
			//
			resources.ApplyResources( btnCancel, "btnCancel" );
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Name = "btnCancel";

			//
			// lblSourceFiles
			//
			resources.ApplyResources( lblSourceFiles, "lblSourceFiles" );
			lblSourceFiles.Name = "lblSourceFiles";

			//
			// txtSourceFile
			//
			resources.ApplyResources( txtSourceFile, "txtSourceFile" );
			txtSourceFile.Name = "txtSourceFile";

			//
			// lblActionDescription
			//
            resources.ApplyResources(lblActionDescription, "lblActionDescription");
            lblActionDescription.BorderColor = Color.Black;
			lblActionDescription.Name = "lblActionDescription";

			//
			// btnFileSelection
			//
			resources.ApplyResources( btnFileSelection, "btnFileSelection" );
			btnFileSelection.Name = "btnFileSelection";
			btnFileSelection.Click += new EventHandler(btnFileSelection_Click);

			//
			// btnFolderSelection
			//
			resources.ApplyResources( btnFolderSelection, "btnFolderSelection" );
			btnFolderSelection.Name = "btnFolderSelection";
			btnFolderSelection.Click += new EventHandler(btnFolderSelection_Click);

			//
			// txtDestinationFolder
			//
			resources.ApplyResources( txtDestinationFolder, "txtDestinationFolder" );
			txtDestinationFolder.Name = "txtDestinationFolder";

			//
			// label2
			//
			resources.ApplyResources( label2, "label2" );
			label2.Name = "label2";

			//
			// labelTimeoutSeconds
			//
			resources.ApplyResources( labelTimeoutSeconds, "labelTimeoutSeconds" );
			labelTimeoutSeconds.Name = "labelTimeoutSeconds";

			//
			// txtTimeout
			//
			resources.ApplyResources( txtTimeout, "txtTimeout" );
			txtTimeout.Name = "txtTimeout";

			//
			// chkTimeout
			//
			resources.ApplyResources( chkTimeout, "chkTimeout" );
			chkTimeout.Name = "chkTimeout";
			chkTimeout.CheckedChanged += new EventHandler(chkTimeout_CheckedChanged);

			//
			// chkWait
			//
			resources.ApplyResources( chkWait, "chkWait" );
			chkWait.Name = "chkWait";
			chkWait.CheckedChanged += new EventHandler(chkWait_CheckedChanged);

			//
			// btnSelectFolder
			//
			resources.ApplyResources( btnSelectFolder, "btnSelectFolder" );
			btnSelectFolder.Name = "btnSelectFolder";
			btnSelectFolder.Click += new EventHandler(btnSelectFolder_Click);

			//
			// btnSelectDestinationFolder
			//
			resources.ApplyResources( btnSelectDestinationFolder, "btnSelectDestinationFolder" );
			btnSelectDestinationFolder.Name = "btnSelectDestinationFolder";
			btnSelectDestinationFolder.Click += new EventHandler(btnSelectDestinationFolder_Click);
			// 
			// chkSkipMoveActiveRecordingWarning
			// 
			resources.ApplyResources(chkSkipMoveActiveRecordingWarning, "chkSkipMoveActiveRecordingWarning");
			chkSkipMoveActiveRecordingWarning.Name = "chkSkipMoveActiveRecordingWarning";
			//
			// FileCopyScriptActionConfigurationDialog
			//
			AcceptButton = btnOK;
			resources.ApplyResources( this, "$this" );
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			Controls.Add(chkSkipMoveActiveRecordingWarning);
			Controls.Add(btnSelectDestinationFolder);
			Controls.Add(btnSelectFolder);
			Controls.Add(labelTimeoutSeconds);
			Controls.Add(txtTimeout);
			Controls.Add(chkTimeout);
			Controls.Add(btnFolderSelection);
			Controls.Add(txtDestinationFolder);
			Controls.Add(chkWait);
			Controls.Add(label2);
			Controls.Add(btnFileSelection);
			Controls.Add(lblActionDescription);
			Controls.Add(txtSourceFile);
			Controls.Add(lblSourceFiles);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FileCopyScriptActionConfigurationDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}
}
