using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    partial class muNumInput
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
            lblInputLabel = new Label();
            txtInputValue = new TypeDelayTextBox(components);
            lblUnit = new Label();
            SuspendLayout();
            // 
            // lblInputLabel
            // 
            lblInputLabel.AutoSize = true;
            lblInputLabel.Location = new Point(0, 4);
            lblInputLabel.Name = "lblInputLabel";
            lblInputLabel.Size = new Size(28, 13);
            lblInputLabel.TabIndex = 6;
            lblInputLabel.Text = "P_in";
            lblInputLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtInputValue
            // 
            txtInputValue.Delay = 100;
            txtInputValue.Location = new Point(63, 0);
            txtInputValue.Name = "txtInputValue";
            txtInputValue.Size = new Size(90, 20);
            txtInputValue.TabIndex = 7;
            txtInputValue.TextAlign = HorizontalAlignment.Right;
            txtInputValue.TypingFinished += txtInputValue_TypingFinished;
            txtInputValue.Click += txtInputValue_Click;
            // 
            // lblUnit
            // 
            lblUnit.AutoSize = true;
            lblUnit.Location = new Point(159, 4);
            lblUnit.Name = "lblUnit";
            lblUnit.Size = new Size(18, 13);
            lblUnit.TabIndex = 8;
            lblUnit.Text = "W";
            lblUnit.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // muNumInput
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblUnit);
            Controls.Add(txtInputValue);
            Controls.Add(lblInputLabel);
            Name = "muNumInput";
            Size = new Size(201, 20);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
        private Label lblInputLabel;
        private TypeDelayTextBox txtInputValue;
        private Label lblUnit;
    }
}
