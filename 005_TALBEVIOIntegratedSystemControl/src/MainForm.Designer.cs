namespace TALBEVIO.IntegratedSystem.Control
{
    partial class MainForm
    {
        /// <summary>
        ///  Required designer variable.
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

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControlSettings = new System.Windows.Forms.TabControl();
            this.tabPageWatchDog = new System.Windows.Forms.TabPage();
            this.tabPageRemoteAccess = new System.Windows.Forms.TabPage();
            this.button1 = new System.Windows.Forms.Button();
            this.tabPageAbout = new System.Windows.Forms.TabPage();
            this.timerWatchDog = new System.Windows.Forms.Timer(this.components);
            this.settingsWatchDogControl1 = new TALBEVIO.IntegratedSystem.Control.SettingsWatchDogControl();
            this.aboutControl1 = new TALBEVIO.IntegratedSystem.Control.AboutControl();
            this.contextMenuStrip1.SuspendLayout();
            this.tabControlSettings.SuspendLayout();
            this.tabPageWatchDog.SuspendLayout();
            this.tabPageRemoteAccess.SuspendLayout();
            this.tabPageAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.toolStripSettings_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSettings,
            this.toolStripSeparator1,
            this.toolStripExit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // toolStripSettings
            // 
            resources.ApplyResources(this.toolStripSettings, "toolStripSettings");
            this.toolStripSettings.Name = "toolStripSettings";
            this.toolStripSettings.Click += new System.EventHandler(this.toolStripSettings_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripExit
            // 
            this.toolStripExit.Name = "toolStripExit";
            resources.ApplyResources(this.toolStripExit, "toolStripExit");
            this.toolStripExit.Click += new System.EventHandler(this.toolStripExit_Click);
            // 
            // tabControlSettings
            // 
            resources.ApplyResources(this.tabControlSettings, "tabControlSettings");
            this.tabControlSettings.Controls.Add(this.tabPageWatchDog);
            this.tabControlSettings.Controls.Add(this.tabPageRemoteAccess);
            this.tabControlSettings.Controls.Add(this.tabPageAbout);
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            // 
            // tabPageWatchDog
            // 
            this.tabPageWatchDog.Controls.Add(this.settingsWatchDogControl1);
            resources.ApplyResources(this.tabPageWatchDog, "tabPageWatchDog");
            this.tabPageWatchDog.Name = "tabPageWatchDog";
            // 
            // tabPageRemoteAccess
            // 
            this.tabPageRemoteAccess.Controls.Add(this.button1);
            resources.ApplyResources(this.tabPageRemoteAccess, "tabPageRemoteAccess");
            this.tabPageRemoteAccess.Name = "tabPageRemoteAccess";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tabPageAbout
            // 
            this.tabPageAbout.Controls.Add(this.aboutControl1);
            resources.ApplyResources(this.tabPageAbout, "tabPageAbout");
            this.tabPageAbout.Name = "tabPageAbout";
            // 
            // timerWatchDog
            // 
            this.timerWatchDog.Enabled = true;
            this.timerWatchDog.Interval = 1000;
            this.timerWatchDog.Tick += new System.EventHandler(this.timerWatchDog_Tick);
            // 
            // settingsWatchDogControl1
            // 
            resources.ApplyResources(this.settingsWatchDogControl1, "settingsWatchDogControl1");
            this.settingsWatchDogControl1.Name = "settingsWatchDogControl1";
            this.settingsWatchDogControl1.Settings = null;
            // 
            // aboutControl1
            // 
            resources.ApplyResources(this.aboutControl1, "aboutControl1");
            this.aboutControl1.Name = "aboutControl1";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tabControlSettings);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tabControlSettings.ResumeLayout(false);
            this.tabPageWatchDog.ResumeLayout(false);
            this.tabPageRemoteAccess.ResumeLayout(false);
            this.tabPageAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripSettings;
        private System.Windows.Forms.TabControl tabControlSettings;
        private System.Windows.Forms.TabPage tabPageWatchDog;
        private System.Windows.Forms.TabPage tabPageRemoteAccess;
        private SettingsWatchDogControl settingsWatchDogControl1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripExit;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Timer timerWatchDog;
        private System.Windows.Forms.TabPage tabPageAbout;
        private AboutControl aboutControl1;
    }
}
