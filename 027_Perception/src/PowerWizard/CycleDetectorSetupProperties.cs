/*
 * Lets the user pick which cycle provider a measurement point uses, through a collapsible panel
 * that holds a type combo box. SetupControl stores the measurement point, its measurement method,
 * the hardware manager and the cycle provider manager. It subscribes to property-change and
 * disposing events of the first three, then refreshes the whole UI through SetupUI. Change
 * handlers later redo only the affected parts: the combo list, its selection, the error icon, the
 * control's enabled state or the combo's lock. A committed combo choice asks the manager for a new
 * provider, assigns it to the point and deletes the old one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
 using Perception.Common.ExtensionMethods;
using Perception.Controls.Extended_Controls;
using Perception.Core.Extensions;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
public class CycleDetectorSetupProperties : UserControl
{
	/// <summary>
	/// The point being edited; its PropertyChanged and Disposing events drive most UI refreshes.
	/// </summary>
	IPWMeasurementPoint _measurementPoint;
	/// <summary>
	/// Always taken from _measurementPoint.MeasurementMethod by SetMeasurementMethod and replaced
	/// whenever the point reports a new method, so its subscriptions follow the current method.
	/// </summary>
	IPWMeasurementMethod _measurementMethod;
	IPWCycleProviderManager _cycleProviderManager;
	IPWSetup _powerWizardSetup;
	/// <summary>
	/// Only its AcquisitionState is read, and only to lock or unlock the type combo.
	/// </summary>
	IPWHardwareManager _powerWizardHardwareManager;
	/// <summary>
	/// Backing field for Collapsed; read it through the property so the button image and panel
	/// visibility stay in step.
	/// </summary>
	bool _collapsed;

	private IContainer components;
	private ToolTip toolTip;
	private Panel pnlCycleDetecorSettings;
	private ComboBox cmbType;
	private Label lblType;
	private Panel pnlDetectorSetup;
	private ErrorProvider errorProvider;
	private Panel pnlHeader;
	private Button cbCycleDetecorSettings;
	private TransparentLinedLabel tllCycleDetecorSettings;

	public CycleDetectorSetupProperties()
	{
		InitializeComponent();
		SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		SetStyle(ControlStyles.ResizeRedraw, false);

		InitUI();
		// With all nulls the combo holds only the empty entry and the error text is cleared.
		// SetConfigSetupUI sees no config setup and disables the whole control until SetupControl
		// supplies data.
		SetupUI(null, null, null);
		Disposed += OnDisposed;
		HookUIControls();
	}

	private void OnDisposed(object sender, EventArgs e)
	{
		// UI handlers are detached first so nothing reacts while the child controls are disposed.
		// Each Set...(null) then unhooks the old object, because every setter unhooks before it
		// assigns.
		UnHookUIControls();
		pnlDetectorSetup.Controls.Dispose();
		pnlDetectorSetup.Controls.Clear();
		SetCycleProviderManager(null);
		SetPowerWizardHardwareManager(null);
		SetPowerWizardSetup(null);
		SetMeasurementMethod(null);
		SetMeasurementPoint(null);
	}

	internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup)
	{
		SetMeasurementPoint(measurementPoint);
		// Must follow SetMeasurementPoint only in the sense that it reads the method from the same
		// point. The point is passed, not the method, so a null point yields a null method.
		SetMeasurementMethod(measurementPoint);
		SetPowerWizardSetup(powerWizardSetup);
		SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
		SetCycleProviderManager(powerWizardSetup?.CycleDetectorManager);
		// Passes the freshly stored fields, so every reference must be set before this call.
		SetupUI(_measurementPoint, _cycleProviderManager, _powerWizardHardwareManager);
	}

	void SetPowerWizardSetup(IPWSetup powerWizardSetup)
	{
		// No need to hook/unhook as we don't react to anything
		_powerWizardSetup = powerWizardSetup;
	}

	void SetCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
	{
		// No need to hook/unhook as we don't react to anything
		_cycleProviderManager = cycleProviderManager;
	}

	void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
	{
		// Unhooking the old reference before storing the new one prevents duplicate subscriptions
		// when the same or another manager is set again. A null reference is a no-op, because the
		// as-casts in the hook methods yield null.
		UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
		_powerWizardHardwareManager = powerWizardHardwareManager;
		HookPowerWizardHardwareManager(_powerWizardHardwareManager);
	}

	void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
	{
		UnhookMeasurementPoint(_measurementPoint);
		_measurementPoint = measurementPoint;
		HookMeasurementPoint(_measurementPoint);
	}

	void SetMeasurementMethod(IPWMeasurementPoint measurementPoint)
	{
		UnhookMeasurementMethod(_measurementMethod);
		_measurementMethod = measurementPoint?.MeasurementMethod;
		HookMeasurementMethod(_measurementMethod);
	}

	void SetupUI(IPWMeasurementPoint measurementPoint, IPWCycleProviderManager cycleProviderManager, IPWHardwareManager powerWizardHardwareManager)
	{
		// The order matters: the combo must be refilled before SetCycleProviderUI selects an entry
		// in it.
		this.InvokeOnUI(() =>
		{
			FillCycleProviderInfoComboUI(measurementPoint?.MeasurementMethod, cycleProviderManager);
			SetCycleProviderUI(measurementPoint?.CycleProvider);
			SetConfigSetupUI(measurementPoint?.MeasurementMethod?.ConfigSetup);
			SetErrorProvidersUI(measurementPoint?.CycleProvider, measurementPoint);
			SetEnabledUI(powerWizardHardwareManager);
		});
	}

	void InitUI()
	{
		this.InvokeOnUI(() =>
		{
			Collapsed = false;
			toolTip.SetToolTip(cmbType, "Select the type of cycle detect");
			toolTip.SetToolTip(cbCycleDetecorSettings, Resources.IDS_TOOLTIP_CYCLEDETECTORSETTINGS_COLLAPSE_EXPAND);
			errorProvider.SetIconAlignment(cmbType, ErrorIconAlignment.MiddleRight);
			// A negative padding draws the icon inside the combo's right edge. For example, a
			// scroll bar width of 17 gives a padding of -34 pixels.
			errorProvider.SetIconPadding(cmbType, -(2 * SystemInformation.VerticalScrollBarWidth));
		});
	}

	void FillCycleProviderInfoComboUI(IPWMeasurementMethod measurementMethod, IPWCycleProviderManager cycleProviderManager)
	{
		this.InvokeOnUI(() =>
		{
			ComboBoxHelper.DisposeAndClearItems(cmbType);
			// Added before any real provider so index 0 is the empty entry that a null cycle
			// provider selects.
			cmbType.Items.Add(new ComboBoxCycleProviderInfoFormatter(null));

			IReadOnlyList<IPWCycleProviderInfo> availableProviders = cycleProviderManager?.AvailableProviders;
			if (availableProviders != null)
			{
				foreach (IPWCycleProviderInfo providerInfo in availableProviders)
				{
					// Cycle detector and channel events are not normal input...they have special meanings and not to be used.
					if ((providerInfo is IPWCycleDetectorChannelInfo) || (providerInfo is IPWCycleEventChannelInfo))
						continue;

					// Electrical speed and torque stuff is not relevant for non electrical
					if ((providerInfo is IPWCycleDetectorConfigSetupCurrentInfo) || (providerInfo is IPWCycleDetectorConfigSetupVoltageInfo))
						if(!(measurementMethod is IPWElectricalMeasurementMethod))
							continue;

					// A reference pulse is only relevant when speed is measured digitally
					if (providerInfo is IPWCycleEventConfigSetupReferencePulseInfo)
					{
						// The mixed method is tested first. A reference pulse is kept for it only
						// while UseDigitalSpeed is true; otherwise it is kept only for a method
						// that is an IPWMechanicalMeasurementMethodDigitalSpeed.
						IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod mixedMethod = measurementMethod as IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod;
						if (mixedMethod != null)
						{
							if (!mixedMethod.UseDigitalSpeed)
								continue;
						}
						else if (!(measurementMethod is IPWMechanicalMeasurementMethodDigitalSpeed))
						{
							continue;
						}
					}

					cmbType.Items.Add(new ComboBoxCycleProviderInfoFormatter(providerInfo));
				}
			}
			
		});
	}

	void SetCycleProviderUI(IPWCycleProvider cycleProvider)
	{
		this.InvokeOnUI(() =>
		{
			SetSelectedCycleProviderComboUI(cycleProvider);
		});
	}

	void SetConfigSetupUI(IPWConfigSetup configSetup)
	{
		this.InvokeOnUI(() =>
		{
			// Disables the entire user control, not just the combo, unless the method has a config
			// setup whose info reports Valid.
			this.Enabled = (configSetup != null) && (configSetup.ConfigSetupInfo != null) && (configSetup.ConfigSetupInfo.Valid);
		});
	}

	void setupControl_SizeChanged(object sender, EventArgs e)
	{
		Control ctrl = sender as Control;
		if (ctrl == null)
		{
			return;
		}

		pnlDetectorSetup.Height = ctrl.PreferredSize.Height;
	}

	/// <summary>
	/// A null cycle provider gives a null type, which matches the first entry whose Value is null.
	/// The fall-through below is reached only when the provider's info type matches no listed
	/// entry.
	/// </summary>
	void SetSelectedCycleProviderComboUI(IPWCycleProvider cycleProvider)
	{
		Type type = cycleProvider?.Information?.GetType();
		foreach (object item in cmbType.Items)
		{
			var formatter = item as ComboBoxCycleProviderInfoFormatter;

			if (formatter != null)
			{
				// Matching is by exact runtime type of the info, not by reference, so a new info
				// instance of the same type still selects its entry.
				if (formatter?.Value?.GetType() == type)
				{
					cmbType.SelectedItem = item;
					return;
				}
			}
		}
		// If no valid type found it means it is a "none" channel...because that's all that's left.
		cmbType.SelectedItem = null;
	}

	void SetErrorProvidersUI(IPWCycleProvider cycleProvider, IPWMeasurementPoint measurementPoint)
	{
		this.InvokeOnUI(() =>
		{
			String errText = String.Empty;
			// The error shows only when the point is enabled and has no provider. A null point
			// counts as disabled, so it clears the error.
			if ((measurementPoint?.Enabled ?? false) && (cycleProvider == null))
			{
				errText = Resources.IDS_ERROR_NO_CYCLE_PROVIDER;
			}

			errorProvider.SetError(cmbType, errText);
		});
	}

	void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
	{
		this.InvokeOnUI(() =>
		{
			// Without a hardware manager the comparison is false, so the combo stays locked. Any
			// state other than Idle locks it too.
			bool enabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;
			lblType.Enabled  = enabled;
			cmbType.Enabled = enabled;
		});
	}

	private bool Collapsed
	{
		set
		{
			_collapsed = value;
			// Both lines read the property after the field is written, so they reflect the new
			// value.
			cbCycleDetecorSettings.Image = Collapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;
			pnlCycleDetecorSettings.Visible = !Collapsed;
		}
		get
		{
			return _collapsed;
		}
	}

	void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
	{
		// PropertyChanged
		INotifyPropertyChanged notifier = measurementPoint as INotifyPropertyChanged;
		if (notifier != null)
		{
			notifier.PropertyChanged += OnMeasurementPointPropertyChanged;
		}

		// Disposing
		IPWDisposing disposing = measurementPoint as IPWDisposing;
		if (disposing != null)
		{
			disposing.Disposing += OnMeasurementPointDisposing;
		}
	}

	void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
	{
		// PropertyChanged
		INotifyPropertyChanged notifier = measurementPoint as INotifyPropertyChanged;
		if (notifier != null)
		{
			notifier.PropertyChanged -= OnMeasurementPointPropertyChanged;
		}

		// Disposing
		IPWDisposing disposing = measurementPoint as IPWDisposing;
		if (disposing != null)
		{
			disposing.Disposing -= OnMeasurementPointDisposing;
		}
	}

	void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
	{
		// PropertyChanged
		INotifyPropertyChanged notifier = measurementMethod as INotifyPropertyChanged;
		if (notifier != null)
		{
			notifier.PropertyChanged += OnMeasurementMethodPropertyChanged;
		}

		// Disposing
		IPWDisposing disposing = measurementMethod as IPWDisposing;
		if (disposing != null)
		{
			disposing.Disposing += OnMeasurementMethodDisposing;
		}
	}

	void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
	{
		// PropertyChanged
		INotifyPropertyChanged notifier = measurementMethod as INotifyPropertyChanged;
		if (notifier != null)
		{
			notifier.PropertyChanged -= OnMeasurementMethodPropertyChanged;
		}

		// Disposing
		IPWDisposing disposing = measurementMethod as IPWDisposing;
		if (disposing != null)
		{
			disposing.Disposing -= OnMeasurementMethodDisposing;
		}
	}

	void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
	{
		// PropertyChanged
		INotifyPropertyChanged notifier = powerWizardHardwareManager as INotifyPropertyChanged;
		if (notifier != null)
		{
			notifier.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
		}

		// Disposing
		IPWDisposing disposing = powerWizardHardwareManager as IPWDisposing;
		if (disposing != null)
		{
			disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
		}
	}

	void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
	{
		// PropertyChanged
		INotifyPropertyChanged notifier = powerWizardHardwareManager as INotifyPropertyChanged;
		if (notifier != null)
		{
			notifier.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
		}

		// Disposing
		IPWDisposing disposing = powerWizardHardwareManager as IPWDisposing;
		if (disposing != null)
		{
			disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
		}
	}

	void HookUIControls()
	{
		cbCycleDetecorSettings.Click += cbCycleDetecorSettings_Click;
		cmbType.SelectionChangeCommitted += cmbType_SelectionChangeCommitted;
	}

	void UnHookUIControls()
	{
		cbCycleDetecorSettings.Click -= cbCycleDetecorSettings_Click;
		cmbType.SelectionChangeCommitted -= cmbType_SelectionChangeCommitted;
	}

	void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		switch (e.PropertyName)
		{
			case nameof(IPWMeasurementPoint.CycleProvider):
				{
					SetCycleProviderUI(_measurementPoint?.CycleProvider);
					SetErrorProvidersUI(_measurementPoint?.CycleProvider, _measurementPoint);
					break;
				}
			case nameof(IPWMeasurementPoint.MeasurementMethod):
				{
					// The new method must be rehooked and the list refilled, because the filter in
					// FillCycleProviderInfoComboUI depends on the method's type.
					SetMeasurementMethod(_measurementPoint);
					FillCycleProviderInfoComboUI(_measurementPoint?.MeasurementMethod, _cycleProviderManager);
					SetCycleProviderUI(_measurementPoint?.CycleProvider);
					SetConfigSetupUI(_measurementPoint?.MeasurementMethod?.ConfigSetup);
					break;
				}
			case nameof(IPWMeasurementPoint.Enabled):
				{
					SetErrorProvidersUI(_measurementPoint?.CycleProvider, _measurementPoint);
					break;
				}
		}
	}

	void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		switch (e.PropertyName)
		{
			case nameof(IPWMeasurementMethod.ConfigSetup):
				{
					SetConfigSetupUI(_measurementPoint?.MeasurementMethod?.ConfigSetup);
					break;
				}
			// UseDigitalSpeed decides whether a reference pulse entry is offered, so the list is
			// rebuilt and the current provider reselected.
			case nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed):
				{
					FillCycleProviderInfoComboUI(_measurementPoint?.MeasurementMethod, _cycleProviderManager);
					SetSelectedCycleProviderComboUI(_measurementPoint?.CycleProvider);
					break;
				}
		}
	}

	void OnMeasurementPointDisposing(object sender, EventArgs e)
	{
		// Unsubscribes from the sender only; the field keeps its reference until a setter replaces
		// it.
		UnhookMeasurementPoint(sender as IPWMeasurementPoint);
	}

	void OnMeasurementMethodDisposing(object sender, EventArgs e)
	{
		UnhookMeasurementMethod(sender as IPWMeasurementMethod);
	}

	void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		switch(e.PropertyName)
		{
			case nameof(IPWHardwareManager.AcquisitionState):
				{
					SetEnabledUI(_powerWizardHardwareManager);
					break;
				}
		}
	}

	void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
	{
		UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
	}

	/// <summary>
	/// SelectionChangeCommitted fires only for user choices, so the programmatic selection in
	/// SetSelectedCycleProviderComboUI does not recreate providers.
	/// </summary>
	private void cmbType_SelectionChangeCommitted(object sender, EventArgs e)
	{
		ComboBoxCycleProviderInfoFormatter formatter = cmbType.SelectedItem as ComboBoxCycleProviderInfoFormatter;
		if (formatter == null)
		{
			return;
		}        

		IPWMeasurementPoint measurementPoint = _measurementPoint;
		if (measurementPoint == null)
		{
			return;
		}

		IPWCycleProviderManager cycleProviderManager = _cycleProviderManager;
		if (cycleProviderManager == null)
		{
			return;
		}

		IPWCycleProvider oldCycleProvider = measurementPoint.CycleProvider;
		// The new provider is created and assigned before the old one is deleted, so the point is
		// never left holding a deleted provider. Assigning also raises the point's CycleProvider
		// change, which refreshes the selection and the error icon.
		IPWCycleProvider cycleProvider = cycleProviderManager.CreateCycleProvider(formatter.Value);
		measurementPoint.CycleProvider = cycleProvider;
		cycleProviderManager.DeleteCycleProvider(oldCycleProvider);
	}

	private void cbCycleDetecorSettings_Click(object sender, EventArgs e)
	{
		Collapsed = !Collapsed;
	}

	protected override void Dispose(bool disposing)
	{
		// The components container owns the tool tip and the error provider created in
		// InitializeComponent.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Layout and texts come from the form's resources. DropDownList keeps the user from typing, so
	/// SelectedItem is always one of the added formatter entries or null.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new Container();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(CycleDetectorSetupProperties));
		this.toolTip = new ToolTip(this.components);
		this.pnlCycleDetecorSettings = new Panel();
		this.pnlDetectorSetup = new Panel();
		this.cmbType = new ComboBox();
		this.lblType = new Label();
		this.errorProvider = new ErrorProvider(this.components);
		this.pnlHeader = new Panel();
		this.cbCycleDetecorSettings = new Button();
		this.tllCycleDetecorSettings = new TransparentLinedLabel();
		this.pnlCycleDetecorSettings.SuspendLayout();
		((ISupportInitialize)(this.errorProvider)).BeginInit();
		this.pnlHeader.SuspendLayout();
		this.SuspendLayout();
		// 
		// pnlCycleDetecorSettings
		// 
		resources.ApplyResources(this.pnlCycleDetecorSettings, "pnlCycleDetecorSettings");
		this.pnlCycleDetecorSettings.Controls.Add(this.pnlDetectorSetup);
		this.pnlCycleDetecorSettings.Controls.Add(this.cmbType);
		this.pnlCycleDetecorSettings.Controls.Add(this.lblType);
		this.pnlCycleDetecorSettings.Name = "pnlCycleDetecorSettings";
		// 
		// pnlDetectorSetup
		// 
		resources.ApplyResources(this.pnlDetectorSetup, "pnlDetectorSetup");
		this.pnlDetectorSetup.Name = "pnlDetectorSetup";
		// 
		// cmbType
		// 
		resources.ApplyResources(this.cmbType, "cmbType");
		this.cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
		this.cmbType.FormattingEnabled = true;
		this.cmbType.Name = "cmbType";
		// 
		// lblType
		// 
		resources.ApplyResources(this.lblType, "lblType");
		this.lblType.BackColor = Color.Transparent;
		this.lblType.Name = "lblType";
		// 
		// errorProvider
		// 
		this.errorProvider.ContainerControl = this;
		// 
		// pnlHeader
		// 
		this.pnlHeader.Controls.Add(this.cbCycleDetecorSettings);
		this.pnlHeader.Controls.Add(this.tllCycleDetecorSettings);
		resources.ApplyResources(this.pnlHeader, "pnlHeader");
		this.pnlHeader.Name = "pnlHeader";
		// 
		// cbCycleDetecorSettings
		// 
		resources.ApplyResources(this.cbCycleDetecorSettings, "cbCycleDetecorSettings");
		this.cbCycleDetecorSettings.Image = Resources.collapse_simple_blue_16x16;
		this.cbCycleDetecorSettings.Name = "cbCycleDetecorSettings";
		// 
		// tllCycleDetecorSettings
		// 
		resources.ApplyResources(this.tllCycleDetecorSettings, "tllCycleDetecorSettings");
		this.tllCycleDetecorSettings.LineColor = Color.LightGray;
		this.tllCycleDetecorSettings.Name = "tllCycleDetecorSettings";
		// 
		// CycleDetectorSetupProperties
		// 
		this.AutoScaleMode = AutoScaleMode.None;
		this.Controls.Add(this.pnlCycleDetecorSettings);
		this.Controls.Add(this.pnlHeader);
		resources.ApplyResources(this, "$this");
		this.Name = "CycleDetectorSetupProperties";
		this.pnlCycleDetecorSettings.ResumeLayout(false);
		this.pnlCycleDetecorSettings.PerformLayout();
		((ISupportInitialize)(this.errorProvider)).EndInit();
		this.pnlHeader.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
}
