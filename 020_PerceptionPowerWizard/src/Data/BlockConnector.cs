/*
 * Models a block's input or output port as a wrapper around a measurement point that it creates
 * and names in its constructor. It forwards the point's Name, Valid and Identifier changes as its
 * own property notifications, and it holds an observable list of the links attached to it. On
 * dispose it raises its Disposing event first and detaches from the measurement point. It then
 * removes itself from the owning block's Inputs and Outputs and releases its links and the point.
 * Custom serialization stores the owning block, the links and the point, and re-hooks the point's
 * notifications after loading.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using Perception.PowerWizard.Interfaces;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.Core.Property;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// A block connector wraps a measurement point that interfaces with
    /// data source variables and is used as an input or output port of a block.
    /// </summary>
    [Serializable]
    public class BlockConnector
        : PropertyChanged,
          IPWBlockConnector,
          ISerializable,
          IPWDisposing
    {
        /// <summary>
        /// Owning block, handed in at construction; disposal uses it to remove this connector from
        /// the block's port lists.
        /// </summary>
        private IPWBlock _block = null;
        private IPWMeasurementPoint _measurementPoint = null;

        private const string serBlock = "BlockConnector.Block";
        private const string serConections = "BlockConnector.Connections";
        private const string serMeasurementPoint = "BlockConnector.MeasurementPoint";

        /// <summary>
        /// Links add and remove themselves here through BlockConnectorLink's Source and Destination
        /// setters; this class only exposes, serializes and disposes the list.
        /// </summary>
        private ObservableCollection<IPWBlockConnectorLink> _connections = new ObservableCollection<IPWBlockConnectorLink>();

        /// <summary>
        /// The measurement point is created with this connector as its argument and then hooked, so
        /// its Name, Valid and Identifier changes are raised again by this connector.
        /// </summary>
        public BlockConnector(IPWBlock block, string connectorName)
        {
            _block = block;
            _measurementPoint = new MeasurementPoint(this);
            _measurementPoint.Name = connectorName;
            HookMeasurementPoint(_measurementPoint);
        }

        #region Communication

        IPWBlock IPWBlockConnector.Block => _block;

        string IPWBlockConnector.Name
        {
            get => _measurementPoint?.Name;
            set
            {
                if (_measurementPoint != null)
                {
                    _measurementPoint.Name = value;
                }
            }
        }

        /// <summary>
        /// Without a measurement point, for example after disposal, the connector reports itself as
        /// not valid.
        /// </summary>
        bool IPWBlockConnector.Valid => _measurementPoint == null ? false : _measurementPoint.Valid;

        string IPWBlockConnector.Identifier => _measurementPoint?.Identifier;

        IPWMeasurementPoint IPWBlockConnector.MeasurementPoint => _measurementPoint;

        ObservableCollection<IPWBlockConnectorLink> IPWBlockConnector.Connections => _connections;

        #endregion

        #region Dispose

        private event EventHandler _disposing;

        event EventHandler IPWDisposing.Disposing
        {
            add { _disposing += value; }
            remove { _disposing -= value; }
        }

        private void NotifyDisposing()
        {
            _disposing?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Serialiaztion

        protected BlockConnector(SerializationInfo info, StreamingContext context) : base()
        {
            // Links fall back to an empty list when missing, then are wrapped in a new observable
            // collection; the point must be hooked here because the public constructor does not
            // run on deserialization.
            _block = info.GetValue<IPWBlock>(serBlock, _block);
            var e = info.GetValue<List<IPWBlockConnectorLink>>(serConections, new List<IPWBlockConnectorLink>());
            _connections = new ObservableCollection<IPWBlockConnectorLink>(e);
            _measurementPoint = info.GetValue(serMeasurementPoint, _measurementPoint);
            HookMeasurementPoint(_measurementPoint);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serBlock, _block, typeof(IPWBlock));
            // The links are copied into a plain List because that is the type declared for the
            // stored value and the type read back.
            var e = new List<IPWBlockConnectorLink>(_connections);
            info.AddValue(serConections, e, typeof(List<IPWBlockConnectorLink>));
            info.AddValue(serMeasurementPoint, _measurementPoint, typeof(IPWMeasurementPoint));
        }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Disposing is raised before any field is cleared, so handlers can still read
                // Block and MeasurementPoint.
                NotifyDisposing();

                UnhookMeasurementPoint(_measurementPoint);
                // No input or output direction is stored in this class, so removal is tried on
                // both of the block's lists.
                _block?.Inputs?.Remove(this);
                _block?.Outputs?.Remove(this);
                // The collection-level Dispose from the core extensions runs before Clear; after
                // the fields are nulled, Name and Identifier return null and Connections returns
                // null.
                _connections?.Dispose();
                _connections?.Clear();
                if (_measurementPoint != null)
                {
                    _measurementPoint.Dispose();
                }
                _block = null;
                _connections = null;
                _measurementPoint = null;
            }
            // The base class cleanup runs last, after this connector's own references are
            // released.
            base.DisposeInternal(disposing);
        }
        #region Measuremnet point notifications

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            var notify = measurementPoint as INotifyPropertyChanged;
            if (notify != null)
            {
                notify.PropertyChanged += OnMeasurementPointPropertyChanged;
            }
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            var notify = measurementPoint as INotifyPropertyChanged;
            if (notify != null)
            {
                notify.PropertyChanged -= OnMeasurementPointPropertyChanged;
            }
        }

        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three property names are forwarded; any other change on the measurement
            // point is ignored.
            switch (e.PropertyName)
            {
                case "Name":
                    NotifyPropertyChanged("Name");
                    break;
                case "Valid":
                    NotifyPropertyChanged("Valid");
                    break;
                case "Identifier":
                    NotifyPropertyChanged("Identifier");
                    break;
            }
        }

        #endregion
    }
}
