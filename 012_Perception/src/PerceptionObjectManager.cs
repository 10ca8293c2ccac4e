/*
 * Answers the main window's questions about which tool bars, menus, menu items and panes to offer,
 * through one lazily created shared instance. Every answer is handed to the external object
 * manager read from GlobalManager at call time. When there is none, everything is allowed and pane
 * visibility stays unchanged. Two sources of change are forwarded as this object's
 * RestrictionsChanged: the owned RestrictionsObjectManager, and GlobalManager's external-manager
 * switch, the latter only once External has been read for the first time.
 */
using System;
using Perception.Restrictions;
using Perception.Sheets;

namespace Perception
{
    /// <summary>
    /// Decides which menus, tool bars and panes the main window offers: it joins the definer's
    /// restrictions (RestrictionsObjectManager) with the object manager that a sheet may install
    /// (IProgram.ExternalObjectManager). RestrictionsChanged tells when either changes.
    /// </summary>
    internal sealed class PerceptionObjectManager : IPerceptionObjectManager2
    {
        private static readonly object s_Lock = new object();
        private static PerceptionObjectManager s_Instance;
        /// <summary>
        /// Set on the first read of External so the GlobalManager handler is attached once; without
        /// it every query would add another handler and each change would fire RestrictionsChanged
        /// repeatedly.
        /// </summary>
        private bool m_bHookedExternal;

        private PerceptionObjectManager()
        {
            RestrictionsObjectManager = new RestrictionsObjectManager();
            // Forwards the owned manager's changes, so listeners subscribe only to this object.
            RestrictionsObjectManager.RestrictionsChanged += (sender, e) => FireRestrictionsChanged();
        }

        public static PerceptionObjectManager Instance
        {
            get
            {
                // The lock makes concurrent first reads build a single instance; the constructor,
                // with its event wiring, runs inside it.
                lock (s_Lock)
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new PerceptionObjectManager();
                    }
                }
                return s_Instance;
            }
        }

        public event EventHandler RestrictionsChanged;

        public RestrictionsObjectManager RestrictionsObjectManager { get; private set; }

        public bool Allowed(ToolBarType toolbartype)
        {
            IPerceptionObjectManager external = External;
            // No external manager means no restriction, so every tool bar type is allowed; the
            // answer comes from External alone.
            return external == null || external.Allowed(toolbartype);
        }

        public bool Allowed(MenuItemType menuitemtype)
        {
            IPerceptionObjectManager external = External;
            return external == null || external.Allowed(menuitemtype);
        }

        public bool Allowed(MenuType menutype)
        {
            IPerceptionObjectManager external = External;
            return external == null || external.Allowed(menutype);
        }

        public PaneVisibility Adjust(PaneType paneType, PaneVisibility currentVisibility)
        {
            // An external manager that implements only the first interface cannot adjust panes, so
            // the requested visibility passes through unchanged.
            IPerceptionObjectManager2 external = External as IPerceptionObjectManager2;
            return external == null ? currentVisibility : external.Adjust(paneType, currentVisibility);
        }

        /// <summary>
        /// The sheet's object manager; the first look hooks its changes.
        /// </summary>
        private IPerceptionObjectManager External
        {
            get
            {
                GlobalManager program = GlobalManager.Instance;
                if (!m_bHookedExternal)
                {
                    m_bHookedExternal = true;
                    program.ExternalObjectManagerChanged += (sender, e) => FireRestrictionsChanged();
                }
                return program.ExternalObjectManager;
            }
        }

        private void FireRestrictionsChanged()
        {
            RestrictionsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
