/*
 * Extends the DevExpress bar button so that disposing it also tears down a PopupMenuPlus
 * drop-down: the popup is detached from the button, stripped of its links, then disposed.
 */
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace Perception.DXperience
{
	public class BarButtonItemPlus : BarButtonItem
	{
		public BarButtonItemPlus( BarManagerPlus manager, string caption )
			:base( manager, caption )
		{
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);

			// --- handle a special popup menu
			PopupMenuPlus popup = DropDownControl as PopupMenuPlus;
			DropDownControl = null;
			if( popup == null )
				return;

			// --- remove the links from the popup
			BarManagerPlus.RemoveAllLinks( popup );

			popup.Dispose();
		}
	}
}
