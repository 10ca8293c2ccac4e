/*
 * Hosts a HardwareTree that fills the control and keeps three of its preferences (auto-close of
 * the connection dialog, the all-recorders-in-one-group warning and the hardware view mode) in
 * two-way sync with the shared application settings. The constructor first copies the saved
 * settings into the tree. It then subscribes to the tree's change events, which write the new
 * value back and save, and to Default.PropertyChanged, which pushes setting changes made elsewhere
 * into the tree. Each direction compares before assigning, so a value that already matches is not
 * written again. Dispose removes the settings subscription again.
 */
namespace Perception.DXperience.UserControls
{
    using Perception.NavigatorTrees;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Perception.Properties;
    using static Perception.Properties.Settings;

    /// <summary>
    /// A User Control that wraps the RecorderTreeEx class.  This user control is used as the 
    /// DXperienceComponent object on a DockingPane (0th) and is the control sent to the DX Menu item
    /// </summary>
    internal class HardwareTreeControl : UserControl, ITree
    {
        /// <summary>
        /// Constructor: create and initialize the control
        /// </summary>
        public HardwareTreeControl()
        {
            // Must run first, because m_HardwareTree is only created inside InitializeComponent.
            InitializeComponent();
            #region Preference Settings
            // These preferences are applied before any handler is attached, so change events
            // raised by these assignments do not reach this control's save-back handlers.
            m_HardwareTree.AutoCloseConnectionDialog = Default.AutoCloseConnectionDialog;
            m_HardwareTree.ShowAllRecordersInOneGroupWarning = Default.ShowAllRecordersInOneGroupWarning;
            try
            {                               //unnecessary cast for safety
                // The setting is stored as an int and converted to the enum here. If reading or
                // applying it throws, the catch below leaves the tree in Full mode.
                m_HardwareTree.HardwareViewMode = (HardwareViewMode)Default.HardwareViewMode;

            }
            catch
            {
                //gotta make sure there's always a default. 
                m_HardwareTree.HardwareViewMode = HardwareViewMode.Full;
            }

            #endregion

            #region Event Connections

            // Tree-to-settings direction: each handler copies one tree value into Default and
            // saves.
            m_HardwareTree.AutoCloseConnectionDialogChanged += new EventHandler(HardwareTree_AutoCloseConnectionDialogChanged);
            m_HardwareTree.ShowAllRecordersInOneGroupWarningChanged += new EventHandler(m_HardwareTree_ShowAllRecordersInOneGroupWarningChanged);
            m_HardwareTree.HardwareViewModeChanged += new EventHandler(m_HardwareTree_HardwareViewModeChanged);
            m_HardwareTree.PropertiesRequested += new EventHandler(m_HardwareTree_PropertiesRequested);
            // Settings-to-tree direction. Default is a static shared object, so this subscription
            // is undone in Dispose.
            Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);

            #endregion

            #region Drag and drop
            // Gives the tree PenidngAutoMerge as a callback it can invoke itself, within the
            // drag-and-drop setup.
            m_HardwareTree.SetAutoMergeChecker(PenidngAutoMerge);
            #endregion
        }

        /// <summary>
        /// Only acts when the primary workbook of the workbench is a Workbook. It first shows every
        /// property-tree pane. Then, for each hardware-tree pane that holds this control and is in
        /// auto-hide mode, it slides that pane closed.
        /// </summary>
        void m_HardwareTree_PropertiesRequested(object sender, EventArgs e)
        {
            Workbook book = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
            if (book == null) { return; }

            System.Collections.Generic.List<DockPanelPlus> paneContainer;

            // paneContainer is an out list that is reused for the second lookup below, so it holds
            // only the second query's panes after that call.
            if (book.DXperience.DockingPanes.FindPanelsByType(PaneType.PropertyTree, out paneContainer))
            {
                foreach (var item in paneContainer)
                {
                    book.DXperience.DockingPanes.Toggle(item.Id, true);
                }
            }
            // Toggle is not applied here. Only a pane containing this instance is affected, and
            // only when it is auto-hidden rather than docked or floating.
            if (book.DXperience.DockingPanes.FindPanelsByType(PaneType.HardwareTree, out paneContainer))//dont make this navigator if we could include hardware tree navigator
            {
                foreach (var item in paneContainer)
                {
                    if (item.Contains(this) && item.Visibility == DevExpress.XtraBars.Docking.DockVisibility.AutoHide)
                    {
                        item.HideSliding();
                    }
                }
            }
        }

