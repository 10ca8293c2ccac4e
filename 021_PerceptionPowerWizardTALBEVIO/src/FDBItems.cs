/*
 * Turns formula operations requested through the formula factory into expression text for a
 * formula database, with one item class per operation. Every item derives from FDBItem, which
 * stores the factory and the input list and publishes its Expression as the post-processing
 * expression. An item used as another item's input is therefore referenced as "Formula.<name>"
 * when it is named, or inlined in parentheses when it is not. Function items emit "@Name ( a ; b
 * )" text, while arithmetic items join their inputs with operators. Cycle items look up their
 * cycle detector or reference channel through the factory while their Expression is built, and
 * only after that do they report through Resolved whether the lookup succeeded.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.FormulaDatabase;
using Perception.FormulaDatabase.StandardFunctions;
using Perception.FormulaDatabase.StandardFunctions.Cycle;
using Perception.FormulaDatabase.StandardFunctions.eDrive;
using Perception.ILO;
using Perception.PowerWizard.Interfaces;


namespace Perception.PowerWizard.TALBEVIO {
    #region TALBEVIOFunctionsUsed
    /// <summary>
    /// Passes its first input through unchanged and reports that input's channel, so span lookups
    /// such as those in FDBCycleDetector can see through an alias.
    /// </summary>
    internal class FDBAlias : FDBItem, IGHSChannelRelatedFormulaInput {
        public FDBAlias(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                // Resolves the single input to a name or an inlined expression via GetInputName;
                // any extra inputs are ignored.
                return GetInputName(this.Inputs[0]);
            }
        }

        /// <summary>
        /// The channel is looked up by the factory from the input's post-processing expression text
        /// rather than taken from the input object, so the result depends on the database
        /// recognising that text.
        /// </summary>
        IPWChannel IGHSChannelRelatedFormulaInput.Channel {
            get {
                return this.Parent.GetChannelFromExpression(this.Inputs[0].PostProcessingExpression);
            }
        }
    }

    /// <summary>
    /// Sums all inputs in order; with no inputs the expression is an empty string.
    /// </summary>
    internal class FDBAdd : FDBItem {
        public FDBAdd(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                // Example: inputs a, b and c give "a + b + c"; no parentheses are added beyond
                // those GetInputName puts around unnamed operations.
                if (this.Inputs.Length > 0) {
                    string expr = this.GetInputName(this.Inputs[0]);

                    for (int i = 1; i < this.Inputs.Length; i++) {
                        expr += " + " + this.GetInputName(this.Inputs[i]);
                    }

                    return expr;
                }
                else {
                    return string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Shared base for the cycle statistics items (FDBCycleMean, FDBCycleRMS, FDBCycleRPM,
    /// FDBCycleFrequency) whose call needs a cycle count taken from a cycle detector.
    /// </summary>
    internal abstract class FDBCycleBaseFunction : FDBFunction, IGHSCycleDependantFunction {
        public FDBCycleBaseFunction(string functionName, GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(functionName, parent, inputs) {
        }

        /// <summary>
        /// Reading this records whether a cycle detector was found, so Resolved reflects the most
        /// recent read; when no detector is found, the count falls back to the literal "1".
        /// </summary>
        protected string NumberOfCycles {
            get {
                IGHSCycleProvider cycleSource = this.FindCycleDetector();
                if (cycleSource != null) {
                    this.CycleSourceResolved = true;
                    return cycleSource.CycleCount;
                }
                else {
                    this.CycleSourceResolved = false;
                    return("1");
                }
            }
        }

        /// <summary>
        /// The second input is used directly when it is a cycle provider; otherwise its
        /// post-processing expression is passed to the factory, which asks the database for a
        /// matching input, and anything that is not a cycle provider yields null.
        /// </summary>
        protected virtual IGHSCycleProvider FindCycleDetector() {
            IGHSCycleProvider cycleSource = this.Inputs[1] as IGHSCycleProvider;
            if (cycleSource == null) {
                cycleSource = this.Parent.FindInputFromExpression(this.Inputs[1].PostProcessingExpression) as IGHSCycleProvider;
            }

            return cycleSource;
        }

        internal override string Expression {
            get {
                StringBuilder expression = new StringBuilder();

                expression.Append("@");
                expression.Append(this.FunctionName);
                expression.Append(" ( ");
                expression.Append(this.GetInputName(this.Inputs[0]));
                expression.Append(" ; ");
                expression.Append(this.NumberOfCycles);
                expression.Append(" ; ");
                expression.Append(this.GetInputName(this.Inputs[1]));
                expression.Append(" )");

                return expression.ToString();
            }
        }

        /// <summary>
        /// False until Expression, and with it NumberOfCycles, has been read at least once.
        /// </summary>
        private bool CycleSourceResolved { get; set; }
        /// <summary>
        /// Callers must read Expression first; otherwise this reports the default false or the
        /// outcome of an earlier read.
        /// </summary>
        bool IGHSCycleDependantFunction.Resolved {
            get {
                return this.CycleSourceResolved;
            }
        }
    }

    /// <summary>
    /// Wraps the first input in the database cosine function call; further inputs are ignored.
    /// </summary>
    internal class FDBCosine : FDBItem {
        public FDBCosine(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return "@" + CosFunctionInfo.Name + " ( " + this.GetInputName(this.Inputs[0]) + " )";
            }
        }
    }

    /// <summary>
    /// Emits a cycle detection call and also acts as the cycle provider for the cycle statistics
    /// items, which read its count input through CycleCount. It reads inputs up to index 7, so the
    /// input array needs at least eight entries.
    /// </summary>
    internal class FDBCycleDetector : FDBFunction, IGHSCycleProvider {
        public FDBCycleDetector(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleDetectFunctionInfo.Name, parent, inputs) {
        }

        internal override string Expression {
            get {
                StringBuilder expression = new StringBuilder();

                expression.Append("@");
                expression.Append(this.FunctionName);
                expression.Append(" ( ");
                expression.Append(this.GetInputName(this.Inputs[0]));
                expression.Append(" ; ");
                expression.Append(this.GetInputName(this.Inputs[2]));
                expression.Append(" ; ");
                expression.Append(this.Hysteresis);
                expression.Append(" ; ");
                expression.Append(this.GetInputName(this.Inputs[4]));
                expression.Append(" )");

                return expression.ToString();
            }
        }

        /// <summary>
        /// Consumers such as FDBCycleBaseFunction place this text as the cycle-count argument of
        /// their own call.
        /// </summary>
        string IGHSCycleProvider.CycleCount {
            get {
                return this.GetInputName(this.Inputs[1]);
            }
        }

        /// <summary>
        /// Converts the percentage in input 3 to an absolute hysteresis only when input 7's text is
        /// exactly "1" and both the percentage and the full range are usable numbers. Every other
        /// path leaves the expression empty, so it falls through to the raw input 3.
        /// </summary>
        private string Hysteresis {
            get {
                string expression = string.Empty;

                string hystPercent = this.Inputs[3].PostProcessingExpression;
                string hystPercentUsePercForHyst = this.Inputs[7].PostProcessingExpression;

                // This is a string comparison, so texts such as "1.0" or " 1" do not enable the
                // conversion.
                if (hystPercentUsePercForHyst == "1") {
                    double hystPct = double.NaN;

                    // First convert the hysteresis percentage value to a double
                    try {
                        // XmlConvert parses with invariant formatting, so "2.5" works while "2,5"
                        // throws; the exception is swallowed and the value stays NaN.
                        hystPct = XmlConvert.ToDouble(hystPercent);
                    }
                    catch { }

                    // If we now have the hysteresis percentage double value, convert it to an actual hysteresis value,
                    // else leave it in percentage format.
                    if (!double.IsNaN(hystPct)) {
                        // Get the full range of the channel or torque constant
                        double fullRange = this.GetFullRange();

                        // If we have a full range, calculate the real value, else leave it in percentage format
                        if (!double.IsNaN(fullRange)) {
                            // Example: a full range of 400 and 2.5 percent give 400 × 0.025 = 10,
                            // which is then written as "10".
                            double newHystVal = fullRange * (hystPct / 100.0);

                            // Finally convert the value calculated to a string
                            try {
                                expression = XmlConvert.ToString(newHystVal);
                            }
                            catch {
                                DiagnosticsLogger.Assert(false, string.Format(
                                    string.Format("Unable to convert ({0}) to a string. Using {1} instead",
                                                  newHystVal, hystPercent)));
                            }
                        }
                    }
                }

                // Reached on the disabled, unparseable, no-range and failed-conversion paths; in
                // each of them the percentage input is used as given.
                if (string.IsNullOrEmpty(expression)) {
                    expression = this.GetInputName(this.Inputs[3]);
                }

                return expression;
            }
        }

        /// <summary>
        /// A span from input 1, when that input is a channel formula input, takes precedence over
        /// the channel behind input 0; NaN is returned when neither gives a span.
        /// </summary>
        private double GetFullRange() {
            IGHSChannelRelatedFormulaInput inputChannel = this.Inputs[0] as IGHSChannelRelatedFormulaInput;
            IPWChannelFormulaInput torqueWithSpan = this.Inputs[1] as IPWChannelFormulaInput;

            if (torqueWithSpan != null) {
                return torqueWithSpan.Span;
            }
            else {
                IPWChannel channel = null;

                if (inputChannel != null) {
                    // Only channel-aware inputs such as FDBAlias or FDBHWFilter expose a channel
                    // here; plain inputs leave it null, which yields NaN.
                    channel = inputChannel.Channel;
                }

                return this.GetSpan(channel);
            }
        }

        /// <summary>
        /// Checks six channel interfaces in a fixed order and returns the span of the first match;
        /// a null channel or any other channel type gives NaN, which keeps the hysteresis in
        /// percent.
        /// </summary>
        private double GetSpan(IPWChannel channel) {
            if (channel == null) {
                return double.NaN;
            }

            if (channel is IPWCurrentChannel) {
                return (channel as IPWCurrentChannel).Span;
            }

            if (channel is IPWVoltageChannel) {
                return (channel as IPWVoltageChannel).Span;
            }

            if (channel is IPWDigitalSpeedChannel) {
                return (channel as IPWDigitalSpeedChannel).Span;
            }

            if (channel is IPWDigitalTorqueChannel) {
                return (channel as IPWDigitalTorqueChannel).Span;
            }

            if (channel is IPWAnalogSpeedChannel) {
                return (channel as IPWAnalogSpeedChannel).Span;
            }

            if (channel is IPWAnalogTorqueChannel) {
                return (channel as IPWAnalogTorqueChannel).Span;
            }

            return double.NaN;
        }
    }

    /// <summary>
    /// Frequency variant that takes its detector from the first input and emits only the signal and
    /// the count.
    /// </summary>
    internal class FDBCycleFrequency : FDBCycleBaseFunction {
        public FDBCycleFrequency(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleFrequencyFunctionInfo.Name, parent, inputs) {
        }

        /// <summary>
        /// Same lookup as the base class, but applied to input 0 instead of input 1.
        /// </summary>
        protected override IGHSCycleProvider FindCycleDetector() {
            IGHSCycleProvider cycleSource = this.Inputs[0] as IGHSCycleProvider;
            if (cycleSource == null) {
                cycleSource = this.Parent.FindInputFromExpression(this.Inputs[0].PostProcessingExpression) as IGHSCycleProvider;
            }

            return cycleSource;
        }

        internal override string Expression {
            get {
                StringBuilder expression = new StringBuilder();

                expression.Append("@");
                expression.Append(this.FunctionName);
                expression.Append(" ( ");
                expression.Append(this.GetInputName(this.Inputs[0]));
                expression.Append(" ; ");
                expression.Append(this.NumberOfCycles);
                expression.Append(" )");

                return expression.ToString();
            }
        }
    }

    /// <summary>
    /// Emits a cycle interval call over a reference signal and input 0, and reports whether a
    /// reference signal could be found.
    /// </summary>
    internal class FDBCycleInterval : FDBFunction, IGHSCycleDependantFunction {
        public FDBCycleInterval(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleIntervalFunctionInfo.Name, parent, inputs) {
        }

        internal override string Expression {
            get {
                StringBuilder expression = new StringBuilder();

                expression.Append("@");
                expression.Append(this.FunctionName);
                expression.Append(" ( ");
                expression.Append(this.ReferenceSignal);
                expression.Append(" ; ");
                expression.Append(this.GetInputName(this.Inputs[0]));
                expression.Append(" )");

                return expression.ToString();
            }
        }

        /// <summary>
        /// Input 1 wins when its name is non-empty; otherwise the factory asks the database for a
        /// reference channel. Resolved becomes false only when both are empty, and in that case the
        /// empty text is placed in the call.
        /// </summary>
        private string ReferenceSignal {
            get {
                this.CycleSourceResolved = true;
                string expression = this.GetInputName(this.Inputs[1]);
                if (!string.IsNullOrEmpty(expression)) {
                    return expression;
                }

                expression = this.Parent.GetReferenceChannelForFDB();
                if (string.IsNullOrEmpty(expression)) {
                    this.CycleSourceResolved = false;
                }
                return expression;
            }
        }

        /// <summary>
        /// False until Expression has been read.
        /// </summary>
        private bool CycleSourceResolved { get; set; }

        bool IGHSCycleDependantFunction.Resolved {
            get {
                return this.CycleSourceResolved;
            }
        }
    }

    /// <summary>
    /// Uses the cycle detect function with input 0 and fixed constants in place of further inputs;
    /// any other inputs are ignored.
    /// </summary>
    internal class FDBCycleEvent : FDBFunction {
        public FDBCycleEvent(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleDetectFunctionInfo.Name, parent, inputs) {
        }

        internal override string Expression {
            get {
                StringBuilder expression = new StringBuilder();

                expression.Append("@");
                expression.Append(this.FunctionName);
                expression.Append(" ( ");
                expression.Append(this.GetInputName(this.Inputs[0]));
                expression.Append(" ; ");
                expression.Append("0.5");		// hysteresis enabled when 0.5
                expression.Append(" ; ");
                expression.Append("0.1");		// hysteresis value set to 0.1% => noise will not trigger event detection
                expression.Append(" ; ");
                expression.Append("0.001");		// relative offset set to 0.001 => noise will not trigger event detection
                expression.Append(" )");

                return expression.ToString();
            }
        }
    }

    /// <summary>
    /// Passes inputs 0, 1 and 2 in order to the fundamental phase function; only those three
    /// indexes are read.
    /// </summary>
    internal class FDBCycleFundamentalPhase : FDBFunction {
        public FDBCycleFundamentalPhase(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleFundamentalPhaseFunctionInfo.Name, parent, inputs) {
        }

        internal override string Expression {
            get {
                StringBuilder expression = new StringBuilder();

                expression.Append("@");
                expression.Append(this.FunctionName);
                expression.Append(" ( ");
                expression.Append(this.GetInputName(this.Inputs[0]));
                expression.Append(" ; ");
                expression.Append(this.GetInputName(this.Inputs[1]));
                expression.Append(" ; ");
                expression.Append(this.GetInputName(this.Inputs[2]));
                expression.Append(" )");

                return expression.ToString();
            }
        }
    }

    /// <summary>
    /// Two-argument form that reads only inputs 0 and 1.
    /// </summary>
    internal class FDBCycleFundamentalRMS : FDBFunction {
        public FDBCycleFundamentalRMS(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleFundamentalRMSFunctionInfo.Name, parent, inputs) {
        }

        internal override string Expression {
            get {
                StringBuilder expression = new StringBuilder();

                expression.Append("@");
                expression.Append(this.FunctionName);
                expression.Append(" ( ");
                expression.Append(this.GetInputName(this.Inputs[0]));
                expression.Append(" ; ");
                expression.Append(this.GetInputName(this.Inputs[1]));
                expression.Append(" )");

                return expression.ToString();
            }
        }
    }

    /// <summary>
    /// Registered under the harmonic RMS function name, but produces an empty expression whatever
    /// the inputs; if it is nested unnamed into another item, GetInputName inlines it as "(  )".
    /// </summary>
    internal class FDBCycleHarmonicsIEC61000 : FDBFunction {
        public FDBCycleHarmonicsIEC61000(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleHarmonicRMSFunctionInfo.Name, parent, inputs) {
        }

        internal override string Expression {
            get {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Cycle mean whose function name depends on the channel behind input 0.
    /// </summary>
    internal class FDBCycleMean : FDBCycleBaseFunction {
        public FDBCycleMean(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleMeanFunctionInfo.Name, parent, inputs) {
        }

        /// <summary>
        /// Digital speed or torque channels switch the call to the CycleTCAverage function, while
        /// any other or unknown channel keeps the cycle mean name. The check runs on every read,
        /// because the base Expression reads FunctionName each time.
        /// </summary>
        internal override string FunctionName {
            get {
                IGHSChannelRelatedFormulaInput channelFormulaInput = this.Inputs[0] as IGHSChannelRelatedFormulaInput;
                if (channelFormulaInput != null) {
                    IPWChannel channel = channelFormulaInput.Channel;

                    IPWDigitalSpeedChannel digSpdChannel = channel as IPWDigitalSpeedChannel;
                    IPWDigitalTorqueChannel digTrqChannel = channel as IPWDigitalTorqueChannel;

                    if (digSpdChannel != null || digTrqChannel != null) {
                        return FunctionInfos.CycleTCAverageFunctionInfo.Name;
                    }
                }

                return base.FunctionName;
            }
        }
    }

    /// <summary>
    /// Inherits the cycle layout and the detector lookup unchanged; only the function name is
    /// specific.
    /// </summary>
    internal class FDBCycleRMS : FDBCycleBaseFunction {
        public FDBCycleRMS(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleRMSFunctionInfo.Name, parent, inputs) {
        }
    }

    /// <summary>
    /// Like FDBCycleRMS, only the function name differs from the base.
    /// </summary>
    internal class FDBCycleRPM : FDBCycleBaseFunction {
        public FDBCycleRPM(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleRPMFunctionInfo.Name, parent, inputs) {
        }
    }

    /// <summary>
    /// Chains divisions left to right, for example inputs a, b and c give "a / b / c".
    /// </summary>
    internal class FDBDivide : FDBItem {
        public FDBDivide(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                string expr = this.GetInputName(this.Inputs[0]);

                for (int i = 1; i < this.Inputs.Length; i++) {
                    expr += " / " + this.GetInputName(this.Inputs[i]);
                }

                return expr;
            }
        }
    }

    /// <summary>
    /// Uses the generic FDBFunction layout with all inputs in order.
    /// </summary>
    internal class FDBEfficiencyMode : FDBFunction {
        public FDBEfficiencyMode(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(EfficiencyModeFunctionInfo.Name, parent, inputs) {
        }
    }

    /// <summary>
    /// Uses the generic FDBFunction layout with all inputs in order.
    /// </summary>
    internal class FDBEfficiencyValue : FDBFunction {
        public FDBEfficiencyValue(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(EfficiencyValueFunctionInfo.Name, parent, inputs) {
        }
    }

    /// <summary>
    /// Base for items emitted as a database function call, with the function name fixed at
    /// construction.
    /// </summary>
    internal abstract class FDBFunction : FDBItem {
        public FDBFunction(string functionName, GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
            this.FunctionName = functionName;
        }

        /// <summary>
        /// Virtual so that subclasses such as FDBCycleMean can choose the name when the expression
        /// is built; the setter is private, so the constructor value is the only one stored.
        /// </summary>
        internal virtual string FunctionName { get; private set; }

        internal override string Expression {
            get {
                StringBuilder expression = new StringBuilder();
                expression.Append("@");
                expression.Append(this.FunctionName);
                expression.Append(" ( ");
                expression.Append(this.GetInputName(this.Inputs[0]));
                for (int i = 1; i < this.Inputs.Length; i++) {
                    expression.Append(" ; ");
                    expression.Append(this.GetInputName(this.Inputs[i]));
                }
                expression.Append(" )");

                return expression.ToString();
            }
        }
    }

    /// <summary>
    /// Inserts a Bessel low-pass filter unless input 1 disables it, in which case input 0 passes
    /// through unchanged.
    /// </summary>
    internal class FDBHWFilter : FDBItem, IGHSChannelRelatedFormulaInput {
        public FDBHWFilter(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                // Only the exact text "0" disables filtering. Otherwise input 2 becomes the third
                // argument, and "8" and "1" are fixed arguments.
                if (this.Inputs[1].PostProcessingExpression == "0") {
                    return this.GetInputName(this.Inputs[0]);
                }
                else {
                    StringBuilder expression = new StringBuilder();

                    expression.Append("@");
                    expression.Append(FilterBesselLPFunctionInfo.Name);
                    expression.Append(" ( ");
                    expression.Append(this.GetInputName(this.Inputs[0]));
                    expression.Append(" ; ");
                    expression.Append("8");
                    expression.Append(" ; ");
                    expression.Append(this.GetInputName(this.Inputs[2]));
                    expression.Append(" ; ");
                    expression.Append("1");
                    expression.Append(" )");

                    return expression.ToString();
                }
            }
        }

        /// <summary>
        /// Looks through to input 0's channel only when input 0 is itself channel-aware; unlike
        /// FDBAlias it makes no database lookup, so plain inputs give null.
        /// </summary>
        IPWChannel IGHSChannelRelatedFormulaInput.Channel {
            get {
                IGHSChannelRelatedFormulaInput channelInputItem = this.Inputs[0] as IGHSChannelRelatedFormulaInput;
                if (channelInputItem != null) {
                    return channelInputItem.Channel;
                }
                else {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Product of all inputs left to right, for example "a * b * c".
    /// </summary>
    internal class FDBMultiply : FDBItem {
        public FDBMultiply(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                string expr = this.GetInputName(this.Inputs[0]);

                for (int i = 1; i < this.Inputs.Length; i++) {
                    expr += " * " + this.GetInputName(this.Inputs[i]);
                }

                return expr;
            }
        }
    }

    /// <summary>
    /// Uses the generic FDBFunction layout with all inputs.
    /// </summary>
    internal class FDBNumSamplesMean : FDBFunction {
        public FDBNumSamplesMean(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(NumSamplesMeanFunctionInfo.Name, parent, inputs) {
        }
    }

    /// <summary>
    /// Uses the generic FDBFunction layout with all inputs.
    /// </summary>
    internal class FDBNumSamplesStdDev : FDBFunction {
        public FDBNumSamplesStdDev(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(NumSamplesStdDevFunctionInfo.Name, parent, inputs) {
        }
    }

    /// <summary>
    /// Emits the database's pi constant and ignores its inputs.
    /// </summary>
    internal class FDBPi : FDBItem {
        public FDBPi(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return "System.Constants.Pi";
            }
        }
    }

    /// <summary>
    /// Product of inputs 0 and 1; any further inputs are ignored.
    /// </summary>
    internal class FDBPower1Phase : FDBItem {
        public FDBPower1Phase(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return (GetInputName(this.Inputs[0]) + " * " + GetInputName(this.Inputs[1]));
            }
        }
    }

    /// <summary>
    /// Sum of three products over the input pairs (0,1), (2,3) and (4,5), so six inputs are read.
    /// </summary>
    internal class FDBPower3Phase : FDBItem {
        public FDBPower3Phase(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return (GetInputName(this.Inputs[0]) + " * " + GetInputName(this.Inputs[1]) + " + " +
                        GetInputName(this.Inputs[2]) + " * " + GetInputName(this.Inputs[3]) + " + " +
                        GetInputName(this.Inputs[4]) + " * " + GetInputName(this.Inputs[5]));
            }
        }
    }

    /// <summary>
    /// Uses the generic FDBFunction layout with all inputs.
    /// </summary>
    internal class FDBPowerLoss : FDBFunction {
        public FDBPowerLoss(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(PowerLossFunctionInfo.Name, parent, inputs) {
        }
    }

    /// <summary>
    /// The input is parenthesised so that a compound input is scaled as a whole: "a + b" becomes
    /// "(180/System.Constants.Pi) * ( a + b )".
    /// </summary>
    internal class FDBRadiansToDegrees : FDBItem {
        public FDBRadiansToDegrees(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return ("(180/System.Constants.Pi) * ( " + GetInputName(this.Inputs[0]) + " )");
            }
        }
    }

    /// <summary>
    /// Reads the first input's real-time expression rather than its post-processing one, so a label
    /// "Power" gives "#endregion Power", while an FDBItem used as the label contributes empty text.
    /// </summary>
    internal class FDBRegionEnd : FDBItem {
        public FDBRegionEnd(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return ("#endregion " + this.Inputs[0].RealTimeExpression);
            }
        }
    }

    /// <summary>
    /// Same as FDBRegionEnd but opens the region, for example "#region Power".
    /// </summary>
    internal class FDBRegionStart : FDBItem {
        public FDBRegionStart(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return ("#region " + this.Inputs[0].RealTimeExpression);
            }
        }
    }

    /// <summary>
    /// Uses the generic FDBFunction layout with all inputs.
    /// </summary>
    internal class FDBSpaceVectorTransformation : FDBFunction {
        public FDBSpaceVectorTransformation(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(SpaceVectorTransformationInfo.Name, parent, inputs) {
        }
    }

    /// <summary>
    /// Wraps the first input in the database square root call; further inputs are ignored.
    /// </summary>
    internal class FDBSqrt : FDBItem {
        public FDBSqrt(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return "@" + SqrtFunctionInfo.Name + " ( " + this.GetInputName(this.Inputs[0]) + " )";
            }
        }
    }

    /// <summary>
    /// Chains subtractions left to right, for example inputs a, b and c give "a - b - c".
    /// </summary>
    internal class FDBSubtract : FDBItem {
        public FDBSubtract(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                string expr = this.GetInputName(this.Inputs[0]);

                for (int i = 1; i < this.Inputs.Length; i++) {
                    expr += " - " + this.GetInputName(this.Inputs[i]);
                }

                return expr;
            }
        }
    }

    /// <summary>
    /// Emits input 0's real-time expression verbatim as its own line.
    /// </summary>
    internal class FDBComment : FDBItem {
        public FDBComment(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs) {
        }

        internal override string Expression {
            get {
                return this.Inputs[0].RealTimeExpression;
            }
        }
    }
    #endregion

    /// <summary>
    /// Common base that keeps the inputs and the creating factory, and exposes each item both as a
    /// formula operation and as a formula input for other items.
    /// </summary>
    internal abstract class FDBItem : PropertyChanged, IPWFormulaOperation, IPWFormulaInput {
        /// <summary>
        /// One name-validation manager shared by all items, created on the first MakeValidname
        /// call.
        /// </summary>
        private static DataSrcManager.DataManager _dataManager;

        #region StateAndConstruction

        /// <summary>
        /// Stores the input array reference as passed. Color, ScalingFactor and StorageEnabled are
        /// explicit interface members, so they are initialised through the interface view.
        /// </summary>
        public FDBItem(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs) {
            this.Inputs = inputs;
            this.Parent = parent;

            IPWFormulaOperation fdItem = this;

            fdItem.Color = Color.Black;
            fdItem.ScalingFactor = 1.0;
            fdItem.StorageEnabled = false;
        }

        /// <summary>
        /// Builds Expression, so for cycle items calling this also updates their Resolved flags.
        /// </summary>
        public override string ToString() {
            return "FDBItem " + this.Name + ": " + this.Expression;
        }
        #endregion // StateAndConstruction

        #region Methods

        /// <summary>
        /// Scaled channel expression. Only for simple scaling types - full range, one span, isoperm, g, k1, k2, torque constant and T-Factor
        /// Returns Formula name for all other cases.
        /// </summary>
        internal abstract string Expression {
            get;
        }

        #region Helpers
        /// <summary>
        /// There are three cases. A named operation becomes "Formula." plus its validated name, and
        /// an unnamed operation is inlined in parentheses through its post-processing expression;
        /// for an FDBItem that is its own Expression, so nesting recurses. Any other input yields
        /// its post-processing expression, and null yields null.
        /// </summary>
        internal string GetInputName(IPWFormulaInput input) {
            IPWFormulaOperation operation = input as IPWFormulaOperation;

            if (operation != null) {
                string formulaName = operation.Name;

                if (!string.IsNullOrEmpty(formulaName)) {
                    string validFormulaName = MakeValidname(formulaName);

                    return ("Formula." + validFormulaName);
                }
                else {
                    // Unnamed operations are inlined as their post processing expression.
                    return ("( " + input?.PostProcessingExpression + " )");
                }
            }

            if (input == null) {
                return null;
            }

            return input.PostProcessingExpression;
        }

        /// <summary>
        /// Make a formula name VB.NET/Sqprt compatible
        /// </summary>
        /// <param name="name">Original name</param>
        /// <returns>Name "beautified"</returns>
        protected static string MakeValidname(string name) {
            // Lazy creation on first use; later calls reuse the same manager.
            if (_dataManager == null) {
                _dataManager = new DataSrcManager.DataManagerClass();
            }

            // Using the DataSrcManager MakeValidName function to be VB.Net/Sqprt compatible
            if (_dataManager != null) {
                // The name is rewritten through the reference to meet the formula naming rules,
                // and the caller's own string variable is not changed.
                _dataManager.MakeValidName(ref name, DataSrcManager.DataManagerValidateName.DataManagerFormula);
            }

            return name;
        }

        #endregion // Helpers
        #endregion // Methods

        #region Properties

        /// <summary>
        /// The same array that was passed in; subclasses index into it directly and assume it holds
        /// enough elements.
        /// </summary>
        internal IPWFormulaInput[] Inputs { get; private set; }
        IPWFormulaInput[] IPWFormulaOperation.Inputs {
            get {
                return this.Inputs;
            }
        }
        /// <summary>
        /// The factory that created this item, used for the channel, input and reference-channel
        /// lookups.
        /// </summary>
        internal GHSFDBFormulaFactory Parent { get; private set; }
        /// <summary>
        /// Validated again on every read rather than cached.
        /// </summary>
        internal virtual string FormulaName {
            get {
                return MakeValidname(this.Name);
            }
        }
        internal virtual string Name { get; set; }
        internal virtual string Units { get; set; }
        internal virtual string GroupName { get; set; }

        /// <summary>
        /// Items always report an empty real-time expression; only their post-processing expression
        /// carries text.
        /// </summary>
        string IPWFormulaInput.RealTimeExpression { get { return string.Empty; } }
        /// <summary>
        /// This link makes an item usable as another item's input: GetInputName and the factory
        /// lookups read Expression through it.
        /// </summary>
        string IPWFormulaInput.PostProcessingExpression { get { return this.Expression; } }

        PWSignalType IPWFormulaInput.SignalType {
            get {
                return SignalType;
            }

            set {
                SignalType = value;
            }
        }
        internal PWSignalType SignalType { get; set; }

        string IPWFormulaOperation.Name {
            get {
                return this.Name;
            }

            set {
                this.Name = value;
            }
        }
        string IPWFormulaOperation.Units {
            get {
                return this.Units;
            }

            set {
                this.Units = value;
            }
        }
        /// <summary>
        /// Reachable only through the interface; the initial values come from the constructor.
        /// </summary>
        Color IPWFormulaOperation.Color { get; set; }
        double IPWFormulaOperation.ScalingFactor { get; set; }
        bool IPWFormulaOperation.StorageEnabled { get; set; }
        string IPWFormulaOperation.GroupName {
            get {
                return this.GroupName;
            }

            set {
                this.GroupName = value;
            }
        }
        #endregion // Properties

    }
}
