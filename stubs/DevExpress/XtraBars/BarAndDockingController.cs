// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.ComponentModel;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// Settings shared by the bar, dock and tab managers that name it as their controller.
	/// </summary>
	public class BarAndDockingController : Component, ISupportInitialize
	{
		public BarAndDockingController(IContainer container)
		{
			PropertiesBar = new BarProperties();
			LookAndFeel = new LookAndFeelSettings();
			container?.Add(this);
		}

		public string PaintStyleName { get; set; }
		public BarProperties PropertiesBar { get; private set; }
		public LookAndFeelSettings LookAndFeel { get; private set; }

		// The managers read these settings when they draw, so there is nothing to hold back between these calls.
		public void BeginUpdate()
		{
		}

		public void EndUpdate()
		{
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
