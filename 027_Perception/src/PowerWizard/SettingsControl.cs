/*
 * Shows a titled panel with two buttons, each opening a modal settings dialog built from the
 * current setup. The constructor calls SetupUI with null, so the whole control starts disabled. It
 * becomes enabled only when SetupControl passes a non-null setup. Disposal clears the stored setup
 * and detaches the button handlers.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.Core.Diagnostics;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.UserVariables;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
  internal class SettingsControl : UserControl
  {
    #region Construction

    public SettingsControl()
    {
      InitializeComponent();

      // This turns on double buffering which prevents flickering while painting
      this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      // Resize redraw causes the control to flicker during resizing, so it is set to false
      this.SetStyle(ControlStyles.ResizeRedraw, false);

      InitUI();
      // Passing null here disables the panel until SetupControl supplies a setup.
      SetupUI(null);

      Disposed += new EventHandler(ModeControl_Disposed);
      HookUIControls();
    }

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x02000000;  
        return cp;
      }
    }

    private void ModeControl_Disposed(object sender, EventArgs e)
    {
      UnHookUIControls();

      // The stored setup is dropped so that the disposed panel no longer refers to it.
      SetPowerWizardSetup(null);
    }

    internal void SetupControl(IPWSetup powerWizardSetup)
    {
      SetPowerWizardSetup(powerWizardSetup);
      
      // The just-stored field is passed, so the panel's enabled state and the dialogs use the same
      // setup.
      SetupUI(_powerWizardSetup);
    }

    private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
    {
      _powerWizardSetup = powerWizardSetup;
    }

    #endregion


    #region User Interface


    private void SetupUI(IPWSetup powerWizardSetup)
    {
      // check if on UI thread
      this.InvokeOnUI(() =>
      {
        // A null setup disables the control and every child button with it.
        this.Enabled = (powerWizardSetup != null);
        SetButtonsStateUI();
      });
    }

    private void InitUI()
    {
      // check if on UI thread
      this.InvokeOnUI(() =>
      {
        tllSettings.ForeColor = Color.White;
        tllSettings.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
        tllSettings.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

        toolTip.SetToolTip(btnDefaultSettings, Resources.IDS_TOOLTIP_GENERIC_SETTINGS);
        toolTip.SetToolTip(btnAnalysisSettings, Resources.IDS_TOOLTIP_OPTIONAL_ANALYSIS_SETTINGS);
       });
    }

    /// <summary>
    /// Both buttons are made visible without any condition. The enabled state is what depends on
    /// the setup.
    /// </summary>
    private void SetButtonsStateUI()
    {
      this.InvokeOnUI(() =>
      {
        btnDefaultSettings.Visible = true;
        btnAnalysisSettings.Visible = true;
     });
    }



    #endregion

    #region Event Handling

    private void HookUIControls()
    {
      btnDefaultSettings.Click += new EventHandler(btnDefaultSettings_Click);
      btnAnalysisSettings.Click += new EventHandler(btnAnalysisSettings_Click);
    }

    private void UnHookUIControls()
    {
      btnDefaultSettings.Click -= new EventHandler(btnDefaultSettings_Click);
      btnAnalysisSettings.Click -= new EventHandler(btnAnalysisSettings_Click);
    }

    private void btnDefaultSettings_Click(object sender, EventArgs e)
    {
      // The dialog is disposed by the using block as soon as it closes. No owner window is passed
      // here, unlike the analysis dialog.
      using (GenericSettingsForm form = new GenericSettingsForm(_powerWizardSetup))
      {
        form.ShowDialog();
      }
    }

    private void btnAnalysisSettings_Click(object sender, EventArgs e)
    {
      // The null-conditional operators pass null for both the hardware manager and the diagram
      // when no setup is stored.
      using (OptionalAnalysisSettingsForm form = new OptionalAnalysisSettingsForm(_powerWizardSetup?.PowerWizardHardwareManager, _powerWizardSetup?.Diagram))
      {
        form.ShowDialog(this);
      }
    }


    #endregion





    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsControl));
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.tlpControls = new System.Windows.Forms.TableLayoutPanel();
      this.btnAnalysisSettings = new Perception.Controls.Extended_Controls.ImagedButton();
      this.btnDefaultSettings = new Perception.Controls.Extended_Controls.ImagedButton();
      this.tllSettings = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
      this.tableLayoutPanel.SuspendLayout();
      this.tlpControls.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel
      // 
      resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
      this.tableLayoutPanel.Controls.Add(this.tlpControls, 0, 1);
      this.tableLayoutPanel.Controls.Add(this.tllSettings, 0, 0);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      // 
      // tlpControls
      // 
      resources.ApplyResources(this.tlpControls, "tlpControls");
      this.tableLayoutPanel.SetColumnSpan(this.tlpControls, 2);
      this.tlpControls.Controls.Add(this.btnAnalysisSettings, 1, 1);
      this.tlpControls.Controls.Add(this.btnDefaultSettings, 0, 1);
      this.tlpControls.Name = "tlpControls";
      // 
      // btnAnalysisSettings
      // 
      resources.ApplyResources(this.btnAnalysisSettings, "btnAnalysisSettings");
      this.btnAnalysisSettings.ImagePadding = new System.Windows.Forms.Padding(0, 0, 50, 0);
      this.btnAnalysisSettings.Name = "btnAnalysisSettings";
      this.btnAnalysisSettings.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.button_icon_calccha;
      // 
      // btnDefaultSettings
      // 
      resources.ApplyResources(this.btnDefaultSettings, "btnDefaultSettings");
      this.btnDefaultSettings.ImagePadding = new System.Windows.Forms.Padding(0, 0, 50, 0);
      this.btnDefaultSettings.Name = "btnDefaultSettings";
      this.btnDefaultSettings.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.button_icon_setup;
      // 
      // tllSettings
      // 
      this.tableLayoutPanel.SetColumnSpan(this.tllSettings, 3);
      resources.ApplyResources(this.tllSettings, "tllSettings");
      this.tllSettings.Name = "tllSettings";
      // 
      // SettingsControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.tableLayoutPanel);
      this.Name = "SettingsControl";
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.tlpControls.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region Data Members

    private System.ComponentModel.IContainer components;

    private ToolTip toolTip;

    #endregion

    #region Autogenerated Variables

    private TableLayoutPanel tableLayoutPanel;

    private ImagedButton btnDefaultSettings;

    private ImagedButton btnAnalysisSettings;

    private TransparentLinedLabel tllSettings;

    private TableLayoutPanel tlpControls;

    #endregion

    #region Member Variables

    /// <summary>
    /// Set by SetupControl and cleared on disposal. Both click handlers read it when they open a
    /// dialog.
    /// </summary>
    IPWSetup _powerWizardSetup = null;

    #endregion

  }
}
