/*
 * Implements a recursive digital filter: it keeps numerator coefficients, denominator coefficients
 * and a gain, then filters sample arrays in place. Coefficients come either from
 * GenerateCoefficients, which passes the configured type, shape, order, cut-offs and ripple to
 * IIRFilter, or from a text file read by ReadCoefficients. One of the two must run before
 * FilterData or the response methods, because until then the coefficient arrays are null and the
 * counts are placeholders. Denominator coefficients are stored negated and in reverse order. The
 * response code reverses and negates them again before evaluating. Static helpers build padding
 * arrays by mirroring the signal around its first or last sample.
 */
using System;
using System.IO;

using Perception.MathSupport;
using Perception.Core.Diagnostics;

namespace Perception.Filtering {
    /// <summary>
    /// Holds the filter settings, the current coefficients, and the results copied from the last
    /// GenerateCoefficients or ReadCoefficients call.
    /// </summary>
    public class PerFilter : IDisposable {
        #region Data members
        //default filter and variables
        private int m_nFilterOrder = 2;

        private double m_dSamplingFrequency = 20000.0;
        private double m_dCutOffFrequency = 200.0;
        private double m_dCutOffUpperFrequency = 400.0;
        private perFilterType m_Filtertype = perFilterType.Butterworth;
        private bool m_bFilterPhaseless = false;
        private perFilterShape m_FiterShape = perFilterShape.LowPass;
        private double m_dRipple = 1.0;
        /// <summary>
        /// Denominator coefficients, negated and reversed relative to their source; FilterData
        /// reads entries 1 upward and never uses entry 0.
        /// </summary>
        private double[] m_aPoles;
        /// <summary>
        /// Numerator coefficients; the last entry weights the newest input sample in both
        /// FilterData and ComputeImpulseStepResponse.
        /// </summary>
        private double[] m_aZeros;
        private Complex[] m_aZerosZPlane;
        private Complex[] m_aPolesZPlane;
        /// <summary>
        /// FilterData divides the numerator sum by this value, so a zero gain gives infinite
        /// output.
        /// </summary>
        private double m_dGain;
        /// <summary>
        /// Placeholder counts until coefficients are loaded; they are then set to the array lengths
        /// and size the kernel state and the loop bounds.
        /// </summary>
        private int m_NumberOfZeros = 3;
        private int m_NumberOfPoles = 3;

        //dispose
        private bool m_bDisposed = false;
        #endregion

        #region Properties
        public double Gain { get { return m_dGain; } }
        public double[] Poles { get { return m_aPoles; } }
        public double[] Zeros { get { return m_aZeros; } }

        public int NumberOfZeros { get { return m_NumberOfZeros; } }
        public int NumberOfPoles { get { return m_NumberOfPoles; } }

        public double Ripple {
            get { return m_dRipple; }
            set { m_dRipple = value; }
        }

        public double CutOffFrequency {
            get { return m_dCutOffFrequency; }
            set { m_dCutOffFrequency = value; }
        }

        public double CutOffUpperFrequency {
            get { return m_dCutOffUpperFrequency; }
            set { m_dCutOffUpperFrequency = value; }
        }

        public perFilterShape FiterShape {
            get { return m_FiterShape; }
            set { m_FiterShape = value; }
        }

        public perFilterType Filtertype {
            get { return m_Filtertype; }
            set { m_Filtertype = value; }
        }

        public int FilterOrder {
            get { return m_nFilterOrder; }
            set { m_nFilterOrder = value; }
        }
        public double SamplingFrequency {
            get { return m_dSamplingFrequency; }
            set { m_dSamplingFrequency = value; }
        }

        public bool Phaseless {
            get { return m_bFilterPhaseless; }
            set { m_bFilterPhaseless = value; }
        }

        public Complex[] Zeros_Z_Domain {
            get { return m_aZerosZPlane; }
        }

        public Complex[] Poles_Z_Domain {
            get { return m_aPolesZPlane; }
        }

        #endregion

        #region Public members

        /// <summary>
        /// kernelState needs at least NumberOfZeros entries and is changed in place, ending with
        /// the most recent input samples, newest at index 0; the assert rejects phaseless mode,
        /// where the reversed pass would rebuild its own state.
        /// </summary>
        public void FilterDataWithKernelState(double[] kernelState, double[] samples) {
            Win32.percLib32.PERC_ASSERT_ERROR(!m_bFilterPhaseless, "Not allowed to apply external kernel to phaseless filter");
            FilterData(kernelState, samples, m_bFilterPhaseless);
        }

