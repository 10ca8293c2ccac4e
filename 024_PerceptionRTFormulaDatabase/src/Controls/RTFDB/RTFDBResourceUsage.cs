namespace Perception.Controls.RTFDB
{
    /// <summary>
    /// The CPU load that the deployed formula nodes of one formula table put on one place of its
    /// mainframe (the mainframe itself or one of its recorders).
    /// </summary>
    public class RTFDBResourceUsage
    {
        public RTFDBResourceUsage(string location, double cpuLoad)
        {
            Location = location;
            CPULoad = cpuLoad;
        }

        /// <summary>"Mainframe", or "Recorder A", "Recorder B", ...</summary>
        public string Location { get; private set; }

        /// <summary>CPU load in percent.</summary>
        public double CPULoad { get; private set; }
    }
}
