namespace Perception.Sheets.MU
{
    partial class DetailedMechMU
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailedMechMU));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.muResultPowerUncRel = new Perception.Sheets.MU.muResultOutput();
            this.muResultPowerUncAbs = new Sheets.MU.muResultOutput();
            this.muResultPowerRange = new Sheets.MU.muResultOutput();
            this.muResultPowerValue = new Sheets.MU.muResultOutput();
            this.muResultSpeedUncRel = new Perception.Sheets.MU.muResultOutput();
            this.muResultSpeedUncAbs = new Sheets.MU.muResultOutput();
            this.muResultSpeedRange = new Sheets.MU.muResultOutput();
            this.muResultSpeedValue = new Sheets.MU.muResultOutput();
            this.muResultTorqueUncRel = new Perception.Sheets.MU.muResultOutput();
            this.muResultTorqueUncAbs = new Sheets.MU.muResultOutput();
            this.muResultTorqueRange = new Sheets.MU.muResultOutput();
            this.muResultTorqueValue = new Perception.Sheets.MU.muResultOutput();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(212, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Torque";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(367, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Speed";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(475, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Power (mechanical)"; 
            // 
            // muResultPowerUncRel
            // 
            this.muResultPowerUncRel.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultPowerUncRel.IsUncertaintyValue = true;
            this.muResultPowerUncRel.Left_OutputValue = 0;
            this.muResultPowerUncRel.Location = new System.Drawing.Point(478, 128);
            this.muResultPowerUncRel.Name = "muResultPowerUncRel";
            this.muResultPowerUncRel.RawValue = 0D;
            this.muResultPowerUncRel.ShowLabel = false;
            this.muResultPowerUncRel.Size = new System.Drawing.Size(169, 22);
            this.muResultPowerUncRel.TabIndex = 12;
            this.muResultPowerUncRel.ToolTip = "";
            this.muResultPowerUncRel.Unit = "%";
            this.muResultPowerUncRel.VariableName = "Uncertainty w (relative)";
            this.muResultPowerUncRel.Width_OutputValue = 90;
            // 
            // muResultPowerUncAbs
            // 
            this.muResultPowerUncAbs.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultPowerUncAbs.IsUncertaintyValue = true;
            this.muResultPowerUncAbs.Left_OutputValue = 0;
            this.muResultPowerUncAbs.Location = new System.Drawing.Point(478, 100);
            this.muResultPowerUncAbs.Name = "muResultPowerUncAbs";
            this.muResultPowerUncAbs.RawValue = 0D;
            this.muResultPowerUncAbs.ShowLabel = false;
            this.muResultPowerUncAbs.Size = new System.Drawing.Size(169, 22);
            this.muResultPowerUncAbs.TabIndex = 11;
            this.muResultPowerUncAbs.ToolTip = "";
            this.muResultPowerUncAbs.Unit = "W";
            this.muResultPowerUncAbs.VariableName = "Uncertainty u (absolute)";
            this.muResultPowerUncAbs.Width_OutputValue = 90;
            // 
            // muResultPowerRange
            // 
            this.muResultPowerRange.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultPowerRange.Left_OutputValue = 0;
            this.muResultPowerRange.Location = new System.Drawing.Point(478, 72);
            this.muResultPowerRange.Name = "muResultPowerRange";
            this.muResultPowerRange.RawValue = 0D;
            this.muResultPowerRange.ShowLabel = false;
            this.muResultPowerRange.Size = new System.Drawing.Size(169, 22);
            this.muResultPowerRange.TabIndex = 10;
            this.muResultPowerRange.ToolTip = "";
            this.muResultPowerRange.Unit = "W";
            this.muResultPowerRange.VariableName = "Range";
            this.muResultPowerRange.Width_OutputValue = 90;
            // 
            // muResultPowerValue
            // 
            this.muResultPowerValue.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultPowerValue.Left_OutputValue = 0;
            this.muResultPowerValue.Location = new System.Drawing.Point(478, 44);
            this.muResultPowerValue.Name = "muResultPowerValue";
            this.muResultPowerValue.RawValue = 0D;
            this.muResultPowerValue.ShowLabel = false;
            this.muResultPowerValue.Size = new System.Drawing.Size(169, 22);
            this.muResultPowerValue.TabIndex = 9;
            this.muResultPowerValue.ToolTip = "";
            this.muResultPowerValue.Unit = "W";
            this.muResultPowerValue.VariableName = "Value";
            this.muResultPowerValue.Width_OutputValue = 90;
            // 
            // muResultSpeedUncRel
            // 
            this.muResultSpeedUncRel.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultSpeedUncRel.IsUncertaintyValue = true;
            this.muResultSpeedUncRel.Left_OutputValue = 0;
            this.muResultSpeedUncRel.Location = new System.Drawing.Point(314, 128);
            this.muResultSpeedUncRel.Name = "muResultSpeedUncRel";
            this.muResultSpeedUncRel.RawValue = 0D;
            this.muResultSpeedUncRel.ShowLabel = false;
            this.muResultSpeedUncRel.Size = new System.Drawing.Size(169, 22);
            this.muResultSpeedUncRel.TabIndex = 8;
            this.muResultSpeedUncRel.ToolTip = "";
            this.muResultSpeedUncRel.Unit = "%";
            this.muResultSpeedUncRel.VariableName = "Uncertainty w (relative)";
            this.muResultSpeedUncRel.Width_OutputValue = 90;
            // 
            // muResultSpeedUncAbs
            // 
            this.muResultSpeedUncAbs.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultSpeedUncAbs.IsUncertaintyValue = true;
            this.muResultSpeedUncAbs.Left_OutputValue = 0;
            this.muResultSpeedUncAbs.Location = new System.Drawing.Point(314, 100);
            this.muResultSpeedUncAbs.Name = "muResultSpeedUncAbs";
            this.muResultSpeedUncAbs.RawValue = 0D;
            this.muResultSpeedUncAbs.ShowLabel = false;
            this.muResultSpeedUncAbs.Size = new System.Drawing.Size(169, 22);
            this.muResultSpeedUncAbs.TabIndex = 7;
            this.muResultSpeedUncAbs.ToolTip = "";
            this.muResultSpeedUncAbs.Unit = "RPM";
            this.muResultSpeedUncAbs.VariableName = "Uncertainty u (absolute)";
            this.muResultSpeedUncAbs.Width_OutputValue = 90;
            // 
            // muResultSpeedRange
            // 
            this.muResultSpeedRange.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultSpeedRange.Left_OutputValue = 0;
            this.muResultSpeedRange.Location = new System.Drawing.Point(314, 72);
            this.muResultSpeedRange.Name = "muResultSpeedRange";
            this.muResultSpeedRange.RawValue = 0D;
            this.muResultSpeedRange.ShowLabel = false;
            this.muResultSpeedRange.Size = new System.Drawing.Size(169, 22);
            this.muResultSpeedRange.TabIndex = 6;
            this.muResultSpeedRange.ToolTip = "";
            this.muResultSpeedRange.Unit = "RPM";
            this.muResultSpeedRange.VariableName = "Range";
            this.muResultSpeedRange.Width_OutputValue = 90;
            // 
            // muResultSpeedValue
            // 
            this.muResultSpeedValue.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultSpeedValue.Left_OutputValue = 0;
            this.muResultSpeedValue.Location = new System.Drawing.Point(314, 44);
            this.muResultSpeedValue.Name = "muResultSpeedValue";
            this.muResultSpeedValue.RawValue = 0D;
            this.muResultSpeedValue.ShowLabel = false;
            this.muResultSpeedValue.Size = new System.Drawing.Size(169, 22);
            this.muResultSpeedValue.TabIndex = 5;
            this.muResultSpeedValue.ToolTip = "";
            this.muResultSpeedValue.Unit = "RPM";
            this.muResultSpeedValue.VariableName = "Value";
            this.muResultSpeedValue.Width_OutputValue = 90;
            // 
            // muResultTorqueUncRel
            // 
            this.muResultTorqueUncRel.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultTorqueUncRel.IsUncertaintyValue = true;
            this.muResultTorqueUncRel.Left_OutputValue = 150;
            this.muResultTorqueUncRel.Location = new System.Drawing.Point(12, 128);
            this.muResultTorqueUncRel.Name = "muResultTorqueUncRel";
            this.muResultTorqueUncRel.RawValue = 0D;
            this.muResultTorqueUncRel.Size = new System.Drawing.Size(287, 22);
            this.muResultTorqueUncRel.TabIndex = 3;
            this.muResultTorqueUncRel.ToolTip = "";
            this.muResultTorqueUncRel.Unit = "%";
            this.muResultTorqueUncRel.VariableName = "Uncertainty w (relative):";
            this.muResultTorqueUncRel.Width_OutputValue = 90;
            // 
            // muResultTorqueUncAbs
            // 
            this.muResultTorqueUncAbs.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultTorqueUncAbs.IsUncertaintyValue = true;
            this.muResultTorqueUncAbs.Left_OutputValue = 150;
            this.muResultTorqueUncAbs.Location = new System.Drawing.Point(12, 100);
            this.muResultTorqueUncAbs.Name = "muResultTorqueUncAbs";
            this.muResultTorqueUncAbs.RawValue = 0D;
            this.muResultTorqueUncAbs.Size = new System.Drawing.Size(287, 22);
            this.muResultTorqueUncAbs.TabIndex = 2;
            this.muResultTorqueUncAbs.ToolTip = "";
            this.muResultTorqueUncAbs.Unit = "Nm";
            this.muResultTorqueUncAbs.VariableName = "Uncertainty u (absolute):";
            this.muResultTorqueUncAbs.Width_OutputValue = 90;
            // 
            // muResultTorqueRange
            // 
            this.muResultTorqueRange.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultTorqueRange.Left_OutputValue = 150;
            this.muResultTorqueRange.Location = new System.Drawing.Point(12, 72);
            this.muResultTorqueRange.Name = "muResultTorqueRange";
            this.muResultTorqueRange.RawValue = 0D;
            this.muResultTorqueRange.Size = new System.Drawing.Size(287, 22);
            this.muResultTorqueRange.TabIndex = 1;
            this.muResultTorqueRange.ToolTip = "";
            this.muResultTorqueRange.Unit = "Nm";
            this.muResultTorqueRange.VariableName = "Range:";
            this.muResultTorqueRange.Width_OutputValue = 90;
            // 
            // muResultTorqueValue
            // 
            this.muResultTorqueValue.BorderStyleOutput = System.Windows.Forms.BorderStyle.None;
            this.muResultTorqueValue.Left_OutputValue = 150;
            this.muResultTorqueValue.Location = new System.Drawing.Point(12, 44);
            this.muResultTorqueValue.Name = "muResultTorqueValue";
            this.muResultTorqueValue.RawValue = 0D;
            this.muResultTorqueValue.Size = new System.Drawing.Size(287, 22);
            this.muResultTorqueValue.TabIndex = 0;
            this.muResultTorqueValue.ToolTip = "";
            this.muResultTorqueValue.Unit = "Nm";
            this.muResultTorqueValue.VariableName = "Value:";
            this.muResultTorqueValue.Width_OutputValue = 90;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(289, 171);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 15;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // DetailedMechMU
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(652, 206);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.muResultPowerUncRel);
            this.Controls.Add(this.muResultPowerUncAbs);
            this.Controls.Add(this.muResultPowerRange);
            this.Controls.Add(this.muResultPowerValue);
            this.Controls.Add(this.muResultSpeedUncRel);
            this.Controls.Add(this.muResultSpeedUncAbs);
            this.Controls.Add(this.muResultSpeedRange);
            this.Controls.Add(this.muResultSpeedValue);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.muResultTorqueUncRel);
            this.Controls.Add(this.muResultTorqueUncAbs);
            this.Controls.Add(this.muResultTorqueRange);
            this.Controls.Add(this.muResultTorqueValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DetailedMechMU";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Detailed Mechanical Power Measurement Uncertainty";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label label1;
        private muResultOutput muResultTorqueValue;
        private Sheets.MU.muResultOutput muResultTorqueRange;
        private Sheets.MU.muResultOutput muResultTorqueUncAbs;
        private muResultOutput muResultTorqueUncRel;
        private muResultOutput muResultSpeedUncRel;
        private Sheets.MU.muResultOutput muResultSpeedUncAbs;
        private Sheets.MU.muResultOutput muResultSpeedRange;
        private Sheets.MU.muResultOutput muResultSpeedValue;
        private muResultOutput muResultPowerUncRel;
        private Sheets.MU.muResultOutput muResultPowerUncAbs;
        private Sheets.MU.muResultOutput muResultPowerRange;
        private Sheets.MU.muResultOutput muResultPowerValue;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnClose;
    }
}
