/*
 * Builds the formula operations of one region and collects them in order. Every builder method
 * ends in Create, which asks the factory whether it supports the formula and returns null if not.
 * Add then names and groups the result, and Append records only real operations, so an unsupported
 * formula leaves nothing in Operations while its null return can flow into the inputs of later
 * formulas. The averaging and fluctuation helpers derive names and groups through GetDerivedName,
 * and the *Items variants collect results in a ref list that is created on first use. Callers add
 * region start, content and region end in order, copy Operations, then dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Perception.Core.Diagnostics;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// Builds the operations of one formula region through the factory of a formula database.
    /// Each Add* creates one operation (CreateOperation of its PWFormulas with the inputs as
    /// given), names it, puts it in the given group and appends it to Operations; each Create*
    /// creates the operation only, as an unnamed part of another expression. Averaged and
    /// fluctuation values are named after their input: "X.P" in group "X" gives "X.Average.P"
    /// in group "X.Average" (standard deviations end in "_stddev").
    /// </summary>
    internal class GenericFormulaHelper : IDisposable
    {
        /// <summary>
        /// The characters of a separator comment line.
        /// </summary>
        internal enum Seperators
        {
            /// <summary>
            /// Each value selects the character AddCommentSeperator repeats.
            /// </summary>
            asterix,
            equals,
            dash
        }

        /// <summary>
        /// Every separator comment line is exactly this many characters long.
        /// </summary>
        private const int SEPERATOR_LENGTH = 80;

        /// <summary>
        /// Cleared by Dispose, after which every Create returns null and nothing more is added.
        /// </summary>
        private IPWFormulaFactory _factory;
        private List<IPWFormulaOperation> _operations = new List<IPWFormulaOperation>();

        public GenericFormulaHelper(IPWFormulaFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// The operations added so far, in order.
        /// </summary>
        internal IReadOnlyList<IPWFormulaOperation> Operations => _operations;

        /// <summary>
        /// True when the factory builds real-time (RTFDB) formulas.
        /// </summary>
        internal bool IsRTFDB => _factory?.IsRTFDB == true;

        #region Operation properties

        /// <summary>
        /// Sets unit, storage, colour and scaling of an operation; inputs that are no operation
        /// (constants, links, channels) and null are left alone.
        /// </summary>
        internal static void SetOperationProperties(IPWFormulaInput input, string unit, bool storeFlag, Color color, double scalingFactor = 1.0)
        {
            // The scaling factor is reset to 1.0 unless a value is passed.
            if (input is IPWFormulaOperation operation)
            {
                operation.Units = unit;
                operation.StorageEnabled = storeFlag;
                operation.Color = color;
                operation.ScalingFactor = scalingFactor;
            }
        }

        /// <summary>
        /// Gives target the unit, storage, colour and scaling of source (an averaged value those of
        /// the value it averages).
        /// </summary>
        internal static void CopyOperationProperties(IPWFormulaInput target, IPWFormulaInput source)
        {
            // Both sides must be operations; otherwise the target keeps its own properties.
            if (target is IPWFormulaOperation to && source is IPWFormulaOperation from)
            {
                to.Units = from.Units;
                to.StorageEnabled = from.StorageEnabled;
                to.Color = from.Color;
                to.ScalingFactor = from.ScalingFactor;
            }
        }

        /// <summary>
        /// Copies item by item (an averaged list from the list it averages); extra items of either
        /// list are left alone.
        /// </summary>
        internal static void CopyOperationProperties(IReadOnlyList<IPWFormulaInput> targets, IReadOnlyList<IPWFormulaInput> sources)
        {
            if (targets == null || sources == null)
            {
                return;
            }
            // The loop stops at the shorter list; for example, three targets and two sources copy
            // only the first two.
            for (int i = 0; i < targets.Count && i < sources.Count; i++)
            {
                CopyOperationProperties(targets[i], sources[i]);
            }
        }

        #endregion

        #region Comments and regions

        internal void AddComment(string comment)
        {
            // Nothing is appended if the factory does not support comments.
            Append(Create(PWFormulas.Comment, new FormulaStringInput(comment)));
        }

        internal void AddCommentSeperator(Seperators seperator)
        {
            // asterix gives '*', equals gives '=', and any other value '-'; for example, equals
            // gives a line of 80 '=' characters.
            char c = seperator == Seperators.asterix ? '*' : seperator == Seperators.equals ? '=' : '-';
            AddComment(new string(c, SEPERATOR_LENGTH));
        }

        internal void AddRegionStart(string region)
        {
            // RegionStart and RegionEnd each take the region's name as a string input; callers
            // pass the same name to both.
            Append(Create(PWFormulas.RegionStart, new FormulaStringInput(region)));
        }

        internal void AddRegionEnd(string region)
        {
            Append(Create(PWFormulas.RegionEnd, new FormulaStringInput(region)));
        }

        /// <summary>
        /// Appends operations built elsewhere (a cycle provider's); null adds nothing.
        /// </summary>
        internal void AddOperations(IReadOnlyList<IPWFormulaOperation> operations)
        {
            // Every operation is appended as given, so names and groups set elsewhere are kept.
            if (operations == null)
            {
                return;
            }
            foreach (IPWFormulaOperation operation in operations)
            {
                Append(operation);
            }
        }

        #endregion

        #region Aliases and arithmetic

        /// <summary>
        /// The three overloads differ only in the input: an existing formula, a numerical constant,
        /// or an expression string.
        /// </summary>
        internal IPWFormulaInput AddAlias(string name, string group, IPWFormulaInput input) => Add(PWFormulas.Alias, name, group, input);

        internal IPWFormulaInput AddAlias(string name, string group, double value) => Add(PWFormulas.Alias, name, group, new FormulaNumericalInput(value));

        internal IPWFormulaInput AddAlias(string name, string group, string expression) => Add(PWFormulas.Alias, name, group, new FormulaStringInput(expression));

        /// <summary>
        /// A reference by name to a formula that another region defines.
        /// </summary>
        internal IPWFormulaInput CreateAlias(string name, string group) => new FormulaLink(name);

        /// <summary>
        /// PI takes no inputs and is not added to Operations.
        /// </summary>
        internal IPWFormulaInput CreatePI() => Create(PWFormulas.PI);

        /// <summary>
        /// The inputs reach the factory in the order given, which matters for Subtract and Divide.
        /// </summary>
        internal IPWFormulaInput AddSum(string name, string group, params IPWFormulaInput[] inputs) => Add(PWFormulas.Add, name, group, inputs);

        internal IPWFormulaInput CreateSum(params IPWFormulaInput[] inputs) => Create(PWFormulas.Add, inputs);

        internal IPWFormulaInput AddSubtract(string name, string group, params IPWFormulaInput[] inputs) => Add(PWFormulas.Subtract, name, group, inputs);

        internal IPWFormulaInput CreateSubtract(params IPWFormulaInput[] inputs) => Create(PWFormulas.Subtract, inputs);

        internal IPWFormulaInput AddMultiplication(string name, string group, params IPWFormulaInput[] inputs) => Add(PWFormulas.Multiply, name, group, inputs);

        internal IPWFormulaInput CreateMultiplication(params IPWFormulaInput[] inputs) => Create(PWFormulas.Multiply, inputs);

        /// <summary>
        /// The factor is the first input and the value the second; for example,
        /// CreateMultiplication(2, x) builds Multiply(2, x).
        /// </summary>
        internal IPWFormulaInput CreateMultiplication(double factor, IPWFormulaInput input) => Create(PWFormulas.Multiply, new FormulaNumericalInput(factor), input);

        internal IPWFormulaInput AddDivide(string name, string group, IPWFormulaInput dividend, IPWFormulaInput divisor) => Add(PWFormulas.Divide, name, group, dividend, divisor);

        /// <summary>
        /// The divisor becomes a numerical constant; for example, AddDivide("X.Q", "X", p, 1000)
        /// adds Divide(p, 1000) named "X.Q".
        /// </summary>
        internal IPWFormulaInput AddDivide(string name, string group, IPWFormulaInput dividend, double divisor) => Add(PWFormulas.Divide, name, group, dividend, new FormulaNumericalInput(divisor));

        internal IPWFormulaInput CreateDivide(params IPWFormulaInput[] inputs) => Create(PWFormulas.Divide, inputs);

        internal IPWFormulaInput CreateDivide(IPWFormulaInput dividend, double divisor) => Create(PWFormulas.Divide, dividend, new FormulaNumericalInput(divisor));

        internal IPWFormulaInput AddSqrt(string name, string group, IPWFormulaInput input) => Add(PWFormulas.Sqrt, name, group, input);

        internal IPWFormulaInput AddCosine(string name, string group, IPWFormulaInput input) => Add(PWFormulas.Cosine, name, group, input);

        internal IPWFormulaInput AddRadiansToDegrees(string name, string group, IPWFormulaInput input) => Add(PWFormulas.RadiansToDegrees, name, group, input);

        internal IPWFormulaInput CreateRadiansToDegrees(IPWFormulaInput input) => Create(PWFormulas.RadiansToDegrees, input);

        #endregion

        #region Cycle functions

        /// <summary>
        /// The eight inputs are passed in exactly this order, which the factory's CycleDetector
        /// operation receives as its input array.
        /// </summary>
        internal IPWFormulaInput AddCycleDetector(string name, string group, IPWFormulaInput source, IPWFormulaInput cycles, IPWFormulaInput level, IPWFormulaInput hysteresis, IPWFormulaInput holdOff, IPWFormulaInput direction, IPWFormulaInput timeout, IPWFormulaInput hysteresisMode)
            => Add(PWFormulas.CycleDetector, name, group, source, cycles, level, hysteresis, holdOff, direction, timeout, hysteresisMode);

        internal IPWFormulaInput AddCycleEvent(string name, string group, params IPWFormulaInput[] inputs) => Add(PWFormulas.CycleEvent, name, group, inputs);

        internal IPWFormulaInput AddCycleInterval(string name, string group, params IPWFormulaInput[] inputs) => Add(PWFormulas.CycleInterval, name, group, inputs);

        /// <summary>
        /// Each cycle function takes the cycle signal as an input, usually the output of
        /// AddCycleDetector or a link to it.
        /// </summary>
        internal IPWFormulaInput AddCycleFrequency(string name, string group, IPWFormulaInput cycles) => Add(PWFormulas.CycleFrequency, name, group, cycles);

        internal IPWFormulaInput AddCycleRMS(string name, string group, IPWFormulaInput input, IPWFormulaInput cycles) => Add(PWFormulas.CycleRMS, name, group, input, cycles);

        internal IPWFormulaInput AddCycleMean(string name, string group, IPWFormulaInput input, IPWFormulaInput cycles) => Add(PWFormulas.CycleMean, name, group, input, cycles);

        internal IPWFormulaInput AddCycleRPM(string name, string group, IPWFormulaInput angle, IPWFormulaInput cycles) => Add(PWFormulas.CycleRPM, name, group, angle, cycles);

        internal IPWFormulaInput AddCycleFundamentalRMS(string name, string group, IPWFormulaInput input, IPWFormulaInput cycles, IPWFormulaInput minimumFrequency)
            => Add(PWFormulas.CycleFundamentalRMS, name, group, input, cycles, minimumFrequency);

        internal IPWFormulaInput AddCycleFundamentalPhase(string name, string group, IPWFormulaInput input1, IPWFormulaInput input2, IPWFormulaInput cycles, IPWFormulaInput minimumFrequency)
            => Add(PWFormulas.CycleFundamentalPhase, name, group, input1, input2, cycles, minimumFrequency);

        /// <summary>
        /// Same inputs as AddCycleFundamentalPhase, but unnamed and not appended, for use inside
        /// another expression.
        /// </summary>
        internal IPWFormulaInput CreateCycleFundamentalPhase(IPWFormulaInput input1, IPWFormulaInput input2, IPWFormulaInput cycles, IPWFormulaInput minimumFrequency)
            => Create(PWFormulas.CycleFundamentalPhase, input1, input2, cycles, minimumFrequency);

        internal IPWFormulaInput AddCycleHarmonicsIEC61000(string name, string group, IPWFormulaInput input, IPWFormulaInput cycles, IPWFormulaInput ratedFrequency)
            => Add(PWFormulas.CycleHarmonicsIEC61000, name, group, input, cycles, ratedFrequency);

        internal IPWFormulaInput AddHWFilter(string name, string group, IPWFormulaInput input, IPWFormulaInput filterType, IPWFormulaInput cutOffFrequency)
            => Add(PWFormulas.HWFilter, name, group, input, filterType, cutOffFrequency);

        /// <summary>
        /// The component index is wrapped as a numerical constant after the three phases.
        /// </summary>
        internal IPWFormulaInput AddSpaceVectorTransformation(string name, string group, IPWFormulaInput phase1, IPWFormulaInput phase2, IPWFormulaInput phase3, int component)
            => Add(PWFormulas.SpaceVectorTransformation, name, group, phase1, phase2, phase3, new FormulaNumericalInput(component));

        #endregion

        /// <summary>
        /// The cycles of input as an asynchronous boolean signal.
        /// </summary>
        internal IPWFormulaInput CreateAsyncBool(IPWFormulaInput input) => Create(PWFormulas.AsyncBool, input);

        /// <summary>
        /// Starts and stops the acquisition when the boolean signal has changed count times.
        /// </summary>
        internal IPWFormulaInput AddStartStopTriggerOnBooleanChange(string name, string group, IPWFormulaInput booleanSignal, IPWFormulaInput count)
            => Add(PWFormulas.StartStopTriggerOnBooleanChange, name, group, booleanSignal, count);

        #region Efficiency

        /// <summary>
        /// The power inputs are passed in the order in, then out; swapping the arguments swaps them
        /// in the formula.
        /// </summary>
        internal IPWFormulaInput AddEfficiencyMode(string name, string group, IPWFormulaInput powerIn, IPWFormulaInput powerOut) => Add(PWFormulas.EfficiencyMode, name, group, powerIn, powerOut);

        internal IPWFormulaInput CreateEfficiencyValue(IPWFormulaInput powerIn, IPWFormulaInput powerOut, IPWFormulaInput mode) => Create(PWFormulas.EfficiencyValue, powerIn, powerOut, mode);

        internal IPWFormulaInput AddPowerLoss(string name, string group, IPWFormulaInput powerIn, IPWFormulaInput powerOut, IPWFormulaInput mode) => Add(PWFormulas.PowerLoss, name, group, powerIn, powerOut, mode);

        #endregion

        #region Averaging and fluctuation

        /// <summary>
        /// The mean of input over the averaging time (TimedMean) or, without a time, over a number
        /// of samples (NumSamplesMean); null when neither is given, that is when the diagram
        /// averages no formulas.
        /// </summary>
        internal IPWFormulaInput AddAverageMean(IPWFormulaInput input, string group, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput skip)
            => AddMean(input, group, PowerWizardStrings.AVERAGE_GROUP_PREFIX, time, totalSamples, skip);

        /// <summary>
        /// Same null rules as AddAverageMean; the Bessel compensation input comes between the
        /// sample count and skip.
        /// </summary>
        internal IPWFormulaInput AddAverageStdDev(IPWFormulaInput input, string group, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput besselCompensation, IPWFormulaInput skip)
            => AddStdDev(input, group, PowerWizardStrings.AVERAGE_GROUP_PREFIX, time, totalSamples, besselCompensation, skip);

        /// <summary>
        /// Identical to the averaging pair except for the fluctuation group prefix, so averaged and
        /// fluctuation values of one input land in different groups.
        /// </summary>
        internal IPWFormulaInput AddFluctuationMean(IPWFormulaInput input, string group, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput skip)
            => AddMean(input, group, PowerWizardStrings.FLUCTUATION_GROUP_PREFIX, time, totalSamples, skip);

        internal IPWFormulaInput AddFluctuationStdDev(IPWFormulaInput input, string group, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput besselCompensation, IPWFormulaInput skip)
            => AddStdDev(input, group, PowerWizardStrings.FLUCTUATION_GROUP_PREFIX, time, totalSamples, besselCompensation, skip);

        /// <summary>
        /// Adds the average of each item to results, in order; items that give none add nothing.
        /// </summary>
        internal void AddAverageMeanItems(IReadOnlyList<IPWFormulaInput> items, ref List<IPWFormulaInput> results, string group, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput skip)
        {
            // A null item list counts as empty. results may come in null and is created only when
            // a first result arrives, so a caller that gets no results still holds null.
            foreach (IPWFormulaInput item in items ?? new List<IPWFormulaInput>())
            {
                AddResult(ref results, AddAverageMean(item, group, time, totalSamples, skip));
            }
        }

        internal void AddAverageStdDevItems(IReadOnlyList<IPWFormulaInput> items, ref List<IPWFormulaInput> results, string group, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput besselCompensation, IPWFormulaInput skip)
        {
            foreach (IPWFormulaInput item in items ?? new List<IPWFormulaInput>())
            {
                AddResult(ref results, AddAverageStdDev(item, group, time, totalSamples, besselCompensation, skip));
            }
        }

        internal void AddFluctuationMeanItems(IReadOnlyList<IPWFormulaInput> items, ref List<IPWFormulaInput> results, string group, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput skip)
        {
            foreach (IPWFormulaInput item in items ?? new List<IPWFormulaInput>())
            {
                AddResult(ref results, AddFluctuationMean(item, group, time, totalSamples, skip));
            }
        }

        internal void AddFluctuationStdDevItems(IReadOnlyList<IPWFormulaInput> items, ref List<IPWFormulaInput> results, string group, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput besselCompensation, IPWFormulaInput skip)
        {
            foreach (IPWFormulaInput item in items ?? new List<IPWFormulaInput>())
            {
                AddResult(ref results, AddFluctuationStdDev(item, group, time, totalSamples, besselCompensation, skip));
            }
        }

        /// <summary>
        /// For a value that averaging would not change (a constant): while the formulas are
        /// averaged, its "average" is an alias of the value itself, so the averaged list keeps one
        /// entry per value.
        /// </summary>
        internal void AddLinkedMeanItem(IPWFormulaInput item, ref List<IPWFormulaInput> results, string group)
        {
            // Nothing is added unless averaging is an RTFDB mode, matching the *FormulaInput
            // links, which are null in other modes.
            if (item == null || !Preferences.Instance.AveragerSettings.Mode.IsRTFDBAveraging())
            {
                return;
            }
            // The alias gets the name and group an average would get; for example, a constant
            // "X.K" in group "X" gives the alias "X.Average.K" in group "X.Average".
            AddResult(ref results, Add(PWFormulas.Alias, GetDerivedName(item, group, PowerWizardStrings.AVERAGE_GROUP_PREFIX), group + "." + PowerWizardStrings.AVERAGE_GROUP_PREFIX, item));
        }

        private IPWFormulaInput AddMean(IPWFormulaInput input, string group, string prefix, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput skip)
        {
            // Without time and sample count there is nothing to average over. When both are given,
            // the time wins.
            if (input == null || (time == null && totalSamples == null))
            {
                return null;
            }
            string name = GetDerivedName(input, group, prefix);
            string derivedGroup = group + "." + prefix;
            return time != null
                ? Add(PWFormulas.TimedMean, name, derivedGroup, input, time, skip)
                : Add(PWFormulas.NumSamplesMean, name, derivedGroup, input, totalSamples, skip);
        }

        private IPWFormulaInput AddStdDev(IPWFormulaInput input, string group, string prefix, IPWFormulaInput time, IPWFormulaInput totalSamples, IPWFormulaInput besselCompensation, IPWFormulaInput skip)
        {
            if (input == null || (time == null && totalSamples == null))
            {
                return null;
            }
            // The suffix is appended after the derived name, so the mean and the standard
            // deviation of one input share a prefix and group.
            string name = GetDerivedName(input, group, prefix) + PowerWizardStrings.STDDEV_SUFFIX;
            string derivedGroup = group + "." + prefix;
            return time != null
                ? Add(PWFormulas.TimedStdDev, name, derivedGroup, input, time, besselCompensation, skip)
                : Add(PWFormulas.NumSamplesStdDev, name, derivedGroup, input, totalSamples, besselCompensation, skip);
        }

        /// <summary>
        /// "G.X" in group "G" with prefix "Average" gives "G.Average.X"; a name outside the group
        /// gives "G.Average." + name.
        /// </summary>
        private static string GetDerivedName(IPWFormulaInput input, string group, string prefix)
        {
            // The name comes from the operation, otherwise from the real-time expression,
            // otherwise it is empty.
            string name = (input as IPWFormulaOperation)?.Name ?? input.RealTimeExpression ?? string.Empty;
            // The group is stripped only from an ordinal "group." prefix; for example, "Y.Q" in
            // group "X" gives "X.Average.Y.Q". With a null or empty group nothing is stripped and
            // the result starts with a dot, as in ".Average.P".
            string rest = !string.IsNullOrEmpty(group) && name.StartsWith(group + ".", StringComparison.Ordinal) ? name.Substring(group.Length + 1) : name;
            return group + "." + prefix + "." + rest;
        }

        /// <summary>
        /// A null result is dropped without creating the list.
        /// </summary>
        private static void AddResult(ref List<IPWFormulaInput> results, IPWFormulaInput result)
        {
            if (result == null)
            {
                return;
            }
            if (results == null)
            {
                results = new List<IPWFormulaInput>();
            }
            results.Add(result);
        }

        #endregion

        #region Building

        private IPWFormulaInput Add(PWFormulas formula, string name, string group, params IPWFormulaInput[] inputs)
        {
            // A null from Create is still passed to Append, which ignores it, and then returned to
            // the caller.
            IPWFormulaInput input = Create(formula, inputs);
            if (input is IPWFormulaOperation operation)
            {
                operation.Name = name;
                operation.GroupName = group;
            }
            Append(input);
            return input;
        }

        /// <summary>
        /// Null when the factory is gone or does not support the formula.
        /// </summary>
        private IPWFormulaInput Create(PWFormulas formula, params IPWFormulaInput[] inputs)
        {
            if (_factory == null || !_factory.OperationSupported(formula))
            {
                // The condition holds when the factory is missing, so the assertion reports only
                // formulas the factory does not support.
                DiagnosticsLogger.Assert(_factory == null, "PW: formula " + formula + " is not supported by the formula factory");
                return null;
            }
            // A factory result that is not an IPWFormulaInput also becomes null.
            return _factory.CreateOperation(formula, inputs) as IPWFormulaInput;
        }

        private void Append(object operation)
        {
            // Takes object so factory results of any type can be passed; anything that is not an
            // operation, null included, is not recorded.
            if (operation is IPWFormulaOperation formulaOperation)
            {
                _operations.Add(formulaOperation);
            }
        }

        #endregion

        public void Dispose()
        {
            // The operations belong to the callers, who copy the list before the helper goes.
            _operations = new List<IPWFormulaOperation>();
            // Without a factory, every later Create returns null, so nothing can be added after
            // disposal.
            _factory = null;
        }
    }
}
