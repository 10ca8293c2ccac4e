using System.Linq;
using Perception.Common;
using Perception.SpectralDisplay.Data.Model;
using TimeDisplayLib;

namespace Perception.Components.SpectralDisplay
{
    internal static class SpectralDisplayLayoutExtensions
    {
        /// <summary>
        /// Links the layout to a time display of the program's components (by that component's user
        /// name, which the layout saves); a display that is no component, or null, unlinks it.
        /// </summary>
        internal static void SetLinkedDisplay(this ISpectralDisplayLayout layout, ITimeDisplay display, bool synchronizePages, bool synchronizeCursors)
        {
            string userName = string.Empty;
            var components = ProgramProvider.Program?.ComponentManager;
            if (display != null && components != null)
            {
                var component = components.OfType<IComComponent>().FirstOrDefault(c => ReferenceEquals(c.ComInterface, display));
                userName = (component as ISheetComponent)?.UserName ?? string.Empty;
            }
            ((BaseLayoutDataModel)layout).LinkedDisplay = userName;
        }
    }
}
