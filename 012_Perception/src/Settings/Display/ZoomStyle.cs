/*
 * Adapts a ZoomStyleControl page to ISettingsControl, building it lazily and forwarding Apply and
 * Default only when it exists.
 */
namespace Perception.Settings.Display
{
    using Perception.Settings.Display.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class ZoomStyle : ISettingsControl
    {
        private ZoomStyleControl m_UserControl;

        public bool Apply()
        {
            // Reports success while no page exists.
            return ((this.m_UserControl == null) || this.m_UserControl.Apply());
        }

        public void Default()
        {
            if (this.m_UserControl != null)
            {
                this.m_UserControl.Default();
            }
        }

        public UserControl CreateUserControl()
        {
            // A page the host disposed is replaced by a new one.
            if ((this.m_UserControl == null) || this.m_UserControl.IsDisposed)
            {
                this.m_UserControl = new ZoomStyleControl();
            }
            return this.m_UserControl;
        }
    }
}
