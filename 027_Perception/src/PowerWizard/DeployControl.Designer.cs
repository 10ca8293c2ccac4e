namespace Perception.PowerWizard {
	partial class DeployControl {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Perception.PowerWizard.DeployControl));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.pnlCPULoad = new System.Windows.Forms.Panel();
			this.lblCPULoad = new System.Windows.Forms.Label();
			this.tllDeploy = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.tableLayoutPanel.SuspendLayout();
			this.pnlCPULoad.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this.pnlCPULoad, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.tllDeploy, 0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.toolTip.SetToolTip(this.tableLayoutPanel, resources.GetString("tableLayoutPanel.ToolTip"));
			// 
			// pnlCPULoad
			// 
			resources.ApplyResources(this.pnlCPULoad, "pnlCPULoad");
			this.pnlCPULoad.BackColor = System.Drawing.Color.Black;
			this.pnlCPULoad.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlCPULoad.Controls.Add(this.lblCPULoad);
			this.pnlCPULoad.Name = "pnlCPULoad";
			this.toolTip.SetToolTip(this.pnlCPULoad, resources.GetString("pnlCPULoad.ToolTip"));
			// 
			// lblCPULoad
			// 
			resources.ApplyResources(this.lblCPULoad, "lblCPULoad");
			this.lblCPULoad.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblCPULoad.ForeColor = System.Drawing.Color.Gold;
			this.lblCPULoad.Name = "lblCPULoad";
			this.lblCPULoad.TabStop = true;
			this.toolTip.SetToolTip(this.lblCPULoad, resources.GetString("lblCPULoad.ToolTip"));
			// 
			// tllDeploy
			// 
			resources.ApplyResources(this.tllDeploy, "tllDeploy");
			this.tllDeploy.Name = "tllDeploy";
			this.toolTip.SetToolTip(this.tllDeploy, resources.GetString("tllDeploy.ToolTip"));
			// 
			// DeployControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "DeployControl";
			this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.tableLayoutPanel.ResumeLayout(false);
			this.pnlCPULoad.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.Panel pnlCPULoad;
		private System.Windows.Forms.Label lblCPULoad;
		private Perception.Controls.Extended_Controls.TransparentLinedLabel tllDeploy;
	}
}
