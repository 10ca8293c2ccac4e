/*
 * Settings page showing a single Y-annotation group docked to fill it and bound to the shared
 * SettingsDisplay.Instance.Display object.
 */
namespace Perception.Settings.Display.Controls
{
    using System;
    using System.Windows.Forms;

    using Perception.Components.Dialog.SetupForms.GroupBoxes;

    public class YAnnotationControl : UserControl
    {
		private System.ComponentModel.IContainer components;
		private YAnnotationGroup yAnnotationGroup1;

		public YAnnotationControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
            // AutoScaleMode is None, so this explicit call is what scales the fixed designer
            // layout.
            this.Scale(this.AutoScaleFactor);

            this.yAnnotationGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
		}

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Rebinding each time the page is shown picks up changes made to the shared display by
            // other pages or by Default.
            if (this.Visible == true)
            {
                this.yAnnotationGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            }
        }

		public bool Apply()
		{
			// Always returns true; the group itself is not read here.
			SettingsDisplay.Instance.Apply();
            return true;
        }

        public void Default()
        {
            // The shared settings are reset before the group rereads them, so the group shows the
            // defaults.
            SettingsDisplay.Instance.Default();

            this.yAnnotationGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.yAnnotationGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.YAnnotationGroup();
			this.SuspendLayout();
			// 
            // yAnnotationGroup1
			// 
            this.yAnnotationGroup1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.yAnnotationGroup1.Location = new System.Drawing.Point(0, 0);
            this.yAnnotationGroup1.Name = "yAnnotationGroup1";
            this.yAnnotationGroup1.Size = new System.Drawing.Size(354, 362);
			this.yAnnotationGroup1.TabIndex = 2;
            // 
            // YAnnotationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.yAnnotationGroup1);
            this.Name = "YAnnotationControl";
            this.Size = new System.Drawing.Size(354, 362);
            this.ResumeLayout(false);

		}
		#endregion
    }
}
