/*
 * A modal dialog that chooses between prompting at run time and using a fixed trigger, given as a
 * data source or value, with an option to center the display. The two radio buttons share one
 * CheckedChanged handler. Whenever the dialog option is selected, that handler disables the
 * fixed-trigger controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;

using Perception;
using Perception.DXperience;
using Perception.UserKeys.Properties;
using Perception.Controls;

namespace Perception.UserKeys.Scripting
{
  internal class GoToTriggerConfigurationDialog : PerceptionForm
  {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Label lblTrigger;
    internal System.Windows.Forms.RadioButton radioUseDialog;
    internal System.Windows.Forms.RadioButton radioUseFixedTrigger;
    private System.Windows.Forms.CheckBox chkCenterDisplayOnCursor;
    private Perception.NavigatorTrees.DataSourceSelector dssTrigger;

    internal GoToTriggerConfigurationDialog()
    {
      InitializeComponent();

      // The designer checks radioUseDialog before attaching the handler, so this call is needed to
      // disable the fixed-trigger controls at start.
      UpDateUI();
    }

    /// <summary>
    /// The selector's text is returned unparsed and may be empty.
    /// </summary>
    internal string TriggerNumber
    {
      get { return this.dssTrigger.DataSourceName; }
      set { this.dssTrigger.DataSourceName = value; }
    }

    internal bool CenterDisplayAtCursor
    {
      get { return this.chkCenterDisplayOnCursor.Checked; }
      set { this.chkCenterDisplayOnCursor.Checked = value; }

    }
    internal bool UseDialog
    {
      get { return this.radioUseDialog.Checked; }
      // Both radios are set explicitly; the resulting CheckedChanged events refresh the enabled
      // state.
      set
      {
        this.radioUseDialog.Checked = value;
        this.radioUseFixedTrigger.Checked = !value;
      }
    }
    /// <summary>
    /// Both radios fire this when switching, so it runs twice. UpDateUI reads only radioUseDialog,
    /// so repeated calls give the same result.
    /// </summary>
    private void radioUseDialog_CheckedChanged(object sender, EventArgs e)
    {
      UpDateUI();
    }
    private void UpDateUI()
    {



      if (this.radioUseDialog.Checked == true)
      {
        this.lblTrigger.Enabled = false;
        this.dssTrigger.Enabled = false;
        this.chkCenterDisplayOnCursor.Enabled = false;
      }
      else
      {
        this.lblTrigger.Enabled = true;
        this.dssTrigger.Enabled = true;
        this.chkCenterDisplayOnCursor.Enabled = true;
      }

    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoToTriggerConfigurationDialog));
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.lblTrigger = new System.Windows.Forms.Label();
      this.radioUseDialog = new System.Windows.Forms.RadioButton();
      this.radioUseFixedTrigger = new System.Windows.Forms.RadioButton();
      this.chkCenterDisplayOnCursor = new System.Windows.Forms.CheckBox();
      this.dssTrigger = new Perception.NavigatorTrees.DataSourceSelector();
      this.SuspendLayout();

      // btnOK
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Name = "btnOK";

      // btnCancel
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";

      // lblTrigger
      resources.ApplyResources(this.lblTrigger, "lblTrigger");
      this.lblTrigger.Name = "lblTrigger";

      // radioUseDialog
      resources.ApplyResources(this.radioUseDialog, "radioUseDialog");
      this.radioUseDialog.Checked = true;
      this.radioUseDialog.Name = "radioUseDialog";
      this.radioUseDialog.TabStop = true;
      this.radioUseDialog.CheckedChanged += new System.EventHandler(this.radioUseDialog_CheckedChanged);

      // radioUseFixedTrigger
      resources.ApplyResources(this.radioUseFixedTrigger, "radioUseFixedTrigger");
      this.radioUseFixedTrigger.Name = "radioUseFixedTrigger";
      this.radioUseFixedTrigger.CheckedChanged += new System.EventHandler(this.radioUseDialog_CheckedChanged);

      // chkCenterDisplayOnCursor
      resources.ApplyResources(this.chkCenterDisplayOnCursor, "chkCenterDisplayOnCursor");
      this.chkCenterDisplayOnCursor.Name = "chkCenterDisplayOnCursor";

      // dssTrigger
      resources.ApplyResources(this.dssTrigger, "dssTrigger");
      this.dssTrigger.BlockSearchResultListOnNumericalInput = true;
      this.dssTrigger.CUEBannerText = "Enter the data source (or fixed value) you want to use as X position";
      this.dssTrigger.Name = "dssTrigger";

      // GoToTriggerConfigurationDialog
      this.AcceptButton = this.btnOK;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = this.btnCancel;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.chkCenterDisplayOnCursor);
      this.Controls.Add(this.dssTrigger);
      this.Controls.Add(this.radioUseFixedTrigger);
      this.Controls.Add(this.radioUseDialog);
      this.Controls.Add(this.lblTrigger);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GoToTriggerConfigurationDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
