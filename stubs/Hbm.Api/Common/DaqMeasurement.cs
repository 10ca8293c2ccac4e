// Stand-in for the Hbm.Api device library (simulated QuantumX system): a measurement that acquires the computed values of its signals.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;
using Hbm.Api.Logging;

namespace Hbm.Api.Common
{
    public class DaqMeasurement : IDisposable
    {
        /// <summary>
        /// Messages per second of an asynchronous (CAN) signal.
        /// </summary>
        const double AsynchronousRate = 100;

        static readonly DateTime s_epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// One signal in the measurement: the rate it delivers at and the index of its next value.
        /// </summary>
        class Entry
        {
            public Signal Signal;
            public double Rate;
            public long Next;
        }

        readonly object m_lock = new object();
        readonly List<Entry> m_entries = new List<Entry>();
        readonly Stopwatch m_clock = new Stopwatch();
        double m_bufferSeconds;
        bool m_prepared;
        double m_startUtc;

        public void AddSignals(Device device, Signal signal)
        {
            lock (m_lock)
            {
                if (signal.Channel.Connector.Device != device)
                    throw new ArgumentException("Signal " + signal.Name + " does not belong to device " + device.Name + ".");
                if (!m_entries.Any(e => e.Signal == signal))
                    m_entries.Add(new Entry { Signal = signal });
            }
        }

        public void RemoveSignals(Device device, Signal signal)
        {
            lock (m_lock)
            {
                m_entries.RemoveAll(e => e.Signal == signal);
            }
        }

        /// <summary>
        /// Sets the buffer up: each signal holds at most bufferTimeout ms of values between two
        /// FillMeasurementValues. The other settings tune the real library's threads and memory and
        /// change nothing here.
        /// </summary>
        public void PrepareDaq(int bufferTimeout, int maxNumberOfConcurrentDaqThreads, int maxEntriesPerSignal, bool useProportionalMaxEntries,
            bool useValuesInMemory, int valuesBlockRamLimit, bool enableCompression)
        {
            lock (m_lock)
            {
                m_bufferSeconds = bufferTimeout / 1000.0;
                m_prepared = true;
            }
        }

        /// <summary>
        /// Starts all signals together and returns the start in seconds since 1 Jan 2000 UTC.
        /// A device that is not connected never synchronises: TimeoutException.
        /// </summary>
        public double StartDaq(DataAcquisitionMode acquisitionMode, int syncTimeout)
        {
            lock (m_lock)
            {
                if (!m_prepared)
                    throw new InvalidOperationException("PrepareDaq must come before StartDaq.");
                Entry lost = m_entries.FirstOrDefault(e => !e.Signal.Channel.Connector.Device.IsConnected);
                if (lost != null)
                    throw new TimeoutException(string.Format("Device {0} did not synchronise within {1} ms.", lost.Signal.Channel.Connector.Device.Name, syncTimeout));
                foreach (Entry entry in m_entries)
                {
                    entry.Rate = entry.Signal.SynchronousMode == SynchronousMode.Synchronous ? (double)entry.Signal.SampleRate : AsynchronousRate;
                    entry.Next = 0;
                    entry.Signal.ContinuousMeasurementValues = Block(0, 0, entry, false);
                }
                m_startUtc = (DateTime.UtcNow - s_epoch).TotalSeconds;
                m_clock.Restart();
                LogManager.Write(false, "Acquisition started with " + m_entries.Count + " signal(s)");
                return m_startUtc;
            }
        }

        public void StopDaq()
        {
            lock (m_lock)
            {
                m_clock.Stop();
                LogManager.Write(false, "Acquisition stopped after " + m_clock.Elapsed.TotalSeconds + " s");
            }
        }

        public bool IsRunning
        {
            get { return m_clock.IsRunning; }
        }

        public double MeasurementStartUTCTime
        {
            get { return m_startUtc; }
        }

        /// <summary>
        /// Seconds acquired so far, or in all once stopped.
        /// </summary>
        public double MeasurementTotalTime
        {
            get { return m_clock.Elapsed.TotalSeconds; }
        }

        /// <summary>
        /// Hands each signal the values that came due since the last call, in its
        /// ContinuousMeasurementValues. Signals of devices that are not connected, and excluded
        /// signals, lose theirs. Simulated values are always ready, so there is nothing to wait
        /// for.
        /// </summary>
        public void FillMeasurementValues(bool waitForValues)
        {
            lock (m_lock)
            {
                double elapsed = m_clock.Elapsed.TotalSeconds;
                foreach (Entry entry in m_entries)
                {
                    long due = (long)Math.Floor(elapsed * entry.Rate) + 1;
                    long count = due - entry.Next;
                    long capacity = Math.Max(1, (long)(m_bufferSeconds * entry.Rate));
                    bool overrun = count > capacity;
                    if (overrun)
                        count = capacity;
                    if (!entry.Signal.Channel.Connector.Device.IsConnected || entry.Signal.IsExcludedFromDaq)
                        count = 0;
                    entry.Signal.ContinuousMeasurementValues = Block(due - count, (int)count, entry, overrun);
                    entry.Next = due;
                }
            }
        }

        static MeasurementValues Block(long first, int count, Entry entry, bool overrun)
        {
            var values = new double[count];
            var times = new double[count];
            var states = new MeasurementValueState[count];
            bool valid = entry.Signal.Channel.HasInput;
            for (int i = 0; i < count; i++)
            {
                times[i] = (first + i) / entry.Rate;
                values[i] = entry.Signal.ValueAt(times[i]);
                states[i] = valid ? MeasurementValueState.Valid : MeasurementValueState.Invalid;
            }
            return new MeasurementValues(values, times, states, overrun);
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                m_clock.Stop();
                m_entries.Clear();
            }
        }
    }
}
