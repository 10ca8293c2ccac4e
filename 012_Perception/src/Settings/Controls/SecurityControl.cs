namespace Perception.Settings.Controls
{
	using System.ComponentModel;
	using System.Resources;
	using System.Windows.Forms;

	using Perception.Common;

	/// <summary>
	/// SecurityControl displays all security options.
	/// </summary>
	internal class SecurityControl : UserControl
	{
		#region Constructors and Destructor

		/// <summary>
		/// SecurityControl Constructor.
		/// </summary>
		public SecurityControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			// Set the initial values.
			this.SetInitialValues();
		}

		#endregion

		#region Vars

		/// <summary>
		/// IContainer to dispose components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private GroupBox grpNetwork;
		private CheckBox chkCheckNetworkKey;
		/// <summary>
		/// Checked means start in free mode without asking when no licence is found.
		/// </summary>
		private CheckBox chkAutoStartFreeBasic;

		#endregion

		#region Properties

		/// <summary>
		/// Check for network key.
		/// </summary>
		public bool Setting_CheckNetworkKey
		{
			get { return this.chkCheckNetworkKey.Checked; }
			set { this.chkCheckNetworkKey.Checked = value; }
		}

		/// <summary>
		/// Ask for starting in free mode if network key is not found..
		/// </summary>
		public bool Setting_AskStartInFreeModeWhenNoLicense
		{
			// The checkbox means start in free mode without asking, so this setting is its inverse
			// in both directions; keep both negations paired.
			get { return (! this.chkAutoStartFreeBasic.Checked); }
			set { this.chkAutoStartFreeBasic.Checked = (! value); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Set the initial values.
		/// </summary>
		private void SetInitialValues()
		{
			// Check the network key or not.
			bool bValue = Perception.Properties.Settings.Default.CheckNetworkKey;
			this.chkCheckNetworkKey.Checked = bValue;

			// Ask for starting in free-mode.
			bValue = ! Perception.Properties.Settings.Default.AskStartInFreeModeWhenNoLicense;
			// The stored setting is negated for the same reason; loading it unnegated would show
			// the opposite of the saved choice.
			this.chkAutoStartFreeBasic.Checked = bValue;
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
			// When false, the call comes from the finalizer and only base cleanup runs, since
			// contained components may already be finalized.
			if (disposing)
			{
				// If disposing equals true, dispose all managed and unmanaged resources.
				if (this.components != null)
				{
					this.components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecurityControl));
			this.grpNetwork = new System.Windows.Forms.GroupBox();
			this.chkCheckNetworkKey = new System.Windows.Forms.CheckBox();
			this.chkAutoStartFreeBasic = new System.Windows.Forms.CheckBox();
			this.grpNetwork.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpNetwork
			// 
			this.grpNetwork.Controls.Add(this.chkAutoStartFreeBasic);
			this.grpNetwork.Controls.Add(this.chkCheckNetworkKey);
			resources.ApplyResources(this.grpNetwork, "grpNetwork");
			this.grpNetwork.Name = "grpNetwork";
			this.grpNetwork.TabStop = false;
			// 
			// chkCheckNetworkKey
			// 
			resources.ApplyResources(this.chkCheckNetworkKey, "chkCheckNetworkKey");
			this.chkCheckNetworkKey.Name = "chkCheckNetworkKey";
			// 
			// chkAutoStartFreeBasic
			// 
			resources.ApplyResources(this.chkAutoStartFreeBasic, "chkAutoStartFreeBasic");
			this.chkAutoStartFreeBasic.Name = "chkAutoStartFreeBasic";
			// 
			// SecurityControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.grpNetwork);
			this.Name = "SecurityControl";
			this.grpNetwork.ResumeLayout(false);
			this.grpNetwork.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
