/*
 * A read-only live view of an IPhasorGroup. Name and the normalization settings are read from the
 * source, and their setters discard the value. Phasors is a linked collection of PhasorLive
 * wrappers that can carry calculated values. Source notifications are re-raised unchanged, and
 * disposal unhooks them and disposes the linked collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Live subsystem handler.
    /// </summary>
    internal class PhasorGroupLive :
        PropertyChanged,
        IPhasorGroup
    {
        private IPhasorGroup _src;
        private PhasorObservableCollection _collection;

        public PhasorGroupLive(IPhasorGroup src) : base()
        {
            _src = src;
            // Built over the source's own Phasors collection, with CreateLinkedItem supplying a
            // PhasorLive for a source phasor.
            _collection = new PhasorObservableCollection(_src.Phasors);
            HookPropertyChanged(src, OnPropertyChanged);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_src, OnPropertyChanged);
                _collection.Dispose();
            }
            base.DisposeInternal(disposing);
        }


        /// <summary>
        /// Collection of phasors that are linked to live phasors.
        /// </summary>
        private class PhasorObservableCollection :
            LinkedObservableCollection<IPhasor>
        {
            public PhasorObservableCollection(ObservableCollection<IPhasor> src) : base(src)
            {
            }

            protected override IPhasor CreateLinkedItem(IPhasor src) 
                => new PhasorLive(src);
        }

        // Promote the properties in the class and throw away setters.

        string IPhasorGroup.Name
        {
            get => _src.Name;
            // Writes are dropped, leaving the source group's name unchanged; the two setters below
            // behave the same way.
            set { }
        }
        PhasorNormalization IPhasorGroup.Normalization
        {
            get => _src.Normalization;
            set { }
        }
        double IPhasorGroup.NormalizationValue
        {
            get => _src.NormalizationValue;
            set { }
        }

        ObservableCollection<IPhasor> IPhasorGroup.Phasors
            => _collection;
    }
}
