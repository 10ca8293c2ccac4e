/*
 * WPF user-control code-behind whose only work is loading its markup.
 */
using Perception.ILO;
using System.Windows.Controls;

namespace Perception.Controls.Engine.Controls
{
	/// <summary>
	/// Interaction logic for DataStorageSelectionControl.xaml
	/// </summary>
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	public partial class DataStorageSelectionControl : UserControl
	{
		public DataStorageSelectionControl()
		{
			// Builds the visual tree from XAML and connects its named elements.
			InitializeComponent();
		}
	}
}
