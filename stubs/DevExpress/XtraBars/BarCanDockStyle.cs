// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The places a bar may be docked to.
	/// </summary>
	[Flags]
	public enum BarCanDockStyle
	{
		Floating = 1,
		Left = 2,
		Top = 4,
		Right = 8,
		Bottom = 16,
		All = Floating | Left | Top | Right | Bottom
	}
}
