using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Perception.Controls.Engine.Controls
{
   /// <summary>
   /// The cockpit's view; its DataContext is an AcquisitionSetupCockpitViewModel.
   /// </summary>
   [ExcludeFromCodeCoverage]
   public partial class AcquisitionSetupCockpitControl : UserControl
   {
      public AcquisitionSetupCockpitControl()
      {
         InitializeComponent();
      }
   }
}
