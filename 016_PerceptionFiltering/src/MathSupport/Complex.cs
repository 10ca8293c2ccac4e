using System;

namespace Perception.MathSupport
{
    /// <summary>
    /// A complex number: a root of a filter in the z-plane, or a value of a transfer function.
    /// </summary>
    public struct Complex
    {
        private double m_dRe;
        private double m_dIm;

        public Complex(double dRe)
            : this(dRe, 0.0)
        {
        }

        public Complex(double dRe, double dIm)
        {
            m_dRe = dRe;
            m_dIm = dIm;
        }

        public double Re { get { return m_dRe; } }

        public double Im { get { return m_dIm; } }

        /// <summary>
        /// e^(j * dAngle): the point at dAngle radians on the unit circle.
        /// </summary>
        public static Complex Expj(double dAngle)
        {
            return new Complex(Math.Cos(dAngle), Math.Sin(dAngle));
        }

        /// <summary>
        /// The ratio of two polynomials at z: the coefficient at index i belongs to z^i; nZeros and
        /// nPoles are the numbers of coefficients of the numerator and the denominator.
        /// </summary>
        public static Complex Evaluate(Complex[] aZeros, int nZeros, Complex[] aPoles, int nPoles, Complex z)
        {
            return From(Polynomial(aZeros, nZeros, z) / Polynomial(aPoles, nPoles, z));
        }

        /// <summary>
        /// The magnitude.
        /// </summary>
        public static double Hypot(Complex c)
        {
            return c.ToNumerics().Magnitude;
        }

        /// <summary>
        /// The angle in radians, in (-pi, pi].
        /// </summary>
        public static double atan2(Complex c)
        {
            return Math.Atan2(c.m_dIm, c.m_dRe);
        }

        internal System.Numerics.Complex ToNumerics()
        {
            return new System.Numerics.Complex(m_dRe, m_dIm);
        }

        internal static Complex From(System.Numerics.Complex c)
        {
            return new Complex(c.Real, c.Imaginary);
        }

        private static System.Numerics.Complex Polynomial(Complex[] aCoefficients, int nCoefficients, Complex z)
        {
            // Horner's scheme from the highest power down.
            System.Numerics.Complex sum = System.Numerics.Complex.Zero;
            for (int i = nCoefficients - 1; i >= 0; i--)
            {
                sum = sum * z.ToNumerics() + aCoefficients[i].ToNumerics();
            }
            return sum;
        }
    }
}
