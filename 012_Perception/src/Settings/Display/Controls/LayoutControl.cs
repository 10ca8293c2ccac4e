/*
 * Settings page for layout and acquisition behaviour, combining four group editors with two check
 * boxes that write straight into the shared display object. The groups read
 * SettingsDisplay.Instance.Display, except the after-recording group, which reads DisplayEx; all
 * are rebound on every show and after Default. The overrange box maps to the layout's
 * OverrangeClipping and the cursor box to VerticalCursorSize. Apply also copies the two
 * after-recording flags into Settings.Default, and Default restores them from those settings'
 * declared defaults.
 */
namespace Perception.Settings.Display.Controls
{
    using System;
    using System.Configuration;
    using System.Windows.Forms;

    using Perception.Components.Dialog.SetupForms.GroupBoxes;
    using Perception.Properties;

    using TimeDisplayLib;
    using TimeView;

    public class LayoutControl : UserControl
    {
		private System.ComponentModel.IContainer components;
        private IconSizesGroup iconSizesGroup1;
        private ControlAreaGroup controlAreaGroup1;
        private AcquisitionBehaviorGroup acquisitionBehaviorGroup1;
        private GroupBox groupBox1;
        private CheckBox chkSuppressOverrange;

        /// <summary>
        /// Holds the auto-expand and auto-scale-Y choices that Apply copies into Settings.Default;
        /// it is bound to DisplayEx rather than Display.
        /// </summary>
        private AcquisitionBehaviourAfterGroup AcquisitionBehaviorAfterGroup;
        private CheckBox chkShowFullRec;
        private CheckBox chkVerticalCursorSize;

        public LayoutControl()
        {
			this.InitializeComponent();
            this.Scale(this.AutoScaleFactor);

            this.acquisitionBehaviorGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
            this.iconSizesGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
            this.controlAreaGroup1.InitSettings(SettingsDisplay.Instance.Display, true);
            this.AcquisitionBehaviorAfterGroup.InitSettings(SettingsDisplay.Instance.DisplayEx, true);
            // InitSettings runs before the handlers below are attached, so setting the check boxes
            // from the current values does not raise CheckedChanged and write them straight back.
            this.InitSettings();
            this.chkSuppressOverrange.CheckedChanged += new EventHandler(this.chkSupressOverrange_CheckedChanged);
            this.chkVerticalCursorSize.CheckedChanged += new EventHandler(this.chkVerticalCursorSize_CheckedChanged);

        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible == true)
            {
                this.acquisitionBehaviorGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
                this.iconSizesGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
                this.controlAreaGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
                this.AcquisitionBehaviorAfterGroup.InitSettings(SettingsDisplay.Instance.DisplayEx, false);
                this.InitSettings();
            }
        }

        private void chkSupressOverrange_CheckedChanged(object sender, EventArgs e)
        {
            DLayoutProp _iProps = this.GetLayoutProp();
            // With no display or layout there is nowhere to store the flag, so the change stays on
            // the check box only.
            if (_iProps == null)
            {
                return;
            }

            _iProps.OverrangeClipping = this.chkSuppressOverrange.Checked;
        }

        private void chkVerticalCursorSize_CheckedChanged(object sender, EventArgs e)
        {
            // Checked selects Dual and unchecked selects Single; the result is written to the
            // shared display at once, before Apply.
            VerticalCursorSizeType _vcs = VerticalCursorSizeType.Single;
            if (this.chkVerticalCursorSize.Checked == true)
            {
                _vcs = VerticalCursorSizeType.Dual;
            }
            else
            {
                _vcs = VerticalCursorSizeType.Single;
            }

            SettingsDisplay.Instance.Display.VerticalCursorSize = _vcs;
        }

        private void InitSettings()
        {
            DLayoutProp _iProps = this.GetLayoutProp();
            if (_iProps == null)
            {
                return;
            }

            this.chkSuppressOverrange.Checked = _iProps.OverrangeClipping;

            VerticalCursorSizeType _vcs = SettingsDisplay.Instance.Display.VerticalCursorSize;
            // Any value other than Dual leaves the box unchecked.
            this.chkVerticalCursorSize.Checked = (_vcs == VerticalCursorSizeType.Dual);
        }

        /// <summary>
        /// Returns null when either the display or its layout is missing; both callers treat null
        /// as nothing to do.
        /// </summary>
        private DLayoutProp GetLayoutProp()
        {
            if (SettingsDisplay.Instance.Display == null)
            {
                return null;
            }

            if (SettingsDisplay.Instance.Display.Layout == null)
            {
                return null;
            }

            return SettingsDisplay.Instance.Display.Layout.LayoutProp;
        }

        public bool Apply()
        {
            SettingsDisplay.Instance.Apply();
            // The flags are taken from the group's current state, so the choice now shown on this
            // page is what gets stored.
            Settings.Default.BasicUIDisplay_AutoExpandAfterRecording = this.AcquisitionBehaviorAfterGroup.AutoExpandAfterRecording;
            Settings.Default.BasicUIDisplay_AutoScaleYAfterRecording = this.AcquisitionBehaviorAfterGroup.AutoScaleYAxis;
            return true;
        }

