// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars.Docking
{
	public delegate void ActivePanelChangedEventHandler(object sender, ActivePanelChangedEventArgs e);
}
