namespace Perception.PowerWizard
{
    partial class PowerWizardMeterControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardMeterControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnSetup = new System.Windows.Forms.Button();
            this.btnAddEmptyMeter = new System.Windows.Forms.Button();
            this.lblHeader = new Perception.Controls.GradientHeaderMaximizeLabel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiDeleteMe = new Perception.Controls.ClonableToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRename = new Perception.Controls.ClonableToolStripMenuItem();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnInsertHeader = new System.Windows.Forms.Button();
            this.timeLinkControl = new TimeLinkControl();
            this.powerWizardMeterValuesControl = new PowerWizardMeterValuesControl();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSetup
            // 
            resources.ApplyResources(this.btnSetup, "btnSetup");
            this.btnSetup.Image = global::Perception.PowerWizard.Properties.Resources.menu_simple_blue_20x20;
            this.btnSetup.Name = "btnSetup";
            // 
            // btnAddEmptyMeter
            // 
            this.btnAddEmptyMeter.Image = global::Perception.PowerWizard.Properties.Resources.blank_meter_40x20;
            resources.ApplyResources(this.btnAddEmptyMeter, "btnAddEmptyMeter");
            this.btnAddEmptyMeter.Name = "btnAddEmptyMeter";
            // 
            // lblHeader
            // 
            this.lblHeader.AllowDrop = true;
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.MaximizeRequested += new System.EventHandler(this.OnMaximizeRequested);
            this.lblHeader.RestoreRequested += new System.EventHandler(this.OnRestoreRequested);
            this.lblHeader.CloseRequested += new System.EventHandler(this.OnCloseRequested);
            this.lblHeader.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnComponentDragDrop);
            this.lblHeader.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnComponentDragEnter);
            this.lblHeader.DragOver += new System.Windows.Forms.DragEventHandler(this.OnComponentDragOver);
            this.lblHeader.DragLeave += new System.EventHandler(this.OnComponentDragLeave);
            this.lblHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnComponentMouseDown);
            this.lblHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnComponentMouseMove);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.AllowDrop = true;
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDeleteMe,
            this.toolStripSeparator1,
            this.tsmiRename});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // tsmiDeleteMe
            // 
            resources.ApplyResources(this.tsmiDeleteMe, "tsmiDeleteMe");
            this.tsmiDeleteMe.Image = global::Perception.PowerWizard.Properties.Resources.Delete_Icon_16x16;
            this.tsmiDeleteMe.Name = "tsmiDeleteMe";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsmiRename
            // 
            this.tsmiRename.Name = "tsmiRename";
            resources.ApplyResources(this.tsmiRename, "tsmiRename");
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::Perception.PowerWizard.Properties.Resources.std_close_grey_12x12;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            // 
            // btnInsertHeader
            // 
            this.btnInsertHeader.Image = global::Perception.PowerWizard.Properties.Resources.add_header_40x20;
            resources.ApplyResources(this.btnInsertHeader, "btnInsertHeader");
            this.btnInsertHeader.Name = "btnInsertHeader";
            // 
            // timeLinkControl
            // 
            resources.ApplyResources(this.timeLinkControl, "timeLinkControl");
            this.timeLinkControl.Name = "timeLinkControl";
            // 
            // powerWizardMeterValuesControl
            // 
            resources.ApplyResources(this.powerWizardMeterValuesControl, "powerWizardMeterValuesControl");
            this.powerWizardMeterValuesControl.Name = "powerWizardMeterValuesControl";
            // 
            // PowerWizardMeterControl
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.timeLinkControl);
            this.Controls.Add(this.btnInsertHeader);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnAddEmptyMeter);
            this.Controls.Add(this.powerWizardMeterValuesControl);
            this.Controls.Add(this.btnSetup);
            this.Controls.Add(this.lblHeader);
            this.Name = "PowerWizardMeterControl";
            resources.ApplyResources(this, "$this");
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnSetup;
        private Perception.Controls.GradientHeaderMaximizeLabel lblHeader;
        private PowerWizardMeterValuesControl powerWizardMeterValuesControl;
        private System.Windows.Forms.Button btnAddEmptyMeter;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private Perception.Controls.ClonableToolStripMenuItem tsmiDeleteMe;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Perception.Controls.ClonableToolStripMenuItem tsmiRename;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnInsertHeader;
        private TimeLinkControl timeLinkControl;
    }
}
