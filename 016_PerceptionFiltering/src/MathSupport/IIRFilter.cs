using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Filtering;
using NComplex = System.Numerics.Complex;

namespace Perception.MathSupport
{
    /// <summary>
    /// Designs a recursive (IIR) digital filter: a Butterworth, Bessel or Chebyshev I (passband ripple dRp in
    /// dB) analog prototype of order nOrder, turned into a low-, high-, band-pass or band-stop filter at the
    /// edge frequencies dLowFreq and dHighFreq (Hz) and mapped into the z-plane by the bilinear transform with
    /// prewarped edges. Band filters have twice nOrder poles.
    /// Results, each polynomial with the coefficient of z^i at index i:
    /// Zeros: the numerator's coefficients; Poles: the negated coefficients of the monic denominator (the
    /// last is -1), so that y[n] = x-sum / Gain + sum over k of Poles[N - k] * y[n - k]; both have N + 1
    /// entries. Gain: the numerator over the denominator at the passband reference (DC for low-pass and
    /// band-stop, fs/2 for high-pass, the centre frequency for band-pass), so that the filter passes it at 1.
    /// Zeros_Z_Domain and Poles_Z_Domain: the N roots of the numerator and of the denominator.
    /// </summary>
    public class IIRFilter
    {
        private DigitalFilter m_Filter;
        private double m_dFs;

        public IIRFilter()
        {
            m_Filter.FilterType = perFilterType.Butterworth;
            m_Filter.nOrder = 2;
        }

        public double[] Zeros { get; private set; }

        public double[] Poles { get; private set; }

        public double Gain { get; private set; }

        public Complex[] Zeros_Z_Domain { get; private set; }

        public Complex[] Poles_Z_Domain { get; private set; }

        public void SetFilterParameter(DigitalFilter filter, double dFs)
        {
            m_Filter = filter;
            m_dFs = dFs;
        }

        public void GenerateCoef()
        {
            NComplex[] prototype = PrototypePoles();

            // Edge frequencies prewarped for the bilinear transform s = (z - 1) / (z + 1).
            double wLow = Math.Tan(Math.PI * m_Filter.dLowFreq / m_dFs);
            double wHigh = Math.Tan(Math.PI * m_Filter.dHighFreq / m_dFs);
            double w0 = Math.Sqrt(wLow * wHigh);
            double bw = wHigh - wLow;

            var sPoles = new List<NComplex>();
            var zZeros = new List<NComplex>();
            NComplex zReference;
            switch (m_Filter.Shape)
            {
                case perFilterShape.LowPass:
                    sPoles.AddRange(prototype.Select(p => p * wHigh));
                    zZeros.AddRange(Enumerable.Repeat(new NComplex(-1, 0), prototype.Length));
                    zReference = NComplex.One;
                    break;
                case perFilterShape.HighPass:
                    sPoles.AddRange(prototype.Select(p => wLow / p));
                    zZeros.AddRange(Enumerable.Repeat(NComplex.One, prototype.Length));
                    zReference = new NComplex(-1, 0);
                    break;
                case perFilterShape.BandPass:
                    foreach (NComplex p in prototype)
                    {
                        sPoles.AddRange(QuadraticRoots(p * bw, w0));
                    }
                    zZeros.AddRange(Enumerable.Repeat(NComplex.One, prototype.Length));
                    zZeros.AddRange(Enumerable.Repeat(new NComplex(-1, 0), prototype.Length));
                    zReference = NComplex.FromPolarCoordinates(1, 2 * Math.Atan(w0));
                    break;
                default:
                    foreach (NComplex p in prototype)
                    {
                        sPoles.AddRange(QuadraticRoots(bw / p, w0));
                    }
                    NComplex notch = Bilinear(new NComplex(0, w0));
                    zZeros.AddRange(Enumerable.Repeat(notch, prototype.Length));
                    zZeros.AddRange(Enumerable.Repeat(NComplex.Conjugate(notch), prototype.Length));
                    zReference = NComplex.One;
                    break;
            }
            NComplex[] zPoles = sPoles.Select(Bilinear).ToArray();

            double[] numerator = Expand(zZeros);
            double[] denominator = Expand(zPoles);
            Zeros = numerator;
            Poles = denominator.Select(a => -a).ToArray();
            Gain = (Horner(numerator, zReference) / Horner(denominator, zReference)).Magnitude;
            Zeros_Z_Domain = zZeros.Select(Complex.From).ToArray();
            Poles_Z_Domain = zPoles.Select(Complex.From).ToArray();
        }

