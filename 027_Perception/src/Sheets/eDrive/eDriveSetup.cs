/*
 * Holds the eDrive sheet's setup as properties with defaults and fills them from a
 * SerializationInfo. Loading takes two paths: the protected serialization constructor and the
 * surrogate SetObjectData. Both call Load, after the parameterless constructor has built four
 * input filters and five block setups. Load reads each value through Tools.GetValue, passing the
 * current or a fixed value as the default argument. The loaded mode decides which blocks receive
 * data under a mode-specific block name, and which are disposed and set to null. Dispose releases
 * whichever blocks and filters remain.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.UserVariables;

namespace Perception.Sheets.eDrive
{
	internal class eDriveSetup : ISerializable, IDisposable, ISerializationSurrogate
	{
		/// <summary>
		/// Passed unchanged to every block setup created in CreateBlocks.
		/// </summary>
		private string m_strPrefix = "Active.eDrive";
		internal List<OptionalFormulas_Type> OptionalFormulaBlocks { get; } = new List<OptionalFormulas_Type>();

		/// <summary>
		/// Most properties below are read in Load under a key made by nameof, so renaming one,
		/// including the spelling AcquisitionLenght, changes the key it is read from.
		/// </summary>
		internal string ExperimentName_Name { get; private set; } = string.Empty;

		internal int? ExperimentName_Number { get; private set; }

		/// <summary>
		/// Starts at MAX_SAMPLERATE (2e6). The static field is set before any instance is built, so
		/// the default is in place at construction.
		/// </summary>
		internal double? SampleRate { get; private set; } = MAX_SAMPLERATE;

		internal AcquisitionMode_Type AcquisitionMode { get; private set; }

		internal double AcquisitionLenght { get; private set; } = 1.0;

		internal double AcquisitionPreTrigger { get; private set; }

		internal bool? InputFilter_Enabled { get; private set; } = true;

		internal InputFilter InputFilter_Voltage { get; private set; }

		internal InputFilter InputFilter_Current { get; private set; }

		internal bool InputFilter_Use_DC { get; private set; } = false;

		internal bool? InputFilter_DC_Enabled { get; private set; } = true;

		internal InputFilter InputFilter_DC_Voltage { get; private set; }

		internal InputFilter InputFilter_DC_Current { get; private set; }

		internal string Comment { get; private set; } = string.Empty;

		internal eDriveMode eDriveMode { get; private set; }

		internal ScreenLayout_Type ScreenLayout_Type { get; private set; } = ScreenLayout_Type.Scope;

		internal ScopeDisplay_Setup_Mask ScopeDisplay_Setup { get; private set; } = ScopeDisplay_Setup_Mask.GridVisible;

		internal Source_Type ScopeDisplay_Source_Type { get; private set; } = Source_Type.InverterOutput;

		// ##########################################
		internal LiveValues_Type PowerOutput_LiveValues_Type { get; private set; }

		internal LiveValues_Type InverterOutput_LiveValues_Type { get; private set; }

		internal LiveValues_Type Mechanical_LiveValues_Type { get; private set; }

		internal LiveValues_Type InverterInput_LiveValues_Type { get; private set; }

		internal LiveValues_Type PowerInput_LiveValues_Type { get; private set; }

		// ##########################################
		internal List<string> MoreMeters_DataSources { get; private set; } = new List<string>();

		/// <summary>
		/// Replaced in Load by the dictionary built from the stored wrapper list.
		/// </summary>
		internal Dictionary<string, Controls.eDriveMeterSerializeData> eDriveMeters { get; private set; } = new Dictionary<string, Controls.eDriveMeterSerializeData>();

		// ##########################################
		internal UpdateRate_Type Updater_UpdateRate { get; private set; }

		internal bool Updater_AverageValues { get; private set; } = true;

		// ##########################################
		// Blocks
		internal eDriveSetup_Power PowerOutput_Setup { get; private set; }

		internal eDriveSetup_Inverter InverterOutput_Setup { get; private set; }

		internal eDriveSetup_Mechanical Mechanical_Setup { get; private set; }

		internal eDriveSetup_Inverter InverterInput_Setup { get; private set; }

		internal eDriveSetup_Power PowerInput_Setup { get; private set; }

		// ##########################################
		internal Logging_Type LoggingMode { get; private set; }

		internal double LoggingTimeSec_AfterStart { get; private set; } = 10.0;

		/// <summary>
		/// Sixty seconds, written as 1.0 * 60.0.
		/// </summary>
		internal double LoggingTimeSec_Every { get; private set; } = 1.0 * 60.0;

		internal bool CycleTimeout { get; private set; } = true;

		internal static double MAX_SAMPLERATE = 2e6;

		internal bool EfficiencyMapping { get; private set; } = false;

		/// <summary>
		/// Filters and blocks are created here so that Load can set their frequencies and block
		/// data without first checking the filters for null.
		/// </summary>
		public eDriveSetup()
		{
			CreateInputFilters();
			CreateBlocks();
		}

		/// <summary>
		/// The chained this() runs first, so the filters and blocks already exist when Load runs.
		/// </summary>
		protected eDriveSetup(SerializationInfo info, StreamingContext context)
			: this()
		{
			Load(info, context);
		}

		#region Serialization

		/// <summary>
		/// Order matters here. Some reads fall back to values read earlier in this method, and the
		/// block section depends on eDriveMode having just been loaded.
		/// </summary>
		private void Load(SerializationInfo info, StreamingContext context)
		{
			ExperimentName_Name = Tools.GetValue(info, nameof(ExperimentName_Name), ExperimentName_Name);
			// The default is a fixed 1 rather than the current value, which is null at
			// construction.
			ExperimentName_Number = Tools.GetValue(info, nameof(ExperimentName_Number), (int?)1);
			SampleRate = Tools.GetValue(info, nameof(SampleRate), SampleRate);

			AcquisitionMode = (AcquisitionMode_Type)Tools.GetValue(info, nameof(AcquisitionMode), (int?)AcquisitionMode).Value;
			AcquisitionLenght = Tools.GetValue(info, nameof(AcquisitionLenght), AcquisitionLenght);
			AcquisitionPreTrigger = Tools.GetValue(info, nameof(AcquisitionPreTrigger), AcquisitionPreTrigger);

			InputFilter_Enabled = Tools.GetValue(info, nameof(InputFilter_Enabled), InputFilter_Enabled);
			// Filter keys append "_Frequency" to the property name, for example
			// "InputFilter_Voltage_Frequency".
			InputFilter_Voltage.Frequency = Tools.GetValue(info, nameof(InputFilter_Voltage) + "_Frequency", InputFilter_Voltage.Frequency);
			InputFilter_Current.Frequency = Tools.GetValue(info, nameof(InputFilter_Current) + "_Frequency", InputFilter_Current.Frequency);
			InputFilter_Use_DC = Tools.GetValue(info, nameof(InputFilter_Use_DC), InputFilter_Use_DC);
			// Falls back to InputFilter_Enabled, which was read a few lines earlier. Data without
			// this key takes the AC setting, so this line must stay after that read.
			InputFilter_DC_Enabled = Tools.GetValue(info, nameof(InputFilter_DC_Enabled), InputFilter_Enabled);
			// The DC frequencies fall back to the AC voltage and current frequencies just loaded,
			// not to the DC filters' own values.
			InputFilter_DC_Voltage.Frequency = Tools.GetValue(info, nameof(InputFilter_DC_Voltage) + "_Frequency", InputFilter_Voltage.Frequency);
			InputFilter_DC_Current.Frequency = Tools.GetValue(info, nameof(InputFilter_DC_Current) + "_Frequency", InputFilter_Current.Frequency);

			Comment = Tools.GetValue(info, nameof(Comment), Comment);

			// Stored under the key "Mode", not under the property name.
			eDriveMode = (eDriveMode)Tools.GetValue(info, "Mode", (int)eDriveMode);

			// The null check lets Load run again on the same instance through SetObjectData after
			// an earlier call has disposed and cleared a block. For example, SingleBoard_eMachine
			// disposes this block. MotorGenerator_3Recorders loads it under "PowerSourceOutput".
			if (PowerOutput_Setup != null)
			{
				if (eDriveMode != eDriveMode.SingleBoard_eMachine) { PowerOutput_Setup.SetObjectData(info, context, PowerOutput_BlockName); }
				else { PowerOutput_Setup.Dispose(); PowerOutput_Setup = null; }
			}

			if (InverterOutput_Setup != null)
			{
				// Both the inverter-output and mechanical blocks are dropped only in
				// SingleBoard_Mains. Every other mode loads them under the name its property
				// returns.
				if (eDriveMode != eDriveMode.SingleBoard_Mains) { InverterOutput_Setup.SetObjectData(info, context, InverterOutput_BlockName); }
				else { InverterOutput_Setup.Dispose(); InverterOutput_Setup = null; }
			}

			if (Mechanical_Setup != null)
			{
				if (eDriveMode != eDriveMode.SingleBoard_Mains) { Mechanical_Setup.SetObjectData(info, context, Mechanical_BlockName); }
				else { Mechanical_Setup.Dispose(); Mechanical_Setup = null; }
			}

			// Only the two MotorGenerator modes keep the inverter-input and power-input blocks.
			// Every other mode disposes them and sets them to null.
			bool BrakeInverterActive = eDriveMode == eDriveMode.MotorGenerator_3Recorders || eDriveMode == eDriveMode.MotorGenerator_4Recorders;
			if (InverterInput_Setup != null)
			{
				if (BrakeInverterActive) { InverterInput_Setup.SetObjectData(info, context, InverterInput_BlockName); }
				else { InverterInput_Setup.Dispose(); InverterInput_Setup = null; }
			}

			if (PowerInput_Setup != null)
			{
				if (BrakeInverterActive) { PowerInput_Setup.SetObjectData(info, context, PowerInput_BlockName); }
				else { PowerInput_Setup.Dispose(); PowerInput_Setup = null; }
			}

			ScreenLayout_Type = (ScreenLayout_Type)Tools.GetValue(info, nameof(ScreenLayout_Type), (int)ScreenLayout_Type);
			ScopeDisplay_Setup = (ScopeDisplay_Setup_Mask)Tools.GetValue(info, nameof(ScopeDisplay_Setup), (int)ScopeDisplay_Setup);
			// After the mask is loaded, the PausVisible bit is cleared, so that flag never
			// survives a load.
			ScopeDisplay_Setup = ScopeDisplay_Setup & ~ScopeDisplay_Setup_Mask.PausVisible; // UnCheck PausVisible
			ScopeDisplay_Source_Type = (Source_Type)Tools.GetValue(info, nameof(ScopeDisplay_Source_Type), (int)ScopeDisplay_Source_Type);

			// ##########################################
			PowerOutput_LiveValues_Type = (LiveValues_Type)Tools.GetValue(info, nameof(PowerOutput_LiveValues_Type), (int)PowerOutput_LiveValues_Type);
			InverterOutput_LiveValues_Type = (LiveValues_Type)Tools.GetValue(info, nameof(InverterOutput_LiveValues_Type), (int)InverterOutput_LiveValues_Type);
			Mechanical_LiveValues_Type = (LiveValues_Type)Tools.GetValue(info, nameof(Mechanical_LiveValues_Type), (int)Mechanical_LiveValues_Type);
			InverterInput_LiveValues_Type = (LiveValues_Type)Tools.GetValue(info, nameof(InverterInput_LiveValues_Type), (int)InverterInput_LiveValues_Type);
			PowerInput_LiveValues_Type = (LiveValues_Type)Tools.GetValue(info, nameof(PowerInput_LiveValues_Type), (int)PowerInput_LiveValues_Type);

			// ##########################################
			MoreMeters_DataSources = Tools.GetValue(info, nameof(MoreMeters_DataSources), MoreMeters_DataSources);
			// The value is read and discarded, so the key is consumed without setting any
			// property.
			_ = Tools.GetValue(info, "EfficiencyMapping_DataSources", new List<string>());

			// The default is null. The conversion's result replaces the whole eDriveMeters
			// dictionary.
			List<Controls.eDriveMeterSerializeDataWrapper> eDriveDataList = Tools.GetValue(info, "eDriveMeterSerializeData", (List<Controls.eDriveMeterSerializeDataWrapper>)null);
			eDriveMeters = Controls.eDriveMeterSerializeDataWrapper.ConvertListToDictionary(eDriveDataList);

			// ##########################################
			Updater_UpdateRate = (UpdateRate_Type)Tools.GetValue(info, "CalculatorTimer_UpdateRate", (int)Updater_UpdateRate);
			Updater_UpdateRate = (UpdateRate_Type)Tools.GetValue(info, nameof(Updater_UpdateRate), (int)Updater_UpdateRate);
			// Any stored value above 2 is clamped to Fast. For example, 3 becomes
			// UpdateRate_Type.Fast.
			if ((int)Updater_UpdateRate > 2) { Updater_UpdateRate = UpdateRate_Type.Fast; }
			Updater_AverageValues = Tools.GetValue(info, nameof(Updater_AverageValues), Updater_AverageValues);

			// ##########################################
			List<int> OptionalFormulaBlockList = new List<int>();
			OptionalFormulaBlockList = Tools.GetValue(info, nameof(OptionalFormulaBlocks), OptionalFormulaBlockList);
			// The existing list is cleared only when a list was actually obtained. Each stored int
			// is then cast back to OptionalFormulas_Type in its stored order.
			if (OptionalFormulaBlockList != null && OptionalFormulaBlocks != null)
			{
				OptionalFormulaBlocks.Clear();
				foreach (int e in OptionalFormulaBlockList) { OptionalFormulaBlocks.Add((OptionalFormulas_Type)e); }
			}

			// ##########################################
			LoggingMode = (Logging_Type)Tools.GetValue(info, nameof(LoggingMode), (int)LoggingMode);
			// These keys drop the "Sec" that appears in the property names.
			LoggingTimeSec_AfterStart = Tools.GetValue(info, "LoggingTime_AfterStart", LoggingTimeSec_AfterStart);
			LoggingTimeSec_Every = Tools.GetValue(info, "LoggingTime_Every", LoggingTimeSec_Every);
			// Both defaults are fixed constants rather than the current property values.
			CycleTimeout = Tools.GetValue(info, "m_CycleTimeout", true);
			EfficiencyMapping = Tools.GetValue(info, nameof(EfficiencyMapping), false);
		}

		/// <summary>
		/// This is the usual dispose pattern: run the managed cleanup, then tell the GC to skip
		/// finalization.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Cleanup runs only when called with true, which is how the public Dispose calls it.
			if (!disposing) { return; }
			// Blocks are disposed before filters. Blocks that Load set to null are skipped by the
			// null checks.
			DisposeBlocks();
			DisposeInputFilters();
		}

		#endregion

		#region helpers

		/// <summary>
		/// Both power blocks are eDriveSetup_Power. They differ only in the linked source passed
		/// in: InverterOutput for the output side and InverterInput for the input side. Each block
		/// receives this instance and the prefix.
		/// </summary>
		private void CreateBlocks()
		{
			PowerOutput_Setup = new eDriveSetup_Power(this, Cycle_Linked_Source_Type.InverterOutput, m_strPrefix);
			InverterOutput_Setup = new eDriveSetup_Inverter(this, m_strPrefix);
			Mechanical_Setup = new eDriveSetup_Mechanical(this, m_strPrefix);
			InverterInput_Setup = new eDriveSetup_Inverter(this, m_strPrefix);
			PowerInput_Setup = new eDriveSetup_Power(this, Cycle_Linked_Source_Type.InverterInput, m_strPrefix);
		}

		private void DisposeBlocks()
		{
			if (PowerOutput_Setup != null) { PowerOutput_Setup.Dispose(); }
			if (InverterOutput_Setup != null) { InverterOutput_Setup.Dispose(); }
			if (Mechanical_Setup != null) { Mechanical_Setup.Dispose(); }
			if (InverterInput_Setup != null) { InverterInput_Setup.Dispose(); }
			if (PowerInput_Setup != null) { PowerInput_Setup.Dispose(); }
		}

		private void DisposeInputFilters()
		{
			if (InputFilter_Voltage != null) { InputFilter_Voltage.Dispose(); }
			if (InputFilter_Current != null) { InputFilter_Current.Dispose(); }
			if (InputFilter_DC_Voltage != null) { InputFilter_DC_Voltage.Dispose(); }
			if (InputFilter_DC_Current != null) { InputFilter_DC_Current.Dispose(); }
		}

		/// <summary>
		/// Existing filters are disposed before new ones are made. When called from the
		/// constructor, all four are still null, so nothing is disposed.
		/// </summary>
		private void CreateInputFilters()
		{
			DisposeInputFilters();
			InputFilter_Current = new InputFilter();
			InputFilter_Voltage = new InputFilter();
			InputFilter_DC_Current = new InputFilter();
			InputFilter_DC_Voltage = new InputFilter();
		}

		/// <summary>
		/// Maps the mode to the name whose data is loaded into PowerOutput_Setup. Modes not listed
		/// return an empty string.
		/// </summary>
		private string PowerOutput_BlockName
		{
			get
			{
				switch (eDriveMode)
				{
					case eDriveMode.DriveLine_2Recorders:
					case eDriveMode.DriveLine_3Recorders:
					case eDriveMode.SingleBoard_Mains:
					case eDriveMode.DriveLine_DualInverter_3Recorders:
					case eDriveMode.DriveLine_DualInverter_4Recorders:
					case eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders:
						return CALC_BLOCK_POWERSOURCE;
					case eDriveMode.MotorGenerator_4Recorders:
					case eDriveMode.MotorGenerator_3Recorders:
						return CALC_BLOCK_POWERSOURCEOUTPUT;
					default: return string.Empty;
				}
			}
		}

		/// <summary>
		/// SingleBoard_eMachine maps to "Grid". The two MotorGenerator modes map to
		/// "DriveInverterOutput", and the DriveLine modes map to "InverterOutput".
		/// </summary>
		private string InverterOutput_BlockName
		{
			get
			{
				switch (eDriveMode)
				{
					case eDriveMode.SingleBoard_eMachine:
						return CALC_BLOCK_GRID;
					case eDriveMode.DriveLine_2Recorders:
					case eDriveMode.DriveLine_3Recorders:
					case eDriveMode.DriveLine_DualInverter_3Recorders:
					case eDriveMode.DriveLine_DualInverter_4Recorders:
					case eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders:
						return CALC_BLOCK_INVERTEROUTPUT;
					case eDriveMode.MotorGenerator_4Recorders:
					case eDriveMode.MotorGenerator_3Recorders:
						return CALC_BLOCK_DRIVEINVERTEROUTPUT;
					default: return string.Empty;
				}
			}
		}

		/// <summary>
		/// The MotorGenerator modes use "MotorOutGeneratorIn". The DriveLine modes and
		/// SingleBoard_eMachine use "MotorOutput".
		/// </summary>
		private string Mechanical_BlockName
		{
			get
			{
				switch (eDriveMode)
				{
					case eDriveMode.DriveLine_2Recorders:
					case eDriveMode.DriveLine_3Recorders:
					case eDriveMode.SingleBoard_eMachine:
					case eDriveMode.DriveLine_DualInverter_3Recorders:
					case eDriveMode.DriveLine_DualInverter_4Recorders:
					case eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders:
						return CALC_BLOCK_MOTOROUTPUT;
					case eDriveMode.MotorGenerator_4Recorders:
					case eDriveMode.MotorGenerator_3Recorders:
						return CALC_BLOCK_MOTOROUTGENERATORIN;
					default: return string.Empty;
				}
			}
		}

		/// <summary>
		/// Returns "BrakeInverterInput" for the MotorGenerator modes and SingleBoard_eMachine. Load
		/// keeps this block only for the MotorGenerator modes.
		/// </summary>
		private string InverterInput_BlockName
		{
			get
			{
				switch (eDriveMode)
				{
					case eDriveMode.MotorGenerator_4Recorders:
					case eDriveMode.MotorGenerator_3Recorders:
					case eDriveMode.SingleBoard_eMachine:
						return CALC_BLOCK_BRAKEINVERTERINPUT;
					case eDriveMode.DriveLine_2Recorders:
					case eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders:
					default: return string.Empty;
				}
			}
		}

		/// <summary>
		/// Unlike the other block-name properties, this one is internal. It returns
		/// "PowerSinkInput" only for the two MotorGenerator modes.
		/// </summary>
		internal string PowerInput_BlockName
		{
			get
			{
				switch (eDriveMode)
				{
					case eDriveMode.MotorGenerator_4Recorders:
					case eDriveMode.MotorGenerator_3Recorders:
						return CALC_BLOCK_POWERSINKINPUT;
					case eDriveMode.DriveLine_2Recorders:
					case eDriveMode.DriveLine_3Recorders:
					case eDriveMode.SingleBoard_eMachine:
					case eDriveMode.DriveLine_DualInverter_3Recorders:
					case eDriveMode.DriveLine_DualInverter_4Recorders:
					case eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders:
					default: return string.Empty;
				}
			}
		}

		#endregion

		#region UserVariables

		/// <summary>
		/// These constants are the block names passed to each block's SetObjectData in Load.
		/// </summary>
		private const string CALC_BLOCK_POWERSOURCE = "PowerSource";
		private const string CALC_BLOCK_POWERSOURCEOUTPUT = "PowerSourceOutput";
		private const string CALC_BLOCK_GRID = "Grid";
		private const string CALC_BLOCK_INVERTEROUTPUT = "InverterOutput";
		private const string CALC_BLOCK_DRIVEINVERTEROUTPUT = "DriveInverterOutput";
		private const string CALC_BLOCK_POWERSINKINPUT = "PowerSinkInput";
		private const string CALC_BLOCK_BRAKEINVERTERINPUT = "BrakeInverterInput";
		private const string CALC_BLOCK_MOTOROUTGENERATORIN = "MotorOutGeneratorIn";
		private const string CALC_BLOCK_MOTOROUTPUT = "MotorOutput";

		#endregion

		#region ISerializationSurrogate Members

		/// <summary>
		/// This surrogate method adds no values to info. Only the read side, SetObjectData, is
		/// implemented.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true, Flags = System.Security.Permissions.SecurityPermissionFlag.Assertion)]
		public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
		{
		}

		/// <summary>
		/// Loads into this instance rather than into obj. Because Load runs on existing state,
		/// blocks cleared by an earlier load stay null.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true, Flags = System.Security.Permissions.SecurityPermissionFlag.Assertion)]
		public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			Load(info, context);
			return this; // Extremely important: return a value to tell .net to use our object
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// This method also adds no values to info.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true, Flags = System.Security.Permissions.SecurityPermissionFlag.Assertion)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		#endregion
	}
}
