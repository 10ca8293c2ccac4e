#region Using-Directives

using System.Drawing;
using System.Windows.Forms;
#endregion

namespace Perception.UserKeys.Scripting
{
    partial class WhileLoopConfigurationDialog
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WhileLoopConfigurationDialog));
            this.cbxMacros = new System.Windows.Forms.ComboBox();
            this.lblActionDescTrue = new System.Windows.Forms.Label();
            this.nupMaxLoops = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbxComparision = new System.Windows.Forms.ComboBox();
            this.dsSelector = new Perception.NavigatorTrees.DataSourceSelector();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblActionDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.dsSelectorRightHand = new Perception.NavigatorTrees.DataSourceSelector();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nupMaxLoops)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxMacros
            // 
            this.cbxMacros.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxMacros.FormattingEnabled = true;
            resources.ApplyResources(this.cbxMacros, "cbxMacros");
            this.cbxMacros.Name = "cbxMacros";
            // 
            // lblActionDescTrue
            // 
            resources.ApplyResources(this.lblActionDescTrue, "lblActionDescTrue");
            this.lblActionDescTrue.Name = "lblActionDescTrue";
            // 
            // nupMaxLoops
            // 
            resources.ApplyResources(this.nupMaxLoops, "nupMaxLoops");
            this.nupMaxLoops.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.nupMaxLoops.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupMaxLoops.Name = "nupMaxLoops";
            this.nupMaxLoops.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbxComparision
            // 
            this.cbxComparision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxComparision.FormattingEnabled = true;
            resources.ApplyResources(this.cbxComparision, "cbxComparision");
            this.cbxComparision.Name = "cbxComparision";
            // 
            // dsSelector
            // 
            this.dsSelector.BlockSearchResultListOnNumericalInput = true;
            this.dsSelector.CUEBannerText = "Fixed value or num./string data source used as left hand variable";
            resources.ApplyResources(this.dsSelector, "dsSelector");
            this.dsSelector.Name = "dsSelector";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            // lblActionDescription
            // 
            this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
            this.lblActionDescription.Name = "lblActionDescription";
            // 
            // dsSelectorRightHand
            // 
            this.dsSelectorRightHand.BlockSearchResultListOnNumericalInput = true;
            this.dsSelectorRightHand.CUEBannerText = "Fixed value or num./string data source used as right hand variable";
            resources.ApplyResources(this.dsSelectorRightHand, "dsSelectorRightHand");
            this.dsSelectorRightHand.Name = "dsSelectorRightHand";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dsSelectorRightHand);
            this.groupBox1.Controls.Add(this.dsSelector);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cbxComparision);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label4
            // 
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // WhileLoopConfigurationDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblActionDescTrue);
            this.Controls.Add(this.cbxMacros);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblActionDescription);
            this.Controls.Add(this.nupMaxLoops);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WhileLoopConfigurationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.nupMaxLoops)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

		private ComboBox cbxMacros;
        private Label lblActionDescTrue;
        private NumericUpDown nupMaxLoops;
        private Label label5;
        private Label label3;
        private Label label2;
		private ComboBox cbxComparision;
        internal NavigatorTrees.DataSourceSelector dsSelector;
        private Label label1;
        private Button btnCancel;
        private Button btnOK;
        private Perception.Controls.Extended_Controls.BorderedLabel lblActionDescription;
		internal NavigatorTrees.DataSourceSelector dsSelectorRightHand;
        private GroupBox groupBox1;
        private Label label4;
        private Label label6;
    }
}
