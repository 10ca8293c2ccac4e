/*
 * Wraps one scanned IQXDevice as a discovered mainframe. Identity and network properties are read
 * straight from the device, connection calls pass through and update the base connected flag, and
 * identification flashes the LEDs of the mainframe and each connector. Support is decided from the
 * command line, then the module label, then the device extension, and PTPCapability repeats that
 * answer. DecimalTimebaseCapability is not a plain query: when the device is not already in the
 * decimal data-rate domain, it switches it, reboots it and rescans the network until the same UUID
 * reappears in that domain. Connection probes and that switch share m_bSettingsLock.
 */
using System;
using System.Runtime.InteropServices;
using Perception.Win32;

using PerceptionDriver;
using Perception.Driver.Base;
using Perception.Driver.CommonAPI;
using System.Threading;
using System.Diagnostics;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;


namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// Subclasses supply GetNumberOfRecorders. The base constructor calls it before m_scanResult is
    /// assigned and this constructor calls it again, so an override must not read QXDevice or
    /// m_scanResult.
    /// </summary>
    public abstract class DrvQXScannedMF : DrvScannedMF
    {
        #region Constants
        private const long PTP_ENABLED_IN_REVISION = 49;
        #endregion

        #region Private Fields

        /// <summary>
        /// Same object the base stores as m_device, kept here with its IQXDevice type for calls
        /// such as FlashLed, Reboot and SetDataRateDomainType.
        /// </summary>
        private Perception.CommonApi.APIWrapper.Interfaces.IQXDevice m_scanResult;
        private int m_NumberOfRecorders;
        /// <summary>
        /// Held while the extension probe checks or opens the connection, and for the whole of
        /// DecimalTimebaseCapability including its reboot wait, so a probe blocks until a domain
        /// switch has finished.
        /// </summary>
        private object m_bSettingsLock = new object();
        private string m_FirmwareVersion = "";
        #endregion


        #region constructor

        /// <summary>
        /// perf constructor
        /// </summary>
        /// <param name="scanResult"></param>
        public DrvQXScannedMF(Perception.CommonApi.APIWrapper.Interfaces.IQXDevice scanResult)
            :
            base(scanResult)
        {
            m_scanResult = scanResult;
            // Recomputed after the base constructor, which has already run the same override while
            // m_scanResult was still null.
            m_NumberOfRecorders = GetNumberOfRecorders();
        }

        #endregion


        private string[] _supported = { "b", "c" };

        public override bool Supported
        {
            get
            {
                const string ALLOW_ALL_MF = "allow_all_commonapi";
                // A case-insensitive match anywhere in the process command line overrides every
                // other check.
                if (Environment.CommandLine.ToLower().Contains(ALLOW_ALL_MF))
                {
                    return true;
                }

                var toCheck = ModuleLabel;
                if (!string.IsNullOrEmpty(toCheck))
                {
                    toCheck = toCheck.ToLower();
                    // Only text before the first underscore is tested. Label "QX_b" becomes "qx",
                    // matches neither letter and falls through to the extension check, while
                    // "ab_x" becomes "ab" and is supported.
                    if (toCheck.Contains("_"))
                    {
                        toCheck = toCheck.Split('_')[0];
                    }

                    foreach (var s in _supported)
                    {
                        if (toCheck.Contains(s))
                        {
                            return true;
                        }
                    }
                }

                // Also reached for a null or empty label, and this may open a temporary connection
                // to the device.
                return SupportedThroughExtensionCheck;
            }
        }

        private bool SupportedThroughExtensionCheck
        {
            get
            {
                string extension = string.Empty;
                bool supported = false;

                // Any failure while connecting or reading Extension is swallowed and leaves
                // extension empty, which makes the result false.
                try
                {
                    bool wasConnected = true;

                    lock (m_bSettingsLock)
                    {
                        // Records whether this probe opened the connection, so only a connection
                        // it opened is closed again.
                        if (!QXDevice.IsConnected)
                        {
                            wasConnected = false;
                            QXDevice.Connect();
                        }
                    }

                    extension = QXDevice.Extension.ToLower();

                    if (!wasConnected)
                    {
                        QXDevice.Disconnect();
                    }
                }
                catch
                {
                }

                if (!string.IsNullOrEmpty(extension))
                {
                    // Uses the same letters as _supported, but tests the whole lowercased
                    // extension without splitting at underscores.
                    supported = extension.Contains("b") || extension.Contains("c");
                }

                return supported;
            }
        }

        #region public properties

        public Perception.CommonApi.APIWrapper.Interfaces.IQXDevice QXDevice { get { return m_scanResult; } }


        public override string ModuleType
        {
            // Casts to IDevice to read the shared device properties. These getters return whatever
            // the device reports, so UsesDHCP here comes from the device rather than from the
            // constant false of the base class.
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).ModuleType; }
        }


        public override string Name
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).Name; }
        }


        public override string IPAddress
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).IpAddress; }
        }


        public override int IPPort
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).Port; }
        }


        public override String SubNetMask
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).SubNetMask; }
        }


        public override String GatewayIPAddress
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).GateWay; }
        }


        public override Boolean UsesDHCP
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).UsesDHCP; }
        }


        public override string SerialNumber
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).SerialNumber; }
        }


        public override String MACaddress
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).MacAddress; }
        }


        public override String FirmwareVersion
        {
            get { return ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_scanResult).FirmwareVersion; }
        }


        public override int NumberOfRecorders
        {
            // Captured once at construction, so it does not follow later changes on the device.
            get { return m_NumberOfRecorders; }
        }

        /// <summary>
        /// Gets an XML representation of this object. 
        /// </summary>
        public override string GetConnectionXML(string driverID)
        {
            return XMLHelper.GetConnectionXML(m_scanResult, driverID);
        }
        #endregion

        #region connectivity

        public override Boolean IsConnectable
        {
            get { return true; }
        }


        public override bool IsConnectedStatus
        {
            get { return m_scanResult.IsConnected; }
        }


        public override bool Connect()
        {
            // The base connected flag is set only when the device connect succeeds; a failure
            // leaves the flag unchanged.
            bool success = m_scanResult.Connect();

            if (success)
            {
                base.SetConnected(true);
            }

            return success;
        }


        public override void Disconnect()
        {
            m_scanResult.Disconnect();
            // Cleared after the device call returns, whatever the flag was before.
            base.SetConnected(false);
        }


        public override bool Reboot(bool bCold)
        {
            // bCold is ignored. True is returned as soon as the reboot request is issued, without
            // waiting for the device to come back.
            QXDevice.Reboot();
            return true;
        }


        /// <summary>
        /// Start the identify process. The PERC LED will and any attached recorders
        /// will flash at a predetermined rate.
        /// </summary>
        public override void StartIdentification()
        {
            // With no device the call does nothing. Otherwise the mainframe LED flashes first,
            // then one LED per connector; a null Connectors list flashes just the mainframe.
            if (m_scanResult == null)
            {
                return;
            }

            m_scanResult.FlashLed(ELedFlashMode.FastFlash);

            if (m_scanResult.Connectors != null)
            {
                for (int i = 0; i < m_scanResult.Connectors.Count; i++)
                {
                    m_scanResult.FlashLed(ELedFlashMode.FastFlash, m_scanResult.Connectors[i]);
                }
            }
        }


        /// <summary>
        /// End the identify process. Any LED's being flashed as a result of the 
        /// StartIdentification method will be reset to their default state.
        /// </summary>
        public override void EndIdentification()
        {
            if (m_scanResult == null)
            {
                return;
            }

            // Same walk as StartIdentification with mode Off, so every LED it set flashing is
            // switched off again.
            m_scanResult.FlashLed(ELedFlashMode.Off);

            if (m_scanResult.Connectors != null)
            {
                for (int i = 0; i < m_scanResult.Connectors.Count; i++)
                {
                    m_scanResult.FlashLed(ELedFlashMode.Off, m_scanResult.Connectors[i]);
                }
            }
        }
        #endregion

        #region additional properties

        public String ModuleLabel
        {
            get
            {
                return QXDevice.ModuleLabel;
            }
        }


        public String Location
        {
            get
            {
                return String.Empty;
            }
        }


        public ulong ParentUUID
        {
            get
            {
                return 42;
            }
        }
        #endregion

        #region Time Base Support

        public SupportedFlag DecimalTimebaseCapability
        {
            get
            {
                SupportedFlag supported = SupportedFlag.Unknown;

                // The lock is held for the whole check, including connect, reboot and up to four
                // minutes of rescanning, so SupportedThroughExtensionCheck on another thread waits
                // until it ends.
                lock (m_bSettingsLock)
                {
                    EDataRateDomainType changeToDomainType = EDataRateDomainType.Decimal;
                    // If the device is already decimal, the result is Supported without contacting
                    // or changing the device.
                    if (QXDevice.DataRateDomain == changeToDomainType)
                    {
                        supported = SupportedFlag.Supported;
                    }
                    else
                    {
                        bool wasConnected = true;

                        // Monitor lets the thread that already holds m_bSettingsLock enter it
                        // again, so this inner lock does not block.
                        lock (m_bSettingsLock)
                        {
                            if (!QXDevice.IsConnected)
                            {
                                wasConnected = false;
                                if (!QXDevice.Connect())
                                {
                                    // Returning from inside the lock statements releases both
                                    // locks. Unknown means the capability could not be tested.
                                    return SupportedFlag.Unknown;
                                }
                            }
                        }

                        // From here the getter changes device settings, and a successful switch is
                        // followed by a reboot.
                        bool success = QXDevice.SetDataRateDomainType(changeToDomainType);
                        bool supports = false;
                        if (success)
                        {
                            try
                            {
                                QXDevice.Reboot();
                                // Blocks until a rescan shows this UUID in the decimal domain or
                                // the 240000 ms timeout passes.
                                supports = WaitForMainframeToComeOnlineAgainWithExpectedDomainType(changeToDomainType);
                                if (!supports)
                                {
                                    percLib32.PERC_LOG(String.Format("Was not able to set system {0} to {1}", UUID, changeToDomainType), percLib32.PercLogCategory.PercLogCategory_Discovery);
                                }
                                else
                                {
                                    // Pauses 2 s after the device reappears, before any reconnect.
                                    Thread.Sleep(2000);
                                }

                                // Only a connection that existed before this call is restored
                                // after the reboot.
                                if (wasConnected)
                                {
                                    QXDevice.Connect();
                                }
                            }
                            catch (Exception ex)
                            {
                                // A thrown exception leaves supports false, so the result is
                                // NotSupported.
                                percLib32.PERC_LOG(String.Format("*** Communication with device lost! UUID: {0}, ex: {1} ***", UUID, ex.Message), percLib32.PercLogCategory.Error);
                            }

                            if (supports)
                            {
                                supported = SupportedFlag.Supported;
                            }
                            else
                            {
                                supported = SupportedFlag.NotSupported;
                            }
                        }
                        else
                        {
                            // Only a temporary connection made by this call is closed.
                            if (!wasConnected)
                            {
                                QXDevice.Disconnect();
                            }
                            supported = SupportedFlag.NotSupported;
                        }
                    }
                }

                return supported;
            }
        }

        protected override bool SupportsMainframeRebootOption
        {
            get
            {
                // True makes GetMainframeXML in DrvScannedMF write Reboot as "1" under Options.
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Polls with full network scans. Each pass sleeps 5 s, scans, and looks for a device with
        /// this UUID and a port other than -1. The timeout is checked before the sleep, so roughly
        /// 48 scans run and the last can start after about 245 s. Returns false on timeout.
        /// </summary>
        private bool WaitForMainframeToComeOnlineAgainWithExpectedDomainType(EDataRateDomainType expectedDomainType)
        {
            bool success = false;
            var timeDomainStopWatch = Stopwatch.StartNew();

            const int WAIT_FOR_MAINFRAME_TO_COME_BACK_ONLINE_AGAIN_TIMEOUT_MS = 240000;
            const int MILLISECOND = 1000;
            const int SLEEP_TIME_BETWEEN_SCANS_MSEC = MILLISECOND * 5; // 5 seconds

            while (!success)
            {
                if (timeDomainStopWatch.ElapsedMilliseconds > WAIT_FOR_MAINFRAME_TO_COME_BACK_ONLINE_AGAIN_TIMEOUT_MS)
                {
                    //Something probably went wrong
                    break;
                }

                Thread.Sleep(SLEEP_TIME_BETWEEN_SCANS_MSEC);

                var devices = WCommonApiFactory.Instance.CommonApiEnvironment.Scan();
                foreach (var d in devices)
                {
                    Perception.CommonApi.APIWrapper.Interfaces.IQXDevice qxDevice = d as Perception.CommonApi.APIWrapper.Interfaces.IQXDevice;

                    //if this is the same mainframe we found earlier and it have an assigned port (it's available on the network)
                    if (qxDevice != null && qxDevice.UUID == UUID && qxDevice.Port != -1)
                    {
                        // Although named wasConnected, it is set true when this method opened the
                        // connection. An already open connection is left open, while one opened
                        // here is closed before leaving.
                        bool wasConnected = false;
                        if (!qxDevice.IsConnected)
                        {
                            qxDevice.Connect();
                            wasConnected = true;
                        }

                        // A match in any other domain leaves success false, so polling continues
                        // on the next pass.
                        if (qxDevice.DataRateDomain == expectedDomainType)
                        {
                            success = true;
                        }

                        if (!wasConnected)
                        {
                            // Both branches stop examining the current scan after the first
                            // matching device.
                            break;
                        }
                        qxDevice.Disconnect();

                        break;
                    }
                }
            }

            return success;
        }

        public override SupportedFlag PTPCapability
        {
            get
            {
                // Re-evaluates Supported on every read, which may open a temporary connection for
                // the extension check.
                if (Supported) //if we support it then PTP is Supported
                    return SupportedFlag.Supported;
                else
                    return SupportedFlag.NotSupported;
            }
        }

        private string GetFirmwareVersion(Perception.CommonApi.APIWrapper.Interfaces.IDevice device)
        {
            return device.FirmwareVersion;
        }
    }
}