        /// <summary>
        /// Default.Save runs even when the values already matched, so each raised event results in
        /// a save.
        /// </summary>
        void HardwareTree_AutoCloseConnectionDialogChanged(Object sender, EventArgs e)
        {
            if (Default.AutoCloseConnectionDialog != m_HardwareTree.AutoCloseConnectionDialog)
            {
                 Default.AutoCloseConnectionDialog = m_HardwareTree.AutoCloseConnectionDialog;
            }

            Default.Save();
        }

        void m_HardwareTree_ShowAllRecordersInOneGroupWarningChanged(Object sender, EventArgs e)
        {
            if (Default.ShowAllRecordersInOneGroupWarning != m_HardwareTree.ShowAllRecordersInOneGroupWarning)
            {
                 Default.ShowAllRecordersInOneGroupWarning = m_HardwareTree.ShowAllRecordersInOneGroupWarning;
            }

            Default.Save();
        }

        /// <summary>
        /// The enum is cast to int to match the stored setting type. Any exception from the
        /// comparison, assignment or save is caught and ignored.
        /// </summary>
        void m_HardwareTree_HardwareViewModeChanged(Object sender, EventArgs e)
        {
            try
            {
                if (Default.HardwareViewMode != (int)m_HardwareTree.HardwareViewMode)
                {
                    Default.HardwareViewMode = (int)m_HardwareTree.HardwareViewMode;
                }

                Default.Save();
            }
            catch { }

        }

        /// <summary>
        /// Dispatches on the setting name, so only these three exact names are handled and other
        /// setting changes are ignored.
        /// </summary>
        void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("AutoCloseConnectionDialog"))
            {
                if (m_HardwareTree.AutoCloseConnectionDialog != Default.AutoCloseConnectionDialog)
                {
                    m_HardwareTree.AutoCloseConnectionDialog = Default.AutoCloseConnectionDialog;
                }
            }
            else if (e.PropertyName.Equals("ShowAllRecordersInOneGroupWarning"))
            {
                if (m_HardwareTree.ShowAllRecordersInOneGroupWarning != Default.ShowAllRecordersInOneGroupWarning)
                {
                    m_HardwareTree.ShowAllRecordersInOneGroupWarning = Settings.Default.ShowAllRecordersInOneGroupWarning;
                }
            }
            else if (e.PropertyName.Equals("HardwareViewMode"))
            {
                // The comparison is done on the int form of the mode, the same form used by the
                // tree-to-settings handler.
                if (Default.HardwareViewMode != (int)m_HardwareTree.HardwareViewMode)
                {
                    m_HardwareTree.HardwareViewMode = (HardwareViewMode)Default.HardwareViewMode;
                }
            }
        }

        /// <summary>
        /// Exposes the inner tree (a RecorderTreeEx object) that is to be used as the navigator object
        /// </summary>
        public Control TreeControl
        {
            get { return m_HardwareTree; }
        }

        /// <summary>
        /// Returns whatever GlobalManager.Instance.BlockedOnPendingAutoMerge reports at the moment
        /// the tree calls it.
        /// </summary>
        public bool PenidngAutoMerge()
        {                                                               //this is pretty lame, but a lot less invasive than string."contains" for now.
            return (GlobalManager.Instance.BlockedOnPendingAutoMerge());
        }

        /// <summary>
        /// A new delegate for the same target and method equals the one added in the constructor,
        /// so the -= below removes that subscription.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                Default.PropertyChanged -= new PropertyChangedEventHandler(Default_PropertyChanged);
            }
            base.Dispose(disposing);
        }

        #region Code generated by Microsoft Visual Studio.NET Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HardwareTreeControl));
            this.m_HardwareTree = new Perception.NavigatorTrees.HardwareTree();
            this.SuspendLayout();
            // 
            // m_HardwareTree
            // 
            this.m_HardwareTree.ActiveNode = null;
            this.m_HardwareTree.AllowDrop = true;
            this.m_HardwareTree.AutoCloseConnectionDialog = false;
            this.m_HardwareTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_HardwareTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.m_HardwareTree.HardwareViewMode = Perception.NavigatorTrees.HardwareViewMode.Full;
            this.m_HardwareTree.HideSelection = false;
            this.m_HardwareTree.Location = new System.Drawing.Point(0, 0);
            this.m_HardwareTree.Name = "m_HardwareTree";
            this.m_HardwareTree.PathSeparator = ".";
            this.m_HardwareTree.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("m_HardwareTree.SelectedNodes")));
            this.m_HardwareTree.ShowNodeToolTips = true;
            this.m_HardwareTree.Size = new System.Drawing.Size(150, 150);
            this.m_HardwareTree.TabIndex = 0;
            // 
            // HardwareTreeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_HardwareTree);
            this.Name = "HardwareTreeControl";
            this.ResumeLayout(false);

        }

        private Perception.NavigatorTrees.HardwareTree m_HardwareTree;

        #endregion
    }
}
