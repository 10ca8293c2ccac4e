namespace Perception.Sheets.MU
{
    partial class TemperatureControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUnits = new System.Windows.Forms.Label();
            this.nupTempTo = new System.Windows.Forms.NumericUpDown();
            this.lblSeparator = new System.Windows.Forms.Label();
            this.nupTempFrom = new System.Windows.Forms.NumericUpDown();
            this.lblTemperatureLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nupTempTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupTempFrom)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUnits
            // 
            this.lblUnits.AutoSize = true;
            this.lblUnits.Location = new System.Drawing.Point(165, 5);
            this.lblUnits.Name = "lblUnits";
            this.lblUnits.Size = new System.Drawing.Size(18, 13);
            this.lblUnits.TabIndex = 24;
            this.lblUnits.Text = "°C";
            this.lblUnits.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // nupTempTo
            // 
            this.nupTempTo.Location = new System.Drawing.Point(122, 3);
            this.nupTempTo.Name = "nupTempTo";
            this.nupTempTo.Size = new System.Drawing.Size(42, 20);
            this.nupTempTo.TabIndex = 23;
            this.nupTempTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupTempTo.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nupTempTo.ValueChanged += new System.EventHandler(this.nupTempTo_ValueChanged);
            // 
            // lblSeparator
            // 
            this.lblSeparator.AutoSize = true;
            this.lblSeparator.Location = new System.Drawing.Point(112, 6);
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new System.Drawing.Size(10, 13);
            this.lblSeparator.TabIndex = 22;
            this.lblSeparator.Text = "-";
            // 
            // nupTempFrom
            // 
            this.nupTempFrom.Location = new System.Drawing.Point(69, 3);
            this.nupTempFrom.Name = "nupTempFrom";
            this.nupTempFrom.Size = new System.Drawing.Size(42, 20);
            this.nupTempFrom.TabIndex = 21;
            this.nupTempFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupTempFrom.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nupTempFrom.ValueChanged += new System.EventHandler(this.nupTempFrom_ValueChanged);
            // 
            // lblTemperatureLabel
            // 
            this.lblTemperatureLabel.AutoSize = true;
            this.lblTemperatureLabel.Location = new System.Drawing.Point(3, 5);
            this.lblTemperatureLabel.Name = "lblTemperatureLabel";
            this.lblTemperatureLabel.Size = new System.Drawing.Size(45, 13);
            this.lblTemperatureLabel.TabIndex = 20;
            this.lblTemperatureLabel.Text = "Ambient";
            this.lblTemperatureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TemperatureEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblUnits);
            this.Controls.Add(this.nupTempTo);
            this.Controls.Add(this.lblSeparator);
            this.Controls.Add(this.nupTempFrom);
            this.Controls.Add(this.lblTemperatureLabel);
            this.Name = "TemperatureEntry";
            this.Size = new System.Drawing.Size(194, 27);
            ((System.ComponentModel.ISupportInitialize)(this.nupTempTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupTempFrom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblUnits;
        private System.Windows.Forms.NumericUpDown nupTempTo;
        private System.Windows.Forms.Label lblSeparator;
        private System.Windows.Forms.NumericUpDown nupTempFrom;
        private System.Windows.Forms.Label lblTemperatureLabel;
    }
}
