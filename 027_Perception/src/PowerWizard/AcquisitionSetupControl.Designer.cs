using System.ComponentModel;
using System.Windows.Forms;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
  partial class AcquisitionSetupControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcquisitionSetupControl));
      toolTip = new ToolTip(components);
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.cmbSlowSampleRate = new System.Windows.Forms.ComboBox();
      this.lblSlowSampleRateDesc = new System.Windows.Forms.Label();
      this.tllAcqSetup = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
      this.acquisitionModeSetupControl = new Perception.Controls.Aquisition_Control.Controls.AcquisitionModeSetupControl();
      this.lblFastSampleRateDesc = new System.Windows.Forms.Label();
      this.cmbFastSampleRate = new System.Windows.Forms.ComboBox();
      this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.tableLayoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // tableLayoutPanel
      // 
      resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
      this.tableLayoutPanel.Controls.Add(this.cmbSlowSampleRate, 1, 2);
      this.tableLayoutPanel.Controls.Add(this.lblSlowSampleRateDesc, 0, 2);
      this.tableLayoutPanel.Controls.Add(this.tllAcqSetup, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.acquisitionModeSetupControl, 0, 3);
      this.tableLayoutPanel.Controls.Add(this.lblFastSampleRateDesc, 0, 1);
      this.tableLayoutPanel.Controls.Add(this.cmbFastSampleRate, 1, 1);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      // 
      // cmbSlowSampleRate
      // 
      this.tableLayoutPanel.SetColumnSpan(this.cmbSlowSampleRate, 2);
      resources.ApplyResources(this.cmbSlowSampleRate, "cmbSlowSampleRate");
      this.cmbSlowSampleRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbSlowSampleRate.FormattingEnabled = true;
      this.cmbSlowSampleRate.Name = "cmbSlowSampleRate";
      // 
      // lblSlowSampleRateDesc
      // 
      resources.ApplyResources(this.lblSlowSampleRateDesc, "lblSlowSampleRateDesc");
      this.lblSlowSampleRateDesc.Name = "lblSlowSampleRateDesc";
      // 
      // tllAcqSetup
      // 
      this.tableLayoutPanel.SetColumnSpan(this.tllAcqSetup, 3);
      resources.ApplyResources(this.tllAcqSetup, "tllAcqSetup");
      this.tllAcqSetup.Name = "tllAcqSetup";
      // 
      // acquisitionModeSetupControl
      // 
      resources.ApplyResources(this.acquisitionModeSetupControl, "acquisitionModeSetupControl");
      this.tableLayoutPanel.SetColumnSpan(this.acquisitionModeSetupControl, 3);
      this.acquisitionModeSetupControl.Name = "acquisitionModeSetupControl";
      // 
      // lblFastSampleRateDesc
      // 
      resources.ApplyResources(this.lblFastSampleRateDesc, "lblFastSampleRateDesc");
      this.lblFastSampleRateDesc.Name = "lblFastSampleRateDesc";
      // 
      // cmbFastSampleRate
      // 
      this.tableLayoutPanel.SetColumnSpan(this.cmbFastSampleRate, 2);
      resources.ApplyResources(this.cmbFastSampleRate, "cmbFastSampleRate");
      this.cmbFastSampleRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbFastSampleRate.FormattingEnabled = true;
      this.cmbFastSampleRate.Name = "cmbFastSampleRate";
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      // 
      // AcquisitionSetupControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.tableLayoutPanel);
      this.Name = "AcquisitionSetupControl";
      resources.ApplyResources(this, "$this");
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    protected ToolTip toolTip;
    private TableLayoutPanel tableLayoutPanel;
    private Perception.Controls.Extended_Controls.TransparentLinedLabel tllAcqSetup;
    private Perception.Controls.Aquisition_Control.Controls.AcquisitionModeSetupControl acquisitionModeSetupControl;
    private Label lblFastSampleRateDesc;
    private ComboBox cmbFastSampleRate;
    private ErrorProvider errorProvider;
    private ComboBox cmbSlowSampleRate;
    private Label lblSlowSampleRateDesc;
  }
}
