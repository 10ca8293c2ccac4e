// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.ComponentModel;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// Settings shared by the bar, dock and tab managers that name it as their controller.
	/// </summary>
	public class BarAndDockingController : Component, ISupportInitialize
	{
		private int m_UpdateCount;

		public BarAndDockingController()
		{
			PropertiesBar = new BarProperties();
			LookAndFeel = new LookAndFeelSettings();
		}

		public BarAndDockingController(IContainer container) : this()
		{
			container?.Add(this);
		}

		public string PaintStyleName { get; set; }
		public BarProperties PropertiesBar { get; private set; }
		public LookAndFeelSettings LookAndFeel { get; private set; }

		public bool IsUpdateLocked { get { return m_UpdateCount > 0; } }

		public void BeginUpdate()
		{
			m_UpdateCount++;
		}

		public void EndUpdate()
		{
			if (m_UpdateCount > 0)
				m_UpdateCount--;
		}

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			EndUpdate();
		}
	}
}
