/*
 * Provides an editable working copy of the stored default settings, using the same property set as
 * GenericSettingsBase, so the defaults can be changed without touching Preferences until they are
 * committed. Each value lives in a private field. The fields are filled from the Preferences
 * "…Default" values by LoadDefaults, or from static factory constants by LoadFactoryDefault. Both
 * loaders then call SetupUI. Apply is the only path that writes the fields back to the Preferences
 * defaults. While the object is alive, it also listens for changes to those Preferences defaults
 * and re-raises them under its own property names. It stops listening when disposed.
 */
using System;
using System.ComponentModel;

using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
	/// <summary>
	/// Unlike the live-settings variant, nothing is persisted until Apply is called; discarding the
	/// instance discards the edits.
	/// </summary>
	public class GenericSettingsDefault : GenericSettingsBase
	{
		/// <summary>
		/// Working copies, one per override property; LoadDefaults, LoadFactoryDefault and Apply
		/// each touch all sixteen.
		/// </summary>
		bool _showReferencePulseAndPositionSettings;
		bool _useGreekCharacters;
		bool _useVoltageTransducers;
		bool _useUniqueTransducers;
		bool _useIndependentFilters;
		bool _showResourceUsage;
		/// <summary>
		/// Backs the AveragerSettings property despite its name; Apply and LoadDefaults pair it
		/// with AveragerSettingsDefault.
		/// </summary>
		IPWAveragerSettings _setpointManagerAveragerSettings;
		PWSetpointManagerOutputFileType _setpointManagerOutputFileType;
		bool _useColoredMeters;
		bool _showSetupOnDoubleClick;
		bool _useDigitalMeters;
		/// <summary>
		/// Backs UseShortenedMeterNames; the field's spelling differs from the property and
		/// preference names.
		/// </summary>
		bool _useShortedMeterNames;
		TimeFormat _selectedTimeFormat;
		double _instantaneousTimeConstant;
		bool _showRTFDBAverageWarning;
		IPWFluctuationSettings _fluctuationSettings;

		/// <summary>
		/// LoadDefaults runs before the Preferences subscription is made, so filling the fields and
		/// calling SetupUI happen without this instance receiving any change notices.
		/// </summary>
		public GenericSettingsDefault()
		{
			this.LoadDefaults();

			Disposed += new EventHandler(OnDisposed);
			Preferences.Instance.HookPropertyChanged(new PropertyChangedEventHandler(OnPreferencesPropertyChanged));
		}

		/// <summary>
		/// Removes the Preferences subscription made in the constructor.
		/// </summary>
		void OnDisposed(object sender, EventArgs e)
		{
			Preferences.Instance.UnhookPropertyChanged(new PropertyChangedEventHandler(OnPreferencesPropertyChanged));
		}
		/// <summary>
		/// Most setters here only store into the field and raise no notification; the new value
		/// reaches Preferences only through Apply.
		/// </summary>
		protected override bool ShowReferencePulseAndPosition
		{
			get { return _showReferencePulseAndPositionSettings; }
			set { _showReferencePulseAndPositionSettings = value; }
		}
		protected override TimeFormat SelectedTimeFormat
		{
			get { return _selectedTimeFormat; }
			set { _selectedTimeFormat = value; }
		}
		protected override double InstantaneousTimeConstant
		{
			get { return _instantaneousTimeConstant; }
			set { _instantaneousTimeConstant = value; }
		}
		protected override bool UseGreekCharacters
		{
			get { return _useGreekCharacters; }
			set { _useGreekCharacters = value; }
		}
		protected override bool UseVoltageTransducers
		{
			get { return _useVoltageTransducers; }
			set { _useVoltageTransducers = value; }
		}
		protected override bool UseUniqueTransducers
		{
			get { return _useUniqueTransducers; }
			set { _useUniqueTransducers = value; }
		}
		protected override bool UseIndependentFilters
		{
			get { return _useIndependentFilters; }
			set { _useIndependentFilters = value; }
		}
		protected override bool ShowResourceUsage
		{
			get { return _showResourceUsage; }
			set { _showResourceUsage = value; }
		}
        /// <summary>
        /// Unlike the plain setters, this one and FluctuationSettings also raise
        /// PreferencesPropertyChanged, so listeners learn of the new object at once even though
        /// Preferences is not yet updated.
        /// </summary>
        protected override IPWAveragerSettings AveragerSettings
		{
			get { return _setpointManagerAveragerSettings; }
			set 
			{
				_setpointManagerAveragerSettings = value;
				PreferencesPropertyChanged(this, new PropertyChangedEventArgs("AveragerSettings"));
			}
		}
		protected override IPWFluctuationSettings FluctuationSettings
		{
			get { return _fluctuationSettings; }
			set
			{
				_fluctuationSettings = value;
				PreferencesPropertyChanged(this, new PropertyChangedEventArgs("FluctuationSettings"));
			}
		}
		/// <summary>
		/// Held locally like the others; Apply writes it to
		/// Preferences.SetpointManagerOutputFileTypeDefault, not to SetpointManager.
		/// </summary>
		protected override PWSetpointManagerOutputFileType SetpointManagerOutputFileType
		{
			get { return _setpointManagerOutputFileType; }
			set { _setpointManagerOutputFileType = value; }
		}
		protected override bool UseColoredMeters
		{
			get { return _useColoredMeters; }
			set { _useColoredMeters = value; }
		}
		protected override bool ShowSetupOnDoubleClick
		{
			get { return _showSetupOnDoubleClick; }
			set { _showSetupOnDoubleClick = value; }
		}
		protected override bool UseDigitalMeters
		{
			get { return _useDigitalMeters; }
			set { _useDigitalMeters = value; }
		}
		protected override bool UseShortenedMeterNames
		{
			get { return _useShortedMeterNames; }
			set { _useShortedMeterNames = value; }
		}
		protected override bool ShowRTFDBAverageWarning
		{
			get { return _showRTFDBAverageWarning; }
			set { _showRTFDBAverageWarning = value; }
		}
		/// <summary>
		/// Maps each "…Default" preference name to the override name without its suffix, for
		/// example "UseColoredMetersDefault" to "UseColoredMeters". Only the notification is
		/// forwarded: the fields are not refreshed here, so the getters keep returning the local
		/// copy until LoadDefaults runs again. SelectedTimeFormatDefault has no case, so it raises
		/// nothing.
		/// </summary>
		void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "UseGreekCharactersDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("UseGreekCharacters"));
					break;
				case "UseVoltageTransducersDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("UseVoltageTransducers"));
					break;
				case "UseUniqueTransducersDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("UseUniqueTransducers"));
					break;
				case "UseIndependentFiltersDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("UseIndependentFilters"));
					break;
				case "ShowResourceUsageDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("ShowResourceUsage"));
					break;
				case "SetpointManagerOutputFileTypeDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("SetpointManagerOutputFileType"));
					break;
				case "ShowReferencePulseAndPositionSettingsDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("ShowReferencePulseAndPosition"));
					break;
				case "UseColoredMetersDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("UseColoredMeters"));
					break;
				case "ShowSetupOnDoubleClickDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("ShowSetupOnDoubleClick"));
					break;
				case "UseDigitalMetersDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("UseDigitalMeters"));
					break;
				case "UseShortenedMeterNamesDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("UseShortenedMeterNames"));
					break;
                case "InstantaneousTimeConstantDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("InstantaneousTimeConstant"));
					break;
				case "AveragerSettingsDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("AveragerSettings"));
					break;
                case "ShowRTFDBAverageWarningDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("ShowRTFDBAverageWarning"));
					break;
				case "FluctuationSettingsDefault":
					this.PreferencesPropertyChanged(this, new PropertyChangedEventArgs("FluctuationSettings"));
					break;
			}
		}

		/// <summary>
		/// Commits all sixteen working values to the Preferences default properties in a fixed
		/// order. Each assignment may raise a Preferences change that OnPreferencesPropertyChanged
		/// then forwards as a PreferencesPropertyChanged call. The two settings objects are
		/// assigned by reference.
		/// </summary>
		public void Apply()
		{
			Preferences.Instance.UseGreekCharactersDefault = _useGreekCharacters;
			Preferences.Instance.UseVoltageTransducersDefault = _useVoltageTransducers;
			Preferences.Instance.UseUniqueTransducersDefault = _useUniqueTransducers;
			Preferences.Instance.UseIndependentFiltersDefault = _useIndependentFilters;
			Preferences.Instance.ShowResourceUsageDefault = _showResourceUsage;
			Preferences.Instance.SetpointManagerOutputFileTypeDefault = _setpointManagerOutputFileType;
			Preferences.Instance.ShowReferencePulseAndPositionSettingsDefault = _showReferencePulseAndPositionSettings;
			Preferences.Instance.UseColoredMetersDefault = _useColoredMeters;
			Preferences.Instance.ShowSetupOnDoubleClickDefault = _showSetupOnDoubleClick;
			Preferences.Instance.UseDigitalMetersDefault = _useDigitalMeters;
			Preferences.Instance.UseShortenedMeterNamesDefault = _useShortedMeterNames;
			Preferences.Instance.SelectedTimeFormatDefault = _selectedTimeFormat;
            Preferences.Instance.InstantaneousTimeConstantDefault = _instantaneousTimeConstant;
            Preferences.Instance.AveragerSettingsDefault = _setpointManagerAveragerSettings;
            Preferences.Instance.ShowRTFDBAverageWarningDefault = _showRTFDBAverageWarning;
			Preferences.Instance.FluctuationSettingsDefault = _fluctuationSettings;
		}

		/// <summary>
		/// Discards unapplied edits by re-reading every field from the Preferences default
		/// properties. It raises no per-property notifications; SetupUI at the end is the step that
		/// refreshes whatever it drives.
		/// </summary>
		public void LoadDefaults()
		{
            _useGreekCharacters = Preferences.Instance.UseGreekCharactersDefault;
            _useVoltageTransducers = Preferences.Instance.UseVoltageTransducersDefault;
            _useUniqueTransducers = Preferences.Instance.UseUniqueTransducersDefault;
            _useIndependentFilters = Preferences.Instance.UseIndependentFiltersDefault;
            _showResourceUsage = Preferences.Instance.ShowResourceUsageDefault;
            _setpointManagerOutputFileType = Preferences.Instance.SetpointManagerOutputFileTypeDefault;
            _showReferencePulseAndPositionSettings = Preferences.Instance.ShowReferencePulseAndPositionSettingsDefault;
            _useColoredMeters = Preferences.Instance.UseColoredMetersDefault;
            _showSetupOnDoubleClick = Preferences.Instance.ShowSetupOnDoubleClickDefault;
            _useDigitalMeters = Preferences.Instance.UseDigitalMetersDefault;
			_useShortedMeterNames = Preferences.Instance.UseShortenedMeterNamesDefault;
			_selectedTimeFormat = Preferences.Instance.SelectedTimeFormatDefault;
            _instantaneousTimeConstant = Preferences.Instance.InstantaneousTimeConstantDefault;
            _setpointManagerAveragerSettings = Preferences.Instance.AveragerSettingsDefault;
            _showRTFDBAverageWarning = Preferences.Instance.ShowRTFDBAverageWarningDefault;
			_fluctuationSettings = Preferences.Instance.FluctuationSettingsDefault;
			// Called only after every field is assigned, so anything it reads through the
			// overrides sees the complete new set.
			this.SetupUI();
		}

		/// <summary>
		/// Resets the working copy to the static factory values but does not touch Preferences;
		/// Apply must follow to make the reset stick. As with LoadDefaults, SetupUI runs last.
		/// </summary>
		public void LoadFactoryDefault()
		{
			_useGreekCharacters = Preferences.UseGreekCharactersFactoryDefault;
			_useVoltageTransducers = Preferences.UseVoltageTransducersFactoryDefault;
			_useUniqueTransducers = Preferences.UseUniqueTransducersFactoryDefault;
			_useIndependentFilters = Preferences.UseIndependentFiltersFactoryDefault;
			_showResourceUsage = Preferences.ShowResourceUsageFactoryDefault;
			_setpointManagerAveragerSettings = Preferences.AveragerSettingsFactoryDefault;
			_setpointManagerOutputFileType = Preferences.SetpointManagerOutputFileTypeFactoryDefault;
			_showReferencePulseAndPositionSettings = Preferences.ShowReferencePulseAndPositionSettingsFactoryDefault;
			_useColoredMeters = Preferences.UseColoredMetersFactoryDefault;
			_showSetupOnDoubleClick = Preferences.ShowSetupOnDoubleClickFactoryDefault;
			_useDigitalMeters = Preferences.UseDigitalMetersFactoryDefault;
			_useShortedMeterNames = Preferences.UseShortenedMeterNamesFactoryDefault;
			_selectedTimeFormat = Preferences.SelectedTimeFormatFactoryDefault;
			_instantaneousTimeConstant = Preferences.InstantaneousTimeConstantFactoryDefault;
			// This value comes from the Preferences instance's current default, not from a static
			// factory member, so its result depends on what is stored at the time.
			_showRTFDBAverageWarning = Preferences.Instance.ShowRTFDBAverageWarningDefault;
			_fluctuationSettings = Preferences.FluctuationSettingsFactoryDefault;
			this.SetupUI();
		}
	}
}
