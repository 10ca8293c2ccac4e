using Perception.Components;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A display offered for linking in a combo box; a null display stands for no link.
    /// </summary>
    class ComboBoxDisplayFormatter : ComboBoxEnumerationFormatter<IDisplay>
    {
        public ComboBoxDisplayFormatter(IDisplay display)
            : base(display, display?.UserName ?? Properties.Resources.IDS_NONE)
        {
        }
    }
}
