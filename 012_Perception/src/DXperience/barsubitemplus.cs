/*
 * Extends the DevExpress sub-menu item so that removing a link also clears the item's glyph,
 * empties nested BarSubItemPlus menus and takes the item out of the manager's Items before the
 * base removal.
 */
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace Perception.DXperience
{
	public class BarSubItemPlus : BarSubItem
	{
		public BarSubItemPlus(BarManagerPlus manager, string caption) :base( manager, caption)
		{
		}

		public BarSubItemPlus(BarManagerPlus manager, string caption, BarItem[] items) 
			: base( manager, caption, items )
		{
		}

		public BarSubItemPlus(BarManagerPlus manager, string caption, int imageIndex, BarItem[] items) 
			: base( manager, caption, imageIndex, items )
		{
		}

		public BarSubItemPlus(BarManagerPlus manager, string caption, int imageIndex) 
			: base( manager, caption, imageIndex )
		{
		}

		public override void RemoveLink(BarItemLink itemLink)
		{
			if( itemLink.Item == null ) {
				return;
			}

			// --- clear the glyph
			if( itemLink.Item.Glyph != null ) {
				itemLink.Item.Glyph = null;
			}

			// --- handle a submenu
			BarSubItemPlus sub = itemLink.Item as BarSubItemPlus;
			if( sub != null ) {
				// RemoveAllLinks calls RemoveLink on the nested menu, which reenters this
				// override, so menus of any depth are emptied from the bottom up.
				BarManagerPlus.RemoveAllLinks( sub );
			}

			// --- remove the link from the manager
			if( this.Manager != null ) {
				// Without a manager this step is skipped, and only the link itself is removed.
				this.Manager.Items.Remove( itemLink.Item );
			}

			base.RemoveLink (itemLink);
		}
	}
}
