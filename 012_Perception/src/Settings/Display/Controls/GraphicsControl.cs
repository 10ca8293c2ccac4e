/*
 * Settings page that places five group editors (show, colors, pane sizes, font and grid) over the
 * shared SettingsDisplay.Instance.Display object. Each group is bound with true in the constructor
 * and rebound with false whenever the page becomes visible or after Default, so changes made
 * elsewhere show up. Apply and Default act on the shared instance, not on the groups.
 */
namespace Perception.Settings.Display.Controls
{
    using System;
    using System.Windows.Forms;

    using Perception.Components.Dialog.SetupForms.GroupBoxes;

    public class GraphicsControl : UserControl
    {
		private System.ComponentModel.IContainer components;
		private SizesGroup paneSeperatorGroup1;
        private FontGroup fontGroup1;
		private GridGroup gridGroup1;
		private ShowGroup showGroup1;
		private ColorsGroup colorsGroup1;

		public GraphicsControl()
        {
			this.InitializeComponent();
            // AutoScaleMode is set to None in InitializeComponent, so any scaling of the fixed
            // designer layout comes from this explicit call.
            this.Scale(this.AutoScaleFactor);

            this.showGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
            this.colorsGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
            this.paneSeperatorGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
            this.fontGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
            this.gridGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // OnVisibleChanged also runs on hide; only becoming visible rereads the shared
            // settings into the groups.
            if (this.Visible)
            {
                this.showGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
                this.colorsGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
                this.paneSeperatorGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
                this.fontGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
                this.gridGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            }
        }

        public bool Apply()
        {
            // Returns true without checking anything; committing is left entirely to the shared
            // SettingsDisplay instance.
            SettingsDisplay.Instance.Apply();
            return true;
        }

        public void Default()
        {
            // The shared settings are reset first so the groups reread the default values, not the
            // old ones.
            SettingsDisplay.Instance.Default();

            this.showGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            this.colorsGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            this.paneSeperatorGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            this.fontGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            this.gridGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
			this.paneSeperatorGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.SizesGroup();
			this.fontGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.FontGroup();
			this.gridGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.GridGroup();
			this.showGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.ShowGroup();
			this.colorsGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.ColorsGroup();
			this.SuspendLayout();
			// 
			// paneSeperatorGroup1
			// 
			this.paneSeperatorGroup1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.paneSeperatorGroup1.Location = new System.Drawing.Point(206, 3);
			this.paneSeperatorGroup1.Name = "paneSeperatorGroup1";
			this.paneSeperatorGroup1.Size = new System.Drawing.Size(145, 228);
			this.paneSeperatorGroup1.TabIndex = 0;
			// 
			// fontGroup1
			// 
			this.fontGroup1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.fontGroup1.Location = new System.Drawing.Point(3, 328);
			this.fontGroup1.Name = "fontGroup1";
			this.fontGroup1.Size = new System.Drawing.Size(348, 45);
			this.fontGroup1.TabIndex = 1;
			// 
			// gridGroup1
			// 
			this.gridGroup1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gridGroup1.Location = new System.Drawing.Point(3, 237);
			this.gridGroup1.Name = "gridGroup1";
			this.gridGroup1.Size = new System.Drawing.Size(348, 85);
			this.gridGroup1.TabIndex = 2;
			// 
			// showGroup1
			// 
			this.showGroup1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.showGroup1.Location = new System.Drawing.Point(3, 3);
			this.showGroup1.Name = "showGroup1";
			this.showGroup1.Size = new System.Drawing.Size(197, 109);
			this.showGroup1.TabIndex = 3;
			// 
			// colorsGroup1
			// 
			this.colorsGroup1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.colorsGroup1.Location = new System.Drawing.Point(3, 118);
			this.colorsGroup1.Name = "colorsGroup1";
			this.colorsGroup1.Size = new System.Drawing.Size(197, 113);
			this.colorsGroup1.TabIndex = 4;
			// 
			// GraphicsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.colorsGroup1);
			this.Controls.Add(this.showGroup1);
			this.Controls.Add(this.fontGroup1);
			this.Controls.Add(this.gridGroup1);
			this.Controls.Add(this.paneSeperatorGroup1);
			this.Name = "GraphicsControl";
			this.Size = new System.Drawing.Size(354, 413);
			this.ResumeLayout(false);

        }
    }
}
