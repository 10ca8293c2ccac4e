using System.Windows.Forms;
using Perception.DXperience;
using Perception.UserKeys.Commands;
using Perception.UserKeys.Properties;

namespace Perception.UserKeys.Scripting
{
    /// <summary>
    /// Asks, when the go-to-trigger action runs, for the number of the trigger to go to.
    /// </summary>
    internal class GoToTriggerDialog : PerceptionForm
    {
        internal readonly TextBox txtTriggerNumber = new TextBox { Dock = DockStyle.Fill };

        public GoToTriggerDialog()
        {
            Text = Resources.IDS_ACTION_GOTO_TRIGGER_TEXT;
            DialogLayout.Build(this, new Control[] { new Label { Text = "Trigger number:" }, txtTriggerNumber });
        }
    }
}
