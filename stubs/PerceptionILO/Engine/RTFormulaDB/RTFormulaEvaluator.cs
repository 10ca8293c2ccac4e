// Stand-in for the acquisition engine (Perception.ILO): computes the deployed real-time formulas of a simulated
// mainframe sample by sample from its channels' signals. Arithmetic, trigonometric, comparison and logic
// operations are computed (comparisons and logic give 1 or 0); operations that need a history (integration,
// filters, cycle analysis, timers and the like) give NaN.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.ILO.Engine
{
    internal static class RTFormulaEvaluator
    {
        /// <summary>The value of an operation on its input values.</summary>
        internal static double Apply(CtrlRTFormulaDBOperation operation, IReadOnlyList<double> x)
        {
            double A(int i) => i < x.Count ? x[i] : double.NaN;
            double Bool(bool b) => b ? 1 : 0;
            bool True(double v) => !double.IsNaN(v) && v != 0;
            switch (operation)
            {
                case CtrlRTFormulaDBOperation.addition: return x.Sum();
                case CtrlRTFormulaDBOperation.subtraction: return A(0) - x.Skip(1).Sum();
                case CtrlRTFormulaDBOperation.multiplication: return x.Aggregate(1.0, (p, v) => p * v);
                case CtrlRTFormulaDBOperation.division: return x.Skip(1).Aggregate(A(0), (p, v) => p / v);
                case CtrlRTFormulaDBOperation.unaryMinus: return -A(0);
                case CtrlRTFormulaDBOperation.MOD: return A(0) % A(1);
                case CtrlRTFormulaDBOperation.AW_Abs: return Math.Abs(A(0));
                case CtrlRTFormulaDBOperation.eSqrt: return Math.Sqrt(A(0));
                case CtrlRTFormulaDBOperation.eSin: return Math.Sin(A(0));
                case CtrlRTFormulaDBOperation.CtrlRTFormulaDBOpCos: return Math.Cos(A(0));
                case CtrlRTFormulaDBOperation.CTRL_RTF_Operation_Tan: return Math.Tan(A(0));
                case CtrlRTFormulaDBOperation.CtrlRTFormulaDBOpAtan: return Math.Atan(A(0));
                case CtrlRTFormulaDBOperation.CtrlRTFormulaDBOpAtan2: return Math.Atan2(A(0), A(1));
                case CtrlRTFormulaDBOperation.CtrlRTFormulaDBOpDegreesToRadians: return A(0) * Math.PI / 180;
                case CtrlRTFormulaDBOperation.RAD_TO_DEGREES: return A(0) * 180 / Math.PI;
                case CtrlRTFormulaDBOperation.EQUAL: return Bool(A(0) == A(1));
                case CtrlRTFormulaDBOperation.RTFormulaDBOpNEqual: return Bool(A(0) != A(1));
                case CtrlRTFormulaDBOperation.RTFormulaDBOpGreater: return Bool(A(0) > A(1));
                case CtrlRTFormulaDBOperation.GREATER_EQUAL: return Bool(A(0) >= A(1));
                case CtrlRTFormulaDBOperation.RTFormulaDBOpLess: return Bool(A(0) < A(1));
                case CtrlRTFormulaDBOperation.RTFormulaDBOpLesseq: return Bool(A(0) <= A(1));
                case CtrlRTFormulaDBOperation.RTFormulaDBOpInsideBand: return Bool(A(0) >= A(1) && A(0) <= A(2));
                case CtrlRTFormulaDBOperation.RT_OUTSIDE_BANDOP: return Bool(A(0) < A(1) || A(0) > A(2));
                case CtrlRTFormulaDBOperation.AND: return Bool(x.All(True));
                case CtrlRTFormulaDBOperation.RT_OR_OP: return Bool(x.Any(True));
                case CtrlRTFormulaDBOperation.CRTFDB_OPERATION_BOOLEAN_XOR: return Bool(x.Count(True) % 2 == 1);
                case CtrlRTFormulaDBOperation.RT_NOT_OP: return Bool(!True(A(0)));
                default: return double.NaN;
            }
        }
    }

    /// <summary>A deployed, named formula as a channel of the mainframe's formula recorder.</summary>
    internal class FormulaChannel
    {
        internal FormulaChannel(string name, string units, double upper, double lower, Func<double, double> valueAt)
        {
            Name = name;
            Units = units;
            Upper = upper;
            Lower = lower;
            ValueAt = valueAt;
        }

        internal string Name { get; }
        internal string Units { get; }
        internal double Upper { get; }
        internal double Lower { get; }

        /// <summary>The formula's value at t seconds after the acquisition started.</summary>
        internal Func<double, double> ValueAt { get; }
    }
}
