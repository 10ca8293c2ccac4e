/*
 * Joins a source connector to a destination connector and keeps each connector's Connections list
 * in step with the link. Setting Source or Destination goes through a helper that removes the link
 * from the old connector's list and adds it to the new one's list. The helper refuses a connector
 * that already sits on the other end. Disposal sets both ends to null, which unregisters the link
 * from both connectors. Deserialization restores the two ends without touching any list.
 */
using System;
using System.Runtime.Serialization;

using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Data structure that connects block connectors
    /// </summary>
    [Serializable]
    public class BlockConnectorLink
        : IPWBlockConnectorLink,
          IDisposable,
          ISerializable
    {
        /// <summary>
        /// Either end may be null; each non-null end lists this link in its Connections once it has
        /// been set through the setters.
        /// </summary>
        private IPWBlockConnector _source = null;
        private IPWBlockConnector _destination = null;

        private const string serSource = "BlockConnectorLink.Source";
        private const string serDestination = "BlockConnectorLink.Destination";

        public BlockConnectorLink()
        {
        }

        #region IPWBlockConnectorLink

        IPWBlockConnector IPWBlockConnectorLink.Source
        {
            get => _source;
            set
            {
                // Assigning the current connector again does nothing, so the link is not removed
                // from and re-added to the same list.
                if (value != _source)
                {
                    SetNewSource(value);
                }
            }
        }

        IPWBlockConnector IPWBlockConnectorLink.Destination
        {
            get => _destination;
            set
            {
                if (value != _destination)
                {
                    SetNewDestination(value);
                }
            }
        }

        #endregion
        private void SetNewSource(IPWBlockConnector blockConnector)
        {
            // A connector already used as destination is silently rejected: with Source A and
            // Destination B, setting Source to B leaves A in place. Null always passes, which is
            // how disposal detaches the link.
            if (blockConnector is not null)
            {
                if (blockConnector == _destination)
                {
                    return;
                }
            }

            // The old source is detached before the field changes, and only if its list exists and
            // holds this link.
            if (_source is not null)
            {
                if (_source.Connections is not null)
                {
                    if (_source.Connections.Contains(this))
                    {
                        _source.Connections.Remove(this);
                    }
                }
            }
            _source = blockConnector;
            // Registering with the new source makes the link reachable from that connector's side.
            if (_source is not null)
            {
                if (_source.Connections is not null)
                {
                    _source.Connections.Add(this);
                }
            }
        }

        private void SetNewDestination(IPWBlockConnector blockConnector)
        {
            if (blockConnector is not null)
            {
                // Same rule in the other direction: with Source A, setting Destination to A is
                // ignored.
                if (blockConnector == _source)
                {
                    return;
                }
            }

            if (_destination is not null)
            {
                if (_destination.Connections is not null)
                {
                    if (_destination.Connections.Contains(this))
                    {
                        _destination.Connections.Remove(this);
                    }
                }
            }
            _destination = blockConnector;
            if (_destination is not null)
            {
                if (_destination.Connections is not null)
                {
                    _destination.Connections.Add(this);
                }
            }

        }
        protected BlockConnectorLink(SerializationInfo info, StreamingContext context)
        {
            // Fields are assigned directly instead of through the setters, so no Connections list
            // changes; BlockConnector stores and reloads its own links list.
            _source  = info.GetValue(serSource, _source);
            _destination  = info.GetValue(serDestination, _destination);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serSource, _source, typeof(IPWBlockConnector));
            info.AddValue(serDestination, _destination, typeof(IPWBlockConnector));
        }

        #region IDisposable Support
        bool _disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Destination is cleared before source, and both go through the null path of the helpers,
        /// which removes the link from each connector's list.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                SetNewDestination(null);
                SetNewSource(null);
            }
        }

        private void Dispose(bool disposing)
        {
            // The flag turns every Dispose call after the first into a no-op.
            if (!_disposedValue)
            {
                DisposeInternal(disposing);
                _disposedValue = true;
            }
        }
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
