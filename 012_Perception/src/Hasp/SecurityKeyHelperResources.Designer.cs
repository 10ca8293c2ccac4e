namespace Perception.Hasp
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SecurityKeyHelperResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SecurityKeyHelperResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Perception.Hasp.SecurityKeyHelperResources", typeof(SecurityKeyHelperResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string IDS_IMPORTLICENSE_FILTER {
            get {
                return ResourceManager.GetString("IDS_IMPORTLICENSE_FILTER", resourceCulture);
            }
        }

        internal static string IDS_IMPORTLICENSE_TITLE {
            get {
                return ResourceManager.GetString("IDS_IMPORTLICENSE_TITLE", resourceCulture);
            }
        }

        internal static string IDS_KEYERROR_EXPIRED {
            get {
                return ResourceManager.GetString("IDS_KEYERROR_EXPIRED", resourceCulture);
            }
        }

        internal static string IDS_KEYERROR_STATUS {
            get {
                return ResourceManager.GetString("IDS_KEYERROR_STATUS", resourceCulture);
            }
        }

        internal static string IDS_KEYSTATUS_CORRUPTED {
            get {
                return ResourceManager.GetString("IDS_KEYSTATUS_CORRUPTED", resourceCulture);
            }
        }

        internal static string IDS_KEYSTATUS_INVALIDSYSTEM {
            get {
                return ResourceManager.GetString("IDS_KEYSTATUS_INVALIDSYSTEM", resourceCulture);
            }
        }

        internal static string IDS_KEYSTATUS_NOLICENSE {
            get {
                return ResourceManager.GetString("IDS_KEYSTATUS_NOLICENSE", resourceCulture);
            }
        }

        internal static string IDS_KEYSTATUS_STATIONCOUNTEXCEEDED {
            get {
                return ResourceManager.GetString("IDS_KEYSTATUS_STATIONCOUNTEXCEEDED", resourceCulture);
            }
        }

        internal static string IDS_KEYSTATUS_SUCCESFUL {
            get {
                return ResourceManager.GetString("IDS_KEYSTATUS_SUCCESFUL", resourceCulture);
            }
        }

        internal static string IDS_LICENSE_DEFECT {
            get {
                return ResourceManager.GetString("IDS_LICENSE_DEFECT", resourceCulture);
            }
        }

        internal static string IDS_LICENSE_GENERIC_ERROR {
            get {
                return ResourceManager.GetString("IDS_LICENSE_GENERIC_ERROR", resourceCulture);
            }
        }

        internal static string IDS_LICENSE_INVALID_SYSTEM {
            get {
                return ResourceManager.GetString("IDS_LICENSE_INVALID_SYSTEM", resourceCulture);
            }
        }

        internal static string IDS_LICENSE_STANDARDMODE {
            get {
                return ResourceManager.GetString("IDS_LICENSE_STANDARDMODE", resourceCulture);
            }
        }

        internal static string IDS_LICENSE_TAMPER {
            get {
                return ResourceManager.GetString("IDS_LICENSE_TAMPER", resourceCulture);
            }
        }

        internal static string IDS_LICENSE_UNKNOWN {
            get {
                return ResourceManager.GetString("IDS_LICENSE_UNKNOWN", resourceCulture);
            }
        }

        internal static string IDS_MSG_BETA_EXPIRATION {
            get {
                return ResourceManager.GetString("IDS_MSG_BETA_EXPIRATION", resourceCulture);
            }
        }

        internal static string IDS_MSG_BETA_EXPIRATION_POPUP {
            get {
                return ResourceManager.GetString("IDS_MSG_BETA_EXPIRATION_POPUP", resourceCulture);
            }
        }

        internal static string IDS_MSG_BETA_EXPIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_BETA_EXPIRED", resourceCulture);
            }
        }

        internal static string IDS_MSG_BETA_REQUIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_BETA_REQUIRED", resourceCulture);
            }
        }

        internal static string IDS_MSG_IMPORTLICENSEFAILED_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_MSG_IMPORTLICENSEFAILED_MESSAGE", resourceCulture);
            }
        }

        internal static string IDS_MSG_IMPORTLICENSEFAILED_RETRY {
            get {
                return ResourceManager.GetString("IDS_MSG_IMPORTLICENSEFAILED_RETRY", resourceCulture);
            }
        }

        internal static string IDS_MSG_IMPORTLICENSEFAILED_UNKNOWN {
            get {
                return ResourceManager.GetString("IDS_MSG_IMPORTLICENSEFAILED_UNKNOWN", resourceCulture);
            }
        }

        internal static string IDS_MSG_NOT_PCBASED_LICENSE {
            get {
                return ResourceManager.GetString("IDS_MSG_NOT_PCBASED_LICENSE", resourceCulture);
            }
        }

        internal static string IDS_MSG_PRIVATE_EXPIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_PRIVATE_EXPIRED", resourceCulture);
            }
        }

        internal static string IDS_MSG_RC_EXPIRATION {
            get {
                return ResourceManager.GetString("IDS_MSG_RC_EXPIRATION", resourceCulture);
            }
        }

        internal static string IDS_MSG_RC_EXPIRATION_POPUP {
            get {
                return ResourceManager.GetString("IDS_MSG_RC_EXPIRATION_POPUP", resourceCulture);
            }
        }

        internal static string IDS_MSG_UPDATEKEY {
            get {
                return ResourceManager.GetString("IDS_MSG_UPDATEKEY", resourceCulture);
            }
        }

        internal static string IDS_MSG_UPDATEKEY_DEMO {
            get {
                return ResourceManager.GetString("IDS_MSG_UPDATEKEY_DEMO", resourceCulture);
            }
        }

        internal static string IDS_MSG_UPDATEKEYFAILED_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_MSG_UPDATEKEYFAILED_MESSAGE", resourceCulture);
            }
        }

        internal static string IDS_MSG_UPDATEKEYFAILED_RETRY {
            get {
                return ResourceManager.GetString("IDS_MSG_UPDATEKEYFAILED_RETRY", resourceCulture);
            }
        }

        internal static string IDS_MSG_UPDATEKEYFAILED_UNKNOWN {
            get {
                return ResourceManager.GetString("IDS_MSG_UPDATEKEYFAILED_UNKNOWN", resourceCulture);
            }
        }

        internal static string IDS_STATUS_ERROR_UNKOWN {
            get {
                return ResourceManager.GetString("IDS_STATUS_ERROR_UNKOWN", resourceCulture);
            }
        }

        internal static string IDS_UNSPECIFIED {
            get {
                return ResourceManager.GetString("IDS_UNSPECIFIED", resourceCulture);
            }
        }

        internal static string IDS_UPDATEKEY_FILTER {
            get {
                return ResourceManager.GetString("IDS_UPDATEKEY_FILTER", resourceCulture);
            }
        }

        internal static string IDS_UPDATEKEY_TITLE {
            get {
                return ResourceManager.GetString("IDS_UPDATEKEY_TITLE", resourceCulture);
            }
        }
    }
}
