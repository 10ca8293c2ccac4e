namespace Perception.Settings.Controls
{
	using System.ComponentModel;
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Resources;

	using Perception.Common;
	using Perception.DXperience;

	/// <summary>
	/// StartUpControl.
	/// </summary>
	internal class StartUpControl : UserControl
	{
		#region Vars

		private GroupBox grpStartUp;
		private GroupBox grpQuickStart;
		private Label lblQuickStartDescription;
		private System.Windows.Forms.PictureBox pictIcon;
		private System.Windows.Forms.Button btnCreate;
		private Label lblCreate;
		private System.Windows.Forms.CheckBox chkUseQuickStart;
		private Label lblQuickStartInfo;
		private System.Windows.Forms.CheckBox chkShowStart;

		private System.ComponentModel.IContainer components;

		private bool m_bCreateNewQuickStartFile;

		private System.DateTime m_dtNewQuickStartFileDate;
		
		#endregion

		#region Properties

		public bool Setting_ShowStartDialog
		{
			get { return this.chkShowStart.Checked; }
			set { this.chkShowStart.Checked = value; }
		}

		public bool Setting_UseQuickStart
		{
			get { return this.chkUseQuickStart.Checked; }
			set { this.chkUseQuickStart.Checked = value; }
		}

		public bool CreateNewQuickStartFile
		{
			get { return this.m_bCreateNewQuickStartFile; }
			set { this.m_bCreateNewQuickStartFile = value; }
		}

		public System.DateTime NewQuickStartFileCreationDate
		{
			get { return this.m_dtNewQuickStartFileDate; }
		}

		#endregion

		#region Constructors and Destructor


		public StartUpControl()
			: base()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			// Set the initial values.
			this.SetInitialValues();

			if (!Preferences.HardwareControlAllowed)
			{
				this.grpStartUp.Visible = false;
			}

		}

		#endregion

		#region Methods

		private void SetInitialValues()
		{
			this.chkShowStart.Checked = Perception.Properties.Settings.Default.AskForPerceptionStartSelection;
			int iModeType = Perception.Properties.Settings.Default.DefaultUserMode;
			this.chkUseQuickStart.Checked = Perception.Properties.Settings.Default.UseQuickStart;
			this.UpdateDefaultVwbMessage();
		}

		private void UpdateDefaultVwbMessage()
		{
			bool bIsAvailable = this.Setting_UseQuickStart;
			this.pictIcon.Visible = bIsAvailable;
			this.lblQuickStartInfo.Visible = bIsAvailable;
			this.btnCreate.Enabled = bIsAvailable;
			this.grpStartUp.Enabled = !bIsAvailable;
			if (this.Setting_UseQuickStart)
			{
				bool bFileStillExist = false;
				System.DateTime dtCreationDate = System.DateTime.Now;
				this.GetDefaultVwbInformation(out bFileStillExist, out dtCreationDate);
				if (!bFileStillExist)
				{
					this.pictIcon.Image = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaWarning, 16, 16);
					this.lblQuickStartInfo.Text = Perception.Properties.Resources.IDS_QUICKSTART_NODEFAULT;
				}
				else
				{
					this.pictIcon.Image = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
					this.lblQuickStartInfo.Text = string.Format(Perception.Properties.Resources.IDS_QUICKSTART_INFORMATION,
						dtCreationDate.ToLongDateString(), dtCreationDate.ToShortTimeString());
				}
			}

		}

		/// <param name="IsAvailable"></param>
		/// <param name="CreationDate"></param>
		private void GetDefaultVwbInformation(out bool IsAvailable, out DateTime CreationDate)
		{
			IsAvailable = false;
			CreationDate = DateTime.Now;
			if (this.m_bCreateNewQuickStartFile)
			{
				IsAvailable = true;
				CreationDate = System.DateTime.Now;
				return;
			}
			System.IO.FileInfo objFileInfo = new System.IO.FileInfo(GlobalManager.Instance.Workbench.DefaultVwb);
			IsAvailable = objFileInfo.Exists;
			if (IsAvailable)
			{
				CreationDate = objFileInfo.LastWriteTime;
			}
		}

		
		#endregion

		#region Event Methods

		private void chkUseQuickStart_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateDefaultVwbMessage();
		}

		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			this.m_bCreateNewQuickStartFile = true;
			this.m_dtNewQuickStartFileDate = System.DateTime.Now;
			this.UpdateDefaultVwbMessage();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
                // If disposing equals true, dispose all managed and unmanaged resources.
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartUpControl));
            this.grpStartUp = new System.Windows.Forms.GroupBox();
            this.chkShowStart = new System.Windows.Forms.CheckBox();
            this.grpQuickStart = new System.Windows.Forms.GroupBox();
            this.lblQuickStartInfo = new System.Windows.Forms.Label();
            this.pictIcon = new System.Windows.Forms.PictureBox();
            this.btnCreate = new System.Windows.Forms.Button();
            this.lblCreate = new System.Windows.Forms.Label();
            this.chkUseQuickStart = new System.Windows.Forms.CheckBox();
            this.lblQuickStartDescription = new System.Windows.Forms.Label();
            this.grpStartUp.SuspendLayout();
            this.grpQuickStart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // grpStartUp
            // 
            resources.ApplyResources(this.grpStartUp, "grpStartUp");
            this.grpStartUp.Controls.Add(this.chkShowStart);
            this.grpStartUp.Name = "grpStartUp";
            this.grpStartUp.TabStop = false;
            // 
            // chkShowStart
            // 
            resources.ApplyResources(this.chkShowStart, "chkShowStart");
            this.chkShowStart.Name = "chkShowStart";
            // 
            // grpQuickStart
            // 
            resources.ApplyResources(this.grpQuickStart, "grpQuickStart");
            this.grpQuickStart.Controls.Add(this.lblQuickStartInfo);
            this.grpQuickStart.Controls.Add(this.pictIcon);
            this.grpQuickStart.Controls.Add(this.btnCreate);
            this.grpQuickStart.Controls.Add(this.lblCreate);
            this.grpQuickStart.Controls.Add(this.chkUseQuickStart);
            this.grpQuickStart.Controls.Add(this.lblQuickStartDescription);
            this.grpQuickStart.Name = "grpQuickStart";
            this.grpQuickStart.TabStop = false;
            // 
            // lblQuickStartInfo
            // 
            resources.ApplyResources(this.lblQuickStartInfo, "lblQuickStartInfo");
            this.lblQuickStartInfo.Name = "lblQuickStartInfo";
            // 
            // pictIcon
            // 
            resources.ApplyResources(this.pictIcon, "pictIcon");
            this.pictIcon.Name = "pictIcon";
            this.pictIcon.TabStop = false;
            // 
            // btnCreate
            // 
            resources.ApplyResources(this.btnCreate, "btnCreate");
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // lblCreate
            // 
            resources.ApplyResources(this.lblCreate, "lblCreate");
            this.lblCreate.Name = "lblCreate";
            // 
            // chkUseQuickStart
            // 
            resources.ApplyResources(this.chkUseQuickStart, "chkUseQuickStart");
            this.chkUseQuickStart.Name = "chkUseQuickStart";
            this.chkUseQuickStart.CheckedChanged += new System.EventHandler(this.chkUseQuickStart_CheckedChanged);
            // 
            // lblQuickStartDescription
            // 
            resources.ApplyResources(this.lblQuickStartDescription, "lblQuickStartDescription");
            this.lblQuickStartDescription.Name = "lblQuickStartDescription";
            // 
            // StartUpControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.grpStartUp);
            this.Controls.Add(this.grpQuickStart);
            this.Name = "StartUpControl";
            resources.ApplyResources(this, "$this");
            this.grpStartUp.ResumeLayout(false);
            this.grpStartUp.PerformLayout();
            this.grpQuickStart.ResumeLayout(false);
            this.grpQuickStart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictIcon)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
