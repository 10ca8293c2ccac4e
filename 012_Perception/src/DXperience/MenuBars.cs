/*
 * Builds and runs the DevExpress main menu and toolbars for one workbook window, and keeps them in
 * step with the active sheet, the licence options and the restriction settings. After
 * construction, SetDXperience must supply the bar manager before Init runs. Init creates every
 * static BarItem into m_dctMenuItems and m_dctMenuSubItems, links them into the main menu, builds
 * the toolbars into m_dctToolBars and only then hooks the bar manager and workbench events. Clicks
 * arrive in BarManager_ItemClick, which dispatches on the item's string Tag: the MENUITEM_*
 * constants select a built-in action, and any other string is looked up as a handler name in
 * m_dctStaticMenuItemHandlers. Submenus are rebuilt from current state each time SubMenu_Popup
 * runs for them. CopyMenus mirrors the active sheet's WinForms ToolStripItems into the Dynamic
 * menu and toolbar and records each pair in m_dctDynamicMenuItems, so clicks, check states and
 * images can be forwarded between the two sides.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTabbedMdi;

using Perception;
using Perception.Cloud;
using Perception.Common;
using Perception.Components;
using Perception.Controls;
using Perception.Controls.Help;
using Perception.Controls.ValueLogger;
using Perception.DXperience.Enumerations;
using Perception.DXperience.UserControls;
using Perception.EngineCommon;
using Perception.Processing.Actions;
using Perception.Properties;
using Perception.Sheets;
using Perception.Win32;

using RecordingInterface;

namespace Perception.DXperience
{
    /// <summary>
    /// This class represents the Menu
    /// </summary>
    internal partial class MenuBars : IDXperienceComponent<BarManagerPlus>, IDisposable
    {
        /// <summary>
        /// Taken from the GlobalManager singleton when the object is built; used to enumerate,
        /// show, hide and create sheets, and set to null by Dispose(true).
        /// </summary>
        private ISheetManager m_SheetManager = GlobalManager.Instance.SheetManager;

        #region Constructors and destructors

        /// <summary>
        /// Only stores the owner and prepares empty dictionaries. No bar item exists until
        /// SetDXperience and Init have run, so the Get* accessors must not be called before Init
        /// because m_dctMenuItems, m_dctMenuSubItems and m_dctToolBars are still null.
        /// </summary>
        public MenuBars(DXperience DXperience)
        {
            m_DXperience = DXperience;
            // m_dctDynamicMenuItems is still null at this point, so ResetMenuItemBindings just
            // allocates the dictionary and returns without clearing anything.
            ResetMenuItemBindings();
            // Filled by CreateBarItem, one entry per distinct handler name; 30 is only an initial
            // capacity hint.
            m_dctStaticMenuItemHandlers = new Dictionary<string, MenuItemDelegate>(30);
        }

        /// <summary>
        /// The finalizer path calls Dispose(false), which still unhooks events but skips releasing
        /// the managed items, because those objects may already have been finalized.
        /// </summary>
        ~MenuBars()
        {
            Dispose(false);
        }

        #endregion Constructors and destructors

        #region IDisposable methods

        /// <summary>
        /// Release all resources associated with this methods.  This includes performing any calls to methods which
        /// have attached informational handlers (e.g. "*Changed" events).
        /// </summary>
        public void Dispose()
        {
            // Runs the full managed cleanup; SuppressFinalize then stops the finalizer from
            // running Dispose(false) a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release all resources associated with this methods.  This includes performing any calls to methods which
        /// have attached informational handlers (e.g. "*Changed" events).
        /// </summary>
        /// <param name="IsDisposing">
        /// Specifies whether or not the object is being Disposed.
        /// </param>
        /// <remarks>
        /// The distinction here is that when the Finalizer is called, it is guaranteed that certain objects will NOT
        /// exist...  Certain objects will have been either Finalized or Disposed, and could cause excessive exceptions
        /// should the below methods be called.
        /// </remarks>
        protected virtual void Dispose(bool IsDisposing)
        {
            // m_bIsDisposed is set only at the very end, so a repeated Dispose call returns here
            // without touching the already released dictionaries.
            if (m_bIsDisposed)
            {
                return;
            }

            // Release any managed Resources that this Object created here...
            //
            //-----------------------------------------------------
            // DONT PLACE ANY CODE ABOVE THIS COMMENT BLOCK
            //-----------------------------------------------------            

            Unhook();

            // Only an explicit Dispose releases the bar items, toolbars and handler tables; on the
            // finalizer path this whole block is skipped.
            if (IsDisposing)
            {
                // Release any managed Resources that is Disposable              
                m_DXperience = null;
                m_SheetManager = null;
                m_wbLocal = null;
                m_BarManager = null;

                if (m_dctMenuItems != null)
                {
                    // Each static menu item is passed through ClearBarItemOfType and then
                    // disposed, after which the dictionary is cleared and dropped so later Get*
                    // calls would hit a null field.
                    foreach (KeyValuePair<MenuItemType, BarItem> kvp in m_dctMenuItems)
                    {
                        ClearBarItemOfType(BarItemType.Button, kvp.Value);
                        kvp.Value.Dispose();
                    }
                    m_dctMenuItems.Clear();
                    m_dctMenuItems = null;
                }

                if (m_dctMenuSubItems != null)
                {
                    // Submenus are cleared as BarItemType.Menu, which detaches the GetItemData,
                    // Popup and CloseUp handlers that CreateBarItemOfType attached, before each
                    // submenu is disposed.
                    foreach (KeyValuePair<MenuType, BarSubItemPlus> kvp in m_dctMenuSubItems)
                    {
                        ClearBarItemOfType(BarItemType.Menu, kvp.Value);
                        kvp.Value.Dispose();
                    }
                    m_dctMenuSubItems.Clear();
                    m_dctMenuSubItems = null;
                }

                if (m_dctToolBars != null)
                {
                    // Toolbars carry no handlers of their own in this class, so they are just
                    // disposed.
                    foreach (KeyValuePair<ToolBarType, BarPlus> kvp in m_dctToolBars)
                    {
                        kvp.Value.Dispose();
                    }
                    m_dctToolBars.Clear();
                    m_dctToolBars = null;
                }

                // Called while m_dctDynamicMenuItems is still populated, so it detaches and
                // disposes the bar items mirrored from the current sheet and empties the
                // dictionary; the next block then drops it.
                ResetMenuItemBindings();

                if (m_dctDynamicMenuItems != null)
                {
                    m_dctDynamicMenuItems.Clear();
                    m_dctDynamicMenuItems = null;
                }

                // The handler table holds delegates bound to the workbook; clearing it drops those
                // references together with the menu items.
                if (m_dctStaticMenuItemHandlers != null)
                {
                    m_dctStaticMenuItemHandlers.Clear();
                    m_dctStaticMenuItemHandlers = null;
                }
            }

            // Release any unmanaged Resources that this Object created here...
            //
            m_bIsDisposed = true;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Tag values that BarManager_ItemClick switches on. Any other string Tag is treated as a
        /// key into m_dctStaticMenuItemHandlers, so a handler name passed to CreateBarItem must not
        /// equal one of these strings.
        /// </summary>
        private const string MENUITEM_PRINTSHEET = "MNU_ITEM_PRINTSHEET";
        private const string MENUITEM_PRINTCOMPONENT = "MNU_ITEM_PRINTCOMPONENT";
        /// <summary>
        /// Set on every item generated from a sheet's ToolStripItems, so clicks on them are
        /// forwarded through m_dctDynamicMenuItems to the source item.
        /// </summary>
        private const string MENUITEM_DYNAMIC = "MNU_ITEM_DYNAMIC";
        /// <summary>
        /// Marks Window check items and items from AddDockControl; clicks go to
        /// ToggleDockingControl.
        /// </summary>
        private const string MENUITEM_DOCKCTRL = "MNU_ITEM_DOCKCONTROL";
        private const string MENUITEM_TOOLBAR = "MNU_ITEM_TOOLBAR";
        private const string MENUITEM_SHEETS = "MNU_ITEM_SHEETS";
        private const string MENUITEM_USERKEYS = "MNU_ITEM_USERKEYS";

        #endregion Constants

        #region delegates

        /// <summary>
        /// This delegate defines a menu item handler that executes the menu item
        /// </summary>
        /// <param name="menuItem"></param>
        private delegate void MenuItemDelegate(BarItem menuItem);

        #endregion delegates

        #region Fields

        /// <summary>
        /// Owner of this menu; supplies the workbook whose Menu_* methods are registered as
        /// handlers, the docking panes and the tab manager.
        /// </summary>
        private DXperience m_DXperience;
        private bool m_bIsDisposed;
        /// <summary>
        /// Set by SetDXperience; Init throws if it is still null.
        /// </summary>
        private BarManagerPlus m_BarManager;
        /// <summary>
        /// Submenus keyed by MenuType. Some keys exist only for the primary workbook or with
        /// certain licence options, so every lookup goes through TryGetValue.
        /// </summary>
        private Dictionary<MenuType, BarSubItemPlus> m_dctMenuSubItems;
        /// <summary>
        /// Static menu items keyed by MenuItemType, created once in CreateBarItems; the same
        /// BarItem can be linked into a menu and a toolbar at once.
        /// </summary>
        private Dictionary<MenuItemType, BarItem> m_dctMenuItems;
        /// <summary>
        /// Toolbars created by InitToolBars, including those not attached to the bar manager
        /// because their type is not allowed.
        /// </summary>
        private Dictionary<ToolBarType, BarPlus> m_dctToolBars;
        /// <summary>
        /// Maps the handler name stored in an item's Tag to the workbook method that runs when the
        /// item is clicked.
        /// </summary>
        private Dictionary<string, MenuItemDelegate> m_dctStaticMenuItemHandlers;
        /// <summary>
        /// Maps each bar item generated for the active sheet to the ToolStripItem it was built
        /// from; used to forward clicks, to refresh captions and states, and by GetUniqueId.
        /// </summary>
        private Dictionary<BarItem, ToolStripItem> m_dctDynamicMenuItems;
        /// <summary>
        /// The workbench whose ItemAdded and ItemRemoved events were subscribed; kept so Unhook
        /// detaches from that same instance even if the global workbench reference changes.
        /// </summary>
        private Workbench m_wbLocal;

        internal const int SHEET_ID_UNIQUE_OFFSET = 500;

        #endregion Fields



        #region Public Methods

        /// <summary>
        /// Clear item members to be disposable
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="item"></param>
        private void ClearBarItemOfType(BarItemType itemType, BarItem item)
        {
            // Reverses the subscriptions CreateBarItemOfType makes: Check items lose
            // BarCheckItem_ItemClick and Menu items lose their three submenu handlers. Other item
            // types had nothing subscribed there, so the switch does nothing for them.
            switch (itemType)
            {
                case BarItemType.Check:
                    item.ItemClick -= BarCheckItem_ItemClick;
                    break;
                case BarItemType.Menu:
                    // A Menu-typed item that is not a BarSubItemPlus is left alone.
                    BarSubItemPlus subItem = item as BarSubItemPlus;
                    if (subItem != null)
                    {
                        subItem.GetItemData -= SubMenu_GetItemData;
                        subItem.Popup -= SubMenu_Popup;
                        subItem.CloseUp -= subItem_CloseUp;
                    }
                    break;
            }
        }

        /// <summary>
        /// Set the DXpereince.BarManager to Menu.BarManager
        /// </summary>
        /// <param name="DXperienceComponent"></param>
        public void SetDXperience(BarManagerPlus DXperienceComponent)
        {
            // Only stores the manager; it has to be called before Init, and Hook and Unhook also
            // act on it.
            m_BarManager = DXperienceComponent;
        }

        /// <summary>
        /// This method must be called after <see cref="SetDXperience"/> to initialize the Menu BarManager
        /// </summary>
        public void Init(bool deserializing)
        {
            // Init needs the manager from SetDXperience; without it the method stops here with an
            // exception before creating anything.
            if (m_BarManager == null)
            {
                throw new NullReferenceException(Perception.Properties.Resources.IDS_MSG_BARMANAGER_FAILED);
            }

            // BeginInit and EndInit bracket the creation of all items, links and bars so the
            // manager can apply them as one batch.
            m_BarManager.BeginInit();

            // The order is required: CreateBarItems fills the dictionaries that InitActiveMenuBar
            // and InitToolBars then link from by key, and AddLink silently skips any key that is
            // missing at that time.
            CreateBarItems();
            InitActiveMenuBar();
            // Creates and docks the toolbars in m_dctToolBars; CreateBarItems must already have
            // filled m_dctMenuItems, because each toolbar link is looked up there.
            InitToolBars(deserializing);

            // For the Control menu and the acquisition control toolbar
            UpdateMenu(MenuType.MT_Control);
            // Refreshes the enabled state of the acquisition toolbar's items; without the hardware
            // licence the bar was never created and the call finds nothing to update.
            UpdateToolBar(ToolBarType.TBT_AcqControl);

            // Controlls zeroBalance
            UpdateToolBar(ToolBarType.TBT_ZeroBalance);

            UpdateToolBar(ToolBarType.TBT_LogFile);            

            // Closes the batch begun by BeginInit once all items, links and bars exist.
            m_BarManager.EndInit();

            // Events are hooked last, so no click or workbench event is routed before all
            // dictionaries exist.
            Hook();
        }

        /// <summary>
        /// Event to remove Menu Event Hooks on this object.  
        /// </summary>
        public void Unhook()
        {
            // Can run before Init or more than once: removing a handler that was never added has
            // no effect on a .NET event.
            if (m_BarManager != null)
            {
                m_BarManager.ItemClick -= BarManager_ItemClick;
                m_BarManager.ShowToolbarsContextMenu -= m_BarManager_ShowToolbarsContextMenu;
            }


            // Detaches from the workbench stored by Hook, not from whatever GlobalManager
            // currently returns.
            if (m_wbLocal != null)
            {
                m_wbLocal.ItemAdded -= Workbench_ItemEvent;
                m_wbLocal.ItemRemoved -= Workbench_ItemEvent;
            }
        }

        public void Hook()
        {
            // Unhooking first keeps a second Hook call from subscribing the handlers twice, which
            // would run every click action twice.
            Unhook();

            if (m_BarManager != null)
            {
                m_BarManager.ItemClick += BarManager_ItemClick;
                m_BarManager.ShowToolbarsContextMenu += m_BarManager_ShowToolbarsContextMenu;
            }


            // The workbench reference is re-read here, so Hook also picks up a workbench that was
            // replaced since the last call; it may be null.
            m_wbLocal = GlobalManager.Instance.InternalWorkbench;
            if (m_wbLocal != null)
            {
                m_wbLocal.ItemAdded += Workbench_ItemEvent;
                m_wbLocal.ItemRemoved += Workbench_ItemEvent;
            }
        }

        /// <summary>
        /// Refreshes the enabled state of items on every bar and then hides each bar whose
        /// persisted links are all invisible. It only ever hides: a bar with at least one visible
        /// link keeps its current visibility.
        /// </summary>
        public void SetupWorkbook()
        {
            BarPlus dynamicMenuBar = null;

            //Get the Dynamic toolbar
            this.m_dctToolBars.TryGetValue(ToolBarType.TBT_Dynamic, out dynamicMenuBar); // for access to it later

            // Walks all bars of the manager, including the main menu bar; bars that are not
            // BarPlus are ignored.
            for (int i = 0; i < m_BarManager.Bars.Count; i++)
            {
                BarPlus bar = m_BarManager.Bars[i] as BarPlus;
                if (bar != null)
                {
                    // Enables or disables each item whose Id is an ExecutableFunction value, see
                    // UpdateBarItems.
                    UpdateBarItems(bar.LinksPersistInfo);

                    //Update the dynamic bar visibility if there is something visible
                    bool bbarVisible = false;
                    // One visible persisted link is enough to keep the bar; the loop stops at the
                    // first one.
                    for (int n = 0; n < bar.LinksPersistInfo.Count; n++)
                    {
                        if (bar.LinksPersistInfo[n].Visible)
                        {
                            bbarVisible = true;
                            break;
                        }
                    }

                    // The Dynamic toolbar is exempt because its links are rebuilt per sheet; for
                    // example a zero-balance bar whose two links are both hidden by restrictions
                    // is hidden, while an empty Dynamic bar is left as it is.
                    if (bar != dynamicMenuBar && !bbarVisible)
                    {
                        // Only reached when bbarVisible is false, so this assignment always hides
                        // the bar.
                        bar.Visible = bbarVisible;
                    }
                }
            }
        }

        /// <summary>
        /// Function to get toolbar via Toolbar Type
        /// </summary>
        /// <param name="BarType"></param>
        /// <returns></returns>
        public BarPlus GetToolBar(ToolBarType BarType)
        {
            // Returns null for a type that was not created, such as the acquisition or
            // zero-balance bar without the hardware licence.
            BarPlus CurrentToolBar = null;
            m_dctToolBars.TryGetValue(BarType, out CurrentToolBar);
            return (CurrentToolBar);
        }
        /// <summary>
        /// Function to get menu via MenubarType
        /// </summary>
        /// <param name="MenuType"></param>
        /// <returns></returns>
        public BarSubItemPlus GetMenu(MenuType MenuType)
        {
            // Returns null for submenus that exist only under conditions, such as the last-used
            // lists on a non-primary workbook.
            BarSubItemPlus CurrentMenu = null;
            m_dctMenuSubItems.TryGetValue(MenuType, out CurrentMenu);
            return (CurrentMenu);
        }
        /// <summary>
        /// Function to get BarItem via MenuItemType
        /// </summary>
        /// <param name="MenuItemType"></param>
        /// <returns></returns>
        public BarItem GetMenuItem(MenuItemType MenuItemType)
        {
            BarItem CurrentMenu = null;
            // Returns null for items that were not created, such as the hardware-only Window
            // items.
            m_dctMenuItems.TryGetValue(MenuItemType, out CurrentMenu);
            return (CurrentMenu);
        }

        /// <summary>
        /// Method to add a bar item for a XML control to the appropriate menu.  It returns the 
        /// created BarItem which can be used later to remove the same via RemoveDockControl().
        /// </summary>                                               
        public BarItem AddDockControl(MenuType type, string Name)
        {
            BarSubItemPlus menu;
            // Returns null when the requested menu does not exist, so callers must check the
            // result before using it.
            if (!m_dctMenuSubItems.TryGetValue(type, out menu))
            {
                return null;
            }

            // For the docking controls, a unique identifier is also derived from the "Name" attribute...this is done simply
            // by adding 1 to the MenuSubItem's base ID
            int ID = menu.Id + 1;
            // The new Id is one above the highest Id among the menu's persisted links, and at
            // least the menu Id plus one. Example: menu Id 200 with linked items 201 and 205 gives
            // 202 after the first link and 206 after the second.
            for (int i = 0; i < menu.LinksPersistInfo.Count; i++)
            {
                // Find the highest id of the dockcontrols on this menu...
                int link = menu.LinksPersistInfo[i].Item.Id;
                if (link >= ID)
                {
                    ID = link + 1;
                }
            }

            // A Check item comes back as BarCheckItem with BarCheckItem_ItemClick attached, so
            // each click also flips its Checked state.
            BarCheckItem item = CreateBarItemOfType(BarItemType.Check, ID, Name) as BarCheckItem;
            // This Tag routes clicks on the new item to ToggleDockingControl.
            item.Tag = MENUITEM_DOCKCTRL;
            item.Checked = false;
            menu.ItemLinks.Add(item, false);

            // The caller keeps this item; its Id is the value RemoveDockControl expects later.
            return (item);
        }

        /// <summary>
        /// Method to remove a previously-created BarItem via AddDockControl() above.  It just finds the matching ID on
        /// the given menu and removes it.
        /// </summary>     
        /// <remarks>This method performs no exception handling - calling code should handle all exceptions.</remarks>
        public void RemoveDockControl(MenuType type, int id)
        {
            BarSubItemPlus menu;
            // The menu type is only checked for existence; the item itself is looked up by Id
            // below.
            if (!m_dctMenuSubItems.TryGetValue(type, out menu))
            {
                return;
            }

            // The Id is resolved over every item of the bar manager, not only the items of the
            // given menu.
            BarItem thisItem = m_BarManager.Items.FindById(id);
            m_BarManager.Items.Remove(thisItem);
        }

        /// <summary>
        /// return the top most parent of a BarItem
        /// </summary>
        /// <param name="item">Dock's BarItem</param>
        /// <returns>BarSubItem that is the top most parent</returns>
        private BarSubItemPlus GetTopMostParent(BarItem item)
        {
            // An item that is linked nowhere has no parent chain, so there is nothing to return.
            if (item.Links.Count == 0)
            {
                return (null);
            }
            BarItem Current;
            Current = item;
            // Follows the first link of each item to its owner until a link without an owner is
            // found; the item reached is returned if it is a BarSubItemPlus, otherwise null. Items
            // linked in several places are resolved through their first link only.
            for (; ; )
            {
                BarItemLink Link;
                Link = Current.Links[0];
                if (Link.OwnerItem == null)
                {
                    return Current as BarSubItemPlus;
                }
                Current = Link.OwnerItem;
            }
        }
        #endregion Public Methods

        #region Methods

        #region Create BarItems

        /// <summary>
        /// Overloaded method to create a BarItem that serves as an item on the Menu BarManager
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemValues"></param>
        /// <returns>BarItem</returns>
        private BarItem CreateBarItem(BarItemType itemType, string itemValues)
        {
            // Without a handler name the Tag stays null, so BarManager_ItemClick skips its switch
            // for such an item and no static handler runs on a click.
            return CreateBarItem(itemType, itemValues, null, null);
        }

        /// <summary>
        /// Create a BarItem based on the specified itemtype.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemValues"></param>
        /// <param name="handler"></param>
        /// <param name="handlerMethod"></param>
        /// <returns></returns>
        private BarItem CreateBarItem(BarItemType itemType, string itemValues, string handler, MenuItemDelegate handlerMethod)
        {
            // MenuItemData splits the resource string into the Id, Text, Description and ToolTip
            // used below.
            MenuItemData item = new MenuItemData(itemValues);
            BarItem barItem = CreateBarItemOfType(itemType, item.ID, item.Text);
            barItem.Description = item.Description;
            // A SuperTip is only built when the resource supplies a tooltip; otherwise the item
            // keeps none.
            if (!String.IsNullOrEmpty(item.ToolTip))
            {
                barItem.SuperTip = new SuperToolTip();
                barItem.SuperTip.Items.Add(item.ToolTip);
            }
            // The handler name doubles as the Tag, which is the key ExecuteStaticMenuItem uses to
            // find the delegate.
            barItem.Tag = handler;
            //Add the handler method if it's present. This method will be executed when somebody clicks the menu item.
            if (m_dctStaticMenuItemHandlers != null && handler != null && handlerMethod != null && !m_dctStaticMenuItemHandlers.ContainsKey(handler))
            {
                // The first registration for a name wins. FillPrintMenu creates new print-settings
                // items on each popup under the same names, and those calls add nothing because
                // the name is already present.
                m_dctStaticMenuItemHandlers.Add(handler, handlerMethod);
            }
            return (barItem);
        }

        /// <summary>
        /// Create a BarItem of a given itemType to serve as a menu item and returns it.
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        private BarItem CreateBarItemOfType(BarItemType itemType, string itemValues)
        {
            // Only the Id and caption are taken from the parsed string; no description, tooltip or
            // handler is set. PopulateDynamicToolBarOrMenu uses this for items built from sheet
            // ToolStripItems.
            MenuItemData item = new MenuItemData(itemValues);
            return CreateBarItemOfType(itemType, item.ID, item.Text);
        }

        /// <summary>
        /// Create a BarItem of a given itemType to serve as a menu item and returns it.
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        private BarItem CreateBarItemOfType(BarItemType itemType, int id, string caption)
        {
            BarItem barItem;

            // Maps the enumeration to the concrete DevExpress item class; Check and Menu items
            // also get the event handlers that ClearBarItemOfType removes again.
            switch (itemType)
            {
                case BarItemType.Button:
                    barItem = new BarButtonItemPlus(m_BarManager, caption);
                    break;
                case BarItemType.Check:
                    barItem = new BarCheckItem(m_BarManager) { Caption = caption };
                    ((BarCheckItem)barItem).ItemClick += BarCheckItem_ItemClick;
                    break;
                case BarItemType.Menu:
                    BarSubItemPlus barSubItem = new BarSubItemPlus(m_BarManager, caption);
                    barItem = barSubItem;
                    // GetItemData fills a still empty submenu on demand, Popup rebuilds special
                    // submenus whenever they open, and CloseUp has an empty handler.
                    barSubItem.GetItemData += SubMenu_GetItemData;
                    barSubItem.Popup += SubMenu_Popup;
                    barSubItem.CloseUp += subItem_CloseUp;
                    break;
                case BarItemType.StaticText:
                    barItem = new BarStaticItem() { Caption = caption };
                    break;
                case BarItemType.LinkContainer:
                    barItem = new BarLinkContainerItem() { Caption = caption };
                    break;
                case BarItemType.LargeButton:
                    barItem = new BarLargeButtonItem(m_BarManager, caption);
                    break;
                case BarItemType.StringList:
                    barItem = new BarListItem() { Caption = caption };
                    break;
                case BarItemType.MdiChildrenList:
                    barItem = new BarMdiChildrenListItem() { Caption = caption };
                    break;
                case BarItemType.ToolbarsList:
                    barItem = new BarToolbarsListItem() { Caption = caption };
                    break;
                case BarItemType.ComboBoxEdit:
                    BarEditItemPlus editItemCmb = new BarEditItemPlus();
                    barItem = editItemCmb;
                    editItemCmb.Edit = new RepositoryItemComboBox();
                    // Caption and EditValue both start as the caption text, so the combo box shows
                    // that text until the sheet's state is copied in.
                    editItemCmb.EditValue = barItem.Caption = caption;
                    break;
                case BarItemType.TextBox:
                    BarEditItem editItemTx = new BarEditItem();
                    barItem = editItemTx;
                    editItemTx.Edit = new RepositoryItemTextEdit();
                    // As for the combo box, the text box shows the caption text as its initial
                    // value.
                    editItemTx.EditValue = barItem.Caption = caption;
                    break;
                default:
                    // Any BarItemType without a case here makes item creation fail with
                    // NotSupportedException.
                    throw new NotSupportedException("Specified BarItemType is not supported");
            }
            // The Id comes from the resource or the caller; PopulateDynamicToolBarOrMenu may
            // replace it afterwards with the sheet's base Id plus the item's numeric Tag.
            barItem.Id = id;

            return (barItem);
        }

        private void BarCheckItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Only check items are toggled; any other item passed in is ignored.
            BarCheckItem myBarCheckItem = e.Item as BarCheckItem;
            if (myBarCheckItem == null)
                return;

            myBarCheckItem.Checked = !myBarCheckItem.Checked;
        }

        #endregion Create BarItems

        #region Init Menubars

        /// <summary>
        /// This method fills the menu control with its menu items.
        /// </summary>
        private void CreateBarItems()
        {
            // Create this menu component...this method creates all the menu items, but does not add them to the menu

            // should we be adding restrictions to the menu?
            bool allowRestrictions = (m_DXperience.Workbook is PrimaryWorkbook);

            // CreateBarItems may run only once per instance; both item dictionaries must still be
            // null when it starts.
            Win32.percLib32.PERC_ASSERT_ERROR(null == m_dctMenuItems, "");
            Win32.percLib32.PERC_ASSERT_ERROR(null == m_dctMenuSubItems, "");

            // 100 and 15 are only capacity hints for the static items and submenus.
            m_dctMenuItems = new Dictionary<MenuItemType, BarItem>(100);
            m_dctMenuSubItems = new Dictionary<MenuType, BarSubItemPlus>(15);

            #region Sub-Sub Menu items

            //File
            //   New
            BarItem item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_NEW, "Menu_File_New", m_DXperience.Workbook.Menu_File_New);
            // Shortcuts are attached to the item itself, so they work wherever the item is linked,
            // on the menu and on the File toolbar alike.
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.N);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_New);
            // Dictionary.Add throws on a duplicate key, so each MenuItemType can be created only
            // once here.
            this.m_dctMenuItems.Add(MenuItemType.MIT_File_New, item);

            //   Load Experiments
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_LOADEXPERIMENT, "Menu_File_LoadExperiment", m_DXperience.Workbook.Menu_File_LoadExperiment);
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.O);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_Load);
            this.m_dctMenuItems.Add(MenuItemType.MIT_File_LoadExperiment, item);

            //   Save Experiment
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_SAVEEXPERIMENT, "Menu_File_SaveExperiment", m_DXperience.Workbook.Menu_File_SaveExperiment);
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.S);
            this.m_dctMenuItems.Add(MenuItemType.MIT_File_SaveExperiment, item);

            //   Save Experiment As
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_SAVEEXPERIMENTAS, "Menu_File_SaveExperimentAs", m_DXperience.Workbook.Menu_File_SaveExperimentAs);
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.Alt | Keys.S);
            this.m_dctMenuItems.Add(MenuItemType.MIT_File_SaveExperimentAs, item);

            //   Close Experiment
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_CLOSEEXPERIMENT, "Menu_File_CloseExperiment", m_DXperience.Workbook.Menu_File_CloseExperiment);
            this.m_dctMenuItems.Add(MenuItemType.MIT_File_CloseExperiment, item);

            BarSubItemPlus subMenu;

            //    Last Used Experiments
            if (allowRestrictions)
            {
                // A Menu item is always created as BarSubItemPlus, so this cast yields the
                // submenu.
                subMenu = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_FILE_LASTUSED_EXPERIMENT) as BarSubItemPlus;
                subMenu.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_Load);
                // This submenu exists only for the primary workbook; InitActiveMenuBar and
                // FillLUExperimentsMenu skip it when it is absent.
                this.m_dctMenuSubItems.Add(MenuType.MT_File_LU_Experiment, subMenu);

                // The Clear item is only created here; FillLUExperimentsMenu appends it after the
                // file list each time the submenu opens.
                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_LASTUSED_EXPERIMENT_CLEAR, "Menu_File_LUExperiment_Clear", m_DXperience.Workbook.Menu_File_LUExperiment_Clear);                                
                this.m_dctMenuItems.Add(MenuItemType.MIT_File_LU_Experiment_Clear, item);
            }

            //   Open Workbench
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_OPEN, "Menu_File_Open", m_DXperience.Workbook.Menu_File_Open);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_Open);
            m_dctMenuItems.Add(MenuItemType.MIT_File_Open, item);

            //   Save Workbench
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_SAVE, "Menu_File_Save", m_DXperience.Workbook.Menu_File_Save);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_Save);
            m_dctMenuItems.Add(MenuItemType.MIT_File_Save, item);

            //   Save Workbench As
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_SAVEAS, "Menu_File_SaveAs", m_DXperience.Workbook.Menu_File_SaveAs);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_SaveAs);
            m_dctMenuItems.Add(MenuItemType.MIT_File_SaveAs, item);

            //   Revert Workbench
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_REVERT, "Menu_File_Revert", m_DXperience.Workbook.Menu_File_Revert);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_Revert);
            item.ItemShortcut = new BarShortcut(Keys.F12);
            m_dctMenuItems.Add(MenuItemType.MIT_File_Revert, item);

            //    Last Used Workbenches
            if (allowRestrictions)
            {
                subMenu = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_FILE_LASTUSED_WORKBENCHES) as BarSubItemPlus;
                subMenu.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_Open);
                this.m_dctMenuSubItems.Add(MenuType.MT_File_LU_Workbench, subMenu);

                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_LASTUSED_WORKBENCHES_CLEAR, "Menu_File_LUWorkbenches_Clear", m_DXperience.Workbook.Menu_File_LUWorkbenches_Clear);                                
                this.m_dctMenuItems.Add(MenuItemType.MIT_File_LU_Workbench_Clear, item);
            }

            //    Workbench
            if (MultiWorkbookAllowed)
            {
                // Without the multi-workbook option this submenu and its three items are never
                // created, so InitActiveMenuBar and the File toolbar skip them through
                // TryGetValue.
                subMenu = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_FILE_WORKBOOK) as BarSubItemPlus;
                m_dctMenuSubItems.Add(MenuType.MT_File_Workbook, subMenu);

                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_WORKBOOK_NEW, "Menu_File_Workbook_New", m_DXperience.Workbook.Menu_File_Workbook_New);
                item.ImageIndex = ImageManager.Instance.GetIndex(TBBooksImage.Book_New);
                m_dctMenuItems.Add(MenuItemType.MIT_File_Workbook_New, item);

                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_WORKBOOK_DUPLICATE, "Menu_File_Workbook_Duplicate", m_DXperience.Workbook.Menu_File_Workbook_Duplicate);
                item.ImageIndex = ImageManager.Instance.GetIndex(TBBooksImage.Book_Duplicate);
                m_dctMenuItems.Add(MenuItemType.MIT_File_Workbook_Duplicate, item);

                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_WORKBOOK_DELETE, "Menu_File_Workbook_Delete", m_DXperience.Workbook.Menu_File_Workbook_Delete);
                item.ImageIndex = ImageManager.Instance.GetIndex(TBBooksImage.Book_Delete);
                m_dctMenuItems.Add(MenuItemType.MIT_File_Workbook_Delete, item);
            }

            //   Archives
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_ARCHIVES_ADD, "Menu_File_Archives_Add", m_DXperience.Workbook.Menu_File_Archives_Add);
            m_dctMenuItems.Add(MenuItemType.MIT_File_Archives_Add, item);
            // Set Current is created only with the hardware licence; Add stays available in every
            // case.
            if (HardwareControlAllowed)// If hardware is not allow don't show the option in file menu archives, still need to be able to open them through workbench
            {
                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_ARCHIVES_SETCURRENT, "Menu_File_Archives_SetCurrent", m_DXperience.Workbook.Menu_File_Archives_SetCurrent);
                m_dctMenuItems.Add(MenuItemType.MIT_File_Archives_SetCurrent, item);
            }

            //   Load Recording
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_LOADRECORDING, "Menu_File_LoadRecording", m_DXperience.Workbook.Menu_File_LoadRecording);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_LoadRecording);
            m_dctMenuItems.Add(MenuItemType.MIT_File_LoadRecording, item);

            //   Export Recording
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_EXPORTRECORDING, "Menu_File_ExportRecording", m_DXperience.Workbook.Menu_File_ExportRecording);
            m_dctMenuItems.Add(MenuItemType.MIT_File_ExportRecording, item);

            //   Print Sheet
            subMenu = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_FILE_PRINT) as BarSubItemPlus;
            // The Print submenu is created empty; FillPrintMenu rebuilds its contents every time
            // it opens.
            subMenu.ImageIndex = ImageManager.Instance.GetIndex(TBMiscImage.Print);
            m_dctMenuSubItems.Add(MenuType.MT_File_Print, subMenu);

            //   Preferences
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_PREFERENCES, "Menu_File_Preferences", m_DXperience.Workbook.Menu_File_Preferences);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBMiscImage.Preferences);
            this.m_dctMenuItems.Add(MenuItemType.MIT_File_Preferences, item);

            if (allowRestrictions)
            {   //   Exit
                // Exit exists only on the primary workbook; AddLink skips it elsewhere.
                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_EXIT, "Menu_File_Exit", m_DXperience.Workbook.Menu_File_Exit);
                item.ImageIndex = ImageManager.Instance.GetIndex(TBMiscImage.ExitApplication);
                m_dctMenuItems.Add(MenuItemType.MIT_File_Exit, item);
            }
            #endregion

            if (allowRestrictions) // used to switch betwwen definer mode and user mode
            {
                // Definer
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_FILE_DEFINER_MODE, "Menu_File_Definer_Mode", m_DXperience.Workbook.Menu_File_Definer_Mode);
                // Definer mode is a check item, so a click flips its check mark and, through its
                // handler-name Tag, also runs the workbook's Menu_File_Definer_Mode.
                m_dctMenuItems.Add(MenuItemType.MIT_File_Definer_Mode, item);
            }

            #region Sub-Sub Menu items

            //Menu_Edit_Cut
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_EDIT_CUT, "Menu_Edit_Cut", new MenuItemDelegate(m_DXperience.Workbook.Menu_Edit_Cut));
            // The explicit delegate construction has the same effect as the method-group
            // conversion used for the other items.
            this.m_dctMenuItems.Add(MenuItemType.MIT_Edit_Cut, item);
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.X);

            //Menu_Edit_Copy
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_EDIT_COPY, "Menu_Edit_Copy", m_DXperience.Workbook.Menu_Edit_Copy);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Edit_Copy, item);
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.C);

            //Menu_Edit_Paste
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_EDIT_PASTE, "Menu_Edit_Paste", m_DXperience.Workbook.Menu_Edit_Paste);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Edit_Paste, item);
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.V);

            //Menu_Edit_Copy_From_File
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_EDIT_COPY_TO_FILE, "Menu_Edit_Copy_From_File", m_DXperience.Workbook.Menu_Edit_Copy_To_File);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Edit_Copy_From_File, item);

            //Menu_Edit_Paste_From_File
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_EDIT_PASTE_FROM_FILE, "Menu_Edit_Paste_From_File", m_DXperience.Workbook.Menu_Edit_Paste_From_File);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Edit_Paste_From_File, item);

            //Menu_Edit_Delete
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_EDIT_DELETE, "Menu_Edit_Delete", m_DXperience.Workbook.Menu_Edit_Delete);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Edit_Delete, item);

            #endregion

            #region Sub-Sub Menu Items
            //Control
            //   Preview
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_PREVIEW, "Menu_Control_Preview", m_DXperience.Workbook.Menu_Control_Preview);
            item.ItemShortcut = new BarShortcut(Keys.F7);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.Preview);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Preview, item);

            //   Pause
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_PAUSE, "Menu_Control_Pause", m_DXperience.Workbook.Menu_Control_Pause);
            item.ItemShortcut = new BarShortcut(Keys.F7);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.Pause);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Pause, item);

            //   Run
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_RUN, "Menu_Control_Run", m_DXperience.Workbook.Menu_Control_Run);
            item.ItemShortcut = new BarShortcut(Keys.F4);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.Run);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Run, item);

            //   Resume
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_RESUME, "Menu_Control_Resume", m_DXperience.Workbook.Menu_Control_Resume);
            item.ItemShortcut = new BarShortcut(Keys.F4);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.Resume);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Resume, item);

            //   Stop
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_STOP, "Menu_Control_Stop", m_DXperience.Workbook.Menu_Control_Stop);
            item.ItemShortcut = new BarShortcut(Keys.F5);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.Stop);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Stop, item);

            //   Trigger
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_TRIGGER, "Menu_Control_Trigger", m_DXperience.Workbook.Menu_Control_Trigger);
            item.ItemShortcut = new BarShortcut(Keys.F8);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.Trigger);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Trigger, item);

            //   Voice Mark
            item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_CONTROL_VOICEMARK, "Menu_Control_VoiceMark", m_DXperience.Workbook.Menu_Control_VoiceMark);
            // Voice mark is a check item, so F9 or a click both toggles its check mark and runs
            // its handler.
            item.ItemShortcut = new BarShortcut(Keys.F9);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.VoiceMark);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_VoiceMark, item);

            //   Zero Balance
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_BALANCE_BALANCE, "Menu_Control_Balance_Balance", m_DXperience.Workbook.Menu_Control_Balance_Balance);
            item.ImageIndex = ImageManager.Instance.GetIndex(ZeroBalanceImage.Balance);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Balance_Balance, item);

            //   Zero Balance Undo
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_BALANCE_BALANCE_UNDO, "Menu_Control_Balance_Balance_Undo", m_DXperience.Workbook.Menu_Control_Balance_Balance_Undo);
            item.ImageIndex = ImageManager.Instance.GetIndex(ZeroBalanceImage.BalanceUndo);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Balance_Balance_Undo, item);

            //   Verify Bridge
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_BALANCE_BALANCE_VERIFY_BRIDGE, "Menu_Control_Balance_Balance_Verify_Bridge", m_DXperience.Workbook.Menu_Control_Balance_Balance_Verify_Bridge);
            item.ImageIndex = ImageManager.Instance.GetIndex(ZeroBalanceImage.BalanceVerifyBridge);

            //   Get CSS
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_CSS, "Menu_Control_Css", m_DXperience.Workbook.Menu_Control_Css);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.Css);
            // The Css item is linked into the Control menu only, not onto the acquisition toolbar.
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Css, item);

            //   Reboot
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_CONTROL_REBOOT, "Menu_Control_Reboot", m_DXperience.Workbook.Menu_Control_Reboot);
            item.ImageIndex = ImageManager.Instance.GetIndex(TBAcqControlImage.Reboot);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Control_Reboot, item);
            #endregion

            #region Sub-Sub Menu Items
            //Menu_Logfile_Enable
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_LOGFILE_ENABLE, "Menu_Logfile_Enable", m_DXperience.Workbook.Menu_Logfile_Enable);
            item.ImageIndex = ImageManager.Instance.GetIndex(LogfileToolsImage.Enable);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Logfile_Enable, item);

            //Menu_Logfile_Configuration
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_LOGFILE_CONFIGURATION, "Menu_Logfile_Configuration", m_DXperience.Workbook.Menu_Logfile_Configuration);
            item.ImageIndex = ImageManager.Instance.GetIndex(LogfileToolsImage.Configuration);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Logfile_Configuration, item);

            //Menu_Logfile_Append_to_log
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_LOGFILE_APPEND_TO_LOG, "Menu_Logfile_Append_to_log", m_DXperience.Workbook.Menu_Logfile_Append_to_log);
            // Ctrl+L reaches the Append to log item from both the Automation menu and the log-file
            // toolbar, since both link this same item.
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.L);
            item.ImageIndex = ImageManager.Instance.GetIndex(LogfileToolsImage.Append);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Logfile_Append_to_log, item);

            //Menu_Logfile_Clear_Log
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_LOGFILE_CLEAR_LOG, "Menu_Logfile_Clear_Log", m_DXperience.Workbook.Menu_Logfile_Clear_Log);
            item.ImageIndex = ImageManager.Instance.GetIndex(LogfileToolsImage.Clear);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Logfile_Clear_Log, item);

            //Menu_Logfile_View_Last_Log_Entries import log into excel and open
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_LOGFILE_OPEN_IN_EXCEL, "Menu_Logfile_Open_In_Excel", m_DXperience.Workbook.Menu_Logfile_Open_In_Excel);
            item.ImageIndex = ImageManager.Instance.GetIndex(LogfileToolsImage.ViewLast);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Logfile_Open_In_Excel, item);
            #endregion

            #region Sub-Sub Menu Items
            //Menu_Automation_Process_Display
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_AUTOMATION_PROCESS_DISPLAY, "Menu_Automation_Process_Display", m_DXperience.Workbook.Menu_Automation_Process_Display);
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.M);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Automation_Process_Display, item);

            //Menu_Automation_Display
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_AUTOMATION_DISPLAY, "Menu_Automation_Display", m_DXperience.Workbook.Menu_Automation_Display);
            // Ctrl+Shift+Alt+M is kept apart from the Ctrl+M shortcut of the process display item
            // above.
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.Shift | Keys.Alt | Keys.M);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Automation_Display, item);

            //Menu_Automation_Files
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_AUTOMATION_FILES, "Menu_Automation_Files", m_DXperience.Workbook.Menu_Automation_Files);
            item.ItemShortcut = new BarShortcut(Keys.Control | Keys.Shift | Keys.Alt | Keys.B);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Automation_Files, item);

            //Menu_Automation_Acq
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_AUTOMATION_ACQ, "Menu_Automation_Acq", m_DXperience.Workbook.Menu_Automation_Acq);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Automation_Acq, item);

            //Menu_Merge_Files
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_MERGE_FILES, "Menu_Merge_Files", m_DXperience.Workbook.Menu_Merge_Files);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Merge_Files, item);

            //Menu_Word_Reporting
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_WORD_REPORTING, "Menu_Word_Reporting", m_DXperience.Workbook.Menu_Word_Reporting);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Word_Reporting, item);

            //Menu_Word_Quick_Report
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_WORD_QUICK_REPORT, "Menu_Word_Quick_Report", m_DXperience.Workbook.Menu_Word_Quick_Report);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Word_Quick_Report, item);

            //            Script Manager
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_SCRIPT_MANAGER, "Menu_Script_Manager", m_DXperience.Workbook.Menu_Script_Manager);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Script_Manager, item);
            #endregion

            #region Sub Sub Menu Items
            // Without primary-workbook status none of the Window items below exist, and
            // InitActiveMenuBar skips their links too.
            if (allowRestrictions) // only the primary workbook gets the window items
            {
                //Menu_Windows_TreeHardware
                if (HardwareControlAllowed)
                {
                    item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_TREEHARDWARE);
                    // These items have no handler name; the Tag is replaced by MENUITEM_DOCKCTRL
                    // so clicks toggle the docking pane through ToggleDockingControl.
                    item.Tag = MENUITEM_DOCKCTRL;
                    this.m_dctMenuItems.Add(MenuItemType.MIT_Window_TreeHardware, item);
                }

                //Menu_Windows_TreeRecording
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_TREERECORDING);
                item.Tag = MENUITEM_DOCKCTRL;
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_TreeRecording, item);

                //Menu_Windows_TreeVariables
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_TREEVARIABLES);
                item.Tag = MENUITEM_DOCKCTRL;
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_TreeVariables, item);

                //Menu_Windows_TreeProperites
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_TREEPROPERTIES);
                item.Tag = MENUITEM_DOCKCTRL;
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_TreeProperties, item);

                //Menu_Windows_TreeSensors
                if (HardwareControlAllowed)
                {
                    item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_TREESENSORS);
                    item.Tag = MENUITEM_DOCKCTRL;
                    this.m_dctMenuItems.Add(MenuItemType.MIT_Window_TreeSensors, item);
                }

                //Menu_Windows_Acq_Controls
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_ACQCONTROLS);
                item.Tag = MENUITEM_DOCKCTRL;
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_Acq_Controls, item);

                //Window_AutomationProgress
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_AUTOMATION_PROGRESS, "Menu_Window_AutomationProgress", m_DXperience.Workbook.Menu_Window_AutomationProgress);
                // Unlike its neighbours this check item keeps its handler-name Tag, so a click
                // goes through the static handler table instead of the docking toggle.
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_AutomationProgress, item);

                //Menu_Windows_Status
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_STATUS);
                item.Tag = MENUITEM_DOCKCTRL;
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_Status, item);

                if (HardwareControlAllowed)
                {
                    //Menu_Windows_StoragePerformance
                    item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_STORAGEPERFORMANCE);
                    item.Tag = MENUITEM_DOCKCTRL;
                    this.m_dctMenuItems.Add(MenuItemType.MIT_Window_StoragePerformance, item);
                    //Menu_Windows_ContinuousWritingRateDetails
                    item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_WINDOW_CONT_WRITING_RATE_DETAILS, "Menu_Window_ContinuousWritingRateDetails", m_DXperience.Workbook.Menu_Window_ContinuousWritingRateDetails);
                    // This button keeps its handler-name Tag and runs
                    // Menu_Window_ContinuousWritingRateDetails on a click.
                    this.m_dctMenuItems.Add(MenuItemType.MIT_Window_ContinuousWritingRateDetails, item);
                }

                //Menu_Windows_CurNavKeys
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_CURNAVKEYS);
                item.Tag = MENUITEM_DOCKCTRL;
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_CurNavKeys, item);

                //Menu_Windows_PerceptionKeys
                item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_PERCEPTIONKEYS);
                item.Tag = MENUITEM_DOCKCTRL;
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_PerceptionKeys, item);

                //Menu_Windows_CurNavKeys_Properties
                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_WINDOW_CURNAVKEYS_PROPERTIES, "Menu_Window_NavigationKeysProperties", m_DXperience.Workbook.Menu_Window_NavigationKeysProperties);
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_CurNavKeys_Properties, item);

                //Menu_Item_UserKeys_AddNew
                item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_WINDOW_USERKEYS_ADDNEW, "Menu_Window_UserKeys_AddNew", m_DXperience.Workbook.Menu_Window_UserKeys_AddNew);
                // The Add New item is the fixed first entry that FillUserKeysMenu re-adds to the
                // User Keys submenu on every popup.
                this.m_dctMenuItems.Add(MenuItemType.MIT_Window_UserKeys_AddNew, item);

                //Menu_WindowsTreeProblem check box
                if (HardwareControlAllowed)
                {
                    item = CreateBarItem(BarItemType.Check, Resources.IDS_MENU_WINDOW_TREEPROBLEM);
                    item.Tag = MENUITEM_DOCKCTRL;
                    this.m_dctMenuItems.Add(MenuItemType.MIT_Window_TreeProblem, item);
                }
            }
            #endregion

            #region Sub-Sub Menu Items

            //Menu_Sheets_ManageSheets
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_SHEETS_MANAGE, "Menu_Sheets_ManageSheets", m_DXperience.Workbook.Menu_Sheets_ManageSheets);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Sheets_ManageSheets, item);
            #endregion

            #region Sub-Sub Menus Items

            //Menus_Help_ViewHelp
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_VIEWHELP, "Menu_Help_ViewHelp", m_DXperience.Workbook.Menu_Help_ViewHelp);
            item.ItemShortcut = new BarShortcut(Keys.F1);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_ViewHelp, item);
            item.Visibility = PerceptionHelp.IsHelpAvailable ? BarItemVisibility.Always : BarItemVisibility.Never;
            // Enabled follows the help availability: it is true only when the line above chose
            // Always.
            item.Enabled = item.Visibility == BarItemVisibility.Always;

            //Menus_Help_UpdateSoftware
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_UPDATESOFTWARE, "Menu_Help_UpdateSoftware", m_DXperience.Workbook.Menu_Help_UpdateSoftware);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_UpdateSoftware, item);

            //Menus_Help_UpdateKey
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_UPDATEKEY, "Menu_Help_UpdateKey", m_DXperience.Workbook.Menu_Help_UpdateKey);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_UpdateKey, item);

            //Menus_Help_OpenDiagnosticsFolder
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_OPENDIAGNOSTICSFOLDER, "Menu_Help_OpenDiagnosticsFolder", m_DXperience.Workbook.Menu_Help_OpenDiagnosticsFolder);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_OpenDiagnosticsFolder, item);

            //Menus_Help_OpenCloudTool
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_OPENCLOUDTOOL, "Menu_Help_OpenCloudTool", m_DXperience.Workbook.Menu_Help_OpenCloudTool);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_OpenCloudTool, item);

            //Menus_Help_PerformanceTests
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_PERFORMANCETESTS, "Menu_Help_PerformanceTests", m_DXperience.Workbook.Menu_Help_PerformanceTests);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_PerformanceTests, item);

            //Menu_Help_Network_Connections
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_NETWORK_CONNECTIONS, "Menu_Help_Network_Connections", m_DXperience.Workbook.Menu_Help_Network_Connections);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_Network_Connections, item);

            //Menus_Help_About
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_ABOUT, "Menu_Help_About", m_DXperience.Workbook.Menu_Help_About);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_About, item);

            //Menu_Help_ReleaseNotes
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_HELP_RELEASE_NOTES, "Menu_Help_ReleaseNotes", m_DXperience.Workbook.Menu_Help_ReleaseNotes);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Help_Release_Notes, item);
            #endregion

            #region Sub-Sub Items

            //Menu_Definer_SetUpMenuRestrictions
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_DEFINER_SETUP_MENU_RESTRICTIONS, "Menu_Definer_SetUpMenuRestrictions", m_DXperience.Workbook.Menu_Definer_SetUpMenuRestrictions);
            // The Definer items are created for every workbook; InitActiveMenuBar links them into
            // the Definer menu unconditionally.
            this.m_dctMenuItems.Add(MenuItemType.MIT_Definer_SetUpMenuRestr, item);

            //Menu_Definer_SetUpControlRestrictions
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_DEFINER_SETUP_CONTROL_RESTRICTIONS, "Menu_Definer_SetUpControlRestrictions", m_DXperience.Workbook.Menu_Definer_SetUpControlRestrictions);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Definer_SetUpControlRestr, item);

            //Menu_Definer_SetPassword
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_DEFINER_SET_PASSWORD, "Menu_Definer_SetPassword", m_DXperience.Workbook.Menu_Definer_SetPassword);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Definer_SetPassword, item);

            //Menu_Definer_ChangePassword
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_DEFINER_CHANGE_PASSWORD, "Menu_Definer_ChangePassword", m_DXperience.Workbook.Menu_Definer_ChangePassword);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Definer_ChangePassword, item);

            //Menu_Definer_ClearPassword
            item = CreateBarItem(BarItemType.Button, Resources.IDS_MENU_DEFINER_CLEAR_PASSWORD, "Menu_Definer_ClearPassword", m_DXperience.Workbook.Menu_Definer_ClearPassword);
            this.m_dctMenuItems.Add(MenuItemType.MIT_Definer_ClearPassword, item);
            #endregion
        }
        /// <summary>
        /// Method responsible for setting up and populating the primary menu bar on the Menu BarManager.
        /// </summary>
        private void InitActiveMenuBar()
        {
            // The same primary-workbook test as in CreateBarItems, so the links made here match
            // the items that were created.
            bool allowRestrictions = (m_DXperience.Workbook is PrimaryWorkbook);

            // Apply the first layer of Menus

            //Menu_File
            BarSubItemPlus menuFile = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_FILE) as BarSubItemPlus;
            // Top-level menus are created here rather than in CreateBarItems; this overload adds
            // the link without a group break and sets the menu's visibility from whether its
            // MenuType is allowed.
            AddLink(this.m_BarManager.MainMenuPlus, menuFile, MenuType.MT_File);
            // Registering the menu lets SubMenu_Popup, GetMenu and the restriction code find it
            // later by type.
            this.m_dctMenuSubItems.Add(MenuType.MT_File, menuFile);

            // This overload looks the item up by type and skips it silently when it was not
            // created, so conditional items need no extra checks here.
            AddLink(menuFile, MenuItemType.MIT_File_New, false);
            // true starts a new group, which draws a separator above Load Experiment.
            AddLink(menuFile, MenuItemType.MIT_File_LoadExperiment, true);
            AddLink(menuFile, MenuItemType.MIT_File_SaveExperiment, false);
            AddLink(menuFile, MenuItemType.MIT_File_SaveExperimentAs, false);
            AddLink(menuFile, MenuItemType.MIT_File_CloseExperiment, false);
            // Links the Last Used Experiments submenu; on a non-primary workbook the key is absent
            // and nothing is added.
            AddLink(menuFile, MenuType.MT_File_LU_Experiment, false);
            AddLink(menuFile, MenuItemType.MIT_File_Open, true);
            AddLink(menuFile, MenuItemType.MIT_File_Save, false);
            AddLink(menuFile, MenuItemType.MIT_File_SaveAs, false);
            AddLink(menuFile, MenuItemType.MIT_File_Revert, false);
            AddLink(menuFile, MenuType.MT_File_LU_Workbench, false);

            BarSubItemPlus subMenu;
            // TryGetValue because this submenu exists only with the multi-workbook option.
            if (this.m_dctMenuSubItems.TryGetValue(MenuType.MT_File_Workbook, out subMenu))
            {
                AddLink(menuFile, subMenu, MenuType.MT_File_Workbook, true);
                AddLink(subMenu, MenuItemType.MIT_File_Workbook_New, false);
                AddLink(subMenu, MenuItemType.MIT_File_Workbook_Duplicate, false);
                AddLink(subMenu, MenuItemType.MIT_File_Workbook_Delete, false);
            }

            // The Archives submenu is created and linked here, its two items were made in
            // CreateBarItems.
            subMenu = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_FILE_ARCHIVES) as BarSubItemPlus;
            subMenu.ImageIndex = ImageManager.Instance.GetIndex(TBFileMenuImage.File_Archives);
            AddLink(menuFile, subMenu, MenuType.MT_File_Archives, false);
            this.m_dctMenuSubItems.Add(MenuType.MT_File_Archives, subMenu);

            AddLink(subMenu, MenuItemType.MIT_File_Archives_Add, false);
            if (HardwareControlAllowed)
            {
                AddLink(subMenu, MenuItemType.MIT_File_Archives_SetCurrent, false);
            }

            AddLink(menuFile, MenuItemType.MIT_File_LoadRecording, true);
            // Export starts its own group only when Load Recording is not allowed, so the
            // separator that Load Recording would carry still appears above the export item when
            // that item is hidden.
            AddLink(menuFile, MenuItemType.MIT_File_ExportRecording, !PerceptionObjectManager.Instance.Allowed(MenuItemType.MIT_File_LoadRecording));
            if (allowRestrictions)// used to switch betwwen definer mode and user mode
            {
                // Definer
                AddLink(menuFile, MenuItemType.MIT_File_Definer_Mode, true);
            }
            AddLink(menuFile, MenuType.MT_File_Print, true);
            AddLink(menuFile, MenuItemType.MIT_File_Preferences, false);
            if (allowRestrictions)
            {
                AddLink(menuFile, MenuItemType.MIT_File_Exit, true);
            }

            //Menu_Edit
            BarSubItemPlus menuEdit = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_EDIT) as BarSubItemPlus;
            AddLink(this.m_BarManager.MainMenuPlus, menuEdit, MenuType.MT_Edit);
            this.m_dctMenuSubItems.Add(MenuType.MT_Edit, menuEdit);

            AddLink(menuEdit, MenuItemType.MIT_Edit_Cut, false);
            AddLink(menuEdit, MenuItemType.MIT_Edit_Copy, false);
            AddLink(menuEdit, MenuItemType.MIT_Edit_Paste, false);
            AddLink(menuEdit, MenuItemType.MIT_Edit_Copy_From_File, true);
            AddLink(menuEdit, MenuItemType.MIT_Edit_Paste_From_File, false);
            AddLink(menuEdit, MenuItemType.MIT_Edit_Delete, true);

            // The whole Control menu, and its entry in m_dctMenuSubItems, exists only with the
            // hardware licence; UpdateMenu(MT_Control) then finds nothing without it.
            if (HardwareControlAllowed)
            {
                //Menu_Control
                BarSubItemPlus menuControl = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_CONTROL) as BarSubItemPlus;
                AddLink(this.m_BarManager.MainMenuPlus, menuControl, MenuType.MT_Control);
                this.m_dctMenuSubItems.Add(MenuType.MT_Control, menuControl);

                AddLink(menuControl, MenuItemType.MIT_Control_Preview, false);
                AddLink(menuControl, MenuItemType.MIT_Control_Pause, false);
                AddLink(menuControl, MenuItemType.MIT_Control_Run, false);
                AddLink(menuControl, MenuItemType.MIT_Control_Resume, false);
                AddLink(menuControl, MenuItemType.MIT_Control_Stop, false);
                AddLink(menuControl, MenuItemType.MIT_Control_Trigger, false);
                AddLink(menuControl, MenuItemType.MIT_Control_VoiceMark, false);
                AddLink(menuControl, MenuItemType.MIT_Control_Balance_Balance, true);
                AddLink(menuControl, MenuItemType.MIT_Control_Balance_Balance_Undo, false);
                AddLink(menuControl, MenuItemType.MIT_Control_Css, true);
                AddLink(menuControl, MenuItemType.MIT_Control_Reboot, true);
            }

            //Menu_Automation
            BarSubItemPlus menuAutomation = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_AUTOMATION) as BarSubItemPlus;
            AddLink(this.m_BarManager.MainMenuPlus, menuAutomation, MenuType.MT_Automation);
            this.m_dctMenuSubItems.Add(MenuType.MT_Automation, menuAutomation);

            AddLink(menuAutomation, MenuItemType.MIT_Logfile_Enable, true);
            AddLink(menuAutomation, MenuItemType.MIT_Logfile_Configuration, false);
            AddLink(menuAutomation, MenuItemType.MIT_Logfile_Append_to_log, true);
            AddLink(menuAutomation, MenuItemType.MIT_Logfile_Clear_Log, false);
            AddLink(menuAutomation, MenuItemType.MIT_Logfile_Open_In_Excel, false);

            AddLink(menuAutomation, MenuItemType.MIT_Automation_Process_Display, true);
            AddLink(menuAutomation, MenuItemType.MIT_Automation_Display, false);
            AddLink(menuAutomation, MenuItemType.MIT_Automation_Files, false);
            AddLink(menuAutomation, MenuItemType.MIT_Automation_Acq, false);
            AddLink(menuAutomation, MenuItemType.MIT_Merge_Files, true);
            AddLink(menuAutomation, MenuItemType.MIT_Word_Reporting, true);

            AddLink(menuAutomation, MenuItemType.MIT_Word_Quick_Report, false);
            // The Script Manager item is always created but is linked only when macros are
            // allowed.
            if (GlobalManager.Instance.MacrosAllowed)
            {
                AddLink(menuAutomation, MenuItemType.MIT_Script_Manager, true);
            }

            //Menu_Windows
            BarSubItemPlus menuWindows = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_WINDOW) as BarSubItemPlus;
            AddLink(this.m_BarManager.MainMenuPlus, menuWindows, MenuType.MT_Window);
            this.m_dctMenuSubItems.Add(MenuType.MT_Window, menuWindows);

            // The Window items were created only for the primary workbook, so linking them is
            // limited to the same case.
            if (allowRestrictions)// these dont need to show if looged into the collector or post processor
            {
                // Hardware-only entries such as TreeHardware, TreeSensors and TreeProblem are
                // missing without the licence and are skipped by AddLink.
                AddLink(menuWindows, MenuItemType.MIT_Window_TreeHardware, false);
                AddLink(menuWindows, MenuItemType.MIT_Window_TreeRecording, false);
                AddLink(menuWindows, MenuItemType.MIT_Window_TreeVariables, false);
                AddLink(menuWindows, MenuItemType.MIT_Window_TreeProperties, false);
                AddLink(menuWindows, MenuItemType.MIT_Window_TreeSensors, false);
                AddLink(menuWindows, MenuItemType.MIT_Window_TreeProblem, false);
                AddLink(menuWindows, MenuItemType.MIT_Window_PerceptionKeys, false);
                AddLink(menuWindows, MenuItemType.MIT_Window_Acq_Controls, false);
                AddLink(menuWindows, MenuItemType.MIT_Window_AutomationProgress, true);
                AddLink(menuWindows, MenuItemType.MIT_Window_Status, true);
                AddLink(menuWindows, MenuItemType.MIT_Window_StoragePerformance, true);
                AddLink(menuWindows, MenuItemType.MIT_Window_ContinuousWritingRateDetails, false);

                //Cursor Navigation sub menu
                subMenu = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_WINDOW_CURSORNAVIGATION) as BarSubItemPlus;
                // ImageIndex -1 leaves the submenu without an image.
                subMenu.ImageIndex = -1;
                AddLink(menuWindows, subMenu, MenuType.MT_Window_CursorNavigation, true);
                this.m_dctMenuSubItems.Add(MenuType.MT_Window_CursorNavigation, subMenu);
                AddLink(subMenu, MenuItemType.MIT_Window_CurNavKeys, false);
                AddLink(subMenu, MenuItemType.MIT_Window_CurNavKeys_Properties, false);

                //User Keys sub menu
                subMenu = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_WINDOW_USERKEYS) as BarSubItemPlus;
                subMenu.ImageIndex = -1;

                AddLink(menuWindows, subMenu, MenuType.MT_Window_UserKeys, false);
                this.m_dctMenuSubItems.Add(MenuType.MT_Window_UserKeys, subMenu);

                // Add New is linked at set-up time, but FillUserKeysMenu clears and rebuilds this
                // submenu on each popup.
                AddLink(subMenu, MenuItemType.MIT_Window_UserKeys_AddNew, false); // the first menu item - Add New User Key
            }

            //Menu_Windows_Toolbars
            BarSubItemPlus menuToolbars = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_WINDOW_TOOLBARS) as BarSubItemPlus;
            // The separator before Toolbars is only wanted when the primary-workbook Window items
            // sit above it, so allowRestrictions is passed as the group flag.
            AddLink(menuWindows, menuToolbars, MenuType.MT_Window_Toolbars, allowRestrictions);
            this.m_dctMenuSubItems.Add(MenuType.MT_Window_Toolbars, menuToolbars);

            //Menu_Sheets
            BarSubItemPlus menuSheets = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_SHEETS) as BarSubItemPlus;
            AddLink(this.m_BarManager.MainMenuPlus, menuSheets, MenuType.MT_Sheets);
            this.m_dctMenuSubItems.Add(MenuType.MT_Sheets, menuSheets);
            // Manage Sheets is linked here for the first display; FillSheetsMenu clears and
            // re-adds it together with the sheet list on each popup.
            AddLink(menuSheets, MenuItemType.MIT_Sheets_ManageSheets, false);

            //Menu_Definer
            BarSubItemPlus menuDefiner = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_DEFINER) as BarSubItemPlus;
            AddLink(this.m_BarManager.MainMenuPlus, menuDefiner, MenuType.MT_Definer);
            this.m_dctMenuSubItems.Add(MenuType.MT_Definer, menuDefiner);
            AddLink(menuDefiner, MenuItemType.MIT_Definer_SetUpMenuRestr, true);
            AddLink(menuDefiner, MenuItemType.MIT_Definer_SetUpControlRestr, false);
            AddLink(menuDefiner, MenuItemType.MIT_Definer_SetPassword, true);
            AddLink(menuDefiner, MenuItemType.MIT_Definer_ChangePassword, false);
            AddLink(menuDefiner, MenuItemType.MIT_Definer_ClearPassword, false);

            //Menu_Help
            BarSubItemPlus menuHelp = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_HELP) as BarSubItemPlus;
            AddLink(this.m_BarManager.MainMenuPlus, menuHelp, MenuType.MT_Help);
            this.m_dctMenuSubItems.Add(MenuType.MT_Help, menuHelp);

            //Menu_Help_ViewHelp
            AddLink(menuHelp, MenuItemType.MIT_Help_ViewHelp, false);
            //Menu_Help_UpdateSoftware
            AddLink(menuHelp, MenuItemType.MIT_Help_UpdateSoftware, true);
            //Menu_Help_UpdateKey
            AddLink(menuHelp, MenuItemType.MIT_Help_UpdateKey, false);
            //Menus_Help_OpenDiagnosticsFolder
            AddLink(menuHelp, MenuItemType.MIT_Help_OpenDiagnosticsFolder, true);
            //Menus_Help_OpenCloudTool
            AddLink(menuHelp, MenuItemType.MIT_Help_OpenCloudTool, false);
            //Menu_Help_PerformanceTests
            AddLink(menuHelp, MenuItemType.MIT_Help_PerformanceTests, false);
            //Menu_Help_Network_Connections
            AddLink(menuHelp, MenuItemType.MIT_Help_Network_Connections, false);
            //Menu_Help_ReleaseNotes
            AddLink(menuHelp, MenuItemType.MIT_Help_Release_Notes, false);
            //Menus_Help_About
            AddLink(menuHelp, MenuItemType.MIT_Help_About, false);
            //Menu_Dynamic
            BarSubItemPlus menuDynamic = CreateBarItem(BarItemType.Menu, Resources.IDS_MENU_DYNAMIC) as BarSubItemPlus;
            // The Dynamic menu starts empty and is renamed and filled by CopyMenus for the active
            // sheet.
            AddLink(this.m_BarManager.MainMenuPlus, menuDynamic, MenuType.MT_Dynamic);
            this.m_dctMenuSubItems.Add(MenuType.MT_Dynamic, menuDynamic);
        }

        /// <summary>
        /// Set up this MenuBarManager to include the following toolbars: 
        /// </summary>
        private void InitToolBars(bool deserializing)
        {

            BarPlus controlToolBar = null;

            // Non-primary workbooks get an extra Delete Workbook button on the File toolbar.
            bool bPrimaryWorkBook = (m_DXperience.Workbook is PrimaryWorkbook);

            // InitToolBars may run only once; m_dctToolBars must still be null.
            Win32.percLib32.PERC_ASSERT_ERROR(null == m_dctToolBars, "");
            m_dctToolBars = new Dictionary<ToolBarType, BarPlus>(6);



            // Initialize main toolbar
            BarPlus toolBar = CreateToolbar(m_BarManager, ToolBarType.TBT_File);
            // The toolbar caption comes from a resource string; FillToolbarsMenu uses it as the
            // entry text in the Toolbars submenu.
            toolBar.Text = Resources.IDS_BAR_FILE;
            toolBar.DockStyle = BarDockStyle.Top;
            // With no neighbour the bar is placed at dock row 0, column 0, the start of the top
            // dock chain.
            DockToCommandBar(toolBar, null/* the neighbour*/,
                                    DockPosition.Right);
            m_dctToolBars.Add(ToolBarType.TBT_File, toolBar);
            // The File toolbar can only float or dock at the top.
            toolBar.CanDockStyle = BarCanDockStyle.Floating | BarCanDockStyle.Top;

            AddLink(toolBar, MenuItemType.MIT_File_New, false);
            AddLink(toolBar, MenuItemType.MIT_File_LoadExperiment, false);
            AddLink(toolBar, MenuItemType.MIT_File_Open, false);
            AddLink(toolBar, MenuItemType.MIT_File_LoadRecording, false);
            AddLink(toolBar, MenuItemType.MIT_File_Save, false);
            AddLink(toolBar, MenuItemType.MIT_File_SaveAs, false);
            // Workbook New starts a group; without the multi-workbook option the item does not
            // exist and the link is skipped.
            AddLink(toolBar, MenuItemType.MIT_File_Workbook_New, true);

            // Only non-primary workbooks show Delete Workbook on the toolbar.
            if (!bPrimaryWorkBook)
            {
                AddLink(toolBar, MenuItemType.MIT_File_Workbook_Delete, false);
            }

            if (HardwareControlAllowed)
            {
                //Initialize control toolbar
                controlToolBar = CreateToolbar(m_BarManager, ToolBarType.TBT_AcqControl);
                controlToolBar.Text = Resources.IDS_BAR_CONTROLS;
                m_dctToolBars.Add(ToolBarType.TBT_AcqControl, controlToolBar);
                controlToolBar.CanDockStyle = BarCanDockStyle.Floating | BarCanDockStyle.Top;

                AddLink(controlToolBar, MenuItemType.MIT_Control_Preview, false);
                AddLink(controlToolBar, MenuItemType.MIT_Control_Pause, false);
                AddLink(controlToolBar, MenuItemType.MIT_Control_Run, false);
                AddLink(controlToolBar, MenuItemType.MIT_Control_Resume, false);
                AddLink(controlToolBar, MenuItemType.MIT_Control_Stop, false);
                AddLink(controlToolBar, MenuItemType.MIT_Control_Trigger, false);
                AddLink(controlToolBar, MenuItemType.MIT_Control_VoiceMark, false);

                // The acquisition bar is docked one column to the right of the File bar.
                DockToCommandBar(controlToolBar, toolBar/* the neighbour*/,
                                        DockPosition.Right);
            }
            else
            {
                // Without hardware there is no acquisition bar, so the File bar becomes the
                // neighbour for the log-file bar.
                controlToolBar = toolBar;
            }

            if (HardwareControlAllowed)
            {
                BarPlus zeroBalanceToolbar = null;
                //Initialize zero balance toolbar
                zeroBalanceToolbar = CreateToolbar(m_BarManager, ToolBarType.TBT_ZeroBalance);
                zeroBalanceToolbar.Text = Resources.IDS_BAR_ZEROBALANCE;
                m_dctToolBars.Add(ToolBarType.TBT_ZeroBalance, zeroBalanceToolbar);
                zeroBalanceToolbar.CanDockStyle = BarCanDockStyle.Floating | BarCanDockStyle.Top;
                AddLink(zeroBalanceToolbar, MenuItemType.MIT_Control_Balance_Balance, false);
                AddLink(zeroBalanceToolbar, MenuItemType.MIT_Control_Balance_Balance_Undo, false);

                // dock
                DockToCommandBar(zeroBalanceToolbar, controlToolBar/* the neighbour*/,
                                        DockPosition.Right);

                // controlToolBar now names the last bar in the chain. With hardware the bars run
                // File, AcqControl, ZeroBalance, LogFile, Dynamic from left to right; without it
                // File, LogFile, Dynamic.
                controlToolBar = zeroBalanceToolbar;
            }

            //Initialize logfile toolbar
            BarPlus logfileToolBar = CreateToolbar(m_BarManager, ToolBarType.TBT_LogFile);
            logfileToolBar.Text = Resources.IDS_BAR_LOGFILE;
            m_dctToolBars.Add(ToolBarType.TBT_LogFile, logfileToolBar);
            logfileToolBar.CanDockStyle = BarCanDockStyle.Floating | BarCanDockStyle.Top;
            AddLink(logfileToolBar, MenuItemType.MIT_Logfile_Enable, true);
            AddLink(logfileToolBar, MenuItemType.MIT_Logfile_Configuration, false);
            AddLink(logfileToolBar, MenuItemType.MIT_Logfile_Append_to_log, true);
            AddLink(logfileToolBar, MenuItemType.MIT_Logfile_Clear_Log, false);
            AddLink(logfileToolBar, MenuItemType.MIT_Logfile_Open_In_Excel, false);

            DockToCommandBar(logfileToolBar, controlToolBar/* the neighbour*/,
                                    DockPosition.Right);

            //Initialize dynamic toolbar
            BarPlus dynamicToolBar = CreateToolbar(m_BarManager, ToolBarType.TBT_Dynamic);
            dynamicToolBar.Text = Resources.IDS_BAR_DYNAMIC;
            m_dctToolBars.Add(ToolBarType.TBT_Dynamic, dynamicToolBar);
            dynamicToolBar.CanDockStyle = BarCanDockStyle.Floating | BarCanDockStyle.Top;
            // The Dynamic toolbar is docked last with no links; CopyMenus fills it for the active
            // sheet.
            DockToCommandBar(dynamicToolBar, logfileToolBar, DockPosition.Right);
        }


        /// <summary>
        /// Function to create new toolbar
        /// </summary>
        /// <param name="barmanager"></param>
        /// <param name="toolbartype"></param>
        /// <returns></returns>
        private BarPlus CreateToolbar(BarManagerPlus barmanager, ToolBarType toolbartype)
        {
            // The bar Id is produced by BarPlus.GetUniqueId from the owner and toolbar type;
            // FillToolbarsMenu gives the matching check item that Id, and ToggleToolbar finds the
            // bar by it.
            BarPlus tb = new BarPlus(BarPlus.GetUniqueId(m_DXperience, toolbartype));
            tb.BarName = toolbartype.ToString();
            // A bar whose type is not allowed is created and stored in m_dctToolBars but not
            // attached to the manager, so it is absent from m_BarManager.Bars until
            // UpdateMenusAndToolbarRestrictions adds it.
            if (PerceptionObjectManager.Instance.Allowed(toolbartype))
            {
                tb.Manager = barmanager;
            }
            return (tb);
        }

        #endregion Init Menubars

        #region AddLink

        /// <summary>
        /// Method to add a new BarItem to a submenu's link collection.
        /// </summary>
        private void AddLink(BarSubItemPlus parent, MenuItemType menuitemtype, bool beginGroup)
        {
            BarItem item;
            // A type that was not created is skipped without any error.
            if (m_dctMenuItems.TryGetValue(menuitemtype, out item))
            {
                AddLink(parent, item, menuitemtype, beginGroup);
            }
        }

        /// <summary>
        /// add a barItem to BarSubItemPlus
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="item"></param>
        /// <param name="beginGroup"></param>
        private void AddLink(BarSubItemPlus parent, BarItem item, MenuItemType menuitemtype, bool beginGroup)
        {
            parent.LinksPersistInfo.Add(new LinkPersistInfo(item, beginGroup));
            // Visibility follows whether the item type is allowed; an item linked both on a menu
            // and on a toolbar gets the same result each time, since the type is the same.
            item.Visibility = (PerceptionObjectManager.Instance.Allowed(menuitemtype) ? (BarItemVisibility.Always) : BarItemVisibility.Never);
        }

        /// <summary>
        /// Method to add a submenu to a menu's link collection.
        /// </summary>
        private void AddLink(BarSubItemPlus parent, MenuType menutype, bool beginGroup)
        {
            BarSubItemPlus item;
            if (this.m_dctMenuSubItems.TryGetValue(menutype, out item))
            {
                AddLink(parent, item, menutype, beginGroup);
            }
        }

        /// <summary>
        /// add a MenuType to a BarSubItemPlus
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="item"></param>
        /// <param name="beginGroup"></param>
        private void AddLink(BarSubItemPlus parent, BarItem item, MenuType menutype, bool beginGroup)
        {
            parent.LinksPersistInfo.Add(new LinkPersistInfo(item, beginGroup));
            // Visibility of a linked submenu follows whether its MenuType is allowed.
            item.Visibility = (PerceptionObjectManager.Instance.Allowed(menutype) ? (BarItemVisibility.Always) : BarItemVisibility.Never);
        }

        /// <summary>
        /// add MenuItemType to BarPlus
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="menuitemtype"></param>
        /// <param name="beginGroup"></param>
        private void AddLink(BarPlus owner, MenuItemType menuitemtype, bool beginGroup)
        {
            BarItem item;
            if (m_dctMenuItems.TryGetValue(menuitemtype, out item))
            {
                AddLink(owner, item, menuitemtype, beginGroup);
            }
        }

        /// <summary>
        /// add BarItem to BarPlus
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="item"></param>
        /// <param name="beginGroup"></param>
        private void AddLink(BarPlus owner, BarItem item, MenuItemType menuitemtype, bool beginGroup)
        {
            owner.LinksPersistInfo.Add(new LinkPersistInfo(item, beginGroup));
            // Toolbar links get their visibility from the same allowed test as menu links.
            item.Visibility = (PerceptionObjectManager.Instance.Allowed(menuitemtype) ? (BarItemVisibility.Always) : BarItemVisibility.Never);
        }

        /// <summary>
        /// add barItem to BarPlus
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="item"></param>
        private void AddLink(BarPlus owner, BarItem item, MenuType menutype)
        {
            // Places the item in the current group without a separator.
            AddLink(owner, item, menutype, false);// Means don't create new group rather the item is placed in the previous group
        }

        /// <summary>
        /// add BarItem to BarPlus
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="item"></param>
        /// <param name="beginGroup"></param>
        private void AddLink(BarPlus owner, MenuType menutype, bool beginGroup)
        {
            BarSubItemPlus item;
            if (m_dctMenuSubItems.TryGetValue(menutype, out item))
            {
                AddLink(owner, item, menutype, beginGroup);
            }
        }

        /// <summary>
        /// add barItem to BarPlus
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="item"></param>
        /// <param name="beginGroup"></param>
        private void AddLink(BarPlus owner, BarItem item, MenuType menuType, bool beginGroup)
        {
            owner.LinksPersistInfo.Add(new LinkPersistInfo(item, beginGroup));

            item.Visibility = PerceptionObjectManager.Instance.Allowed(menuType) ? BarItemVisibility.Always : BarItemVisibility.Never;

            // The Dynamic menu header gets the skin's active-item colours so it stands out from
            // the other top-level menus.
            if (menuType == MenuType.MT_Dynamic)
            {
                item.ItemAppearance.Normal.BackColor = BELROFENSkin.ActiveItemBackground;
                item.ItemAppearance.Normal.ForeColor = BELROFENSkin.ActiveItemForeground;
                item.ItemAppearance.Normal.Options.UseBackColor = true;
                item.ItemAppearance.Normal.Options.UseForeColor = true;

                item.ItemAppearance.Hovered.ForeColor = BELROFENSkin.ActiveItemBackground;
                item.ItemAppearance.Hovered.Options.UseForeColor = true;
                item.ItemAppearance.Pressed.ForeColor = BELROFENSkin.ActiveItemBackground;
                item.ItemAppearance.Pressed.Options.UseForeColor = true;
                // The appearance object is kept in Tag; SetRestrictions reads it back to restore
                // these colours when the menu is allowed. Because this Tag is not a string,
                // BarManager_ItemClick skips its switch for this item.
                item.Tag = item.ItemAppearance;
            }
        }

        #endregion AddLink

        #region Populate Dynamic Menu

        /// <summary>
        /// populate dynamic menu
        /// </summary>
        /// <param name="baseID"></param>
        /// <param name="items"></param>
        private void PopulateDynamicMenu(int baseID, ToolStripItem[] items)
        {
            BarSubItemPlus dynamicMenu;
            if (!m_dctMenuSubItems.TryGetValue(MenuType.MT_Dynamic, out dynamicMenu))
            {
                return;
            }

            // Old links are removed before the refill; the matching dictionary entries were
            // already cleared by ResetMenuItemBindings in CopyMenus.
            BarManagerPlus.RemoveAllLinks(dynamicMenu);
            // With no items, including a null array, the menu is disabled and left empty.
            dynamicMenu.Enabled = (items != null) && (items.Length > 0);
            // The menu takes the sheet's base Id; GetUniqueId starts counting from this value plus
            // one.
            dynamicMenu.Id = baseID;
            // Applies the restriction colours and visibility to the menu header itself.
            SetRestrictions(dynamicMenu);

            if (dynamicMenu.Enabled)
            {
                PopulateDynamicToolBarOrMenu(baseID, dynamicMenu.ItemLinks, items);
            }
        }

        #endregion

        #region Event Handlers for BarManager

        /// <summary>
        /// Toggle Docking Handler
        /// </summary>
        /// <param name="menuItem"></param>
        private void ToggleDockingControl(BarItem menuItem)
        {
            // Only check items are handled; the pane's new state is the opposite of the item's
            // current Checked value.
            BarCheckItem checkItem = menuItem as BarCheckItem;
            if (checkItem == null)
            {
                return;
            }

            //Since these are all check menu items, set the "Checked" value to the opposite
            m_DXperience.DockingPanes.Toggle(checkItem, !checkItem.Checked);
        }

        /// <summary>
        /// Method to show/hide the selected toolbar's window
        /// </summary>
        /// <param name="menuItem"></param>
        private void ToggleToolbar(BarItem menuItem)
        {
            BarSubItemPlus parentMenu;
            // Without the Toolbars submenu nothing is toggled.
            if (!m_dctMenuSubItems.TryGetValue(MenuType.MT_Window_Toolbars, out parentMenu))
            {
                return;
            }

            BarPlus bar = null;
            // The clicked item carries the bar's Id, set in FillToolbarsMenu, so the bar is found
            // by Id; the main menu bar is excluded and is never toggled.
            for (int i = 0; i < m_BarManager.Bars.Count; i++)
            {
                BarPlus item = m_BarManager.Bars[i] as BarPlus;
                if ((item != null) && (item != m_BarManager.MainMenuPlus) && (item.Id == menuItem.Id))
                {
                    bar = item;
                    break;
                }
            }

            if (bar != null)
            {
                // Flips the current visibility; a bar not found by Id is left unchanged.
                bar.Visible = !bar.Visible;
            }
        }

        /// <summary>
        /// Method to print the selected sheet.
        /// </summary>
        private void ExecutePrintSheet(BarItem menuItem, PrintOption printOption)
        {
            // The caption was built in FillPrintMenu as the sheet name plus an accelerator and
            // "..."; removing the first accelerator and the dots recovers the name, for example
            // "Re&corder..." gives "Recorder".
            string activeSheetName = StripAcceleratedChar(menuItem.Caption);
            if (String.IsNullOrEmpty(activeSheetName))
            {
                return;
            }

            // Replace with null removes every "..." from the name.
            activeSheetName = activeSheetName.Replace("...", null);

            // The sheet is found by name; an unknown name returns null and nothing is printed.
            ISheet activeSheet = SheetManager.Instance[activeSheetName];
            if (activeSheet == null)
            {
                return;
            }

            // Only sheets implementing ICommon can print; others are ignored.
            if (activeSheet is ICommon)
            {
                (activeSheet as ICommon).Print(printOption);
            }
        }

        /// <summary>
        /// Method to print the selected sheet.
        /// </summary>
        private void ExecutePrintComponent(BarItem menuItem , PrintOption printOption)
        {
            // The caption built by FillPrintMenu has the form of a type text followed by the
            // component name in single quotes. For example "&Print 'Main'..." gives the Name group
            // "Main".
            const string FORMAT_PATTERN = @"(?<Type>.+) '(?<Name>.+)'";
            Regex regularExpressionMask = new Regex(FORMAT_PATTERN);

            Match regularExpressionMatch = regularExpressionMask.Match(menuItem.Caption);
            // A caption without a quoted name, such as the one used when no display was active,
            // does not match and nothing is printed.
            if (regularExpressionMatch.Success == false)
            {
                return;
            }

            string activeSheetComponent = regularExpressionMatch.Groups["Name"].Value;
            activeSheetComponent = StripAcceleratedChar(activeSheetComponent);
            if (string.IsNullOrEmpty(activeSheetComponent))
            {
                return;
            }

            // The component is looked up by name; an unknown name returns null.
            ISheetComponent activeSheet = ComponentManager.Instance[activeSheetComponent];
            if (activeSheet == null)
            {
                return;
            }

            ICommon printResult = activeSheet as ICommon;            
            // Print runs only when the component implements ICommon and reports that it can print.
            if ((printResult != null) && (printResult.CanExecute( CommonOption .Print )))
            {
                printResult.Print(printOption);
            }
        }

        /// <summary>
        /// Handler to call the selected dynamic menu item.
        /// </summary>
        private void ExecuteDynamicMenuItem(BarItem menuItem)
        {
            if (m_dctDynamicMenuItems == null)
            {
                return;
            }

            ToolStripItem item;
            // Only items built from the current sheet are in the dictionary; a click on any other
            // item with this tag does nothing.
            if (!m_dctDynamicMenuItems.TryGetValue(menuItem, out item))
            {
                return;
            }

            // Forwarding the click to the source item runs the sheet's own Click handlers.
            item.PerformClick();
            // For a ToolStripSplitButton, PerformButtonClick additionally raises its ButtonClick
            // event, which PerformClick alone does not raise.
            if (item is ToolStripSplitButton)
            {
                ((ToolStripSplitButton)item).PerformButtonClick();
            }
        }

        /// <summary>
        /// static menu items 
        /// </summary>
        /// <param name="menuItem"></param>
        private void ExecuteStaticMenuItem(BarItem menuItem)
        {
            // Disabled items and items without a string Tag run nothing.
            if (!menuItem.Enabled || string.IsNullOrEmpty(menuItem.Tag as string))
            {
                return;
            }

            if (m_dctStaticMenuItemHandlers == null)
            {
                return;
            }

            // A handler exception is reported through the assertion hook and traced with the item
            // Id, and does not travel further up into the bar manager's click handling.
            try
            {
                string handlerName = (menuItem.Tag as string);
                MenuItemDelegate handler;
                // A name with no registered delegate is ignored.
                if (m_dctStaticMenuItemHandlers.TryGetValue(handlerName, out handler))
                {
                    handler(menuItem);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                Trace.TraceError(Perception.Properties.Resources.IDS_MSG_MENUITEMHANDLERERROR, menuItem.Id, exc.Message);
            }
        }

        /// <summary>
        /// Handler to call the selected user keys menu item.
        /// </summary>
        private void ExecuteUserKeysMenuItem(BarItem menuItem)
        {
            // User key items are check items whose Id is the panel's Id (see FillUserKeysMenu), so
            // they use the same docking toggle.
            ToggleDockingControl(menuItem);
        }

        /// <summary>
        /// Executes click on menu item made by sheet manager
        /// </summary>
        /// <param name="menuItem"></param>
        private void ExecuteSheetsMenuItem(BarItem menuItem)
        {
            // A click with no item does nothing.
            if (menuItem == null)
            {
                return;
            }
            BarSubItemPlus sheetsMenu;
            if (!m_dctMenuSubItems.TryGetValue(MenuType.MT_Sheets, out sheetsMenu))
            {
                return;
            }

            foreach (ISheet sheet in m_SheetManager)
            {
                // FillSheetsMenu gave each entry the Sheets menu Id plus the sheet's base Id.
                // Example: menu Id 300 and a sheet with base Id 1200 give item Id 1500, so a click
                // on 1500 selects that sheet.
                if ((SheetManager.Instance.GetSheetBaseID(sheet) + sheetsMenu.Id) == menuItem.Id)
                {
                    // A hidden sheet is shown and marked Unselected; any other state hides it and
                    // marks it Hidden.
                    if (sheet.UIState == UIState.Hidden)
                    {
                        m_SheetManager.Show(sheet);
                        sheet.UIState = UIState.Unselected;
                    }
                    else
                    {
                        m_SheetManager.Hide(sheet);
                        sheet.UIState = UIState.Hidden;
                    }
                    // At most one sheet matches an item Id, so the search stops after it.
                    break;
                }
            }
        }

        #endregion Event Handlers for BarManager

        #region Other Methods

        #region Toolbar methods

        /// <summary>
        /// position the toolbar
        /// </summary>
        /// <param name="neighbour">aka window or docking panel</param>
        /// <param name="position"></param>
        private void DockToCommandBar(BarPlus barToDock, BarPlus neighbour, DockPosition position)
        {
            // With no neighbour the bar goes to the start of the dock area.
            if (neighbour == null)
            {
                barToDock.DockRow = 0;
                barToDock.DockCol = 0;
            }
            else
            {
                // The neighbour's row and column are read before the bar takes its dock style and
                // written back afterwards, so the neighbour keeps its place.
                int neighbourRow = neighbour.DockRow;
                int neighbourCol = neighbour.DockCol;
                barToDock.DockStyle = neighbour.DockStyle;
                neighbour.DockRow = neighbourRow;
                neighbour.DockCol = neighbourCol;

                switch (position)
                {
                    case DockPosition.Left:
                        {
                            barToDock.DockRow = neighbourRow;
                            if (neighbour.DockCol == 0)
                            {
                                neighbour.DockCol = 1;
                            }
                            barToDock.DockCol = neighbourCol - 1;
                        }
                        break;
                    case DockPosition.Right:
                        {
                            // Right means same row, next column: a neighbour at row 0, column 2
                            // puts this bar at row 0, column 3.
                            barToDock.DockRow = neighbourRow;
                            barToDock.DockCol = neighbourCol + 1;
                        }
                        break;
                    case DockPosition.Top:
                        {
                            if (neighbour.DockRow == 0)
                            {
                                neighbour.DockRow = 1;
                            }
                            barToDock.DockRow = neighbourRow - 1;
                            barToDock.DockCol = neighbourCol;
                        }
                        break;
                    case DockPosition.Bottom:
                        {
                            // Bottom means next row, same column: a neighbour at row 1, column 0
                            // puts this bar at row 2, column 0.
                            barToDock.DockRow = neighbourRow + 1;
                            barToDock.DockCol = neighbourCol;
                        }
                        break;
                    default:
                        // An unknown position returns without applying any dock position.
                        return;
                }
            }
            // The row and column only take effect once applied to the bar.
            barToDock.ApplyDockRowCol();
        }

        #endregion Toolbar methods

        #region Deserializer methods

        /// <summary>
        /// add dynamic toolbar
        /// </summary>
        /// <param name="baseID"></param>
        /// <param name="Items"></param>
        private void PopulateDynamicToolbar(int baseID, ToolStripItem[] Items)
        {
            // Before InitToolBars the toolbar dictionary is null and there is nothing to fill.
            if (m_dctToolBars == null)
            {
                return;
            }

            BarPlus barDynamic = null;
            if (!m_dctToolBars.TryGetValue(ToolBarType.TBT_Dynamic, out barDynamic))
            {
                return;
            }

            // Old links are removed before the sheet's toolbar items are added.
            BarManagerPlus.RemoveAllLinks(barDynamic);

            PopulateDynamicToolBarOrMenu(baseID, barDynamic.ItemLinks, Items);
            // Copies captions, tooltips, check states, enabled states and images from the source
            // items onto the new bar items.
            UpdateDynamicToolBarOrMenu(barDynamic.ItemLinks);
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Method to recreate the Dynamic Menu with items from a CMngChildWnd.
        /// </summary>
        private void ResetMenuItemBindings()
        {
            // The first call, from the constructor, only allocates the dictionary; there are no
            // bindings to remove yet.
            if (null == m_dctDynamicMenuItems)
            {
                m_dctDynamicMenuItems = new Dictionary<BarItem, ToolStripItem>(20);// allocate space for more than
                return;
            }

            //Don't foreach the DCTMenuItems since it's being modified
            List<BarItem> deleteItems = new List<BarItem>(m_dctDynamicMenuItems.Keys);

            //Remove all dynamic bar item bindings and members
            foreach (KeyValuePair<BarItem, ToolStripItem> item in m_dctDynamicMenuItems)
            {
                // Detaches the event handlers of each generated bar item according to its type.
                ClearBarTypeItem(item);

                // Source items of type ClonableToolStripMenuItem are disposed here; other
                // ToolStripItem kinds are left to their owner.
                Perception.Controls.ClonableToolStripMenuItem toolStripMenuItem = item.Value as Perception.Controls.ClonableToolStripMenuItem;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Dispose();
                }
            }
            // The dictionary is emptied before the bar items are disposed, so no lookup can reach
            // a disposed item.
            m_dctDynamicMenuItems.Clear();

            //Now remove the items from the dynamic bar
            foreach (BarItem item in deleteItems)
            {
                // The keys were copied into deleteItems beforehand, since the dictionary has
                // already been cleared.
                item.Dispose();
            }
        }

        /// <summary>
        /// Clear derived bar item of derived type, and remove bindings.
        /// Also, since the items are cloned, we need to dispose of their resources.
        /// </summary>
        private void ClearBarTypeItem(KeyValuePair<BarItem, ToolStripItem> kvp)
        {
            ToolStripItem item = kvp.Value;
            // The type is derived from the source item in the same way as when the bar item was
            // created, so it matches the class that was built.
            BarItemType type = GetBarItemType(item);

            switch (type)
            {
                case BarItemType.ComboBoxEdit:
                    ToolStripComboBox box = item as ToolStripComboBox;
                    var edit = (kvp.Key as BarEditItemPlus);
                    RepositoryItemComboBox repos = edit.Edit as RepositoryItemComboBox;

                    if (repos != null)
                    {
                        repos.EditValueChanged -=
                               (object sender, EventArgs e) =>
                               {
                                   string tag = repos.Tag as string;
                                   if (tag != null)
                                   {
                                       box.SelectedItem = tag;
                                   }
                               };

                        repos.EditValueChanging
                            -= (object sender, ChangingEventArgs e) =>
                        {
                            repos.Tag = e.NewValue;
                        };
                    }

                    break;
                case BarItemType.TextBox:
                    ToolStripTextBox myTextBox = item as ToolStripTextBox;
                    if (myTextBox != null)
                    {
                        var barKvp = kvp.Key as BarEditItem;
                        RepositoryItemTextEdit ReposText = barKvp.Edit as RepositoryItemTextEdit;
                        ReposText.Leave -=
                            ((object sender, EventArgs e) =>
                            {
                                string tag = ReposText.Tag as string;
                                if (tag != null)
                                {
                                    myTextBox.Text = tag;
                                }
                            });

                        ReposText.EditValueChanging
                            -= (object sender, ChangingEventArgs e) =>
                        {
                            ReposText.Tag = e.NewValue;
                        };
                    }
                    break;              
            }

            // Finally removes the Check or Menu handlers attached by CreateBarItemOfType.
            ClearBarItemOfType(type, kvp.Key);
        }

        public void CopyMenus(Perception.Sheets.ISheet sheet)
        {
            // While the update performance manager is running an action, the dynamic menus are
            // left as they are.
            if (Common.UpdatePerformanceManager.CurrentAction != Common.UpdatePerformanceManager.Action.None)
            {
                return;
            }

            BarSubItemPlus dynamicMenu;
            // Both the Dynamic menu and the Dynamic toolbar must exist; otherwise nothing is
            // copied.
            if (!m_dctMenuSubItems.TryGetValue(MenuType.MT_Dynamic, out dynamicMenu))
            {
                return;
            }

            BarPlus dynamicToolBar;
            if (!m_dctToolBars.TryGetValue(ToolBarType.TBT_Dynamic, out dynamicToolBar))
            {
                return;
            }

            // The previous sheet's bindings are dropped first, so m_dctDynamicMenuItems holds only
            // the items built below.
            ResetMenuItemBindings();

            // A disposed manager can no longer take new items, so the copy stops after the old
            // bindings were released.
            if (m_BarManager.IsDisposed)
            {
                return;
            }

            ToolStripItem[] dynamicMenuItems = null;
            if (sheet != null)
            {
                try
                {
                    // A sheet that fails to supply its menu is reported through the assertion
                    // hook, traced, and treated as having no items.
                    dynamicMenuItems = sheet.GetDynamicMenu();
                }

                catch (Exception exc)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                    Trace.TraceWarning("GetDynamicMenu for Sheet '{0}' failed: {1}", sheet.UserName, exc.StackTrace);
                    dynamicMenuItems = new ToolStripItem[0];
                }
            }

            if (dynamicMenuItems == null)
            {
                dynamicMenuItems = new ToolStripItem[0];
            }

            // The owner's general sheet actions are appended after the sheet's own items.
            ToolStripItem[] generalSheetMenu = m_DXperience.CreateSheetActionsMenu(0, sheet);
            bool bDividerNeeded = dynamicMenuItems.Length > 0;
            // Example: 3 sheet items and 2 general actions give 3 + 2 + 1 = 6 slots, with the
            // separator at index 3 and the actions at 4 and 5; with no sheet items there is no
            // separator and 2 slots.
            ToolStripItem[] allDynamicMenuItems = new ToolStripItem[dynamicMenuItems.Length + generalSheetMenu.Length + (bDividerNeeded ? 1 : 0)];
            dynamicMenuItems.CopyTo(allDynamicMenuItems, 0);
            if (bDividerNeeded)
            {
                allDynamicMenuItems[dynamicMenuItems.Length] = new ToolStripSeparator();
            }

            generalSheetMenu.CopyTo(allDynamicMenuItems, dynamicMenuItems.Length + (bDividerNeeded ? 1 : 0));

            // The base Id prefixes every generated item Id for this sheet and becomes the Dynamic
            // menu's Id.
            int nBaseID = SheetManager.Instance.GetSheetBaseID(sheet);
            PopulateDynamicMenu(nBaseID, allDynamicMenuItems);

            ToolStripItem[] dynamicToolbarItems = null;
            if (sheet != null)
            {
                try
                {
                    // Toolbar items get the same failure handling as the menu items above.
                    dynamicToolbarItems = sheet.GetDynamicToolBar();
                }
                catch (Exception exc)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                    Trace.TraceWarning("GetDynamicToolBar for Sheet '{0}' failed: {1}", sheet.UserName, exc.StackTrace);
                    dynamicToolbarItems = new ToolStripItem[0];
                }
            }

            if (dynamicToolbarItems == null)
            {
                dynamicToolbarItems = new ToolStripItem[0];
            }

            // The toolbar uses the same base Id and dictionary as the menu, so GetUniqueId already
            // sees the menu items added above.
            PopulateDynamicToolbar(nBaseID, dynamicToolbarItems);
            // name strings for the bar and the menu item
            if (sheet == null)
            {
                MenuItemData dynamicMenuItemData = new MenuItemData(Resources.IDS_MENU_DYNAMIC);
                // Without a sheet the menu gets the resource text, or "Sheet" if that text is
                // null.
                dynamicMenu.Caption = dynamicMenuItemData.Text ?? "Sheet";
                dynamicToolBar.Text = Resources.IDS_BAR_DYNAMIC;
            }
            else
            {
                // MenuName is preferred; UserName is used when it is empty.
                String sheetName = sheet.MenuName;
                if (String.IsNullOrEmpty(sheetName))
                {
                    sheetName = sheet.UserName;
                }

                // The Dynamic menu is skipped, so its own previous accelerator does not block a
                // letter for the new caption.
                List<BarItem> skipList = new List<BarItem>(1) { dynamicMenu };
                if (m_BarManager.MainMenuPlus != null)
                {
                    // The first letter of the name not already used as an accelerator by another
                    // top-level menu gets the accelerator. Example: if the others already use s
                    // and c, "Scope" becomes "Sc&ope".
                    dynamicMenu.Caption = CreateAcceleratedString(sheetName, m_BarManager.MainMenuPlus.LinksPersistInfo, skipList);
                }
                dynamicToolBar.Text = sheetName;
            }
        }

        /// <summary>
        /// add dynamic parent
        /// </summary>
        /// <param name="baseID"></param>
        /// <param name="parentLinks"></param>
        /// <param name="items"></param>
        internal void PopulateDynamicToolBarOrMenu(int baseID, BarItemLinkCollection parentLinks, ToolStripItem[] items)
        {
            // Starts from the highest Id in use; -1 means the Dynamic menu is missing and nothing
            // is added.
            int nextID = GetUniqueId();
            if (nextID == -1) return;
            PopulateDynamicToolBarOrMenu(baseID, parentLinks, items, m_dctDynamicMenuItems, ref nextID);
        }

        /// <summary>
        /// Method to populate the dynamic menu items for a Menu or a Toolbar with items from the sheet.
        /// </summary>
        /// <param name="baseID"></param>
        /// <param name="parentLinks"></param>
        /// <param name="items"></param>
        /// <param name="dictionary"></param>
        /// <param name="id"></param>
        internal void PopulateDynamicToolBarOrMenu(int baseID, BarItemLinkCollection parentLinks, ToolStripItem[] items, Dictionary<BarItem, ToolStripItem> dictionary, ref int id)
        {
            // Nothing is added for a null link collection or an empty item list.
            if ((parentLinks == null) || (items == null) || (items.Length == 0))
            {
                return;
            }

            bool beginGroup = false;
            foreach (ToolStripItem MenuItem in items)
            {
                if (MenuItem == null)
                {
                    continue;
                }

                // Separators do not become bar items; the next real item starts a group instead,
                // so consecutive separators collapse into one and a trailing separator adds
                // nothing.
                if (MenuItem is ToolStripSeparator)
                {
                    // group it with next one
                    beginGroup = true;
                    continue;
                }

                // The bar item's class follows the ToolStripItem type; its Id and caption come
                // from MenuItemData parsing the item's Text.
                BarItemType newItemType = GetBarItemType(MenuItem);
                BarItem barItem = CreateBarItemOfType(newItemType, MenuItem.Text);

                barItem.Enabled = MenuItem.Enabled;
                // An item that is not Available is hidden rather than removed.
                barItem.Visibility = MenuItem.Available ? BarItemVisibility.Always : BarItemVisibility.Never;

                /*
                    * Fix D00009662 Crash when Machine has a lot of Sensor Serial Numbers
                    *
                    * Dispose the old image before replacing because it was not released properly causing memory leak.
                    */
                if (barItem.Glyph != null)
                {
                    // Any glyph already set is disposed before the new image replaces it.
                    barItem.Glyph.Dispose();
                }
                // The source image is copied at 16×16 pixels for the bar item.
                barItem.Glyph = ImageHelper.GetResizedImage(MenuItem.Image, 16, 16);

                barItem.PaintStyle = ConvertDisplayStyle(MenuItem.DisplayStyle);
                // This Tag routes clicks on every generated item to ExecuteDynamicMenuItem.
                barItem.Tag = MENUITEM_DYNAMIC;


                BarCheckItem checkItem = barItem as BarCheckItem;
                if (checkItem != null)
                {
                    // Check items start with the source's checked state.
                    checkItem.Checked = GetToolStripItemCheckedState(MenuItem);
                }

                // shortcut? Shortcut case key case with string-Enum "A" instead "a"
                if (MenuItem is ToolStripMenuItem)
                {
                    ToolStripMenuItem mnuItem = MenuItem as ToolStripMenuItem;
                    // The source's shortcut keys are copied, so the same keys trigger the bar
                    // item.
                    barItem.ItemShortcut = new BarShortcut(mnuItem.ShortcutKeys);
                    // The shortcut display text is copied only when the source shows shortcuts and
                    // has such a text.
                    if ((MenuItem as ToolStripMenuItem).ShowShortcutKeys
                        && !string.IsNullOrEmpty(mnuItem.ShortcutKeyDisplayString))
                    {
                        barItem.ShortcutKeyDisplayString = mnuItem.ShortcutKeyDisplayString;
                    }
                }

                // set the ID to that of the subitem, so that ITC_Sheet will update
                // it as appropriate
                if (MenuItem.Tag != null)
                {
                    // A numeric Tag gives the Id as base Id plus that number, for example base
                    // 1000 and Tag 5 give 1005. A Tag that does not convert throws and leaves the
                    // Id from MenuItemData.
                    try
                    {
                        // read the ID as base ID - this is the offset into the
                        // dynamic menu item id range

                        var nBaseMenuItemID = Convert.ToInt32(MenuItem.Tag);

                        //Combine the dynamic menu item id with the id of the dynamic menu
                        barItem.Id = baseID + nBaseMenuItemID;
                    }
                    catch
                    {
                        // just ignore - don't generate the "id" part of
                        // the OnSheet_Item_Pressed messages
                    }
                }

                // The link is added with the group flag collected from any separator before it.
                parentLinks.Add(barItem, beginGroup);

                beginGroup = false;

                if (dictionary != null)
                {
                    // Each bar item is new, so the key is unique; the entry ties it to its source
                    // for clicks and refreshes.
                    dictionary.Add(barItem, MenuItem);
                }


                switch (newItemType)
                {
                    case BarItemType.ComboBoxEdit:
                        var comboBox = (MenuItem as ToolStripComboBox);
                        var editComboItem = (BarEditItemPlus)barItem;
                        RepositoryItemComboBox repos = editComboItem.Edit as RepositoryItemComboBox;

                        // The combo's entries are copied once; later changes in the source list
                        // are not tracked here.
                        foreach (object o in comboBox.ComboBox.Items)
                        {
                            repos.Items.Add(o);
                        }
                        barItem.PaintStyle = BarItemPaintStyle.CaptionInMenu;

                        barItem.Width = MenuItem.Width;

                        //Set the drop down state so that the user can't add items
                        repos.TextEditStyle = ConvertDropDownStyle(comboBox.DropDownStyle);

                        // Together with the EditValueChanging handler below, a selection in the
                        // bar's combo is written back to the source combo box through the
                        // repository Tag.
                        repos.EditValueChanged +=
                               (object sender, EventArgs e) =>
                               {
                                   string tag = repos.Tag as string;
                                   if (tag != null)
                                   {
                                       comboBox.SelectedItem = tag;
                                   }
                               };
                        // The new value is stored in the repository Tag while it changes;
                        // EditValueChanged then reads it from there.
                        repos.EditValueChanging
                        += (object sender, ChangingEventArgs e) =>
                        {
                            repos.Tag = e.NewValue;
                        };
                        break;
                    case BarItemType.TextBox:
                        var myTextBox = (MenuItem as ToolStripTextBox);
                        barItem.PaintStyle = BarItemPaintStyle.Standard;

                        barItem.Width = MenuItem.Width;
                        if (myTextBox == null)
                        {
                            break;
                        }
                        var barItemEdit = barItem as BarEditItem;
                        RepositoryItemTextEdit ReposText = barItemEdit.Edit as RepositoryItemTextEdit;
                        // Text typed into the bar editor is copied to the source text box when the
                        // editor loses focus, not on every keystroke.
                        ReposText.Leave +=
                        ((object sender, EventArgs e) =>
                        {
                            string tag = ReposText.Tag as string;
                            if (tag != null)
                            {
                                myTextBox.Text = tag;
                            }
                        });

                        // Each pending value is kept in the repository Tag until Leave copies it.
                        ReposText.EditValueChanging
                        += (object sender, ChangingEventArgs e) =>
                        {
                            ReposText.Tag = e.NewValue;
                        };
                        break;
                    case BarItemType.Menu:
                    case BarItemType.StringList:
                        // Only items with drop-down children are expanded; a control host is not a
                        // ToolStripDropDownItem, so StringList items stop here.
                        ToolStripDropDownItem dropDownItem = MenuItem as ToolStripDropDownItem;
                        if (dropDownItem == null || !dropDownItem.HasDropDownItems)
                        {
                            break;
                        }

                        BarSubItemPlus barSubItem = barItem as BarSubItemPlus;
                        if (barSubItem == null)
                        {
                            break;
                        }

                        ToolStripItem[] childItems = new ToolStripItem[dropDownItem.DropDownItems.Count];
                        dropDownItem.DropDownItems.CopyTo(childItems, 0);

                        // Children use the same base Id and dictionary, so nested items are
                        // forwarded and refreshed like top-level ones.
                        PopulateDynamicToolBarOrMenu(baseID, barSubItem.ItemLinks, childItems, dictionary, ref id);
                        break;
                    case BarItemType.Button:
                        if (barItem is BarButtonItemPlus)
                        {
                            // Plain buttons need nothing more; split buttons get a drop-down popup
                            // filled with their own items.
                            ToolStripSplitButton splitButton = MenuItem as ToolStripSplitButton;


                            BarButtonItemPlus button = barItem as BarButtonItemPlus;
                            // Set up dropdown on splitbutton
                            if (splitButton != null)
                            {
                                button.ButtonStyle = BarButtonStyle.DropDown;
                                var barPopup = new PopupMenuPlus(m_BarManager);
                                button.DropDownControl = barPopup;

                                ToolStripItem[] splitChildItems = new ToolStripItem[splitButton.DropDownItems.Count];
                                splitButton.DropDownItems.CopyTo(splitChildItems, 0);
                                // The split button's children are built into the popup the same
                                // way as submenu children.
                                PopulateDynamicToolBarOrMenu(baseID, barPopup.ItemLinks, splitChildItems, dictionary, ref id);
                            }
                        }
                        break; // no children to add
                }
            }

            // Restrictions are applied once all links of this level exist; nested levels apply
            // their own.
            SetRestrictions(parentLinks);
        }

        /// <summary>
        /// get unique Id 
        /// </summary>
        /// <returns></returns>
        private int GetUniqueId()
        {
            BarSubItemPlus dynamicMenu;
            if (!m_dctMenuSubItems.TryGetValue(MenuType.MT_Dynamic, out dynamicMenu))
            {
                return -1;
            }

            // Example: Dynamic menu Id 1000 with generated items 1001 and 1007 gives 1008.
            int nextID = dynamicMenu.Id + 1;
            if (m_dctDynamicMenuItems != null)
            {
                foreach (BarItem current in m_dctDynamicMenuItems.Keys)
                {
                    if (current.Id >= nextID)
                    {
                        nextID = current.Id + 1;
                    }
                }
            }

            return nextID;
        }

        /// <summary>
        /// Method to try to map the StringID to an enumerated ID.
        /// </summary>
        private BarItemType GetBarItemType(ToolStripItem MenuItem)
        {
            // ToolStripComboBox and ToolStripTextBox derive from ToolStripControlHost, so they
            // must be tested before the general host check below.
            if (MenuItem is ToolStripComboBox)
            {
                return BarItemType.ComboBoxEdit;
            }

            if (MenuItem is ToolStripTextBox)
            {
                return BarItemType.TextBox;
            }

            if (MenuItem is ToolStripControlHost)
            {
                return BarItemType.StringList;
            }

            if (MenuItem is ToolStripDropDownButton)
            {
                return BarItemType.Menu;
            }

            // A menu item with children becomes a submenu; without children it falls through to a
            // check item.
            if (MenuItem is ToolStripMenuItem && (MenuItem as ToolStripMenuItem).HasDropDownItems)
            {
                return BarItemType.Menu;
            }

            if (MenuItem is ToolStripSplitButton)
            {
                return BarItemType.Button;
            }

            if (MenuItem is ToolStripLabel)
            {
                return BarItemType.StaticText;
            }

            // Every remaining type, including plain buttons and menu items without children,
            // becomes a BarCheckItem whose check mark mirrors the source.
            return BarItemType.Check;
        }

        /// <summary>
        /// Null-safe method to toggle a toolbar's enabled status.
        /// </summary>
        /// <param name="barType"></param>
        public void UpdateToolBar(ToolBarType barType)
        {
            // Runs once for each workbook in the workbench that has a DXperience; the bar
            // refreshed each time is this instance's bar of the given type, and nothing happens
            // when this instance has no such bar.
            foreach (IWorkbook tempWB in GlobalManager.Instance.InternalWorkbench)
            {
                Workbook wb = tempWB as Workbook;
                if ((wb == null) || (wb.DXperience == null))
                {
                    continue;
                }

                BarPlus bar;
                if (!m_dctToolBars.TryGetValue(barType, out bar))
                {
                    continue;
                }

                UpdateBarItems(bar.LinksPersistInfo);
            }
        }

        /// <summary>
        /// Method to toggle the enabled status of items on the Dynamic Toolbar.
        /// </summary>
        public void UpdateDynamicToolBar()
        {
            BarPlus bar;
            // Only the Dynamic toolbar's live links are refreshed from their source items.
            if (m_dctToolBars.TryGetValue(ToolBarType.TBT_Dynamic, out bar))
            {
                UpdateDynamicToolBarOrMenu(bar.ItemLinks);
            }
        }

        /// <summary>
        /// Refreshes the control menu and the acquisition and zero-balance bars, then hides those
        /// two bars in User mode and shows them in any other mode, and finally reruns
        /// SetupWorkbook.
        /// </summary>
        public void UserModeChanged(UserMode newMode)
        {
            //Specify which control to hide/show
            BarPlus zeroBalanceBar = null;

            //First update all the toolbars...
            UpdateMenu(MenuType.MT_Control);
            UpdateToolBar(ToolBarType.TBT_AcqControl);
            UpdateToolBar(ToolBarType.TBT_ZeroBalance);

            // Update Toolbars a second time,if there are any issue with pervious setting?
            bool bMode = (newMode == UserMode.User);
            // The variable first holds the acquisition bar and is then reused for the zero-balance
            // bar.
            if (m_dctToolBars.TryGetValue(ToolBarType.TBT_AcqControl, out zeroBalanceBar)) // If in user then hide this bar
            {
                // In User mode bMode is true, so the bar becomes hidden; any other mode shows it.
                zeroBalanceBar.Visible = !bMode;
            }

            if (m_dctToolBars.TryGetValue(ToolBarType.TBT_ZeroBalance, out zeroBalanceBar))// If in user then hide this bar
            {
                zeroBalanceBar.Visible = !bMode;
            }

            //Now update the dynamic toolbar..
            SetupWorkbook();
        }

        /// <summary>
        /// Method to show the latest status of items on the passed-in LinkCollection...used for all toolbars.
        /// </summary>
        private void UpdateDynamicToolBarOrMenu(BarItemLinkCollection itemLinks)
        {
            // Nothing to refresh for a null or empty collection.
            if ((itemLinks == null) || (itemLinks.Count == 0))
            {
                return;
            }

            for (int i = 0; i < itemLinks.Count; i++)
            {
                BarItem item = itemLinks[i].Item;
                ToolStripItem MenuItem;
                // Only links whose item came from the current sheet are refreshed; static items in
                // the same collection are left alone.
                if (item != null && m_dctDynamicMenuItems.TryGetValue(item, out MenuItem) && (MenuItem != null))
                {
                    // Paint style is updated only for buttons and submenus.
                    if (item is BarButtonItemPlus || item is BarSubItemPlus)
                    {
                        item.PaintStyle = this.ConvertDisplayStyle(MenuItem.DisplayStyle);
                    }

                    // The tooltip text has its first accelerator removed before it becomes the
                    // SuperTip; an empty tip leaves the existing SuperTip in place.
                    String superTip = StripAcceleratedChar(MenuItem.ToolTipText);
                    // The caption is replaced by the source's current text, which may have changed
                    // since the item was built.
                    item.Caption = MenuItem.Text;
                    if (!String.IsNullOrEmpty(superTip))
                    {
                        item.SuperTip = new SuperToolTip();
                        item.SuperTip.Items.Add(superTip);
                    }

                    BarCheckItem checkItem = item as BarCheckItem;
                    if (checkItem != null)
                    {
                        checkItem.Checked = GetToolStripItemCheckedState(MenuItem);
                    }

                    item.Enabled = MenuItem.Enabled;
                    BarEditItemPlus editItem = item as BarEditItemPlus;
                    if (editItem != null)
                    {
                        // Edit items show the caption as their value after the refresh.
                        editItem.EditValue = item.Caption;
                    }

                    // Note this is only valid for ToolStripSplitButton, which has a dropdown
                    BarButtonItemPlus buttonItem = item as BarButtonItemPlus;
                    if (buttonItem != null)
                    {
                        // A split button's popup is refreshed recursively with its own items.
                        PopupMenuPlus barPopup = buttonItem.DropDownControl as PopupMenuPlus;
                        if (barPopup != null)
                        {
                            UpdateDynamicToolBarOrMenu(barPopup.ItemLinks);
                        }
                    }

                    // The new image is set first and the old glyph is disposed afterwards.
                    Image oldImage = item.Glyph;
                    item.Glyph = ImageHelper.GetResizedImage(MenuItem.Image, 16, 16);

                    if (oldImage != null)
                    {
                        oldImage.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Method to show the latest status of items on the passed-in LinkCollection
        /// </summary>
        /// <param name="itemLinks">Certain coomands are found on mutiple menus and toolbars, so update if appropriate</param>
        private void UpdateBarItems(LinksInfo itemLinks)
        {
            // Nothing to refresh for a null or empty collection.
            if ((itemLinks == null) || (itemLinks.Count == 0))
            {
                return;
            }

            for (int i = 0; i < itemLinks.Count; i++)
            {
                BarItem item = itemLinks[i].Item;
                ExecutableFunction func = ExecutableFunction.AutomationAcquisition;
                // Only items whose Id is an ExecutableFunction value are touched; the starting
                // value is replaced when the conversion succeeds.
                if (EnumHelper<ExecutableFunction>.TryGetEnumValue(item.Id, ref func) == true)
                {
                    // The item's enabled state comes from UIControl.UpdateItemStatus for that
                    // function and link.
                    item.Enabled = UIControl.UpdateItemStatus(m_DXperience, itemLinks[i].Link, func);
                }
            }
        }

        #endregion

        #region String Manipulation

        /// <summary>
        /// Removes any &amp.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        private string StripAcceleratedChar(string text)
        {
            // A null or empty text yields an empty string.
            if (String.IsNullOrEmpty(text))
            {
                return ("");
            }

            StringBuilder localText = new StringBuilder(text);
            // Removes only the first '&' that is followed by another character other than '&'.
            // Example: "&Print" gives "Print" and "A&&B" gives "A&B"; a lone '&' at the end stays.
            for (int i = 0; i < localText.Length; i++)
            {
                if ((localText[i] == '&') && (localText.Length - i > 1) && (localText[i + 1] != '&'))
                {
                    localText.Remove(i, 1);
                    break;
                }
            }

            return (localText.ToString());
        }

        /// <summary>
        /// Returns the accelerated character (if any) within the text.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        private char GetAcceleratedChar(string Text)
        {
            // A "&&" pair is skipped by the extra increment, so it never counts as an accelerator.
            // Example: "Save && &Exit" returns 'E'.
            for (int i = 0; i < Text.Length; i++)
            {
                if ((Text[i] == '&') && (Text.Length - i > 1))
                {
                    if (Text[i + 1] != '&')
                    {
                        return (Text[i + 1]);
                    }

                    i++;
                }
            }
            // (char)0 means the text has no accelerator.
            return ((Char)0); // No accelerator found
        }

        /// <summary>
        /// Returns a list of characters found in the top level of the given links info collection
        /// </summary>
        private List<char> GetUsedAccelerators(LinksInfo itemLinks, List<BarItem> skip)
        {
            Debug.Assert(itemLinks != null);

            List<char> usedAccelerators = new List<char>(itemLinks.Count);
            for (int i = 0; i < itemLinks.Count; i++)
            {
                // Items in the skip list do not reserve their accelerator letter.
                if ((skip == null) || (!skip.Contains(itemLinks[i].Item)))
                {
                    char accel = GetAcceleratedChar(itemLinks[i].Item.Caption);
                    if (accel != (Char)0)
                    {
                        // Letters are stored in lower case so the check in CreateAcceleratedString
                        // ignores case.
                        usedAccelerators.Add(Char.ToLower(accel));
                    }
                }
            }
            return (usedAccelerators);
        }

        /// <summary>
        /// this returns a new string with an accelerator character put on it.  Can handle pre-existing accelerators.
        /// </summary>
        private string CreateAcceleratedString(string text, LinksInfo itemLinks, List<BarItem> skip)
        {
            // Fix D00009662 Crash when Machine has a lot of Sensor Serial Numbers
            // The below code does not handle '&' correctly and thus ends up copying the '&' twice resulting in a string that is 2 times longer
            // than the original string. This fix takes care of this issue by replacing the '&' with '&&' which are interpreted correctly!
            text = Regex.Replace(text, "&", "&&");

            // Letters already taken by the other items in the collection.
            List<char> tempUsedAccels = GetUsedAccelerators(itemLinks, skip);
            // Capacity leaves room for the one '&' that may be inserted.
            StringBuilder buildText = new StringBuilder(text, (text.Length + 1));
            // The '&' goes before the first character whose lower-case form is not taken. Example:
            // with r and e taken, "Recorder..." becomes "Re&corder..."; if every character is
            // taken, no accelerator is added.
            for (int j = 0; j < buildText.Length; j++)
            {
                if (!tempUsedAccels.Contains(Char.ToLower(buildText[j])))
                {
                    buildText.Insert(j, '&');
                    break;
                }
            }

            return (buildText.ToString());
        }

        #endregion String Manipulation

        #region Utilities

        private TextEditStyles ConvertDropDownStyle(System.Windows.Forms.ComboBoxStyle dropDownStyle)
        {
            // Only DropDownList disables typing in the bar's combo box; the other combo styles
            // allow free text.
            if (dropDownStyle != ComboBoxStyle.DropDownList)
            {
                return TextEditStyles.Standard;
            }
            else
            {
                return TextEditStyles.DisableTextEditor;
            }
        }

        /// <summary>
        /// Converts XtraBars BarItemPaintStyle base on ToolStripItemDisplayStyle
        /// </summary>
        /// <param name="displayStyle"></param>
        /// <returns></returns>
        private BarItemPaintStyle ConvertDisplayStyle(ToolStripItemDisplayStyle displayStyle)
        {
            // Maps the WinForms display style onto the nearest paint style; Image maps to
            // CaptionInMenu, and unknown values fall back to Standard.
            switch (displayStyle)
            {
                case ToolStripItemDisplayStyle.None:
                    return BarItemPaintStyle.Standard;
                case ToolStripItemDisplayStyle.Text:
                    return BarItemPaintStyle.Caption;
                case ToolStripItemDisplayStyle.Image:
                    return BarItemPaintStyle.CaptionInMenu;
                case ToolStripItemDisplayStyle.ImageAndText:
                    return BarItemPaintStyle.CaptionGlyph;
            }
            return BarItemPaintStyle.Standard;
        }

        /// <summary>
        /// Method to check if a checkable toolstrip item is checked.
        /// </summary>
        private bool GetToolStripItemCheckedState(ToolStripItem MenuItem)
        {
            // Only ToolStripButton and ToolStripMenuItem have a checked state; every other item
            // reports false.
            if (MenuItem is ToolStripButton)
            {
                return ((ToolStripButton)MenuItem).Checked;
            }

            if (MenuItem is ToolStripMenuItem)
            { // added due to separator toolstrip item
                return ((ToolStripMenuItem)MenuItem).Checked;
            }

            return false;
        }

        #endregion Utilities

        #endregion Other Methods

        #endregion Methods

        #region Event Handlers for BarManager

        /// <summary>
        /// Method that reads which menu item was pressed and calls the correct handler.
        /// </summary>
        /// <remarks>This method performs no exception handling - calling code will handle exceptions.</remarks>
        private void BarManager_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A click without an item is ignored.
            BarItem item = e.Item;
            if (item == null)
            {
                return;
            }

            // Items whose Tag is not a string, such as the sheet-creation items that carry a Type,
            // skip the switch and handle clicks through their own ItemClick delegates.
            string tag = item.Tag as string;
            if (tag != null)
            {
                switch (tag)
                {
                    case MENUITEM_PRINTSHEET:
                        // Sheet printing from this menu always opens a preview.
                        ExecutePrintSheet(item, PrintOption.Preview); /*all MenuItemType.Print_Window are previous*/
                        break;
                    case MENUITEM_PRINTCOMPONENT:
                        ExecutePrintComponent(item, PrintOption.Preview);
                        break;
                    case MENUITEM_DOCKCTRL:
                        ToggleDockingControl(item);
                        break;
                    case MENUITEM_TOOLBAR:
                        ToggleToolbar(item);
                        break;
                    case MENUITEM_DYNAMIC:
                        ExecuteDynamicMenuItem(item);
                        break;
                    case MENUITEM_USERKEYS:
                        ExecuteUserKeysMenuItem(item);
                        break;
                    case MENUITEM_SHEETS:
                        ExecuteSheetsMenuItem(item);
                        break;
                    // Any other string is taken as a handler name; the last-used file items carry
                    // a path, find no handler, and act through their own ItemClick delegate.
                    default:
                        ExecuteStaticMenuItem(item);
                        break;
                }
            }

            // After routing, if the item's Id is an ExecutableFunction value and the File toolbar
            // exists, the status of the clicked link is updated again.
            ExecutableFunction execFunc = ExecutableFunction.AutomationAcquisition;
            BarPlus toolbar;
            if (EnumHelper<ExecutableFunction>.TryGetEnumValue(item.Id, ref execFunc) && (m_dctToolBars != null) &&
                     m_dctToolBars.TryGetValue(ToolBarType.TBT_File, out toolbar))
            {
                UIControl.UpdateItemStatus(m_DXperience, e.Link, execFunc);
            }
        }

        private void SubMenu_GetItemData(object sender, EventArgs e)
        {
            BarSubItemPlus subItem = sender as BarSubItemPlus;
            // The popup logic runs only for a submenu that has no links yet.
            if ((subItem != null) && (subItem.ItemLinks.Count == 0))
            {
                SubMenu_Popup(sender, e);
            }
        }

        private void subItem_CloseUp(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Method to be called whenever a submenu has just opened.  This performs any updates needed on the parent menu.
        /// </summary>
        /// <remarks>This method performs no exception handling - calling code will handle exceptions.</remarks>
        internal void SubMenu_Popup(object sender, EventArgs e)
        {
            // After Dispose the dictionary is null and the popup does nothing.
            if (m_dctMenuSubItems == null)
            {
                return;
            }

            BarSubItemPlus subMenu = sender as BarSubItemPlus;
            if (subMenu == null)
            {
                return;
            }

            // Missing special submenus stay null; since subMenu is not null, a missing entry
            // cannot match below.
            BarSubItemPlus dynamicMenu;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_Dynamic, out dynamicMenu);

            BarSubItemPlus printMenu;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_File_Print, out printMenu);

            BarSubItemPlus menuWindows;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_Window, out menuWindows);

            BarSubItemPlus menuAutomation;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_Automation, out menuAutomation);

            BarSubItemPlus winToolbars;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_Window_Toolbars, out winToolbars);

            BarSubItemPlus userKeysMenu;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_Window_UserKeys, out userKeysMenu);

            BarSubItemPlus menuSheets;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_Sheets, out menuSheets);

            BarSubItemPlus luExperiments;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_File_LU_Experiment, out luExperiments);

            BarSubItemPlus luWorkbenches;
            m_dctMenuSubItems.TryGetValue(MenuType.MT_File_LU_Workbench, out luWorkbenches);

            BarPlus mainbar;
            m_dctToolBars.TryGetValue(ToolBarType.TBT_File, out mainbar);

            // At most one branch runs, rebuilding that special submenu from current state on each
            // opening.
            if (subMenu == printMenu)
            {
                FillPrintMenu();
            }
            else if (subMenu == menuAutomation)
            {
                UpdateAutomationMenu();
            }
            else if (subMenu == winToolbars)
            {
                FillToolbarsMenu();
            }
            else if (subMenu == userKeysMenu)
            {
                FillUserKeysMenu();
            }
            else if (subMenu == menuSheets)
            {
                FillSheetsMenu();
            }
            else if (subMenu == luExperiments)
            {
                FillLUExperimentsMenu();
            }
            else if (subMenu == luWorkbenches)
            {
                FillLUWorkbenchesMenu();
            }
            else if (subMenu == dynamicMenu)
            {
                // The active sheet first refreshes its own ToolStripItems; a failure is reported
                // through the assertion hook and the update goes on.
                ISheet sheet = m_DXperience.Workbook.ActiveSheet;
                if (sheet != null)
                {
                    try
                    {
                        sheet.UpdateMenuItems();// update the recorder check etc.
                    }
                    catch (Exception exc)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                    }
                }

                // Sets the read-only check item from the sheet's restriction flags; a null sheet
                // or one without IRestrictions is left as it is.
                UpdateDynamicSheetMenu(sheet, dynamicMenu);
            }

            // Every submenu, special or not, also gets the ExecutableFunction enabled states and
            // the refresh of items from the current sheet.
            UpdateBarItems(subMenu.LinksPersistInfo);
            UpdateDynamicToolBarOrMenu(subMenu.ItemLinks);
        }

        #region Sub Menus

        /// <summary>
        /// Initialize the Print menu with a list of the pane names filtered by a method
        /// </summary>
        private void FillPrintMenu()
        {
            // Without the Print submenu there is nothing to fill.
            BarSubItemPlus printMenu;
            if (!this.m_dctMenuSubItems.TryGetValue(MenuType.MT_File_Print, out printMenu))
            {
                return;
            }

            // The whole list is rebuilt on every opening.
            BarManagerPlus.RemoveAllLinks(printMenu);
            ISheetComponent activeDisplay = null; // the active Recording display, if any
            // Only a user sheet can offer an active display to print.
            if (SheetManager.Instance.GetActiveSheet() is IUserSheet)
            {
                // Determine the active sheet to add the active display menu item
                IUserSheet userSheet = SheetManager.Instance.GetActiveSheet() as IUserSheet;
                ISheetComponent activeSheetComponent = userSheet.ActiveDisplay;
                if (activeSheetComponent != null)
                {
                    activeDisplay = activeSheetComponent;
                }
            }

            // the file/print/active display menu item
            MenuItemData menuItemDataActiveDisplay = new MenuItemData(Resources.IDS_MENU_FILE_PRINT_COMPONENT_DISPLAY);
            string strActiveDisplayCaption;
            if (activeDisplay != null)
            {
                // The display name is put in single quotes, the form that ExecutePrintComponent
                // parses back out of the caption.
                string strActiveDisplay = string.Format(menuItemDataActiveDisplay.Text + " '{0}'...", activeDisplay.UserName);
                strActiveDisplayCaption = this.CreateAcceleratedString(strActiveDisplay, printMenu.LinksPersistInfo, null);
            }
            else
            {
                // Without an active display the caption has no quoted name, and the item is
                // disabled below.
                strActiveDisplayCaption = menuItemDataActiveDisplay.Text + "...";
            }

            // The Id comes from the resource data; the Tag set next routes the click to
            // ExecutePrintComponent.
            BarItem barActiveDisplay = CreateBarItemOfType(BarItemType.Button, menuItemDataActiveDisplay.ID, strActiveDisplayCaption);
            printMenu.ItemLinks.Add(barActiveDisplay, false);
            barActiveDisplay.Tag = MENUITEM_PRINTCOMPONENT;
            barActiveDisplay.Enabled = activeDisplay != null; // need to enable menu here

            // the one time print settings from file
            BarItem barPrintSettingsOnceFile = this.CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_PRINT_SETTINGS_FROM_FILE, "Menu_File_PrintSettingsFromFile", m_DXperience.Workbook.Menu_File_PrintSettingsFromFile);
            // This item and the two below are created on every opening and reuse the handlers
            // registered under the same names by the first call.
            printMenu.ItemLinks.Add(barPrintSettingsOnceFile, false);
            barPrintSettingsOnceFile.Enabled = true;

            // the one time print settings from active recording
            BarItem barPrintSettingsOnceActiveRecording = this.CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_PRINT_SETTINGS_FROM_ACTIVERECORDING, "Menu_File_PrintSettingsFromActiveRecording", m_DXperience.Workbook.Menu_File_PrintSettingsFromActiveRecording);
            printMenu.ItemLinks.Add(barPrintSettingsOnceActiveRecording, true);

            IRecording activeRecording = RecordingHelper.GetActiveRecording();
            // Enabled only when there is an active recording.
            barPrintSettingsOnceActiveRecording.Enabled = (activeRecording != null); // need to enable menu here
            // the one time print settings from active settings
            BarItem barPrintSettingsOnceActiveSettings = this.CreateBarItem(BarItemType.Button, Resources.IDS_MENU_FILE_PRINT_SETTINGS_FROM_ACTIVESETTINGS, "Menu_File_PrintSettingsFromActiveSettings", m_DXperience.Workbook.Menu_File_PrintSettingsFromActiveSettings);
            printMenu.ItemLinks.Add(barPrintSettingsOnceActiveSettings, false);
            // Enabled only when main frames are available.
            barPrintSettingsOnceActiveSettings.Enabled = EngineHelper.AreMainFramesAvailable();

            // the sheets menu items
            ISheet[] staticSheets, workbookSheets;
            string[] staticSheetsNames, workbookSheetsNames;

            // a sheet is printable if it is not busy, has a spool function and is ready
            GetPrintableSheetNames(out staticSheets, out staticSheetsNames, out workbookSheets, out workbookSheetsNames);

            // Static sheets come first; entries with an empty name are skipped.
            for (int index = 0; index < staticSheetsNames.Length; index++)
            {
                string strSheet = staticSheetsNames[index];
                if (string.IsNullOrEmpty(strSheet))
                {
                    continue;
                }
                // Literal '&' characters in the sheet name are doubled so they are not taken as
                // accelerators.
                strSheet = Regex.Replace(strSheet, "&", "&&");
                // The "..." added here is stripped again by ExecutePrintSheet.
                string strSheetCaption = this.CreateAcceleratedString(strSheet + "...", printMenu.LinksPersistInfo, null);
                int sheetBaseID = SheetManager.Instance.GetSheetBaseID(staticSheets[index]);
                // The item Id is the print menu's Id plus the sheet's base Id.
                BarItem barSheet = this.CreateBarItemOfType(BarItemType.Button, printMenu.Id + sheetBaseID, strSheetCaption);
                // The first entry of each list starts a group, separating it from the items above.
                printMenu.ItemLinks.Add(barSheet, index == 0);
                barSheet.Glyph = ImageHelper.GetResizedImageFromIcon(staticSheets[index].Icon, 16, 16);
                // This Tag routes clicks to ExecutePrintSheet, which finds the sheet by the
                // caption text.
                barSheet.Tag = MENUITEM_PRINTSHEET;
            }
            for (int index = 0; index < workbookSheetsNames.Length; index++)
            {
                string strSheet = workbookSheetsNames[index];
                if (string.IsNullOrEmpty(strSheet))
                {
                    continue;
                }
                strSheet = Regex.Replace(strSheet, "&", "&&");
                // Workbook sheets get no "..." suffix.
                string strSheetCaption = this.CreateAcceleratedString(strSheet, printMenu.LinksPersistInfo, null);
                int sheetBaseID = SheetManager.Instance.GetSheetBaseID(workbookSheets[index]);
                BarItem barSheet = this.CreateBarItemOfType(BarItemType.Button, printMenu.Id + sheetBaseID, strSheetCaption);
                printMenu.ItemLinks.Add(barSheet, index == 0);
                barSheet.Glyph = ImageHelper.GetResizedImageFromIcon(workbookSheets[index].Icon, 16, 16);
                barSheet.Tag = MENUITEM_PRINTSHEET;
            }
            // Restrictions are applied after all items are in place.
            this.SetRestrictions(printMenu.ItemLinks);
        }

        /// <summary>
        /// Get the allowed state of hardware control
        /// </summary>
        public bool HardwareControlAllowed
        {
            get
            {
                SecurityKeyHelper skhelper = SecurityKeyHelper.Instance;
                // Either mainframe option grants hardware control. The value is read anew on each
                // access, so CreateBarItems, InitActiveMenuBar and InitToolBars each query it
                // separately.
                return (skhelper.OptionAllowed(PerceptionOptions.SingleMainframe)) ||
                    (skhelper.OptionAllowed(PerceptionOptions.MultiMainframe));
            }
        }

        /// <summary>
        ///  Get the allowed state of multi workbooks
        /// </summary>
        public bool MultiWorkbookAllowed
        {
            get
            {
                return SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.MultiWorkbook);
            }
        }

        /// <summary>
        /// Fill the sheet menu with the manually creatable sheets: one "New" item per loaded sheet type
        /// that creates and shows a new sheet of that type.
        /// </summary>
        /// <param name="parentMenu"></param>
        private void FillManuallyCreatableSheets(BarSubItemPlus parentMenu)
        {
            // Nothing is added without a parent menu or when the application mode does not allow
            // it.
            if (parentMenu == null)
            {
                return;
            }
            DevExpress.XtraBars.BarItemLinkCollection barItemCollection = parentMenu.ItemLinks;
            if (barItemCollection == null || !DXperience.AllowedInApplicationMode)
            {
                return;
            }
            // now look for new sheets to be created
            foreach (Type eachSheetType in m_SheetManager.GetAllLoadedTypes<ISheet>())
            {
                // Only sheet types that can be created more than once get a New entry.
                if (Misc.IsManuallyCreatableSheet(eachSheetType) != ManuallyCreateType.Multiple)
                {
                    continue;
                }

                ISheetInformationProvider sheetInfoProvider = SheetManager.Instance.GetSheetInfoProvider(eachSheetType);
                // Types without an info provider or without a name are skipped.
                if (sheetInfoProvider != null && !string.IsNullOrEmpty(sheetInfoProvider.Name))
                {
                    string sheetNameEx = string.Format("{0} {1}", Resources.IDS_NEW, sheetInfoProvider.Name);
                    if (typeof(IUserSheet).IsAssignableFrom(eachSheetType) && !SheetManager.Instance.IsCSISheet(eachSheetType))
                    {
                        // For user sheets other than CSI sheets, a leading '&' makes the first
                        // letter of the New text the accelerator.
                        sheetNameEx = "&" + sheetNameEx;
                    }
                    Icon icon = sheetInfoProvider.Icon;
                    // The item Id is the sheet type's base Id.
                    int menuItemID = SheetManager.Instance.GetSheetTypeBaseID(eachSheetType);

                    BarItem createSheetItem = this.CreateBarItemOfType(BarItemType.Button, menuItemID, sheetNameEx);
                    barItemCollection.Add(createSheetItem, false);
                    // The Tag holds the sheet Type, which the click delegate below uses to create
                    // the sheet.
                    createSheetItem.Tag = eachSheetType;
                    if (icon != null)
                    {
                        // Any previous glyph is disposed after the icon image replaces it.
                        Image oldImage = createSheetItem.Glyph;
                        createSheetItem.Glyph = ImageHelper.GetResizedImageFromIcon(icon, 16, 16);
                        if (oldImage != null)
                        {
                            oldImage.Dispose();
                        }
                    }

                    // Each click creates a new sheet of the type in the Tag.
                    createSheetItem.ItemClick +=
                    delegate (object sender, ItemClickEventArgs e)
                    {
                        var BarItem = e.Item;
                        if (BarItem != null && BarItem.Tag is Type)
                        {
                            m_SheetManager.Create(BarItem.Tag as Type);
                        }
                    };
                    // will be disposed or destoryed in removed link
                }
            }
        }

        /// <summary>
        /// Fill the User Keys menu: the Add New User Key item followed by one item per user keys panel.
        /// </summary>
        private void FillUserKeysMenu()
        {
            BarSubItemPlus userKeysMenu;
            if (!this.m_dctMenuSubItems.TryGetValue(MenuType.MT_Window_UserKeys, out userKeysMenu))
            {
                return;
            }

            // The submenu is rebuilt on every opening.
            BarManagerPlus.RemoveAllLinks(userKeysMenu);

            DevExpress.XtraBars.BarItem userKeyItem;
            // The fixed Add New entry goes first.
            if (this.m_dctMenuItems.TryGetValue(MenuItemType.MIT_Window_UserKeys_AddNew, out userKeyItem))
            {
                userKeysMenu.ItemLinks.Add(userKeyItem, false);
            }

            List<DockPanelPlus> userKeysList;
            // Only panels of the user-key group type are listed.
            if (m_DXperience.DockingPanes.FindPanelsByType(PaneType.UserKeyGroup, out userKeysList))
            {
                int userKeyCount = 1;  // the sub-child num

                for (int i = 0; i < userKeysList.Count; i++)
                {
                    DockPanelPlus tempUserKey = userKeysList[i];
                    // Null panels and panels not holding a UserKeysControl are skipped and do not
                    // take a number.
                    if ((tempUserKey == null) || !(tempUserKey.Control is UserKeysControl))
                    {
                        continue;
                    }

                    /*
                        * Fix D00007553 Perception 3.0 - User keys:
                        *
                        * User keys should not be listed/hidden as sheet, thus they have a sepearte menu item
                        * under window.
                        */

                    string formatString = "&{0}  {1}";
                    // Entries 1 to 9 get their number as an accelerator; from the tenth on they
                    // are only indented. Example: the third panel "Keys A" gives "&3  Keys A".
                    if (userKeyCount >= 10)
                    {
                        formatString = "    {1}";
                    }

                    string name = string.Format(formatString, userKeyCount, tempUserKey.Text /*user name*/);

                    // The item Id is the panel's Id, which ties the check item to its panel.
                    userKeyItem = this.CreateBarItemOfType(BarItemType.Check, tempUserKey.Id, name);
                    // The first entry starts a group below Add New.
                    userKeysMenu.ItemLinks.Add(userKeyItem, (userKeyCount == 1));  // first one will be separator above 
                    userKeyItem.Tag = MENUITEM_USERKEYS;
                    BarCheckItem checkUserKeyItem = userKeyItem as BarCheckItem;
                    if (checkUserKeyItem != null)
                    {
                        // Checked whenever the panel is not hidden.
                        checkUserKeyItem.Checked = tempUserKey.Visibility != DockVisibility.Hidden;
                    }
                    userKeyCount++; // for next sub child
                }
            }

            this.SetRestrictions(userKeysMenu.ItemLinks);
        }

        /// <summary>
        /// Fill all sheets info to Sheet menu, click on a sheet to hide/show
        /// also add menu items to manually crate any undisplayed sheet
        /// </summary>
        private void FillSheetsMenu()
        {
            BarSubItemPlus sheetsMenu;
            if (!this.m_dctMenuSubItems.TryGetValue(MenuType.MT_Sheets, out sheetsMenu))
            {
                return;
            }

            // The Sheets menu is rebuilt on every opening.
            BarManagerPlus.RemoveAllLinks(sheetsMenu);

            DevExpress.XtraBars.BarItem sheetItem;
            if (this.m_dctMenuItems.TryGetValue(MenuItemType.MIT_Sheets_ManageSheets, out sheetItem))
            {
                sheetsMenu.ItemLinks.Add(sheetItem, false);
            }

            //populate the first group of menu
            this.FillManuallyCreatableSheets(sheetsMenu);

            #region Fill the hide/show sheets into menuItems
            List<IUserSheet> userSheets = new List<IUserSheet>();
            List<ISheet> staticSheets = new List<ISheet>();

            // Divide tha tablist into user sheet and not user sheet like shortcut view
            foreach (XtraMdiTabPage theTabPage in m_DXperience.TabManager.Pages)
            {
                // User sheets that are not active sheets go into the user list; every other tab,
                // including one whose sheet is null, goes into the static list.
                ISheet sheet = Perception.Misc.GetContainedSheet(theTabPage.MdiChild);
                if (sheet is IUserSheet && !(  sheet is IActiveSheet) )
                {
                    userSheets.Add(sheet as IUserSheet);
                }
                else
                {
                    staticSheets.Add(sheet);
                }
            }

            int sheetCount = 1;
            foreach (ISheet eachSheet in staticSheets)
            {
                if (eachSheet != null)
                {
                    // Literal '&' characters in the name are doubled so they are not taken as
                    // accelerators.
                    string name = Regex.Replace(eachSheet.UserName, "&", "&&");

                    string formatString = "&{0}  {1}";
                    if (sheetCount >= 10)
                    {
                        formatString = "    {1}";
                    }

                    string name1 = string.Format(formatString, sheetCount, name);

                    int key = SheetManager.Instance.GetSheetBaseID(eachSheet);
                    // The Id is the Sheets menu Id plus the sheet's base Id, which
                    // ExecuteSheetsMenuItem reverses when the item is clicked.
                    sheetItem = this.CreateBarItemOfType(BarItemType.Check, sheetsMenu.Id + key, name1);
                    // The first static sheet starts a group.
                    sheetsMenu.ItemLinks.Add(sheetItem, (sheetCount == 1)); // separator
                    sheetItem.Tag = MENUITEM_SHEETS;
                    BarCheckItem checkItem = sheetItem as BarCheckItem;
                    if (checkItem != null)
                    {
                        // Checked when the sheet is not hidden.
                        checkItem.Checked = (eachSheet.UIState != UIState.Hidden);
                    }

                    sheetCount++;
                }
            }

            // User sheets are counted from 1 again.
            sheetCount = 1;
            foreach (IUserSheet userSheet in userSheets)
            {
                if (userSheet != null)
                {
                    string name = System.Text.RegularExpressions.Regex.Replace(((ISheet)userSheet).UserName, "&", "&&");
                    // User sheets get letters instead of digits: count + 96 turns 1 into 'a', so
                    // the third user sheet "Calc" becomes "&c  Calc"; from the tenth on no
                    // accelerator is shown.
                    string shortcutKeyDisplayString = System.Convert.ToChar(sheetCount + 96).ToString();

                    string formatString = "&{0}  {1}";
                    if (sheetCount >= 10)
                    {
                        formatString = "    {1}";
                    }

                    string name1 = string.Format(formatString, shortcutKeyDisplayString, name);

                    int key = SheetManager.Instance.GetSheetBaseID(userSheet);
                    sheetItem = this.CreateBarItemOfType(BarItemType.Check, sheetsMenu.Id + key, name1);
                    sheetsMenu.ItemLinks.Add(sheetItem, sheetCount == 1);
                    sheetItem.Tag = MENUITEM_SHEETS;
                    BarCheckItem checkItem = sheetItem as BarCheckItem;
                    if (checkItem != null)
                    {
                        checkItem.Checked = (((ISheet)userSheet).UIState != UIState.Hidden);
                    }

                    sheetCount++;
                }
            }
            #endregion Fill the hide/show sheets into menuItems

            // Restrictions are applied after all entries are in place.
            this.SetRestrictions(sheetsMenu.ItemLinks);
        }

        /// <summary>
        /// Fill the last used experiments menu with the collection found in the properties settings under 
        /// <c>LUExperments</c> 
        /// </summary>
        private void FillLUExperimentsMenu()
        {
            BarSubItemPlus exp_subitems;
            if (!this.m_dctMenuSubItems.TryGetValue(MenuType.MT_File_LU_Experiment, out exp_subitems))
            {
                return;
            }

            BarItem exp_cmd;
            // Both the submenu and its Clear item must exist.
            if (!this.m_dctMenuItems.TryGetValue(MenuItemType.MIT_File_LU_Experiment_Clear, out exp_cmd))
            {
                return;
            }

            BarManagerPlus.RemoveAllLinks(exp_subitems);

            //get the collection of experiments
            System.Collections.Generic.List<string> temp = new System.Collections.Generic.List<string>();
            // The list comes from the LUExperiments setting; when it is null the menu is left
            // empty, without even the Clear item.
            System.Collections.Specialized.StringCollection files_exp = Perception.Properties.Settings.Default.LUExperiments;
            if (files_exp == null)
            {
                return;
            }

            foreach (string s in files_exp)
            {
                temp.Add(s);
            }

            //fill this with the appropriate methods
            for (int i = 0; i < temp.Count; i++)
            {
                string _tagsubitems = temp[i];

                // Entries are numbered from 0, so the first ten get accelerators 0 to 9 and later
                // ones are only indented.
                string formatString = "&{0}  {1}";
                if (i >= 10)
                {
                    formatString = "    {1}";
                }

                string sheetCaption = string.Format(formatString, i, _tagsubitems);

                // Ids follow the Clear item's Id: the first file gets Clear Id + 1.
                BarItem bi_file = CreateBarItemOfType(BarItemType.Button, exp_cmd.Id + i + 1/*0 is Clear*/, sheetCaption);

                // The file items reuse the submenu's image, resized to 16×16.
                if (exp_subitems.IsImageExist)
                {
                    System.Drawing.Image srcImg = (exp_subitems.Images as System.Windows.Forms.ImageList)?.Images[exp_subitems.ImageIndex];

                    bi_file.Glyph = ImageHelper.GetResizedImage(srcImg, 16, 16);
                }

                exp_subitems.ItemLinks.Add(bi_file, false);

                // The Tag holds the full path; BarManager_ItemClick finds no handler under it, so
                // the delegate below does the work.
                bi_file.Tag = _tagsubitems;

                // The delegate captures this collection and edits it when a missing file is
                // removed.
                System.Collections.Specialized.StringCollection uexp = files_exp;

                bi_file.ItemClick +=
                    delegate (object sender, ItemClickEventArgs e)
                    {
                        BarItem sibba = e.Item;
                        if (sibba != null && sibba.Tag is string)
                        {
                            string path = sibba.Tag as string;

                            // For a missing file the user may remove it from the list, which saves
                            // the settings; either way nothing is loaded.
                            if (!System.IO.File.Exists(path))
                            {
                                string msg = string.Format(Perception.Properties.Resources.IDS_MENU_FILE_LASTUSED_NOTEXIST, path, Environment.NewLine);
                                if (PerceptionMessageBox.Show(null, msg, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    uexp.Remove(path);
                                    Perception.Properties.Settings.Default.LUExperiments = uexp;
                                    Perception.Properties.Settings.Default.Save();
                                }
                                return;
                            }
                            // The experiment is loaded and the result is passed to the workbook's
                            // shared result handling.
                            Perception.LoadExperimentResult load_res = Perception.Experiment.Instance.Load(path);

                            Perception.Workbook.HandleLoadExperimentResult(null, load_res);
                        }
                    };
            }
            // The Clear item is appended last, after a separator.
            exp_subitems.ItemLinks.Add(exp_cmd, true);//for the item  clear
        }

        /// <summary>
        /// Fill the last used workbenches menu with the collection found in the properties settings under
        /// <c>LUWorkbenches</c> Similer to FILE USED EXPERIMENTS
        /// </summary>
        private void FillLUWorkbenchesMenu()
        {
            BarSubItemPlus exp_subitems;
            if (!this.m_dctMenuSubItems.TryGetValue(MenuType.MT_File_LU_Workbench, out exp_subitems))
            {
                return;
            }

            BarItem exp_cmd;
            // Both the submenu and its Clear item must exist.
            if (!this.m_dctMenuItems.TryGetValue(MenuItemType.MIT_File_LU_Workbench_Clear, out exp_cmd))
            {
                return;
            }
            BarManagerPlus.RemoveAllLinks(exp_subitems);

            //get the collection of workbenches
            System.Collections.Generic.List<string> temp = new System.Collections.Generic.List<string>();
            // The list comes from the LUWorkbenches setting; when it is null the menu is left
            // empty.
            System.Collections.Specialized.StringCollection files_exp = Perception.Properties.Settings.Default.LUWorkbenches;
            if (files_exp == null)
            {
                return;
            }

            foreach (string s in files_exp)
            {
                temp.Add(s);
            }
            //fill this with the appropriate methods
            for (int i = 0; i < temp.Count; i++)
            {
                string _tagsubitems = temp[i];

                string formatString = "&{0}  {1}";
                if (i >= 10)
                {
                    formatString = "    {1}";
                }

                string sheetCaption = string.Format(formatString, i, _tagsubitems);

                // Ids follow the Clear item's Id, as in the experiments list.
                BarItem bi_file = CreateBarItemOfType(BarItemType.Button, exp_cmd.Id + i + 1, sheetCaption);

                if (exp_subitems.IsImageExist)
                {
                    System.Drawing.Image srcImg = (exp_subitems.Images as System.Windows.Forms.ImageList)?.Images[exp_subitems.ImageIndex];

                    bi_file.Glyph = ImageHelper.GetResizedImage(srcImg, 16, 16);
                }

                exp_subitems.ItemLinks.Add(bi_file, false);

                bi_file.Tag = _tagsubitems;

                System.Collections.Specialized.StringCollection uexp = files_exp;

                bi_file.ItemClick +=
                    delegate (object sender, ItemClickEventArgs e)
                    {
                        BarItem sibba = e.Item;
                        if (sibba != null && sibba.Tag is string)
                        {
                            // Opening is refused while an automatic merge is pending.
                            if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                            {
                                return;
                            }

                            BusyReason brz;
                            // While Perception is busy, the message depends on the reason: a
                            // recording message wins over a storing message, which wins over the
                            // general one.
                            if (Misc.IsPerceptionBusy(out brz))
                            {
                                string msg = string.Format(Perception.Properties.Resources.IDS_WARNING_BUSY_UNKNOWN, Environment.NewLine);
                                if (EnumHelper<BusyReason>.IsFlagSet(brz, BusyReason.RecordingActive))
                                {
                                    msg = string.Format(Perception.Properties.Resources.IDS_WARNING_BUSY_RECORDING_LOAD, Environment.NewLine);
                                }
                                else if (EnumHelper<BusyReason>.IsFlagSet(brz, BusyReason.StorageActive))
                                {
                                    msg = string.Format(Perception.Properties.Resources.IDS_WARNING_BUSY_STORING_LOAD, Environment.NewLine);
                                }

                                PerceptionMessageBox.Show(null, msg, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                return;
                            }
                            string path = sibba.Tag as string;

                            // A missing file is handled as in the experiments list and is not
                            // opened.
                            if (!System.IO.File.Exists(path))
                            {
                                string msg = string.Format(Perception.Properties.Resources.IDS_MENU_FILE_LASTUSED_NOTEXIST, path, Environment.NewLine);
                                if (PerceptionMessageBox.Show(null, msg, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    uexp.Remove(path);
                                    Perception.Properties.Settings.Default.LUWorkbenches = uexp;
                                    Perception.Properties.Settings.Default.Save();
                                }
                                return;
                            }
                            // The workbench is opened from the stored path.
                            Perception.GlobalManager.Instance.InternalWorkbench.Open(path);
                        }
                    };
            }
            exp_subitems.ItemLinks.Add(exp_cmd, true);//for the item  clear
        }

        /// <summary>
        /// Get a ToolStrip menuItem by locating a DevExpressMenuBar item </summary>
        /// <param name="menuSheet">sheet menu</param>
        /// <param name="nBaseID">base ID of the static sheet</param>
        /// <param name="name">name of the ToolStripMenuItem to identity the menuBar item</param>
        private System.Windows.Forms.ToolStripMenuItem GetToolStripMenuItem(BarSubItemPlus menuSheet, int nBaseID, string name)
        {
            System.Windows.Forms.ToolStripMenuItem tsmi = null;

            // The resource data gives the item's Id offset.
            Perception.MenuItemData menuDataItem = new Perception.MenuItemData(name);

            //get the ToolStripMenuItem from the bar menu
            if (menuDataItem.ID >= 0)
            {
                // The bar item is found at base Id plus that offset, the Id
                // PopulateDynamicToolBarOrMenu gives an item whose numeric Tag has that value; its
                // source is then looked up in the dictionary.
                DevExpress.XtraBars.BarItem bItem = BarManagerPlus.FindBarItem(menuSheet, nBaseID + menuDataItem.ID);
                if (bItem != null)
                {
                    ToolStripItem tsItem = null;
                    if (m_dctDynamicMenuItems.TryGetValue(bItem, out tsItem))
                    {
                        tsmi = tsItem as System.Windows.Forms.ToolStripMenuItem;
                    }
                }
            }
            return tsmi;
        }

        private void UpdateDynamicSheetMenu(ISheet sheet, BarSubItemPlus menuSheet)
        {
            if (menuSheet == null)
            {
                return;
            }

            // Only sheets with restrictions have a read-only state; a null sheet also stops here.
            IRestrictions res = sheet as IRestrictions;
            if (res == null)
            {
                return;
            }

            int nBaseID = SheetManager.Instance.GetSheetBaseID(sheet);

            ToolStripMenuItem ro_mi = GetToolStripMenuItem(menuSheet, nBaseID, Resources.IDS_MENU_SHEETS_READONLY);
            if (ro_mi != null)
            {
                // Tests the ReadOnly bit; any other flags set along with it do not change the
                // result.
                bool ro = (((int)res.Restrictions & (int)RestrictionsType.ReadOnly) == (int)RestrictionsType.ReadOnly);
                ro_mi.Checked = ro;
            }
        }

        private void UpdateAutomationMenu()
        {
            BarSubItemPlus _BarSubItemPlus;
            // Without the Automation menu nothing is updated.
            if (!m_dctMenuSubItems.TryGetValue(MenuType.MT_Automation, out _BarSubItemPlus))
            {
                return;
            }
            if (_BarSubItemPlus == null)
            {
                return;
            }

            try
            {
                // The value logger's manual-entry setting enables or disables Configuration,
                // Append and Clear together.
                bool b = Perception.Controls.ValueLogger.ValueLogger.Instance.AllowManualEntries;

                Perception.MenuItemData ItemData;

                //_configuration
                ItemData = new Perception.MenuItemData(Resources.IDS_MENU_LOGFILE_CONFIGURATION);
                // Items are found by the Id in their resource data inside this submenu; a missing
                // item is skipped.
                BarItem _BarItem = BarManagerPlus.FindBarItem(_BarSubItemPlus, ItemData.ID);
                if (_BarItem != null)
                {
                    _BarItem.Enabled = b;
                }

                //append_to_log
                ItemData = new Perception.MenuItemData(Resources.IDS_MENU_LOGFILE_APPEND_TO_LOG);
                _BarItem = BarManagerPlus.FindBarItem(_BarSubItemPlus, ItemData.ID);
                if (_BarItem != null)
                {
                    _BarItem.Enabled = b;
                }

                //clear_log
                ItemData = new Perception.MenuItemData(Resources.IDS_MENU_LOGFILE_CLEAR_LOG);
                _BarItem = BarManagerPlus.FindBarItem(_BarSubItemPlus, ItemData.ID);
                if (_BarItem != null)
                {
                    _BarItem.Enabled = b;
                }

                // check if Report is active and enable menu just in case
                ////////////////////////////////////////////////////////////////////////////////////////////
                bool bReportActive = GUIReportToWordAction.Instance.IsReportEnabled();
                ItemData = new Perception.MenuItemData(Resources.IDS_MENU_WORD_REPORTING);
                _BarItem = BarManagerPlus.FindBarItem(_BarSubItemPlus, ItemData.ID);
                if (_BarItem != null)
                {
                    _BarItem.Enabled = bReportActive;
                }
                ////////////////////////////////////////////////////////////////////////////////////////////
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        private void FillToolbarsMenu()
        {
            BarSubItemPlus toobarSheets;
            if (!m_dctMenuSubItems.TryGetValue(MenuType.MT_Window_Toolbars, out toobarSheets))
            {
                return;
            }

            // The list is rebuilt on every opening.
            BarManagerPlus.RemoveAllLinks(toobarSheets);

            bool definerMode = GlobalManager.Instance.DefinerMode;
            int toolbarNum = 1;
            // One check entry per bar on the manager except the main menu; bars not attached to
            // the manager are not listed.
            for (int i = 0; i < m_BarManager.Bars.Count; i++)
            {
                BarPlus bar = m_BarManager.Bars[i] as BarPlus;
                if ((bar != null) && (bar != m_BarManager.MainMenuPlus))
                {
                    // The Id of the check item is the bar's Id, which ToggleToolbar uses to find
                    // the bar.
                    string name = string.Format("&{0}  {1}", toolbarNum, bar.Text);
                    BarItem toolBarItem = this.CreateBarItemOfType(BarItemType.Check, bar.Id, name);
                    toobarSheets.ItemLinks.Add(toolBarItem, false);
                    toolBarItem.Tag = MENUITEM_TOOLBAR;
                    BarCheckItem checkItem = toolBarItem as BarCheckItem;
                    if (checkItem != null)
                    {
                        checkItem.Checked = bar.Visible;
                    }

                    // A bar that cannot be closed is treated as restricted: hidden outside definer
                    // mode, greyed in it.
                    bool enabled = (bar.CloseAllowed());
                    this.SetRestrictions(toolBarItem, enabled, definerMode);

                    // Only visible entries take a number. Example outside definer mode: closable A
                    // gets "&1", non-closable B gets "&2" but is hidden, closable C gets "&2".
                    if (enabled || definerMode)
                    {
                        toolbarNum++;
                    }
                }
            }
        }

        /// <summary>
        /// Screen sheets for printable ones and get their names, split into static sheets
        /// and the multi-child sheets of this workbook.
        /// </summary>
        private void GetPrintableSheetNames(out Perception.Sheets.ISheet[] staticSheets, out string[] staticSheetsNames, out Perception.Sheets.ISheet[] workbookSheets, out string[] workbookSheetsNames)
        {

            // Empty arrays are returned when sorting fails, so callers can loop without null
            // checks.
            staticSheets = new Perception.Sheets.ISheet[0];
            workbookSheets = new Perception.Sheets.ISheet[0];
            staticSheetsNames = new string[0];
            workbookSheetsNames = new string[0];

            ReadOnlyCollection<ISheet> shceets;
            // Sheets are taken in the tab manager's default order; on failure the empty arrays
            // stay.
            if (!(m_DXperience.TabbedMdi.DefaultSortTabs(SheetManager.Instance, out shceets)))
            {
                return;
            }
            List<ISheet> thisStatic = new List<ISheet>(SheetManager.Instance.Count);
            List<ISheet> thisWorkbook = new List<ISheet>(SheetManager.Instance.Count);

            List<string> tempStaticSheetNames = new List<string>(SheetManager.Instance.Count);
            List<string> tempWorkbookSheetNames = new List<string>(SheetManager.Instance.Count);

            foreach (Perception.Sheets.ISheet eachSheet in shceets)
            {

                // Only initialized sheets that can print are listed.
                if (eachSheet.InitializeState == InitializeState.Initialized)
                {
                    ICommon print = eachSheet as ICommon;
                    if (print != null && print.CanExecute(CommonOption.Print))
                    {
                        // Sheets that cannot be created manually are left out; single-instance
                        // kinds count as static, and multiple-instance kinds are kept only if they
                        // belong to this workbook.
                        Perception.Sheets.ManuallyCreateType temp = Perception.Misc.IsManuallyCreatableSheet(eachSheet.GetType());
                        if (temp != ManuallyCreateType.None)
                        {
                            if (temp == ManuallyCreateType.Multiple)
                            {
                                System.Windows.Forms.UserControl control = eachSheet as System.Windows.Forms.UserControl;
                                if (control != null && control.ParentForm != null)
                                {
                                    // A multi-instance sheet belongs to this workbook when its
                                    // form's MDI parent is this workbook.
                                    System.Windows.Forms.Form parentForm = control.ParentForm.MdiParent;
                                    if (parentForm != null && parentForm == m_DXperience.Workbook)
                                    {
                                        thisWorkbook.Add(eachSheet);
                                        tempWorkbookSheetNames.Add(eachSheet.UserName);
                                    }
                                }
                            }
                            else
                            {
                                thisStatic.Add(eachSheet);
                                tempStaticSheetNames.Add(eachSheet.UserName);
                            }
                        }
                    }
                }
            }
            // The arrays are parallel: the name at index i belongs to the sheet at index i.
            staticSheets = thisStatic.ToArray();
            workbookSheets = thisWorkbook.ToArray();
            staticSheetsNames = tempStaticSheetNames.ToArray();
            workbookSheetsNames = tempWorkbookSheetNames.ToArray();
        }

        /// <summary>
        /// For those workbooks that are no longer the active document (due to being minimized)
        /// we need to handle BarItems being added, removed, or replaced in Workbook::Create_New_Child...
        /// catch that we'll duplicate that functionality and perform it on any non-active workbenches.
        /// </summary>
        private void Workbench_ItemEvent(object Sender, GenericEventArgs<Perception.IWorkbook> Item)
        {
            // Events about this instance's own workbook are ignored, as are all events once that
            // workbook is disposed.
            if ((Item.Data == m_DXperience.Workbook) || (m_DXperience.Workbook.IsDisposed == true))
            {
                return;
            }

            Workbench theController = Sender as Workbench;
            // Events from a sender that is not a Workbench, or from an empty workbench, are
            // ignored.
            if ((theController == null) || (theController.Count == 0))
            {
                return;
            }

            // Rebuilds this workbook's dynamic menu and toolbar from its own active sheet.
            CopyMenus(m_DXperience.Workbook.ActiveSheet);

        }

        /// <summary>
        /// Applies the current restrictions and definer mode to the menus and toolbars.
        /// </summary>
        internal void UpdateMenusAndToolbarRestrictions()
        {
            // Definer mode decides whether restricted items stay visible (greyed) or are hidden.
            bool definerMode = GlobalManager.Instance.DefinerMode;

            // dynamic copy first - if changed
            this.CopyMenus(this.m_DXperience.Workbook.ActiveSheet);

            // Update Dynamic newly copied menu
            this.SetRestrictions(m_BarManager.MainMenuPlus.ItemLinks, definerMode);

            // update static - dynamic toolbar
            BarPlus bar;
            // The Dynamic toolbar's links get the same treatment as the main menu links.
            if (this.m_dctToolBars.TryGetValue(ToolBarType.TBT_Dynamic, out bar))
            {
                this.SetRestrictions(bar.ItemLinks, definerMode);
            }

            // The block below runs only when no restrictions are defined, putting bars, menus and
            // items back to their allowed state.
            if (!PerceptionObjectManager.Instance.RestrictionsObjectManager.ContainsRestrictions)
            {
                // Reset the collection to nor restrictions.

                ToolBarType[] types = (ToolBarType[])System.Enum.GetValues(typeof(ToolBarType));
                foreach (ToolBarType type in types)
                {
                    BarPlus temp = GetToolBar(type);
                    if (temp != null)
                    {
                        // A position below zero means the bar is not attached to the manager.
                        int pos = m_BarManager.Bars.IndexOf(temp);
                        if (PerceptionObjectManager.Instance.Allowed(type))
                        {
                            if (pos < 0)
                            {
                                m_BarManager.Bars.Add(temp);
                                // Each bar added back gets its stored dock row and column again.
                                temp.ApplyDockRowCol();// As each one added
                            }
                        }
                        else
                        {
                            if (pos >= 0)
                            {
                                m_BarManager.Bars.RemoveAt(pos);
                            }
                        }
                    }
                }


                MenuType[] Nemutypes = (MenuType[])System.Enum.GetValues(typeof(MenuType));
                foreach (MenuType type in Nemutypes)
                {
                    BarItem temp = GetMenu(type);
                    if (temp != null)
                    {

                        // Menus and items of every enumerated type that exist are coloured and
                        // shown or hidden by their allowed state.
                        bool allowed = PerceptionObjectManager.Instance.Allowed(type);
                        this.SetRestrictions(temp, allowed, definerMode);
                    }
                }

                MenuItemType[] Itemtypes = (MenuItemType[])System.Enum.GetValues(typeof(MenuItemType));
                foreach (MenuItemType type in Itemtypes)
                {
                    BarItem temp = GetMenuItem(type);
                    if (temp != null)
                    {
                        bool allowed = PerceptionObjectManager.Instance.Allowed(type);
                        this.SetRestrictions(temp, allowed, definerMode);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same popup logic a submenu gets when opened, without showing it; a missing menu
        /// does nothing.
        /// </summary>
        internal void UpdateMenu(MenuType menuType)
        {
            BarSubItemPlus menu;
            if (this.m_dctMenuSubItems.TryGetValue(menuType, out menu))
            {
                SubMenu_Popup(menu, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Restrictions if the menu item is of type barsub item.
        /// </summary>
        private void SetRestrictions(BarSubItemPlus menuItem)
        {
            // Without restrictions the menu is left as it is; otherwise it counts as allowed when
            // its Id has no restriction.
            if (PerceptionObjectManager.Instance.RestrictionsObjectManager.ContainsRestrictions)
            {
                bool definermode = GlobalManager.Instance.DefinerMode;
                this.SetRestrictions(menuItem,
                                (PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(menuItem.Id) == RestrictionsType.RESTRICTION_NONE),
                                definermode);
            }
        }

        /// <summary>
        /// Restrictions for all the children.
        /// </summary>
        private void SetRestrictions(BarItemLinkReadOnlyCollection collection)
        {
            // Without restrictions nothing is changed.
            if (PerceptionObjectManager.Instance.RestrictionsObjectManager.ContainsRestrictions)
            {
                bool definermode = GlobalManager.Instance.DefinerMode;
                SetRestrictions(collection, definermode);
            }
        }

        /// <summary>
        /// Restrictions for all the children.
        /// </summary>
        private void SetRestrictions(BarItemLinkReadOnlyCollection collection, bool definerModer)
        {
            if (collection != null && collection.Count >= 0)
            {
                foreach (object obj in collection)
                {
                    // A submenu link gets its own restriction, is filled through the popup logic
                    // and then has its visible links processed recursively.
                    BarSubItemLink elemSubItem = obj as BarSubItemLink;
                    if (elemSubItem != null)
                    {
                        this.SetRestrictions(elemSubItem.Item, PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(elemSubItem.ItemId) == RestrictionsType.RESTRICTION_NONE, definerModer);
                        //Fill the submenu with appropriate values
                        this.SubMenu_Popup(elemSubItem.Item, EventArgs.Empty);
                        // Only the currently visible links of the submenu are walked.
                        this.SetRestrictions(elemSubItem.VisibleLinks, definerModer);
                        continue;
                    }

                    BarButtonItemLink barButtonItemLink = obj as BarButtonItemLink;
                    if (barButtonItemLink != null)
                    {
                        if (barButtonItemLink.Item != null)
                        {
                            // A button with a popup drop-down gets the same treatment as a
                            // submenu, using the popup's links.
                            PopupMenuPlus barPopup = barButtonItemLink.Item.DropDownControl as PopupMenuPlus;
                            if (barPopup != null)
                            {
                                this.SetRestrictions(barButtonItemLink.Item, PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(barButtonItemLink.ItemId) == RestrictionsType.RESTRICTION_NONE, definerModer);
                                this.SubMenu_Popup(barPopup, EventArgs.Empty);
                                this.SetRestrictions(barPopup.ItemLinks, definerModer);
                                continue;
                            }
                        }
                    }

                    // Any other button-type link just gets the restriction for its own Id.
                    BarBaseButtonItemLink elemItem = obj as BarBaseButtonItemLink;
                    if (elemItem != null)
                    {
                        BarItem barItem = elemItem.Item;
                        if (barItem != null)
                        {
                            this.SetRestrictions(barItem, PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(elemItem.ItemId) == RestrictionsType.RESTRICTION_NONE, definerModer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the restrictions for this item.
        /// </summary>
        private void SetRestrictions(BarItem bi, bool bAllowed, bool bDefinerMode)
        {
            // Restricted items are marked with a light grey background.
            Color colorBack = Color.LightGray;

            //backgroundcolor
            BarItemAppearances barItemAppearances = bi.Tag as BarItemAppearances;
            // Allowed items that carry saved appearances, such as the Dynamic menu header, get
            // their saved background back.
            if (barItemAppearances != null && bAllowed)
            {
                bi.ItemAppearance.Normal.Options.UseBackColor = barItemAppearances.Normal.Options.UseBackColor;
                bi.ItemAppearance.Disabled.Options.UseBackColor = barItemAppearances.Disabled.Options.UseBackColor;

                bi.ItemAppearance.Normal.BackColor = barItemAppearances.Normal.BackColor;
                bi.ItemAppearance.Disabled.BackColor = barItemAppearances.Disabled.BackColor;
            }
            else
            {
                // Other items get a custom background only when restricted.
                bi.ItemAppearance.Normal.Options.UseBackColor = !bAllowed;
                bi.ItemAppearance.Disabled.Options.UseBackColor = !bAllowed;

                bi.ItemAppearance.Normal.BackColor = (bAllowed ? Color.Empty : colorBack);
                bi.ItemAppearance.Disabled.BackColor = (bAllowed ? Color.Empty : colorBack);
            }

            // Inside menus the same rule applies to normal, disabled and pressed states.
            bi.ItemInMenuAppearance.Normal.Options.UseBackColor = !bAllowed;
            bi.ItemInMenuAppearance.Disabled.Options.UseBackColor = !bAllowed;
            bi.ItemInMenuAppearance.Pressed.Options.UseBackColor = !bAllowed;

            bi.ItemInMenuAppearance.Normal.BackColor = (bAllowed ? Color.Empty : colorBack);
            bi.ItemInMenuAppearance.Disabled.BackColor = (bAllowed ? Color.Empty : colorBack);
            bi.ItemInMenuAppearance.Pressed.BackColor = (bAllowed ? Color.Empty : colorBack);

            // Restricted items remain visible (grey) in definer mode and are hidden otherwise:
            // allowed false with definer true shows the item, allowed false with definer false
            // hides it.
            bool visible = (bAllowed || bDefinerMode);
            bi.Visibility = (visible ? BarItemVisibility.Always : BarItemVisibility.Never);
        }

        #endregion Sub Menus

        #endregion Event Handlers for BarManager
    }
}