        public void FilterData(double[] samples) {
            FilterData(samples, m_bFilterPhaseless);
        }

        private void FilterData(double[] samples, bool phaseless) {
            //kernel state for samples that don't exist, but are needed at the beginning of the samples
            //to compute the first output samples
            double[] kernelState = new double[m_NumberOfZeros];

            //set initial conditions to some pseudo mirroring
            for (int i = 0; i < m_NumberOfZeros - 1; i++) {
                // Uses the samples in reverse order as fake earlier inputs; for three zeros, index
                // 0 gets samples[1], index 1 gets samples[0], and the last slot is 0. These are
                // read before the next overload overwrites the leading samples.
                kernelState[i] = samples[m_NumberOfZeros - i - 2];
            }
            kernelState[m_NumberOfZeros - 1] = 0;

            FilterData(kernelState, samples, phaseless);
        }
        private void FilterData(double[] kernelState, double[] samples, bool phaseless) {
            int nSamples = samples.Length;
            // Arrays shorter than 10 samples are left untouched; the start-up average below reads
            // exactly 10 values.
            if (nSamples < 10) {
                return;
            }

            //compute average of the first samples

            double dSampleAvg = 0.0;
            // Averages the first 10 raw samples; the leading samples are then replaced by this
            // value to soften the start-up transient.
            for (int i = 0; i < 10; i++) {
                dSampleAvg += samples[i];
            }
            dSampleAvg /= 10.0;
            //fill in the first samples with the average value

            for (int i = 0; i < m_NumberOfZeros; i++) {
                // Replaces the first NumberOfZeros samples, so those input values never reach the
                // filter.
                samples[i] = dSampleAvg;
            }

            double dInvGain = 1.0 / m_dGain;

            //process samples
            for (int i = m_NumberOfPoles - 1; i < nSamples; i++) {
                //update kernel state
                for (int k = m_NumberOfZeros - 1; k > 0; k--) {
                    // Shifts the history up by one slot, from the end down, so that no value is
                    // overwritten before it is copied. This loop is sized by the zero count, as
                    // kernelState is.
                    kernelState[k] = kernelState[k - 1];//kernel delay iterations
                }
                // samples holds filtered output below index i and raw input from i on. kernelState
                // keeps its own copy of the raw inputs, because samples[i] is overwritten below.
                kernelState[0] = samples[i]; //fill kernel state with sample

                //and get output value
                double dOutval1 = 0.0;
                for (int m = 0; m < m_NumberOfZeros; m++) {
                    // kernelState[0] is the newest input and pairs with the last numerator
                    // coefficient; kernelState[N-1] is the oldest.
                    dOutval1 = dOutval1 + m_aZeros[m_NumberOfZeros - 1 - m] * kernelState[m];
                }
                dOutval1 = dOutval1 * dInvGain;

                double dOutval2 = 0.0;
                for (int m = 1; m < m_NumberOfPoles; m++) {
                    // samples[i - m] is already filtered output, which makes the filter recursive;
                    // the loop starts at pole index 1 and so needs i >= NumberOfPoles - 1.
                    dOutval2 = dOutval2 + m_aPoles[m] * samples[i - m];
                }
                // Writes the output over the input slot; only the kernel copy of that input
                // remains.
                samples[i] = dOutval1 - dOutval2;
            }

            // Forward-backward pass: the reversed output is filtered again with fresh mirrored
            // start-up state and reversed back, so the filter is applied twice. The inner call
            // passes false so it does not recurse again.
            if (phaseless) {
                Array.Reverse(samples);
                FilterData(samples, false);
                Array.Reverse(samples);
            }
        }
        public bool CalcFreqAndPhaseResponse(out double[] aFreq, out double[] aMagnitude,
                                             out double[] aPhase) {
            return CalcFreqAndPhaseResponse(m_aZeros, m_aPoles, m_dSamplingFrequency, out aFreq,
                                            out aMagnitude, out aPhase);
        }

