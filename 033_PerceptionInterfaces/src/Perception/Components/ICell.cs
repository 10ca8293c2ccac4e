namespace Perception.Components
{
    using System.Drawing;

    /// <summary>
    /// A cell of a table component: its text as entered (which may name a value) and its font.
    /// </summary>
    public interface ICell
    {
        string OriginalText { get; set; }

        Font Font { get; set; }
    }
}
