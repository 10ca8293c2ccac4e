namespace Perception.PowerWizard
{
    partial class PowerWizardDisplayControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardDisplayControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnSetup = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.lblHeader = new Perception.Controls.GradientHeaderMaximizeLabel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiDeleteMe = new Perception.Controls.ClonableToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRename = new Perception.Controls.ClonableToolStripMenuItem();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.display = new Perception.PowerWizard.PowerWizardDisplay();
            this.contextMenuStrip.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSetup
            // 
            resources.ApplyResources(this.btnSetup, "btnSetup");
            this.btnSetup.Image = global::Perception.PowerWizard.Properties.Resources.menu_simple_blue_20x20;
            this.btnSetup.Name = "btnSetup";
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.Image = global::Perception.PowerWizard.Properties.Resources.dispkey_zoomin_simple_blue_40x20;
            resources.ApplyResources(this.btnZoomIn, "btnZoomIn");
            this.btnZoomIn.Name = "btnZoomIn";
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.Image = global::Perception.PowerWizard.Properties.Resources.dispkey_zoomout_simple_blue_40x20;
            resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
            this.btnZoomOut.Name = "btnZoomOut";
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
            // pnlMain
            // 
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Controls.Add(this.display);
            this.pnlMain.Name = "pnlMain";
            // 
            // display
            // 
            this.display.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            resources.ApplyResources(this.display, "display");
            this.display.Name = "display";
            // 
            // PowerWizardDisplayControl
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.btnSetup);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.pnlMain);
            this.Name = "PowerWizardDisplayControl";
            resources.ApplyResources(this, "$this");
            this.contextMenuStrip.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ToolTip toolTip;
        private PowerWizardDisplay display;
        private System.Windows.Forms.Button btnSetup;
        private Perception.Controls.GradientHeaderMaximizeLabel lblHeader;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private Perception.Controls.ClonableToolStripMenuItem tsmiDeleteMe;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Perception.Controls.ClonableToolStripMenuItem tsmiRename;
        private System.Windows.Forms.Panel pnlMain;
    }
}
