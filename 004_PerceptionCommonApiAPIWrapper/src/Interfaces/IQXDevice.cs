using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// represents one device
    /// </summary>
    public interface IQXDevice : IDevice
    {
        /// <summary>
        /// reboots the device
        /// </summary>
        void Reboot();


        /// <summary>
        /// set data rate domain with respect to the measurement server settings, checks if device supports domain and if it is
        /// restart of device is required which is done automatically if needed
        /// </summary>
        /// <param name="dataRateDomain"></param>
        /// <return>true = success</return>
        bool SetDataRateDomainType(EDataRateDomainType dataRateDomain);

        /// <summary>
        /// gets the present data rate domain of the device
        /// </summary>
        EDataRateDomainType DataRateDomain { get; }

        /// <summary>
        /// gets the device revision
        /// </summary>
        string Revision { get; }

        /// <summary>
        /// Gets the SyncMode type of the device 
        /// </summary>
        ESyncModeType SyncMode { get; }
      
        /// <summary>
        /// lets the device flash the status LED with the given blinking pattern.
        /// </summary>
        bool FlashLed(ELedFlashMode mode);

        /// <summary>
        /// lets the device flash the status LED of the given connector/module with the given blinking pattern.
        /// </summary>
        bool FlashLed(ELedFlashMode mode, IConnector connector);

        /// <summary>
        /// Gets the device ModuleLabel
        /// </summary>
        string ModuleLabel { get; }

        /// <summary>
        /// Gets the extension of the ModuleType
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// Gets the device HardwareVersion
        /// </summary>
        string HardwareVersion { get; }
    }
}
