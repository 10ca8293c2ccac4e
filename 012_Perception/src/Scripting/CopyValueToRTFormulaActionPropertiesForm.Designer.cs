using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.DXperience;
using Perception.Scripting;

namespace Perception.Scripting
{
    public partial class CopyValueToRTFormulaActionPropertiesForm : PerceptionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyValueToRTFormulaActionPropertiesForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblDestination = new System.Windows.Forms.Label();
            this.lblSource = new System.Windows.Forms.Label();
            this.dssSource = new Perception.NavigatorTrees.DataSourceSelector();
            this.cbxDestination = new System.Windows.Forms.ComboBox();
            this.lblActionDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblDestination
            // 
            resources.ApplyResources(this.lblDestination, "lblDestination");
            this.lblDestination.Name = "lblDestination";
            // 
            // lblSource
            // 
            resources.ApplyResources(this.lblSource, "lblSource");
            this.lblSource.Name = "lblSource";
            // 
            // dssSource
            // 
            resources.ApplyResources(this.dssSource, "dssSource");
            this.dssSource.BlockSearchResultListOnNumericalInput = true;
            this.dssSource.CUEBannerText = "Enter the data source (or fixed value) you want to use as copy source";
            this.dssSource.Name = "dssSource";
            // 
            // cbxDestination
            // 
            this.cbxDestination.FormattingEnabled = true;
            resources.ApplyResources(this.cbxDestination, "cbxDestination");
            this.cbxDestination.Name = "cbxDestination";
            // 
            // lblActionDescription
            // 
            resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
            this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
            this.lblActionDescription.Name = "lblActionDescription";
            // 
            // CopyValueToRTFormulaActionPropertiesForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblActionDescription);
            this.Controls.Add(this.cbxDestination);
            this.Controls.Add(this.lblDestination);
            this.Controls.Add(this.lblSource);
            this.Controls.Add(this.dssSource);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyValueToRTFormulaActionPropertiesForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblDestination;
        private System.Windows.Forms.Label lblSource;
        private Perception.NavigatorTrees.DataSourceSelector dssSource;
        private System.Windows.Forms.ComboBox cbxDestination;
        private Perception.Controls.Extended_Controls.BorderedLabel lblActionDescription;
    }
}
