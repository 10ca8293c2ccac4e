namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    partial class OnePhaseMM_UserControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnePhaseMM_UserControl));
            this.cmb_i_1_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_i_1 = new System.Windows.Forms.Label();
            this.cmb_u_1_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_u_1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmb_i_1_Channel
            // 
            resources.ApplyResources(this.cmb_i_1_Channel, "cmb_i_1_Channel");
            this.cmb_i_1_Channel.Name = "cmb_i_1_Channel";
            // 
            // lbl_i_1
            // 
            resources.ApplyResources(this.lbl_i_1, "lbl_i_1");
            this.lbl_i_1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_i_1.Name = "lbl_i_1";
            // 
            // cmb_u_1_Channel
            // 
            resources.ApplyResources(this.cmb_u_1_Channel, "cmb_u_1_Channel");
            this.cmb_u_1_Channel.Name = "cmb_u_1_Channel";
            // 
            // lbl_u_1
            // 
            resources.ApplyResources(this.lbl_u_1, "lbl_u_1");
            this.lbl_u_1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_1.Name = "lbl_u_1";
            // 
            // OnePhaseMM_UserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cmb_i_1_Channel);
            this.Controls.Add(this.lbl_i_1);
            this.Controls.Add(this.cmb_u_1_Channel);
            this.Controls.Add(this.lbl_u_1);
            this.Name = "OnePhaseMM_UserControl";
            this.ResumeLayout(false);

        }

        #endregion

        private Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_i_1_Channel;
        private System.Windows.Forms.Label lbl_i_1;
        private Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_u_1_Channel;
        private System.Windows.Forms.Label lbl_u_1;
        private System.Windows.Forms.ToolTip toolTip1;


    }
}
