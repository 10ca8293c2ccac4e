/*
 * Extends the DevExpress BarManager with a dispose guard and public disposal flags, a MainMenu
 * accessor typed as BarPlus, and static helpers that look up and remove item links when menus are
 * torn down.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Perception;
using WF = System.Windows.Forms;


namespace Perception.DXperience
{
	public class BarManagerPlus : BarManager
	{
		public BarManagerPlus():base()
		{
		}
		public BarManagerPlus( IContainer container ) : base( container )
		{
		}

		#region Explicit Cleanup
		private bool m_bIsDisposed;
		private bool m_bDisposing;
		~BarManagerPlus()
		{
			this.Dispose( false );
		}
		protected override void Dispose(bool disposing)
		{
			// Later calls return here, so the base manager is disposed only once.
			if( m_bIsDisposed ) {
				return;
			}
			m_bDisposing = true;

			base.Dispose (disposing);

			m_bIsDisposed = true;
			m_bDisposing = false;
		}
		public bool IsDisposed { get { return m_bIsDisposed; } }
		public bool Disposing { get { return m_bDisposing; } }
		#endregion

		#region Accessor Override
		public BarPlus MainMenuPlus { 
			get {
				// Null when the main menu is not a BarPlus.
				return this.MainMenu as BarPlus;
			}
			set {
				this.MainMenu = value;
			}
		}
		#endregion

		#region Collection Help Methods
		internal void RemoveFromContainer( BarItem item )
		{
			this.Items.Remove( item );
		}
		#endregion

		#region Static Helpers

		public static BarItem FindBarItem( BarSubItemPlus parentItem, int id )
		{
			foreach( LinkPersistInfo info in parentItem.LinksPersistInfo ) {
				// Returns the first linked item with the given Id, or null if none matches.
				if( info.Item.Id == id ) {
					return info.Item;
				}
			}
			return null;
		}
		public static void RemoveAllLinks( BarLinksHolder holder )
		{
			// --- clear the menu
			for( int i = holder.ItemLinks.Count-1; i >= 0; i-- ) {
				// --- remove the supplied pointer
				if( holder.ItemLinks[ i ].Item != null &&
					holder.ItemLinks[ i ].Item.Glyph != null ) {
					holder.ItemLinks[ i ].Item.Glyph = null;
				}
				// Walking from the last index down means removing a link never shifts the links
				// still to be visited. Glyphs are cleared first, and RemoveLink is virtual, so the
				// subclass overrides run.
				holder.RemoveLink( holder.ItemLinks[ i ] );
			}
		}
		#endregion
	}
}
