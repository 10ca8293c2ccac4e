// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// A combo box editor; a bar edit item shows it as a tool-strip combo box with these choices.
	/// </summary>
	public class RepositoryItemComboBox : RepositoryItemTextEdit
	{
		public RepositoryItemComboBox()
		{
			Items = new ComboBoxItemCollection();
		}

		public ComboBoxItemCollection Items { get; private set; }

		public TextEditStyles TextEditStyle { get; set; }
	}
}
