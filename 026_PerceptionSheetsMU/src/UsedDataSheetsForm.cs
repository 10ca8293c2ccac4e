/*
 * A dialog that lists, in a read-only grid without headers, the datasheets a calculation used,
 * grouped by category. ShowDocuments gathers the entries from the given control through
 * DocumentInfos and renders each selected category in a fixed order. It passes a shared row
 * counter and separator flag by reference through ShowCategory, so each category continues where
 * the previous one stopped. The ShowLine overloads and ShowSeparatorLine each write one row and
 * grow the grid when that row lies past its end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Shows the used Data-Sheets for the Cards, the auxiliary measurements and torque transducers.
    /// </summary>
    internal class UsedDataSheetsForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnOK;
        private Panel panel1;
        private Label lblInfo;
        private Panel panel2;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn MainCol;
        private DataGridViewTextBoxColumn ColInfo;
        private DataGridViewTextBoxColumn ColDate;

        #region constructors

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        internal UsedDataSheetsForm()
        {
            this.InitializeComponent();
        }

        #endregion

        #region methods
        /// <summary>
        /// Shows the categories of document you want to show.
        /// </summary>
        /// <param name="parent">The calculations control the documents are taken from</param>
        /// <param name="showAll">Are all categories shown. Default is true</param>
        /// <param name="category">The category you want to show. Only used if showAll is false</param>
        internal void ShowDocuments(MU_CalculationsControl parent, bool showAll = true, DocCategory category = DocCategory.Card)
        {
            bool showSeparatorLine = false;
            DocumentInfos documentInfos = new DocumentInfos();
            documentInfos.InitDocuments(parent);

            // Starts with ten rows; rows beyond these are added on demand, and any of the ten that
            // are not written stay blank.
            this.dataGridView1.RowCount = 10;
            int nRow = 0;
            // The order of these calls fixes the display order (cards, current, voltage, then
            // mechanical transducers), whatever the order of Documents.
            if (showAll || category == DocCategory.Card) ShowCategory(documentInfos, ref showSeparatorLine, ref nRow, DocCategory.Card);
            if (showAll || category == DocCategory.CurrentTransducer) ShowCategory(documentInfos, ref showSeparatorLine, ref nRow, DocCategory.CurrentTransducer);
            if (showAll || category == DocCategory.Voltagetransducer) ShowCategory(documentInfos, ref showSeparatorLine, ref nRow, DocCategory.Voltagetransducer);
            if (showAll || category == DocCategory.MechnicalTransducer) ShowCategory(documentInfos, ref showSeparatorLine, ref nRow, DocCategory.MechnicalTransducer);
        }

        /// <summary>
        /// Shows a category.
        /// </summary>
        private void ShowCategory(DocumentInfos documentInfos, ref bool showSeparatorLine, ref int nRow, DocCategory category)
        {
            // Sentinel value, so the first matching document prints its subcategory heading unless
            // that subcategory is itself the text "Empty".
            string lastSubCategory = "Empty";
            // Set only after the previous category wrote at least one document, so a dash row and
            // a blank row appear between non-empty categories and never before the first.
            if (showSeparatorLine)
            {
                ShowSeparatorLine(nRow++);
                ShowLine(nRow++, "");
                showSeparatorLine = false;
            }
            switch (category)
            {
                case DocCategory.Card:
                    ShowLine(nRow++, "Cards:", FontStyle.Bold);
                    break;
                case DocCategory.CurrentTransducer:
                    ShowLine(nRow++, "Current Transducer:", FontStyle.Bold);
                    break;
                case DocCategory.MechnicalTransducer:
                    ShowLine(nRow++, "Torque/Speed Transducer:", FontStyle.Bold);
                    break;
            }
            // Documents are scanned in stored order, and a subcategory heading is printed whenever
            // the subcategory changes between consecutive matching documents; entries of one
            // subcategory must therefore be adjacent to share a heading.
            for (int i = 0; i < documentInfos.Documents.Count; i++)
            {
                if (documentInfos.Documents[i].MainCategory == category)
                {
                    if (documentInfos.Documents[i].SubCategory != lastSubCategory)
                    {
                        lastSubCategory = documentInfos.Documents[i].SubCategory;
                        ShowLine(nRow++, lastSubCategory, FontStyle.Italic);
                    }
                    ShowLine(nRow++, documentInfos.Documents[i]);
                    showSeparatorLine = true;
                }
            }
        }

        /// <summary>
        /// Shows one document line
        /// </summary>
        private void ShowLine(int row, DocumentInfo docInfo)
        {
            if (row >= this.dataGridView1.RowCount)
            {
                // Grows the grid with one spare row, e.g. writing row 10 into a 10-row grid makes
                // it 12 rows.
                this.dataGridView1.RowCount = row + 2;
            }
            this.dataGridView1.Rows[row].Cells[0].Value = docInfo.Name;
            this.dataGridView1.Rows[row].Cells[1].Value = docInfo.Info;
            this.dataGridView1.Rows[row].Cells[2].Value = docInfo.DocDate;
        }

        private void ShowLine(int row, string txt)
        {
            if (row >= this.dataGridView1.RowCount)
            {
                this.dataGridView1.RowCount = row + 2;
            }
            this.dataGridView1.Rows[row].Cells[0].Value = txt;
            this.dataGridView1.Rows[row].Cells[1].Value = "";
            this.dataGridView1.Rows[row].Cells[2].Value = "";
        }

        private void ShowLine(int row, string txt, FontStyle fontStyle)
        {
            // The plain overload writes the text and clears the other two cells; the first cell
            // then gets a font derived from the grid font with the requested style.
            this.ShowLine(row, txt);
            this.dataGridView1.Rows[row].Cells[0].Style.Font = new Font(this.dataGridView1.Font, fontStyle);
        }

        private void ShowSeparatorLine(int row)
        {
            // Approximate pixels per dash: each cell gets its width divided by 3.8, truncated, so
            // the designer widths 180, 120 and 70 give 47, 31 and 18 dashes.
            double factor = 3.8;
            if (row >= this.dataGridView1.RowCount)
            {
                this.dataGridView1.RowCount = row + 2;
            }
            int test = this.dataGridView1.Rows[row].Cells[0].Size.Width;
            string txt = new String('-', (int)(test / factor));
            this.dataGridView1.Rows[row].Cells[0].Value = txt;
            test = this.dataGridView1.Rows[row].Cells[1].Size.Width;
            txt = new string('-', (int)(test / factor));
            this.dataGridView1.Rows[row].Cells[1].Value = txt;
            test = this.dataGridView1.Rows[row].Cells[2].Size.Width;
            txt = new string('-', (int)(test / factor));
            this.dataGridView1.Rows[row].Cells[2].Value = txt;
        }

        #endregion

        #region initializing
        /// <summary>
        /// Cleans the used resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here; the child controls are disposed by
            // the base Form.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.MainCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColInfo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblInfo = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(341, 13);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.dataGridView1);
            this.panel1.Controls.Add(this.lblInfo);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(428, 619);
            this.panel1.TabIndex = 4;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.MainCol,
            this.ColInfo,
            this.ColDate});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.Location = new System.Drawing.Point(12, 51);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 20;
            this.dataGridView1.RowTemplate.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(404, 562);
            this.dataGridView1.TabIndex = 1;
            // 
            // MainCol
            // 
            this.MainCol.HeaderText = "Name";
            this.MainCol.Name = "MainCol";
            this.MainCol.ReadOnly = true;
            this.MainCol.Width = 180;
            // 
            // ColInfo
            // 
            this.ColInfo.HeaderText = "Info";
            this.ColInfo.Name = "ColInfo";
            this.ColInfo.ReadOnly = true;
            this.ColInfo.Width = 120;
            // 
            // ColDate
            // 
            this.ColDate.HeaderText = "Date";
            this.ColDate.Name = "ColDate";
            this.ColDate.ReadOnly = true;
            this.ColDate.Width = 70;
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.Location = new System.Drawing.Point(12, 12);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(404, 39);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "For the measurement uncertainty the deviations were calculated referring to the f" +
    "ollowing data-sheets:";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 619);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(428, 48);
            this.panel2.TabIndex = 5;
            // 
            // UsedDataSheetsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(428, 667);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UsedDataSheetsForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Used Data Sheets";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
