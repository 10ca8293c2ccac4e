/*
 * Describes CycleArea to the formula database: a fixed name, help text built from parameter names
 * inherited from RTCycleParamBaseInfo, and a factory that builds an RTCycleArea.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public sealed class RTCycleAreaInfo: RTCycleParamBaseInfo {
		internal override RTFDBChannelBase CreateRTFunction (IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands) {
			return new RTCycleArea (mf, channel, operands, this);
		}

		public static string Name {
			get {
				return "CycleArea";
			}
		}
		internal override	string	FunctionName	=> Name;

		public override string Description {
			get { 
				return string.Format (Resources.IDSDescriptionCycleArea,
					ParameterNames [0], ParameterNames [1]);
			}
		}

		public override string Example {
			get { 
				// Because of ?., a null second parameter name reaches string.Format as null, which
				// it prints as an empty string.
				return string.Format (Resources.IDSExampleCycleArea, Name, ParameterNames[1]?.ToLower());
			}
		}
	}
}
