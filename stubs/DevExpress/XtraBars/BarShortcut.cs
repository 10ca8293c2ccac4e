// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The key combination that clicks an item; its manager watches the form's keys for it.
	/// </summary>
	public class BarShortcut
	{
		public BarShortcut(Keys key)
		{
			Key = key;
		}

		public Keys Key { get; private set; }

		public override string ToString()
		{
			return Key != Keys.None ? new KeysConverter().ConvertToString(Key) : string.Empty;
		}
	}
}
