namespace Perception.PowerWizard
{
	partial class BlankPowerWizardMeter
	{
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlankPowerWizardMeter));
			this.SuspendLayout();
			// 
			// BlankPowerWizardMeter
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "BlankPowerWizardMeter";
			this.ResumeLayout(false);
		}
	}
}
