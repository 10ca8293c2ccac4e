namespace Perception.Sheets.eDrive.Properties
{
    /// <summary>
    /// The sheet's user settings (Properties/Settings.settings): the getting-started window at start, the
    /// template type last chosen (a PWTemplateType value; 10 is Empty) and the first-start flag.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowGettingStarted
        {
            get { return ((bool)(this["ShowGettingStarted"])); }
            set { this["ShowGettingStarted"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int TemplateType
        {
            get { return ((int)(this["TemplateType"])); }
            set { this["TemplateType"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstTimeStarted
        {
            get { return ((bool)(this["FirstTimeStarted"])); }
            set { this["FirstTimeStarted"] = value; }
        }
    }
}
