/*
 * Holds one plot's phasor groups in an observable collection, saves them as a plain list through
 * ISerializable, and disposes the collection along with the plot.
 */
using System.Runtime.Serialization;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PhasorData.Model
{
    public class PhasorPlot :
        Core.Property.PropertyChanged,
        IPhasorPlot,
        ISerializable
    {
        private ObservableCollection<IPhasorGroup> _groups = new ObservableCollection<IPhasorGroup>();

        public PhasorPlot() { }

        ObservableCollection<IPhasorGroup> IPhasorPlot.Groups
            => Groups;

        internal ObservableCollection<IPhasorGroup> Groups
            => _groups;


        #region Serialization
        private const string c_Groups = nameof(Groups);

        /// <summary>
        /// Private is enough for an ISerializable constructor, which serialization finds by
        /// reflection. Each stored group is cast to PhasorGroup, so another IPhasorGroup type
        /// throws InvalidCastException.
        /// </summary>
        private PhasorPlot(SerializationInfo info, StreamingContext context)
        {
            var tmp = info.GetValue(c_Groups, new List<IPhasorGroup>());
            _groups.Clear();
            foreach (PhasorGroup g in tmp)
            {
                _groups.Add(g);
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A list copy matches the List<IPhasorGroup> that the constructor reads back.
            var tmp = new List<IPhasorGroup>(_groups);
            info.AddValue(c_Groups, tmp);
        }
        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _groups.Dispose();
            }
            base.DisposeInternal(disposing);
        }
    }
}
