/*
 * Wraps an AnnotationControl page for the settings host: the page is built on first request, and
 * Apply and Default reach it only once it exists.
 */
namespace Perception.Settings.Display
{
    using Perception.Settings.Display.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class Annotation : ISettingsControl
    {
        private AnnotationControl m_UserControl;

        /// <summary>
        /// With no page created yet there is nothing to save, so success is reported.
        /// </summary>
        public bool Apply()
        {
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
            if ((this.m_UserControl == null) || this.m_UserControl.IsDisposed)
            {
                this.m_UserControl = new AnnotationControl();
            }
            return this.m_UserControl;
        }
    }
}
