/*
 * Holds one sensor's amplitude and phase error tables by frequency, plus two ppm offsets, all
 * loaded from a setup file on top of the noise, range and datasheet fields the base classes read.
 * ReadFromFile lets the base chain parse the shared keys first. It then reads the ACF, AC and AP
 * lists and the OffCurr and OffTemp values from the same text, and stops at the first list that is
 * absent. GetAmplitudeError and GetPhaseError treat ACF as ascending frequency breakpoints and
 * return the AC or AP entry at the matched index, so the three lists must line up index by index.
 */
using System.Collections.Generic;

namespace Perception.Sheets.MU
{
    public class BELROFENSensor : BaseVoltageCurrentSensor
    {
        #region fields
        /// <summary>
        /// Kept in ppm as read from the file; OffCurr exposes it as a relative factor, e.g. 25 ppm
        /// becomes 2.5e-5, and OffTemp scales _offTemp the same way.
        /// </summary>
        private double _offCurr;
        private double _offTemp;
        private List<double> _acF = new List<double>();
        private List<double> _ac = new List<double>();
        private List<double> _ap = new List<double>();
        #endregion fields

        #region properties
        public double OffCurrPPM
        {
            get { return _offCurr; }
            set { _offCurr = value; }
        }

        public double OffCurr
        {
            get
            {
                return _offCurr * 1e-6;
            }
        }

        public double OffTempPPM
        {
            get { return _offTemp; }
            set { _offTemp = value; }
        }

        public double OffTemp
        {
            get
            {
                return _offTemp * 1e-6;
            }
        }

        public List<double> AC
        {
            get { return _ac; }
            set { _ac = value; }
        }

        public List<double> AP
        {
            get { return _ap; }
            set { _ap = value; }
        }


        /// <summary>
        /// Appends to the current list instead of replacing it, so a second read into the same
        /// instance lengthens ACF; a null array leaves the list unchanged.
        /// </summary>
        internal void SetACF(double[] ac_f)
        {
            if (ac_f == null) return;

            for (int i = 0; i < ac_f.Length; i++)
            {
                _acF.Add(ac_f[i]);
            }
        }

        internal void SetAC(double[] ac)
        {
            if (ac == null) return;
            for (int i = 0; i < ac.Length; i++)
            {
                _ac.Add(ac[i]);
            }
        }

        internal void SetAP(double[] ap)
        {
            if (ap == null) return;
            for (int i = 0; i < ap.Length; i++)
            {
                _ap.Add(ap[i]);
            }
        }


        public List<double> ACF
        {
            get { return _acF; }
            set { _acF = value; }
        }
        #endregion properties

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="name">The name of the sensor</param>
        public BELROFENSensor(string name) : base(name)
        {
            _subFolder = "BELROFENSensors";
        }

        public override bool ReadFromFile(string inputType, string fileName, out string msg)
        {
            // The base chain must succeed first because it sets Name and the shared
            // voltage/current fields; its failure is returned with its message as is.
            if (!base.ReadFromFile(inputType, fileName, out msg)) return false;

            string txt = MUHelper.GetAllText(inputType, fileName, out msg);
            if (string.IsNullOrEmpty(txt))
            {
                return false;
            }

            // Each list is stored before the next one is checked, so a file without AP still
            // leaves its ACF and AC values appended when false is returned.
            double[] acf = MUHelper.GetDoubleValues("ACF", txt, 1.0);
            if (acf == null)
            {
                msg = "File '" + fileName + "' does not have ACF values";
                return false;
            }
            this.SetACF(acf);
            double[] ac = MUHelper.GetDoubleValues("AC", txt, 1.0);
            if (ac == null)
            {
                msg = "File '" + fileName + "' does not have AC values";
                return false;
            }
            this.SetAC(ac);
            double[] ap = MUHelper.GetDoubleValues("AP", txt, 1.0);
            if (ap == null)
            {
                msg = "File '" + fileName + "' does not have AP values";
                return false;
            }
            this.SetAP(ap);

            // The two offsets are not checked; whatever GetDoubleValue returns for them is stored.
            this.OffCurrPPM = MUHelper.GetDoubleValue("OffCurr", txt, 1.0);
            this.OffTempPPM = MUHelper.GetDoubleValue("OffTemp", txt, 1.0);
            msg = string.Empty;
            return true;
        }

        public double GetAmplitudeError(double frequency)
        {
            // Step lookup, not interpolation: the first breakpoint at or above the frequency picks
            // the entry. With ACF {50, 400, 1000}, 300 returns AC[1], and 2000, above every
            // breakpoint, returns the last AC entry.
            for (int i = 0; i < _acF.Count; i++)
            {
                if (frequency <= _acF[i])
                {
                    return _ac[i];
                }
            }
            return _ac[_ac.Count - 1];
        }

        public double GetPhaseError(double frequency)
        {
            // Same breakpoint search as GetAmplitudeError, returning the AP entry at the matched
            // index.
            for (int i = 0; i < _acF.Count; i++)
            {
                if (frequency <= _acF[i])
                {
                    return _ap[i];
                }
            }
            return _ap[_ap.Count - 1];
        }
    }
}
