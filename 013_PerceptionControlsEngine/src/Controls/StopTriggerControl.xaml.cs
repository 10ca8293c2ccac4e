/*
 * WPF user-control code-behind with no behavior beyond its markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Perception.Controls.Engine.Controls
{
	/// <summary>
	/// Interaction logic for StopTriggerControl.xaml
	/// </summary>
	[ExcludeFromCodeCoverage]
    public partial class StopTriggerControl : UserControl
	{
		public StopTriggerControl()
		{
			// Loads the XAML-defined layout into this control.
			InitializeComponent();
		}
	}
}
