namespace Perception.Sheets.MU.Properties
{
    /// <summary>
    /// The sheet's user settings (Properties/Settings.settings): temperature unit, marking, efficiency panel,
    /// and per page the bandwidth, ambient temperatures and range selections.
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
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int TemperatureUnits
        {
            get { return ((int)(this["TemperatureUnits"])); }
            set { this["TemperatureUnits"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MarkMissingInformation
        {
            get { return ((bool)(this["MarkMissingInformation"])); }
            set { this["MarkMissingInformation"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowEfficiencyResults
        {
            get { return ((bool)(this["ShowEfficiencyResults"])); }
            set { this["ShowEfficiencyResults"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double AC_Fc
        {
            get { return ((double)(this["AC_Fc"])); }
            set { this["AC_Fc"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double DC_Fc
        {
            get { return ((double)(this["DC_Fc"])); }
            set { this["DC_Fc"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double AC_T_From
        {
            get { return ((double)(this["AC_T_From"])); }
            set { this["AC_T_From"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public double AC_T_To
        {
            get { return ((double)(this["AC_T_To"])); }
            set { this["AC_T_To"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double DC_T_From
        {
            get { return ((double)(this["DC_T_From"])); }
            set { this["DC_T_From"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public double DC_T_To
        {
            get { return ((double)(this["DC_T_To"])); }
            set { this["DC_T_To"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double Mechanical_T_From
        {
            get { return ((double)(this["Mechanical_T_From"])); }
            set { this["Mechanical_T_From"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public double Mechanical_T_To
        {
            get { return ((double)(this["Mechanical_T_To"])); }
            set { this["Mechanical_T_To"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AC_CurrentRange_Selelction
        {
            get { return ((int)(this["AC_CurrentRange_Selelction"])); }
            set { this["AC_CurrentRange_Selelction"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AC_VoltageRange_Selelction
        {
            get { return ((int)(this["AC_VoltageRange_Selelction"])); }
            set { this["AC_VoltageRange_Selelction"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DC_CurrentRange_Selelction
        {
            get { return ((int)(this["DC_CurrentRange_Selelction"])); }
            set { this["DC_CurrentRange_Selelction"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DC_VoltageRange_Selelction
        {
            get { return ((int)(this["DC_VoltageRange_Selelction"])); }
            set { this["DC_VoltageRange_Selelction"] = value; }
        }
    }
}
