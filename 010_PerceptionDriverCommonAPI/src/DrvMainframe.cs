using Perception.Common;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.Base;
using Perception.Win32;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// A mainframe opened from a scanned device: its device (through the device wrapper), the
    /// connection arguments, and the recorders built one per connector.
    /// </summary>
    public abstract class DrvMainframe : MainframeBase
    {
        protected DrvScannedMF m_DrvScannedMF;
        protected string m_ConnectParameters;
        IDevice m_Device;

        protected DrvMainframe(ConfigurationMonitorBase monBase, DrvScannedMF mf)
            : base(monBase)
        {
            m_DrvScannedMF = mf;
            m_Device = mf.Device;
            m_ConnectParameters = mf.GetConnectionXML(monBase.DriverID);
        }

        public IDevice Device
        {
            get { return m_Device; }
        }

        /// <summary>
        /// The device found again after a restart replaces the one the mainframe was opened with.
        /// </summary>
        protected void SetDevice(IDevice device)
        {
            m_Device = device;
        }

        public string UUID
        {
            get { return m_DrvScannedMF.UUID; }
        }

        public string Name
        {
            get { return Device.Name; }
        }

        public string ModuleType
        {
            get { return Device.ModuleType; }
        }

        public string FirmwareVersion
        {
            get { return Device.FirmwareVersion; }
        }

        public IConnector GetConnector(int index)
        {
            return Device.Connectors[index];
        }

        /// <summary>
        /// The recorder of the connector at recorderIndex, or null when the connector has none.
        /// </summary>
        protected abstract DrvRecorder CreateRecorder(DrvMainframe Mainframe, int recorderIndex);

        protected void logConnection(string message)
        {
            percLib32.PERC_LOG(string.Format("QX mainframe {0}: {1}", UUID, message), percLib32.PercLogCategory.Connection);
        }

        protected bool CheckValidIPRange(string ipAddress, string subnetMask)
        {
            return IPAddressHelper.CheckValidIPRange(ipAddress, subnetMask);
        }
    }
}
