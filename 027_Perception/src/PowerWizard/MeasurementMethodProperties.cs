using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Perception.Common.ExtensionMethods;

using Perception.PowerWizard.Interfaces;
using Perception.UserVariables;

namespace Perception.PowerWizard
{
	/// <summary>
	/// MeasurementMethodProperties is a UserControl for selecting a measurement method and its specific properties
	/// </summary>
	public partial class MeasurementMethodProperties : UserControl
	{
		# region Private members

		/// <summary>
		/// Measurement point
		/// </summary>
		private IPWMeasurementPoint _measurementPoint = null;
		/// <summary>
		/// Power wizard setup
		/// </summary>
		private IPWSetup _powerWizardSetup = null;
		/// <summary>
		/// Power wizard hardware manager
		/// </summary>
		private IPWHardwareManager _powerWizardHardwareManager = null;
		/// <summary>
		/// Measurement method
		/// </summary>
		private IPWMeasurementMethod _measurementMethod = null;
		/// <summary>
		/// Change event
		/// </summary>
		private IPWChangeEvent _changeEvent = null;
		# endregion

		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		public MeasurementMethodProperties()
		{
			InitializeComponent();

			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, false);

			InitUI();
			// Starts from the empty state: phase count and digital/analog hidden, all inputs
			// disabled, and the method list unfilled.
			SetupUI(null, null, null, null);
			Disposed += OnDisposed;
			// UI handlers are hooked after the initial SetupUI.
			HookUIControls();
		}

		private void OnDisposed(object sender, EventArgs e)
		{
			// UI handlers are detached first. Setting each source to null then detaches the
			// handlers from the external objects, so they no longer reference this control.
			UnHookUIControls();

			SetPowerWizardHardwareManager(null);
			SetPowerWizardSetup(null);
			SetMeasurementMethod(null);
			SetMeasurementPoint(null);
			SetChangeEvent(null);
		}
		#endregion

		#region Public methods


