/*
 * Holds a named group of phasors with a normalization mode and value, notifying on each change and
 * saving all four through ISerializable. The group owns its phasors: ClearPhasors empties the
 * collection and disposes each removed phasor, and both deserialization and disposal go through
 * it.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.Core.Property;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// This is a collection of phasors in which we one or 
    /// more groups of phasors in a plot.
    /// </summary>
    public class PhasorGroup :
        PropertyChanged,
        IPhasorGroup,
        ISerializable
    {
        private ObservableCollection<IPhasor> _phasors = new ObservableCollection<IPhasor>();
        private PhasorNormalization _normalize;
        /// <summary>
        /// A new group starts at 15, while the deserializing constructor's default for this field
        /// is 10.
        /// </summary>
        private double _normalizationValue = 15;
        private string _name = string.Empty;

        public ObservableCollection<IPhasor> Phasors => _phasors;

        public PhasorNormalization Normalization
        {
            get => _normalize;
            set
            {
                if (_normalize != value)
                {
                    _normalize = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double NormalizationValue
        {
            get => _normalizationValue;
            set
            {
                if (_normalizationValue != value)
                {
                    _normalizationValue = value;
                    NotifyPropertyChanged();
                }
            }
        }

        string IPhasorGroup.Name
        {
            get => Name;
            set => Name = value;
        }

        internal string Name 
        { 
            get => _name; 
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged();
                }
            }
        }

        #region Serialization

        /// <summary>
        /// These are instance fields rather than constants, but field initializers run before any
        /// constructor body, so they are already set when the deserializing constructor reads them.
        /// </summary>
        string c_Phasors = nameof(Phasors);
        string c_Normalization = nameof(Normalization);
        string c_NormalizationValue = nameof(NormalizationValue);
        string c_Name = nameof(Name);

        public PhasorGroup() { }

        public PhasorGroup(SerializationInfo info, StreamingContext context)
        {
            // Set through the property, so this notifies when the stored name is not empty.
            Name = info.GetValue(c_Name, string.Empty);
            _normalize = info.GetValue(c_Normalization, PhasorNormalization.Off);
            _normalizationValue = info.GetValue(c_NormalizationValue, 10.0);
            var tmp = info.GetValue(c_Phasors, new List<IPhasor>());
            ClearPhasors();
            // Each stored item is cast to Phasor, so any other IPhasor type throws
            // InvalidCastException.
            foreach (Phasor p in tmp)
            {
                _phasors.Add(p);
            }
        }

        private void ClearPhasors()
        {
            // The copy keeps the phasors reachable after Clear, so observers of the collection see
            // them removed before they are disposed.
            var tmp = new List<IPhasor>(_phasors);
            _phasors.Clear();
            foreach (var p in tmp)
            {
                p.Dispose();
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var tmp = new List<IPhasor>(_phasors);
            info.AddValue(c_Phasors, tmp);
            info.AddValue(c_Normalization, _normalize);
            info.AddValue(c_NormalizationValue, _normalizationValue);
            info.AddValue(c_Name, Name);
        }
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                ClearPhasors();
            }
            base.DisposeInternal(disposing);
        }
        #endregion
    }
}