        /// <summary>
        /// Runs the filter from rest for nSteps + 1 steps, so aImpRes needs at least nSteps + 1
        /// entries; results are divided by the largest absolute value, which makes the peak
        /// magnitude 1.
        /// </summary>
        public void ComputeImpulseStepResponse(double[] aImpRes, int nSteps, bool bStepResponse) {
            int nZeros = m_aZeros.Length - 1;
            int nPoles = m_aPoles.Length - 1;

            double[] dA = new double[nZeros + 1];
            double[] dB = new double[nPoles + 1];

            for (int m = 0; m <= nZeros; m++) {
                dA[m] = 0;
            }
            for (int m = 0; m <= nPoles; m++) {
                dB[m] = 0;
            }

            double dMax = 0.0;
            for (int m = 0; m <= nSteps; m++) {
                shiftdown(dA, nZeros);
                // A unit pulse at step 0 for the impulse response; for the step response the input
                // stays 1 at every step.
                if (m == 0 | bStepResponse) {
                    dA[nZeros] = 1.0;
                } else {
                    dA[nZeros] = 0.0;
                }

                shiftdown(dB, nPoles);
                dB[nPoles] = 0.0;
                for (int k = 0; k <= nZeros; k++) {
                    // dA is oldest-first, so m_aZeros[nZeros] weights the newest input, matching
                    // FilterData.
                    dB[nPoles] = dB[nPoles] + m_aZeros[k] * dA[k];
                }
                for (int k = 0; k < nPoles; k++) {
                    // Reads m_aPoles from the end and negates it again, applying it to past
                    // outputs dB[0..nPoles-1] with dB[nPoles - 1] the latest.
                    dB[nPoles] = dB[nPoles] + (-m_aPoles[m_aPoles.Length - k - 1]) * dB[k];
                }
                aImpRes[m] = dB[nPoles];

                double dTempMax = Math.Abs(aImpRes[m]);
                if (dTempMax > dMax) {
                    dMax = dTempMax;
                }
            }

            // An all-zero response is left as is, so nothing is divided by zero.
            if (dMax > 0.0) {
                for (int m = 0; m <= nSteps; m++) {
                    aImpRes[m] = aImpRes[m] / dMax;
                }
            }
        }

        /// <summary>
        /// Expects in order a name line (ignored), a gain line, a zero-count line, count + 1
        /// numerator values, a pole-count line and count + 1 denominator values, one value per
        /// line; returns false if the file is missing or a count or value is invalid.
        /// </summary>
        public bool ReadCoefficients(string cFileName) {
            if (File.Exists(cFileName) == false) {
                return false;
            }

            using (StreamReader stream = File.OpenText(cFileName)) {

                //read filtername
                string cOneLine = stream.ReadLine();

                //Gaincomment
                cOneLine = stream.ReadLine();

                //gain coefficient
                m_dGain = GetGain(cOneLine);

                //getzeros
                //zeros comment
                cOneLine = stream.ReadLine();
                // The count is the filter order; a count of 3 means 4 coefficient lines follow.
                int nZeros = GetIntegerValue(cOneLine);
                // A missing or empty line gives 0 here and is rejected, while unparsable text
                // makes int.Parse throw.
                if (nZeros <= 0) {
                    return false;
                }
                m_nFilterOrder = nZeros;
                nZeros++;
                //initialize
                m_aZeros = new double[nZeros];

                double dOneLineVal;
                for (int i = 0; i < nZeros; i++) {
                    if (!ReadDouble(stream, out dOneLineVal)) {
                        return false;
                    }

                    // Stores the file's coefficients in reverse, so the first value read ends up
                    // last.
                    m_aZeros[nZeros - i - 1] = dOneLineVal;
                }
                //numberofpoles
                cOneLine = stream.ReadLine();
                int nPoles = GetIntegerValue(cOneLine);
                // A missing or zero pole count yields an all-zero denominator the size of the
                // numerator, which makes FilterData compute only the numerator sum.
                if (nPoles == 0) {
                    m_aPoles = new double[nZeros];
                    for (int i = 0; i < nZeros; i++) {
                        m_aPoles[i] = 0.0;
                    }
                } else {

                    if (nPoles <= 0) {
                        return false;
                    }
                    nPoles++;
                    m_aPoles = new double[nPoles];
                    // Each value is stored negated and in reverse order, the same layout
                    // GenerateCoefficients produces.
                    for (int i = 0; i < nPoles; i++) {
                        if (!ReadDouble(stream, out dOneLineVal)) {
                            return false;
                        }
                        //inverted
                        m_aPoles[nPoles - i - 1] = -dOneLineVal;
                    }
                }
                // The counts change only after both arrays have been read successfully.
                m_NumberOfPoles = m_aPoles.Length;
                m_NumberOfZeros = m_aZeros.Length;

                return true;
            }
        }

