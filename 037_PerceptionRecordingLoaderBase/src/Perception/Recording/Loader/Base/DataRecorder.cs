using System.Collections.Generic;
using System.Linq;
using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A recorder of a loaded recording: its channels and the sweeps they share, each sweep for a data-source
    /// selection. A loader fills them in InitChannels and InitData, called when channels or data are first
    /// asked for.
    /// </summary>
    public abstract class DataRecorder : IDataRecorder
    {
        private readonly DataGroup m_Group;
        private readonly List<DataChannel> m_Channels = new List<DataChannel>();
        private readonly List<KeyValuePair<DataSourceSelect, DataSweep>> m_Sweeps = new List<KeyValuePair<DataSourceSelect, DataSweep>>();
        private readonly object m_InitLock = new object();
        private bool m_ChannelsInitialized;
        private bool m_DataInitialized;

        protected DataRecorder(string Name, DataGroup Group)
        {
            this.Name = Name;
            m_Group = Group;
        }

        public string Name { get; private set; }

        public DataRecording Recording
        {
            get { return m_Group.Recording; }
        }

        public IDataChannels Channels
        {
            get { return new DataItems(ChannelList); }
        }

        internal List<DataChannel> ChannelList
        {
            get
            {
                lock (m_InitLock)
                {
                    if (!m_ChannelsInitialized)
                    {
                        m_ChannelsInitialized = true;
                        InitChannels();
                    }
                    return new List<DataChannel>(m_Channels);
                }
            }
        }

        protected void AddChannel(DataChannel Channel)
        {
            lock (m_InitLock)
                m_Channels.Add(Channel);
        }

        protected void AddSweep(DataSourceSelect Select, DataSweep Sweep)
        {
            lock (m_InitLock)
                m_Sweeps.Add(new KeyValuePair<DataSourceSelect, DataSweep>(Select, Sweep));
        }

        protected abstract void InitChannels();

        protected abstract void InitData();

        /// <summary>
        /// The selection whose sweeps serve the asked one: Active is the first selection the loader added sweeps
        /// for; another selection serves itself when it has sweeps, else null.
        /// </summary>
        internal DataSourceSelect? SweepSelect(DataSourceSelect Select)
        {
            lock (m_InitLock)
            {
                EnsureData();
                if (Select == DataSourceSelect.Active)
                    return m_Sweeps.Count > 0 ? m_Sweeps[0].Key : Select;
                return m_Sweeps.Any(s => s.Key == Select) ? Select : (DataSourceSelect?)null;
            }
        }

        internal List<DataSweep> GetSweeps(DataSourceSelect Select)
        {
            lock (m_InitLock)
            {
                EnsureData();
                return m_Sweeps.Where(s => s.Key == Select).Select(s => s.Value).ToList();
            }
        }

        private void EnsureData()
        {
            if (m_DataInitialized)
                return;
            m_DataInitialized = true;
            InitData();
        }
    }
}
