/*
 * Keeps one data link per trace of a harmonic-analysis layout and exposes their combined data time
 * span and data requests through IReplayDataLink. The nested LinkCollection mirrors the layout's
 * Channels collection, builds each link through the abstract CreateLinkedItem that subclasses
 * supply, and re-raises a link's DataTimeRange and DataSource changes as its own. The controller
 * listens to that collection and caches the start and end it computes; a Count change resets the
 * cache to NaN. The IReplayDataLink getters refill a NaN cache lazily, and data requests are built
 * over a read-only view of the same links.
 */
using Perception.DataSrc.Core.Interfaces;
using Perception.Core.Binding;
using Perception.Interfaces.DisplayLink;
using Perception.DataSrc.Core;
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using System.Collections.ObjectModel;
using Perception.HarmonicAnalysis.Data.Data;
using Perception.Interfaces.Data;
using System.Collections.Specialized;
using System.ComponentModel;
using Perception.Core.Extensions;

namespace Perception.HarmonicAnalysis.Data.Model.Data
{
    internal abstract class DataController : PropertyChanged, IReplayDataLink
    {
        #region Nested Types
        /// <summary>
        /// Immutable holder for a request's start, end and time conversion, exposed only through
        /// explicit IDataRequestInfo members.
        /// </summary>
        private class DataRequestInfo : IDataRequestInfo
        {
            private DataSrc.Core.Time.ITimeConversion _conversion;
            private double _startTime;
            private double _endTime;

            public DataRequestInfo(double start, double end, DataSrc.Core.Time.ITimeConversion timeconversion)
            {
                _startTime = start;
                _endTime = end;
                _conversion = timeconversion;
            }

            DataSrc.Core.Time.ITimeConversion IDataRequestInfo.TimeConversion
            {
                get
                {
                    return _conversion;
                }
            }

            double IDataRequestInfo.StartTime
            {
                get { return _startTime; }
            }

            double IDataRequestInfo.EndTime
            {
                get { return _endTime; }
            }
        }

        /// <summary>
        /// Link list kept in step with the layout's traces; it subscribes to every link it creates
        /// and unsubscribes on removal and on dispose, so a discarded link does not keep raising
        /// events into this collection.
        /// </summary>
        private class LinkCollection :
            ConcurrentLinkedObservableCollection<IHATrace, IHarmonicsTraceDataLink>
        {
            private IPoolEntryProvider _provider;
            private DataController _controller;

            public LinkCollection(DataController controller, ReadOnlyObservableCollection<IHATrace> traces,
                IPoolEntryProvider provider)
            {
                _controller = controller;
                _provider = provider;
                Attach((INotifyCollectionChanged)traces);
            }

            /// <summary>
            /// Unsubscribes from the links still held before the base disposal; links removed
            /// earlier were already unhooked in RemoveItem.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    foreach (IHarmonicsTraceDataLink linkItem in this)
                    {
                        UnhookPropertyChanged(linkItem, OnLinksPropertyChanged);
                    }
                }

                base.Dispose(disposing);
            }
            /// <summary>
            /// Delegates construction to the controller so subclasses choose the link type, then
            /// subscribes before handing the link back so none of its time-range changes are
            /// missed.
            /// </summary>
            protected override IHarmonicsTraceDataLink CreateLinkedItem(IHATrace item)
            {
                IHarmonicsTraceDataLink tempValue = _controller.CreateLinkedItem(item, _provider);
                HookPropertyChanged(tempValue, OnLinksPropertyChanged);
                return tempValue;
            }

            /// <summary>
            /// The handler is unhooked before the base removal because this[index] no longer refers
            /// to that link afterwards.
            /// </summary>
            protected override void RemoveItem(int index)
            {
                UnhookPropertyChanged(this[index], OnLinksPropertyChanged);
                base.RemoveItem(index);
            }

            /// <summary>
            /// Union of all links' ranges: the smallest non-NaN start and the largest non-NaN end,
            /// each falling back to 0 when no link has one. Example: ranges (2,5), (NaN,8) and
            /// (1,NaN) give (1,8), and an empty collection gives (0,0).
            /// </summary>
            internal TimeRange DataTimeRange
            {
                get
                {
                    // The whole scan runs under SyncRoot, so it is serialized with any other code
                    // that takes the collection's lock.
                    lock (SyncRoot)
                    {
                        double? startTimeNullable = null;
                        double? endTimeNullable = null;

                        foreach (IHarmonicsTraceDataLink linkItem in this)
                        {
                            TimeRange timeRange = linkItem.DataTimeRange;

                            if (!double.IsNaN(timeRange.Start))
                            {
                                if (!startTimeNullable.HasValue ||
                                   timeRange.Start < startTimeNullable.Value)
                                {
                                    startTimeNullable = timeRange.Start;
                                }
                            }

                            if (!double.IsNaN(timeRange.End))
                            {
                                if (!endTimeNullable.HasValue ||
                                timeRange.End > endTimeNullable.Value)
                                {
                                    endTimeNullable = timeRange.End;
                                }
                            }
                        }

                        return new TimeRange((startTimeNullable.HasValue ? startTimeNullable.Value : 0),
                            (endTimeNullable.HasValue ? endTimeNullable.Value : 0));
                    }
                }
            }

