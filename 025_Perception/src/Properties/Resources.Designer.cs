namespace Perception.Sheets.eDrive.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Perception.Sheets.eDrive.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to eDrive Setup.
        /// </summary>
        internal static string IDS_SHEET_NAME {
            get {
                return ResourceManager.GetString("IDS_SHEET_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets up eDrive power analysis: block diagram, channels, live values and results..
        /// </summary>
        internal static string IDS_SHEET_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_SHEET_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading sheet &apos;{0}&apos;....
        /// </summary>
        internal static string IDS_LOAD_SHEET {
            get {
                return ResourceManager.GetString("IDS_LOAD_SHEET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sheet &apos;{0}&apos; loaded..
        /// </summary>
        internal static string IDS_LOAD_SHEET_END {
            get {
                return ResourceManager.GetString("IDS_LOAD_SHEET_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading the setup of sheet &apos;{0}&apos;....
        /// </summary>
        internal static string IDS_LOAD_SHEET_SETUP {
            get {
                return ResourceManager.GetString("IDS_LOAD_SHEET_SETUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setup of sheet &apos;{0}&apos; loaded..
        /// </summary>
        internal static string IDS_LOAD_SHEET_SETUP_END {
            get {
                return ResourceManager.GetString("IDS_LOAD_SHEET_SETUP_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking the eDrive setup before the start....
        /// </summary>
        internal static string IDS_EDRIVE_CHECKING_START_CONDITION {
            get {
                return ResourceManager.GetString("IDS_EDRIVE_CHECKING_START_CONDITION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static System.Drawing.Icon SheetIcon {
            get {
                object obj = ResourceManager.GetObject("SheetIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
