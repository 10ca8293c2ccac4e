/*
 * Maps the network key check and the free-mode prompt between the settings store and the security
 * page control. Apply saves both control values. Default reloads each value from its declared
 * default and leaves it alone if its setting name is missing. CreateUserControl sets the control
 * field that both other methods need.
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
    internal class Security : ISettingsControl
    {
        /// <summary>
        /// The user control
        /// </summary>
        SecurityControl m_SecurityControl;

        public bool Apply()
        {
            Properties.Settings.Default.CheckNetworkKey = m_SecurityControl.Setting_CheckNetworkKey;
            Properties.Settings.Default.AskStartInFreeModeWhenNoLicense = m_SecurityControl.Setting_AskStartInFreeModeWhenNoLicense;

            return true;
        }

        public void Default()
        {
            var prop = Properties.Settings.Default.Properties["CheckNetworkKey"];
            if (prop != null)
            {
                // The declared default is converted to the setting's type before the cast, so a
                // default held as text such as "True" becomes a bool.
                m_SecurityControl.Setting_CheckNetworkKey = (bool)Convert.ChangeType(prop.DefaultValue, prop.PropertyType);
            }

            var prop2 = Properties.Settings.Default.Properties["AskStartInFreeModeWhenNoLicense"];
            if (prop2 != null)
            {
                m_SecurityControl.Setting_AskStartInFreeModeWhenNoLicense = (bool)Convert.ChangeType(prop2.DefaultValue, prop2.PropertyType);
            }
        }

        public UserControl CreateUserControl()
        {
            if (m_SecurityControl == null || m_SecurityControl.IsDisposed)
            {
                m_SecurityControl = new SecurityControl();
            }

            return m_SecurityControl;
        }
    }
}
