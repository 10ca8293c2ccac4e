/*
 * A DevExpress DockManager that creates DockPanelPlus panels and keeps them within their size
 * limits while they are resized. Both constructors subscribe OnSizing to the Sizing event, and
 * Dispose unsubscribes it once, guarded by a flag that IsDisposed also exposes. OnSizing checks
 * float limits or dock limits depending on the panel's docking style. CreatePane depends on the
 * CreateDockPanel override, so the panels that AddPanel creates are DockPanelPlus instances.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using DevExpress.XtraBars.Docking;

namespace Perception.DXperience
{
    [ExcludeFromCodeCoverage]
    internal class DockManagerPlus : DockManager
    {
        /// <summary>
        /// Set after the first Dispose, so later calls, including the one from the finalizer, skip
        /// Unhook and base.Dispose.
        /// </summary>
        private bool m_bIsDisposed = false;

        public DockManagerPlus()
        {
            Hook();
        }

        public DockManagerPlus(ContainerControl form)
            : base(form)
        {
            Hook();
        }

        ~DockManagerPlus()
        {
            // Runs Dispose with disposing false, which still removes the Sizing handler unless
            // Dispose has already run.
            Dispose(false);
        }

        [ExcludeFromCodeCoverage]
        protected override void Dispose(bool disposing)
        {
            if (m_bIsDisposed) return;

            Unhook();
            base.Dispose(disposing);
            m_bIsDisposed = true;
        }

        private void Hook()
        {
            Sizing += new SizingEventHandler(OnSizing);
        }

        private void Unhook()
        {
            Sizing -= new SizingEventHandler(OnSizing);
        }

        /// <summary>
        /// Only DockPanelPlus panels are checked; other panels resize freely. A limit component of
        /// zero or less means that axis has no limit.
        /// </summary>
        private void OnSizing(object sender, SizingEventArgs e)
        {
            DockPanelPlus panel = e.Panel as DockPanelPlus;

            if (panel == null) return;

            int width = e.NewSize.Width;
            int height = e.NewSize.Height;

            switch (panel.Dock)
            {
                case DockingStyle.Float:
                    // A resize is cancelled only when it moves further past the limit than the
                    // current size is. For example, with MaximumFloatSize.Width 300 and a current
                    // width of 350, growing to 400 is cancelled but shrinking to 320 is allowed,
                    // so a panel already outside its limits can still move back toward them.
                    if (width > panel.MaximumFloatSize.Width && panel.MaximumFloatSize.Width > 0 && width > panel.Width)
                    {
                        e.Cancel = true;
                        break;
                    }
                    if (width < panel.MinimumFloatSize.Width && panel.MinimumFloatSize.Width > 0 && width < panel.Width)
                    {
                        e.Cancel = true;
                        break;
                    }
                    if (height > panel.MaximumFloatSize.Height && panel.MaximumFloatSize.Height > 0 && height > panel.Height)
                    {
                        e.Cancel = true;
                        break;
                    }
                    if (height < panel.MinimumFloatSize.Height && panel.MinimumFloatSize.Height > 0 && height < panel.Height)
                    {
                        e.Cancel = true;
                        break;
                    }
                    break;
                // Top and Bottom docking limit only height, and Left and Right limit only width;
                // other styles are not checked.
                case DockingStyle.Top:
                case DockingStyle.Bottom:
                    if (height > panel.MaximumDockSize.Height && panel.MaximumDockSize.Height > 0 && height > panel.Height)
                    {
                        e.Cancel = true;
                        break;
                    }
                    if (height < panel.MinimumDockSize.Height && panel.MinimumDockSize.Height > 0 && height < panel.Height)
                    {
                        e.Cancel = true;
                        break;
                    }
                    break;
                case DockingStyle.Left:
                case DockingStyle.Right:
                    if (width > panel.MaximumDockSize.Width && panel.MaximumDockSize.Width > 0 && width > panel.Width)
                    {
                        e.Cancel = true;
                        break;
                    }
                    if (width < panel.MinimumDockSize.Width && panel.MinimumDockSize.Width > 0 && width < panel.Width)
                    {
                        e.Cancel = true;
                        break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Scans Panels in order and returns the first DockPanelPlus whose Id matches, or null if
        /// none does. Panels of other types are skipped.
        /// </summary>
        public DockPanelPlus FindPane(int id)
        {
            foreach (DockPanel panel in Panels)
            {
                DockPanelPlus plus = panel as DockPanelPlus;
                if (plus != null && plus.Id == id) return plus;
            }

            return null;
        }

        public DockPanelPlus CreatePane(PaneType paneType, int id, int width, int height, DockingStyle dockStyle)
        {
            // AddPanel creates the panel through CreateDockPanel below, so the cast yields a
            // DockPanelPlus. Setting PaneType reapplies close-button restrictions, and setting Id
            // raises IdChanged if the value changes.
            DockPanelPlus plus = AddPanel(dockStyle) as DockPanelPlus;
            
            plus.PaneType = paneType;
            plus.Id = id;
            plus.Size = new System.Drawing.Size(width, height);

            return plus;
        }

        /// <summary>
        /// Panels created through this override are DockPanelPlus instances, which FindPane,
        /// CreatePane and OnSizing rely on.
        /// </summary>
        protected override DockPanel CreateDockPanel(DockingStyle dock, bool createControlContainer)
        {
            return new DockPanelPlus(createControlContainer, dock, this);
        }

        public bool IsDisposed
        {
            [DebuggerStepThrough]
            get { return m_bIsDisposed; }
        }
    }
}
