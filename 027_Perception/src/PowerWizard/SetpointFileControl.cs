/*
 * Shows whether the shared setpoint manager is enabled, lets the user switch it on or off, and
 * shows the setpoint file path. The constructor binds to the single setpoint manager instance and
 * listens to its PropertyChanged event. SetupControl later supplies a setup, and that setup's
 * hardware manager is swapped in and hooked the same way. Changes to Enabled or SetpointsFile on
 * the setpoint manager, and to AcquisitionState on the hardware manager, reach the UI helpers, and
 * each helper wraps its work in InvokeOnUI. On disposal the hooks are removed and the shared
 * manager is switched off.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.Core.Diagnostics;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
  internal class SetpointFileControl : UserControl
  {
    /// <summary>
    /// Setup handed over by SetupControl; the hardware manager is read from it.
    /// </summary>
    private IPWSetup _powerWizardSetup = null;
    /// <summary>
    /// Hardware manager whose AcquisitionState changes are listened to. It is replaced only through
    /// SetPowerWizardHardwareManager, so each subscription is paired with an unsubscription.
    /// </summary>
    private IPWHardwareManager _powerWizardHardwareManager = null;
    /// <summary>
    /// Taken from the singleton in the constructor and cleared to null in OnDisposed.
    /// </summary>
    private IPWSetpointManager _setpointManager = null;

    /// <summary>
    /// The panel follows the one setpoint manager of the program.
    /// </summary>
    public SetpointFileControl()
    {
      // Controls must exist before InitUI styles them and before HookUIControls attaches click
      // handlers.
      InitializeComponent();
      InitUI();
      _setpointManager = Data.SetpointManager.Instance;
      HookSetpointManager(_setpointManager);
      HookUIControls();
      // Cleanup runs from the Disposed event rather than from the Dispose override.
      Disposed += OnDisposed;
    }

    /// <summary>
    /// Adds one extended window style bit to whatever the base class returns, so all base styles
    /// are kept.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x02000000;  
        return cp;
      }
    }

    private void OnDisposed(object sender, EventArgs e)
    {
      // Handlers are removed by delegate equality (same target and method), so the new
      // EventHandler instances match the ones added in HookUIControls.
      UnhookUIControls();

      // Passing null unhooks the current hardware manager. Hooking null afterwards does nothing,
      // because the `as` cast yields null.
      SetPowerWizardHardwareManager(null);

      UnhookSetpointManager(_setpointManager);
      if (_setpointManager != null)
      {
        // Disposing this panel turns the shared setpoint manager off for the whole program, not
        // just for this panel.
        _setpointManager.Enabled = false;
      }
      _setpointManager = null;
    }

    /// <summary>
    /// Order matters: the setup is stored first, then the hardware manager is taken from it, then
    /// the UI is read from that manager. A null setup gives a null manager, which reads as
    /// Idle.
    /// </summary>
    internal void SetupControl(IPWSetup powerWizardSetup)
    {
      SetPowerWizardSetup(powerWizardSetup);
      SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

      SetupUI(_powerWizardHardwareManager);
    }

    internal bool SetpointManagerEnabled
    {
      get
      {
        // The getter reads the manager directly, so it depends on _setpointManager being set,
        // which holds from construction until disposal.
        return _setpointManager.Enabled;
      }

      set
      {
        // A repeated value returns early, which skips the manager write and the UI refresh.
        if (_setpointManager.Enabled == value)
        {
          return;
        }

        _setpointManager.Enabled = value;
        // The UI is refreshed here directly, whether or not the manager also raises a change
        // notification for Enabled.
        SetSetpointManagerEnabledInternal(value);
      }
    }

    private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
    {
      _powerWizardSetup = powerWizardSetup;
    }

    private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      // The old manager is unhooked before the new one is stored, so the control never listens to
      // two managers at once. Passing the same manager again leaves exactly one subscription.
      UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
      _powerWizardHardwareManager = powerWizardHardwareManager;
      HookPowerWizardHardwareManager(_powerWizardHardwareManager);
    }

    private void SetupUI(IPWHardwareManager powerWizardHardwareManager)
    {
      // check if on UI thread
      this.InvokeOnUI(() =>
      {
        // The state is read once and then shared by both UI calls, so they see the same value.
        var acquisitionState = GetAcquisitionState(powerWizardHardwareManager);
        SetAcquisitionStateUI(acquisitionState);
        SetSetpointFileEnabledUI(_setpointManager.Enabled, acquisitionState);
        // A disabled manager shows the raw file name, even if it is empty. Only an enabled manager
        // with no file shows the not-present text (see SetFileNameUI).
        SetFileNameUI(_setpointManager.Enabled, _setpointManager?.SetpointsFile);
      });
    }

    private void InitUI()
    {
      // check if on UI thread
      this.InvokeOnUI(() =>
      {
        tllSetpointManager.ForeColor = Color.White;
        tllSetpointManager.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
        tllSetpointManager.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

        lblEnable.ForeColor = Color.White;
        lblExplanation.ForeColor = Color.White;
        toolTip.SetToolTip(tllSetpointManager, Resources.IDS_TOOLTIP_SETPOINTMANAGER);
        toolTip.SetToolTip(pbSetpointFile_Enabled, Resources.IDS_TOOLTIP_SETPOINTMANAGER_ENABLED);
        toolTip.SetToolTip(tbCSVFileLocation, Resources.IDS_TOOLTIP_SETPOINTMANAGER_LOCATION);
        toolTip.SetToolTip(btnOpenLocation, Resources.IDS_TOOLTIP_SETPOINTMANAGER_LOCATION_OPEN);

        // The info icon is scaled to 16x16 pixels. Its tooltip is built from a resource template
        // filled with a newline and the basic and advanced transducer names.
        pbSetpointStorage.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
        string strToolTip = string.Format(Resources.IDS_TOOLTIP_SETPOINT_INFO, Environment.NewLine, Resources.IDS_TRANSDUCER_BASIC, Resources.IDS_TRANSDUCER_ADVANCED);
        toolTip.SetToolTip(pbSetpointStorage, strToolTip);
      });
    }

    private void SetAcquisitionStateUI(PWAcquisitionState acquisitionState)
    {
      // check if on UI thread
      this.InvokeOnUI(() =>
      {
        switch (acquisitionState)
        {
          case PWAcquisitionState.Idle:
          case PWAcquisitionState.Paused:
          default:
            break;
        }
      });
    }

    private void SetSetpointFileEnabledUI(bool fileEnabled, PWAcquisitionState acquisitionState)
    {
      // check if on UI thread
      this.InvokeOnUI(() =>
      {
        // The panel holding the path box and open button follows the file-enabled flag.
        pnlSetpointAveraging.Enabled = fileEnabled;
        if (fileEnabled)
        {
          // Four images are possible: on or off, each in a normal or disabled look chosen by the
          // picture box's own Enabled. For example, fileEnabled true with the picture box disabled
          // gives switch_toggle_on_disabled.
          pbSetpointFile_Enabled.Image = pbSetpointFile_Enabled.Enabled ? Resources.switch_toggle_on : Resources.switch_toggle_on_disabled;
        }
        else
        {
          pbSetpointFile_Enabled.Image = pbSetpointFile_Enabled.Enabled ? Resources.switch_toggle_off : Resources.switch_toggle_off_disabled;
        }
      });
    }

    private void SetFileNameUI(bool fileEnabled, string fileName)
    {
      // check if on UI thread
      this.InvokeOnUI(() =>
      {
        // For example, enabled with a null file name shows the not-present text and disables the
        // button. Disabled with a null file name clears the box but leaves the button enabled.
        if (fileEnabled && string.IsNullOrEmpty(fileName))
        {
          tbCSVFileLocation.Text = Resources.IDS_SETPOINT_DATAFILE_NOTPRESENT;
          btnOpenLocation.Enabled = false;
        }
        else
        {
          tbCSVFileLocation.Text = fileName;
          btnOpenLocation.Enabled = true;
        }

        // The caret is moved to the end so that the file name at the end of a long path stays
        // visible in the read-only box.
        if (!string.IsNullOrEmpty(tbCSVFileLocation.Text) && tbCSVFileLocation.Text.Length > 0)
        {
          tbCSVFileLocation.SelectionStart = tbCSVFileLocation.Text.Length;
          tbCSVFileLocation.ScrollToCaret();
        }
      });
    }

    /// <summary>
    /// The null check lives in one place and is used by SetupUI, the Enabled path and the hardware
    /// event handler.
    /// </summary>
    private PWAcquisitionState GetAcquisitionState(IPWHardwareManager powerWizardHardwareManager)
    {
      if (powerWizardHardwareManager != null)
      {
        return powerWizardHardwareManager.AcquisitionState;
      }
      // A missing hardware manager reads as Idle.
      return PWAcquisitionState.Idle;
    }

    private void OpenFolder(string folderPath)
    {
      ProcessStartInfo startInfo = new ProcessStartInfo
      {
        Arguments = "\"" + folderPath + "\"",
        FileName = "explorer.exe"
      };

      Process.Start(startInfo);
    }

    private void SetSetpointManagerEnabledInternal(bool enabled)
    {
      // The acquisition state is read fresh from the current hardware manager, which may be null.
      SetSetpointFileEnabledUI(enabled, GetAcquisitionState(_powerWizardHardwareManager));
      SetFileNameUI(enabled, _setpointManager?.SetpointsFile);
    }

    private void HookSetpointManager(IPWSetpointManager setpointManager)
    {
      // Only managers that implement INotifyPropertyChanged are subscribed. Any other manager
      // gives no live updates.
      INotifyPropertyChanged npc = setpointManager as INotifyPropertyChanged;
      if (npc != null)
      {
        npc.PropertyChanged += OnSetpointManagerPropertyChanged;
      }
    }

    private void UnhookSetpointManager(IPWSetpointManager setpointManager)
    {
      INotifyPropertyChanged npc = setpointManager as INotifyPropertyChanged;
      if (npc != null)
      {
        npc.PropertyChanged -= OnSetpointManagerPropertyChanged;
      }
    }

    private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      INotifyPropertyChanged npc = powerWizardHardwareManager as INotifyPropertyChanged;
      if (npc != null)
      {
        npc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
      }
    }

    private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      INotifyPropertyChanged npc = powerWizardHardwareManager as INotifyPropertyChanged;
      if (npc != null)
      {
        npc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
      }
    }

    private void HookUIControls()
    {
      pbSetpointFile_Enabled.Click += new EventHandler(pbSetpointFile_Enabled_Click);
      btnOpenLocation.Click += new EventHandler(btnOpenLocation_Click);
    }

    private void UnhookUIControls()
    {
      pbSetpointFile_Enabled.Click -= new EventHandler(pbSetpointFile_Enabled_Click);
      btnOpenLocation.Click -= new EventHandler(btnOpenLocation_Click);
    }

    private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Other property names are ignored. A null or empty name, which some publishers use for "all
      // properties", does not match either.
      if (e.PropertyName == nameof(IPWHardwareManager.AcquisitionState))
      {
        PWAcquisitionState acquisitionState = GetAcquisitionState(_powerWizardHardwareManager);

        SetAcquisitionStateUI(acquisitionState);
        if (_setpointManager != null)
        {
          SetSetpointFileEnabledUI(_setpointManager.Enabled, acquisitionState);
        }
        else
        {
          // Without a setpoint manager the switch is drawn as off.
          SetSetpointFileEnabledUI(false, acquisitionState);
        }
      }
    }

    private void OnSetpointManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Property names that match neither case are ignored.
      switch (e.PropertyName)
      {
        case nameof(IPWSetpointManager.Enabled):
          {
            SetSetpointManagerEnabledInternal(_setpointManager.Enabled);
            break;
          }

        case nameof(IPWSetpointManager.SetpointsFile):
          {
            SetFileNameUI(_setpointManager.Enabled, _setpointManager?.SetpointsFile);
            break;
          }
      }
    }

    private void pbSetpointFile_Enabled_Click(object sender, EventArgs e)
    {
      SetpointManagerEnabled = !SetpointManagerEnabled;
    }

    private void btnOpenLocation_Click(object sender, EventArgs e)
    {
      // The early return uses the manager's file, but the folder is then taken from the text box.
      // Both hold the same path whenever a file is set.
      if (string.IsNullOrEmpty(_setpointManager?.SetpointsFile))
      {
        return;
      }

      string filePath = string.Empty;
      try
      {
        // Any exception while taking the directory part is logged, and the click ends there. For
        // example, C:\Data\run1.csv gives C:\Data.
        filePath = Path.GetDirectoryName(tbCSVFileLocation.Text);
      }
      catch (Exception ex)
      {
        DiagnosticsLogger.ReportException(ex);
        return;
      }

      // A missing folder is reported in a message box instead of starting Explorer.
      bool exists = Directory.Exists(filePath);
      if (!exists)
      {
        string message = string.Format(Resources.IDS_CSVFILE_DIRECTORY_ERROR, filePath, Environment.NewLine);
        string appName = Application.ProductName;
        PerceptionMessageBox.Show(this, message, appName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        return;
      }

      OpenFolder(filePath);
      return;
    }

    protected override void Dispose(bool disposing)
    {
      // The tool tip belongs to components, so disposing the container also frees it.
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetpointFileControl));
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.pnlSetpointAveraging = new System.Windows.Forms.Panel();
        this.btnOpenLocation = new System.Windows.Forms.Button();
        this.tbCSVFileLocation = new System.Windows.Forms.TextBox();
        this.lblExplanation = new System.Windows.Forms.Label();
        this.panel1 = new System.Windows.Forms.Panel();
        this.pbSetpointStorage = new System.Windows.Forms.PictureBox();
        this.tllSetpointManager = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
        this.lblEnable = new System.Windows.Forms.Label();
        this.pbSetpointFile_Enabled = new System.Windows.Forms.PictureBox();
        this.tableLayoutPanel.SuspendLayout();
        this.pnlSetpointAveraging.SuspendLayout();
        this.panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbSetpointStorage)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbSetpointFile_Enabled)).BeginInit();
        this.SuspendLayout();
        // 
        // tableLayoutPanel
        // 
        resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
        this.tableLayoutPanel.Controls.Add(this.pnlSetpointAveraging, 0, 2);
        this.tableLayoutPanel.Controls.Add(this.panel1, 0, 0);
        this.tableLayoutPanel.Controls.Add(this.lblEnable, 0, 1);
        this.tableLayoutPanel.Controls.Add(this.pbSetpointFile_Enabled, 1, 1);
        this.tableLayoutPanel.Name = "tableLayoutPanel";
        // 
        // pnlSetpointAveraging
        // 
        resources.ApplyResources(this.pnlSetpointAveraging, "pnlSetpointAveraging");
        this.tableLayoutPanel.SetColumnSpan(this.pnlSetpointAveraging, 2);
        this.pnlSetpointAveraging.Controls.Add(this.btnOpenLocation);
        this.pnlSetpointAveraging.Controls.Add(this.tbCSVFileLocation);
        this.pnlSetpointAveraging.Controls.Add(this.lblExplanation);
        this.pnlSetpointAveraging.Name = "pnlSetpointAveraging";
        // 
        // btnOpenLocation
        // 
        resources.ApplyResources(this.btnOpenLocation, "btnOpenLocation");
        this.btnOpenLocation.Name = "btnOpenLocation";
        // 
        // tbCSVFileLocation
        // 
        resources.ApplyResources(this.tbCSVFileLocation, "tbCSVFileLocation");
        this.tbCSVFileLocation.Name = "tbCSVFileLocation";
        this.tbCSVFileLocation.ReadOnly = true;
        // 
        // lblExplanation
        // 
        resources.ApplyResources(this.lblExplanation, "lblExplanation");
        this.lblExplanation.Name = "lblExplanation";
        // 
        // panel1
        // 
        resources.ApplyResources(this.panel1, "panel1");
        this.tableLayoutPanel.SetColumnSpan(this.panel1, 2);
        this.panel1.Controls.Add(this.pbSetpointStorage);
        this.panel1.Controls.Add(this.tllSetpointManager);
        this.panel1.Name = "panel1";
        // 
        // pbSetpointStorage
        // 
        resources.ApplyResources(this.pbSetpointStorage, "pbSetpointStorage");
        this.pbSetpointStorage.Name = "pbSetpointStorage";
        this.pbSetpointStorage.TabStop = false;
        // 
        // tllSetpointManager
        // 
        resources.ApplyResources(this.tllSetpointManager, "tllSetpointManager");
        this.tllSetpointManager.Name = "tllSetpointManager";
        // 
        // lblEnable
        // 
        resources.ApplyResources(this.lblEnable, "lblEnable");
        this.lblEnable.Name = "lblEnable";
        // 
        // pbSetpointFile_Enabled
        // 
        this.pbSetpointFile_Enabled.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.pbSetpointFile_Enabled, "pbSetpointFile_Enabled");
        this.pbSetpointFile_Enabled.Image = global::Perception.PowerWizard.Properties.Resources.switch_toggle_off;
        this.pbSetpointFile_Enabled.Name = "pbSetpointFile_Enabled";
        this.pbSetpointFile_Enabled.TabStop = false;
        // 
        // SetpointFileControl
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.Controls.Add(this.tableLayoutPanel);
        this.Name = "SetpointFileControl";
        resources.ApplyResources(this, "$this");
        this.tableLayoutPanel.ResumeLayout(false);
        this.tableLayoutPanel.PerformLayout();
        this.pnlSetpointAveraging.ResumeLayout(false);
        this.pnlSetpointAveraging.PerformLayout();
        this.panel1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.pbSetpointStorage)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbSetpointFile_Enabled)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    #region Data Members

    /// <summary>
    /// Container that owns non-control components created in InitializeComponent, such as the tool
    /// tip.
    /// </summary>
    private System.ComponentModel.IContainer components;

    protected ToolTip toolTip;

    #endregion

    #region Autogenerated Variables

    private TableLayoutPanel tableLayoutPanel;
    
    private Panel pnlSetpointAveraging;
    
    private Button btnOpenLocation;        
    
    private TextBox tbCSVFileLocation;

    private Label lblExplanation;

    private TransparentLinedLabel tllSetpointManager;

    private Label lblEnable;

    private PictureBox pbSetpointFile_Enabled;
    
    private Panel panel1;

    private PictureBox pbSetpointStorage;

    #endregion

  }
}
