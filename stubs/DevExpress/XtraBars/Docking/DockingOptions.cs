// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// Options of all panels of a dock manager: whether captions carry the auto-hide button.
	/// </summary>
	public class DockingOptions
	{
		public bool ShowAutoHideButton { get; set; } = true;
	}
}