        /// <summary>
        /// Translates the settings into a DigitalFilter description, has IIRFilter compute the
        /// coefficients, then copies them, the gain and the z-plane roots into this instance.
        /// </summary>
        public void GenerateCoefficients() {
            DigitalFilter digitalFilter = default(DigitalFilter);
            digitalFilter.FilterType = m_Filtertype;

            digitalFilter.Shape = m_FiterShape;
            if (m_bFilterPhaseless) {
                // FilterData runs a phaseless filter twice, so each pass gets half the order:
                // order 5 gives 2, and order 1 gives Max(1, 0) = 1.
                digitalFilter.nOrder = Math.Max(1, m_nFilterOrder / 2);
            } else {
                digitalFilter.nOrder = m_nFilterOrder;
            }

            // High-pass also falls into the else branch below, which sets dLowFreq again and sets
            // dHighFreq to the upper cut-off.
            if (m_FiterShape == perFilterShape.HighPass) {
                digitalFilter.dLowFreq = m_dCutOffFrequency;
            }

            // Only low-pass uses the single cut-off as the upper edge; every other shape uses both
            // cut-off properties as its band edges.
            if (m_FiterShape == perFilterShape.LowPass) {
                digitalFilter.dHighFreq = m_dCutOffFrequency;
            } else {
                digitalFilter.dLowFreq = m_dCutOffFrequency;
                digitalFilter.dHighFreq = m_dCutOffUpperFrequency;
            }
            digitalFilter.dRp = m_dRipple;
            // Stopband value is set equal to the passband ripple; no separate property exists for
            // it.
            digitalFilter.dRs = digitalFilter.dRp;

            IIRFilter iirFilter = new IIRFilter();
            iirFilter.SetFilterParameter(digitalFilter, m_dSamplingFrequency);
            iirFilter.GenerateCoef();

            m_NumberOfZeros = iirFilter.Zeros.Length;
            m_NumberOfPoles = iirFilter.Poles.Length;
            m_aZeros = new double[m_NumberOfZeros];
            m_aZerosZPlane = new Complex[m_NumberOfZeros - 1];
            m_aPoles = new double[m_NumberOfPoles];
            m_aPolesZPlane = new Complex[m_NumberOfZeros - 1];
            m_dGain = iirFilter.Gain;
            for (int i = 0; i < m_NumberOfZeros; i++) {
                m_aZeros[i] = iirFilter.Zeros[i];
            }
            //invert poles
            for (int i = 0; i < m_NumberOfPoles; i++) {
                // Reverses and negates the denominator into the stored layout that FilterData and
                // CalcFreqAndPhaseResponse expect.
                m_aPoles[i] = -iirFilter.Poles[m_NumberOfPoles - i - 1];
            }

            for (int i = 0; i < m_NumberOfZeros - 1; i++) {
                m_aZerosZPlane[i] = iirFilter.Zeros_Z_Domain[i];
            }
            for (int i = 0; i < m_NumberOfPoles - 1; i++) {
                m_aPolesZPlane[i] = iirFilter.Poles_Z_Domain[i];
            }
        }
        #endregion

        #region Static members
        //
        //* Get the number of points to use past our actual sample set, to pad the data for filtering.
        //* The result is capped at 400000 extra samples.
        public static int GetNumberofExtraPoints(int nrSamplesToFilter) {
            // Integer half of the sample count: 7 gives 3, 1,000 gives 500, and 2,000,000 is
            // capped at 400,000.
            int maximumNumberOfZeroPadding = Math.Min(nrSamplesToFilter / 2, 400000);
            maximumNumberOfZeroPadding = Math.Min(maximumNumberOfZeroPadding, 400000);
            return maximumNumberOfZeroPadding;
        }

