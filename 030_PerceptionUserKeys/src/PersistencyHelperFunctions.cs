/*
 * Converts user-interface components to and from XML for saving. Displays and meters are COM
 * controls: their state is saved through IPersistStreamInit into an in-memory stream, read back as
 * UTF-16 text and placed as the inner XML of an element, and loading reverses those steps. Tables
 * are written field by field instead, with width and alignment per column and text and font per
 * cell, and loading applies the saved values over the table's current ones. Font strings go
 * through the Font type converter, with helpers to compare fonts and font strings.
 */
using Perception.Components;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.XmlTools;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public static class PersistencyHelperFunctions
    {
        /// <summary>
        /// Default returned when a column has no WidthInPixels element, telling the loader to try
        /// the older Width element.
        /// </summary>
        const int UNKNOWN_WIDTH_IN_PIXELS = -99;

        // Handle saving/loading a display component

        public static XmlNode AddDisplayToXmlDoc(string DisplayNodeName, Display aDisplay, XmlDocument xmlDoc, XmlNode node) {
            // Returns the appended element so the caller can add to it.
            XmlNode displayNode = xmlDoc.CreateNode(XmlNodeType.Element, DisplayNodeName, "");
            string strDisplayXml;
            // The returned flag is not checked: a control without IPersistStreamInit leaves the
            // string empty, which gives an empty element.
            SaveDisplayCmpToXMLString(aDisplay, out strDisplayXml);
            // Assigning InnerXml parses the saved text, so the control's persisted form must be
            // well-formed XML.
            displayNode.InnerXml = strDisplayXml;
            return node.AppendChild(displayNode);
        }

        public static bool LoadDisplayFromXmlNode(string DisplayNodeName, Display aDisplay, XmlNode node) {
            XmlNode DisplayNode = XmlHelper.GetNode(node, DisplayNodeName);
            // False only when the element is missing; errors from the control's Load reach the
            // caller.
            if (DisplayNode == null) return false;
            LoadDisplayCmpFromXMLString(aDisplay, DisplayNode.InnerXml);
            return true;
        }

        public static bool SaveDisplayCmpToXMLString(Display aDisplay, out string XmlString) {
            return SaveObjectToXMLString(aDisplay.ComInterface, out XmlString);
        }

        // Handle saving the display data of a Brassboard DXperience table
        // This consists of saving the width, alignment and font of each cell

        public static bool SaveTableCmpToXMLString(Components.Table aTable, out string XmlString) {
            XmlDocument xmlDoc = new XmlDocument();
            // The document itself is passed as the parent, so the table element becomes the root
            // named TableRoot, the name LoadTableCmpFromXMLString looks for.
            AddTableToXmlDoc("TableRoot", aTable, xmlDoc, xmlDoc);
            XmlString = xmlDoc.InnerXml;
            return true;
        }

        public static void AddMeterToXmlDoc(string MeterNodeName, Meter aMeter, XmlDocument xmlDoc, XmlNode node) {
            XmlNode MeterNode = xmlDoc.CreateNode(XmlNodeType.Element, MeterNodeName, "");
            string strMeterXml;
            SaveMeterCmpToXMLString(aMeter, out strMeterXml);
            MeterNode.InnerXml = strMeterXml;
            node.AppendChild(MeterNode);
        }

        public static bool LoadMeterFromXmlNode(string MeterNodeName, Meter aMeter, XmlNode node) {
            XmlNode MeterNode = XmlHelper.GetNode(node, MeterNodeName);
            if (MeterNode == null) return false;
            LoadMeterCmpFromXMLString(aMeter, MeterNode.InnerXml);
            return true;
        }

        public static bool SaveMeterCmpToXMLString(Meter aMeter, out string XmlString) {
            return SaveObjectToXMLString(aMeter.ComInterface, out XmlString);
        }

        public static bool SaveObjectToXMLString(object aOcx, out string XmlString) {
            // Stays empty, with false returned, when the object does not support
            // IPersistStreamInit.
            XmlString = "";
            if (aOcx is IPersistStreamInit) {
                PersistStream stream = null;
                try {
                    stream = new PersistStream();
                    (aOcx as IPersistStreamInit).Save(stream, false);
                    // Saving leaves the position at the end, so it is rewound for Read to start
                    // from the first saved byte.
                    stream.Position = 0;
                    byte[] bytes = new byte[stream.Length];
                    IntPtr ptr = new IntPtr(0);
                    stream.Read(bytes, bytes.Length, ptr);
                    // Bytes are decoded as UTF-16 little-endian, so the load path must encode with
                    // Encoding.Unicode as well.
                    XmlString = Encoding.Unicode.GetString(bytes);
                    return true;
                } finally {
                    if (stream != null) {
                        stream.Close();
                        stream.Dispose();
                        stream = null;
                    }
                }
            }
            return false;
        }

        public static void LoadMeterCmpFromXMLString(Meter aMeter, string XmlString) {
            LoadObjectFromXMLString(aMeter.ComInterface, XmlString);
        }

        public static void LoadObjectFromXMLString(object myOcx, string XmlString) {
            if (myOcx is IPersistStreamInit) {
                PersistStream stream = null;
                try {
                    stream = new PersistStream();

                    IPersistStreamInit psi = myOcx as IPersistStreamInit;
                    // Same UTF-16 encoding as the save path; the stream is rewound after writing
                    // so Load reads from the start.
                    byte[] bytes = Encoding.Unicode.GetBytes(XmlString);
                    IntPtr ptr = new IntPtr(0);
                    stream.Write(bytes, bytes.Length, ptr);
                    stream.Position = 0;
                    psi.Load(stream);
                } finally {
                    if (stream != null) {
                        stream.Close();
                        stream.Dispose();
                        stream = null;
                    }
                }
            }
        }

        public static void LoadDisplayCmpFromXMLString(Display aDisplay, string XmlString) {
            // Same steps as LoadObjectFromXMLString, applied to the display's COM object.
            object myOcx = aDisplay.ComInterface;
            if (myOcx is IPersistStreamInit) {
                PersistStream stream = null;
                try {
                    stream = new PersistStream();

                    IPersistStreamInit psi = myOcx as IPersistStreamInit;
                    byte[] bytes = Encoding.Unicode.GetBytes(XmlString);
                    IntPtr ptr = new IntPtr(0);
                    stream.Write(bytes, bytes.Length, ptr);
                    stream.Position = 0;
                    psi.Load(stream);
                } finally {
                    if (stream != null) {
                        stream.Close();
                        stream.Dispose();
                        stream = null;
                    }
                }
            }
        }

        /// <summary>
        /// Save the specified Brassboard table to Xml.
        /// </summary>
        public static void AddTableToXmlDoc(string TableNodeName, Table aTable, XmlDocument xmlDoc, XmlNode node) {
            XmlNode tableNode = XmlHelper.CreateNode(xmlDoc, node, TableNodeName);
            AddTableToXmlNode(aTable, xmlDoc, tableNode);
        }

        public static void AddTableToXmlNode(Table aUserTable, XmlDocument xmlDoc, XmlNode TableNode) {

            // A null target node writes nothing.
            if (TableNode == null) return;

            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "UserName", aUserTable.UserName);
            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "Locked", aUserTable.TableLocked);
            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "ShowControlName", aUserTable.ShowControlName);
            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "ShowLineNumbers", aUserTable.ShowLineNumbers);
            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "ShowRowHeader", aUserTable.ShowRowHeader);
            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "Width", aUserTable.Width);
            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "Height", aUserTable.Height);
            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "ColCount", aUserTable.TableColumnCount);
            XmlHelper.CreateAndFillElement(xmlDoc, TableNode, "RowCount", aUserTable.TableRowCount);
            IUserTable aTable = aUserTable.UserTable;
            IColumn column;
            ICell cell;

            // Go browse the legacy table to retrieve the required data
            TypeConverter conv1 = TypeDescriptor.GetConverter(typeof(HorizontalAlign));
            TypeConverter conv2 = TypeDescriptor.GetConverter(typeof(Font));
            // Loops use the legacy table's own column and row counts, with 1-based indices.
            for (int j = 1; j <= aTable.ColumnCount; j++) {
                column = aTable.Columns[j];
                XmlNode columnNode = XmlHelper.CreateNode(xmlDoc, TableNode, "Column");
                // Grid columns are 0-based, so legacy column j maps to grid column j - 1.
                int nWidthInPixels = aUserTable.dataGridView.Columns[j - 1].Width;
                XmlHelper.CreateAndFillElement(xmlDoc, columnNode, "WidthInPixels", nWidthInPixels);
                // Alignment and fonts are stored as converter strings, which the loader turns back
                // with the same converters.
                string strAlignment = conv1.ConvertToString(column.Alignment);
                XmlHelper.CreateAndFillElement(xmlDoc, columnNode, "Alignment", strAlignment);
                for (int i = 1; i <= aTable.RowCount; i++) {
                    cell = column.Cells[i];
                    XmlNode cellNode = XmlHelper.CreateNode(xmlDoc, columnNode, "Cell");
                    XmlHelper.CreateAndFillElement(xmlDoc, cellNode, "OriginalText", cell.OriginalText);
                    string fontString = conv2.ConvertToString(cell.Font);
                    XmlHelper.CreateAndFillElement(xmlDoc, cellNode, "Font", fontString);
                }
            }
        }

        /// <summary>
        /// Handle reinitialization of the specified table from the XmlString
        /// </summary>
        public static void LoadTableCmpFromXMLString(Table aTable, string XmlString) {
            // Iniitalize an XmlDocument object with the supplied string:
            XmlDocument xmlDoc = new XmlDocument();
            // Retrieve the document root
            xmlDoc.InnerXml = XmlString;
            // Expects the root written by SaveTableCmpToXMLString; the result of the load is not
            // returned.
            XmlNode TableNode = XmlHelper.GetNode(xmlDoc, "TableRoot");
            LoadTableFromXml(aTable, TableNode);
        }

        public static bool LoadTableFromXmlNode(string TableNodeName, Table aUserTable, XmlNode node) {
            XmlNode TableNode = XmlHelper.GetNode(node, TableNodeName);
            if (TableNode == null) return false;
            return LoadTableFromXml(aUserTable, TableNode);
        }

        public static bool LoadTableFromXml(Table aUserTable, XmlNode TableNode) {

            try {
                // Every element falls back to the table's current value; the counts are applied
                // before the column loop, which indexes into the table by position.
                aUserTable.TableLocked = XmlHelper.GetElement(TableNode, "Locked", aUserTable.TableLocked);
                aUserTable.ShowControlName = XmlHelper.GetElement(TableNode, "ShowControlName", aUserTable.ShowControlName);
                aUserTable.ShowLineNumbers = XmlHelper.GetElement(TableNode, "ShowLineNumbers", aUserTable.ShowLineNumbers);
                aUserTable.ShowRowHeader = XmlHelper.GetElement(TableNode, "ShowRowHeader", aUserTable.ShowRowHeader);
                aUserTable.Width = XmlHelper.GetElement(TableNode, "Width", aUserTable.Width);
                aUserTable.Height = XmlHelper.GetElement(TableNode, "Height", aUserTable.Height);
                aUserTable.TableColumnCount = XmlHelper.GetElement(TableNode, "ColCount", aUserTable.TableColumnCount);
                aUserTable.TableRowCount = XmlHelper.GetElement(TableNode, "RowCount", aUserTable.TableRowCount);
                string strdefaultFont = string.Empty;
                // The font of cell (1,1) is the reference: saved cells with an equal font string
                // are skipped and keep the table's current font. With only one column or row there
                // is no reference, so every non-empty saved font other than "(none)" is applied.
                if (aUserTable.TableColumnCount > 1 && aUserTable.TableRowCount > 1) {
                    Font font = aUserTable?.UserTable?.Columns[1]?.Cells[1]?.Font;
                    if (font != null) {
                        TypeConverter conv = TypeDescriptor.GetConverter(typeof(Font));
                        strdefaultFont = conv.ConvertToString(font);
                    }
                }
                IUserTable aTable = aUserTable.UserTable;
                // Load Column declarations back into table
                XmlNodeList xmlColumns = TableNode.SelectNodes("Column");
                IColumn column;
                ICell cell;
                // Column and cell indices follow the order of elements in the XML, shifted by one
                // for the 1-based table.
                for (int j = 0; j < xmlColumns.Count; j++) {
                    column = aTable.Columns[j + 1];
                    XmlNode node = xmlColumns[j];
                    // Width order: WidthInPixels if present; otherwise the older Width element
                    // goes to the legacy column and the grid is left alone; otherwise the grid's
                    // current width is written back unchanged.
                    int nWidthInPixels = XmlHelper.GetElement(node, "WidthInPixels", UNKNOWN_WIDTH_IN_PIXELS);
                    bool bWidthKnownInInches = false;
                    if (nWidthInPixels == UNKNOWN_WIDTH_IN_PIXELS) {
                        // Try the old way of doing things.
                        int nWidthInInches = XmlHelper.GetElement(node, "Width", -100);
                        if (nWidthInInches != -100) {
                            column.Width = nWidthInInches;
                            bWidthKnownInInches = true;
                        } else {
                            nWidthInPixels = aUserTable.dataGridView.Columns[j].Width;
                        }
                    }

                    if (!bWidthKnownInInches) {
                        aUserTable.dataGridView.Columns[j].Width = nWidthInPixels;
                    }

                    string strAlignment = XmlHelper.GetElement(node, "Alignment", "");
                    TypeConverter conv = TypeDescriptor.GetConverter(typeof(HorizontalAlign));
                    column.Alignment = (HorizontalAlign)conv.ConvertFromString(strAlignment);
                    XmlNodeList xmlCells = node.SelectNodes("Cell");
                    for (int i = 0; i < xmlCells.Count; i++) {
                        XmlNode cNode = xmlCells[i];
                        cell = column.Cells[i + 1];
                        cell.OriginalText = XmlHelper.GetElement(cNode, "OriginalText", "");
                        string fontString = XmlHelper.GetElement(cNode, "Font", "");
                        // "(none)" and fonts matching the reference are skipped; a string the
                        // converter cannot parse gives null and leaves the cell font as it is.
                        if (fontString != "(none)" && !FontStringsAreEqual(strdefaultFont, fontString)) {
                            Font tmpFont = GetFontFromString(fontString);
                            if (tmpFont != null) {
                                cell.Font = tmpFont;
                            }
                        }
                    }
                }
            } catch {
                // if we had an exception, I don't really care why...
                return false;
            };

            // Reached only when nothing threw; any failure returns false from the catch, and
            // assignments made before it stay applied.
            return true;
        }

        public static Font GetFontFromString(string strFont) {
            TypeConverter conv = TypeDescriptor.GetConverter(typeof(Font));
            try {
                // Parses with the current culture's rules, e.g. "Arial, 8.25pt"; an exception or a
                // non-Font result gives null.
                var newFont = conv.ConvertFromString(strFont);
                if (newFont is Font) {
                    return newFont as Font;
                }
            } catch { }
            return null;
        }

        private static string ConvertFontString(string strFont) {
            // Rewrites the size part for the current culture's decimal separator, e.g. "Arial,
            // 8.25pt" becomes "Arial, 8,25pt" where the separator is a comma; the parts are
            // rejoined with ", ".
            string currentDecimalSep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string[] delimiter = new string[] { ", " };
            string[] items = strFont.Split(delimiter, StringSplitOptions.None);
            for (int i = 0; i < items.Length; i++) {
                if (items[i].EndsWith("pt")) {
                    items[i] = items[i].Replace(".", currentDecimalSep);
                }
            }
            string newFontString = items[0];
            for (int i = 1; i < items.Length; i++) {
                newFontString += ", " + items[i];
            }
            return newFontString;
        }

        // Checks if the font families, style and size of each font is equal
        public static bool FontsEqual(Font f1, Font f2) {
            // Compares family name, style and size only; other font properties are ignored.
            if (f1.Name != f2.Name) return false;
            if (f1.Style != f2.Style) return false;
            if (f1.Size != f2.Size) return false;
            return true;
        }

        private static bool FontStringsAreEqual(string strFont1, string strFont2) {
            // Treats 8.25pt and 8pt as the same size, so "Tahoma, 8.25pt" and "Tahoma, 8pt"
            // compare equal; everything else must match exactly.
            strFont1 = strFont1.Replace("8.25pt", "8pt");
            strFont2 = strFont2.Replace("8.25pt", "8pt");

            return (strFont1 == strFont2);
        }

        /// <summary>
        /// Create an empty xml file
        /// </summary>
        public static void CreateEmptyXmlFile(string cFileName, string cRootNode) {
            // Creates or overwrites the file, writing a UTF-8 declaration and one empty root
            // element.
            XmlTextWriter doc = new XmlTextWriter(cFileName, Encoding.UTF8);
            doc.WriteStartDocument();
            doc.WriteStartElement(cRootNode);
            doc.WriteEndElement();
            doc.WriteEndDocument();
            doc.Close();
        }
    }
}
