// Stand-in for the outside DevExpress WPF library (DevExpress.Xpf.Editors), written from the Perception callers:
// the XAML of 014 places it under the editors namespace URI below. WPF compiles here but is not run (Mono has no WPF).
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]

namespace DevExpress.Xpf.Editors
{
	/// <summary>
	/// Editor of a number typed as text.
	/// </summary>
	public class SpinEdit : TextBox
	{
	}
}
