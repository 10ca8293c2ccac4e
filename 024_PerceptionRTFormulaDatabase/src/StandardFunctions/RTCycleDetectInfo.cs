/*
 * Describes CycleDetect and checks a call before building an RTCycleDetect channel. The function
 * takes a filtered synchronous analog input followed by up to seven optional scalar settings. Its
 * result type is Cycles, which is the type CycleCount accepts as input. CreateRTFunction runs the
 * count checks first and the per-operand type checks second.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public sealed class RTCycleDetectInfo: IRTFunctionInfo {
		public static string Name {
			get { 
				return "CycleDetect"; 
			}
		}

		string IRTFunctionInfo.Name {
			get { 
				return RTCycleDetectInfo.Name; 
			}
		}
		/// <summary>
		/// Only the names at positions 4 and 5 (hold-off time and direction) are inserted, together
		/// with a line break, so reordering ParameterNames changes this text.
		/// </summary>
		public string Description {
			get { 
				return string.Format (Resources.IDSDescriptionCycleDetect, 
					System.Environment.NewLine, ParameterNames[4], ParameterNames[5]
				); 
			}
		}
		/// <summary>
		/// Eight entries, one for each name in ParameterNames. CreateRTFunction indexes both lists
		/// with the same position, so they must stay aligned.
		/// </summary>
		public	RTFunctionInputParameterType[]	ParameterTypes	=> new  RTFunctionInputParameterType[] {
				RTFunctionInputParameterType.FilteredSyncAnalogInput,
				RTFunctionInputParameterType.Scalar,
				RTFunctionInputParameterType.Scalar,
				RTFunctionInputParameterType.Scalar,
				RTFunctionInputParameterType.Scalar,
				RTFunctionInputParameterType.Scalar,
				RTFunctionInputParameterType.Scalar,
				RTFunctionInputParameterType.Scalar
		};

		public	RTFunctionOutputParameterType	ResultValueType	=> RTFunctionOutputParameterType.Cycles;

		public string[] ParameterDescriptions {
			get {
				return new string[] {
					Resources.IDSParamFilteredAnalogInput,
					Resources.IDSParamCycleDetectNumberOfCycles,
					Resources.IDSParamCycleDetectLevel,
					Resources.IDSParamCycleDetectHysteresis,
					Resources.IDSParamCycleDetectHoldOff,
					Resources.IDSParamDirection,
					Resources.IDSParamTimeout,
					Resources.IDSParamCycleDetectMode
				};
			}
		}

		public int MinimumParameterCount {
			get { 
				return 1; 
			}
		}

		public RTFDBChannelBase CreateRTFunction (IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo) {
			var		item	= default (RTFDBChannelBase);

			errorInfo = null;

			// A null operand array is reported as one argument expected and zero given.
			if (operands == null) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, RTCycleDetectInfo.Name, 1, 0);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else if (operands.Length < MinimumParameterCount) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, RTCycleDetectInfo.Name, MinimumParameterCount, operands.Length);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else if (operands.Length > ParameterNames.Length) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, RTCycleDetectInfo.Name, ParameterNames.Length, operands.Length);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else {
				for (var ii = 0; ii < operands.Length; ii++) {
					// Only the input at position 0 is required, and a null operand after it counts
					// as omitted. For example, with three operands where the second is null,
					// positions 0 and 2 are checked and position 1 is skipped.
					if (ii + 1 <= MinimumParameterCount || operands [ii] != null) {
						errorInfo =	InputParameterHelper.CheckParameter (operands [ii], ParameterTypes [ii], ParameterNames [ii], RTCycleDetectInfo.Name);

						// The first failing operand stops the loop, so at most one error is
						// reported.
						if (errorInfo != null) {
							break;
						}
					}
				}
			}

			// A null return together with a set errorInfo tells the caller why no channel was
			// built.
			if (errorInfo == null) {
				item = new RTCycleDetect (mf, channel, operands, this);
			}

			return	item;
		}

		public string  Category {
			get { 
				return Resources.IDSCategoryCycle; 
			}
		}

		public string Example {
			get { 
				string	sample	=	string.Format (
                        Resources.IDSExampleCycleDetect, 
                        Name);
				return sample;
			}
		}

		public string[] ParameterNames {
			get {
				return new string[] { 
					Resources.IDSParamNameInput1,
					Resources.IDSParamNameNumberOfCycles,
					Resources.IDSParamNameLevel,
					Resources.IDSParamNameHysteresis,
					Resources.IDSParamNameHoldOffTime,
					Resources.IDSParamNameDirection,
					Resources.IDSParamNameTimeout,
					Resources.IDSParamNameCycleDetectMode
				};
			}
		}
	}
}
