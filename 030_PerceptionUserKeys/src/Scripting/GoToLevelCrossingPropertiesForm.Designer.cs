namespace Perception.UserKeys.Scripting
{
    internal partial class GoToLevelCrossingPropertiesForm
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

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoToLevelCrossingPropertiesForm));
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblSource = new System.Windows.Forms.Label();
			this.dssDataSource = new Perception.NavigatorTrees.DataSourceSelector();
			this.radioPositiveAndNegative = new System.Windows.Forms.RadioButton();
			this.radioNegativeDown = new System.Windows.Forms.RadioButton();
			this.radioPositiveUp = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// lblSource
			// 
			resources.ApplyResources(this.lblSource, "lblSource");
			this.lblSource.Name = "lblSource";
			// 
			// dssDataSource
			// 
			resources.ApplyResources(this.dssDataSource, "dssDataSource");
			this.dssDataSource.BlockSearchResultListOnNumericalInput = true;
			this.dssDataSource.CUEBannerText = "Enter the data source (or fixed value) you want to use as level";
			this.dssDataSource.Name = "dssDataSource";
			// 
			// radioPositiveAndNegative
			// 
			resources.ApplyResources(this.radioPositiveAndNegative, "radioPositiveAndNegative");
			this.radioPositiveAndNegative.Name = "radioPositiveAndNegative";
			this.radioPositiveAndNegative.TabStop = true;
			// 
			// radioNegativeDown
			// 
			resources.ApplyResources(this.radioNegativeDown, "radioNegativeDown");
			this.radioNegativeDown.Name = "radioNegativeDown";
			this.radioNegativeDown.TabStop = true;
			// 
			// radioPositiveUp
			// 
			resources.ApplyResources(this.radioPositiveUp, "radioPositiveUp");
			this.radioPositiveUp.Name = "radioPositiveUp";
			this.radioPositiveUp.TabStop = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// GoToLevelCrossingPropertiesForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.radioPositiveAndNegative);
			this.Controls.Add(this.radioNegativeDown);
			this.Controls.Add(this.radioPositiveUp);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblSource);
			this.Controls.Add(this.dssDataSource);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GoToLevelCrossingPropertiesForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        #endregion

		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblSource;
		private Perception.NavigatorTrees.DataSourceSelector dssDataSource;
		private System.Windows.Forms.RadioButton radioPositiveAndNegative;
		private System.Windows.Forms.RadioButton radioNegativeDown;
		private System.Windows.Forms.RadioButton radioPositiveUp;
		private System.Windows.Forms.Label label2;
    }
}
