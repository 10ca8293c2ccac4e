namespace Perception.Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// A label that keeps its text on one line: line breaks show as spaces and what does not fit
    /// ends in an ellipsis.
    /// </summary>
    public class SingleLineLabel : Label
    {
        public SingleLineLabel()
        {
            AutoEllipsis = true;
            AutoSize = false;
        }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value?.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '); }
        }
    }
}
