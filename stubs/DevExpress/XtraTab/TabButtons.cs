// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTab), written from the Perception callers on plain WinForms.
using System;

namespace DevExpress.XtraTab
{
	/// <summary>
	/// The built-in buttons of a tab header.
	/// </summary>
	[Flags]
	public enum TabButtons
	{
		None = 0,
		Prev = 1,
		Next = 2
	}
}
