/*
 * Wraps an IPhasorDisplayData for live display. Grid and Legend are read straight from the wrapped
 * data. Plots is a linked collection whose items are PhasorPlotLive wrappers supplied by
 * CreateLinkedItem. Property notifications from the wrapped data are re-raised unchanged through
 * OnPropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Create a link between a PhasorDisplayData instance, with the live
    /// calculation capabilities in PhasorPlotLive;
    /// </summary>
    public class PhasorDisplayDataLive :
        Core.Property.PropertyChanged,
        IPhasorDisplayData
    {
        private IPhasorDisplayData _data;
        private PhasorPlotsObservableCollection _plots;

        public PhasorDisplayDataLive(IPhasorDisplayData data)
        {
            _data = data;
            _plots = new PhasorPlotsObservableCollection(data.Plots);
            // Registered with the same handler that DisposeInternal passes to
            // UnhookPropertyChanged, so the two calls must stay in step.
            HookPropertyChanged(_data, OnPropertyChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_data, OnPropertyChanged);
                _plots.Dispose();
            }
            base.DisposeInternal(disposing);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e);
        }


        /// <summary>
        /// Linked data for the phasor plot that handles live updates.
        /// </summary>
        private class PhasorPlotsObservableCollection :
            LinkedObservableCollection<IPhasorPlot>
        {
            public PhasorPlotsObservableCollection(ObservableCollection<IPhasorPlot> src) : base(src)
            {
            }

            /// <summary>
            /// Supplies the live wrapper for a plot of the wrapped collection; that wrapper links
            /// each of its groups to a PhasorGroupLive in turn.
            /// </summary>
            protected override IPhasorPlot CreateLinkedItem(IPhasorPlot item) 
                => new PhasorPlotLive(item);
        }

        PhasorGrid IPhasorDisplayData.Grid
            => _data.Grid;

        PhasorLegend IPhasorDisplayData.Legend
            => _data.Legend;

        ObservableCollection<IPhasorPlot> IPhasorDisplayData.Plots
            => _plots;
    }
}
