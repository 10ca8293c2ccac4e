/*
 * Top-level entry to the wrapper. One facade is created and shared by the environment, which scans
 * for devices, and by the measurement, which runs acquisition and collects values. Each public
 * member takes the API lock and delegates to one of these three objects. Dispose releases them,
 * and after that the fields are null, so later calls fail.
 */
using System;
using System.Collections.Generic;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;
using Perception.Win32.Helpers;


namespace Perception.CommonApi.APIWrapper
{
	/// <summary>
	/// // CommonApi implementation of ISystem
	/// </summary>
    public class WSystem : ISystem, IDisposable
    {
        /// <summary>
        /// All three are created in the constructor and set to null by Dispose(true).
        /// </summary>
        ICommonApiFacade _facade;
        WEnvironment _environment;
        IMeasurement _measurement;

		bool _usesTraceLog;
		int _scanReplyWaitTime;

        public WSystem()
        {
            _facade = new CommonApiFacade();
            _environment = new WEnvironment(_facade);            
            _measurement = new WMeasurement(_facade, false/*buffered*/);
        }

        /// <summary>
        /// The finalizer passes false, so it releases nothing. Only an explicit Dispose drops the
        /// references and disposes the facade.
        /// </summary>
        ~WSystem()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _environment = null;
                _measurement = null;
                // The field is cleared before the facade is disposed, so a second Dispose call
                // finds null and disposes nothing again.
                var disposableFacade = _facade as IDisposable;
                _facade = null;
                if (disposableFacade != null)
                    disposableFacade.Dispose();
            }
        }

        public List<IDevice> Scan()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                // Scanning goes through the environment, not the measurement.
                return _environment.Scan();
            }
        }

        public void PrepareDaq()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                _measurement.PrepareDaq();
            }
        }

        public void StopDaq()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                _measurement.StopDaq();
            }
        }

        public void StartDaq()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                _measurement.StartDaq();
            }
        }

        public bool IsDAQRunning()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                return _measurement.IsDAQRunning();
            }
        }

        public bool changeIpAdress(IDevice device, bool usesDHCP, string ipAdress, string subnetMask)
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                // The device must be a WDevice, whose library device the facade needs. True is
                // returned whatever the facade's own result.
                _facade.changeIPAdress((device as WDevice).apiDevice, usesDHCP, ipAdress, subnetMask);
                return true;
            }
        }

        public void PrepareData()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                // This is the same call FillMeasurementValues makes, so either method prepares the
                // values for reading.
                _measurement.FillMeasurementValues();
            }
        }

        public double StartTime
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    return _measurement.StartTime;
                }
            }
        }

		public bool UseTraceLog
		{
			get
			{
				using (var apiLock = APILockingHelper.Lock)
				{
					return _usesTraceLog;
				}
			}
			set
			{
				using (var apiLock = APILockingHelper.Lock)
				{
					_usesTraceLog = value;
				}
			}
		}

		public int ScanReplyWaitTime
		{
			get
			{
				using (var apiLock = APILockingHelper.Lock)
				{
					return _scanReplyWaitTime;
				}
			}
			set
			{
				using (var apiLock = APILockingHelper.Lock)
				{
					_scanReplyWaitTime = value;
				}
			}
		}
		

		/// <summary>
		/// Only the channel's first signal is added. Any exception is passed on to the caller, including
		/// one from a channel with no signals.
		/// </summary>
		public void AddSignals(IDevice device, IChannel channel)
		{
			using (var apiLock = APILockingHelper.Lock)
			{
				try
				{
					_measurement.AddSignals(device, channel.Signals[0]);
				}
				catch
				{
					throw;
				}
			}
		}

		public void FillMeasurementValues()
		{
			using (var apiLock = APILockingHelper.Lock)
			{
				_measurement.FillMeasurementValues();
			}
		}

		public void UpdateFirmware(string m_strImageFile, IQXDevice device, bool allowFirmwareVersionDowngrade)
		{
			using (var apiLock = APILockingHelper.Lock)
			{
				// The device must be a WDevice, whose library device is updated.
				// allowFirmwareVersionDowngrade is passed through unchanged.
				_facade.UpdateFirmware(m_strImageFile, (device as WDevice).apiDevice, allowFirmwareVersionDowngrade);
			}
		}

        public double MeasurementStartUTCTime()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                // These two times are methods here but properties on the measurement, read under
                // the lock.
                return _measurement.MeasurementStartUTCTime;
            }
        }

        public double MeasurementTotalTime()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                return _measurement.MeasurementTotalTime;
            }
        }
    }
}
