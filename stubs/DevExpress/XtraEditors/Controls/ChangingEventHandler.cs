// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraEditors.Controls
{
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}
