using Perception.Components;

namespace Perception.PowerWizard
{
    internal static class UserTableExtensions
    {
        /// <summary>
        /// Removes the texts of the row at rowIndex (1-based, as IUserTable.Rows counts): every row
        /// below it moves up one and the last row is left empty; the row count is unchanged.
        /// </summary>
        internal static void RemoveRow(this IUserTable table, int rowIndex)
        {
            var rows = table.Rows;
            for (int r = rowIndex; r > 0 && r < rows.Count; r++)
            {
                IRow next = r + 1 < rows.Count ? rows[r + 1] : null;
                for (int c = 1; c < rows[r].Cells.Count; c++)
                {
                    rows[r].Cells[c].OriginalText = next != null && c < next.Cells.Count ? next.Cells[c].OriginalText : string.Empty;
                }
            }
        }
    }
}
