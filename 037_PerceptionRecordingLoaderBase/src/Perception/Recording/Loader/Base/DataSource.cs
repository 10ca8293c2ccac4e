using System;
using System.Collections;
using System.Collections.Generic;
using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A channel of a loaded recording as a data source: the sweeps of one selection, equidistant in seconds,
    /// read in segments whose samples come from the channel's Waveform, scaled by its VNorm.
    /// </summary>
    internal class DataSource : IDataSrc
    {
        private readonly DataChannel m_Channel;
        private readonly DataSourceSelect m_Select;

        internal DataSource(DataChannel Channel, DataSourceSelect Select)
        {
            m_Channel = Channel;
            m_Select = Select;
        }

        internal DataChannel Channel
        {
            get { return m_Channel; }
        }

        private List<DataSweep> SweepList
        {
            get { return m_Channel.Recorder.GetSweeps(m_Select); }
        }

        public string Name
        {
            get { return m_Channel.Name; }
        }

        public DataSourceDataType DataType
        {
            get { return DataSourceDataType.Number; }
        }

        /// <summary>A loaded channel has no named properties.</summary>
        public IProperties Properties
        {
            get { return null; }
        }

        public DataSourceStatus Status
        {
            get { return DataSourceStatus.Valid; }
        }

        public IDataSweeps Sweeps
        {
            get { return new DataItems(SweepList); }
        }

        public DataSourceTimeInfo TimeInfo
        {
            get { return DataSourceTimeInfo.EQUIDISTANT; }
        }

        public string XUnit
        {
            get { return "s"; }
        }

        public string YUnit
        {
            get { return m_Channel.YUnits; }
        }

        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            m_Channel.Recorder.Recording.GetUTCTime(out Year, out YearDay, out Time);
            Valid = !double.IsNaN(Time);
        }

        /// <summary>The last sample of the last sweep, NaN when there is none.</summary>
        public object Value
        {
            get
            {
                List<DataSweep> sweeps = SweepList;
                if (sweeps.Count == 0 || sweeps[sweeps.Count - 1].Count < 1)
                    return double.NaN;
                DataSweep sweep = sweeps[sweeps.Count - 1];
                return Read(sweep, sweep.Count - 1, 1)[0];
            }
        }

        /// <summary>The sample at or just before the time (seconds), NaN outside the sweeps.</summary>
        public object GetValueAtTime(double Time)
        {
            foreach (DataSweep sweep in SweepList)
            {
                double index = Math.Floor((Time - sweep.X0) / sweep.XStep + 1e-9);
                if (index >= 0 && index < sweep.Count)
                    return Read(sweep, (long)index, 1)[0];
            }
            return double.NaN;
        }

        /// <summary>The samples from StartTime to EndTime (seconds), one segment for each sweep they reach.</summary>
        public void Data(double StartTime, double EndTime, out object Data)
        {
            ArrayList segments = new ArrayList();
            foreach (DataSweep sweep in SweepList)
            {
                double first = double.IsNaN(StartTime) ? 0 : Math.Max(0, Math.Ceiling((StartTime - sweep.X0) / sweep.XStep - 1e-9));
                double last = double.IsNaN(EndTime) ? sweep.Count - 1 : Math.Min(sweep.Count - 1, Math.Floor((EndTime - sweep.X0) / sweep.XStep + 1e-9));
                if (last >= first)
                    segments.Add(new DataSegment(this, sweep, (long)first, (int)Math.Min(last - first + 1, int.MaxValue)));
            }
            Data = new DataItems(segments);
        }

        /// <summary>Count samples of the sweep from the 0-based First on, scaled by the VNorm valid there.</summary>
        internal double[] Read(DataSweep Sweep, long First, int Count)
        {
            if (Count <= 0)
                return new double[0];
            object data;
            m_Channel.Waveform(Sweep, (int)(First + 1), Count, out data);
            double[] samples = data as double[] ?? new double[0];
            DataVNorm vnorm = m_Channel.VNormAt(Sweep.X0 + First * Sweep.XStep);
            if (vnorm != null)
                for (int i = 0; i < samples.Length; i++)
                    samples[i] = vnorm.Y0 + vnorm.YStep * samples[i];
            return samples;
        }
    }
}
