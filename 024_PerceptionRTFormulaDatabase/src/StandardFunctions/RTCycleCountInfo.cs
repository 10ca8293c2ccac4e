/*
 * Describes CycleCount and checks a call before building an RTCycleCount channel. Its single
 * argument has the Cycles type, which is the result type CycleDetect declares, and its result is
 * asynchronous samples. CreateRTFunction checks the operand count against MinimumParameterCount
 * and the length of ParameterNames, then checks each operand's type with InputParameterHelper.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public sealed class RTCycleCountInfo: IRTFunctionInfo {
		public static string Name {
			get { 
				return "CycleCount"; 
			}
		}
		string IRTFunctionInfo.Name {
			get { 
				return RTCycleCountInfo.Name; 
			}
		}
		public string Description {
			get { 
				return string.Format(Resources.IDSDescriptionCycleCount, ParameterNames[0]); 
			}
		}

		/// <summary>
		/// CreateRTFunction indexes this in step with ParameterNames, so it needs at least as many
		/// entries as that list.
		/// </summary>
		public	RTFunctionInputParameterType[]	ParameterTypes	=> new  RTFunctionInputParameterType[] {
				RTFunctionInputParameterType.Cycles
		};

		public	RTFunctionOutputParameterType	ResultValueType	=> RTFunctionOutputParameterType.AsyncSamples;	
		
		public string[] ParameterDescriptions {
			get {
				return new string[] {
					Resources.IDSParamCycleSourceInput
				};
			}
		}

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
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, RTCycleCountInfo.Name, 1, 0);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else if (operands.Length < MinimumParameterCount) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, RTCycleCountInfo.Name, MinimumParameterCount, operands.Length);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else if (operands.Length > ParameterNames.Length) {
				string	msg = string.Format (Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, RTCycleCountInfo.Name, ParameterNames.Length, operands.Length);
				errorInfo = new ErrorInfo (ErrorStatus.Error, ErrorType.WrongArgument, msg);
			} else {
				for (var ii = 0; ii < operands.Length; ii++) {
					// Required positions are always checked, and later null positions count as
					// omitted arguments. Here the minimum and the maximum are both one, so only
					// position 0 is ever reached.
					if (ii + 1 <= MinimumParameterCount || operands [ii] != null) {
						errorInfo =	InputParameterHelper.CheckParameter (operands [ii], ParameterTypes [ii], ParameterNames [ii], RTCycleCountInfo.Name);

						if (errorInfo != null) {
							break;
						}
					}
				}
			}

			// On any error the method returns null, and the caller reads the reason from
			// errorInfo.
			if (errorInfo == null) {
				item = new RTCycleCount (mf, channel, operands, this);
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
				return string.Format (Resources.IDSExampleCycleCount, Name, ParameterNames [0]?.ToLower());
			}
		}

		public string[] ParameterNames {
			get {
				return new string[] { 
					Resources.IDSParamNameCycleDetectSignal
				};
			}
		}
	}
}
