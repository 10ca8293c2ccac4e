/*
 * Shows two video-advice check boxes and a button that starts the video test. The constructor
 * builds the controls and then loads both boxes from the application settings. The two public
 * properties read or set the boxes directly, so a caller reading them gets the on-screen state
 * rather than the stored setting. Nothing here writes the settings back.
 */
using System;
using System.Windows.Forms;
using Perception.Win32;
using Perception.Controls.Interfaces;
using Perception.Video;
using Perception.Core;

namespace Perception.Settings.Controls
{
    // Controls for setting video preferences.
    internal class VideoGeneralControl : UserControl
    {
        private System.ComponentModel.IContainer components;
		private GroupBox grpVideo;
		private CheckBox chkShowAdvice;
		private Button btnStartTest;
		private CheckBox chkShowRefreshRateAdvice;

        public bool Setting_ShowAdvice
        {
            get
            {
                return chkShowAdvice.Checked;
            }
            set
            {
                chkShowAdvice.Checked = value;
            }
        }

        public bool Setting_ShowRefreshRateAdvice
        {
            get
            {
                return chkShowRefreshRateAdvice.Checked;
            }
            set
            {
                chkShowRefreshRateAdvice.Checked = value;
            }
        }

		public VideoGeneralControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the check boxes it sets are only created
            // there.
            SetInitialValues();
        }

        #region Private methods

        private void SetInitialValues()
        {
			// The settings are read once at construction, so later changes to them are not
			// reflected in the boxes.
			bool showAdvice = Properties.Settings.Default.ShowVideoAdvice;
			bool showRefreshRateAdvice = Properties.Settings.Default.ShowVideoAdviceRefreshRate;

			chkShowAdvice.Checked = showAdvice;
			chkShowRefreshRateAdvice.Checked = showRefreshRateAdvice;
        }
        #endregion
        #region Event Handlers
		private void btnStartTest_Click(object sender, EventArgs e)
		{
			// Only starts the test; this control does nothing with its outcome.
			VideoTest.StartTest(true);
		}

		#endregion
		#region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoGeneralControl));
			this.grpVideo = new System.Windows.Forms.GroupBox();
			this.btnStartTest = new System.Windows.Forms.Button();
			this.chkShowRefreshRateAdvice = new System.Windows.Forms.CheckBox();
			this.chkShowAdvice = new System.Windows.Forms.CheckBox();
			this.grpVideo.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpVideo
			// 
			resources.ApplyResources(this.grpVideo, "grpVideo");
			this.grpVideo.Controls.Add(this.btnStartTest);
			this.grpVideo.Controls.Add(this.chkShowRefreshRateAdvice);
			this.grpVideo.Controls.Add(this.chkShowAdvice);
			this.grpVideo.Name = "grpVideo";
			this.grpVideo.TabStop = false;
			// 
			// btnStartTest
			// 
			resources.ApplyResources(this.btnStartTest, "btnStartTest");
			this.btnStartTest.Name = "btnStartTest";
			this.btnStartTest.Click += new System.EventHandler(this.btnStartTest_Click);
			// 
			// chkShowRefreshRateAdvice
			// 
			resources.ApplyResources(this.chkShowRefreshRateAdvice, "chkShowRefreshRateAdvice");
			this.chkShowRefreshRateAdvice.Name = "chkShowRefreshRateAdvice";
			// 
			// chkShowAdvice
			// 
			resources.ApplyResources(this.chkShowAdvice, "chkShowAdvice");
			this.chkShowAdvice.Name = "chkShowAdvice";
			// 
			// VideoGeneralControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.grpVideo);
			this.Name = "VideoGeneralControl";
			this.grpVideo.ResumeLayout(false);
			this.grpVideo.PerformLayout();
			this.ResumeLayout(false);

		}
        #endregion
    }
}
