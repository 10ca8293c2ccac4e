// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// A dock panel's visibility changed; Visibility is the new one.
	/// </summary>
	public class VisibilityChangedEventArgs : DockPanelEventArgs
	{
		public VisibilityChangedEventArgs(DockPanel panel, DockVisibility visibility) : base(panel)
		{
			Visibility = visibility;
		}

		public DockVisibility Visibility { get; private set; }
	}
}
