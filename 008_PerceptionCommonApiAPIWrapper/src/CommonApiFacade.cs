using Hbm.Api.Common;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Filters;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;
using Hbm.Api.SensorDB;
using Hbm.Api.SensorDB.Entities;
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.Win32;
using Perception.Win32.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Perception.CommonApi.APIWrapper
{
	/// <summary>
	/// Single entry point to the API environment and to the one measurement object; each public
	/// member runs under the shared API lock.
	/// </summary>
	internal class CommonApiFacade : ICommonApiFacade, IDisposable
	{
		DaqEnvironment _daqEnvironment;
		DaqMeasurement _daqMeasurement;
		bool m_bDisposed = false;

		/// <summary>
		/// Started when the environment is first created and cleared by the first Scan; null means
		/// no wait is due.
		/// </summary>
		System.Diagnostics.Stopwatch m_TimeSinceConstructor = null;

		/// <summary>
		/// Minimum time in milliseconds between creating the environment and the first scan.
		/// </summary>
		const int TIMEOUT_UNTILL_FIRST_SCAN = 5000;                       // Hard coded value in FirmwareManager see QTN-2656
		const int TIMEOUT_AFTER_CONNECT_TO_ALLOW_QX_SERVICE_INIT = 250;   // wait for 250ms after connect to allow QuantumX services to initialize

		/// <summary>
		/// DaqMeasurement must be used be used as a singleton, creating it a new each time is a leak and constant drain on the server
		/// DaqMeasurement is very expensive to construct, and whilst it impliments dispose, it does not release all resources
		/// </summary>
		static int s_nDAQCreations = 0;

		/// <summary>
		/// Gets the object that handles the connection to the CommonApi devices.
		/// </summary>
		/// <returns>The object that handles the connection to the CommonApi devices.</returns>
		DaqEnvironment DaqEnv
		{
			get
			{
				// After Dispose the environment is never recreated; callers get null and must
				// handle it.
				if (m_bDisposed)
				{
					percLib32.PERC_ASSERT_FAILURE_MSG("Accessing disposed object.");
					return null;
				}
				// Created lazily on first use; a failed creation is reported, leaves the stopwatch
				// unstarted, and is retried on the next access.
				if (_daqEnvironment == null)
				{
					try
					{
						_daqEnvironment = DaqEnvironment.GetInstance();
						Logger.LogAPICall("CALL: DaqEnvironment.GetInstance() ");

						m_TimeSinceConstructor = System.Diagnostics.Stopwatch.StartNew();
					}
					catch (Exception e)
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
					}
				}
				return _daqEnvironment;
			}
		}

		/// <summary>
		/// Initializes a new instance of the CommonApiFacade class. May only be constructed by intern..
		/// </summary>
		internal CommonApiFacade()
		{
			EnumHelper.EnsureConstructorInitializes();
		}

		/// <summary>
		/// The finalizer only marks the object disposed and never touches the API objects.
		/// </summary>
		~CommonApiFacade()
		{
			Dispose(false);
		}

		/// <summary>
		/// Uninitializes the CommonApi connection.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		void Dispose(bool disposing)
		{
			if (m_bDisposed)
				return;

			if (disposing)
			{
				_daqMeasurement?.Dispose();
				_daqEnvironment?.Dispose();
				_daqMeasurement = null;
				_daqEnvironment = null;
			}
			m_bDisposed = true;
		}

		/// <summary>
		/// Connects to a device.
		/// </summary>
		/// <param name="device">The device to connect to.</param>
		/// <param name="problems">out problems.</param>
		/// <returns>True if the specified device could be connected; otherwise false.</returns>
		public bool Connect(Device device, out List<Problem> problems)
		{
			using (APILockingHelper.Lock)
			{
				// On failure the problem list is still created, so callers can rely on it being
				// non-null.
				if (DaqEnv == null)
				{
					problems = new List<Problem>();
					return false;
				}
				bool bConnected = DaqEnv.Connect(device, out problems);
				Logger.LogAPICall("CALL: DaqEnvironment.Connect() ", device);
				// Sleeps even when the connect failed, so every Connect call holds the API lock
				// for at least this long.
				Thread.Sleep(TIMEOUT_AFTER_CONNECT_TO_ALLOW_QX_SERVICE_INIT); // see QTN-2656
				Logger.LogProblems(problems);
				return bConnected;
			}
		}

		/// <summary>
		/// Disconnects from a device.
		/// </summary>
		/// <param name="device">The device to disconnect from.</param>
		public void Disconnect(Device device)
		{
			using (APILockingHelper.Lock)
			{
				if (m_bDisposed)
				{
					//avoid exception while calling DaqEnv after disposing object.
					return;
				}

				Logger.LogAPICall("CALL: DaqEnvironment.Disconnect() ", device);
				DaqEnv.Disconnect(device);
			}
		}
		/// <summary>
		/// Scans for all accessible devices.
		/// </summary>
		/// <returns>A list of devices.</returns>
		public List<Device> Scan()
		{
			using (APILockingHelper.Lock)
			{
				if (DaqEnv == null)
				{
					return new List<Device>();
				}

				// Must come before the scan; the wait applies only to the first scan after the
				// environment is created.
				WaitForQXMulticast();

				Logger.LogAPICall("CALL: DaqEnvironment.Scan() ");
				return DaqEnv.Scan();
			}
		}

		private void WaitForQXMulticast()
		{
			//QX devices multicast their location on startup.
			//The firmware manager will see this multicast, and raise a connection event for the device.
			//If we Scan() too early, we might miss this multicast.
			if (m_TimeSinceConstructor != null)
			{
				// This sleep runs under the caller's API lock, so other API calls block for up to
				// the full wait.
				m_TimeSinceConstructor.Stop();
				if (m_TimeSinceConstructor.ElapsedMilliseconds < TIMEOUT_UNTILL_FIRST_SCAN)
				{
					// For example, a first scan 1200 ms after creation sleeps 3800 ms; at 5000 ms
					// or later there is no sleep.
					int safetyTimeout = TIMEOUT_UNTILL_FIRST_SCAN - (int)m_TimeSinceConstructor.ElapsedMilliseconds;
					if (safetyTimeout > 0)
						Thread.Sleep(safetyTimeout);
				}
				// Cleared so that later scans never wait again.
				m_TimeSinceConstructor = null;
			}
		}

		/// <summary>
		/// Creates a measurement object containing all devices. Channels and signals will be prepared at the beginning of a measurement.
		/// </summary>
		public void CreateMeasurement()
		{
			using (APILockingHelper.Lock)
			{
				if (_daqMeasurement != null)
				{
					// This is a bug. It will leave the previous _daqMeasurement unreferenced and cause memory leaks.
					percLib32.PERC_ASSERT_FAILURE_MSG("A new measurement is started before CloseMeasurement was called on the previous one.");
					CloseMeasurement();
				}

				_daqMeasurement = CreateDaqMeasurement();
			}
		}

		/// <summary>
		/// Closes the measurement object connected to all devices.
		/// </summary>
		public void CloseMeasurement()
		{
			using (APILockingHelper.Lock)
			{
				if (_daqMeasurement != null)
				{
					Logger.LogAPICall("CALL: DaqMeasurement.Dispose() ");
					_daqMeasurement.Dispose();
					_daqMeasurement = null;
				}
			}
		}

		/// <summary>
		/// Gets the start time of a measurement, given in UTC time.
		/// </summary>
		public double MeasurementStartUTCTime
		{
			get
			{
				using (APILockingHelper.Lock)
				{
					// After the assertion, 0.0 is returned so callers get no start time rather
					// than an exception.
					if (_daqMeasurement == null)
					{
						percLib32.PERC_ASSERT_FAILURE_MSG("MeasurementStartUTCTime: No measurement created.");
						return 0.0;
					}
					double time = _daqMeasurement.MeasurementStartUTCTime;
					Logger.LogAPICall("GET: DaqMeasurement.MeasurementStartUTCTime = ", time);
					return time;
				}
			}
		}

		/// <summary>
		/// Gets the total time to get all measurement data.
		/// </summary>
		public double MeasurementTotalTime
		{
			get
			{
				using (APILockingHelper.Lock)
				{
					if (_daqMeasurement == null)
					{
						percLib32.PERC_ASSERT_FAILURE_MSG("MeasurementStartUTCTime: No measurement created.");
						return 0.0;
					}
					double time = _daqMeasurement.MeasurementTotalTime;
					Logger.LogAPICall("GET: DaqMeasurement.MeasurementTotalTime = ", time);
					return time;
				}
			}
		}

		/// <summary>
		/// Adds a signal to the measurement.
		/// </summary>
		/// <param name="device">The device, which contains the singal.</param>
		/// <param name="signal">The signal.</param>
		public void AddSignals(Device device, Signal signal)
		{
			using (APILockingHelper.Lock)
			{
				if (_daqMeasurement == null)
				{
					percLib32.PERC_ASSERT_FAILURE_MSG("AddSignals: No measurement created.");
					return;
				}
				_daqMeasurement.AddSignals(device, signal);
				Logger.LogAPICall("CALL: DaqMeasurement.AddSignals ", signal.Name);
			}
		}

		/// <summary>
		/// Removes the signal from the measurement.
		/// </summary>
		/// <param name="device">The device, which contains the singal.</param>
		/// <param name="signal">The signal.</param>
		public void RemoveSignals(Device device, Signal signal)
		{
			using (APILockingHelper.Lock)
			{
				if (_daqMeasurement == null)
				{
					percLib32.PERC_ASSERT_FAILURE_MSG("RemoveSignals: No measurement created.");
					return;
				}
				_daqMeasurement.RemoveSignals(device, signal);
				Logger.LogAPICall("CALL: DaqMeasurement.RemoveSignals = ", signal.Name);
			}
		}

		/// <summary>
		/// Takes the signals, which is removed or added and get their measurement values. Reapplys to all devices. This function must be called after you have removed/added all signals to get the measurement values.
		/// </summary>
		public void FillMeasurementValues()
		{
			using (APILockingHelper.Lock)
			{
				if (_daqMeasurement == null)
				{
					percLib32.PERC_ASSERT_FAILURE_MSG("FillMeasurementValues: No measurement created.");
					return;
				}
				_daqMeasurement.FillMeasurementValues(false);
				Logger.LogAPICall("CALL: DaqMeasurement.FillMeasurementValues ");
			}
		}

		/// <summary>
		/// Prepares the acquisition of all devices in this measurement. Timing, buffering and reading threads are settled.
		/// </summary>
		/// <param name="bufferTimeout">The buffer timeout.</param>
		/// <param name="maxNumberOfConcurrentDaqThreads">The maximum number of concurrent daq threads.</param>
		public void PrepareDaq(int bufferTimeout, int maxNumberOfConcurrentDaqThreads)
		{
			using (APILockingHelper.Lock)
			{
				if (_daqMeasurement == null)
				{
					percLib32.PERC_ASSERT_FAILURE_MSG("PrepareDaq: No measurement created.");
					return;
				}
				// Fixed buffering settings; only the buffer timeout and the thread count come from
				// the caller.
				const int maxEntriesPerSignal = 1000;
				const bool useProportionalMaxEntries = true;
				const bool useValuesInMemory = true;					// Always true, otherwise there is no way to get to the measured values
				// 262144 is 256 × 1024.
				const int valuesBlockRamLimit = 262144;
				const bool enableCompression = true;

				Logger.LogAPICall("CALL: DaqMeasurement.PrepareDaq ", bufferTimeout, maxNumberOfConcurrentDaqThreads, maxEntriesPerSignal, useProportionalMaxEntries, useValuesInMemory, valuesBlockRamLimit, enableCompression);
				_daqMeasurement.PrepareDaq(bufferTimeout, maxNumberOfConcurrentDaqThreads, maxEntriesPerSignal, useProportionalMaxEntries, useValuesInMemory, valuesBlockRamLimit, enableCompression);
			}
		}

		/// <summary>
		/// Starts the data acquisition.
		/// </summary>
		/// <param name="acquisitionMode">The acquisition mode.</param>
		/// <param name="syncTimeOut">The synchronization timeout.</param>
		/// <returns>The measurement start time.</returns>
		/// <remarks>
		/// if syncTimeOut is reached, CommonApi throws a TimeoutException.
		/// In this case StopDaq() must be called.
		/// See: QTN-3623.
		/// </remarks>
		public double StartDaq(DataAcquisitionMode acquisitionMode, int syncTimeOut = 5000)
		{
			using (APILockingHelper.Lock)
			{
				if (_daqMeasurement == null)
				{
					percLib32.PERC_ASSERT_FAILURE_MSG("StartDaq: No measurement created.");
					return 0.0;
				}

				Logger.LogAPICall("CALL: DaqMeasurement.StartDaq ", acquisitionMode, syncTimeOut);
				double time = _daqMeasurement.StartDaq(acquisitionMode, syncTimeOut);
				System.Diagnostics.Stopwatch startWait = System.Diagnostics.Stopwatch.StartNew();

				/// DAQ must be running before function is returned,
				/// or else Aqusition->StopAqusition might be called before QX has started,
				/// in which case the channel will in fact record throughout the measurement.
				while (!IsDAQRunning() && startWait.ElapsedMilliseconds < syncTimeOut)
				{
					Thread.Sleep(10);
				}

				return time;
			}
		}

		/// <summary>
		/// Stops the data acquisition.
		/// </summary>
		public void StopDaq()
		{
			using (APILockingHelper.Lock)
			{
				if (_daqMeasurement == null)
				{
					percLib32.PERC_ASSERT_FAILURE_MSG("StopDaq: No measurement created.");
					return;
				}

				Logger.LogAPICall("CALL: DaqMeasurement.StopDaq ");
				_daqMeasurement.StopDaq();

				/// DAQ must be stopped before function is returned.
				/// Otherwise QX might continue to write after measurement has come to an end,
				/// in which case the last sample recored will have a timestamp beyond measurement time.
				while (IsDAQRunning())
				{
					Thread.Sleep(10);
				}
			}
		}

		/// <summary>
		/// Determines whether the measurement is running.
		/// </summary>
		/// <returns>True if the measurement is running; otherwise false.</returns>
		public bool IsDAQRunning()
		{
			using (APILockingHelper.Lock)
			{
				// Reports not running when no measurement exists, after the assertion.
				if (_daqMeasurement == null)
				{
					percLib32.PERC_ASSERT_FAILURE_MSG("IsDAQRunning: No measurement created.");
					return false;
				}
				bool bIsRunning = _daqMeasurement.IsRunning;
				Logger.LogAPICall("GET: DaqMeasurement.IsRunning ", bIsRunning);
				return bIsRunning;
			}
		}


		/// <summary>
		/// Changes the IP Adress of a Quantum X device.
		/// </summary>
		/// <param name="device">The device to change the IP.</param>
		/// <param name="usesDHCP">A flag which determines whether the device gets its IP via DHCP or a static IP.</param>
		/// <param name="ipAdress">The IP address.</param>
		/// <param name="subnetMask">The subnet mask.</param>
		public bool changeIPAdress(Device device, bool usesDHCP, string ipAdress, string subnetMask)
		{
			List<Problem> problems = new List<Problem>();
			using (APILockingHelper.Lock)
			{
				// Uses the environment field directly, without DaqEnv's lazy creation, so the
				// environment must already exist.
				_daqEnvironment.ChangeIpAddress(device, usesDHCP, ipAdress, subnetMask, out problems);
				Logger.LogAPICall("CALL: DaqEnvironment.ChangeIpAddress ", device, usesDHCP, ipAdress, subnetMask);
				Logger.LogProblems(problems);
			}
			return true;
		}
				   
		/// <summary>
		/// The single device is wrapped in a list because the API updates a set of devices and
		/// returns problems per device.
		/// </summary>
		public void UpdateFirmware(string m_strImageFile, Device device, bool allowFirmwareVersionDowngrade)
		{
			Dictionary<Device, List<Problem>> dictProblems = new Dictionary<Device, List<Problem>>();
			List<Device> _devices = new List<Device>();
			_devices.Add(device);
			using (APILockingHelper.Lock)
			{
				// Uses the environment field directly, so the environment must already exist.
				_daqEnvironment.UpdateFirmware(m_strImageFile, _devices, allowFirmwareVersionDowngrade, out dictProblems);
				Logger.LogAPICall("CALL: DaqEnvironment.UpdateFirmware ", m_strImageFile, _devices, allowFirmwareVersionDowngrade);
				foreach (List<Problem> deviceProblems in dictProblems.Values)
					Logger.LogProblems(deviceProblems);
			}
		}

		DaqMeasurement CreateDaqMeasurement()
		{
			// The counter is static and never decremented, so any second creation in the process
			// asserts, even after the first was closed or disposed.
			percLib32.PERC_ASSERT_ERROR(s_nDAQCreations == 0, $"Expected only one creation of DaqMeasurement, actual is {s_nDAQCreations + 1}");
			s_nDAQCreations++;
			Logger.LogAPICall("CALL: new DaqMeasurement()");
			return new DaqMeasurement();
		}
	}
}
