/*
 * Wraps one ASCIIReader as a recorder. The constructor opens the file when it exists, takes the
 * recording comment and fills in the recording's time if it is unset. InitChannels then creates
 * one ASCIIChannel per parsed YHeader, and InitData registers a single raw sweep spanning all
 * samples. Channel reads come back through Waveform under a lock.
 */
using Perception.Recording.Loader.Base;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Perception.Recording.Loader.ASCII
{
	[ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ASCIIRecorder : DataRecorder, IDisposable
    {
        /// <summary>
        /// Set true on every constructor path, including when the file does not exist.
        /// </summary>
        private bool m_Valid;
        private ASCIIReader m_Reader;
        private string m_strComment;

        public string Comment
        {
            get { return m_strComment; }
            set { m_strComment = value; }
        }

        public bool Valid
        {
            get { return m_Valid; }
        }

        /// <summary>
        /// Serialises Waveform calls, because the reader's stream position and cached data are
        /// shared by all channels.
        /// </summary>
        private object m_MyLock = new object();

        public ASCIIRecorder(string RecorderName, string Filename, DataGroup Group):base(RecorderName, Group)
        {
            if (File.Exists(Filename))
            {
                m_Reader = new ASCIIReader(Filename);
                m_strComment = m_Reader.XHeader.RecordingComment;
                SetRecordingTime();
            }
            else
            {
                m_strComment = string.Empty;
            }

            m_Valid = true;
        }

        /// <summary>
        /// Fills in the recording's UTC time only while its time of day is still NaN, so a time
        /// already set on the recording is kept.
        /// </summary>
        private void SetRecordingTime()
        {
            int nYear;
            int nYearDay;
            double dTimeOfDay;
            var recording = this.Recording as DataRecording;
            recording.GetUTCTime(out nYear, out nYearDay, out dTimeOfDay);
            if (double.IsNaN(dTimeOfDay))
            {
                recording.SetUTCTime(m_Reader.XHeader.Year, m_Reader.XHeader.nYearDay, m_Reader.XHeader.dTimeOfDay);
            }
        }

        protected override void InitChannels()
        {
            if (m_Reader.YHeaders != null)
            {
                for (int nChannel = 0; nChannel < m_Reader.YHeaders.Count; nChannel++)
                {
                    // The channel's index in YHeaders becomes its ID, which Waveform later uses to
                    // pick the data column.
                    ASCIIChannel Channel = new ASCIIChannel(this, m_Reader.YHeaders[nChannel], nChannel);
                    base.AddChannel(Channel);
                }
            }
        }

        protected override void InitData()
        {
            // Loading is a no-op here when the constructor already read the data. It must come
            // before the sweep so that SampleCount holds the row count.
            m_Reader.ReadData();

            // Builds one sweep starting at X0 with XStep spacing and covering every loaded sample.
            DataSweep Sweep = new DataSweep(m_Reader.XHeader.X0, m_Reader.XHeader.XStep, (long) m_Reader.XHeader.SampleCount);
            Sweep.SetTriggerInfo(0, RecordingInterface.TriggerSourceInfo.stUnknown);

            base.AddSweep(RecordingInterface.DataSourceSelect.rSourceRAW, Sweep);
        }

        internal void Waveform(ASCIIChannel Channel, DataSweep Sweep, int FirstSample, int ResultCount, out object Data)
        {
            lock (m_MyLock)
            {
                Data = null;
                m_Reader.Waveform(Channel.ChannelID, FirstSample, ResultCount, out Data);
            }
        }

        public void Dispose()
        {
        }
    }
}
