namespace Perception.Components
{
    using System.Configuration;

    /// <summary>
    /// The display setups the preferences keep: the user's and the factory default, each as the
    /// display's saved text, and the same for the unit conversions.
    /// </summary>
    internal sealed class DisplaySettingsStore : ApplicationSettingsBase
    {
        private static DisplaySettingsStore s_Instance;

        /// <summary>
        /// Read once, so PropertyValues holds every setting from the start.
        /// </summary>
        public static DisplaySettingsStore Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var store = new DisplaySettingsStore();
                    store.Reload();
                    string unused = store.UserDisplaySetup;
                    s_Instance = store;
                }
                return s_Instance;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserDisplaySetup
        {
            get { return (string)this["UserDisplaySetup"]; }
            set { this["UserDisplaySetup"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultDisplaySetup
        {
            get { return (string)this["DefaultDisplaySetup"]; }
            set { this["DefaultDisplaySetup"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserDisplayConversionSetup
        {
            get { return (string)this["UserDisplayConversionSetup"]; }
            set { this["UserDisplayConversionSetup"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultDisplayConversionSetup
        {
            get { return (string)this["DefaultDisplayConversionSetup"]; }
            set { this["DefaultDisplayConversionSetup"] = value; }
        }
    }
}
