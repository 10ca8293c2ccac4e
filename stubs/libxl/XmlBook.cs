// Stand-in for libxl's XmlBook (an Excel workbook): an NPOI workbook. A new book is an .xlsx one; load
// reads .xlsx and .xls alike, and save writes the book in the format it has.
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace libxl
{
    public class XmlBook
    {
        private IWorkbook m_Book = new XSSFWorkbook();

        public Format addFormat()
        {
            return new Format(m_Book.CreateCellStyle());
        }

        public Sheet addSheet(string name)
        {
            return new Sheet(m_Book.CreateSheet(name));
        }

        /// <summary>
        /// The sheet of that name, or null when the book has none.
        /// </summary>
        public Sheet getSheet(string name)
        {
            ISheet sheet = m_Book.GetSheet(name);
            return sheet == null ? null : new Sheet(sheet);
        }

        public void load(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                m_Book = WorkbookFactory.Create(stream);
            }
        }

        public void save(string fileName)
        {
            using (FileStream stream = File.Create(fileName))
            {
                m_Book.Write(stream, false);
            }
        }
    }
}
