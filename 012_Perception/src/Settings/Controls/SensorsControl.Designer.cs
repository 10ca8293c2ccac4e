namespace Perception.Settings.Controls
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Perception.Common;
	using Perception.SensorManagement;

	/// <summary>
	/// SensorsControl displays the sensor settings.
	/// </summary>
	internal class SensorsControl : System.Windows.Forms.UserControl
	{
		#region Constructors and Destructor

		/// <summary>
		/// SensorsControl Constructor.
		/// </summary>
		public SensorsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set the initial values.
			this.SetInitialValues();

			if (!Preferences.HardwareControlAllowed)
			{
				this.groupBox1.Visible = false;
			}
		}

		#endregion

		#region Vars

		/// <summary>
		/// IContainer to dispose components.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		#region Properties

		/// <summary>
		/// Gets and sets the state of sensor setting (user sensor DB only vs. both buildin def. sensors
		/// and user sensor DB).
		/// </summary>
		public bool Setting_UserSensorDBSensorsOnly { get { return radUserDBOnly.Checked; } set { radUserDBOnly.Checked = value; } }

		/// <summary>
		/// Gets and sets the setting of the color code for Thermo TCs.
		/// </summary>
		public bool Setting_ANSI_ColorCode { get { return rcANSI.Checked; } set { rcANSI.Checked = value; } }
		#endregion

		#region Methods

		/// <summary>
		/// Set the initial values.
		/// </summary>
		private void SetInitialValues()
		{
			Setting_UserSensorDBSensorsOnly = Perception.Properties.Settings.Default.UserSensorDBSensorsOnly;
			Setting_ANSI_ColorCode = Perception.Properties.Settings.Default.ThermoCoupleColorCodeANSI;
		}

		private void btnShowColors_Click(object sender, EventArgs e)
		{
			using (TCColorTable objTCColorTable = new TCColorTable())
			{
				objTCColorTable.ShowDialog();
			}
		}
		#endregion

		#region Overriden Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"> </param>
		/// <remarks>
		/// True if managed resources should be disposed; otherwise, false.
		/// </remarks>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// If disposing equals true, dispose all managed and unmanaged resources.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SensorsControl));
			this.grpUserSensorDB = new System.Windows.Forms.GroupBox();
            this.lblUserDBOnly = new System.Windows.Forms.Label();
            this.lblBothSensorDB = new System.Windows.Forms.Label();
			this.radUserDBOnly = new System.Windows.Forms.RadioButton();
			this.radBothSensorDB = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblChanges = new System.Windows.Forms.Label();
			this.btnShowColors = new System.Windows.Forms.Button();
			this.rcANSI = new System.Windows.Forms.RadioButton();
			this.rbIEC = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.grpUserSensorDB.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpUserSensorDB
			// 
			this.grpUserSensorDB.Controls.Add(this.lblUserDBOnly);
			this.grpUserSensorDB.Controls.Add(this.lblBothSensorDB);
			this.grpUserSensorDB.Controls.Add(this.radUserDBOnly);
			this.grpUserSensorDB.Controls.Add(this.radBothSensorDB);
			resources.ApplyResources(this.grpUserSensorDB, "grpUserSensorDB");
			this.grpUserSensorDB.Name = "grpUserSensorDB";
			this.grpUserSensorDB.TabStop = false;
			// 
			// lblUserDBOnly
			// 
			resources.ApplyResources(this.lblUserDBOnly, "lblUserDBOnly");
			this.lblUserDBOnly.Name = "lblUserDBOnly";
			// 
			// lblBothSensorDB
			// 
			resources.ApplyResources(this.lblBothSensorDB, "lblBothSensorDB");
			this.lblBothSensorDB.Name = "lblBothSensorDB";
			// 
			// radUserDBOnly
			// 
			resources.ApplyResources(this.radUserDBOnly, "radUserDBOnly");
			this.radUserDBOnly.Name = "radUserDBOnly";
			// 
			// radBothSensorDB
			// 
			resources.ApplyResources(this.radBothSensorDB, "radBothSensorDB");
			this.radBothSensorDB.Checked = true;
			this.radBothSensorDB.Name = "radBothSensorDB";
			this.radBothSensorDB.TabStop = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lblChanges);
			this.groupBox1.Controls.Add(this.btnShowColors);
			this.groupBox1.Controls.Add(this.rcANSI);
			this.groupBox1.Controls.Add(this.rbIEC);
			this.groupBox1.Controls.Add(this.label3);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// lblChanges
			// 
			resources.ApplyResources(this.lblChanges, "lblChanges");
			this.lblChanges.Name = "lblChanges";
			// 
			// btnShowColors
			// 
			resources.ApplyResources(this.btnShowColors, "btnShowColors");
			this.btnShowColors.Name = "btnShowColors";
			this.btnShowColors.Click += new System.EventHandler(this.btnShowColors_Click);
			// 
			// rcANSI
			// 
			resources.ApplyResources(this.rcANSI, "rcANSI");
			this.rcANSI.Name = "rcANSI";
			// 
			// rbIEC
			// 
			resources.ApplyResources(this.rbIEC, "rbIEC");
			this.rbIEC.Checked = true;
			this.rbIEC.Name = "rbIEC";
			this.rbIEC.TabStop = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// SensorsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.grpUserSensorDB);
			this.Name = "SensorsControl";
			resources.ApplyResources(this, "$this");
			this.grpUserSensorDB.ResumeLayout(false);
			this.grpUserSensorDB.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private GroupBox grpUserSensorDB;
		private RadioButton radBothSensorDB;
		private RadioButton radUserDBOnly;
		private Label lblUserDBOnly;
		private Label lblBothSensorDB;
		private GroupBox groupBox1;
		private Button btnShowColors;
		private RadioButton rcANSI;
		private RadioButton rbIEC;
		private Label label3;
		private Label lblChanges;

	}
}
