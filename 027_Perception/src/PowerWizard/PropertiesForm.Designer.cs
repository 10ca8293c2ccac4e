namespace Perception.PowerWizard {
	partial class PropertiesForm {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesForm));
			this.propertiesControl = new Perception.PowerWizard.PropertiesControl();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cbShowSetupOnDoubleClick = new System.Windows.Forms.CheckBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// propertiesControl
			// 
			resources.ApplyResources(this.propertiesControl, "propertiesControl");
			this.propertiesControl.Name = "propertiesControl";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.cbShowSetupOnDoubleClick);
			this.panel1.Controls.Add(this.btnClose);
			this.panel1.Name = "panel1";
			// 
			// cbShowSetupOnDoubleClick
			// 
			resources.ApplyResources(this.cbShowSetupOnDoubleClick, "cbShowSetupOnDoubleClick");
			this.cbShowSetupOnDoubleClick.Name = "cbShowSetupOnDoubleClick";
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// PropertiesForm
			// 
			this.Controls.Add(this.propertiesControl);
			this.Controls.Add(this.panel1);
			this.Name = "PropertiesForm";
			resources.ApplyResources(this, "$this");
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private PropertiesControl propertiesControl;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.CheckBox cbShowSetupOnDoubleClick;
	}
}
