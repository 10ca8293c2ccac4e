/*
 * Settings page holding one annotation group box bound to the shared SettingsDisplay instance;
 * saving and resetting go through that singleton, and the group reloads from its Display each time
 * the page is shown.
 */
namespace Perception.Settings.Display.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class AnnotationControl : UserControl
    {
        private IContainer components;
        private Perception.Components.Dialog.SetupForms.GroupBoxes.XAnnotationGroup xAnnotationGroup1;

        public AnnotationControl()
        {
            this.InitializeComponent();
            // InitializeComponent turns AutoScaleMode off, so scaling by AutoScaleFactor is
            // applied here once by hand.
            this.Scale(this.AutoScaleFactor);
            // Only construction passes true to InitSettings; every later reload passes false.
            this.xAnnotationGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
        }

        public bool Apply()
        {
            SettingsDisplay.Instance.Apply();
            return true;
        }

        public void Default()
        {
            // The shared display is reset first so the group then reads the restored values.
            SettingsDisplay.Instance.Default();
            this.xAnnotationGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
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
            xAnnotationGroup1 = new Components.Dialog.SetupForms.GroupBoxes.XAnnotationGroup();
            this.SuspendLayout();
            this.xAnnotationGroup1.Dock = DockStyle.Fill;
            this.xAnnotationGroup1.Location = new Point(0, 0);
            this.xAnnotationGroup1.Name = "xAnnotationGroup1";
            this.xAnnotationGroup1.Size = new Size(0x162, 0x16a);
            this.xAnnotationGroup1.TabIndex = 0;
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.xAnnotationGroup1);
            base.Name = "AnnotationControl";
            this.Size = new Size(0x162, 0x16a);
            this.ResumeLayout(false);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Reloading on becoming visible picks up edits made through any other page that shares
            // SettingsDisplay.Instance.
            if (this.Visible)
            {
                this.xAnnotationGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            }
        }
    }
}
