using System.Threading;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Background threads named after the driver, e.g. "QuantumX poll".
    /// </summary>
    public class DriverThreadFactory : IDriverThreadFactory
    {
        readonly string m_DriverName;

        public DriverThreadFactory(string driverName)
        {
            m_DriverName = driverName;
        }

        public Thread CreateThread(ThreadStart start, string purpose)
        {
            return new Thread(start) { IsBackground = true, Name = m_DriverName + " " + purpose };
        }
    }
}
