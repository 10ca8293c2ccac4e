namespace Perception.PowerWizard
{
	partial class MeasuringTimeForm
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasuringTimeForm));
			this.lblMeasuringTime = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lblDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
			this.cmbMeasuringTime = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblMeasuringTime
			// 
			resources.ApplyResources(this.lblMeasuringTime, "lblMeasuringTime");
			this.lblMeasuringTime.Name = "lblMeasuringTime";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.BorderColor = System.Drawing.Color.Black;
			this.lblDescription.Name = "lblDescription";
			// 
			// cmbMeasuringTime
			// 
			this.cmbMeasuringTime.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbMeasuringTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMeasuringTime.FormattingEnabled = true;
			resources.ApplyResources(this.cmbMeasuringTime, "cmbMeasuringTime");
			this.cmbMeasuringTime.Name = "cmbMeasuringTime";
			this.cmbMeasuringTime.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbMeasuringTime_DrawItem);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// MeasuringTimeForm
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbMeasuringTime);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblMeasuringTime);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MeasuringTimeForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label lblMeasuringTime;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.ToolTip toolTip;
		private Perception.Controls.Extended_Controls.BorderedLabel lblDescription;
		private System.Windows.Forms.ComboBox cmbMeasuringTime;
		private System.Windows.Forms.Label label1;
	}
}
