using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using M = Perception.Win32.percLib32;
using I = Perception.Interfaces;
using P = Perception.Properties;
using C = Perception.DXperience.UserControls;
using Perception.ILO.Engine;
using Perception.NavigatorTrees;
using System.Drawing;
using DevExpress.XtraBars;
using Perception.UserKeys;
using Perception.Interfaces;
using Perception.Core.ExtensionMethods;
using Perception.EngineCommon;
using Perception.Status;
using Perception.Acquisition;
using Perception.Controls.Disk_Performance;
using Perception.Controls.Interfaces;
using Perception.DXperience.UserControls;

namespace Perception.DXperience
{
    /// <summary>
    /// Implements a class to manage docking panes displayed in a workspace (workbook)
    /// </summary>
    class DockingPanes : IDXperienceComponent<DockManagerPlus>
	{
        #region Private Fields
        private DXperience m_DXperience;        // The containing DXperience
        private bool m_bIsDisposed;             // Flag set after disposal
        private bool m_bDisposing;              // Flag set during disposal

        /// <summary>
        /// Holds the pending menu and toolbar updates. It is read and written only under _lock.
        /// </summary>
        private ItemsToUpdate _updateFlag = ItemsToUpdate.None;
        private readonly object _lock = new object();

        private DockManagerPlus m_DockManager;                      // Internal dock manager
        /// <summary>
        /// This is null until Init runs and null again after disposal.
        /// </summary>
        private List<DockPanelPlus> m_lstPanels = null;             // Internal list of panels
        private Managers.CtrlGroupManager m_CtrlGroupManager;		// Internal control group manager
        private Managers.CtrlMainframeManager m_CtrlMainframeManager; // Internal Mainframe control manager
        private CtrlAcquisitionSystem m_CtrlAcquisitionSystem;      // Internal acquisition system manager
        private IItemContainer m_CurrentContainer = null;           // Internal current container of nav items

        // Restoration, (or) serialization information
        private List<PaneSerializeData> m_lstSerializedPanes;

        private UserKeyManager m_UserKeyManager;
        /// <summary>
        /// Guards adding and removing user key group panes.
        /// </summary>
        private readonly object m_objUserKeyGroupsPanelLock = new object();
        #endregion

        #region Constructors / Destructors / Dispose
        /// <summary>
        /// Creates a docking pane with provided DXperience package
        /// </summary>
        /// <param name="DXperience">The associated DXperience package</param>
        public DockingPanes(DXperience DXperience)
        {
            // Save DXperience package
            m_DXperience = DXperience;
            // Create the control group manager
            m_CtrlGroupManager = new Managers.CtrlGroupManager();
            // Create the Mainframe control manager
            m_CtrlMainframeManager = new Managers.CtrlMainframeManager();
            // Get the acquisition system manager
            m_CtrlAcquisitionSystem = EngineHelper.Engine;
            // Get the user key manager.
            m_UserKeyManager = UserKeyManager.Instance;

            // Hook
            Hook();
        }

        /// <summary>
        /// Destroys instance
        /// </summary>
        ~DockingPanes()
        {
            // Dispose
            Dispose(false);
        }

        /// <summary>
        /// Disposes the DockingPane object by setting the internal state to a disposed state
        /// </summary>
        public void Dispose()
        {
            // Do the dispose
            Dispose(true);
            // Don't get called in the finalizer if clients call disposal properly
            GC.SuppressFinalize(this);
        }

        /// <summary>
		/// Private helper function performing the actual disposal of an object
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// get out if disposed
			if (m_bIsDisposed)
				return;
			// Set the disposal flag
			m_bDisposing = true;

			// Get rid of managed resources
			if (disposing)
			{
                // Deactivate and unsync for the relevant dock controls dock pane events
                if (m_DockManager != null)
                {
                    // The dock manager handlers are removed before the reference is dropped, so
                    // later dock events no longer reach this object.
                    m_DockManager.ActivePanelChanged -= DockManager_ActivePanelChanged;
					m_DockManager.VisibilityChanged -= DockManager_VisibilityChanged;
					m_DockManager.ClosedPanel -= DockManager_ClosedPanel;
					
                    m_DockManager = null;
                }

                // Unhook to global events
                UnHook();

				// Dispose of control manager
				if (m_CtrlMainframeManager != null)
				{
					// The two control managers were created by this object in the constructor, so
					// it disposes them. UnHook has already run while these fields were still set.
					m_CtrlMainframeManager.Dispose();
					m_CtrlMainframeManager = null;
				}

				// Dispose of control group manager
				if (m_CtrlGroupManager != null)
				{
					m_CtrlGroupManager.Dispose();
					m_CtrlGroupManager = null;
				}

                // The acquisition system comes from EngineHelper.Engine and is not created here,
                // so only the reference is dropped.
                m_CtrlAcquisitionSystem = null;

				if (Panels != null)
				{
					foreach (DockPanelPlus panel in Panels)
                    {
                        try
                        {
                            var control = panel.Control;
                            // The control is detached from the panel before it is disposed, and
                            // then the panel itself is disposed.
                            panel.Control = null;
                            control?.Dispose();
                            panel.Dispose();
                        }
                        catch (Exception ex)
                        {
                            // A failure on one panel is asserted, and the loop continues with the
                            // remaining panels.
                            M.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                        }
                    }
                    Panels.Clear();
                    Panels = null;
                }

				if (m_CurrentContainer != null)
				{
					// This drops the subscription made in ShowProperties.
					m_CurrentContainer.CurrentItemChanged -= new EventHandler(Container_CurrentItemChanged);
					m_CurrentContainer = null;
				}

				m_lstSerializedPanes = null;

                m_DXperience = null;
			}
			// Set the disposed flag
			m_bIsDisposed = true;
			// Reset the disposing flag
			m_bDisposing = false;
		}
        #endregion

        #region UserKeyGroup Panel  

        /// <summary>
        /// Add Usekeys Panels
        /// </summary>
        public void InitializePanes(bool deserializing, List<PaneSerializeData> serializedPanes, out List<DockPanelPlus> lstDisabledPanes)
        {
            // Review mode is read once and passed to every Create* call.
            bool bReview = GlobalManager.Instance.UserMode == UserMode.Review;

            // This must run before any Create* call, because AddControlToPanel finds the saved
            // pane through m_lstSerializedPanes, which is set here.
            SetupDockingPanelsFromSerializationInformation(serializedPanes, out lstDisabledPanes);

            // Creation order matters. The recording tree is the attach target for the variables,
            // hardware and storage performance panes. The variables tree is the target for the
            // sensor tree and the status pane, and the hardware tree is the target for the
            // acquisition control. In review mode some of these return null, and the panes that
            // depend on them then skip the attach.
            DockPanelPlus paneTreeRecording = CreateRecordingTreeDocking(deserializing, bReview);
            DockPanelPlus paneTreeVariables = CreateVariableTreeDocking(deserializing, bReview, paneTreeRecording);
            DockPanelPlus paneTreeHardware = CreateHardwareTreeDocking(deserializing, bReview, paneTreeRecording);
            CreateSensorTreeDocking(deserializing, bReview, paneTreeVariables);
            CreateProblemTreeDocking(deserializing, bReview);
            CreateStatusPanelDocking(deserializing, bReview, paneTreeVariables);
            CreatePropertyTreeDocking(deserializing, bReview);
			CreateCursorNavigationDocking(deserializing, bReview);
			CreateAcquisitionControlDocking(deserializing, bReview, paneTreeHardware);
            // This comes after the acquisition control because a new Perception keys pane attaches
            // to the first AcquisitionControl pane in Panels.
            CreatePerceptionKeysDocking(deserializing, bReview);
            CreateStoragePerformanceDocking(deserializing, bReview, paneTreeRecording);

            foreach (IUserKeyGroup userKeyGroup in UserKeyManager.Instance.UserKeyGroups)
            {
                // The group with identifier "5058" gets no user key group pane here. The same
                // literal is the prefix that CorrectMenuText puts on the Perception keys menu
                // text.
                if (userKeyGroup.Identifier == "5058") { continue; }
                AddUserKeyGroupControl(userKeyGroup);
            }
        }

