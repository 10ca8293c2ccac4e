/*
 * Coordinates firmware updates of scanned modules through the update interface that the common API
 * factory supplies. UpdateHelper is a lazily created singleton that holds a list of UpdateInfo
 * entries. Its operations connect each listed device, set per-device update options and start an
 * asynchronous request. That request's callbacks write version or progress data into the matching
 * entry; once the interface reports finished, the helper returns to the captured synchronization
 * context, removes the callback, disconnects all devices and runs the one stored completion
 * action. PreScanResult holds a module's scan data, UpdateInfo derives updatability and progress
 * from it, and QXFirmwareVersion validates and orders dotted numeric versions.
 */
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// One shared instance, reached through Instance, owns the module list and both callback sinks.
    /// Its private operations keep at most one pending completion action at a time in
    /// m_ActionFinishedCallback, and each new operation overwrites it.
    /// </summary>
    public class UpdateHelper
    {
        /// <summary>
        /// Created on first access to Instance and kept for the lifetime of the process.
        /// </summary>
        private static UpdateHelper s_Instance = null;
        /// <summary>
        /// Guards only the creation of s_Instance, not any later use of the instance.
        /// </summary>
        private static object s_InstanceLock = new object();
                // Start Singleton

        internal static UpdateHelper Instance
        {
            get
            {
                // The first check avoids taking the lock once the instance exists; the second
                // check, inside the lock, makes two threads that both passed the first check
                // create only one instance.
                if (s_Instance == null)
                {
                    lock (s_InstanceLock)
                    {
                        if (s_Instance == null) s_Instance = new UpdateHelper();
                    }
                }
                return s_Instance;
            }
        }

        // End Singleton

        private List<UpdateInfo> m_UpdateInfos = new List<UpdateInfo>();
        private System.Threading.Timer m_DelayTimer;
        /// <summary>
        /// Serializes UpdateSytem calls so that the module list, the temp image path and the
        /// callback list change together.
        /// </summary>
        private object m_updateLock = new object();
        /// <summary>
        /// Path of the temp file written from the image stream when the module list is empty; later
        /// UpdateSytem calls reuse the same path while the list still holds entries.
        /// </summary>
        private string m_strImageFile = string.Empty;
        /// <summary>
        /// When true, UpdateSytem rejects the module, logs a trace line and returns false without
        /// touching any state.
        /// </summary>
        private bool m_bUpdateBusy;

        /// <summary>
        /// Completion actions gathered by UpdateSytem; all of them run and are then cleared after
        /// each UpdateFirmware call.
        /// </summary>
        private List<Action> m_lstActionCallBacks = new List<Action>();

        private UpdateHelper()
        {
            // The thread that first touches Instance fixes this context; both Stop methods compare
            // against it and post themselves to it, so the teardown and the completion action run
            // on that thread.
            m_SynchronizationContext = SynchronizationContext.Current;

            // The sinks wrap the private receivers; their Callback members are what
            // RequestCollectionImageVersion and Initiate get, so the update interface calls back
            // into this instance.
            m_CollectImageVersionCallbackSink = new UpdateCollectionImageVersionCallbackSink(ReceiveImageVersionInformation);
            m_StatusCallbackSink = new UpdateStatusCallbackSink(ReceiveUpdateStatusInformation);
        }

    

        /// <summary>
        /// The getter hands out the live list, so changes a caller makes are seen by ConnectAll,
        /// DisconnectAll and the callback lookups.
        /// </summary>
        public List<UpdateInfo> UpdateInfos
        {
            get
            {
                return m_UpdateInfos;
            }

            set
            {
                // The setter copies the items into the existing list instead of replacing it, so
                // earlier references stay valid; null simply empties the list.
                m_UpdateInfos.Clear();

                if (value != null)
                {
                    m_UpdateInfos.AddRange(value);
                }
            }
        }

        private SynchronizationContext m_SynchronizationContext;
        private UpdateCollectionImageVersionCallbackSink m_CollectImageVersionCallbackSink;
        private UpdateStatusCallbackSink m_StatusCallbackSink;
        /// <summary>
        /// Set by LoadAndProcessPackageFile and Update, and used up by DoActionFinished, which
        /// clears it before running it.
        /// </summary>
        private Action m_ActionFinishedCallback;

        // Calling the provided callback if any or do nothing otherwise

        private void DoActionFinished()
        {
            // The field is copied to a local and cleared before the call, so a second
            // DoActionFinished does nothing. A callback that starts a new operation and stores a
            // fresh action keeps that action instead of having it wiped afterwards.
            var callback = m_ActionFinishedCallback;

            if (callback != null)
            {
                m_ActionFinishedCallback = null;
                callback();
            }
        }

        // Receive the data for the version of the firmware to be uploaded (lengthy activity)

        private void ReceiveImageVersionInformation(int devId, ref QXUpdateVersion version)
        {
            // Load the imager version.

            var prescanResult = GetUpdateInfoFromDevId(devId);
            // An unknown devId only raises an error assertion; the entry update is skipped, but
            // the finished check below still runs.
            percLib32.PERC_ASSERT_ERROR(prescanResult != null,
                string.Format("ReceiveImageVersionInformation - UUID {0:X8} not found in selected modules", devId));
            if (prescanResult != null)
            {
                // The assertion fires only when the message differs from the stored ErrorText, so
                // repeated callbacks carrying the same error report it once.
                if (!string.IsNullOrEmpty(version.ErrorMessage)                             // if there is an error message
                    && prescanResult.ErrorText != version.ErrorMessage)
                {
                    percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Package version for {0:X12} - type '{1}' V{2} -> V{3} - error '{4}'",
                        prescanResult.Uuid, version.Type, version.Version, version.ImageVersion, version.ErrorMessage));
                }

                // The PackageVersion setter recomputes UpdatabilityState by comparing against
                // FirmwareVersion; a string QXFirmwareVersion rejects throws from inside this
                // callback.
                prescanResult.PackageVersion = version.ImageVersion;
                // A callback without an error message leaves any earlier ErrorText in place
                // instead of clearing it.
                if (!string.IsNullOrEmpty(version.ErrorMessage))
                {
                    prescanResult.ErrorText = version.ErrorMessage;
                }
            }

            // Check whether the communication has been finished.

            if (IHBMUpdateDll.IsFinished())
            {
                // IsFinished is polled on every callback, so the callback that observes completion
                // starts the teardown.
                StopReceivePackageVersionInformation();
            }
        }

        /// <summary>
        /// The object parameter gives it the SendOrPostCallback shape, so it can post itself to the
        /// captured context.
        /// </summary>
        private void StopReceivePackageVersionInformation(object state = null)
        {
            // Ensure this is called on correct thread.

            if (SynchronizationContext.Current != m_SynchronizationContext)
            {
                // When called from another thread, it re-queues itself on the captured context and
                // returns at once; the posted call then sees a matching context and does the
                // teardown.
                m_SynchronizationContext.Post(StopReceivePackageVersionInformation, null);
                return;
            }

            percLib32.PERC_LOG("StopReceivePackageVersionInformation()", percLib32.PercLogCategory.Information);

            // Do state transition.

            IHBMUpdateDll.RemoveCollectionImageVersionCallback();
            // DisconnectAll ends with a five-second sleep, so the completion action below runs at
            // least that long after the disconnects, on the captured thread.
            DisconnectAll();

            // Runs last, so the completion action sees the callback removed and every entry marked
            // disconnected.
            DoActionFinished();
        }

        // Receive the update status (lengthy activity)

        private void ReceiveUpdateStatusInformation(int devId, ref QXUpdateStatus status)
        {
            // Display the update status.

            var prescanResult = GetUpdateInfoFromDevId(devId);
            percLib32.PERC_ASSERT_ERROR(prescanResult != null,
                string.Format("ReceiveUpdateStatusInformation - UUID {0:X8} not found in selected modules", devId));
            if (prescanResult != null)
            {
                // As with image versions, an error is asserted only when it differs from the
                // entry's stored ErrorText.
                if (!string.IsNullOrEmpty(status.ErrorMessage)                          // if there is an error message
                    && prescanResult.ErrorText != status.ErrorMessage)
                {
                    percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Update {0:X12} - task '{1}' {2}% - overall {3}%{4}{5}{6} - error '{7}'",
                        prescanResult.Uuid, status.TaskName, status.TaskProgress, status.OverallProgress,
                        status.Success ? " success" : string.Empty, status.Rebooting ? " rebooting" : string.Empty,
                        status.Finished ? " finished" : string.Empty, status.ErrorMessage));
                }
                else
                {
                    // Without an error, a log line is written only on a change: entering Finished
                    // or Rebooting, or a task name differing from the stored TaskText under
                    // Success. Plain progress ticks are not logged. TaskText is updated further
                    // down, so this comparison sees the previous callback's value.
                    var log = false;
                    if (status.Finished)
                    {
                        if (prescanResult.TaskText != "Finished")
                            log = true;
                    }
                    else if (status.Rebooting)
                    {
                        if (prescanResult.TaskText != "Rebooting")
                            log = true;
                    }
                    else if (status.Success)
                    {
                        if (prescanResult.TaskText != status.TaskName)
                            log = true;
                    }
                    if (log)
                    {
                        percLib32.PERC_LOG(string.Format("ReceiveUpdateStatusInformation {0:X12} {1} {2}% {3}%{4}{5}{6} '{7}'",
                            devId, status.TaskName, status.TaskProgress, status.OverallProgress,
                            status.Success ? " success" : string.Empty, status.Rebooting ? " rebooting" : string.Empty,
                            status.Finished ? " finished" : string.Empty, status.ErrorMessage), percLib32.PercLogCategory.Information);
                    }
                }

                // Define the status shown within the UI.

                if (status.Finished)
                {
                    // The flags are checked in the order Finished, Rebooting, Success. The first
                    // one set gives a fixed task text and pins overall progress at 100, and the
                    // logging check above compares against those texts.
                    prescanResult.TaskProgress = 0;
                    prescanResult.TaskText = "Finished";
                    prescanResult.TaskProgress = 100;
                    prescanResult.Progress = 100;
                }
                else if (status.Rebooting)
                {
                    prescanResult.TaskProgress = 0;
                    prescanResult.TaskText = "Rebooting";
                    // Rebooting shows task progress at 50 while overall progress is already 100.
                    prescanResult.TaskProgress = 50;
                    prescanResult.Progress = 100;
                }
                else if (status.Success)
                {
                    prescanResult.TaskProgress = 0;
                    prescanResult.TaskText = "Success";
                    prescanResult.TaskProgress = 100;
                    prescanResult.Progress = 100;
                }
                else
                {
                    prescanResult.TaskText = status.TaskName;
                    // Adding 0.5 before the cast rounds halves up: 42.5 gives 43 and 42.4 gives
                    // 42. The setter then caps the result at 100, so 100.7 becomes 101 and is
                    // stored as 100.
                    prescanResult.TaskProgress = (int)(status.TaskProgress + 0.5);
                    prescanResult.Progress = (int)(status.OverallProgress + 0.5);
                }

                // Unlike the image-version path, every status callback overwrites ErrorText; a
                // null or empty message clears it to the empty string through SetErrorText.
                prescanResult.ErrorText = status.ErrorMessage;
            }
            
            // Check whether the communication has been finished.

            if (IHBMUpdateDll.IsFinished())
            {
                // Same completion check as for image versions, leading to the status teardown.
                StopReceiveUpdateStatusInformation();
            }
        }

        /// <summary>
        /// Mirrors StopReceivePackageVersionInformation, but removes the progress-status callback
        /// instead.
        /// </summary>
        private void StopReceiveUpdateStatusInformation(object state = null)
        {
            // Ensure this is called on correct thread.
            
            if (SynchronizationContext.Current != m_SynchronizationContext)
            {
                // Re-posts itself so that the teardown runs on the captured context's thread.
                m_SynchronizationContext.Post(StopReceiveUpdateStatusInformation, null);
                return;
            }

            percLib32.PERC_LOG("StopReceiveUpdateStatusInformation()", percLib32.PercLogCategory.Information);

            // Do state transition.

            IHBMUpdateDll.RemoveProgressStatusCallback();
            // Disconnects every connected entry and then sleeps five seconds before the completion
            // action runs.
            DisconnectAll();

            DoActionFinished();
        }

        // Access the firmware update interface.

        private IHBMUpdateDll IHBMUpdateDll { get { return WCommonApiFactory.Instance.IHBMUpdateDll; } }

        private static int GetDevIdFromUuid(string uuid)
        {
            ulong id;
            // A string of decimal digits is always read as decimal, even if it was meant as hex:
            // "1234" yields 1234, not 0x1234. "00A1B2C3" fails decimal, lands in the catch and
            // parses as hex. A null UUID fails both parses and becomes 0.
            try { id = ulong.Parse(uuid); }
            catch { if (!ulong.TryParse(uuid, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id)) id = 0; }

            // Parses the whole string as a decimal ulong, falling back to hex notation, so only a
            // UUID that is neither becomes 0; the mask keeps the low 32 bits and the cast
            // reinterprets them as a signed device id. For example "4294967295" gives -1.
            return (int)(id & 0xffffffff);
        }

        private UpdateInfo GetUpdateInfoFromDevId(int devId)
        {
            // Returns the first entry whose derived id matches, or null. UUIDs that share their
            // low 32 bits, or that both fail to parse to 0, resolve to the earlier entry in the
            // list.
            return m_UpdateInfos.Find(psr => GetDevIdFromUuid(psr.Uuid) == devId);
        }

        /// <summary>
        /// Entries already marked connected are skipped. For each remaining one it connects,
        /// records the returned services and then sets update options. Entries without services are
        /// tried only when their ParentUuid is 0, meaning they have no parent module.
        /// </summary>
        private void ConnectAll(bool isForceUpdateOnSame = false, bool isForceUpdateOnDifferent = false)
        {
            EQXUpdateResult result;
            foreach (var prescanResult in m_UpdateInfos)
            {
                if (prescanResult.IsConnected)
                    continue;

                if (prescanResult.IsNoServiceAvailable)
                {
                    // A module with a non-zero parent and no services is skipped; the UpdateInfo
                    // constructor has already given it an error text that asks for a direct
                    // connection.
                    if (prescanResult.ParentUuid != 0)
                        continue;

                    percLib32.PERC_LOG(
                        string.Format("Connect ({0:X12}, {1}): No services available but trying defaults",
                            prescanResult.Uuid, prescanResult.ModuleType), percLib32.PercLogCategory.Connection);
                }

                // Clears any earlier error before the new attempt; through the setter, null is
                // stored as the empty string.
                prescanResult.ErrorText = null;

                // Connect the device.

                int devId = GetDevIdFromUuid(prescanResult.Uuid);
                percLib32.PERC_LOG(string.Format("IHBMUpdateDll.ConnectDevice {0:X12} {1} ({2} services)",
                    prescanResult.Uuid, prescanResult.IpAddress, prescanResult.IsNoServiceAvailable ? 0 : prescanResult.Services.Length), percLib32.PercLogCategory.Information);
                // A module without services is passed a fresh empty array. Whatever the interface
                // returns for it is discarded, so the entry still reports no services afterwards.
                var services = prescanResult.Services;
                if (prescanResult.IsNoServiceAvailable)
                {
                    // if a module is in manufacturing mode but the appcpu is not running goes into this case
                    services = new QXUpdateService[0];
                }
                // The ref argument lets the interface hand back a service array, which replaces
                // Services for modules that had services.
                result = IHBMUpdateDll.ConnectDevice(devId, prescanResult.IpAddress, ref services);
                if (!prescanResult.IsNoServiceAvailable)
                {
                    prescanResult.Services = services;
                }
                if (result != EQXUpdateResult.HBM_UPDATE_SUCCESS)
                {
                    prescanResult.ErrorText = string.Format("Error connecting device {0:X12} ({1})", prescanResult.Uuid, result);
                    // HBM_UPDATE_GETPORT_FAILED still marks the device connected and goes on to
                    // set options, with the error text kept. Any other failure leaves it
                    // unconnected and skips options.
                    if (result != EQXUpdateResult.HBM_UPDATE_GETPORT_FAILED)
                    {
                        continue; // could not connect
                    }
                }
                prescanResult.IsConnected = true;

                // Set the update options to use.

                var options = QXUpdateOptions.HBM_UPDATE_OPT_NONE;
                if (prescanResult.IsForceForceFlag)
                {
                    options |= QXUpdateOptions.HBM_UPDATE_OPT_FORCE;
                }
                if (isForceUpdateOnSame && prescanResult.UpdatabilityState == UpdateInfo.eUpdatabilityState.MostRecent)
                {
                    options |= QXUpdateOptions.HBM_UPDATE_OPT_FORCE;
                }
                if (isForceUpdateOnDifferent && prescanResult.UpdatabilityState != UpdateInfo.eUpdatabilityState.MostRecent)
                {
                    options |= QXUpdateOptions.HBM_UPDATE_OPT_FORCE;
                }
                if (prescanResult.UpdatabilityState == UpdateInfo.eUpdatabilityState.Downgradable)
                {
                    options |= QXUpdateOptions.HBM_UPDATE_OPT_DOWNGRADE;
                }

                // A failed SetOptions only records an error text; the device stays marked
                // connected and will be disconnected later.
                result = IHBMUpdateDll.SetOptions(devId, (uint)options);
                if (result != EQXUpdateResult.HBM_UPDATE_SUCCESS)
                {
                    prescanResult.ErrorText = string.Format("Error setting device options {0:X12} ({1})", prescanResult.Uuid, result);
                }
            }
        }

        private void ForceUpgrade()
        {
        }

        /// <summary>
        /// Routed entries without services are skipped because ConnectAll never connects them. The
        /// connected flag is cleared even when DisconnectDevice fails, so a later ConnectAll tries
        /// again. The trailing five-second sleep runs on every call, even with an empty list.
        /// </summary>
        private void DisconnectAll()
        {
            EQXUpdateResult result;
            foreach (var prescanResult in m_UpdateInfos)
            {
                if (prescanResult.IsNoServiceAvailable && prescanResult.ParentUuid != 0)
                    continue; // ignore

                if (prescanResult.IsConnected)
                {
                    // Disconnect the device.

                    percLib32.PERC_LOG(string.Format("IHBMUpdateDll.DisconnectDevice {0:X12}", prescanResult.Uuid), percLib32.PercLogCategory.Information);
                    result = IHBMUpdateDll.DisconnectDevice(GetDevIdFromUuid(prescanResult.Uuid));
                    if (result != EQXUpdateResult.HBM_UPDATE_SUCCESS)
                    {
                        prescanResult.ErrorText = string.Format("Error disconnecting from device {0:X12} ({1})", prescanResult.Uuid, result);
                    }

                    prescanResult.IsConnected = false;
                }
            }

            // give the device 5 second time after the last download

            Thread.Sleep(5000);
        }

        /// <summary>
        /// Any exception from the interface's Init is wrapped in an ApplicationException with the
        /// original as the inner exception; a non-success result code is returned unchanged.
        /// </summary>
        private EQXUpdateResult Init()
        {
            try { return IHBMUpdateDll.Init(); }
            catch (Exception ex)
            {
                throw new ApplicationException("Unable to initialize SELDAVIK_Update.dll (missing?).", ex);
            }
        }

        private void Unload()
        {
            // Calls the interface's Exit directly, with no wrapping of exceptions.
            IHBMUpdateDll.Exit();
        }

        /// <summary>
        /// Stores the completion action, loads the package, connects every device and requests
        /// image versions. The versions arrive asynchronously through
        /// ReceiveImageVersionInformation, which starts the teardown once the interface reports
        /// finished.
        /// </summary>
        private void LoadAndProcessPackageFile(string fileName, Action finishedActionCallback)
        {
            m_ActionFinishedCallback = finishedActionCallback;

            // Check the module list.

            percLib32.PERC_ASSERT(m_UpdateInfos.Count > 0,
                string.Format("LoadAndProcessPackageFile({0}) - No module list available.", fileName), percLib32.PercSeverity.Check);
            if (m_UpdateInfos.Count == 0)
            {
                DoActionFinished();
            }

            // Load the package file

            percLib32.PERC_LOG(string.Format("IHBMUpdateDll.LoadCollection() '{0}'", fileName), percLib32.PercLogCategory.Information);
            // If loading fails, the completion action runs before the exception propagates, so the
            // caller's action fires even though the method throws.
            EQXUpdateResult result = IHBMUpdateDll.LoadCollection(fileName);
            if (result != EQXUpdateResult.HBM_UPDATE_SUCCESS)
            {
                DoActionFinished();
                throw new ApplicationException(string.Format("Error loading update package file ({0})", result));
            }

            // Collect the download information for all writables.

            try
            {
                // A failure in ConnectAll or in the request is asserted rather than rethrown, and
                // the teardown below then disconnects and runs the completion action at once.
                ConnectAll();

                percLib32.PERC_LOG(string.Format("IHBMUpdateDll.RequestCollectionImageVersion()", new object[] { }), percLib32.PercLogCategory.Information);
                // Returns as soon as the request is queued; a success here only means the
                // callbacks will start arriving.
                result = IHBMUpdateDll.RequestCollectionImageVersion(m_CollectImageVersionCallbackSink.Callback, 10);
                if (result != EQXUpdateResult.HBM_UPDATE_SUCCESS)
                {
                    throw new ApplicationException(string.Format("Error requesting image versions ({0})", result));
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("LoadAndProcessPackageFile(): {0} - {1}", ex.GetType().Name, ex.Message));
                StopReceivePackageVersionInformation();
            }
        }

        /// <summary>
        /// Same pattern as LoadAndProcessPackageFile, but it starts the update itself. Progress
        /// flows through ReceiveUpdateStatusInformation, and the force flags reach the per-device
        /// options in ConnectAll.
        /// </summary>
        private void Update(bool isForceUpdateOnSame, bool isForceUpdateOnDifferent, Action finishedActionCallback)
        {
            m_ActionFinishedCallback = finishedActionCallback;

            // Check the module list.

            if (m_UpdateInfos.Count == 0)
            {
                // The completion action runs before the exception, so callers are notified even on
                // this failure.
                DoActionFinished();
                throw new ApplicationException("Update() - No module list available.");
            }

            try
            {
                ConnectAll(isForceUpdateOnSame, isForceUpdateOnDifferent);

                percLib32.PERC_LOG(string.Format("IHBMUpdateDll.Initiate()", new object[] { }), percLib32.PercLogCategory.Information);
                var result = IHBMUpdateDll.Initiate(m_StatusCallbackSink.Callback, 10);
                if (result != EQXUpdateResult.HBM_UPDATE_SUCCESS)
                {
                    throw new ApplicationException(string.Format("Error initiating update process ({0})", result));
                }

                // On success it returns here and leaves the teardown to the status callback; only
                // the catch path reaches the stop call below.
                return;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Update(): {0} - {1}", ex.GetType().Name, ex.Message));
            }
            StopReceiveUpdateStatusInformation();
        }
        /// <summary>
        /// Under m_updateLock it queues the module as a new UpdateInfo and starts the firmware
        /// update through the environment with the shared image path. It then runs every collected
        /// callback and returns true; if busy, it returns false. The module list is not cleared
        /// here, so it grows with each accepted call.
        /// </summary>
        public bool UpdateSytem(DrvQXScannedMF mf, Object ImageStream, Action finishedUpdateSystemCallback)
        {
            lock (m_updateLock)
            {
                if (m_bUpdateBusy)
                {
                    Trace.WriteLine(string.Format("SELDAVIKUpdateHelper::UpdateSytem: Device {0} could not be upgraded. Already busy upgrading systems", mf.Name));
                    return false;
                }

                // empty or init the timer
                if (m_DelayTimer != null)
                {
                    m_DelayTimer.Dispose();
                }
                // Create the file of the first device
                if (m_UpdateInfos.Count == 0)
                {
                    // An ImageStream that is not a COM IStream becomes null through the as-cast,
                    // and CreateTempFileFromStream then returns an empty path.
                    m_strImageFile = CreateTempFileFromStream(ImageStream as System.Runtime.InteropServices.ComTypes.IStream);
                }
                // Collect the actions for the devices
                m_lstActionCallBacks.Add(finishedUpdateSystemCallback);
                // The UpdateInfo constructor already marks a routed module that has no services
                // with an error text.
                m_UpdateInfos.Add(new UpdateInfo(mf));
                // start upate just as like the UI is handling the upload 
                
                WCommonApiFactory.Instance.CommonApiEnvironment.UpdateFirmware(m_strImageFile, mf.QXDevice, true);
                // After the upload has been started the devices will start uploading the firmware
                // Calling the registered actions. This will cause a disposal of the MF when the VIs are finished
                foreach (var act in m_lstActionCallBacks)
                {
                    // The callbacks run synchronously while m_updateLock is still held, before the
                    // method returns true.
                    act();
                }
                // Cleanup
                m_lstActionCallBacks.Clear();

                return true;

            }
        }
        /// <summary>
        /// Copies the whole COM stream into a new temp file and returns its path, or an empty
        /// string for a null stream. The size comes from Stat, and a single Read fills a buffer of
        /// that size.
        /// </summary>
        private string CreateTempFileFromStream(System.Runtime.InteropServices.ComTypes.IStream stream)
        {
            if (stream == null)
            {
                return string.Empty;
            }
            // GetTempFileName creates a unique zero-byte file, and File.Create then opens that
            // same path for writing, truncating it.
            string tmpFileName = System.IO.Path.GetTempFileName();
            var iStream = System.IO.File.Create(tmpFileName);
            System.Runtime.InteropServices.ComTypes.STATSTG status;

            // write the IStream values into a file, so the seldavik dll method can open the
            // file with HBMs method
            stream.Stat(out status, 0);
            // cbSize is the stream's total length in bytes, and it sizes the buffer. For example,
            // 1048576 bytes allocate a 1 MiB array.
            long allBytesCount = status.cbSize;
            byte[] bytes = new byte[allBytesCount];



            // Unmanaged memory for one int receives the count of bytes read; it is read back with
            // ReadInt32 and freed straight after.
            IntPtr pNumBytesRead = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(
                                    System.Runtime.InteropServices.Marshal.SizeOf(typeof(int)));
            // Read all bytes from the IStream requested
            stream.Read(bytes, (int)allBytesCount, pNumBytesRead);

            int numBytesRead = System.Runtime.InteropServices.Marshal.ReadInt32(pNumBytesRead);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pNumBytesRead);

            // Only the reported number of bytes is written, so a short read produces a shorter
            // file than cbSize.
            iStream.Write(bytes, 0, numBytesRead);
            bytes = null;

            iStream.Close();
            return tmpFileName;
        }
    }

    /// <summary>
    /// Scan data for one module: identity, network settings, firmware version, services and parent.
    /// Most setters are private, so changes go through the Set methods or the constructors.
    /// Instances sort by Name, then ModuleType, then Uuid.
    /// </summary>
    public class PreScanResult : IComparable
    {
        private string m_Uuid;
        private string m_Name = string.Empty;
        private string m_ModuleType = string.Empty;
        private string m_FirmwareVersion = string.Empty;
        private string m_IpAddress = string.Empty;
        private string m_SubnetMask = string.Empty;
        private int m_Port;
        private string m_PcAdapterIp = string.Empty;
        private QXUpdateService[] m_Services;
        /// <summary>
        /// Stays at UInt64.MaxValue for constructors that take no parent. Elsewhere a value of 0 is
        /// treated as a module without a parent and any non-zero value as routed.
        /// </summary>
        private UInt64 m_ParentUuid = UInt64.MaxValue;
        private bool m_IsConnectable;

        public PreScanResult() { }

        internal PreScanResult(DrvQXScannedMF mf)
            : this(mf.UUID, mf.Name, mf.ModuleLabel, mf.FirmwareVersion, mf.IPAddress, mf.SubNetMask, mf.IPPort, mf.Location, mf.ParentUUID, mf.IsConnectable)
        {
        }

        /// <summary>
        /// Only Name is set, trimmed of surrounding whitespace; a null name throws
        /// NullReferenceException from Trim.
        /// </summary>
        public PreScanResult(string name)
        {
            // Used to lookup the parent.

            m_Name = name.Trim();
        }
        public PreScanResult(string uuid, string name)
        {
            m_Uuid = uuid;
            m_Name = name.Trim();
        }

        /// <summary>
        /// Unlike the two shorter constructors, this one stores the name without trimming it.
        /// </summary>
        public PreScanResult(string uuid, string name, string moduleType, string firmwareVersion, string ipAddress, string subnetMask, int port, string location, UInt64 parentUuid, bool isConnectable)
        {
            m_Uuid = uuid;
            m_Name = name;
            m_ModuleType = moduleType;
            m_FirmwareVersion = firmwareVersion;
            m_IpAddress = ipAddress;
            m_SubnetMask = subnetMask;
            m_Port = port;
            m_ParentUuid = parentUuid;
            m_IsConnectable = isConnectable;
        }

        public string Uuid
        {
            get { return m_Uuid; }
            private set { m_Uuid = value; }
        }

        public string Uuid6
        {
            get { return string.Empty; }
        }

        public string Name
        {
            get { return m_Name; }
            private set { m_Name = value; }
        }

        public string ModuleType
        {
            get { return m_ModuleType; }
            private set { m_ModuleType = value; }
        }

        public string FirmwareVersion
        {
            get { return m_FirmwareVersion; }
            private set { m_FirmwareVersion = value; }
        }

        public string IpAddress
        {
            get { return m_IpAddress; }
            private set { m_IpAddress = value; }
        }

        public string SubnetMask
        {
            get { return m_SubnetMask; }
            private set { m_SubnetMask = value; }
        }

        public int Port
        {
            get { return m_Port; }
            private set { m_Port = value; }
        }

        public string PcAdapterIp
        {
            get { return m_PcAdapterIp; }
            private set { m_PcAdapterIp = value; }
        }

        internal QXUpdateService[] Services
        {
            get { return m_Services; }
            set { m_Services = value; }
        }

        /// <summary>
        /// Both a null array and an empty array count as no services.
        /// </summary>
        public bool IsNoServiceAvailable
        {
            get { return m_Services == null || m_Services.Length == 0; }
        }

        public UInt64 ParentUuid
        {
            get { return m_ParentUuid; }
            private set { m_ParentUuid = value; }
        }

        public bool IsConnectable
        {
            get { return m_IsConnectable; }
            set { m_IsConnectable = value; }
        }

        public string Key
        {
            get { return "1234"; }
        }

        /// <summary>
        /// X12 pads to at least twelve hex digits: a parent of 0x1A2B gives "000000001A2B". The
        /// default UInt64.MaxValue gives sixteen F characters, because X12 only sets the minimum
        /// width.
        /// </summary>
        public string ParentKey
        {
            get { return m_ParentUuid.ToString("X12"); }
        }

        public override string ToString()
        {
            string text = string.Format(m_Uuid == "0UL" ? "{0}\t(-)\t: {2}" : "{0}\t({1})\t: {2}", m_Name, Uuid6, m_IpAddress);
            if (m_ModuleType.Contains("QXLDR"))
            {
                text = text.Replace(")\t:", ") loader\t:");
            }
            return text;
        }

        /// <summary>
        /// Finds modules that appear both as direct entries (connectable, parent 0) and as routed
        /// entries (connectable, non-zero parent) under the same UUID, and turns off IsConnectable
        /// on the routed copies. For example, A with parent 0 and A with parent B leave only the
        /// first connectable.
        /// </summary>
        public static void ClearConnectableForRoutedWithDirectConnection<T>(List<T> preScanResults) where T : PreScanResult
        {
            // Find all the real connectable modules.

            List<string> directConnectableUuids = preScanResults
                .FindAll(psr => psr.IsConnectable && psr.ParentUuid == 0)
                .ConvertAll(psr => psr.Uuid);

            // Disable the connection for routed devices (parent module connectable).

            var routedWithDirectConnections = preScanResults.FindAll(psr => psr.IsConnectable && psr.ParentUuid != 0 && directConnectableUuids.Contains(psr.Uuid));
            foreach (var psr in routedWithDirectConnections)
            {
                psr.IsConnectable = false;
            }


        }

        public void SetIpAndMask(string ipAddress, string subnetMask)
        {
            IpAddress = ipAddress;
            SubnetMask = subnetMask;
        }

        public void SetPort(int port)
        {
            Port = port;
        }

        public void SetFirmwareVersion(string version) 
        {
            FirmwareVersion = version;
        }

        /// <summary>
        /// A null or non-PreScanResult argument sorts this instance after it by returning 1.
        /// Otherwise the culture-sensitive string comparisons run in order, each used only when the
        /// previous one is equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            PreScanResult psr = obj as PreScanResult;
            if (psr == null)
            {
                return 1;
            }

            int result = m_Name.CompareTo(psr.Name);
            if (result == 0)
            {
                result = m_ModuleType.CompareTo(psr.ModuleType);
            }
            if (result == 0)
            {
                result = m_Uuid.CompareTo(psr.Uuid);
            }
            return result;
        }
    }

    /// <summary>
    /// Wraps a version string that the constructor checks to be dot-separated integers; ordering
    /// compares the numeric components in turn rather than the text.
    /// </summary>
    internal class QXFirmwareVersion : IEquatable<QXFirmwareVersion>, IComparable<QXFirmwareVersion>, IComparable
    {
        public string Version { get; private set; }

        public QXFirmwareVersion(string version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("Method parameter 'version' should not be null");
            }
            if (!CheckFormat(version))
            {
                throw new FormatException(String.Format("Method parameter 'version' has an invalid format. Value='{0}'", version));
            }
            Version = version;
        }

        /// <summary>
        /// Exact string equality of the stored texts; it does not use the numeric comparison.
        /// </summary>
        public bool Equals(QXFirmwareVersion versionToCompareTo)
        {
            return Version.Equals(versionToCompareTo.Version);
        }

        /// <summary>
        /// Forwards to the private string overload, which compares numeric components.
        /// </summary>
        public int CompareTo(QXFirmwareVersion versionToCompareTo)
        {
            return CompareTo(versionToCompareTo.Version);
        }

        public int CompareTo(object versionToCompareToObject)
        {
            var qxVersion = versionToCompareToObject as QXFirmwareVersion;
            if (qxVersion == null)
            {
                // Only another QXFirmwareVersion can be compared through the non-generic
                // interface; any other object, including null, throws.
                throw new ArgumentException("Method parameter 'versionToCompareToObject' must be of type QXFirmwareVersion");
            }
            return CompareTo(qxVersion);
        }

        /// <summary>
        /// Checks the last token as an Int32 and recurses on the remaining prefix. "4.1.2" checks
        /// "2", then "4.1", then "4", and passes. "4..2" fails on the empty token. Int32.TryParse
        /// also accepts a leading sign or surrounding spaces within a token.
        /// </summary>
        static bool CheckFormat(String versionString)
        {
            var formatOk = false;
            if (string.IsNullOrEmpty(versionString))
            {
                return false;
            }
            
            var tokens = versionString.Split('.');
            int lastToken;
            if (tokens.Length == 1)
            {
                // No recursion here, this could be the last token.
                formatOk = Int32.TryParse(tokens[0], out lastToken);
            }
            else if (tokens.Length > 1)
            {
                formatOk = Int32.TryParse(tokens[tokens.Length - 1], out lastToken);
                if (formatOk)
                {
                    var allTokenExceptLast = string.Join(".", tokens, 0, tokens.Length-1);
                    formatOk = CheckFormat(allTokenExceptLast);
                }
            }
            return formatOk;
        }

        /// <summary>
        /// Extracts the runs of digits and compares them pairwise as integers; if all shared pairs
        /// match, the version with more components is greater. "4.1.10" against "4.1.9" gives 1
        /// because 10 &gt; 9, and "4.1" against "4.1.0" gives -1.
        /// </summary>
        int CompareTo(string versionToCompareTo)
        {
            var reg = new System.Text.RegularExpressions.Regex(@"([\d]+)");
            var myMatches = reg.Matches(Version);
            var otherMatches = reg.Matches(versionToCompareTo);

            var min = Math.Min(myMatches.Count, otherMatches.Count);
            for (int i = 0; i < min ; ++i)
            { 
                if (System.Convert.ToInt32(myMatches[i].Value) > System.Convert.ToInt32(otherMatches[i].Value))
                {
                    return 1;
                }
                else if (System.Convert.ToInt32(myMatches[i].Value) < System.Convert.ToInt32(otherMatches[i].Value))
                {
                    return -1;
                }
            }

            if (myMatches.Count > otherMatches.Count)
            {
                return 1;
            }
            else if (myMatches.Count < otherMatches.Count)
            {
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Adds the package version, the updatability derived from it, task and overall progress, and
    /// an error text. Its setters skip unchanged values, cap progress above 100 and turn null
    /// strings into empty ones.
    /// </summary>
    public class UpdateInfo : PreScanResult
    {
        private string m_PackageVersion;
        private eUpdatabilityState m_UpdatabilityState;
        private string m_TaskText = string.Empty;
        private int m_TaskProgress;
        private int m_Progress;
        private string m_ErrorText = string.Empty;

        public UpdateInfo(DrvQXScannedMF mf)
            : base(mf)
        {
            // A routed module without services gets this error text at construction, and
            // ConnectAll and DisconnectAll skip it.
            if (IsNoServiceAvailable && ParentUuid != 0)
            {
                m_ErrorText = "No services available, please provide a direct connection and retry";
            }
        }

        public string PackageVersion
        {
            get { return m_PackageVersion; }
            // Each assignment recomputes UpdatabilityState from this value and FirmwareVersion.
            set { SetPackageVersion(value); }
        }

        public eUpdatabilityState UpdatabilityState
        {
            get { return m_UpdatabilityState; }
            private set { SetUpdatabilityState(value); }
        }

        public string TaskText
        {
            get { return m_TaskText; }
            set { SetTaskText(value); }
        }

        public int TaskProgress
        {
            get { return m_TaskProgress; }
            set { SetTaskProgress(value); }
        }

        public int Progress
        {
            get { return m_Progress; }
            set { SetOverallProgress(value); }
        }

        public string ErrorText
        {
            get { return m_ErrorText; }
            set { SetErrorText(value); }
        }

        // Some state about the update.
        internal bool IsConnected { get; set; }
        internal bool IsForceForceFlag
        {
            get
            {
                if (PackageVersion == null)
                    return false;

                var packageVersion = ParseVersion(PackageVersion);
                var firmwareVersion = ParseVersion(FirmwareVersion);

                var versionBase = new Version("4.0.2.0");
                var versionNew = new Version("4.1.1.15982");
                var packageNewRevision = packageVersion.Revision >= 15982 || (packageVersion.Minor == 0 && packageVersion >= versionBase) || packageVersion >= versionNew;
                var firmwareNewRevision = firmwareVersion.Revision >= 15982 || (firmwareVersion.Minor == 0 && firmwareVersion >= versionBase) || firmwareVersion >= versionNew;

                return (packageNewRevision != firmwareNewRevision);
            }
        }

        public enum eUpdatabilityState
        {
            Indeterminate,
            Updatable,
            MostRecent,
            Downgradable
        }

        public enum eProgressState
        {
            Running,
            Ok,
            Error,
            Value
        }

        /// <summary>
        /// Empty or null means Indeterminate. Otherwise the package is compared against the
        /// firmware: firmware "4.1.2" and package "4.1.10" give 1, so the state is Updatable. An
        /// empty or malformed firmware version throws from QXFirmwareVersion after the package
        /// version has already been stored.
        /// </summary>
        private void SetPackageVersion(string value)
        {
            m_PackageVersion = value;
            if (string.IsNullOrEmpty(m_PackageVersion))
            {
                m_UpdatabilityState = eUpdatabilityState.Indeterminate;
                return;
            }

            var qxFwVersion = new QXFirmwareVersion(FirmwareVersion);
            var qxPackageVersion = new QXFirmwareVersion(m_PackageVersion);
            var cmp = qxPackageVersion.CompareTo(qxFwVersion);
            if (cmp < 0)
            {
                m_UpdatabilityState = eUpdatabilityState.Downgradable;
            }
            else if (cmp == 0)
            {
                m_UpdatabilityState = eUpdatabilityState.MostRecent; // is most recent
            }
            else
            {
                m_UpdatabilityState = eUpdatabilityState.Updatable; // is updatable (at least to the fw version in package)
            }
        }

        private void SetUpdatabilityState(eUpdatabilityState value)
        {
            m_UpdatabilityState = value;
        }

        /// <summary>
        /// Null is stored as the empty string. m_TaskText.Equals(null) is false, so a null value
        /// still clears a non-empty text.
        /// </summary>
        private void SetTaskText(string value)
        {
            if (string.IsNullOrEmpty(value) && m_TaskText == string.Empty)
                return;

            if (m_TaskText.Equals(value))
                return;

            m_TaskText = value != null ? value : string.Empty;
        }

        /// <summary>
        /// Values above 100 are stored as 100, and negative values are stored unchanged. For
        /// example, 120 becomes 100 and -1 stays -1.
        /// </summary>
        private void SetTaskProgress(int value)
        {
            if (m_TaskProgress == value)
                return;

            if (value < 0)
            {
                m_TaskProgress = value;
            }
            else if (value > 100)
            {
                m_TaskProgress = 100;
            }
            else
            {
                m_TaskProgress = value;
            }
        }

        /// <summary>
        /// Overall progress follows the same rule as task progress: capped at 100, with negative
        /// values kept as given.
        /// </summary>
        private void SetOverallProgress(int value)
        {
            if (m_Progress == value)
                return;

            if (value < 0)
            {
                m_Progress = value;
            }
            else if (value > 100)
            {
                m_Progress = 100;
            }
            else
            {
                m_Progress = value;
            }
        }

        /// <summary>
        /// Same normalization as SetTaskText: null becomes empty, and an equal value leaves the
        /// field alone.
        /// </summary>
        private void SetErrorText(string value)
        {
            if (string.IsNullOrEmpty(value) && m_ErrorText == string.Empty)
                return;

            if (m_ErrorText.Equals(value))
                return;

            m_ErrorText = value != null ? value : string.Empty;
        }

        private Version ParseVersion(string versionString)
        {         
            Version version = new Version("0.0.0.0");

            if (String.IsNullOrEmpty(versionString))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG("QX Version string is null or empty");
                return version;
            }
            
            // TryParse sets version to null when it fails, so each failure branch below assigns a
            // new value before the return.
            if (!Version.TryParse(versionString, out version))
            {
                var versions = versionString.Split('.');
                if (versions.Length > 2)
                {
                    version = ParseVersion(string.Join(".", versions, 0, Math.Min(4, versions.Length - 1))); // in general the format is A.B.C is OK.
                }
                else
                {
                    percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Syntax error in version string ({0})", versionString));
                    version = new Version("0.0.0.0");
                }
            }

            return version;
        }
    }
}
