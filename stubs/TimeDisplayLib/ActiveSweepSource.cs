// Part of the TimeDisplayLib stand-in: the display's pool variable "Display.<name>.ActiveSweep.Index" (spaces and
// dots of the display's user name become '_'), which the display puts into the data pool under its name. Its value
// is the sweep shown in sweep review (1-based); it has none while the display reviews data.
using System;
using DataSrcManager;
using RecordingInterface;
using TimeView;

namespace TimeDisplayLib
{
    internal class ActiveSweepSource : IDataSrc
    {
        readonly TimeDisplayClass m_Display;

        internal ActiveSweepSource(TimeDisplayClass display)
        {
            m_Display = display;
        }

        internal static string EntryName(string userName) => "Display." + userName.Replace(' ', '_').Replace('.', '_') + ".ActiveSweep.Index";

        /// <summary>Moves the variable from the display's old name to its new one.</summary>
        internal void Rename(string oldName, string newName)
        {
            PoolEntries pool = new DataManagerClass().PoolEntries;
            if (!string.IsNullOrEmpty(oldName))
                pool[EntryName(oldName)].RemoveDataSource(this);
            if (!string.IsNullOrEmpty(newName))
                pool[EntryName(newName)].DataSource = this;
        }

        public object Value => m_Display.ReviewType == ReviewModeType.ReviewSweeps ? (object)m_Display.Layout.SweepID : null;
        public string Name => "ActiveSweep.Index";
        public DataSourceDataType DataType => DataSourceDataType.kTSDT_Integer;
        public IProperties Properties => null;
        public DataSourceStatus Status => DataSourceStatus.Valid;
        public IDataSweeps Sweeps => null;
        public DataSourceTimeInfo TimeInfo => DataSourceTimeInfo.EQUIDISTANT;
        public string XUnit => string.Empty;
        public string YUnit => string.Empty;
        public object GetValueAtTime(double Time) => Value;

        public void Data(double StartTime, double EndTime, out object Data)
        {
            Data = null;
        }

        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            DateTime now = DateTime.UtcNow;
            Year = now.Year;
            YearDay = now.DayOfYear;
            Time = now.TimeOfDay.TotalSeconds;
            Valid = false;
        }
    }
}