        private void SetupDockingPanelsFromSerializationInformation(List<PaneSerializeData> serializedPanes, out List<DockPanelPlus> lstDisabledPanes)
        {
            // Save serialized panes
            m_lstSerializedPanes = serializedPanes;

            // Create new list for disabled panes
            lstDisabledPanes = new List<DockPanelPlus>();

            // See if there are any panes
            if (m_DockManager.Panels != null && m_lstSerializedPanes != null)
            {
                // This list collects the floating auto-hidden panes for the restore-and-close pass
                // after the loop.
                List<DockPanelPlus> dockPanelPlusCollection = new List<DockPanelPlus>();
                // For each pane
                foreach (DockPanel panel in new List<DockPanel>(m_DockManager.Panels))
                {
                    // Cast to plus
                    DockPanelPlus dockPanelPlus = panel as DockPanelPlus;
                    // Only DockPanelPlus panes carry saved metadata, so plain DockPanel instances
                    // are skipped. The loop runs over a copied list, so changes to the manager's
                    // collection do not disturb the enumeration.
                    if (dockPanelPlus == null)
                        continue;

                    // Lookup the pane
                    foreach (PaneSerializeData serializedPane in m_lstSerializedPanes)
                    {
                        // See if this is what we want
                        if (dockPanelPlus.ID == serializedPane.Guid)
                        {
                            // Update the meta data
                            dockPanelPlus.PaneType = serializedPane.PaneType;
                            // The saved identifier becomes the integer Id. A non-numeric
                            // identifier gives -1.
                            dockPanelPlus.Id = GetID(serializedPane.Identifier);

                            // See if disabled
                            if (dockPanelPlus.Dock == DockingStyle.Float && dockPanelPlus.Visibility == DockVisibility.Visible)
                            {
                                // Hide it, but remember that we hid it
                                dockPanelPlus.Visibility = DockVisibility.Hidden;
                                // A pane that was floating and visible is hidden here and handed
                                // back through lstDisabledPanes. This tells the caller which panes
                                // were hidden on load.
                                lstDisabledPanes.Add(dockPanelPlus);
                            }

                            // Floating auto hidden panes are restored and closed afterwards
                            if (dockPanelPlus.Dock == DockingStyle.Float && dockPanelPlus.Visibility == DockVisibility.AutoHide)
                            {
                                // Floating auto-hidden panes are only collected here. They are
                                // restored and closed after every panel has been matched.
                                dockPanelPlusCollection.Add(dockPanelPlus);
                            }
                            // A typeless pane left auto-hidden is shown. PaneType was copied from
                            // the saved data just above, so this tests the saved type.
                            if (dockPanelPlus.PaneType == PaneType.None && dockPanelPlus.Visibility == DockVisibility.AutoHide)
                            {
                                // Show it
                                dockPanelPlus.Visibility = DockVisibility.Visible;
                            }
                        }
                    }
                }
                // Restore then Close takes each collected pane out of the floating auto-hide state
                // and leaves it closed.
                foreach (var item in dockPanelPlusCollection)
                {
                    item.Restore();
                    item.Close();
                }
            }
        }

        /// <summary>
        /// Create Storage Performance Pane
        /// </summary>
        /// <param name="deserializing"></param>
        /// <param name="bReview"></param>
        /// <param name="paneTreeRecording"></param>
        /// <returns></returns>
        private DockPanelPlus CreateStoragePerformanceDocking(bool deserializing, bool bReview, DockPanelPlus paneTreeRecording)
        {
            //StoragePerformanceControl is not for Review mode.
            if (bReview)
            {
                // This pane is not created in review mode, and callers get null.
                return null;
            }

            bool bNewPanel = false;

            DockPanelPlus dockPanelPlusStoragePerformanceControl = null;
            MenuItemData menuItemDataStoragePerformanceControl = new MenuItemData(P.Resources.IDS_MENU_WINDOW_STORAGEPERFORMANCE);
            StoragePerformanceControl storagePerformanceControl = new StoragePerformanceControl();

            // Only when loading a layout is the saved pane of this type reused, if the layout has
            // one.
            if (deserializing)
            {
                // Check for existing panel
                dockPanelPlusStoragePerformanceControl = AddControlToPanel(storagePerformanceControl, menuItemDataStoragePerformanceControl.ID, PaneType.StoragePerformance);
            }

            if (dockPanelPlusStoragePerformanceControl == null)
            {
                bNewPanel = true;
                dockPanelPlusStoragePerformanceControl = CreateDockPanelPlus(storagePerformanceControl, PaneType.StoragePerformance, menuItemDataStoragePerformanceControl.ID,
                    P.Resources.IDS_DOCK_STORAGEPERFORMANCE, DockingStyle.Left, true);

                // When a loaded layout has no storage performance pane, the new pane is closed. On
                // a fresh layout it is attached to the recording tree pane instead, when that pane
                // exists.
                if (deserializing)
                {
                    if (dockPanelPlusStoragePerformanceControl != null)
                    {
                        dockPanelPlusStoragePerformanceControl.Close();
                    }
                }
                else if (dockPanelPlusStoragePerformanceControl != null && paneTreeRecording != null)
                {
                    dockPanelPlusStoragePerformanceControl.AttachTo(paneTreeRecording);
                }
            }

            if (dockPanelPlusStoragePerformanceControl != null)
            {
                dockPanelPlusStoragePerformanceControl.Text = P.Resources.IDS_DOCK_STORAGEPERFORMANCE;
            }

            // hide it if it opened new
            if (bNewPanel && dockPanelPlusStoragePerformanceControl != null)
            {
                // Every newly created storage performance pane ends Hidden, whether it was closed
                // or attached above.
                dockPanelPlusStoragePerformanceControl.Visibility = DockVisibility.Hidden;
            }

            return dockPanelPlusStoragePerformanceControl;
        }

        /// <summary>
        /// Create Acquisition Controls Pane
        /// </summary>
        /// <param name="deserializing"></param>
        /// <param name="bReview"></param>
        /// <param name="paneTreeHardware"></param>
        /// <returns></returns>
        private DockPanelPlus CreateAcquisitionControlDocking(bool deserializing, bool bReview, DockPanelPlus paneTreeHardware)
        {
            if (bReview)
            {
                return null;
            }

            DockPanelPlus dockPanelPlusAcqController = null;
            bool bNewPanel = false;

            // Without control groups no acquisition control is built, and null is returned.
            CtrlGroups ctrlGroups = GlobalManager.Instance.AcquisitionSystem.Groups;
            if (ctrlGroups != null)
            {
                MenuItemData menuItemDataAcqController = new MenuItemData(P.Resources.IDS_MENU_WINDOW_ACQCONTROLS);
                AcquisitionControlTimeBase acqControlTimeBase = new AcquisitionControlTimeBase();
                // This pane controls GroupAll. SetupWorkbook and ShowPanelForMenuItem recognise it
                // by that group.
                acqControlTimeBase.Group = ctrlGroups.GroupAll;

                // See if there was an acq control configured for this sensor channel
                if (deserializing)
                    dockPanelPlusAcqController = AddControlToPanel(acqControlTimeBase, menuItemDataAcqController.ID, PaneType.AcquisitionControl);

                if (dockPanelPlusAcqController == null)
                {
                    // create a new pane
                    // Set up the docking style
                    bNewPanel = true;
                    dockPanelPlusAcqController = CreateDockPanelPlus(acqControlTimeBase, PaneType.AcquisitionControl, menuItemDataAcqController.ID,
                                                                        P.Resources.IDS_DOCK_ACQ_CONTROL, DockingStyle.Left, true);
                    // See if we' re deserializing; if so we need to close the window if not dropped
                    if (deserializing)
                    {
                        if (dockPanelPlusAcqController != null)
                        {
                            dockPanelPlusAcqController.Close();                // closes the dock panel but leaves it attached
                        }
                    }
                    else if (dockPanelPlusAcqController != null && paneTreeHardware != null)
                    {
                        // On a fresh layout this pane is attached to the hardware tree pane, when
                        // that pane exists.
                        dockPanelPlusAcqController.AttachTo(paneTreeHardware, 0);
                    }
                }

                if (dockPanelPlusAcqController != null)
                {
                    // Set the tab header
                    dockPanelPlusAcqController.Text = P.Resources.IDS_DOCK_ACQ_CONTROL;
                }
            }

            // show it if it opened new
            if (bNewPanel && dockPanelPlusAcqController != null)
            {
                // This also runs after the Close above, so any newly created acquisition control
                // pane ends Visible.
                dockPanelPlusAcqController.Visibility = DockVisibility.Visible;
            }

            return dockPanelPlusAcqController;
        }

        /// <summary>
		/// Creates docking pane hosting updown control
		/// </summary>
		/// <param name="paneLoaded">true when the pane is being restored from layout metadata</param>
		/// <param name="bReview">true when the pane requires review mode</param>
		/// <returns>the created pane</returns>
		private DockPanelPlus CreateCursorNavigationDocking(bool deserializing, bool review)
        {
            DockPanelPlus dockPanelPlusCursoeNavKeys = null;
            bool bNewPanel = false;

            // Construct new updown control
            MenuItemData menuItemDataCursorNavKeys = new MenuItemData(Properties.Resources.IDS_MENU_WINDOW_CURNAVKEYS);
            Perception.DXperience.UserControls.CursorNavigationKeysControl cursorNavigationKeysControl = new Perception.DXperience.UserControls.CursorNavigationKeysControl();

            // See if there was the cursor navigation configured for this sensor channel
            if (deserializing)
                dockPanelPlusCursoeNavKeys = AddControlToPanel(cursorNavigationKeysControl, menuItemDataCursorNavKeys.ID, PaneType.UpDown);

            if (dockPanelPlusCursoeNavKeys == null)
            {
                // create a new pane
                // Set up the docking style
                bNewPanel = true;
                // checkMenuItem is false, so the menu entry for a new pane is not checked.
                dockPanelPlusCursoeNavKeys = CreateDockPanelPlus(cursorNavigationKeysControl, PaneType.UpDown,
                                                                        menuItemDataCursorNavKeys.ID, Properties.Resources.IDS_DOCK_CURNAVKEYS, DockingStyle.Left,
                                                                        false);
            }

            if (dockPanelPlusCursoeNavKeys != null)
            {
                // Set the tab header
                dockPanelPlusCursoeNavKeys.Text = Properties.Resources.IDS_DOCK_CURNAVKEYS;
            }

            // hide it if it opened new, but not as the result of program startup
            if (bNewPanel && dockPanelPlusCursoeNavKeys != null)
            {
                // A newly created cursor navigation pane is always closed, both on a fresh layout
                // and on load. Only a pane restored from the layout stays as saved.
                dockPanelPlusCursoeNavKeys.Close();
            }

            return dockPanelPlusCursoeNavKeys;
        }

        /// <summary>
        /// Correct the old menu text
        /// </summary>
        /// <param name="txtMenu"></param>
        /// <returns></returns>
        private string CorrectMenuText(string txtMenu)
        {
            // Everything from the first '|' onward is kept, and the text before it is replaced
            // with "5058". Example: "abc|def" gives "5058|def", and "Keys" with no '|' gives
            // "5058|Keys". A null argument throws.
            int index = txtMenu.IndexOf('|');

            if (index >= 0)
                return "5058" + txtMenu.Substring(index);
            else
                return "5058|" + txtMenu;
        }

