/*
 * Describes the Ramp generator and checks a call before building an RTRamp channel. Ramp takes a
 * scalar frequency and an optional scalar phase shift, and it produces synchronous samples. The
 * help and example texts use the long parameter names, while ParameterNames holds the short ones
 * that are passed to the type checks.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public sealed class RTRampInfo: IRTFunctionInfo {
		public static string Name {
			get { 
				return "Ramp"; 
			}
		}
		string IRTFunctionInfo.Name {
			get { 
				return RTRampInfo.Name; 
			}
		}
		public string Description {
			get { 
				// Uses the long names, so the help text can differ from the short names given to
				// CreateRTFunction's checks.
				return string.Format(Resources.IDSDescriptionRamp, Resources.IDSParamNameFrequency_Long, Resources.IDSParamNamePhaseShift_Long); 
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
					string.Format(Resources.IDSParamSignalFrequency, RTRampInfo.Name?.ToLower()),
					Resources.IDSParamPhaseShift
				};
			}
		}

		/// <summary>
		/// Only the frequency is required, so one or two operands are accepted.
		/// </summary>
		public int MinimumParameterCount {
			get { 
				return 1; 
			}
		}

		public	RTFDBChannelBase	CreateRTFunction (IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo) {
			var		item	= default (RTFDBChannelBase);

			errorInfo = null;

			// A null operand array is reported as one argument expected and zero given.
			if (operands == null) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, RTRampInfo.Name, 1, 0);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else if (operands.Length < MinimumParameterCount) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, RTRampInfo.Name, MinimumParameterCount, operands.Length);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else if (operands.Length > ParameterNames.Length) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, RTRampInfo.Name, ParameterNames.Length, operands.Length);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else {
				for (var ii = 0; ii < operands.Length; ii++) {
					// Position 0 is always checked, and a null phase-shift operand is skipped as
					// omitted. With operands {frequency, null}, only the frequency is
					// type-checked.
					if (ii + 1 <= MinimumParameterCount || operands [ii] != null) {
						errorInfo =	InputParameterHelper.CheckParameter (operands [ii], ParameterTypes [ii], ParameterNames [ii], RTRampInfo.Name);

						if (errorInfo != null) {
							// Stops at the first failing operand, so a single error is returned.
							break;
						}
					}
				}
			}

			// A channel is created only when every present operand passed its check; otherwise the
			// method returns null.
			if (errorInfo == null) {
				item = new RTRamp (mf, channel, operands, this);
			}

			return	item;
		}

		public string  Category {
			get { 
				return Resources.IDSCategoryGeneration; 
			}
		}

		public string Example {
			get { 
				return string.Format (Resources.IDSExampleRamp, RTRampInfo.Name, Resources.IDSParamNameFrequency_Long.ToLower(), Resources.IDSParamNamePhaseShift_Long.ToLower());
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
