using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Perception.SciControls;
using Perception.Sheets.eDrive.Controls;

namespace Perception.Sheets.eDrive
{
    #region eDriveSetup
    /// <summary>
    /// eDriveSetup class implements System.IDisposable & System.Runtime.Serialization.ISerializable
    /// and loads the setup from serialization data.
    /// </summary>
    internal class eDriveSetup : ISerializable, IDisposable, ISerializationSurrogate
    {
        /// <summary>
        /// This is the current settings version. Load overwrites the field with the stored value,
        /// or with 0 when the stream has no version key.
        /// </summary>
        internal const int EDRIVE_SETTINGS_VERSION = 1;
        private int m_eDriveSettingsVersion = EDRIVE_SETTINGS_VERSION;

        #region Member Variables

        /// <summary>
        /// A list of meter data to use in the addon glass blocks.
        /// </summary>
        internal List<OptionalFormulas_Type> OptionalFormulaBlocks { get; } = new List<OptionalFormulas_Type>();

        #endregion Member Variables

        #region Public Properties

        /// <summary>
        /// Current name of the experiment.
        /// </summary>
        internal string ExperimentName_Name { get; private set; } = String.Empty;

        /// <summary>
        /// Current number of the experiment.
        /// </summary>
        internal int? ExperimentName_Number { get; private set; }

        /// <summary>
        /// Current sample rate of the experiment.
        /// </summary>
        internal double? SampleRate { get; private set; } = eDriveSetup.MAX_SAMPLERATE;

        /// <summary>
        /// Current AcquisitionMode of the experiment.
        /// </summary>
        internal AcquisitionMode_Type AcquisitionMode { get; private set; }

        /// <summary>
        /// Current AcquisitionLenght of the experiment.
        /// </summary>
        internal double AcquisitionLenght { get; private set; } = 1.0;

        /// <summary>
        /// Current AcquisitionPreTrigger of the experiment.
        /// </summary>
        internal double AcquisitionPreTrigger { get; private set; }

        /// <summary>
        /// Indicates whether the INPUT FILTER or HARMONIC FILTER should be enabled/disabled.
        /// </summary>
        internal bool? InputFilter_Enabled { get; private set; } = true;

        /// <summary>
        /// Contains the setting for the input filter to set on the voltage values of inverter, generator, and power sink.
        /// </summary>
        internal InputFilter InputFilter_Voltage { get; private set; }

        /// <summary>
        /// Contains the setting for the input filter to set on the current values of inverter, generator, and power sink.
        /// </summary>
        internal InputFilter InputFilter_Current { get; private set; }

        /// <summary>
        /// Indicates how to apply the input filter on the input filter for frequency based calculations.
        /// TRUE: the alternative input filter will be used if set on DC (0 Hz).
        /// </summary>
        internal bool InputFilter_Use_DC { get; private set; }

        /// <summary>
        /// Indicates whether the input filter is switch on/off for calculations based on dc instead of any frequency.
        /// </summary>
        internal bool? InputFilter_DC_Enabled { get; private set; } = true;

        /// <summary>
        /// Contains the setting for the input filter to set on the voltage values of inverter, generator, and power sink for calculations based on dc instead of any frequency.
        /// </summary>
        internal InputFilter InputFilter_DC_Voltage { get; private set; }

        /// <summary>
        /// Contains the setting for the input filter to set on the current values of inverter, generator, and power sink for calculations based on dc instead of any frequency.
        /// </summary>
        internal InputFilter InputFilter_DC_Current { get; private set; }

        /// <summary>
        /// Text of the comment text box in the description pane.
        /// </summary>
        internal string Comment { get; private set; } = String.Empty;

        /// <summary>
        /// Current eDriveMode of the experiment.
        /// </summary>
        internal eDriveMode eDriveMode { get; private set; }

        /// <summary>
        /// Current Layout Type in use.
        /// </summary>
        internal ScreenLayout_Type ScreenLayout_Type { get; private set; } = ScreenLayout_Type.SingleMeter;

