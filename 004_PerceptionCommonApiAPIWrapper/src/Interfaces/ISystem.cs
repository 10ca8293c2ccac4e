using System.Collections.Generic;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents the system under test with all connected devices.
    /// </summary>
    public interface ISystem
    {
        /// <summary>
        /// Detects QX devices in the network
        /// </summary>
        List<IDevice> Scan();

        /// <summary>
        /// tells the system to prepare for a measurement
        /// </summary>
        void PrepareDaq();

        /// <summary>
        /// stops the measurement
        /// </summary>
        void StopDaq();

        /// <summary>
        /// Starts the measurement. It checks for assigned time sources and other things.
        /// </summary>
        void StartDaq();

        /// <summary>
        /// tells the system to wait for measurement data
        /// </summary>
        void PrepareData();

        /// <summary>
        /// checks whether is DAQ is still running according to a running-state data package
        /// </summary>
        bool IsDAQRunning();

        /// <summary>
        /// Changes the ip adress of the devices. The devices have to be rebooted for it to take effect.
        /// </summary>
        /// <param name="device">the device to change address</param>
        /// <param name="usesDHCP">true if to use dhcp for ip address management</param>
        /// <param name="ipAdress">new ip adress</param>
        /// <param name="subnetMask">new subnetmask</param>
        /// <returns>true if successful</returns>
        bool changeIpAdress(IDevice device, bool usesDHCP, string ipAdress, string subnetMask);

        /// <returns>start time in UTC - valid after first PrepareDaq() call and repeated update after second PrepareDaq() call</returns>
        double StartTime { get; }

        /// <summary>
        /// Defines whether the log of the API should be captured in a txt file. This members can be set manually or overwritten by the measuremnt server.
        /// </summary>

        bool UseTraceLog { get; set; }

        /// <summary>
        /// Defines the wait time for devices to return a scan reply
        /// </summary>
        int ScanReplyWaitTime { get; set; }

        /// <summary>
        /// All new measurement-values will be added to the IMeasurementValue instance.
        /// </summary>
        void FillMeasurementValues();

        /// <summary>
        /// Adds the Signal to the internal measurement class
        /// </summary>
        /// <remarks> This methode is needed for DAQ mode</remarks>
        void AddSignals(IDevice qXDevice, IChannel m_Channel);

        /// <summary>
        /// Starts a firmware update for the device with the given image file.
        /// </summary>
        void UpdateFirmware(string m_strImageFile, IQXDevice device, bool allowFirmwareVersionDowngrade);

        /// <summary>
        /// passing the time (since 1970/01/01) when Daq really started
        /// </summary>
        double MeasurementStartUTCTime();
        
        /// <summary>
        /// Total measurement duration, paired with MeasurementStartUTCTime.
        /// </summary>
        double MeasurementTotalTime();

    }
}
