/*
 * Lets the user pick the annotation font face from the installed font families and a size from 4
 * to 72 in steps of 0.5, both written into the page properties.
 */
namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// The font of a display's annotation.
    /// </summary>
    public class FontGroup : DisplaySetupGroup
    {
        private readonly ComboBox m_Face;
        private readonly NumericUpDown m_Size;

        public FontGroup()
            : base("Font")
        {
            // The choices are the names of the font families installed on this machine.
            m_Face = AddChoice("Font", FontFamily.Families.Select(f => (object)f.Name).ToArray(), f => PageProp.FaceName = (string)f);
            m_Size = AddNumber("Size", 4, 72, 0.5m, s => PageProp.FontSize = (float)s);
        }

        protected override void LoadSettings()
        {
            // A face that is not installed is added to the list so it can still be shown selected;
            // a null or empty name is not added.
            if (!m_Face.Items.Contains(PageProp.FaceName ?? string.Empty) && !string.IsNullOrEmpty(PageProp.FaceName))
            {
                m_Face.Items.Add(PageProp.FaceName);
            }
            m_Face.SelectedItem = PageProp.FaceName;
            // Clipped because the stored size may be outside 4 to 72, which Value would reject.
            m_Size.Value = Clip(m_Size, (decimal)PageProp.FontSize);
        }
    }
}
