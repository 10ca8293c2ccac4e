/*
 * Adds voltage/current measurement data to a sensor: measuring ranges, a current factor, linearity
 * and offset stability in ppm, a temperature flag and a noise table indexed by frequency.
 * ReadFromFile runs the base parse and then reads these keys from the same file. RangeMax_DC is
 * assigned before RangeMax_AC because its setter also derives the AC range, which an explicit
 * RangeMax_AC entry then overrides. GetNoiseLevel maps a frequency to a noise value, using NoiseF
 * as breakpoints into Noise.
 */
using System;
using System.Collections.Generic;

namespace Perception.Sheets.MU
{
    public class BaseVoltageCurrentSensor : BaseSensor
    {
        #region fields

        /// <summary>
        /// NaN until either a DC range or an explicit AC range is assigned.
        /// </summary>
        private double _rangeMax_AC = double.NaN;
        private double _currentFactor;
        private double _rangeMax_DC;
        private List<double> _noiseF = new List<double>();
        private List<double> _noise = new List<double>();
        private double _offStab;
        private double _lin;
        private bool _temperatureRelated;
        #endregion fields

        #region properties

        public double CurrentFactor
        {
            get { return _currentFactor; }
            set { _currentFactor = value; }
        }

        public double RangeMax_AC
        {
            get { return _rangeMax_AC; }
            set { _rangeMax_AC = value; }
        }

        public double RangeMax_DC
        {
            get { return _rangeMax_DC; }
            set { 
                // Setting the DC range also overwrites the AC range with DC/√2, e.g. 10 gives
                // about 7.071; assign RangeMax_AC afterwards to keep a different value.
                _rangeMax_DC = value;
                _rangeMax_AC = value / Math.Sqrt(2.0);
            }
        }

        public double RangeSecondary_DC
        {
            get
            {
                // Avoids dividing by a zero factor; e.g. a DC range of 1000 with a factor of 100
                // gives 10.
                if (_currentFactor == 0)
                {
                    return double.NaN;
                }
                return _rangeMax_DC / _currentFactor;
            }
        }

        // for ppm
        public double LinPPM
        {
            get { return _lin; }
            set { _lin = value; }
        }

        // In relative digits
        public double Lin
        {
            get
            {
                // Converts ppm to a relative factor, e.g. 50 ppm gives 5e-5; OffStab scales
                // _offStab the same way.
                return _lin * 1e-6;
            }
        }

        // for ppm
        public double OffStabPPM
        {
            get { return _offStab; }
            set { _offStab = value; }
        }

        // in relative digits.
        public double OffStab
        {
            get
            {
                return _offStab * 1e-6;
            }
        }
        public bool TemperatureRelated
        {
            get { return _temperatureRelated; }
            set
            {
                _temperatureRelated = value; 
            }
        }
        public List<double> Noise
        {
            get { return _noise; }
            set { _noise = value; }
        }

        internal void SetNoise(double[] noise)
        {
            // Like SetNoiseF, this appends instead of replacing, so each successful read adds to
            // the existing table.
            if (noise == null) return;
            for (int i = 0; i < noise.Length; i++)
            {
                _noise.Add(noise[i]);
            }
        }

        public List<double> NoiseF
        {
            get { return _noiseF; }
            set { _noiseF = value; }
        }

        internal void SetNoiseF(double[] noiseF)
        {
            if (noiseF != null)
            {
                for (int i = 0; i < noiseF.Length; i++)
                {
                    _noiseF.Add(noiseF[i]);
                }
            }
        }
        #endregion properties

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="name">The name of the sensor</param>
        public BaseVoltageCurrentSensor(string name) : base(name) {}
 
        public override bool ReadFromFile(string inputType, string fileName, out string msg)
        {
            if (!base.ReadFromFile(inputType, fileName, out msg)) return false;

            string txt = MUHelper.GetAllText(inputType, fileName, out msg);
            if (string.IsNullOrEmpty(txt))
            {
                return false;
            }

            // The noise keys are optional: a null array leaves the lists as they are and does not
            // fail the read.
            this.SetNoiseF(MUHelper.GetDoubleValues("NoiseF", txt, 1.0));
            this.SetNoise(MUHelper.GetDoubleValues("Noise", txt, 1.0));
            
            this.OffStabPPM = MUHelper.GetDoubleValue("OffStab", txt, 1.0);
            this.LinPPM = MUHelper.GetDoubleValue("Lin", txt, 1.0);
            this.CurrentFactor = MUHelper.GetDoubleValue("CurrentFactor", txt, 1.0);
            // Must stay before the RangeMax_AC read, since this setter derives the AC range and
            // only a non-NaN RangeMax_AC value replaces it.
            this.RangeMax_DC = MUHelper.GetDoubleValue("RangeMax_DC", txt, 1.0);
            double acrange = MUHelper.GetDoubleValue("RangeMax_AC", txt, 1.0);
            if (!double.IsNaN(acrange))
            {
                this.RangeMax_AC = acrange;
            }
            this.TemperatureRelated = MUHelper.GetBooleanValue("TemperatureRelated", txt);
            return true;
        }

        public double GetNoiseLevel(double fc)
        {
            // A frequency of exactly zero counts as DC and takes the first Noise entry, or 0.0 for
            // an empty table, without consulting NoiseF.
            if (fc == 0)
            {
                // DC
                if (_noise.Count > 0)
                {
                    return _noise[0];
                }
                else
                {
                    return 0.0;
                }
            }

            // Otherwise the first breakpoint at or above fc picks the entry. With NoiseF {100,
            // 1000}, fc 500 returns Noise[1], and fc 5000, above every breakpoint, returns the
            // last Noise entry.
            for (int i = 0; i < _noiseF.Count; i++)
            {
                if (fc <= _noiseF[i])
                {
                    return _noise[i];
                }
            }
            return _noise[_noise.Count - 1];
        }

    }
}