        /// <summary>
        /// Poles of the analog low-pass prototype with its edge at 1 rad/s (Chebyshev I: the end of the ripple
        /// band; Bessel: the -3 dB point).
        /// </summary>
        private NComplex[] PrototypePoles()
        {
            int n = m_Filter.nOrder;
            var poles = new NComplex[n];
            switch (m_Filter.FilterType)
            {
                case perFilterType.Butterworth:
                    for (int k = 0; k < n; k++)
                    {
                        poles[k] = NComplex.FromPolarCoordinates(1, Math.PI * (2 * k + n + 1) / (2 * n));
                    }
                    return poles;
                case perFilterType.Chebyshev_I:
                    double epsilon = Math.Sqrt(Math.Pow(10, m_Filter.dRp / 10) - 1);
                    double mu = Asinh(1 / epsilon) / n;
                    for (int k = 0; k < n; k++)
                    {
                        double theta = Math.PI * (2 * k + 1) / (2 * n);
                        poles[k] = new NComplex(-Math.Sinh(mu) * Math.Sin(theta), Math.Cosh(mu) * Math.Cos(theta));
                    }
                    return poles;
                case perFilterType.Bessel:
                    return BesselPoles(n);
                default:
                    throw new ArgumentException("Unknown filter type " + m_Filter.FilterType + ".");
            }
        }

        /// <summary>
        /// Roots of the reverse Bessel polynomial of order n, scaled so that the magnitude is -3 dB at 1 rad/s.
        /// </summary>
        private static NComplex[] BesselPoles(int n)
        {
            // Coefficient of s^k: (2n - k)! / (2^(n - k) k! (n - k)!), built from the one of s^n (1) downwards.
            var coefficients = new double[n + 1];
            coefficients[n] = 1;
            for (int k = n; k > 0; k--)
            {
                coefficients[k - 1] = coefficients[k] * (2 * n - k + 1) * k / (2.0 * (n - k + 1));
            }
            NComplex[] roots = PolynomialRoots(coefficients);

            // |H(jw)|^2 = b0^2 / |B(jw)|^2 falls with w: find the w where it is 1/2 and scale the roots by it.
            Func<double, double> attenuation = w => Horner(coefficients, new NComplex(0, w)).Magnitude / coefficients[0];
            double low = 0;
            double high = 1;
            while (attenuation(high) < Math.Sqrt(2))
            {
                high *= 2;
            }
            for (int i = 0; i < 100; i++)
            {
                double middle = (low + high) / 2;
                if (attenuation(middle) < Math.Sqrt(2))
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return roots.Select(r => r / low).ToArray();
        }

        /// <summary>
        /// All roots of a real polynomial (coefficient of s^i at index i, highest one not zero) by the
        /// Durand-Kerner iteration.
        /// </summary>
        private static NComplex[] PolynomialRoots(double[] coefficients)
        {
            int n = coefficients.Length - 1;
            double[] monic = coefficients.Select(c => c / coefficients[n]).ToArray();
            var roots = new NComplex[n];
            double radius = 1 + monic.Take(n).Max(c => Math.Abs(c));
            for (int i = 0; i < n; i++)
            {
                roots[i] = NComplex.FromPolarCoordinates(radius, 2 * Math.PI * i / n + 0.4);
            }
            for (int iteration = 0; iteration < 1000; iteration++)
            {
                double change = 0;
                for (int i = 0; i < n; i++)
                {
                    NComplex divisor = NComplex.One;
                    for (int j = 0; j < n; j++)
                    {
                        if (j != i)
                        {
                            divisor *= roots[i] - roots[j];
                        }
                    }
                    NComplex step = Horner(monic, roots[i]) / divisor;
                    roots[i] -= step;
                    change = Math.Max(change, step.Magnitude);
                }
                if (change < 1e-14)
                {
                    break;
                }
            }
            return roots;
        }

        /// <summary>
        /// The two roots p of p^2 - b p + w0^2 = 0: a prototype pole moved to both sides of the centre w0.
        /// </summary>
        private static NComplex[] QuadraticRoots(NComplex b, double w0)
        {
            NComplex root = NComplex.Sqrt(b * b - 4 * w0 * w0);
            return new[] { (b + root) / 2, (b - root) / 2 };
        }

        private static NComplex Bilinear(NComplex s)
        {
            return (1 + s) / (1 - s);
        }

        /// <summary>
        /// Coefficients of the product of (z - root) over all roots, lowest power first; conjugate pairs
        /// leave only real parts.
        /// </summary>
        private static double[] Expand(IList<NComplex> roots)
        {
            var coefficients = new NComplex[roots.Count + 1];
            coefficients[0] = NComplex.One;
            for (int r = 0; r < roots.Count; r++)
            {
                for (int i = r + 1; i > 0; i--)
                {
                    coefficients[i] = coefficients[i - 1] - roots[r] * coefficients[i];
                }
                coefficients[0] = -roots[r] * coefficients[0];
            }
            return coefficients.Select(c => c.Real).ToArray();
        }

        private static NComplex Horner(double[] coefficients, NComplex z)
        {
            NComplex sum = NComplex.Zero;
            for (int i = coefficients.Length - 1; i >= 0; i--)
            {
                sum = sum * z + coefficients[i];
            }
            return sum;
        }

        private static double Asinh(double x)
        {
            return Math.Log(x + Math.Sqrt(x * x + 1));
        }
    }
}
