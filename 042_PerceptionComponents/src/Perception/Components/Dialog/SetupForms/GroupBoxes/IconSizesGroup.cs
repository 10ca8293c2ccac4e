namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// The size of the icons in a display's control area, in pixels.
    /// </summary>
    public class IconSizesGroup : DisplaySetupGroup
    {
        private readonly ComboBox m_Size;

        public IconSizesGroup()
            : base("Icon sizes")
        {
            m_Size = AddChoice("Control area icons", new object[] { 16, 24, 32 }, s => Display.IconSize = (int)s);
        }

        protected override void LoadSettings()
        {
            m_Size.SelectedItem = Display.IconSize;
        }
    }
}
