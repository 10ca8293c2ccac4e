/*
 * A settings panel that binds a server group control to the global RPC server. The constructor
 * builds the designer controls, then enables the group or shows a warning depending on a
 * security-key option. It then loads the group's auto-start flag from saved settings. The public
 * property passes auto-start straight through to the group.
 */
using Perception.Settings.Controls.UserControls;
using System.Windows.Forms;

namespace Perception.Settings.Controls
{
  /// <summary>
  /// RemotingControl.
  /// </summary>
  internal class RemotingControl : UserControl
  {
    #region private members
    private System.ComponentModel.IContainer components;
    private Label lblRemotingKeyWarning;
    private BaseServerGroup grpRpc;
    #endregion

    #region public properties
    /// <summary>
    /// Gets or sets whether the RPC server is automatically started.
    /// </summary>
    public bool Setting_RpcServerAutoStart
    {
      // Reads the group's current value, so it reflects user edits rather than the saved setting.
      get { return this.grpRpc.AutoStart; }
      set { this.grpRpc.AutoStart = value; }
    }
    #endregion

    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="RemotingControl"/> class.
    /// </summary>
    public RemotingControl()
    {
      InitializeComponent();
      // Must follow InitializeComponent, because SetInitialValues dereferences grpRpc and the
      // label, which are null until created there.
      SetInitialValues();
    }
    #endregion

    #region private methods
    /// <summary>
    /// Sets the initial values.
    /// </summary>
    private void SetInitialValues()
    {
      bool securityValidates = CheckSecurity();
      // The group's enabled state and the warning's visibility are always set as opposites of the
      // same check.
      this.grpRpc.Enabled = securityValidates;
      this.lblRemotingKeyWarning.Visible = !securityValidates;

      // Init runs even when the group is disabled, so it stays bound to the server either way.
      this.grpRpc.Init(GlobalManager.Instance.RemotingRpcServer);

      // Replaces the designer's default of false with the persisted value.
      bool rpcAuto = Perception.Properties.Settings.Default.RemotingServerRpcAutoStart;

      this.grpRpc.ServerName = "RPC";
      this.grpRpc.AutoStart = rpcAuto;
      this.grpRpc.AutoStartText = Resources.IDS_REMOTE_CONTROL_START;
      this.grpRpc.StartButtonText = Resources.IDS_STARTNOW;
      this.grpRpc.StopButtonText = Resources.IDS_STOPNOW;
   }

    /// <summary>
    /// Checks the security.
    /// </summary>
    private bool CheckSecurity()
    {
      return SecurityKeyHelper.Instance.OptionAllowed(64);
    }
    #endregion

    #region clean up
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
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemotingControl));
      this.lblRemotingKeyWarning = new System.Windows.Forms.Label();
      this.grpRpc = new Perception.Settings.Controls.UserControls.BaseServerGroup();
      this.SuspendLayout();
      // 
      // lblRemotingKeyWarning
      // 
      this.lblRemotingKeyWarning.AccessibleDescription = null;
      this.lblRemotingKeyWarning.AccessibleName = null;
      resources.ApplyResources(this.lblRemotingKeyWarning, "lblRemotingKeyWarning");
      this.lblRemotingKeyWarning.Name = "lblRemotingKeyWarning";
      // 
      // grpRpc
      // 
      this.grpRpc.AccessibleDescription = null;
      this.grpRpc.AccessibleName = null;
      resources.ApplyResources(this.grpRpc, "grpRpc");
      this.grpRpc.AutoStart = false;
      this.grpRpc.AutoStartText = "Start automatically when starting Perception.";
      this.grpRpc.BackgroundImage = null;
      this.grpRpc.Font = null;
      this.grpRpc.Information = "";
      this.grpRpc.Name = "grpRpc";
      this.grpRpc.ServerName = "";
      this.grpRpc.StartButtonText = "Start &now";
      this.grpRpc.StopButtonText = "Stop &now";
      // 
      // RemotingControl
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackgroundImage = null;
      this.Controls.Add(this.grpRpc);
      this.Controls.Add(this.lblRemotingKeyWarning);
      this.Font = null;
      this.Name = "RemotingControl";
      this.ResumeLayout(false);

    }
    #endregion
  }
}
