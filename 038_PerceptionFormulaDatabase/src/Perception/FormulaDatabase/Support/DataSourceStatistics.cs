using System;
using System.Globalization;
using System.IO;

namespace Perception.FormulaDatabase.Support
{
    /// <summary>
    /// Diagnostics of the data sources the formulas read while a file is open: when enabled, the
    /// program resets it for each workbench or experiment it loads and dumps the previous one's
    /// statistics as CSV into the diagnostics folder.
    /// </summary>
    public sealed class DataSourceStatistics
    {
        static readonly DataSourceStatistics s_Instance = new DataSourceStatistics();

        string m_Path = string.Empty;
        DateTime m_Started = DateTime.Now;

        DataSourceStatistics()
        {
        }

        public static DataSourceStatistics Instance
        {
            get { return s_Instance; }
        }

        public bool Enabled { get; set; }

        /// <summary>Starts the statistics of the file at the path.</summary>
        public void Reset(string path)
        {
            lock (this)
            {
                m_Path = path ?? string.Empty;
                m_Started = DateTime.Now;
            }
        }

        /// <summary>Writes the statistics since the last reset as CSV lines.</summary>
        public void Dump(TextWriter writer)
        {
            lock (this)
            {
                writer.WriteLine("File,Started,Seconds");
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\"{0}\",{1:s},{2:0.###}",
                    m_Path.Replace("\"", "\"\""), m_Started, (DateTime.Now - m_Started).TotalSeconds));
            }
        }
    }
}
