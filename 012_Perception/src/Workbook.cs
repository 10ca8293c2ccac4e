using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTab;
using DevExpress.XtraTabbedMdi;

using DXperience = Perception.DXperience;
using MenuItem = DevExpress.XtraBars.BarItem;
using Perception.Common;
using Perception.Properties;
using Perception.DXperience;
using Perception.Sheets;
using Perception.XmlTools;
using Perception.Win32;
using Perception.UserKeys;
using Perception.Interfaces.Help;
using Perception.Interfaces;
using Perception.Managers;
using Perception.Processing;
using Perception.Controls.Help;
using Perception.ILO.Engine;
using Perception.ILO;
using Perception.Helpers;
using Perception.NavigatorTrees.Helpers;
using Perception.Dialogs;
using Perception.XmlTools.Enumerations;
using Perception.ManagedExport.ExportFramework.Interfaces;
using Perception.Restrictions;
using Perception.EngineCommon;
using Perception.Controls.Dialogs.PrintSettings;
using Perception.Processing.Actions;
using Perception.Core.FileSystem;
using RecordingInterface;
using Perception.Acquisition;
using Perception.Controls.ValueLogger;
using Perception.Controls;
using Perception.Core.Serialization;
using TimeDisplayLib;
using Perception.Diagnostics;
using Perception.Core;
using Perception.Components;
using Perception.Controls.Network;
using Perception.Controls.VoiceMarkRecorder;
using Perception.WavCalc;
using Perception.CSI.Support;
using Perception.Core.ExtensionMethods;

namespace Perception
{
	class Workbook : PerceptionForm,
		IWorkbook,
		ISerializable, IDeserializationCallback
	{
		#region Variables
		///<summary>The User defined Name of the workbook</summary>
		protected string m_strUserName				=	null;
		///<summary>A Link object to the Perception object</summary>
		protected IProgram m_IProgram				=	null;
		///<summary>Used to determine if was created during deserialization</summary>
		protected bool m_bDeserializing				=	false;

		// Used when deserializing
		protected bool m_bDeserializingDXperience	=	false;
		
		///<summary>List of sheets in the workbook</summary>
		protected List<Sheets.ISheet> m_tdmLstSheets	=	null;
		///<summary>List of the states of the sheets</summary>
		protected List<Sheets.UIState> m_tdmLstUIStates	=	null;

		protected List<PaneSerializeData> m_lstSerializedPanes = null;

		/// <summary>Whether the close confirmation form is shown or not on closing.</summary>
		protected bool m_bShowCloseConfirmation			=	true;

		///<summary>Used to determine which sheet to activate</summary>
		protected int m_tdmiActiveIndex = -1;

		DevExpress.XtraBars.BarAndDockingController barAndDockingController;

		// Used for DXperience
		DXperience.DXperience m_DXperience						= null;

		///<summary>Handles command from user interface to acquisition system used to start and stop acquisition.</summary>
		protected EngineCommon.AsynchCommandHandler m_AsynchCommandHandler	=	null;
		private RmOpenRecordings m_OpenRecordings	= null;
		private CtrlGroup m_GroupAll				= null;
		private SheetManager m_Sheetmgr				= null;
		private Workbench m_wbLocal					= null;

		private Dictionary<string, Perception.EngineCommon.Settings.TableSelectionItem> m_dctPrintSettingsSelectionItems = null;
		private bool m_bRemoveEmptyColumns = false;
		private bool m_bUseRangeFromToInsteadOfSpanOffset = false;
		private bool m_bUseTUPerVolt = false;
		private bool m_bUseClockPulsesPerUnit = false;
		private PrintSettings m_printSettings = null;
		private RecordingInterface.IRecording m_activeRecording = null;
		private bool m_bPrintActiveRecording = false;

		const string strDbgCat						=	" * Hangup debugging";

		/// <summary>
		/// Raised when the user name of the workbook changes.
		///</summary>
		public event EventHandler UserNameChanged		=	null;

		/// <summary>
		/// Gets and sets the Name of the workbook, used for identification.
		///</summary>
		public string UserName
		{
			get { return m_strUserName; }
			set
			{
				// UserNameChanged is raised only when the name actually changes. The first
				// assignment always raises it, even when the value is null.
				if (m_strUserName == null	||	m_strUserName.CompareTo(value) != 0)
				{
					m_strUserName = value;
					if (UserNameChanged != null)
					{
						UserNameChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Gets the currently active sheet of the workbook.
		///</summary>
		public ISheet ActiveSheet
		{
			get { return Misc.GetContainedSheet(this.ActiveMdiChild); }
		}

		private MenuRestrictionsSetupForm m_MenuRestrictionsSetupForm = null;
		private ControlRestrictionsSetupForm m_ControlRestrictionsSetupForm = null;
		

		#endregion

		#region Construction & Destruction

		public Workbook()
		{
			// The thread is named only if it has no name yet, because a thread name can only be
			// set once.
			if (Thread.CurrentThread.Name == null)
				Thread.CurrentThread.Name = "GUI (Workbook)";

			// Init first, since this fields are necessary pretty soon.
			// It should not hurt to have them initialized even in serialization constructor. 
			InitWorkbook();

			// Very important is to initialize all fields before, or we could get an access violation or such.
			InitDXperience(false);
		}

		private void Finish()
		{
			if (DesignMode)
				return;

			Perception.Common.UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;
			Perception.Common.UpdatePerformanceManager.BeginDeferUpdates -= UpdatePerformanceManager_BeginDeferUpdates;
			if (m_AsynchCommandHandler != null)
				m_AsynchCommandHandler.Dispose();
			if (m_DXperience != null)
			{
				m_DXperience.Dispose();
				m_DXperience = null;
			}
			m_IProgram = null;
			m_OpenRecordings = null;
			m_wbLocal = null;
			m_Sheetmgr = null;

			if (barAndDockingController != null)
			{
				barAndDockingController.Dispose();
				barAndDockingController = null;
			}

			if (barDockControlLeft != null)
			{
				barDockControlLeft.Dispose();
				barDockControlLeft = null;
			}
			if (barDockControlRight != null)
			{
				barDockControlRight.Dispose();
				barDockControlRight = null;
			}
			if (barDockControlBottom != null)
			{
				barDockControlBottom.Dispose();
				barDockControlBottom = null;
			}
			if (barDockControlTop != null)
			{
				barDockControlTop.Dispose();
				barDockControlTop = null;
			}

			if (barMainMenu != null)
			{
				barMainMenu.Dispose();
				barMainMenu = null;
			}
			if (barStatus != null)
			{
				barStatus.Dispose();
				barStatus = null;
			}

			if (dockManager != null)
			{
				dockManager.Dispose();
				dockManager = null;
			}
			if (barManager != null)
			{
				barManager.Dispose();
				barManager = null;
			}
			if (tabManager != null)
			{
				tabManager.Dispose();
				tabManager = null;
			}

			if (m_MenuRestrictionsSetupForm != null)
			{
				m_MenuRestrictionsSetupForm.Dispose();
				m_MenuRestrictionsSetupForm = null;
			}

			if (m_ControlRestrictionsSetupForm != null)
			{
				m_ControlRestrictionsSetupForm.Dispose();
				m_ControlRestrictionsSetupForm = null;
			}
		}

		/// <summary>
		/// Initialize fields, but does not draw anything.
		///</summary>
		protected void InitWorkbook()
		{
			this.DXperience = new Perception.DXperience.DXperience(this);
			this.DXperience.InitLicense();
			this.InitializeComponent();

			// The skin is only assigned when it differs, which avoids a needless repaint.
			if (barAndDockingController.LookAndFeel.SkinName != BELROFENSkin.SelectedSkin)
				barAndDockingController.LookAndFeel.SkinName = BELROFENSkin.SelectedSkin;

			dockManager.DockingOptions.ShowAutoHideButton = true;			

			System.Drawing.Icon workbenchIcon = Perception.Properties.Resources.mainicon;
			if (workbenchIcon != null)
			{
				Icon = workbenchIcon;
			}

			if (DesignMode)
				return;
			m_AsynchCommandHandler	=	new AsynchCommandHandler (this,
				GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll);

			RecordingManager recordingManager = Perception.ILO.Engine.RecordingManagerFactory.Create();
			this.m_OpenRecordings = recordingManager.OpenRecordings;

			Hook();

			tabManager.Images = Perception.Common.ImageManager.Instance.ImageList;
			dockManager.Images = Perception.Common.ImageManager.Instance.ImageList;
			barManager.Images = Perception.Common.ImageManager.Instance.ImageList;
		}

		/// <summary>
		/// Event handler to activate the correct sheet of the workbook after we finished deffered updates.
		/// </summary>
		/// <param name="action"> The UpdatePerformanceManager.Action that was deactivated. </param>
		void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
		{
			this.InvokeOnUI(() => this.EndDeferUpdates(action));
		}

		/// <summary>
		/// Event handler called when deferred updates begin.
		/// </summary>
		/// <param name="action"> The UpdatePerformanceManager.Action that was activated. </param>
		void UpdatePerformanceManager_BeginDeferUpdates(UpdatePerformanceManager.Action action)
		{
			this.InvokeOnUI(() => this.BeginDeferUpdates(action));
		}

		/// <summary>
		/// Suspends the layout when the workbench starts.
		/// </summary>
		/// <param name="action"> The action that began deferring updates.</param>
		internal virtual void BeginDeferUpdates(UpdatePerformanceManager.Action action)
		{
			if (action == UpdatePerformanceManager.Action.WorkbenchStart)
			{
				SuspendLayout();
				m_DXperience.BeginUpdate();
			}
		}

		/// <summary>
		/// Resumes the layout and activates the correct sheet.
		/// </summary>
		/// <param name="action"> The action that ended deferring updates.</param>
		internal virtual void EndDeferUpdates(UpdatePerformanceManager.Action action)
		{
			if (action == UpdatePerformanceManager.Action.WorkbenchStart)
			{
				m_DXperience.EndUpdate();
				ResumeLayout();
			}
			ActivateCorrectSheet(ActiveMdiChild, true);
		}

		/// <summary>
		/// Initializes the DXperience object, which controlls a lot of things,
		/// like the own LayoutManager, the docking stuff, etc...
		///</summary>
		protected void InitDXperience(bool Deserializing)
		{
			string[] args = System.Environment.GetCommandLineArgs();
			// Index 0 is the executable path, so scanning starts at 1. Any argument that contains
			// "oldtheme", in any case, switches to the Office2003 style.
			for (int i = 1; i < args.Length; ++i)
			{
				string arg = args[i];
				if (string.IsNullOrEmpty(arg))
					continue;
				arg = arg.ToLower();
				if (arg.Contains("oldtheme"))
				{
					barAndDockingController.PaintStyleName = "Office2003";
					break;
				}
			}
			this.DXperience.SetDXperience(barManager, dockManager, tabManager);
			this.DXperience.Initialize(Deserializing);

			if (barStatus == null)
				return;
			// The status bar id is assigned after Initialize, so the id is unique within the
			// DXperience objects.
			barStatus.Id = BarPlus.GetUniqueId(this.DXperience, ToolBarType.STATUS);
		}

		/// <summary>
		/// Hooks up all events that are necessary.
		///</summary>
		public virtual void Hook()
		{
			if (DesignMode)
				return;
			
			Perception.Common.UpdatePerformanceManager.BeginDeferUpdates += UpdatePerformanceManager_BeginDeferUpdates;
			Perception.Common.UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
			if (m_DXperience != null)
				m_DXperience.Hook();

			m_Sheetmgr = SheetManager.Instance;
			m_Sheetmgr.ItemRemoved += new EventHandler<GenericEventArgs<ISheet>>(SheetManager_ItemRemoved);
			m_Sheetmgr.Cleared += new EventHandler(SheetManager_Cleared);

			m_wbLocal = GlobalManager.Instance.InternalWorkbench;
			m_wbLocal.Cleared += new EventHandler(InternalWorkbench_Cleared);
            
            if (m_OpenRecordings != null)
			{
				m_OpenRecordings.RecordingOpened +=		new RmOpenRecordings.RecordingOpenedDelegate(m_OpenRecordings_RecordingOpened);
				m_OpenRecordings.RecordingClosed +=		new RmOpenRecordings.RecordingClosedDelegate(m_OpenRecordings_RecordingClosed);
			}

			m_GroupAll = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll;
			if (m_GroupAll != null)
			{
				m_GroupAll.AcquisitionStateChanged +=		new Perception.ILO.Engine.CtrlGroup.AcquisitionStateChangedDelegate(m_GroupAll_AcquisitionStateChanged);
				m_GroupAll.StorageActiveChanged +=			new CtrlGroup.StorageActiveChangedDelegate(m_GroupAll_StorageActiveChangedEx);
			}


			this.Activated += Workbook_Activated;
			GlobalManager.Instance.DefinerModeChanged += GlobalManager_DefinerModeChanged;
			PerceptionObjectManager.Instance.RestrictionsChanged += PerceptionObjectManager_RestrictionsChanged;
			Application.Idle +=Application_Idle;
			HookNotification();
			HookHelp();
		}

		void Workbook_Activated(object sender, EventArgs e)
		{
			// Avoid (possible) internal annoyances when this is the active workbook but the internal workbench doesn't know it...
			if(GlobalManager.Instance.InternalWorkbench != null)
			{
				GlobalManager.Instance.InternalWorkbench.ActiveWorkbook = sender as IWorkbook;
			}
		}

		void PerceptionObjectManager_RestrictionsChanged(object sender, EventArgs e)
		{
			UpdateMenusAndToolbarRestrictions();
		}

		void GlobalManager_DefinerModeChanged(object sender, EventArgs e)
		{
			UpdateMenusAndToolbarRestrictions();
		}

        /// <summary>
        /// Update menus, toolbars according to restrictions
        /// </summary>
        private void UpdateMenusAndToolbarRestrictions()
        {
            if (InvokeRequired)
            {
                // Restriction events may arrive on other threads, so the update is marshaled to
                // the UI thread.
                BeginInvoke((MethodInvoker)UpdateMenusAndToolbarRestrictions);
                return;
            }

            DXperience.MenuBars.UpdateMenusAndToolbarRestrictions();
        }
       
		/// <summary>
		/// Unhooks all events that are currently hooked.
		///</summary>
		public virtual void Unhook()
		{
			UnhookHelp();
			UnhookNotification();
			Perception.Common.UpdatePerformanceManager.BeginDeferUpdates -= UpdatePerformanceManager_BeginDeferUpdates;
			Perception.Common.UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;
			Application.Idle -= Application_Idle;
			if (m_DXperience != null)
				m_DXperience.Unhook();
			if (m_Sheetmgr != null)
			{
				m_Sheetmgr.ItemRemoved -= new EventHandler<GenericEventArgs<ISheet>>(SheetManager_ItemRemoved);
				m_Sheetmgr.Cleared -= new EventHandler(SheetManager_Cleared);
			}
			if (m_wbLocal != null)
			{
				m_wbLocal.Cleared -= new EventHandler(InternalWorkbench_Cleared);
			}
			if (m_OpenRecordings != null)
			{
				m_OpenRecordings.RecordingOpened -= new RmOpenRecordings.RecordingOpenedDelegate(m_OpenRecordings_RecordingOpened);
				m_OpenRecordings.RecordingClosed -= new RmOpenRecordings.RecordingClosedDelegate(m_OpenRecordings_RecordingClosed);
			}
			if (m_GroupAll != null)
			{
				m_GroupAll.AcquisitionStateChanged -= new Perception.ILO.Engine.CtrlGroup.AcquisitionStateChangedDelegate(m_GroupAll_AcquisitionStateChanged);
				m_GroupAll.StorageActiveChanged -= new CtrlGroup.StorageActiveChangedDelegate(m_GroupAll_StorageActiveChangedEx);
				m_GroupAll = null;
			}
			this.Activated -= Workbook_Activated;
			GlobalManager.Instance.DefinerModeChanged -= GlobalManager_DefinerModeChanged;
			PerceptionObjectManager.Instance.RestrictionsChanged -= PerceptionObjectManager_RestrictionsChanged;
		}

		/// <summary>
		/// Gets the object containing the DXperience stuff.
        /// Setter only for internal usage.
        /// (tools/import handler need to override the inherited function coming from deserialisation)
		///</summary>
		public DXperience.DXperience DXperience
		{
			get { return m_DXperience; }
            protected set {m_DXperience = value;}
		}

		/// <summary>
        /// Closes the workbook. Asks confirmation before closing.
		///</summary>
		public virtual void Close()
		{
			Close(true);
		}
		/// <summary>
        /// Closes the workbook. (Asks confirmation before closing if <paramref name="AskConfirmation"/> is true.)
		///</summary>
		public virtual void Close(bool AskConfirmation)
		{
			m_bShowCloseConfirmation = AskConfirmation;
			((Form)this).Close();
		}

		/// <summary>
		/// Cleans up the internal states of the workbook.
		///</summary>
		protected virtual void Cleanup()
		{
			//Forcing an update of the diagnostic event log.
			DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Cleanup of sheets");

			// Dispose each sheet of this workbook
			foreach( Form Form in this.MdiChildren )
			{
				ISheet Sheet = Misc.GetContainedSheet( Form );

				UnhookSheet(Sheet);

				if( Sheet != null )
				{
					// Remove the Sheet from the SheetManager and call "Close" on it.
					// This should set a flag in the sheet to indicate to the sheet,
					// that it is about to be closed.
					try
					{
						IDisposable Disposable = Sheet as IDisposable;
						DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Dispose sheet " + Sheet.UserName);

						if( Disposable != null )
							Disposable.Dispose();
					}
					catch(Exception e)
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
					}
					
					DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Remove sheet " + Sheet.UserName);

					SheetManager.Instance.Remove( Sheet );

				}
			}

			Workbench wb = GlobalManager.Instance?.InternalWorkbench;
			if (wb != null)
			{
				if (wb.Contains(this))
					wb.Remove(this);
			}
		}

		/// <summary>
		/// Closes all sheets and then the workbook.
		///</summary>
		protected virtual void InternalClose()
		{
			// Unhook
			Unhook();

			// Close Sheets
			IWorkbook WorkbookView = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook;

			// When there is no primary workbook, the method returns before Cleanup runs, so sheets
			// are neither moved nor disposed here.
			if( WorkbookView == null )
				return;

			// Copy all children into local array to iteration is possible
			// and we can change the MdiChildren collection at the same time
			Form[] forms = new Form[ MdiChildren.Length ];
			// The children are copied first, because moving a sheet to the primary workbook
			// changes MdiChildren while the loop is running.
			MdiChildren.CopyTo( forms, 0 );

			for( int i = 0; i < forms.Length; ++i )
			{
				Form Form = forms[i];
				ISheet Sheet = Misc.GetContainedSheet( Form );

				UnhookSheet(Sheet);

				// Only sheets that users can create are moved to the primary workbook. The other
				// sheets are disposed in Cleanup.
				if (Sheet != null && Misc.IsManuallyCreatableSheet(Sheet.GetType()) == ManuallyCreateType.Multiple)
				{
					// Move Sheet to the main window when I am the last one to use this sheet
					GlobalManager.Instance.InternalWorkbench.MoveSheetToParent( WorkbookView, Sheet );
				}
			}

			// Dispose of sheet objects to release all allocated resources
			Cleanup();
		}

		/// <summary>
		/// Sets the active UIState if a sheet is the active sheet of the workbook.
		/// ( The method used to be defined in Sheet, but appeared in the Workbook and the Workbench as well,
		/// so it was changed to a better suitable class Workbook)
		///</summary>
		/// <param name="State">New UIState.</param>
		protected void SetActiveUIState(UIState State)
		{
			if (!Enum.IsDefined(typeof(UIState), State))
			{
				string msg = string.Format("'{0}' is not a valid UIState value", (int)State);
				throw new NotSupportedException(msg);
			}

			ISheet TMPSheet = ActiveSheet;
			
			if (TMPSheet == null)
				return;

			try
			{
				TMPSheet.UIState = State;
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE,
					UIState.Inactive, e.Message);
			}
		}
		#endregion

		#region Event Handler(s)
		/// <summary>
		/// Called when the form is closing. Closes all sheets before.
		///</summary>
		///
		/// <param name="e">Provides the data for the <see cref="M:System.Windows.Forms.Form.Closing"/>
		/// event.</param>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Remove this workbook from the window list
			if (m_bShowCloseConfirmation)
			{
				string description = string.Format(Resources.IDS_CONFIRM_DELETE_WORKBOOK, UserName);
				DialogResult res = PerceptionMessageBox.Show(this,
					description,
					Application.ProductName,
					MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				// Answering No cancels the close. The flag is reset to true afterwards, so a later
				// Close(false) asks again unless it passes false itself.
				e.Cancel = (res == DialogResult.No);
			}

			if( ! e.Cancel )
				InternalClose();

            base.OnClosing(e);

			// enable confirmation form again
			m_bShowCloseConfirmation = true;
		}

		/// <summary>
		/// Raises the MdiChildActivate event.
		///</summary>
		///
		///<param name="e">An EventArgs that contains the event data.</param>
		///
		///<seealso cref="P:System.Windows.Forms.Form.ActiveMdiChild"></seealso>
		protected override void OnMdiChildActivate(EventArgs e)
		{
			base.OnMdiChildActivate(e);

			// While any deferred update is in progress, activation is ignored. EndDeferUpdates
			// later calls ActivateCorrectSheet to catch up.
			if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
				return;

			SheetActivated();
		}
        
		/// <summary>
		/// Reacts on the activation of a sheet. First copies the menus of the new sheet,
		/// then sets the correct UIState of the Sheets.
		///</summary>
		private void SheetActivated()
		{
			ISheet activeSheet = ActiveSheet;
			if (activeSheet == null)
                return;

			foreach( Form Form in this.MdiChildren )
			{
				ISheet Sheet = Misc.GetContainedSheet( Form );

				try
				{
					// Minimized sheets keep their state, and all other inactive sheets are set to
					// hidden.
					if (Sheet == null || Sheet.UIState == UIState.Hidden)
						continue;;

					if (Sheet == activeSheet)
						continue;;

					Sheet.UIState = UIState.Unselected;
				}
				catch (Exception e)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
					Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE,
						UIState.Inactive, e.Message);
				}
			}

			// Set Sheet to active state
			activeSheet.UIState = UIState.Active;

			// Update menus
			if (DXperience.MenuBars != null)
			{
				DXperience.MenuBars.CopyMenus(activeSheet);
				DXperience.MenuBars.UpdateMenu(MenuType.MT_Edit);
			}

			// Add deactivate handler
			ActiveMdiChild.Deactivate += ActiveMdiChild_Deactivate;
			HookSheet(activeSheet);
		}

		protected void HookSheet(ISheet activeSheet)
		{
			// The handlers are removed before they are added, so activating the same sheet
			// repeatedly never subscribes twice.
			UnhookSheet(activeSheet);

			if (activeSheet == null)
				return;
			activeSheet.ToolItemsUpdated += ActiveSheet_ToolItemsUpdated;
			activeSheet.RebuildDynamicMenuRequested += activeSheet_RebuildDynamicMenuRequested;
		}

		protected void UnhookSheet(ISheet activeSheet)
		{
			if(activeSheet == null)
				return;

			activeSheet.ToolItemsUpdated -= ActiveSheet_ToolItemsUpdated;
			activeSheet.RebuildDynamicMenuRequested -= activeSheet_RebuildDynamicMenuRequested;
		}

		/// <summary>
		/// Raises the form activated event. Makes sure the active state of the current active
		/// sheet is really active.
		///</summary>
		///
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);

