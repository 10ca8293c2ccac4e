// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
using System;
using System.ComponentModel;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// The editor settings of a bar edit item, and the events its editor raises: value changing,
	/// value changed and leaving the editor.
	/// </summary>
	public class RepositoryItem : Component
	{
		public object Tag { get; set; }

		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;
		public event EventHandler Leave;

		internal void RaiseEditValueChanging(ChangingEventArgs e)
		{
			EditValueChanging?.Invoke(this, e);
		}

		internal void RaiseEditValueChanged()
		{
			EditValueChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void RaiseLeave()
		{
			Leave?.Invoke(this, EventArgs.Empty);
		}
	}
}