        #region BeginSamplesWork
        /// <summary>
        /// Fills the beginning samples array by mirroring the beginning samples
        /// @Params: aSamples The data to filter
        ///          aBeginSamples The array that will contain the mirrored samples
        /// </summary>
        public static void FillBeginSamplesArrayByMirroring(double[] aSamples, double[] aBeginSamples) {
            // Fills aBeginSamples as the point reflection of the signal's start around
            // aSamples[0]; an empty aSamples yields zeros.
            int nrOfBeginSamples = aBeginSamples.Length;
            int nrOfSamples = aSamples.Length;
            if (nrOfSamples > 0) {
                double dFirstSample = aSamples[0];
                double dLastMirrorSample = 0.0;
                // Fills from the end so the last padding entry lies next to the first sample;
                // samples [5, 6, 8] with three padding slots give [2, 2, 4].
                for (int i = nrOfBeginSamples - 1; i >= 0; i--) {
                    // When the signal has no more samples to mirror, the last mirrored value is
                    // repeated; with a single sample no value is mirrored, so every entry stays
                    // 0.0.
                    if (nrOfBeginSamples - i >= nrOfSamples) {
                        aBeginSamples[i] = dLastMirrorSample;
                    } else {
                        aBeginSamples[i] = 2 * dFirstSample - aSamples[nrOfBeginSamples - i];
                        // A NaN reflection repeats the previous mirrored value, or 0.0 if there is
                        // none yet.
                        if (double.IsNaN(aBeginSamples[i])) {
                            aBeginSamples[i] = dLastMirrorSample;
                        }
                        dLastMirrorSample = aBeginSamples[i];
                    }

                }
            } else {
                //default to zero's
                for (int i = 0; i < nrOfBeginSamples; i++) {
                    aBeginSamples[i] = 0.0;
                }
            }
        }

        /// <summary>
        /// Fills the end samples array by mirroring the end samples
        /// @Params: aSamples The data to filter
        ///          aEndSamples The array that will contain the mirrored samples
        /// </summary>
        public static void FillEndSamplesArrayByMirroring(double[] aSamples, double[] aEndSamples) {
            // Fills aEndSamples as the point reflection of the signal's end around its last
            // sample; an empty aSamples yields zeros.
            int nrOfEndSamples = aEndSamples.Length;
            int nrOfSamples = aSamples.Length;
            if (nrOfSamples > 0) {
                double dLastSample = aSamples[nrOfSamples - 1];
                // A NaN last sample is replaced by the one before it when there is one; with a
                // single NaN sample the padding is all NaN.
                if (double.IsNaN(dLastSample)) {
                    if (nrOfSamples > 1) {
                        dLastSample = aSamples[nrOfSamples - 2];
                    }
                }

                double dLastMirrorSample = dLastSample;
                int nCopyIndex = 0;
                // Mirrors at most nrOfSamples - 1 values; samples [1, 3, 4] with four slots give 5
                // and 7, and the padding below repeats 7 to give [5, 7, 7, 7].
                for (; (nCopyIndex < nrOfEndSamples) && (nCopyIndex < nrOfSamples - 1); nCopyIndex++) {
                    double dMirrorSample = aSamples[nrOfSamples - nCopyIndex - 2];
                    //catch NaNs in the mirrored data
                    if (!double.IsNaN(dMirrorSample)) {
                        // 2 * last - mirror reflects the value through the last sample, so the
                        // padding continues the signal's trend instead of jumping.
                        aEndSamples[nCopyIndex] = 2 * dLastSample - dMirrorSample;
                    } else {
                        aEndSamples[nCopyIndex] = dLastMirrorSample;
                    }
                    dLastMirrorSample = aEndSamples[nCopyIndex];
                }

                // Padding longer than the mirrored part repeats the last mirrored value; with one
                // sample every entry equals that sample.
                if (nCopyIndex < nrOfEndSamples) {
                    for (; nCopyIndex < nrOfEndSamples; nCopyIndex++) {
                        aEndSamples[nCopyIndex] = dLastMirrorSample;
                    }
                }
            } else {
                //default to zero's
                for (int i = 0; i < nrOfEndSamples; i++) {

                    aEndSamples[i] = 0.0;
                }
            }
        }
        #endregion
        #endregion

        #region Helpers
        /// <summary>
        /// Returns NaN for a missing line; otherwise parses the text after the first '='.
        /// double.Parse uses the current culture and throws on malformed text.
        /// </summary>
        private double GetGain(string cGain) {
            if (string.IsNullOrEmpty(cGain)) {
                return double.NaN;
            }

            int nPos = cGain.IndexOf("=");
            if (nPos > -1) {
                cGain = cGain.Substring(nPos + 1);
            }

            return double.Parse(cGain);
        }

        /// <summary>
        /// Returns 0 for a missing or empty line, which callers treat as an invalid or absent
        /// count.
        /// </summary>
        private int GetIntegerValue(string cInput) {
            if (string.IsNullOrEmpty(cInput)) {
                return 0;
            }

            int nPos = cInput.IndexOf("=");
            if (nPos > -1) {
                cInput = cInput.Substring(nPos + 1);
            }

            return int.Parse(cInput);
        }

