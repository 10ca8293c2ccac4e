/*
 * Wraps a QuantumX device, exposing its module label, extension, revision and hardware version,
 * plus its data rate domain, sync mode, LED flashing and reboot. Each member takes the API lock,
 * calls the library object, records the call with Logger.LogAPICall and returns the result.
 * Library enums are converted to wrapper enums by numeric value. The device passed in must be a
 * QuantumXDevice, since both the constructor and the QXDevice property cast it with as.
 */
using System;
using System.Collections.Generic;
using Perception.CommonApi.APIWrapper.Interfaces;
using Hbm.Api.QuantumX;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.CommonApi.APIWrapper.Helpers;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.SensorDB.Enums;
using Perception.Win32.Helpers;


namespace Perception.CommonApi.APIWrapper.QuantumX
{
	/// <summary>
	/// Wrapper Class for QuantumX Device
	/// </summary>
    internal class WQXDevice : WDevice, IQXDevice
    {
        public WQXDevice(ICommonApiFacade facade, Device device)
            : base(facade, device) 
        {
            (device as QuantumXDevice).Timeout = 60000; //set a higher default value, Flashing AMP-FA takes about 39 secs.
            // The raised timeout is logged like any other library access, so the call log shows
            // it.
            Logger.LogAPICall("SET: QuantumXDevice.Timeout = ", 60000);
        }

        /// <summary>
        /// Returns null when the wrapped device is not a QuantumXDevice, and every member that uses
        /// it would then throw NullReferenceException.
        /// </summary>
        QuantumXDevice QXDevice
        {
            get
            {
                return m_device as QuantumXDevice;
            }
        }

        public string ModuleLabel
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {

        	        // Each of these getters reads the value once, logs it and returns that same
        	        // value.
        	        string ret = QXDevice.ModuleLabel;
                    Logger.LogAPICall("GET: QuantumXDevice.ModuleLabel = ", ret);
                    return ret;
                }
            }
        }

        public string Extension
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    string ret = QXDevice.Extension;
                    Logger.LogAPICall("GET: QuantumXDevice.Extension = ", ret);
                    return ret;
                }
            }
        }

        public string Revision
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    string ret = QXDevice.Revision;
                    Logger.LogAPICall("GET: QuantumXDevice.Revision = ", ret);
                    return ret;
                }
            }
        }

        /// <summary>
        /// Reboots the device even when no session is open. An unconnected device is connected for
        /// the reboot and disconnected afterwards, while an already connected device stays
        /// connected.
        /// </summary>
        public void Reboot()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                bool bTempConnect = false;

                try
                {
                    // bTempConnect is set only when this call made the connection, so a connection
                    // opened elsewhere is never closed here.
                    bool bConnected = m_device.IsConnected;
                    Logger.LogAPICall("GET: Device.IsConnected = ", bConnected);
                    List<Problem> problems;
                    // Wenn es nicht connected ist, dann muß es zuerst connecten
                    if (!bConnected)
                        if (m_facade.Connect(m_device, out problems))
                            bTempConnect = true;

                    QXDevice.AdditionalFeatures.Reboot();
                    Logger.LogAPICall("CALL: QuantumXDevice.AdditionalFeatures.Reboot() ");
                }
                catch (Exception ex)
                {
                    // The exception is logged and then rethrown unchanged, so the caller still
                    // sees the failure.
                    Logger.LogException(ex);
                    throw;
                }

                // Wenn es temporär connected wurde, muß es auch wieder disconnected werden
                if (bTempConnect)
                    m_facade.Disconnect(m_device);
            }
        }

        public EDataRateDomainType DataRateDomain
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    // The library value is logged before the cast. The cast keeps the number,
                    // which is why EnumHelper checks that both DataRateDomain enums agree.
                    var ret = m_device.DataRateDomain;
                    Logger.LogAPICall("GET: Device.DataRateDomain = ", ret);
                    return (EDataRateDomainType)ret;
                }
            }
        }

        public ESyncModeType SyncMode
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    // As with DataRateDomain, the library sync mode is returned through a numeric
                    // cast to ESyncModeType.
                    var ret = QXDevice.SyncMode;
                    Logger.LogAPICall("GET: QuantumXDevice.SyncMode = ", ret);
                    return (ESyncModeType)ret;
                }
            }
        }

        /// <summary>
        /// Flashes the LED of the whole device.
        /// </summary>
        public bool FlashLed(ELedFlashMode mode)
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                List<Problem> problems;
                // The wrapper enum is cast to the library enum by number. The library's result is
                // returned and its problems are logged.
                bool ret = m_device.FlashLed((Hbm.Api.Common.Enums.LedFlashMode)mode, out problems);
                Logger.LogAPICall("CALL: Device.FlashLed() = ", mode);
                Logger.LogProblems(problems);
                return ret;
            }
        }

        /// <summary>
        /// The device flashes its LEDs as a whole, so a connector's LED flashes with the device's.
        /// </summary>
        public bool FlashLed(ELedFlashMode mode, IConnector connector)
        {
            return FlashLed(mode);
        }

        /// <summary>
        /// The device takes the new domain when it restarts.
        /// </summary>
        public bool SetDataRateDomainType(EDataRateDomainType dataRateDomain)
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                // The new domain is written to the library device without any check, and the
                // method reports success in every case.
                m_device.DataRateDomain = (Hbm.Api.Common.Enums.DataRateDomainType)dataRateDomain;
                Logger.LogAPICall("SET: Device.DataRateDomain = ", dataRateDomain);
                return true;
            }
        }

        public string HardwareVersion
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                	string ret = QXDevice.HardwareVersion;
                    Logger.LogAPICall("GET: QuantumXDevice.HardwareVersion = ", ret);
                    return ret;
                }
            }
        }
    }
}
