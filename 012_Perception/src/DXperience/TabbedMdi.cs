namespace Perception.DXperience
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraTab;
    using DevExpress.XtraTab.Buttons;
    using DevExpress.XtraTab.ViewInfo;
    using DevExpress.XtraTabbedMdi;
    using System.Collections.ObjectModel;
    using Perception.Common;
    using Perception.Common.Helpers;
    using Perception.Properties;
    using Perception.Win32;
    using Perception.Sheets;
    using Perception.NavigatorTrees;
    using Perception.WavCalc;
    using Perception.Interfaces;

    /// <summary>
    /// Managed class to interface with the XtraTabbedMdiManager
    /// </summary>
    internal class TabbedMdi : IDisposable, IDXperienceComponent<XtraTabbedMdiManager>
    {
        private DXperience m_DXperience;
        private bool m_bIsDisposed;
        private XtraTabbedMdiManager m_TabManager;
        /// <summary>
        /// Page under the cursor at the last right-button press. Any other button clears it, and
        /// every sheet menu clears it when done, so a menu only targets the page pressed and
        /// released on.
        /// </summary>
        private XtraMdiTabPage m_pageMouseDown;
        private XtraMdiTabPage m_pgPrevious;

        /// <summary>
        /// Created in Init. Dispose unhooks their Click handlers.
        /// </summary>
        private CustomHeaderButton _buttonPlus;
        private CustomHeaderButton _buttonDropDown;

        public XtraTabbedMdiManager TabManager
        {
            get { return m_TabManager; }
        }

        #region Constructor/Destructor/Dispose

        /// <summary>
        /// TabbedMdi constructor
        /// </summary>
        public TabbedMdi(DXperience DXperience)
        {
            m_DXperience = DXperience;
        }

        /// <summary>
        /// TabbedMdi destructor
        /// </summary>
        ~TabbedMdi()
        {
            // Only need to delete unmanaged resources here for quick release
            // Objects implicitly take care of themselves
            Dispose(false);
        }

        /// <summary>
        /// Cleanup resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleanup resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here. The finalizer path (disposing false) touches no managed
            // objects and only sets the flag.
            if (m_bIsDisposed) return;

            if (disposing)
            {
                if (m_TabManager != null)
                {
                    // remove events from manager
                    m_TabManager.MouseDown           -= new MouseEventHandler(m_TabManager_MouseDown);
                    m_TabManager.MouseUp             -= new MouseEventHandler(m_TabManager_MouseUp);
                    m_TabManager.SelectedPageChanged -= new EventHandler(m_TabManager_SelectedPageChanged);
                    

                    // Iterate over the pages collection
                    foreach (XtraMdiTabPage pg in m_TabManager.Pages)
                    {
                        if (pg != null)
                        {
                            if (pg.Image != null)
                            {
                                pg.Image.Dispose();
                                pg.Image = null;
                            }
                        }
                    }
                }

                if (_buttonPlus != null)
                {
                    _buttonPlus.Click -= OnAddNewSheet;
                }
                _buttonPlus = null;

                if (_buttonDropDown != null)
                {
                    _buttonDropDown.Click -= OnDropDownTabs;
                }
                _buttonDropDown = null;
                
                m_pageMouseDown = null;

                m_DXperience = null;
                m_TabManager = null;
            }

            m_bIsDisposed = true;
        }

        #endregion

        #region IDXPerienceComponent implementation
        /// <summary>
        /// Set the DevExpress component
        /// </summary>
        public void SetDXperience(XtraTabbedMdiManager DXperienceComponent)
        {
            // Only SelectedPageChanged is hooked here. The mouse handlers and header buttons wait
            // for Init, and Dispose unhooks all three.
            m_TabManager = DXperienceComponent;
            m_TabManager.SelectedPageChanged += new EventHandler(m_TabManager_SelectedPageChanged);
        }

        /// <summary>
        /// Init the TabbedMdiManager
        /// </summary>
        public void Init(bool deserializing)
        {
            // SetDXperience must run before Init; without a manager Init throws.
            if (m_TabManager == null)
                throw new NullReferenceException(Properties.Resources.IDS_MSG_TABBEDMDIMANAGER_FAILED);

            m_TabManager.MouseDown += new MouseEventHandler(m_TabManager_MouseDown);
            m_TabManager.MouseUp += new MouseEventHandler(m_TabManager_MouseUp);
            m_TabManager.AppearancePage.HeaderActive.ForeColor = System.Drawing.Color.White;
            m_TabManager.Appearance.BackColor = ColorHelper.PastelBlue;
            XtraTabbedMdiManager tabbedMdiManager = m_TabManager;
            // The plus button opens the sheet menu, and the drop-down lists the open child
            // windows.
            m_TabManager.HeaderButtonsShowMode = TabButtonShowMode.WhenNeeded;
            _buttonPlus = new CustomHeaderButton(ButtonPredefines.Plus);
            _buttonPlus.Click += OnAddNewSheet;
            _buttonPlus.Enabled = true;
            tabbedMdiManager.CustomHeaderButtons.Add(_buttonPlus);
            _buttonDropDown = new CustomHeaderButton(ButtonPredefines.DropDown);
            _buttonDropDown.Click += OnDropDownTabs;
            _buttonDropDown.Enabled = true;
            tabbedMdiManager.CustomHeaderButtons.Add(_buttonDropDown);
        }
        #endregion

        private void OnDropDownTabs(object sender, EventArgs e)
        {
            PopupMenuPlus popupMenuPlus = new PopupMenuPlus(this.m_DXperience.BarManager);
            BarItem barItem = new BarMdiChildrenListItem();
            popupMenuPlus.AddItem(barItem);
            Point location = Cursor.Position;
            Point point = Misc.FindMDIClient(this.m_TabManager.MdiParent).PointToClient(location);
            // PointToClient gives the cursor's offset from the MDI client's top. Subtracting it
            // puts the popup at the client's top edge in screen coordinates. For example, cursor Y
            // 200 and client top 120 give point.Y 80 and a popup at Y 120.
            location = new Point(location.X, location.Y - point.Y);
            popupMenuPlus.ShowPopup(location);
        }

        private void OnAddNewSheet(object sender, EventArgs e)
        {
            // Passing true runs a single menu entry directly instead of showing the menu.
            this.OnAddSheetMenu(true);
        }

        #region Set Workbook information for navigator data source

        public void SetupWorkbook()
        {
        }

        #endregion

        #region Events

        #region Managed events

        /// <summary>
        /// Track the selected page and give it an icon image if it has none
        /// </summary>
        private void m_TabManager_SelectedPageChanged(Object sender, EventArgs e)
        {
            XtraMdiTabPage pg = m_TabManager.SelectedPage;

            // Null when no page is selected, for example after the last page closes.
            if (pg == null)
                return;
            
            if (m_pgPrevious != null)
            {
                string strPrev = m_pgPrevious.Text;
            }
            string strCurr = pg.Text;
            m_pgPrevious = pg;

            // The image is set once, and only when the child form has an icon. An existing image
            // is never replaced.
            if ((pg.Image != null) || (pg.MdiChild == null) || (pg.MdiChild.Icon == null))
                return;
            
            // Resized to 16x16 for the tab header. Dispose releases it.
            pg.Image = ImageHelper.GetResizedImageFromIcon(pg.MdiChild.Icon, 16, 16);
        }
        #endregion

        #region Unmanaged events

        /// <summary>
        /// Record the page location on mouse down
        /// </summary>
        void m_TabManager_MouseDown(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Any non-right click clears the remembered page, so a later plus-button menu opens
            // with no target sheet.
            if (e.Button != MouseButtons.Right)
            {
                m_pageMouseDown = null;
                return;
            }

            // The hit test may land on no page, for example on the header background; then no page
            // is remembered.
            BaseTabHitInfo pi = m_TabManager.CalcHitInfo(e.Location);
            m_pageMouseDown = pi.Page as XtraMdiTabPage;
        }

        /// <summary>
        /// Show tabbed window context menu
        /// </summary>
        internal void OnAddSheetMenu(bool invokeSingleItem)
        {
            try
            {
                // May not have a page selected if no pages match the include criteria or the new page button was clicked
                ISheet sheet = GetContainedSheet(m_pageMouseDown);

                MenuBars menuBars = null;

                if (m_DXperience != null)
                {
                    menuBars = m_DXperience.MenuBars;
                }

                // If we have a menu bar manager to do dynamic sheets, let it do it
                // Otherwise, just find and run ourself
                if (menuBars != null)
                {
                    PopupMenuPlus popupMenu = new PopupMenuPlus(m_DXperience.BarManager);

                    menuBars.PopulateDynamicToolBarOrMenu(0, popupMenu.ItemLinks, m_DXperience.CreateCompleteSheetMenu(sheet));

                    // Only the header-button paths pass true. A right-click always shows the menu,
                    // even with a single entry.
                    if (invokeSingleItem)
                    {
                        var links = popupMenu.ItemLinks;
                        if (links.Count == 1)
                        {
                            // The single entry runs without a popup, and finally still clears the
                            // remembered page.
                            links[0].Item.PerformClick();
                            return;
                        }
                    }

                    popupMenu.ShowPopup(Cursor.Position);
                }
                else
                {
                    ContextMenuStrip menu = new ContextMenuStrip();

                    menu.Items.AddRange(m_DXperience.CreateCompleteSheetMenu(sheet));

                    menu.Show(Cursor.Position);
                }
            }
            catch (Exception E)
            {
                // Errors are reported here and not rethrown, so a failing menu never escapes the
                // mouse handlers.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(E);
            }
            finally
            {
                // done with the tab
                m_pageMouseDown = null;
            }
        }

        /// <summary>
        /// Show the context menu on mouse down if user right clicked
        /// </summary>
        void m_TabManager_MouseUp(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                // With no pages open, a non-right click between 32 and 16 pixels from the
                // manager's right edge opens the sheet menu as the plus button does. At width 800
                // that is X 769 to 783, both ends excluded.
                if (m_TabManager.Pages.Count == 0)
                {
                    int left = m_TabManager.Bounds.Width;

                    if (e.X > (left - 32) && e.X < (left - 16))
                    {
                        this.OnAddSheetMenu(true);
                    }
                }
                return;
            }

            // If the right button is released over a different page than it was pressed on, the
            // target is dropped and the menu opens without a sheet.
            BaseTabHitInfo pi = m_TabManager.CalcHitInfo(e.Location);

            if (m_pageMouseDown != pi.Page)
                m_pageMouseDown = null;

            OnAddSheetMenu(false);
        }
        #endregion

        #endregion 

        /// <summary>
        /// If the sheet does not define its index, return -1
        /// </summary>
        private int GetSheetIndex(ISheet sheet)
        {
            if (sheet == null)
            {
                return -1;
            }

            ISheetInformationProvider provider = SheetManager.Instance.GetSheetInfoProvider(sheet.GetType());
            if (provider == null)
            {
                return -1;
            }

            return provider.PreferredSheetIndex;
        }

        /// <summary>
        /// Gets the sheets index.  Assumes the ISheet parameter is not null
        /// </summary>
        private int GetSheetIndex(ISheet sheet, ISheet[] sheets)
        {
            // Matches by reference. Returns -1 when the sheet is not in the array, and
            // CompareIndexes sorts that last.
            return Array.FindIndex<ISheet>(sheets, (tmpSheet) => { return (sheet == tmpSheet); });
        }

        /// <summary>
        /// Handles comparing the sheet indexes.  A sheet without an index (-1) sorts last.
        /// </summary>
        private int CompareIndexes(int indexX, int indexY)
        {
            // -1 sorts after every real index, and real indexes sort ascending. For example, (2,
            // -1) gives -1, (-1, 0) gives 1, and (3, 3) gives 0.
            if (indexX == indexY) { return 0; }
            if (indexX == -1) { return 1; }
            if (indexY == -1) { return -1; }
            if (indexX >= indexY) { return 1; }
            return -1;
        }

        /// <summary>
        /// Gets the sheet from the tab page
        /// </summary>
        private ISheet GetContainedSheet(XtraMdiTabPage tabPage)
        {
            if (tabPage == null)
                return null;
            
            return Misc.GetContainedSheet(tabPage.MdiChild);
        }

        /// <summary>
        /// Sorts the collection of sheets based on a default order.  Note: May change
        /// the sort based on a user selected sort order.
        /// </summary>
        public bool DefaultSortTabs(IEnumerable<ISheet> collection, out ReadOnlyCollection<ISheet> orderedList)
        {        
            // Stays null whenever false is returned.
            orderedList = null;

            if (collection == null)
            {
                return false;
            }

            List<ISheet> sheets = new List<ISheet>(collection);

            // Sheets with a preferred index come first, ascending. Sheets without one follow,
            // ordered by UserName. List.Sort is not stable, so sheets with equal indexes may swap.
            sheets.Sort((x, y) =>
            {
                int indexX = GetSheetIndex(x);
                int indexY = GetSheetIndex(y);

                if (indexX == -1 && indexY == -1)
                    return x.UserName.CompareTo(y.UserName);

                return CompareIndexes(indexX, indexY);
            });

            orderedList = new ReadOnlyCollection<ISheet>(sheets);

            return true;
        }

        /// <summary>
        /// Sets the tab order to the default sort
        /// </summary>
        public void SetTabOrder()
        {   
            //get the list of the pages
            XtraMdiTabPage[] tabPages = new XtraMdiTabPage[this.m_TabManager.Pages.Count];
            // Copy into an array so the sort runs apart from the live collection that is
            // rearranged below.
            for (int i = 0; i < tabPages.Length; i++)
                tabPages[i] = this.m_TabManager.Pages[i];

            //sort the list
            Array.Sort<XtraMdiTabPage>(tabPages, delegate(XtraMdiTabPage x, XtraMdiTabPage y)
            {
                ISheet sheetX = GetContainedSheet(x);
                ISheet sheetY = GetContainedSheet(y);

                int indexX = GetSheetIndex(sheetX);
                int indexY = GetSheetIndex(sheetY);

                // Pages with no sheet or no preferred index sort last. Array.Sort is not stable,
                // so their relative order may change.
                return CompareIndexes(indexX, indexY);
            });

            //move them m_TabManager to the correct place
            for (int i = 0; i < tabPages.Length; i++)
            {
                if (tabPages[i] != null)
                {
                    // Remove, then insert at i. After step i, positions 0 to i hold sorted pages,
                    // so the next page to place always sits at or after i.
                    this.m_TabManager.Pages.Remove(tabPages[i]);
                    this.m_TabManager.Pages.Insert(i, tabPages[i]);
                }
            }
        }

        /// <summary>
        /// Sets the tab order given the correct order
        /// </summary>
        public void SetTabOrder(ISheet[] correctOrder)
        {
            if (correctOrder == null)
            {
                return;
            }

            XtraMdiTabPage[] tabPages = new XtraMdiTabPage[this.m_TabManager.Pages.Count];

            for (int i = 0; i < tabPages.Length; i++)
                tabPages[i] = this.m_TabManager.Pages[i];

            //sort the list
            Array.Sort<XtraMdiTabPage>(tabPages, delegate(XtraMdiTabPage x, XtraMdiTabPage y)
            {
                ISheet sheetX = GetContainedSheet(x);
                ISheet sheetY = GetContainedSheet(y);

                // Pages whose sheet is missing from correctOrder get -1 and go last.
                int indexX = sheetX != null ? GetSheetIndex(sheetX, correctOrder) : -1;
                int indexY = sheetY != null ? GetSheetIndex(sheetY, correctOrder) : -1;

                return CompareIndexes(indexX, indexY);
            }); 

            //move them m_TabManager to the correct place
            for (int i = 0; i < tabPages.Length; i++)
            {
                if (tabPages[i] != null)
                {
                    this.m_TabManager.Pages.Remove(tabPages[i]);
                    this.m_TabManager.Pages.Insert(i, tabPages[i]);
                }
            }
        }

        /// <summary>
        /// Find a tab from associated sheet 
        /// </summary>
        public XtraMdiTabPage FindTab(ISheet sheet)
        {
            UserControl window = sheet as UserControl;
            
            // must have a parent form and it must have a handle (window created) to access it
            if((window == null) || (window.ParentForm == null) || (!window.ParentForm.IsHandleCreated))
                return null;

            // Pages are looked up by the form that hosts the sheet.
            return m_TabManager.Pages[window.ParentForm];
        }

        /// <summary>
        /// Determine if a sheet's tab is visible
        /// </summary>
        public bool IsTabVisible(ISheet sheet)
        {
            XtraMdiTabPage tab = FindTab(sheet);

            if (tab == null)
                return false;

            return tab.PageVisible;
        }

        /// <summary>
        /// Toggle the visibility of the tab for a given sheet
        /// </summary>
        public void ToggleTabVisibility(ISheet sheet, bool visible)
        {
            // Visibility changes go through SheetManager rather than the tab's PageVisible.
            if (visible)
                SheetManager.Instance.Show(sheet);
            else
                SheetManager.Instance.Hide(sheet);
        }
    }
}
