using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    partial class muIrregularStressOutput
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
            components = new System.ComponentModel.Container();
            lblUnit = new Label();
            txtOutputValue = new TextBox();
            lblOutputLabel = new Label();
            toolTip1 = new ToolTip(components);
            SuspendLayout();
            // 
            // lblUnit
            // 
            lblUnit.AutoSize = true;
            lblUnit.Location = new System.Drawing.Point(128, 3);
            lblUnit.Name = "lblUnit";
            lblUnit.Size = new System.Drawing.Size(15, 13);
            lblUnit.TabIndex = 7;
            lblUnit.Text = "%";
            lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtOutputValue
            // 
            txtOutputValue.Location = new System.Drawing.Point(58, 0);
            txtOutputValue.Name = "txtOutputValue";
            txtOutputValue.ReadOnly = true;
            txtOutputValue.Size = new System.Drawing.Size(64, 20);
            txtOutputValue.TabIndex = 6;
            txtOutputValue.TextAlign = HorizontalAlignment.Right;
            txtOutputValue.Enter += txtOutputValue_Enter;
            txtOutputValue.Leave += txtOutputValue_Leave;
            // 
            // lblOutputLabel
            // 
            lblOutputLabel.AutoSize = true;
            lblOutputLabel.Location = new System.Drawing.Point(0, 3);
            lblOutputLabel.Name = "lblOutputLabel";
            lblOutputLabel.Size = new System.Drawing.Size(37, 13);
            lblOutputLabel.TabIndex = 5;
            lblOutputLabel.Text = "Result";
            lblOutputLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            toolTip1.SetToolTip(lblOutputLabel, "Power");
            // 
            // muIrregularStressOutput
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblUnit);
            Controls.Add(txtOutputValue);
            Controls.Add(lblOutputLabel);
            Name = "muIrregularStressOutput";
            Size = new System.Drawing.Size(154, 22);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
        private Label lblUnit;
        private TextBox txtOutputValue;
        private Label lblOutputLabel;
        private ToolTip toolTip1;
    }
}
