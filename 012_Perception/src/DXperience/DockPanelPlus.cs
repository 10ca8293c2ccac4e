/*
 * A DevExpress DockPanel that carries an Id, a PaneType and the size limits read by
 * DockManagerPlus, and shows its close button according to global restrictions. Every constructor
 * calls Hook, which subscribes to restriction and definer-mode change events from singletons and
 * applies the restrictions once; Dispose with disposing true removes these handlers. The
 * Visibility setter passes each requested value through PerceptionObjectManager.Adjust. HidePanel
 * and RestorePanel save and reapply the visibility through m_eVisibility. Leave and MouseLeave on
 * the panel and on its hosted Control slide an auto-hidden panel closed when the cursor is outside
 * it.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace Perception.DXperience
{
    [ExcludeFromCodeCoverage]
    internal class DockPanelPlus : DockPanel, IDockingPane, IComparable
    {
        private PaneType m_PaneType;
        /// <summary>
        /// Visibility stored by HidePanel and AttachTo and reapplied by RestorePanel.
        /// </summary>
        private DockVisibility m_eVisibility;
        private Control m_Control = null;
        /// <summary>
        /// Stays -1 until a value is assigned; DockManagerPlus.FindPane matches panels on this
        /// value.
        /// </summary>
        private int m_iId = -1;
        /// <summary>
        /// Size.Empty for any of the four limits means both of its axes are unlimited, because
        /// DockManagerPlus only checks components greater than zero.
        /// </summary>
        private System.Drawing.Size m_szMinimumDockSize = System.Drawing.Size.Empty;
        private System.Drawing.Size m_szMaximumDockSize = System.Drawing.Size.Empty;
        private System.Drawing.Size m_szMinimumFloatSize = System.Drawing.Size.Empty;
        private System.Drawing.Size m_szMaximumFloatSize = System.Drawing.Size.Empty;

        public DockPanelPlus(PaneType paneType)
        {
            PaneType = paneType;
            Hook();
        }

        public DockPanelPlus(PaneType paneType, int id)
        {
            PaneType = paneType;
            Id = id;
            Hook();
        }

        public DockPanelPlus(PaneType paneType, bool createControlContainer, DockingStyle dock, DockManager dockManager)
            : base(createControlContainer, dock, dockManager)
        {
            PaneType = paneType;
            Hook();
        }

        public DockPanelPlus(PaneType paneType, int id, bool createControlContainer, DockingStyle dock, DockManager dockManager)
            : base(createControlContainer, dock, dockManager)
        {
            PaneType = paneType;
            Id = id;
            Hook();
        }

        public DockPanelPlus()
        {
            Hook();
        }

        public DockPanelPlus(int id)
        {
            Id = id;
            Hook();
        }

        /// <summary>
        /// The form that DockManagerPlus.CreateDockPanel calls. PaneType keeps its default and Id
        /// stays -1 until CreatePane assigns them.
        /// </summary>
        public DockPanelPlus(bool createControlContainer, DockingStyle dock, DockManager dockManager)
            : base(createControlContainer, dock, dockManager)
        {
            Hook();
        }

        public DockPanelPlus(int id, bool createControlContainer, DockingStyle dock, DockManager dockManager)
            : base(createControlContainer, dock, dockManager)
        {
            Id = id;
            Hook();
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only when disposing is true; the singleton subscriptions hold a
            // reference to this panel until then.
            if (disposing) Unhook();

            base.Dispose(disposing);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // Re-evaluated whenever the parent changes, so the maximize button shows only while
            // the panel is not floating.
            Options.ShowMaximizeButton = (Dock != DockingStyle.Float);
        }

        private void Hook()
        {
            PerceptionObjectManager.Instance.RestrictionsChanged += new EventHandler(Instance_RestrictionsChanged);
            GlobalManager.Instance.DefinerModeChanged += new EventHandler(Instance_DefinerModeChanged);
            SetRestrictions();
            Options.ShowMaximizeButton = (Dock != DockingStyle.Float);
            MouseLeave += new EventHandler(LeaveHandler);
            Leave += new EventHandler(LeaveHandler);
        }

        private void Unhook()
        {
            PerceptionObjectManager.Instance.RestrictionsChanged -= new EventHandler(Instance_RestrictionsChanged);
            GlobalManager.Instance.DefinerModeChanged -= new EventHandler(Instance_DefinerModeChanged);
            MouseLeave -= new EventHandler(LeaveHandler);
            Leave -= new EventHandler(LeaveHandler);
        }

        private void Instance_DefinerModeChanged(object sender, EventArgs e)
        {
            SetRestrictions();
        }

        private void Instance_RestrictionsChanged(object sender, EventArgs e)
        {
            SetRestrictions();
        }

        private void SetRestrictions()
        {
            // When called off the control's thread, the update is queued to that thread with
            // BeginInvoke and happens asynchronously.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(SetRestrictions));
                return;
            }

            bool closeAllowed = CloseAllowed();

            // The close button shows when definer mode is on or when no restriction blocks
            // closing.
            Options.ShowCloseButton =
                GlobalManager.Instance.DefinerMode ||
                closeAllowed;
       }

        /// <summary>
        /// Closing is allowed unless restrictions exist and either this pane's Id or the ID of the
        /// menu item built from IDS_MENU_WINDOW has a nonzero restriction.
        /// </summary>
        private bool CloseAllowed()
        {
            if ( PerceptionObjectManager.Instance.RestrictionsObjectManager.ContainsRestrictions )
            {
                if (PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(Id) != 0 ) return false;

                MenuItemData md = new MenuItemData(Perception.Properties.Resources.IDS_MENU_WINDOW);

                if (PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(md.ID) != 0) return false;
            }

            return true;

        }

        public event EventHandler IdChanged;

        private void FireIdChangedEvent()
        {
            OnIdChanged(EventArgs.Empty);
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected virtual void OnIdChanged(EventArgs e)
        {
            if (IdChanged != null)
            {
                IdChanged(this, e);
            }
        }

        /// <summary>
        /// Docks after the neighbour. A top-level neighbour passes Index + 1; a neighbour inside a
        /// container passes offset 1, which places this panel right after it.
        /// </summary>
        internal void AttachTo(DockPanelPlus neighbour)
        {
            if (neighbour == null) return;

            AttachTo(neighbour, (neighbour.ParentPanel == null) ? neighbour.Index + 1 : 1);
        }

        internal void AttachTo(DockPanelPlus neighbour, int relativeIndex)
        {
            if (neighbour == null) return;

            // Trace: a neighbour at Index 2 inside a container with relativeIndex 1 gives index 3
            // within ParentPanel. With no ParentPanel, relativeIndex is used as is and the panel
            // docks into the neighbour itself.
            int index = (neighbour.ParentPanel == null) ? relativeIndex : neighbour.Index + relativeIndex;
            DockVisibility visibility = neighbour.BaseVisibility; // workaround
            // During DockTo the neighbour is set to AutoHide through the base property, which
            // bypasses Adjust, and its previous visibility is then restored. This panel's
            // resulting visibility is saved for RestorePanel.
            neighbour.BaseVisibility = DockVisibility.AutoHide; // workaround
            DockTo(neighbour.ParentPanel ?? neighbour, index);
            neighbour.BaseVisibility = visibility; // workaround
            m_eVisibility = Visibility; // workaround
        }

        /// <summary>
        /// The setter raises IdChanged only when the value actually changes, so assigning the same
        /// Id raises nothing.
        /// </summary>
        public int Id
        {
            get
            {
                return m_iId;
            }
            set
            {
                if (m_iId != value)
                {
                    m_iId = value;
                    FireIdChangedEvent();
                }
            }
        }

        public System.Drawing.Size MinimumDockSize
        {
            get
            {
                return m_szMinimumDockSize;
            }
            set
            {
                m_szMinimumDockSize = value;
            }
        }

        public System.Drawing.Size MaximumDockSize
        {
            get
            {
                return m_szMaximumDockSize;
            }
            set
            {
                m_szMaximumDockSize = value;
            }
        }

        public System.Drawing.Size MinimumFloatSize
        {
            get
            {
                return m_szMinimumFloatSize;
            }
            set
            {
                m_szMinimumFloatSize = value;
            }
        }

        public System.Drawing.Size MaximumFloatSize
        {
            get
            {
                return m_szMaximumFloatSize;
            }
            set
            {
                m_szMaximumFloatSize = value;
            }
        }

        /// <summary>
        /// Appends to the base string this panel's Text and the Text of its parent and root panels,
        /// each quoted, or null when absent.
        /// </summary>
        public override string ToString()
        {
            string sParent = ParentPanel == null ? "null" : String.Format("\"{0}\"", ParentPanel.Text);
            string sRoot = RootPanel == null ? "null" : String.Format("\"{0}\"", RootPanel.Text);
            return String.Format("{0} Text=\"{1}\", Parent={2}, Root={3}", base.ToString(), Text, sParent, sRoot);
        }

        #region IDockingPane Members

        public PaneType PaneType
        {
            [DebuggerStepThrough]
            get { return m_PaneType; }
            set
            {
                // Changing the pane type reapplies close-button restrictions immediately.
                m_PaneType = value;
                SetRestrictions();
            }
        }

        public Control Control
        {
            [DebuggerStepThrough]
            get { return m_Control; }
            [DebuggerStepThrough]
            set 
            {
                // Moves the leave handlers from the old control to the new one, so only the
                // current control triggers the auto-hide collapse; assigning null just detaches
                // them.
                if (m_Control != null)
                {
                    m_Control.MouseLeave -= new EventHandler(LeaveHandler);
                    m_Control.Leave -= new EventHandler(LeaveHandler);
                }
                m_Control = value;
                if (m_Control != null)
                {
                    m_Control.MouseLeave += new EventHandler(LeaveHandler);
                    m_Control.Leave += new EventHandler(LeaveHandler);
                }
            }
        }

        /// <summary>
        /// Control.MousePosition here is the static screen position, not the Control property. It
        /// is mapped to client coordinates, and an auto-hidden panel slides closed when the point
        /// lies outside the client rectangle.
        /// </summary>
        private void LeaveHandler(object sender, EventArgs e)
        {
            if (Visibility == DockVisibility.AutoHide)
            {
                if (!ClientRectangle.Contains(PointToClient(Control.MousePosition)))
                {
                    HideSliding();
                }
            }
        }

        public UserControls.ITree Tree
        {
            [DebuggerStepThrough]
            get { return Control as UserControls.ITree; }
        }

        /// <summary>
        /// Closed and Hidden both report whether Visibility is Hidden.
        /// </summary>
        public bool Closed
        {
            [DebuggerStepThrough]
            get { return Visibility == DockVisibility.Hidden; }
        }

        public bool Hidden
        {
            [DebuggerStepThrough]
            get { return Visibility == DockVisibility.Hidden; }
        }

        #region Visible

        /// <summary>
        /// Calls Restore, then reapplies the visibility saved by HidePanel through the base
        /// property, so Adjust is not applied. It then resumes layout on the manager's form when
        /// both exist.
        /// </summary>
        internal void RestorePanel() // so it can be called by XtraPerception
        {
            Restore();
            base.Visibility = m_eVisibility;
            DockManager dockManager = DockManager;

            if (dockManager != null)
            {
                ContainerControl parentForm = dockManager.Form;

                if (parentForm != null)
                {
                    parentForm.ResumeLayout();
                }
            }
        }

        internal void HidePanel() // so it can be called by XtraPerception
        {
            // Saved before Close, so RestorePanel can return the panel to it, for example to
            // AutoHide.
            m_eVisibility = Visibility;
            Close();
        }

        /// <summary>
        /// Reads and writes the base visibility directly, bypassing the Adjust applied by the
        /// public Visibility setter.
        /// </summary>
        private DockVisibility BaseVisibility
        {
            set
            {
                base.Visibility = value;
            }
            get
            {
                return base.Visibility;
            }
        }

        public new DockVisibility Visibility
        {
            set
            {
                // Converts the value to PaneVisibility, has PerceptionObjectManager adjust it for
                // this PaneType, and converts it back, so the applied value may differ from the
                // requested one.
                base.Visibility = ConvertVisibility(PerceptionObjectManager.Instance.Adjust(this.PaneType, ConvertVisibility(value)));
            }

            get 
            {
                return base.Visibility;
            }
        }

        private PaneVisibility ConvertVisibility(DockVisibility paneVisibility)
        {
            switch (paneVisibility)
            {
                // An unrecognised value maps to Visible in both directions.
                default:
                case DockVisibility.Visible:
                    return PaneVisibility.Visible;
 
               case DockVisibility.Hidden:
                    return PaneVisibility.Hidden;

                case DockVisibility.AutoHide:
                    return PaneVisibility.AutoHide;
            }
        }

        private DockVisibility ConvertVisibility(PaneVisibility paneVisibility)
        {
            switch (paneVisibility)
            {
                default:
                case PaneVisibility.Visible:
                    return DockVisibility.Visible;

                case PaneVisibility.Hidden:
                    return DockVisibility.Hidden;

                case PaneVisibility.AutoHide:
                    return DockVisibility.AutoHide;
            }
        }

        #endregion

        /// <summary>
        /// Orders panels by Text using culture-sensitive string.Compare. An argument that is not a
        /// DockPanelPlus, including null, compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            DockPanelPlus obj2 = obj as DockPanelPlus;
            if (obj2 == null) return 0;
            return string.Compare(this.Text, obj2.Text);
        }

        #endregion

        /// <summary>
        /// Explicit interface members that call the base Hide and Show directly.
        /// </summary>
        void IDockingPane.Hide()
        {
            base.Hide();
        }

        void IDockingPane.Show()
        {
            base.Show();
        }
    }
}
