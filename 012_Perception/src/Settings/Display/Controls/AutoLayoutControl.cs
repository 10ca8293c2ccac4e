/*
 * Settings page holding one auto-layout group box that edits the shared SettingsDisplay display;
 * Apply and Default act on that singleton, and the group is refreshed from it whenever the page
 * becomes visible.
 */
namespace Perception.Settings.Display.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class AutoLayoutControl : UserControl
    {
        private IContainer components;
        private Perception.Components.Dialog.SetupForms.GroupBoxes.AutoLayoutGroup autoLayoutGroup1;

        public AutoLayoutControl()
        {
            this.InitializeComponent();
            // Automatic scaling is off in InitializeComponent, so the scale factor is applied here
            // once.
            this.Scale(this.AutoScaleFactor);
            // The constructor is the only caller passing true; Default and visibility reloads pass
            // false.
            this.autoLayoutGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
        }

        public bool Apply()
        {
            SettingsDisplay.Instance.Apply();
            return true;
        }

        public void Default()
        {
            // Resetting before InitSettings makes the group show the restored setup.
            SettingsDisplay.Instance.Default();
            this.autoLayoutGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.autoLayoutGroup1 = new Components.Dialog.SetupForms.GroupBoxes.AutoLayoutGroup();
            base.SuspendLayout();
            this.autoLayoutGroup1.Dock = DockStyle.Top;
            this.autoLayoutGroup1.Location = new Point(0, 0);
            this.autoLayoutGroup1.Name = "autoLayoutGroup1";
            this.autoLayoutGroup1.Size = new Size(0x162, 0xb3);
            this.autoLayoutGroup1.TabIndex = 0;
            this.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.autoLayoutGroup1);
            base.Name = "AutoLayoutControl";
            this.Size = new Size(0x162, 0x16a);
            base.ResumeLayout(false);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Other pages edit the same display, so the group reloads each time it is shown.
            if (base.Visible)
            {
                this.autoLayoutGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            }
        }
    }
}