        /// <summary>
        /// Current ScopeDisplay_Setup in use.
        /// </summary>
        internal ScopeDisplay_Setup_Mask ScopeDisplay_Setup { get; private set; } = ScopeDisplay_Setup_Mask.ShowGrid;

        /// <summary>
        /// Indicate how the scope should use the source of the data points.
        /// </summary>
        internal Source_Type ScopeDisplay_Source_Type { get; private set; } = Source_Type.Values;

        /// <summary>
        /// Current LiveValues_Type of the experiment.
        /// </summary>
        internal LiveValues_Type PowerOutput_LiveValues_Type { get; private set; }

        /// <summary>
        /// Current LiveValues_Type of the experiment.
        /// </summary>
        internal LiveValues_Type InverterOutput_LiveValues_Type { get; private set; }

        /// <summary>
        /// Current LiveValues_Type of the experiment.
        /// </summary>
        internal LiveValues_Type Mechanical_LiveValues_Type { get; private set; }

        /// <summary>
        /// Current LiveValues_Type of the experiment.
        /// </summary>
        internal LiveValues_Type InverterInput_LiveValues_Type { get; private set; }

        /// <summary>
        /// Current LiveValues_Type of the experiment.
        /// </summary>
        internal LiveValues_Type PowerInput_LiveValues_Type { get; private set; }

        /// <summary>
        /// A list of meters uuid that should include a more meters sheet tab.
        /// </summary>
        internal List<string> MoreMeters_DataSources { get; private set; } = new List<string>();

        /// <summary>
        /// Current eDriveSetup_Updater setup parameters of the experiment.
        /// </summary>
        internal UpdateRate_Type Updater_UpdateRate
        { get; private set; }

        internal bool Updater_AverageValues { get; private set; } = true;

        /// <summary>
        /// current eDriveMeterSetups, with the uuid as key.
        /// </summary>
        internal Dictionary<string, eDriveMeterSerializeData> eDriveMeters { get; private set; } = new Dictionary<string, eDriveMeterSerializeData>();

        /// <summary>
        /// Current PowerOutput_Setup of the experiment.
        /// </summary>
        internal eDriveSetup_Power PowerOutput_Setup { get; private set; }

        /// <summary>
        /// Current InverterOutput_Setup of the experiment.
        /// </summary>
        internal eDriveSetup_Inverter InverterOutput_Setup { get; private set; }

        /// <summary>
        /// Current MechanicalSensor_Setup of the experiment.
        /// </summary>
        internal eDriveSetup_Mechanical Mechanical_Setup { get; private set; }

        /// <summary>
        /// Current InverterInput_Setup of the experiment.
        /// </summary>
        internal eDriveSetup_Inverter InverterInput_Setup { get; private set; }

        /// <summary>
        /// Current PowerInput_Setup of the experiment.
        /// </summary>
        internal eDriveSetup_Power PowerInput_Setup { get; private set; }

        /// <summary>
        /// Current Motor Logging parameters of the experiment.
        /// </summary>
        internal Logging_Type LoggingMode { get; private set; }

        internal double LoggingTimeSec_AfterStart { get; private set; } = 10.0;

        internal double LoggingTimeSec_Every { get; private set; } = 60.0;

        internal bool CycleTimeout { get; private set; } = true;

        internal bool EfficiencyMapping { get; private set; } = false;

        #endregion Public Properties

        #region CTOR
        /// <summary>
        /// Create a new eDriveSetup object.
        /// </summary>
        public eDriveSetup()
        {
            // The input filters must exist before Load runs, because Load writes their Frequency
            // values directly.
            CreateInputFilters();
            CreateBlocks();
        }

        /// <summary>
        /// Load a eDriveSetup object from a serialization info/stream.
        /// </summary>
        protected eDriveSetup(SerializationInfo info, StreamingContext context)
            : this()
        {
            // The chained this() call creates the filters and blocks first, so Load only
            // overwrites defaults. A key missing from the stream keeps the value the constructor
            // set.
            Load(info, context);
        }

        #endregion CTOR

