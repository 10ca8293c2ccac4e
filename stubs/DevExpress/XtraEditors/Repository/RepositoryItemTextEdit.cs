// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// A text box editor; a bar edit item shows it as a tool-strip text box.
	/// </summary>
	public class RepositoryItemTextEdit : RepositoryItem
	{
	}
}
