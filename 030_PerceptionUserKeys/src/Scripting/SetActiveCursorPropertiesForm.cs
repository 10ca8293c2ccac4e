/*
 * Dialog where the user picks cursor 1 or cursor 2 as the active cursor. The two radio buttons
 * hold the choice, and ActiveCursor turns it into a number and back.
 */
namespace Perception.UserKeys.Scripting
{
    using System.Windows.Forms;
    using Perception.UserKeys.Properties;

    using DXperience;

    internal partial class SetActiveCursorPropertiesForm : PerceptionForm
    {
        internal int ActiveCursor
        {
            get
            {
                if (this.radCursor2.Checked)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                // Any value other than 2, such as 0 or 3, selects cursor 1, so the getter only
                // ever returns 1 or 2.
                this.radCursor2.Checked = (value == 2);
                this.radCursor1.Checked = (value != 2);
            }
        }
        
        public SetActiveCursorPropertiesForm()
        {
            InitializeComponent();
            this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, Resources.IDS_ACTION_SET_ACTIVE_CURSOR);
        }
    }
}
