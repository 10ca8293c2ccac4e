/*
 * Maps two sensor options, sensor database filtering and the ANSI thermocouple color code, between
 * the settings store and the sensors page control. Apply writes both control values. Default sets
 * each from its declared store default and skips any name that is not found. The control only
 * exists after CreateUserControl, so that call has to come first.
 */
namespace Perception.Settings
{
    using Perception.Settings.Controls;
    using Perception.Properties.Extensions;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class Sensors : ISettingsControl
    {
        /// <summary>
        /// The user control
        /// </summary>
        SensorsControl m_SensorsControl;

        public bool Apply()
        {
            Properties.Settings.Default.UserSensorDBSensorsOnly = m_SensorsControl.Setting_UserSensorDBSensorsOnly;
            Properties.Settings.Default.ThermoCoupleColorCodeANSI = m_SensorsControl.Setting_ANSI_ColorCode;
            return true;
        }

        public void Default()
        {
            var prop = Properties.Settings.Default.Properties["UserSensorDBSensorsOnly"];
            if (prop != null)
            {
                m_SensorsControl.Setting_UserSensorDBSensorsOnly = (bool)Convert.ChangeType(prop.DefaultValue, prop.PropertyType);
            }

            var prop2 = Properties.Settings.Default.Properties["ThermoCoupleColorCodeANSI"];
            if (prop2 != null)
            {
                m_SensorsControl.Setting_ANSI_ColorCode = (bool)Convert.ChangeType(prop2.DefaultValue, prop2.PropertyType);
            }
        }

        public UserControl CreateUserControl()
        {
            // Rebuilds the control if it was never made or has been disposed, so a reopened page
            // gets a live control.
            if (m_SensorsControl == null || m_SensorsControl.IsDisposed)
            {
                m_SensorsControl = new SensorsControl();
            }

            return m_SensorsControl;
        }
    }
}
