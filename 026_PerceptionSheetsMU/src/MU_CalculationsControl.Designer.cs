namespace Perception.Sheets.MU
{
    partial class MU_CalculationsControl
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
            this.tblPanel_DifferentPower = new System.Windows.Forms.TableLayoutPanel();
            this.dcPowerControl1 = new DCPowerControl();
            this.acPowerControl1 = new ACPowerControl();
            this.mechanicalPowerControl1 = new MechanicalPowerControl();
            this.splitterControl1 = new SplitterControl();
            this.efficiencyOverallControl1 = new EfficiencyOverallControl();
            this.tblPanel_DifferentPower.SuspendLayout();
            this.SuspendLayout();
            // 
            // tblPanel_DifferentPower
            // 
            this.tblPanel_DifferentPower.AutoSize = true;
            this.tblPanel_DifferentPower.BackColor = System.Drawing.Color.Transparent;
            this.tblPanel_DifferentPower.ColumnCount = 7;
            this.tblPanel_DifferentPower.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tblPanel_DifferentPower.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblPanel_DifferentPower.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tblPanel_DifferentPower.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblPanel_DifferentPower.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tblPanel_DifferentPower.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblPanel_DifferentPower.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 79F));
            this.tblPanel_DifferentPower.Controls.Add(this.dcPowerControl1, 1, 1);
            this.tblPanel_DifferentPower.Controls.Add(this.acPowerControl1, 3, 1);
            this.tblPanel_DifferentPower.Controls.Add(this.mechanicalPowerControl1, 5, 1);
            this.tblPanel_DifferentPower.Controls.Add(this.splitterControl1, 0, 3);
            this.tblPanel_DifferentPower.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblPanel_DifferentPower.Location = new System.Drawing.Point(0, 0);
            this.tblPanel_DifferentPower.MaximumSize = new System.Drawing.Size(0, 890);
            this.tblPanel_DifferentPower.MinimumSize = new System.Drawing.Size(0, 890);
            this.tblPanel_DifferentPower.Name = "tblPanel_DifferentPower";
            this.tblPanel_DifferentPower.RowCount = 4;
            this.tblPanel_DifferentPower.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tblPanel_DifferentPower.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanel_DifferentPower.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tblPanel_DifferentPower.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tblPanel_DifferentPower.Size = new System.Drawing.Size(1273, 890);
            this.tblPanel_DifferentPower.TabIndex = 10;
            // 
            // dcPowerControl1
            // 
            this.dcPowerControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(237)))), ((int)(((byte)(240)))));
            this.dcPowerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcPowerControl1.Location = new System.Drawing.Point(18, 8);
            this.dcPowerControl1.MarkMissingInformation = false;
            this.dcPowerControl1.Name = "dcPowerControl1";
            this.dcPowerControl1.ParentControl = null;
            this.dcPowerControl1.Size = new System.Drawing.Size(377, 858);
            this.dcPowerControl1.TabIndex = 3;
            this.dcPowerControl1.TemperatureUnits = Perception.Sheets.MU.TemperatureUnits.Kelvin;
            // 
            // acPowerControl1
            // 
            this.acPowerControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(237)))), ((int)(((byte)(240)))));
            this.acPowerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.acPowerControl1.Location = new System.Drawing.Point(416, 8);
            this.acPowerControl1.MarkMissingInformation = false;
            this.acPowerControl1.Name = "acPowerControl1";
            this.acPowerControl1.ParentControl = null;
            this.acPowerControl1.Size = new System.Drawing.Size(377, 858);
            this.acPowerControl1.TabIndex = 4;
            this.acPowerControl1.TemperatureUnits = Perception.Sheets.MU.TemperatureUnits.Kelvin;
            // 
            // mechanicalPowerControl1
            // 
            this.mechanicalPowerControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(237)))), ((int)(((byte)(240)))));
            this.mechanicalPowerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mechanicalPowerControl1.Location = new System.Drawing.Point(814, 8);
            this.mechanicalPowerControl1.MarkMissingInformation = false;
            this.mechanicalPowerControl1.Name = "mechanicalPowerControl1";
            this.mechanicalPowerControl1.ParentControl = null;
            this.mechanicalPowerControl1.Size = new System.Drawing.Size(377, 858);
            this.mechanicalPowerControl1.TabIndex = 5;
            this.mechanicalPowerControl1.TemperatureUnits = Perception.Sheets.MU.TemperatureUnits.Kelvin;
            // 
            // splitterControl1
            // 
            this.splitterControl1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.splitterControl1.BottomLineColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(105)))), ((int)(((byte)(105)))));
            this.tblPanel_DifferentPower.SetColumnSpan(this.splitterControl1, 7);
            this.splitterControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitterControl1.Location = new System.Drawing.Point(3, 877);
            this.splitterControl1.Name = "splitterControl1";
            this.splitterControl1.Size = new System.Drawing.Size(1267, 10);
            this.splitterControl1.TabIndex = 7;
            this.splitterControl1.UpStatus = true;
            this.splitterControl1.OnUpDown += new System.EventHandler(this.splitterControl1_OnUpDown);
            // 
            // efficiencyOverallControl1
            // 
            this.efficiencyOverallControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.efficiencyOverallControl1.Location = new System.Drawing.Point(0, 896);
            this.efficiencyOverallControl1.MinimumSize = new System.Drawing.Size(0, 409);
            this.efficiencyOverallControl1.Name = "efficiencyOverallControl1";
            this.efficiencyOverallControl1.RightBorderSize = 10;
            this.efficiencyOverallControl1.Size = new System.Drawing.Size(1273, 409);
            this.efficiencyOverallControl1.TabIndex = 11;
            // 
            // MU_CalculationsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.Controls.Add(this.tblPanel_DifferentPower);
            this.Controls.Add(this.efficiencyOverallControl1);
            this.MinimumSize = new System.Drawing.Size(0, 1305);
            this.Name = "MU_CalculationsControl";
            this.Size = new System.Drawing.Size(1273, 1305);
            this.Load += new System.EventHandler(this.Main_Load);
            this.tblPanel_DifferentPower.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tblPanel_DifferentPower;
        private DCPowerControl dcPowerControl1;
        private ACPowerControl acPowerControl1;
        private MechanicalPowerControl mechanicalPowerControl1;
        private EfficiencyOverallControl efficiencyOverallControl1;
        internal SplitterControl splitterControl1;
    }
}
