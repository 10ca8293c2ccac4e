/*
 * Extends the bar edit item so that disposing it also detaches and disposes the repository editor
 * held in Edit.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;

namespace Perception.DXperience
{
	public class BarEditItemPlus : BarEditItem
	{
		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);

			RepositoryItem item = this.Edit;
			this.Edit = null;
			if( item == null )
				return;

			item.Dispose();
		}
		public BarEditItemPlus( ) :base()
		{
		}
	}
}
