using System.Windows.Forms;

namespace Perception.UserButtons
{
    /// <summary>
    /// The control that shows a user button; UserButtonGUIDelegate reports its state changes.
    /// </summary>
    public class UserButtonGUI : Control
    {
    }
}
