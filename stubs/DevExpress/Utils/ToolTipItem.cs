// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils), written from the Perception callers on plain WinForms.
namespace DevExpress.Utils
{
	/// <summary>
	/// One text line of a <see cref="SuperToolTip"/>.
	/// </summary>
	public class ToolTipItem
	{
		public string Text { get; set; }
	}
}
