// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// Raised before an editor's value changes; a handler may cancel the change.
	/// </summary>
	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public object OldValue { get; private set; }
		public object NewValue { get; set; }
	}
}
