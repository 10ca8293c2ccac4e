/*
 * Keeps the two video advice options, general advice and refresh-rate advice, in step between the
 * settings store and the video page control. Apply writes both values. Default reads each declared
 * default and leaves the control value alone when the setting is missing. CreateUserControl
 * supplies the control that both methods rely on.
 */
namespace Perception.Settings
{
    using Perception.Settings.Controls;
    using Perception.Properties.Extensions;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class VideoGeneral : ISettingsControl
    {
        VideoGeneralControl m_VideoGeneralControl;

        public bool Apply()
        {
            Properties.Settings.Default.ShowVideoAdvice = m_VideoGeneralControl.Setting_ShowAdvice;
            Properties.Settings.Default.ShowVideoAdviceRefreshRate = m_VideoGeneralControl.Setting_ShowRefreshRateAdvice;

            return true;
        }

        public void Default()
        {
            var prop = Properties.Settings.Default.Properties["ShowVideoAdvice"];
            if (prop != null)
            {
                // Convert.ChangeType turns the stored default into the setting's type; the bool
                // cast throws if that type is not bool.
                m_VideoGeneralControl.Setting_ShowAdvice = (bool)Convert.ChangeType(prop.DefaultValue, prop.PropertyType);
            }

            var prop2 = Properties.Settings.Default.Properties["ShowVideoAdviceRefreshRate"];
            if (prop2 != null)
            {
                m_VideoGeneralControl.Setting_ShowRefreshRateAdvice = (bool)Convert.ChangeType(prop2.DefaultValue, prop2.PropertyType);
            }
        }

        public UserControl CreateUserControl()
        {
            if (m_VideoGeneralControl == null || m_VideoGeneralControl.IsDisposed)
            {
                m_VideoGeneralControl = new VideoGeneralControl();
            }

            return m_VideoGeneralControl;
        }
    }
}
