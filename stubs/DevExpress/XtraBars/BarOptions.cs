// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// The options of a bar. UseWholeRow gives the bar a row of its own, as wide as the form.
	/// </summary>
	public class BarOptions
	{
		public bool MultiLine { get; set; }
		public bool UseWholeRow { get; set; }
		public bool AllowQuickCustomization { get; set; } = true;
		public bool DrawDragBorder { get; set; } = true;
		public bool DisableCustomization { get; set; }
		public bool DisableClose { get; set; }
	}
}
