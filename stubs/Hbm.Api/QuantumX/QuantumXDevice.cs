// Stand-in for the Hbm.Api device library (simulated QuantumX system): a QuantumX module (MX471, MX809, MX1609, ...).
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Entities.TimeSources;
using Hbm.Api.Common.Enums;

namespace Hbm.Api.QuantumX
{
    public class QuantumXDevice : Device
    {
        internal QuantumXDevice(string model, string extension, string uniqueId, string serialNo, string name, string firmwareVersion,
            string hardwareVersion, string revision, StreamingConnectionInfo connectionInfo)
            : base(model, uniqueId, serialNo, name, firmwareVersion, connectionInfo)
        {
            Extension = extension;
            HardwareVersion = hardwareVersion;
            Revision = revision;
            Timeout = 5000;
            AdditionalFeatures = new QuantumXAdditionalFeatures(this);
        }

        /// <summary>
        /// Communication timeout in ms.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// The label printed on the module: model and extension, e.g. "MX1609KB".
        /// </summary>
        public string ModuleLabel
        {
            get { return Model + Extension; }
        }

        public string Extension { get; private set; }

        public string Revision { get; private set; }

        public string HardwareVersion { get; private set; }

        /// <summary>
        /// A module synchronised by PTP is a slave of the grandmaster; otherwise it runs alone.
        /// </summary>
        public SyncModeType SyncMode
        {
            get { return AssignedTimeSource is PtpTimeSource ? SyncModeType.Slave : SyncModeType.Standalone; }
        }

        public QuantumXAdditionalFeatures AdditionalFeatures { get; private set; }
    }
}
