// Stand-in for BrightIdeasSoftware's ListViewPrinter: prints a WinForms ListView as a table of its texts through
// a PrintDocument, in the list's column widths and order: the column headers (ListHeaderFormat) at the top of
// every page, then, where the list shows groups, each group's header as a row across the table (HeaderFormat)
// followed by its items, then the items in no group; the items' texts in CellFormat. IsShrinkToFit scales a
// table wider than the page's margins down to fit them. Only text is printed (IsTextOnly is kept as set).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ListViewPrinter : PrintDocument
    {
        private const float PADDING = 2;

        /// <summary>
        /// The rows still to print: a group's header text, or an item.
        /// </summary>
        private readonly Queue<object> m_Rows = new Queue<object>();

        public ListView ListView { get; set; }

        public bool IsTextOnly { get; set; }

        public bool IsShrinkToFit { get; set; }

        public BlockFormat ListHeaderFormat { get; } = new BlockFormat();

        public BlockFormat HeaderFormat { get; } = new BlockFormat();

        public BlockFormat CellFormat { get; } = new BlockFormat();

        public void PrintPreview()
        {
            using (var dialog = new PrintPreviewDialog { Document = this })
            {
                dialog.ShowDialog(ListView?.FindForm());
            }
        }

        public void PrintWithDialog()
        {
            using (var dialog = new PrintDialog { Document = this, UseEXDialog = true })
            {
                if (dialog.ShowDialog(ListView?.FindForm()) == DialogResult.OK)
                {
                    Print();
                }
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            m_Rows.Clear();
            if (ListView.ShowGroups && ListView.Groups.Count > 0)
            {
                foreach (ListViewGroup group in ListView.Groups)
                {
                    m_Rows.Enqueue(group.Header ?? string.Empty);
                    foreach (ListViewItem item in group.Items)
                    {
                        m_Rows.Enqueue(item);
                    }
                }
                foreach (ListViewItem item in ListView.Items.Cast<ListViewItem>().Where(i => i.Group == null))
                {
                    m_Rows.Enqueue(item);
                }
            }
            else
            {
                foreach (ListViewItem item in ListView.Items)
                {
                    m_Rows.Enqueue(item);
                }
            }
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            Graphics g = e.Graphics;
            float[] widths = ListView.Columns.Cast<ColumnHeader>().Select(c => (float)c.Width).ToArray();
            float tableWidth = widths.Sum();
            float scale = IsShrinkToFit && tableWidth > e.MarginBounds.Width ? e.MarginBounds.Width / tableWidth : 1;
            float pageHeight = e.MarginBounds.Height / scale;
            g.TranslateTransform(e.MarginBounds.Left, e.MarginBounds.Top);
            g.ScaleTransform(scale, scale);

            float y = DrawRow(g, ListHeaderFormat, widths, ListView.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray(), 0, true);
            float top = y;
            while (m_Rows.Count > 0)
            {
                object row = m_Rows.Peek();
                BlockFormat format = row is string ? HeaderFormat : CellFormat;
                float[] rowWidths = row is string ? new[] { tableWidth } : widths;
                string[] texts = row is string header ? new[] { header }
                    : widths.Select((w, i) => i < ((ListViewItem)row).SubItems.Count ? ((ListViewItem)row).SubItems[i].Text : string.Empty).ToArray();
                // A row that does not fit goes to the next page, unless it is the first of this one.
                if (y > top && y + DrawRow(g, format, rowWidths, texts, y, false) > pageHeight)
                {
                    break;
                }
                y += DrawRow(g, format, rowWidths, texts, y, true);
                m_Rows.Dequeue();
            }
            e.HasMorePages = m_Rows.Count > 0;
        }

        /// <summary>
        /// Draws one row of cells at y (or only measures it when draw is false); answers its height.
        /// </summary>
        private float DrawRow(Graphics g, BlockFormat format, float[] widths, string[] texts, float y, bool draw)
        {
            Font font = format.Font ?? ListView.Font;
            using (var stringFormat = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            {
                if (!format.CanWrap)
                {
                    stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                }
                float height = font.GetHeight(g) + 2 * PADDING;
                for (int i = 0; i < widths.Length && format.CanWrap; i++)
                {
                    height = Math.Max(height, g.MeasureString(texts[i], font, (int)Math.Max(1, widths[i] - 2 * PADDING), stringFormat).Height + 2 * PADDING);
                }
                float x = 0;
                for (int i = 0; i < widths.Length && draw; i++)
                {
                    var cell = new RectangleF(x, y, widths[i], height);
                    g.DrawString(texts[i], font, Brushes.Black, RectangleF.Inflate(cell, -PADDING, -PADDING), stringFormat);
                    DrawBorder(g, format.TopBorderColor, cell.Left, cell.Top, cell.Right, cell.Top);
                    DrawBorder(g, format.BottomBorderColor, cell.Left, cell.Bottom, cell.Right, cell.Bottom);
                    DrawBorder(g, format.LeftBorderColor, cell.Left, cell.Top, cell.Left, cell.Bottom);
                    DrawBorder(g, format.RightBorderColor, cell.Right, cell.Top, cell.Right, cell.Bottom);
                    x += widths[i];
                }
                return height;
            }
        }

        private static void DrawBorder(Graphics g, Color color, float x1, float y1, float x2, float y2)
        {
            if (!color.IsEmpty)
            {
                using (var pen = new Pen(color))
                {
                    g.DrawLine(pen, x1, y1, x2, y2);
                }
            }
        }
    }
}
