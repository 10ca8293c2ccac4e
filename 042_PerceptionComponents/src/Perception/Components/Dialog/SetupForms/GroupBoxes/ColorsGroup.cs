/*
 * Three colour buttons, each writing an OLE colour value into the page properties when a colour is
 * picked, and showing the page's current colours on load.
 */
namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// The colours of a display's pages: background, foreground (annotation) and pane separators.
    /// </summary>
    public class ColorsGroup : DisplaySetupGroup
    {
        private readonly Button m_Background;
        private readonly Button m_Foreground;
        private readonly Button m_Separator;

        public ColorsGroup()
            : base("Colors")
        {
            // Each lambda writes one page property; AddColor passes it the picked colour as an OLE
            // value.
            m_Background = AddColor("Background", c => PageProp.BackgroundColor = c);
            m_Foreground = AddColor("Foreground", c => PageProp.ForegroundColor = c);
            m_Separator = AddColor("Pane separator", c => PageProp.PaneSeparatorColor = c);
        }

        protected override void LoadSettings()
        {
            SetColor(m_Background, PageProp.BackgroundColor);
            SetColor(m_Foreground, PageProp.ForegroundColor);
            SetColor(m_Separator, PageProp.PaneSeparatorColor);
        }
    }
}
