// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils), written from the Perception callers on plain WinForms.
using System;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	/// <summary>
	/// Raised before a tool tip shows: the control it belongs to, and a title the handler may change.
	/// </summary>
	public class ToolTipControllerShowEventArgs : EventArgs
	{
		public ToolTipControllerShowEventArgs(Control selectedControl, string title)
		{
			SelectedControl = selectedControl;
			Title = title;
		}

		public Control SelectedControl { get; private set; }
		public string Title { get; set; }
	}
}
