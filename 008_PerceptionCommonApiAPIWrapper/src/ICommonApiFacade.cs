/*
 * Lists the library operations the wrappers call: connecting, disconnecting and scanning devices,
 * managing a measurement and its signals, and controlling acquisition. It also covers changing a
 * device's network settings or firmware.
 */
using System.Collections.Generic;
using Hbm.Api.Common.Enums;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Signals;

namespace Perception.CommonApi.APIWrapper
{
    internal interface ICommonApiFacade
    {
        /// <summary>
        /// Returns whether the connection succeeded and hands back any problems the library
        /// reported.
        /// </summary>
        bool Connect(Device device, out List<Problem> problems);
        void Disconnect(Device device);
        List<Device> Scan();
        void CreateMeasurement();
        void CloseMeasurement();
        double MeasurementStartUTCTime
        {
            get;
        }
        double MeasurementTotalTime
        {
            get;
        }
        void AddSignals(Device device, Signal signal);
        void RemoveSignals(Device device, Signal signal);
        void FillMeasurementValues();
        void PrepareDaq(int bufferTimeout, int maxNumberOfConcurrentDaqThreads);
        /// <summary>
        /// When no timeout is given, 5000 is used.
        /// </summary>
        double StartDaq(DataAcquisitionMode acquisitionMode, int syncTimeOut = 5000);
        void StopDaq();
        bool IsDAQRunning();
        bool changeIPAdress(Device device, bool usesDHCP, string ipAdress, string subnetMask);
		void UpdateFirmware(string m_strImageFile, Device apiDevice, bool allowFirmwareVersionDowngrade);
    }
}
