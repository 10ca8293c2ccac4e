/*
 * Drives one data acquisition run through the facade. The constructor creates the measurement,
 * PrepareDaq prepares acquisition with a buffer length, StartDaq starts it with one retry,
 * FillMeasurementValues pulls new values while running, and StopDaq ends it. The m_bStarted flag
 * links these calls, so values are fetched only between a successful start and a stop. Most facade
 * calls run under the shared API lock. Failures are mostly logged rather than thrown; StartDaq
 * after its last attempt and IsDAQRunning rethrow.
 */
using Hbm.Api.Common.Entities;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;
using System;
using System.Diagnostics;

namespace Perception.CommonApi.APIWrapper
{
    internal class WMeasurement : IMeasurement
    {
        /// <summary>
        /// Becomes true only after a start attempt succeeds and stays true until StopDaq;
        /// FillMeasurementValues returns at once while it is false.
        /// </summary>
        private bool m_bStarted;
        private const int DAQ_BUFFER_IN_MS = 15000;
        /// <summary>
        /// Timeout handed to the facade on every start attempt, including the retry.
        /// </summary>
        private const int DAQ_START_TIMEOUT = 40000;
        /// <summary>
        /// Total start attempts. StartDaq(1) fails, logs and calls StartDaq(2); if that fails too,
        /// 2 is not below 2 and the exception is rethrown.
        /// </summary>
        private const int STARTDAQ_TRYCOUNT = 2;
        private ICommonApiFacade _facade;

        public WMeasurement(ICommonApiFacade facade, bool createMeasurement)
        {
            _facade = facade;
            // The measurement is created at construction, before any DAQ call, so every later
            // method works on an existing measurement.
            _facade.CreateMeasurement();
        }

        public void FillMeasurementValues()
        {
            using (Win32.Helpers.APILockingHelper.Lock)
            {
                try
                {
                    if (!m_bStarted) return;

                    _facade.FillMeasurementValues();
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        public void PrepareDaq()
        {
            using (Perception.Win32.Helpers.APILockingHelper.Lock)
            {
                try
                {
                    _facade.PrepareDaq(DAQ_BUFFER_IN_MS, 3);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        public void StopDaq()
        {
            using (Perception.Win32.Helpers.APILockingHelper.Lock)
            {
                try
                {
                    // Cleared before the facade stops acquisition, so later FillMeasurementValues
                    // calls are no-ops even if StopDaq throws.
                    m_bStarted = false;

                    _facade.StopDaq();
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        public void StartDaq()
        {
            StartDaq(1);
        }

        private void StartDaq(int tryCount)
        {
            using (Perception.Win32.Helpers.APILockingHelper.Lock)
            {
                // Times the attempt so the log shows how long the start ran before failing.
                var stopWatch = Stopwatch.StartNew();
                try
                {
                    _facade.StartDaq(Hbm.Api.Common.Enums.DataAcquisitionMode.Start, DAQ_START_TIMEOUT);
                    m_bStarted = true;
                }
                catch (Exception ex)
                {
                    stopWatch.Stop();
                    Logger.LogMsg(string.Format("Time between StartDAQ called and exception is: {0} ms", stopWatch.ElapsedMilliseconds));
                    Logger.LogException(ex);
                    if (tryCount < STARTDAQ_TRYCOUNT)
                    {
                        // The retry runs inside this attempt's lock scope. If it succeeds, the
                        // first exception is not rethrown and the caller sees success.
                        StartDaq(tryCount + 1);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        public bool IsDAQRunning()
        {
            using (Perception.Win32.Helpers.APILockingHelper.Lock)
            {
                try
                {
                    return _facade.IsDAQRunning();
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    // Unlike the other calls, a failure is rethrown, so the caller never reads an
                    // error as acquisition not running.
                    throw;
                }
            }
        }

        public void AddSignals(IDevice device, ISignal signal)
        {
            // Both arguments must be the wrapper types; any other implementation becomes null and
            // the following member access throws.
            var apiDevice = device as WDevice;
            var apiSignal = signal as WSignal;

            _facade.AddSignals(apiDevice.apiDevice, apiSignal.apiSignal);
        }

        public double StartTime
        {
            get
            {
                // Same value as MeasurementStartUTCTime, but read under the API lock.
                using (Perception.Win32.Helpers.APILockingHelper.Lock)
                {
                    return _facade.MeasurementStartUTCTime;
                }
            }
        }

        public double MeasurementStartUTCTime
        {
            get
            {
                return _facade.MeasurementStartUTCTime;
            }
        }

        public double MeasurementTotalTime
        {
            get
            {
                return _facade.MeasurementTotalTime;
            }
        }
    }
}
