/*
 * Stores named scalar values captured from sampled signals at one trigger time, offset in seconds
 * from an optional UTC start. Each value is kept both in an insertion-ordered list and in a
 * name-keyed dictionary, and the first value stored under a name wins. A third map ties a value
 * kind to a list position. Incoming sample and time arrays become a single number in one of three
 * ways: the first sample at or after the trigger, an average over a window after the trigger, or
 * the last sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Core.Conversion;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    public class Setpoint : IPWSetpoint
    {
        /// <summary>
        /// Insertion order here is what the indices in _setpointValues point into.
        /// </summary>
        private List<IPWSetpointSingleValue> _values = new List<IPWSetpointSingleValue>();
        /// <summary>
        /// Same objects as _values, keyed by name; used to reject duplicate names and for lookup by
        /// name.
        /// </summary>
        private Dictionary<string, IPWSetpointSingleValue> _dictValues = new Dictionary<string, IPWSetpointSingleValue>();
        private double _triggerTime = double.NaN;
        /// <summary>
        /// MinValue means no absolute start is known, so FormatSpecificTime falls back to the plain
        /// relative seconds.
        /// </summary>
        private DateTime _startTimeUtc = DateTime.MinValue;

        /// <summary>
        /// Value kind to position in _values, filled only by the two-argument public AddValue.
        /// </summary>
        private Dictionary<PWSetpointValue, int> _setpointValues = new Dictionary<PWSetpointValue, int>();

        #region Constructors

        public Setpoint( double time )
        {
            _triggerTime = time;
        }

        public Setpoint( double time, DateTime startTimeUtc )
        {
            _triggerTime = time;
            _startTimeUtc = startTimeUtc;
        }

        #endregion

        #region IPWSetpoint Members

        public double Time
        {
            get { return _triggerTime; }
        }

        public DateTime StartTimeUtc
        {
            get { return _startTimeUtc; }
        }

        string IPWSetpoint.FormatSpecificTime
        {
            get
            {
                // Without a start time, absolute formats cannot be computed, so every format shows
                // relative seconds.
                if( _startTimeUtc == DateTime.MinValue )
                    return Time.ToString();

                TimeFormat format = Preferences.Instance.SelectedTimeFormat;

                switch( format )
                {
                    case TimeFormat.relative:
                        return Time.ToString();
                    case TimeFormat.AbsoluteLocal:
                        // Example: a start of 10:00:00 UTC and a Time of 2.5 give 10:00:02.5 in
                        // local time, shown as the date plus the time of day converted from
                        // seconds.
                        var start = this._startTimeUtc.ToLocalTime();
                        start = start.AddSeconds( Time );
                        return start.ToShortDateString() + " " + Perception.Core.Conversion.Time.ConvertSecondsToString( start.TimeOfDay.TotalSeconds, 3 );
                    case TimeFormat.UTCAbsolute:
                        {
                            var t = this._startTimeUtc.AddSeconds( Time );
                            return t.ToShortDateString() + " " + Perception.Core.Conversion.Time.ConvertSecondsToString( t.TimeOfDay.TotalSeconds, 3 );
                        }
                    // Any other format value yields an empty string rather than a time.
                    default:
                        return string.Empty;
                }
            }
        }

        public List<IPWSetpointSingleValue> Values
        {
            get { return _values; }
        }

        IPWSetpointSingleValue IPWSetpoint.this[PWSetpointValue setpointValueType]
        {
            get
            {
                // An unmapped kind keeps the index at -1, which returns null. A stored index past
                // the end of the list also returns null.
                int index = -1;

                if( _setpointValues.ContainsKey( setpointValueType ) )
                    index = _setpointValues[setpointValueType];

                if( index < 0 )
                    return null;

                if( null == _values || _values.Count <= index )
                    return null;

                return _values[index];
            }
        }

        IPWSetpointSingleValue IPWSetpoint.this[string name]
        {
            get
            {
                IPWSetpointSingleValue value = null;

                // Leaves value null when the name is absent.
                _dictValues?.TryGetValue( name, out value );

                return value;
            }
        }

        internal void AddValue( string name, double[] samples, double[] times, string units, IPWAveragerSettings averagerSettings )
        {
            // The name is checked before the samples are reduced, so a repeated name costs nothing
            // and keeps the earlier value.
            if( _dictValues.ContainsKey( name ) )
                return;

            double dValue;
            // The success flag is ignored. On failure dValue is NaN, so a NaN entry is still
            // stored under the name.
            GetValueAfterTrigger( samples, times, _triggerTime, averagerSettings, out dValue );
            AddValue( name, units, dValue );
        }

        internal void AddLastValue( string name, double[] samples, string units )
        {
            if( _dictValues.ContainsKey( name ) )
                return;

            double dValue = Setpoint.GetLastValue( samples );
            AddValue( name, units, dValue );
        }

        private void AddValue( string name, string unit, double dValue )
        {
            SetpointSingleValue sp = new SetpointSingleValue( name, dValue, unit );
            AddValue( sp );
        }

        public void AddValue( IPWSetpointSingleValue value )
        {
            if( _dictValues.ContainsKey( value.Name ) )
                return;

            _values.Add( value );
            _dictValues.Add( value.Name, value );
        }

        public void AddValue( IPWSetpointSingleValue value, PWSetpointValue setpointValueType )
        {
            AddValue( value );

            // The index points at the list entry stored under this name. When the name already
            // existed, AddValue added nothing, and the type is mapped to the value kept earlier.
            _setpointValues[setpointValueType] = _values.IndexOf( _dictValues[value.Name] );
        }

        /// <summary>
        /// Returns NaN for an empty array; the catch also turns a null array into NaN.
        /// </summary>
        private static double GetLastValue( double[] samples )
        {
            double dValue = double.NaN;

            try
            {
                // if there are no samples yet, set to NaN
                if( samples.Length == 0 ) return dValue;

                dValue = samples[samples.Length - 1];
                return dValue;
            }
            catch( Exception )
            { }

            return dValue;
        }

        /// <summary>
        /// Interval mode averages a window after the trigger, and every other mode takes the first
        /// sample at or after it. Both return false with value NaN when nothing qualifies.
        /// </summary>
        internal static bool GetValueAfterTrigger( double[] samples, double[] times, double triggerTime, IPWAveragerSettings averagerSettings, out double value )
        {
            if( averagerSettings.Mode == PWAveragingMode.Interval )
                return GetAveragedValueAfterTrigger( samples, times, triggerTime, averagerSettings.Interval, out value );

            return GetFirstValueAfterTrigger( samples, times, triggerTime, out value );
        }

        /// <summary>
        /// Example: trigger 1.0, interval 0.5, times 0.9, 1.0, 1.2, 1.5, 1.6. The window [1.0, 1.5]
        /// holds three samples, and the loop returns their mean on reaching time 1.5. A result
        /// comes only once some time reaches or passes the window end. If the data stops inside the
        /// window, the method returns false.
        /// </summary>
        private static bool GetAveragedValueAfterTrigger( double[] samples, double[] times, double triggerTime, double averagingInterval, out double value )
        {
            double start = triggerTime;
            value = double.NaN;

            try
            {
                // if there are no samples yet, set to NaN
                if( samples.Length == 0 ) return false;

                if( times.Length == 0 ) return false;

                // if the samples and times are different, set NaN
                if( samples.Length != times.Length ) return false;

                double end = start + averagingInterval;

                double dTotal = 0.0;
                int iNumSamples = 0;

                for( int i = 0; i < times.Length; i++ )
                {
                    double dTime = times[i];

                    // if in the interval, add to total
                    if( dTime >= start && dTime <= end )
                    {
                        dTotal += samples[i];
                        iNumSamples += 1;
                    }

                    // if past the interval, calc average & exit
                    if( dTime >= end )
                    {
                        // A gap with no samples inside the window ends with NaN and false.
                        if( iNumSamples <= 0 )
                            break;

                        value = dTotal / iNumSamples;
                        return true;
                    }
                }
            }
            catch( Exception )
            { }

            return false;
        }

        private static bool GetFirstValueAfterTrigger( double[] samples, double[] times, double triggerTime, out double value )
        {
            value = double.NaN;

            try
            {
                // if there are no samples yet, set to NaN
                if( samples.Length == 0 ) return false;

                if( times.Length == 0 ) return false;

                // if the samples and times are different, set NaN
                if( samples.Length != times.Length ) return false;

                for( int i = 0; i < times.Length; i++ )
                {
                    // Written as "not before" so that times equal to the trigger match. A NaN time
                    // also matches, because every comparison with NaN is false.
                    if( !( times[i] < triggerTime ) )
                    {
                        value = samples[i];
                        return true;
                    }
                }
            }
            catch( Exception )
            { }

            return false;
        }
        #endregion
    }
}
