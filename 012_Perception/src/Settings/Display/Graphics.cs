/*
 * Adapts a GraphicsControl page to ISettingsControl, creating it lazily and forwarding Apply and
 * Default once it exists.
 */
namespace Perception.Settings.Display
{
    using Perception.Settings.Display.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class Graphics : ISettingsControl
    {
        private GraphicsControl m_UserControl;

        public bool Apply()
        {
            // Nothing to save before the page exists, so true.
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
            // A disposed page is replaced instead of returned.
            if ((this.m_UserControl == null) || this.m_UserControl.IsDisposed)
            {
                this.m_UserControl = new GraphicsControl();
            }
            return this.m_UserControl;
        }
    }
}
