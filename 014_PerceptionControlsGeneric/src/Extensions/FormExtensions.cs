/*
 * Removes every occurrence of "..." from a button's text to form a caption.
 */
using System.Windows.Forms;

namespace Perception.Controls.Generic.Extensions
{
    public static class FormExtensions
    {
        public static string ButtonToCaption(this Form control, string buttonText)
        {
            return buttonText.Replace("...", "");
        }
    }
}
