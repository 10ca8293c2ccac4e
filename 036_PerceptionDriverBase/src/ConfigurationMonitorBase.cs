using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Perception.Win32;
using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// A driver's entry object, which the host creates and hands to the acquisition engine: it scans
    /// for mainframes (raising _IDrvConfigurationMonitorEvents), builds them, keeps the connected ones
    /// and takes them through the recording states. Its poll thread polls the connected mainframes,
    /// and scans for mainframes itself while the host does not ask for scans.
    /// </summary>
    public abstract class ConfigurationMonitorBase : IDrvConfigurationMonitor, IConnectionPointContainer, IPollClient, IDisposable
    {
        const int ScanIntervalInMs = 10000;

        readonly PerceptionCommon.ConnectionPointContainer m_Events = new PerceptionCommon.ConnectionPointContainer(typeof(_IDrvConfigurationMonitorEvents));
        readonly List<MainframeBase> m_ConnectedMainframes = new List<MainframeBase>();
        readonly object m_StateLock = new object();
        readonly Stopwatch m_SinceLastScan = new Stopwatch();
        bool m_bDisposed;

        protected ConfigurationMonitorBase(string driverID, IDriverThreadFactory threadFactory)
        {
            DriverID = driverID;
            m_SinceLastScan.Start();
            Poller = new DriverPoller(threadFactory);
            Poller.RegisterClient(this);
        }

        public string DriverID { get; private set; }

        /// <summary>
        /// The driver's poll thread; the connected mainframes register with it.
        /// </summary>
        public DriverPoller Poller { get; private set; }

        public Recording_State CurrentRecordingState { get; private set; }

        /// <summary>
        /// When true, mainframes of any firmware may be opened.
        /// </summary>
        public bool AllowIncompatibleFirmware { get; set; }

        #region The host's contract
        public abstract void PollForMainframes();

        void IDrvConfigurationMonitor.PollForMainframes()
        {
            m_SinceLastScan.Restart();
            PollForMainframes();
        }

        public abstract void GetMainframe(string ArgumentsXML, out IDrvCtrlMainFrame Mainframe);

        public abstract ConnectionProtocolType ConnectionProtocol { get; set; }

        public void GetConnectionStatus(string Identifier, out PlazaCommunicationStatus Status)
        {
            GetConnectionStatusInternal(Identifier, out Status);
        }

        /// <summary>
        /// Leaving Off, the recorders of the connected mainframes arm and start first (their signals
        /// join the acquisition); then the driver's own step before the mainframes, each mainframe,
        /// and the driver's step after them. Returns false when a driver step failed.
        /// </summary>
        public bool UpdateRecordingState(DrvRecordingState NewState)
        {
            Recording_State newState = (Recording_State)NewState;
            lock (m_StateLock)
            {
                if (newState == CurrentRecordingState)
                    return true;
                List<MainframeBase> mainframes = ConnectedMainframes;
                if (CurrentRecordingState == Recording_State.Off)
                {
                    foreach (MainframeBase mainframe in mainframes)
                        mainframe.StartRecorders();
                }
                bool success = UpdateRecordingStateInternalPreMainframes(newState);
                foreach (MainframeBase mainframe in mainframes)
                    mainframe.UpdateRecordingState(newState);
                success &= UpdateRecordingStateInternalPostMainframes(newState);
                CurrentRecordingState = newState;
                return success;
            }
        }

        public abstract void PrepareData();
        #endregion

        #region Requests of the host about mainframes
        public abstract bool CompatibleVersions(string NameOrAddress);

        public abstract void EnabledOfflineMode();

        public abstract void Reboot(string NameOrAddress, string Password);

        public abstract void RequestConnectionStatus(string NameOrAddress, out string UserName, out string WorkstationName, out bool IsConnected);

        public abstract void RequestCurrentVersion(out int nMajorVersion, out int nMinorVersion, out int nBuidNumber);

        public abstract void RequestFirmwareVersion(string NameOrAddress, out int nMajorVersion, out int nMinorVersion, out int nBuidNumber);

        public abstract string RequestMainFrameInfo(string NameOrAddress, int NestingDepth);

        public abstract void RequestMainframeType(string NameOrAddress, out string Type);

        public abstract void GetCommunicationPort(string Name, out int Port);

        public abstract void GetMainframeInformation(string XML, out string Address);

        public abstract bool ConnectionInfoSupported { get; }

        public abstract void GetConnectionInfo(IWin32Window Parent, ref string ArgumentsXML, out bool Canceled);

        /// <summary>
        /// Gives a mainframe new addressing, with one of the methods the driver supports for it.
        /// </summary>
        public PlazaNetworkConfigResult ConfigureNetwork(string UniqueIdentifier, PlazaNetworkIDMethod AddressingMethod, string Address, string SubnetMask)
        {
            if (Array.IndexOf(GetSupportedNetworkAddressResolveMethods(UniqueIdentifier), AddressingMethod) < 0)
                return PlazaNetworkConfigResult.PLAZA_NWCFGRES_ERROR;
            return ConfigureNetworkInternal(UniqueIdentifier, AddressingMethod, Address, SubnetMask);
        }

        /// <summary>
        /// Makes the mainframe show itself (its LEDs), where the driver can identify hardware.
        /// </summary>
        public void StartMainframeIndentification(string UniqueIdentifier)
        {
            if (CanIdentifyHardwareInternal() != PlazaIdentificationMethod.PlazaIdentMethodUnsupported)
                StartMainframeIndentificationInternal(UniqueIdentifier);
        }

        public void EndMainframeIndentification(string UniqueIdentifier)
        {
            if (CanIdentifyHardwareInternal() != PlazaIdentificationMethod.PlazaIdentMethodUnsupported)
                EndMainframeIndentificationInternal(UniqueIdentifier);
        }
        #endregion

        #region The driver's steps
        protected abstract void GetConnectionStatusInternal(string Identifier, out PlazaCommunicationStatus Status);

        protected abstract PlazaNetworkConfigResult ConfigureNetworkInternal(string UniqueIdentifier, PlazaNetworkIDMethod AddressingMethode, string Address, string SubnetMask);

        protected abstract PlazaNetworkIDMethod[] GetSupportedNetworkAddressResolveMethods(string UniqueIdentifier);

        protected abstract PlazaIdentificationMethod CanIdentifyHardwareInternal();

        protected abstract void StartMainframeIndentificationInternal(string UniqueIdentifier);

        protected abstract void EndMainframeIndentificationInternal(string UniqueIdentifier);

        protected abstract bool UpdateRecordingStateInternalPreMainframes(Recording_State newState);

        protected abstract bool UpdateRecordingStateInternalPostMainframes(Recording_State newState);
        #endregion

        #region Events
        protected void FireNewMainframe(string ArgumentsXML, string Name)
        {
            m_Events.Fire<_IDrvConfigurationMonitorEvents>(sink => sink.NewMainframe(ArgumentsXML, Name));
        }

        protected void FireMainframeDisconnected(string ArgumentsXML, string Name)
        {
            m_Events.Fire<_IDrvConfigurationMonitorEvents>(sink => sink.MainframeDisconnected(ArgumentsXML, Name));
        }

        /// <summary>
        /// A mainframe now answers at new addressing. The event contract has no network event, so
        /// once complete the host hears the mainframe leave and come back with its new connection
        /// arguments.
        /// </summary>
        public void FireNetworkInformationChanged(string Name, string ArgumentsXML, string SubnetMask, string MacAddress, int Progress, bool Complete)
        {
            percLib32.PERC_LOG(string.Format("Network settings of {0} ({1}, {2}): {3}%", Name, SubnetMask, MacAddress, Progress), percLib32.PercLogCategory.Connection);
            if (!Complete)
                return;
            FireMainframeDisconnected(ArgumentsXML, Name);
            FireNewMainframe(ArgumentsXML, Name);
        }

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            ((IConnectionPointContainer)m_Events).EnumConnectionPoints(out ppEnum);
        }

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ((IConnectionPointContainer)m_Events).FindConnectionPoint(ref riid, out ppCP);
        }
        #endregion

        #region Connected mainframes
        List<MainframeBase> ConnectedMainframes
        {
            get
            {
                lock (m_ConnectedMainframes)
                    return new List<MainframeBase>(m_ConnectedMainframes);
            }
        }

        internal void AddConnected(MainframeBase mainframe)
        {
            lock (m_ConnectedMainframes)
            {
                if (!m_ConnectedMainframes.Contains(mainframe))
                    m_ConnectedMainframes.Add(mainframe);
            }
        }

        internal void RemoveConnected(MainframeBase mainframe)
        {
            lock (m_ConnectedMainframes)
                m_ConnectedMainframes.Remove(mainframe);
        }

        protected MainframeBase GetConnectedMainframe(string Identifier)
        {
            return ConnectedMainframes.Find(mainframe => mainframe.GetIdentifier() == Identifier);
        }

        protected void SetMainframesRecordingTime(DateTime startTime)
        {
            foreach (MainframeBase mainframe in ConnectedMainframes)
                mainframe.RecordingStartTime = startTime;
        }

        protected void LogIfSyncStateNotSynchronized()
        {
            foreach (MainframeBase mainframe in ConnectedMainframes)
            {
                if (mainframe.GetSyncStatusForRecording() != PNRFRecordingWriter.RWSyncStatus.rwEcrpSyncStatusOK)
                    percLib32.PERC_LOG("Mainframe " + mainframe.GetIdentifier() + " is not synchronized at the start of the acquisition", percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
        }
        #endregion

        /// <summary>
        /// The poll thread's round: a scan for mainframes when the host has not asked for one for a
        /// while.
        /// </summary>
        void IPollClient.Poll()
        {
            if (m_SinceLastScan.ElapsedMilliseconds < ScanIntervalInMs)
                return;
            m_SinceLastScan.Restart();
            PollForMainframes();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_bDisposed || !disposing)
                return;
            m_bDisposed = true;
            Poller.Dispose();
        }
    }
}
