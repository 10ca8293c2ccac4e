namespace Perception.Components
{
    using System.Collections.Generic;

    /// <summary>
    /// The cells of a table component. Index 0 of Columns, Rows and Cells is the header; the
    /// table's own columns and rows run from 1 to ColumnCount and RowCount.
    /// </summary>
    public interface IUserTable
    {
        int ColumnCount { get; }

        int RowCount { get; }

        IList<IColumn> Columns { get; }

        IList<IRow> Rows { get; }
    }
}
