using System.Windows;

namespace Perception.Controls.Engine.ViewModels
{
   /// <summary>
   /// The cockpit as its sections see it: they show their links to the settings pages only while the
   /// cockpit's settings grid is visible.
   /// </summary>
   public interface IAcquisitionSetupCockpitViewModel
   {
      Visibility VisibilitySettingsGrid { get; }
   }
}
