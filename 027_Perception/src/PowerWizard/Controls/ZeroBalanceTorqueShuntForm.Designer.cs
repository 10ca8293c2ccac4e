namespace Perception.PowerWizard.Controls
{
    partial class ZeroBalanceTorqueShuntForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pbWarning;
        private System.Windows.Forms.Button btnUndoZero;
        private System.Windows.Forms.Button btnZero;
        private System.Windows.Forms.Button btnShuntNow;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth_RightAligned cmbTransducer;
        private System.Windows.Forms.Label lblTransducer;
        private System.Windows.Forms.Button btnClose;
        private Perception.Controls.DigitalMeter.DigitalMeter meter;
        private System.Windows.Forms.ToolTip toolTip1;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZeroBalanceTorqueShuntForm));
            this.pbWarning = new System.Windows.Forms.PictureBox();
            this.btnUndoZero = new System.Windows.Forms.Button();
            this.btnZero = new System.Windows.Forms.Button();
            this.btnShuntNow = new System.Windows.Forms.Button();
            this.lblTransducer = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.meter = new Perception.Controls.DigitalMeter.DigitalMeter();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmbTransducer = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth_RightAligned();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // pbWarning
            // 
            resources.ApplyResources(this.pbWarning, "pbWarning");
            this.pbWarning.BackColor = System.Drawing.Color.Transparent;
            this.pbWarning.Image = global::Perception.PowerWizard.Properties.Resources.std_warning_24x24;
            this.pbWarning.Name = "pbWarning";
            this.pbWarning.TabStop = false;
            // 
            // btnUndoZero
            // 
            resources.ApplyResources(this.btnUndoZero, "btnUndoZero");
            this.btnUndoZero.Name = "btnUndoZero";
            this.btnUndoZero.UseVisualStyleBackColor = true;
            // 
            // btnZero
            // 
            resources.ApplyResources(this.btnZero, "btnZero");
            this.btnZero.Name = "btnZero";
            this.btnZero.UseVisualStyleBackColor = true;
            // 
            // btnShuntNow
            // 
            resources.ApplyResources(this.btnShuntNow, "btnShuntNow");
            this.btnShuntNow.Image = global::Perception.PowerWizard.Properties.Resources.level_func_shunt_normal_24x24;
            this.btnShuntNow.Name = "btnShuntNow";
            this.btnShuntNow.UseVisualStyleBackColor = true;
            // 
            // lblTransducer
            // 
            resources.ApplyResources(this.lblTransducer, "lblTransducer");
            this.lblTransducer.BackColor = System.Drawing.Color.Transparent;
            this.lblTransducer.Name = "lblTransducer";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // meter
            // 
            resources.ApplyResources(this.meter, "meter");
            this.meter.BackColor = System.Drawing.Color.Transparent;
            this.meter.LargeMeter = true;
            this.meter.Name = "meter";
            // 
            // cmbTransducer
            // 
            resources.ApplyResources(this.cmbTransducer, "cmbTransducer");
            this.cmbTransducer.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbTransducer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTransducer.FormattingEnabled = true;
            this.cmbTransducer.Name = "cmbTransducer";
            // 
            // ZeroBalanceTorqueShuntForm
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.meter);
            this.Controls.Add(this.pbWarning);
            this.Controls.Add(this.btnUndoZero);
            this.Controls.Add(this.btnZero);
            this.Controls.Add(this.btnShuntNow);
            this.Controls.Add(this.cmbTransducer);
            this.Controls.Add(this.lblTransducer);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZeroBalanceTorqueShuntForm";
            this.ShowIcon = false;
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TorqueShuntForm_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
