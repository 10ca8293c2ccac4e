namespace Perception.Status
{
	partial class StatusBarControl
	{
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pnlFlow = new System.Windows.Forms.FlowLayoutPanel();
			this.m_ToolTip = new DevExpress.Utils.ToolTipController(this.components);
			this.SuspendLayout();
			// 
			// pnlFlow
			// 
			this.pnlFlow.AutoScroll = true;
			this.pnlFlow.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlFlow.Location = new System.Drawing.Point(0, 0);
			this.pnlFlow.Name = "pnlFlow";
			this.pnlFlow.Size = new System.Drawing.Size(547, 163);
			this.pnlFlow.TabIndex = 0;
			// 
			// StatusBarControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.pnlFlow);
			this.Name = "StatusBarControl";
			this.Size = new System.Drawing.Size(547, 163);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.FlowLayoutPanel pnlFlow;
		private DevExpress.Utils.ToolTipController m_ToolTip;
	}
}
