/*
 * Wraps one library signal together with its device and the facade. It gives the wrapper's view of
 * unit, sample rate, measured values and measurement membership. Every member takes the API lock,
 * and most log each library access. GetValues chooses between synchronous and asynchronous value
 * wrappers by the signal's mode, while adding to or removing from a measurement goes through the
 * facade.
 */
using System;
using System.Reflection;

using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32.Helpers;
using Perception.CommonApi.APIWrapper.Helpers;
using Hbm.Api.Common.Enums;

namespace Perception.CommonApi.APIWrapper
{
    internal class WSignal : ISignal
    {
        ICommonApiFacade _facade;
        Signal _signal;
        Device _device;

        public WSignal(ICommonApiFacade facade, Device device, Signal signal)
        {
            _signal = signal;
            _device = device;
            _facade = facade;
        }

        /// <summary>
        /// Cached unit: null means it has not been read yet, and after the first read it is never
        /// null again.
        /// </summary>
        private string _unit;
        public string YUnit
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    // The unit is looked up by reflection only once. A signal without a string
                    // Unit property caches an empty string, so later calls return "" without
                    // another lookup.
                    if (_unit == null)
                    {
                        _unit = GetUnit();
                    }
                    if (_unit == null)
                    {
                        _unit = string.Empty;
                    }
                    return _unit;
                }
            }
        }

        public double Samplerate
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    bool bHasSampleRate = _signal.HasSampleRate;
                    Logger.LogAPICall("GET: Signal.HasSampleRate = ", bHasSampleRate);
                    if (bHasSampleRate)
                    {
                        double sampleRate = (double)_signal.SampleRate;
                        Logger.LogAPICall("GET: Signal.SampleRate = ", sampleRate);
                        return sampleRate;
                    }
                    // NaN tells the caller the signal has no sample rate, and SampleRate is then
                    // not read.
                    return Double.NaN;
                }
            }

            set
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    // Casting a double to decimal throws OverflowException for NaN, infinity or
                    // values beyond the decimal range, so the getter's NaN cannot be written back.
                    _signal.SampleRate = (decimal)value;
                    Logger.LogAPICall("SET: Signal.SampleRate = ", (decimal)value);
                }
            }
        }

        public IMeasurementValues GetValues()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                MeasurementValues values = _signal.ContinuousMeasurementValues;
                Logger.LogAPICall("GET: Signal.ContinuousMeasurementValues = ");
                // A synchronous signal passes its sample rate along, and WSyncMeasurementValues
                // derives timestamps from it. At a rate of 100, sample i lies i/100 after the
                // start time. Asynchronous values carry no rate.
                if (IsSynchronous)
                {
                    decimal sampleRate = _signal.SampleRate;
                    Logger.LogAPICall("GET: Signal.SampleRate = ", sampleRate);
                    return new WSyncMeasurementValues(values, sampleRate);
                }                
                return new WAsyncMeasurementValues(values);
            }
        }

        public void AddToMeasurement()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                try
                {
                    _facade.AddSignals(_device, _signal);
                }
                catch (Exception ex)
                {
                    // The failure is logged and not rethrown, so this method returns normally
                    // either way.
                    Logger.LogException(ex);
                }
            }
        }

        public void RemoveFromMeasurement()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                try
                {
                    _facade.RemoveSignals(_device, _signal);
                }
                catch (Exception ex)
                {
                    // As in AddToMeasurement, a failure here is only logged.
                    Logger.LogException(ex);
                }                
            }
        }

        public bool IsExcludedFromDaq
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    try
                    {
                        bool bRet = _signal.IsExcludedFromDaq;
                        Logger.LogAPICall("GET: Signal.IsExcludedFromDaq = ", bRet);
                        return bRet;
                    }
                    catch (Exception ex)
                    {
                        // A failed read is logged and reported as not excluded.
                        Logger.LogException(ex);
                        return false;
                    }
                }
            }
        }

        protected bool IsSynchronous
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    SynchronousMode syncMode = _signal.SynchronousMode;
                    Logger.LogAPICall("GET: Signal.SynchronMode = ", syncMode);
                    // Only SynchronousMode.Synchronous counts; every other mode is treated as
                    // asynchronous.
                    return (syncMode == SynchronousMode.Synchronous);
                }
            }
        }

        public override string ToString()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                string name = _signal.Name;
                Logger.LogAPICall("GET: Signal.Name = ", name);
                return "WSignal_" + _signal.Name;
            }
        }

        protected string GetUnit()
        {
            // Looks up a public property named Unit on the runtime type, so any signal type that
            // declares one supplies it. A missing property or a non-string value gives null.
            // GetUnit takes no lock itself; it is called from YUnit inside the lock.
            PropertyInfo prop = _signal.GetType().GetProperty("Unit");
            if (prop != null)
            {
                return prop.GetValue(_signal, null) as string;
            }
            return null;
        }
        public Signal apiSignal
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    return _signal;
                }
            }
        }
    }
}
