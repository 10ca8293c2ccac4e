namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// The control area of a display: the page selector and the replay controls.
    /// </summary>
    public class ControlAreaGroup : DisplaySetupGroup
    {
        private readonly CheckBox m_PageSelect;
        private readonly CheckBox m_Replay;

        public ControlAreaGroup()
            : base("Control area")
        {
            m_PageSelect = AddCheck("Page selector", v => Display.ShowPageSelect = v);
            m_Replay = AddCheck("Replay controls", v => Display.ShowReplayControls = v);
        }

        protected override void LoadSettings()
        {
            m_PageSelect.Checked = Display.ShowPageSelect;
            m_Replay.Checked = Display.ShowReplayControls;
        }
    }
}
