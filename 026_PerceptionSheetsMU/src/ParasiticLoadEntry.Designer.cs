namespace Perception.Sheets.MU
{
    partial class ParasiticLoadEntry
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
            this.lblName = new System.Windows.Forms.Label();
            this.txtLoadLimits = new System.Windows.Forms.TextBox();
            this.muRelLoad = new Perception.Sheets.MU.muNumInput();
            this.muMaxLoad = new Perception.Sheets.MU.muNumInput();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lblName.Location = new System.Drawing.Point(6, 9);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(109, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Longitudinal force";
            // 
            // txtLoadLimits
            // 
            this.txtLoadLimits.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtLoadLimits.Location = new System.Drawing.Point(135, 9);
            this.txtLoadLimits.Name = "txtLoadLimits";
            this.txtLoadLimits.ReadOnly = true;
            this.txtLoadLimits.Size = new System.Drawing.Size(64, 13);
            this.txtLoadLimits.TabIndex = 1;
            this.txtLoadLimits.Text = "5 kN";
            // 
            // muRelLoad
            // 
            this.muRelLoad.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.muRelLoad.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.muRelLoad.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.muRelLoad.DefaultValue = 500000D;
            this.muRelLoad.Delay = 800;
            this.muRelLoad.DoubleValue = 2D;
            this.muRelLoad.Left_OutputValue = 0;
            this.muRelLoad.Location = new System.Drawing.Point(365, 5);
            this.muRelLoad.Name = "muRelLoad";
            this.muRelLoad.Signif = 4;
            this.muRelLoad.Size = new System.Drawing.Size(100, 20);
            this.muRelLoad.TabIndex = 15;
            this.muRelLoad.Unit = "%";
            this.muRelLoad.VariableName = "";
            this.muRelLoad.Width_OutputValue = 60;
            this.muRelLoad.onValueChanged += new System.EventHandler(this.muRelLoad_onValueChanged);
            // 
            // muMaxLoad
            // 
            this.muMaxLoad.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.muMaxLoad.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.muMaxLoad.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.muMaxLoad.DefaultValue = 500000D;
            this.muMaxLoad.Delay = 800;
            this.muMaxLoad.DoubleValue = 100D;
            this.muMaxLoad.Left_OutputValue = 0;
            this.muMaxLoad.Location = new System.Drawing.Point(232, 5);
            this.muMaxLoad.Name = "muMaxLoad";
            this.muMaxLoad.Signif = 5;
            this.muMaxLoad.Size = new System.Drawing.Size(100, 20);
            this.muMaxLoad.TabIndex = 14;
            this.muMaxLoad.Unit = "N";
            this.muMaxLoad.VariableName = "";
            this.muMaxLoad.Width_OutputValue = 60;
            this.muMaxLoad.onValueChanged += new System.EventHandler(this.muMaxLoad_onValueChanged);
            // 
            // ParasiticLoadEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.muRelLoad);
            this.Controls.Add(this.muMaxLoad);
            this.Controls.Add(this.txtLoadLimits);
            this.Controls.Add(this.lblName);
            this.Name = "ParasiticLoadEntry";
            this.Size = new System.Drawing.Size(477, 29);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtLoadLimits;
        private muNumInput muMaxLoad;
        private muNumInput muRelLoad;
    }
}
