/*
 * Adapts the generic eDrive settings page to ISettingsControl by caching one control that Apply
 * and Default forward to. CreateUserControl must run before either, since they use the field
 * without a null check.
 */
using Perception.Settings;
using Perception.Settings.eDrive;
using Perception.Settings.eDrive.Controls;
using System.Windows.Forms;

namespace Perception.Settings.eDrive
{
    internal class eDriveGenericSettings : ISettingsControl
    {
        private eDriveGenericSettingsControl m_UserControl;

        public bool Apply()
        {
            m_UserControl.Apply();
            return true;
        }

        public void Default()
        {
            m_UserControl.Default();
        }

        public UserControl CreateUserControl()
        {
            // A disposed control can't be shown again, so a new one replaces it; otherwise the
            // same instance is reused.
            if (m_UserControl == null || m_UserControl.IsDisposed)
            {
                m_UserControl = new eDriveGenericSettingsControl();
            }

            return m_UserControl;
        }

    }
}
