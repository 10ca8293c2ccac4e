/*
 * A DevExpress PopupMenu whose RemoveLink also disposes the removed link's item, unless the owning
 * BarManagerPlus is itself being disposed.
 */
using System.Diagnostics.CodeAnalysis;
using DevExpress.XtraBars;
using System.ComponentModel;
namespace Perception.DXperience
{
    [ExcludeFromCodeCoverage]
    public class PopupMenuPlus : PopupMenu
    {
        public PopupMenuPlus()
            : base()
        {

        }
        public PopupMenuPlus(BarManagerPlus manager)
            : base(manager)
        {
        }
        public PopupMenuPlus(IContainer container)
            : base(container)
        {
        }

        public override void RemoveLink(BarItemLink itemLink)
        {
            BarManagerPlus mgr = this.Manager as BarManagerPlus;
            if (!(itemLink.Item == null))
            {
                // The item is disposed when there is no manager, or when the manager is a
                // BarManagerPlus that is not disposing. With a manager of any other type, the item
                // is left undisposed.
                if ((this.Manager == null) || ((mgr != null) && !mgr.Disposing))
                {
                    itemLink.Item.Dispose();
                }
            }
            base.RemoveLink(itemLink);
        }
    }
}
