/*
 * Describes CycleCrestFactor to the formula database: a fixed name, help and example text built
 * from parameter names inherited from RTCycleParamBaseInfo, and a factory that creates an
 * RTCycleCrestFactor.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public sealed class RTCycleCrestFactorInfo: RTCycleParamBaseInfo {
		/// <summary>
		/// Builds the channel with no checks of its own and passes this instance as its function
		/// info.
		/// </summary>
		internal override RTFDBChannelBase CreateRTFunction (IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands) {
			return new RTCycleCrestFactor (mf, channel, operands, this);
		}

		public static string Name {
			get {
				return "CycleCrestFactor";
			}
		}
		internal override	string	FunctionName	=> Name;

		public override string Description {
			get { 
				return string.Format (Resources.IDSDescriptionCycleCrestFactor,
					ParameterNames [0], ParameterNames [1]);
			}
		}

		public override string Example {
			get { 
				// The ?. turns a null second parameter name into a null argument, which
				// string.Format renders as empty.
				return string.Format (Resources.IDSExampleCycleCrestFactor, Name, ParameterNames[1]?.ToLower());
			}
		}
	}
}