        private void Load(SerializationInfo info, StreamingContext context)
        {
            ExperimentName_Name = info.GetValue<string>("ExperimentName_Name", ExperimentName_Name);
            // A missing number falls back to 1, not to the current value, which is null after
            // construction.
            ExperimentName_Number = info.GetValue<int?>("ExperimentName_Number", 1);
            SampleRate = info.GetValue<double?>("SampleRate", SampleRate);
            // The mode is stored as a nullable int. If the stored entry is null, .Value throws
            // InvalidOperationException.
            AcquisitionMode = (AcquisitionMode_Type)info.GetValue<int?>("AcquisitionMode", (int)AcquisitionMode).Value;
            AcquisitionLenght = info.GetValue<double>("AcquisitionLenght", AcquisitionLenght);
            AcquisitionPreTrigger = info.GetValue<double>("AcquisitionPreTrigger", AcquisitionPreTrigger);
            InputFilter_Enabled = info.GetValue<bool?>("InputFilter_Enabled", InputFilter_Enabled);
            InputFilter_Voltage.Frequency = info.GetValue<double?>("InputFilter_Voltage_Frequency", InputFilter_Voltage.Frequency);
            InputFilter_Current.Frequency = info.GetValue<double?>("InputFilter_Current_Frequency", InputFilter_Current.Frequency);
            InputFilter_Use_DC = info.GetValue<bool>("InputFilter_Use_DC", InputFilter_Use_DC);
            // The DC filter settings default to the non-DC ones just read. A stream without DC
            // keys therefore takes over the regular filter settings, which is why lines 341 to 343
            // must run before these.
            InputFilter_DC_Enabled = info.GetValue<bool?>("InputFilter_DC_Enabled", InputFilter_Enabled);
            InputFilter_DC_Voltage.Frequency = info.GetValue<double?>("InputFilter_DC_Voltage_Frequency", InputFilter_Voltage.Frequency);
            InputFilter_DC_Current.Frequency = info.GetValue<double?>("InputFilter_DC_Current_Frequency", InputFilter_Current.Frequency);
            Comment = info.GetValue<string>("Comment", Comment);

            // The mode must be read before the blocks, because both the block names and which
            // blocks are kept depend on it.
            eDriveMode = (eDriveMode)info.GetValue<int>("Mode", (int)eDriveMode);

            // In GridSimulationTest the power output block is disposed and cleared. In every other
            // mode it loads under the mode's block name.
            if (PowerOutput_Setup != null)
                if (eDriveMode != eDriveMode.GridSimulationTest)
                    PowerOutput_Setup.SetObjectData(info, context, PowerOutput_BlockName);
                else
                {
                    PowerOutput_Setup.Dispose();
                    PowerOutput_Setup = null;
                }

            // In NoInverterOutput the inverter output block is disposed and cleared instead of
            // being loaded.
            if (InverterOutput_Setup != null)
                if (eDriveMode != eDriveMode.NoInverterOutput)
                    InverterOutput_Setup.SetObjectData(info, context, InverterOutput_BlockName);
                else
                {
                    InverterOutput_Setup.Dispose();
                    InverterOutput_Setup = null;
                }

            // The mechanical block follows the same rule and is dropped only in NoInverterOutput.
            if (Mechanical_Setup != null)
                if (eDriveMode != eDriveMode.NoInverterOutput)
                    Mechanical_Setup.SetObjectData(info, context, Mechanical_BlockName);
                else
                {
                    Mechanical_Setup.Dispose();
                    Mechanical_Setup = null;
                }

            // The inverter input and power input blocks are kept only for the two machine test
            // modes. In every other mode both are disposed and cleared.
            bool inverterInputPowerInput_Available = (eDriveMode == eDriveMode.RegenerativeMachineTest || eDriveMode == eDriveMode.MotoringMachineTest);
            if (InverterInput_Setup != null)
                if (inverterInputPowerInput_Available)
                    InverterInput_Setup.SetObjectData(info, context, InverterInput_BlockName);
                else
                {
                    InverterInput_Setup.Dispose();
                    InverterInput_Setup = null;
                }

            if (PowerInput_Setup != null)
                if (inverterInputPowerInput_Available)
                    PowerInput_Setup.SetObjectData(info, context, PowerInput_BlockName);
                else
                {
                    PowerInput_Setup.Dispose();
                    PowerInput_Setup = null;
                }

            ScreenLayout_Type = (ScreenLayout_Type)info.GetValue<int>("ScreenLayout_Type", (int)ScreenLayout_Type);
            ScopeDisplay_Setup = (ScopeDisplay_Setup_Mask)info.GetValue<int>("ScopeDisplay_Setup", (int)ScopeDisplay_Setup);
            // The Timer flag is always cleared after loading, so a stored Timer bit never carries
            // into the new session.
            ScopeDisplay_Setup &= ~ScopeDisplay_Setup_Mask.Timer;
            ScopeDisplay_Source_Type = (Source_Type)info.GetValue<int>("ScopeDisplay_Source_Type", (int)ScopeDisplay_Source_Type);

            PowerOutput_LiveValues_Type = (LiveValues_Type)info.GetValue<int>("PowerOutput_LiveValues_Type", (int)PowerOutput_LiveValues_Type);
            InverterOutput_LiveValues_Type = (LiveValues_Type)info.GetValue<int>("InverterOutput_LiveValues_Type", (int)InverterOutput_LiveValues_Type);
            Mechanical_LiveValues_Type = (LiveValues_Type)info.GetValue<int>("Mechanical_LiveValues_Type", (int)Mechanical_LiveValues_Type);
            InverterInput_LiveValues_Type = (LiveValues_Type)info.GetValue<int>("InverterInput_LiveValues_Type", (int)InverterInput_LiveValues_Type);
            PowerInput_LiveValues_Type = (LiveValues_Type)info.GetValue<int>("PowerInput_LiveValues_Type", (int)PowerInput_LiveValues_Type);

            MoreMeters_DataSources = info.GetValue<List<string>>("MoreMeters_DataSources", MoreMeters_DataSources);

            // Throw away the efficiency mapping as we moved it to a separate module
            _ = info.GetValue<List<string>>("EfficiencyMapping_DataSources", new List<string>());

            var eDriveMeterDatas = info.GetValue<List<eDriveMeterSerializeDataWrapper>>("eDriveMeterSerializeData", null);
            eDriveMeters = eDriveMeterSerializeDataWrapper.ConvertListToDictionary(eDriveMeterDatas);

            // The older key is read first, then the newer key overrides it when present. A stream
            // holding only the old key still supplies its rate.
            Updater_UpdateRate = (UpdateRate_Type)info.GetValue<int>("CalculatorTimer_UpdateRate", (int)Updater_UpdateRate);

            Updater_UpdateRate = (UpdateRate_Type)info.GetValue<int>("Updater_UpdateRate", (int)Updater_UpdateRate);
            // Any rate above Hz10 falls back to 0, the enum's zero value.
            if (Updater_UpdateRate > UpdateRate_Type.Hz10)
                Updater_UpdateRate = 0;

            Updater_AverageValues = info.GetValue<bool>("Updater_AverageValues", Updater_AverageValues);

            var optionalFormulaBlocks = new List<Int32>();
            // The default is an empty list, so when the key is missing the list below is still
            // cleared. Stored ints are cast to OptionalFormulas_Type without a range check.
            optionalFormulaBlocks = info.GetValue<List<Int32>>("OptionalFormulaBlocks", optionalFormulaBlocks);
            if (optionalFormulaBlocks != null && OptionalFormulaBlocks != null)
            {
                // The list is cleared rather than appended to, so loading twice does not duplicate
                // entries.
                OptionalFormulaBlocks.Clear();
                foreach (Int32 otherFormulaBlock in optionalFormulaBlocks)
                {
                    OptionalFormulaBlocks.Add((OptionalFormulas_Type)otherFormulaBlock);
                }
            }

            LoggingMode = (Logging_Type)info.GetValue<int>("LoggingMode", (int)LoggingMode);
            LoggingTimeSec_AfterStart = info.GetValue<double>("LoggingTime_AfterStart", LoggingTimeSec_AfterStart);
            LoggingTimeSec_Every = info.GetValue<double>("LoggingTime_Every", LoggingTimeSec_Every);

            // A missing key gives true for CycleTimeout and false for EfficiencyMapping.
            CycleTimeout = info.GetValue("m_CycleTimeout", true);
            EfficiencyMapping = info.GetValue("EfficiencyMapping", false);

            // This is read last. A value of 0 marks a stream written without a version key.
            m_eDriveSettingsVersion = info.GetValue<int>("eDrive_Settings_Version", 0);
        }

