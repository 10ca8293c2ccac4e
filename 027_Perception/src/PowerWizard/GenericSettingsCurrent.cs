/*
 * Presents the live application settings through the property set defined by GenericSettingsBase,
 * so that editing a property changes the running preferences directly. Every override reads and
 * writes straight through to the Preferences singleton, except SetpointManagerOutputFileType,
 * which goes to the SetpointManager singleton. The constructor subscribes to change notifications
 * from both singletons. The two handlers translate those notifications into
 * PreferencesPropertyChanged calls, named after this class's own property names, so that listeners
 * see changes made from anywhere. The Disposed handler removes both subscriptions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
	/// <summary>
	/// No state of its own: the singletons hold every value, so several instances always show the
	/// same settings.
	/// </summary>
	internal class GenericSettingsCurrent : GenericSettingsBase
	{
		/// <summary>
		/// The two subscriptions are made here and undone in OnDisposed; the handler passed to each
		/// Unhook call is built from the same instance method that was hooked.
		/// </summary>
		public GenericSettingsCurrent()
		{
			Disposed += new EventHandler(OnDisposed);
			Preferences.Instance.HookPropertyChanged(new PropertyChangedEventHandler(OnPreferencesPropertyChanged));
			(Data.SetpointManager.Instance as INotifyPropertyChanged).HookPropertyChanged(new PropertyChangedEventHandler(OnSetpointMangerPropertyChanged));
		}

		/// <summary>
		/// Runs when the Disposed event fires and detaches this instance's handlers from both
		/// singletons.
		/// </summary>
		void OnDisposed(object sender, EventArgs e)
		{
			Preferences.Instance.UnhookPropertyChanged(new PropertyChangedEventHandler(OnPreferencesPropertyChanged));
			(Data.SetpointManager.Instance as INotifyPropertyChanged).UnhookPropertyChanged(new PropertyChangedEventHandler(OnSetpointMangerPropertyChanged));
		}
		/// <summary>
		/// Each getter and setter from here on goes straight to the live Preferences value, with no
		/// copy and no deferred apply, so a set takes effect at once.
		/// </summary>
		protected override bool ShowReferencePulseAndPosition
		{
			get { return Preferences.Instance.ShowReferencePulseAndPositionSettings; }
			set { Preferences.Instance.ShowReferencePulseAndPositionSettings = value; }
		}
		protected override TimeFormat SelectedTimeFormat
		{
			get { return Preferences.Instance.SelectedTimeFormat; }
			set { Preferences.Instance.SelectedTimeFormat = value; }
		}
		protected override double InstantaneousTimeConstant
		{
			get { return Preferences.Instance.InstantaneousTimeConstant; }
			set { Preferences.Instance.InstantaneousTimeConstant = value; }
		}
		protected override bool UseGreekCharacters
		{
			get { return Preferences.Instance.UseGreekCharacters; }
			set { Preferences.Instance.UseGreekCharacters = value; }
		}
		protected override bool UseVoltageTransducers
		{
			get { return Preferences.Instance.UseVoltageTransducers; }
			set { Preferences.Instance.UseVoltageTransducers = value; }
		}
		protected override bool UseUniqueTransducers
		{
			get { return Preferences.Instance.UseUniqueTransducers; }
			set { Preferences.Instance.UseUniqueTransducers = value; }
		}
		protected override bool UseIndependentFilters
		{
			get { return Preferences.Instance.UseIndependentFilters; }
			set { Preferences.Instance.UseIndependentFilters = value; }
		}
		protected override bool ShowResourceUsage
		{
			get { return Preferences.Instance.ShowResourceUsage; }
			set { Preferences.Instance.ShowResourceUsage = value; }
		}
		protected override IPWAveragerSettings AveragerSettings
		{
			get { return Preferences.Instance.AveragerSettings; }
			set { Preferences.Instance.AveragerSettings = value; }
		}
		/// <summary>
		/// The one property backed by SetpointManager rather than Preferences; its change notice
		/// arrives through OnSetpointMangerPropertyChanged instead of the preferences handler.
		/// </summary>
		protected override PWSetpointManagerOutputFileType SetpointManagerOutputFileType
		{
			get { return Data.SetpointManager.Instance.OutputFileType; }
			set { Data.SetpointManager.Instance.OutputFileType = value; }
		}
		protected override bool UseColoredMeters
		{
			get { return Preferences.Instance.UseColoredMeters; }
			set { Preferences.Instance.UseColoredMeters = value; }
		}
		protected override bool ShowSetupOnDoubleClick
		{
			get { return Preferences.Instance.ShowSetupOnDoubleClick; }
			set { Preferences.Instance.ShowSetupOnDoubleClick = value; }
		}
		protected override bool UseDigitalMeters
		{
			get { return Preferences.Instance.UseDigitalMeters; }
			set { Preferences.Instance.UseDigitalMeters = value; }
		}
		protected override bool UseShortenedMeterNames
		{
			get { return Preferences.Instance.UseShortenedMeterNames; }
			set { Preferences.Instance.UseShortenedMeterNames = value; }
		}
		protected override bool ShowRTFDBAverageWarning
		{
			get { return Preferences.Instance.ShowRTFDBAverageWarning; }
			set { Preferences.Instance.ShowRTFDBAverageWarning = value; }
		}
		protected override IPWFluctuationSettings FluctuationSettings
		{
			get { return Preferences.Instance.FluctuationSettings; }
			set { Preferences.Instance.FluctuationSettings = value; }
		}
		/// <summary>
		/// Re-raises a Preferences change under the matching override name; a property name not
		/// listed here, such as SelectedTimeFormat, is ignored and raises nothing.
		/// </summary>
		void OnPreferencesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "UseGreekCharacters":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseGreekCharacters"));
					break;
				case "UseVoltageTransducers":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseVoltageTransducers"));
					break;
				case "UseUniqueTransducers":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseUniqueTransducers"));
					break;
				case "UseIndependentFilters":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseIndependentFilters"));
					break;
				case "ShowResourceUsage":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ShowResourceUsage"));
					break;
				// The Preferences name carries a "Settings" suffix that the override lacks, so the
				// event is renamed here rather than passed through unchanged.
				case "ShowReferencePulseAndPositionSettings":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ShowReferencePulseAndPosition"));
					break;
				case "UseColoredMeters": 
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseColoredMeters"));
					break;
				case "ShowSetupOnDoubleClick":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ShowSetupOnDoubleClick"));
					break;
				case "UseDigitalMeters":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseDigitalMeters"));
					break;
				case "UseShortenedMeterNames":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseShortenedMeterNames"));
					break;
                case "InstantaneousTimeConstant":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("InstantaneousTimeConstant"));
					break;
				case "AveragerSettings":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AveragerSettings"));
					break;
				case "FluctuationSettings":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FluctuationSettings"));
					break;
				case "ShowRTFDBAverageWarning":
					this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ShowRTFDBAverageWarning"));
					break;
			}
		}
		/// <summary>
		/// Only OutputFileType is forwarded, renamed to SetpointManagerOutputFileType; every other
		/// SetpointManager change is dropped.
		/// </summary>
		void OnSetpointMangerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "OutputFileType")
			{
				this.PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SetpointManagerOutputFileType"));
			}
		}
	}
}
