namespace Perception.FFT
{
    using System;
    using System.Numerics;
    using MathNet.Numerics;
    using MathNet.Numerics.IntegralTransforms;

    /// <summary>
    /// The windows and the transform of the spectral display's frames.
    /// </summary>
    public static class FFTCalculator
    {
        /// <summary>
        /// The weights of the window for a frame of size samples (periodic form, for spectra).
        /// </summary>
        public static double[] GetWindow(FFTWindow window, int size)
        {
            switch (window)
            {
                case FFTWindow.Hanning:
                    return Cosine(size, 0.5, 0.5);
                case FFTWindow.Hamming:
                    return Cosine(size, 0.54, 0.46);
                case FFTWindow.Flattop:
                    return Cosine(size, 0.21557895, 0.41663158, 0.277263158, 0.083578947, 0.006947368);
                case FFTWindow.Flattop_HFT70:
                    return Cosine(size, 1.0, 1.90796, 1.07349, 0.18199);
                case FFTWindow.Blackman:
                    return Cosine(size, 0.42, 0.5, 0.08);
                case FFTWindow.BlackmanLinear:
                    return Cosine(size, 7938.0 / 18608.0, 9240.0 / 18608.0, 1430.0 / 18608.0);
                case FFTWindow.BlackmanPeak:
                    return Cosine(size, 0.35875, 0.48829, 0.14128, 0.01168);
                case FFTWindow.KaiserBessel:
                    return Kaiser(size, 3.0 * Math.PI);
                default:
                    var w = new double[size];
                    for (int i = 0; i < size; i++)
                    {
                        w[i] = 1.0;
                    }
                    return w;
            }
        }

        /// <summary>
        /// The single-sided auto power (RMS value squared) of the lines 0 to N/2-1 of the windowed
        /// samples: a sine of amplitude A on a line gives A²/2 there, a constant c gives c² on line 0.
        /// </summary>
        public static double[] AutoPower(double[] samples, double[] window)
        {
            int n = samples.Length;
            if (n < 2 || window.Length != n)
            {
                throw new ArgumentException("The frame needs at least two samples and a window of its size.");
            }
            var buffer = new Complex[n];
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                buffer[i] = new Complex(samples[i] * window[i], 0);
                sum += window[i];
            }
            Fourier.Forward(buffer, FourierOptions.NoScaling);

            var lines = new double[n / 2];
            double norm = 1.0 / (sum * sum);
            for (int k = 0; k < lines.Length; k++)
            {
                double power = buffer[k].Real * buffer[k].Real + buffer[k].Imaginary * buffer[k].Imaginary;
                lines[k] = (k == 0 ? 1.0 : 2.0) * power * norm;
            }
            return lines;
        }

        /// <summary>
        /// The auto power of the frames of frameSize samples from the start of samples on, each
        /// frameSize·(1 - overlap) samples after the one before, as many as fit, combined by the
        /// averager; null when not one frame fits. lastFrameStart is the index of the last
        /// frame's first sample.
        /// </summary>
        public static double[] AutoPower(double[] samples, int frameSize, double overlap, FFTWindow window, SpectrumAverager averager, out int lastFrameStart)
        {
            lastFrameStart = -1;
            if (samples == null || frameSize < 2 || samples.Length < frameSize)
            {
                return null;
            }
            int hop = Math.Max(1, (int)Math.Round(frameSize * (1.0 - Math.Max(0.0, overlap))));
            var weights = GetWindow(window, frameSize);
            var frame = new double[frameSize];
            double[] result = null;
            for (int start = 0; start + frameSize <= samples.Length; start += hop)
            {
                Array.Copy(samples, start, frame, 0, frameSize);
                result = averager.Add(AutoPower(frame, weights));
                lastFrameStart = start;
            }
            return result;
        }

        /// <summary>
        /// The equivalent noise bandwidth of the window in hertz: the auto power of noise divided
        /// by it gives its density.
        /// </summary>
        public static double NoiseBandwidth(double[] window, double sampleRate)
        {
            double sum = 0, squares = 0;
            foreach (var w in window)
            {
                sum += w;
                squares += w * w;
            }
            return sampleRate * squares / (sum * sum);
        }

        private static double[] Cosine(int size, params double[] a)
        {
            var w = new double[size];
            for (int i = 0; i < size; i++)
            {
                double z = 2.0 * Math.PI * i / size;
                double value = 0;
                for (int k = 0; k < a.Length; k++)
                {
                    value += ((k & 1) == 0 ? a[k] : -a[k]) * Math.Cos(k * z);
                }
                w[i] = value;
            }
            return w;
        }

        private static double[] Kaiser(int size, double beta)
        {
            var w = new double[size];
            double norm = SpecialFunctions.BesselI0(beta);
            for (int i = 0; i < size; i++)
            {
                double r = 2.0 * i / size - 1.0;
                w[i] = SpecialFunctions.BesselI0(beta * Math.Sqrt(Math.Max(0.0, 1.0 - r * r))) / norm;
            }
            return w;
        }
    }
}