        #region IDisposable
        /// <summary>
        /// Dispose all used objects in the class.
        /// This method may or may not be called.
        /// In case this method is not called the garbage collector will dispose all objects in the class.
        /// </summary>
        public void Dispose()
        {
            // With disposing set, the blocks and filters this object owns are disposed.
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the instance.
        /// </summary>
        /// <param name="disposing">If the manual disposing was set.</param>
        private void Dispose(bool disposing)
        {
            //No need to continue if dispose method is not called manually.
            //If not called manually the garbage collector with Finalize the object anyway.
            if (!disposing)
                return;

            // Blocks that Load already disposed and set to null are skipped by the null checks.
            DisposeBlocks();

            // dispose the input filters
            DisposeInputFilters();
        }
        #endregion IDisposable

        #region Serializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Deserialize the object surrogate object form the SerializationInfo.
        /// </summary>
        /// <param name="obj">The surrogate class type.</param>
        /// <param name="info">The SerializationInfo that holds all seriliazed values.</param>
        /// <param name="context">The current streaming context.</param>
        /// <param name="selector">The surrogate selector for loading the object.</param>
        /// <returns>The loaded object.</returns>
        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            //Loads the settings from the information object.
            Load(info, context);

            return this;
        }

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        { }

        #endregion Serializable

