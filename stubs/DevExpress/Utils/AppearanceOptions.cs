// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils), written from the Perception callers on plain WinForms.
namespace DevExpress.Utils
{
	/// <summary>
	/// Which values of an <see cref="AppearanceObject"/> are in use.
	/// </summary>
	public class AppearanceOptions
	{
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseFont { get; set; }
	}
}
