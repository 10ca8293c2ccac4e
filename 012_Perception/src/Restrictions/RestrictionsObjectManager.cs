/*
 * Holds the current DefinerRestrictor, which maps restriction IDs to RestrictionsType values,
 * together with the restrictions password, and exposes them through IRestrictionsManager. Every
 * change reaches FireRestrictionsChanged: the restrictor's own event, a reload from an XML stream,
 * or ReInit. That method can be suspended, so a burst of changes produces a single notification.
 * Whenever the restrictor object is replaced, the handler is moved off the old instance and onto
 * the new one. CheckNewItems walks the live menus and copies each parent entry's restriction down
 * to its children, so entries built later inherit the restriction set on their menu.
 */
#region Using directives

using System;
using System.IO;
using System.Collections.Generic;

using DevExpress.XtraBars;

using Perception.Serialization;
using Perception.Definers;
using Perception.Sheets;
using Perception.Interfaces;
using Perception.DXperience;

#endregion // Using directives

namespace Perception.Restrictions
{
    /// <summary>
    /// CRestrictions object for definers
    /// </summary>
    [SerializableSkipMostDerived]
    internal class RestrictionsObjectManager : Interfaces.IRestrictionsManager
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public RestrictionsObjectManager()
            : base()
        {
            m_DefinerRestrictor  = new DefinerRestrictor();
            this.RestrictionsPassword = new RestrictionsPassword();

            // From here on, changes made on the restrictor itself raise this manager's
            // RestrictionsChanged event.
            HookRestrictor(m_DefinerRestrictor);    
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// The setter is private, so the password object lives as long as the manager; ReInit
        /// clears it in place instead of replacing it.
        /// </summary>
        internal RestrictionsPassword RestrictionsPassword 
        { 
            get; 
            private set; 
        }
        #endregion // Properties

        #region Events
        internal event EventHandler RestrictionsChanged;
        #endregion // Events

        #region Hook / Unhook definer restrictor implementation

        private void HookRestrictor(DefinerRestrictor definerRestrictor)
        {
            if (definerRestrictor == null)
            {
                return;
            }
            definerRestrictor.RestrictionsChanged +=
                new EventHandler(definerRestrictor_RestrictionsChanged);
        }

        /// <summary>
        /// Removal with a fresh delegate works because delegates compare equal by target and
        /// method, so the handler added in HookRestrictor is the one removed.
        /// </summary>
        private void UnhookRestrictor(DefinerRestrictor definerRestrictor)
        {
            if (definerRestrictor == null)
            {
                return;
            }
            definerRestrictor.RestrictionsChanged -=
                new EventHandler(definerRestrictor_RestrictionsChanged);
        }

        private void definerRestrictor_RestrictionsChanged(object sender, EventArgs e)
        {
            FireRestrictionsChanged();
        }

        #endregion // Hook / Unhook definer restrictor implementation

        #region Fire RestrictionsChanged implementation

        /// <summary>
        /// While events are suspended, each call only counts itself. ResumeEvents then raises one
        /// event if the count is above zero.
        /// </summary>
        internal void FireRestrictionsChanged()
        {
            if (m_EventsSuspended)
            {
                m_EventsSuppressedCount++;
                return;
            }
            if (RestrictionsChanged != null)
            {
                RestrictionsChanged(this, EventArgs.Empty);
            }
        }

        #endregion // Fire RestrictionsChanged implementation

        #region Restrictions stream implementation

        /// <summary>
        /// Replaces the current restrictor with one deserialized from the XML stream and returns
        /// true. It returns false for a null stream, for a failed read, or when the root object is
        /// not a DefinerRestrictor, and in those cases the old restrictor stays.
        /// </summary>
        internal bool SetRestrictionsStream(Stream stream)
        {
            if (stream == null)
            {
                return false;
            }

            try
            {
                XmlFormatter formatter = new XmlFormatter();
                DefinerRestrictor definerRestrictor = formatter.Deserialize(stream) as DefinerRestrictor;
                if (definerRestrictor == null)
                {
                    // A null result, including a root of another type, is routed into the catch
                    // below so that every bad input takes the same failure path.
                    throw new NullReferenceException();
                }

                UnhookRestrictor(m_DefinerRestrictor);
                m_DefinerRestrictor = definerRestrictor;
                HookRestrictor(m_DefinerRestrictor);

                return true;

            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
            finally
            {
                // The event is raised whether the load succeeded or not, but not for a null
                // stream, which returns before the try.
                FireRestrictionsChanged();
            }
        }

        /// <summary>
        /// Serializes the current restrictor to a new MemoryStream positioned at its start; the
        /// caller owns the stream. It returns null when there is no restrictor or when
        /// serialization throws.
        /// </summary>
        internal Stream GetRestrictionsStream()
        {
            if (m_DefinerRestrictor == null)
            {
                return null;
            }

            try
            {
                XmlFormatter formatter = new XmlFormatter();
                formatter.DocumentElementName = DefinerModeTag;
                formatter.ObjectRootName = RestrictionsTag;
                // The root element, object root and version written here are the same ones
                // SaveRestrictionsPassword writes.
                formatter.Version = System.Windows.Forms.Application.ProductVersion;

                MemoryStream stream = new MemoryStream(1024);
                formatter.Serialize(stream, m_DefinerRestrictor);
                stream.Seek(0, System.IO.SeekOrigin.Begin);

                return stream;
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }
        }
        #endregion // Restrictions stream implementation

        #region Save Restrictions Password
        /// <summary>
        /// Reads the restrictor stored in the PASSWORD_DPW region of the current workbench file,
        /// serializes it again with the standard document and root names, and writes it back to the
        /// same region. It returns false on any failure, and both streams are always closed.
        /// </summary>
        internal bool SaveRestrictionsPassword()
        {
            System.IO.Stream oldStream = null;
            System.IO.MemoryStream newStream = new System.IO.MemoryStream(1024);
            try
            {
                XmlFormatter formatter = new XmlFormatter();
                string currentVWB = GlobalManager.Instance.Workbench.CurrentVwb;
                string restrictionsPassword = RestrictionsPassword.GetRestrictionsPassword();
                GlobalManager.Instance.Workbench.LoadData(currentVWB, NssRegion.PASSWORD_DPW, out oldStream);
                DefinerRestrictor definerRestrictor = formatter.Deserialize(oldStream) as DefinerRestrictor;
                // The stored digest is passed back in Encrypted mode, so it is kept unchanged and
                // not hashed again. A side effect is that PasswordRequired becomes false when no
                // password is stored and true otherwise.
                RestrictionsPassword.SetRestrictionsPassword(restrictionsPassword, Restrictions.RestrictionsPassword.EncriptionMode.Encrypted);
                formatter.DocumentElementName = DefinerModeTag;
                formatter.ObjectRootName = RestrictionsTag;
                formatter.Version = System.Windows.Forms.Application.ProductVersion;
                formatter.Serialize(newStream, definerRestrictor);
                newStream.Seek(0, System.IO.SeekOrigin.Begin);
                GlobalManager.Instance.Workbench.SaveData(currentVWB, NssRegion.PASSWORD_DPW, newStream);

                return true;
            }
            catch (System.Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
            finally
            {
                if (oldStream != null)
                {
                    oldStream.Close();
                }

                if (newStream != null)
                {
                    newStream.Close();
                }
            }

        }
        #endregion //Save Restrictions Password

        #region Definers API and implementation

        /// <summary>
        /// Starts over with an empty restrictor and an empty password that is not required, moves
        /// the handler to the new restrictor and always raises one change event.
        /// </summary>
        internal void ReInit()
        {
            UnhookRestrictor(m_DefinerRestrictor);
            m_DefinerRestrictor = new DefinerRestrictor();
            RestrictionsPassword.ReInit();
            HookRestrictor(m_DefinerRestrictor);
            FireRestrictionsChanged();
        }

        internal void SuspendEvents()
        {
            m_EventsSuspended = true;
        }

        /// <summary>
        /// Leaves the suppressed count untouched when events were not suspended. Suspension does
        /// not nest: a single call resumes after any number of SuspendEvents calls.
        /// </summary>
        internal void ResumeEvents()
        {
            if (m_EventsSuspended)
            {
                m_EventsSuspended = false;
                if (m_EventsSuppressedCount > 0)
                {
                    m_EventsSuppressedCount = 0;
                    FireRestrictionsChanged();
                }
            }
        }

        #endregion // Definers API and implementation

        #region Objects manager implementation

        #region Data

        private DefinerRestrictor m_DefinerRestrictor;
        private const string DefinerModeTag = "DefinerMode";
        private const string RestrictionsTag = "restrictions";
        private bool m_EventsSuspended;
        private int m_EventsSuppressedCount;

        #endregion // Data

        #region API

        /// <summary>
        /// False when no restrictor is present.
        /// </summary>
        public bool ContainsRestrictions
        {
            get
            {
                return m_DefinerRestrictor != null && m_DefinerRestrictor.ContainsRestrictions;
            }
        }

        /// <summary>
        /// Returns RESTRICTION_NONE when no restrictor is present, which is also the value that
        /// CheckMenuItems treats as no restriction to pass on.
        /// </summary>
        public RestrictionsType GetRestriction(int restrictionID)
        {
            if (m_DefinerRestrictor != null)
            {
                return m_DefinerRestrictor.GetRestriction(restrictionID);
            }

            return RestrictionsType.RESTRICTION_NONE;
        }

        /// <summary>
        /// Does nothing when no restrictor is present.
        /// </summary>
        public void SetRestriction(int restrictionID, RestrictionsType restrictionsType)
        {
            if (m_DefinerRestrictor != null)
            {
                m_DefinerRestrictor.SetRestriction(restrictionID, restrictionsType);
            }
        }

        #endregion // API

        #region Implementation

        /// <summary>
        /// Restriction IDs are split into two ranges: 0 to 999 for controls and 1000 upward for
        /// menus. These fields are static but not readonly.
        /// </summary>
        internal static int RESTRICTIONS_ID_CONTROLS_START = 0;
        internal static int RESTRICTIONS_ID_CONTROLS_END = 999;

        internal static int RESTRICTIONS_ID_MENUS_START = 1000;
        internal static int RESTRICTIONS_ID_MENUS_END = Int32.MaxValue;

        internal bool IsExeption(int restrictionID)
        {
            return    m_DefinerRestrictor != null
                   && m_DefinerRestrictor.IsException(restrictionID);
        }

        /// <summary>
        /// Both bounds are passed straight to the restrictor; only the menu setup form calls this,
        /// with the menu range.
        /// </summary>
        internal void RemoveRestrictions(int fromRestrictionID, int toRestrictionID)
        {
            if (m_DefinerRestrictor != null)
            {
                m_DefinerRestrictor.RemoveRestrictions(fromRestrictionID, toRestrictionID);
            }
        }

        /// <summary>
        /// Brings restrictions up to date for menu entries that exist now, such as sheet menus and
        /// menus built on demand. It pushes each parent entry's restriction onto all of its
        /// descendants. Events stay suspended during the walk, and the finally makes sure they
        /// resume even if a walk throws, so that any changes raised meanwhile lead to at most one
        /// notification.
        /// </summary>
        internal void CheckNewItems(DXperience.DXperience DXperience)
        {
            try
            {
                SuspendEvents();

                // dynamic menus:
                CheckSheetsMenu();

                // static menus:
                CheckMenu(MenuType.MT_Control, DXperience);
                CheckMenu(MenuType.MT_File, DXperience);
                CheckMenu(MenuType.MT_Sheets, DXperience);
                CheckMenu(MenuType.MT_Edit, DXperience);
                CheckMenu(MenuType.MT_Automation, DXperience);
                CheckMenu(MenuType.MT_Window, DXperience);
                CheckMenu(MenuType.MT_Help, DXperience);
            }
            finally
            {
                ResumeEvents();
            }
        }

        /// <summary>
        /// This uses the same tab-to-sheet matching as the setup form's tree, but with a dictionary
        /// lookup in NamedSheets by the tab caption, so each tab matches at most one sheet.
        /// </summary>
        private void CheckSheetsMenu()
        {
            System.Collections.ObjectModel.ReadOnlyDictionary<string, ISheet> sheets =
                SheetManager.Instance.NamedSheets;

            foreach (IWorkbook workbook in GlobalManager.Instance.InternalWorkbench)
            {
                Workbook internalWorkbook = workbook as Workbook;
                if (internalWorkbook != null)
                {
                    DXperience.DXperience DXperience = internalWorkbook.DXperience;
                    if (DXperience != null)
                    {
                        DevExpress.XtraTabbedMdi.XtraTabbedMdiManager tabManager = DXperience.TabManager;
                        if (tabManager != null)
                        {
                            foreach (DevExpress.XtraTabbedMdi.XtraMdiTabPage page in tabManager.Pages)
                            {
                                if (page.MdiChild != null)
                                {
                                    string pageName = page.MdiChild.Text;
                                    ISheet sheet;
                                    if (sheets.TryGetValue(pageName, out sheet))
                                    {
                                        CheckSheetMenu(sheet, DXperience);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The dynamic menu is checked with the sheet's base ID as the top parent, so the sheet
        /// node's restriction passes to its items. The actions menu is checked with base 0 and
        /// parent 0, so its Tag values are used as they are and it inherits whatever ID 0 holds.
        /// Both arrays are then walked to dispose clonable items.
        /// </summary>
        private void CheckSheetMenu(ISheet item, DXperience.DXperience DXperience)
        {
            System.Windows.Forms.ToolStripItem[] itmSheet = null;
            
            if (item != null)
            {
                try
                {
                    itmSheet = item.GetDynamicMenu();
                }
                catch
                {
                    // As in the setup form, a failing GetDynamicMenu still lets the actions menu
                    // be checked.
                    itmSheet = new System.Windows.Forms.ToolStripItem[0];
                }
            }
            int nBaseID = SheetManager.Instance.GetSheetBaseID(item);
            
            CheckSheetMenuItems(nBaseID, nBaseID, itmSheet);

            System.Windows.Forms.ToolStripItem[] sheetActions = DXperience.CreateSheetActionsMenu(nBaseID, item);
            CheckSheetMenuItems(0, 0, sheetActions);

            DisposeClonedItems(itmSheet);
            DisposeClonedItems(sheetActions);
        }

        /// <summary>
        /// Gathers every ClonableToolStripMenuItem in the tree first and disposes them afterwards,
        /// so no DropDownItems collection is changed while it is still being enumerated.
        /// </summary>
        private static void DisposeClonedItems(System.Windows.Forms.ToolStripItem[] itmSheet)
        {
            if (itmSheet == null)
            {
                return;
            }

            List<Perception.Controls.ClonableToolStripMenuItem> clones = new List<Perception.Controls.ClonableToolStripMenuItem>();

            foreach (System.Windows.Forms.ToolStripItem item in itmSheet)
            {
                DisposeClonedItem(item, clones);
            }

            foreach (Perception.Controls.ClonableToolStripMenuItem disposable in clones)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// A clonable item is collected without visiting its children. Any other ToolStripMenuItem
        /// is searched further down, and other item kinds are ignored.
        /// </summary>
        private static void DisposeClonedItem(System.Windows.Forms.ToolStripItem item, List<Perception.Controls.ClonableToolStripMenuItem> clones)
        {
            Perception.Controls.ClonableToolStripMenuItem toolStripItem = item as Perception.Controls.ClonableToolStripMenuItem;
            if (toolStripItem != null)
            {
                clones.Add(toolStripItem);
                return;
            }

            System.Windows.Forms.ToolStripMenuItem tsMenuItem = item as System.Windows.Forms.ToolStripMenuItem;
            if (tsMenuItem != null)
            {
                DisposeClonedItems(tsMenuItem.DropDownItems, clones); 
            }
        }

        private static void DisposeClonedItems(System.Windows.Forms.ToolStripItemCollection dropDownItems, List<Perception.Controls.ClonableToolStripMenuItem> clones)
        {
            foreach (var item in dropDownItems)
            {
                DisposeClonedItem(item as System.Windows.Forms.ToolStripItem, clones);
            }
        }

        /// <summary>
        /// Passes nParentID's restriction to every item at this level, then recurses with each
        /// item's own ID as the new parent. The parent's restriction is read once before the loop.
        /// Because a child's value is set before its subtree is walked, a restriction cascades to
        /// any depth. For example, with base 5000 and parent 5000 restricted, an item with Tag 3
        /// gets 5003 set, and its children read 5003 and get the same value.
        /// </summary>
        private void CheckSheetMenuItems(int nBaseID, int nParentID, System.Collections.IEnumerable collection)
        {
            if (collection != null)
            {
                RestrictionsType parenRestrictionsType = GetRestriction(nParentID);

                foreach (System.Windows.Forms.ToolStripItem itemLink in collection)
                {
                    if (itemLink is System.Windows.Forms.ToolStripSeparator)
                    {
                        continue;
                    }
                    
                    int itemLinkId = -1;

                    if (itemLink.Tag != null)
                    {
                        try
                        {
                            // The item's ID is its Tag plus the base ID, the same sum CreateItem
                            // receives as separate arguments in the setup form.
                            itemLinkId = Convert.ToInt32(itemLink.Tag) + nBaseID;
                        }
                        catch
                        {
                        }
                    }
                    
                    // set restriction:
                    if (parenRestrictionsType != RestrictionsType.RESTRICTION_NONE)
                    {
                        // Only a parent restriction other than none is copied, so a child's own
                        // restriction is never cleared by a parent that has none.
                        SetRestriction(itemLinkId, parenRestrictionsType);
                    }

                    if (itemLink is System.Windows.Forms.ToolStripMenuItem)
                    {
                        System.Windows.Forms.ToolStripMenuItem subItemLink = 
                                        itemLink as System.Windows.Forms.ToolStripMenuItem;
                        if (subItemLink.HasDropDownItems)
                        {
                            CheckSheetMenuItems(
                                nBaseID,
                                itemLinkId,
                                subItemLink.DropDownItems);
                        }
                    }
                }
            }
        }

        private void CheckMenu(MenuType menuType, DXperience.DXperience DXperience)
        {
            if (DXperience == null)
            {
                return;
            }

            DXperience.MenuBars localMenuBars = DXperience.MenuBars;
            if (localMenuBars == null)
            {
                return;
            }

            // this should build the supervisor and debug menus on demand:
            DXperience.BarSubItemPlus menu = localMenuBars.GetMenu(menuType);
            if (menu != null)
            {
                // The popup fills the menu's links before they are read, as in the setup form.
                localMenuBars.SubMenu_Popup(menu, EventArgs.Empty);

                // The menu's own Id is the top parent, so the restriction set on the whole menu
                // node reaches every entry under it.
                CheckMenuItems(menu.Id, menu.ItemLinks, localMenuBars);
            }
        }

        /// <summary>
        /// Bar-menu counterpart of CheckSheetMenuItems: it uses ItemId directly with no base, and
        /// it walks only visible links of submenus after popping them up.
        /// </summary>
        private void CheckMenuItems(
            int nParentID,
            BarItemLinkReadOnlyCollection collection,
            DXperience.MenuBars localMenuBars)
        {

            if (collection != null)
            {
                RestrictionsType parenRestrictionsType = GetRestriction(nParentID);

                foreach (BarItemLink itemLink in collection)
                {
                    // set restriction:
                    if (parenRestrictionsType != RestrictionsType.RESTRICTION_NONE)
                    {
                        SetRestriction(itemLink.ItemId, parenRestrictionsType);
                    }

                    BarSubItemLink subItemLink = itemLink as BarSubItemLink;
                    if (subItemLink != null)
                    {
                        // The submenu must be popped up before its VisibleLinks are read, or
                        // entries built on demand would be missed.
                        localMenuBars.SubMenu_Popup(itemLink.Item, EventArgs.Empty);

                        CheckMenuItems(
                            itemLink.ItemId,
                            subItemLink.VisibleLinks, 
                            localMenuBars);
                    }
                }
            }
        }
        #endregion // Implementation

        #endregion // Objects manager implementation

    }
}
