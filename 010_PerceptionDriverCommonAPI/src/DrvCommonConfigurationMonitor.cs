/*
 * Runs driver-side discovery and configuration for networked mainframes through the shared common
 * API instance `WCommonApiFactory.Instance`. Periodic polls scan the network on a worker task,
 * rebuild a cache of scanned mainframes guarded by `m_Lock`, and fire new-mainframe events. Most
 * requests (firmware version, mainframe info, type, port, identification, connection status) are
 * answered from a snapshot of that cache, and a lookup by XML that misses falls back to a direct
 * scan by UUID. Reboots and network-setting changes take a device out of the cache or replace it,
 * then rescan until it reappears. Firmware compatibility compares the device's reported version
 * with the version inside a firmware package beside the assembly, and recording-state changes
 * start and stop acquisition through the same common API.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Common;
using Perception.Driver.CommonAPI.Properties;

namespace Perception.Driver.CommonAPI
{
   // CAUTION: LIMITATIONS OF CLASSINTERFACE(CLASSINTERFACETYPE.NONE)
   // members can't be added to derived class while keeping [classinterface(classinterfacetype.none)] attribute
   [ComVisible(true)]
   [ComSourceInterfaces(typeof(PerceptionDriver._IDrvConfigurationMonitorEvents))]
   [ClassInterface(ClassInterfaceType.None)]
   public class DrvCommonConfigurationMonitor : Perception.Driver.Base.ConfigurationMonitorBase, PerceptionDriver.IDrvTestCommand, PerceptionDriver.IDrvFirmwareHelper
   {
      /// <summary>
      /// Substring matched against the module type read from the connection XML. Devices of this
      /// type get a firmware floor and may run firmware newer than the package.
      /// </summary>
      const string MODULE_TYPE_MX471 = "MX471";

      /// <summary>
      /// Only the public constructor passes this to the common API as its scan reply wait time.
      /// </summary>
      const int QX_SCAN_REPLY_WAIT_TIME_IN_MS = 6000;
      /// <summary>
      /// `PollForMainframes` ignores calls until this many milliseconds have passed since
      /// construction (see `ReadyForFirstScanForQXDevices`).
      /// </summary>
      const int QX_WAIT_TIME_BEFORE_FIRST_SCAN_IN_MS = 12000;
      /// <summary>
      /// Upper bound on the rescan loop that runs after a network-settings change.
      /// </summary>
      const int NETWORKSETTINGSCHANGE_TIMEOUT_IN_MS = 30000;
      /// <summary>
      /// Upper bound shared by both reboot wait loops. Each loop stops rescanning once this much
      /// time has elapsed.
      /// </summary>
      const int REBOOT_TIMEOUT_IN_MS = 300000; /* 5min */
      /// <summary>
      /// Default spacing of rescans while waiting for a rebooted mainframe: scan n runs once
      /// elapsed time passes n times this value.
      /// </summary>
      const int INTERVAL_BETWEEN_SCAN_FOR_MAINFRAMES = 9000;

      /// <summary>
      /// Shared across instances. In this class it is only read, to put the signal count into the
      /// assertion message when starting acquisition fails.
      /// </summary>
      internal static int s_nSignalsAddedToMeasurement = 0;
      /// <summary>
      /// Driver ID handed to the base class. It appears as `DriverID` when connection XML is built
      /// for events.
      /// </summary>
      internal static string s_sUTDriverID = "{624AFED8-A133-4f68-9B28-F256FC8F31C2}";

      /// <summary>
      /// Serializes `Reboot` calls, so only one caller at a time aborts, replaces or starts the
      /// wait thread.
      /// </summary>
      object m_WaitForRebootThreadLock = new object();
      /// <summary>
      /// Background thread running `WaitForRebootMainframe`. It is not cleared when it ends, so a
      /// later `Reboot` still joins it and keeps the pending list.
      /// </summary>
      Thread m_WaitForRebootThread;
      int m_nIntervalBetweenScanForMainframesInMs = INTERVAL_BETWEEN_SCAN_FOR_MAINFRAMES;
      /// <summary>
      /// UUIDs of rebooted mainframes not yet seen again. `Reboot` writes it only after any
      /// previous wait thread is aborted and joined; the wait thread then reads it and shrinks it.
      /// </summary>
      List<string> m_MainframesToReboot = new List<string>();
      /// <summary>
      /// Result of the last scan. Every read and write holds `m_Lock`, and most readers work on a
      /// copy from `GetCopyOfListOfScannedMainframes`.
      /// </summary>
      List<DrvScannedMF> m_lstScannedMainframesCache = new List<DrvScannedMF>();

      /// <summary>
      /// Set by `EnabledOfflineMode`. Nothing in this class sets it back, so once true, polls stop
      /// scanning.
      /// </summary>
      bool m_bOfflineMode = false;
      /// <summary>
      /// While true, `PrepareData` skips pulling measurement values. It is cleared each time
      /// acquisition starts from Off.
      /// </summary>
      bool m_DAQProblemReported;
      /// <summary>
      /// Started in both constructors to time the delay before the first poll may scan.
      /// </summary>
      Stopwatch m_PollAfterConstructWatch;
      /// <summary>
      /// Turns on debug logging of every cache change. Only the public constructor sets it, from
      /// the command line.
      /// </summary>
      bool m_bLogScannedMainframes;

      /// <summary>
      /// Factory used for direct scans by UUID and for simulator mode. It can be swapped through
      /// `CommonMFFactory`.
      /// </summary>
      IDrvCommonMFFactory m_DrvCommonMFFactory = new DrvCommonMFFactory();

      /// <summary>
      /// Guards `m_lstScannedMainframesCache`.
      /// </summary>
      object m_Lock = new object();
      /// <summary>
      /// Held for a whole poll, so two poll tasks never scan or fire events at the same time. It is
      /// always taken before `m_Lock`, never inside it.
      /// </summary>
      object m_scanLock = new object();

      /// <summary>
      /// Parameterless constructor used for COM creation. Setup failures go to the assertion helper
      /// and are swallowed rather than thrown.
      /// </summary>
      public DrvCommonConfigurationMonitor() : base(s_sUTDriverID, new Perception.Driver.Base.DriverThreadFactory("QuantumX"))
      {
         try
         {
            // Starting the stopwatch first means the first-scan delay counts from construction,
            // even if later setup steps fail.
            m_PollAfterConstructWatch = Stopwatch.StartNew();
            WCommonApiFactory.Instance.CommonApiEnvironment.UseTraceLog = Perception.Driver.Base.CommandLineArgumentParser.QxUseTraceLog;

            // Upper-casing the whole command line makes the switch match in any letter case.
            m_bLogScannedMainframes = Environment.CommandLine.ToUpper().Contains("COMMONAPILOGSCANNING");

            WCommonApiFactory.Instance.CommonApiEnvironment.ScanReplyWaitTime = QX_SCAN_REPLY_WAIT_TIME_IN_MS;
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
         }
      }

      /// <summary>
      /// Constructor taking a thread factory. Unlike the public one, it leaves the scan reply wait
      /// time and the scan-logging flag unchanged.
      /// </summary>
      internal DrvCommonConfigurationMonitor(Perception.Driver.Base.IDriverThreadFactory factory) : base(s_sUTDriverID, factory)
      {
         try
         {
            m_PollAfterConstructWatch = Stopwatch.StartNew();
            WCommonApiFactory.Instance.CommonApiEnvironment.UseTraceLog = Perception.Driver.Base.CommandLineArgumentParser.QxUseTraceLog;
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
         }
      }

      #region IDrvFirmwareHelper implementation
      /// <summary>
      /// The getter is private: outside code can swap the factory in, but only this class reads it.
      /// </summary>
      public IDrvCommonMFFactory CommonMFFactory
      {
         private get
         {
            return m_DrvCommonMFFactory;
         }
         set
         {
            m_DrvCommonMFFactory = value;
         }
      }
      #endregion

      /// <summary>
      /// Base disposal runs first. The reboot wait thread is then aborted and joined before the
      /// common API instance is destroyed, so it cannot scan through a destroyed environment.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         base.Dispose(disposing);
         if (disposing)
         {
            if (m_WaitForRebootThread != null)
            {
               m_WaitForRebootThread.Abort();
               m_WaitForRebootThread.Join();
            }

            WCommonApiFactory.DestroyInstance();
         }
      }

      /// <summary>
      /// `Address` receives the first out value of `GetAddressFromXML`, which the other callers
      /// here name the device name; the second value is discarded.
      /// </summary>
      public override void GetMainframeInformation(string XML, out string Address)
      {
         string outAddress;
         XMLHelper.GetAddressFromXML(XML, out Address, out outAddress);
      }

      /// <summary>
      /// Returns true only when the XML's module type contains `MODULE_TYPE_MX471` and the device's
      /// extension contains "c" in any case. A device that was not connected is connected just long
      /// enough to read the extension, then disconnected, so its state is left as found. Any
      /// exception, including a failed connect, yields false.
      /// </summary>
      private bool AllowHigherFirmware(string nameOrAddress)
      {
         bool res = false;
         if (XMLHelper.GetMainframeTypeFromXML(nameOrAddress).Contains(MODULE_TYPE_MX471))
         {
            try
            {
               // Looked up through `GetMainframeFromNameOrIPAddress`, so an uncached UUID costs
               // one network scan here.
               var qxDevice = GetMainframeFromNameOrIPAddress(nameOrAddress)?.Device as IQXDevice;
               if (qxDevice != null)
               {
                  var isConnected = qxDevice.IsConnected;
                  if (!isConnected)
                  {
                     qxDevice.Connect();
                  }
                  res = qxDevice.Extension.ToLower().Contains("c"); // type [MX471] with extension [C] is future release
                  if (!isConnected)
                  {
                     qxDevice.Disconnect();
                  }
                  qxDevice = null;
               }
            }
            catch { } // handle in caller
         }
         return res;
      }

      /// <summary>
      /// Decides whether the device firmware matches the package. Checks run in this order: the
      /// incompatible-firmware override, XML parsing, an already-connected device, reading the
      /// device version, reading the package version, the MX471 floor, the B hardware check, then
      /// the comparison. Every early exit returns true except two: unparsable XML returns false,
      /// and an unreadable package throws `COMException`.
      /// </summary>
      public override bool CompatibleVersions(string NameOrAddress)
      {
         bool bVersionsCompatible = true;
         if (AllowIncompatibleFirmware)
         {
            return bVersionsCompatible;
         };

         string uuid,deviceName;

         if (!XMLHelper.GetAddressFromXML(NameOrAddress, out deviceName, out uuid))
         {
            return false;
         }

         // Connected devices are reported compatible without their version being read. The
         // connection state comes from the cached scan entry, not a live query.
         if (IsConnected(uuid)) // [PERC-7666] if device is already connected Request device firmware fails in Common API
         {
            return bVersionsCompatible;
         }

         int nMfMajor=0, nMfMinor=0, nMfBuidNumber=0;
         if (!RequestFirmwareVersionDevice(NameOrAddress, out nMfMajor, out nMfMinor, out nMfBuidNumber))
         {
            Win32.percLib32.PERC_LOG("QX Firmware Compatible Version: unable to retrieve QX firmware version, allow compatible is now returning TRUE", Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            return true; // since we are allowing Incompatible, let's return TRUE in case of a failure
         }

         int nPcFwMajor = nMfMajor;
         int nPcFwMinor = nMfMinor;
         int nPcFwBuidNumber = nMfBuidNumber;
         // A package version with fewer than four dotted parts also counts as failure here and
         // throws.
         if (!GetVersionFromFirmwareFile(NameOrAddress, ref nPcFwMajor, ref nPcFwMinor, ref nPcFwBuidNumber))
         {
            throw new COMException(Resource.IDS_LOADING_FIRMWARE_FAILED, -2130689983);
         }

         if (XMLHelper.GetMainframeTypeFromXML(NameOrAddress).Contains(MODULE_TYPE_MX471)) // FIX: MX471-C has new firmware versioning
         {
            // Example: package 4.1.x.x gives major 4 and minor 1, so it takes this branch and
            // returns true before any comparison. Package 4.2.x.x or 5.0.x.x falls through.
            if ((nPcFwMajor < 4) || ((nPcFwMajor == 4) && (nPcFwMinor < 2)))
            {
               Win32.percLib32.PERC_LOG("QX Firmware Compatible Version", string.Format("MX471: Downgrade to a version before 4.2.x.x. is forbidden! FW file major version {0}, FW file minor version {1}", nPcFwMajor, nPcFwMinor), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
               return true;
            }
         }
         // `IsBHardware` ignores the module type. Hardware "3.03" parses as major 3, minor 3, so
         // this branch returns true from hardware 3.03 upward, skipping the comparison.
         if (IsBHardware(NameOrAddress)) // want the +++Info button to work for QX systems with HW<3.03. Prevent upgrade but allow the possibility to open the product in PERCEPTION
         {
            int nHwMajor, nHwMinor;
            GetHardwareVersionString(NameOrAddress, out nHwMajor, out nHwMinor);
            if ((nHwMajor > 3) || ((nHwMajor == 3) && (nHwMinor >= 3)))
            {
               Win32.percLib32.PERC_LOG("QX Firmware Compatible Version", string.Format("Upgrading a B system with hardware version 3.03 or higher is forbidden! HW major version {0}, HW minor version {1}", nHwMajor, nHwMinor), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
               return true;
            }
         }

         // Lenient path: only a package newer than the device is flagged. Example: device
         // 4.3.200020 with package 4.2.100000 stays compatible, while package 4.3.200021 fails on
         // the build.
         if (AllowHigherFirmware(NameOrAddress))
         {
            if (nPcFwMajor > nMfMajor)
            {
               bVersionsCompatible = false;
               Win32.percLib32.PERC_LOG("QX Firmware Compatible Versions", string.Format("PC major version {0} doesn't match firmware major version {1}", nPcFwMajor, nMfMajor), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
            else if (nPcFwMajor == nMfMajor && nPcFwMinor > nMfMinor)
            {
               bVersionsCompatible = false;
               Win32.percLib32.PERC_LOG("QX Firmware Compatible Versions", string.Format("PC minor version {0} firmware minor version {1}", nPcFwMinor, nMfMinor), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
            else if (nPcFwMajor == nMfMajor && nPcFwMinor == nMfMinor && nPcFwBuidNumber > nMfBuidNumber)
            {
               bVersionsCompatible = false;
               Win32.percLib32.PERC_LOG("QX Firmware Compatible Versions", string.Format("PC build number {0} firmware build number {1}", nPcFwBuidNumber, nMfBuidNumber), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
         }
         else
         {
            // Strict path: any difference counts. Checks run major, then minor, then build, and
            // only the first mismatch is logged. Example: device 5.0.200020 against package
            // 5.0.200021 is flagged on the build.
            if (nPcFwMajor != nMfMajor)
            {
               bVersionsCompatible = false;
               Win32.percLib32.PERC_LOG("QX Firmware Compatible Versions", string.Format("PC major version {0} doesn't match firmware major version {1}", nPcFwMajor, nMfMajor), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
            else if (nPcFwMinor != nMfMinor)
            {
               bVersionsCompatible = false;
               Win32.percLib32.PERC_LOG("QX Firmware Compatible Versions", string.Format("PC minor version {0} firmware minor version {1}", nPcFwMinor, nMfMinor), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
            else if (nPcFwMinor == nMfMinor && nPcFwBuidNumber != nMfBuidNumber)
            {
               bVersionsCompatible = false;
               Win32.percLib32.PERC_LOG("QX Firmware Compatible Versions", string.Format("PC build number {0} firmware build number {1}", nPcFwBuidNumber, nMfBuidNumber), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
         }

         if (!bVersionsCompatible)
         {
            // Printed with the packed build, e.g. "5.0.200021" expected against "5.0.200020"
            // found.
            string pcVersion = nPcFwMajor.ToString() + "." + nPcFwMinor.ToString() + "." + nPcFwBuidNumber.ToString();
            string mfVersion = nMfMajor.ToString() + "." + nMfMinor.ToString() + "." + nMfBuidNumber.ToString();
            System.Diagnostics.Trace.TraceInformation(string.Format("Compatible versions: Perception exects {0}, found {1} in QuantumX", pcVersion, mfVersion));
         }
         return bVersionsCompatible;
      }
      /// <summary>
      /// Uses the same temporary connect/disconnect as `AllowHigherFirmware`. Returns true for any
      /// extension containing "b", whatever the module type, and false on any exception.
      /// </summary>
      private bool IsBHardware(string nameOrAddress)
      {
         bool res = false;
         try
         {
            var qxDevice = GetMainframeFromNameOrIPAddress(nameOrAddress)?.Device as IQXDevice;
            if (qxDevice != null)
            {
               var isConnected = qxDevice.IsConnected;
               if (!isConnected)
               {
                  qxDevice.Connect();
               }
               res = qxDevice.Extension.ToLower().Contains("b");    // type [MX471] with extension [B] is older, in which we don't allow FW updates to 4.2
               if (!isConnected)
               {
                  qxDevice.Disconnect();
               }
               qxDevice = null;
            }
         }
         catch { } // handle in caller
         return res;
      }


      /// <summary>
      /// Answers from the cache, not the network. An unknown UUID, or a cached entry whose
      /// `IsConnected` is false, gives false. The UUID must match exactly here, unlike the suffix
      /// match in `GetMainframeFromCacheByUUID`.
      /// </summary>
      private bool IsConnected(string uuid)
      {
         
         bool bIsConnected = false;
         lock (m_Lock)
         {
            
            // Under `m_Lock`, so it never runs while a poll swaps the cache contents.
            DrvScannedMF scannedMF = m_lstScannedMainframesCache.Where(item =>item.UUID == uuid).FirstOrDefault();
            if (scannedMF != null)
            {
                  if (scannedMF.IsConnected)
                  {
                     bIsConnected = true;
                  }
            }
         }
         return bIsConnected;
      }

      /// <summary>
      /// True when the number is non-negative and at least the reference. For example, (4, 5) gives
      /// true and (4, -1) gives false.
      /// </summary>
      private static bool IsAllowedFirmwareNumber(int NumberToCheckAgainst, int NumberInString)
      {
         return NumberInString >= NumberToCheckAgainst && NumberInString >= 0;
      }

      /// <summary>
      /// `int.TryParse` writes 0 to its out value when the text is not a number. So "" or "x" gives
      /// 0, and the incoming value is never kept.
      /// </summary>
      private static int ParsePart(string part, int nMajorInString)
      {
         try
         {
            int.TryParse(part, out nMajorInString);
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            nMajorInString = -1;
         }
         return nMajorInString;
      }

      public override void EnabledOfflineMode()
      {
         m_bOfflineMode = true;
      }

      /// <summary>
      /// Returns at once in offline mode or during the first 12000 ms after construction. Otherwise
      /// it starts a scan task and returns without waiting for the network.
      /// </summary>
      public override void PollForMainframes()
      {
         if (m_bOfflineMode || !ReadyForFirstScanForQXDevices)
         {
            return;
         }

         // The scan runs on a worker task. The cache is copied under the lock and scanned outside
         // it, so readers are never blocked for the length of a network scan. One scan runs at a
         // time, so the events of two scans do not interleave.
         Task.Factory.StartNew(() =>
         {
            // Nested order is `m_scanLock`, then `m_Lock`; taking them the other way round
            // elsewhere could deadlock with this task.
            lock (m_scanLock)
            {
            List<DrvScannedMF> lstOldMainframes = new List<DrvScannedMF>();
            lock (m_Lock)
            {
               lstOldMainframes.AddRange(m_lstScannedMainframesCache);
            } 

            // Receives the snapshot so that connected entries from the previous scan keep their
            // objects.
            List<DrvScannedMF> lstNewMainframes = ScanForMainframes(lstOldMainframes);
            lock (m_Lock)
            {
               // The cache is replaced wholesale: mainframes missing from this scan disappear, and
               // entries follow scan order.
               m_lstScannedMainframesCache.Clear();
               m_lstScannedMainframesCache.AddRange(lstNewMainframes);
               if (m_bLogScannedMainframes)
               {
                  Win32.percLib32.PERC_LOG(string.Format("ScannedMainframesCache Clear"), Win32.percLib32.PercLogCategory.PERC_CATEGORY_DEBUG);
                  foreach (DrvScannedMF mf in lstNewMainframes)
                  {
                     Win32.percLib32.PERC_LOG(string.Format("ScannedMainframesCache Adding {0}", mf.Name), Win32.percLib32.PercLogCategory.PERC_CATEGORY_DEBUG);
                  }
               }
            }

            // Events fire for every mainframe found, not only new ones, but only for the first
            // mainframe with a given name. The cache still keeps duplicates so connection status
            // can flag them.
            foreach (DrvScannedMF scannedMF in RemoveDuplicateMainframesWithSameName(lstNewMainframes))
            {
               FireNewMainframe(scannedMF.GetConnectionXML(DriverID), scannedMF.Name);
            }
            }
         });
      }

      /// <summary>
      /// Keeps the first occurrence of each name in list order. For example, [A(uuid1), B,
      /// A(uuid2)] gives [A(uuid1), B].
      /// </summary>
      private static List<DrvScannedMF> RemoveDuplicateMainframesWithSameName(List<DrvScannedMF> lstMainframes)
      {
         var lstResult = new List<DrvScannedMF>();
         foreach (DrvScannedMF mf in lstMainframes)
         {
            if (!lstResult.Exists(scannedMf => scannedMf.Name == mf.Name))
            {
               lstResult.Add(mf);
            }
         }
         return lstResult;
      }

      /// <summary>
      /// Reboots the device named in the XML and starts a thread that waits for it to come back.
      /// Returns silently when the XML yields no address. The whole sequence runs under
      /// `m_WaitForRebootThreadLock`.
      /// </summary>
      public override void Reboot(string NameOrAddress, string Password)
      {
         string uuid, deviceName;
         if (!XMLHelper.GetAddressFromXML(NameOrAddress, out deviceName, out uuid))
         {
            return;
         }

         lock (m_WaitForRebootThreadLock)
         {
            // A running wait is stopped and joined before the pending list is touched. Its UUIDs
            // stay in the list, and the new thread waits for them again.
            if (m_WaitForRebootThread != null)
            {
               m_WaitForRebootThread.Abort();
               m_WaitForRebootThread.Join();
            }
            else
            {
               // No wait thread has existed yet in this instance, so the pending list starts
               // empty.
               m_MainframesToReboot = new List<string>();
            }

            bool rebooted = false;

            var mainframe = GetMainframeFromCacheByUUID(uuid);
            if (mainframe != null)
            {
               // Only cached devices are rebooted. An uncached UUID leaves `rebooted` false, yet a
               // new wait thread still starts if earlier UUIDs are pending.
               rebooted = mainframe.Reboot(true);
            }

            if (rebooted)
            {
               // Removing the device and firing the disconnect first lets the wait thread re-add
               // it later without hitting the duplicate assertion in `AddMainframeToScanResults`.
               RemoveMainframeFromScanResultsAndFireEvents(uuid);

               // A device rebooted again before it reappears is listed only once.
               if (!m_MainframesToReboot.Exists(muuid => muuid == uuid))
               {
                  m_MainframesToReboot.Add(uuid);
               }
            }

            if (m_MainframesToReboot.Count > 0)
            {
               // Started inside the lock, so the next `Reboot` always sees this thread and stops
               // it before changing the list.
               m_WaitForRebootThread = new Thread(() => WaitForRebootMainframe());
               m_WaitForRebootThread.Start();
            }
         }
      }

      /// <summary>
      /// Removes the first entry whose UUID equals the argument exactly, and asserts when none
      /// matches. No event fires; `RemoveMainframeFromScanResultsAndFireEvents` adds that.
      /// </summary>
      internal void RemoveMainframeFromScanResults(string uuid)
      {
         lock (m_Lock)
         {
            bool bFound = false;
            for (int i = 0; i < m_lstScannedMainframesCache.Count; i++)
            {
               if (m_lstScannedMainframesCache[i].UUID == uuid)
               {
                  if (m_bLogScannedMainframes)
                  {
                     Win32.percLib32.PERC_LOG(string.Format("ScannedMainframesCache Removed {0}", m_lstScannedMainframesCache[i].Name), Win32.percLib32.PercLogCategory.PERC_CATEGORY_DEBUG);
                  }
                  m_lstScannedMainframesCache.Remove(m_lstScannedMainframesCache[i]);
                  bFound = true;
                  break;
               }
            }
            Win32.percLib32.PERC_ASSERT(bFound, string.Format("Mainframe: {0} to remove not found!", uuid), Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR);
         }
      }

      /// <summary>
      /// Rescan spacing for both reboot waits. Other code in the assembly can change it from the
      /// 9000 ms default.
      /// </summary>
      internal int IntervalBetweenScanForMainframesInMs
      {
         get
         {
            return m_nIntervalBetweenScanForMainframesInMs;
         }
         set
         {
            m_nIntervalBetweenScanForMainframesInMs = value;
         }
      }

      /// <summary>
      /// Blocks the caller until the device is scanned again, or returns null after
      /// `REBOOT_TIMEOUT_IN_MS`. With the default spacing, scans run at roughly 9, 18, 27 …
      /// seconds, about 33 of them before 300000 ms. Unlike the reboot thread, it skips the
      /// `IsConnectable` check. On timeout the device stays out of the cache until a later poll
      /// finds it.
      /// </summary>
      public DrvQXScannedMF WaitForMainframeToComeOnlineAgain(string uuid)
      {
         // Remove the mainframe from the scan results, so we can look up if it is found again.
         RemoveMainframeFromScanResults(uuid);

         // Scan until found.
         DrvQXScannedMF scannedMF = null;
         int nScanCount = 1;
         Stopwatch RebootWatch = Stopwatch.StartNew();
         while (scannedMF == null)
         {
            if (RebootWatch.ElapsedMilliseconds > REBOOT_TIMEOUT_IN_MS)
            {
               break;
            }

            // Comparing elapsed time with a multiple of the interval keeps scan starts evenly
            // spaced, whatever each scan costs. The one-second sleep only sets how often this is
            // checked.
            if (RebootWatch.ElapsedMilliseconds >= (IntervalBetweenScanForMainframesInMs * nScanCount))
            {
               scannedMF = ActivelyScanForMainframes(uuid);
               nScanCount++;
            }

            if (scannedMF == null)
            {
               Thread.Sleep(1000);
            }
         }

         // Add the found mainframe back to the scan results, so it is available for the driver.
         // Only Remove/Add here, no Fire events. The upper layer would already know about it.
         if (scannedMF != null)
         {
            AddMainframeToScanResults(scannedMF);
         }

         return scannedMF;
      }

      /// <summary>
      /// Shows a progress window, then rescans about once a second. It stops when the device
      /// reappears with the requested addressing, when 30000 ms pass, or when the thread is being
      /// stopped. On success the cache entry is replaced and a network-information event reports
      /// 100 percent complete. Exceptions are reported and yield null, and the window is always
      /// closed.
      /// </summary>
      private DrvQXScannedMF WaitForNetworkSettingsChangedMainframe(string uuid, bool bUseDHCP, string ipAddress, string subnetMask)
      {
         DrvQXScannedMF scannedMF = null;
         WaitForReboot waitForReboot = new WaitForReboot(true);
         waitForReboot.SetMainframeInformation(this, "QuantumX", 60 /*timeout in sec*/);
         try
         {
            // Parented to the window active on the calling thread. `GetActiveWindow` gives a zero
            // handle when there is none, and `FromHandle` then yields null, which shows the window
            // without an owner.
            waitForReboot.Show(System.Windows.Forms.Control.FromHandle(Win32.User32.GetActiveWindow()));
            waitForReboot.Refresh();

            Stopwatch NetworkWatch = Stopwatch.StartNew();
            while (scannedMF == null)
            {
               if (NetworkWatch.ElapsedMilliseconds > NETWORKSETTINGSCHANGE_TIMEOUT_IN_MS || ThreadAborted())
               {
                  break;
               }

               scannedMF = ScanForMainframes(uuid, bUseDHCP, ipAddress, subnetMask);
               if (scannedMF == null)
               {
                  Thread.Sleep(1000);
               }
            }

            if (scannedMF != null)
            {
               // Replaced rather than added, because a network change never removes the device
               // from the cache. `ReplaceMainframeInScanResults` asserts if the entry is missing.
               ReplaceMainframeInScanResults(scannedMF);
               int nProgress = 100;
               bool bComplete = true;
               FireNetworkInformationChanged(scannedMF.Name, scannedMF.GetConnectionXML(DriverID), scannedMF.SubNetMask, scannedMF.MACaddress, nProgress, bComplete);
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
         }
         finally
         {
            if (waitForReboot != null)
            {
               waitForReboot.Close();
            }
         }
         return scannedMF;
      }
      /// <summary>
      /// Body of the reboot wait thread. At each interval it scans once per pending UUID; devices
      /// found and connectable go back into the cache with a new-mainframe event and leave the
      /// list. It ends when the list is empty, after `REBOOT_TIMEOUT_IN_MS`, or when the thread is
      /// being stopped. Unfound UUIDs stay in `m_MainframesToReboot`.
      /// </summary>
      private void WaitForRebootMainframe()
      {
         if (m_MainframesToReboot == null || m_MainframesToReboot.Count == 0)
         {
            return;
         }

         int nScanCount = 1;
         Stopwatch watch = Stopwatch.StartNew();
         while (true)
         {
            if (watch.ElapsedMilliseconds > REBOOT_TIMEOUT_IN_MS || ThreadAborted())
            {
               break;
            }

            if (watch.ElapsedMilliseconds > (IntervalBetweenScanForMainframesInMs * nScanCount))
            {
               // Found UUIDs are collected first and removed after the loop, because changing
               // `m_MainframesToReboot` while enumerating it would throw.
               var foundMainframes = new List<string>();
               foreach (var uuid in m_MainframesToReboot)
               {
                  // One full network scan per pending UUID, so three pending devices cost three
                  // scans per round.
                  DrvQXScannedMF scannedMF = ActivelyScanForMainframes(uuid);
                  if (scannedMF != null && scannedMF.IsConnectable)
                  {
                     AddMainframeToScanResultsAndFireEvents(scannedMF);
                     foundMainframes.Add(uuid);
                  }
               }

               foreach (var uuid in foundMainframes)
               {
                  m_MainframesToReboot.Remove(uuid);
               }

               if (m_MainframesToReboot.Count == 0)
               {
                  break;
               }

               nScanCount++;
            }
            Thread.Sleep(1000);
         }
      }

      /// <summary>
      /// Lets the polling loops end between sleeps once the current thread has been asked to stop
      /// or abort.
      /// </summary>
      private static bool ThreadAborted()
      {
         return (Thread.CurrentThread.ThreadState == System.Threading.ThreadState.StopRequested ||
                 Thread.CurrentThread.ThreadState == System.Threading.ThreadState.Stopped ||
                 Thread.CurrentThread.ThreadState == System.Threading.ThreadState.AbortRequested ||
                 Thread.CurrentThread.ThreadState == System.Threading.ThreadState.Aborted);
      }

      /// <summary>
      /// Outputs start as empty strings and false. They stay that way when the XML has no address
      /// or no connected mainframe matches; otherwise user and workstation come from the
      /// mainframe's connection info.
      /// </summary>
      public override void RequestConnectionStatus(string NameOrAddress, out string UserName, out string WorkstationName, out bool IsConnected)
      {
         UserName = string.Empty;
         WorkstationName = string.Empty;
         IsConnected = false;

         string uuid,sensorName;
         if (!XMLHelper.GetAddressFromXML(NameOrAddress, out sensorName, out uuid))
         {
            return;
         }

         DrvQXMainframe mainframe = GetConnectedMainframe(uuid) as DrvQXMainframe;
         if (mainframe == null)
         {
            return;
         }

         PerceptionDriver.PlazaConnectionType ConnectionType;
         string ConnectionParam;
         mainframe.GetConnectionInfo(out ConnectionType, out ConnectionParam, out UserName, out WorkstationName);
      }

      /// <summary>
      /// Version reported for this driver. The build is packed as 32 * 100000 = 3200000, the same
      /// encoding used for firmware strings.
      /// </summary>
      public override void RequestCurrentVersion(out int nMajorVersion, out int nMinorVersion, out int nBuidNumber)
      {
         nMajorVersion = 4;
         nMinorVersion = 12;
         nBuidNumber = 32 * 100000;
      }

      /// <summary>
      /// The success flag is dropped. On failure the outputs are the zeros set by
      /// `RequestFirmwareVersionDevice`.
      /// </summary>
      public override void RequestFirmwareVersion(string NameOrAddress, out int nMajorVersion, out int nMinorVersion, out int nBuidNumber)
      {
          RequestFirmwareVersionDevice( NameOrAddress,out  nMajorVersion,  out  nMinorVersion,  out  nBuidNumber);
      }

      /// <summary>
      /// Reads the firmware string from the cached scan entry without contacting the device.
      /// Returns false with zero outputs when the XML cannot be parsed, the UUID is not cached, or
      /// the string is empty. Otherwise it returns whether the string had four parts; a three-part
      /// string fills major and minor but returns false with build 0.
      /// </summary>
      internal bool RequestFirmwareVersionDevice(string NameOrAddress, out int nMajorVersion, out int nMinorVersion, out int nBuidNumber)
      {
         nMajorVersion = 0;
         nMinorVersion = 0;
         nBuidNumber = 0;

         string uuid,strName;
         if (!XMLHelper.GetAddressFromXML(NameOrAddress, out strName, out uuid))
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_MSG("RequestFirmwareVersionDevice: unable to parse incoming NameOrAddress: " + NameOrAddress);
            return false;
         }

         string strFirmware = string.Empty;
         // cannot call ScanForMainframes() because it checks for connection -> FIRMWAREVERSION is not the first property being requested
         var mainframeTmp = GetMainframeFromCacheByUUID(uuid);
         Win32.percLib32.PERC_ASSERT_ERROR(mainframeTmp != null, "RequestFirmwareVersionDevice: unable to find scanned mainframe with uuid: " + uuid);
         if (mainframeTmp != null)
         {
            strFirmware = mainframeTmp.FirmwareVersion; 
         }
         if (string.IsNullOrEmpty(strFirmware))
         {
            Win32.percLib32.PERC_LOG(string.Format("RequestFirmwareVersionDevice: Device {0} failed", NameOrAddress), Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING); // FIX customer reports error after new QX firmware update -> error could no longer be reproduced
            return false;
         }
         // "5.0.2.20" --> major.minor.maintenancenumber.build ---> or "5.1.0" --> major.minor.build
         return GetFirmwareVersionInfoFromString(ref nMajorVersion, ref nMinorVersion, ref nBuidNumber, strFirmware);
      }

      private static bool GetFirmwareVersionInfoFromString(ref int nMajorVersion, ref int nMinorVersion, ref int nBuidNumber, string strFirmware)
      {
         // "5.0.2.20" --> major.minor.maintenancenumber.build ---> or "5.1.0" --> major.minor.build
         string[] strVersion = strFirmware.Split('.');
         if (strVersion.Length >= 1)
            nMajorVersion = ParsePart(strVersion[0], nMajorVersion);
         if (strVersion.Length >= 2)
            nMinorVersion = ParsePart(strVersion[1], nMinorVersion);
         if (strVersion.Length >= 4)
         {
            nBuidNumber = ParsePart(strVersion[2], nBuidNumber);
            nBuidNumber = nBuidNumber * 100000;
            nBuidNumber = nBuidNumber + ParsePart(strVersion[3], 0);
         }

         return strVersion.Length >= 4;
      }

      /// <summary>
      /// Returns the cached mainframe's XML. Returns an empty string when the XML yields no address
      /// or the UUID is not cached; it never scans.
      /// </summary>
      public override string RequestMainFrameInfo(string NameOrAddress, int NestingDepth)
      {
         Win32.percLib32.PERC_ASSERT(!string.IsNullOrEmpty(NameOrAddress), "CreateMainframeInfo. NameOrAddress is NULL or empty", Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR);

         string deviceName,uuid;
         if (!XMLHelper.GetAddressFromXML(NameOrAddress, out deviceName, out uuid))
         {
            return string.Empty;
         }

         DrvScannedMF mainframe = GetMainframeFromCacheByUUID(uuid);
         if (mainframe != null)
         {
            return mainframe.GetMainframeXML();
         }
         return string.Empty;
      }

      /// <summary>
      /// Uses `GetMainframeFromNameOrIPAddress`, so an uncached UUID can trigger a network scan.
      /// `Type` stays empty when nothing is found.
      /// </summary>
      public override void RequestMainframeType(string NameOrAddress, out string Type)
      {
         Type = string.Empty;

         DrvScannedMF mainframe = GetMainframeFromNameOrIPAddress(NameOrAddress);
         if (mainframe == null)
         {
            return;
         }

         Type = mainframe.ModuleType;
      }

      /// <summary>
      /// -1 marks an unknown device. The name may be an IP address or connection XML.
      /// </summary>
      public override void GetCommunicationPort(string Name, out int Port)
      {
         Port = -1;

         DrvScannedMF mainframe = GetMainframeFromNameOrIPAddress(Name);
         if (mainframe != null)
         {
            Port = mainframe.IPPort;
         }
      }

      /// <summary>
      /// Builds the control mainframe with the static `DrvCommonMFFactory.CreateMainframe`, not the
      /// swappable `CommonMFFactory` instance. An unknown device asserts and leaves the output
      /// null.
      /// </summary>
      public override void GetMainframe(string argumentsXML, out PerceptionDriver.IDrvCtrlMainFrame mainframe)
      {
         mainframe = null;
         DrvScannedMF scannedMF = GetMainframeFromNameOrIPAddress(argumentsXML);
         Win32.percLib32.PERC_ASSERT_ERROR(scannedMF != null, String.Format("GetMainframe::Unable to find mainframe with arguments {0}", argumentsXML));
         if (scannedMF != null)
         {
            mainframe = DrvCommonMFFactory.CreateMainframe(argumentsXML, this, scannedMF);
         }
      }

      /// <summary>
      /// Always TCP/IP; assignments are ignored.
      /// </summary>
      public override PerceptionDriver.ConnectionProtocolType ConnectionProtocol
      {
         get
         {
            return PerceptionDriver.ConnectionProtocolType.PLAZA_CP_TCPIP;
         }
         set
         {
            // Nothing to do
         }
      }

      #region help functions
      /// <summary>
      /// Suffix match: any cached UUID ending with the given string matches, and the first in cache
      /// order wins.
      /// </summary>
      internal DrvScannedMF GetMainframeFromCacheByUUID(string uuid)
      {
         // Take a snapshot of the list, since the UpdateCache can mess up in between.
         return GetCopyOfListOfScannedMainframes().Where(item => item.UUID.EndsWith(uuid)).FirstOrDefault(); 
      }

      private DrvScannedMF GetMainframeFromCacheByIPAddress(string IPAddress)
      {
         // Take a snapshot of the list, since the UpdateCache can mess up in between.
         return GetCopyOfListOfScannedMainframes().Where(item => item.IPAddress == IPAddress).FirstOrDefault();
      }

      /// <summary>
      /// Copies references only: the `DrvScannedMF` objects are shared with the cache, so a state
      /// change on one is seen through both lists.
      /// </summary>
      private List<DrvScannedMF> GetCopyOfListOfScannedMainframes()
      {
         List<DrvScannedMF> scannedMainframes = new List<DrvScannedMF>();
         lock (m_Lock)
         {
            scannedMainframes.AddRange(m_lstScannedMainframesCache);
         }
         return scannedMainframes;
      }

      /// <summary>
      /// Text that parses as an IP address is looked up by address in the cache. Anything else is
      /// treated as connection XML and looked up by UUID, with one direct scan when the cache
      /// misses. Exceptions are reported and yield null.
      /// </summary>
      private DrvScannedMF GetMainframeFromNameOrIPAddress(string NameOrIPAddress)
      {
         DrvScannedMF MF = null;
         try
         {

            System.Net.IPAddress IPAdress;
            if (System.Net.IPAddress.TryParse(NameOrIPAddress, out IPAdress))
            {
               MF = GetMainframeFromCacheByIPAddress(NameOrIPAddress);
            }
            else
            {
               string deviceName, uuid;
               if (XMLHelper.GetAddressFromXML(NameOrIPAddress, out deviceName, out uuid))
               {
                  MF = GetMainframeFromCacheByUUID(uuid);
                  if (MF == null)
                  {
                     /* without any scanning, we cannot be sure, that it is no sensor -> therefore try it
                     once with a direct scan for the sensor */
                     MF = ActivelyScanForMainframes(uuid);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
         }
         return MF;
      }

      /// <summary>
      /// Runs one common API scan and keeps supported module types only. A device already cached
      /// and connected keeps its old object, so an open connection survives the rebuild; all others
      /// get fresh objects from `WCommonApiFactory.Create`. A failed scan is reported and yields an
      /// empty list, which `PollForMainframes` then writes to the cache.
      /// </summary>
      private List<DrvScannedMF> ScanForMainframes(List<DrvScannedMF> oldLstMainframes)
      {
         List<DrvScannedMF> lstMainframes = new List<DrvScannedMF>();
         try
         {
            var lstDevices = WCommonApiFactory.Instance.CommonApiEnvironment.Scan();
            if (lstDevices != null)
            {
               /// There is a difference for common API between the overwriting of a sensor and the overwriting of a MAC address. 
               /// In both cases the sensor is first removed and a new sensor is created. 
               /// But in the case of an overwritten IP address the properties of the new sensor are preset with the properties of the previous one. 
               /// In the case of an overwritten MAC address, the properties are not preset. 
               /// Therefore, no special rule is required in case of an IP overwriting. If a MAC is overwritten, first the corresponding warning is output.
               /// In case of Common API connection, after second screen events like new MF and Mainframe deleted are fired, 
               ///    state update is triggered on third screen loop to check duplicate sensor and IP address (old) for new MAC address sensors.
               /// State update should be queued to wait until new sensor is available.
               /// Existing timer (PollForMainframes) will call ScanForMainframes only after a period of few seconds
               ///    For a direct update of a new MAC address sensor, either state update should wait for the new sensor,
               ///    or ScanForMainframes is ellegible for immediate direct scan. 
               foreach (var dev in lstDevices)
               {
                  // Devices of unsupported types never reach the cache, so no cache lookup here
                  // ever returns them.
                  if (WCommonApiFactory.IsSupportedType(dev.ModuleType))
                  {
                     DrvScannedMF oldMainframe = oldLstMainframes.Where(item => item.UUID == dev.UUID).FirstOrDefault();
                     if (oldMainframe != null && oldMainframe.IsConnected)
                     {
                        lstMainframes.Add(oldMainframe);
                     }
                     else
                     {
                        lstMainframes.Add(WCommonApiFactory.Create(dev));
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
         }
         return lstMainframes;
      }

      /// <summary>
      /// Runs a full scan and takes the first QX device with this exact UUID and a port other than
      /// -1. It returns a new object from `CommonMFFactory`, or null. It never touches the cache;
      /// callers add the result themselves.
      /// </summary>
      private DrvQXScannedMF ActivelyScanForMainframes(string UUID)
      {
         DrvQXScannedMF scannedDevice = null;
         try
         {
            List<IDevice> lstDevices = WCommonApiFactory.Instance.CommonApiEnvironment.Scan();
            foreach (IDevice scanned in lstDevices)
            {
               IQXDevice device = scanned as IQXDevice;
               if (device != null && device.UUID == UUID && device.Port != -1)
               {
                  // A matching device is expected to be disconnected while being searched for. The
                  // assertion reads the cache under `m_Lock`.
                  Win32.percLib32.PERC_ASSERT(!IsConnected(UUID), string.Format("QX mainframe with UUID: {0} is not expected to be connected!", UUID), Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR);
                  scannedDevice = CommonMFFactory.Create(device);
                  break;
               }
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
         }
         return scannedDevice;
      }

      /// <summary>
      /// Accepts the device only when it reports the requested addressing. With DHCP any address is
      /// fine; with manual addressing both IP address and subnet mask must equal the requested
      /// strings. Any mismatch stops the search with null, and the waiting loop scans again a
      /// second later.
      /// </summary>
      private DrvQXScannedMF ScanForMainframes(string uuid, bool bUseDHCP, string ipAddress, string subnetMask)
      {
         DrvQXScannedMF scannedDevice = null;
         try
         {
            List<IDevice> lstDevices = WCommonApiFactory.Instance.CommonApiEnvironment.Scan();
            foreach (IDevice device in lstDevices)
            {
               IQXDevice qxDevice = device as IQXDevice;
               if (qxDevice != null && qxDevice.UUID == uuid && qxDevice.Port != -1) /* solution: -1 is the complete WS wait timeout */
               {
                  Win32.percLib32.PERC_ASSERT(!IsConnected(uuid), string.Format("QX mainframe with UUID: {0} is not expected to be connected!", uuid), Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR);
                  if (qxDevice.UsesDHCP != bUseDHCP)
                  {
                     break;
                  }

                  if(qxDevice.UsesDHCP) // Use DHCP
                  {
                     scannedDevice = CommonMFFactory.Create(qxDevice);
                     break;
                  }

                  if (device.IpAddress != ipAddress || device.SubNetMask != subnetMask) // IP Scanning and ip or subnetmask don't match
                  {
                     break;
                  }

                  scannedDevice = CommonMFFactory.Create(qxDevice);
                  break;
               }
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
         }
         return scannedDevice;
     }

      /// <summary>
      /// False for the first 12000 ms after construction. Virtual so a subclass can change the
      /// start-up delay.
      /// </summary>
      protected virtual bool ReadyForFirstScanForQXDevices
      {
         get
         {
            return m_PollAfterConstructWatch.ElapsedMilliseconds > QX_WAIT_TIME_BEFORE_FIRST_SCAN_IN_MS;
         }
      }

      /// <summary>
      /// Maps the requested method to a DHCP flag, asks the common API to apply it, then waits for
      /// the device to reappear with those settings. Only that full sequence yields NOERROR. An
      /// uncached UUID, a rejected change, a timeout or an exception all yield ERROR.
      /// </summary>
      protected override PerceptionDriver.PlazaNetworkConfigResult ConfigureNetworkInternal(string UniqueIdentifier, PerceptionDriver.PlazaNetworkIDMethod AddressingMethode, string Address, string SubnetMask)
      {
         PerceptionDriver.PlazaNetworkConfigResult result = PerceptionDriver.PlazaNetworkConfigResult.PLAZA_NWCFGRES_ERROR;
         DrvScannedMF scannedMF = GetMainframeFromCacheByUUID(UniqueIdentifier);
         if (scannedMF == null)
         {
            return result;
         }

         try
         {
            bool bUseDHCP = false;
            switch (AddressingMethode)
            {
               // Link-local and DHCP with link-local fallback are sent as plain DHCP. Any other
               // value keeps the manual default.
               case PerceptionDriver.PlazaNetworkIDMethod.PLAZANETWORKIDMETHOD_MANUAL:
                  bUseDHCP = false;
                  break;
               case PerceptionDriver.PlazaNetworkIDMethod.PLAZANETWORKIDMETHOD_DHCP:
               case PerceptionDriver.PlazaNetworkIDMethod.PLAZANETWORKIDMETHOD_LINKLOCAL:
               case PerceptionDriver.PlazaNetworkIDMethod.PLAZANETWORKIDMETHOD_DHCP_FALLBACK_LINKLOCAL:
                  bUseDHCP = true;
                  break;
            }

            if (WCommonApiFactory.Instance.CommonApiEnvironment.changeIpAdress(scannedMF.Device, bUseDHCP, Address, SubnetMask))
            {
               if (WaitForNetworkSettingsChangedMainframe(UniqueIdentifier, bUseDHCP, Address, SubnetMask) != null)
               {
                  result = PerceptionDriver.PlazaNetworkConfigResult.PLAZA_NWCFGRES_NOERROR;
               }
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
         }
         return result;
      }

      /// <summary>
      /// Returns the removed device's name. When the UUID is not cached, it returns an empty string
      /// and fires nothing. The event XML comes from the object fetched before removal.
      /// </summary>
      internal string RemoveMainframeFromScanResultsAndFireEvents(string uuid)
      {
         var mainframe = GetMainframeFromCacheByUUID(uuid);
         if (mainframe == null)
         {
            return string.Empty;
         }

         RemoveMainframeFromScanResults(uuid);
         FireMainframeDisconnected(mainframe.GetConnectionXML(DriverID), mainframe.Name);
         return mainframe.Name;
      }

      /// <summary>
      /// Null is ignored. Otherwise the device goes into the cache and a new-mainframe event fires,
      /// even when its UUID was already present.
      /// </summary>
      internal void AddMainframeToScanResultsAndFireEvents(DrvQXScannedMF mainframe)
      {
         if (mainframe != null)
         {
            AddMainframeToScanResults(mainframe);
            FireNewMainframe(mainframe.GetConnectionXML(DriverID), mainframe.Name);
         }
      }

      /// <summary>
      /// Adds the device only when no entry has its UUID. The flag becomes true only after an add,
      /// so the second assertion fires exactly when the UUID was already cached. A connected device
      /// is also asserted on but still added.
      /// </summary>
      internal void AddMainframeToScanResults(DrvQXScannedMF mainframe)
      {
         if (mainframe != null)
         {
            lock (m_Lock)
            {
               Win32.percLib32.PERC_ASSERT(mainframe.IsConnected == false, string.Format("Unexpected add of already connected MF: {0}!", mainframe.UUID), Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR);
               bool bAlreadyInList = false;
               if (!m_lstScannedMainframesCache.Exists(mf => mf.UUID == mainframe.UUID))
               {
                  if (m_bLogScannedMainframes)
                  {
                     Win32.percLib32.PERC_LOG(string.Format("ScannedMainframesCache Add {0}", mainframe.Name), Win32.percLib32.PercLogCategory.PERC_CATEGORY_DEBUG);
                  }
                  m_lstScannedMainframesCache.Add(mainframe);
                  bAlreadyInList = true;
               }

               Win32.percLib32.PERC_ASSERT(bAlreadyInList, string.Format("Mainframe: {0} to add already found!", mainframe.UUID), Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            }
         }
      }

      /// <summary>
      /// Swaps the entry with the same UUID in place, keeping its list position. Asserts when the
      /// old entry is connected or no entry matches; in the second case nothing changes.
      /// </summary>
      internal void ReplaceMainframeInScanResults(DrvQXScannedMF mainframe)
      {
         lock (m_Lock)
         {
            bool bFound = false;
            for (int i = 0; i < m_lstScannedMainframesCache.Count; i++)
            {
               if (m_lstScannedMainframesCache[i].UUID == mainframe.UUID)
               {
                  Win32.percLib32.PERC_ASSERT(m_lstScannedMainframesCache[i].IsConnected == false, string.Format("Unexpected replace of connected MF: {0}!", mainframe.UUID), Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR);
                  if (m_bLogScannedMainframes)
                  {
                     Win32.percLib32.PERC_LOG(string.Format("ScannedMainframesCache Replace {0}", mainframe.Name), Win32.percLib32.PercLogCategory.PERC_CATEGORY_DEBUG);
                  }
                  m_lstScannedMainframesCache[i] = mainframe;
                  bFound = true;
                  break;
               }
            }
            Win32.percLib32.PERC_ASSERT(bFound, string.Format("Mainframe: {0} to replace not found!", mainframe.UUID), Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR);
         }
      }

      /// <summary>
      /// Always true; `GetConnectionInfo` below shows no dialog.
      /// </summary>
      public override bool ConnectionInfoSupported
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// Leaves `ArgumentsXML` unchanged and reports not cancelled.
      /// </summary>
      public override void GetConnectionInfo(System.Windows.Forms.IWin32Window Parent, ref string ArgumentsXML, out bool Canceled)
      {            
         Canceled = false;
      }

      /// <summary>
      /// Offers manual and DHCP only, although `ConfigureNetworkInternal` also maps the link-local
      /// values.
      /// </summary>
      protected override PerceptionDriver.PlazaNetworkIDMethod[] GetSupportedNetworkAddressResolveMethods(string UniqueIdentifier)
      {
         return new PerceptionDriver.PlazaNetworkIDMethod[]{ PerceptionDriver.PlazaNetworkIDMethod.PLAZANETWORKIDMETHOD_MANUAL,
                                                             PerceptionDriver.PlazaNetworkIDMethod.PLAZANETWORKIDMETHOD_DHCP};
      }

      #endregion

      #region IDrvTestCommand implementation
      /// <summary>
      /// Only the simulator-mode command acts, and only when `Arg1` is a boxed bool. Other `Arg1`
      /// values and all other commands do nothing, and the result is always null.
      /// </summary>
      public object DoTestCommand(PerceptionDriver.PlazaTestCommand eCommand, object /*var_t*/ Arg1, object /*var_t*/ Arg2)
      {
         switch (eCommand)
         {
            case PerceptionDriver.PlazaTestCommand.PTCMD_CMFDRV_SET_SIMULATOR_MODE:
               if (Arg1 is bool)
               {
                  SetSimulatorMode((bool)Arg1);
               }
               break;

            case PerceptionDriver.PlazaTestCommand.PTCMD_CMFDRV_SCANFORTESTDEVICE:
               break;

            case PerceptionDriver.PlazaTestCommand.PTCMD_CMFDRV_ADDTESTMAINFRAME:
               break;

            case PerceptionDriver.PlazaTestCommand.PTCMD_CMFDRV_SETTESTMAINFRAMEDSCPROPERTY:
               break;
         }
         return null;
      }
      public object DoTestCommandEx(PerceptionDriver.PlazaTestCommand eCommand, object /*var_t*/ Arg1, object /*var_t*/ Arg2, object /*var_t*/ Arg3)
      {
         return null;
      }

      /// <summary>
      /// Sets the flag on the factory currently held in `m_DrvCommonMFFactory`.
      /// </summary>
      private void SetSimulatorMode(bool simulatorMode)
      {
         CommonMFFactory.SimulatorMode = simulatorMode;
      }
      #endregion

      #region CAcquisition
      /// <summary>
      /// Skipped while `m_DAQProblemReported` is true; that flag is cleared at each start from Off.
      /// </summary>
      public override void PrepareData()
      {
         if (m_DAQProblemReported == false) // buffer the data, except in DAQ problem case
         {
            WCommonApiFactory.Instance.CommonApiEnvironment.FillMeasurementValues();
         }
      }

      /// <summary>
      /// Starts acquisition only on a change from Off to Preview or Recording. Preview to Recording
      /// and Paused leave acquisition running; Off stops it. Exceptions outside the start sequence
      /// are reported and return false.
      /// </summary>
      protected override bool UpdateRecordingStateInternalPreMainframes(Perception.Driver.Base.Recording_State newState)
      {
         try
         {
            switch (newState)
            {
               case Driver.Base.Recording_State.Off:
                  WCommonApiFactory.Instance.CommonApiEnvironment.StopDaq();
                  break;

               case Driver.Base.Recording_State.Preview:
               case Driver.Base.Recording_State.Recording:
                  if (CurrentRecordingState == Driver.Base.Recording_State.Off)
                  {
                     m_DAQProblemReported = false;
                     LogIfSyncStateNotSynchronized();
                     try
                     {
                        // Prepare, start, then read the start time, which the common API gives in
                        // seconds since 2000 and which is converted before it is passed on.
                        WCommonApiFactory.Instance.CommonApiEnvironment.PrepareDaq();
                        WCommonApiFactory.Instance.CommonApiEnvironment.StartDaq();
                        DateTime now = CommonHelper.ConvertTimeInSecondsSince2000ToDateTime(WCommonApiFactory.Instance.CommonApiEnvironment.MeasurementStartUTCTime());
                        SetMainframesRecordingTime(now);
                     }
                     catch
                     {
                        // If any step of the start sequence fails, the local clock stands in for
                        // the start time and the user is told. The method still returns true,
                        // because the failure is handled here.
                        SetMainframesRecordingTime(DateTime.Now);
                        NotificationManager.NotifyUser(NotificationType.SHORT_TIME, NotifyType.MsgBox, Resource.IDS_START_ACQUISITION_ERROR_CAPTION, Resource.IDS_START_ACQUISITION_ERROR_MSG, Resource.IDS_START_ACQUISITION_ERROR_MSG);
                        Win32.percLib32.PERC_ASSERT_FAILURE_MSG("Number of signals subscribed is: " + s_nSignalsAddedToMeasurement);
                     }
                  }
                  break;

               case Driver.Base.Recording_State.Paused:
                  break;
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            Win32.percLib32.PERC_ASSERT_FAILURE_MSG(ex.Message);
            return false;
         }
         return true;
      }
      /// <summary>
      /// Accepts every state without action; only an exception would return false.
      /// </summary>
      protected override bool UpdateRecordingStateInternalPostMainframes(Perception.Driver.Base.Recording_State newState)
      {
         try
         {
            switch (newState)
            {
               case Driver.Base.Recording_State.Preview:
               case Driver.Base.Recording_State.Recording:
                  break;

               case Driver.Base.Recording_State.Paused:
                  break;

               case Driver.Base.Recording_State.Off:
                  break;
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            return false;
         }
         return true;
      }
      #endregion


      /// <summary>
      /// Ends identification on the cached device; an uncached UUID is ignored.
      /// </summary>
      protected override void EndMainframeIndentificationInternal(string UniqueIdentifier)
      {
         EndIdentification(UniqueIdentifier);
      }
      private void EndIdentification(string uuid)
      {
         DrvScannedMF mainframe = GetMainframeFromCacheByUUID(uuid);
         if (mainframe != null)
         {
            mainframe.EndIdentification();
         }
      }


      /// <summary>
      /// Starts identification (acoustic and optic, per `CanIdentifyHardwareInternal`) on the
      /// cached device; an uncached UUID is ignored.
      /// </summary>
      protected override void StartMainframeIndentificationInternal(string UniqueIdentifier)
      {
         DrvScannedMF mainframe = GetMainframeFromCacheByUUID(UniqueIdentifier);
         if (mainframe != null)
         {
            mainframe.StartIdentification();
         }
      }

      protected override PerceptionDriver.PlazaIdentificationMethod CanIdentifyHardwareInternal()
      {
         return PerceptionDriver.PlazaIdentificationMethod.PLAZAIDM_ACOUSTIC_OPTIC;
      }

      /// <summary>
      /// Builds a flag set starting from OK. The identifier may be connection XML or, failing that,
      /// a MAC address converted to a UUID; unknown identifiers and uncached devices stay OK.
      /// Example: a name that appears twice plus an address outside the valid range for its mask
      /// gives OK | DUPLICATED | INVALID_IPADDRESS. The early return then skips the firmware check.
      /// </summary>
      protected override void GetConnectionStatusInternal(string Identifier, out PerceptionDriver.PlazaCommunicationStatus Status)
      {
         Status = PerceptionDriver.PlazaCommunicationStatus.PLAZACOMMSTATE_OK;

         string uuid, deviceName;
         if (!XMLHelper.GetAddressFromXML(Identifier, out deviceName, out uuid))
         {
            if (!XMLHelper.ConvertMACtoUUID(Identifier, out uuid))
            {
               return;
            }
         }

         DrvScannedMF mainframe = GetMainframeFromCacheByUUID(uuid);
         if (mainframe == null)
         {
            return;
         }

         try
         {
            // Compared by name across the whole cache, so two different devices with one name both
            // get the flag.
            if (DifferentMainframeWithSameNameExists(mainframe))
            {
               Status |= PerceptionDriver.PlazaCommunicationStatus.PLAZACOMMSTATE_DUPLICATED;
            }
            if (!IPAddressHelper.CheckValidIPRange(mainframe.IPAddress, mainframe.SubNetMask))
            {
               Status |= PerceptionDriver.PlazaCommunicationStatus.PLAZACOMMSTATE_INVALID_IPADDRESS;
               return;
            }

            if (!mainframe.Supported)
            {
               Status |= PerceptionDriver.PlazaCommunicationStatus.PLAZACOMMSTATE_INVALID_FIRMWARE;
            }
         }
         catch (Exception ex)
         {
            Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            Status |= PerceptionDriver.PlazaCommunicationStatus.PLAZACOMMSTATE_ERROR;
         }
      }

      /// <summary>
      /// Counts the device itself, so more than one match means another cached entry shares its
      /// name. Counting a copy avoids holding `m_Lock`.
      /// </summary>
      private bool DifferentMainframeWithSameNameExists(DrvScannedMF mf)
      {
         return GetCopyOfListOfScannedMainframes().Where(item => item.Name == mf.Name).Count() > 1;
      }

      #region IDrvFirmwareHelper implementation
      /// <summary>
      /// All four firmware-file lookups return the same package path and ignore version arguments.
      /// `GetLatestFirmwareFile` also leaves `nBuidNumber` unchanged.
      /// </summary>
      public string GetCurrentFirmwareFile(string NameOrAddress)
      {
         return GetFirmwarePath(NameOrAddress); // no backup policy
      }

      public string GetFirmwareFile(string NameOrAddress, int nMajorVersion, int nMinorVersion, int nBuidNumber)
      {
         return GetFirmwarePath(NameOrAddress); // no backup policy
      }

      public string GetLatestCurrentFirmwareFile(string NameOrAddress)
      {
         return GetFirmwarePath(NameOrAddress); // no backup policy
      }

      public string GetLatestFirmwareFile(string NameOrAddress, int nMajorVersion, int nMinorVersion, ref int nBuidNumber)
      {
         return GetFirmwarePath(NameOrAddress); // no backup policy
      }

      /// <summary>
      /// Firmware updates are reported as not needing a reboot afterwards.
      /// </summary>
      public bool RebootAfterFirmwareUpdateRequired
      {
         get
         {
            return false; // Link #136593: Reboot should not be needed after update of MX471 firmware
         }
      }
      #endregion

      /// <summary>
      /// Points to a package file in a Firmware folder next to the folder holding this assembly.
      /// Virtual so a subclass can point elsewhere. `Path.Combine` keeps the ".." segment as text
      /// rather than resolving it.
      /// </summary>
      protected virtual string GetFirmwarePath(string NameOrAddress)
      {
         string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
         return Path.Combine(path, "..", "Firmware", "QuantumX.pEsw");
      }
      /// <summary>
      /// Returns the raw hardware version string and its first two numeric parts, using the same
      /// temporary connect/disconnect as `AllowHigherFirmware`. Parts parse as integers, so "3.03"
      /// and "3.3" both give 3 and 3. An unknown device yields 0 and 0; an exception skips parsing
      /// and also leaves 0 and 0.
      /// </summary>
      protected virtual string GetHardwareVersionString(string nameOrAddress, out int majorVersion, out int minorVersion)
      {
         string hwVersion = string.Empty;
         majorVersion = 0;
         minorVersion = 0;
         try
         {
            var qxDevice = GetMainframeFromNameOrIPAddress(nameOrAddress)?.Device as IQXDevice;
            if (qxDevice != null)
            {
               var isConnected = qxDevice.IsConnected;
               if (!isConnected)
               {
                  qxDevice.Connect();
               }
               hwVersion = qxDevice.HardwareVersion;    // MX471 "2.0"
               if (!isConnected)
               {
                  qxDevice.Disconnect();
               }
               qxDevice = null;
            }
            // "x.y.[...]"
            string[] strVersion = hwVersion.Split('.');
            if (strVersion.Length >= 1)
               majorVersion = ParsePart(strVersion[0], majorVersion);
            if (strVersion.Length >= 2)
               minorVersion = ParsePart(strVersion[1], minorVersion);
         }
         catch { } // handle in caller
         return hwVersion;
      }

      /// <summary>
      /// Opens the firmware package and extracts its Images.ini into a new temp file. It then reads
      /// the Version value from the section named in the code and parses it with the same four-part
      /// rule as device strings. Returns false when the path is empty, the file is missing,
      /// extraction fails, or the version has fewer than four parts.
      /// </summary>
      private bool GetVersionFromFirmwareFile(string NameOrAddress, ref int nMajorVersion, ref int nMinorVersion, ref int nBuildNumber)
      {
         string path = GetFirmwarePath(NameOrAddress);
         if (string.IsNullOrEmpty(path))
         {
            Win32.percLib32.PERC_LOG("QX Firmware upgrade", "Can't find firmware path", Win32.percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            return false;
         }
         if (!File.Exists(path))
         {
            return false;
         }

         pEswFile pEswFileInstance = new pEswFile(path);
         // `GetTempFileName` creates an empty file on disk, so extraction writes into an existing
         // file, which is deleted after a successful parse.
         string strTempFileName = System.IO.Path.GetTempFileName();
         if (!pEswFileInstance.ExtractToFile("Images.ini", strTempFileName))
         {
            return false;
         }

         IniFile iniFiel = new IniFile(strTempFileName);
         string strFirmwareFile = string.Empty;
         iniFiel.GetStringValue("QuantumX.CPU", "Version", ref strFirmwareFile);

         bool bRes = GetFirmwareVersionInfoFromString(ref nMajorVersion, ref nMinorVersion, ref nBuildNumber, strFirmwareFile);
         File.Delete(strTempFileName);
         return bRes;
      }
   }
}
