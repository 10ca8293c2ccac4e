/*
 * Binds a settings page to a set of abstract properties whose storage a subclass supplies. The
 * constructor builds the controls, fills the combo boxes and tooltips, copies every property value
 * into the controls, and only then attaches change handlers. From then on, user edits flow through
 * the handlers into the property setters. Changes made elsewhere flow the other way through
 * PreferencesPropertyChanged, when it is attached to a PropertyChanged source that raises these
 * same property names. Handlers are detached again when the control is disposed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Common;
using Perception.Common.Helpers;
using Perception.Common.UserControls;
using Perception.Common.UserControls.CustomDialog_UserControls;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
	public abstract partial class GenericSettingsBase : UserControl
	{
		/// <summary>
		/// These are the selectable update rates, in seconds, so 0.001 is 1 ms. They must stay in
		/// ascending order in FillTimeConstantComboBox, because the selection logic picks the first
		/// entry that is not smaller than the stored value.
		/// </summary>
		private const double TIME_CONSTANT_1MS = 0.001;
		private const double TIME_CONSTANT_2MS = 0.002;
		private const double TIME_CONSTANT_5MS = 0.005;
		private const double TIME_CONSTANT_10MS = 0.01;
		private const double TIME_CONSTANT_20MS = 0.02;
		private const double TIME_CONSTANT_50MS = 0.05;
		private const double TIME_CONSTANT_100MS = 0.1;
		private const double TIME_CONSTANT_200MS = 0.2;
		private const double TIME_CONSTANT_500MS = 0.5;

		/// <summary>
		/// Each abstract property is a backing value supplied by a subclass. The UI reads the
		/// getters when it builds or refreshes controls, and the control handlers below call the
		/// setters. Several are read from the base constructor, so overrides must work before the
		/// subclass constructor body has run; by then only the subclass field initializers have
		/// executed.
		/// </summary>
		protected abstract bool UseGreekCharacters { get; set; }
		protected abstract bool UseVoltageTransducers { get; set; }
		/// <summary>
		/// False maps to the basic transducer entry and true maps to the advanced entry in
		/// cmbTransducersSelection.
		/// </summary>
		protected abstract bool UseUniqueTransducers { get; set; }
		/// <summary>
		/// False maps to the single-selection filter entry and true maps to the independent entry
		/// in cmbFilterSelection.
		/// </summary>
		protected abstract bool UseIndependentFilters { get; set; }
		protected abstract bool ShowResourceUsage { get; set; }
		/// <summary>
		/// The refresh code accepts null here. It uses ?. and null tests, and in that case it hides
		/// the interval and sample inputs.
		/// </summary>
		protected abstract IPWAveragerSettings AveragerSettings { get; set; }
		protected abstract PWSetpointManagerOutputFileType SetpointManagerOutputFileType { get; set; }
		protected abstract bool ShowReferencePulseAndPosition { get; set; }
		protected abstract bool UseColoredMeters { get; set; }
		protected abstract bool ShowSetupOnDoubleClick { get; set; }
		protected abstract bool UseDigitalMeters { get; set; }
		protected abstract bool UseShortenedMeterNames { get; set; }
		protected abstract TimeFormat SelectedTimeFormat { get; set; }
		/// <summary>
		/// This is the stored update rate. It is matched against the TIME_CONSTANT values whenever
		/// the time-constant combo is refreshed.
		/// </summary>
		protected abstract double InstantaneousTimeConstant { get; set; }
		protected abstract bool ShowRTFDBAverageWarning { get; set; }
		/// <summary>
		/// The refresh code handles null the same way as for AveragerSettings, hiding the
		/// fluctuation interval and sample inputs.
		/// </summary>
		protected abstract IPWFluctuationSettings FluctuationSettings { get; set; }

		/// <summary>
		/// The order of these calls matters. InitUI fills the item lists that SetupUI later
		/// searches. SetupUI also sets Checked, SelectedItem and Value before HookUIControls runs,
		/// so any events raised during that setup do not call the setters.
		/// </summary>
		public GenericSettingsBase()
		{
			InitializeComponent();

			InitUI();
			SetupUI();
			HookUIControls();

			// Handling Disposed removes the subscriptions this instance added to its own child
			// controls.
			Disposed += OnDisposed;
		}

		private void OnDisposed(object sender, EventArgs e)
		{
			UnhookUIControls();
		}

		#region Initialization

		/// <summary>
		/// Sets the section line colours, fills every item list and assigns the tooltips. It runs
		/// once from the constructor and must precede SetupUI, because the selection helpers only
		/// search items that already exist.
		/// </summary>
		private void InitUI()
		{
			this.InvokeOnUI(() =>
			{
				tllSetupMode.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
				tllSetupMode.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

				tllAveraging.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
				tllAveraging.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

				tllFluctuation.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
				tllFluctuation.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

				tllSetpointStorage.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
				tllSetpointStorage.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

				// Each entry pairs the stored flag with its label. The selection helpers find an
				// entry by comparing that flag, so the order in which the entries are added does
				// not affect selection.
				cmbTransducersSelection.Items.Add(new ComboBoxBooleanFormatter(false, Resources.IDS_TRANSDUCER_BASIC));
				cmbTransducersSelection.Items.Add(new ComboBoxBooleanFormatter(true, Resources.IDS_TRANSDUCER_ADVANCED));

				cmbFilterSelection.Items.Add(new ComboBoxBooleanFormatter(false, Resources.IDS_FILTER_SINGLE_SELECTION));
				cmbFilterSelection.Items.Add(new ComboBoxBooleanFormatter(true, Resources.IDS_FILTER_INDEPENDENT));

				// The same IntervalComboItem helper fills both the averaging and fluctuation
				// interval combos. The ?. operator passes a null interval when no settings object
				// exists.
				AveragingModeComboItem.FillAveragingModeCombo(cmbAveragingMethod, AveragerSettings);
				IntervalComboItem.FillAveragingIntervalCombo(cmbAveragingInterval, AveragerSettings?.Interval);

				FluctuationModeComboItem.FillFluctuationModeCombo(cmbFluctuationMethod, FluctuationSettings);
				IntervalComboItem.FillAveragingIntervalCombo(cmbFluctuationInterval, FluctuationSettings?.Interval);

				// The XML label is built with the same String.Format expression used in the
				// setpoint tooltip below. This way the tooltip names each entry exactly as the
				// combo shows it.
				cmbSetpointOutput.Items.Add(new ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType>(
					PWSetpointManagerOutputFileType.CSV_Matlab, "CSV"));
				cmbSetpointOutput.Items.Add(new ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType>(
					PWSetpointManagerOutputFileType.XML, String.Format("{0} ({1})", "XML", Resources.IDS_OPENS_EXCEL)));

				cmbTimeFormat.Items.Add(new ComboBoxEnumerationFormatter<TimeFormat>(
					TimeFormat.relative, Resources.IDS_TIMEFORMAT_RELATIVE));
				cmbTimeFormat.Items.Add(new ComboBoxEnumerationFormatter<TimeFormat>(
					TimeFormat.AbsoluteLocal, Resources.IDS_TIMEFORMAT_ABSOLUTELOCAL));
				cmbTimeFormat.Items.Add(new ComboBoxEnumerationFormatter<TimeFormat>(
					TimeFormat.UTCAbsolute, Resources.IDS_TIMEFORMAT_ABSOLUTEUTC));

				// This also selects the entry that matches InstantaneousTimeConstant. SetupUI
				// repeats that selection later.
				FillTimeConstantComboBox();

				string sToolTip;

				// In the formatted tooltips, argument {0} is Environment.NewLine and supplies the
				// line breaks inside the resource text. Any further arguments are the entry labels
				// of the matching combo.
				sToolTip = string.Format(Resources.IDS_TOOLTIP_USE_GREEK_CHARACTERS, Environment.NewLine);
				toolTip.SetToolTip(cbUseGreekChars, sToolTip);

				sToolTip = string.Format(Resources.IDS_TOOLTIP_USE_VOLTAGE_TRANSDUCERS, Environment.NewLine);
				toolTip.SetToolTip(cbUseVoltageTransducers, sToolTip);

				sToolTip = string.Format(Resources.IDS_TOOLTIP_SHOW_REFERENCE_PULSE_AND_POSITION, Environment.NewLine);
				toolTip.SetToolTip(cbShowReferencePulse, sToolTip);

				sToolTip = Resources.IDS_TOOLTIP_SHOW_RESOURCE_USAGE;
				toolTip.SetToolTip(cbShowResourceUsage, sToolTip);

				sToolTip = Resources.IDS_TOOLTIP_USE_COLORED_METERS;
				toolTip.SetToolTip(cbUseColoredMeters, sToolTip);

				sToolTip = string.Format(Resources.IDS_TOOLTIP_SHOW_PROPERTIES_WINDOW, Environment.NewLine);
				toolTip.SetToolTip(cbShowSetupOnDoubleClick, sToolTip);

				sToolTip = Resources.IDS_TOOLTIP_USE_DIGITAL_METERS;
				toolTip.SetToolTip(cbUseDigitalMeters, sToolTip);

				sToolTip = Resources.IDS_TOOLTIP_USE_SHORTENED_METER_NAMES;
				toolTip.SetToolTip(cbUseShortenedMeterNames, sToolTip);

				// A 16 by 16 information icon sits beside each explained group. Its tooltip
				// matches the label's and combo's tooltip, so hovering over any of the three shows
				// the same text.
				pbTransducersSelection.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
				sToolTip = string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SCALING, Environment.NewLine, Resources.IDS_TRANSDUCER_BASIC, Resources.IDS_TRANSDUCER_ADVANCED);
				toolTip.SetToolTip(lblTransducersSelection, sToolTip);
				toolTip.SetToolTip(cmbTransducersSelection, sToolTip);
				toolTip.SetToolTip(pbTransducersSelection, sToolTip);

				sToolTip = string.Format(Resources.IDS_TOOLTIP_FILTER_MODE, Environment.NewLine, Resources.IDS_FILTER_SINGLE_SELECTION, Resources.IDS_FILTER_INDEPENDENT);
				toolTip.SetToolTip(lblFilterSelection, sToolTip);
				toolTip.SetToolTip(cmbFilterSelection, sToolTip);

				pbSetpointStorage.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
				sToolTip = string.Format(Resources.IDS_TOOLTIP_SETPOINT_INFO, Environment.NewLine);
				toolTip.SetToolTip(pbSetpointStorage, sToolTip);

				pbAveraging.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
				// The four averaging mode labels are passed to this tooltip as arguments {1} to
				// {4}.
				sToolTip = string.Format(Resources.IDS_TOOLTIP_AVERAGING_INFO, Environment.NewLine, Resources.IDS_AVERAGING_OFF, Resources.IDS_AVERAGING_INTERVAL, Resources.IDS_AVERAGING_RTFDB_INTERVAL, Resources.IDS_AVERAGING_RTFDB_CYCLES);
				toolTip.SetToolTip(pbAveraging, sToolTip);

				sToolTip = string.Format(Resources.IDS_TOOLTIP_AVERAGING_MODE, Environment.NewLine);
				toolTip.SetToolTip(lblAveraging, sToolTip);
				toolTip.SetToolTip(cmbAveragingMethod, sToolTip);

				toolTip.SetToolTip(lblAveragingDuration, Resources.IDS_TOOLTIP_AVERAGING_DURATION);
				toolTip.SetToolTip(cmbAveragingInterval, Resources.IDS_TOOLTIP_AVERAGING_INTERVAL);

				toolTip.SetToolTip(lblAveragingCycleEvents, Resources.IDS_TOOLTIP_AVERAGING_NUMSAMPLES);
				toolTip.SetToolTip(nudAveragingCycleEvents, Resources.IDS_TOOLTIP_AVERAGING_NUMSAMPLES);

				sToolTip = Resources.IDS_TOOLTIP_SHOW_RTFDB_AVERAGE_WARNING;
				toolTip.SetToolTip(cbShowRTFDBAverageWarning, sToolTip);

				pbFluctuation.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
				sToolTip = Resources.IDS_TOOLTIP_FLUCTUATION_INFO;
				toolTip.SetToolTip(pbFluctuation, sToolTip);

				sToolTip = string.Format(Resources.IDS_TOOLTIP_FLUCTUATION_MODE, Environment.NewLine);
				toolTip.SetToolTip(lblFluctuation, sToolTip);
				toolTip.SetToolTip(cmbFluctuationMethod, sToolTip);

				toolTip.SetToolTip(lblFluctuationDuration, Resources.IDS_TOOLTIP_FLUCTUATION_DURATION);
				toolTip.SetToolTip(cmbFluctuationInterval, Resources.IDS_TOOLTIP_FLUCTUATION_INTERVAL);

				toolTip.SetToolTip(lblFluctuationCycleEvents, Resources.IDS_TOOLTIP_FLUCTUATION_NUMSAMPLES);
				toolTip.SetToolTip(nudFluctuationCycleEvents, Resources.IDS_TOOLTIP_FLUCTUATION_NUMSAMPLES);

				sToolTip = string.Format(Resources.IDS_TOOLTIP_SETPOINTMANAGER_OUTPUTFILETYPE, Environment.NewLine, "CSV", String.Format("{0} ({1})", "XML", Resources.IDS_OPENS_EXCEL));
				toolTip.SetToolTip(lblSetpointOutput, sToolTip);
				toolTip.SetToolTip(cmbSetpointOutput, sToolTip);

				sToolTip = string.Format(Resources.IDS_TOOLTIP_UPDATE_RATE, Environment.NewLine);
				toolTip.SetToolTip(cmbTimeConstant, sToolTip);
				toolTip.SetToolTip(lblTimeConstant, sToolTip);
			});
		}

		/// <summary>
		/// Copies every abstract property into its control. It is virtual so subclasses can extend
		/// it. Because it runs from the base constructor before the handlers are hooked, setting a
		/// control here does not write back through a setter.
		/// </summary>
		protected virtual void SetupUI()
		{
			cbUseGreekChars.Checked = UseGreekCharacters;
			cbUseVoltageTransducers.Checked = UseVoltageTransducers;
			cbShowReferencePulse.Checked = ShowReferencePulseAndPosition;
			cbShowResourceUsage.Checked = ShowResourceUsage;
			cbShowSetupOnDoubleClick.Checked = ShowSetupOnDoubleClick;
			cbUseColoredMeters.Checked = UseColoredMeters;
			cbUseDigitalMeters.Checked = UseDigitalMeters;
			cbUseShortenedMeterNames.Checked = UseShortenedMeterNames;
			cbShowRTFDBAverageWarning.Checked = ShowRTFDBAverageWarning;

			SetSelectedTransducersModeUI(cmbTransducersSelection, UseUniqueTransducers);
			SetSelectedFilterModeUI(cmbFilterSelection, UseIndependentFilters);
			SetSelectedAveragingSettingsUI(cmbAveragingMethod, cmbAveragingInterval, AveragerSettings);
			SetSelectedFluctuationSettingsUI(cmbFluctuationMethod, cmbFluctuationInterval, FluctuationSettings);
			SetSelectedSetpointManagerOutputUI(cmbSetpointOutput, SetpointManagerOutputFileType);
			SetSelectedTimeFormatUI(cmbTimeFormat, SelectedTimeFormat);

			// Repeats the selection already made in FillTimeConstantComboBox, so every SetupUI
			// call reflects the current InstantaneousTimeConstant.
			UpdateTimeConstantUI();
		}

		#endregion Initialization

		#region UI setup

		//-------------- Update rate
		private void FillTimeConstantComboBox()
		{
			// Entries are added smallest first. SetSelectedTimeConstantComboUI depends on this
			// ascending order to choose the nearest value at or above the stored one.
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_1MS, "s", null));
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_2MS, "s", null));
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_5MS, "s", null));
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_10MS, "s", null));
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_20MS, "s", null));
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_50MS, "s", null));
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_100MS, "s", null));
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_200MS, "s", null));
			cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_500MS, "s", null));

			UpdateTimeConstantUI();
		}

		private void UpdateTimeConstantUI()
		{
			SetSelectedTimeConstantComboUI(InstantaneousTimeConstant);
		}

		/// <summary>
		/// Selects the first entry for which HelperMethods.Compare(entry value, requested) is
		/// non-negative. With CompareTo-style results, 0.003 selects the 0.005 entry and 0.01
		/// selects 0.01 exactly. A value above 0.5 matches nothing, so the selection is cleared and
		/// the combo shows blank.
		/// </summary>
		private void SetSelectedTimeConstantComboUI(double dTimeConstant)
		{
			this.InvokeOnUI(() =>
			{
				foreach (object item in cmbTimeConstant.Items)
				{
					ComboBoxFormatter comboItem = item as ComboBoxFormatter;

					if (comboItem != null && HelperMethods.Compare(comboItem.Value, dTimeConstant) >= 0)
					{
						cmbTimeConstant.SelectedItem = item;
						return;
					}
				}

				cmbTimeConstant.SelectedItem = null;
			});
		}

		/// <summary>
		/// Selects the entry whose flag equals unique. The loop does not stop at the first match.
		/// If nothing matches, the current selection stays as it is. This helper runs directly
		/// rather than through InvokeOnUI.
		/// </summary>
		private void SetSelectedTransducersModeUI(ComboBox comboTransducersMode, bool unique)
		{
			foreach (object item in comboTransducersMode.Items)
			{
				ComboBoxBooleanFormatter itemFormatter = item as ComboBoxBooleanFormatter;

				if (itemFormatter != null && itemFormatter.Value == unique)
				{
					comboTransducersMode.SelectedItem = item;
				}
			}
		}

		/// <summary>
		/// Uses the same flag matching as the transducer helper, but runs it through InvokeOnUI.
		/// </summary>
		private void SetSelectedFilterModeUI(ComboBox comboFilterMode, bool independent)
		{
			this.InvokeOnUI(() =>
			{
				foreach (object item in comboFilterMode.Items)
				{
					ComboBoxBooleanFormatter itemFormatter = item as ComboBoxBooleanFormatter;

					if (itemFormatter != null && itemFormatter.Value == independent)
					{
						comboFilterMode.SelectedItem = item;
					}
				}
			});
		}

		/// <summary>
		/// Selects the mode and interval in the two combos and copies the sample count. It then
		/// sets the enabled state and visibility of each input, as described below.
		/// </summary>
		private void SetSelectedAveragingSettingsUI(ComboBox comboAveragingMethod, ComboBox comboAveragingInterval, IPWAveragerSettings averagerSettings)
		{
			this.InvokeOnUI(() =>
			{
				AveragingModeComboItem.SetSelectedAveragingMode(comboAveragingMethod, averagerSettings);
				IntervalComboItem.SetSelectedAveragingInterval(comboAveragingInterval, averagerSettings?.Interval);

				// Samples must lie within the spinner's designer range of 1 to 10000; otherwise
				// NumericUpDown throws ArgumentOutOfRangeException. Once the handlers are hooked,
				// assigning a different Value raises ValueChanged, which runs
				// cmbAveragingSetting_SelectionChangeCommitted.
				if (averagerSettings != null)
					nudAveragingCycleEvents.Value = averagerSettings.Samples;

				// The duration label is enabled unless settings are missing or the mode is None.
				// The interval combo is shown only for Interval and RTFDBInterval. The sample
				// count is shown only for RTFDBSamples.
				lblAveragingDuration.Enabled = !(averagerSettings == null || averagerSettings.Mode == PWAveragingMode.None);
				cmbAveragingInterval.Visible = cmbAveragingInterval.Enabled = (averagerSettings != null && (averagerSettings.Mode == PWAveragingMode.Interval || averagerSettings.Mode == PWAveragingMode.RTFDBInterval));

				lblAveragingCycleEvents.Visible = lblAveragingCycleEvents.Enabled = (averagerSettings != null && averagerSettings.Mode == PWAveragingMode.RTFDBSamples);
				nudAveragingCycleEvents.Visible = nudAveragingCycleEvents.Enabled = (averagerSettings != null && averagerSettings.Mode == PWAveragingMode.RTFDBSamples);
			});
		}

		/// <summary>
		/// Follows the averaging helper but for fluctuation settings. The duration label is enabled
		/// unless the settings are null or the mode is None. The interval combo is shown only for
		/// Interval, and the cycle spinner only for Samples.
		/// </summary>
		private void SetSelectedFluctuationSettingsUI(ComboBox comboFluctuationMethod, ComboBox comboFluctuationInterval, IPWFluctuationSettings fluctuationSettings)
		{
			this.InvokeOnUI(() =>
			{
				FluctuationModeComboItem.SetSelectedFluctuationMode(comboFluctuationMethod, fluctuationSettings);
				IntervalComboItem.SetSelectedAveragingInterval(comboFluctuationInterval, fluctuationSettings?.Interval);

				// The same 1 to 10000 range applies here. A changed Value raises ValueChanged,
				// which runs the fluctuation handler.
				if (fluctuationSettings != null)
					nudFluctuationCycleEvents.Value = fluctuationSettings.Samples;

				lblFluctuationDuration.Enabled = !(fluctuationSettings == null || fluctuationSettings.Mode == PWFluctuationMode.None);
				cmbFluctuationInterval.Visible = cmbFluctuationInterval.Enabled = (fluctuationSettings != null && fluctuationSettings.Mode == PWFluctuationMode.Interval);

				lblFluctuationCycleEvents.Visible = lblFluctuationCycleEvents.Enabled = (fluctuationSettings != null && fluctuationSettings.Mode == PWFluctuationMode.Samples);
				nudFluctuationCycleEvents.Visible = nudFluctuationCycleEvents.Enabled = (fluctuationSettings != null && fluctuationSettings.Mode == PWFluctuationMode.Samples);
			});
		}

		/// <summary>
		/// Selects the entry whose enum value equals the stored file type. This combo is hooked to
		/// SelectedIndexChanged, so a selection change made here also runs
		/// cmbSetpointOutput_SelectedIndexChanged, which writes the value back.
		/// </summary>
		private void SetSelectedSetpointManagerOutputUI(ComboBox comboSetpointOutput, PWSetpointManagerOutputFileType setpointManagerOutputFileType)
		{
			this.InvokeOnUI(() =>
			{
				foreach (object item in comboSetpointOutput.Items)
				{
					ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType> itemFormatter = item as ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType>;

					if (itemFormatter != null && itemFormatter.Value == setpointManagerOutputFileType)
					{
						comboSetpointOutput.SelectedItem = item;
					}
				}
			});
		}

		/// <summary>
		/// Uses the same matching for the time format. cmbTimeFormat is also hooked to
		/// SelectedIndexChanged, so a selection change made here reaches the SelectedTimeFormat
		/// setter.
		/// </summary>
		private void SetSelectedTimeFormatUI(ComboBox comboSetpointOutput, TimeFormat timeFormat)
		{
			this.InvokeOnUI(() =>
			{
				foreach (object item in comboSetpointOutput.Items)
				{
					ComboBoxEnumerationFormatter<TimeFormat> itemFormatter = item as ComboBoxEnumerationFormatter<TimeFormat>;

					if (itemFormatter != null && itemFormatter.Value == timeFormat)
					{
						comboSetpointOutput.SelectedItem = item;
					}
				}
			});
		}

		/// <summary>
		/// Unhooking first makes this safe to call more than once. Removing a delegate that is not
		/// subscribed does nothing, so a second call never doubles the subscriptions.
		/// </summary>
		private void HookUIControls()
		{
			UnhookUIControls();

			cbUseGreekChars.CheckedChanged += cbUseGreekChars_CheckedChanged;
			cbUseVoltageTransducers.CheckedChanged += cbUseVoltageTransducers_CheckedChanged;
			cbShowReferencePulse.CheckedChanged += cbShowReferencePulse_CheckedChanged;
			cbShowResourceUsage.CheckedChanged += cbShowResourceUsage_CheckedChanged;
			cbShowSetupOnDoubleClick.CheckedChanged += cbShowSetupOnDoubleClick_CheckedChanged;
			cbUseColoredMeters.CheckedChanged += cbUseColoredMeters_CheckedChanged;
			cbUseDigitalMeters.CheckedChanged += cbUseDigitalMeters_CheckedChanged;
			cbUseShortenedMeterNames.CheckedChanged += cbUseShortenedMeterNames_CheckedChanged;
			// These combos use SelectionChangeCommitted, which WinForms raises only when the user
			// picks an item. Refreshing their selection from code therefore never calls the
			// setters.
			cmbTransducersSelection.SelectionChangeCommitted += cmbTransducersSelection_SelectionChangeCommitted;
			cmbFilterSelection.SelectionChangeCommitted += cmbFilterSelection_SelectionChangeCommitted;
			cmbAveragingMethod.SelectionChangeCommitted += cmbAveragingSetting_SelectionChangeCommitted;
			cmbAveragingInterval.SelectionChangeCommitted += cmbAveragingSetting_SelectionChangeCommitted;
			// The interval combo and the cycle spinner share the averaging handler, because a
			// change to any of the three inputs rebuilds the whole AveragerSettings object.
			nudAveragingCycleEvents.ValueChanged += cmbAveragingSetting_SelectionChangeCommitted;
			cbShowRTFDBAverageWarning.CheckedChanged += cbShowRTFDBAverageWarning_CheckedChanged;
			cmbFluctuationMethod.SelectionChangeCommitted += cmbFluctuationSetting_SelectionChangeCommitted;
			cmbFluctuationInterval.SelectionChangeCommitted += cmbFluctuationSetting_SelectionChangeCommitted;
			nudFluctuationCycleEvents.ValueChanged += cmbFluctuationSetting_SelectionChangeCommitted;
			// These two combos use SelectedIndexChanged instead, which also fires when code
			// changes the selection.
			cmbSetpointOutput.SelectedIndexChanged += cmbSetpointOutput_SelectedIndexChanged;
			cmbTimeFormat.SelectedIndexChanged += cmbTimeFormat_SelectedIndexChanged;
			cmbTimeConstant.SelectionChangeCommitted += cmbTimeConstant_SelectionChangeCommitted;
		}

		/// <summary>
		/// This must list exactly the same event and handler pairs as HookUIControls. Otherwise
		/// subscriptions would survive disposal or be duplicated on re-hooking.
		/// </summary>
		private void UnhookUIControls()
		{
			cbUseGreekChars.CheckedChanged -= cbUseGreekChars_CheckedChanged;
			cbUseVoltageTransducers.CheckedChanged -= cbUseVoltageTransducers_CheckedChanged;
			cbShowReferencePulse.CheckedChanged -= cbShowReferencePulse_CheckedChanged;
			cbShowResourceUsage.CheckedChanged -= cbShowResourceUsage_CheckedChanged;
			cbShowSetupOnDoubleClick.CheckedChanged -= cbShowSetupOnDoubleClick_CheckedChanged;
			cbUseColoredMeters.CheckedChanged -= cbUseColoredMeters_CheckedChanged;
			cbUseDigitalMeters.CheckedChanged -= cbUseDigitalMeters_CheckedChanged;
			cbUseShortenedMeterNames.CheckedChanged -= cbUseShortenedMeterNames_CheckedChanged;
			cmbTransducersSelection.SelectionChangeCommitted -= cmbTransducersSelection_SelectionChangeCommitted;
			cmbFilterSelection.SelectionChangeCommitted -= cmbFilterSelection_SelectionChangeCommitted;
			cmbAveragingMethod.SelectionChangeCommitted -= cmbAveragingSetting_SelectionChangeCommitted;
			cmbAveragingInterval.SelectionChangeCommitted -= cmbAveragingSetting_SelectionChangeCommitted;
			nudAveragingCycleEvents.ValueChanged -= cmbAveragingSetting_SelectionChangeCommitted;
			cbShowRTFDBAverageWarning.CheckedChanged -= cbShowRTFDBAverageWarning_CheckedChanged;
			cmbFluctuationMethod.SelectionChangeCommitted -= cmbFluctuationSetting_SelectionChangeCommitted;
			cmbFluctuationInterval.SelectionChangeCommitted -= cmbFluctuationSetting_SelectionChangeCommitted;
			nudFluctuationCycleEvents.ValueChanged -= cmbFluctuationSetting_SelectionChangeCommitted;
			cmbSetpointOutput.SelectedIndexChanged -= cmbSetpointOutput_SelectedIndexChanged;
			cmbTimeFormat.SelectedIndexChanged -= cmbTimeFormat_SelectedIndexChanged;
			cmbTimeConstant.SelectionChangeCommitted -= cmbTimeConstant_SelectionChangeCommitted;
		}

		#endregion UI setup

		#region Events

		/// <summary>
		/// A null selection is ignored, so the stored time constant keeps its previous value. This
		/// happens when nothing is selected or the item is of another type.
		/// </summary>
		private void cmbTimeConstant_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ComboBoxFormatter item = cmbTimeConstant.SelectedItem as ComboBoxFormatter;

			if (item == null)
			{
				return;
			}

			InstantaneousTimeConstant = item.Value;
		}

		private void cbUseGreekChars_CheckedChanged(object sender, EventArgs e)
		{
			UseGreekCharacters = cbUseGreekChars.Checked;
		}

		private void cbUseVoltageTransducers_CheckedChanged(object sender, EventArgs e)
		{
			UseVoltageTransducers = cbUseVoltageTransducers.Checked;
		}

		private void cbShowReferencePulse_CheckedChanged(object sender, EventArgs e)
		{
			ShowReferencePulseAndPosition = cbShowReferencePulse.Checked;
		}

		private void cbShowResourceUsage_CheckedChanged(object sender, EventArgs e)
		{
			ShowResourceUsage = cbShowResourceUsage.Checked;
		}

		private void cbShowSetupOnDoubleClick_CheckedChanged(object sender, EventArgs e)
		{
			ShowSetupOnDoubleClick = cbShowSetupOnDoubleClick.Checked;
		}

		private void cbUseColoredMeters_CheckedChanged(object sender, EventArgs e)
		{
			UseColoredMeters = cbUseColoredMeters.Checked;
		}

		private void cbUseDigitalMeters_CheckedChanged(object sender, EventArgs e)
		{
			UseDigitalMeters = cbUseDigitalMeters.Checked;
		}

		private void cbUseShortenedMeterNames_CheckedChanged(object sender, EventArgs e)
		{
			UseShortenedMeterNames = cbUseShortenedMeterNames.Checked;
		}

		/// <summary>
		/// Writes the flag of the chosen entry. A null selection or an item of another type is
		/// ignored.
		/// </summary>
		private void cmbTransducersSelection_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ComboBoxBooleanFormatter item = cmbTransducersSelection.SelectedItem as ComboBoxBooleanFormatter;

			if (item == null)
			{
				return;
			}

			UseUniqueTransducers = item.Value;
		}

		private void cmbFilterSelection_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ComboBoxBooleanFormatter item = cmbFilterSelection.SelectedItem as ComboBoxBooleanFormatter;

			if (item == null)
			{
				return;
			}

			UseIndependentFilters = item.Value;
		}

		/// <summary>
		/// Rebuilds AveragerSettings from the three averaging inputs. Switching into an RTFDB mode
		/// from a non-RTFDB mode first asks for confirmation while the global warning preference is
		/// on. For example, Interval to RTFDBSamples shows the warning, but RTFDBInterval to
		/// RTFDBSamples or RTFDBSamples to None does not.
		/// </summary>
		private void cmbAveragingSetting_SelectionChangeCommitted(object sender, EventArgs e)
		{
			AveragingModeComboItem mode = cmbAveragingMethod.SelectedItem as AveragingModeComboItem;
			IntervalComboItem interval = cmbAveragingInterval.SelectedItem as IntervalComboItem;

			// The original mode comes from the stored settings, not from the combo, so it is the
			// mode as it was before this edit.
			PWAveragingMode original = AveragerSettings.Mode;
			PWAveragingMode changed = mode.Mode;

			bool originalModeIsRTFDB = original == PWAveragingMode.RTFDBInterval || original == PWAveragingMode.RTFDBSamples;

			// The warning switch is read from Preferences.Instance directly, not from the abstract
			// ShowRTFDBAverageWarning property.
			if ((changed == PWAveragingMode.RTFDBInterval || changed == PWAveragingMode.RTFDBSamples) && !originalModeIsRTFDB && Preferences.Instance.ShowRTFDBAverageWarning)
			{
				ContentDoNotShowAgain doNotShowAgainCheckbox = new ContentDoNotShowAgain();

				LabelControl labelText = new LabelControl();
				labelText.LabelText = string.Format(Resources.IDS_RTFDBAVERAGING_ENABLED_MESSAGE, Environment.NewLine);

				PerceptionMessageBox messageBox = new PerceptionMessageBox
				{
					ContentControl = doNotShowAgainCheckbox,
					TitleControl = labelText,
					PerceptionMessageBoxButtons = PerceptionMessageBoxButtons.OKCancel,
					MessageBoxIcon = MessageBoxIcon.Warning,
					Text = Application.ProductName
				};

				DialogResult result = messageBox.ShowDialog(this);
				// ShowDialog does not dispose a modal form when it closes, so the form is disposed
				// explicitly here.
				messageBox.Dispose();

				// On Cancel, only the mode combo is reset to the stored mode. The interval combo
				// and the spinner keep whatever the user entered, and AveragerSettings is left
				// unchanged.
				if (result == DialogResult.Cancel)
				{
					AveragingModeComboItem.SetSelectedAveragingMode(cmbAveragingMethod, AveragerSettings);
					return;
				}

				// Ticking the checkbox turns the warning off for later switches; leaving it clear
				// keeps the warning on.
				Preferences.Instance.ShowRTFDBAverageWarning = !doNotShowAgainCheckbox.DontShowAgain;
			}

			// The spinner's decimal value is cast to int. Its designer range of 1 to 10000 keeps
			// the value within int.
			AveragerSettings = new AveragerSettings(changed, interval.Value, (int)nudAveragingCycleEvents.Value);
		}

		/// <summary>
		/// Rebuilds FluctuationSettings from the mode, interval and cycle count whenever any of the
		/// three fluctuation inputs changes. There is no confirmation step here.
		/// </summary>
		private void cmbFluctuationSetting_SelectionChangeCommitted(object sender, EventArgs e)
		{
			FluctuationModeComboItem mode = cmbFluctuationMethod.SelectedItem as FluctuationModeComboItem;
			IntervalComboItem interval = cmbFluctuationInterval.SelectedItem as IntervalComboItem;

			FluctuationSettings = new FluctuationSettings(mode.Mode, interval.Value, (int)nudFluctuationCycleEvents.Value);
		}

		private void cbShowRTFDBAverageWarning_CheckedChanged(object sender, EventArgs e)
		{
			ShowRTFDBAverageWarning = cbShowRTFDBAverageWarning.Checked;
		}

		/// <summary>
		/// This handler also runs when code changes the selection, because it is attached to
		/// SelectedIndexChanged.
		/// </summary>
		private void cmbSetpointOutput_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType> item = cmbSetpointOutput.SelectedItem as ComboBoxEnumerationFormatter<PWSetpointManagerOutputFileType>;

			if (item == null)
			{
				return;
			}

			SetpointManagerOutputFileType = item.Value;
		}

		private void cmbTimeFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBoxEnumerationFormatter<TimeFormat> item = cmbTimeFormat.SelectedItem as ComboBoxEnumerationFormatter<TimeFormat>;

			if (item == null)
			{
				return;
			}

			SelectedTimeFormat = item.Value;
		}

		/// <summary>
		/// Maps a changed property name to the matching control refresh. The case labels use nameof
		/// on this class's abstract properties, so the source must raise exactly those names; any
		/// other name is ignored. Most checkbox cases leave their handler attached, so setting
		/// Checked to a different value raises CheckedChanged, and its handler calls the setter
		/// again with the same value.
		/// </summary>
		protected void PreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(UseGreekCharacters):
					cbUseGreekChars.Checked = UseGreekCharacters;
					break;
				case nameof(UseVoltageTransducers):
					cbUseVoltageTransducers.Checked = UseVoltageTransducers;
					break;
				case nameof(UseUniqueTransducers):
					SetSelectedTransducersModeUI(cmbTransducersSelection, UseUniqueTransducers);
					break;
				case nameof(UseIndependentFilters):
					SetSelectedFilterModeUI(cmbFilterSelection, UseIndependentFilters);
					break;
				case nameof(ShowResourceUsage):
					cbShowResourceUsage.Checked = ShowResourceUsage;
					break;
				case nameof(AveragerSettings):
					SetSelectedAveragingSettingsUI(cmbAveragingMethod, cmbAveragingInterval, AveragerSettings);
					break;
				case nameof(SetpointManagerOutputFileType):
					SetSelectedSetpointManagerOutputUI(cmbSetpointOutput, SetpointManagerOutputFileType);
					break;
				case nameof(SelectedTimeFormat):
					SetSelectedTimeFormatUI(cmbTimeFormat, SelectedTimeFormat);
					break;
				case nameof(ShowReferencePulseAndPosition):
					cbShowReferencePulse.Checked = ShowReferencePulseAndPosition;
					break;
				case nameof(UseColoredMeters):
					cbUseColoredMeters.Checked = UseColoredMeters;
					break;
				case nameof(ShowSetupOnDoubleClick):
					// Here the handler is detached around the assignment, so refreshing this
					// checkbox never calls the ShowSetupOnDoubleClick setter.
					cbShowSetupOnDoubleClick.CheckedChanged -= cbShowSetupOnDoubleClick_CheckedChanged;
					cbShowSetupOnDoubleClick.Checked = ShowSetupOnDoubleClick;
					cbShowSetupOnDoubleClick.CheckedChanged += cbShowSetupOnDoubleClick_CheckedChanged;
					break;
				case nameof(UseDigitalMeters):
					cbUseDigitalMeters.Checked = UseDigitalMeters;
					break;
				case nameof(UseShortenedMeterNames):
					cbUseShortenedMeterNames.Checked = UseShortenedMeterNames;
					break;
				case nameof(FluctuationSettings):
					SetSelectedFluctuationSettingsUI(cmbFluctuationMethod, cmbFluctuationInterval, FluctuationSettings);
					break;
				case nameof(InstantaneousTimeConstant):
					UpdateTimeConstantUI();
					break;
				case nameof(ShowRTFDBAverageWarning):
					cbShowRTFDBAverageWarning.Checked = ShowRTFDBAverageWarning;
					break;
			}
		}
		#endregion Events
	}
}
