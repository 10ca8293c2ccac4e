// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils), written from the Perception callers on plain WinForms.
namespace DevExpress.Utils
{
	/// <summary>
	/// The icon a <see cref="ToolTipController"/> shows beside a control's tool tip.
	/// </summary>
	public enum ToolTipIconType
	{
		None,
		Hand
	}
}
