namespace Perception.DXperience
{
    using System.Windows.Forms;
    using Perception.Common;

    /// <summary>
    /// The base form of the program's windows and dialogs: the program's icon and font scaling.
    /// </summary>
    public class PerceptionForm : Form
    {
        public PerceptionForm()
        {
            AutoScaleMode = AutoScaleMode.Font;
            Icon = StandardIcons.Perception;
        }
    }
}
