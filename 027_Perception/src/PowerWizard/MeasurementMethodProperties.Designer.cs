namespace Perception.PowerWizard
{
	partial class MeasurementMethodProperties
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementMethodProperties));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.pnlConnectionDiagram = new System.Windows.Forms.Panel();
			this.cmbConfig = new Perception.PowerWizard.ChannelSelectionComboBox();
			this.cmbDigitalAnalog = new System.Windows.Forms.ComboBox();
			this.numPhaseCount = new System.Windows.Forms.NumericUpDown();
			this.cmbMeasurementMethods = new System.Windows.Forms.ComboBox();
			this.lblPhaseCount = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPhaseCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this.pnlConnectionDiagram, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.cmbConfig, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.cmbDigitalAnalog, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.numPhaseCount, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.cmbMeasurementMethods, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.lblPhaseCount, 0, 1);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			// 
			// pnlConnectionDiagram
			// 
			this.pnlConnectionDiagram.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tableLayoutPanel.SetColumnSpan(this.pnlConnectionDiagram, 2);
			resources.ApplyResources(this.pnlConnectionDiagram, "pnlConnectionDiagram");
			this.pnlConnectionDiagram.Name = "pnlConnectionDiagram";
			// 
			// cmbConfig
			// 
			this.tableLayoutPanel.SetColumnSpan(this.cmbConfig, 2);
			resources.ApplyResources(this.cmbConfig, "cmbConfig");
			this.cmbConfig.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbConfig.DropDownWidth = 121;
			this.cmbConfig.FormattingEnabled = true;
			this.cmbConfig.Name = "cmbConfig";
			// 
			// cmbDigitalAnalog
			// 
			this.tableLayoutPanel.SetColumnSpan(this.cmbDigitalAnalog, 2);
			resources.ApplyResources(this.cmbDigitalAnalog, "cmbDigitalAnalog");
			this.cmbDigitalAnalog.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDigitalAnalog.FormattingEnabled = true;
			this.cmbDigitalAnalog.Name = "cmbDigitalAnalog";
			this.cmbDigitalAnalog.SelectedIndexChanged += new System.EventHandler(this.cmbDigitalAnalog_SelectedIndexChanged);
			// 
			// numPhaseCount
			// 
			resources.ApplyResources(this.numPhaseCount, "numPhaseCount");
			this.numPhaseCount.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.numPhaseCount.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
			this.numPhaseCount.Name = "numPhaseCount";
			this.numPhaseCount.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			this.numPhaseCount.ValueChanged += new System.EventHandler(this.numPhaseCount_ValueChanged);
			// 
			// cmbMeasurementMethods
			// 
			this.tableLayoutPanel.SetColumnSpan(this.cmbMeasurementMethods, 2);
			resources.ApplyResources(this.cmbMeasurementMethods, "cmbMeasurementMethods");
			this.cmbMeasurementMethods.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMeasurementMethods.FormattingEnabled = true;
			this.cmbMeasurementMethods.Name = "cmbMeasurementMethods";
			// 
			// lblPhaseCount
			// 
			resources.ApplyResources(this.lblPhaseCount, "lblPhaseCount");
			this.lblPhaseCount.Name = "lblPhaseCount";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// MeasurementMethodProperties
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tableLayoutPanel);
			resources.ApplyResources(this, "$this");
			this.Name = "MeasurementMethodProperties";
			this.tableLayoutPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numPhaseCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.Label lblPhaseCount;
		private ChannelSelectionComboBox cmbConfig;
		private System.Windows.Forms.Panel pnlConnectionDiagram;
		private System.Windows.Forms.ComboBox cmbMeasurementMethods;
		private System.Windows.Forms.NumericUpDown numPhaseCount;
		private System.Windows.Forms.ComboBox cmbDigitalAnalog;
		private System.Windows.Forms.ErrorProvider errorProvider;
	}
}