        #region OBLI
        private void CreateBlocks()
        {
        }

        private void DisposeBlocks()
        {
            if (PowerOutput_Setup != null)
                PowerOutput_Setup.Dispose();

            if (InverterOutput_Setup != null)
                InverterOutput_Setup.Dispose();

            if (Mechanical_Setup != null)
                Mechanical_Setup.Dispose();

            if (InverterInput_Setup != null)
                InverterInput_Setup.Dispose();

            if (PowerInput_Setup != null)
                PowerInput_Setup.Dispose();
        }

        private void DisposeInputFilters()
        {
            if (InputFilter_Voltage != null)
                InputFilter_Voltage.Dispose();

            if (InputFilter_Current != null)
                InputFilter_Current.Dispose();

            if (InputFilter_DC_Voltage != null)
                InputFilter_DC_Voltage.Dispose();

            if (InputFilter_DC_Current != null)
                InputFilter_DC_Current.Dispose();
        }

        private void CreateInputFilters()
        {
            // Any filters created earlier are disposed before being replaced, so calling this
            // again does not leave the old instances undisposed.
            DisposeInputFilters();

            InputFilter_Current = new InputFilter();
            InputFilter_Voltage = new InputFilter();

            InputFilter_DC_Current = new InputFilter();
            InputFilter_DC_Voltage = new InputFilter();
        }

        /// <summary>
        /// This is the default for SampleRate. Because it is a static field rather than a const, a
        /// change to it affects only setups constructed afterwards.
        /// </summary>
        internal static double MAX_SAMPLERATE = 2e6;

        const string CALC_BLOCK_POWERSOURCE = "PowerSource";
        const string CALC_BLOCK_POWERSOURCEOUTPUT = "PowerSourceOutput";
        const string CALC_BLOCK_GRID = "Grid";
        const string CALC_BLOCK_INVERTEROUTPUT = "InverterOutput";
        const string CALC_BLOCK_DRIVEINVERTEROUTPUT = "DriveInverterOutput";

