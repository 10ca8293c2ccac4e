using Perception.UserKeys.Usercontrols;

namespace Perception.Sheets.HPHV.Formulas
{
    partial class UserKeyContainer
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserKeyContainer));
			this.userKeyGroupControl1 = new UserKeyGroupControl();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.ToolStripMenuItemLoadDefaultkeys = new Perception.Controls.ClonableToolStripMenuItem();
			this.ToolStripMenuItemSavekeysTo = new Perception.Controls.ClonableToolStripMenuItem();
			this.ToolStripMenuItemLoadFrom = new Perception.Controls.ClonableToolStripMenuItem();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// userKeyGroupControl1
			// 
			this.userKeyGroupControl1.BackColor = System.Drawing.Color.Transparent;
			this.userKeyGroupControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.userKeyGroupControl1, "userKeyGroupControl1");
			this.userKeyGroupControl1.Name = "userKeyGroupControl1";
			this.userKeyGroupControl1.UserKeyGroup = null;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.ToolStripMenuItemLoadDefaultkeys,
            this.ToolStripMenuItemSavekeysTo,
            this.ToolStripMenuItemLoadFrom});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// ToolStripMenuItemLoadDefaultkeys
			// 
			this.ToolStripMenuItemLoadDefaultkeys.Name = "ToolStripMenuItemLoadDefaultkeys";
			resources.ApplyResources(this.ToolStripMenuItemLoadDefaultkeys, "ToolStripMenuItemLoadDefaultkeys");
			this.ToolStripMenuItemLoadDefaultkeys.Click += new System.EventHandler(this.loadDefaultKeysToolStripMenuItem_Click);
			// 
			// ToolStripMenuItemSavekeysTo
			// 
			this.ToolStripMenuItemSavekeysTo.Name = "ToolStripMenuItemSavekeysTo";
				resources.ApplyResources(this.ToolStripMenuItemSavekeysTo, "ToolStripMenuItemSavekeysTo");
			this.ToolStripMenuItemSavekeysTo.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
			// 
			// ToolStripMenuItemLoadFrom
			// 
			this.ToolStripMenuItemLoadFrom.Name = "ToolStripMenuItemLoadFrom";
				resources.ApplyResources(this.ToolStripMenuItemLoadFrom, "ToolStripMenuItemLoadFrom");
			this.ToolStripMenuItemLoadFrom.Click += new System.EventHandler(this.ToolStripMenuItemLoadFrom_Click);
			// 
			// UserKeyContainer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.userKeyGroupControl1);
			this.Name = "UserKeyContainer";
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion

        private UserKeyGroupControl userKeyGroupControl1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private Perception.Controls.ClonableToolStripMenuItem ToolStripMenuItemLoadDefaultkeys;
		private Perception.Controls.ClonableToolStripMenuItem ToolStripMenuItemSavekeysTo;
		private Perception.Controls.ClonableToolStripMenuItem ToolStripMenuItemLoadFrom;
	}
}
