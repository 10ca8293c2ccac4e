namespace Perception.Status {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class StatusPanelResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal StatusPanelResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Perception.Status.StatusPanelResources", typeof(StatusPanelResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string for the default panel header.
        /// </summary>
        internal static string IDS_DEFAULT_HEADER {
            get {
                return ResourceManager.GetString("IDS_DEFAULT_HEADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string for the default panel status.
        /// </summary>
        internal static string IDS_DEFAULT_STATUS {
            get {
                return ResourceManager.GetString("IDS_DEFAULT_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string for the status title.
        /// </summary>
        internal static string IDS_STATUS_TITLE {
            get {
                return ResourceManager.GetString("IDS_STATUS_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap StatusLEDS_30x26 {
            get {
                object obj = ResourceManager.GetObject("StatusLEDS_30x26", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
