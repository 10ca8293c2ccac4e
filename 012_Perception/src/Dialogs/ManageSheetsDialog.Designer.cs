namespace Perception.Dialogs
{
    partial class ManageSheetsDialog
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageSheetsDialog));
            this.pnlIntro = new System.Windows.Forms.Panel();
            this.lblIntro2 = new System.Windows.Forms.Label();
            this.lblIntro = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlActions = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.headerGroupBox1 = new Perception.Controls.HeaderGroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbSheetDefault = new System.Windows.Forms.ComboBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnUnload = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.pbSheetIcon = new System.Windows.Forms.PictureBox();
            this.lblSheetName = new System.Windows.Forms.Label();
            this.lvSheets = new System.Windows.Forms.ListView();
            this.chSheetName = new System.Windows.Forms.ColumnHeader();
            this.chSheetDescription = new System.Windows.Forms.ColumnHeader();
            this.chSheetStatus = new System.Windows.Forms.ColumnHeader();
            this.chSheetDefault = new System.Windows.Forms.ColumnHeader();
            this.pnlIntro.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlActions.SuspendLayout();
            this.headerGroupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSheetIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlIntro
            // 
            this.pnlIntro.BackColor = System.Drawing.SystemColors.Window;
            this.pnlIntro.Controls.Add(this.lblIntro2);
            this.pnlIntro.Controls.Add(this.lblIntro);
            resources.ApplyResources(this.pnlIntro, "pnlIntro");
            this.pnlIntro.Name = "pnlIntro";
            // 
            // lblIntro2
            // 
            resources.ApplyResources(this.lblIntro2, "lblIntro2");
            this.lblIntro2.Name = "lblIntro2";
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.ForeColor = System.Drawing.Color.FromArgb(22, 50, 121);
            this.lblIntro.Name = "lblIntro";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnClose);
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Name = "pnlButtons";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // pnlActions
            // 
            this.pnlActions.BackColor = System.Drawing.SystemColors.Window;
            this.pnlActions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlActions.Controls.Add(this.label4);
            this.pnlActions.Controls.Add(this.label3);
            this.pnlActions.Controls.Add(this.headerGroupBox1);
            this.pnlActions.Controls.Add(this.lblDescription);
            this.pnlActions.Controls.Add(this.panel1);
            this.pnlActions.Controls.Add(this.pbSheetIcon);
            this.pnlActions.Controls.Add(this.lblSheetName);
            resources.ApplyResources(this.pnlActions, "pnlActions");
            this.pnlActions.Name = "pnlActions";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // headerGroupBox1
            // 
            this.headerGroupBox1.Controls.Add(this.label2);
            this.headerGroupBox1.Controls.Add(this.label1);
            this.headerGroupBox1.Controls.Add(this.cbSheetDefault);
            resources.ApplyResources(this.headerGroupBox1, "headerGroupBox1");
            this.headerGroupBox1.Name = "headerGroupBox1";
            this.headerGroupBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbSheetDefault
            // 
            resources.ApplyResources(this.cbSheetDefault, "cbSheetDefault");
            this.cbSheetDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSheetDefault.FormattingEnabled = true;
            this.cbSheetDefault.Name = "cbSheetDefault";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnUnload);
            this.panel1.Controls.Add(this.btnLoad);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnUnload
            // 
            resources.ApplyResources(this.btnUnload, "btnUnload");
            this.btnUnload.Name = "btnUnload";
            // 
            // btnLoad
            // 
            resources.ApplyResources(this.btnLoad, "btnLoad");
            this.btnLoad.Name = "btnLoad";
            // 
            // pbSheetIcon
            // 
            resources.ApplyResources(this.pbSheetIcon, "pbSheetIcon");
            this.pbSheetIcon.Name = "pbSheetIcon";
            this.pbSheetIcon.TabStop = false;
            // 
            // lblSheetName
            // 
            resources.ApplyResources(this.lblSheetName, "lblSheetName");
            this.lblSheetName.Name = "lblSheetName";
            // 
            // lvSheets
            // 
            this.lvSheets.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chSheetName,
            this.chSheetDescription,
            this.chSheetStatus,
            this.chSheetDefault});
            resources.ApplyResources(this.lvSheets, "lvSheets");
            this.lvSheets.FullRowSelect = true;
            this.lvSheets.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvSheets.HideSelection = false;
            this.lvSheets.MultiSelect = false;
            this.lvSheets.Name = "lvSheets";
            this.lvSheets.UseCompatibleStateImageBehavior = false;
            this.lvSheets.View = System.Windows.Forms.View.Details;
            // 
            // chSheetName
            // 
            resources.ApplyResources(this.chSheetName, "chSheetName");
            // 
            // chSheetDescription
            // 
            resources.ApplyResources(this.chSheetDescription, "chSheetDescription");
            // 
            // chSheetStatus
            // 
            resources.ApplyResources(this.chSheetStatus, "chSheetStatus");
            // 
            // chSheetDefault
            // 
            resources.ApplyResources(this.chSheetDefault, "chSheetDefault");
            // 
            // ManageSheetsDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lvSheets);
            this.Controls.Add(this.pnlActions);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlIntro);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManageSheetsDialog";
            this.pnlIntro.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.pnlActions.ResumeLayout(false);
            this.headerGroupBox1.ResumeLayout(false);
            this.headerGroupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbSheetIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlIntro;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel pnlActions;
        private System.Windows.Forms.Label lblSheetName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.ListView lvSheets;
        private System.Windows.Forms.ColumnHeader chSheetName;
        private System.Windows.Forms.ColumnHeader chSheetDescription;
        private System.Windows.Forms.ColumnHeader chSheetStatus;
        private System.Windows.Forms.ColumnHeader chSheetDefault;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnUnload;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.PictureBox pbSheetIcon;
        private Perception.Controls.HeaderGroupBox headerGroupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbSheetDefault;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblIntro2;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
    }
}
