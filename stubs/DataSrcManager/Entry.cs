// Part of the DataSrcManager stand-in: one pool entry. It relays the events of its data source
// (when the source offers them through IConnectionPointContainer) to its own _IPoolEntryEvents sinks.
using System;
using System.Runtime.InteropServices.ComTypes;
using PerceptionCommon;
using RecordingInterface;

namespace DataSrcManager
{
    internal class Entry : PoolEntry, IConnectionPointContainer, _IDataSrcEvents
    {
        private readonly Pool m_Pool;
        private readonly ConnectionPointContainer m_Events = new ConnectionPointContainer(typeof(_IPoolEntryEvents));
        private IDataSrc m_DataSource;
        private PoolEntryType m_Type;
        private IConnectionPoint m_SourcePoint;
        private int m_SourceCookie;

        internal Entry(Pool pool, string name)
        {
            m_Pool = pool;
            Name = name;
        }

        public string Name { get; private set; }

        public IDataSrc DataSource
        {
            get { return m_DataSource; }
            set
            {
                IDataSrc old = m_DataSource;
                if (ReferenceEquals(old, value))
                    return;
                UnhookSource();
                m_DataSource = value;
                if (value != null && m_Type == PoolEntryType.Invalid)
                    m_Type = TypeOf(value);
                HookSource();
                m_Events.Fire<_IPoolEntryEvents>(s => s.DataSourceChanged());
                if (old == null || value == null)
                    m_Pool.NotifyEntry(Name, value != null);
            }
        }

        public PoolEntryType EntryType
        {
            get { return m_Type; }
            set
            {
                if (m_Type == value)
                    return;
                m_Type = value;
                m_Events.Fire<_IPoolEntryEvents>(s => s.EntryTypeChanged(value));
            }
        }

        /// <summary>The data source and type move to the entry of the new name; this entry is left empty.</summary>
        public void Rename(string NewName, out PoolEntry NewEntry)
        {
            Entry target = m_Pool.GetOrCreate(NewName);
            NewEntry = target;
            if (ReferenceEquals(target, this))
                return;
            IDataSrc src = m_DataSource;
            PoolEntryType type = m_Type;
            DataSource = null;
            target.EntryType = type;
            target.DataSource = src;
            m_Events.Fire<_IPoolEntryEvents>(s => s.EntryRenamed(NewName));
        }

        public void RemoveDataSource(IDataSrc DataSource)
        {
            if (m_DataSource != null && (DataSource == null || ReferenceEquals(DataSource, m_DataSource)))
                this.DataSource = null;
        }

        private static PoolEntryType TypeOf(IDataSrc src)
        {
            IDataSweeps sweeps = src.Sweeps;
            if (sweeps != null && sweeps.Count > 0)
                return PoolEntryType.POOL_TYPE_WAVEFORMS;
            return src.DataType == DataSourceDataType.String ? PoolEntryType.STRING : PoolEntryType.Double;
        }

        private void HookSource()
        {
            IConnectionPointContainer cpc = m_DataSource as IConnectionPointContainer;
            if (cpc == null)
                return;
            Guid iid = typeof(_IDataSrcEvents).GUID;
            cpc.FindConnectionPoint(ref iid, out m_SourcePoint);
            if (m_SourcePoint != null)
                m_SourcePoint.Advise(this, out m_SourceCookie);
        }

        private void UnhookSource()
        {
            if (m_SourcePoint != null && m_SourceCookie != 0)
                m_SourcePoint.Unadvise(m_SourceCookie);
            m_SourcePoint = null;
            m_SourceCookie = 0;
        }

        void _IDataSrcEvents.DataAdded(double StartTime, double EndTime)
        {
            m_Events.Fire<_IPoolEntryEvents>(s => s.DataAdded(StartTime, EndTime));
        }

        void _IDataSrcEvents.DataChanged()
        {
            m_Events.Fire<_IPoolEntryEvents>(s => s.DataChanged());
        }

        void _IDataSrcEvents.InfoChanged(DataSrcInfoMaskItem Mask)
        {
            m_Events.Fire<_IPoolEntryEvents>(s => s.DataSourceInfoChanged((DataSourceInformationMaskItem)(int)Mask));
        }

        void _IDataSrcEvents.PropertiesChanged()
        {
            m_Events.Fire<_IPoolEntryEvents>(s => s.PropertiesChanged());
        }

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            ((IConnectionPointContainer)m_Events).EnumConnectionPoints(out ppEnum);
        }

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ((IConnectionPointContainer)m_Events).FindConnectionPoint(ref riid, out ppCP);
        }
    }
}
