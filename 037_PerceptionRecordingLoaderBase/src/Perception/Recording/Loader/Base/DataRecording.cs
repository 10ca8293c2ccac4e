/*
 * Base of a recording loaded from a file. It keeps the file name, a comment, the UTC start and the
 * groups added through AddGroup, and it flattens the groups into recorder and channel lists on
 * every read. Subclasses supply only the title. Each read wraps a new snapshot in DataItems, so
 * later additions don't appear in a list already handed out.
 */
using System.Collections.Generic;
using System.Linq;
using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A recording made of a file: its groups with their recorders and channels. The UTC time stays unset
    /// (NaN seconds) until SetUTCTime.
    /// </summary>
    public abstract class DataRecording : IRecording
    {
        private readonly string m_Filename;
        private readonly List<DataGroup> m_Groups = new List<DataGroup>();
        private int m_Year;
        private int m_YearDay;
        /// <summary>
        /// NaN marks that SetUTCTime has not run yet; Year and YearDay stay 0 until then.
        /// </summary>
        private double m_Seconds = double.NaN;

        protected DataRecording(string file)
        {
            m_Filename = file;
            Comment = string.Empty;
        }

        public string Filename
        {
            get { return m_Filename; }
        }

        public abstract string Title { get; }

        public string Comment { get; set; }

        public string PreferredDisplayLayout
        {
            // No display layout is ever proposed.
            get { return string.Empty; }
        }

        public DataGroup AddGroup(string Name)
        {
            DataGroup group = new DataGroup(this, Name);
            lock (m_Groups)
                m_Groups.Add(group);
            return group;
        }

        /// <summary>
        /// Before SetUTCTime this reports 0, 0 and NaN, so callers must check Seconds for NaN.
        /// </summary>
        public void GetUTCTime(out int Year, out int YearDay, out double Seconds)
        {
            Year = m_Year;
            YearDay = m_YearDay;
            Seconds = m_Seconds;
        }

        /// <summary>Year, day of the year (1-366) and seconds of that day.</summary>
        public void SetUTCTime(int Year, int YearDay, double Seconds)
        {
            m_Year = Year;
            m_YearDay = YearDay;
            m_Seconds = Seconds;
        }

        public IDataRecorders Recorders
        {
            get { return new DataItems(AllRecorders().ToList()); }
        }

        public IDataChannels Channels
        {
            // Channels are listed recorder by recorder: groups in the order they were added, then
            // recorders within each group.
            get { return new DataItems(AllRecorders().SelectMany(r => r.ChannelList).ToList()); }
        }

        private IEnumerable<DataRecorder> AllRecorders()
        {
            // ToList runs inside the lock, so the groups are read while no group is being added;
            // each group copies its recorders under its own lock.
            lock (m_Groups)
                return m_Groups.SelectMany(g => g.Recorders).ToList();
        }
    }
}
