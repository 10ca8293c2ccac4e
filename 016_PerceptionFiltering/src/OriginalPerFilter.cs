namespace Perception.Filtering
{
    using System;
    using System.IO;
    using Perception.MathSupport;
    using Perception.Core.Diagnostics;
    public class OriginalPerFilter : IDisposable
    {

        #region Public Members      
        /// <summary>
        /// gets the filter's gain.
        /// </summary>
        public double Gain { get { return m_dGain; } }

        /// <summary>
        /// gets the filter's  poles.
        /// </summary>
        public double[] Poles { get { return m_aPoles; } }

        /// <summary>
        /// gets the filter's  Zeros.
        /// </summary>
        public double[] Zeros { get { return m_aZeros; } }


        /// <summary>
        /// gets the number of the Zeros.
        /// </summary>
        public int NumberOfZeros { get { return m_NumberOfZeros; } }

        /// <summary>
        /// gets the number of  Poles.
        /// </summary>
        public int NumberOfPoles { get { return m_NumberOfPoles; } }



        /// <summary>
        /// Filter ripple 
        /// </summary>
        public double Ripple
        {
            get { return m_dRipple; }
            set { m_dRipple = value; }
        }

        /// <summary>
        /// gets or sets the lower cutoff frequency of the band pass or the only cutoff frequency
        /// </summary>
        public double CutOffFrequency
        {
            get { return m_dCutOffFrequency; }

            set { m_dCutOffFrequency = value; }
        }

        /// <summary>
        /// gets or sets the upper cutoff frequency of a band pass filter
        /// </summary>
        public double CutOffUpperFrequency
        {
            get { return m_dCutOffUpperFrequency; }

            set { m_dCutOffUpperFrequency = value; }
        }

        /// <summary>
        /// gets or sets the filter Shape
        /// </summary>
        public perFilterShape FiterShape
        {
            get { return m_FiterShape; }

            set { m_FiterShape = value; }
        }

        /// <summary>
        /// gets or sets the filter Type
        /// </summary>
        public perFilterType Filtertype
        {
            get { return m_Filtertype; }

            set { m_Filtertype = value; }
        }

        /// <summary>
        /// gets or sets the fOrder (number of zeros - 1) value of the filter (must be even)
        /// </summary>
        public int FilterOrder
        {
            get { return m_nFilterOrder; }

            set { m_nFilterOrder = value; }
        }

        /// <summary>
        /// gets or sets the sampling frequency
        /// </summary>
        public double SamplingFrequency
        {
            get { return m_dSamplingFrequency; }

            set { m_dSamplingFrequency = value; }
        }



        /// <summary>
        /// gets or sets whether the filter is phaseless or minimal phase
        /// </summary>
        public bool Phaseless
        {
            get { return m_bFilterPhaseless; }
            set { m_bFilterPhaseless = value; }
        }


        /// <summary>
        /// returns an array of the Complex Zeros z-Domain
        /// </summary>
        /// 
        public Complex[] Zeros_Z_Domain { get { return m_aZerosZPlane; } }

        /// <summary>
        /// returns an array of the Complex Poles z-Domain
        /// </summary>
        /// 
        public Complex[] Poles_Z_Domain { get { return m_aPolesZPlane; } }
        #endregion

        #region Public Methods
        /// <summary>
        /// The core algorithm of the filtering.
        /// </summary>
        /// <param name="Y">the array to filter</param>
        public void FilterData(double[] Y)
        {
            int y_length = Y.Length;
            // not enough points means we just return without filtering
            if (y_length < 10)
            {
                return;
            }
            double dCalcValue = 0;
            // start with the average of the first 10 samples
            for (int i = 0; i < 10; i++)
            {
                dCalcValue += Y[i];
            }
            dCalcValue /= 10;

            double[] aIOArrayZeros = new double[m_NumberOfZeros];
            for (int i = 0; i < m_NumberOfZeros - 1; i++)
            {
                // Copy the original leading samples into the input history, newest first, before
                // the next loop overwrites them with the average; reversing the order of these two
                // steps would feed the average back in as history.
                aIOArrayZeros[i] = Y[m_NumberOfZeros - i - 2];
            }
            // The last history slot starts at zero because it is shifted out before it is ever
            // read.
            aIOArrayZeros[m_NumberOfZeros - 1] = 0;

            // first set m_NumberOfZeros samples to the calculated value
            for (int i = 0; i < m_NumberOfZeros; i++)
            {
                Y[i] = dCalcValue;
            }

            // Dividing once by the gain here and multiplying per sample avoids a division per
            // sample; a gain of zero gives infinite output.
            double dMult = 1.0 / m_dGain;

            // The forward pass starts at NumberOfPoles - 1 so that Y[i - j] never goes below index
            // 0 for any pole tap.
            for (int i = m_NumberOfPoles - 1; i < y_length; i++)
            {
                for (int j = m_NumberOfZeros - 1; j > 0; j--)
                {
                    aIOArrayZeros[j] = aIOArrayZeros[j - 1];
                }

                aIOArrayZeros[0] = Y[i];

                double dSumZeros = 0;
                for (int j = 0; j < m_NumberOfZeros; j++)
                {
                    dSumZeros += (m_aZeros[m_NumberOfZeros - 1 - j] * aIOArrayZeros[j]);
                }
                dSumZeros *= dMult;

                double dSumPoles = 0;
                for (int j = 1; j < m_NumberOfPoles; j++)
                {
                    // Y is filtered in place, so Y[i - j] already holds earlier outputs; this is
                    // the recursive (feedback) part, and pole coefficient 0 is skipped.
                    dSumPoles += (m_aPoles[j] * Y[i - j]);
                }

                // Output = (sum of zeros times inputs) / gain - (sum of poles times previous
                // outputs); the pole signs are stored so that subtraction is correct.
                Y[i] = dSumZeros - dSumPoles;
            }

            // Running the same filter a second time from the end cancels the phase shift of the
            // forward pass and squares the magnitude response.
            if (m_bFilterPhaseless)
            {
                int nFrom = y_length - 10;

                dCalcValue = 0;
                // start with the average of the last 10 samples
                for (int i = y_length - 1; i >= nFrom; i--)
                {
                    dCalcValue += Y[i];
                }
                dCalcValue /= 10;

                aIOArrayZeros = new double[m_NumberOfZeros];
                for (int i = 0; i < m_NumberOfZeros - 1; i++)
                {
                    // The backward history is seeded from the last samples of the forward output,
                    // before they are overwritten with the end average.
                    aIOArrayZeros[i] = Y[y_length + i - m_NumberOfZeros + 1];
                }

                // first set m_NumberOfZeros samples to the calculated value
                for (int i = 0; i < m_NumberOfZeros; i++)
                {
                    Y[y_length - i - 1] = dCalcValue;
                }

                nFrom = y_length - m_NumberOfZeros;
                // The backward pass runs down to index 1 only, so Y[0] keeps its forward-pass
                // value; Y[i + j] holds outputs the backward pass has already produced.
                for (int i = nFrom; i > 0; i--)
                {
                    for (int j = m_NumberOfZeros - 1; j > 0; j--)
                    {
                        aIOArrayZeros[j] = aIOArrayZeros[j - 1];
                    }

                    aIOArrayZeros[0] = Y[i];

                    double dSumZeros = 0;
                    for (int j = 0; j < m_NumberOfZeros; j++)
                    {
                        dSumZeros += (m_aZeros[m_NumberOfZeros - 1 - j] * aIOArrayZeros[j]);
                    }
                    dSumZeros *= dMult;

                    double dSumPoles = 0;
                    for (int j = 1; j < m_NumberOfPoles; j++)
                    {
                        dSumPoles += (m_aPoles[j] * Y[i + j]);
                    }

                    Y[i] = dSumZeros - dSumPoles;
                }
            }
        }

        /// <summary>
        /// Calculates the Frequency and Phase response of a filter;
        /// </summary>
        /// <param name="aFreq">array containing the frequencies</param>
        /// <param name="aMagnitude">array containing the magnitutes</param>
        /// <param name="aPhase">array containing the phases</param>
        /// <returns>Success of the operation</returns>
        public bool CalcFreqAndPhaseResponse(out double[] aFreq, out double[] aMagnitude, out double[] aPhase)
        {
            return CalcFreqAndPhaseResponse(m_aZeros, m_aPoles, m_dSamplingFrequency, out aFreq, out aMagnitude, out aPhase);
        }

        /// <summary>
        /// Computes the impulse response and step response
        /// </summary>
        /// <param name="aImpRes">at the output it will contain the impulse response or step response</param>
        /// <param name="nSteps">number of steps</param>
        /// <param name="bStepResponse">compute step response or impulse response</param>
        public void ComputeImpulseStepResponse(double[] aImpRes, int nSteps, bool bStepResponse)
        {
            // aImpRes must hold at least nSteps + 1 values, since steps run from 0 through nSteps
            // inclusive.
            int nNZ = this.m_aZeros.Length - 1;
            int nNP = this.m_aPoles.Length - 1;
            double[] xv = new double[nNZ + 1];
            double[] yv = new double[nNP + 1];
            double max = 0;

            for (int i = 0; i <= nNZ; i++)
            {
                xv[i] = 0;
            }
            for (int i = 0; i <= nNP; i++)
            {
                yv[i] = 0;
            }
            max = 0;
            for (int k = 0; k <= nSteps; k++)
            {
                /* compute the new value of the filter */
                shiftdown(xv, nNZ);
                // With a step response the input stays 1 at every step; with an impulse it is 1
                // only at step 0.
                if (k == 0 | bStepResponse)
                {
                    // The newest input sits at the end of the history, so coefficient index i
                    // pairs with the input i steps older counted from the front.
                    xv[nNZ] = 1.0;
                }
                else
                {
                    xv[nNZ] = 0;
                }  

                shiftdown(yv, nNP);
                yv[nNP] = 0;

                for (int i = 0; i <= nNZ; i++)
                {
                    yv[nNP] += (m_aZeros[i] * xv[i]);
                }
                for (int i = 0; i < nNP; i++)
                {
                    // The poles are walked from the back because they are stored reversed; the
                    // negation restores the file sign.
                    yv[nNP] += ((-m_aPoles[m_aPoles.Length - i - 1]) * yv[i]);
                }

                aImpRes[k] = yv[nNP];
                // find the largest value of the impulse or step response
                double dTest = Math.Abs(aImpRes[k]);
                if (dTest > max)
                {
                    max = dTest;
                }
            }

            // Scales so the largest absolute value becomes 1; an all-zero response is left as is.
            if (max > 0)
            {
                // normalize
                for (int k = 0; k <= nSteps; k++)
                {
                    aImpRes[k] /= max;
                }
            }
        }

        /// <summary>
        /// reads the Filter coefficients from a text file.
        /// </summary>
        /// <param name="cFileName">The file path</param>
        /// <returns>Success of the operation</returns>
        public bool ReadCoefficients(string cFileName)
        {
            if (!File.Exists(cFileName))
            {
                return false;
            }

            // Read the filter from the file
            
            using StreamReader my_sr = File.OpenText(cFileName);

            // first line is the sample name
            string cString = my_sr.ReadLine();
            // second line is the zero gain
            cString = my_sr.ReadLine();
            // Gain and order lines may be plain numbers or "name = value"; a non-numeric value
            // makes Double.Parse or int.Parse throw instead of returning false.
            m_dGain = GetGain(cString);


            //third line is the fOrder, which represents the number of Zeros - 1
            cString = my_sr.ReadLine();
            int fOrder = GetIntegerValue(cString);
            // On a false return the gain and anything already read have been replaced, so the
            // object may hold a mix of old and new coefficients.
            if (fOrder <= 0)
            {
                return false;
            }
            m_nFilterOrder = fOrder;

            fOrder++;

            //allocate space for the Zeros
            m_aZeros = new double[fOrder];
            double dValue = 0;

            // read the zeros into the array
            for (int i = 0; i < fOrder; i++)
            {
                if (!ReadDouble(my_sr, out dValue))
                {
                    return false;
                }

                // Zeros are stored in reverse file order, so the last value in the file ends up at
                // index 0.
                m_aZeros[fOrder - i - 1] = dValue;
            }

            // now read the poles
            cString = my_sr.ReadLine();
            int pOrder = GetIntegerValue(cString);
            // A pole order of 0 means the file has no pole values; the poles become zeros of the
            // same length as the zeros array, which removes the feedback terms.
            if (pOrder == 0)
            {
                m_aPoles = new double[fOrder];
                for (int i = 0; i < fOrder; i++)
                {
                    m_aPoles[i] = 0;
                }
            }
            else
            {
                if (pOrder <= 0)
                {
                    return false;
                }

                pOrder++;

                //allocate space for the Poles
                m_aPoles = new double[pOrder];
                // read the poles into the array
                for (int i = 0; i < pOrder; i++)
                {
                    if (!ReadDouble(my_sr, out dValue))
                    {
                        return false;
                    }

                    // Pole values from the file are negated and stored in reverse order, the same
                    // layout GenerateCoefficients produces.
                    m_aPoles[pOrder - i - 1] = -dValue;
                }
            }
            // The counts must follow the arrays, since FilterData loops on the counts and indexes
            // the arrays.
            m_NumberOfPoles = m_aPoles.Length;
            m_NumberOfZeros = m_aZeros.Length;

            return true;
        }

        /// <summary>
        /// Generates the coeficients based on the filter parameters
        /// </summary>
        public void GenerateCoefficients()
        {
            DigitalFilter df = new DigitalFilter();
            df.FilterType = m_Filtertype;
            df.Shape = m_FiterShape;

            if (m_bFilterPhaseless)
            {
                // A phaseless filter runs forward and backward, which doubles the effective order,
                // so half the order is designed; for example order 4 gives a designed order of 2,
                // and order 0 or 1 still gives 1.
                df.nOrder = Math.Max(1,m_nFilterOrder / 2);
            }
            else
            {
                df.nOrder = m_nFilterOrder;
            }

            // A high pass uses only the low edge, a low pass only the high edge, and band pass or
            // band stop use both cutoffs.
            if (m_FiterShape == perFilterShape.HighPass)
            {
                df.dLowFreq = m_dCutOffFrequency;
            }

            if (m_FiterShape == perFilterShape.LowPass)
            {
                df.dHighFreq = m_dCutOffFrequency;
            }
            else
            {
                df.dLowFreq = m_dCutOffFrequency;
                df.dHighFreq = m_dCutOffUpperFrequency;
            }
            df.dRp = m_dRipple;
            // The stop-band value is set equal to the ripple; there is no separate setting for it.
            df.dRs = df.dRp;
            IIRFilter A = new IIRFilter();
            A.SetFilterParameter(df, m_dSamplingFrequency);
            A.GenerateCoef();

            // Now we need to separate Zeros Array from The Poles array
            m_NumberOfZeros = A.Zeros.Length;
            m_NumberOfPoles = A.Poles.Length;

            m_aZeros = new double[m_NumberOfZeros];
            m_aZerosZPlane = new Complex[m_NumberOfZeros - 1];
            m_aPoles = new double[m_NumberOfPoles];
            m_aPolesZPlane = new Complex[m_NumberOfZeros - 1];

            m_dGain = A.Gain;
            // NOTE: the Poles array has opposite sign because the filter coefficients files
            // has different sign convantion used by GenUtil.Generate(....);
            for (int i = 0; i < m_NumberOfZeros; i++)
            {
                m_aZeros[i] = A.Zeros[i];
            }

            for (int i = 0; i < m_NumberOfPoles; i++)
            {
                // Poles are reversed and negated so that FilterData can subtract them directly and
                // so they match the sign convention of coefficient files read by ReadCoefficients.
                m_aPoles[i] = -A.Poles[m_NumberOfPoles - i - 1];
            }

            for (int i = 0; i < m_NumberOfZeros-1; i++)
            {
                m_aZerosZPlane[i] = A.Zeros_Z_Domain[i];
            }

            for (int i = 0; i < m_NumberOfPoles - 1; i++)
            {
                m_aPolesZPlane[i] = A.Poles_Z_Domain[i];
            }
        }

        /// <summary>
        /// Computes the number of extra points to filter
        /// </summary>
        /// <param name="nrSamplesToFilter">Number of samples to filter</param>
        /// <returns>the number of samples</returns>
        public static int GetNumberofExtraPoints(int nrSamplesToFilter)
        {
            int nExtraPoints = Math.Min(nrSamplesToFilter / 2, 400000);
            nExtraPoints = Math.Min(nExtraPoints, 400000);
            return nExtraPoints;
        }     

        /// <summary>
        /// fills an array with the begining samples generated by mirrowing. 
        /// </summary>
        /// <param name="aSamples">The array where the samples are extracted from</param>
        /// <param name="aBeginSamples">The array to be filled with begining samples.</param>
        public static void FillBeginSamplesArrayByMirroring(double[] aSamples, double[] aBeginSamples)
        {
            int nBeginArrayLength = aBeginSamples.Length;
            int nSamplesLength = aSamples.Length;
            double dFirstSample;
            double dLastCalculated;
            double dAux;
            if (nSamplesLength > 0)
            {
                dFirstSample = aSamples[0];
                dLastCalculated = 0;
                // Filled from the end backwards, so the element next to the signal start mirrors
                // x[1], the one before it x[2], and so on.
                for (int i = nBeginArrayLength - 1; i >= 0; i--)
                {
                    // Once the mirror index would reach past the source array, the last computed
                    // value is repeated.
                    if (nBeginArrayLength - i >= nSamplesLength)
                    {
                        aBeginSamples[i] = dLastCalculated;
                    }
                    else
                    {
                        dAux = aSamples[nBeginArrayLength - i];
                        // Point reflection about the first sample: for x[0] = 5 and x[1] = 7 the
                        // padded value next to the signal is 2 * 5 - 7 = 3, keeping the edge
                        // continuous in value and slope.
                        aBeginSamples[i] = 2 * dFirstSample - dAux;
                        // A NaN source sample is replaced by the previous padded value, or 0 if
                        // none has been computed yet.
                        if (Double.IsNaN(aBeginSamples[i]))
                        {
                            aBeginSamples[i] = dLastCalculated;
                        }
                        dLastCalculated = aBeginSamples[i];
                    }
                }
            }
            else
            {
                // With an empty source there is nothing to mirror, so the padding is zeros.
                for (int i = 0; i < nBeginArrayLength; i++)
                {
                    aBeginSamples[i] = 0;
                }
            }
        }

        /// <summary>
        /// fills an array with the end samples generated by mirrowing. 
        /// </summary>
        /// <param name="aSamples">The array where the samples are extracted from</param>
        /// <param name="aEndSamples">The array to be filled with end samples.</param>
        public static void FillEndSamplesArrayByMirroring(double[] aSamples, double[] aEndSamples)
        {
            int nEndArrayLength = aEndSamples.Length;
            int nSamplesLength = aSamples.Length;
            double dLastSample;
            double dLast2Sample;
            double dLastCalculated;
            double dAux;
            if (nSamplesLength > 0)
            {
                dLastSample = aSamples[nSamplesLength - 1];
                // A NaN last sample is replaced by the one before it as the reflection centre.
                if (Double.IsNaN(dLastSample) && nSamplesLength > 1)
                {
                    dLastSample = aSamples[nSamplesLength - 2];
                }
                dLastCalculated = dLastSample;

                int i;
                for (i = 0; i < nEndArrayLength && i < nSamplesLength - 1; i++)
                {
                    dAux = aSamples[nSamplesLength - i - 2];
                    if (!double.IsNaN(dAux))
                    {
                        // Point reflection about the last sample, the mirror image of
                        // FillBeginSamplesArrayByMirroring: index 0 of the end array mirrors the
                        // second-last sample.
                        aEndSamples[i] = 2 * dLastSample - dAux;
                    }
                    else
                    {
                        aEndSamples[i] = dLastCalculated;
                    }
                    dLastCalculated = aEndSamples[i];
                }
                if (i < nEndArrayLength)
                {
                    // When the source is shorter than the end array, the remainder repeats the
                    // last padded value.
                    for (; i < nEndArrayLength; i++)
                    {
                        aEndSamples[i] = dLastCalculated;
                    }
                }
            }
            else
            {
                for (int i = 0; i < nEndArrayLength; i++)
                {
                    aEndSamples[i] = 0;
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// gets the Gain from a string like Gain = xxx.
        /// </summary>
        /// <param name="cGain">The string to extract the Gain</param>
        /// <returns>the gain found or double.NaN if the string is empty</returns>
        private double GetGain(string cGain)
        {
            if (string.IsNullOrEmpty(cGain))
            {
                return Double.NaN;
            }
            int nPos = cGain.IndexOf("=");
            if (nPos > -1)
            {
                cGain = cGain.Substring(nPos + 1);
            }
            return Double.Parse(cGain);
        }

        /// <summary>
        /// gets an int value from a string like SModel = xxxx. 
        /// </summary>
        /// <param name="cInput">the string to extract the value</param>
        /// <returns>the int value of the string or 0 if the string is empty</returns>
        private int GetIntegerValue(string cInput)
        {
            if (string.IsNullOrEmpty(cInput))
            {
                return 0;
            }
            int nPos = cInput.IndexOf("=");
            if (nPos > -1)
            {
                cInput = cInput.Substring(nPos + 1);
            }
            return int.Parse(cInput);
        }

        /// <summary>
        /// Read a double from the streamReader by reading a line from the file.
        /// </summary>
        /// <param name="re">The streamReader where to read from</param>
        /// <param name="dDoubleVal">The value read as a d output value</param>
        /// <returns>true if the value could be read or false if there was an error.</returns>
        private bool ReadDouble(StreamReader re, out double dDoubleVal)
        {
            dDoubleVal = Double.NaN;
            string tmp = re.ReadLine();
            if (string.IsNullOrEmpty(tmp))
            {
                return false;
            }
            try
            {
                dDoubleVal = Double.Parse(tmp);
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// generates an array of Frequencies according to band partition.
        /// </summary>
        /// <param name="dFs">The Sampling frequency</param>
        /// <param name="aFreq">The frequency array</param>
        private void GetFrequencies(double dFs, out double[] aFreq)
        {
            int nNumberofDecades = 18;
            double[] coefs = new double[20] { 1,
                                              1.12201845,
                                              1.25892541,
                                              1.41253754,
                                              1.58489319,
                                              1.77827941,
                                              1.99526231,
                                              2.23872114,
                                              2.51188643,
                                              2.81838293,
                                              3.16227766,
                                              3.54813389,
                                              3.98107171,
                                              4.46683592,
                                              5.01187234,
                                              5.62341325,
                                              6.30957344,
                                              7.07945784,
                                              7.94328235,
                                              8.91250938 };

            int nNumberofValues = 20 * nNumberofDecades;
            double d;
            int count = 0;
            // test how many entries go beyond the niquist frequency
            for (int i = 0; i < nNumberofValues; i++)
            {
                // Each block of 20 entries covers one decade; every further block multiplies by
                // another 10, so entry i is coefs[i % 20] times 10 to the power i / 20.
                d = coefs[i % 20];

                if (i >= 20)
                {
                    d *= 10;
                }
                if (i >= 40)
                {
                    d *= 10;
                }
                if (i >= 60)
                {
                    d *= 10;
                }
                if (i >= 80)
                {
                    d *= 10;
                }
                if (i >= 100)
                {
                    d *= 10;
                }
                if (i >= 120)
                {
                    d *= 10;
                }
                if (i >= 140)
                {
                    d *= 10;
                }
                if (i >= 160)
                {
                    d *= 10;
                }
                if (i >= 180)
                {
                    d *= 10;
                }
                if (i >= 200)
                {
                    d *= 10;
                }
                if (i >= 220)
                {
                    d *= 10;
                }
                if (i >= 240)
                {
                    d *= 10;
                }
                if (i >= 260)
                {
                    d *= 10;
                }
                if (i >= 280)
                {
                    d *= 10;
                }
                if (i >= 300)
                {
                    d *= 10;
                }
                if (i >= 320)
                {
                    d *= 10;
                }
                if (i >= 340)
                {
                    d *= 10;
                }

                // A value that lands exactly on Nyquist is pulled down by Fs / 1000 so it is still
                // kept; at Fs = 20000 the entry 10000 becomes 9980 and is counted, and 11220.18
                // stops the scan, giving 81 frequencies.
                if (d == dFs / 2)
                {
                    d = dFs / 2 - dFs / 1000;
                }

                // Values are increasing, so the first one at or beyond Nyquist ends the list.
                if (d >= dFs / 2)
                {
                    break;
                }
                count++;
            }

            // The array is sized by the first pass; the second pass must produce the same sequence
            // and stop at the same place.
            aFreq = new double[count];
            // now fill just the valid ones
            count = 0;
            for (int i = 0; i < nNumberofValues; i++)
            {
                d = coefs[i % 20];

                if (i >= 20)
                {
                    d *= 10;
                }
                if (i >= 40)
                {
                    d *= 10;
                }
                if (i >= 60)
                {
                    d *= 10;
                }
                if (i >= 80)
                {
                    d *= 10;
                }
                if (i >= 100)
                {
                    d *= 10;
                }
                if (i >= 120)
                {
                    d *= 10;
                }
                if (i >= 140)
                {
                    d *= 10;
                }
                if (i >= 160)
                {
                    d *= 10;
                }
                if (i >= 180)
                {
                    d *= 10;
                }
                if (i >= 200)
                {
                    d *= 10;
                }
                if (i >= 220)
                {
                    d *= 10;
                }
                if (i >= 240)
                {
                    d *= 10;
                }
                if (i >= 260)
                {
                    d *= 10;
                }
                if (i >= 280)
                {
                    d *= 10;
                }
                if (i >= 300)
                {
                    d *= 10;
                }
                if (i >= 320)
                {
                    d *= 10;
                }
                if (i >= 340)
                {
                    d *= 10;
                }

                if (d == dFs / 2)
                {
                    d = dFs / 2 - dFs / 1000;
                }

                if (d >= dFs / 2)
                {
                    break;
                }
                aFreq[i] = d;
            }
        }

        /// <summary>
        /// Computes the X(z) for the its zeros and Y(z) for the its poles at dFreq with Sampling dFs
        /// and computes the frequency response of the filter 
        /// </summary>
        /// <param name="dFreq">the frequency in which the freq. response should be computed</param>
        /// <param name="aZeros">the array with the filter zeros</param>
        /// <param name="aPoles">the array with the filter poles</param>
        /// <param name="dFs">the sampling frequency</param>
        /// <returns></returns>
        private Complex ComputeComplexVal(double dFreq, double[] aZeros, double[] aPoles, double dFs)
        {
            // Lengths come from the member arrays, not the parameters, so the parameters must be
            // at least as long as m_aZeros and m_aPoles.
            int nNZ = this.m_aZeros.Length;
            int nNP = this.m_aPoles.Length;

            Complex[] y = new Complex[nNZ];
            Complex[] x = new Complex[nNP];
            double dAngleT;
            Complex ctZ;

            for (int i = 0; i < nNZ; i++)
            {
                y[i] = new Complex(aZeros[i]);
            }

            for (int i = 0; i < nNP; i++)
            {
                // The pole values are negated again, undoing the sign applied by the caller.
                x[i] = new Complex(- aPoles[i]);
            }
            // convert the frequency in an radian angle
            dAngleT = 2 * Math.PI * dFreq / dFs;
            // computes and Ctz=exp(j.dAngleT)
            ctZ = Complex.Expj(dAngleT);
            // computes the X(z) for the zeros and the Y(z) for the poles at z=ctZ
            return Complex.Evaluate(y, nNZ, x, nNP, ctZ);
        }

        /// <summary>
        /// Calculates the Frequency and Phase response for a pair of zeros-poles array for a sampling frequency
        /// </summary>
        /// <param name="aZeros">the array with the filter Zeros</param>
        /// <param name="aPoles">the array with the filter poles</param>
        /// <param name="dFs">The sampling frequency</param>
        /// <param name="aFreq">The frequency array output</param>
        /// <param name="aMagnitude">The magnitude array output</param>
        /// <param name="aPhase">The phase array output</param>
        /// <returns></returns>
        private bool CalcFreqAndPhaseResponse(double[] aZeros, double[] aPoles, double dFs, out double[] aFreq, out double[] aMagnitude, out double[] aPhase)
        {
            //  compute the frequency-pahse-magnitude arrays
            GetFrequencies(dFs, out aFreq);
            int nSize = aFreq.Length;
            aMagnitude = new double[nSize];
            aPhase = new double[nSize];
            double dAux;
            Complex my_rv;

            // create some temporary storage
            int nNP = aPoles.Length;

            double[] xAr = new double[nNP];
            
            for (int i = 0; i < nNP; i++)
            {
                // Poles are reversed and negated back into the order and sign used in the file.
                xAr[i] = -aPoles[nNP - i - 1];
            }
            double dMax = Double.MinValue;
            for (int j = 0; j < aFreq.Length; j++)
            {
                my_rv = ComputeComplexVal(aFreq[j], aZeros, xAr, dFs);

                dAux = Complex.Hypot(my_rv);
                // Phase is reported in cycles (radians / 2 pi); below 1e-20 the phase is undefined
                // and -1 marks it.
                if (dAux > 1e-20)
                {
                    double dPhase = Complex.atan2(my_rv);
                    aPhase[j] = dPhase / (2 * Math.PI);
                }
                else
                {
                    aPhase[j] = -1;
                }
                // A forward-backward filter has the squared magnitude and zero phase, so the
                // display follows that.
                if (m_bFilterPhaseless)
                {
                    dAux *= dAux;
                    aPhase[j] = 0;
                }
                if (dAux > dMax)
                {
                    dMax = dAux;
                }
                aMagnitude[j] = dAux;
            }

            // find the maximum from the valid range
            double d_max = dMax;

            if (m_Filtertype == perFilterType.Chebyshev_I)
            {
                // search our own maximum
                if (m_FiterShape == perFilterShape.LowPass || m_FiterShape == perFilterShape.BandStop)
                {
                    d_max = aMagnitude[0];
                }
                else if (m_FiterShape == perFilterShape.HighPass)
                {
                    d_max = aMagnitude[aMagnitude.Length - 1];
                }
                else
                {
                    // For band pass the reference is the geometric centre of the two cutoffs, for
                    // example 200 and 400 Hz give about 282.8 Hz; if no listed frequency lies
                    // above it, index 0 is used.
                    double dMin = (Math.Log10(m_dCutOffUpperFrequency) + Math.Log10(m_dCutOffFrequency)) / 2.0;
                    double dCenter = Math.Pow(10.0, dMin);
                    int nCenterIndex = 0;
                    for (int j = 0; j < aFreq.Length; j++)
                    {
                        if (aFreq[j] > dCenter)
                        {
                            nCenterIndex = j;
                            break;
                        }
                    }
                    d_max = aMagnitude[nCenterIndex];
                }
                // A zero reference would divide by zero, so the overall maximum is used instead.
                if (d_max == 0)
                {
                    d_max = dMax;
                }
            }
            // normalize
            for (int j = 0; j < aFreq.Length; j++)
            {
                // After this the reference frequency has magnitude 1; for other filter types the
                // largest value is 1.
                aMagnitude[j] = aMagnitude[j] / d_max;
            }
            return true;
        }

        /// <summary>
        /// helper method to test the step and impluse response of the filtering
        /// </summary>
        /// <param name="xv"></param>
        /// <param name="nZeros"></param>
        private void shiftdown(double[] xv, int nZeros)
        {
            for (int i = 0; i < nZeros; i++)
            {
                // Moves every value one slot toward index 0; the last slot keeps its old value
                // until the caller overwrites it.
                if ((i + 1) < xv.Length)
                    xv[i] = xv[i + 1];
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Called after Dispose().
        /// </summary>
        /// <param name="isDisposing"><c>true</c> when Dispose() called, <c>false</c> when it is finalized.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (m_bDisposed)
            {
                return;
            }

            // Only the flag is set; the class holds nothing else to release here.
            m_bDisposed = true;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Defaults describe a second-order Butterworth at 20000 Hz sampling with cutoffs 200 and
        /// 400 Hz.
        /// </summary>
        private int m_nFilterOrder = 2;

        private double m_dGain = 0;
        private double m_dSamplingFrequency = 20000;

        private double m_dCutOffFrequency = 200;

        private double m_dCutOffUpperFrequency = 400;

        private perFilterType m_Filtertype = perFilterType.Butterworth;

        private bool m_bFilterPhaseless = false;
        private double m_dRipple = 1;

        // number zeros = forder + 1
        private int m_NumberOfZeros = 3;

        // number poles = porder + 1
        private int m_NumberOfPoles = 3;

        private perFilterShape m_FiterShape;

        private double[] m_aPoles;

        private double[] m_aZeros;

        private Complex[] m_aZerosZPlane;

        private Complex[] m_aPolesZPlane;
        #endregion

        #region Private

        /// <summary>
        /// whether the instance has already been disposed
        /// </summary>
        private bool m_bDisposed;
        #endregion
    }


}
