// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A button with a check state. A click flips Checked before ItemClick is raised.
	/// </summary>
	public class BarCheckItem : BarItem
	{
		private bool m_Checked;

		public BarCheckItem(BarManager manager)
		{
			Manager = manager;
		}

		public bool Checked
		{
			get { return m_Checked; }
			set { m_Checked = value; RefreshViews(); }
		}

		internal override void OnClickCore()
		{
			Checked = !Checked;
		}

		internal override BarItemLink CreateLink(IBarLinkOwner owner)
		{
			return new BarBaseButtonItemLink(this, owner);
		}

		internal override void UpdateView(ToolStripItem view, BarItemLink link, BarViewKind kind)
		{
			base.UpdateView(view, link, kind);
			ToolStripMenuItem menuItem = view as ToolStripMenuItem;
			if (menuItem != null)
				menuItem.Checked = m_Checked;
			ToolStripButton button = view as ToolStripButton;
			if (button != null)
				button.Checked = m_Checked;
		}
	}
}
