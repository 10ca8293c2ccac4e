/*
 * Moves formula text between a tab- and line-separated string and one text-formatted sheet of an
 * XML workbook. Saving parses the string into formula sets and writes each line of the first set
 * as a row, with each tab-separated field in its own cell. Reading walks the sheet's rows and
 * columns and joins cells with tabs and rows with CRLF. A cell value starting with '=' gets a
 * '//=' prefix on save, and that prefix is stripped on load.
 */
using System;
using libxl;
using Perception.Win32;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// ExcelHelper class.
    /// </summary>
    public class ExcelHelper
    {
        private const string SHEET_NAME = "RTFormulas";
        /// <summary>
        /// On save '=x' becomes '//==x', and on load the first three characters are removed again,
        /// giving '=x'. Any loaded cell that starts with '//=' loses that prefix, whether or not
        /// the save added it.
        /// </summary>
        private const string EQUAL_SIGNREPLACEMENT = @"//=";//Equal sign cells have a '=' sign so this will replace it

        /// <summary>
        /// Save Formulas To Excel
        /// </summary>
        /// <param name="excelFileName">Excel File Name</param>
        /// <param name="strFormulas">Formulas</param>
        /// <param name="errorMsg">Error message</param>
        public static bool SaveFormulasToExcel(string excelFileName, string strFormulas, out string errorMsg)
        {
            XmlBook book = new XmlBook();
            Format cellTextFormat = book.addFormat();
            cellTextFormat.setNumFormat(NumFormat.NUMFORMAT_TEXT);

            // If parsing or writing fails, the workbook is never saved and errorMsg carries the
            // reason from WriteValues.
            if (!WriteValues(book.addSheet(SHEET_NAME), strFormulas, cellTextFormat, out errorMsg))
            {
                return false;
            }

            book.save(excelFileName);
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// Read Formulas From Excel
        /// </summary>
        /// <param name="excelFileName">Excel File Name</param>
        /// <param name="strFormulas">Formulas</param>
        /// <param name="errorMsg">Error Message</param>
        public static bool ReadFormulasFromExcel(string excelFileName, out string strFormulas, out string errorMsg)
        {
            string tmpVal;

            strFormulas = string.Empty;
            XmlBook book = new XmlBook();
            book.load(excelFileName);
            Sheet sheet = book.getSheet(SHEET_NAME);
            int firstRow = sheet.firstRow();
            int rowCount = sheet.lastRow() - firstRow + 1;
            int firstCol = sheet.firstCol();
            int colCount = sheet.lastCol() - firstCol + 1;
            string lineTmp;
            string line = string.Empty;

            // Each row becomes one line of fields joined by tabs. An empty cell still adds a tab,
            // so column positions are kept.
            for (int i = firstRow; i < firstRow + rowCount; i++)
            {
                for (int j = firstCol; j < firstCol + colCount; j++)
                {
                    // A cell that holds no text reads as null and is taken as an empty field.
                    tmpVal = sheet.readStr(i, j) ?? string.Empty;
                    if (tmpVal.StartsWith(ExcelHelper.EQUAL_SIGNREPLACEMENT))
                    {
                        tmpVal = tmpVal.Remove(0, ExcelHelper.EQUAL_SIGNREPLACEMENT.Length);
                    }

                    // The first column starts a fresh line and drops the previous row's text.
                    // Later columns append a tab and the value, so cells A, B, C give "A\tB\tC".
                    if (j == firstCol)
                    {
                        lineTmp = tmpVal;
                    }
                    else
                    {
                        lineTmp = line + "\t" + tmpVal;
                    }
                    line = lineTmp;
                }

                // Rows are joined with CRLF and no trailing separator, so two rows give
                // "r1\r\nr2".
                if (i == firstRow)
                {
                    strFormulas = line;
                }
                else
                {
                    strFormulas = strFormulas + "\r\n" + line;
                }
            }

            errorMsg = "";
            return true;
        }

        //--------------Private methods------------
        private static bool WriteValues(Sheet xlWorkSheet, string strFormulas, Format cellTextFormat, out string errorMsg)
        {
            // Parsing is handed to RTFormulaLoaderSaver. A null result means it failed, and its
            // errorMsg is passed back unchanged.
            var rtFormulasSets = RTFormulaLoaderSaver.ReadFormulasFromString(strFormulas, out errorMsg, false);
            if (rtFormulasSets == null)
            {
                return false;
            }

            try
            {
                // Only the first parsed formula set is written. The line index gives the
                // zero-based row and the field index gives the zero-based column.
                for (int index = 0; index < rtFormulasSets[0].FormulaLines.Count; index++)
                {
                    var line = rtFormulasSets[0].FormulaLines[index];
                    var cells = line.Split('\t');

                    for (int iCol = 0, l = cells.Length; iCol < l; iCol++)
                    {
                        string cellVal = cells[iCol];
                        if (cellVal.StartsWith("="))
                        {
                            cellVal = ExcelHelper.EQUAL_SIGNREPLACEMENT + cellVal;
                        }

                        xlWorkSheet.writeStr(index, iCol, cellVal, cellTextFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the sheet writes is reported through percLib32 and turned
                // into a false result with a message.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                errorMsg = "Can not save to Excel: " + ex.Message;
                
                return false;
            }

            errorMsg = "";
            return true;
        }
    }
}
