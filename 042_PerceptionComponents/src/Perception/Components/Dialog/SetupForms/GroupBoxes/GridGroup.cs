namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// The grid of a display's panes: shown or not, and its colour.
    /// </summary>
    public class GridGroup : DisplaySetupGroup
    {
        private readonly CheckBox m_Show;
        private readonly Button m_Color;

        public GridGroup()
            : base("Grid")
        {
            m_Show = AddCheck("Show grid", v => PaneProp.GridShow = v);
            m_Color = AddColor("Grid color", c => PaneProp.GridColor = c);
        }

        protected override void LoadSettings()
        {
            m_Show.Checked = PaneProp.GridShow;
            SetColor(m_Color, PaneProp.GridColor);
        }
    }
}