        const string CALC_BLOCK_POWERSINKINPUT = "PowerSinkInput";
        const string CALC_BLOCK_BRAKEINVERTERINPUT = "BrakeInverterInput";

        const string CALC_BLOCK_MOTOROUTGENERATORIN = "MotorOutGeneratorIn";
        const string CALC_BLOCK_MOTOROUTPUT = "MotorOutput";

        /// <summary>
        /// Load passes this name to SetObjectData to choose the block to read. Modes not listed
        /// give an empty string.
        /// </summary>
        private string PowerOutput_BlockName
        {
            get
            {
                switch (eDriveMode)
                {
                    default:
                        return String.Empty;
                    case eDriveMode.RegenerativeSource:
                    case eDriveMode.RegenerativeLoad:
                    case eDriveMode.NoInverterOutput:
                    case eDriveMode.DcSource:
                    case eDriveMode.AcSource:
                    case eDriveMode.DcLoad:
                        return CALC_BLOCK_POWERSOURCE;
                    case eDriveMode.MotoringMachineTest:
                    case eDriveMode.RegenerativeMachineTest:
                        return CALC_BLOCK_POWERSOURCEOUTPUT;
                }
            }
        }

        /// <summary>
        /// GridSimulationTest maps to the grid block, the machine tests map to the drive inverter
        /// block, and the source and load modes map to the plain inverter output block.
        /// </summary>
        private string InverterOutput_BlockName
        {
            get
            {
                switch (eDriveMode)
                {
                    default:
                        return String.Empty;
                    case eDriveMode.GridSimulationTest:
                        return CALC_BLOCK_GRID;
                    case eDriveMode.RegenerativeSource:
                    case eDriveMode.DcLoad:
                    case eDriveMode.AcSource:
                    case eDriveMode.DcSource:
                    case eDriveMode.RegenerativeLoad:
                        return CALC_BLOCK_INVERTEROUTPUT;
                    case eDriveMode.RegenerativeMachineTest:
                    case eDriveMode.MotoringMachineTest:
                        return CALC_BLOCK_DRIVEINVERTEROUTPUT;
                }
            }
        }

        /// <summary>
        /// Machine tests use the combined motor-out/generator-in block. The other listed modes use
        /// the motor output block.
        /// </summary>
        private string Mechanical_BlockName
        {
            get
            {
                switch (eDriveMode)
                {
                    default:
                        return String.Empty;
                    case eDriveMode.DcLoad:
                    case eDriveMode.RegenerativeLoad:
                    case eDriveMode.RegenerativeSource:
                    case eDriveMode.DcSource:
                    case eDriveMode.GridSimulationTest:
                    case eDriveMode.AcSource:
                        return CALC_BLOCK_MOTOROUTPUT;
                    case eDriveMode.RegenerativeMachineTest:
                    case eDriveMode.MotoringMachineTest:
                        return CALC_BLOCK_MOTOROUTGENERATORIN;
                }
            }
        }

        /// <summary>
        /// GridSimulationTest also maps to a name here, but Load keeps this block only for the two
        /// machine tests.
        /// </summary>
        private string InverterInput_BlockName
        {
            get
            {
                switch (eDriveMode)
                {
                    default:
                        return String.Empty;
                    case eDriveMode.RegenerativeMachineTest:
                    case eDriveMode.MotoringMachineTest:
                    case eDriveMode.GridSimulationTest:
                        return CALC_BLOCK_BRAKEINVERTERINPUT;
                }
            }
        }

        /// <summary>
        /// This is the only block name visible outside the class, and only the two machine tests
        /// map to a non-empty name.
        /// </summary>
        internal string PowerInput_BlockName
        {
            get
            {
                switch (eDriveMode)
                {
                    default:
                        return String.Empty;
                    case eDriveMode.RegenerativeMachineTest:
                    case eDriveMode.MotoringMachineTest:
                        return CALC_BLOCK_POWERSINKINPUT;
                }
            }
        }

        #endregion OBLI
    }
    #endregion eDriveSetup
}
