namespace Perception.PowerWizard
{
  partial class OptionalAnalysisDataGridView
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      this.dataGridView = new Perception.Controls.Extended_Controls.DataGridViewDoubleBuffered();
      this.colHarmonicAnlysis = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.colSpaceVectors = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.colAnglesToFirstVoltage = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.colPhiAndCosPhi = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.colFundamentalRMS = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
      this.SuspendLayout();
      // 
      // dataGridView
      // 
      this.dataGridView.AllowDrop = true;
      this.dataGridView.AllowUserToAddRows = false;
      this.dataGridView.AllowUserToDeleteRows = false;
      this.dataGridView.AllowUserToResizeRows = false;
      this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.dataGridView.CausesValidation = false;
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.BottomCenter;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle1.FormatProvider = new System.Globalization.CultureInfo("en-US");
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
      this.dataGridView.ColumnHeadersHeight = 60;
      this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFundamentalRMS,
            this.colPhiAndCosPhi,
            this.colAnglesToFirstVoltage,
            this.colSpaceVectors,
            this.colHarmonicAnlysis});
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle2.FormatProvider = new System.Globalization.CultureInfo("en-US");
      dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
      this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dataGridView.EnableHeadersVisualStyles = false;
      this.dataGridView.Location = new System.Drawing.Point(0, 0);
      this.dataGridView.Name = "dataGridView";
      dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle3.FormatProvider = new System.Globalization.CultureInfo("en-US");
      dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
      this.dataGridView.RowHeadersWidth = 150;
      this.dataGridView.RowTemplate.Height = 20;
      this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.ColumnHeaderSelect;
      this.dataGridView.ShowCellErrors = false;
      this.dataGridView.ShowEditingIcon = false;
      this.dataGridView.ShowRowErrors = false;
      this.dataGridView.Size = new System.Drawing.Size(150, 150);
      this.dataGridView.TabIndex = 1;
      // 
      // colHarmonicAnlysis
      // 
      this.colHarmonicAnlysis.HeaderText = "Column5";
      this.colHarmonicAnlysis.Name = "colHarmonicAnlysis";
      // 
      // colSpaceVectors
      // 
      this.colSpaceVectors.HeaderText = "Column4";
      this.colSpaceVectors.Name = "colSpaceVectors";
      // 
      // colAnglesToFirstVoltage
      // 
      this.colAnglesToFirstVoltage.HeaderText = "Column3";
      this.colAnglesToFirstVoltage.Name = "colAnglesToFirstVoltage";
      // 
      // colPhiAndCosPhi
      // 
      this.colPhiAndCosPhi.HeaderText = "Column2";
      this.colPhiAndCosPhi.Name = "colPhiAndCosPhi";
      // 
      // colFundamentalRMS
      // 
      this.colFundamentalRMS.HeaderText = "Column1";
      this.colFundamentalRMS.Name = "colFundamentalRMS";
      // 
      // OptionalAnalysisDataGridView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.dataGridView);
      this.Name = "OptionalAnalysisDataGridView";
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private Perception.Controls.Extended_Controls.DataGridViewDoubleBuffered dataGridView;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colFundamentalRMS;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colPhiAndCosPhi;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colAnglesToFirstVoltage;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colSpaceVectors;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colHarmonicAnlysis;
  }
}
