namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;
    using TimeView;

    /// <summary>
    /// What the value annotation at the cursor shows: the data value or the value relative to the
    /// other cursor.
    /// </summary>
    public class YAnnotationGroup : DisplaySetupGroup
    {
        private readonly ComboBox m_CursorMode;

        public YAnnotationGroup()
            : base("Y annotation")
        {
            m_CursorMode = AddChoice("Cursor values", new object[] { YAnnoCursorModeType.Data, YAnnoCursorModeType.Relative },
                m => PageProp.YAnnoCursorMode = (YAnnoCursorModeType)m);
        }

        protected override void LoadSettings()
        {
            m_CursorMode.SelectedItem = PageProp.YAnnoCursorMode;
        }
    }
}
