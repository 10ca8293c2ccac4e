/*
 * Wraps a pool entry in a reference-counted subscription that can be started and stopped, and
 * turns the segments its data source returns into sections and min/max sample blocks. The
 * constructor hooks the pool entry's rename, type, property, data-source and info events. Start
 * then asks the subclass to create a subscription whose data-added events are forwarded through
 * DataAdded, and Stop or a data-source change tears it down again. The base class caches the
 * subscription's data source and its TimeMarks source, and clears both whenever the subscription
 * is cancelled. MinMaxSubscription reads each segment as min/max pairs, either reduced by a factor
 * of two or with explicit times, merges segments that continue each other, and orders each pair so
 * consecutive values join up.
 */
using DataSrcManager;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.Win32;
using RecordingInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using IDataSrc = RecordingInterface.IDataSrc;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal abstract partial class SubscriptionBase : ISubscriptionBase
    {
        private object m_DatasourceLock = new object();
        /// <summary>
        /// The entry passed to the constructor. Its events stay hooked for the object's whole life,
        /// and it is disposed along with this object.
        /// </summary>
        private IPoolEntryEx m_PoolEntry = null;
        /// <summary>
        /// Subscription made from m_PoolEntry by Start, and null while stopped. Hook and UnHook
        /// compare against this field to pick which set of events to attach, so it must be assigned
        /// before Hook and cleared only after UnHook.
        /// </summary>
        private IPoolEntryEx m_Subscription = null;
        /// <summary>
        /// Cached data source of m_Subscription. CreateSubscription or GetDataSource fills it, and
        /// CancelSubscription clears it.
        /// </summary>
        private IDataSrc m_DataSource = null;
        /// <summary>
        /// Cached TimeMarks source found by GetTimeMarksDS. It is reset on cancellation so that a
        /// rebuilt subscription is looked up afresh.
        /// </summary>
        private IDataSrc m_TimeMarksDS = null;
        /// <summary>
        /// Starts at one for the creator. Each AddRef needs a matching Release, and the Release
        /// that reaches zero disposes the object.
        /// </summary>
        private int m_RefCount = 1;
        private bool m_Disposed = false;
        private bool m_Disposing = false;
        /// <summary>
        /// Read and written under lock(this) in Start, Stop and the data-source-changed handler, so
        /// each transition creates or tears down the subscription at most once.
        /// </summary>
        private bool m_Started = false;

        /// <summary>
        /// Step between the samples read from each segment in GetData. Values above one shrink the
        /// number of samples requested.
        /// </summary>
        protected abstract int ReductionFactor { get; }

        /// <summary>
        /// Creates the subscription for the given entry. The result becomes m_Subscription and is
        /// expected to expose a DataSource.
        /// </summary>
        protected abstract IPoolEntryEx CreateSubscriptionInternal(IPoolEntryEx poolEntry);

        /// <summary>
        /// Pushes the current Interval and History into an existing subscription. SetLength calls
        /// it with m_Subscription, which is null before Start.
        /// </summary>
        protected abstract void ModifySubScriptionInternal(IPoolEntryEx subscription);
        

        /// <summary>
        /// Only stores the settings and hooks the pool entry's events; no subscription exists until
        /// Start. pe must not be null, since its Name is read here.
        /// </summary>
        protected SubscriptionBase(PoolEntryEx pe, string groupName, double history, double length, double interval)
        {
            m_PoolEntry = pe;
            Name = m_PoolEntry.Name;
            GroupName = groupName;
            History = history;
            Length = length;
            Interval = interval;
            Hook(m_PoolEntry);
        }

        /// <summary>
        /// The finalizer path only clears the event handlers; the pool entry and the subscription
        /// are left alone.
        /// </summary>
        ~SubscriptionBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected bool IsDisposed
        {
            get { return m_Disposed; }
        }

        protected bool IsDisposing
        {
            get { return m_Disposing; }
        }

        /// <summary>
        /// Guarded by m_Disposed, so a second call does nothing. Handlers are cleared first so that
        /// no DataAdded or EntryRenamed reaches listeners while teardown runs. On the disposing
        /// path the pool entry is unhooked and disposed, and then Stop unhooks and cancels the
        /// subscription.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;
            m_Disposing = true;
            DataAdded = null;
            EntryRenamed = null;
            if (disposing)
            {
                UnHook(m_PoolEntry);
                m_PoolEntry.Dispose();
                Stop();
            }
            m_Disposed = true;
            m_Disposing = false;
        }

        public double SampleRate { get; set; }

        public String Name { get; private set; }

        public String GroupName { get; private set; }

        protected double Length { get; set; }

        protected double Interval { get; set; }

        protected double History { get; set; }


        /// <summary>
        /// Asserts that the count is still positive, so a late AddRef does not revive an object
        /// that was already released and disposed.
        /// </summary>
        public void AddRef()
        {
            percLib32.PERC_ASSERT_ERROR(m_RefCount > 0, "");
            System.Threading.Interlocked.Increment(ref m_RefCount);
        }


        /// <summary>
        /// Returns true only for the call that takes the count to zero and disposes. For example,
        /// after one AddRef the first Release returns false and the second returns true.
        /// </summary>
        public bool Release()
        {
            int newRefCount = System.Threading.Interlocked.Decrement(ref m_RefCount);
            if (newRefCount == 0)
            {
                Dispose();
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Calling Start again while started does nothing. The subscription is created before Hook
        /// so that Hook finds it equal to m_Subscription and attaches the data-added and property
        /// handlers.
        /// </summary>
        public void Start()
        {
            lock (this)
            {
                if (!m_Started)
                {
                    m_Started = true;
                    CreateSubscription();
                    Hook(m_Subscription);
                }
            }
        }

        /// <summary>
        /// UnHook must run before CancelSubscription. Cancelling sets m_Subscription to null, and
        /// UnHook would then match nothing and leave the handlers on the cancelled subscription.
        /// </summary>
        public void Stop()
        {
            lock (this)
            {
                if (m_Started)
                {
                    m_Started = false;
                    UnHook(m_Subscription);
                    CancelSubscription();
                }
            }
        }

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Turns the data segments for a timespan into sections. A segment is folded into the last
        /// section when its relation to the previous one is Continuous or MaintainOffset, or when
        /// the last section reports it continuous at the segment's sample interval. For example,
        /// segments covering 0 to 1 and 1 to 2 that are marked Continuous go through Continue and
        /// yield one section, not two. Returns an empty list when no segments are available.
        /// </summary>
        public List<Section> Sections(Section timespan)
        {
            List<Section> list = new List<Section>();
            IDataSegments segments = Segments(timespan);
            if (segments != null)
            {
                foreach (IDataSegment segment in segments)
                {
                    Section current = new Section(segment.StartTime, segment.EndTime);
                    if (list.Count > 0)
                    {
                        if (segment.RelationToPrevious == SegmentRelation.Continuous ||
                            segment.RelationToPrevious == SegmentRelation.MaintainOffset ||
                            list.Last().IsContinuous(current, segment.SampleInterval))
                        {
                            list.Last().Continue(current, segment.SampleInterval);
                            continue;
                        }
                    }
                    list.Add(current);
                }
            }
            return list;
        }

        /// <summary>
        /// Throws once disposed. Returns null in three cases: the subscription has not been
        /// started, so there is no data source; the data call throws, and the exception goes to the
        /// assert handler; or the result is not an IDataSegments.
        /// </summary>
        public IDataSegments Segments(Section section)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("SubscriptionBase " + Name);

            object arr = null;
            IDataSrc itr = GetDataSource();
            if (itr != null)
            {
                try
                {
                    itr.Data(section.Start, section.End, out arr);
                }
                catch (Exception e)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                }
            }
            return arr as IDataSegments;
        }

        /// <summary>
        /// Returns the TimeMarks data source of this subscription.
        /// If this subscription has no TimeMarks attribute then null is returned.
        /// </summary>
        internal IDataSrc GetTimeMarksDS()
        {
            // Only a found source is cached. While none is found, each call queries the data
            // source's properties again.
            if (m_TimeMarksDS == null)
            {
                IDataSrc itr = GetDataSource();
                if (itr != null)
                {
                    object timeMarksName = "TimeMarks";
                    IProperty prop = itr.Properties[timeMarksName];
                    if (prop != null)
                    {
                        m_TimeMarksDS = prop.Value as IDataSrc;
                    }
                }
            }
            return m_TimeMarksDS;
        }

        /// <summary>
        /// Before Start this only stores the values, which CreateSubscriptionInternal reads later.
        /// Once started, it also modifies the live subscription.
        /// </summary>
        public void SetLength(double timesliceLength, double interval)
        {
            Length = timesliceLength;
            Interval = interval;
            ModifySubScriptionInternal(m_Subscription);
        }

        public event DataAddedEventHandler DataAdded;

        public event EntryRenamedEventHandler EntryRenamed;

        /// <summary>
        /// Truncates toward zero. For example, 10 samples per second over 0.25 seconds gives 2.5
        /// and returns 2.
        /// </summary>
        protected static Int32 GetBufferSize(double samplesPerSecond, double bufferLengthInSeconds)
        {
            return (int)(samplesPerSecond * bufferLengthInSeconds);
        }

        /// <summary>
        /// Does nothing without a pool entry. Asserts if the subclass returns no subscription or
        /// the subscription has no data source.
        /// </summary>
        private void CreateSubscription()
        {
            if (m_PoolEntry != null)
            {
                m_Subscription = CreateSubscriptionInternal(m_PoolEntry);
                percLib32.PERC_ASSERT_ERROR(m_Subscription != null, "");
                if (m_Subscription != null)
                {
                    m_DataSource = m_Subscription.DataSource;
                    percLib32.PERC_ASSERT_ERROR(m_DataSource != null, "");
                }
            }
        }

        /// <summary>
        /// The fields are cleared before the subscription is cancelled and disposed, so
        /// GetDataSource and GetTimeMarksDS stop returning the old sources right away.
        /// </summary>
        private void CancelSubscription()
        {
            if (m_Subscription != null)
            {
                var disposeSubscription = m_Subscription as IPoolEntrySubscription;
                m_Subscription = null;
                m_DataSource = null;
                m_TimeMarksDS = null;
                disposeSubscription.CancelSubscription();
                disposeSubscription.Dispose();
            }
        }

        /// <summary>
        /// Hooks two kinds of entry. The subscription gets the data-added and property handlers.
        /// Any other entry, such as the pool entry, gets the rename, type, property, data-source
        /// and info handlers. Null entries are ignored.
        /// </summary>
        private void Hook(IPoolEntryEx entry)
        {
            if (entry != null)
            {
                if (entry == m_Subscription)
                {
                    entry.OnDataAdded += PoolEntry_OnDataAdded;
                    entry.OnPropertiesChanged += PoolEntry_OnPropertiesChanged;
                }
                else
                {
                    entry.OnEntryRenamed += PoolEntry_OnEntryRenamed;
                    entry.OnEntryTypeChanged += PoolEntry_OnEntryTypeChanged;
                    entry.OnPropertiesChanged += PoolEntry_OnPropertiesChanged;
                    entry.OnDataSourceChanged += PoolEntry_OnDataSourceChanged;
                    entry.OnInfoChanged += PoolEntry_OnInfoChanged;
                }

            }
        }

        /// <summary>
        /// Mirrors Hook. It must see the same m_Subscription value that Hook saw, or it removes the
        /// other set of handlers.
        /// </summary>
        private void UnHook(IPoolEntryEx entry)
        {
            if (entry != null)
            {
                if (entry == m_Subscription)
                {
                    entry.OnDataAdded -= PoolEntry_OnDataAdded;
                    entry.OnPropertiesChanged -= PoolEntry_OnPropertiesChanged;
                }
                else
                {
                    entry.OnEntryRenamed -= PoolEntry_OnEntryRenamed;
                    entry.OnEntryTypeChanged -= PoolEntry_OnEntryTypeChanged;
                    entry.OnPropertiesChanged -= PoolEntry_OnPropertiesChanged;
                    entry.OnDataSourceChanged -= PoolEntry_OnDataSourceChanged;
                    entry.OnInfoChanged -= PoolEntry_OnInfoChanged;
                }
            }
        }

        /// <summary>
        /// Converts the reported time range into a Section and raises DataAdded, unless the object
        /// is already disposed.
        /// </summary>
        private void PoolEntry_OnDataAdded(IPoolEntryEx sender, double startTime, double endTime)
        {
            if (IsDisposed)
                return;
            OnDataAdded(new Section(startTime, endTime));
        }

        private Boolean IsDataSourceExplicit(PoolEntryEx poolEntryEx)
        {
            if (poolEntryEx == null)
                return false;
            RecordingInterface.IDataSrc itr = poolEntryEx.DataSource;
            if (itr == null)
                return false;
            return itr.TimeInfo == RecordingInterface.DataSourceTimeInfo.EXPLICIT_TIMES;
        }

        /// <summary>
        /// Read from the pool entry's data source rather than the subscription's, so it is
        /// available before Start. Returns an empty string when either is absent.
        /// </summary>
        public string YUnit
        {
            get
            {
                IPoolEntryEx pe = m_PoolEntry;
                if (pe == null)
                    return String.Empty;
                IDataSrc itr = pe.DataSource;
                if (itr == null)
                    return String.Empty;
                return itr.YUnit;
            }
        }

        private void PoolEntry_OnDataSourceChanged(IPoolEntryEx sender)
        {
            if (IsDisposed)
                return;
            // this is probably unnecessary but there may be situations where cell values are 
            // calculated prematurely (E.g. because a WordList contains the name of this 
            // subscription but a line on the WordList is not applicable for the trigger 
            // that this subscription is set up with)
            lock (this)
            {
                // Only a started object is rebuilt. The steps follow Stop and then Start in order,
                // so the handlers move from the old subscription to the new one and the cached
                // sources are refreshed.
                if (m_Started)
                {
                    // We might receive this event even before, or after, percwave_appEnd() 
                    // has executed. Subscription calls SubscribeWithAppID() 
                    // which will assert if PERCWIN_STATE == DONE.
                    UnHook(m_Subscription);
                    CancelSubscription();
                    CreateSubscription();
                    Hook(m_Subscription);
                }
            }
        }

        private void PoolEntry_OnEntryRenamed(IPoolEntryEx sender, String newName)
        {
            if (IsDisposed)
                return;
            // Name is updated before EntryRenamed is raised, so handlers that read Name see the
            // new value.
            Name = newName;
            OnEntryRenamed(newName);
        }

        private void PoolEntry_OnEntryTypeChanged(IPoolEntryEx sender, PoolEntryType newType)
        {
            if (IsDisposed)
                return;
        }

        private void PoolEntry_OnInfoChanged(IPoolEntryEx sender, DataSourceInformationMaskItem mask)
        {
            if (IsDisposed)
                return;
        }

        private void PoolEntry_OnPropertiesChanged(IPoolEntryEx sender)
        {
            if (IsDisposed)
                return;
        }

        private void OnDataAdded(Section section)
        {
            if (DataAdded != null)
                DataAdded(this, section);
        }

        private void OnEntryRenamed(string newName)
        {
            if (EntryRenamed != null)
                EntryRenamed(this, newName);
        }

        /// <summary>
        /// Lazily takes the data source from the current subscription. Returns null while stopped.
        /// </summary>
        private IDataSrc GetDataSource()
        {
            if (m_DataSource == null)
            {
                if (m_Subscription != null)
                    m_DataSource = m_Subscription.DataSource;
            }
            return m_DataSource;
        }
    }

    /// <summary>
    /// Min/max subscription created with a requested number of results, immediate trigger mode, the
    /// interval and the history. Its data is read at reduction factor two.
    /// </summary>
    internal class MinMaxSubscription: SubscriptionBase, IMinMaxSubscription
    {
        private int _numberOfResults = 1000;
        /// <summary>
        /// Counts the non-contiguous segments seen by Data. Only the first nine produce a log
        /// entry.
        /// </summary>
        private int _notContiguousLogs = 0;

        public MinMaxSubscription(PoolEntryEx pe, string groupName, double history, double lengthInSeconds, double interval, int numberOfResults)
            : base(pe, groupName, history, lengthInSeconds, interval)
        {
            _numberOfResults = numberOfResults;
        }

        /// <summary>
        /// Returns null when no segments are obtained or the collection is empty.
        /// </summary>
        public IDataSegment Segment(Section section)
        {
            IDataSegments segments = Segments(section);
            if (segments != null && segments.Count > 0)
                return segments[segments.Count];
            return null;
        }

        /// <summary>
        /// Throws once disposed, and returns null for a null section or when there is no data. With
        /// several segments it builds one combined DataSegment from copies of the samples,
        /// appending each segment that is continuous with the combination at its step. A segment
        /// that is not continuous is left out of the result and only logged. With exactly one
        /// segment, that segment is returned as is.
        /// </summary>
        public DataSegment Data(Section section)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Source");
            if (section == null)
                return null;
            IDataSegments segments = Segments(section);
            List<DataSegment> tmp = GetData(segments);
            if (tmp.Count > 0)
            {
                if (tmp.Count > 1)
                {
                    DataSegment last = null;
                    foreach (DataSegment ds in tmp)
                    {
                        if (last == null)
                            last = new DataSegment(ds.Section.Start, ds.DisplayFrom, ds.DisplayTo, ds.CopySamples(0), ds.XStep, ds.Section.TriggerTimes);
                        else if (last.IsContinuous(ds.Section, last.XStep))
                            last.AddData(ds.Section.Start, ds.XStep, ds.DisplayFrom, ds.DisplayTo, ds.CopySamples(0), ds.Section.TriggerTimes);
                        else
                        {
                            _notContiguousLogs++;
                            if (_notContiguousLogs < 10)
                                percLib32.PERC_LOG("eDrive", String.Format("SubscriptionFactory::Data --> not continuous, name={0}; combinedSegment={1}; segment={2}", Name, last.Section, ds.Section), percLib32.PercLogCategory.LOG_ALWAYS);
                        }
                    }
                    return last;
                }
                else
                    return tmp.Last();
            }
            return null;
        }


        /// <summary>
        /// Makes the same checks as Data but reads samples together with their times. More than one
        /// resulting segment triggers a warning, and only the last is returned.
        /// </summary>
        public AsyncDataSegment DataWithTimes(Section section)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Source");
            if (section == null)
                return null;
            IDataSegments segments = Segments(section);
            List<AsyncDataSegment> tmp = GetDataWithTimes(segments);
            if (tmp.Count > 0)
            {
                percLib32.PERC_ASSERT_WARNING(tmp.Count == 1, "");
                return tmp.Last();
            }
            return null;
        }

        /// <summary>
        /// Reads every sample of each segment, at reduction one, as values with matching time
        /// arrays. Segments without samples, failed reads, and value and time arrays of different
        /// lengths are skipped. A segment joins the previous block when it is marked Continuous or
        /// MaintainOffset or when its times continue the block. Otherwise it starts a new
        /// AsyncDataSegment, so gaps from time-mark triggers stay separate.
        /// </summary>
        private List<AsyncDataSegment> GetDataWithTimes(IDataSegments segments)
        {
            List<AsyncDataSegment> tmp = new List<AsyncDataSegment>();
            if (segments != null)
            {
                IDataSrc triggerDs = GetTimeMarksDS();
                foreach (IDataSegment segment in segments)
                {
                    if (segment != null)
                    {
                        // x range is in seconds
                        double xStart = 0, xEnd = 0, xSampleInterval = 0;
                        int samples = 0;
                        segment.XRange(ref xStart, ref xEnd, ref xSampleInterval, ref samples);
                        if (samples >= 1)
                        {
                            object rw = null;
                            object x = null;
                            try
                            {
                                // Note that we fetch the raw samples here, which also means that owners must understand that 
                                // the data fetched through here has its X values as an absolute timespan. This does not work 
                                // for values that have been measured relative in time and where their X is relative in time as well. 
                                segment.WaveformWithTimes(DataSourceResultType.MinimumMaximumIRIG, 1, samples, 1, out rw, out x);
                            }
                            catch (COMException comEx)
                            {
                                percLib32.PERC_ASSERT_FAILURE_MSG(String.Format("MinMaxSubscription ComException: {0} {1:X} - requesting {2} samples", comEx.Message, comEx.ErrorCode, segment.NumberOfSamples));
                            }
                            catch (System.Exception ex)
                            {
                                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                            }
                            if (rw != null && x != null)
                            {
                                double[] rwArray = rw as double[];
                                double[] xArray = x as double[];
                                if (rwArray != null && xArray != null && rwArray.Length == xArray.Length)
                                {
                                    double displayFrom = 0;
                                    double displayTo = 0;
                                    segment.DisplayRange(ref displayFrom, ref displayTo);
                                    // Trigger times are limited to this segment's x range and come
                                    // from the TimeMarks source fetched once before the loop.
                                    var triggerTimes = SubscriptionBase.GetTriggerTimes(xStart, xEnd, triggerDs);
                                    SegmentRelation relationToPrevious = segment.RelationToPrevious;
                                    if (tmp.Count > 0)
                                    {
                                        // need to check that data is contiguous for when a time mark trigger is used, this will create gaps
                                        if (relationToPrevious == SegmentRelation.Continuous ||
                                            relationToPrevious == SegmentRelation.MaintainOffset ||
                                            tmp.Last().IsContinuous(xArray))
                                        {
                                            tmp.Last().AddData(displayFrom, displayTo, rwArray, xArray, triggerTimes);
                                            continue;
                                        }
                                    }
                                    var asyncDataSegment = new AsyncDataSegment(displayFrom, displayTo, rwArray, xArray, triggerTimes);
                                    tmp.Add(asyncDataSegment);
                                }
                            }
                        }
                    }
                }
            }
            return tmp;
        }

        /// <summary>
        /// Works like GetDataWithTimes but reads reduced min/max pairs without time arrays. Each
        /// two-dimensional result is flattened and given a start and a step instead of explicit
        /// times. Segments that are not continuous start a new DataSegment.
        /// </summary>
        private List<DataSegment> GetData(IDataSegments segments)
        {
            List<DataSegment> tmp = new List<DataSegment>();
            if (segments != null)
            {
                IDataSrc triggerDs = GetTimeMarksDS();
                foreach (IDataSegment segment in segments)
                {
                    if (segment != null)
                    {
                        // x range is in seconds
                        double xStart = 0, xEnd = 0, xSampleInterval = 0;
                        int samples = 0;
                        segment.XRange(ref xStart, ref xEnd, ref xSampleInterval, ref samples);
                        if (samples >= 1)
                        {
                            int samplesToReadFromSegment = samples;
                            int reductionFactor = ReductionFactor;
                            if (reductionFactor > 1)
                            {
                                // Rounds up the sample count divided by the factor. At factor 2,
                                // 1000 samples read 500 and 1001 samples read 501, so the last
                                // partial step is still covered.
                                samplesToReadFromSegment = ((samplesToReadFromSegment - 1) / reductionFactor) + 1;
                            }
                            object rw = null;
                            try
                            {
                                // Note that we fetch the raw samples here, which also means that owners must understand that 
                                // the data fetched through here has its X values as an absolute timespan. This does not work 
                                // for values that have been measured relative in time and where their X is relative in time as well. 
                                segment.Waveform(DataSourceResultType.MinimumMaximumIRIG, 1, samplesToReadFromSegment, reductionFactor, out rw);
                            }
                            catch (COMException comEx)
                            {
                                percLib32.PERC_ASSERT_FAILURE_MSG(String.Format("MinMaxSubscription ComException: {0} {1:X} - requesting {2} samples", comEx.Message, comEx.ErrorCode, segment.NumberOfSamples));
                            }
                            catch (System.Exception ex)
                            {
                                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                            }
                            if (rw != null)
                            {
                                // Results that are not a two-dimensional double array are dropped.
                                double[,] wf = rw as double[,];
                                if (wf != null)
                                {
                                    double displayFrom = 0;
                                    double displayTo = 0;
                                    segment.DisplayRange(ref displayFrom, ref displayTo);
                                    var triggerTimes = SubscriptionBase.GetTriggerTimes(xStart, xEnd, triggerDs);
                                    double[] y = ConvertToOneDimension(wf);
                                    SegmentRelation relationToPrevious = segment.RelationToPrevious;
                                    // 2 is the Reduction Factor
                                    double adjustedInterval = segment.SampleInterval / 2;
                                    if (tmp.Count > 0)
                                    {
                                        // need to check that data is contiguous for when a time mark trigger is used, this will create gaps
                                        if (relationToPrevious == SegmentRelation.Continuous ||
                                            relationToPrevious == SegmentRelation.MaintainOffset ||
                                            tmp.Last().IsContinuous(new Section(xStart, xEnd), adjustedInterval))
                                        {
                                            tmp.Last().AddData(xStart, adjustedInterval, displayFrom, displayTo, y, triggerTimes);
                                            continue;
                                        }
                                    }
                                    tmp.Add(new DataSegment(xStart, displayFrom, displayTo, y, adjustedInterval, triggerTimes));
                                }
                            }
                        }
                    }
                }
            }
            return tmp;
        }
        
        /// <summary>
        /// Flattens a two-row array of per-column minimum (first row) and maximum (second row) into
        /// consecutive pairs, and returns null for null input. Lower bounds are read from the
        /// array, so non-zero-based arrays work. Each pair is written in the order that joins the
        /// previous pair: rising columns as min then max, falling ones as max then min. For
        /// example, columns (0,1), (2,3), (-1,0) give 0, 1, 2, 3, 0, -1.
        /// </summary>
        internal static Double[] ConvertToOneDimension(Double[,] twoDimension)
        {
            if (twoDimension == null)
                return null;
            int lowerBound0 = twoDimension.GetLowerBound(0);
            int lowerBound1 = twoDimension.GetLowerBound(1);
            Double[] oneDimension = new Double[twoDimension.GetLength(0) * twoDimension.GetLength(1)];
            // After each column, previousYMax holds the value written first and previousYMin the
            // value written second, whatever the names say.
            Double previousYMax = Double.NaN;
            Double previousYMin = Double.NaN;
            // True while the trace is rising, so pairs are written minimum first.
            bool max2min = true;
            for (int x = 0; x < twoDimension.GetLength(1); ++x)
            {
                Double yMin = twoDimension[lowerBound0, lowerBound1 + x];
                Double yMax = twoDimension[lowerBound0 + 1, lowerBound1 + x];
                if (!Double.IsNaN(previousYMax) && !Double.IsNaN(previousYMin))
                {
                    if (max2min)
                    {
                        // The trace stays rising only if the new minimum lies above both values of
                        // the previous pair. Otherwise the pair is flipped and the direction turns
                        // falling.
                        if (yMin > previousYMax && yMin >= previousYMin)
                        {
                            // noop
                        }
                        else
                        {
                            // switch values
                            Double tmp = yMax;
                            yMax = yMin;
                            yMin = tmp;
                            max2min = false;
                        }
                    }
                    else
                    {
                        // While falling, a maximum below the previous second value keeps the
                        // falling order and flips the pair. Otherwise the direction turns rising
                        // and the pair keeps min-max order.
                        if (yMax < previousYMin)
                        {
                            // switch values
                            Double tmp = yMax;
                            yMax = yMin;
                            yMin = tmp;
                        }
                        else
                            max2min = true;
                    }
                }
                else if (x + 1 < twoDimension.GetLength(1))
                {
                    // For the first column, the direction comes from comparing its minimum with
                    // the next column's minimum, and an equal or lower next minimum means falling.
                    // A single-column array keeps min then max.
                    Double yMin2 = twoDimension[lowerBound0, lowerBound1 + x + 1];
                    if (yMin2 > yMin)
                        max2min = true;
                    else
                    {
                        // switch values
                        max2min = false;
                        Double tmp = yMax;
                        yMax = yMin;
                        yMin = tmp;
                    }
                }
                oneDimension[2 * x] = yMin;
                oneDimension[2 * x + 1] = yMax;
                previousYMax = yMin;
                previousYMin = yMax;
            }
            return oneDimension;
        }

        /// <summary>
        /// Matches the divisor used for adjustedInterval in GetData, so the step of the reduced
        /// data is half the segment's sample interval.
        /// </summary>
        protected override int ReductionFactor
        {
            get { return 2; }
        }

        /// <summary>
        /// Does nothing before Start, when the subscription is null, or when the subscription is
        /// not a min/max subscription.
        /// </summary>
        protected override void ModifySubScriptionInternal(IPoolEntryEx subscription)
        {
            if (subscription == null)
                return;
            (subscription as IPoolEntryMinMaxSubscription)?.ModifySubscription(_numberOfResults, MonitorTriggerMode.Immediate, Interval, 0, History);
        }

        /// <summary>
        /// Uses the number of results, Interval and History that are current when Start runs.
        /// </summary>
        protected override IPoolEntryEx CreateSubscriptionInternal(IPoolEntryEx poolEntry)
        {
            if (poolEntry != null)
            {
                return poolEntry.SubscribeMinMax(_numberOfResults, Interval, MonitorTriggerMode.Immediate, 0, History);
            }
            return null;
        }
    }

    /// <summary>
    /// Exception that carries an optional message; nothing in this file throws it.
    /// </summary>
    public class InputExistsException: Exception
    {
        public InputExistsException(): base()
        {
        }
        public InputExistsException(string text): base(text)
        {
        }
    }
}
