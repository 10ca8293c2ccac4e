/*
 * Adapts an eDriveOptionalAnalysisSettingsControl page to ISettingsControl, creating it lazily and
 * replacing it once disposed.
 */
namespace Perception.Settings.eDrive
{
    using Perception.Settings.eDrive.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class eDriveOptionalAnalysisSettings : ISettingsControl
    {
        private Perception.Settings.eDrive.Controls.eDriveOptionalAnalysisSettingsControl m_UserControl;

        /// <summary>
        /// Any result from the page's Apply is ignored and success always reported; like Default,
        /// this uses m_UserControl directly, so CreateUserControl must have run first.
        /// </summary>
        public bool Apply()
        {
            this.m_UserControl.Apply();
            return true;
        }

        public void Default()
        {
            this.m_UserControl.Default();
        }

        public UserControl CreateUserControl()
        {
            if ((this.m_UserControl == null) || this.m_UserControl.IsDisposed)
            {
                this.m_UserControl = new Perception.Settings.eDrive.Controls.eDriveOptionalAnalysisSettingsControl();
            }
            return this.m_UserControl;
        }
    }
}