			try
			{
				SetActiveUIState(UIState.Active);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE,
					UIState.Active, ex.Message);
			}
		}
		
		/// <summary>
		/// Raises the form deactivate event. Makes sure the deactive state of the current active
		/// sheet is really deactive.
		///</summary>
		///
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			try
			{
				SetActiveUIState(UIState.Inactive);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE,
					UIState.Inactive, ex.Message);
			}
		}

		/// <summary>
		/// Raises the shown event. DXperience can do update layouts now.
		///</summary>
		///
		///<param name="e"> An EventArgs that contains the event data.</param>
		protected override void OnShown(EventArgs e)
		{
			// If this was a new workbook start then now the layout can be built. If this workbook
			// was loaded from file then the serialization will end the update. 
			m_DXperience.EndUpdate();
			
			if (this.DXperience !=  null)
			{
				this.DXperience.SetupWorkbook();
				UpdateMenusAndToolbarRestrictions();
			}
			base.OnShown(e);

			if (DXperience != null)
			{
				NotificationManager.Instance.IsPopupAllowed = true;
			}
		}

		/// <summary>
		/// Raises the handle created event. Updates the menus and toolbars.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (this.DXperience == null || this.DXperience.MenuBars == null)
				return;

			this.DXperience.MenuBars.UpdateMenu(MenuType.MT_Control);
			this.DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_Dynamic);
			this.DXperience.MenuBars.UpdateToolBar(ToolBarType.CUSTOM);
			this.DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_LogFile);

			HookNotification();
			HookHelp();
		}

		private delegate void SheetDelegate(ISheet sheet);

		/// <summary>
		/// Activates specific sheet.
		///</summary>
		///
		/// <param name="Sheet">An interface to the user sheet.</param>
		/// <remarks>If Sheet is null, the first visible sheet is selected</remarks>
		internal void ActivateCorrectSheet(ISheet Sheet)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new SheetDelegate(ActivateCorrectSheet), new object[] { Sheet });
				return;
			}
			if (Sheet == null)
			{
				ActivateCorrectSheet((Form)null);
				return;
			}

			UserControl uc = Sheet as UserControl;
			if (uc == null)
				return;
			Form f = uc.ParentForm;
			ActivateCorrectSheet(f);
		}

		/// <summary>
		/// Activates the next sheet. If the given sheet is active, then the next sheet to the given
		/// one is activated.
		///</summary>
		///
		/// <param name="sheet">An interface to the user sheet.</param>
		/// <remarks>If sheet is null, no sheet will be activated.</remarks>
		internal void ActivateNextSheet(ISheet sheet)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new SheetDelegate(ActivateNextSheet), new object[] { sheet });
				return;
			}

			ISheet nextSheet = null;
			bool returnNextVisible = false;

			if (DXperience == null || DXperience.TabbedMdi == null ||
				DXperience.TabbedMdi.TabManager == null)
				return;

            // nextSheet ends up as the first visible tab after the given sheet. If there is none,
            // it is the last visible tab before that sheet. If the given sheet is the only visible
            // tab, it stays null and the first visible sheet is activated.
            foreach (XtraMdiTabPage page in this.DXperience.TabbedMdi.TabManager.Pages)
            {
                ISheet tmpSheet = Misc.GetContainedSheet(page.MdiChild);

                if(DXperience.TabbedMdi.IsTabVisible(tmpSheet))
                {
                    if(tmpSheet != sheet)
                    {
                        nextSheet = tmpSheet;
                    }
                    if(returnNextVisible)
                    {
                        break;
                    }
                }

                if(tmpSheet == sheet)
                {
                    returnNextVisible = true;
                }
            }

			// Activate next sheet
			ActivateCorrectSheet(nextSheet);
		}

		/// <summary>
		/// Makes sure that at least the next visible sheet is activated. Passes the call
		/// to the overloaded method Workbook.ActivateCorrectSheet(Form)
		///</summary>
		///
		/// <param name="Form">The Form instance to activate. If null, the next visible sheet is selected.</param>
		private void ActivateCorrectSheet(Form Form)
		{
			ActivateCorrectSheet(Form, false);
		}

		/// <summary>
		/// Activates the specified form.
		///</summary>
		///
		/// <param name="Form">The Form instance to activate. If null, the next visible sheet is selected.</param>
		/// <param name="AllowActiveSheet">True to allow the current active sheet to be active, false otherwise.</param>
		// CAUTION: Do NOT make this method public, since it is very internal and can cause dangerous behavior
		internal void ActivateCorrectSheet(Form Form, bool AllowActiveSheet)
		{
			if( Form == null )
			{
				XtraTabbedMdiManager tabmgr = null;

				if (DXperience != null && DXperience.TabbedMdi != null)
					tabmgr = DXperience.TabbedMdi.TabManager;

				if (tabmgr == null || tabmgr.Pages == null)
					return;

				// Activate the first visible sheet
				foreach( XtraMdiTabPage page in tabmgr.Pages )
				{
					if (page == null)
						continue;

					ISheet Sheet = Misc.GetContainedSheet(page.MdiChild);

					if( Sheet != null && Sheet.UIState != UIState.Hidden )
					{
						Form = page.MdiChild;
						break;
					}
				}
			}

			if (Form == null)
				return;

			// Now it's safe to call "Activate"...
			Activate();

			// Activate Sheet
			Form.BringToFront();

			// Call event to activate Sheet in an orderly way
			// But first check if the active form is really active:

			ISheet activatedContainedSheet = Misc.GetContainedSheet(this.ActiveMdiChild);
            
			try
			{
                if (activatedContainedSheet != null)
				{
                    // An already active sheet is only run through the full activation again when
                    // AllowActiveSheet is set. Otherwise just its menus are copied again.
                    if (activatedContainedSheet.UIState != UIState.Active || AllowActiveSheet)
					{
						// NOTE: From the user's standpoint, the following lines will introduce flicker when the
						// active sheet (for whatever reason) gets activated by some other member of the code.

						// Call default implementation instead
						OnMdiChildActivate(EventArgs.Empty);
					}
					else
					{
						// Yes sheet is active, so make sure we copy the correct menus
						SheetActivated();
					}
				}
				else
				{
					activeSheet_RebuildDynamicMenuRequested( Form, EventArgs.Empty );
				}
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}

		internal void ActivateCorrectSheet()
		{
			Form candidateForm = FindVisibleSelectedForm();
			ActivateCorrectSheet(candidateForm);
		}

		///<summary>Finds the visible selected form of this workbook.</summary>
		///<returns>The active form or visible parent form.</returns>
		protected Form FindVisibleSelectedForm()
		{
			if (m_tdmiActiveIndex >= 0 && m_tdmiActiveIndex < m_tdmLstSheets.Count)
			{
				UserControl candidateControl = m_tdmLstSheets[m_tdmiActiveIndex] as UserControl;
				if (candidateControl != null && candidateControl.ParentForm != null && IsTabVisible(candidateControl.ParentForm))
					return candidateControl.ParentForm;				
			}

			return FindVisibleActiveForm();
		}

		/// <summary>Finds the visible active form of this workbook.</summary>
		///<returns>The active form or null.</returns>
		protected Form FindVisibleActiveForm()
		{
			UserControl activeControl = Perception.CSI.Support.Sheets.Active.Sheet as UserControl;
			if (activeControl == null || activeControl.ParentForm == null)
				return null;
			if (activeControl.ParentForm.MdiParent == this && IsTabVisible(activeControl.ParentForm))
				return activeControl.ParentForm;

			return null;
		}

		/// <summary>Returns is the tab of this form is visible or not. </summary>
		/// <param name="Form">The Form to check.</param>
		/// <returns>True if the form's tab is visible.</returns>
		protected bool IsTabVisible(Form Form)
		{
			return DXperience.TabbedMdi.IsTabVisible(Misc.GetContainedSheet(Form));
		}

		///<summary>Sets a unique username beginning with the given prefix.</summary>
		///<param name="Prefix">Prefix for the username to set.</param>
		protected void SetUserName(string Prefix)
		{
			UserName = GlobalManager.Instance.InternalWorkbench.CreateUniqueName(Prefix);
			Misc.SetWorkbookTitle(this);
		}
		#endregion
		#region Menu event handlers
        
		#region FILE MENU
			
			#region Workbook

		/// <summary>
		/// Creates a new workbook default.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_File_New(MenuItem menuItem)
		{
			try
			{
				if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
					return;
				BusyReason reason;
				if (Misc.IsPerceptionBusy(out reason))
				{
					string description = string.Format(Resources.IDS_WARNING_BUSY_UNKNOWN, Environment.NewLine);
					if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.RecordingActive))
					{
						description = string.Format(Resources.IDS_WARNING_BUSY_RECORDING_NEW, Environment.NewLine);
					}
					else if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.StorageActive))
					{
						description = string.Format(Resources.IDS_WARNING_BUSY_STORING_NEW, Environment.NewLine);
					}

					PerceptionMessageBox.Show(this, description, Application.ProductName,
						MessageBoxButtons.OK, MessageBoxIcon.Information);

					return;
				}

				PerceptionStart.PerformPerceptionStartDialog(this, false);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				PerceptionMessageBox.Show(this, ex.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Opens a workbook. First checks whether the system is busy, then lets the
		/// workbench open the workbook.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_File_Open(MenuItem menuItem)
		{			
			try
			{
				if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
					return;

				BusyReason reason;
				if (Misc.IsPerceptionBusy(out reason))
				{
					string description = string.Format(Resources.IDS_WARNING_BUSY_UNKNOWN, Environment.NewLine);
					if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.RecordingActive))
					{
						description = string.Format(Resources.IDS_WARNING_BUSY_RECORDING_LOAD, Environment.NewLine);
					}
					else if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.StorageActive))
					{
						description = string.Format(Resources.IDS_WARNING_BUSY_STORING_LOAD, Environment.NewLine);
					}

					PerceptionMessageBox.Show(this, description, Application.ProductName,
						MessageBoxButtons.OK, MessageBoxIcon.Information);

					return;
				}

				GlobalManager.Instance.InternalWorkbench.Open(this);
			}
			catch(Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				PerceptionMessageBox.Show(this, ex.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Saves the current and opened workbook.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Save(MenuItem menuItem)
		{
			try
			{
				GlobalManager.Instance.InternalWorkbench.Save(this);
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				PerceptionMessageBox.Show(this, e.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Saves the current and opened workbook as a new defined file.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_SaveAs(MenuItem menuItem)
		{
			try
			{
				GlobalManager.Instance.InternalWorkbench.SaveAs( this );
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				PerceptionMessageBox.Show(this, e.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Revert the current Workbook to it's saved state
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Revert(MenuItem menuItem)
		{
			try
			{
				if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
					return;
				GlobalManager.Instance.InternalWorkbench.Revert(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				PerceptionMessageBox.Show(this, e.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

			#endregion
			#region Workbook sub-menu

		/// <summary>
		/// Creates a new workbook, which is empty. No sheets or curves and no open workbooks.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Workbook_New(MenuItem menuItem)
		{
			try
			{
				GlobalManager.Instance.InternalWorkbench.NewWorkbook();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}


		/// <summary>
		/// Duplicates the current workbook.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Workbook_Duplicate(MenuItem menuItem)
		{	
			try
			{
				IWorkbook workbook = GlobalManager.Instance.InternalWorkbench.NewWorkbook();
				
				foreach (Form form in this.MdiChildren)
				{
					GlobalManager.Instance.Workbench.DuplicateSheet(Misc.GetContainedSheet(form), workbook);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Deletes the current selected workbook, after having asked to confirm the deletion.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Workbook_Delete(MenuItem menuItem)
		{
			try
			{
				Close();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

			#endregion
			#region Archives sub-menu

		/// <summary>
		/// Adds archiv to archiv-list.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Archives_Add(MenuItem menuItem)
		{			
			try
			{
				RecordingExplorerHelper.AddArchive(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Sets the current archive.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Archives_SetCurrent(MenuItem menuItem)
		{	
			try
			{
				RecordingExplorerHelper.SetCurrentArchive(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		#endregion
			#region Experiment stuff

		/// <summary>
		/// Opens active Recording
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_LoadRecording(MenuItem menuItem)
		{
			try
			{
				if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
					return;
				Perception.Dialogs.LoadRecording loadRecording = new Perception.Dialogs.LoadRecording();
				loadRecording.ShowDialog(this, GlobalManager.Instance);
				loadRecording.Dispose();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		
		/// <summary>
		/// Exports the active Recording.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_File_ExportRecording(MenuItem menuItem)
		{
			try
			{
				ISheet activeSheet = SheetManager.Instance.GetActiveSheet();
				IUserSheet userSheet = activeSheet as IUserSheet;
				if (userSheet == null) return;
			
				Components.IComComponent comDisplayComp = (Components.IComComponent)userSheet.ActiveDisplay;
				if (comDisplayComp == null) return;
			
				// The block must be undone on every path: by cancel, by the worker's finally
				// block, or by the outer catch when setup fails.
				Perception.Common.StartManager.Instance.Block(this, Resources.IDS_EXPORT_ACTIVE);
				ExportDialog exportDialog = new ExportDialog();
				// This cast throws an exception if the active display is not a COM component. The
				// outer catch then logs the error and releases the block.
				exportDialog.Setup((TimeDisplayLib.ITimeDisplay)comDisplayComp.ComInterface, new ExportSerializationCallback(), null, menuItem.Description);
				if (exportDialog.ShowDialog(this) == DialogResult.Cancel)
				{
					Perception.Common.StartManager.Instance.Unblock(this);
					return;
				}

				exportDialog.SaveSettings();
			
				Dictionary<string, string> placeHolders = new Dictionary<string, string>
				{
					{ PlaceHolders.RECORDING_STORAGE_LOCATION, RecordingHelper.GetRecordingStorageLocation() },
					{ PlaceHolders.RECORDING_NAME, RecordingHelper.GetExportRecordingName()}
				};
				PerceptionThread worker = PerceptionThread.CreateUIThread(() =>
				{
					try
					{
						string errorMsg;
						if (!exportDialog.DoExport(RecordingHelper.GetActiveRecording(), placeHolders, this, out errorMsg))
						{
							PerceptionMessageBox.Show(this, errorMsg, Application.ProductName,
								PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
								MessageBoxDefaultButton.Button1);
						}
					}
					catch (Exception e)
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
					}
					finally
					{
						Perception.Common.StartManager.Instance.Unblock(this);
					}
				}, "MenuFileExportRecording");
				worker.Start();
			}
			catch(Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				Perception.Common.StartManager.Instance.Unblock(this);
			}
		}

		private void WaitForProgress(object progress)
		{
			if (progress == null)
				return;
			IRecordingProgress progressRecording = progress as IRecordingProgress;
			IExportProgress progressExport = progress as IExportProgress;
			if (progressRecording != null)
				WaitForRecordingProgress(progressRecording);
			else
				WaitForExportProgress(progressExport);
		}

		private void WaitForExportProgress(IExportProgress itfExportProgressNew)
		{
			// The loop polls once per second until completion reaches 100 or the status is
			// aborted, cancelled or error. A progress object that stays below 100 without ending
			// keeps the loop running.
			while (null != itfExportProgressNew && itfExportProgressNew.Completion < 100)
			{
				ExportProgressStatus status = itfExportProgressNew.Status;
				if (ExportProgressStatus.exportProgressAborted == status ||
					ExportProgressStatus.exportProgressCancelled == status ||
					ExportProgressStatus.exportProgressError == status)
					break;
				Thread.Sleep(1000);
			}
		}

		private void WaitForRecordingProgress(IRecordingProgress itfProgressCOM)
		{
			while (null != itfProgressCOM && itfProgressCOM.Completion < 100)
			{
				torterioRecordingProgressStatus status = itfProgressCOM.Status;
				if (torterioRecordingProgressStatus.torterioRecordingProgressStatusAborted == status ||
					torterioRecordingProgressStatus.torterioRecordingProgressStatusCancelled == status ||
					torterioRecordingProgressStatus.torterioRecordingProgressStatusError == status)
					break;
				Thread.Sleep(1000);
			}
		}

		/// <summary>
		/// Loads a well known experiment into perception without blocking the GUI thread.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_LoadExperiment(MenuItem menuItem)
		{
			try
			{
				if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
					return;
				LoadExperimentResult result = Experiment.Instance.Load(this);
				HandleLoadExperimentResult(this, result);
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal static void HandleLoadExperimentResult(IWin32Window owner, LoadExperimentResult result)
		{
			try
			{				
				// Fail returns without any message. Error flags show a message, and a result that
				// is also cancelled stops after that message.
				if (result == LoadExperimentResult.Fail)
					return;

				if ((result & LoadExperimentResult.Error) == LoadExperimentResult.Error)
				{
					if ((result & LoadExperimentResult.StorageActive) == LoadExperimentResult.StorageActive)
					{
						PerceptionMessageBox.Show(
							Resources.IDS_EXPERIMENT_LOAD_NOT_IDLE,
							Application.ProductName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
					}
					else if ((result & LoadExperimentResult.SavingData) == LoadExperimentResult.SavingData)
					{
						PerceptionMessageBox.Show(
							Resources.IDS_EXPERIMENT_LOAD_SAVING_DATA,
							Application.ProductName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
					}
					else if ((result & LoadExperimentResult.Offline) == LoadExperimentResult.Offline)
					{
						PerceptionMessageBox.Show(
							Resources.IDS_EXPERIMENT_LOAD_OFFLINE,
							Application.ProductName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
					}
					else
					{
						PerceptionMessageBox.Show(
							Resources.IDS_LOAD_EXPERIMENT_ERROR,
							Application.ProductName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
					}
				}
				
				if ((result & LoadExperimentResult.Cancelled) == LoadExperimentResult.Cancelled)
				{
					return;
				}

				if ((result & LoadExperimentResult.DisplayWorkbook) == LoadExperimentResult.DisplayWorkbook)
				{
					PerceptionMessageBox.Show(owner,
						Resources.IDS_LOAD_EXPERIMENT_RESULT_DISPLAYLOADED,
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
				else
				{
					PerceptionMessageBox.Show(owner,
						Resources.IDS_LOAD_EXPERIMENT_RESULT_NODISPLAY,
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Saves the current open experiment.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_File_SaveExperiment(MenuItem menuItem)
		{
			try
			{
				string description = string.Format(Resources.IDS_SAVE_EXPERIMENT_MESSAGE, Environment.NewLine);
				DialogResult result = PerceptionMessageBox.Show(description,
					Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

				if(result != DialogResult.Yes)
					return;
				if (GlobalManager.Instance.SaveActiveOpenExperiment())
				{
					PerceptionMessageBox.Show(Resources.IDS_SAVE_EXPERIMENT_SUCCES_MESSAGE,
						Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				PerceptionMessageBox.Show(this, ex.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Saves a copy of the current experiment.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_File_SaveExperimentAs(MenuItem menuItem)
		{
			try
			{
				Perception.Common.StartManager.Instance.Block(this, Resources.IDS_SAVINGCOPYAS_ACTIVE);
				SaveCopyAs saveCopyAs = new SaveCopyAs();
				saveCopyAs.ShowDialog(this, GlobalManager.Instance);
				saveCopyAs.Dispose();
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				Perception.Common.StartManager.Instance.Unblock(this);
			}
		}

		/// <summary>
		/// Closes the currently active recording (as a consequence stopping, closing and unloading the experiment).
		/// </summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_File_CloseExperiment(MenuItem menuItem)
		{
			try
			{
				if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
					return;
				GlobalManager.Instance.CloseActiveRecording();
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				PerceptionMessageBox.Show(this, ex.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

			#endregion
			#region Last used entries

		/// <summary>
		/// Clears the last used experiments
		/// </summary>
		internal virtual void Menu_File_LUExperiment_Clear(MenuItem menuItem)
		{
			try
			{
				// Clear these strings
				Perception.Properties.Settings.Default.LUExperiments = null;

				// Save changes
				Perception.Properties.Settings.Default.Save();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				PerceptionMessageBox.Show(this, e.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Clears the last used workbenches
		/// </summary>
		internal virtual void Menu_File_LUWorkbenches_Clear(MenuItem menuItem)
		{
			try
			{
				// Clear these strings
				Perception.Properties.Settings.Default.LUWorkbenches = null;

				// Save changes
				Perception.Properties.Settings.Default.Save();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				PerceptionMessageBox.Show(this, e.Message, Application.ProductName,
					PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

			#endregion
			#region Print / printsettings

		/// <summary>
		/// Print preview.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_PrintPreview(MenuItem menuItem)
		{
			try
			{
				if (!UIControl.CanExecuteCommonOption(DXperience, CommonOption.Print))
					return;

				ICommon Common = ActiveSheet as ICommon;
				if (Common != null)
					Common.Print(PrintOption.Preview);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		/// <summary>
		/// Print MenuItem.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Print(MenuItem menuItem)
		{
			try
			{
				if (!UIControl.CanExecuteCommonOption(DXperience, CommonOption.Print))
					return;

				ICommon Common = ActiveSheet as ICommon;
				if (Common != null)
					Common.Print(PrintOption.NORMAL);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Prints preview with settings from file.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_PrintSettingsFromFile(MenuItem menuItem)
		{
			try
			{
				PrintSettings pSettings = new PrintSettings(true);
				pSettings.ShowDialog();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Prints preview with settings from active recording.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_PrintSettingsFromActiveRecording(MenuItem menuItem)
		{
			try
			{
				//Update recording
				m_activeRecording = RecordingHelper.GetActiveRecording();
				if (m_activeRecording == null)
					return;

				m_bPrintActiveRecording  = true;
				ShowPrintSettingsDialog();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		void PrintSettings_Shown(object sender, EventArgs e)
		{
			if(m_printSettings == null)
				return;
			// The settings are loaded on a worker thread once the dialog is shown, so that
			// ShowDialog keeps pumping messages while it runs.
			PerceptionThread worker = PerceptionThread.CreateUIThread(() =>
				{
					PersistStream printStream = null;
					try
					{
						if(m_bPrintActiveRecording)
						{
							m_printSettings.LoadRecording(m_activeRecording.Filename);
						}
						else
						{
							printStream = new PersistStream();
							((IPersistStreamInit)EngineHelper.Engine).Save(printStream, false);
							printStream.Position = 0;
							m_printSettings.SetStream(printStream);
						}
					}
					finally
					{
						if (printStream != null)
							printStream.Dispose();
					}
				}, "SettingsSheetPrintSettings");
			worker.Start();
		}

		/// <summary>
		/// Ask user for settings, create stream from it and print preview.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_PrintSettingsFromActiveSettings(MenuItem subMenuItem)
		{
			try
			{
				//Check if actual settings are available
				CtrlAcquisitionSystem acqSys = EngineHelper.Engine;
				if (acqSys == null || acqSys.AcquisitionSetup == null)
					return;

				m_bPrintActiveRecording = false;
				ShowPrintSettingsDialog();				
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		private void ShowPrintSettingsDialog()
		{
			m_printSettings = new PrintSettings(false);
			m_printSettings.Initialize(m_bRemoveEmptyColumns,m_bUseRangeFromToInsteadOfSpanOffset,m_bUseTUPerVolt, m_bUseClockPulsesPerUnit);
			m_printSettings.Populate(m_dctPrintSettingsSelectionItems);
			m_printSettings.Shown+=PrintSettings_Shown;
			m_printSettings.ShowDialog();
			// The chosen options are copied back into fields, so the next dialog opens with the
			// previous choices.
			m_dctPrintSettingsSelectionItems = m_printSettings.SelectionItems;
			m_bRemoveEmptyColumns = m_printSettings.RemoveEmptyColumns;
			m_bUseRangeFromToInsteadOfSpanOffset = m_printSettings.UseRangeFromToInsteadOfSpanOffset;
			m_bUseTUPerVolt = m_printSettings.UseTUPerVolt;
			m_bUseClockPulsesPerUnit = m_printSettings.UseClockPulsesPerUnit;
		}

			#endregion 

		/// <summary>
		/// Shows the preferences dialog.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Preferences(MenuItem menuItem)
		{
			try
			{
				Perception.Dialogs.PreferencesDialog prefDialog = new Perception.Dialogs.PreferencesDialog();
				List<Type> visitedTypes = new List<Type>(MdiChildren.Length);
				List<ISettings> settings = new List<ISettings>(MdiChildren.Length + 1);

				//Add perception preference sheet
				Preferences preferences = new Preferences();
				settings.Add(preferences);

				//Add sheet preferences
				SheetManager.AddPreferences(settings);

				//Add Reader preferences
				RecordingLoaderManager.AddPreferences(settings);

				//Init preferences dialog
				prefDialog.Init(settings.ToArray());

				if (prefDialog.ShowDialog(this) == DialogResult.OK)
				{
					//Save settings
					foreach (ISettings iSettings in settings)
						iSettings.Settings.Save();
				}

				//Clean up
				prefDialog.Dispose();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Quits this version of Perception
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_File_Exit(MenuItem menuItem)
		{
			try
			{
				if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
					return;
				Workbook parentWorkbook = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
				if (parentWorkbook == null)
				{
					// Workbook is not created, so just exit!
					Application.Exit();
				}
				else
				{
					parentWorkbook.Close();
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Toggles definer mode on or off.
		/// </summary>
		internal virtual void Menu_File_Definer_Mode(MenuItem menuItem)
		{
			try
			{
				if (!GlobalManager.Instance.DefinerMode)
				{
					if (CheckDefinerModeAllowed())
					{
						GlobalManager.Instance.DefinerMode = true;
					}


				}
				else
				{
					GlobalManager.Instance.DefinerMode = false;
				}

			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}

		/// <summary>
		/// Requests the password for entering definer mode.
		/// </summary>
		/// <returns>True if password correct or no password required, false if password incorrect.</returns>
		private bool CheckDefinerModeAllowed()
		{
			if (!PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.PasswordRequired)
				return true;

			return CheckRestrictionsPassword();
		}

		/// <summary>
		/// Shows set restriction password dialog.
		/// </summary>
		/// <returns>True if password changed.</returns>
		private bool SetRestrictionsPassword()
		{
			SetRestrictionsPasswordForm setPasswordForm = new SetRestrictionsPasswordForm();
			return (setPasswordForm.ShowDialog(this) == DialogResult.OK);
		}

		private bool CheckRestrictionsPassword()
		{
			bool result = false;
			EnterRestrictionsPasswordForm passwordForm = new EnterRestrictionsPasswordForm();
			DialogResult dialogResult = passwordForm.ShowDialog(this);
			if (dialogResult == DialogResult.OK)
			{
				result = true;
			}
			else if (dialogResult == DialogResult.Yes)
			{
				result = SetRestrictionsPassword();

				// ask to store
				if (result)
				{
					if (MessageBox.Show(this, Resources.IDS_MSG_SAVE_RESTRICTIONS_PASSWORD, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						if (!PerceptionObjectManager.Instance.RestrictionsObjectManager.SaveRestrictionsPassword())
							MessageBox.Show(this, Resources.IDS_ERROR_SAVING_RESTRICTIONS_FILE, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}

			return result;
		}
		#endregion

		#region EDIT MENU

		/// <summary>
		/// Tells the active sheet to cut something the way it knows it.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Edit_Cut(MenuItem menuItem)
		{
			try
			{
				if (!UIControl.CanExecuteCommonOption(DXperience, CommonOption.Cut))
					return;

				ICommon Common = ActiveSheet as ICommon;
				if (Common != null)
				{
					Common.Cut();

					// Update the menu to set Undo / Redo labels
					if (DXperience.MenuBars != null)
						DXperience.MenuBars.UpdateMenu(MenuType.MT_Edit);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Tells the active sheet to copy something the way it knows it.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_Edit_Copy(MenuItem menuItem)
		{
			try
			{
				if (!UIControl.CanExecuteCommonOption(DXperience, CommonOption.Copy))
					return;

				ICommon Common = ActiveSheet as ICommon;
				if (Common != null)
				{
					Common.Copy();

					// Update the menu to set Copy / Redo labels
					if (DXperience.MenuBars != null)
						DXperience.MenuBars.UpdateMenu(MenuType.MT_Edit);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Handles copy to file in edit menu.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_Edit_Copy_To_File(MenuItem menuItem)
		{
			try
			{
				if (!UIControl.CanExecuteCommonOption(DXperience, CommonOption.CopyToFile))
					return;

				(ActiveSheet as ICommonEx)?.CopyToFile();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Tells the active sheet to paste something the way it knows it.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Edit_Paste(MenuItem menuItem)
		{
			try
			{
				if (!UIControl.CanExecuteCommonOption(DXperience, CommonOption.Paste))
					return;

				ICommon Common = ActiveSheet as ICommon;
				if (Common != null)
					Common.Paste();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Handles paste from file in edit menu.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_Edit_Paste_From_File(MenuItem menuItem)
		{
			try
			{
				if (!UIControl.CanExecuteCommonOption(DXperience, CommonOption.PasteFromFile))
					return;

				(ActiveSheet as ICommonEx)?.PasteFromFile();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Tells the active sheet to delete something the way it knows it.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Edit_Delete(MenuItem menuItem)
		{
			ISheet Sheet = ActiveSheet;
			if (Sheet == null)
				return;

			try
			{
				Sheet.DeleteActiveItem();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		#endregion
        
		#region CONTROL MENU

		/// <summary>
		/// Preview command.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Preview(MenuItem menuItem)
		{
			try
			{
				if (m_AsynchCommandHandler != null)
					m_AsynchCommandHandler.Pause();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		
		/// <summary>
		/// Run commands.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Run(MenuItem menuItem)
		{
			try
			{
				(TopLevelControl as Form)?.ValidateChildren();

				if (m_AsynchCommandHandler != null)
					m_AsynchCommandHandler.Run();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		
		/// <summary>
		/// Resume command.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Resume(MenuItem menuItem)
		{
			try
			{
				if (m_AsynchCommandHandler != null)
					m_AsynchCommandHandler.Run();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		
		/// <summary>
		/// Stop command.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Stop(MenuItem menuItem)
		{
			try
			{
				if (m_AsynchCommandHandler != null)
					m_AsynchCommandHandler.Stop();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Pause command.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Pause(MenuItem menuItem)
		{
			try
			{
				if (m_AsynchCommandHandler != null)
					m_AsynchCommandHandler.Pause();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Trigger event.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Trigger(MenuItem menuItem)
		{
			try
			{
				CtrlGroup group = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll;
				if (group != null)
					group.ManualTrigger();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Voice mark start/stop recording
		/// </summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_VoiceMark(MenuItem menuItem)
		{
			try
			{
				if (VoiceMarkRecorder.Instance.Recording)
					VoiceMarkRecorder.Instance.StopVoiceMark();
				else
					VoiceMarkRecorder.Instance.RecordVoiceMark();

				m_DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_Dynamic);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Menu_Control_Balance_Balance_Verify_Bridge.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Balance_Balance_Verify_Bridge(MenuItem menuItem)
		{
			// Not implemented yet
		}

		/// <summary>
		/// Balances all channels using a balance TriggerMark
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Balance_Balance(MenuItem menuItem)
		{
			ZeroBalance.DoZeroBalance(this);
		}

		/// <summary>
		/// Undoes the balancing of all channels.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Balance_Balance_Undo(MenuItem menuItem)
		{
			ZeroBalance.UndoZeroBalance(this);
		}


		/// <summary>
		/// Conditional start/stop dialog starter.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Css(MenuItem menuItem)
		{
			try
			{
				ConditionalStartStopForm ConditionalStartStopForm = new ConditionalStartStopForm(GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll);
				ConditionalStartStopForm.ShowDialog( this );
				ConditionalStartStopForm.Dispose();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Opens reboot system dialog.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Control_Reboot(MenuItem menuItem)
		{
			try
			{
				RebootSystemsForm rebForm = new RebootSystemsForm();
				rebForm.ShowDialog(this);
				rebForm.Dispose();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		#endregion

		#region Logfile Events
		/// <summary>
		/// Enable manual logging.
		///</summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Logfile_Enable(MenuItem menuItem)
		{
			bool val;
			try
			{
				val = ValueLogger.Instance.AllowManualEntries;
				ValueLogger.Instance.AllowManualEntries = !val;
			}
			catch (Exception e)
			{
			   percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			   return;
			}

			DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_LogFile);
		}
		
		/// <summary>
		/// Shows the configurations dialog for the value logger.
		/// </summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Logfile_Configuration(MenuItem menuItem)
		{
			try
			{
				ValueLoggerDialog dialog = new ValueLoggerDialog();
				dialog.ShowDialog(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}			
		}
		
		/// <summary>
		/// Appends a string to the log file.
		/// </summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Logfile_Append_to_log(MenuItem menuItem)
		{
			PerformManualLogEntry(this);
		}

		internal static void PerformManualLogEntry(IWin32Window owner)
		{
			PerceptionProgressForm ppf = null;
			try
			{
				Perception.Common.StartManager.Instance.Block(owner, Resources.IDS_LOGGING_ACTIVE);
				// The progress form is closed from the worker's finally block, which ends
				// ShowDialog. The outer finally then releases the block and disposes the form.
				ppf = new PerceptionProgressForm((IPerceptionProgress)ValueLogger.Instance);
				PerceptionThread worker = PerceptionThread.CreateUIThread(() =>
				{
					try
					{
						ValueLogger.Instance.Log(LogEntryType.MANUAL, ValueLogger.Instance.OverWriteEntry, owner);
					}
					catch (Exception e)
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
					}
					finally
					{
						if (ppf != null)
							ppf.SafeClose();
					}
				}, "Workbook_PerformManualLogEntry");
				worker.Start();
				ppf.ShowDialog(owner);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				Perception.Common.StartManager.Instance.Unblock(owner);
				if (ppf != null)
					ppf.Dispose();
				ppf = null;
			}
		}
		
		/// <summary>
		/// Clears the contents of value logger log file.
		/// </summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Logfile_Clear_Log(MenuItem menuItem)
		{
			try
			{
				ValueLogger.Instance.ClearLog();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		
		/// <summary>
		/// Opens value logger file in Microsoft Excel.
		/// </summary>
		/// <seealso cref="T:DevExpress.XtraBars.ItemClickEventHandler"></seealso>
		internal virtual void Menu_Logfile_Open_In_Excel(MenuItem menuItem)
		{
			try
			{
				ValueLogger.Instance.ShowInExcel();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}	
		
		#endregion

		#region Automation Events

		/// <summary>
		/// This function starts the display post processing setup dialog.
		/// </summary>
		/// <param name="menuItem">Currently not used.</param>
		internal virtual void Menu_Automation_Process_Display(MenuItem menuItem)
		{
			try
			{
				IUserSheet activeSheet = SheetManager.Instance.GetActiveSheet() as IUserSheet;
				if (activeSheet == null)
					return;

				Components.IComComponent comDisplayComp = activeSheet.ActiveDisplay as Components.IComComponent;
				if (comDisplayComp == null)
					return;

				AutomationProcess.HandleProcessDisplay(comDisplayComp.ComInterface as TimeDisplayLib.ITimeDisplay, this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// This function starts the display export/print setup dialog.
		/// </summary>
		/// <param name="menuItem">Currently not used.</param>
		internal virtual void Menu_Automation_Display(MenuItem menuItem)
		{
			try
			{
				IUserSheet activeSheet = SheetManager.Instance.GetActiveSheet() as IUserSheet;
				if (activeSheet == null)
					return;

				Components.IComComponent comDisplayComp = activeSheet.ActiveDisplay as Components.IComComponent;
				if (comDisplayComp == null)
					return;

				AutomationProcess.HandleDisplayPostProcessingSetup(comDisplayComp.ComInterface as TimeDisplayLib.ITimeDisplay, this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// This function starts the file post processing setup dialog.
		/// </summary>
		/// <param name="menuItem">Currently not used.</param>
		internal virtual void Menu_Automation_Files(MenuItem menuItem)
		{
			try
			{
				AutomationProcess.HandleFilePostProcessingSetup(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// This function starts the acquisition related post processing setup dialog.
		/// </summary>
		/// <param name="menuItem">Currently not used.</param>
		internal virtual void Menu_Automation_Acq(MenuItem menuItem)
		{
			try
			{
				AutomationProcess.HandleRecordingAutomatedProcessingSetup(Perception.Properties.Settings.Default.DataAutomation_Settings, this);
				// The stored automation settings are cleared after use, so they are only used
				// once.
				Perception.Properties.Settings.Default.DataAutomation_Settings = string.Empty;
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		#endregion

		#region Merge Events
		/// <summary>
		/// This function starts the merger dialog.
		/// </summary>
		/// <param name="menuItem">Currently not used.</param>
		internal virtual void Menu_Merge_Files(MenuItem menuItem)
		{
			try
			{
				using (Merger merger = new Merger())
				{
					merger.SingleFile = GlobalManager.Instance.GetSingleFileRecording();
					merger.ShowDialog(this);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}		
		#endregion

		#region Word Reporting

		/// <summary>
		/// This method starts the dialog for saving a word document.
		/// </summary>
		/// <param name="menuItem"></param>
		internal virtual void Menu_Word_Reporting(MenuItem menuItem)
		{
			try
			{
				GUIReportToWordAction.Instance.ExecuteDialog(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// This method starts the dialog for saving a quick report word document.
		/// </summary>
		/// <param name="menuItem"></param>
		internal virtual void Menu_Word_Quick_Report(MenuItem menuItem)
		{
			try
			{
				GUIQuickReportToWordAction.Instance.ExecuteDialog(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		#endregion
		
		#region Scriptmanager
	
		internal virtual void Menu_Script_Manager(MenuItem menuItem)
		{
			try
			{
				UserKeyManager.Instance.ScriptManager.ExecuteDialog(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		#endregion 

		#region WINDOW MENU

		internal virtual void Menu_Window_AutomationProgress(MenuItem menuItem)
		{
			BarCheckItem barCheckItem = menuItem as BarCheckItem;
			if (barCheckItem == null)
				return;

			try
			{
				AutomationProcess.Instance.ShowProgress(!barCheckItem.Checked, this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Shows the details dialog for the continuous storage information provider.
		/// </summary>
		internal virtual void Menu_Window_ContinuousWritingRateDetails(MenuItem menuItem)
		{
			try
			{
				ContinuousStorageInformationProvider.Instance.ShowOrActivateDetails(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal virtual void Menu_Window_NavigationKeysProperties(MenuItem menuItem)
		{
			try
			{
				UserKeyManager.Instance.EditCursorNavigationProperties(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		
		internal virtual void Menu_Window_UserKeys_AddNew(MenuItem menuItem)
		{
			try
			{
				//GetiD
				int uniqueId = menuItem.Id + 1;
				
				//Check existing user key groups for new Id
				List<DockPanelPlus> panels;
				if (m_DXperience.DockingPanes.FindPanelsByType(PaneType.UserKeyGroup, out panels))
				{
					bool foundPanel;
					do
					{
						foundPanel = false;
						foreach (DockPanelPlus dockPanel in panels)
						{
							if (dockPanel.Id == uniqueId)
							{
								uniqueId++;
								foundPanel = true;
								break;
							}
						}
					} while (foundPanel);
				}

			    // The group is registered with the panes before it is added to the manager, and it
			    // is keyed by the string form of the Id that is saved with the pane.
			    string baseTitle = String.Format("{0} {1}", Resources.IDS_USERKEYS, (uniqueId - menuItem.Id));
				IUserKeyGroup userKeyGroup = UserKeyManager.Instance.CreateNewUserKeyGroup(baseTitle, uniqueId.ToString(),UserKeyManager.Instance.ScriptManager);
				m_DXperience.DockingPanes.AddUserKeyGroupControl(userKeyGroup);
				UserKeyManager.Instance.AddUserKeyGroup(userKeyGroup);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
		#endregion

		#region Sheets Menu

		internal void Menu_Sheets_ManageSheets(MenuItem menuItem)
		{
			if (menuItem == null)
				return;
			try
			{
				ManageSheetsDialog manageSheetsDialog = new ManageSheetsDialog();
				manageSheetsDialog.ShowDialog();
				manageSheetsDialog.Dispose();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		#endregion
		
		#region HELP MENU

		/// <summary>
		/// Shows the about dialog box.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_Help_About(MenuItem menuItem)
		{
			string AboutGuid = "{77D72379-3232-005A-BBAA-2B6F0E8172EA}";

			// Check if this is running on 64 bit (32-bit on 64-bit OS also recognized!)
			if( System.IntPtr.Size == 8 )
				AboutGuid = "{77D72379-6464-005A-BBAA-2B6F0E8172EA}";

			TorterioUI.torterioAboutDlg(Handle, AboutGuid);
		}

		/// <summary>
		/// Opens the release notes.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_Help_ReleaseNotes(MenuItem menuItem)
		{
			string releaseNotesFileLocation = ReleaseNotesHelper.GetReleaseNotesFileLocation();
			if (!Directory.Exists(releaseNotesFileLocation))
			{
				string description = string.Format(Resources.IDS_RELEASE_NOTES_NOTFOUND, releaseNotesFileLocation);
				PerceptionMessageBox.Show(this, description,
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			Process.Start(releaseNotesFileLocation);
		}

		/// <summary>
		/// Perform update
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_Help_UpdateSoftware(MenuItem menuItem)
		{
			UpdateHelper.Update(RunType.Manual, this);
		}

		/// <summary>
		/// Perform key update
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_Help_UpdateKey(MenuItem menuItem)
		{
			try
			{
				if(SecurityKeyHelperWinforms.Instance == null)
					return;

				string errMessage = null;
				if(!SecurityKeyHelperWinforms.Instance.UpdateKey(this, out errMessage))
				{
					if(errMessage != null)
					{
						PerceptionMessageBox.Show(this, errMessage, Application.ProductName,
							MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
				else
				{
					//Check new options for changes
					KeyError ratingKeyFailure;
					int securityKeyOptions;
					int timeLeft;
					SecurityKeyHelperWinforms.Instance.CheckValidity(true,out ratingKeyFailure, out securityKeyOptions, out timeLeft);
					DemoHelper.Instance.CheckDemo();
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Calls the CloudTool.
		///</summary>
		///<param name="menuItem">Not used</param>
		internal virtual void Menu_Help_OpenCloudTool(MenuItem menuItem)
		{
			try
			{
				CloudHelper.StartCloudUploadTool();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Opens the Diagnostics folder in the Explorer.
		///</summary>
		///<param name="menuItem">Not used</param>
		internal virtual void Menu_Help_OpenDiagnosticsFolder(MenuItem menuItem)
		{
			try
			{
				System.Diagnostics.Process.Start(Perception.Common.Folders.Diagnostics);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Event handler for performance test
		///</summary>
		///<param name="menuItem">Not used</param>
		internal virtual void Menu_Help_PerformanceTests(MenuItem menuItem)
		{
			try
			{
				SystemPerformanceTestHelper helper = new SystemPerformanceTestHelper();
				helper.PerformTests(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal virtual void Menu_Help_Network_Connections(MenuItem menuItem)
		{
			try
			{
				NetworkInformationProvider.Instance.ShowOrActivateDetails(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// Shows the online help.
		///</summary>
		/// <param name="menuItem">The clicked menu item.</param>
		internal virtual void Menu_Help_ViewHelp(MenuItem menuItem)
		{
			try
			{
				OpenHelpOnActiveControl(this);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_HELP = 0x0053;

			if (m.Msg == WM_HELP)
			{
				Form activeForm = GetActiveForm();
				// When the workbook itself has focus and help is allowed, the message is not
				// passed to the base WndProc, which leaves it to the menu handling.
				if (activeForm == this && PerceptionObjectManager.Instance.Allowed(MenuItemType.MIT_Help_ViewHelp))
				{
					return;
				}
				OpenHelpOnActiveControl(activeForm);
			}

			base.WndProc(ref m);
		}

		private void OpenHelpOnActiveControl(Form form)
		{
			if (form == null)
				return;
			if (!PerceptionHelp.IsHelpAvailable)
				return;
		
			PerceptionHelp.OpenPerceptionManual(GetHelpForActiveControlOnForm(form));
		}

		private IPerceptionHelp GetHelpForActiveControlOnForm(Form form)
		{
			if (form == null)
				return null;
			Control activeControl = GetActiveControl(form);
			return GetHelpTopicFromControl(activeControl);
		}

		private Form GetActiveForm()
		{
			try
			{
				foreach (Form form in Application.OpenForms)
				{
					// Forms owned by another thread are skipped, because reading ContainsFocus
					// across threads is not allowed in Windows Forms.
					if (form.InvokeRequired) // this should not happen at all, so we skip this form.
						continue;

					if (form.ContainsFocus)
						return form;
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			return null;
		}

		private IPerceptionHelp GetHelpTopicFromControl(Control ctrl)
		{
			if (ctrl == null)
				return null;
			IPerceptionHelp help = ctrl as IPerceptionHelp;
			if (help != null)
				return help;
			
			//checks the parent
			return GetHelpTopicFromControl(ctrl.Parent);
		}

		private Control GetActiveControl(ContainerControl containerControl)
		{
			if (containerControl == null)
				return null;

			Control ctrl = containerControl.ActiveControl;

			//No active control, may be the form itself?
			if (ctrl == null)
				return null;

			//Find the active control within subcontainer
			if (ctrl is ContainerControl)
			{
				Control subCtrl = GetActiveControl((ContainerControl)ctrl);
				if (subCtrl != null)
					return subCtrl;
			}

			return ctrl;
		}

		#endregion

		#region VIEW MENU

		internal virtual void Menu_Definer_SetUpMenuRestrictions(MenuItem menuItem)
		{
			try
			{
				if (m_MenuRestrictionsSetupForm == null)
				{
					m_MenuRestrictionsSetupForm = new MenuRestrictionsSetupForm(m_DXperience);
				}

				if (m_MenuRestrictionsSetupForm != null)
				{
					m_MenuRestrictionsSetupForm.ShowDialog(this);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal virtual void Menu_Definer_SetUpControlRestrictions(MenuItem menuItem)
		{
			try
			{
				if (m_ControlRestrictionsSetupForm == null)
				{
					m_ControlRestrictionsSetupForm = new ControlRestrictionsSetupForm();
				}

				if (m_ControlRestrictionsSetupForm != null)
				{
					m_ControlRestrictionsSetupForm.ShowDialog(this);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal virtual void Menu_Definer_SetPassword(MenuItem menuItem)
		{
			try
			{
				using (SetRestrictionsPasswordForm setPasswordForm = new SetRestrictionsPasswordForm())
				{
					setPasswordForm.ShowDialog(this);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal virtual void Menu_Definer_ChangePassword(MenuItem menuItem)
		{
			try
			{
				using (ChangeRestrictionsPasswordForm changePasswordForm = new ChangeRestrictionsPasswordForm())
				{
					changePasswordForm.ShowDialog(this);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal virtual void Menu_Definer_ClearPassword(MenuItem menuItem)
		{
			try
			{
				using (ClearRestrictionsPasswordForm clearPasswordForm = new ClearRestrictionsPasswordForm())
				{
					clearPasswordForm.ShowDialog(this);
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		#endregion

		#endregion

		#region Opened workbooks event handler
		/// <summary>
		/// Closes the recording.
		///</summary>
		private void m_OpenRecordings_RecordingClosed(object sender, string name, string referenceName)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new RmOpenRecordings.RecordingClosedDelegate(m_OpenRecordings_RecordingClosed),
					new object[] { sender, name, referenceName });
				return;
			}
			SetActiveRecordingName();
		}

		/// <summary>
		/// Opens the recording.
		///</summary>
		///
		/// <param name="sender"></param>
		/// <param name="name"></param>
		/// <param name="referenceName"></param>
		private void m_OpenRecordings_RecordingOpened(object sender, string name, string referenceName)
		{
			this.InvokeOnUI(SetActiveRecordingName);
		}

		private void SetActiveRecordingName()
		{
			RmOpenRecording activeRecording = null;
			if (m_OpenRecordings != null)
			{
				activeRecording = m_OpenRecordings.ActiveRecording;
			}

			string name = null;
			string path = null;
			if (activeRecording != null)
			{
				path = activeRecording.FullPath;
				name = Path.GetFileName(path);
			}

			if (String.IsNullOrEmpty(name))
			{
				name = DXperienceResources.IDS_NONE;
			}

			this.DXperience.StatusBar.SetPaneText(SBPane.ACTIVE_RECORDING, name, true);

			StoreLUExperiment(path);
		}

		/// <summary>
		/// Stores an experiment to the last used experiments list.
		///</summary>
		///
		/// <param name="path">The complete path of the experiment.</param>
        private static void StoreLUExperiment(string path)
		{
			if (String.IsNullOrEmpty(path))
				return;
			
			const int LU_SIZE = 10;

			StringCollection lu = Perception.Properties.Settings.Default.LUExperiments;
			if (lu == null)
				lu = new StringCollection();

			if (lu.Contains(path))
				lu.Remove(path);

			lu.Insert(0, path);

			// The most recently used list is capped at 10 entries. A path that is already in the
			// list is moved to the front, so the list never holds duplicates.
			while (lu.Count > LU_SIZE)
				lu.RemoveAt(LU_SIZE);

			Perception.Properties.Settings.Default.LUExperiments = lu;
			Perception.Properties.Settings.Default.Save();

			TaskBar.AddRecentFile(path);
		}
		#endregion

		
		#region Started / stopped events
		/// <summary>
		/// Updates the control bar button images.
		///</summary>
		///<param name="newVal">New storage active state</param>
		void m_GroupAll_StorageActiveChangedEx(object sender, bool newVal)
		{
			if (base.InvokeRequired)
			{
				base.BeginInvoke(new Action<object, bool>(m_GroupAll_StorageActiveChangedEx), sender, newVal);
				return;
			}

			// Repaint the acquisition menu button (and others for this group status)
			m_DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_AcqControl);
			m_DXperience.MenuBars.UpdateMenu(MenuType.MT_Control);

			// Also reflect the group status in the VoiceMarkers icon
			m_DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_Dynamic);

            // And TareOffset button
            m_DXperience.MenuBars.UpdateToolBar(ToolBarType.CUSTOM);
		}

		void m_GroupAll_AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
		{
			this.InvokeOnUI(() =>
			{
				// Repaint the acquisition menu button (and others for this group status)
				m_DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_AcqControl);
				m_DXperience.MenuBars.UpdateMenu(MenuType.MT_Control);
				// Also reflect the group status in the VoiceMarkers icon
				m_DXperience.MenuBars.UpdateToolBar(ToolBarType.TBT_Dynamic);
				// And TareOffset button
				m_DXperience.MenuBars.UpdateToolBar(ToolBarType.CUSTOM);

				// The voice mark is stopped once no group is running or in one-shot mode, that is,
				// when the sum of both counts is 0.
				if (Running + OneShot == 0)
				{
					VoiceMarkRecorder.Instance.StopVoiceMark();
				}
			});
		}
		#endregion
		
		#region SheetManager events
		/// <summary>
		/// Closes all sheets.
		///</summary>
		private void SheetManager_Cleared(object Sender, System.EventArgs E)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(SheetManager_Cleared), new object[] { Sender, E });
			}
			else
			{
				// Closing a child removes it from MdiChildren, so the loop always closes index 0
				// until the collection is empty.
				while (MdiChildren.Length > 0)
					MdiChildren[0].Close();

				if (DXperience != null)
					DXperience.MenuBars.CopyMenus(null);
			}
		}

		/// <summary>
		/// Closes the form.
		///</summary>
		void SheetManager_ItemRemoved(object Sender, GenericEventArgs<ISheet> Item)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler<GenericEventArgs<ISheet>>(SheetManager_ItemRemoved), new object[] { Sender, Item });
				return;
			}

			if (!(Item.Data is UserControl))
				return;

			UserControl Sheet = (UserControl)Item.Data;

			if (Sheet.ParentForm == null)
				return;

			Form SheetForm = Sheet.ParentForm;

			// Check if the sheet is really my child, ie. from this workbook
			if (SheetForm.MdiParent != this)
				return;

			try
			{
				if (!Sheet.IsDisposed)
					Sheet.Dispose();
			}
			catch (System.Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}

			UnhookSheet(Item.Data);

			// Form is a MdiForm ?
			if (SheetForm is MdiForm)
				((MdiForm)SheetForm).Close(false);
			else
				SheetForm.Close();

			// Copy the menies, since the active sheet could have changed
			if (DXperience != null)
				DXperience.MenuBars.CopyMenus(null);
		}
		#endregion

		#region InternalWorkbench events
	
		/// <summary>
		/// Closes all workbenches.
		///</summary>
		protected virtual void InternalWorkbench_Cleared(object Sender, System.EventArgs E)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(InternalWorkbench_Cleared), new object[] { Sender, E });
			}
			else
			{
				Close(false);
			}
		}

		#endregion

		#region Sheet Events

		/// <summary>
		/// Notifies the menu manager that the user sheet has defined some tool items which must be updated within the DXperience.
		///</summary>
		private void ActiveSheet_ToolItemsUpdated(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(ActiveSheet_ToolItemsUpdated), new object[] { sender, e });
			}
			else
			{
				if (DXperience != null)
					DXperience.MenuBars.UpdateDynamicToolBar();
			}
		}

		/// <summary>
		/// Notifies the menu manager that the user sheet requests that the dynamic menu items must be rebuilt.
		/// ( In fact the menu items are only getting updated, not really rebuilt. Hence the name of this method/event was changed from "Rebuild" to "Update")
		///</summary>
		private void activeSheet_RebuildDynamicMenuRequested(object sender, EventArgs e)
		{
			if (IsDisposed)
				return;

			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(activeSheet_RebuildDynamicMenuRequested), new object[] { sender, e });
			}
			else
			{
				if (DXperience != null)
					DXperience.MenuBars.CopyMenus(ActiveSheet);
			}
		}
		#endregion

		#region ActiveMdiChild events

		/// <summary>
		/// Sets an sheet to inactive, when its form is deactivated.
		///</summary>
		// This handler is actually a one off. We must null it after using it to avoid recursion when we end the
		// method.
		void ActiveMdiChild_Deactivate(object sender, EventArgs e)
		{
			// Remove handler
			Form ActiveForm = sender as Form;
			if (ActiveForm == null)
				return;

			ActiveForm.Deactivate -= ActiveMdiChild_Deactivate;

			ISheet ActiveSheet = Misc.GetContainedSheet(ActiveForm);
			UnhookSheet(ActiveSheet);
		}
		#endregion

		#region IWorkbench
		public virtual void Initialize(IProgram iProgram)
		{
			m_IProgram = iProgram;
			SetUserName(WorkbookType.Workbook.ToString());
		}

		/// <summary>
		/// Gets all docking panes of the workbook.
		///</summary>
		///
		/// <returns>A collection of all docking panes.<see cref="T:System.Collections.ObjectModel.ReadOnlyCollection`1"></see></returns>
		/// <seealso cref="T:Perception.IDockingPane"></seealso>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<IDockingPane> GetAllDockingPanes()
		{			
			return new System.Collections.ObjectModel.ReadOnlyCollection<IDockingPane>(
				DXperience.DockingPanes.Panels.ConvertAll<IDockingPane>(tmpPane => tmpPane));
		}

		/// <summary>
		/// Gets all docking panes of the workbook of the given type.
		///</summary>
		///
		/// <param name="PaneType">The search type.</param>
		///
		/// <returns>A collection of docking panes of the given type. <see cref="T:System.Collections.ObjectModel.ReadOnlyCollection`1"></see></returns>
		/// <seealso cref="T:Perception.IDockingPane"></seealso>
		/// <seealso cref="T:Perception.PaneType"></seealso>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<IDockingPane> GetAllDockingPanes(PaneType PaneType)
		{
			List<DockPanelPlus> lstPanes;

			// Search for the pane
			if (DXperience.DockingPanes.FindPanelsByType(PaneType, out lstPanes))
			{	
				return new System.Collections.ObjectModel.ReadOnlyCollection<IDockingPane>(
					lstPanes.ConvertAll<IDockingPane>(tmpPane => tmpPane));
			}
			
			return new System.Collections.ObjectModel.ReadOnlyCollection<IDockingPane>(new List<IDockingPane>(0));
		}

		protected void CheckScreenLocation()
		{
			// Check if the workbench is not on any visible screens
			System.Windows.Forms.Screen activeScreen;
			var screensbounds = Bounds;
			activeScreen = System.Windows.Forms.Screen.FromRectangle(screensbounds);

			// If lost off-screen, but visible, set Workbench back to the PrimaryScreen			
			if (!activeScreen.Bounds.IntersectsWith(screensbounds))
			{
				System.Windows.Forms.Screen primaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
				Location = primaryScreen.WorkingArea.Location;
			}
		}
		#endregion
		
		#region ISerializable interface

		/// <summary>
		/// Deserialization constructor.
		///</summary>
		///
		/// <param name="info">The instance containing all serialized data.</param>
		/// <param name="context">The streaming context.</param>
		// Because of the requirement of passing workbook instances between primary and secondary Perception
		// instances, the serialization constructor should be kept protected - do NOT change that!
		protected Workbook(SerializationInfo info, StreamingContext context)
		{
			if (Thread.CurrentThread.Name == null)
				Thread.CurrentThread.Name = "GUI (Workbook)";

			// This flag is set before InitWorkbook, so code that runs during initialization can
			// tell that this is a deserialization load.
			m_bDeserializing = true;
			
			InitWorkbook();

			// This may seem strange, but I don't want the form to get a snapshot of the screen, 
			// which would be used for the minimized/maximized buttons.
			StartPosition = FormStartPosition.Manual;
			// The form is clipped to a 1x1 region while it is being deserialized, so no visible
			// snapshot of the half-built window is taken for the minimize and maximize animations.
			Region = new Region(new Rectangle(0, 0, 1, 1));

			m_strUserName = Tools.GetValue<string>(info, "UserName", m_strUserName);

			// The loading of this PerceptionWorkbook begins to proceed.
			ProgressNotifier.Notify("LoadVwb", new Perception.Common.EventArgs.ProgressNotifierEventArgs(0, 
				string.Format(Tools.GetInvariantResourceString(VwbProgress.Resources.ResourceManager, "IDS_LOAD_WORKBOOK"), m_strUserName), 
				string.Format(VwbProgress.Resources.IDS_LOAD_WORKBOOK, m_strUserName), "Workbook", EntryType.Information));

			// If WindowState is maximized, use the RestoreBounds as Location & Size when minimized or normal, and fix to set the
			// restored bounds correctly after the form is loaded.
			FormWindowState WindowState = Tools.GetValue(info, "WindowState", FormWindowState.Maximized);
			// A maximized window is restored from RestoreBounds and then maximized again on the
			// first Shown event. This keeps the normal-state bounds correct after loading.
			Rectangle RestoreBounds = Tools.GetValue(info, "RestoreBounds", this.RestoreBounds);

			// Forces RestoreBounds correct
			Location = RestoreBounds.Location;
			Size = RestoreBounds.Size;

			// Force a proper layout
			if (WindowState == FormWindowState.Maximized)
				Shown += Workbook_ShownMaximize;

            //Check valid screen-location
            CheckScreenLocation();

			// Read the container types - MdiContainerType is no longer valid, since it fits quite bad for other container types than screens. It is now
			// replaced by a more generic GUID of the container, which must be located on the system, ie. be an screen of the Windows desktop or a windows control.
			m_lstSerializedPanes = Tools.GetValue(info, "PaneTypes", (List<PaneSerializeData>)null);

			// Read the strings from serialization
			string strDockManager = Tools.GetValue(info, "DockManager", (string)null);
			string strBarManager = Tools.GetValue(info, "BarManager", (string)null);

			// Set the DeserializingDXperience flag
            m_bDeserializingDXperience = !string.IsNullOrEmpty(strDockManager) || !string.IsNullOrEmpty(strBarManager);

			// Create DXperience
			InitDXperience(m_bDeserializingDXperience);
					
			// Load layout for DockManager
			if (!string.IsNullOrEmpty(strDockManager))
			{
				using (MemoryStream stream = GetStreamFromUTF8String(strDockManager))
				{
					dockManager.RestoreLayoutFromStream(stream);
					stream.Close();
				}
			}

			// Load layout for BarManager
			if (!string.IsNullOrEmpty(strBarManager))
			{
				using (MemoryStream stream = GetStreamFromUTF8String(strBarManager))
				{
					barManager.RestoreLayoutFromStream(stream);
					stream.Close();
				}
			}
			
			// Read serialized sheetes and ui states from serialization info
			m_tdmLstSheets = Tools.GetValue(info, "Sheets", new List<ISheet>());
			m_tdmLstUIStates = Tools.GetValue(info, "UIStates", new List<UIState>());
			m_tdmiActiveIndex = Tools.GetValue(info, "SheetIndex", m_tdmiActiveIndex);

			// Remove CSI sheets if not allowed
			if (!CSI_Allowed())
			{
				// Remove all CSI sheets from list
				for (int luSheet = m_tdmLstSheets.Count - 1; luSheet >= 0; luSheet--)
				{
					ISheet currentSheet = m_tdmLstSheets[luSheet];
					if (currentSheet != null && SheetManager.Instance.IsCSISheet(currentSheet))
					{
						m_tdmLstSheets.RemoveAt(luSheet);
						m_tdmLstUIStates.RemoveAt(luSheet);
						SheetManager.Instance.Destroy(currentSheet);
					}
				}
			}

			// Remove application sheets in non application mode
			if (GlobalManager.ApplicationMode == ApplicationMode.NonApplicationMode)
			{
				// Remove all application sheets from list
				for (int luSheet = m_tdmLstSheets.Count - 1; luSheet >= 0; luSheet--)
				{
					IApplicationSheet currentSheet = m_tdmLstSheets[luSheet] as IApplicationSheet;
					// Any sheet that implements IApplicationSheet is removed here, because the
					// condition tests the same null check twice.
					if (currentSheet != null && currentSheet != null)
					{
						m_tdmLstSheets.RemoveAt(luSheet);
						m_tdmLstUIStates.RemoveAt(luSheet);
						SheetManager.Instance.Destroy(currentSheet);
					}
				}
			}

			// This workbook is done with loading.
			ProgressNotifier.Notify("LoadVwb", new Perception.Common.EventArgs.ProgressNotifierEventArgs(0, 
				string.Format(Tools.GetInvariantResourceString(VwbProgress.Resources.ResourceManager, "IDS_LOAD_WORKBOOK_END"), m_strUserName), 
				string.Format(VwbProgress.Resources.IDS_LOAD_WORKBOOK_END, m_strUserName), "Workbook", EntryType.Information));
		}

		private bool CSI_Allowed()
		{
			// The CSI option is tested by the security key option value 256.
			return SecurityKeyHelper.Instance.OptionAllowed(256);
		}

		private void Workbook_ShownMaximize(object sender, EventArgs e)
		{
			Shown -= Workbook_ShownMaximize;
			WindowState = FormWindowState.Maximized;
		}

		/// <summary>
		/// Fills the serialization info with data to serialize.
		///</summary>
		///
		/// <param name="info">A serialization action, used to serialize workbook data.</param>
		/// <param name="context">Describes the source and destination of a given serialized stream and provides an additional caller-defined context.</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("UserName", m_strUserName);

			Rectangle rect = RestoreBounds;
			if (WindowState == FormWindowState.Normal)
				rect = new Rectangle(Location, Size);

			info.AddValue("RestoreBounds", rect);
			info.AddValue("WindowState", WindowState);
			// The pane list is rebuilt on each save. Only user key panes store their numeric Id as
			// extra data, because that Id is needed to recreate the matching user key group on
			// load.
			m_lstSerializedPanes = new List<PaneSerializeData>(dockManager.Panels.Count);
			foreach (object pan in dockManager.Panels)
			{
				DockPanelPlus dockPanePlus = pan as DockPanelPlus;
				if (dockPanePlus != null)
				{
					if (dockPanePlus.PaneType == PaneType.UserKeyGroup)
					{
						m_lstSerializedPanes.Add(new PaneSerializeData(dockPanePlus.ID, dockPanePlus.PaneType, dockPanePlus.Id.ToString()));
					}
					else
					{
						m_lstSerializedPanes.Add(new PaneSerializeData(dockPanePlus.ID, dockPanePlus.PaneType, string.Empty));
					}
				}
			}
			info.AddValue("PaneTypes", m_lstSerializedPanes);

			string strDockManager;
			using (MemoryStream stream = new MemoryStream())
			{
				dockManager.SaveLayoutToStream(stream);
				strDockManager = GetUTF8StringFromStream(stream);
				stream.Close();
			}
			info.AddValue("DockManager", strDockManager);		

			string strBarManager;
			using (MemoryStream stream = new MemoryStream())
			{
				barManager.SaveLayoutToStream(stream);
				strBarManager = GetUTF8StringFromStream(stream);
				stream.Close();
				
				// Remove items directly after restoring. Items will be restored by UIController during recording id update to ensure all items are available.
				// 1. Fetch the body of the layout-string
				// Note: The first char must be removed, otherwise reading problem with special chars will occur!
				StringReader strReader = new StringReader(strBarManager.Substring(1));

				// 2. Create new xml document and load the received string.
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(strReader);

				// 3. Remove all xml nodes with attribute name = "Items"
                // (avoids the <Links> of specific subelements like Tools.Export)
				XmlNode xnRemove = xmlDoc.SelectSingleNode("descendant::*[attribute::name=\"Items\"]");
				if (xnRemove != null)
					xnRemove.ParentNode.RemoveChild(xnRemove);

				// 4. Remove all xml nodes with attribute name = "ItemLinks"
				foreach (XmlNode xnNode in xmlDoc.SelectNodes("descendant::*[attribute::name=\"ItemLinks\"]"))
					xnNode.ParentNode.RemoveChild(xnNode);

				// 5. Now save the changed xml document to a memory stream (string is built internally)
				using (MemoryStream memStream = new MemoryStream())
				{
					xmlDoc.Save(memStream);
					strBarManager = GetUTF8StringFromStream(memStream);
					memStream.Close();
				}
			}
			info.AddValue("BarManager", strBarManager);

			List<ISheet> lstSheets = new List<ISheet>(MdiChildren.Length);
			// The list is pre-filled with one null per MDI child so that sheets with a tab can be
			// written straight to their tab index. Sheets without a tab are appended after those
			// slots, and the unused null slots are removed further down. For example, with 3
			// children where one has no tab, the list has 4 entries before the removal and 3 after
			// it.
			lstSheets.AddRange(new ISheet[lstSheets.Capacity]);

			foreach (Form Form in this.MdiChildren)
			{
				ISheet Sheet = Misc.GetContainedSheet( Form );
				
				XtraMdiTabPage Tab = DXperience.TabbedMdi.FindTab(Sheet);

				if (Tab == null)
				{
					lstSheets.Add(Sheet);
				}
				else
				{
					int index = DXperience.TabbedMdi.TabManager.Pages.IndexOf(Tab);
					lstSheets[index] = Sheet;
				}
			}

			// Remove any empty entries
			lstSheets.RemoveAll(delegate(ISheet Sheet) {return Sheet == null; } );

			// Create list
			List<UIState> lstUiStates = lstSheets.ConvertAll<UIState>(tmpSheet => tmpSheet.UIState);

			// Get index of the active sheet
			int iActiveIndex = lstSheets.FindIndex(Item => Item == ActiveSheet);

			info.AddValue("Sheets", lstSheets);
			info.AddValue("UIStates", lstUiStates);
			info.AddValue("SheetIndex", iActiveIndex);
		}

		/// <summary>
		/// Gets the string based on a stream of the given stream.
		///</summary>
		///
		/// <param name="stream">The stream to retreive the string.</param>
		///
		/// <returns>The retreived string from the stream.</returns>
		private string GetUTF8StringFromStream(Stream stream)
		{			
			// The stream length is cast to int, so this only works for layouts below 2 GB. The
			// stream is rewound first, because it is positioned at its end after being written.
			byte[] byteBuffer = new byte[stream.Length];
			stream.Seek(0, SeekOrigin.Begin);
			stream.Read(byteBuffer, 0, (int)stream.Length);
			
			return Encoding.UTF8.GetString(byteBuffer);
		}

		/// <summary>
		/// Gets the stream of a given string.
		///</summary>
		///
		/// <param name="text">The string to convert to a stream.</param>
		///
		/// <returns>The memory stream of the string parameter.</returns>
		private MemoryStream GetStreamFromUTF8String(string text)
		{
			return new MemoryStream(Encoding.UTF8.GetBytes(text));
		}

		#endregion

		#region IDeserializationCallback interface
		
		/// <summary>
		/// Performs additional steps after the object of the class Workbook was deserialized.
		/// In general this method is automatically called by the framework.
		///</summary>
		///
		/// <param name="sender">Unused.</param>
		public virtual void OnDeserialization(object sender)
		{
			AddSheets();
			DXperience.StatusBar.Init(true);
			DXperience.MenuBars.SetupWorkbook();
			Application.DoEvents();
		}

		/// <summary>
		/// Adds sheets from workbook and changes the tab order afterwards, based on the tab order in the
		/// workbooks BarDockControl window.
		///</summary>
		protected void AddSheets()
		{
			// Mark cursor
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			
			try
			{
				if (!Visible)
					Show();

				if (m_tdmLstSheets == null)
					return;

				//If someting goes wrong, we should remember the unadded sheets
				List<ISheet> sheetsToRemove = new List<ISheet>();

				foreach (ISheet Sheet in m_tdmLstSheets)
				{
					if (Sheet != null)
					{
						try
						{
							// Add sheet
							DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Adding sheet: " + Sheet.UserName);
							if (GlobalManager.Instance.InternalWorkbench.AddSheetToParent(this, Sheet))
							{
								// Call postload to allow sheets to reset data when tab becomes visible
								DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Restoring sheet: " + Sheet.UserName);
								Sheet.PostLoad();
							}
							else
								sheetsToRemove.Add(Sheet);
						}
						catch (Exception e)
						{
							percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
						}
					}
				}

				foreach (ISheet Sheet in sheetsToRemove)
				{
					// The index is read before the sheet is removed, so the UI state at the same
					// position is removed with it and both lists stay aligned.
					int Index = m_tdmLstSheets.IndexOf(Sheet);
					if (Index >= 0)
					{
						// Remove sheet and UIState, so the workbench does not need to do this, when
						// verifying tab count vs. visibility of this workbench
						m_tdmLstSheets.Remove(Sheet);
						m_tdmLstUIStates.RemoveAt(Index);
					}
				}

				// To reduce crashes at startup linked with tab visibility, wait (at most 20 seconds) for the
				// TabManager's Pages count to reach the MdiChildren count before setting the remaining attributes.
				DateTime timeLimit = DateTime.Now.AddSeconds(20);
				int targetCount = MdiChildren.Length;
				while (DXperience.TabbedMdi.TabManager.Pages.Count < targetCount)
				{
					Application.DoEvents();
					if (DateTime.Now >= timeLimit)
					{
						break;
					}
				}

				// The loop is bounded by both lists, so if the lists differ in length, the extra
				// entries are skipped instead of throwing an exception.
				for (int iIndex = 0; iIndex < m_tdmLstUIStates.Count && iIndex < m_tdmLstSheets.Count; iIndex++)
				{
					ISheet sheet = m_tdmLstSheets[iIndex];
					try
					{
						// If the sheet has not been activated, UIState will be set alright!
						DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, String.Format("Setting state of sheet {0} to {1}", sheet.UserName, m_tdmLstUIStates[iIndex]));
						sheet.UIState = m_tdmLstUIStates[iIndex];
						GlobalManager.Instance.Workbench.ToggleTabVisibility(sheet, sheet.UIState != UIState.Hidden);
					}
					catch (Exception e)
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
						Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE,
							UIState.Inactive, e.Message);
					}
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				Cursor.Current = oldCursor;
			}
		}

		/// <summary>
		/// This method is called when a workbook has been loaded into the figure. 
		/// In this implementation it activates the correct sheet of this workbook and clears the internal lists of sheets and UIState's. 
		///</summary>
		public virtual void PostLoad()
		{
			// Change order of tabs
			DXperience.TabbedMdi.SetTabOrder(m_tdmLstSheets.ToArray());

			// Call this after we have put the sheets into the correct place
			ActivateCorrectSheet();
			
			m_tdmLstSheets.Clear();
			m_tdmLstUIStates.Clear();
		}

		/// <summary>
		/// Cleans up all empty docking panes.
		///</summary>
		internal virtual void CleanEmptyDockingPanes()
		{
			if (dockManager != null)
				dockManager.Clear();
		}

		/// <summary>
		/// Fixes the tabbled mdi manager to use the correct order of the tab pages of all sheets.
		///</summary>
		internal void SetTabOrder()
		{
			barAndDockingController.BeginUpdate();
			
			// Changes order of tabs
			DXperience.TabbedMdi.SetTabOrder();
			
			// Continue
			barAndDockingController.EndUpdate();
		}
		#endregion

		#region Application events
		/// <summary>
		/// Cleanup resources allocated by this workbook.
		///</summary>
		protected override void Dispose(bool disposing)
		{
			// Unhook and Cleanup also run during finalization. Controls are only hidden and
			// components only disposed when disposing is true.
			Unhook();
			Cleanup();
			if (disposing)
			{
				Hide();
				if (components != null)
					components.Dispose();

				Finish();
			}
			base.Dispose(disposing);
		}
		#endregion

		private void Application_Idle(object sender, EventArgs e)
		{
			// The handle check comes first, because BeginInvoke needs a created handle.
			if (IsDisposed || Disposing)
				return;

			if (!IsHandleCreated)
				return;

			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(Application_Idle), new object[] { sender, e });
				return;
			}

			// Update the help status bar item
			Form activeForm = GetActiveForm();

			// Get the help item of the status bar
			DXperience.DXperience Interface = this.DXperience;
			DXperience.StatusBar statusBar = null;
			BarButtonItem helpItem = null;
			if (Interface != null)
				statusBar = Interface.StatusBar;
			if (statusBar != null)
				helpItem = statusBar.HelpStatusBarItem;

			if (helpItem != null)
			{
				// Check if help is available one this control
				IPerceptionHelp help = GetHelpForActiveControlOnForm(activeForm);

				helpItem.Enabled = (help != null);
				if (helpItem.Enabled)
				{
					helpItem.Tag = activeForm;
				}
			}
		}

		private void HookHelp()
		{
			UnhookHelp();
			DXperience.DXperience Interface = this.DXperience;
			DXperience.StatusBar statusBar = null;
			BarButtonItem helpItem = null;
			if (Interface != null)
				statusBar = Interface.StatusBar;
			if (statusBar != null)
				helpItem = statusBar.HelpStatusBarItem;
			if (helpItem == null)
				return;
			helpItem.ItemClick += HelpStatusBarItem_ItemClick;
			helpItem.Visibility = PerceptionHelp.IsHelpAvailable ? BarItemVisibility.Always : BarItemVisibility.Never;
		}

		private void HelpStatusBarItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			Form form = e?.Item?.Tag as Form;
			OpenHelpOnActiveControl(form);
		}

		private void UnhookHelp()
		{
			DXperience.DXperience Interface = this.DXperience;
			DXperience.StatusBar statusBar = null;
			BarButtonItem helpItem = null;
			if (Interface != null)
				statusBar = Interface.StatusBar;
			if (statusBar != null)
				helpItem = statusBar.HelpStatusBarItem;
			if (helpItem == null)
				return;
			helpItem.ItemClick -= HelpStatusBarItem_ItemClick;
		}

		internal static Control FindNotificationControl(Control parent)
		{
			// This returns the bottom BarDockControl if there is one. Otherwise it returns the
			// last BarDockControl found, or null.
			BarDockControl retControl = null;

			for (int i = 0; i < parent.Controls.Count; i++)
			{
				retControl = parent.Controls[i] as BarDockControl;
				if (retControl != null)
					if (retControl.DockStyle == BarDockStyle.Bottom)
						return retControl;
			}

			return retControl;
		}

		void NotificationAddedEvent(object sender, NotificationEventArgs e)
		{
			DXperience.DXperience Interface = this.DXperience;
			DXperience.StatusBar statusBar = null;
			BarButtonItem barButtonItem = null;
			if (Interface != null)
				statusBar = Interface.StatusBar;
			if (statusBar != null)
				barButtonItem = statusBar.NotificationStatusBarItem;

			if (barButtonItem != null)
			{
				barButtonItem.Enabled = true;
				if (barButtonItem.SuperTip != null)
				{
					barButtonItem.SuperTip.Dispose();
					barButtonItem.SuperTip = null;
				}
				barButtonItem.SuperTip = new SuperToolTip();
				string tip = Resources.IDS_STATUSBAR_RECENTNOTIFICATIONS;
				barButtonItem.SuperTip.Items.Add(string.Format(tip, NotificationManager.Instance.Notifications.Count, Environment.NewLine));
			}
		}

		void Notifications_CountChangedEvent(object sender, EventArgs e)
		{
			DXperience.DXperience Interface = this.DXperience;
			DXperience.StatusBar statusBar = null;
			BarButtonItem barButtonItem = null;
			if (Interface != null)
				statusBar = Interface.StatusBar;
			if (statusBar != null)
				barButtonItem = statusBar.NotificationStatusBarItem;

			if (barButtonItem != null)
			{
				barButtonItem.Enabled = NotificationManager.Instance.Notifications.Count > 0;
				if (barButtonItem.SuperTip != null)
				{
					barButtonItem.SuperTip.Dispose();
					barButtonItem.SuperTip = null;
				}
				barButtonItem.SuperTip = new SuperToolTip();
				string tip = Resources.IDS_STATUSBAR_RECENTNOTIFICATIONS;
				barButtonItem.SuperTip.Items.Add(string.Format(tip, NotificationManager.Instance.Notifications.Count, Environment.NewLine));
			}
		}

		void NotificationConsumer_ClosedEvent(object sender, EventArgs e)
		{
			if (DXperience == null)
				return;
			DXperience.StatusBar.NotificationStatusBarItem.Enabled = false;
			if (DXperience.StatusBar.NotificationStatusBarItem.SuperTip != null)
			{
				DXperience.StatusBar.NotificationStatusBarItem.SuperTip.Dispose();
				DXperience.StatusBar.NotificationStatusBarItem.SuperTip = null;
			}
			DXperience.StatusBar.NotificationStatusBarItem.SuperTip = new SuperToolTip();
		}

		private void NotificationStatusBarItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			IList<Notification> notifications = NotificationManager.Instance.Notifications;
			// Only the notifications that existed when the dialog opened are cleared, so
			// notifications that arrive while it is open are kept.
			int lastCount = NotificationManager.Instance.Notifications.Count;
			Perception.Controls.Dialogs.RecentNotificationsDialog recentNotificationsDialog = new Perception.Controls.Dialogs.RecentNotificationsDialog();
			recentNotificationsDialog.ShowDialog(this);
			NotificationManager.Instance.ClearNotifications(lastCount);
		}

		protected virtual void HookNotification()
		{
			UnhookNotification();
			NotificationManager.Instance.NotificationAddedEvent += NotificationAddedEvent;
			NotificationManager.Instance.CountChangedEvent += Notifications_CountChangedEvent;
			NotificationManager.Instance.ClosedEvent += NotificationConsumer_ClosedEvent;
			
			DXperience.DXperience Interface = this.DXperience;
			DXperience.StatusBar statusBar = null;
			BarButtonItem barButtonItem = null;
			if (Interface != null)
				statusBar = Interface.StatusBar;
			if (statusBar != null)
				barButtonItem = statusBar.NotificationStatusBarItem;
			if (barButtonItem != null)
				barButtonItem.ItemClick += NotificationStatusBarItem_ItemClick;
			// The status item is refreshed right after hooking, so it reflects the current
			// notification count.
			Notifications_CountChangedEvent(NotificationManager.Instance, EventArgs.Empty);
		}

		protected virtual void UnhookNotification()
		{
			NotificationManager.Instance.NotificationAddedEvent -= NotificationAddedEvent;
			NotificationManager.Instance.CountChangedEvent -= Notifications_CountChangedEvent;
			NotificationManager.Instance.ClosedEvent -= NotificationConsumer_ClosedEvent;
			
			DXperience.DXperience Interface = this.DXperience;
			DXperience.StatusBar statusBar = null;
			BarButtonItem barButtonItem = null;
			if (Interface != null)
				statusBar = Interface.StatusBar;
			if (statusBar != null)
				barButtonItem = statusBar.NotificationStatusBarItem;
			if (barButtonItem != null)
				barButtonItem.ItemClick -= NotificationStatusBarItem_ItemClick;
		}


		#region designer code
		private DockManagerPlus dockManager;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private BarManagerPlus barManager;
		private BarPlus barMainMenu;
		private BarPlus barStatus;
		private DevExpress.XtraTabbedMdi.XtraTabbedMdiManager tabManager;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Workbook));
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.tabManager = new DevExpress.XtraTabbedMdi.XtraTabbedMdiManager(this.components);
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barMainMenu = new Perception.DXperience.BarPlus();
            this.barStatus = new Perception.DXperience.BarPlus();
            this.dockManager = new Perception.DXperience.DockManagerPlus();
            this.barManager = new Perception.DXperience.BarManagerPlus(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PaintStyleName = "Skin";
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
            this.barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
            // 
            // tabManager
            // 
            this.tabManager.Controller = this.barAndDockingController;
            this.tabManager.HeaderButtons = DevExpress.XtraTab.TabButtons.Prev | DevExpress.XtraTab.TabButtons.Next;
            this.tabManager.MdiParent = this;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            // 
            // barMainMenu
            // 
            this.barMainMenu.BarName = "Main Menu";
            this.barMainMenu.DockCol = 0;
            this.barMainMenu.DockRow = 0;
            this.barMainMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barMainMenu.OptionsBar.MultiLine = true;
            this.barMainMenu.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.barMainMenu, "barMainMenu");
            // 
            // barStatus
            // 
            this.barStatus.BarName = "Status bar";
            this.barStatus.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.barStatus.DockCol = 0;
            this.barStatus.DockRow = 0;
            this.barStatus.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.barStatus.OptionsBar.AllowQuickCustomization = false;
            this.barStatus.OptionsBar.DrawDragBorder = false;
            this.barStatus.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.barStatus, "barStatus");
            // 
            // dockManager
            // 
            this.dockManager.Controller = this.barAndDockingController;
            this.dockManager.DockModeVS2005FadeSpeed = 10;
            this.dockManager.Form = this;
            this.dockManager.MenuManager = this.barManager;
            this.dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barMainMenu,
            this.barStatus});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockManager = this.dockManager;
            this.barManager.Form = this;
            this.barManager.MainMenu = this.barMainMenu;
            this.barManager.MainMenuPlus = this.barMainMenu;
            this.barManager.MaxItemId = 7;
            this.barManager.ShowFullMenus = true;
            this.barManager.ShowFullMenusAfterDelay = false;
            this.barManager.StatusBar = this.barStatus;
            this.barManager.UseF10KeyForMenu = false;
            // 
            // Workbook
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IsMdiContainer = true;
            this.Name = "Workbook";
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
