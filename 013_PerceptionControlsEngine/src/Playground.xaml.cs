/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content; it is
 * excluded from coverage.
 */
#pragma warning disable 1591


using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;



#pragma warning restore 1591


namespace Perception.Controls.Engine
{
  [ExcludeFromCodeCoverage]
  public partial class Playground : UserControl
  {
    public Playground()
    {
      InitializeComponent();
    }
  }
}
