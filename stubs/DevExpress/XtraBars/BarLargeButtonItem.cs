// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// A button meant to be drawn large; here it is drawn as any button.
	/// </summary>
	public class BarLargeButtonItem : BarButtonItem
	{
		public BarLargeButtonItem(BarManager manager, string caption) : base(manager, caption)
		{
		}
	}
}
