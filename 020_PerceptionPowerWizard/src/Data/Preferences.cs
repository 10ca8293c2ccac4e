/*
 * Holds the application's user preferences as one shared object whose live values start from the
 * persisted settings store (Settings.Default). Most preferences come in three forms: a live
 * property that raises PropertyChanged, a "Default" property that reads or writes the persisted
 * setting and saves the store at once, and a static "FactoryDefault" that reads the default
 * declared in the setting's metadata. LoadDefaultGenerics copies persisted values into the live
 * properties, and SaveDefaultGenerics writes the live values back; for the setpoint output file
 * type, the live value is held on SetpointManager.Instance. Read and write failures in the Default
 * properties are reported through DiagnosticsLogger.Assert, and the code then carries on with a
 * hard-coded fallback.
 */
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// A single shared instance that callers reach only through Instance; PropertyChanged
    /// notifications let bound views follow the live values.
    /// </summary>
    public sealed class Preferences : PropertyChanged // singleton class
    {
        /// <summary>
        /// Created once when the type is first used. All field initializers below run as part of
        /// this construction, so every live value is read from the store at that moment. Those
        /// reads are not inside try/catch, so an exception thrown there escapes the construction.
        /// </summary>
        private static readonly Preferences _instance = new Preferences();
        public static Preferences Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Private, so no second instance can be made; the body is empty because all state comes
        /// from the field initializers.
        /// </summary>
        private Preferences()
        {
        }

        #region instantainouse time constant

        /// <summary>
        /// Taken from the persisted setting at construction. A later write through
        /// InstantaneousTimeConstantDefault does not change this field; only LoadDefaultGenerics or
        /// a direct assignment does.
        /// </summary>
        private double _instantaneousTimeConstant = Settings.Default.InstantaneousTimeConstant;
        public double InstantaneousTimeConstant
        {
            get { return _instantaneousTimeConstant; }
            set
            {
                // Exact double comparison. An assignment that is equal to the current value raises
                // no notification, but any bit-level difference counts as a change.
                if (_instantaneousTimeConstant == value) return;
                _instantaneousTimeConstant = value;
                NotifyPropertyChanged("InstantaneousTimeConstant");
            }
        }
        public double InstantaneousTimeConstantDefault
        {
            get
            {
                // Reads the persisted value. If that read throws, the error is logged and the
                // getter falls through to the 0.001 fallback below.
                try { return Settings.Default.InstantaneousTimeConstant; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for InstantaneousTimeConstant setting: " + e.Message); }
                return 0.001;
            }
            set
            {
                try
                {
                    // Writes the setting and then calls Save right away, so every assignment
                    // persists the whole store on its own. A failure in either step is logged, and
                    // the live property is left as it was.
                    Settings.Default.InstantaneousTimeConstant = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for InstantaneousTimeConstant setting: " + e.Message); }
            }
        }
        /// <summary>
        /// Static, and independent of the current persisted value: it looks up the setting's
        /// declared metadata. If no setting by that name is declared, it returns 0.001.
        /// </summary>
        public static double InstantaneousTimeConstantFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["InstantaneousTimeConstant"];
                // The declared default is turned into text and then parsed with XmlConvert, which
                // always uses the invariant XML number format, so "0.001" gives 0.001 under any
                // culture. A parse failure is not caught here.
                if (value != null) { return XmlConvert.ToDouble(value.DefaultValue.ToString()); }
                return 0.001;
            }
        }

        #endregion

        #region SelectedTimeFormat 

        /// <summary>
        /// Persisted as an int and cast to TimeFormat. The cast does not check the value, so an int
        /// that matches no member still gives a TimeFormat value.
        /// </summary>
        private TimeFormat _selectedTimeFormat = (TimeFormat)Settings.Default.SelectedTimeFormat;
        public TimeFormat SelectedTimeFormat
        {
            get { return _selectedTimeFormat; }
            set
            {
                // Enum values are compared by value, so assigning the same member again raises no
                // notification.
                if (_selectedTimeFormat == value) return;
                _selectedTimeFormat = value;
                NotifyPropertyChanged("SelectedTimeFormat");
            }
        }
        public TimeFormat SelectedTimeFormatDefault
        {
            get
            {
                try { return (TimeFormat)Settings.Default.SelectedTimeFormat; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for SelectedTimeFormat setting: " + e.Message); }
                // Fallback after a failed read: the enum value whose underlying number is zero.
                return default(TimeFormat);
            }
            set
            {
                try
                {
                    // Stored as its underlying int, which matches the cast used when it is read
                    // back.
                    Settings.Default.SelectedTimeFormat = (int)value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for SelectedTimeFormat setting: " + e.Message); }
            }
        }
        public static TimeFormat SelectedTimeFormatFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["SelectedTimeFormat"];
                // Converts the declared default to the setting's declared type before casting to
                // the enum; if the setting is not declared, the zero value is returned.
                if (value != null) { return (TimeFormat)Convert.ChangeType(value.DefaultValue, value.PropertyType); }
                return default(TimeFormat);
            }
        }

        #endregion

        #region ShowReferencePulseAndPositionSettings 

        private bool _showReferencePulseAndPositionSettings = Settings.Default.ShowReferencePulseAndPositionSettings;
        public bool ShowReferencePulseAndPositionSettings
        {
            get { return _showReferencePulseAndPositionSettings; }
            set
            {
                if (_showReferencePulseAndPositionSettings == value) return;
                _showReferencePulseAndPositionSettings = value;
                NotifyPropertyChanged("ShowReferencePulseAndPositionSettings");
            }
        }
        /// <summary>
        /// On a failed read this falls back to true, whereas the factory default below falls back
        /// to false when the setting is not declared.
        /// </summary>
        public bool ShowReferencePulseAndPositionSettingsDefault
        {
            get
            {
                try { return Settings.Default.ShowReferencePulseAndPositionSettings; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for ShowReferencePulseAndPositionSettings setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.ShowReferencePulseAndPositionSettings = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for ShowReferencePulseAndPositionSettings setting: " + e.Message); }
            }
        }
        public static bool ShowReferencePulseAndPositionSettingsFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["ShowReferencePulseAndPositionSettings"];
                // A null lookup, meaning no setting of this name is declared, gives false;
                // otherwise the declared default is converted to the setting's type and unboxed as
                // bool.
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : false);
            }
        }

        #endregion

        #region GreekCharacters

        /// <summary>
        /// Follows the same pattern as the other boolean preferences: the live value is seeded at
        /// construction, the Default property saves immediately, and the factory default reads the
        /// metadata.
        /// </summary>
        private bool _useGreekCharacters = Settings.Default.UseGreekCharacters;
        public bool UseGreekCharacters
        {
            get { return _useGreekCharacters; }
            set
            {
                if (_useGreekCharacters == value) return;
                _useGreekCharacters = value;
                NotifyPropertyChanged("UseGreekCharacters");
            }
        }
        public bool UseGreekCharactersDefault
        {
            get
            {
                try { return Settings.Default.UseGreekCharacters; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for UseGreekCharacters setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.UseGreekCharacters = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for UseGreekCharacters setting: " + e.Message); }
            }
        }
        public static bool UseGreekCharactersFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["UseGreekCharacters"];
                // Unlike most of the boolean factory defaults, this one falls back to true when
                // the setting is not declared.
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : true);
            }
        }

        #endregion

        #region voltage transducers

        /// <summary>
        /// Seeded from the store when the instance is built, and changed later only by assignment
        /// or by LoadDefaultGenerics.
        /// </summary>
        private bool _useVoltageTransducers = Settings.Default.UseVoltageTransducers;
        public bool UseVoltageTransducers
        {
            get { return _useVoltageTransducers; }
            set
            {
                if (_useVoltageTransducers == value) return;
                _useVoltageTransducers = value;
                NotifyPropertyChanged("UseVoltageTransducers");
            }
        }
        public bool UseVoltageTransducersDefault
        {
            get
            {
                try { return Settings.Default.UseVoltageTransducers; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for UseVoltageTransducers setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.UseVoltageTransducers = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for UseVoltageTransducers setting: " + e.Message); }
            }
        }
        public static bool UseVoltageTransducersFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["UseVoltageTransducers"];
                // If the setting is not declared, this returns false.
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : false);
            }
        }

        #endregion

        #region use unique transducers

        /// <summary>
        /// Live value for unique transducers, seeded from the persisted setting at construction.
        /// </summary>
        private bool _useUniqueTransducers = Settings.Default.UseUniqueTransducers;
        public bool UseUniqueTransducers
        {
            get { return _useUniqueTransducers; }
            set
            {
                if (_useUniqueTransducers == value) return;
                _useUniqueTransducers = value;
                NotifyPropertyChanged("UseUniqueTransducers");
            }
        }
        public bool UseUniqueTransducersDefault
        {
            get
            {
                try { return Settings.Default.UseUniqueTransducers; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for UseUniqueTransducers setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.UseUniqueTransducers = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for UseUniqueTransducers setting: " + e.Message); }
            }
        }
        public static bool UseUniqueTransducersFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["UseUniqueTransducers"];
                // If the setting is not declared, this returns false.
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : false);
            }
        }

        #endregion

        #region use independent filters

        /// <summary>
        /// Live value for independent filters, seeded from the persisted setting at construction.
        /// </summary>
        private bool _useIndependentFilters = Settings.Default.UseIndependentFilters;
        public bool UseIndependentFilters
        {
            get { return _useIndependentFilters; }
            set
            {
                if (_useIndependentFilters == value) return;
                _useIndependentFilters = value;
                NotifyPropertyChanged("UseIndependentFilters");
            }
        }
        public bool UseIndependentFiltersDefault
        {
            get
            {
                try { return Settings.Default.UseIndependentFilters; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for UseIndependentFilters setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.UseIndependentFilters = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for UseIndependentFilters setting: " + e.Message); }
            }
        }
        public static bool UseIndependentFiltersFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["UseIndependentFilters"];
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : false);
            }
        }

        #endregion

        #region show resource usage

        /// <summary>
        /// Live value for resource usage display, seeded from the persisted setting at
        /// construction.
        /// </summary>
        private bool _showResourceUsage = Settings.Default.ShowResourceUsage;
        public bool ShowResourceUsage
        {
            get { return _showResourceUsage; }
            set
            {
                if (_showResourceUsage == value) return;
                _showResourceUsage = value;
                NotifyPropertyChanged("ShowResourceUsage");
            }
        }
        public bool ShowResourceUsageDefault
        {
            get
            {
                try { return Settings.Default.ShowResourceUsage; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for ShowResourceUsage setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.ShowResourceUsage = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for ShowResourceUsage setting: " + e.Message); }
            }
        }
        public static bool ShowResourceUsageFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["ShowResourceUsage"];
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : false);
            }
        }

        #endregion

        #region OptionalFormulasDefault 

        /// <summary>
        /// Has no live counterpart in this class; the list exists only in persisted form, as an int
        /// array. The getter builds a new list on each call, so changing the returned list does not
        /// touch the store until it is assigned back. For example, a stored [2, 5] becomes two
        /// PWOptionalFormulas values whose underlying numbers are 2 and 5.
        /// </summary>
        public List<PWOptionalFormulas> OptionalFormulasDefault
        {
            get { return ConvertArrayToList(Settings.Default.OptionalFormulas); }
            set
            {
                try
                {
                    Settings.Default.OptionalFormulas = ConvertListToArray(value);
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for OptionalFormulas setting: " + e.Message); }
                // Raised after the try/catch, so listeners are notified whether or not the save
                // succeeded.
                NotifyPropertyChanged("OptionalFormulasDefault");
            }
        }
        /// <summary>
        /// The declared default is XML text in the form XmlSerializer writes for a List&lt;int&gt;,
        /// for example
        /// &lt;ArrayOfInt&gt;&lt;int&gt;1&lt;/int&gt;&lt;int&gt;3&lt;/int&gt;&lt;/ArrayOfInt&gt;.
        /// It is deserialized, turned into an array and then into enum values. This getter has no
        /// exception handling, so malformed XML propagates to the caller.
        /// </summary>
        public static List<PWOptionalFormulas> OptionalFormulasFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["OptionalFormulas"];
                if (value != null) { return ConvertArrayToList(DeserializeXml<List<int>>(value.DefaultValue as string).ToArray()); }
                return new List<PWOptionalFormulas>();
            }
        }
        /// <summary>
        /// Deserializes a whole XML string into T; the using block disposes the reader even if
        /// deserialization throws.
        /// </summary>
        private static T DeserializeXml<T>(string xmlString)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new System.IO.StringReader(xmlString)) { return (T)serializer.Deserialize(reader); }
        }

        /// <summary>
        /// A null array gives an empty list. If anything throws, the list is cleared, so the caller
        /// gets an empty list rather than a partial one.
        /// </summary>
        public static List<PWOptionalFormulas> ConvertArrayToList(int[] array)
        {
            var rtn = new List<PWOptionalFormulas>();
            try { if (array != null) foreach (int a in array) { rtn.Add((PWOptionalFormulas)a); } }
            catch (Exception exc)
            {
                rtn.Clear();
                DiagnosticsLogger.Assert(false, @"Error converting array to list: " + exc.Message);
            }
            return rtn;
        }
        /// <summary>
        /// The reverse of ConvertArrayToList: each enum value is stored as its underlying int, and
        /// a null list gives an empty array, so a null assignment persists an empty list of
        /// formulas.
        /// </summary>
        private static int[] ConvertListToArray(List<PWOptionalFormulas> list)
        {
            var rtn = new List<int>();
            try { if (list != null) foreach (PWOptionalFormulas t in list) { var value = (int)t; rtn.Add(value); } }
            catch (Exception exc)
            {
                rtn.Clear();
                DiagnosticsLogger.Assert(false, @"Error converting array to list: " + exc.Message);
            }
            return rtn.ToArray();
        }

        #endregion

        #region SetpointManagerAveragerSettingsDefault

        /// <summary>
        /// Builds averager settings from three separately persisted values: mode as an int,
        /// interval and sample count. If any read or the constructor throws, it logs and returns
        /// Interval mode, 0.2 and 1. It is static so that the field initializer further down can
        /// call it.
        /// </summary>
        private static IPWAveragerSettings GetAveragerSettingsDefault()
        {
            try
            {
                return new AveragerSettings(
                    (PWAveragingMode)Settings.Default.SetpointManagerAveragerSettings_Mode,
                    Settings.Default.SetpointManagerAveragerSettings_Interval,
                    Settings.Default.SetpointManagerAveragerSettings_Samples);
            }
            catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message); }
            return new AveragerSettings(PWAveragingMode.Interval, 0.2, 1);
        }
        /// <summary>
        /// The getter builds a new object on every call, so two reads give two distinct instances.
        /// The setter splits the value across three settings and saves once; a null value throws
        /// inside the try and is only logged.
        /// </summary>
        public IPWAveragerSettings AveragerSettingsDefault
        {
            get { return GetAveragerSettingsDefault(); }
            set
            {
                try
                {
                    Settings.Default.SetpointManagerAveragerSettings_Mode = (int)value.Mode;
                    Settings.Default.SetpointManagerAveragerSettings_Interval = value.Interval;
                    Settings.Default.SetpointManagerAveragerSettings_Samples = value.Samples;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message); }
            }
        }
        /// <summary>
        /// Declared default for the averaging mode, as a raw int; 0 if the setting is not declared.
        /// </summary>
        public static int SetpointManagerAveragerSettings_ModeFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["SetpointManagerAveragerSettings_Mode"];
                if (value != null) { return (int)Convert.ChangeType(value.DefaultValue, value.PropertyType); }
                return 0;
            }
        }
        /// <summary>
        /// If the setting is not declared this returns 1, which differs from the 0.2 used by the
        /// fallbacks after a failed read.
        /// </summary>
        public static double SetpointManagerAveragerSettings_IntervalFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["SetpointManagerAveragerSettings_Interval"];
                if (value != null) { return (double)Convert.ChangeType(value.DefaultValue, value.PropertyType); }
                return 1d;
            }
        }
        /// <summary>
        /// Declared default sample count; 1 if the setting is not declared.
        /// </summary>
        public static int SetpointManagerAveragerSettings_SamplesFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["SetpointManagerAveragerSettings_Samples"];
                if (value != null) { return (int)Convert.ChangeType(value.DefaultValue, value.PropertyType); }
                return 1;
            }
        }
        /// <summary>
        /// Combines the three declared defaults above into one object. If the enum cast or the
        /// constructor throws, it falls back to Interval mode, 0.2 and 1.
        /// </summary>
        public static IPWAveragerSettings AveragerSettingsFactoryDefault
        {
            get
            {
                try
                {
                    return new AveragerSettings(
                        (PWAveragingMode)SetpointManagerAveragerSettings_ModeFactoryDefault,
                        SetpointManagerAveragerSettings_IntervalFactoryDefault,
                        SetpointManagerAveragerSettings_SamplesFactoryDefault);
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message); }
                return new AveragerSettings(PWAveragingMode.Interval, 0.2, 1);
            }
        }

        /// <summary>
        /// The key used in the store is produced by nameof, so renaming this property also changes
        /// the setting name that the factory default looks up.
        /// </summary>
        private bool _showRTFDBAverageWarning = Settings.Default.ShowRTFDBAverageWarning;
        public bool ShowRTFDBAverageWarning
        {
            get => _showRTFDBAverageWarning;
            set
            {
                if (_showRTFDBAverageWarning == value) return;
                _showRTFDBAverageWarning = value;
                NotifyPropertyChanged(nameof(ShowRTFDBAverageWarning));
            }
        }
        public bool ShowRTFDBAverageWarningDefault
        {
            get
            {
                try { return Settings.Default.ShowRTFDBAverageWarning; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, $"Error getting default for {nameof(ShowRTFDBAverageWarning)} setting: {e.Message}"); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.ShowRTFDBAverageWarning = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, $"Error setting default for {nameof(ShowRTFDBAverageWarning)} setting: {e.Message}"); }
            }
        }
        public static bool ShowRTFDBAverageWarningFactoryDefault
        {
            get
            {
                // nameof gives the string "ShowRTFDBAverageWarning", which must match the declared
                // setting's name for the lookup to find it.
                var value = Settings.Default.Properties[nameof(ShowRTFDBAverageWarning)];
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : false);
            }
        }

        /// <summary>
        /// A field initializer cannot use instance members, so the static helper is used to seed
        /// the live value from the store.
        /// </summary>
        private IPWAveragerSettings _averagerSettings = GetAveragerSettingsDefault();
        public IPWAveragerSettings AveragerSettings
        {
            get { return _averagerSettings; }
            set
            {
                // A null assignment is replaced with a new parameterless AveragerSettings, so the
                // live value is never null.
                if (value == null) value = new AveragerSettings();
                // The comparison is by reference, because it is on the interface type. An instance
                // with the same contents but a different identity still counts as a change and
                // raises a notification.
                if (value == _averagerSettings) return;
                _averagerSettings = value;
                NotifyPropertyChanged(nameof(AveragerSettings));
            }
        }

        #endregion

        #region SetpointManagerFluctuationSettings 

        /// <summary>
        /// Mirrors the averager helper for the fluctuation settings. On failure its fallback uses
        /// the zero value of PWFluctuationMode together with 0.2 and 1.
        /// </summary>
        private static IPWFluctuationSettings GetFluctuationSettingsDefault()
        {
            try
            {
                return new FluctuationSettings(
                    (PWFluctuationMode)Settings.Default.FluctuationSettings_Mode,
                    Settings.Default.FluctuationSettings_Interval,
                    Settings.Default.FluctuationSettings_Samples);
            }
            catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message); }
            return new FluctuationSettings(default(PWFluctuationMode), 0.2, 1);
        }

        /// <summary>
        /// The getter returns a new instance on each read. The setter persists mode, interval and
        /// samples as three settings with one save, and a null value is only logged.
        /// </summary>
        public IPWFluctuationSettings FluctuationSettingsDefault
        {
            get { return GetFluctuationSettingsDefault(); }
            set
            {
                try
                {
                    Settings.Default.FluctuationSettings_Mode = (int)value.Mode;
                    Settings.Default.FluctuationSettings_Interval = value.Interval;
                    Settings.Default.FluctuationSettings_Samples = value.Samples;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message); }
            }
        }

        /// <summary>
        /// Declared default for the fluctuation mode, as a raw int; 0 if the setting is not
        /// declared.
        /// </summary>
        public static int FluctuationSettings_ModeFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["FluctuationSettings_Mode"];
                if (value != null) { return (int)Convert.ChangeType(value.DefaultValue, value.PropertyType); }
                return 0;
            }
        }

        /// <summary>
        /// If the setting is not declared this returns 1, while the failure fallbacks use 0.2.
        /// </summary>
        public static double FluctuationSettings_IntervalFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["FluctuationSettings_Interval"];
                if (value != null) { return (double)Convert.ChangeType(value.DefaultValue, value.PropertyType); }
                return 1d;
            }
        }

        /// <summary>
        /// Declared default sample count for fluctuation; 1 if the setting is not declared.
        /// </summary>
        public static int FluctuationSettings_SamplesFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["FluctuationSettings_Samples"];
                if (value != null) { return (int)Convert.ChangeType(value.DefaultValue, value.PropertyType); }
                return 1;
            }
        }

        /// <summary>
        /// Builds the factory fluctuation settings from the three declared defaults above, with the
        /// same fallback as GetFluctuationSettingsDefault.
        /// </summary>
        public static IPWFluctuationSettings FluctuationSettingsFactoryDefault
        {
            get
            {
                try
                {
                    return new FluctuationSettings(
                        (PWFluctuationMode)FluctuationSettings_ModeFactoryDefault,
                        FluctuationSettings_IntervalFactoryDefault,
                        FluctuationSettings_SamplesFactoryDefault);
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message); }
                return new FluctuationSettings(default(PWFluctuationMode), 0.2, 1);
            }
        }
        /// <summary>
        /// Seeded through the static helper for the same reason as _averagerSettings.
        /// </summary>
        private IPWFluctuationSettings _fluctuationSettings = GetFluctuationSettingsDefault();
        public IPWFluctuationSettings FluctuationSettings
        {
            get => _fluctuationSettings;
            set
            {
                // A null assignment becomes a new parameterless FluctuationSettings; the check
                // that follows compares references, so any new instance counts as a change.
                if (value == null) value = new FluctuationSettings();
                if (value == _fluctuationSettings) return;
                _fluctuationSettings = value;
                NotifyPropertyChanged(nameof(FluctuationSettings));
            }
        }

        #endregion

        #region SetpointManagerOutputFileTypeDefault 

        /// <summary>
        /// Only the persisted side lives here; the live value is
        /// SetpointManager.Instance.OutputFileType, which the load and save methods below copy to
        /// and from.
        /// </summary>
        public PWSetpointManagerOutputFileType SetpointManagerOutputFileTypeDefault
        {
            get
            {
                try { return (PWSetpointManagerOutputFileType)Settings.Default.SetpointManagerOutputFileTypeDefault; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerOutputDefault setting: " + e.Message); }
                // Fallback after a failed read: the enum's zero value.
                return default(PWSetpointManagerOutputFileType);
            }
            set
            {
                try
                {
                    Settings.Default.SetpointManagerOutputFileTypeDefault = (int)value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for SetpointManagerOutputDefault setting: " + e.Message); }
            }
        }
        public static PWSetpointManagerOutputFileType SetpointManagerOutputFileTypeFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["SetpointManagerOutputFileTypeDefault"];
                // Converts the declared default to the setting's declared type before the enum
                // cast; the zero value is returned if the setting is not declared.
                if (value != null) { return (PWSetpointManagerOutputFileType)Convert.ChangeType(value.DefaultValue, value.PropertyType); }
                return default(PWSetpointManagerOutputFileType);
            }
        }

        #endregion

        #region show colored meters

        /// <summary>
        /// Live value for colored meters, seeded from the persisted setting at construction.
        /// </summary>
        private bool _useColoredMeters = Settings.Default.UseColoredMeters;
        public bool UseColoredMeters
        {
            get { return _useColoredMeters; }
            set
            {
                if (_useColoredMeters == value) return;
                _useColoredMeters = value;
                NotifyPropertyChanged("UseColoredMeters");
            }
        }
        public bool UseColoredMetersDefault
        {
            get
            {
                try { return Settings.Default.UseColoredMeters; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for UseColoredMeters setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.UseColoredMeters = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for UseColoredMeters setting: " + e.Message); }
            }
        }
        public static bool UseColoredMetersFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["UseColoredMeters"];
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : false);
            }
        }

        #endregion

        #region show properties on double click

        /// <summary>
        /// Live value for opening setup on double click, seeded from the persisted setting at
        /// construction.
        /// </summary>
        private bool _showSetupOnDoubleClick = Settings.Default.ShowSetupOnDoubleClick;
        public bool ShowSetupOnDoubleClick
        {
            get { return _showSetupOnDoubleClick; }
            set
            {
                if (_showSetupOnDoubleClick == value) return;
                _showSetupOnDoubleClick = value;
                NotifyPropertyChanged("ShowSetupOnDoubleClick");
            }
        }
        public bool ShowSetupOnDoubleClickDefault
        {
            get
            {
                try { return Settings.Default.ShowSetupOnDoubleClick; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for ShowSetupOnDoubleClick setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.ShowSetupOnDoubleClick = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for ShowProperties setting: " + e.Message); }
            }
        }
        public static bool ShowSetupOnDoubleClickFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["ShowSetupOnDoubleClick"];
                // Unlike most of the boolean factory defaults, this one falls back to true when
                // the setting is not declared.
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : true);
            }
        }

        #endregion

        #region use digital meters

        /// <summary>
        /// Live value for digital meters, seeded from the persisted setting at construction.
        /// </summary>
        private bool _useDigitalMeters = Settings.Default.UseDigitalMeters;
        public bool UseDigitalMeters
        {
            get { return _useDigitalMeters; }
            set
            {
                if (_useDigitalMeters == value) return;
                _useDigitalMeters = value;
                NotifyPropertyChanged("UseDigitalMeters");
            }
        }
        public bool UseDigitalMetersDefault
        {
            get
            {
                try { return Settings.Default.UseDigitalMeters; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for UseDigitalMeters setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.UseDigitalMeters = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for UseDigitalMeters setting: " + e.Message); }
            }
        }
        public static bool UseDigitalMetersFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["UseDigitalMeters"];
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : false);
            }
        }

        #endregion

        #region use shortened meter names

        /// <summary>
        /// Backs UseShortenedMeterNames and is seeded from the persisted setting at construction.
        /// </summary>
        private bool _useShortedMeterNames = Settings.Default.UseShortenedMeterNames;
        public bool UseShortenedMeterNames
        {
            get { return _useShortedMeterNames; }
            set
            {
                if (_useShortedMeterNames == value) return;
                _useShortedMeterNames = value;
                NotifyPropertyChanged("UseShortenedMeterNames");
            }
        }
        public bool UseShortenedMeterNamesDefault
        {
            get
            {
                try { return Settings.Default.UseShortenedMeterNames; }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error getting default for UseShortenedMeterNames setting: " + e.Message); }
                return true;
            }
            set
            {
                try
                {
                    Settings.Default.UseShortenedMeterNames = value;
                    Settings.Default.Save();
                }
                catch (Exception e) { DiagnosticsLogger.Assert(false, "Error setting default for UseShortenedMeterNames setting: " + e.Message); }
            }
        }
        public static bool UseShortenedMeterNamesFactoryDefault
        {
            get
            {
                var value = Settings.Default.Properties["UseShortenedMeterNames"];
                // Falls back to true when the setting is not declared.
                return (value != null ? (bool)Convert.ChangeType(value.DefaultValue, value.PropertyType) : true);
            }
        }

        #endregion

        #region load default values

        /// <summary>
        /// Copies every persisted value into its live property; OptionalFormulas is not included
        /// because it has no live property. Because this is the single instance, Instance is this
        /// object. Notifications fire one at a time in the order listed, so a handler that reads
        /// other preferences partway through may see some old and some new values. The averager and
        /// fluctuation assignments always notify, because their Default getters return new
        /// instances.
        /// </summary>
        public void LoadDefaultGenerics()
        {
            Instance.UseGreekCharacters = Instance.UseGreekCharactersDefault;
            Instance.UseVoltageTransducers = Instance.UseVoltageTransducersDefault;
            Instance.UseUniqueTransducers = Instance.UseUniqueTransducersDefault;
            Instance.UseIndependentFilters = Instance.UseIndependentFiltersDefault;
            Instance.ShowResourceUsage = Instance.ShowResourceUsageDefault;
            Instance.AveragerSettings = Instance.AveragerSettingsDefault;
            Instance.FluctuationSettings = Instance.FluctuationSettingsDefault;
            Instance.ShowReferencePulseAndPositionSettings = Instance.ShowReferencePulseAndPositionSettingsDefault;
            Instance.UseColoredMeters = Instance.UseColoredMetersDefault;
            Instance.ShowSetupOnDoubleClick = Instance.ShowSetupOnDoubleClickDefault;
            Instance.UseDigitalMeters = Instance.UseDigitalMetersDefault;
            Instance.UseShortenedMeterNames = Instance.UseShortenedMeterNamesDefault;
            Instance.SelectedTimeFormat = Instance.SelectedTimeFormatDefault;
            Instance.InstantaneousTimeConstant = Instance.InstantaneousTimeConstantDefault;
            Instance.ShowRTFDBAverageWarning = Instance.ShowRTFDBAverageWarningDefault;
            // The output file type is pushed to SetpointManager rather than stored here, so that
            // singleton must be usable whenever this runs.
            SetpointManager.Instance.OutputFileType = Instance.SetpointManagerOutputFileTypeDefault;
        }

        /// <summary>
        /// The reverse of LoadDefaultGenerics. Each assignment goes through a Default setter that
        /// calls Save on its own, so one call saves the store 16 times. A failure in one setter is
        /// logged, and the remaining assignments still run.
        /// </summary>
        public void SaveDefaultGenerics()
        {
            Instance.UseGreekCharactersDefault = Instance.UseGreekCharacters;
            Instance.UseVoltageTransducersDefault = Instance.UseVoltageTransducers;
            Instance.UseUniqueTransducersDefault = Instance.UseUniqueTransducers;
            Instance.UseIndependentFiltersDefault = Instance.UseIndependentFilters;
            Instance.ShowResourceUsageDefault = Instance.ShowResourceUsage;
            Instance.AveragerSettingsDefault = Instance.AveragerSettings;
            Instance.FluctuationSettingsDefault = Instance.FluctuationSettings;
            Instance.ShowReferencePulseAndPositionSettingsDefault = Instance.ShowReferencePulseAndPositionSettings;
            Instance.UseColoredMetersDefault = Instance.UseColoredMeters;
            Instance.ShowSetupOnDoubleClickDefault = Instance.ShowSetupOnDoubleClick;
            Instance.UseDigitalMetersDefault = Instance.UseDigitalMeters;
            Instance.UseShortenedMeterNamesDefault = Instance.UseShortenedMeterNames;
            Instance.SelectedTimeFormatDefault = Instance.SelectedTimeFormat;
            Instance.InstantaneousTimeConstantDefault = Instance.InstantaneousTimeConstant;
            Instance.ShowRTFDBAverageWarningDefault = Instance.ShowRTFDBAverageWarning;
            Instance.SetpointManagerOutputFileTypeDefault = SetpointManager.Instance.OutputFileType;
        }

        #endregion
    }
}
