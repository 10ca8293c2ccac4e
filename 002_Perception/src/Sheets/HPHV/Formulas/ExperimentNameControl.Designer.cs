namespace Perception.Sheets.HPHV.Formulas
{
    partial class ExperimentNameControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Designed Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExperimentNameControl));
            this.nudExpirimentNameNumber = new System.Windows.Forms.NumericUpDown();
            this.cbtbExperimentName = new Perception.Controls.Extended_Controls.CUEBannerTextBox();
            this.tllExperiment = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.nudExpirimentNameNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // nudExpirimentNameNumber
            // 
            resources.ApplyResources(this.nudExpirimentNameNumber, "nudExpirimentNameNumber");
            this.nudExpirimentNameNumber.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.nudExpirimentNameNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudExpirimentNameNumber.Name = "nudExpirimentNameNumber";
            this.nudExpirimentNameNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cbtbExperimentName
            // 
            resources.ApplyResources(this.cbtbExperimentName, "cbtbExperimentName");
            this.cbtbExperimentName.CUEBannerText = "Experiment name";
            this.cbtbExperimentName.Name = "cbtbExperimentName";
            this.cbtbExperimentName.TextChanged += new System.EventHandler(this.CbtbExperimentName_TextChanged);
            // 
            // tllExperiment
            // 
            resources.ApplyResources(this.tllExperiment, "tllExperiment");
            this.tllExperiment.ForeColor = System.Drawing.Color.White;
            this.tllExperiment.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tllExperiment.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tllExperiment.Name = "tllExperiment";
            // 
            // ExperimentNameControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nudExpirimentNameNumber);
            this.Controls.Add(this.cbtbExperimentName);
            this.Controls.Add(this.tllExperiment);
            this.Name = "ExperimentNameControl";
            this.Load += new System.EventHandler(this.ExperimentNameControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudExpirimentNameNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        protected System.Windows.Forms.NumericUpDown nudExpirimentNameNumber;
        protected Perception.Controls.Extended_Controls.CUEBannerTextBox cbtbExperimentName;
        protected Perception.Controls.Extended_Controls.TransparentLinedLabel tllExperiment;
        protected System.Windows.Forms.ToolTip toolTip1;
    }
}
