// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// The skin a controller names for its bars and panels; plain WinForms draws them the same for any name.
	/// </summary>
	public class LookAndFeelSettings
	{
		public string SkinName { get; set; }
	}
}
