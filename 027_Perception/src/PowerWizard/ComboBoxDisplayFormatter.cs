using Perception.Components;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A display offered for linking in a combo box; a null display stands for no link.
    /// </summary>
    class ComboBoxDisplayFormatter
    {
        public ComboBoxDisplayFormatter(IDisplay display)
        {
            Value = display;
            UserFriendlyText = display?.UserName ?? Properties.Resources.IDS_NONE;
        }

        internal IDisplay Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
}
