using System;
using System.Windows.Forms;
using Perception.Controls.Interfaces;
using Perception.Video;
using Perception.Win32;

namespace Perception.Settings.Controls
{
    // Control for displaying the video test results.
    internal class VideoResultsControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Perception.NavigatorTrees.PropertiesTree m_lstResults;
        private Control m_OriginalParent;

        #region Public methods
        public VideoResultsControl()
        {
            InitializeComponent();
            FillListView();
        }
        #endregion
        
        /// <summary>
        /// The parent is recorded at load so that OnVisibleChanged can refill only while the
        /// control sits in the parent it was loaded into.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_OriginalParent = this.Parent;  // we'll need this later
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            
            // when shown in the original parent, refill in case results changed
            IntPtr parent = User32.GetParent(this.Handle);
            if (this.Visible && (parent == m_OriginalParent.Handle))
            {
                FillListView();
            }
        }

        // Filling the list view.
        private void FillListView()
        {
            // If there are no results, or showing them throws, a single message row is shown
            // instead.
            MonitorInfoCollection results = VideoTest.Results;
            bool showNoResults = true;

            if (results.Count > 0)
            {
                try
                {
					// A failed cast, or an exception from the Item setter or ResetColumnHeaders,
					// is caught below. In that case the message path runs.
					m_lstResults.Item = (IItemProperties)results;
                    ResetColumnHeaders();
                    showNoResults = false;
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }
            }

            if (showNoResults)
            {
                // results don't exist or can't be shown, so display message
                m_lstResults.Columns.Clear();
                m_lstResults.Items.Clear();
                m_lstResults.Columns.Add("");   // I need this value for next statement to set string (lst.Columns[0].Width doesn't work
                ListViewItem lvi = new ListViewItem(SettingsResources.IDS_VIDEO_NORESULTS);
                m_lstResults.Items.Add(lvi);
            }
        }

        // I like to see full headers rather than a different columns name at each row.
        private void ResetColumnHeaders()
        {
            // This needs at least one column after Item is set. With an empty Columns collection,
            // Columns[0] throws, and FillListView turns that into the no-results message.
            m_lstResults.Columns[0].Width = 150;
            foreach (ColumnHeader colHeader in m_lstResults.Columns)
            {
                colHeader.Text = "";
            }
        }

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoResultsControl));
			this.m_lstResults = new Perception.NavigatorTrees.PropertiesTree();
			this.SuspendLayout();
			// 
			// m_lstResults
			// 
			resources.ApplyResources(this.m_lstResults, "m_lstResults");
			this.m_lstResults.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_lstResults.HideSelection = false;
			this.m_lstResults.Item = null;
			this.m_lstResults.MultiSelect = false;
			this.m_lstResults.Name = "m_lstResults";
			this.m_lstResults.UseCompatibleStateImageBehavior = false;
			this.m_lstResults.View = System.Windows.Forms.View.Details;
			// 
			// VideoResultsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.m_lstResults);
			this.Name = "VideoResultsControl";
			this.ResumeLayout(false);
		}
        #endregion
    }
}