        private DockPanelPlus CreatePerceptionKeysDocking(bool deserializing, bool review)
        {
            DockPanelPlus dockPanelPlusPerceptionKeys = null;
            bool bNewPanel = false;

            // The menu text passes through CorrectMenuText before its ID is taken.
            MenuItemData menuItemDataPerceptionKeys = new MenuItemData(CorrectMenuText(Properties.Resources.IDS_MENU_WINDOW_PERCEPTIONKEYS));
            PerceptionKeysControl perceptionKeysControl = new PerceptionKeysControl();

            if (deserializing)
                dockPanelPlusPerceptionKeys = AddControlToPanel(perceptionKeysControl, menuItemDataPerceptionKeys.ID, PaneType.PerceptionKeys);

            if (dockPanelPlusPerceptionKeys == null)
            {
                bNewPanel = true;
                dockPanelPlusPerceptionKeys = CreateDockPanelPlus(perceptionKeysControl, PaneType.PerceptionKeys,
                                                                        menuItemDataPerceptionKeys.ID,
                                                                        Properties.Resources.IDS_DOCK_PERCEPTIONKEYS,
                                                                        DockingStyle.Left,
                                                                        true);
            }

            // The tab text and the attachment apply only on a fresh layout. A pane restored from a
            // layout keeps its saved caption and position.
            if (dockPanelPlusPerceptionKeys != null && !deserializing)
            { 
                // Set the tab header
                dockPanelPlusPerceptionKeys.Text = Properties.Resources.IDS_DOCK_PERCEPTIONKEYS;

                AttachPanelToAcqPanePanel(dockPanelPlusPerceptionKeys);
            }

            // hide it if it opened new, but not as the result of program startup
            if (bNewPanel && dockPanelPlusPerceptionKeys != null)
            {
                // A new pane ends auto-hidden even after it has been attached.
                dockPanelPlusPerceptionKeys.Visibility = DockVisibility.AutoHide;
            }

            return dockPanelPlusPerceptionKeys;
        }

        private void AttachPanelToAcqPanePanel(DockPanelPlus dockPanel)
        {
            List<DockPanelPlus> foundPanels;

            // This attaches to the first AcquisitionControl pane in Panels. When there is none, as
            // in review mode, the pane is left where it is.
            if (FindPanelsByType(PaneType.AcquisitionControl, out foundPanels))
            {
                DockPanelPlus tmpPanel = foundPanels[0];
                // This tests for Hidden. A hidden target is shown for the attach and hidden again
                // afterwards.
                bool autoHiding = (tmpPanel.Visibility == DockVisibility.Hidden);

                if (autoHiding)
                    tmpPanel.Visibility = DockVisibility.Visible;

                dockPanel.AttachTo(tmpPanel, 1);

                if (autoHiding)
                    tmpPanel.Hide();
            }
        }

        /// <summary>
        /// Creates docking pane hosting property control
        /// </summary>
        /// <param name="control">control to host inside the docking pane</param>
        /// <param name="paneLoaded">true when the pane is being restored from layout metadata</param>
        /// <param name="bReview">true when the pane requires review mode</param>
        /// <returns></returns>
        private DockPanelPlus CreatePropertyTreeDocking(bool deserializing, bool review)
        {
            DockPanelPlus dockPanelPlusProp = null;
            bool bNewPanel = false;

            // Boilerplate to create new tree
            MenuItemData menuItemDataProp = new MenuItemData(P.Resources.IDS_MENU_WINDOW_TREEPROPERTIES);
            PropertyTreeControl propertyTreeControl = new PropertyTreeControl();

            // See if there was props configured for this sensor channel
            if (deserializing)
                dockPanelPlusProp = AddControlToPanel(propertyTreeControl, menuItemDataProp.ID, PaneType.PropertyTree);

            // Create the panel
            if (dockPanelPlusProp == null)
            {
                // Create the dock pane
                bNewPanel = true;
                // checkMenuItem is false. Together with the Close below, a new property pane
                // starts closed with its menu entry unchecked.
                dockPanelPlusProp = CreateDockPanelPlus(propertyTreeControl, PaneType.PropertyTree, menuItemDataProp.ID, P.Resources.IDS_DOCK_PROPERTIES,
                    DockingStyle.Left, false);
            }

            if (dockPanelPlusProp != null)
            {
                dockPanelPlusProp.Text = P.Resources.IDS_DOCK_PROPERTIES;
            }

            // hide it if it opened new
            if (bNewPanel && dockPanelPlusProp != null)
            {
                dockPanelPlusProp.Close();
            }

            return dockPanelPlusProp;
        }

        /// <summary>
        /// Create Status Pane
        /// </summary>
        /// <param name="deserializing"></param>
        /// <param name="review"></param>
        /// <param name="paneTreeVariables"></param>
        /// <returns></returns>
        private DockPanelPlus CreateStatusPanelDocking(bool deserializing, bool review, DockPanelPlus paneTreeVariables)
        {
            // StatusPanehasn't been created in the review processing
            if (review)
            {
                // This pane is not created in review mode, and callers get null.
                return null;
            }

            bool bNewPanel = false;

            DockPanelPlus dockPanelPlusStatus = null;
            MenuItemData menuItemDataStatus = new MenuItemData(P.Resources.IDS_MENU_WINDOW_STATUS);
            StatusBarControl statusPanel = new StatusBarControl();

            if (deserializing)
                // Check for existing panel
                dockPanelPlusStatus = AddControlToPanel(statusPanel, menuItemDataStatus.ID, PaneType.Status);

            if (dockPanelPlusStatus == null)
            {
                // Dock panel hasn't been created.
                // Then will build the dock panel.
                bNewPanel = true;
                dockPanelPlusStatus = CreateDockPanelPlus(statusPanel, PaneType.Status, menuItemDataStatus.ID,
                                                                    P.Resources.IDS_DOCK_STATUS, DockingStyle.Left, true);

                if (deserializing)
                {
                    if (dockPanelPlusStatus != null)
                        dockPanelPlusStatus.Close();                // closes the dock panel but leaves it attached
                }
                else if (dockPanelPlusStatus != null && paneTreeVariables != null)
                {
                    dockPanelPlusStatus.AttachTo(paneTreeVariables);
                }
            }

            if (dockPanelPlusStatus != null)
            {
                dockPanelPlusStatus.Text = P.Resources.IDS_DOCK_STATUS;
            }

            // hide it if it opened new
            if (bNewPanel && dockPanelPlusStatus != null)
            {
                // This also runs after the Close above, so any newly created status pane ends
                // auto-hidden.
                dockPanelPlusStatus.Visibility = DockVisibility.AutoHide;
            }

            return dockPanelPlusStatus;
        }

        /// <summary>
        /// Creates docking pane hosting sensors tree control
        /// </summary>
        /// <param name="control">control to host inside the docking pane</param>
        /// <param name="paneLoaded">true when the pane is being restored from layout metadata</param>
        /// <param name="bReview">true when the pane requires review mode</param>
        /// <returns></returns>
        private DockPanelPlus CreateSensorTreeDocking(bool deserializing, bool bReview, DockPanelPlus paneTreeVariables)
        {
            // Now, see if we already created it
            DockPanelPlus dockPanelPlusTreeSensors = null;
            bool bNewPanel = false;

            // Boilerplate to create new tree
            MenuItemData menuItemDataTreeSensors = new MenuItemData(P.Resources.IDS_MENU_WINDOW_TREESENSORS);
            SensorsTreeControl sensorsTreeControl = new SensorsTreeControl();

            // See if there were sensors configured for this sensor channel
            if (deserializing)
                dockPanelPlusTreeSensors = AddControlToPanel(sensorsTreeControl, menuItemDataTreeSensors.ID, PaneType.SensorTree);

			// Create the panel
			if (dockPanelPlusTreeSensors == null)
            {
                // add new user sensorss tree
                bNewPanel = true;
                dockPanelPlusTreeSensors = CreateDockPanelPlus(sensorsTreeControl, PaneType.SensorTree, menuItemDataTreeSensors.ID, P.Resources.IDS_DOCK_TREESENSORS,
                    DockingStyle.Left, false);

                if (deserializing)
                {
                    if (dockPanelPlusTreeSensors != null)
                        dockPanelPlusTreeSensors.Close();				// closes the dock panel but leaves it attached
                }
                else if (dockPanelPlusTreeSensors != null && paneTreeVariables != null)
                {
                    // On a fresh layout the sensor tree is attached to the variables tree pane,
                    // when that pane exists.
                    dockPanelPlusTreeSensors.AttachTo(paneTreeVariables);
                }
            }

            if (dockPanelPlusTreeSensors != null)
            {
                dockPanelPlusTreeSensors.Text = P.Resources.IDS_DOCK_TREESENSORS;
            }

            // hide it if it opened new, but not as the result of program startup
            if (bNewPanel && dockPanelPlusTreeSensors != null)
            {
                // A new sensor tree is hidden in review mode and auto-hidden otherwise.
                dockPanelPlusTreeSensors.Visibility = bReview ? DockVisibility.Hidden : DockVisibility.AutoHide;
            }

            return dockPanelPlusTreeSensors;
        }

