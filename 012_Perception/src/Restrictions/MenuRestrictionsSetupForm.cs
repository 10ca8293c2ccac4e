/*
 * Builds the menu part of the restrictions setup tree and turns every menu entry into a
 * RestrictionItem through the base form's CreateItem. InitializeInternal first walks each main
 * menu of the DXperience menu bars in a fixed order. It then walks the dynamic menu and the
 * actions menu of every sheet that is open as a tab in any workbook. Bar menus are filled on
 * demand, so each submenu is popped up through SubMenu_Popup before its links are read. Two
 * AddLinks overloads recurse through DevExpress bar links and WinForms ToolStrip items, passing
 * the parent node and a base ID down unchanged.
 */
#region Using directives

using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;

using Perception.Sheets;
using Perception.DXperience;

using Perception.Interfaces;

#endregion

namespace Perception.Restrictions
{
    /// <summary>
    /// The setup tree shows static menus first and open-sheet menus after them; resetting the form
    /// clears every restriction in the menu ID range.
    /// </summary>
    internal class MenuRestrictionsSetupForm : BaseRestrictionsSetupForm
    {
        /// <summary>
        /// Taken from the DXperience passed to the constructor and used for every static menu and
        /// submenu popup.
        /// </summary>
        private MenuBars m_MenuBars;
        /// <summary>
        /// Used only to build each sheet's actions menu.
        /// </summary>
        private DXperience.DXperience m_DXperience;
        private System.ComponentModel.IContainer components;

        public MenuRestrictionsSetupForm(DXperience.DXperience DXperience) :
            base(Perception.Properties.Resources.IDS_RESTRICTIONS_MENU)
        {
            m_MenuBars   = DXperience.MenuBars;
            m_DXperience = DXperience;
        }

        /// <summary>
        /// The order of these calls is the order of the top-level nodes in the tree, so sheet menus
        /// always come after the static ones.
        /// </summary>
        protected override void InitializeInternal()
        {
            AddMenu(MenuType.MT_Control);
            AddMenu(MenuType.MT_File);
            AddMenu(MenuType.MT_Sheets);
            AddMenu(MenuType.MT_Edit);
            AddMenu(MenuType.MT_Automation);
            AddMenu(MenuType.MT_Window);
            AddMenu(MenuType.MT_Help);
            AddSheetMenus();
        }

