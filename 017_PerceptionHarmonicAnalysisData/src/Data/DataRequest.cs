/*
 * Loads one harmonics frame per trace for a requested time window and hands it to the traces.
 * DataRequest keeps a RequestCollection that follows the observable trace list and holds one
 * BlobDataRequest per trace link. StartAsync runs Start on a worker thread; Start loads every
 * trace in parallel and sets a state that can only rise. ApplyData then writes each loaded byte
 * frame into its trace, and once the state is past InProcess a trace that loads later applies its
 * frame by itself. GetNextAndPrevious and GetCurrent merge the per-trace times into the nearest
 * frame times and the span of data now shown.
 */
namespace Perception.HarmonicAnalysis.Data.Data
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Perception.Core.Binding;
    using Perception.Core.Extensions;
    using Perception.Core.Numerics;
    using Perception.Core.Property;
    using Perception.DataSrc.Core.Interfaces;
    using Perception.HarmonicAnalysis.Data.Interfaces;
    using Perception.HarmonicAnalysis.Data.Model;
    using Perception.Interfaces.Data;
    using RecordingInterface;

    public class DataRequest : PropertyChanged, IDataRequest, IDataRequestEx
    {
        /// <summary>
        /// One BlobDataRequest per trace link, kept in step with the trace collection. It is set to
        /// null on dispose, which is why every reader uses ?. first.
        /// </summary>
        private RequestCollection _requests;
        private DataRequestState _state;
        private IDataRequestInfo _info;


        /// <summary>
        /// The setter only moves the state upward; an equal or lower value is ignored and sends no
        /// change notice. For example, once the state is Success, setting InProcess leaves it at
        /// Success.
        /// </summary>
        private DataRequestState State
        {
            get { return _state; }
            set
            {
                if (_state < value)
                {
                    _state = value;
                    NotifyPropertyChanged(nameof(State));
                }
            }
        }

        DataRequestState IDataRequest.State
        {
            get { return this.State; }
        }

        public IDataRequestInfo Info
        {
            get { return _info; }
        }

        /// <summary>
        /// _info is assigned before the collection is built because each BlobDataRequest reads
        /// request.Info in its constructor, and items can be created while the collection attaches.
        /// </summary>
        public DataRequest(ReadOnlyObservableCollection<IHarmonicsTraceDataLink> traces, IDataRequestInfo info)
        {
            _info = info;
            _requests = new RequestCollection(traces, this);
        }

        protected override void DisposeInternal(bool disposing)
        {
            // The collection is released only on an explicit dispose; the base class finishes the
            // cleanup in both cases.
            if (disposing)
            {
                (_requests as System.Collections.IEnumerable)?.Dispose();
                _requests = null;
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// The blocking Start, which waits with Task.WaitAll, runs on a pool task so the caller can
        /// await it instead of blocking.
        /// </summary>
        async Task IDataRequest.StartAsync()
        {
            await Task.Factory.StartNew(() => Start());
        }

        /// <summary>
        /// Moves to InProcess first, then loads every trace in parallel and blocks until all are
        /// done. Any trace with data gives Success, or PartiallyLoaded when another trace returned
        /// false; none at all, including an empty trace list, gives NoDataObtained.
        /// </summary>
        private void Start()
        {
            this.State = DataRequestState.InProcess;
            var tasks = new List<Task<bool>>();
            // A copy taken under the collection lock, so traces added or removed during loading do
            // not disturb the loop; traces added later start their own load from the
            // BlobDataRequest constructor.
            var requests = _requests?.GetReadOnlyCollection();

            if (requests != null)
            {
                foreach (BlobDataRequest request in requests)
                {
                    tasks.Add(request.GetDataAsync());
                }
            }

            bool noData = false;
            bool gotData = false;
            var taskArray = tasks.ToArray();
            // If any GetData throws, WaitAll throws an AggregateException and the state stays at
            // InProcess.
            Task.WaitAll(taskArray);

            // Example: three traces that return true, false and true set both flags, which gives
            // PartiallyLoaded.
            foreach (var task in tasks)
            {
                if (task.Result == false)
                {
                    noData = true;
                }
                else
                {
                    gotData = true;
                }
            }

            if (gotData)
            {
                this.State = noData ? DataRequestState.PartiallyLoaded : DataRequestState.Success;
            }
            else
            {
                this.State = DataRequestState.NoDataObtained;
            }
        }

        /// <summary>
        /// Raises the state to at least Success before pushing the loaded frames into every trace;
        /// because State only rises, a higher state stays as it is.
        /// </summary>
        void IDataRequest.ApplyData()
        {
            if (this.State < DataRequestState.Success)
            {
                this.State = DataRequestState.Success;
            }
            var requests = _requests?.GetReadOnlyCollection();
            if (requests != null)
            {
                foreach (BlobDataRequest request in requests)
                {
                    request.ApplyData();
                }
            }
        }

        /// <summary>
        /// Takes the earliest next time and the latest previous time over all traces and skips NaN
        /// values; a result stays NaN when no trace has one. Example: next values 2.0 and 1.5 with
        /// previous values 0.4 and NaN give next 1.5 and previous 0.4.
        /// </summary>
        void IDataRequestEx.GetNextAndPrevious(out double next, out double previous)
        {

            next = double.NaN;
            previous = double.NaN;
            var requests = _requests?.GetReadOnlyCollection();
            if (requests != null)
            {
                foreach (BlobDataRequest request in requests)
                {
                    request.GetNextAndPrevious(out double tryNext, out double tryPrevious);
                    if (double.IsNaN(tryNext) == false)
                    {
                        if (double.IsNaN(next)
                            || tryNext < next)
                        {
                            next = tryNext;
                        }
                    }

                    if (double.IsNaN(tryPrevious) == false)
                    {
                        if (double.IsNaN(previous)
                            || tryPrevious > previous)
                        {
                            previous = tryPrevious;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the frames now shown into one span: the smallest start and the largest end,
        /// ignoring traces without data, so the span can be NaN.
        /// </summary>
        void IDataRequestEx.GetCurrent(out double start, out double end)
        {
            start = double.NaN;
            end = double.NaN;
            var requests = _requests?.GetReadOnlyCollection();
            if (requests != null)
            {
                foreach (BlobDataRequest request in requests)
                {
                    request.GetCurrent(out double tryStart, out double tryEnd);
                    if (double.IsNaN(tryStart) == false)
                    {
                        if (double.IsNaN(start)
                            || tryStart < start)
                        {
                            start = tryStart;
                        }
                    }

                    if (double.IsNaN(tryEnd) == false)
                    {
                        if (double.IsNaN(end)
                            || tryEnd > end)
                        {
                            end = tryEnd;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the frame for one trace into _bytes and keeps it there until ApplyData, and also
        /// records the chunk times just before and just after the window start.
        /// </summary>
        internal class BlobDataRequest
        {
            double _next = double.NaN;
            double _prev = double.NaN;
            static byte[] empty = new byte[0];
            /// <summary>
            /// The shared zero-length array stands for "no frame"; ApplyData checks its length.
            /// </summary>
            byte[] _bytes = empty;
            IHarmonicsTraceDataLink _traceLink;
            IDataRequestInfo _info;
            DataRequest _request;

            public BlobDataRequest(IHarmonicsTraceDataLink item, DataRequest request)
            {
                _traceLink = item;
                _info = request.Info;
                _request = request;
                // A trace added after loading has begun starts loading at once. Its task is not
                // awaited, so its result does not count toward the outcome of Start.
                if (_request.State != default(DataRequestState))
                {
                    this.GetDataAsync();
                }
            }


            internal Task<bool> GetDataAsync()
            {
                return Task<bool>.Factory.StartNew(() => GetData());
            }

            private bool GetData()
            {
                // These are reset so a repeated load does not keep the frame or times from an
                // earlier window.
                _next = double.NaN;
                _prev = double.NaN;
                _bytes = empty;

                var dataSource = _traceLink.DataSource;
                if (dataSource == null)
                {
                    return false;
                }
                // The absolute start and end are converted into the data source's relative time,
                // then the read is widened by 0.3 on each side. For a window of 10 to 11 the read
                // covers 9.7 to 11.3, so chunks just outside the window can be found.
                var relTimes = _info.TimeConversion.GetRelativeTime(dataSource, new double[] { _info.StartTime, _info.EndTime });
                dataSource.Data(relTimes[0] - 0.3/*Overlap length*/, relTimes[1] + 0.3, out object value);

                var segs = value as IDataSegments;
                IDataSegment segment = null;
                // Only the segment at index 1 is read; the blob loop below also counts from 1 up
                // to BlobCount.
                if (segs != null && segs.Count >= 1)
                {
                    segment = segs[1];
                }

                var blob = segment as RecordingInterface.IBlobSegment;
                if (blob != null)
                {
                    // these are consecutive increasing in time
                    var count = blob.BlobCount;

                    for (int i = 1; i <= count; i++)
                    {
                        value = blob.GetBlob(i);
                        var data = value as byte[];
                        // The first 8 bytes of each blob hold its time as a double.
                        var chunkTime = BitConverter.ToDouble(data, 0);
                        // The cases are read as before (-1), at (0) or after (1) the window start,
                        // with a tolerance of 0.05.
                        var result = FloatCompare.Compare(chunkTime, relTimes[0], 0.05);
                        switch (result)
                        {
                            // The blobs rise in time, so the last earlier chunk wins and becomes
                            // both the frame and _prev. Example with a window of 10 to 11 and
                            // chunks at 9.9, 10.5 and 11.2: the frame is 9.9, _prev is 9.9 and
                            // _next is 10.5.
                            case -1:
                                _bytes = value as byte[];
                                _prev = chunkTime;
                                break;
                            // A chunk that matches the start becomes the frame but leaves _prev
                            // unchanged.
                            case 0:
                                _bytes = value as byte[];
                                break;
                            case 1:
                                // Only the first later chunk sets _next. It becomes the frame only
                                // if it lies before the window end and no earlier chunk set _prev.
                                // Example: with chunks at 10.5 and 11.2 only, the frame is 10.5.
                                if (double.IsNaN(_next))
                                {
                                    _next = chunkTime;
                                    var res2 = FloatCompare.Compare(chunkTime, relTimes[1], 0.05);
                                    if (res2 < 0 && double.IsNaN(_prev))
                                    {
                                        _bytes = value as byte[];
                                    }
                                }
                                break;
                        }
                    }
                }

                // Once the request is beyond InProcess the frame is applied at once, as happens for
                // traces added later.
                if(_request.State > DataRequestState.InProcess)
                {
                    this.ApplyData();
                }
                // The result is true whenever a data source exists, even if no blob was found;
                // only a missing data source counts as no data in Start.
                return true;
            }

            internal void ApplyData()
            {
                // With no frame the trace gets HarmonicsData.Empty, which GetCurrent treats as no
                // data.
                if (_bytes.Length == 0)
                {
                    _traceLink.Trace.Data = HarmonicsData.Empty;
                    return;
                }
                _traceLink.Trace.Data = new HarmonicsData(_bytes);
            }

            internal void GetNextAndPrevious(out double next, out double previous)
            {
                next = _next;
                previous = _prev;
            }

            internal void GetCurrent(out double start, out double end)
            {
                start = double.NaN;
                end = double.NaN;
                // This reads the data currently on the trace, not _bytes, so it reflects only
                // frames that have been applied.
                var data = _traceLink?.Trace?.Data;
                if (data != null && data != HarmonicsData.Empty)
                {
                    start = data.Time;
                    end = data.EndTime;
                }
            }
        }

        /// <summary>
        /// Keeps one BlobDataRequest for each trace link in the observed collection; the base class
        /// creates an item through CreateLinkedItem.
        /// </summary>
        internal class RequestCollection : ConcurrentLinkedObservableCollection<IHarmonicsTraceDataLink, BlobDataRequest>
        {
            private DataRequest _request;


            public RequestCollection(System.Collections.Specialized.INotifyCollectionChanged collection, DataRequest request)
            {
                _request = request;
                // Attach hooks this collection to changes in the observed trace collection.
                this.Attach(collection);
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
            }

            protected override BlobDataRequest CreateLinkedItem(IHarmonicsTraceDataLink item)
            {
                var bdr = new BlobDataRequest(item, _request);

                return bdr;
            }

            /// <summary>
            /// Copies the items under SyncRoot so callers can enumerate a fixed list while traces
            /// change on other threads.
            /// </summary>
            public ReadOnlyCollection<BlobDataRequest> GetReadOnlyCollection()
            {
                lock (base.SyncRoot)
                {
                    var list = new List<BlobDataRequest>();
                    list.AddRange(this);

                    return new ReadOnlyCollection<BlobDataRequest>(list);
                }
            }
        }
    }
}
