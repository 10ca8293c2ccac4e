namespace Perception.Sheets.MU
{
    partial class SheetControl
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
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.LoadSamplesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LoadAllSamplesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.LoadDCSamplesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LoadACSamplesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LoadMechanicalSamplesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearAndRestartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearAll_toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.ClearDC_toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearAC_toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearMechanicaltoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemShowEfficiency = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.dataSheetsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.onlyCurrentTransducerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onlyVoltageTransducersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onlyMechanicalTransducersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quickStartGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.setupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSetup = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonShowEfficiencyResults = new System.Windows.Forms.ToolStripButton();
            this.muCalculationsControl1 = new MU_CalculationsControl();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LoadSamplesToolStripMenuItem,
            this.ClearAndRestartToolStripMenuItem,
            this.toolStripMenuItem7,
            this.toolStripMenuItemShowEfficiency,
            this.toolStripMenuItem5,
            this.dataSheetsToolStripMenuItem,
            this.quickStartGuideToolStripMenuItem,
            this.toolStripMenuItem2,
            this.setupToolStripMenuItem,
            this.toolStripMenuItem1,
            this.aboutToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(274, 182);
            // 
            // LoadSamplesToolStripMenuItem
            // 
            this.LoadSamplesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LoadAllSamplesToolStripMenuItem,
            this.toolStripMenuItem4,
            this.LoadDCSamplesToolStripMenuItem,
            this.LoadACSamplesToolStripMenuItem,
            this.LoadMechanicalSamplesToolStripMenuItem});
            this.LoadSamplesToolStripMenuItem.Name = "LoadSamplesToolStripMenuItem";
            this.LoadSamplesToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.LoadSamplesToolStripMenuItem.Text = "&Load samples";
            // 
            // LoadAllSamplesToolStripMenuItem
            // 
            this.LoadAllSamplesToolStripMenuItem.Name = "LoadAllSamplesToolStripMenuItem";
            this.LoadAllSamplesToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.LoadAllSamplesToolStripMenuItem.Text = "&All";
            this.LoadAllSamplesToolStripMenuItem.Click += new System.EventHandler(this.LoadAllSamplesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(132, 6);
            // 
            // LoadDCSamplesToolStripMenuItem
            // 
            this.LoadDCSamplesToolStripMenuItem.Name = "LoadDCSamplesToolStripMenuItem";
            this.LoadDCSamplesToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.LoadDCSamplesToolStripMenuItem.Text = "&DC";
            this.LoadDCSamplesToolStripMenuItem.Click += new System.EventHandler(this.LoadAllSamplesToolStripMenuItem_Click);
            // 
            // LoadACSamplesToolStripMenuItem
            // 
            this.LoadACSamplesToolStripMenuItem.Name = "LoadACSamplesToolStripMenuItem";
            this.LoadACSamplesToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.LoadACSamplesToolStripMenuItem.Text = "A&C";
            this.LoadACSamplesToolStripMenuItem.Click += new System.EventHandler(this.LoadAllSamplesToolStripMenuItem_Click);
            // 
            // LoadMechanicalSamplesToolStripMenuItem
            // 
            this.LoadMechanicalSamplesToolStripMenuItem.Name = "LoadMechanicalSamplesToolStripMenuItem";
            this.LoadMechanicalSamplesToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.LoadMechanicalSamplesToolStripMenuItem.Text = "&Mechanical";
            this.LoadMechanicalSamplesToolStripMenuItem.Click += new System.EventHandler(this.LoadAllSamplesToolStripMenuItem_Click);
            // 
            // ClearAndRestartToolStripMenuItem
            // 
            this.ClearAndRestartToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ClearAll_toolStripMenuItem,
            this.toolStripMenuItem3,
            this.ClearDC_toolStripMenuItem,
            this.ClearAC_toolStripMenuItem,
            this.ClearMechanicaltoolStripMenuItem});
            this.ClearAndRestartToolStripMenuItem.Name = "ClearAndRestartToolStripMenuItem";
            this.ClearAndRestartToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.ClearAndRestartToolStripMenuItem.Text = "&Clear and Restart";
            this.ClearAndRestartToolStripMenuItem.Click += new System.EventHandler(this.ClearAndRestartToolStripMenuItem_Click);
            // 
            // ClearAll_toolStripMenuItem
            // 
            this.ClearAll_toolStripMenuItem.Name = "ClearAll_toolStripMenuItem";
            this.ClearAll_toolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ClearAll_toolStripMenuItem.Text = "A&ll";
            this.ClearAll_toolStripMenuItem.Click += new System.EventHandler(this.ClearAll_toolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(132, 6);
            // 
            // ClearDC_toolStripMenuItem
            // 
            this.ClearDC_toolStripMenuItem.Name = "ClearDC_toolStripMenuItem";
            this.ClearDC_toolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ClearDC_toolStripMenuItem.Text = "&DC";
            this.ClearDC_toolStripMenuItem.Click += new System.EventHandler(this.ClearDC_toolStripMenuItem_Click);
            // 
            // ClearAC_toolStripMenuItem
            // 
            this.ClearAC_toolStripMenuItem.Name = "ClearAC_toolStripMenuItem";
            this.ClearAC_toolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ClearAC_toolStripMenuItem.Text = "&AC";
            this.ClearAC_toolStripMenuItem.Click += new System.EventHandler(this.ClearAC_toolStripMenuItem_Click);
            // 
            // ClearMechanicaltoolStripMenuItem
            // 
            this.ClearMechanicaltoolStripMenuItem.Name = "ClearMechanicaltoolStripMenuItem";
            this.ClearMechanicaltoolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ClearMechanicaltoolStripMenuItem.Text = "&Mechanical";
            this.ClearMechanicaltoolStripMenuItem.Click += new System.EventHandler(this.ClearMechanicaltoolStripMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(270, 6);
            // 
            // toolStripMenuItemShowEfficiency
            // 
            this.toolStripMenuItemShowEfficiency.Image = global::Perception.Sheets.MU.Properties.Resources.efficiencyDisabled16x16;
            this.toolStripMenuItemShowEfficiency.Name = "toolStripMenuItemShowEfficiency";
            this.toolStripMenuItemShowEfficiency.Size = new System.Drawing.Size(273, 22);
            this.toolStripMenuItemShowEfficiency.Text = "Show  &Effiencency Calculation Results";
            this.toolStripMenuItemShowEfficiency.Click += new System.EventHandler(this.toolStripMenuItemShowEfficiency_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(270, 6);
            // 
            // dataSheetsToolStripMenuItem
            // 
            this.dataSheetsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.allToolStripMenuItem1,
            this.toolStripMenuItem6,
            this.onlyCurrentTransducerToolStripMenuItem,
            this.onlyVoltageTransducersToolStripMenuItem,
            this.onlyMechanicalTransducersToolStripMenuItem});
            this.dataSheetsToolStripMenuItem.Name = "dataSheetsToolStripMenuItem";
            this.dataSheetsToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.dataSheetsToolStripMenuItem.Text = "&Data Sheets";
            // 
            // allToolStripMenuItem1
            // 
            this.allToolStripMenuItem1.Name = "allToolStripMenuItem1";
            this.allToolStripMenuItem1.Size = new System.Drawing.Size(237, 22);
            this.allToolStripMenuItem1.Text = "&All...";
            this.allToolStripMenuItem1.Click += new System.EventHandler(this.allToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(234, 6);
            // 
            // onlyCurrentTransducerToolStripMenuItem
            // 
            this.onlyCurrentTransducerToolStripMenuItem.Name = "onlyCurrentTransducerToolStripMenuItem";
            this.onlyCurrentTransducerToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.onlyCurrentTransducerToolStripMenuItem.Text = "Only &Current Transducers...";
            this.onlyCurrentTransducerToolStripMenuItem.Click += new System.EventHandler(this.onlyCurrentTransducerToolStripMenuItem_Click);
            // 
            // onlyVoltageTransducersToolStripMenuItem
            // 
            this.onlyVoltageTransducersToolStripMenuItem.Name = "onlyVoltageTransducersToolStripMenuItem";
            this.onlyVoltageTransducersToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.onlyVoltageTransducersToolStripMenuItem.Text = "Only &Voltage Transducers...";
            this.onlyVoltageTransducersToolStripMenuItem.Click += new System.EventHandler(this.onlyVoltageTransducersToolStripMenuItem_Click);
            // 
            // onlyMechanicalTransducersToolStripMenuItem
            // 
            this.onlyMechanicalTransducersToolStripMenuItem.Name = "onlyMechanicalTransducersToolStripMenuItem";
            this.onlyMechanicalTransducersToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.onlyMechanicalTransducersToolStripMenuItem.Text = "Only &Mechanical Transducers...";
            this.onlyMechanicalTransducersToolStripMenuItem.Click += new System.EventHandler(this.onlyMechanicalTransducersToolStripMenuItem_Click);
            // 
            // quickStartGuideToolStripMenuItem
            // 
            this.quickStartGuideToolStripMenuItem.Name = "quickStartGuideToolStripMenuItem";
            this.quickStartGuideToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.quickStartGuideToolStripMenuItem.Text = "&Quick Start Guide…";
            this.quickStartGuideToolStripMenuItem.Click += new System.EventHandler(this.quickStartGuideToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(270, 6);
            // 
            // setupToolStripMenuItem
            // 
            this.setupToolStripMenuItem.Name = "setupToolStripMenuItem";
            this.setupToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.setupToolStripMenuItem.Text = "&Setup...";
            this.setupToolStripMenuItem.ToolTipText = "Setup MU";
            this.setupToolStripMenuItem.Click += new System.EventHandler(this.setupToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(270, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.aboutToolStripMenuItem.Text = "&About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSetup,
            this.toolStripSeparator1,
            this.toolStripButtonShowEfficiencyResults});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1261, 25);
            this.toolStrip1.TabIndex = 5;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.Visible = false;
            // 
            // toolStripButtonSetup
            // 
            this.toolStripButtonSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSetup.Image = global::Perception.Sheets.MU.Properties.Resources.gear_16pxBlue;
            this.toolStripButtonSetup.Name = "toolStripButtonSetup";
            this.toolStripButtonSetup.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSetup.Text = "&Load sheet settings";
            this.toolStripButtonSetup.ToolTipText = "Setup MU";
            this.toolStripButtonSetup.Click += new System.EventHandler(this.setupToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonShowEfficiencyResults
            // 
            this.toolStripButtonShowEfficiencyResults.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShowEfficiencyResults.Image = global::Perception.Sheets.MU.Properties.Resources.efficiencyDisabled16x16;
            this.toolStripButtonShowEfficiencyResults.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonShowEfficiencyResults.Name = "toolStripButtonShowEfficiencyResults";
            this.toolStripButtonShowEfficiencyResults.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonShowEfficiencyResults.Text = "Show Efficiency Results";
            this.toolStripButtonShowEfficiencyResults.Click += new System.EventHandler(this.toolStripButtonShowEfficiencyResults_Click);
            // 
            // muCalculationsControl1
            // 
            this.muCalculationsControl1.AutoScroll = true;
            this.muCalculationsControl1.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.muCalculationsControl1.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.muCalculationsControl1.Cursor = System.Windows.Forms.Cursors.Default;
            this.muCalculationsControl1.Location = new System.Drawing.Point(0, 0);
            this.muCalculationsControl1.MarkMissingInformation = false;
            this.muCalculationsControl1.MinimumSize = new System.Drawing.Size(0, 1305);
            this.muCalculationsControl1.Name = "muCalculationsControl1";
            this.muCalculationsControl1.Size = new System.Drawing.Size(1266, 1305);
            this.muCalculationsControl1.TabIndex = 0;
            this.muCalculationsControl1.TemperatureUnits = TemperatureUnits.Kelvin;
            this.muCalculationsControl1.OnShowEfficiencyResultsChanged += new System.EventHandler(this.muCalculationsControl1_OnShowEfficiencyResultsChanged);
            // 
            // SheetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.muCalculationsControl1);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "SheetControl";
            this.Size = new System.Drawing.Size(1261, 1305);
            this.Load += new System.EventHandler(this.SheetControl_Load);
            this.SizeChanged += new System.EventHandler(this.SheetControl_SizeChanged);
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MU_CalculationsControl muCalculationsControl1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ClearAndRestartToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem LoadSamplesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LoadAllSamplesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LoadDCSamplesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LoadACSamplesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LoadMechanicalSamplesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ClearAll_toolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem ClearDC_toolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ClearAC_toolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ClearMechanicaltoolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem dataSheetsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem allToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem onlyCurrentTransducerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem onlyVoltageTransducersToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem onlyMechanicalTransducersToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonSetup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem quickStartGuideToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripButton toolStripButtonShowEfficiencyResults;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemShowEfficiency;
    }
}
