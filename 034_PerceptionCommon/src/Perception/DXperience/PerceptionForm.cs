namespace Perception.DXperience
{
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Common;

    /// <summary>
    /// The base form of the program's windows and dialogs: the program's icon, font scaling and the
    /// colours of the selected skin.
    /// </summary>
    public class PerceptionForm : Form
    {
        public PerceptionForm()
        {
            AutoScaleMode = AutoScaleMode.Font;
            Icon = StandardIcons.Perception;
            BackColor = BELROFENSkin.FormBackground;
            ForeColor = BELROFENSkin.FormForeground;
        }
    }
}