        /// <summary>
        /// Creates docking pane hosting hardware tree control
        /// </summary>
        /// <param name="control">control to host inside the docking pane</param>
        /// <param name="paneLoaded">true when the pane is being restored from layout metadata</param>
        /// <param name="bReview">true when the pane requires review mode</param>
        /// <returns></returns>
        private DockPanelPlus CreateHardwareTreeDocking(bool deserializing, bool review, DockPanelPlus paneTreeRecording)
        {
            // HardwareTree doesn't need in Review processing 
            if (review)
            {
                // This pane is not created in review mode. The acquisition control, which attaches
                // to it, is skipped there as well.
                return null;
            }

            // Now, see if we already created it
            DockPanelPlus dockPanelPlusTreeHardware = null;
            bool bNewPanel = false;

            // Boilerplate to create new tree
            MenuItemData menuItemDataTreeHardware = new MenuItemData(P.Resources.IDS_MENU_WINDOW_TREEHARDWARE);
            HardwareTreeControl hardwareTreeControl = new HardwareTreeControl();

            // See if there was hardware configured for this sensor channel
            if (deserializing)
                dockPanelPlusTreeHardware = AddControlToPanel(hardwareTreeControl, menuItemDataTreeHardware.ID, PaneType.HardwareTree);

            // Create the panel
            if (dockPanelPlusTreeHardware == null)
            {
                // Add new hardware tree
                bNewPanel = true;
                dockPanelPlusTreeHardware = CreateDockPanelPlus(hardwareTreeControl, PaneType.HardwareTree, menuItemDataTreeHardware.ID,
                                                                P.Resources.IDS_DOCK_TREEHARDWARE, DockingStyle.Left, true);

                if (deserializing)
                {
                    if (dockPanelPlusTreeHardware != null)
                        dockPanelPlusTreeHardware.Close();				// closes the dock panel but leaves it attached
                }
                else if (dockPanelPlusTreeHardware != null && paneTreeRecording != null)
                {
                    // On a fresh layout the hardware tree joins the recording tree pane, when that
                    // pane exists.
                    dockPanelPlusTreeHardware.AttachTo(paneTreeRecording, 0);
                }
            }

            if (dockPanelPlusTreeHardware != null)
            {
                dockPanelPlusTreeHardware.Text = P.Resources.IDS_DOCK_TREEHARDWARE;
            }

            // hide it if it opened new, but not as the result of program startup
            if (bNewPanel && dockPanelPlusTreeHardware != null)
            {
                dockPanelPlusTreeHardware.Visibility = DockVisibility.AutoHide;
            }

            return dockPanelPlusTreeHardware;
        }

        /// <summary>
        /// Creates docking pane hosting variables tree control
        /// </summary>
        /// <param name="control">control to host inside the docking pane</param>
        /// <param name="paneLoaded">true when the pane is being restored from layout metadata</param>
        /// <param name="bReview">true when the pane requires review mode</param>
        /// <returns></returns>
        private DockPanelPlus CreateVariableTreeDocking(bool deserializing, bool bReview, DockPanelPlus paneTreeRecording)
        {
            // Now, see if we already created it
            DockPanelPlus dockPanelPlusTreeVariables = null;
            bool bNewPanel = false;

            // Boilerplate to create new tree
            MenuItemData menuItemDataTreeVariables = new MenuItemData(P.Resources.IDS_MENU_WINDOW_TREEVARIABLES);
            VariablesTreeControl variableTreeControl = new VariablesTreeControl();

            // See if there were variables configured for this sensor channel
            if (deserializing)
                dockPanelPlusTreeVariables = AddControlToPanel(variableTreeControl, menuItemDataTreeVariables.ID, PaneType.VariableTree);

            // Create the panel
            if (dockPanelPlusTreeVariables == null)
            {
                // add new variable tree
                bNewPanel = true;
                dockPanelPlusTreeVariables = CreateDockPanelPlus(variableTreeControl, PaneType.VariableTree, menuItemDataTreeVariables.ID, P.Resources.IDS_DOCK_TREEVARIABLES,
                    DockingStyle.Left, true);

                if (deserializing)
                {
                    if (dockPanelPlusTreeVariables != null)
                        dockPanelPlusTreeVariables.Close();             // closes the dock panel but leaves it attached
                }
                else if (dockPanelPlusTreeVariables != null && paneTreeRecording != null)
                {
                    dockPanelPlusTreeVariables.AttachTo(paneTreeRecording);
                }
            }

            if (dockPanelPlusTreeVariables != null)
            {
                dockPanelPlusTreeVariables.Text = P.Resources.IDS_DOCK_TREEVARIABLES;
            }

            // hide it if it opened new, but not as the result of program startup
            if (bNewPanel && dockPanelPlusTreeVariables != null)
            {
                // A new variables tree is visible in review mode and auto-hidden otherwise.
                dockPanelPlusTreeVariables.Visibility = bReview ? DockVisibility.Visible : DockVisibility.AutoHide;
            }

            return dockPanelPlusTreeVariables;
        }
        
        /// <summary>
        /// Creates docking pane hosting problems tree control
        /// </summary>
        /// <param name="control">control to host inside the docking pane</param>
        /// <param name="paneLoaded">true when the pane is being restored from layout metadata</param>
        /// <param name="bReview">true when the pane requires review mode</param>
        /// <returns></returns>
        private DockPanelPlus CreateProblemTreeDocking(bool deserializing, bool bReview)
        {
            // ProblemTree doesn't need in review processing
            if (bReview)
            {
                return null;
            }

            // Now, see if we already created it
            DockPanelPlus dockPanelPlusTreeProblem = null;
            bool bNewPanel = false;

            // Boilerplate to create new tree
            MenuItemData menuItemDataTreeProblem = new MenuItemData(P.Resources.IDS_MENU_WINDOW_TREEPROBLEM);
            ProblemTreeControl problemsTreeControl = new ProblemTreeControl();

            // See if there were props configured for this sensor channel
            if (deserializing)
                dockPanelPlusTreeProblem = AddControlToPanel(problemsTreeControl, menuItemDataTreeProblem.ID, PaneType.ProblemTree);

            // Create the panel
            if (dockPanelPlusTreeProblem == null)
            {
                // add new problems tree
                bNewPanel = true;
                dockPanelPlusTreeProblem = CreateDockPanelPlus(problemsTreeControl, PaneType.ProblemTree, menuItemDataTreeProblem.ID, P.Resources.IDS_DOCK_TREEPROBLEMS,
                    DockingStyle.Left, true);

                // The problem tree has no attach target. On a fresh layout it stays where
                // CreatePane placed it.
                if (deserializing)
                {
                    if (dockPanelPlusTreeProblem != null)
                        dockPanelPlusTreeProblem.Close();				// closes the dock panel but leaves it attached
                }
            }

            if (dockPanelPlusTreeProblem != null)
            {
                dockPanelPlusTreeProblem.Text = P.Resources.IDS_DOCK_TREEPROBLEMS;
            }

            // hide it if it opened new, but not as the result of program startup
            if (bNewPanel && dockPanelPlusTreeProblem != null)
            {
                dockPanelPlusTreeProblem.Visibility = bReview ? DockVisibility.Visible : DockVisibility.AutoHide;
            }
            return dockPanelPlusTreeProblem;
        }

        /// <summary>
        /// Creates docking pane hosting record tree control
        /// </summary>
        /// <param name="control">control to host inside the docking pane</param>
        /// <param name="paneLoaded">true when the pane is being restored from layout metadata</param>
        /// <param name="bReview">true when the pane requires review mode</param>
        /// <returns></returns>
        private DockPanelPlus CreateRecordingTreeDocking(bool deserializing, bool bReview)
        {
            // Now, see if we already created it
            DockPanelPlus dockPanelPlusTreeRecording = null;
            bool bNewPanel = false;

            // Boilerplate to create new tree
            MenuItemData menuItemDataTreeRecording = new MenuItemData(P.Resources.IDS_MENU_WINDOW_TREERECORDING);
            RecordingTreeControl recordingTreeControl = new RecordingTreeControl();

            // See if there were recorders configured for this sensor channel
            if (deserializing)
                dockPanelPlusTreeRecording = AddControlToPanel(recordingTreeControl, menuItemDataTreeRecording.ID, PaneType.RecordingTree);

            // Create the panel
            if (dockPanelPlusTreeRecording == null)
            {
                // add new recording tree
                bNewPanel = true;
                dockPanelPlusTreeRecording = CreateDockPanelPlus(recordingTreeControl, PaneType.RecordingTree, menuItemDataTreeRecording.ID, P.Resources.IDS_DOCK_TREERECORDING,
                    DockingStyle.Left, true);

                if (deserializing)
                {
                    if (dockPanelPlusTreeRecording != null)
                        dockPanelPlusTreeRecording.Close();				// closes the dock panel but leaves it attached
                }
                else if (dockPanelPlusTreeRecording != null)
                {
                    // On a fresh layout the recording tree is docked left, and the other trees are
                    // then attached to it.
                    dockPanelPlusTreeRecording.DockTo(DockingStyle.Left);
                }
            }

            if (dockPanelPlusTreeRecording != null)
            {
                dockPanelPlusTreeRecording.Text = P.Resources.IDS_DOCK_TREERECORDING;
            }

            // hide it if it opened new, but not as the result of program startup
            if (bNewPanel && dockPanelPlusTreeRecording != null)
            {
                // A new recording tree is visible in review mode and auto-hidden otherwise.
                dockPanelPlusTreeRecording.Visibility = bReview ? DockVisibility.Visible : DockVisibility.AutoHide;
            }
            return dockPanelPlusTreeRecording;
        }

