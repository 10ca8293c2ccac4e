namespace Perception.Components
{
    using System.Collections.Generic;

    /// <summary>
    /// A row of a table component.
    /// </summary>
    public interface IRow
    {
        IList<ICell> Cells { get; }
    }
}
