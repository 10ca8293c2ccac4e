namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;
    using TimeView;

    /// <summary>
    /// The zoom style of a display: no zoom views, the zoom, or the zoom and the alternate zoom.
    /// </summary>
    public class ZoomGroup : DisplaySetupGroup
    {
        private readonly ComboBox m_Mode;

        public ZoomGroup()
            : base("Zoom style")
        {
            m_Mode = AddChoice("Zoom views", new object[] { ZoomModeType.ZoomModeOff, ZoomModeType.ZoomModeSingle, ZoomModeType.ZoomModeDual },
                m => Display.ZoomMode = (ZoomModeType)m);
        }

        protected override void LoadSettings()
        {
            m_Mode.SelectedItem = Display.ZoomMode;
        }
    }
}
