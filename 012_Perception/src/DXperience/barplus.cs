using System;
using System.Windows.Forms;
using Perception;

using DevExpress.XtraBars;

namespace Perception.DXperience
{
	public class BarPlus : Bar
	{
		/// <summary>
		/// Returned by GetUniqueId when there is no Windows menu.
		/// </summary>
		private const int Unknown = -1;

		public BarPlus() : base()
		{
			this.Hook();
			this.Init();
		}
		/// <summary>
		/// Setting Id applies restrictions with the real id. Hook applies them again once the
		/// handlers are attached.
		/// </summary>
		public BarPlus( int id ) :base()
		{
			this.Id = id;		// the id set also triggers set restrictions
			this.Hook();
			this.Init();
		}
		private int m_iId = -1;
		internal int Id {
			// Every assignment re-applies the close restriction, because it depends on this id.
			set {
				// --- set the id
				m_iId = value;

				// --- apply restrictions
				this.SetRestrictions();
			}
			get {
				return m_iId;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing ){
				// --- remove alerts
				this.Unhook();
			}

			base.Dispose (disposing);
		}

		public override void RemoveLink (BarItemLink itemLink)
		{
			// --- if we do not have an item
			if( itemLink.Item == null )
				return;

			// --- if we have a menu
			BarSubItemPlus plus = itemLink.Item as BarSubItemPlus;
			if( plus != null )
				BarManagerPlus.RemoveAllLinks( plus );

			// --- remove the original
			base.RemoveLink (itemLink);
		}

		/// <summary>
		/// These handlers sit on singletons, so this bar stays referenced by them until
		/// Dispose(true) calls Unhook.
		/// </summary>
		private void Hook()
		{
			// --- we must track changes to restricted mode and workbook definer mode
			PerceptionObjectManager.Instance.RestrictionsChanged += new EventHandler( Instance_RestrictionsChanged );
			GlobalManager.Instance.DefinerModeChanged += new EventHandler( Instance_DefinerModeChanged );
			this.SetRestrictions();
		}
		private void Unhook()
		{
			// --- restrictiosn and definer mode changes need to be disconnected
			PerceptionObjectManager.Instance.RestrictionsChanged -= new EventHandler( Instance_RestrictionsChanged );
			GlobalManager.Instance.DefinerModeChanged -= new EventHandler( Instance_DefinerModeChanged );
		}

		private void Instance_DefinerModeChanged(object sender, EventArgs e)
		{
			this.SetRestrictions();    
		}

		private void Instance_RestrictionsChanged(object sender, EventArgs e)
		{
			this.SetRestrictions();    
		}

		private void Init()
		{
			// --- prevent customizations
			OptionsBar.AllowQuickCustomization = false; 
			OptionsBar.DisableCustomization = true;
		}

		/// <summary>
		/// Close is disabled only outside definer mode and only when CloseAllowed is false. In
		/// definer mode a bar can always be closed.
		/// </summary>
		private void SetRestrictions()
		{
			bool allowClose = this.CloseAllowed();
			OptionsBar.DisableClose = ( ( Perception.GlobalManager.Instance.DefinerMode == 
				false ) && ( allowClose == false ) );
		}

		/// <summary>
		/// With no restriction entries this is always true. Otherwise close is allowed only when
		/// this bar's id, the toolbars menu and the window menu are all Available.
		/// </summary>
		internal bool  CloseAllowed()
		{
			// --- if our workbook can be restricted or resticted settings exist
			if( PerceptionObjectManager.Instance.RestrictionsObjectManager.ContainsRestrictions ) {
				// grab the restrictions object
				RestrictionsType restObj = PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction( this.Id );
				if( restObj != RestrictionsType.RESTRICTION_NONE ) {
					return false;
				}

				// --- check for the toolbar restriction
				MenuItemData mid = new MenuItemData( Perception.Properties.Resources.IDS_MENU_WINDOW_TOOLBARS );
				restObj = PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction( mid.ID );
				if( restObj != RestrictionsType.RESTRICTION_NONE ) {
					return false;
				}

				// --- check for the window menu
				mid = new MenuItemData( Perception.Properties.Resources.IDS_MENU_WINDOW );
				restObj = PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction( mid.ID );
				if( restObj != RestrictionsType.RESTRICTION_NONE ) {
					return false;
				}
			}

			return true;
		}

		#region Static Helpers

		/// <summary>
		/// Example: a Windows menu id of 100 and a toolBarType of 2 give 100 + 500 + 2 = 602.
		/// </summary>
		internal static int GetUniqueId( DXperience DXperience, ToolBarType toolBarType )
		{
			BarSubItemPlus menu = DXperience.MenuBars.GetMenu( MenuType.MT_Window );
			if( menu == null ) {
				return Unknown;
			}

			// --- menu id + the arbitrary magic 500 + the enumeration position of the menu
			return menu.Id + 500 + (int)toolBarType;
		}
		#endregion
	}
}