        public void Default()
        {
            SettingsDisplay.Instance.Default();

            SettingsProperty spAutoExpand = Settings.Default.Properties["BasicUIDisplay_AutoExpandAfterRecording"];
            if (spAutoExpand != null)
            {
                // ChangeType turns DefaultValue into the declared type before the cast, e.g. the
                // text "True" with a bool property becomes true; a missing property is skipped and
                // the group keeps its value.
                this.AcquisitionBehaviorAfterGroup.AutoExpandAfterRecording = (bool)Convert.ChangeType(spAutoExpand.DefaultValue, spAutoExpand.PropertyType);
            }

            SettingsProperty spAutoScaleY = Settings.Default.Properties["BasicUIDisplay_AutoScaleYAfterRecording"];
            if (spAutoScaleY != null)
            {
                this.AcquisitionBehaviorAfterGroup.AutoScaleYAxis = (bool)Convert.ChangeType(spAutoScaleY.DefaultValue, spAutoScaleY.PropertyType);
            }

            // Rebinding after the shared reset makes the groups and check boxes show the defaults.
            this.acquisitionBehaviorGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            this.iconSizesGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            this.controlAreaGroup1.InitSettings(SettingsDisplay.Instance.Display, false);
            this.AcquisitionBehaviorAfterGroup.InitSettings(SettingsDisplay.Instance.DisplayEx, false);
            this.InitSettings();
        }

        /// <summary>
        /// Reads the group directly, so it reflects the page's current, possibly unapplied, choice
        /// rather than the stored setting.
        /// </summary>
        public bool AutoExpandAfterRecording
        {
            get
            {
                return this.AcquisitionBehaviorAfterGroup.AutoExpandAfterRecording;
            }
        }

        public bool AutoScaleYAxisAfterRecording
        {
            get
            {
                return this.AcquisitionBehaviorAfterGroup.AutoScaleYAxis;
            }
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
            System.ComponentModel.ComponentResourceManager r = new System.ComponentModel.ComponentResourceManager(typeof(LayoutControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkVerticalCursorSize = new System.Windows.Forms.CheckBox();
            this.chkSuppressOverrange = new System.Windows.Forms.CheckBox();
            this.acquisitionBehaviorGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.AcquisitionBehaviorGroup();
            this.iconSizesGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.IconSizesGroup();
            this.controlAreaGroup1 = new Perception.Components.Dialog.SetupForms.GroupBoxes.ControlAreaGroup();
            this.AcquisitionBehaviorAfterGroup = new Perception.Components.Dialog.SetupForms.GroupBoxes.AcquisitionBehaviourAfterGroup();
            this.chkShowFullRec = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.AcquisitionBehaviorAfterGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkVerticalCursorSize);
            this.groupBox1.Controls.Add(this.chkSuppressOverrange);
            r.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkVerticalCursorSize
            // 
            r.ApplyResources(this.chkVerticalCursorSize, "chkVerticalCursorSize");
            this.chkVerticalCursorSize.Name = "chkVerticalCursorSize";
            // 
            // chkSuppressOverrange
            // 
            r.ApplyResources(this.chkSuppressOverrange, "chkSuppressOverrange");
            this.chkSuppressOverrange.Name = "chkSuppressOverrange";
            // 
            // acquisitionBehaviorGroup1
            // 
            r.ApplyResources(this.acquisitionBehaviorGroup1, "acquisitionBehaviorGroup1");
            this.acquisitionBehaviorGroup1.Name = "acquisitionBehaviorGroup1";
            // 
            // iconSizesGroup1
            // 
            r.ApplyResources(this.iconSizesGroup1, "iconSizesGroup1");
            this.iconSizesGroup1.Name = "iconSizesGroup1";
            // 
            // controlAreaGroup1
            // 
            r.ApplyResources(this.controlAreaGroup1, "controlAreaGroup1");
            this.controlAreaGroup1.Name = "controlAreaGroup1";
            // 
            // AcquisitionBehaviorAfterGroup
            // 
            this.AcquisitionBehaviorAfterGroup.Controls.Add(this.chkShowFullRec);
            r.ApplyResources(this.AcquisitionBehaviorAfterGroup, "AcquisitionBehaviorAfterGroup");
            this.AcquisitionBehaviorAfterGroup.Name = "AcquisitionBehaviorAfterGroup";
            // 
            // chkShowFullRec
            // 
            r.ApplyResources(this.chkShowFullRec, "chkShowFullRec");
            this.chkShowFullRec.Checked = true;
            this.chkShowFullRec.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowFullRec.Name = "chkShowFullRec";
            // 
            // LayoutControl
            // 
            r.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.AcquisitionBehaviorAfterGroup);
            this.Controls.Add(this.acquisitionBehaviorGroup1);
            this.Controls.Add(this.iconSizesGroup1);
            this.Controls.Add(this.controlAreaGroup1);
            this.Controls.Add(this.groupBox1);
            this.Name = "LayoutControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.AcquisitionBehaviorAfterGroup.ResumeLayout(false);
            this.AcquisitionBehaviorAfterGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
