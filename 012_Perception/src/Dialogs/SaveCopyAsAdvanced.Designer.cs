namespace Perception.Dialogs {
    partial class SaveCopyAsAdvanced {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveCopyAsAdvanced));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pnlSweeps = new System.Windows.Forms.Panel();
            this.lblSweepsExpl = new System.Windows.Forms.Label();
            this.edtSweeps = new System.Windows.Forms.TextBox();
            this.radSweepSweeps = new System.Windows.Forms.RadioButton();
            this.radSweepActive = new System.Windows.Forms.RadioButton();
            this.radSweepCur = new System.Windows.Forms.RadioButton();
            this.radSweepAll = new System.Windows.Forms.RadioButton();
            this.radSweeps = new System.Windows.Forms.RadioButton();
            this.radAltZoomed = new System.Windows.Forms.RadioButton();
            this.radZoomed = new System.Windows.Forms.RadioButton();
            this.radAsDisplayed = new System.Windows.Forms.RadioButton();
            this.radBetweenCur = new System.Windows.Forms.RadioButton();
            this.radComplete = new System.Windows.Forms.RadioButton();
            this.fnbFileNameSetup = new Perception.Controls.Dialogs.FileNameBuilderUserControl();
            this.groupBox1.SuspendLayout();
            this.pnlSweeps.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.pnlSweeps);
            this.groupBox1.Controls.Add(this.radSweeps);
            this.groupBox1.Controls.Add(this.radAltZoomed);
            this.groupBox1.Controls.Add(this.radZoomed);
            this.groupBox1.Controls.Add(this.radAsDisplayed);
            this.groupBox1.Controls.Add(this.radBetweenCur);
            this.groupBox1.Controls.Add(this.radComplete);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // pnlSweeps
            // 
            resources.ApplyResources(this.pnlSweeps, "pnlSweeps");
            this.pnlSweeps.Controls.Add(this.lblSweepsExpl);
            this.pnlSweeps.Controls.Add(this.edtSweeps);
            this.pnlSweeps.Controls.Add(this.radSweepSweeps);
            this.pnlSweeps.Controls.Add(this.radSweepActive);
            this.pnlSweeps.Controls.Add(this.radSweepCur);
            this.pnlSweeps.Controls.Add(this.radSweepAll);
            this.pnlSweeps.Name = "pnlSweeps";
            // 
            // lblSweepsExpl
            // 
            resources.ApplyResources(this.lblSweepsExpl, "lblSweepsExpl");
            this.lblSweepsExpl.Name = "lblSweepsExpl";
            // 
            // edtSweeps
            // 
            resources.ApplyResources(this.edtSweeps, "edtSweeps");
            this.edtSweeps.Name = "edtSweeps";
            // 
            // radSweepSweeps
            // 
            resources.ApplyResources(this.radSweepSweeps, "radSweepSweeps");
            this.radSweepSweeps.Name = "radSweepSweeps";
            // 
            // radSweepActive
            // 
            resources.ApplyResources(this.radSweepActive, "radSweepActive");
            this.radSweepActive.Name = "radSweepActive";
            // 
            // radSweepCur
            // 
            resources.ApplyResources(this.radSweepCur, "radSweepCur");
            this.radSweepCur.Name = "radSweepCur";
            // 
            // radSweepAll
            // 
            resources.ApplyResources(this.radSweepAll, "radSweepAll");
            this.radSweepAll.Checked = true;
            this.radSweepAll.Name = "radSweepAll";
            this.radSweepAll.TabStop = true;
            // 
            // radSweeps
            // 
            resources.ApplyResources(this.radSweeps, "radSweeps");
            this.radSweeps.Name = "radSweeps";
            this.radSweeps.TabStop = true;
            // 
            // radAltZoomed
            // 
            resources.ApplyResources(this.radAltZoomed, "radAltZoomed");
            this.radAltZoomed.Name = "radAltZoomed";
            this.radAltZoomed.TabStop = true;
            // 
            // radZoomed
            // 
            resources.ApplyResources(this.radZoomed, "radZoomed");
            this.radZoomed.Name = "radZoomed";
            this.radZoomed.TabStop = true;
            // 
            // radAsDisplayed
            // 
            resources.ApplyResources(this.radAsDisplayed, "radAsDisplayed");
            this.radAsDisplayed.Name = "radAsDisplayed";
            this.radAsDisplayed.TabStop = true;
            // 
            // radBetweenCur
            // 
            resources.ApplyResources(this.radBetweenCur, "radBetweenCur");
            this.radBetweenCur.Name = "radBetweenCur";
            this.radBetweenCur.TabStop = true;
            // 
            // radComplete
            // 
            resources.ApplyResources(this.radComplete, "radComplete");
            this.radComplete.Name = "radComplete";
            this.radComplete.TabStop = true;
            // 
            // fnbFileNameSetup
            // 
            resources.ApplyResources(this.fnbFileNameSetup, "fnbFileNameSetup");
            this.fnbFileNameSetup.FolderSettingsVisible = false;
            this.fnbFileNameSetup.Name = "fnbFileNameSetup";
            this.fnbFileNameSetup.SelectedExtension = ".ext";
            // 
            // SaveCopyAsAdvanced
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.fnbFileNameSetup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveCopyAsAdvanced";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlSweeps.ResumeLayout(false);
            this.pnlSweeps.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Perception.Controls.Dialogs.FileNameBuilderUserControl fnbFileNameSetup;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radAsDisplayed;
        private System.Windows.Forms.RadioButton radBetweenCur;
        private System.Windows.Forms.RadioButton radComplete;
        private System.Windows.Forms.RadioButton radSweeps;
        private System.Windows.Forms.RadioButton radAltZoomed;
        private System.Windows.Forms.RadioButton radZoomed;
        private System.Windows.Forms.Panel pnlSweeps;
        private System.Windows.Forms.RadioButton radSweepSweeps;
        private System.Windows.Forms.RadioButton radSweepActive;
        private System.Windows.Forms.RadioButton radSweepCur;
        private System.Windows.Forms.RadioButton radSweepAll;
        private System.Windows.Forms.Label lblSweepsExpl;
        private System.Windows.Forms.TextBox edtSweeps;
    }
}
