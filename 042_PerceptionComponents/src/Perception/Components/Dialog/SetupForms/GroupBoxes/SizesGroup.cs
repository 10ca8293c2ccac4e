namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// Sizes in a display: the width of the value annotation and the height of the grid.
    /// </summary>
    public class SizesGroup : DisplaySetupGroup
    {
        private readonly NumericUpDown m_AnnotationWidth;
        private readonly NumericUpDown m_GridHeight;

        public SizesGroup()
            : base("Sizes")
        {
            m_AnnotationWidth = AddNumber("Annotation width", 0, 1000, 1, v => PageProp.YAnnoWidth = (int)v);
            m_GridHeight = AddNumber("Grid height", 0, 1000, 1, v => PaneProp.GridHeight = (int)v);
        }

        protected override void LoadSettings()
        {
            m_AnnotationWidth.Value = Clip(m_AnnotationWidth, PageProp.YAnnoWidth);
            m_GridHeight.Value = Clip(m_GridHeight, PaneProp.GridHeight);
        }
    }
}
