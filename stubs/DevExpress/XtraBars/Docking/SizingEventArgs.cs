// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// A dock panel is about to be resized by the user to NewSize; a handler may cancel it.
	/// </summary>
	public class SizingEventArgs : CancelEventArgs
	{
		public SizingEventArgs(DockPanel panel, Size newSize)
		{
			Panel = panel;
			NewSize = newSize;
		}

		public DockPanel Panel { get; private set; }
		public Size NewSize { get; private set; }
	}
}
