namespace Perception.Sheets.MU
{
    partial class muSpeedControl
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
            this.lblLabel = new System.Windows.Forms.Label();
            this.lblSpeedValue = new System.Windows.Forms.Label();
            this.txtSpeedValue = new System.Windows.Forms.TextBox();
            this.lblUnit = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblLabel
            // 
            this.lblLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblLabel.Location = new System.Drawing.Point(0, 0);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new System.Drawing.Size(47, 21);
            this.lblLabel.TabIndex = 1;
            this.lblLabel.Text = "n_nom";
            this.lblLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSpeedValue
            // 
            this.lblSpeedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSpeedValue.Location = new System.Drawing.Point(63, 0);
            this.lblSpeedValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblSpeedValue.Name = "lblSpeedValue";
            this.lblSpeedValue.Size = new System.Drawing.Size(85, 21);
            this.lblSpeedValue.TabIndex = 3;
            this.lblSpeedValue.Text = "---";
            this.lblSpeedValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSpeedValue.Visible = false;
            // 
            // txtSpeedValue
            // 
            this.txtSpeedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSpeedValue.Location = new System.Drawing.Point(63, 0);
            this.txtSpeedValue.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.txtSpeedValue.Name = "txtSpeedValue";
            this.txtSpeedValue.Size = new System.Drawing.Size(85, 20);
            this.txtSpeedValue.TabIndex = 4;
            this.txtSpeedValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblUnit
            // 
            this.lblUnit.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblUnit.Location = new System.Drawing.Point(148, 0);
            this.lblUnit.Margin = new System.Windows.Forms.Padding(0);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(37, 21);
            this.lblUnit.TabIndex = 5;
            this.lblUnit.Text = "RPM";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // muSpeedControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.txtSpeedValue);
            this.Controls.Add(this.lblSpeedValue);
            this.Controls.Add(this.lblLabel);
            this.Name = "muSpeedControl";
            this.Size = new System.Drawing.Size(185, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblLabel;
        private System.Windows.Forms.Label lblSpeedValue;
        private System.Windows.Forms.TextBox txtSpeedValue;
        private System.Windows.Forms.Label lblUnit;
    }
}
