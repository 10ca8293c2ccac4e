/*
 * Gives the video results settings page only its control. Apply always reports success and Default
 * changes nothing, so no values are saved through this class.
 */
namespace Perception.Settings
{
    using Perception.Settings.Controls;
    using Perception.Properties.Extensions;
    using System.Windows.Forms;

    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class VideoResults : ISettingsControl
    {
        VideoResultsControl m_VideoResultsControl;

        /// <summary>
        /// Stub implementation
        /// </summary>
        /// <returns></returns>
        public bool Apply()
        {
            return true;
        }

        /// <summary>
        /// Stub implementation
        /// </summary>
        public void Default()
        {
        }

        public UserControl CreateUserControl()
        {
            // A disposed control is replaced, so each call returns a usable instance.
            if (m_VideoResultsControl == null || m_VideoResultsControl.IsDisposed)
            {
                m_VideoResultsControl = new VideoResultsControl();
            }

            return m_VideoResultsControl;
        }
    }
}
