namespace Perception.PowerWizard.Data.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.7.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseGreekCharacters {
            get {
                return ((bool)(this["UseGreekCharacters"]));
            }
            set {
                this["UseGreekCharacters"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseVoltageTransducers {
            get {
                return ((bool)(this["UseVoltageTransducers"]));
            }
            set {
                this["UseVoltageTransducers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseUniqueTransducers {
            get {
                return ((bool)(this["UseUniqueTransducers"]));
            }
            set {
                this["UseUniqueTransducers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseIndependentFilters {
            get {
                return ((bool)(this["UseIndependentFilters"]));
            }
            set {
                this["UseIndependentFilters"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowResourceUsage {
            get {
                return ((bool)(this["ShowResourceUsage"]));
            }
            set {
                this["ShowResourceUsage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SetpointManagerAveragerSettings_Mode {
            get {
                return ((int)(this["SetpointManagerAveragerSettings_Mode"]));
            }
            set {
                this["SetpointManagerAveragerSettings_Mode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double SetpointManagerAveragerSettings_Interval {
            get {
                return ((double)(this["SetpointManagerAveragerSettings_Interval"]));
            }
            set {
                this["SetpointManagerAveragerSettings_Interval"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SetpointManagerOutputFileTypeDefault {
            get {
                return ((int)(this["SetpointManagerOutputFileTypeDefault"]));
            }
            set {
                this["SetpointManagerOutputFileTypeDefault"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowReferencePulseAndPositionSettings {
            get {
                return ((bool)(this["ShowReferencePulseAndPositionSettings"]));
            }
            set {
                this["ShowReferencePulseAndPositionSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseColoredMeters {
            get {
                return ((bool)(this["UseColoredMeters"]));
            }
            set {
                this["UseColoredMeters"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSetupOnDoubleClick {
            get {
                return ((bool)(this["ShowSetupOnDoubleClick"]));
            }
            set {
                this["ShowSetupOnDoubleClick"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseDigitalMeters {
            get {
                return ((bool)(this["UseDigitalMeters"]));
            }
            set {
                this["UseDigitalMeters"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseShortenedMeterNames {
            get {
                return ((bool)(this["UseShortenedMeterNames"]));
            }
            set {
                this["UseShortenedMeterNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Setting {
            get {
                return ((string)(this["Setting"]));
            }
            set {
                this["Setting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SelectedTimeFormat {
            get {
                return ((int)(this["SelectedTimeFormat"]));
            }
            set {
                this["SelectedTimeFormat"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfInt xmlns:xsd=\"http://ww" +
            "w.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\r\n" +
            "  <int>0</int>\r\n  <int>1</int>\r\n  <int>2</int>\r\n  <int>3</int>\r\n</ArrayOfInt>")]
        public int[] OptionalFormulas {
            get {
                return ((int[])(this["OptionalFormulas"]));
            }
            set {
                this["OptionalFormulas"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.001")]
        public double InstantaneousTimeConstant {
            get {
                return ((double)(this["InstantaneousTimeConstant"]));
            }
            set {
                this["InstantaneousTimeConstant"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int SetpointManagerAveragerSettings_Samples {
            get {
                return ((int)(this["SetpointManagerAveragerSettings_Samples"]));
            }
            set {
                this["SetpointManagerAveragerSettings_Samples"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowRTFDBAverageWarning {
            get {
                return ((bool)(this["ShowRTFDBAverageWarning"]));
            }
            set {
                this["ShowRTFDBAverageWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double FluctuationSettings_Interval {
            get {
                return ((double)(this["FluctuationSettings_Interval"]));
            }
            set {
                this["FluctuationSettings_Interval"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FluctuationSettings_Mode {
            get {
                return ((int)(this["FluctuationSettings_Mode"]));
            }
            set {
                this["FluctuationSettings_Mode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int FluctuationSettings_Samples {
            get {
                return ((int)(this["FluctuationSettings_Samples"]));
            }
            set {
                this["FluctuationSettings_Samples"] = value;
            }
        }
    }
}
