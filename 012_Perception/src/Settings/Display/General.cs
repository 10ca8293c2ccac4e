/*
 * Adapts a GeneralControl page to ISettingsControl, building it on first request and forwarding
 * Apply and Default only when it exists.
 */
namespace Perception.Settings.Display
{
    using Perception.Settings.Display.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class General : ISettingsControl
    {
        private GeneralControl m_GeneralControl;

        public bool Apply()
        {
            // Success is reported when no page has been created.
            return ((this.m_GeneralControl == null) || this.m_GeneralControl.Apply());
        }

        public void Default()
        {
            if (this.m_GeneralControl != null)
            {
                this.m_GeneralControl.Default();
            }
        }

        public UserControl CreateUserControl()
        {
            // A disposed page is replaced with a fresh one.
            if ((this.m_GeneralControl == null) || this.m_GeneralControl.IsDisposed)
            {
                this.m_GeneralControl = new GeneralControl();
            }
            return this.m_GeneralControl;
        }
    }
}
