#region UsingDirectives

using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Perception.Controls.Extended_Controls;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;

#endregion
namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    partial class GearboxMM_UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GearboxMM_UserControl));
            this.lbl_M_A = new System.Windows.Forms.Label();
            this.lbl_n_A = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lbl_n_B = new System.Windows.Forms.Label();
            this.lbl_M_B = new System.Windows.Forms.Label();
            this.cmb_n_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.cmb_M_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblMeasureAt = new System.Windows.Forms.Label();
            this.lblEfficiencyRatio = new System.Windows.Forms.Label();
            this.lblSpeedRatio = new System.Windows.Forms.Label();
            this.cmbMeasureAt = new System.Windows.Forms.ComboBox();
            this.txtSpeedRatio = new System.Windows.Forms.TextBox();
            this.txtEfficiencyRatio = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbl_M_A
            // 
            resources.ApplyResources(this.lbl_M_A, "lbl_M_A");
            this.lbl_M_A.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_M_A.Name = "lbl_M_A";
            // 
            // lbl_n_A
            // 
            resources.ApplyResources(this.lbl_n_A, "lbl_n_A");
            this.lbl_n_A.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_n_A.Name = "lbl_n_A";
            // 
            // lbl_n_B
            // 
            resources.ApplyResources(this.lbl_n_B, "lbl_n_B");
            this.lbl_n_B.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_n_B.Name = "lbl_n_B";
            // 
            // lbl_M_B
            // 
            resources.ApplyResources(this.lbl_M_B, "lbl_M_B");
            this.lbl_M_B.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_M_B.Name = "lbl_M_B";
            // 
            // cmb_n_Channel
            // 
            resources.ApplyResources(this.cmb_n_Channel, "cmb_n_Channel");
            this.cmb_n_Channel.Name = "cmb_n_Channel";
            // 
            // cmb_M_Channel
            // 
            resources.ApplyResources(this.cmb_M_Channel, "cmb_M_Channel");
            this.cmb_M_Channel.Name = "cmb_M_Channel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.lblMeasureAt, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblEfficiencyRatio, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblSpeedRatio, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmbMeasureAt, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtSpeedRatio, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtEfficiencyRatio, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // lblMeasureAt
            // 
            this.lblMeasureAt.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.lblMeasureAt, "lblMeasureAt");
            this.lblMeasureAt.Name = "lblMeasureAt";
            // 
            // lblEfficiencyRatio
            // 
            this.lblEfficiencyRatio.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.lblEfficiencyRatio, "lblEfficiencyRatio");
            this.lblEfficiencyRatio.Name = "lblEfficiencyRatio";
            // 
            // lblSpeedRatio
            // 
            this.lblSpeedRatio.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.lblSpeedRatio, "lblSpeedRatio");
            this.lblSpeedRatio.Name = "lblSpeedRatio";
            // 
            // cmbMeasureAt
            // 
            resources.ApplyResources(this.cmbMeasureAt, "cmbMeasureAt");
            this.cmbMeasureAt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMeasureAt.FormattingEnabled = true;
            this.cmbMeasureAt.Name = "cmbMeasureAt";
            // 
            // txtSpeedRatio
            // 
            resources.ApplyResources(this.txtSpeedRatio, "txtSpeedRatio");
            this.txtSpeedRatio.Name = "txtSpeedRatio";
            // 
            // txtEfficiencyRatio
            // 
            resources.ApplyResources(this.txtEfficiencyRatio, "txtEfficiencyRatio");
            this.txtEfficiencyRatio.Name = "txtEfficiencyRatio";
            // 
            // GearboxMM_UserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lbl_n_B);
            this.Controls.Add(this.lbl_M_B);
            this.Controls.Add(this.cmb_n_Channel);
            this.Controls.Add(this.lbl_n_A);
            this.Controls.Add(this.cmb_M_Channel);
            this.Controls.Add(this.lbl_M_A);
            this.Name = "GearboxMM_UserControl";
            resources.ApplyResources(this, "$this");
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ToolTip toolTip1;
        private Label lbl_M_A;
        private Label lbl_n_A;
        private ComboBox_AutoDropDownWidth cmb_M_Channel;
        private ComboBox_AutoDropDownWidth cmb_n_Channel;
        private Label lbl_n_B;
        private Label lbl_M_B;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblSpeedRatio;
        private Label lblEfficiencyRatio;
        private Label lblMeasureAt;
        private ComboBox cmbMeasureAt;
        private TextBox txtSpeedRatio;
        private TextBox txtEfficiencyRatio;
    }
}
