/*
 * Holds what a phasor view shows: one grid, one legend and an observable list of plots, saved and
 * restored through ISerializable. The parameterless constructor creates a default grid and legend.
 * The Grid and Legend setters ignore null and unchanged values and notify otherwise. Disposing
 * releases the grid, legend and plots.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.Core.Property;
using Perception.Core.Binding;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Simple overview of the data to be displayed.
    /// This ties into the PhasorGrid directly, and that contains a set of options
    /// on the data that will be displayed.
    /// </summary>
    public class PhasorDisplayData :
        PropertyChanged,
        IPhasorDisplayData,
        ISerializable
    {
        /// <summary>
        /// It is initialized inline, so it already exists as an empty collection when the
        /// deserializing constructor runs.
        /// </summary>
        private ObservableCollection<IPhasorPlot> _plots = new ObservableCollection<IPhasorPlot>();
        private PhasorGrid _grid;


        public PhasorDisplayData() 
        {
            Grid = new PhasorGrid();
            Legend = new PhasorLegend();
        }

        internal PhasorGrid Grid
        {
            get => _grid;
            set
            {
                if (value != null && _grid != value)
                {
                    _grid = value;
                    NotifyPropertyChanged(c_Grid);
                }
            }
        }

        PhasorGrid IPhasorDisplayData.Grid => Grid;

        PhasorLegend IPhasorDisplayData.Legend => Legend;

        internal PhasorLegend Legend
        {
            get => _legend;
            set
            {
                if (value != null && _legend != value)
                {
                    _legend = value;
                    NotifyPropertyChanged(c_Legend);
                }
            }
        }

        ObservableCollection<IPhasorPlot> IPhasorDisplayData.Plots => _plots;

        #region Serialization
        private const string c_Grid = nameof(Grid);
        private const string c_Legend = nameof(Legend);
        private const string c_Averaging = "Averaging";
        private const string c_Plots = "Plots";
        private PhasorLegend _legend;

        public PhasorDisplayData(SerializationInfo info, StreamingContext context)
        {
            // The default passed is the field itself, which is still null here because this
            // constructor does not run the parameterless one. A missing entry therefore leaves the
            // grid or legend null, which the null-conditional calls in DisposeInternal allow for.
            _grid = info.GetValue(c_Grid, _grid);
            _legend = info.GetValue(c_Legend, _legend);
            var tmp = info.GetValue(c_Plots, new List<IPhasorPlot>());
            _plots.Clear();
            // Each stored plot is cast to PhasorPlot, so an element of another IPhasorPlot type
            // throws InvalidCastException.
            foreach (PhasorPlot g in tmp)
            {
                _plots.Add(g);
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Plots are copied into a plain list, matching the List<IPhasorPlot> that the
            // deserializing constructor reads back.
            var tmp = new List<IPhasorPlot>(_plots);
            info.AddValue(c_Grid, _grid);
            info.AddValue(c_Legend, _legend);
            info.AddValue(c_Plots, tmp);
        }
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _grid?.Dispose();
                _legend?.Dispose();
                _plots.Dispose();
            }
            base.DisposeInternal(disposing);
        }
        #endregion
    }
}
