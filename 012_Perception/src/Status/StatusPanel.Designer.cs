namespace Perception.Status
{
	partial class StatusPanel
	{
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// StatusPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "StatusPanel";
			this.Size = new System.Drawing.Size(150, 57);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
