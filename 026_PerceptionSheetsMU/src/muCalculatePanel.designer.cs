using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    partial class muCalculatePanel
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
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            grpBx_DC_MU = new GroupBox();
            btnShowDetails = new Button();
            muResultPanel1 = new muResultPanel();
            progressBar = new ProgressBar();
            btnCalculate = new Button();
            toolTip1 = new ToolTip(components);
            grpBx_DC_MU.SuspendLayout();
            SuspendLayout();
            // 
            // grpBx_DC_MU
            // 
            grpBx_DC_MU.Controls.Add(btnShowDetails);
            grpBx_DC_MU.Controls.Add(muResultPanel1);
            grpBx_DC_MU.Controls.Add(progressBar);
            grpBx_DC_MU.Controls.Add(btnCalculate);
            grpBx_DC_MU.Dock = DockStyle.Fill;
            grpBx_DC_MU.Location = new System.Drawing.Point(0, 0);
            grpBx_DC_MU.Name = "grpBx_DC_MU";
            grpBx_DC_MU.Size = new System.Drawing.Size(381, 197);
            grpBx_DC_MU.TabIndex = 5;
            grpBx_DC_MU.TabStop = false;
            grpBx_DC_MU.Text = "Measurement Uncertainty";
            // 
            // btnShowDetails
            // 
            btnShowDetails.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnShowDetails.Location = new System.Drawing.Point(291, 90);
            btnShowDetails.Name = "btnShowDetails";
            btnShowDetails.Size = new System.Drawing.Size(84, 23);
            btnShowDetails.TabIndex = 15;
            btnShowDetails.Text = "Show &details...";
            toolTip1.SetToolTip(btnShowDetails, "Show detailed results of the mu calculations");
            btnShowDetails.UseVisualStyleBackColor = true;
            btnShowDetails.Click += btnShowDetails_Click;
            // 
            // muResultPanel1
            // 
            muResultPanel1.CalculationType = CalculationType.DC;
            muResultPanel1.Location = new System.Drawing.Point(10, 86);
            muResultPanel1.Name = "muResultPanel1";
            muResultPanel1.Size = new System.Drawing.Size(295, 105);
            muResultPanel1.TabIndex = 14;
            // 
            // progressBar
            // 
            progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressBar.Location = new System.Drawing.Point(9, 65);
            progressBar.MarqueeAnimationSpeed = 50;
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(366, 15);
            progressBar.Step = 1;
            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.TabIndex = 1;
            // 
            // btnCalculate
            // 
            btnCalculate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnCalculate.Location = new System.Drawing.Point(9, 19);
            btnCalculate.Name = "btnCalculate";
            btnCalculate.Size = new System.Drawing.Size(366, 40);
            btnCalculate.TabIndex = 0;
            btnCalculate.Text = "Calculate";
            toolTip1.SetToolTip(btnCalculate, "Start the calculations");
            btnCalculate.UseVisualStyleBackColor = true;
            btnCalculate.Click += btnCalculate_Click;
            // 
            // muCalculatePanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(grpBx_DC_MU);
            Name = "muCalculatePanel";
            Size = new System.Drawing.Size(381, 197);
            grpBx_DC_MU.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
        private GroupBox grpBx_DC_MU;
        private muResultPanel muResultPanel1;
        private ProgressBar progressBar;
        private Button btnCalculate;
        private ToolTip toolTip1;
        private Button btnShowDetails;
    }
}
