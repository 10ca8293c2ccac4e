namespace Perception.Sheets.MU
{
    partial class EfficiencyOverallControl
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
            this.eff_DC_MECH = new EfficiencyResultsControl();
            this.eff_AC_MECH = new EfficiencyResultsControl();
            this.eff_DC_AC = new EfficiencyResultsControl();
            this.SuspendLayout();
            // 
            // eff_DC_MECH
            // 
            this.eff_DC_MECH.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.eff_DC_MECH.BackColor = System.Drawing.SystemColors.Control;
            this.eff_DC_MECH.EfficiencyType = Perception.EfficiencyType.DCinMechanicalOut;
            this.eff_DC_MECH.EnergyFlowDirection = Perception.EnergyFlow.Right;
            this.eff_DC_MECH.Location = new System.Drawing.Point(250, 210);
            this.eff_DC_MECH.Name = "eff_DC_MECH";
            this.eff_DC_MECH.Size = new System.Drawing.Size(331, 190);
            this.eff_DC_MECH.TabIndex = 2;
            // 
            // eff_AC_MECH
            // 
            this.eff_AC_MECH.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.eff_AC_MECH.BackColor = System.Drawing.SystemColors.Control;
            this.eff_AC_MECH.EfficiencyType = Perception.EfficiencyType.ACinMechanicalOut;
            this.eff_AC_MECH.EnergyFlowDirection = Perception.EnergyFlow.Unknown;
            this.eff_AC_MECH.Location = new System.Drawing.Point(512, 10);
            this.eff_AC_MECH.Name = "eff_AC_MECH";
            this.eff_AC_MECH.Size = new System.Drawing.Size(331, 190);
            this.eff_AC_MECH.TabIndex = 1;
            // 
            // eff_DC_AC
            // 
            this.eff_DC_AC.BackColor = System.Drawing.SystemColors.Control;
            this.eff_DC_AC.EfficiencyType = Perception.EfficiencyType.DCinACout;
            this.eff_DC_AC.EnergyFlowDirection = Perception.EnergyFlow.Right;
            this.eff_DC_AC.Location = new System.Drawing.Point(3, 10);
            this.eff_DC_AC.Name = "eff_DC_AC";
            this.eff_DC_AC.Size = new System.Drawing.Size(331, 190);
            this.eff_DC_AC.TabIndex = 0;
            // 
            // EfficiencyOverallControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.eff_DC_MECH);
            this.Controls.Add(this.eff_AC_MECH);
            this.Controls.Add(this.eff_DC_AC);
            this.Name = "EfficiencyOverallControl";
            this.Size = new System.Drawing.Size(843, 417);
            this.Load += new System.EventHandler(this.EfficiencyOverallControl_Load);
            this.Resize += new System.EventHandler(this.EfficiencyOverallControl_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private EfficiencyResultsControl eff_DC_AC;
        private EfficiencyResultsControl eff_AC_MECH;
        private EfficiencyResultsControl eff_DC_MECH;
    }
}
