/*
 * Lists every loaded sheet type in a grouped, name-sorted list, and lets the user load or unload
 * the selected type and set how it starts up. FillSheetsList builds one row per type, and the
 * row's Tag holds the type. Whenever the selection or the acquisition state changes, Setup
 * rebuilds the detail panel and enables or disables the controls. Load, unload and combo changes
 * go through the sheet manager, then refresh the row's status text. Dispose must detach the
 * handlers added in the constructor and in Setup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Perception.Win32;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Controls;

namespace Perception.Dialogs
{
    public partial class ManageSheetsDialog : Perception.DXperience.PerceptionForm
    {
        private SheetManager m_itfSheetManager;

        /// <summary>
        /// Taken from the singleton's Instance, so it outlives the dialog; the code checks it for
        /// null before every use.
        /// </summary>
        private Perception.Controls.AcquisitionController _acquisitionController = Perception.Controls.AcquisitionController.Instance;

        /// <summary>
        /// The row the detail panel currently shows; load, unload and the startup combo all act on
        /// its Tag type, and they do nothing while it is null.
        /// </summary>
        private ListViewItem m_lvActiveItem = null;

        /// <summary>
        /// Rows are added to these groups during FillSheetsList, but a group is attached to the
        /// list only afterwards, and only if it has items.
        /// </summary>
        private ListViewGroup m_lvGroupPerception = new ListViewGroup();
        private ListViewGroup m_lvGroupCSI = new ListViewGroup();

        /// <summary>
        /// Keeps the row names already inserted, in sorted order, so each new row's insertion index
        /// can be found in it.
        /// </summary>
        private List<string> m_lstSorting = new List<string>();

        public ManageSheetsDialog()
        {
            InitializeComponent();

            m_itfSheetManager = (SheetManager)GlobalManager.Instance.SheetManager;

            if (_acquisitionController != null)
            {
                _acquisitionController.AcquisitionStateChanged += _acquisitionController_AcquisitionStateChanged;
            }

            // The order here must match the enum order expected elsewhere; Setup selects a combo
            // entry by its text, and that text comes from the same converter that fills the row's
            // default column.
            cbSheetDefault.Items.Add(ConvertSheetStartupBehaviorToString(Perception.SheetStartupBehavior.DontLoad));
            cbSheetDefault.Items.Add(ConvertSheetStartupBehaviorToString(Perception.SheetStartupBehavior.LoadAndDontShow));
            cbSheetDefault.Items.Add(ConvertSheetStartupBehaviorToString(Perception.SheetStartupBehavior.LoadAndShow));

            // The groups must be filled before the checks below, because an empty group is never
            // added to the list.
            FillSheetsList();

            if (m_lvGroupPerception.Items.Count > 0)
            {
                lvSheets.Groups.Add(m_lvGroupPerception);
                m_lvGroupPerception.Header = Properties.Resources.IDS_SHEET_GROUP_STANDARD;
            }

            if (m_lvGroupCSI.Items.Count > 0)
            {
                lvSheets.Groups.Add(m_lvGroupCSI);
                m_lvGroupCSI.Header = Properties.Resources.IDS_SHEET_GROUP_CSI;
            }

            btnLoad.Click += new EventHandler(btnLoad_Click);
            btnUnload.Click += new EventHandler(btnUnload_Click);
            // This is attached before the initial selection below, so selecting a row also runs
            // Setup and fills the detail panel.
            lvSheets.SelectedIndexChanged += new EventHandler(lvSheets_SelectedIndexChanged);

            lvSheets.Select();

            // Now set the selected sheet to be the current one.
            {
                // The active sheet's row is found by the info provider's name when one exists,
                // else by its UserName, since rows show provider names. FindItemWithText matches
                // the first row whose text begins with that name.
                var activeSheet = m_itfSheetManager.GetActiveSheet();

                if (activeSheet != null)
                {
                    var sheetName = activeSheet.UserName;
                    var infoProvider = m_itfSheetManager.GetSheetInfoProvider(activeSheet.GetType());
                    if (infoProvider != null)
                    {
                        sheetName = infoProvider.Name;
                    }

                    var foundIt = lvSheets.FindItemWithText(sheetName);
                    if (foundIt != null)
                    {
                        foundIt.Selected = true;
                    }
                }
                else if (lvSheets.Items.Count > 0)
                {
                    lvSheets.Items[0].Selected = true;
                }
            }
        }

        #region InvokeOnUI

        /// <summary>
        /// The acquisition handler routes its refresh through here, so the control updates are
        /// passed to QueueOnUI rather than run directly in the event's caller.
        /// </summary>
        internal void InvokeOnUI(Action m)
        {
            this.QueueOnUI(m);
        }

        #endregion

        #region Acquisition

        private void _acquisitionController_AcquisitionStateChanged(Perception.Controls.Enums.SimpleAcquisitionState newState)
        {
            InvokeOnUI(
                    () =>
                    {
                        SetupForSelectedItem();
                    });
        }

        #endregion

        #region Events

        /// <summary>
        /// Enter on the focused list acts like a double-click. Setup attaches this handler only
        /// when the selected row allows an action.
        /// </summary>
        private void lvSheets_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (lvSheets.Focused && e.KeyChar == '\r')
            {
                lvSheets_DoubleClick(lvSheets, EventArgs.Empty);
            }
        }

        private void lvSheets_DoubleClick(object sender, EventArgs e)
        {
            if (lvSheets.SelectedItems.Count <= 0)
            {
                return;
            }

            ListViewItem lvItem = lvSheets.SelectedItems[0];
            if (lvItem == null)
            {
                return;
            }

            // Toggles the row: a type with no instances is loaded, and one with at least one
            // instance has all of its instances unloaded.
            if (m_itfSheetManager.GetInstantiatedSheetsByType(lvItem.Tag as System.Type).Count == 0)
            {
                LoadActiveItem();
            }
            else
            {
                UnloadActiveItem();
            }
        }

        private void lvSheets_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetupForSelectedItem();
        }

        private void SetupForSelectedItem()
        {
            ListViewItem lvItem = null;
            if (lvSheets.SelectedItems.Count > 0)
            {
                lvItem = lvSheets.SelectedItems[0];
            }

            Setup(lvItem);
        }

        /// <summary>
        /// Both handlers are detached first and attached again at the end only if Load or Unload
        /// ends up enabled, so they are never attached twice, and a row with no possible action
        /// ignores double-click and Enter.
        /// </summary>
        private void Setup(ListViewItem lvItem)
        {
            lvSheets.DoubleClick -= lvSheets_DoubleClick;
            lvSheets.KeyPress -= lvSheets_KeyPress;

            m_lvActiveItem = lvItem;

            if (m_lvActiveItem == null)
            {
                lblSheetName.Text = string.Empty;
                lblDescription.Text = string.Empty;

                btnLoad.Enabled = false;
                btnUnload.Enabled = false;

                pbSheetIcon.Image = null;

                cbSheetDefault.Enabled = false;

                return;
            }

            // If there is no controller, the null-conditional result is null, which never equals
            // NotAcquiring, so this is false.
            bool isAcquisitionStopped = 
                this._acquisitionController?.GetAcquisitionState() 
                == Perception.Controls.Enums.SimpleAcquisitionState.NotAcquiring;

            // Here "manageable" means the type is not among the loaded application sheet types;
            // such types can be loaded or unloaded at any time, other types only while acquisition
            // is stopped. For example, with no instances, a type that is not manageable, and
            // acquisition running, both buttons stay disabled.
            bool isManageable = !m_itfSheetManager.GetAllLoadedTypes<Perception.Sheets.IApplicationSheet>().Contains(lvItem.Tag as System.Type);

            var instantiatedSheetsByType =
                    m_itfSheetManager.GetInstantiatedSheetsByType(
                        lvItem.Tag as System.Type);

            lblSheetName.Text = m_lvActiveItem.SubItems[chSheetName.Index].Text;
            lblDescription.Text = m_lvActiveItem.SubItems[chSheetDescription.Index].Text;

            btnLoad.Enabled = 
                        instantiatedSheetsByType.Count == 0 
                        && (isManageable | isAcquisitionStopped);

            btnUnload.Enabled = 
                        instantiatedSheetsByType.Count != 0
                        && (isManageable | isAcquisitionStopped);

            // The handler is detached while the combo is set from code, so showing a row does not
            // write its startup behaviour back to the sheet manager.
            cbSheetDefault.SelectedIndexChanged -= cbSheetDefault_SelectedIndexChanged;
            cbSheetDefault.Enabled = true;
            cbSheetDefault.SelectedItem = m_lvActiveItem.SubItems[chSheetDefault.Index].Text;
            cbSheetDefault.SelectedIndexChanged += cbSheetDefault_SelectedIndexChanged;

            var infoProvider = m_itfSheetManager.GetSheetInfoProvider(lvItem.Tag as System.Type);

            if (infoProvider != null)
            {
                pbSheetIcon.Image = ImageHelper.GetResizedImageFromIcon(infoProvider.Icon, 32, 32);
            }

            // This flag was stored by AddSheetWithType from the info provider's ManuallyCreatable,
            // and it overrides everything above. Rows that are not creatable get no load, unload
            // or startup change.
            if (!(bool)m_lvActiveItem.SubItems[chSheetStatus.Index].Tag)
            {
                btnLoad.Enabled = false;
                btnUnload.Enabled = false;
                cbSheetDefault.Enabled = false;
            }

            if (btnLoad.Enabled || btnUnload.Enabled)
            {
                lvSheets.DoubleClick += lvSheets_DoubleClick;
                lvSheets.KeyPress += lvSheets_KeyPress;
            }
        }

        /// <summary>
        /// Copies the chosen text into the row's default column, then saves the matching behaviour
        /// for the row's type. Any failure is reported through PERC_ASSERT_FAILURE_EXCEPTION and is
        /// not rethrown.
        /// </summary>
        private void cbSheetDefault_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                if (m_lvActiveItem == null)
                {
                    return;
                }

                ListViewItem.ListViewSubItem lvStatus = m_lvActiveItem.SubItems[chSheetDefault.Index];
                if (lvStatus == null)
                {
                    return;
                }

                lvStatus.Text = cbSheetDefault.Text;

                m_itfSheetManager.SetStartupBehavior(m_lvActiveItem.Tag as System.Type, ConvertStringToSheetStartupBehavior(cbSheetDefault.Text));
            }
            catch (Exception exception)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
            }
        }

        #endregion

        #region Sheets list

        private void FillSheetsList()
        {
            if (m_itfSheetManager == null)
            {
                return;
            }

            // Each sheet type the manager has loaded is offered to AddSheetWithType, which may
            // skip it.
            foreach (System.Type t in m_itfSheetManager.GetAllLoadedTypes<Perception.Sheets.ISheet>())
            {
                AddSheetWithType(t);
            }
        }

        #endregion

        #region Load/Unload

        private void btnLoad_Click(object sender, EventArgs e)
        {
            LoadActiveItem();
        }

        /// <summary>
        /// The wait cursor is restored in finally even if Create throws. Setup runs after Create so
        /// the buttons reflect the new instance count before the status column is refreshed.
        /// </summary>
        private void LoadActiveItem()
        {
            if (m_lvActiveItem == null)
            {
                return;
            }

            Cursor previousCursor = this.Cursor;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                m_itfSheetManager.Create(m_lvActiveItem.Tag as System.Type);

                Setup(m_lvActiveItem);
                UpdateSheetStatus(m_lvActiveItem);
            }
            catch (Exception exception)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
            }
            finally
            {
                Cursor = previousCursor;
            }
        }

        private void btnUnload_Click(object sender, EventArgs e)
        {
            UnloadActiveItem();
        }

        private void UnloadActiveItem()
        {
            if (m_lvActiveItem == null)
            {
                return;
            }

            Cursor previousCursor = this.Cursor;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Destroys every instance of the row's type, not only the first one.
                foreach(var it in m_itfSheetManager.GetInstantiatedSheetsByType(m_lvActiveItem.Tag as System.Type))
                {
                    m_itfSheetManager.Destroy(it);
                }

                Setup(m_lvActiveItem);
                UpdateSheetStatus(m_lvActiveItem);
            }
            catch (Exception exception)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
            }
            finally
            {
                this.Cursor = previousCursor;
            }
        }

        private void AddSheetWithType(System.Type t)
        {
            string strName = string.Empty;
            string strDescription = string.Empty;
            string strStatus = string.Empty;
            Icon icon = null;

            bool isManageable = true;

            // A type marked INotManageableSheet is listed only if it is also an IActiveSheet;
            // otherwise it gets no row.
            if (typeof(Perception.Sheets.INotManageableSheet).IsAssignableFrom(t))
            {
                // Not manageable sheet.
                if (!typeof(Perception.Sheets.IActiveSheet).IsAssignableFrom(t))
                {
                    return;
                }
            }

            Perception.Sheets.ISheetInformationProvider infoProvider = m_itfSheetManager.GetSheetInfoProvider(t);
            if (infoProvider != null)
            {
                // Without an info provider, the row keeps an empty name and no icon, and counts as
                // creatable.
                isManageable = infoProvider.ManuallyCreatable != Perception.Sheets.ManuallyCreateType.cmSheetIncompatible;

                strName = infoProvider.Name;
                icon = infoProvider.Icon;
            }

            var sheetInfoRetriever = m_itfSheetManager.GetSheetInfoRetriever(t);
            if (sheetInfoRetriever != null)
            {
                object oDescr;
                sheetInfoRetriever.GetInformation(Perception.Sheets.InformationItem.SheetDescription, out oDescr);

                if (oDescr is string)
                {
                    strDescription = (string)oDescr;
                }
            }

            strStatus = GetSheetStatus(t);

            SheetStartupBehavior sheetStartupBehavior = m_itfSheetManager.GetStartupBehavior(t);

            // A CSI sheet without its own icon gets the normal or the blocked CSI icon, depending
            // on whether it can be created.
            if (m_itfSheetManager.IsCSISheet(t) && icon == null)
            {
                if (isManageable)
                    icon = Properties.Resources.CSISheet_Icon;
                else
                    icon = Properties.Resources.CSISheetBlocked_Icon;
            }

            // An empty description is replaced by one of two resource texts, chosen by whether the
            // sheet can be created.
            if (string.IsNullOrEmpty(strDescription))
            {
                if (isManageable)
                {
                    strDescription = Properties.Resources.IDS_SHEETS_NO_DESCRIPTION;
                }
                else
                {
                    strDescription = Properties.Resources.IDS_SHEETS_CREATABLE;
                }
            }

            // Column order here must match the column headers, because other code reads sub-items
            // by each header's Index.
            ListViewItem lvItem = new ListViewItem(
                                    new string[] {
                                        strName,
                                        strDescription,
                                        strStatus,
                                        ConvertSheetStartupBehaviorToString(sheetStartupBehavior)});

            lvItem.Tag = t;

            // The image list is created lazily on the first row. Each icon is appended, so the new
            // image's index is Count - 1; a row without an icon keeps the list's default
            // ImageIndex.
            if (lvSheets.SmallImageList == null)
            {
                lvSheets.SmallImageList = new ImageList();
            }

            if (icon != null)
            {
                // Icon size like in tree view.
                lvSheets.SmallImageList.Images.Add(
                    ImageHelper.GetResizedImageFromIcon(
                        icon,
                        16,
                        16));

                lvItem.ImageIndex = lvSheets.SmallImageList.Images.Count - 1;
            }

            // The row joins a group here, but it is placed in the list only by the insert below.
            if (m_itfSheetManager.IsCSISheet(t))
            {
                m_lvGroupCSI.Items.Add(lvItem);
            }
            else
            {
                m_lvGroupPerception.Items.Add(lvItem);
            }

            // Sorting the name list after each add gives the position of the new name among the
            // rows inserted so far. For example, with rows "B" and "D", adding "C" gives [B, C,
            // D], so it is inserted at index 1. With duplicate names, IndexOf returns the first
            // one.
            m_lstSorting.Add(lvItem.Text);
            m_lstSorting.Sort();
            lvSheets.Items.Insert(m_lstSorting.IndexOf(lvItem.Text), lvItem);

            if (!isManageable)
            {
                lvItem.ForeColor = SystemColors.ControlDark;
            }

            // Read by Setup to decide whether any action is allowed for this row.
            lvItem.SubItems[chSheetStatus.Index].Tag = isManageable;
        }

        /// <summary>
        /// Values other than these three map to an empty string.
        /// </summary>
        private string ConvertSheetStartupBehaviorToString(Perception.SheetStartupBehavior ssb)
        {
            switch (ssb)
            {
                case Perception.SheetStartupBehavior.DontLoad:
                    {
                        return Properties.Resources.IDS_SHEET_DEFAULT_UNLOADED;
                    }
                case Perception.SheetStartupBehavior.LoadAndDontShow:
                    {
                        return Properties.Resources.IDS_SHEET_DEFAULT_NOTVISIBLE;
                    }

                case Perception.SheetStartupBehavior.LoadAndShow:
                    {
                        return Properties.Resources.IDS_SHEET_DEFAULT_VISIBLE;
                    }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reverses ConvertSheetStartupBehaviorToString by exact, culture-aware comparison. Any
        /// text that is not one of the first two resources, empty text included, gives LoadAndShow.
        /// </summary>
        private Perception.SheetStartupBehavior ConvertStringToSheetStartupBehavior(string value)
        {
            if (string.Compare(value, Properties.Resources.IDS_SHEET_DEFAULT_UNLOADED) == 0)
            {
                return Perception.SheetStartupBehavior.DontLoad;
            }

            if (string.Compare(value, Properties.Resources.IDS_SHEET_DEFAULT_NOTVISIBLE) == 0)
            {
                return Perception.SheetStartupBehavior.LoadAndDontShow;
            }

            return Perception.SheetStartupBehavior.LoadAndShow;
        }

        /// <summary>
        /// Only the first instance's UIState decides between the visible and hidden texts, even
        /// when several instances exist.
        /// </summary>
        private string GetSheetStatus(System.Type t)
        {
            System.Collections.ObjectModel.ReadOnlyCollection<Perception.Sheets.ISheet> instances = m_itfSheetManager.GetInstantiatedSheetsByType(t);

            if (instances.Count > 0)
            {
                if (instances[0].UIState == Perception.Sheets.UIState.Hidden)
                {
                    return Properties.Resources.IDS_SHEET_STATUS_NOTVISIBLE;
                }
                else
                {
                    return Properties.Resources.IDS_SHEET_STATUS_VISIBLE;
                }
            }
            else
            {
                return Properties.Resources.IDS_SHEET_STATUS_UNLOADED;
            }
        }

        /// <summary>
        /// Refreshes only the status column; the buttons are updated separately through Setup.
        /// </summary>
        private void UpdateSheetStatus(ListViewItem lvItem)
        {
            if (lvItem == null)
            {
                return;
            }

            System.Type t = null;
            if (lvItem.Tag is System.Type)
            {
                t = (System.Type)lvItem.Tag;
            }

            string strStatus = GetSheetStatus(t);

            lvItem.SubItems[chSheetStatus.Index].Text = strStatus;
        }

        #endregion

        #region Clean up

        /// <summary>
        /// The controller is a shared instance that lives longer than this dialog, so its handler
        /// is removed here; otherwise state changes would keep calling SetupForSelectedItem on a
        /// disposed form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_itfSheetManager = null;

                btnLoad.Click -= new EventHandler(btnLoad_Click);
                btnUnload.Click -= new EventHandler(btnUnload_Click);
                lvSheets.SelectedIndexChanged -= new EventHandler(lvSheets_SelectedIndexChanged);
                lvSheets.DoubleClick -= lvSheets_DoubleClick;
                lvSheets.KeyPress -= lvSheets_KeyPress;

                if (_acquisitionController != null)
                {
                    _acquisitionController.AcquisitionStateChanged -= _acquisitionController_AcquisitionStateChanged;
                }
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
