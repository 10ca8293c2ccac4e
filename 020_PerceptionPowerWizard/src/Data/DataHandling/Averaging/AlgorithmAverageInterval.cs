using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;

namespace Perception.PowerWizard.Data.DataHandling.Averaging
{
    /// <summary>
    /// Averaging algorithm that splits a requested window into consecutive blocks of
    /// _settings.Interval seconds and returns one mean value per block.
    /// </summary>
    internal class AlgorithmAverageInterval : AveragingAlgorithm
    {
        #region Initialization

        private IPWAveragerSettings _settings;

        public AlgorithmAverageInterval(IPWAveragerSettings settings)
        {
            _settings = settings;
        }

        #endregion Initialization


        /// <summary>
        /// Snaps both ends down to a multiple of the interval, so a trailing partial block is
        /// excluded from the window.
        /// </summary>
        public override void AdjustTimes(ref double startTime, ref double endTime)
        {
            double interval, intStart, intEnd;
            GetAvarageTimes(startTime, endTime, out interval, out intStart, out intEnd);

            startTime = intStart;
            endTime   = intEnd;
        }

        public override void GetData(IPWDataProvider src, double startTime, double endTime, 
            bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            // Signals that are averaged already are returned exactly as the source delivers them,
            // with no block averaging and no time snapping.
            if (src.SignalType.HasFlag(PWSignalType.Averaged))
            {
                src.GetData(startTime, endTime, average, out values, out xStep, out triggerTimes);
                return;
            }

            double interval, intStart, intEnd;
            GetAvarageTimes(startTime, endTime, out interval, out intStart, out intEnd);

            src.GetData(intStart, intEnd, average, out values, out xStep, out triggerTimes);

            if (values == null || values.Length == 0)
                return;

            // Sample times here are rebuilt from intStart and xStep, which assumes the first
            // returned value lies at intStart.
            double x = intStart;
            int i = 0;

            // The rebuilt times gather rounding (ten steps of 0.1 give 0.9999999999999999), so a
            // sample within a thousandth of a step of a block end already belongs to the next
            // block.
            double tolerance = Math.Abs(xStep) * 0.001;

            List<double>  accList = new List<double>(values.Length);

            while(x < intEnd - tolerance && i < values.Length)
            {
                // Each block ends at the next interval boundary, clamped to intEnd.
                double subEnd = Math.Min(intStart + interval, intEnd);

                // Average block
                double block = 0;
                int count = 0;
                while(x < subEnd - tolerance && i < values.Length)
                {
                    // x is advanced before the value is added, so a sample counts toward the block
                    // it begins in.
                    x += xStep;
                    block += values[i];
                    i++;
                    count++;
                }

                // add block
                if(count > 0)
                    accList.Add(block / count);

                // Blocks that received no samples add no entry, so the result can hold fewer
                // values than the window has blocks.
                intStart += interval;
            }

            values = accList.ToArray();
        }

        public override void GetData(IPWDataProvider src, double startTime, double endTime,
            out double[] values, out double[] times, out double[] triggerTimes)
        {
            if (src.SignalType.HasFlag(PWSignalType.Averaged))
            {
                src.GetData(startTime, endTime, out values, out times, out triggerTimes);
                return;
            }

            double interval, intStart, intEnd;
            GetAvarageTimes(startTime, endTime, out interval, out intStart, out intEnd);

            src.GetData(intStart, intEnd, out values, out times, out triggerTimes);

            if (values == null || values.Length == 0)
                return;

            int i = 0;

            List<double> accList = new List<double>(values.Length);
            
            // find first sample valid
            for (i = 0; i < times.Length; i++)
                if (times[i] >= intStart)
                    break;
        
            // Samples earlier than intStart were skipped above; this loop then stops at the first
            // sample at or after intEnd.
            while (i < times.Length && times[i] < intEnd)
            {
                double subEnd = Math.Min(intStart + interval, intEnd);

                // Average block
                double block = 0;
                int count = 0;
                while (i < times.Length && times[i] < subEnd && i < values.Length)
                {
                    block += values[i];
                    i++;
                    count++;
                }

                // add block
                if (count > 0)
                    accList.Add(block / count);

                intStart += interval;
            }

            values = accList.ToArray();
        }


        /// <summary>
        /// Derives the block length and the snapped start and end times from the configured
        /// interval.
        /// </summary>
        private void GetAvarageTimes(double startTime, double endTime, 
            out double averagingTime, out double averagerStart, out double averagerEnd)        
        {
            averagingTime = _settings.Interval;

            // Time adjustment, in blocks: the quotients below count blocks.
            double tAdj = 0.001;

            // A tolerance of a thousandth of a block guards against rounding just below a
            // boundary. For example, with interval 0.5 and start 1.4999: 2.9998 + 0.001 floors to
            // 3, giving 1.5.
            averagerStart = Math.Floor((startTime / averagingTime) + tAdj) * averagingTime;
            averagerEnd   = Math.Floor((endTime / averagingTime) + tAdj) * averagingTime;
        }
    }

    /// <summary>
    /// Tracks the end of the last reported frame, so that callers are only given complete,
    /// non-empty frames that follow on from it.
    /// </summary>
    internal class AveragerUpdateCheck
    {
        #region Locals

        private double _lastEventEnd = double.NaN;

        #endregion Locals

        public void Reset()
        {
            _lastEventEnd = double.NaN;
        }

        /// <summary>
        /// Checks if the frame have new data, The frame is recalculated to allow
        /// for late trigger events.
        /// </summary>
        public bool NewTimeFrame(AveragingAlgorithm algorithm, ref double start, ref double end)
        {
            // Working copies are used so the caller's start and end change only when a new frame
            // is accepted.
            double startLate = start;
            double endLate = end;

            // Adjust the falling edge if timestamps are overlapping to 
            // correctly handle late triggers
            if(!double.IsNaN(_lastEventEnd))
                startLate = Math.Min(_lastEventEnd, startLate);

            // Snapping happens after the start has been pulled back to the previous frame end, so
            // late triggers fall inside the new frame.
            algorithm.AdjustTimes(ref startLate, ref endLate);
            
            if (!double.IsNaN(_lastEventEnd))
                _lastEventEnd = startLate;

            // Check if a new block can be created
            // None zero size block
            if(startLate == endLate)
                return false;

            // Block must complete the previous time frame
            if (!double.IsNaN(_lastEventEnd) && startLate < _lastEventEnd)
                return false;

            // store values
            _lastEventEnd = endLate;

            // The caller's times are replaced only on success; a false return leaves start and end
            // as they were passed in.
            start = startLate;
            end = endLate;

            // New time frame
            return true;
        }
    }
}
