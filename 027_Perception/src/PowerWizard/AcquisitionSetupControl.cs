/*
 * Binds an acquisition settings panel to a power wizard setup and to its hardware and
 * cycle-provider managers. SetupControl stores the three objects and then runs SetupUI, which
 * fills the fast and slow sample-rate boxes, builds the acquisition mode list and sets the
 * cycle-source error. After that, property-changed events from the hardware manager and the setup
 * refresh single parts of the UI. A committed combo box selection writes the chosen rate back to
 * the hardware manager, but only while acquisition is Idle. On disposal, every handler is detached
 * and the stored references are cleared.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.ILO.Engine.Interfaces;
using Perception.EngineCommon;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls.Aquisition_Control.Controls;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
  internal partial class AcquisitionSetupControl : UserControl
  {
    #region Fields
    /// <summary>
    /// These three references are shared state. SetAcquisitionStateUI and the selection handlers
    /// read the hardware manager field directly, not a parameter, so it must be assigned before
    /// those run.
    /// </summary>
    IPWSetup _powerWizardSetup;
    IPWHardwareManager _powerWizardHardwareManager;
    IPWCycleProviderManager _powerWizardCycleProviderManager;
    #endregion

    #region Constructors
    /// <summary>
    /// The order matters. InitUI styles controls that InitializeComponent has just created. Calling
    /// SetupUI with three nulls leaves the control disabled and shows the no-cycle-source error
    /// until SetupControl supplies real objects.
    /// </summary>
    public AcquisitionSetupControl()
    {
      InitializeComponent();
      SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      // Turns off repainting of the whole control on every resize, which the designer layout does
      // not need.
      SetStyle(ControlStyles.ResizeRedraw, false);
      InitUI();
      SetupUI(null, null, null);
      Disposed += OnDisposed;
      HookUIControls();
    }
    #endregion

    #region Control Overrides
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams parms = base.CreateParams;
        // ORs one extra extended window style into the ones the base class supplies. Every other
        // base parameter is kept as it is.
        parms.ExStyle |= 0x02000000;
        return parms;
      }
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Detaches the combo box handlers first. Passing null to each setter then unhooks this control
    /// from the old setup and hardware manager, so they no longer call into a disposed control.
    /// </summary>
    void OnDisposed(object sender, EventArgs e)
    {
      UnhookUIControls();
      SetPowerWizardCycleProviderManager(null);
      SetPowerWizardHardwareManager(null);
      SetPowerWizardSetup(null);
    }
    #endregion

    #region Private Methods
    // Setup entire user control.
    internal void SetupControl(IPWSetup powerWizardSetup)
    {
      // The managers come from the setup itself. A null setup therefore clears all three fields,
      // and the next call disables the control.
      SetPowerWizardSetup(powerWizardSetup);
      SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
      SetPowerWizardCycleProviderManager(powerWizardSetup?.CycleDetectorManager);
      // Setup all UI.
      SetupUI(_powerWizardSetup, _powerWizardHardwareManager, _powerWizardCycleProviderManager);
    }

    /// <summary>
    /// The old object is unhooked before the field is replaced. This means reassigning the same or
    /// a new setup never leaves a handler attached twice or left on a stale object.
    /// </summary>
    void SetPowerWizardSetup(IPWSetup powerWizardSetup)
    {
      UnhookPowerWizardSetup(_powerWizardSetup);
      _powerWizardSetup = powerWizardSetup;
      HookPowerWizardSetup(_powerWizardSetup);
    }

    void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
      _powerWizardHardwareManager = powerWizardHardwareManager;
      HookPowerWizardHardwareManager(_powerWizardHardwareManager);
    }

    /// <summary>
    /// Unlike the other two setters, this one only stores the value. No events from the cycle
    /// provider manager are observed.
    /// </summary>
    void SetPowerWizardCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
    {
      _powerWizardCycleProviderManager = cycleProviderManager;
    }

    // Setup UI control values based on setup file.
    void SetupUI(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager, IPWCycleProviderManager powerWizardCycleProviderManager)
    {
      // Enabled needs all three objects, but the rate boxes are filled whenever a hardware manager
      // exists. For example, with a hardware manager present and no cycle provider manager, the
      // rates are shown in a disabled control and the mode list is not built.
      this.InvokeOnUI(() =>
      {
        Enabled = powerWizardSetup != null && powerWizardHardwareManager != null && powerWizardCycleProviderManager != null;
        // Check for hardware manager and setup UI accordingly.
        if (powerWizardHardwareManager != null)
        {
          SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);

          // Each list is filled before its current rate is selected. Selecting first would find no
          // items to match.
          FillFastSampleRatesUI(powerWizardHardwareManager.AvailableAcquisitionSampleRatesFast);
          SetFastSampleRateUI(powerWizardHardwareManager.AcquisitionSampleRateFast);

          FillSlowSampleRatesUI(powerWizardHardwareManager.AvailableAcquisitionSampleRatesSlow);
          SetSlowSampleRateUI(powerWizardHardwareManager.AcquisitionSampleRateSlow);
        }
        // Check for power wizard setup and setup UI accordingly.
        if (powerWizardSetup != null && powerWizardCycleProviderManager != null)
        {
          // Four modes are offered, in this order. The three cycle-based modes receive the child
          // control's cycle-source box, so they share that single combo box.
          IAcquisitionSetup acquisitionSetup = EngineHelper.Engine.AcquisitionSetup;
          List<IAcquisitionModeSetup> availableAcquisitionModeSetups = new List<IAcquisitionModeSetup>();
          availableAcquisitionModeSetups.Add(new AcquisitionModeSetup_Continuous(acquisitionSetup));
          availableAcquisitionModeSetups.Add(new AcquisitionModeSetup_Dual_Rate_Cycle(acquisitionSetup, powerWizardSetup, acquisitionModeSetupControl.cmbCycleSource));
          availableAcquisitionModeSetups.Add(new AcquisitionModeSetup_Continuous_Circular_Cycle(acquisitionSetup, powerWizardSetup, acquisitionModeSetupControl.cmbCycleSource));
          availableAcquisitionModeSetups.Add(new AcquisitionModeSetup_MultiSweep_Cycle(acquisitionSetup, powerWizardSetup, acquisitionModeSetupControl.cmbCycleSource));
          acquisitionModeSetupControl.SetupControl(acquisitionSetup, availableAcquisitionModeSetups);
        }
        // Runs even when everything is null, so the error icon always reflects the current setup.
        SetErrorProvidersUI(powerWizardSetup);
      });
    }

    void InitUI()
    {
      this.InvokeOnUI(() =>
      {
        tllAcqSetup.ForeColor = Color.White;
        tllAcqSetup.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
        tllAcqSetup.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
        lblFastSampleRateDesc.ForeColor = Color.White;
        lblSlowSampleRateDesc.ForeColor = Color.White;
        errorProvider.SetIconAlignment(acquisitionModeSetupControl.cmbCycleSource, ErrorIconAlignment.MiddleRight);
        // A negative padding moves the icon back over the right end of the cycle-source box
        // instead of beside it. For example, with a 17-pixel scroll bar the padding is -34.
        errorProvider.SetIconPadding(acquisitionModeSetupControl.cmbCycleSource, -(2 * SystemInformation.VerticalScrollBarWidth));
        toolTip.SetToolTip(tllAcqSetup, Resources.IDS_TOOLTIP_ACQUISITION_SETUP);
        toolTip.SetToolTip(lblFastSampleRateDesc, Resources.IDS_TOOLTIP_SAMPLERATE_LIVE);
        toolTip.SetToolTip(cmbFastSampleRate, Resources.IDS_TOOLTIP_SAMPLERATE);
        toolTip.SetToolTip(lblSlowSampleRateDesc, Resources.IDS_TOOLTIP_SAMPLERATE_LIVE_SLOW);
        toolTip.SetToolTip(cmbSlowSampleRate, Resources.IDS_TOOLTIP_SAMPLERATE_SLOW);
      });
    }

    void SetErrorProvidersUI(IPWSetup powerWizardSetup)
    {
      this.InvokeOnUI(() =>
      {
        // An empty string clears any error shown before. The error text is set only when there is
        // no setup, or when the setup has no AcquisitionCycleProvider.
        string errorText = string.Empty;
        // Setup the cycle source error text.
        if (powerWizardSetup == null || powerWizardSetup.AcquisitionCycleProvider == null)
          errorText = Resources.IDS_ERROR_NO_VALID_CYCLE_SOURCE;
        // Set the error.
        errorProvider.SetError(acquisitionModeSetupControl.cmbCycleSource, errorText);
      });
    }

    void FillFastSampleRatesUI(IReadOnlyList<double> availableAcquisitionSampleRates)
    {
      this.InvokeOnUI(() =>
      {
        // The old items are removed before refilling, so a repeated call never piles up
        // duplicates. Each rate is shown with the samples-per-second unit text.
        ComboBoxHelper.DisposeAndClearItems(cmbFastSampleRate);
        if (availableAcquisitionSampleRates != null)
        {
          foreach (double availableAcquisitionSampleRate in availableAcquisitionSampleRates)
            cmbFastSampleRate.Items.Add(new ComboBoxFormatter(availableAcquisitionSampleRate, Resources.IDS_SAMPLES_PER_SEC, null));
        }
        // Both the label and the box are hidden for a null or empty list. For example, the list
        // {1000, 10000} gives two items and shows both, while an empty list gives none and hides
        // both.
        lblFastSampleRateDesc.Visible = cmbFastSampleRate.Visible = availableAcquisitionSampleRates != null && 0 < availableAcquisitionSampleRates.Count;
      });
    }

    void FillSlowSampleRatesUI(IReadOnlyList<double> availableAcquisitionSampleRates)
    {
      this.InvokeOnUI(() =>
      {
        // Mirrors the fast-rate fill, but for the slow-rate box and its label.
        ComboBoxHelper.DisposeAndClearItems(cmbSlowSampleRate);
        if (availableAcquisitionSampleRates != null)
        {
          foreach (double availableAcquisitionSampleRate in availableAcquisitionSampleRates)
            cmbSlowSampleRate.Items.Add(new ComboBoxFormatter(availableAcquisitionSampleRate, Resources.IDS_SAMPLES_PER_SEC, null));
        }
        lblSlowSampleRateDesc.Visible = cmbSlowSampleRate.Visible = availableAcquisitionSampleRates != null && 0 < availableAcquisitionSampleRates.Count;
      });
    }

    void SetFastSampleRateUI(double? value)
    {
      this.InvokeOnUI(() =>
      {
        // A null rate leaves the current selection untouched rather than clearing it.
        if (value.HasValue)
          ComboBoxHelper.SetupComboboxValue(cmbFastSampleRate, value);
      });
    }

    void SetSlowSampleRateUI(double? value)
    {
      this.InvokeOnUI(() =>
      {
        if (value.HasValue)
          ComboBoxHelper.SetupComboboxValue(cmbSlowSampleRate, value);
      });
    }

    void SetAcquisitionStateUI(PWAcquisitionState acquisitionState)
    {
      this.InvokeOnUI(() =>
      {
        // Returns early when no hardware manager is stored, for example after disposal has cleared
        // it.
        if (_powerWizardHardwareManager == null)
          return;
        bool moreAvailable = (acquisitionState == PWAcquisitionState.Idle);
        // Any state other than Idle locks both rate boxes and the mode control, so settings
        // cannot change during acquisition.
        lblFastSampleRateDesc.Enabled = cmbFastSampleRate.Enabled = lblSlowSampleRateDesc.Enabled = cmbSlowSampleRate.Enabled = acquisitionModeSetupControl.Enabled = moreAvailable;
        // An open drop-down is closed so the user cannot commit a choice from a list that has just
        // been locked.
        if (moreAvailable == false)
        {
          cmbFastSampleRate.DroppedDown = false;
          cmbSlowSampleRate.DroppedDown = false;
        }
      });
    }

    void HookPowerWizardSetup(IPWSetup powerWizardSetup)
    {
      INotifyPropertyChanged propertyChanged;
      // Only setups that implement INotifyPropertyChanged are observed. For any other setup,
      // including null, nothing is hooked, and the UI updates only through SetupControl.
      if ((propertyChanged = powerWizardSetup as INotifyPropertyChanged) != null)
        propertyChanged.PropertyChanged += OnPowerWizardSetupPropertyChanged;
    }

    void UnhookPowerWizardSetup(IPWSetup powerWizardSetup)
    {
      INotifyPropertyChanged propertyChanged;
      if ((propertyChanged = powerWizardSetup as INotifyPropertyChanged) != null)
        propertyChanged.PropertyChanged -= OnPowerWizardSetupPropertyChanged;
    }

    void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      INotifyPropertyChanged propertyChanged;
      if ((propertyChanged = powerWizardHardwareManager as INotifyPropertyChanged) != null)
        propertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
    }

    void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      INotifyPropertyChanged propertyChanged;
      if ((propertyChanged = powerWizardHardwareManager as INotifyPropertyChanged) != null)
        propertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
    }

    /// <summary>
    /// These handlers are attached once, in the constructor, and detached only in OnDisposed.
    /// </summary>
    void HookUIControls()
    {
      cmbFastSampleRate.SelectionChangeCommitted += cmbFastSampleRate_SelectionChangeCommitted;
      cmbSlowSampleRate.SelectionChangeCommitted += cmbSlowSampleRate_SelectionChangeCommitted;
    }

    void UnhookUIControls()
    {
      cmbFastSampleRate.SelectionChangeCommitted -= cmbFastSampleRate_SelectionChangeCommitted;
      cmbSlowSampleRate.SelectionChangeCommitted -= cmbSlowSampleRate_SelectionChangeCommitted;
    }

    void OnPowerWizardSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // Only a change of the cycle provider is handled. Every other property name is ignored. If
        // sender is not an IPWSetup, null is passed, and the no-cycle-source error appears.
        case nameof(IPWSetup.AcquisitionCycleProvider):
          SetErrorProvidersUI(sender as IPWSetup);
          break;
      }
    }

    #region Power Wizard Hardware Manager Events

    /// <summary>
    /// Values are read from sender rather than from the stored field, so each update reflects the
    /// object that raised the event.
    /// </summary>
    void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWHardwareManager.AcquisitionState):
          if (sender is IPWHardwareManager powerWizardHardwareManager)
            SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
          break;

        case nameof(IPWHardwareManager.AcquisitionSampleRateFast):
          if (sender is IPWHardwareManager powerWizardHardwareManager2)
            SetFastSampleRateUI(powerWizardHardwareManager2.AcquisitionSampleRateFast);
          break;

        case nameof(IPWHardwareManager.AvailableAcquisitionSampleRatesFast):
          if (sender is IPWHardwareManager powerWizardHardwareManager3)
          {
            // Refilling the list discards the old selection, so the manager's current rate is
            // applied again straight after.
            FillFastSampleRatesUI(powerWizardHardwareManager3.AvailableAcquisitionSampleRatesFast);
            SetFastSampleRateUI(powerWizardHardwareManager3.AcquisitionSampleRateFast);
          }
          break;

        case nameof(IPWHardwareManager.AcquisitionSampleRateSlow):
          if (sender is IPWHardwareManager powerWizardHardwareManager4)
            SetSlowSampleRateUI(powerWizardHardwareManager4.AcquisitionSampleRateSlow);
          break;

        case nameof(IPWHardwareManager.AvailableAcquisitionSampleRatesSlow):
          if (sender is IPWHardwareManager powerWizardHardwareManager5)
          {
            // Same as the fast case: the slow list is refilled and then its current rate is
            // selected again.
            FillSlowSampleRatesUI(powerWizardHardwareManager5.AvailableAcquisitionSampleRatesSlow);
            SetSlowSampleRateUI(powerWizardHardwareManager5.AcquisitionSampleRateSlow);
          }
          break;
      }
    }
    #endregion

    void cmbFastSampleRate_SelectionChangeCommitted(object sender, EventArgs e)
    {
      IPWHardwareManager powerWizardHardwareManager;
      // The field is copied into a local so that all three checks and the write use the same
      // object.
      if ((powerWizardHardwareManager = _powerWizardHardwareManager) == null)
        return;
      ComboBoxFormatter value;
      if ((value = cmbFastSampleRate.SelectedItem as ComboBoxFormatter) == null)
        return;
      // This repeats the lock that SetAcquisitionStateUI puts on the UI. A selection committed
      // outside Idle is dropped, and the manager's rate stays unchanged.
      if (powerWizardHardwareManager.AcquisitionState != PWAcquisitionState.Idle)
        return;
      powerWizardHardwareManager.AcquisitionSampleRateFast = value.Value;
    }

    /// <summary>
    /// Same guards as the fast handler, but this one writes AcquisitionSampleRateSlow.
    /// </summary>
    void cmbSlowSampleRate_SelectionChangeCommitted(object sender, EventArgs e)
    {
      IPWHardwareManager powerWizardHardwareManager;
      if ((powerWizardHardwareManager = _powerWizardHardwareManager) == null)
        return;
      ComboBoxFormatter value;
      if ((value = cmbSlowSampleRate.SelectedItem as ComboBoxFormatter) == null)
        return;
      if (powerWizardHardwareManager.AcquisitionState != PWAcquisitionState.Idle)
        return;
      powerWizardHardwareManager.AcquisitionSampleRateSlow = value.Value;
    }
    #endregion
  }
}