        /// <summary>
        /// Visits every Workbook in the internal workbench that has a DXperience with a tab
        /// manager, and adds a menu subtree for each sheet shown in one of its MDI tab pages. A tab
        /// is matched to a sheet by comparing the child window's caption with ISheet.UserName.
        /// </summary>
        private void AddSheetMenus()
        {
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
                                    string sheetName = page.MdiChild.Text;

                                    // This is a linear scan with no break. If two sheets share a
                                    // UserName, or one sheet's name is open in two tabs, each
                                    // match adds its own subtree, so the tree holds repeated
                                    // nodes.
                                    foreach (ISheet item in SheetManager.Instance)
                                    {
                                        if (item.UserName == sheetName)
                                        {
                                            AddSheetMenu(item);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one sheet node whose children are the sheet's dynamic menu items, using the sheet's
        /// base ID. The sheet's actions menu is then added under the same node with base 0.
        /// </summary>
        private void AddSheetMenu(ISheet item)
        {
            ToolStripItem[] itmSheet = null;
            
            if (item != null)
            {
                try
                {
                    itmSheet = item.GetDynamicMenu();
                }
                catch
                {
                    // If GetDynamicMenu fails, the empty array still lets the sheet node and its
                    // actions menu be added, just without dynamic entries.
                    itmSheet = new ToolStripItem[0];
                }
            }
            int nBaseID = SheetManager.Instance.GetSheetBaseID(item);

            RestrictionItem parent = null;

            // With a negative base ID no sheet node is created, so parent stays null and the
            // sheet's items are attached at the top level of the tree.
            if (nBaseID >= 0)
            {
                parent = CreateItem(null, item.UserName, 0, nBaseID);
            }
            AddLinks(parent, nBaseID, itmSheet);

            ToolStripItem[] sheetActions = m_DXperience.CreateSheetActionsMenu(nBaseID, item);
            // Actions items get base 0, which matches CheckSheetMenu in RestrictionsObjectManager
            // checking them with base 0 too.
            AddLinks(parent, 0, sheetActions);
        }

        private void AddMenu(MenuType menuType)
        {
            BarSubItemPlus menu = m_MenuBars.GetMenu(menuType);
            // A menu the main window doesn't show in this mode (e.g. Control in free mode) has nothing to restrict.
            if (menu == null)
                return;
            // The popup call fills the menu's item links; ItemLinks is read only after it.
            m_MenuBars.SubMenu_Popup(menu, EventArgs.Empty);

            // A top-level node uses the menu's own bar item Id with base 0.
            RestrictionItem parent = CreateItem(null, menu.Caption, 0, menu.Id);
            AddLinks(parent, 0, menu.ItemLinks);
        }

        /// <summary>
        /// Adds one node per bar link and recurses into submenu links. The base ID is passed down
        /// unchanged, so a whole static subtree shares one base.
        /// </summary>
        private void AddLinks(RestrictionItem parent, int nBaseID, BarItemLinkReadOnlyCollection collection)
        {
            if (collection != null)
            {
                foreach (BarItemLink itemLink in collection)
                {
                    RestrictionItem currentItem = CreateItem(
                        parent,
                        itemLink.Caption,
                        nBaseID,
                        itemLink.ItemId);

                    BarSubItemLink subItemLink = itemLink as BarSubItemLink;
                    if (subItemLink != null)
                    {
                        // The submenu is popped up first so that its links exist. Only
                        // VisibleLinks are walked, so hidden entries get no node.
                        m_MenuBars.SubMenu_Popup(itemLink.Item, EventArgs.Empty);
                        
                        AddLinks(
                            currentItem, 
                            nBaseID,
                            subItemLink.VisibleLinks);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one node per ToolStrip item, skips separators and recurses into drop-down items.
        /// The node's ID comes from the item's Tag when the Tag converts to an integer; otherwise
        /// it comes from a MenuItemData built from the item's text.
        /// </summary>
        private void AddLinks(RestrictionItem parent, int nBaseID, IEnumerable collection)
        {
            if (collection != null)
            {
                foreach (ToolStripItem itemLink in collection)
                {
                    if (itemLink is ToolStripSeparator)
                    {
                        continue;
                    }
                    
                    RestrictionItem currentItem = null;

                    if (itemLink.Tag != null)
                    {
                        try
                        {
                            // A failure in either the conversion or CreateItem lands in the catch
                            // and leaves currentItem null.
                            int id = Convert.ToInt32(itemLink.Tag);
                            currentItem = CreateItem(
                                parent,
                                itemLink.Text,
                                nBaseID,
                                id);
                        }
                        catch
                        {
                            // we'll create restriction item below
                        }
                    }

                    if (currentItem == null)
                    {
                        // Here both the caption shown in the tree and the ID are taken from
                        // MenuItemData, not from the raw item text.
                        MenuItemData itemData = new MenuItemData(itemLink.Text);
                        currentItem = CreateItem(
                            parent,
                            itemData.Text,
                            nBaseID,
                            itemData.ID);
                    }

                    if (itemLink is ToolStripMenuItem)
                    {
                        ToolStripMenuItem subItemLink = itemLink as ToolStripMenuItem;
                        // Only items that actually have drop-down children are recursed into; an
                        // empty submenu still gets its own node.
                        if (subItemLink.HasDropDownItems)
                        {
                            AddLinks(
                                currentItem,
                                nBaseID,
                                subItemLink.DropDownItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the base reset, every restriction from RESTRICTIONS_ID_MENUS_START up to
        /// Int32.MaxValue is removed, while the control IDs 0 to 999 keep their values. Nothing is
        /// removed when no manager is set.
        /// </summary>
        protected override void ResetAllItemsAbstract()
        {
            base.ResetAllItemsAbstract();

            if (m_RestrictionsObjectManager == null)
            {
                return;
            }

            m_RestrictionsObjectManager.RemoveRestrictions(
                RestrictionsObjectManager.RESTRICTIONS_ID_MENUS_START,
                RestrictionsObjectManager.RESTRICTIONS_ID_MENUS_END);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
