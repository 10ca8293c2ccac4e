// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// Another dock panel became the active one; OldPanel is the one before.
	/// </summary>
	public class ActivePanelChangedEventArgs : DockPanelEventArgs
	{
		public ActivePanelChangedEventArgs(DockPanel panel, DockPanel oldPanel) : base(panel)
		{
			OldPanel = oldPanel;
		}

		public DockPanel OldPanel { get; private set; }
	}
}
