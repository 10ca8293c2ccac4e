// Stand-in for the acquisition engine (Perception.ILO): a recording the recording manager has open under a
// reference name ("Active" for the active one); its channels are in the data pool as reference.mainframe.recorder.channel.
using System;
using System.IO;
using DataSrcManager;
using RecordingInterface;

namespace Perception.ILO.Engine
{
    public class RmOpenRecording
    {
        internal RmOpenRecording(string fullPath, string referenceName, IRecording recording)
        {
            FullPath = fullPath;
            ReferenceName = referenceName;
            RecordingInterface = recording;
        }

        public string FullPath { get; }
        public string ReferenceName { get; }
        public string Name => Path.GetFileName(FullPath);

        /// <summary>The recording (IRecording; for recordings of this engine also IExperiment).</summary>
        public object RecordingInterface { get; }

        /// <summary>Puts the channels' data sources into the data pool.</summary>
        internal void Publish()
        {
            var pool = new DataManagerClass().PoolEntries;
            foreach (var channel in Channels())
            {
                var entry = pool[PoolName(channel)];
                entry.EntryType = PoolEntryType.POOL_TYPE_WAVEFORMS | PoolEntryType.Double;
                entry.DataSource = channel.get_DataSource(DataSourceSelect.Active);
            }
        }

        /// <summary>Takes the channels' data sources out of the data pool and closes the file.</summary>
        internal void Withdraw()
        {
            var pool = new DataManagerClass().PoolEntries;
            foreach (var channel in Channels())
            {
                if (pool.EntryExists(PoolName(channel)))
                    pool[PoolName(channel)].RemoveDataSource(channel.get_DataSource(DataSourceSelect.Active));
            }
            (RecordingInterface as IDisposable)?.Dispose();
        }

        string PoolName(IDataChannel channel) =>
            channel is Recording.RecordedChannel recorded ? recorded.PoolName(ReferenceName) : ReferenceName + "." + channel.Name.Replace(' ', '_');

        System.Collections.Generic.IEnumerable<IDataChannel> Channels()
        {
            var recording = RecordingInterface as IRecording;
            var channels = recording?.Channels;
            if (channels == null)
                yield break;
            for (int i = 1; i <= channels.Count; i++)
                if (channels[i] != null)
                    yield return channels[i];
        }
    }
}
