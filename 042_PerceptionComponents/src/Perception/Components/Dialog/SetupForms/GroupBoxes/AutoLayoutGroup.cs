namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// The automatic layout of a display: whether new traces are spread over panes, and how many traces a
    /// pane then takes.
    /// </summary>
    public class AutoLayoutGroup : DisplaySetupGroup
    {
        private readonly CheckBox m_AutoLayout;
        private readonly NumericUpDown m_TracesPerPane;

        public AutoLayoutGroup()
            : base("Auto layout")
        {
            m_AutoLayout = AddCheck("Spread new traces over panes", v => Display.Layout.AutoLayout = v);
            m_TracesPerPane = AddNumber("Traces per pane", 1, 16, 1, v => Display.Layout.AutoLayoutTracesPerPane = (int)v);
        }

        protected override void LoadSettings()
        {
            m_AutoLayout.Checked = Display.Layout.AutoLayout;
            m_TracesPerPane.Value = Clip(m_TracesPerPane, Display.Layout.AutoLayoutTracesPerPane);
        }
    }
}
