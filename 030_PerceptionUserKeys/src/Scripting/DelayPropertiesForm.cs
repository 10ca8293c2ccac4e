/*
 * Dialog editing a delay in seconds. DelayInSeconds converts between the caller's double and the
 * decimal held by the NumericUpDown.
 */
using System;
using Perception.DXperience;

namespace Perception.UserKeys.Scripting
{
    internal class DelayPropertiesForm : PerceptionForm
    {
        public DelayPropertiesForm()
        {
            InitializeComponent();

            Text = string.Format(Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, Properties.Resources.IDS_ACTION_DELAY_NAME);
            // Set after InitializeComponent, so this 3 replaces the designer's initial value.
            DelayInSeconds = 3;
        }

        public double DelayInSeconds 
        {
            // Reads the control's decimal and casts it back to double for DelayAction.
            get { return (double)numUpDownDelayInSecs.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException when the converted value lies
            // outside its Minimum..Maximum range.
            set { numUpDownDelayInSecs.Value = Convert.ToDecimal(value); }
        }


        #region Controls & designer stuff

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DelayPropertiesForm));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.numUpDownDelayInSecs = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDownDelayInSecs)).BeginInit();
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // numUpDownDelayInSecs
            // 
            this.numUpDownDelayInSecs.DecimalPlaces = 1;
            this.numUpDownDelayInSecs.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.numUpDownDelayInSecs, "numUpDownDelayInSecs");
            this.numUpDownDelayInSecs.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            65536});
            this.numUpDownDelayInSecs.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numUpDownDelayInSecs.Name = "numUpDownDelayInSecs";
            this.numUpDownDelayInSecs.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            // 
            // DelayPropertiesForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.numUpDownDelayInSecs);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DelayPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.numUpDownDelayInSecs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numUpDownDelayInSecs;

        #endregion
    }
}
