/*
 * Adapts a LayoutControl page to ISettingsControl; the page is built on demand, and Apply and
 * Default act only when it exists.
 */
namespace Perception.Settings.Display
{
    using Perception.Settings.Display.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class Layout : ISettingsControl
    {
        private LayoutControl m_UserControl;

        public bool Apply()
        {
            // Returns true while no page exists.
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
            // Replaces a page that has been disposed.
            if ((this.m_UserControl == null) || this.m_UserControl.IsDisposed)
            {
                this.m_UserControl = new LayoutControl();
            }
            return this.m_UserControl;
        }
    }
}