        /// <summary>
        /// Indicates if the provided user key is in the provided collection
        /// </summary>
        /// <param name="userKeyGroups">The user key group(s) to check</param>
        /// <param name="userKeyGroupIdentifier">The user key name</param>
        private IUserKeyGroup GetLinkedGroup(ReadOnlyCollection<IUserKeyGroup> userKeyGroups, string userKeyGroupIdentifier)
        {
            // A null collection yields null. Otherwise the first group whose identifier equals the
            // argument in an exact, case-sensitive comparison is returned.
            if (userKeyGroups == null)
                return null;

            foreach (IUserKeyGroup group in userKeyGroups)
            {
                if (userKeyGroupIdentifier == group.Identifier)
                    return group;
            }

            return null;
        }

        /// <summary>
        /// Get ID
        /// </summary>
        /// <param name="identifier">Id String</param>
        /// <returns></returns>
        private int GetID(string identifier)
        {
            int id = -1;

            // Example: "42" gives 42, while "4x", an empty string or null gives -1. A value of -1
            // therefore also marks a missing numeric id.
            if (Int32.TryParse(identifier, out id))
                return id;

            return -1;
        }
        #endregion

        #region Properties / Public Methods
        /// <summary>
        /// Clear Empty panel
        /// </summary>
        public void ClearEmpty()
        {
            DockManagerPlus dockingPane = m_DockManager;
            // When there is no dock manager or the object is disposed, this asserts and does
            // nothing.
            if (dockingPane == null || IsDisposed)
            {
                M.PERC_ASSERT_FAILURE_MSG("Clear empty is called after dispose");
                return;
            }

            List<DockPanelPlus> dockPanelsToBeRemoved = new List<DockPanelPlus>(dockingPane.Panels.Count);
            foreach (DockPanel panel in dockingPane.Panels)
            {
                DockPanelPlus dockPanelPlus = panel as DockPanelPlus;

                // See if we found a plused pane
                if (dockPanelPlus != null && dockPanelPlus.Control == null && dockPanelPlus.PaneType != PaneType.None)
                {
                    // Panes that carry a type but no control are removed. Typeless panes are kept
                    // even when they are empty.
                    dockPanelsToBeRemoved.Add(dockPanelPlus);
                }
            }

            // Removal happens in a second pass, so the manager's panel collection is not modified
            // while it is being enumerated.
            foreach (DockPanelPlus dockPanelPlus in dockPanelsToBeRemoved)
            {
                dockingPane.RemovePanel(dockPanelPlus);
            }
        }

        /// <summary>
		/// Adds control to specific docking pane based on associated menu item ID
		/// </summary>
		/// <param name="control">control to add</param>
		/// <param name="id">associated menu item ID</param>
		/// <param name="type">Type of panel to add control to</param>
		/// <returns>the pane where the control was added or null if not added</returns>
		private DockPanelPlus AddControlToPanel(Control control, int id, PaneType type)
        {
            // A null identifier makes the lookup take the first saved pane of the type.
            return AddControlToPanel(control, id, type, null);
        }

        /// <summary>
        /// Adds control to specific docking pane based on associated menu item ID
        /// </summary>
        /// <param name="control">control to add</param>
        /// <param name="id">associated menu item ID</param>
        /// <param name="type">Type of panel to add control to</param>
        /// <returns>the pane where the control was added or null if not added</returns>
        private DockPanelPlus AddControlToPanel(Control control, int id, PaneType type, string identifier)
        {
            DockPanelPlus dockPanelPlus;

            // Find the panel
            if (!FindSerializedPanelByType(type, identifier, out dockPanelPlus))
                return null;

            // Setup the control
            control.Dock = DockStyle.Fill;

            // Setup the panel
            dockPanelPlus.PaneType = type;
            dockPanelPlus.Id = id;
            dockPanelPlus.Control = control;

            // Collapse or expand
            BarCheckItem barCheckItem = m_DXperience.BarManager.Items.FindById(id) as BarCheckItem;
            if (barCheckItem != null)
            {
                // The menu check mirrors the restored visibility, and auto-hidden counts as
                // checked.
                barCheckItem.Checked = dockPanelPlus.Visibility != DockVisibility.Hidden;
            }

            // Add the control to the existing dock panel
            dockPanelPlus.Controls.Add(control);

            // Restored panes join Panels just as created ones do, so Init must have created Panels
            // first.
            Panels.Add(dockPanelPlus);

            return dockPanelPlus;
        }

