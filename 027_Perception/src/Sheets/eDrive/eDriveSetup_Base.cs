/*
 * Abstract base for the electrical eDrive setup blocks, which share cycle detection settings,
 * voltage and current input spans, and six current and six voltage transducer names. SetObjectData
 * restores these settings by first setting Name, then letting the subclass read its own keys
 * through SetObjectDataInternal, and then reading the common keys. Each key is the block name plus
 * a fixed suffix, and most reads pass the field's current value as the default. Almost every
 * setter is private, so other code can read these settings but changes them only through
 * deserialization or, for Cycle_Threshold, through a subclass.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Perception;

namespace Perception.Sheets.eDrive
{
    internal abstract class eDriveSetup_Base : IDisposable
    {
        #region  Members:    Protected  -----------------------------------------------------------
        /// <summary>
        /// Parent setup given to the constructor; it is kept as a protected field so subclasses can
        /// reach it.
        /// </summary>
        protected eDriveSetup m_eDriveSetup; // Reference to the parent.
        private eDriveCycleModeType m_Cycle_Mode;
        private double m_Cycle_Level = 0;
        private const double DefaultSpan_Current = 20.0d;
        private const double DefaultSpan_Voltage = 1000.0d;
        private bool m_Transducers_Voltage_Allowed = false;
        private bool m_Cycle_Timeout = true;
        /// <summary>
        /// Default cycle threshold of 1; eDriveSetup_Power raises it to 100 in its constructor.
        /// </summary>
        private double m_Cycle_Threshold = 1.0d;
        private double m_Cycle_Cycles = 1.0d;
        /// <summary>
        /// Default upper limit of 500 for the fundamental frequency, and the limit starts out
        /// enabled.
        /// </summary>
        private double m_Cycle_MaxFundamentalFreq = 500.0d;
        private bool m_Cycle_MaxFundamentalFreq_Enabled = true;
        protected object m_Lock = new object();
        protected int m_HookCounter = 0;
        protected string m_strDataSourcePrefix = string.Empty;
        /// <summary>
        /// Subclasses write their block-specific keys here; it pairs with SetObjectDataInternal,
        /// which must read back the same key names.
        /// </summary>
        protected abstract void GetObjectDataInternal(SerializationInfo info, StreamingContext context, string blockName);
        /// <summary>
        /// Called inside SetObjectData after Name is set and before the common keys are read.
        /// </summary>
        protected abstract void SetObjectDataInternal(SerializationInfo info, StreamingContext context, string blockName);
        #endregion
        #region  Members:    Protected    -----------------------------------------------------------
        protected string m_strVariableSuffix = string.Empty;

        /// <summary>
        /// Restores the block from info using keys built from blockName; for example, a block named
        /// "Power1" reads "Power1_Cycle_Mode". Name is set before the subclass hook runs, so the
        /// subclass can already read it. The common cycle, span and transducer keys follow in a
        /// fixed order.
        /// </summary>
        internal void SetObjectData(SerializationInfo info, StreamingContext context, string blockName)
        {
            Name = blockName;
            SetObjectDataInternal(info, context, blockName);

            // Common to all:
            m_Cycle_Mode = (eDriveCycleModeType)Perception.Tools.GetValue<int>(info, blockName + "_Cycle_Mode", (int)m_Cycle_Mode);
            // Unlike the other common keys, Cycle_Source gets an empty string as its default
            // rather than its current value.
            Cycle_Source = Perception.Tools.GetValue<string>(info, blockName + "_Cycle_Source", string.Empty);
            m_Cycle_Cycles = Perception.Tools.GetValue<double>(info, blockName + "_Cycle_Cycles", m_Cycle_Cycles);
            m_Cycle_Level = Perception.Tools.GetValue<double>(info, blockName + "_Cycle_Level", m_Cycle_Level);
            m_Cycle_Timeout = Perception.Tools.GetValue<bool>(info, blockName + "_Cycle_Timeout", m_Cycle_Timeout);
            m_Cycle_Threshold = Perception.Tools.GetValue<double>(info, blockName + "_Cycle_Threshold", m_Cycle_Threshold);
            m_Cycle_MaxFundamentalFreq = Perception.Tools.GetValue<double>(info, blockName + "_Cycle_MaxFundamentalFreq", m_Cycle_MaxFundamentalFreq);
            m_Cycle_MaxFundamentalFreq_Enabled = Perception.Tools.GetValue<bool>(info, blockName + "_Cycle_MaxFundamentalFreq_Enabled", m_Cycle_MaxFundamentalFreq_Enabled);

            // Spans are read as nullable doubles, with the current value as the default, which is
            // NaN right after construction.
            _inputSpanVoltage = Perception.Tools.GetValue<double?>(info, blockName + "_InputSpan_Voltage", _inputSpanVoltage);
            _inputSpanCurrent = Perception.Tools.GetValue<double?>(info, blockName + "_InputSpan_Current", _inputSpanCurrent);
            
            // Transducer names pass their current value, "None" unless already set, as the
            // default.
            m_Transducer_Current_1 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Current_1", m_Transducer_Current_1);
            m_Transducer_Current_2 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Current_2", m_Transducer_Current_2);
            m_Transducer_Current_3 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Current_3", m_Transducer_Current_3);
            m_Transducer_Current_4 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Current_4", m_Transducer_Current_4);
            m_Transducer_Current_5 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Current_5", m_Transducer_Current_5);
            m_Transducer_Current_6 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Current_6", m_Transducer_Current_6);
            m_Transducer_Voltage_1 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Voltage_1", m_Transducer_Voltage_1);
            m_Transducer_Voltage_2 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Voltage_2", m_Transducer_Voltage_2);
            m_Transducer_Voltage_3 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Voltage_3", m_Transducer_Voltage_3);
            m_Transducer_Voltage_4 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Voltage_4", m_Transducer_Voltage_4);
            m_Transducer_Voltage_5 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Voltage_5", m_Transducer_Voltage_5);
            m_Transducer_Voltage_6 = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Voltage_6", m_Transducer_Voltage_6);
            
            // The permission for voltage transducers is read last, after all twelve transducer
            // names.
            m_Transducers_Voltage_Allowed = Perception.Tools.GetValue<bool>(info, blockName + "_Transducers_Voltage_Allowed", m_Transducers_Voltage_Allowed);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Stores the parent and the data-source prefix; every other setting keeps its field
        /// default until SetObjectData runs.
        /// </summary>
        public eDriveSetup_Base(eDriveSetup eDriveSetup, string dataSourcePrefix)
        {
            m_strDataSourcePrefix = dataSourcePrefix;
            m_eDriveSetup = eDriveSetup;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Hands off to DisposeInternal so subclasses can add cleanup; the base version does
        /// nothing, and this class has no finalizer.
        /// </summary>
        public void Dispose()
        {
            DisposeInternal();
        }
        protected virtual void DisposeInternal()
        {
        }
        #endregion

        #region INTERNAL ACCESS
        #region Actual
        /// <summary>
        /// Calculated Nominal Power with the Inputs at nominal:  Volts * Amps / 2.0
        /// </summary>
        internal double? InputSpan_Power
        {
            // Uses nullable arithmetic: the result is null if either span is null and NaN if
            // either is NaN, as at construction. Example: 1000 V and 20 A give 1000 * 20 / 2 =
            // 10000.
            get { return (InputSpan_Voltage * InputSpan_Current) / 2.0d; }
        }
        private double? _inputSpanVoltage = double.NaN;
        /// <summary>
        /// Store the value at which the A transducer was actually set to get there.
        /// </summary>
        internal double? InputSpan_Voltage
        {
            get { return _inputSpanVoltage; }
            private set { _inputSpanVoltage = value; }
        }
        /// <summary>
        /// Store the value at which the A transducer was requested to be set.
        /// </summary>
        internal double? InputSpan_Voltage_Requested
        {
            // Reads the same field as InputSpan_Voltage, so the requested and actual voltage spans
            // always match.
            get { return _inputSpanVoltage; }
        }
        private double? _inputSpanCurrent = double.NaN;
        internal double? InputSpan_Current
        {
            get { return _inputSpanCurrent; }
            private set { _inputSpanCurrent = value; }
        }
        /// <summary>
        /// Store the value at which the A transducer was requested to be set.
        /// </summary>
        internal double? InputSpan_Current_Requested
        {
            // Reads the same field as InputSpan_Current, so the requested and actual current spans
            // always match.
            get { return _inputSpanCurrent; }
        }
        /// <summary>
        /// Each transducer name starts as the string "None" until deserialization replaces it.
        /// </summary>
        private string m_Transducer_Current_1 = "None";
        internal string Transducer_Current_1
        {
            get { return m_Transducer_Current_1; }
            private set { m_Transducer_Current_1 = value; }
        }
        private string m_Transducer_Current_2 = "None";
        internal string Transducer_Current_2
        {
            get { return m_Transducer_Current_2; }
            private set { m_Transducer_Current_2 = value; }
        }
        private string m_Transducer_Current_3 = "None";
        internal string Transducer_Current_3
        {
            get { return m_Transducer_Current_3; }
            private set { m_Transducer_Current_3 = value; }
        }
        private string m_Transducer_Current_4 = "None";
        internal string Transducer_Current_4
        {
            get { return m_Transducer_Current_4; }
            private set { m_Transducer_Current_4 = value; }
        }
        private string m_Transducer_Current_5 = "None";
        internal string Transducer_Current_5
        {
            get { return m_Transducer_Current_5; }
            private set { m_Transducer_Current_5 = value; }
        }
        private string m_Transducer_Current_6 = "None";
        internal string Transducer_Current_6
        {
            get { return m_Transducer_Current_6; }
            private set { m_Transducer_Current_6 = value; }
        }
        private string m_Transducer_Voltage_1 = "None";
        /// <summary>
        /// The setter returns early when the value is unchanged, and otherwise only assigns it.
        /// </summary>
        internal bool Transducers_Voltage_Allowed
        {
            get { return m_Transducers_Voltage_Allowed; }
            private set
            {
                if (m_Transducers_Voltage_Allowed == value) return;
                m_Transducers_Voltage_Allowed = value;
            }
        }
        internal string Transducer_Voltage_1
        {
            get { return m_Transducer_Voltage_1; }
            private set { m_Transducer_Voltage_1 = value; }
        }
        private string m_Transducer_Voltage_2 = "None";
        internal string Transducer_Voltage_2
        {
            get { return m_Transducer_Voltage_2; }
            private set { m_Transducer_Voltage_2 = value; }
        }
        private string m_Transducer_Voltage_3 = "None";
        internal string Transducer_Voltage_3
        {
            get { return m_Transducer_Voltage_3; }
            private set { m_Transducer_Voltage_3 = value; }
        }
        private string m_Transducer_Voltage_4 = "None";
        internal string Transducer_Voltage_4
        {
            get { return m_Transducer_Voltage_4; }
            private set { m_Transducer_Voltage_4 = value; }
        }
        private string m_Transducer_Voltage_5 = "None";
        internal string Transducer_Voltage_5
        {
            get { return m_Transducer_Voltage_5; }
            private set { m_Transducer_Voltage_5 = value; }
        }
        private string m_Transducer_Voltage_6 = "None";
        internal string Transducer_Voltage_6
        {
            get { return m_Transducer_Voltage_6; }
            private set { m_Transducer_Voltage_6 = value; }
        }
        internal bool Cycle_MaxFundamentalFreq_Enabled
        {
            get { return m_Cycle_MaxFundamentalFreq_Enabled; }
            private set { m_Cycle_MaxFundamentalFreq_Enabled = value; }
        }
        internal double Cycle_MaxFundamentalFreq
        {
            get { return m_Cycle_MaxFundamentalFreq; }
            // Negative values are clamped to 0, so -5 is stored as 0. This clamp applies only
            // through the setter; SetObjectData writes the field directly.
            private set { m_Cycle_MaxFundamentalFreq = Math.Max(0d, value); }
        }
        internal double Cycle_Level
        {
            get { return m_Cycle_Level; }
            private set
            {
                m_Cycle_Level = value;
            }
        }
        internal bool Cycle_Timeout
        {
            get { return m_Cycle_Timeout; }
            private set
            {
                m_Cycle_Timeout = value;
            }
        }
        protected internal double Cycle_Threshold
        {
            get { return m_Cycle_Threshold; }
            // Same clamp at zero as Cycle_MaxFundamentalFreq. The protected setter lets subclasses
            // such as eDriveSetup_Power change the threshold, while SetObjectData writes the field
            // without clamping.
            protected set { m_Cycle_Threshold = Math.Max(0d, value); }
        }
        internal double Cycle_Cycles
        {
            get { return m_Cycle_Cycles; }
            private set { m_Cycle_Cycles = value; }
        }
        /// <summary>
        /// Starts empty, and SetObjectData sets it through the private setter.
        /// </summary>
        internal string Cycle_Source
        {
            get;
            private set;
        } = string.Empty;
        /// <summary>
        /// SetObjectData casts this from a stored int, so the cast itself does not check that the
        /// value names a member of the enum.
        /// </summary>
        internal eDriveCycleModeType Cycle_Mode
        {
            get { return m_Cycle_Mode; }
            private set { m_Cycle_Mode = value; }
        }

        /// <summary>
        /// Set to the block name at the start of SetObjectData and empty before that.
        /// </summary>
        internal string Name { get; private set; } = string.Empty;
        #endregion
        #endregion
    }
}
