using System.Collections.Generic;
using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A channel of a loaded recording. The loader serves its samples through Waveform; the program reads them
    /// through the channel's data source, scaled and shown by the channel's VNorms.
    /// </summary>
    public abstract class DataChannel : IDataChannel
    {
        private readonly List<DataVNorm> m_VNorms = new List<DataVNorm>();
        private readonly Dictionary<DataSourceSelect, DataSource> m_Sources = new Dictionary<DataSourceSelect, DataSource>();

        protected DataChannel(DataRecorder Recorder)
        {
            this.Recorder = Recorder;
            Name = string.Empty;
            YUnits = string.Empty;
        }

        public DataRecorder Recorder { get; private set; }

        public string Name { get; set; }

        public string YUnits { get; set; }

        public void AddVNorm(DataVNorm VNorm)
        {
            lock (m_VNorms)
                m_VNorms.Add(VNorm);
        }

        /// <summary>ResultCount samples of the sweep from FirstSample (1-based), fewer at its end, as double[].</summary>
        public abstract void Waveform(DataSweep Sweep, int FirstSample, int ResultCount, out object Data);

        /// <summary>The data source of the selection; null for a selection the recorder has no sweeps for.</summary>
        public IDataSrc get_DataSource(DataSourceSelect Select)
        {
            DataSourceSelect? select = Recorder.SweepSelect(Select);
            if (select == null)
                return null;
            lock (m_Sources)
            {
                DataSource source;
                if (!m_Sources.TryGetValue(select.Value, out source))
                    m_Sources[select.Value] = source = new DataSource(this, select.Value);
                return source;
            }
        }

        /// <summary>The VNorm valid at the time: the last one starting at or before it, else the first; null without any.</summary>
        internal DataVNorm VNormAt(double Time)
        {
            lock (m_VNorms)
            {
                DataVNorm found = m_VNorms.Count > 0 ? m_VNorms[0] : null;
                foreach (DataVNorm vnorm in m_VNorms)
                    if (vnorm.Time <= Time)
                        found = vnorm;
                return found;
            }
        }
    }
}
