// Stand-in for libxl's Sheet (a worksheet): an NPOI sheet. Rows and columns count from 0; firstRow/firstCol
// give the first used row and column, lastRow/lastCol the last used ones (on an empty sheet lastRow is
// firstRow - 1 and lastCol firstCol - 1).
using NPOI.SS.UserModel;

namespace libxl
{
    public class Sheet
    {
        private static readonly DataFormatter s_Formatter = new DataFormatter();

        private readonly ISheet m_Sheet;

        internal Sheet(ISheet sheet)
        {
            m_Sheet = sheet;
        }

        public int firstRow()
        {
            return m_Sheet.FirstRowNum;
        }

        public int lastRow()
        {
            return m_Sheet.PhysicalNumberOfRows == 0 ? m_Sheet.FirstRowNum - 1 : m_Sheet.LastRowNum;
        }

        public int firstCol()
        {
            int first = int.MaxValue;
            foreach (IRow row in m_Sheet)
            {
                if (row.FirstCellNum >= 0 && row.FirstCellNum < first)
                {
                    first = row.FirstCellNum;
                }
            }
            return first == int.MaxValue ? 0 : first;
        }

        public int lastCol()
        {
            int last = firstCol() - 1;
            foreach (IRow row in m_Sheet)
            {
                // LastCellNum is one past the row's last cell.
                if (row.LastCellNum - 1 > last)
                {
                    last = row.LastCellNum - 1;
                }
            }
            return last;
        }

        /// <summary>
        /// The cell's value as text; an empty string for a cell that holds nothing.
        /// </summary>
        public string readStr(int row, int col)
        {
            ICell cell = m_Sheet.GetRow(row)?.GetCell(col);
            return cell == null ? string.Empty : s_Formatter.FormatCellValue(cell);
        }

        public void writeStr(int row, int col, string value, Format format)
        {
            IRow sheetRow = m_Sheet.GetRow(row) ?? m_Sheet.CreateRow(row);
            ICell cell = sheetRow.GetCell(col) ?? sheetRow.CreateCell(col);
            cell.SetCellValue(value);
            cell.CellStyle = format.Style;
        }
    }
}
