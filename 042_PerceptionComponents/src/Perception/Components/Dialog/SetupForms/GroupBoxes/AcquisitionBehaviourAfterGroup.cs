namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// What a display does when a recording has finished. The page adds its own check boxes; the
    /// two choices are kept here and written into the display.
    /// </summary>
    public class AcquisitionBehaviourAfterGroup : GroupBox
    {
        private IDisplayEx m_Display;
        private bool m_AutoExpand;
        private bool m_AutoScaleY;

        public void InitSettings(IDisplayEx display, bool firstTime)
        {
            m_Display = display;
            if (display != null)
            {
                m_AutoExpand = display.AutoExpandOnRecordingFinished;
                m_AutoScaleY = display.AutoScaleYAxisOnRecordingFinished;
            }
        }

        public bool AutoExpandAfterRecording
        {
            get { return m_AutoExpand; }
            set
            {
                m_AutoExpand = value;
                if (m_Display != null)
                {
                    m_Display.AutoExpandOnRecordingFinished = value;
                }
            }
        }

        public bool AutoScaleYAxis
        {
            get { return m_AutoScaleY; }
            set
            {
                m_AutoScaleY = value;
                if (m_Display != null)
                {
                    m_Display.AutoScaleYAxisOnRecordingFinished = value;
                }
            }
        }
    }
}