		/// <summary>
		/// SetupControl sets the details for a measurement point
		/// </summary>
		/// <param name="measurementPoint">Measurement point</param>
		/// <param name="powerWizardSetup">Power Wizard setup</param>
		internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup)
		{
			SetMeasurementPoint(measurementPoint);
			// This reads measurementPoint.MeasurementMethod, so a null point also clears the
			// method.
			SetMeasurementMethod(measurementPoint);
			SetPowerWizardSetup(powerWizardSetup);
			// A null setup gives a null hardware manager, which keeps the controls disabled.
			SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

			SetupUI(
				_measurementPoint, 
				_measurementMethod, 
				_powerWizardSetup,
				_powerWizardHardwareManager);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Sets the power wizard setup
		/// </summary>
		/// <param name="powerWizardSetup">Power wizard setup</param>
		private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
		{
			_powerWizardSetup = powerWizardSetup;
		}

		/// <summary>
		/// Sets the power wizard hardware manager
		/// </summary>
		/// <param name="powerWizardHardwareManager">Power wizard hardware manager</param>
		private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			// The old instance is unhooked before replacing it, so handlers are never added twice.
			// A null value is ignored by both hook and unhook.
			UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

			_powerWizardHardwareManager = powerWizardHardwareManager;

			HookPowerWizardHardwareManager(_powerWizardHardwareManager);
		}

		/// <summary>
		/// Sets the measurement point
		/// </summary>
		/// <param name="measurementPoint">Measurement point</param>
		private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
		{
			UnhookMeasurementPoint(_measurementPoint);

			_measurementPoint = measurementPoint;

			HookMeasurementPoint(_measurementPoint);
		}

		/// <summary>
		/// Sets the measurement method
		/// </summary>
		/// <param name="measurementPoint">Measurement point</param>
		private void SetMeasurementMethod(IPWMeasurementPoint measurementPoint)
		{
			UnhookMeasurementMethod(_measurementMethod);

			_measurementMethod = measurementPoint?.MeasurementMethod;

			HookMeasurementMethod(_measurementMethod);
		}

		/// <summary>
		/// SetChangeEvent sets the change event object 
		/// </summary>
		/// <param name="changeEvent">Change event</param>
		private void SetChangeEvent(IPWChangeEvent changeEvent)
		{
			UnhookChangeEvent(_changeEvent);

			_changeEvent = changeEvent;

			HookChangeEvent(_changeEvent);
		}

		/// <summary>
		/// SetupUI sets up UI items directly from the underlying data source
		/// </summary>
		/// <param name="measurementPoint">Measurement point</param>
		/// <param name="measurementMethod">Measurement method</param>
		/// <param name="powerWizardSetup">Power Wizard setup</param>
		/// <param name="powerWizardHardwareManager">Power Wizard hardware manager</param>
		private void SetupUI(
			IPWMeasurementPoint measurementPoint,
			IPWMeasurementMethod measurementMethod,
			IPWSetup powerWizardSetup,
			IPWHardwareManager powerWizardHardwareManager)
		{
			this.InvokeOnUI(() =>
			{
				// The method list is filled before anything searches it for the selected item.
				FillMeasurementMethodInfosUI(powerWizardSetup);
				SetMeasurementMethodUI(measurementMethod);
				// This runs after SetMeasurementMethodUI so the acquisition and enabled rules
				// override cmbConfig.Enabled set there.
				SetEnabledUI(measurementPoint, powerWizardHardwareManager);
				SetErrorProvidersUI(measurementMethod?.ConfigSetup?.ConfigSetupInfo, measurementPoint);
			});
		}

		/// <summary>
		/// Initializes various UI items like tooltips
		/// </summary>
		private void InitUI()
		{
			this.InvokeOnUI(() =>
			{
				errorProvider.SetIconAlignment(cmbConfig, ErrorIconAlignment.MiddleRight);
				// A negative padding pulls the MiddleRight icon back over the combo's right edge.
				// For example, a scroll bar width of 17 moves it 34 pixels left.
				errorProvider.SetIconPadding(cmbConfig, -2 * SystemInformation.VerticalScrollBarWidth);

				toolTip.SetToolTip(cmbMeasurementMethods, Properties.Resources.IDS_TOOLTIP_MMPROPS_METHOD);
				toolTip.SetToolTip(lblPhaseCount, Properties.Resources.IDS_TOOLTIP_PHASECOUNT);
				toolTip.SetToolTip(numPhaseCount, Properties.Resources.IDS_TOOLTIP_PHASECOUNT);
				toolTip.SetToolTip(pnlConnectionDiagram, Properties.Resources.IDS_TOOLTIP_MMPROPS_METHOD_DIAGRAM);
				toolTip.SetToolTip(cmbDigitalAnalog, Properties.Resources.IDS_TOOLTIP_MMPROPS_DIGITALANALOG);
				toolTip.SetToolTip(cmbConfig, Properties.Resources.IDS_TOOLTIP_MMPROPS_CONFIG);
			});
		}

		/// <summary>
		/// FillMeasurementMethodInfosUI fills the possible measurement methods UI.
		/// Call this method as the details of the possible measurement methods can change 
		/// whenever the power wizard setup changes.  For example, the list of digital sensors
		/// available is displayed as possible measurement methods, so if the hardware setup changes
		/// then we need to call this function to retrieve the digital sensors available.
		/// </summary>
		/// <param name="powerWizardSetup">Power Wizard setup</param>
		private void FillMeasurementMethodInfosUI(IPWSetup powerWizardSetup)
		{
			this.InvokeOnUI(() =>
			{
				// Without a setup or factory the existing items are kept, not cleared.
				var availableMms = powerWizardSetup?.MeasurementMethodFactory?.GetAvailableMeasurementMethodInfo();
				if (availableMms == null)
					return;

				ComboBoxHelper.DisposeAndClearItems(cmbMeasurementMethods);

				// The null entry lets the user choose no method. Committing it passes a null info
				// to CreateMeasurementMethod.
				cmbMeasurementMethods.Items.Add(new ComboBoxMeasurementMethodInfoFormatter(null));

				foreach (var item in availableMms)
					cmbMeasurementMethods.Items.Add(new ComboBoxMeasurementMethodInfoFormatter(item));
			});
		}

		/// <summary>
		/// SetMeasurementMethodUI sets the UI to the properties of the given measurement method
		/// Note that if the given measurement method is null, then all the visible UI is reset and hidden
		/// </summary>
		/// <param name="measurementMethod">Measurement method</param>
		private void SetMeasurementMethodUI(IPWMeasurementMethod measurementMethod)
		{
			this.InvokeOnUI(() =>
			{
				SetConnectionDiagramUI(measurementMethod);
				SetSelectedMeasurementMethodInfoUI(measurementMethod?.MeasurementMethodInfo);

				cmbConfig.Enabled = (measurementMethod != null);

				// Phase count is shown only for methods that implement
				// IPWPhaseChangingMeasurementMethod.
				var itfPhaseMethod = measurementMethod as IPWPhaseChangingMeasurementMethod;
				lblPhaseCount.Visible = (itfPhaseMethod != null);
				numPhaseCount.Visible = (itfPhaseMethod != null);
				if (itfPhaseMethod != null)
				{
					var newPhaseCount = Math.Max(numPhaseCount.Minimum, itfPhaseMethod.PhaseCount);
					newPhaseCount = Math.Min(numPhaseCount.Maximum, newPhaseCount);

					// Setting Value outside Minimum..Maximum throws ArgumentOutOfRangeException,
					// hence the clamp above to the designer range of 4 to 20: a PhaseCount of 2
					// shows 4 and 25 shows 20. If the shown value differs, this raises
					// numPhaseCount_ValueChanged, which writes the clamped count back to the
					// method.
					numPhaseCount.Value = (decimal)newPhaseCount;
				}

				var itfMixedMethod = measurementMethod as IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod;

				// The four choices are filled only for mixed methods.
				cmbDigitalAnalog.Visible = itfMixedMethod != null;
				if (itfMixedMethod != null)
				{
					var currentMixType = GetMixTypeFromMethod(itfMixedMethod);

					SetPossibleTorqueSpeedTypes(currentMixType);
				}
				SetSelectedConfigSetupInfoUI(measurementMethod?.ConfigSetup?.ConfigSetupInfo);
			});
		}

		/// <summary>
		/// Gets the mix type from the mixed mehtod
		/// </summary>
		/// <param name="itfMixedMethod">Mixed measurement method</param>
		/// <returns>Mixed analog digital type</returns>
		private PWMixedDigitalAnalog GetMixTypeFromMethod(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod itfMixedMethod)
		{
			// Checking if it is the analog type
			if (!itfMixedMethod.UseDigitalTorque &&
					!itfMixedMethod.UseDigitalSpeed)
			{
				return PWMixedDigitalAnalog.AnalogTorque_AnalogSpeed;
			}

			// Checking if it is one of the two mixed types
			if (itfMixedMethod.UseDigitalTorque &&
					!itfMixedMethod.UseDigitalSpeed)
			{
				return PWMixedDigitalAnalog.DigitalTorque_AnalogSpeed;
			}

			// Both flags true falls through to digital torque and digital speed.
			if (!itfMixedMethod.UseDigitalTorque &&
					itfMixedMethod.UseDigitalSpeed)
			{
				return PWMixedDigitalAnalog.AnalogTorque_DigitalSpeed;
			}

			return PWMixedDigitalAnalog.DigitalTorque_DigitalSpeed;
		}

		/// <summary>
		/// Sets the possible torque speed type in UI
		/// </summary>
		/// <param name="currentSelection">Initial selection</param>
		private void SetPossibleTorqueSpeedTypes(PWMixedDigitalAnalog currentSelection)
		{
			this.InvokeOnUI(() =>
			{
				// Clearing leaves no selection. A value not handled by the switch stays
				// unselected.
				cmbDigitalAnalog.Items.Clear();

				int digitalDigitalIndex = cmbDigitalAnalog.Items.Add(Properties.Resources.IDS_DigitalTorque_DigitalSpeed);
				int digitalAnalogIndex = cmbDigitalAnalog.Items.Add(Properties.Resources.IDS_DigitalTorque_AnalogSpeed);
				int analogDigitalIndex = cmbDigitalAnalog.Items.Add(Properties.Resources.IDS_AnalogTorque_DigitalSpeed);
				int analogAnalogIndex = cmbDigitalAnalog.Items.Add(Properties.Resources.IDS_AnalogTorque_AnalogSpeed);

				switch (currentSelection)
				{
					case PWMixedDigitalAnalog.DigitalTorque_DigitalSpeed:
						// Setting SelectedIndex raises SelectedIndexChanged, so
						// cmbDigitalAnalog_SelectedIndexChanged writes these same flags back to
						// the method and ends a deferred deploy.
						cmbDigitalAnalog.SelectedIndex = digitalDigitalIndex;
						break;

					case PWMixedDigitalAnalog.DigitalTorque_AnalogSpeed:
						cmbDigitalAnalog.SelectedIndex = digitalAnalogIndex;
						break;

					case PWMixedDigitalAnalog.AnalogTorque_DigitalSpeed:
						cmbDigitalAnalog.SelectedIndex = analogDigitalIndex;
						break;

					case PWMixedDigitalAnalog.AnalogTorque_AnalogSpeed:
						cmbDigitalAnalog.SelectedIndex = analogAnalogIndex;
						break;
				}
			});
		}

		/// <summary>
		/// SetConnectionDiagramUI sets UI for the connection diagram
		/// </summary>
		/// <param name="measurementMethod">Measurement method</param>
		private void SetConnectionDiagramUI(IPWMeasurementMethod measurementMethod)
		{
			this.InvokeOnUI(() =>
			{
				// When clearing existing connection diagram, turn off added change event
				SetChangeEvent(null);

				pnlConnectionDiagram.Controls.Clear();

				var control = measurementMethod?.ConnectionDiagram as Control;
				if (control != null)
				{
					// Set the change event for the selected u/c
					SetChangeEvent(control as IPWChangeEvent);

					control.Dock = DockStyle.Fill;
					pnlConnectionDiagram.Controls.Add(control);
				}
			});
		}

		/// <summary>
		/// OnBeginChange is called when connection diagram begins its internal changes
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnBeginChange(object sender, EventArgs e)
		{
			// This must pair with OnEndChange, which always ends with a direct deploy.
			Deployer.Instance.BeginDeferDeploy();
		}

		/// <summary>
		/// OnEndChange is called when connection diagram ends its internal changes
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnEndChange(object sender, EventArgs e)
		{
			Deployer.Instance.EndDeferDeploy(true);
		}

		/// <summary>
		/// Fill the ui with the possible config setup
		/// </summary>
		/// <param name="possibleSetups">Possible config setup</param>
		/// <param name="currentConfigSetupInfo">Current config setup info</param>
		private void FillPossibleConfigSetupsUI(IReadOnlyList<IPWConfigSetupInfo> possibleSetups, IPWConfigSetupInfo currentConfigSetupInfo)
		{
			this.InvokeOnUI(() =>
			{
				ComboBoxHelper.DisposeAndClearItems(cmbConfig);

				// The current setup is listed even when it is not among the possible setups, so it
				// stays selectable.
				if (currentConfigSetupInfo != null)
					cmbConfig.Items.Add(new ComboBoxConfigSetupInfoFormatter(currentConfigSetupInfo, cmbConfig));

				cmbConfig.Items.Add(new ComboBoxConfigSetupInfoFormatter(null, cmbConfig));

				// With no possible setups, the list holds only the current entry and the null
				// entry.
				if (possibleSetups == null)
					return;

				// Populate the possible config setup
				foreach (var setupInfo in possibleSetups)
				{
					// If config setup already added, then do not add again..This is to avoid intricacies of 
					// reference object equality as opposed to GetHashCode overridden method
					if (setupInfo != currentConfigSetupInfo)
						cmbConfig.Items.Add(new ComboBoxConfigSetupInfoFormatter(setupInfo, cmbConfig));
				}
			});
		}

		/// <summary>
		/// Sets the selected config setup info
		/// </summary>
		/// <param name="configSetupInfo">Config setup info</param>
		private void SetSelectedConfigSetupInfoUI(IPWConfigSetupInfo configSetupInfo)
		{
			this.InvokeOnUI(() =>
			{
				// Refresh the error provider for cmbConfig
				SetErrorProvidersUI(configSetupInfo, _measurementPoint);

				// Iterate and search for the configured excitation
				foreach (var item in cmbConfig.Items)
				{
					var itemEx = item as ComboBoxConfigSetupInfoFormatter;
					// This is a reference comparison, as in FillPossibleConfigSetupsUI.
					if (itemEx != null && itemEx.Value == configSetupInfo)
					{
						cmbConfig.SelectedItem = item;

						// Found it, exit
						return;
					}
				}

				// Config excitation wasn't found..Add it as an item and make it as current item
				var setupFormatter = new ComboBoxConfigSetupInfoFormatter(configSetupInfo, cmbConfig);

				// The item is appended so the current setup is always selectable. The list is
				// rebuilt on the next drop-down.
				cmbConfig.Items.Add(setupFormatter);
				cmbConfig.SelectedItem = setupFormatter;
			});
		}

		/// <summary>
		/// Sets the selected measurement method info
		/// </summary>
		/// <param name="measurementMethodInfo">Measurement method info</param>
		private void SetSelectedMeasurementMethodInfoUI(IPWMeasurementMethodInfo measurementMethodInfo)
		{
			this.InvokeOnUI(() =>
			{
				// Iterate and search for the configured method
				foreach (var item in cmbMeasurementMethods.Items)
				{
					var itemEx = item as ComboBoxMeasurementMethodInfoFormatter;
					// Interfaces have no == overload, so this compares references. A null info
					// matches the leading null entry.
					if (itemEx != null && itemEx.Value == measurementMethodInfo)
					{
						cmbMeasurementMethods.SelectedItem = item;

						// Found it, exit
						return;
					}
				}

				// Got here, its a null value
				cmbMeasurementMethods.SelectedItem = null;
			});
		}

		/// <summary>
		/// Sets the tooltip and error provider for the config
		/// </summary>
		/// <param name="configSetupInfo">Config setup info</param>
		/// <param name="measurementPoint">Measurement point</param>
		private void SetErrorProvidersUI(IPWConfigSetupInfo configSetupInfo, IPWMeasurementPoint measurementPoint)
		{
			this.InvokeOnUI(() =>
			{
				var errorText = string.Empty;

				// A disabled point never shows an error. An empty string removes the icon.
				if (measurementPoint?.Enabled ?? false)
				{
					// A missing or invalid channel selection is flagged the same way.
					if (configSetupInfo == null || !configSetupInfo.Valid)
						errorText = Properties.Resources.IDS_ERROR_NO_VALID_CHANNEL_SELECTION;
				}

				errorProvider.SetError(cmbConfig, errorText);
			});
		}

		/// <summary>
		/// Sets the enabled state
		/// </summary>
		/// <param name="measurementPoint">Measurement point</param>
		/// <param name="powerWizardHardwareManager">Power Wizard hardware manager</param>
		private void SetEnabledUI(IPWMeasurementPoint measurementPoint, IPWHardwareManager powerWizardHardwareManager)
		{
			this.InvokeOnUI(() =>
			{
				// A null manager or point leaves everything disabled, because null never equals
				// Idle. Editing is allowed only while the point is enabled and not
				// acquiring.
				bool enabled = (measurementPoint?.Enabled ?? false) &&
					(powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle);

				cmbMeasurementMethods.Enabled = enabled;
				numPhaseCount.Enabled = enabled;
				cmbDigitalAnalog.Enabled = enabled;
				cmbConfig.Enabled = enabled;
				pnlConnectionDiagram.Enabled = enabled;
			});
		}

		/// <summary>
		/// Hook measurement point
		/// </summary>
		/// <param name="measurementPoint">Measurement point</param>
		private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
		{
			var itfNotify = measurementPoint as INotifyPropertyChanged;
			if (itfNotify != null)
				itfNotify.PropertyChanged += OnMeasurementPointPropertyChanged;

			var itfDisposing = measurementPoint as IPWDisposing;
			if (itfDisposing != null)
				itfDisposing.Disposing += OnMeasurementPointDisposing;
		}

		/// <summary>
		/// Unhook measurement point
		/// </summary>
		/// <param name="measurementPoint">Measurement point</param>
		private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
		{
			var itfNotify = measurementPoint as INotifyPropertyChanged;
			if (itfNotify != null)
				itfNotify.PropertyChanged -= OnMeasurementPointPropertyChanged;

			var itfDisposing = measurementPoint as IPWDisposing;
			if (itfDisposing != null)
				itfDisposing.Disposing -= OnMeasurementPointDisposing;
		}

		/// <summary>
		/// Hook measurement method
		/// </summary>
		/// <param name="measurementMethod">Measurement method</param>
		private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
		{
			var itfNotify = measurementMethod as INotifyPropertyChanged;
			if (itfNotify != null)
				itfNotify.PropertyChanged += OnMeasurementMethodPropertyChanged;

			var itfDisposing = measurementMethod as IPWDisposing;
			if (itfDisposing != null)
				itfDisposing.Disposing += OnMeasurementMethodDisposing;
		}

		/// <summary>
		/// Unhook measurement method
		/// </summary>
		/// <param name="measurementMethod">Measurement method</param>
		private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
		{
			var itfNotify = measurementMethod as INotifyPropertyChanged;
			if (itfNotify != null)
				itfNotify.PropertyChanged -= OnMeasurementMethodPropertyChanged;

			var itfDisposing = measurementMethod as IPWDisposing;
			if (itfDisposing != null)
				itfDisposing.Disposing -= OnMeasurementMethodDisposing;
		}

		/// <summary>
		/// Hook power wizard hardware manager
		/// </summary>
		/// <param name="powerWizardHardwareManager">Power wizard hardware manager</param>
		private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			var itfNotify = powerWizardHardwareManager as INotifyPropertyChanged;
			if (itfNotify != null)
				itfNotify.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;

			var itfDisposing = powerWizardHardwareManager as IPWDisposing;
			if (itfDisposing != null)
				itfDisposing.Disposing += OnPowerWizardHardwareManagerDisposing;
		}

		/// <summary>
		/// Unhook power wizard hardware manager
		/// </summary>
		/// <param name="powerWizardHardwareManager">Power wizard hardware manager</param>
		private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			var itfNotify = powerWizardHardwareManager as INotifyPropertyChanged;
			if (itfNotify != null)
				itfNotify.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;

			var itfDisposing = powerWizardHardwareManager as IPWDisposing;
			if (itfDisposing != null)
				itfDisposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
		}

		/// <summary>
		/// Hook the change event
		/// </summary>
		/// <param name="changeEvent">Change event</param>
		private void HookChangeEvent(IPWChangeEvent changeEvent)
		{
			if (changeEvent != null)
			{
				changeEvent.BeginChange += OnBeginChange;
				changeEvent.EndChange += OnEndChange;
			}
		}

		/// <summary>
		/// Unhook change event
		/// </summary>
		/// <param name="changeEvent">Change event</param>
		private void UnhookChangeEvent(IPWChangeEvent changeEvent)
		{
			if (changeEvent != null)
			{
				changeEvent.BeginChange -= OnBeginChange;
				changeEvent.EndChange -= OnEndChange;
			}
		}

		/// <summary>
		/// Hooks the UI controls
		/// </summary>
		private void HookUIControls()
		{
			// SelectionChangeCommitted is raised only by user action, so the programmatic
			// selections made in the Set*UI methods never re-create a method or config setup.
			// SelectedIndexChanged and ValueChanged, wired in the designer, do fire on
			// programmatic changes.
			cmbMeasurementMethods.SelectionChangeCommitted  += cmbMeasurementMethods_SelectionChangeCommitted;
			cmbConfig.SelectionChangeCommitted              += cmbConfig_SelectionChangeCommitted;
			cmbConfig.DropDown                              += cmbConfig_DropDown;
		}

		/// <summary>
		/// Unhooks the UI controls
		/// </summary>
		private void UnHookUIControls()
		{
			cmbMeasurementMethods.SelectionChangeCommitted -= cmbMeasurementMethods_SelectionChangeCommitted;
			cmbConfig.SelectionChangeCommitted -= cmbConfig_SelectionChangeCommitted;
			cmbConfig.DropDown -= cmbConfig_DropDown;
		}
		#endregion

		#region Event handler
		/// <summary>
		/// OnMeasurementPointPropertyChanged is called when a property on the measurement point changes
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// The field is reassigned and rehooked before the UI reads it.
				case nameof(_measurementPoint.MeasurementMethod):
					SetMeasurementMethod(_measurementPoint);
					SetMeasurementMethodUI(_measurementMethod);
					SetEnabledUI(_measurementPoint, _powerWizardHardwareManager);
					break;

				case nameof(_measurementPoint.Enabled):
					// Enabling changes both the editable state and whether an error is shown.
					SetEnabledUI(_measurementPoint, _powerWizardHardwareManager);
					SetErrorProvidersUI(_measurementMethod?.ConfigSetup?.ConfigSetupInfo, _measurementPoint);
					break;
			}
		}

		/// <summary>
		/// Called when the measurement point is disposing
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnMeasurementPointDisposing(object sender, EventArgs e)
		{
			// Handlers are detached from the disposing sender only. The field keeps its reference.
			UnhookMeasurementPoint(sender as IPWMeasurementPoint);
		}

		/// <summary>
		/// Called when measurement method changes
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(_measurementMethod.ConfigSetup):
					SetSelectedConfigSetupInfoUI(_measurementMethod?.ConfigSetup?.ConfigSetupInfo);
					break;
			}
		}

		/// <summary>
		/// Called when measurement method is disposing
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnMeasurementMethodDisposing(object sender, EventArgs e)
		{
			UnhookMeasurementMethod(sender as IPWMeasurementMethod);
		}

		/// <summary>
		/// Called when power wizard hardware manager's property changes
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(_powerWizardHardwareManager.AcquisitionState):
					SetEnabledUI(_measurementPoint, _powerWizardHardwareManager);
					break;
			}
		}


		/// <summary>
		/// Called when power wizard hardware manager is disposing
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
		{
			UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
		}

		/// <summary>
		/// Called when measurement method combobox selection is committed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void cmbMeasurementMethods_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (_measurementPoint == null)
				return;

			IPWMeasurementMethodInfo measurementMethodInfo = null;

			var itemEx = cmbMeasurementMethods.SelectedItem as ComboBoxMeasurementMethodInfoFormatter;
			if (itemEx != null)
				measurementMethodInfo = itemEx.Value;

			// Validity is captured before the change. A direct deploy happens if the point was
			// valid before or is valid after. For example, valid then invalid deploys, invalid
			// then valid deploys, and invalid then invalid ends the deferral without a direct
			// deploy.
			var currentIsValid = IsValid(_measurementPoint);

			Deployer.Instance.BeginDeferDeploy();

			_measurementPoint.CreateMeasurementMethod(measurementMethodInfo, _powerWizardSetup?.PowerWizardHardwareManager);

			var wasOrIsValid = currentIsValid || IsValid(_measurementPoint);

			Deployer.Instance.EndDeferDeploy(wasOrIsValid);
		}

		/// <summary>
		/// Special check on measurement point for deployment flags
		/// </summary>
		/// <param name="measurementPoint">Measurement point</param>
		/// <returns></returns>
		private bool IsValid(IPWMeasurementPoint measurementPoint)
		{
			if (measurementPoint == null)
				return false;

			return measurementPoint.Valid;
		}

		/// <summary>
		/// Called when config setup combobox selection is committed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void cmbConfig_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (_measurementPoint == null)
				return;

			IPWConfigSetupInfo configSetupInfo = null;

			var itemEx = cmbConfig.SelectedItem as ComboBoxConfigSetupInfoFormatter;
			if (itemEx != null)
				configSetupInfo = itemEx.Value;

			var currentIsValid = IsValid(_measurementPoint);

			Deployer.Instance.BeginDeferDeploy();

			// With no method nothing is created, but the deferral is still begun and ended.
			_measurementPoint.MeasurementMethod?.CreateConfigSetup(configSetupInfo);

			var wasOrIsValid = currentIsValid || IsValid(_measurementPoint);

			Deployer.Instance.EndDeferDeploy(wasOrIsValid);
		}

		/// <summary>
		/// Called when the config combobox is dropped down
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void cmbConfig_DropDown(object sender, EventArgs e)
		{
			// The list is rebuilt on every drop-down so it reflects the setups possible now. The
			// current one comes first, then the null entry, then the rest.
			FillPossibleConfigSetupsUI
				(
					_measurementMethod?.PossibleConfigSetups, 
					_measurementMethod?.ConfigSetup?.ConfigSetupInfo
				);
			// Rebuilding clears the items, so the current setup is reselected here.
			SetSelectedConfigSetupInfoUI(_measurementMethod?.ConfigSetup?.ConfigSetupInfo);
		}

		/// <summary>
		/// Called when performance channel phase value is changed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void numPhaseCount_ValueChanged(object sender, EventArgs e)
		{
			var itemEx = _measurementMethod as IPWPhaseChangingMeasurementMethod;

			// Only phase-changing methods accept a count. Otherwise the change is ignored and
			// nothing is deployed.
			if (itemEx != null)
			{
				var currentIsValid = IsValid(_measurementPoint);

				Deployer.Instance.BeginDeferDeploy();

				itemEx.PhaseCount = (int)numPhaseCount.Value;

				var wasOrIsValid = currentIsValid || IsValid(_measurementPoint);

				Deployer.Instance.EndDeferDeploy(wasOrIsValid);
			}
		}

		/// <summary>
		/// Called when digital or analog combobox selection is changed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void cmbDigitalAnalog_SelectedIndexChanged(object sender, EventArgs e)
		{
			var selectedItemText = cmbDigitalAnalog.Text;

			var itemEx = _measurementMethod as IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod;
			if (itemEx == null)
				return;

			Deployer.Instance.BeginDeferDeploy();

			// The handler matches by item text, not by index, so the four resource strings must be
			// distinct. Any other text falls through to analog torque and analog speed.
			if (Properties.Resources.IDS_DigitalTorque_DigitalSpeed == selectedItemText)
			{
				// Both flags are set inside one deferral so the pair is applied together.
				itemEx.UseDigitalSpeed = true;
				itemEx.UseDigitalTorque = true;
			}
			else if (Properties.Resources.IDS_DigitalTorque_AnalogSpeed == selectedItemText)
			{
				itemEx.UseDigitalSpeed = false;
				itemEx.UseDigitalTorque = true;
			}
			else if (Properties.Resources.IDS_AnalogTorque_DigitalSpeed == selectedItemText)
			{
				itemEx.UseDigitalSpeed = true;
				itemEx.UseDigitalTorque = false;
			}
			else
			{
				itemEx.UseDigitalSpeed = false;
				itemEx.UseDigitalTorque = false;
			}

			// Unlike the other edit handlers, this one always deploys directly, whatever the
			// validity.
			Deployer.Instance.EndDeferDeploy(true);
		}
		#endregion
	}
}
