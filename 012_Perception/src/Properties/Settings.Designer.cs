namespace Perception.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AskForPerceptionStartSelection {
            get {
                return ((bool)(this["AskForPerceptionStartSelection"]));
            }
            set {
                this["AskForPerceptionStartSelection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AskForUserMode {
            get {
                return ((bool)(this["AskForUserMode"]));
            }
            set {
                this["AskForUserMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AskStartInFreeModeWhenNoLicense {
            get {
                return ((bool)(this["AskStartInFreeModeWhenNoLicense"]));
            }
            set {
                this["AskStartInFreeModeWhenNoLicense"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoCloseConnectionDialog {
            get {
                return ((bool)(this["AutoCloseConnectionDialog"]));
            }
            set {
                this["AutoCloseConnectionDialog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoCloseProgress {
            get {
                return ((bool)(this["AutoCloseProgress"]));
            }
            set {
                this["AutoCloseProgress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoMergeAfterRecordingClosed {
            get {
                return ((bool)(this["AutoMergeAfterRecordingClosed"]));
            }
            set {
                this["AutoMergeAfterRecordingClosed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoMergeImmediately {
            get {
                return ((bool)(this["AutoMergeImmediately"]));
            }
            set {
                this["AutoMergeImmediately"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoMergeStorageEnabled {
            get {
                return ((bool)(this["AutoMergeStorageEnabled"]));
            }
            set {
                this["AutoMergeStorageEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BasicUIDisplay_AutoExpandAfterRecording {
            get {
                return ((bool)(this["BasicUIDisplay_AutoExpandAfterRecording"]));
            }
            set {
                this["BasicUIDisplay_AutoExpandAfterRecording"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BasicUIDisplay_AutoScaleYAfterRecording {
            get {
                return ((bool)(this["BasicUIDisplay_AutoScaleYAfterRecording"]));
            }
            set {
                this["BasicUIDisplay_AutoScaleYAfterRecording"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CheckForUpdatesOnStartup {
            get {
                return ((bool)(this["CheckForUpdatesOnStartup"]));
            }
            set {
                this["CheckForUpdatesOnStartup"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CheckNetworkKey {
            get {
                return ((bool)(this["CheckNetworkKey"]));
            }
            set {
                this["CheckNetworkKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\Instrument Recordings")]
        public string CurrentPerceptionStorage {
            get {
                return ((string)(this["CurrentPerceptionStorage"]));
            }
            set {
                this["CurrentPerceptionStorage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DataAutomation_Settings {
            get {
                return ((string)(this["DataAutomation_Settings"]));
            }
            set {
                this["DataAutomation_Settings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int DefaultUserMode {
            get {
                return ((int)(this["DefaultUserMode"]));
            }
            set {
                this["DefaultUserMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DeleteOriginalMergeFiles {
            get {
                return ((bool)(this["DeleteOriginalMergeFiles"]));
            }
            set {
                this["DeleteOriginalMergeFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ExpirationReminder {
            get {
                return ((int)(this["ExpirationReminder"]));
            }
            set {
                this["ExpirationReminder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int HardwareViewMode {
            get {
                return ((int)(this["HardwareViewMode"]));
            }
            set {
                this["HardwareViewMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection LUExperiments {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["LUExperiments"]));
            }
            set {
                this["LUExperiments"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection LUWorkbenches {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["LUWorkbenches"]));
            }
            set {
                this["LUWorkbenches"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LicenseServer {
            get {
                return ((string)(this["LicenseServer"]));
            }
            set {
                this["LicenseServer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PreferencePerceptionKeys {
            get {
                return ((string)(this["PreferencePerceptionKeys"]));
            }
            set {
                this["PreferencePerceptionKeys"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PreferredLanguage {
            get {
                return ((string)(this["PreferredLanguage"]));
            }
            set {
                this["PreferredLanguage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PreferredLanguageLCID {
            get {
                return ((string)(this["PreferredLanguageLCID"]));
            }
            set {
                this["PreferredLanguageLCID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int PreferredReleaseType {
            get {
                return ((int)(this["PreferredReleaseType"]));
            }
            set {
                this["PreferredReleaseType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProgressDetailsVisible {
            get {
                return ((bool)(this["ProgressDetailsVisible"]));
            }
            set {
                this["ProgressDetailsVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size ProgressDialogSize {
            get {
                return ((global::System.Drawing.Size)(this["ProgressDialogSize"]));
            }
            set {
                this["ProgressDialogSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RememberPerceptionStartSelection {
            get {
                return ((bool)(this["RememberPerceptionStartSelection"]));
            }
            set {
                this["RememberPerceptionStartSelection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RememberUserMode {
            get {
                return ((bool)(this["RememberUserMode"]));
            }
            set {
                this["RememberUserMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int RememberedPerceptionStartSelection {
            get {
                return ((int)(this["RememberedPerceptionStartSelection"]));
            }
            set {
                this["RememberedPerceptionStartSelection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RemotingServerRpcAutoStart {
            get {
                return ((bool)(this["RemotingServerRpcAutoStart"]));
            }
            set {
                this["RemotingServerRpcAutoStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int RolloverInSeconds {
            get {
                return ((int)(this["RolloverInSeconds"]));
            }
            set {
                this["RolloverInSeconds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SensorDatabaseView {
            get {
                return ((string)(this["SensorDatabaseView"]));
            }
            set {
                this["SensorDatabaseView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SensorTreeExpandedGroups {
            get {
                return ((string)(this["SensorTreeExpandedGroups"]));
            }
            set {
                this["SensorTreeExpandedGroups"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowAdvancedRecordingActions {
            get {
                return ((bool)(this["ShowAdvancedRecordingActions"]));
            }
            set {
                this["ShowAdvancedRecordingActions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowAllRecordersInOneGroupWarning {
            get {
                return ((bool)(this["ShowAllRecordersInOneGroupWarning"]));
            }
            set {
                this["ShowAllRecordersInOneGroupWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowAllSensors {
            get {
                return ((bool)(this["ShowAllSensors"]));
            }
            set {
                this["ShowAllSensors"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowDisplaySetupWarning {
            get {
                return ((bool)(this["ShowDisplaySetupWarning"]));
            }
            set {
                this["ShowDisplaySetupWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowFolderRemoveWarning {
            get {
                return ((bool)(this["ShowFolderRemoveWarning"]));
            }
            set {
                this["ShowFolderRemoveWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowLoadUsermodeChangedWarning {
            get {
                return ((bool)(this["ShowLoadUsermodeChangedWarning"]));
            }
            set {
                this["ShowLoadUsermodeChangedWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowPerformanceErrorDialog {
            get {
                return ((bool)(this["ShowPerformanceErrorDialog"]));
            }
            set {
                this["ShowPerformanceErrorDialog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowPerformanceWarningDialog {
            get {
                return ((bool)(this["ShowPerformanceWarningDialog"]));
            }
            set {
                this["ShowPerformanceWarningDialog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProblemProviderErrorDialog {
            get {
                return ((bool)(this["ShowProblemProviderErrorDialog"]));
            }
            set {
                this["ShowProblemProviderErrorDialog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProblemProviderWarningDialog {
            get {
                return ((bool)(this["ShowProblemProviderWarningDialog"]));
            }
            set {
                this["ShowProblemProviderWarningDialog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowRecordingDoubleClickWarning {
            get {
                return ((bool)(this["ShowRecordingDoubleClickWarning"]));
            }
            set {
                this["ShowRecordingDoubleClickWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowScalingWarning {
            get {
                return ((bool)(this["ShowScalingWarning"]));
            }
            set {
                this["ShowScalingWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSensorNotFoundWarning {
            get {
                return ((bool)(this["ShowSensorNotFoundWarning"]));
            }
            set {
                this["ShowSensorNotFoundWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSensorSettingsChangedWarning {
            get {
                return ((bool)(this["ShowSensorSettingsChangedWarning"]));
            }
            set {
                this["ShowSensorSettingsChangedWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowVideoAdvice {
            get {
                return ((bool)(this["ShowVideoAdvice"]));
            }
            set {
                this["ShowVideoAdvice"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowVideoAdviceRefreshRate {
            get {
                return ((bool)(this["ShowVideoAdviceRefreshRate"]));
            }
            set {
                this["ShowVideoAdviceRefreshRate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShoweDriveWarning {
            get {
                return ((bool)(this["ShoweDriveWarning"]));
            }
            set {
                this["ShoweDriveWarning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SingleFileRecording {
            get {
                return ((bool)(this["SingleFileRecording"]));
            }
            set {
                this["SingleFileRecording"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SplitRecording {
            get {
                return ((bool)(this["SplitRecording"]));
            }
            set {
                this["SplitRecording"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool StatusPaneVisible {
            get {
                return ((bool)(this["StatusPaneVisible"]));
            }
            set {
                this["StatusPaneVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StoreSettings {
            get {
                return ((bool)(this["StoreSettings"]));
            }
            set {
                this["StoreSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SuspendStorageAtStart {
            get {
                return ((bool)(this["SuspendStorageAtStart"]));
            }
            set {
                this["SuspendStorageAtStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Hz")]
        public string SweepLengthUnits {
            get {
                return ((string)(this["SweepLengthUnits"]));
            }
            set {
                this["SweepLengthUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Hz")]
        public string SweepLengthUnitsDefault {
            get {
                return ((string)(this["SweepLengthUnitsDefault"]));
            }
            set {
                this["SweepLengthUnitsDefault"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Hz")]
        public string SweepTriggerUnits {
            get {
                return ((string)(this["SweepTriggerUnits"]));
            }
            set {
                this["SweepTriggerUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Hz")]
        public string SweepTriggerUnitsDefault {
            get {
                return ((string)(this["SweepTriggerUnitsDefault"]));
            }
            set {
                this["SweepTriggerUnitsDefault"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ThermoCoupleColorCodeANSI {
            get {
                return ((bool)(this["ThermoCoupleColorCodeANSI"]));
            }
            set {
                this["ThermoCoupleColorCodeANSI"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseContinuousRollover {
            get {
                return ((bool)(this["UseContinuousRollover"]));
            }
            set {
                this["UseContinuousRollover"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseCurrentPerceptionStorage {
            get {
                return ((bool)(this["UseCurrentPerceptionStorage"]));
            }
            set {
                this["UseCurrentPerceptionStorage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UsePrinterThreaded {
            get {
                return ((bool)(this["UsePrinterThreaded"]));
            }
            set {
                this["UsePrinterThreaded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseQuickStart {
            get {
                return ((bool)(this["UseQuickStart"]));
            }
            set {
                this["UseQuickStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseUserSelectedStorage {
            get {
                return ((bool)(this["UseUserSelectedStorage"]));
            }
            set {
                this["UseUserSelectedStorage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\Instrument Recordings")]
        public string UserSelectedStorage {
            get {
                return ((string)(this["UserSelectedStorage"]));
            }
            set {
                this["UserSelectedStorage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UserSensorDBSensorsOnly {
            get {
                return ((bool)(this["UserSensorDBSensorsOnly"]));
            }
            set {
                this["UserSensorDBSensorsOnly"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int UserTableDefaultColumnCount {
            get {
                return ((int)(this["UserTableDefaultColumnCount"]));
            }
            set {
                this["UserTableDefaultColumnCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int UserTableDefaultRowCount {
            get {
                return ((int)(this["UserTableDefaultRowCount"]));
            }
            set {
                this["UserTableDefaultRowCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserTableDefaultRowHeading {
            get {
                return ((int)(this["UserTableDefaultRowHeading"]));
            }
            set {
                this["UserTableDefaultRowHeading"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool WarnForUnsupportedMF {
            get {
                return ((bool)(this["WarnForUnsupportedMF"]));
            }
            set {
                this["WarnForUnsupportedMF"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point WindowLocation {
            get {
                return ((global::System.Drawing.Point)(this["WindowLocation"]));
            }
            set {
                this["WindowLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool WindowMaximized {
            get {
                return ((bool)(this["WindowMaximized"]));
            }
            set {
                this["WindowMaximized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WindowMinimized {
            get {
                return ((bool)(this["WindowMinimized"]));
            }
            set {
                this["WindowMinimized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size WindowSize {
            get {
                return ((global::System.Drawing.Size)(this["WindowSize"]));
            }
            set {
                this["WindowSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int WorkbenchCompression {
            get {
                return ((int)(this["WorkbenchCompression"]));
            }
            set {
                this["WorkbenchCompression"] = value;
            }
        }
    }
}
