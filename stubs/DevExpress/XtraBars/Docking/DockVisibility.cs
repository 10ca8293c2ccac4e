// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// Whether a dock panel shows, is closed, or is auto-hidden: folded to a strip of captions along its
	/// edge that slides the panel out when one is clicked.
	/// </summary>
	public enum DockVisibility
	{
		Visible,
		Hidden,
		AutoHide
	}
}
