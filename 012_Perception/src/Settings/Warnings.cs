/*
 * Connects the warnings page to the user settings, one boolean per warning or dialog. Apply copies
 * twelve checkbox values from the page into Settings.Default, and Default reads each setting's
 * declared default and pushes it into the page only, so the reset is stored only by a following
 * Apply. Both use m_WarningsControl directly, so CreateUserControl must have created the page
 * first. Page property names and setting names do not always match, and the assignments below are
 * the only mapping between them.
 */
namespace Perception.Settings
{
    using Perception.Settings.Controls;
    using System;
    using System.Configuration;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class Warnings : ISettingsControl
    {
        private Perception.Settings.Controls.WarningsControl m_WarningsControl;

        /// <summary>
        /// Always returns true; the values are assigned in memory and this method does not call
        /// Save.
        /// </summary>
        public bool Apply()
        {
            // Setting_DialogOnRecordingDoubleClick is stored as ShowRecordingDoubleClickWarning.
            Perception.Properties.Settings.Default.ShowRecordingDoubleClickWarning = this.m_WarningsControl.Setting_DialogOnRecordingDoubleClick;
            Perception.Properties.Settings.Default.ShowFolderRemoveWarning = this.m_WarningsControl.Setting_ShowFolderRemoveWarning;
            Perception.Properties.Settings.Default.ShowDisplaySetupWarning = this.m_WarningsControl.Setting_ShowDisplaySetupWarning;
            Perception.Properties.Settings.Default.ShowLoadUsermodeChangedWarning = this.m_WarningsControl.Setting_ShowLoadUsermodeChangedWarning;
            // The single-group recorder option is stored under ShowAllRecordersInOneGroupWarning.
            Perception.Properties.Settings.Default.ShowAllRecordersInOneGroupWarning = this.m_WarningsControl.Setting_ShowSingleGroupRecorderWarning;
            Perception.Properties.Settings.Default.ShowPerformanceErrorDialog = this.m_WarningsControl.Setting_ShowPerformanceErrorDialog;
            Perception.Properties.Settings.Default.ShowPerformanceWarningDialog = this.m_WarningsControl.Setting_ShowPerformanceWarningDialog;
            // Sensor-not-found is written before sensor-changed here, while Default resets them in
            // the reverse order; each setting is independent, so order does not matter.
            Perception.Properties.Settings.Default.ShowSensorNotFoundWarning = this.m_WarningsControl.Setting_ShowSensorNotFound;
            Perception.Properties.Settings.Default.ShowSensorSettingsChangedWarning = this.m_WarningsControl.Setting_ShowSensorChanged;
            // The unsupported-hardware option is stored as WarnForUnsupportedMF.
            Perception.Properties.Settings.Default.WarnForUnsupportedMF = this.m_WarningsControl.Setting_ShowUnsupportedHardwareChanged;
            // Both system-health options map to the ShowProblemProvider dialog settings.
            Perception.Properties.Settings.Default.ShowProblemProviderErrorDialog = this.m_WarningsControl.Setting_ShowSystemHealthError;
            Perception.Properties.Settings.Default.ShowProblemProviderWarningDialog = this.m_WarningsControl.Setting_ShowSystemHealthWarning;
            return true;
        }

        public void Default()
        {
            // Each block looks a setting up by name and converts its declared default to the
            // property type, e.g. the text "True" becomes the boolean true before the unboxing
            // cast.
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["ShowRecordingDoubleClickWarning"];
            // A setting absent from the collection is skipped, leaving that checkbox as it is.
            if (property != null)
            {
                this.m_WarningsControl.Setting_DialogOnRecordingDoubleClick = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["ShowFolderRemoveWarning"];
            if (property != null)
            {
                this.m_WarningsControl.Setting_ShowFolderRemoveWarning = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["ShowDisplaySetupWarning"];
            if (property != null)
            {
                this.m_WarningsControl.Setting_ShowDisplaySetupWarning = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["ShowLoadUsermodeChangedWarning"];
            if (property != null)
            {
                this.m_WarningsControl.Setting_ShowLoadUsermodeChangedWarning = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            // Resets the single-group recorder checkbox from ShowAllRecordersInOneGroupWarning.
            property = Perception.Properties.Settings.Default.Properties["ShowAllRecordersInOneGroupWarning"];
            if (property != null)
            {
                this.m_WarningsControl.Setting_ShowSingleGroupRecorderWarning = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["ShowPerformanceErrorDialog"];
            if (property != null)
            {
                this.m_WarningsControl.Setting_ShowPerformanceErrorDialog = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["ShowPerformanceWarningDialog"];
            if (property != null)
            {
                this.m_WarningsControl.Setting_ShowPerformanceWarningDialog = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["ShowSensorSettingsChangedWarning"];
            // ReferenceEquals performs the same null check as the != tests above.
            if (!ReferenceEquals(property, null))
            {
                this.m_WarningsControl.Setting_ShowSensorChanged = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["ShowSensorNotFoundWarning"];
            if (!ReferenceEquals(property, null))
            {
                this.m_WarningsControl.Setting_ShowSensorNotFound = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            // Resets the unsupported-hardware checkbox from WarnForUnsupportedMF.
            property = Perception.Properties.Settings.Default.Properties["WarnForUnsupportedMF"];
            if (!ReferenceEquals(property, null))
            {
                this.m_WarningsControl.Setting_ShowUnsupportedHardwareChanged = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            // The two system-health checkboxes take the ShowProblemProvider defaults.
            property = Perception.Properties.Settings.Default.Properties["ShowProblemProviderErrorDialog"];
            if (!ReferenceEquals(property, null))
            {
                this.m_WarningsControl.Setting_ShowSystemHealthError = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["ShowProblemProviderWarningDialog"];
            if (!ReferenceEquals(property, null))
            {
                this.m_WarningsControl.Setting_ShowSystemHealthWarning = (bool) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
        }

        /// <summary>
        /// A disposed page is replaced, so checkbox state held by the old page is not carried over.
        /// </summary>
        public UserControl CreateUserControl()
        {
            if ((this.m_WarningsControl == null) || this.m_WarningsControl.IsDisposed)
            {
                this.m_WarningsControl = new Perception.Settings.Controls.WarningsControl();
            }
            return this.m_WarningsControl;
        }
    }
}
