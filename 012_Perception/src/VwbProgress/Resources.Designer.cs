namespace Perception.VwbProgress {
    
    /// <summary>
    /// The texts and picture of the workbench load progress (LoadVWBProgressDialog, the load log).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Perception.VwbProgress.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string IDS_LOAD_WORKBOOK {
            get {
                return ResourceManager.GetString("IDS_LOAD_WORKBOOK", resourceCulture);
            }
        }
        
        internal static string IDS_LOAD_WORKBOOK_END {
            get {
                return ResourceManager.GetString("IDS_LOAD_WORKBOOK_END", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_ACQSYS {
            get {
                return ResourceManager.GetString("IDS_OPEN_ACQSYS", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_ACQSYS_END {
            get {
                return ResourceManager.GetString("IDS_OPEN_ACQSYS_END", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_ACQSYS_FAIL {
            get {
                return ResourceManager.GetString("IDS_OPEN_ACQSYS_FAIL", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_EXPERIMENT_TEXT {
            get {
                return ResourceManager.GetString("IDS_OPEN_EXPERIMENT_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_EXPERIMENT_TITLE {
            get {
                return ResourceManager.GetString("IDS_OPEN_EXPERIMENT_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_EXPERIMENT_TITLE_FINISHED {
            get {
                return ResourceManager.GetString("IDS_OPEN_EXPERIMENT_TITLE_FINISHED", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_LOAD_VWB {
            get {
                return ResourceManager.GetString("IDS_OPEN_LOAD_VWB", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_LOAD_VWB_END {
            get {
                return ResourceManager.GetString("IDS_OPEN_LOAD_VWB_END", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_OPTIONS_READ {
            get {
                return ResourceManager.GetString("IDS_OPEN_OPTIONS_READ", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_OPTIONS_READ_FAIL {
            get {
                return ResourceManager.GetString("IDS_OPEN_OPTIONS_READ_FAIL", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_OPTIONS_READ_SUCCESS {
            get {
                return ResourceManager.GetString("IDS_OPEN_OPTIONS_READ_SUCCESS", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_RECMAN {
            get {
                return ResourceManager.GetString("IDS_OPEN_RECMAN", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_RECMAN_END {
            get {
                return ResourceManager.GetString("IDS_OPEN_RECMAN_END", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_OPEN_SETTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_SETTINGS_SUCCESS {
            get {
                return ResourceManager.GetString("IDS_OPEN_SETTINGS_SUCCESS", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_TEXT {
            get {
                return ResourceManager.GetString("IDS_OPEN_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_TITLE {
            get {
                return ResourceManager.GetString("IDS_OPEN_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_TITLE_FINISHED {
            get {
                return ResourceManager.GetString("IDS_OPEN_TITLE_FINISHED", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_WORKBENCH {
            get {
                return ResourceManager.GetString("IDS_OPEN_WORKBENCH", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_WORKBENCHV2 {
            get {
                return ResourceManager.GetString("IDS_OPEN_WORKBENCHV2", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_WORKBENCHV2_FAIL {
            get {
                return ResourceManager.GetString("IDS_OPEN_WORKBENCHV2_FAIL", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_WORKBENCHV3 {
            get {
                return ResourceManager.GetString("IDS_OPEN_WORKBENCHV3", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_WORKBENCHV3_FAIL {
            get {
                return ResourceManager.GetString("IDS_OPEN_WORKBENCHV3_FAIL", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_WORKBENCHV6 {
            get {
                return ResourceManager.GetString("IDS_OPEN_WORKBENCHV6", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_WORKBENCHV6_FAIL {
            get {
                return ResourceManager.GetString("IDS_OPEN_WORKBENCHV6_FAIL", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_WORKBENCH_END {
            get {
                return ResourceManager.GetString("IDS_OPEN_WORKBENCH_END", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap LoadVWBinProgress {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("LoadVWBinProgress", resourceCulture)));
            }
        }
    }
}
