/*
 * Coordinates the DevExpress bar, dock and tabbed-MDI managers for one Workbook and builds the
 * WinForms context menus for sheets. The constructor creates four helpers (MenuBars, StatusBar,
 * TabbedMdi, DockingPanes). SetDXperience must run before BeginUpdate or EndUpdate, because those
 * use the managers it stores; it also hands each helper its manager, and Initialize and
 * SetupWorkbook then forward to every helper. CreateCompleteSheetMenu returns either the "new
 * sheet" entries or, for a given sheet, its dynamic menu merged with its action items, with their
 * Tag IDs shifted by the sheet's base ID. Dispose unhooks the menus, disposes the helpers and
 * prunes entries from the DevExpress HookManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Utils.Win.Hook;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTabbedMdi;

using Perception;
using Perception.Controls;

namespace Perception.DXperience
{
	internal partial class DXperience : IDisposable
	{
		/// <summary>
		/// Each value is a distinct bit, so modifiers can be combined with |; for example Shift
		/// with Control gives 4 | 8 = 12.
		/// </summary>
		public const int MODIFIER_SHIFT = 4;
		public const int MODIFIER_CONTROL = 8;
		public const int MODIFIER_ALT = 16;

		#region Private Data Hooks
		/// <summary>
		/// These stay null until SetDXperience stores them, and BeginUpdate and EndUpdate
		/// dereference all three.
		/// </summary>
		private BarManagerPlus m_BarManager;
		private DockManagerPlus m_DockManager;
		private XtraTabbedMdiManager m_TabManager;

		/// <summary>
		/// Created in the constructor with this instance as their owner; Dispose disposes them and
		/// sets them to null, which the null checks in Hook and Unhook rely on.
		/// </summary>
		private MenuBars m_MenuBars;
		private StatusBar m_StatusBar;
		private TabbedMdi m_TabbedMdi;
		private DockingPanes m_DockingPanes;

		/// <summary>
		/// m_bDisposing is true only while Dispose is running.
		/// </summary>
		private bool m_bIsDisposed;
		private bool m_bDisposing;
		private Workbook m_Workbook;
		#endregion

		#region Constructor And Destructor
		public DXperience(Workbook parent)
		{
			m_Workbook = parent;

			// --- create our objects
			m_MenuBars = new MenuBars( this );
			m_StatusBar = new StatusBar( this );
			m_TabbedMdi = new TabbedMdi( this );
			m_DockingPanes = new DockingPanes( this );
		}
		~DXperience()
		{
			Dispose( false );
		}
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose( bool disposing )
		{
			// Later calls return here, so the helpers are disposed only once.
			if( m_bIsDisposed ) {
				return;
			}
			m_bDisposing = true;

			// --- unhook common events
			Unhook();

			// --- dispose of any managed resources
			if( disposing ){
				// Helpers are disposed only on the explicit Dispose path; when called from the
				// finalizer (disposing false) they are left alone.
				if( m_MenuBars != null ) {
					m_MenuBars.Dispose();
					m_MenuBars = null;
				}
				if( m_StatusBar != null ) {
					m_StatusBar.Dispose();
					m_StatusBar = null;
				}
				if( m_TabbedMdi != null ) {
					m_TabbedMdi.Dispose();
					m_TabbedMdi = null;
				}
				if( m_DockingPanes != null ) {
					m_DockingPanes.Dispose();
					m_DockingPanes = null;
				}
			}

			// --- clear unmanaged data
			m_Workbook = null;
			m_DockManager = null;
			m_TabManager = null;

			// --- remove hook entries that have no window hook handle
			var manager = HookManager.DefaultManager;

			// Matching entries are collected first and removed in a second loop, because removing
			// from HookHash while its Values are being enumerated would break the enumeration;
			// entries are removed by their ThreadId key.
			var list = new List<HookInfo>();
			foreach( var info in manager.HookHash.Values ) {
				if( info.wndHookHandle == new IntPtr( 0 ) ) {
					list.Add( info );
				}
			}
			foreach( var info in list ) 
			{
				manager.HookHash.Remove( info.ThreadId );
			}
			list.Clear();

			m_bIsDisposed = true;
			m_bDisposing = false;
		}
		#endregion


		#region Public Interfaces
		public void Hook()
		{
			// --- This method is called when our window has finished 
			//     visual deserialization to hook through to our menu bars
			if( m_MenuBars != null ) {
				m_MenuBars.Hook();
			}
		}
		public void Unhook()
		{
			if( m_MenuBars != null ) {
				m_MenuBars.Unhook();
			}
		}
		public bool InitLicense()
		{
			return true;
		}
		#endregion

		#region Setup & Configuartion
		/// <summary>
		/// Only barManager and dockManager are checked. The fields must be stored before
		/// BeginUpdate, which reads them. All managers are then left in update mode until EndUpdate
		/// is called.
		/// </summary>
		public void SetDXperience( BarManagerPlus barManager, 
								   DockManagerPlus dockManager,
								   XtraTabbedMdiManager tabManager )
		{
			// --- store our locals
			if( barManager == null ) {
				throw new NullReferenceException( "A CommandBars object is required, it can not be null." );
			}
			if( dockManager == null ) {
				throw new NullReferenceException( "A DockManager object is required, it can not be null." );
			}

			m_BarManager = barManager;
			m_DockManager = dockManager;
			m_TabManager = tabManager;

			BeginUpdate();

			m_MenuBars.SetDXperience( barManager );
			m_StatusBar.SetDXperience( barManager );
			m_TabbedMdi.SetDXperience( tabManager );
			m_DockingPanes.SetDXperience( dockManager );
		}
		/// <summary>
		/// EndUpdate releases the same four objects in the same order.
		/// </summary>
		internal void BeginUpdate()
		{
			m_BarManager.BeginUpdate();
			m_DockManager.BeginUpdate();
			m_TabManager.BeginUpdate();
			m_BarManager.StatusBar.BeginUpdate();
		}
		internal void EndUpdate()
		{
			m_BarManager.EndUpdate();
			m_DockManager.EndUpdate();
			m_TabManager.EndUpdate();
			m_BarManager.StatusBar.EndUpdate();
		}
		public void Initialize( bool deserializing )
		{
			m_TabbedMdi.Init( deserializing );
			m_StatusBar.Init( deserializing );
			m_MenuBars.Init( deserializing );
			m_DockingPanes.Init( deserializing );
		}
		public void SetupWorkbook()
		{
			m_MenuBars.SetupWorkbook();
			m_StatusBar.SetupWorkbook();
			m_TabbedMdi.SetupWorkbook();
			m_DockingPanes.SetupWorkbook();
		}


		/// <summary>
		/// The two branches are exclusive: a null sheet yields only the "new sheet" entries, and a
		/// sheet yields only its own merged and ID-shifted menu. The final merge therefore returns
		/// whichever array is non-null.
		/// </summary>
		public ToolStripItem[] CreateCompleteSheetMenu( Sheets.ISheet sheet )
		{
			ToolStripItem[] manuallyCreatables =  null;

			// The temporary ToolStrip serves only as an Items container; the items are copied out
			// and cleared before the using block disposes the strip.
			using( ToolStrip tempToolStrip = new ToolStrip() ) {
				if( sheet == null ) {
					FillManuallyCreatableSheets( tempToolStrip.Items );
					manuallyCreatables = new ToolStripItem[tempToolStrip.Items.Count];
					tempToolStrip.Items.CopyTo( manuallyCreatables, 0 );
					tempToolStrip.Items.Clear(); // Each menu item that has been copied must be free'd from one parent.
				}
			}

			ToolStripItem[] sheetMenu = null;

			if( sheet != null ) {
				// get dynamic menu from sheet
				ToolStripItem[] dynamicMenu = null;
				try {
					dynamicMenu = sheet.GetDynamicMenu();
				}
				catch { // If an exception occurs, don't attempt to add the sheet-specific menu.
					dynamicMenu = new ToolStripItem[0];
				}

				// A null or failed dynamic menu becomes an empty array. MergeMenuItems adds a
				// separator only after a non-empty first array, so in that case the result is just
				// the action items.
				if( dynamicMenu == null )
					dynamicMenu = new ToolStripItem[0];
				// Actions are built with base ID 0 and are shifted later together with the dynamic
				// items. For example, an action whose MenuItemData.ID is 3, on a sheet with base
				// ID 2000, ends up tagged 2003.
				ToolStripItem[] actionsMenu = CreateSheetActionsMenu( 0, sheet );
				sheetMenu = MergeMenuItems( dynamicMenu, actionsMenu );
				int baseID = SheetManager.Instance.GetSheetBaseID( sheet );
				OffSetID( baseID, sheetMenu );
			}

			return MergeMenuItems( manuallyCreatables, sheetMenu );
		}
		
		/// <summary>
		/// Adds offset to every Tag that converts to an int, and descends into drop-downs through
		/// the collection overload. For example, offset 100 turns Tag 7 into 107; a string Tag "7"
		/// also becomes the int 107. Tags that do not convert are left as they are.
		/// </summary>
		private void OffSetID( int offset, ToolStripItem[] sheetItems )
		{
			if( sheetItems == null )
				return;
			if( offset == 0 )
				return;
			foreach( ToolStripItem curItem in sheetItems ) {
				if( curItem != null ) {
					if( curItem.Tag != null ) {
						try {
							int tag = Convert.ToInt32( curItem.Tag );
							curItem.Tag = tag + offset;
						}
						catch { /* Things that do not have IDs, such as seperators */ }
					}

					ToolStripMenuItem tsmi = curItem as ToolStripMenuItem;
					if( tsmi != null ) {
						OffSetID( offset, tsmi.DropDownItems );
					}
				}
			}
		}

		private void OffSetID( int offset, ToolStripItemCollection sheetItems )
		{
			if( sheetItems == null )
				return;
			if( offset == 0 )
				return;
			foreach( ToolStripItem curItem in sheetItems ) {
				if( curItem != null ) {
					if( curItem.Tag != null ) {
						try {
							int tag = Convert.ToInt32( curItem.Tag );
							curItem.Tag = tag + offset;
						} catch { /* Things that do not have IDs, such as seperators */ }
					}

					ToolStripMenuItem tsmi = curItem as ToolStripMenuItem;
					if( tsmi != null ) {
						OffSetID( offset, tsmi.DropDownItems );
					}
				}
			}
		}

		/// <summary>
		/// If one array is null, returns the other (null if both are). Otherwise concatenates them,
		/// with a separator inserted whenever the first array is non-empty, even when the second is
		/// empty. Example: 2 and 3 items give 6 slots with the separator at index 2; 0 and 3 items
		/// give just the 3 second items.
		/// </summary>
		private static ToolStripItem[] MergeMenuItems( ToolStripItem[] firstMenuItems, ToolStripItem[] secondMenuItems )
		{
			if( firstMenuItems == null )
				return secondMenuItems;
			if( secondMenuItems == null )
				return firstMenuItems;

			bool useFirst = firstMenuItems.Length > 0;
			ToolStripItem[] returnValue = new ToolStripItem[firstMenuItems.Length + secondMenuItems.Length + (useFirst ? 1 : 0)];

			firstMenuItems.CopyTo( returnValue, 0 );
			if( useFirst )
				returnValue[firstMenuItems.Length] = new ToolStripSeparator();
			secondMenuItems.CopyTo( returnValue, firstMenuItems.Length + (useFirst ? 1 : 0) );

			return returnValue;
		}

		internal static bool AllowedInApplicationMode { get { return true; } }

		/// <summary>
		/// Only sheet types with creation kind Multiple and a non-empty info name get an entry. The
		/// entry's Tag is the type's base ID, and clicking it asks SheetManager to create that
		/// type.
		/// </summary>
		private void FillManuallyCreatableSheets( ToolStripItemCollection tsiCol )
		{
			if( tsiCol == null || ! AllowedInApplicationMode )
				return;

			foreach( Type tp in SheetManager.Instance.GetAllLoadedTypes<Sheets.ISheet>() ) {
				if( Misc.IsManuallyCreatableSheet( tp ) != Sheets.ManuallyCreateType.Multiple )
					continue;
				Sheets.ISheetInformationProvider infoSheet = SheetManager.Instance.GetSheetInfoProvider( tp );
				if( infoSheet == null || String.IsNullOrEmpty( infoSheet.Name ) )
					continue;

				string menuText = String.Format( "{0} {1}", Perception.Properties.Resources.IDS_NEW, infoSheet.Name );
				if( typeof( Sheets.IUserSheet ).IsAssignableFrom( tp ) ) // This is done to match prior implementation.
					menuText = "&" + menuText;
				Icon img = infoSheet.Icon;
				ToolStripMenuItem tsmi = new ToolStripMenuItem( menuText );
				tsmi.Tag = SheetManager.Instance.GetSheetTypeBaseID( tp );
				tsiCol.Add( tsmi ); // Call this method here to ensure that tsmi.PlacementTarget is established properly.
				if( img != null )
					tsmi.Image = Common.ImageHelper.GetResizedImageFromIcon( img, 16, 16 );
				Type localT = tp; // This is needed because the type is being captured in a closure.
				tsmi.Click += ( sender, e ) => SheetManager.Instance.Create( localT );
			}
		}

		/// <summary>
		/// Builds, in order, rename plus a separator, then move, delete, hide and read-only, each
		/// of the last three after its own separator. Rename and delete need a Multiple creation
		/// kind or the matching interface. Move needs sub-items, read-only needs IRestrictions, and
		/// hide is always added. A null sheet yields an empty array.
		/// </summary>
		internal ToolStripItem[] CreateSheetActionsMenu( int baseID, Sheets.ISheet sheet )
		{
			if( sheet == null )
				return new ToolStripItem[0];

			ToolStripItem[] returnValue = null;

			using( ToolStrip tempToolStrip = new ToolStrip() ) {
				// 1. Renaming
				Type sheetType = sheet.GetType();
				Sheets.ManuallyCreateType mcType = Misc.IsManuallyCreatableSheet(sheetType);
				// Doubling each & makes a name like "A&B" display literally instead of marking a
				// mnemonic.
				string modifiedPropName = Regex.Replace( sheet.UserName, "&", "&&" );
				bool isRenamable = typeof( Sheets.IRenamableSheet ).IsAssignableFrom( sheetType );
				if( mcType == Sheets.ManuallyCreateType.Multiple || isRenamable ) {
					MenuItemData mid = new MenuItemData( Perception.Properties.Resources.IDS_MENU_SHEETS_RENAME );
					ToolStripMenuItem tsmi = new ToolStripMenuItem( String.Format( mid.Text, modifiedPropName ) );
					if( mid.ID >= 0 ) tsmi.Tag = baseID + mid.ID;
					tsmi.Click += ( sender, e ) => {
						// Instead of an InputBox based rename, use a form-based one
						using( Dialogs.RenameSheetDialog rsd = new Dialogs.RenameSheetDialog( sheet.UserName ) ) {
							// The dialog's owner is the sheet when it is an IWin32Window, and null
							// otherwise; the name is assigned only if it changed.
							if( rsd.ShowDialog( sheet as System.Windows.Forms.IWin32Window ) == DialogResult.OK ) {
								string newName = rsd.SheetName;
								if( newName != sheet.UserName )
									sheet.UserName = newName;
							}
						}
					};
					tempToolStrip.Items.Add( tsmi );
					tempToolStrip.Items.Add( new ToolStripSeparator() );
				}

				// 2. Move Sheet
				ToolStripMenuItem tsmi2Base = CreateSheetMenuMoveSheet( baseID, sheet );
				// The move entry has sub-items only when the multi-project option is allowed, so
				// otherwise it is omitted.
				if( tsmi2Base.HasDropDownItems )
					tempToolStrip.Items.Add( tsmi2Base );

				// 3. Delete
				bool isRemovable = typeof( Sheets.IRemovableSheet ).IsAssignableFrom( sheetType );
				if( mcType == Sheets.ManuallyCreateType.Multiple || isRemovable ) {
					MenuItemData mid = new MenuItemData( Perception.Properties.Resources.IDS_MENU_SHEETS_DELETE );
					ToolStripMenuItem tsmi = new ToolStripMenuItem( String.Format( mid.Text, modifiedPropName ) );
					if( mid.ID >= 0 ) tsmi.Tag = baseID + mid.ID;
					tsmi.Click += ( sender, e ) => {
						// Deletion closes the MdiForm that hosts the sheet's control; if the
						// parent is not an MdiForm, nothing happens.
						if( ( sheet as UserControl ).Parent is MdiForm mf )
							mf.Close( true );
					};
					tempToolStrip.Items.Add( new ToolStripSeparator() );
					tempToolStrip.Items.Add( tsmi );
				}

				// 4. Hide sheet
				{
					MenuItemData mid = new MenuItemData( Perception.Properties.Resources.IDS_MENU_SHEETS_HIDE );
					ToolStripMenuItem tsmi = new ToolStripMenuItem( string.Format( mid.Text, modifiedPropName ) );
					if( mid.ID >= 0 ) tsmi.Tag = baseID + mid.ID;
					tsmi.Click += ( sender, e ) => {
						SheetManager.Instance.Hide( sheet );
						sheet.UIState = Sheets.UIState.Hidden;
					};
					tempToolStrip.Items.Add( new ToolStripSeparator() );
					tempToolStrip.Items.Add( tsmi );
				}

				// 5. ReadOnly
				if( sheet is IRestrictions itfSheetRestrictions ) {
					MenuItemData mid = new MenuItemData( Perception.Properties.Resources.IDS_MENU_SHEETS_READONLY );
					ToolStripMenuItem tsmi = new ToolStripMenuItem( mid.Text );
					if( mid.ID >= 0 ) tsmi.Tag = baseID + mid.ID;
					// Checked reflects the ReadOnly bit at build time. The click toggles it: XOR
					// clears the bit when it is set, and OR sets it when it is clear, leaving the
					// other restriction bits untouched.
					bool check = (itfSheetRestrictions.Restrictions & RestrictionsType.ReadOnly) == RestrictionsType.ReadOnly;
					tsmi.Checked = check;
					tsmi.Click += ( sender, e ) => {
						if( ( itfSheetRestrictions.Restrictions & RestrictionsType.ReadOnly ) == RestrictionsType.ReadOnly )
							itfSheetRestrictions.Restrictions ^= RestrictionsType.ReadOnly;
						else
							itfSheetRestrictions.Restrictions |= RestrictionsType.ReadOnly;
					};
					tempToolStrip.Items.Add( new ToolStripSeparator() );
					tempToolStrip.Items.Add( tsmi );
				}

				// Final
				returnValue = new ToolStripItem[tempToolStrip.Items.Count];
				tempToolStrip.Items.CopyTo( returnValue, 0 );
				tempToolStrip.Items.Clear(); // Each menu item that has been copied must be free'd from one parent.
			}
			return returnValue;
		}

		/// <summary>
		/// The drop-down stays empty unless the multi-project security option is allowed.
		/// </summary>
		private ToolStripMenuItem CreateSheetMenuMoveSheet( int baseID, Sheets.ISheet sheet )
		{
			MenuItemData mid = new MenuItemData( Perception.Properties.Resources.IDS_MENU_SHEETS_TABMOVE );
			string modifiedPropName = Regex.Replace( sheet.UserName, "&", "&&" );
			ToolStripMenuItem tsmi = new ClonableToolStripMenuItem( String.Format( mid.Text, modifiedPropName ) );
			if( mid.ID >= 0 ) tsmi.Tag = baseID + mid.ID;
			if( MultiWorkbooksSecurityCheck() && AllowedInApplicationMode )
				CreateSheetMenuMoveItems( baseID, tsmi.DropDownItems, sheet );
			return tsmi;
		}
		private bool MultiWorkbooksSecurityCheck()
		{
			return SecurityKeyHelper.Instance.OptionAllowed(UserKeyDefinitions.EnableMultiProjectMode);
		}
		/// <summary>
		/// Adds a "new workbook" entry with a null target, then one entry per other open workbook,
		/// skipping the current one. With three workbooks open, the list is: new workbook, a
		/// separator, then the other two by UserName. With one workbook open, no separator is
		/// added.
		/// </summary>
		private void CreateSheetMenuMoveItems( int baseID, ToolStripItemCollection parent, Sheets.ISheet sheet )
		{	// Move to a new workspace
			MenuItemData mid = new MenuItemData( Perception.Properties.Resources.IDS_MENU_SHEETS_TABMOVE_NEWWORKBOOK );
			ToolStripItem tsmi = new Move2NewWorkbookToolStripMenuItem( this, sheet, mid.Text, null );
			if( mid.ID >= 0 ) tsmi.Tag = baseID + mid.ID;
			parent.Add( tsmi );
			if( parent.Count > 0 && GlobalManager.Instance.InternalWorkbench.Count > 1 ) // only add a seperator if more items exist
				parent.Add( new ToolStripSeparator() );
			// Other workspaces
			foreach( IWorkbook wb in GlobalManager.Instance.InternalWorkbench ) {
				if( wb == m_Workbook ) // don't allow workbook to be relocated to myself
					continue;
				ToolStripItem tsmi2 = new Move2NewWorkbookToolStripMenuItem( this, sheet, wb.UserName, wb );
				parent.Add( tsmi2 );
			}
		}
		private void MenuContextMoveSheet( IWorkbook workbook, Sheets.ISheet sheet ) {
			GlobalManager.Instance.InternalWorkbench.MoveSheetToParent( workbook, sheet );
		}

		/// <summary>
		/// Remembers the sheet and target workbook, and on click moves the sheet there through
		/// MenuContextMoveSheet; the new-workbook entry is created with a null workbook.
		/// </summary>
		private sealed class Move2NewWorkbookToolStripMenuItem : ToolStripMenuItem {
			private DXperience dx;
			private Sheets.ISheet sheet;
			private IWorkbook workbook;
			internal Move2NewWorkbookToolStripMenuItem( DXperience dx, Sheets.ISheet sheet, string text, IWorkbook workbook ) : base( text ) {
				this.dx = dx;
				this.sheet = sheet;
				this.workbook = workbook;
				Click += new EventHandler( OnMoveWorkbookClicked );
			}
			/// <summary>
			/// Detaches the click handler and drops the references to the owner and the sheet.
			/// </summary>
			protected override void Dispose( bool disposing ) {
				if( disposing ) {
					Click -= new EventHandler( OnMoveWorkbookClicked );
					this.dx = null;
					this.sheet = null;
				}
				base.Dispose( disposing );
			}

			public void OnMoveWorkbookClicked( object sender, EventArgs e ) {
				if( sender is ToolStripItem ) {
					dx.MenuContextMoveSheet( this.workbook, this.sheet );
				}
			}
		}
		#endregion
	}

	#region Accessors To The DXperience
	internal partial class DXperience
	{
		public BarManagerPlus BarManager { get{return m_BarManager;} }
		public DockManagerPlus DockManager { get{return m_DockManager;} }
		public XtraTabbedMdiManager TabManager { get{return m_TabManager;} }

		public MenuBars MenuBars { get {return m_MenuBars;} }
		public StatusBar StatusBar { get { return m_StatusBar; } }
		public TabbedMdi TabbedMdi { get { return m_TabbedMdi; } }
		public DockingPanes DockingPanes { get { return m_DockingPanes; } }

		public Workbook Workbook { get { return m_Workbook; } }

		public bool Disposing { get { return m_bDisposing; } }
		public bool IsDisposed { get { return m_bIsDisposed; } }
	}
	#endregion
}
