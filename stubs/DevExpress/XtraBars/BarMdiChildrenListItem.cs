// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// In a menu, one entry per visible MDI child of the manager's form, the active one checked;
	/// choosing an entry activates that child.
	/// </summary>
	public class BarMdiChildrenListItem : BarItem
	{
		internal override void AddViews(ToolStripItemCollection target, BarItemLink link, BarViewKind kind)
		{
			Form form = link.Manager?.Form as Form;
			if (form == null || !link.IsShown)
				return;
			foreach (Form child in form.MdiChildren)
			{
				if (!child.Visible)
					continue;
				Form mdiChild = child;
				ToolStripMenuItem entry = new ToolStripMenuItem(child.Text) { Checked = child == form.ActiveMdiChild };
				entry.Click += (sender, e) => mdiChild.Activate();
				target.Add(entry);
			}
		}
	}
}