            /// <summary>
            /// Only the two properties the controller reacts to are forwarded, re-raised as the
            /// collection's own PropertyChanged under the original name.
            /// </summary>
            private void OnLinksPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "DataTimeRange" ||
                    e.PropertyName == "DataSource")
                {
                    OnPropertyChanged(e);
                }
            }
        }
        #endregion

        private LinkCollection _dataLinks;
        private ReadOnlyObservableCollection<IHarmonicsTraceDataLink> _readonlyLinks;
        /// <summary>
        /// Cached span of the links' data; NaN means not yet computed or invalidated by a Count
        /// change.
        /// </summary>
        private double _dataStart = double.NaN;
        private double _dataEnd = double.NaN;

        /// <summary>
        /// The read-only wrapper is a view over _dataLinks, not a copy, so requests created later
        /// also see links added after construction.
        /// </summary>
        public DataController(IHADisplayLayout layout, IPoolEntryProvider provider)
        {
            _dataLinks = new LinkCollection(this, layout.Channels, provider);

            _readonlyLinks = new ReadOnlyObservableCollection<IHarmonicsTraceDataLink>(
                _dataLinks);
            HookPropertyChanged(_dataLinks, OnDataChanged);
        }

        /// <summary>
        /// Each call returns a new DataRequest over the current links for the window and time
        /// conversion in the given info.
        /// </summary>
        internal IDataRequest CreateDataRequest(IDataRequestInfo request)
        {
            return new DataRequest(_readonlyLinks,
                request);
        }

        #region IReplayDataLink Members

        IDataRequest IReplayDataLink.CreateDataRequest(IDataRequestInfo request)
        {
            return CreateDataRequest(request);
        }

        #endregion

        /// <summary>
        /// Unhooks first so disposing the collection cannot call back into OnDataChanged.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_dataLinks, OnDataChanged);
                _dataLinks.Dispose();
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// DataTimeRange recomputes and stores the span, which raises events only for bounds that
        /// moved. DataSource re-raises DataStartTime without a new value so listeners re-read.
        /// Count resets both bounds to NaN so the IReplayDataLink getters recompute on their next
        /// read.
        /// </summary>
        private void OnDataChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            if (propertyName == "DataTimeRange")
            {
                TimeRange range = _dataLinks.DataTimeRange;
                DataStartTime = range.Start;
                DataEndTime = range.End;
            }
            else if (propertyName == "DataSource")
            {
                NotifyPropertyChanged("DataStartTime");
            }
            else if (propertyName == "Count")
            {
                DataStartTime = double.NaN;
                DataEndTime = double.NaN;
            }
        }

        private double DataStartTime
        {
            get
            {
                return _dataStart;
            }

            set
            {
                // NaN == NaN is false, so the explicit NaN test is needed to keep a NaN-to-NaN
                // assignment from raising a notification on every Count reset.
                if ((double.IsNaN(_dataStart) && double.IsNaN(value)) ||
                    _dataStart == value)
                {
                    return;
                }

                _dataStart = value;
                NotifyPropertyChanged("DataStartTime");
            }
        }

        private double DataEndTime
        {
            get
            {
                return _dataEnd;
            }

            set
            {
                if ((double.IsNaN(_dataEnd) && double.IsNaN(value)) ||
                    _dataEnd == value)
                {
                    return;
                }

                _dataEnd = value;
                NotifyPropertyChanged("DataEndTime");
            }
        }

        #region IReplayDataLink Members

        double IReplayDataLink.DataStartTime
        {
            get
            {
                // Fills the cache without raising a notification. When no link has a start this
                // caches 0, which is then kept until a DataTimeRange or Count change arrives.
                if (double.IsNaN(_dataStart))
                {
                    _dataStart = _dataLinks.DataTimeRange.Start;
                }

                return _dataStart;
            }
        }

        double IReplayDataLink.DataEndTime
        {
            get
            {
                // Same lazy fill as the start, taken from the end of the union.
                if (double.IsNaN(_dataEnd))
                {
                    _dataEnd = _dataLinks.DataTimeRange.End;
                }

                return _dataEnd;
            }
        }

        object IReplayDataLink.Data
        {
            get
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Factory used by LinkCollection.CreateLinkedItem to build the link for one trace with the
        /// shared provider.
        /// </summary>
        internal abstract IHarmonicsTraceDataLink CreateLinkedItem(IHATrace item, IPoolEntryProvider provider);
    }
}
