namespace Perception.Driver.Base
{
    /// <summary>
    /// A mainframe a scan found: what the scan tells about it, and connecting to it.
    /// </summary>
    public abstract class ScannedMFBase
    {
        bool m_bConnected;

        public abstract string ModuleType { get; }

        public abstract string Name { get; }

        public abstract string IPAddress { get; }

        public abstract int IPPort { get; }

        public abstract string SubNetMask { get; }

        public abstract string GatewayIPAddress { get; }

        public abstract bool UsesDHCP { get; }

        public abstract string SerialNumber { get; }

        public abstract string MACaddress { get; }

        public abstract string FirmwareVersion { get; }

        public abstract int NumberOfRecorders { get; }

        public abstract bool IsConnectable { get; }

        /// <summary>
        /// The connection state the hardware reports.
        /// </summary>
        public abstract bool IsConnectedStatus { get; }

        /// <summary>
        /// True between a successful Connect and Disconnect of this driver.
        /// </summary>
        public bool IsConnected
        {
            get { return m_bConnected; }
        }

        protected void SetConnected(bool connected)
        {
            m_bConnected = connected;
        }

        public abstract string GetConnectionXML(string driverID);

        public abstract string GetMainframeXML();

        public abstract bool Connect();

        public abstract void Disconnect();

        public abstract bool Reboot(bool bCold);

        public abstract bool ChangeNetworkSettings(bool bUseDHCP, string newIPAddress, string newSubnetMask);

        public abstract void StartIdentification();

        public abstract void EndIdentification();

        /// <summary>
        /// The address method as the mainframe XML names it.
        /// </summary>
        public static string ConvertAddressResolveMethod(bool usesDHCP)
        {
            return usesDHCP ? "DHCP" : "Manual";
        }
    }
}
