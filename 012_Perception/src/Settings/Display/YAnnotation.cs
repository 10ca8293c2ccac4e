/*
 * Adapts a YAnnotationControl page to ISettingsControl, creating it on demand and forwarding Apply
 * and Default once it exists.
 */
namespace Perception.Settings.Display
{
    using Perception.Settings.Display.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class YAnnotation : ISettingsControl
    {
        private YAnnotationControl m_UserControl;

        public bool Apply()
        {
            // With no page yet there is nothing to save.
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
            // A disposed page is rebuilt instead of reused.
            if ((this.m_UserControl == null) || this.m_UserControl.IsDisposed)
            {
                this.m_UserControl = new YAnnotationControl();
            }
            return this.m_UserControl;
        }
    }
}
