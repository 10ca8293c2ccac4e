namespace Perception.UserKeys.Scripts
{
  partial class ScriptManagerForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptManagerForm));
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnAdd = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.btnDuplicate = new System.Windows.Forms.Button();
      this.lblAvailableScripts = new System.Windows.Forms.Label();
      this.btnApply = new System.Windows.Forms.Button();
      this.lblDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
      this.tvMacros = new System.Windows.Forms.TreeView();
      this.splitContainer = new System.Windows.Forms.SplitContainer();
      this.scriptSetupControl = new Perception.UserKeys.Usercontrols.ScriptSetupControl();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnOk
      // 
      resources.ApplyResources(this.btnOk, "btnOk");
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Name = "btnOk";
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnDelete
      // 
      resources.ApplyResources(this.btnDelete, "btnDelete");
      this.btnDelete.Image = global::Perception.UserKeys.Properties.Resources.DispSetup_DelPage_24x24;
      this.btnDelete.Name = "btnDelete";
      this.toolTip1.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // btnAdd
      // 
      resources.ApplyResources(this.btnAdd, "btnAdd");
      this.btnAdd.Image = global::Perception.UserKeys.Properties.Resources.DispSetup_AddPage_24x24;
      this.btnAdd.Name = "btnAdd";
      this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
      this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
      // 
      // btnDuplicate
      // 
      resources.ApplyResources(this.btnDuplicate, "btnDuplicate");
      this.btnDuplicate.Image = global::Perception.UserKeys.Properties.Resources.DispSetup_Duplicate_24x24;
      this.btnDuplicate.Name = "btnDuplicate";
      this.toolTip1.SetToolTip(this.btnDuplicate, resources.GetString("btnDuplicate.ToolTip"));
      this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
      // 
      // lblAvailableScripts
      // 
      resources.ApplyResources(this.lblAvailableScripts, "lblAvailableScripts");
      this.lblAvailableScripts.Name = "lblAvailableScripts";
      // 
      // btnApply
      // 
      resources.ApplyResources(this.btnApply, "btnApply");
      this.btnApply.Name = "btnApply";
      this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
      // 
      // lblDescription
      // 
      resources.ApplyResources(this.lblDescription, "lblDescription");
      this.lblDescription.BorderColor = System.Drawing.Color.Black;
      this.lblDescription.Name = "lblDescription";
      // 
      // tvMacros
      // 
      resources.ApplyResources(this.tvMacros, "tvMacros");
      this.tvMacros.FullRowSelect = true;
      this.tvMacros.HideSelection = false;
      this.tvMacros.Name = "tvMacros";
      // 
      // splitContainer
      // 
      resources.ApplyResources(this.splitContainer, "splitContainer");
      this.splitContainer.Name = "splitContainer";
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.lblAvailableScripts);
      this.splitContainer.Panel1.Controls.Add(this.tvMacros);
      // 
      // splitContainer.Panel2
      // 
      this.splitContainer.Panel2.Controls.Add(this.scriptSetupControl);
      // 
      // scriptSetupControl
      // 
      resources.ApplyResources(this.scriptSetupControl, "scriptSetupControl");
      this.scriptSetupControl.Name = "scriptSetupControl";
      // 
      // ScriptManagerForm
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = this.btnCancel;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.splitContainer);
      this.Controls.Add(this.btnDuplicate);
      this.Controls.Add(this.lblDescription);
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.btnDelete);
      this.Controls.Add(this.btnAdd);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ScriptManagerForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel1.PerformLayout();
      this.splitContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
      this.splitContainer.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnDelete;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Button btnAdd;
    private System.Windows.Forms.Label lblAvailableScripts;
    private System.Windows.Forms.Button btnApply;
    private Perception.Controls.Extended_Controls.BorderedLabel lblDescription;
    private System.Windows.Forms.Button btnDuplicate;
    private System.Windows.Forms.TreeView tvMacros;
    private System.Windows.Forms.SplitContainer splitContainer;
    private Perception.UserKeys.Usercontrols.ScriptSetupControl scriptSetupControl;
  }
}
