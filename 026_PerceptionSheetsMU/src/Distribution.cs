/*
 * Exposes constant shape factors per distribution: Normal 1, Ushape 1/√2 ≈ 0.707, Rectangular 1/√3
 * ≈ 0.577 and Triangular 1/√6 ≈ 0.408, computed once in static readonly fields.
 */
using System;

namespace Perception.Sheets.MU
{
    public class Distribution
    {
        private static readonly double _normal = 1.0;
        public static double Normal { get { return _normal; } }

        private static readonly double _ushape = 1.0 / Math.Sqrt(2.0);
        public static double Ushape { get { return _ushape; } }

        private static readonly double _rectangular = 1.0 / Math.Sqrt(3.0);
        public static double Rectangular { get { return _rectangular; } }

        private static readonly double _triangular = 1.0 / Math.Sqrt(6.0);
        public static double Triangular { get { return _triangular; } }
    }
}
