/*
 * A live view of one plot, whose Groups is a linked collection of PhasorGroupLive wrappers built
 * over the source plot's groups. It relays no property notifications and disposes the linked
 * collection along with itself.
 */
using System.Collections.ObjectModel;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Hooks up to the live calculation subsystem.
    /// </summary>
    internal class PhasorPlotLive :
        Core.Property.PropertyChanged,
        IPhasorPlot
    {
        private IPhasorPlot item;
        private GroupsObservableCollection _groups;

        public PhasorPlotLive(IPhasorPlot item)
        {
            this.item = item;
            _groups = new GroupsObservableCollection(item.Groups);
        }

        ObservableCollection<IPhasorGroup> IPhasorPlot.Groups
            => _groups;

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _groups.Dispose();
            }
            base.DisposeInternal(disposing);
        }

        private class GroupsObservableCollection :
            LinkedObservableCollection<IPhasorGroup>
        {
            public GroupsObservableCollection(ObservableCollection<IPhasorGroup> src) : base(src)
            {
            }
            /// <summary>
            /// Supplies the PhasorGroupLive wrapper for a source group; that wrapper links its
            /// phasors to PhasorLive in turn.
            /// </summary>
            protected override IPhasorGroup CreateLinkedItem(IPhasorGroup item)
                => new PhasorGroupLive(item);
        }
    }
}