        /// <summary>
        /// Reads one line as a double; an empty line, the end of the stream or a parse error logged
        /// through DiagnosticsLogger all return false with the value left NaN.
        /// </summary>
        private bool ReadDouble(StreamReader re, out double dDoubleVal) {
            dDoubleVal = double.NaN;

            string cOneLine = re.ReadLine();
            if (string.IsNullOrEmpty(cOneLine)) {
                return false;
            }

            try {
                dDoubleVal = double.Parse(cOneLine);
            } catch (Exception ex) {
                DiagnosticsLogger.ReportException(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a log-spaced frequency axis starting at 1 and ending just below the Nyquist
        /// frequency dFs / 2, with at most 360 points.
        /// </summary>
        private void GetFrequencies(double dFs, out double[] aFreq) {
            //scaling of frequency response
            int nNumberOfPoints = 360;

            double[] dlogspaceVal = new double[] {
                1.0,    1.12201845,    1.25892541,    1.41253754,    1.58489319,
          1.77827941,    1.99526231,    2.23872114,    2.51188643,    2.81838293,
                3.16227766,    3.54813389,    3.98107171,    4.46683592,    5.01187234,
                5.62341325,    6.30957344,    7.07945784,    7.94328235,    8.91250938
            };

            //find out how many values to declare:
            double dVal;
            int nEnd = 0;
            for (int i = 0; i < nNumberOfPoints; i++) {
                // Each block of 20 indexes adds another factor of ten, so index i gives table[i %
                // 20] times ten to the power i / 20; index 20 gives 10.0.
                dVal = dlogspaceVal[i % 20];
                if (i >= 20) {
                    dVal = dVal * 10.0;
                }
                if (i >= 40) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 60) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 80) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 100) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 120) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 140) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 160) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 180) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 200) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 220) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 240) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 260) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 280) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 300) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 320) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 340) {
                    dVal = 10.0 * dVal;
                }

                // A point exactly at Nyquist is pulled down by dFs / 1000 so it still counts. With
                // dFs 20,000, index 80 gives 10,000 and becomes 9,980, index 81 breaks, and the
                // axis has 81 points.
                if (dVal == dFs / 2.0F) {
                    dVal = dFs / 2.0F - dFs / 1000.0;
                }

                if (dVal >= (dFs / 2.0F)) {
                    break;
                }
                nEnd++;
            }

            // The first pass only counts points so the array can be sized; this pass repeats the
            // same stop test and writes the values.
            aFreq = new double[nEnd];
            nEnd = 0;
            for (int i = 0; i < nNumberOfPoints; i++) {
                dVal = dlogspaceVal[i % 20];
                if (i >= 20) {
                    dVal = dVal * 10.0;
                }
                if (i >= 40) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 60) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 80) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 100) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 120) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 140) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 160) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 180) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 200) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 220) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 240) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 260) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 280) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 300) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 320) {
                    dVal = 10.0 * dVal;
                }
                if (i >= 340) {
                    dVal = 10.0 * dVal;
                }
                if (dVal == dFs / 2.0) {
                    dVal = dFs / 2.0 - dFs / 1000.0;
                }
                if (dVal >= (dFs / 2.0)) {
                    break;
                }
                aFreq[i] = dVal;
            }
        }

        /// <summary>
        /// Converts the coefficients to complex values, negating the poles again, and evaluates
        /// them at the unit-circle point for dFreq; counts come from the member arrays, not from
        /// the arguments.
        /// </summary>
        private Complex ComputeComplexVal(double dFreq, double[] aZeros, double[] aPoles, double dFs) {
            int nZeros = m_aZeros.Length;
            int nPoles = m_aPoles.Length;

            Complex[] dblZeros = new Complex[nZeros];
            Complex[] dblPoles = new Complex[nPoles];

            for (int i = 0; i < nZeros; i++) {
                dblZeros[i] = new Complex(aZeros[i]);
            }

            for (int i = 0; i < nPoles; i++) {
                dblPoles[i] = new Complex(-aPoles[i]);
            }

            //angle
            double dAngle = 2.0 * Math.PI * dFreq / dFs;
            // Angle 2 pi f / fs puts dFs / 2 at pi.
            Complex complAngle = Complex.Expj(dAngle);

            return Complex.Evaluate(dblZeros, nZeros, dblPoles, nPoles, complAngle);
        }

        /// <summary>
        /// Evaluates every axis frequency, takes magnitude and phase as a fraction of a full cycle,
        /// then scales the magnitudes; always returns true.
        /// </summary>
        private bool CalcFreqAndPhaseResponse(double[] aZeros, double[] aPoles, double dFs,
                                               out double[] aFreq, out double[] aMagnitude, out double[] aPhase) {
            GetFrequencies(dFs, out aFreq);

            int nEnd = aFreq.Length;
            aMagnitude = new double[nEnd];
            aPhase = new double[nEnd];

            int nNumPoles = aPoles.Length;
            double[] aConjPoles = new double[nNumPoles];
            // Reverses and negates the stored denominator, undoing the storage layout before
            // evaluation.
            for (int k = 0; k < nNumPoles; k++) {
                aConjPoles[k] = -aPoles[nNumPoles - k - 1];
            }

            double dMagnitude, dMaxMagnitude = double.MinValue;
            Complex zCVal;
            for (int k = 0; k < aFreq.Length; k++) {
                zCVal = ComputeComplexVal(aFreq[k], aZeros, aConjPoles, dFs);
                dMagnitude = Complex.Hypot(zCVal);
                double dPhase;
                // Near-zero magnitudes have no meaningful angle, so phase is set to -1.
                if (dMagnitude > 0.00000000000000000001) {
                    double dAngle = Complex.atan2(zCVal);
                    dPhase = dAngle / (2.0 * Math.PI);
                } else {
                    dPhase = -1.0;
                }
                // The forward-backward pass applies the filter twice, so magnitude is squared and
                // phase is zero.
                if (m_bFilterPhaseless) {
                    dMagnitude = dMagnitude * dMagnitude;
                    dPhase = 0.0;
                }

                if (dMagnitude > dMaxMagnitude) {
                    dMaxMagnitude = dMagnitude;
                }

                aMagnitude[k] = dMagnitude;
                aPhase[k] = dPhase;
            }

            double dDivide = dMaxMagnitude;
            if (this.m_Filtertype == perFilterType.Chebyshev_I) {
                //1. lowpass, chebyshev -> last vlaue should be 1.0
                if (m_FiterShape == perFilterShape.LowPass || m_FiterShape == perFilterShape.BandStop) {
                    // Index 0 is the lowest frequency on the axis, inside the passband for
                    // low-pass and band-stop.
                    dDivide = aMagnitude[0];
                } else if (m_FiterShape == perFilterShape.HighPass) {
                    // The last index is the highest frequency below Nyquist, inside a high-pass
                    // passband.
                    dDivide = aMagnitude[aMagnitude.Length - 1];
                } else {
                    //bandpass
                    double dMidLog10 = (Math.Log10(m_dCutOffUpperFrequency) + Math.Log10(m_dCutOffFrequency)) / 2.0F;
                    // Geometric mean of the band edges: 200 and 400 give about 282.8, and the
                    // first axis point above it is used, or index 0 if none is.
                    double dMidFreq = Math.Pow(10.0F, dMidLog10);
                    int nIndex = 0;
                    for (int k = 0; k < aFreq.Length; k++) {
                        if (aFreq[k] > dMidFreq) {
                            nIndex = k;
                            break;
                        }
                    }
                    dDivide = aMagnitude[nIndex];
                }

                // A zero reference would give infinite values, so the peak is used instead.
                if (dDivide == 0.0) {
                    dDivide = dMaxMagnitude;
                }
            }
            //normalize
            for (int k = 0; k < aFreq.Length; k++) {
                aMagnitude[k] = aMagnitude[k] / dDivide;
            }

            return true;
        }

        /// <summary>
        /// Moves each entry one slot toward index 0 for the first nZeros slots; [a, b, c] with 2
        /// gives [b, c, c], and the caller overwrites the last slot.
        /// </summary>
        private void shiftdown(double[] xv, int nZeros) {
            for (int i = 0; i < nZeros; i++) {
                if ((i + 1) < xv.Length) {
                    xv[i] = xv[i + 1];
                }
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Disposing only sets a flag; later calls return early.
        /// </summary>
        public void Dispose() {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing) {
            if (m_bDisposed == true) {
                return;
            }
            m_bDisposed = true;
        }
        #endregion
    }
}
