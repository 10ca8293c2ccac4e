/*
 * Describes CycleEnergy to the formula database: a fixed name, help text formatted with parameter
 * names inherited from RTCycleParamBaseInfo, and a factory for RTCycleEnergy.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public sealed class RTCycleEnergyInfo: RTCycleParamBaseInfo {
		internal override RTFDBChannelBase CreateRTFunction (IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands) {
			return new RTCycleEnergy (mf, channel, operands, this);
		}

		public static string Name {
			get {
				return "CycleEnergy";
			}
		}
		internal override	string	FunctionName	=> Name;

		public override string Description {
			get {
				return string.Format (Resources.IDSDescriptionCycleEnergy,
					ParameterNames [0], ParameterNames [1]);
			}
		}

		public override string Example {
			get { 
				// With ?., a null second parameter name is passed as null, which string.Format
				// prints as an empty string.
				return string.Format (Resources.IDSExampleCycleEnergy, Name, ParameterNames[1]?.ToLower());
			}
		}
	}
}
