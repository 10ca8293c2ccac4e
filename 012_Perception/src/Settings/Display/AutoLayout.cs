/*
 * Adapts an AutoLayoutControl page to ISettingsControl, creating it on demand and forwarding Apply
 * and Default once it exists.
 */
namespace Perception.Settings.Display
{
    using Perception.Settings.Display.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class AutoLayout : ISettingsControl
    {
        private AutoLayoutControl m_UserControl;

        public bool Apply()
        {
            // True when no page has been created yet.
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
            // A page the host has disposed is replaced by a new one rather than returned again.
            if ((this.m_UserControl == null) || this.m_UserControl.IsDisposed)
            {
                this.m_UserControl = new AutoLayoutControl();
            }
            return this.m_UserControl;
        }
    }
}
