namespace Perception.Sheets.MU
{
    partial class SplitterControl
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
            this.picGrabber = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picGrabber)).BeginInit();
            this.SuspendLayout();
            // 
            // picGrabber
            // 
            this.picGrabber.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.picGrabber.Image = Perception.Sheets.MU.Properties.Resources.GrapUp;
            this.picGrabber.Location = new System.Drawing.Point(285, 3);
            this.picGrabber.Name = "picGrabber";
            this.picGrabber.Size = new System.Drawing.Size(59, 7);
            this.picGrabber.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picGrabber.TabIndex = 0;
            this.picGrabber.TabStop = false;
            this.picGrabber.Click += new System.EventHandler(this.picGrabber_Click);
            this.picGrabber.MouseLeave += new System.EventHandler(this.picGrabber_MouseLeave);
            this.picGrabber.MouseHover += new System.EventHandler(this.picGrabber_MouseHover);
            // 
            // SplitterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picGrabber);
            this.Name = "SplitterControl";
            this.Size = new System.Drawing.Size(625, 18);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SplitterControl_Paint);
            this.Resize += new System.EventHandler(this.SplitterControl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picGrabber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox picGrabber;
    }
}
