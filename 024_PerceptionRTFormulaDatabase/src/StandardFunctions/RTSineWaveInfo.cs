/*
 * Describes the SineWave generator and checks a call before building an RTSineWave channel. It has
 * the same two scalar parameters as Ramp, a required frequency and an optional phase shift, and it
 * yields synchronous samples. CreateRTFunction checks the count first, then each present operand's
 * type, and builds the channel only if nothing failed.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public sealed class RTSineWaveInfo: IRTFunctionInfo {
		public static string Name {
			get { 
				return "SineWave"; 
			}
		}
		string IRTFunctionInfo.Name {
			get { 
				return RTSineWaveInfo.Name; 
			}
		}
		public string Description {
			get { 
				// Formatted with the long parameter names, not the short ones in ParameterNames
				// that the checks receive.
				return string.Format (Resources.IDSDescriptionSineWave, Resources.IDSParamNameFrequency_Long, Resources.IDSParamNamePhaseShift_Long); 
			}
		}

		public	RTFunctionInputParameterType[]	ParameterTypes	=> new  RTFunctionInputParameterType[] {
				RTFunctionInputParameterType.Scalar,
				RTFunctionInputParameterType.Scalar
		};

		public	RTFunctionOutputParameterType	ResultValueType	=> RTFunctionOutputParameterType.SyncSamples;	

		public string[] ParameterDescriptions {
			get {
				return new string[] {
					string.Format(Resources.IDSParamSignalFrequency, RTSineWaveInfo.Name?.ToLower()),
					Resources.IDSParamPhaseShift
				};
			}
		}

		/// <summary>
		/// The phase shift may be left out, so one or two operands pass the count checks.
		/// </summary>
		public int MinimumParameterCount {
			get { 
				return 1;
			}
		}

		public RTFDBChannelBase CreateRTFunction (IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo) {
			var		item	=	default (RTFDBChannelBase);

			errorInfo = null;

			if (operands == null) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, RTSineWaveInfo.Name, 1, 0);
				errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else if (operands.Length < MinimumParameterCount) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, RTSineWaveInfo.Name, MinimumParameterCount, operands.Length);
				errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else if (operands.Length > ParameterNames.Length) {
				// A third operand exceeds the two names in ParameterNames and produces the
				// too-many message with 2 and 3.
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, RTSineWaveInfo.Name, ParameterNames.Length, operands.Length);
				errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else {
				for (var ii = 0; ii < operands.Length; ii++) {
					// The frequency at position 0 is always checked. A null phase shift at
					// position 1 is treated as omitted, so {frequency, null} checks only the
					// frequency.
					if (ii + 1 <= MinimumParameterCount || operands [ii] != null) {
						errorInfo =	InputParameterHelper.CheckParameter (operands [ii], ParameterTypes [ii], ParameterNames [ii], RTSineWaveInfo.Name);

						if (errorInfo != null) {
							break;
						}
					}
				}
			}

            // Leaves item null when any check set errorInfo, so the caller gets null together with
            // the reason.
            if (errorInfo == null)
            {
                item = new RTSineWave(mf, channel, operands, this);
            }

			return	item;
		}

		public string Category {
			get { 
				return Resources.IDSCategoryGeneration; 
			}
		}

		public string Example {
			get { 
				return string.Format (Resources.IDSExampleSineWave, RTSineWaveInfo.Name, Resources.IDSParamNameFrequency_Long.ToLower(), Resources.IDSParamNamePhaseShift_Long.ToLower());
			}
		}

		public string[] ParameterNames {
			get {
				return new string[] { 
					Resources.IDSParamNameFrequency,
					Resources.IDSParamNamePhaseShift
				};
			}
		}
	}
}
