// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTabbedMdi), written from the Perception callers on plain WinForms.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraTabbedMdi
{
	/// <summary>
	/// The tab of one MDI child. Its text is the child's caption; the tab shows while the child is visible.
	/// </summary>
	public class XtraMdiTabPage
	{
		private readonly XtraTabbedMdiManager m_Manager;
		private Image m_Image;

		internal XtraMdiTabPage(XtraTabbedMdiManager manager, Form mdiChild)
		{
			m_Manager = manager;
			MdiChild = mdiChild;
		}

		public Form MdiChild { get; private set; }

		public string Text
		{
			get { return MdiChild.Text; }
			set { MdiChild.Text = value; }
		}

		public Image Image
		{
			get { return m_Image; }
			set { m_Image = value; m_Manager.UpdateTab(this); }
		}

		public bool PageVisible
		{
			get { return MdiChild.Visible; }
			set { MdiChild.Visible = value; }
		}
	}
}