        /// <summary>
        /// Find the Panel by Type
        /// </summary>
        /// <param name="type">PaneType</param>
        /// <param name="panel">Out DockPanelPlus Object</param>
        /// <returns></returns>
        private bool FindSerializedPanelByType(PaneType type, string identifier, out DockPanelPlus panel)
        {
            panel = null;

            Guid sGuid = Guid.Empty;

            if (m_lstSerializedPanes == null)
                return false;

            // Find the serialized info
            foreach (PaneSerializeData serializedPane in m_lstSerializedPanes)
            {
                if (serializedPane.PaneType == type)
                {
                    // Identifier
                    string strIdentifier = serializedPane.Identifier;

                    // With no identifier, the first saved pane of the type is used. Otherwise the
                    // saved identifier must match exactly. The first match ends the search.
                    if (string.IsNullOrEmpty(identifier) || strIdentifier == identifier)
                    {
                        sGuid = serializedPane.Guid;
                        break;
                    }
                }
            }

            // Couldn't find it
            if (sGuid == Guid.Empty)
                return false;

            // search panels
            foreach (DockPanel newPanel in m_DockManager.Panels)
            {
                DockPanelPlus dockPanelPlus = newPanel as DockPanelPlus;

                // The saved Guid is looked up among the live panels. A saved entry with no live
                // panel of that Guid makes the method return false.
                if (dockPanelPlus != null && newPanel.ID == sGuid)
                {
                    panel = dockPanelPlus;
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Hooks control group manager
		/// </summary>
		private void Hook()
		{
			// Hook to control group manager
			if (m_CtrlGroupManager != null)
			{
				// Every subscription here has a matching removal in UnHook.
				m_CtrlGroupManager.GroupAdded += new EventHandler<GenericEventArgs<CtrlGroup>>(CtrlGroupManager_GroupAdded);
				m_CtrlGroupManager.GroupRemoved += new EventHandler<GenericEventArgs<CtrlGroup>>(CtrlGroupManager_GroupRemoved);
                m_CtrlGroupManager.RecorderAdded += new EventHandler<GenericEventArgs<CtrlRecorder>>(CtrlGroupManager_RecorderAdded);
                m_CtrlGroupManager.RecorderRemoved += new EventHandler<GenericEventArgs<CtrlRecorder>>(CtrlGroupManager_RecorderRemoved);
                m_CtrlGroupManager.ChannelAddedOrRemoved += new EventHandler(CtrlGroupManager_ChannelAddedOrRemoved);
			}

            if (m_CtrlAcquisitionSystem != null)
            {
                m_CtrlAcquisitionSystem.SequencerStateChanged += m_CtrlAcquisitionSystem_SequencerStateChanged;
            }

			if (m_UserKeyManager != null)
			{
				// Hook to the user key group addition/removal events.
				m_UserKeyManager.UserKeyGroupAdded += new UserKeyGroupEvent(m_UserKeyManager_UserKeyGroupAdded);
				m_UserKeyManager.UserKeyGroupRemoved += new UserKeyGroupEvent(m_UserKeyManager_UserKeyGroupRemoved);
			}
		}

		/// <summary>
		/// Unhooks from control group manager
		/// </summary>
		private void UnHook()
		{
			// Unhook control group manager events
			if (m_CtrlGroupManager != null)
			{
				// Removing with a new delegate works because delegates compare equal by target and
				// method.
				m_CtrlGroupManager.GroupAdded -= new EventHandler<GenericEventArgs<CtrlGroup>>(CtrlGroupManager_GroupAdded);
                m_CtrlGroupManager.GroupRemoved -= new EventHandler<GenericEventArgs<CtrlGroup>>(CtrlGroupManager_GroupRemoved);
                m_CtrlGroupManager.RecorderAdded -= new EventHandler<GenericEventArgs<CtrlRecorder>>(CtrlGroupManager_RecorderAdded);
                m_CtrlGroupManager.RecorderRemoved -= new EventHandler<GenericEventArgs<CtrlRecorder>>(CtrlGroupManager_RecorderRemoved);
                m_CtrlGroupManager.ChannelAddedOrRemoved -= new EventHandler(CtrlGroupManager_ChannelAddedOrRemoved);
			}

            if (m_CtrlAcquisitionSystem != null)
			{
				m_CtrlAcquisitionSystem.SequencerStateChanged -= m_CtrlAcquisitionSystem_SequencerStateChanged;
			}

			if (m_UserKeyManager != null)
			{
				// Unhook from the user key group addition/removal events.
				m_UserKeyManager.UserKeyGroupAdded -= new UserKeyGroupEvent(m_UserKeyManager_UserKeyGroupAdded);
				m_UserKeyManager.UserKeyGroupRemoved -= new UserKeyGroupEvent(m_UserKeyManager_UserKeyGroupRemoved);
			}
		}

		/// <summary>
		/// The list of known panels
		/// </summary>
		public List<DockPanelPlus> Panels
		{
			get { return m_lstPanels; }
			private set { m_lstPanels = value; }
		}

        /// <summary>
        /// Indicates if this object has been disposed
        /// </summary>
        public bool IsDisposed
        {
            get { return m_bIsDisposed; }
        }

        /// <summary>
        /// Indicates if this object is currently disposing
        /// </summary>
        public bool Disposing
        {
            get { return m_bDisposing; }
        }

        /// <summary>
        /// Set the instance of DXperience component to the docking pane
        /// </summary>
        /// <param name="DXperienceComponent">The instance of Dockmanager</param>
        public void SetDXperience(DockManagerPlus DXperienceComponent)
        {
            m_DockManager = DXperienceComponent;
        }

        /// <summary>
        /// Initializes Dockmanager for DockingPane
        /// </summary>
        /// <param name="deserializing">If True then the object is creating from serialized data, otherwise is created in memory</param>
        public void Init(bool deserializing)
        {
            // Make surre a dock manager was provided
            if (m_DockManager == null)
                throw new NullReferenceException(P.Resources.IDS_MSG_DOCKMANAGER_FAILED);

            // Panels is created here rather than in the constructor, so InitializePanes and the
            // Create* methods must run after Init. Init throws when SetDXperience has not supplied
            // a dock manager.
            Panels = new List<DockPanelPlus>(10);

            // Handle the activate for the relevant dock controls dock pane events
            m_DockManager.ActivePanelChanged += DockManager_ActivePanelChanged;
			m_DockManager.VisibilityChanged += DockManager_VisibilityChanged;
			m_DockManager.ClosedPanel += DockManager_ClosedPanel;
		}

        /// <summary>
        /// Delete the items which should be not in Workbook
        /// </summary>
		public void SetupWorkbook()
		{
            // If acq sequencing then leave all of the sequencing controls, otherwise remove
            // the primary acq control. This is now per group, so remove all sequencing controls
            // and the primary acqControl group.
            if (GlobalManager.Instance.UserMode != UserMode.Review)
            {
                // Outside review mode the workbook keeps every pane.
                return;
            }

            List<DockPanelPlus> removedPanelList = new List<DockPanelPlus>();
            foreach (var panel in Panels)
            {
                switch (panel.PaneType)
                {
                    case PaneType.HardwareTree:
                    case PaneType.Status:
                    case PaneType.AcqState:
                    case PaneType.StoragePerformance:
                        // The hardware, status, acquisition state and storage performance panes do
                        // not apply in review mode.
                        removedPanelList.Add(panel);
                        break;
                    case PaneType.AcquisitionControl:
                        AcquisitionControlTimeBase acqControl = panel.Control as AcquisitionControlTimeBase;
                        // Only the acquisition control for GroupAll is removed. Per-group
                        // acquisition controls stay.
                        if (acqControl != null && EngineHelper.ComObjectsEqual(acqControl.Group, GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll))
                        {
                            removedPanelList.Add(panel);
                        }
                        break;
                    default:
                        break;
                }
            }
            // Removal runs after the scan, so Panels is not changed while it is being enumerated.
            foreach (var panel in removedPanelList)
            {
                RemovePanel(panel);
            }

            for (int i = 0; i < m_DockManager.Panels.Count; i++)
			{
				// Make sure to delete any panels which are not known
				DockPanelPlus panelToCheck = m_DockManager[i] as DockPanelPlus;
				// Only panels that have a pane type, or that have no active child, are checked. A
				// typeless panel with an active child is left alone.
				if (panelToCheck.PaneType != PaneType.None || panelToCheck.ActiveChild == null)
				{
					// See if it is in the panes
					bool bFound = false;
					foreach (DockPanelPlus panel in Panels)
					{
                        // Performance Panel can have another pane that has zero pane type.
						if (panelToCheck.Id == panel.Id || panelToCheck.Count > 0)
                        {
                            // Any panel that has child panels counts as found on the first
                            // comparison, whatever its Id, so panels holding tabs are kept. When
                            // Panels is empty nothing is ever found, and every checked panel is
                            // removed.
                            bFound = true;
							break;
						}
					}

					// Was it found?
					if (!bFound)
					{
						// Remove it!
						m_DockManager.RemovePanel(panelToCheck);
						// RemovePanel shifts the later panels down by one, so the index steps back
						// to examine the panel that moved into this slot.
						i--;
					}
				}
			}

			// Setup bars
			for (int i = 0; i < m_DXperience.BarManager.Bars.Count; i++)
            {
                // A bar with no visible links is hidden, and any other bar is shown.
                m_DXperience.BarManager.Bars[i].Visible = m_DXperience.BarManager.Bars[i].VisibleLinks.Count == 0 ? false : true;
			}
		}

        /// <summary>
        /// Finds a panel by ID
        /// </summary>
        /// <param name="id">The integer ID to find</param>
        /// <param name="foundPanel">The panel, if found, where the integer id lives</param>
        /// <returns>True if the panel is found, otherwise false</returns>
        private bool FindPanelById(int id, out DockPanelPlus foundPanel)
        {
            foundPanel = null;

            // Once the dock manager is disposed, this returns false without searching Panels.
            if (m_DockManager.IsDisposed)
                return false;

            // Implement lambda to find the panel
            foundPanel = Panels.Find(delegate (DockPanelPlus tmpPanel)
            {
                // The first pane with the id wins.
                return tmpPanel.Id == id;
            });

            // Did we find?
            return foundPanel != null;
        }

        /// <summary>
        /// Finds a panel by type
        /// </summary>
        /// <param name="type">The panel type to find</param>
        /// <param name="foundPanels">The panels, if found, that are of the provided type</param>
        /// <returns>True if the panels are found, otherwise false</returns>
        public bool FindPanelsByType(PaneType type, out List<DockPanelPlus> foundPanels)
        {
            // Lambda that calls match type specified
            foundPanels = Panels.FindAll(delegate (DockPanelPlus tmpPanel)
            {
                return tmpPanel.PaneType == type;
            });

            // foundPanels is never null, only empty, so callers can enumerate it without a check.
            return foundPanels.Count > 0;
        }

        /// <summary>
        /// Finds a panel by control group
        /// </summary>
        /// <param name="group">The group of the panel to find</param>
        /// <param name="id">Id, if found</param>
        /// <returns>True if the panels is found, otherwise false</returns>
        public bool FindAcqControlByGroup(CtrlGroup group, out int id, out AcquisitionControlTimeBase acqControl)
        {
            id = -1;
            acqControl = null;

            foreach(DockPanelPlus panel in Panels)
            {
                AcquisitionControlTimeBase acqTime = panel.Control as AcquisitionControlTimeBase;
                // Groups are compared with EngineHelper.ComObjectsEqual rather than by reference.
                if (acqTime != null && EngineHelper.ComObjectsEqual(acqTime.Group, group))
                {
                    id = panel.Id;
                    acqControl = acqTime;
                    return true;  // take the first
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a docking pane plus instance
        /// </summary>
        /// <param name="dockControl">The control to host inside the docking pane</param>
        /// <param name="paneType">The pane type to create</param>
        /// <param name="id">The id of the pane to create</param>
        /// <param name="title">The title of the pane to create</param>
        /// <param name="dockStyle">The docking style of the pane</param>
        /// <param name="checkMenuItem">If true then the pane comes into view hosting the control in the provided dockControl parameter,
        /// otherwise the pane is hidden</param>
        /// <returns>the created docking pane when successful</returns>
        internal DockPanelPlus CreateDockPanelPlus(Control dockControl, PaneType paneType, int id, string title, DockingStyle dockStyle, bool checkMenuItem)
        {
            return CreateDockPanelPlus(dockControl, paneType, id, title, Size.Empty, dockStyle, checkMenuItem);
        }

        /// <summary>
        /// Creates a docking pane plus instance
        /// </summary>
        /// <param name="dockControl">The control to host inside the docking pane</param>
        /// <param name="paneType">The pane type to create</param>
        /// <param name="id">The id of the pane to create</param>
        /// <param name="title">The title of the pane to create</param>
        /// <param name="dockStyle">The docking style of the pane</param>
        /// <param name="checkMenuItem">If true then the pane comes into view hosting the control in the provided dockControl parameter,
        /// otherwise the pane is hidden</param>
        /// <returns>the created docking pane when successful</returns>
        private DockPanelPlus CreateDockPanelPlus(Control dockControl, PaneType paneType, int id, string title, Size size, DockingStyle dockStyle, bool checkMenuItem)
        {
            // A null control creates no pane and returns null.
            if (dockControl == null)
                return null;

            DockPanelPlus dockPanelPlus = AddDockingPane(paneType, id, title, size, dockStyle, checkMenuItem);

            // Add control to docking pane
            dockControl.Dock = DockStyle.Fill;

            // Add to the panel
            dockPanelPlus.Control = dockControl;

            // Add the control in the docking panel
            dockPanelPlus.Controls.Add(dockControl);

            // Every created pane is tracked in Panels, which FindPanelById and FindPanelsByType
            // search.
            Panels.Add(dockPanelPlus);

            return dockPanelPlus;
        }

        /// <summary>
        /// Create New Dock Panel with Setting Parameters
        /// </summary>
        /// <param name="paneType">PaneType Property</param>
        /// <param name="id">Unique ID</param>
        /// <param name="title">Doc Panel Title</param>
        /// <param name="size">Size Property</param>
        /// <param name="dockStyle">Dock Style</param>
        /// <param name="checkMenuItem">Menu item is checked or not</param>
        /// <returns></returns>
        private DockPanelPlus AddDockingPane(PaneType paneType, int id, string title, Size size, DockingStyle dockStyle, bool checkMenuItem)
        {
            // Size.Empty selects the default size of 192 by 120.
            if (size == Size.Empty)
                size = new Size(192, 120);

            // An existing pane with the same id is reused rather than duplicated. Only its title
            // is updated.
            DockPanelPlus dockPanelPlus = m_DockManager.FindPane(id);
            if (dockPanelPlus == null)
            {
                // New panel .
                dockPanelPlus = m_DockManager.CreatePane(paneType, id, size.Width, size.Height, dockStyle);
            }
            // Instance Setting
            if (dockPanelPlus != null)
            {
                dockPanelPlus.Text = title;
            }

            // Check the associated menu item
            if (checkMenuItem)
            {
                // The menu item shares the pane id.
                BarCheckItem menuItemCheck = m_DXperience.BarManager.Items.FindById(id) as BarCheckItem;
                if (menuItemCheck != null)
                {
                    menuItemCheck.Checked = true;
                }
            }

            return dockPanelPlus;
        }

        /// <summary>
        /// Remove Panel instance
        /// </summary>
        /// <param name="panel">DockPanelPlus object</param>
        internal void RemovePanel(DockPanelPlus panel)
        {
            // Null is ignored. The pane is removed from both the dock manager and Panels, so the
            // two stay in step.
            if (panel == null)
                return;
            // Remove panel from docking panel container
            m_DockManager.RemovePanel(panel);

            // Remove panel from known panel container
            Panels.Remove(panel);
        }

        /// <summary>
        /// Toggle Visibility based on Id.
        /// </summary>
        /// <param name="id">Bar check item Id for menu items</param>
        /// <param name="visible">visibility</param>
        public void Toggle(int id, bool visible)
        {
            BarSubItemPlus barItemPlus = m_DXperience.MenuBars.GetMenu(MenuType.MT_Window);
            if (barItemPlus == null)
                return;

            BarCheckItem menuItemCheck = BarManagerPlus.FindBarItem(barItemPlus, id) as BarCheckItem;
            if (menuItemCheck == null)
                return;

            Toggle(menuItemCheck, visible);
        }

        /// <summary>
        /// Toggle Visibility based on Id.
        /// </summary>
        /// <param name="menuItem">The checked menu item to toggle</param>
        /// <param name="visible">visibility</param>
        public void Toggle(BarCheckItem menuItem, bool visible)
        {
            // The check mark is set first, and then the pane is shown or hidden. When no known
            // pane has this id, ShowPanelForMenuItem is called.
            menuItem.Checked = visible;

            // If toggling it visible, but it isn't shown, then show it
            if (ToggleNow(menuItem.Id, visible) == false)
                ShowPanelForMenuItem(menuItem);
        }

        /// <summary>
        /// Toggle Visibility based on Id.
        /// </summary>
        /// <param name="id">Dock Pane Id</param>
        /// <param name="visible">visibility</param>
        private bool ToggleNow(int id, bool visible)
        {
            DockPanelPlus foundPanel;

            // Panel doesn't exist?
            if (!FindPanelById(id, out foundPanel) || foundPanel == null)
                return false;

            // Visible?
            if (visible)
            {
                // The pane is restored before it is selected, so it is on screen when it takes the
                // selection.
                foundPanel.RestorePanel();  // Show the pane
                foundPanel.Select();        // Select it
            }
            else
                foundPanel.HidePanel();     // just hide it

            return true;
        }

        /// <summary>
        /// Shows a panel for the provided menu item
        /// </summary>
        /// <param name="menuItem">The menu item to show the panel for</param>
        private void ShowPanelForMenuItem(BarItem menuItem)
        {
            if (menuItem == null)
                return;

            DockPanelPlus dockPanel;

            // Get the controlling panel
            if (!FindPanelById(menuItem.Id, out dockPanel))
                return;

            int controllingGroupId;
            AcquisitionControlTimeBase controllingGroup;

            DockPanelPlus controllingPanel = null;

            // The target is the pane of the GroupAll acquisition control. The pane is attached
            // only when that target exists and is not closed.
            if (FindAcqControlByGroup(GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll, out controllingGroupId, out controllingGroup))
                FindPanelById(controllingGroupId, out controllingPanel);

            if (controllingPanel != null && !controllingPanel.Closed)
            {
                dockPanel.AttachTo(controllingPanel);
            }
        }

        /// <summary>
        /// Returns the PropertyTree associated with the pane
        /// </summary>
        /// <returns>the associated PropertyTree</returns>
        private PropertiesTree FindPropertyTree()
        {
            // This returns null before Init and after disposal.
            if (Panels == null)
                return null;

            // Find panels by the provided type
            List<DockPanelPlus> foundPanels;

            // Find panels by type
            if (!FindPanelsByType(PaneType.PropertyTree, out foundPanels))
                return null;

            // Get associated tree control
            ITree foundTree = foundPanels[0].Tree;        // Grab the tree associated with the panel

            if (foundTree == null)                      // Make sure we got the pane
                return null;

            return foundTree.TreeControl as PropertiesTree;
        }

        /// <summary>
        /// Show properties of the panel item
        /// </summary>
        /// <param name="dockPanelPlus">DockPanelPlus Object</param>
        private void ShowProperties(DockPanelPlus panel)
        {
            if (panel == null)
                return;

            // A pane with no tree leaves container null, which clears the tracked container below.
            IItemContainer container = null;

            // Grab the selected item
            ITree foundTree = panel.Tree;
            if (foundTree != null)
            {
                container = foundTree.TreeControl as IItemContainer;
                // Activating a pane whose container is already tracked changes nothing.
                if (container == m_CurrentContainer)
                    return;
            }

            // Remove handler against current container
            if (m_CurrentContainer != null)
            {
                // Only one container is subscribed at a time, so the old subscription is dropped
                // before the new one is added.
                m_CurrentContainer.CurrentItemChanged -= new EventHandler(Container_CurrentItemChanged);
            }

            // Update the current container
            m_CurrentContainer = container;

            // Add handler to current container
            if (m_CurrentContainer != null)
            {
                container.CurrentItemChanged += new EventHandler(Container_CurrentItemChanged);
                // The handler is called once directly, so the property tree shows the new
                // container's current item immediately rather than only after the next change.
                Container_CurrentItemChanged(container, EventArgs.Empty);
            }
		}

        /// <summary>
        /// It Called When CurrentItem occured some events
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">EventArgs Object</param>
		private void Container_CurrentItemChanged(object sender, EventArgs e)
		{
            IItemContainer itemContainer = sender as IItemContainer;
            if (itemContainer == null)
                return;

            // The first PropertyTree pane shows the item. With no property pane, the change is
            // ignored.
            PropertiesTree tree = FindPropertyTree();
            if (tree == null)
                return;

            tree.Item = itemContainer.CurrentItem;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// This is called when Activate of DockManager is triggered.
        /// It is called when focus is changed.
        /// </summary>
        /// <param name="sender">Sender Object</param> 
        /// <param name="e">ActivityPanelChangedEventArgs Property</param> 
		private void DockManager_ActivePanelChanged(object sender, ActivePanelChangedEventArgs e)
		{
			// make the property tree update for selections in this pane			
			ShowProperties(e.Panel as DockPanelPlus);
		}

        /// <summary>
        /// It Called When Dock Panel is closed
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">ActivityPanelChangedEventArgs Property</param>
		private void DockManager_ClosedPanel(object sender, DockPanelEventArgs e)
		{
			BarCheckItem cmdMenu = m_DXperience.BarManager.Items.FindById(((e.Panel as DockPanelPlus).Id)) as BarCheckItem;
			if (cmdMenu != null)
			{
				// Auto-hidden counts as open, so only Hidden unchecks the menu item.
				cmdMenu.Checked = (e.Panel.Visibility != DockVisibility.Hidden);
			}
		}

		/// <summary>
		/// It Called When Visibility related to Dock Panel is changed.
		/// </summary>
		/// <param name="sender">Sender Object</param>
		/// <param name="e">ActivityPanelChangedEventArgs Property</param>
		private void DockManager_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
		{
			BarCheckItem cmdMenu = m_DXperience.BarManager.Items.FindById(((e.Panel as DockPanelPlus).Id)) as BarCheckItem;
			if (cmdMenu != null)
			{
				// The close handler's rule is applied on every visibility change.
				cmdMenu.Checked = (e.Panel.Visibility != DockVisibility.Hidden);
			}
		}
        #endregion

        #region Control Group Manager Event Handlers
        [Flags]
        private enum ItemsToUpdate
        {
            None = 0,
            MenuControl = 0b1,
            ToolbarBalance = 0b10,
            ToolbarContols = 0b100,

            /// <summary>
            /// All sets bits 0b1111_1111 (255), which is more than the three defined values.
            /// UpdateControls tests only MenuControl, ToolbarBalance and ToolbarContols, so the
            /// extra bits have no effect there.
            /// </summary>
            All = 0b1111_1111,
        }

        private void SetItemsToUpdate(ItemsToUpdate itemsToUpdate)
        {
            Workbook wb = m_DXperience.Workbook;
            // Only a primary workbook that is still in the internal workbench refreshes its menus
            // and toolbars. For any other workbook the request is dropped without setting a flag.
            if (!(wb is PrimaryWorkbook) || !GlobalManager.Instance.InternalWorkbench.Contains(wb))
                return;

            lock (_lock)
            {
                // Only the first request after a reset queues UpdateControls. Later requests made
                // before it runs only add their flags to the pending set. Example: GroupAdded
                // (MenuControl|ToolbarBalance|ToolbarContols) followed by ChannelAddedOrRemoved
                // (MenuControl) before the UI runs gives a single queued call with flags 0b111.
                if (_updateFlag == ItemsToUpdate.None)
                {
                    // update all when lock is freed
                    wb.QueueOnUI(UpdateControls);
                }
                _updateFlag |= itemsToUpdate;
            }
        }

        private void UpdateControls()
        {
            ItemsToUpdate copy;
            lock (_lock)
            {
                // The pending flags are taken and reset under the lock, and the menu and toolbar
                // updates then run outside it. A request that arrives during those updates sees
                // None and queues a fresh pass, so it is not lost.
                copy = _updateFlag;
                _updateFlag = ItemsToUpdate.None;
            }

            if (copy.HasFlag(ItemsToUpdate.MenuControl))
                m_DXperience.MenuBars.UpdateMenu(MenuType.MT_Control);

            if (copy.HasFlag(ItemsToUpdate.ToolbarContols))
                m_DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_AcqControl);

            if (copy.HasFlag(ItemsToUpdate.ToolbarBalance))
                m_DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_ZeroBalance);
        }

        /// <summary>
        /// Group added
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="item">The group reference added</param>
        private void CtrlGroupManager_GroupAdded(object sender, GenericEventArgs<CtrlGroup> item)
        {
            SetItemsToUpdate(ItemsToUpdate.MenuControl | ItemsToUpdate.ToolbarBalance | ItemsToUpdate.ToolbarContols);
        }

        /// <summary>
        /// Group removed
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="item">The group reference removed</param>
        private void CtrlGroupManager_GroupRemoved(object sender, GenericEventArgs<CtrlGroup> item)
        {
            SetItemsToUpdate(ItemsToUpdate.MenuControl | ItemsToUpdate.ToolbarBalance | ItemsToUpdate.ToolbarContols);
        }

        /// <summary>
        /// Acquisition event notifying of a recorder removal
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event parameters containing the recorder being removed</param>
        private void CtrlGroupManager_RecorderRemoved(object sender, GenericEventArgs<CtrlRecorder> e)
        {
            SetItemsToUpdate(ItemsToUpdate.MenuControl | ItemsToUpdate.ToolbarBalance | ItemsToUpdate.ToolbarContols);
        }

        /// <summary>
        /// Acquisition event notifying of a channel added or removed
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event parameters empty </param>
        private void CtrlGroupManager_ChannelAddedOrRemoved(object sender, EventArgs e)
        {
            // A channel change affects only the control menu, and the toolbars are left as they
            // are.
            SetItemsToUpdate(ItemsToUpdate.MenuControl);
        }

        /// <summary>
        /// Acquisition event notifying of a recorder addition
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event parameters containing the recorder being added</param>
        private void CtrlGroupManager_RecorderAdded(object sender, GenericEventArgs<CtrlRecorder> e)
        {
            SetItemsToUpdate(ItemsToUpdate.MenuControl | ItemsToUpdate.ToolbarBalance | ItemsToUpdate.ToolbarContols);
        }

        /// <summary>
        /// Sequencer state changed
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="Status">The passed back status of the sequencer</param>
        private void m_CtrlAcquisitionSystem_SequencerStateChanged(object sender, SequencerStatus Status)
        {
            // A sequencer state change refreshes the control menu and the sequencing toolbar, but
            // not the edit toolbar.
            SetItemsToUpdate(ItemsToUpdate.MenuControl | ItemsToUpdate.ToolbarContols);
        }
        #endregion

        #region User Key Group Event Handlers
        /// <summary>
        /// A user key group has been removed
        /// </summary>
        /// <param name="userKeyGroup">The user key group being removed</param>
        private void m_UserKeyManager_UserKeyGroupRemoved(IUserKeyGroup userKeyGroup)
        {
            RemoveUserKeyGroupControl(userKeyGroup);
        }

        /// <summary>
        /// A user key group has been added
        /// </summary>
        /// <param name="userKeyGroup"></param>
        private void m_UserKeyManager_UserKeyGroupAdded(IUserKeyGroup userKeyGroup)
        {
            AddUserKeyGroupControl(userKeyGroup);
        }
        #endregion

        #region UserKeyGroup Panels
        /// <summary>
        /// Adds a new user key group control to the layout if it doesn't exist already
        /// </summary>
        /// <param name="userKeyGroup">The user key group to add an associated control layout for</param>
        internal void AddUserKeyGroupControl(IUserKeyGroup userKeyGroup)
        {
            // When user key groups are not allowed, nothing is created, not even the menu item.
            // This check runs outside the lock.
            if (!PerceptionObjectManager.Instance.Allowed(MenuType.MT_Window_UserKeys))
                return;

            // This lock serialises additions and removals, so two events for the same group cannot
            // both pass the duplicate check.
            lock (m_objUserKeyGroupsPanelLock)
            {
                // look for user key group users control
                List<DockPanelPlus> foundPanels;
                bool bFound = FindPanelsByType(PaneType.UserKeyGroup, out foundPanels);

                foreach (DockPanelPlus tmpPanel in foundPanels)
                {
                    if (tmpPanel != null)
                    {
                        // The pane Id is compared as text with the group identifier, and an Id of
                        // -1 is compared as an empty string. Example: identifier "12" parses to Id
                        // 12, "12" equals "12", so no second pane is added.
                        if (string.Compare(tmpPanel.Id == -1 ?
                                    string.Empty : tmpPanel.Id.ToString(), userKeyGroup.Identifier) == 0)
                        {
                            // there exists already a usersign key group with requested id
                            return;
                        }
                    }
                }

                try
                {
                    // BeginUpdate is balanced by EndUpdate in finally, which also runs on the
                    // early returns below.
                    m_DXperience.DockManager.BeginUpdate();

                    int newId = GetID(userKeyGroup.Identifier);
                    string title = userKeyGroup.Name;

                    // Add menu item to appropriate tool/menu bar
                    BarItem barItem = m_DXperience.MenuBars.AddDockControl(MenuType.MT_Window_UserKeys, title);
                    // Without a menu item no pane is created. The item is then given the pane id,
                    // so the close and visibility handlers can find it through the pane's Id.
                    if (barItem == null)
                        return;

                    // Give the bar item a correlation to the pane
                    barItem.Id = newId;

                    // Create instance of control
                    UserKeysControl uwkControl = new UserKeysControl(m_DXperience, userKeyGroup);
                    DockPanelPlus dockPanelPlus;

                    // If deserializing, then try to restore the panel associated with this control
                    if (m_lstSerializedPanes != null)
                    {
                        // The pane is restored by its id rendered as text, which must match the
                        // Identifier saved with the pane. A restored pane keeps its saved position
                        // and is not attached below.
                        dockPanelPlus = AddControlToPanel(uwkControl, newId, PaneType.UserKeyGroup, newId.ToString());
                        if (dockPanelPlus != null)
                        {
                            uwkControl.SetDockPanelPlus(dockPanelPlus);
                            return;
                        }
                    }  // otherwise fall through and create a new panel

                    dockPanelPlus = CreateDockPanelPlus(uwkControl, PaneType.UserKeyGroup, newId,
                        title, DockingStyle.Left, true);

                    if (dockPanelPlus != null)
                    {
                        uwkControl.SetDockPanelPlus(dockPanelPlus);
                    }

                    // foundPanels was taken before the new pane was created, so the new pane
                    // attaches to the last user key group pane that already existed. The first
                    // group's pane gets no attach.
                    if (foundPanels.Count > 0)
                    {
                        // Get the last item in the list
                        DockPanelPlus dockPanelControl = foundPanels[foundPanels.Count - 1];
                        bool autoHiding = (dockPanelControl.Visibility == DockVisibility.Hidden);

                        // A Hidden target is shown for the attach and hidden again afterwards, so
                        // it stays hidden.
                        if (autoHiding)
                            dockPanelControl.Visibility = DockVisibility.Visible;

                        dockPanelPlus.AttachTo(dockPanelControl, 1);

                        if (autoHiding)
                            dockPanelControl.Hide();
                    }
                }
                catch (Exception e)
                {
                    M.PERC_ASSERT_FAILURE_EXCEPTION(e);
                }
                finally
                {
                    m_DXperience.DockManager.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Removes the user key group control from the layout
        /// </summary>
        /// <param name="userKeyGroup"></param>
        private void RemoveUserKeyGroupControl(IUserKeyGroup userKeyGroup)
        {
            lock (m_objUserKeyGroupsPanelLock)
            {
                try
                {
                    m_DXperience.DockManager.BeginUpdate();

                    int id;
                    UserKeysControl userKeysControl;
                    // A group that has no control is ignored, and EndUpdate still runs in finally.
                    if (!FindUserKeysControlByUserKeyGroup(userKeyGroup, out id, out userKeysControl))
                        return;

                    // Dispose of control
                    userKeysControl.Dispose();

                    // Remove menu item from tool/menu bar
                    m_DXperience.MenuBars.RemoveDockControl(MenuType.MT_Window_UserKeys, id);

                    // Remove panel instance
                    DockPanelPlus panel;
                    // The control is disposed and its menu item removed before the pane is
                    // removed. The pane is looked up by the Id of the panel that held the control.
                    if (FindPanelById(id, out panel))
                        RemovePanel(panel);
                }
                catch (Exception e)
                {
                    M.PERC_ASSERT_FAILURE_EXCEPTION(e);
                }
                finally
                {
                    m_DXperience.DockManager.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Finds a UserKeysControl by an associated user key group
        /// </summary>
        /// <param name="userKeyGroup">The user key group to search for a control match on</param>
        /// <param name="id">The unique id of the control if found</param>
        /// <param name="userKeysControl">The user keys control if found</param>
        /// <returns>True if the user key group is found in an associated user keys control, otherwise false</returns>
        private bool FindUserKeysControlByUserKeyGroup(IUserKeyGroup userKeyGroup, out int id, out UserKeysControl userKeysControl)
        {
            id = -1;
            userKeysControl = null;

            foreach (DockPanelPlus panel in Panels)
            {
                UserKeysControl curUserKeyGroupControl = panel.Control as UserKeysControl;
                if (curUserKeyGroupControl != null)
                {
                    // This matches by reference to the group object, not by identifier.
                    if (curUserKeyGroupControl.UserKeyGroup == userKeyGroup)
                    {
                        id = panel.Id;
                        userKeysControl = curUserKeyGroupControl;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
