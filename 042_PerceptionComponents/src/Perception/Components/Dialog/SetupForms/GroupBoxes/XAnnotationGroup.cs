namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;
    using TimeView;

    /// <summary>
    /// What the time annotation shows: the time from the start of the data or the clock time.
    /// </summary>
    public class XAnnotationGroup : DisplaySetupGroup
    {
        private readonly ComboBox m_TimeMode;

        public XAnnotationGroup()
            : base("X annotation")
        {
            m_TimeMode = AddChoice("Time", new object[] { XAnnoTimeModeType.Relative, XAnnoTimeModeType.Absolute },
                m => PageProp.XAnnoTimeMode = (XAnnoTimeModeType)m);
        }

        protected override void LoadSettings()
        {
            m_TimeMode.SelectedItem = PageProp.XAnnoTimeMode;
        }
    }
}
