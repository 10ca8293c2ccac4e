namespace Perception.PowerWizard
{
    partial class PowerWizardSpectralDisplayControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardSpectralDisplayControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblHeader = new Perception.Controls.GradientHeaderMaximizeLabel();
            this.powerWizardFFTDisplay = new Perception.PowerWizard.PowerWizardSpectralDisplay();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.AllowDrop = true;
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.ForeColor = System.Drawing.Color.White;
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.AllowDrop = true;
            this.lblHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnComponentMouseDown);
            this.lblHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnComponentMouseMove);
            // 
            // Drag and Drop
            // 
            this.lblHeader.DragLeave += new System.EventHandler(this.OnComponentDragLeave);
            this.lblHeader.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnComponentDragEnter);
            this.lblHeader.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnComponentDragDrop);
            this.lblHeader.DragOver += new System.Windows.Forms.DragEventHandler(this.OnComponentDragOver);
            // 
            // Maximize/Restore
            // 
            this.lblHeader.MaximizeRequested += OnMaximizeRequested;
            this.lblHeader.RestoreRequested += OnRestoreRequested;
            // 
            // powerWizardFFTDisplay
            //
            resources.ApplyResources(this.powerWizardFFTDisplay, "powerWizardFFTDisplay");
            this.powerWizardFFTDisplay.Name = "powerWizardFFTDisplay";
            // 
            // PowerWizardSpectralDisplayControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.powerWizardFFTDisplay);
            this.Controls.Add(this.lblHeader);
            this.Name = "PowerWizardSpectralDisplayControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private Perception.Controls.GradientHeaderMaximizeLabel lblHeader;
        private PowerWizardSpectralDisplay powerWizardFFTDisplay;

    }
}
