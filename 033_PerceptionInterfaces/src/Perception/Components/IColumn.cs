namespace Perception.Components
{
    using System.Collections.Generic;
    using System.Windows.Forms.VisualStyles;

    /// <summary>
    /// A column of a table component.
    /// </summary>
    public interface IColumn
    {
        HorizontalAlign Alignment { get; set; }

        /// <summary>
        /// The width in inches.
        /// </summary>
        int Width { get; set; }

        IList<ICell> Cells { get; }
    }
}
