// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTabbedMdi), written from the Perception callers on plain WinForms.
using DevExpress.Utils;

namespace DevExpress.XtraTabbedMdi
{
	/// <summary>
	/// The look of tab headers: HeaderActive is that of the selected tab.
	/// </summary>
	public class PageAppearance
	{
		public AppearanceObject HeaderActive { get; } = new AppearanceObject();
	}
}
