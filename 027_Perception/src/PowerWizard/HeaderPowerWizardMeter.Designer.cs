namespace Perception.PowerWizard
{
	partial class HeaderPowerWizardMeter
	{
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderPowerWizardMeter));
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiRenameHeader = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsmiRenameHeader});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			// 
			// tsmiRenameHeader
			// 
			this.tsmiRenameHeader.Name = "tsmiRenameHeader";
			resources.ApplyResources(this.tsmiRenameHeader, "tsmiRenameHeader");
			// 
			// HeaderPowerWizardMeter
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ContextMenuStrip = this.contextMenuStrip;
			this.Name = "HeaderPowerWizardMeter";
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem tsmiRenameHeader;
	}
}
