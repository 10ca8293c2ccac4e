// Stand-in for the outside DevExpress WPF library (DevExpress.Xpf.Core), written from the Perception callers.
namespace DevExpress.Xpf.Core
{
	/// <summary>
	/// Application-wide theme switch of the WPF controls: when set, the plain default theme is used.
	/// </summary>
	public static class ApplicationThemeHelper
	{
		public static bool UseLegacyDefaultTheme { get; set; }
	}
}
