/*
 * Validates the arguments given to a real-time formula function against that function's declared
 * parameter list, and builds the error text when they do not match. CheckFixedArguments checks the
 * argument count first. It then hands each argument to CheckParameter, together with the name and
 * type declared at the same position, and stops at the first failure. ConvertToString turns a
 * parameter type flag set into readable text for those messages. A null return from either check
 * method means the arguments passed; otherwise the returned ErrorInfo carries an error status, the
 * WrongArgument type and a formatted message.
 */
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;

namespace Perception.RTFormulaDatabase
{
	public class InputParameterHelper
	{
		/// <summary>
		/// The count checks run in a fixed order: null operands, then too few operands, then more
		/// operands than declared names. Only when the count fits is each operand checked. For
		/// example, with MinimumParameterCount 2 and three parameter names, four operands fail with
		/// the too-many message citing 3 and 4, while two or three operands go on to the
		/// per-operand checks. The loop indexes ParameterTypes with the same index as
		/// ParameterNames, so the types array must be at least as long as the names array.
		/// </summary>
		internal static ErrorInfo CheckFixedArguments(IRTFunctionInfo itfInfo, string name, RTParseStackItem[] operands)
		{
			ErrorInfo result = null;

			string[] allowedParameterNames = itfInfo.ParameterNames;
			RTFunctionInputParameterType[] allowedParameterTypes = itfInfo.ParameterTypes;

			if (operands == null)
			{
				// A null operand array is reported as expecting 1 argument and getting 0, whatever
				// the function's real minimum is.
				string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, itfInfo.Name, 1, 0);

				result = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, message);
			}
			else if (operands.Length < itfInfo.MinimumParameterCount)
			{
				string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, itfInfo.Name,
					itfInfo.MinimumParameterCount, operands.Length);

				result = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, message);
			}
			else if (operands.Length > allowedParameterNames.Length)
			{
				string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, itfInfo.Name,
					allowedParameterNames.Length, operands.Length);

				result = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, message);
			}
			else
			{
				// Operand i is checked against the type and name declared at position i. The first
				// non-null result ends the loop, so only one error is returned even when several
				// operands are wrong.
				for (int i = 0; i < operands.Length; i++)
				{
					result = CheckParameter(operands[i], allowedParameterTypes[i],
						allowedParameterNames[i], itfInfo.Name);

					if (result != null)
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns null when the parameter is accepted; otherwise it returns an ErrorInfo whose
		/// message names the function, the accepted types and the parameter.
		/// </summary>
		internal static ErrorInfo CheckParameter(RTParseStackItem parameter, RTFunctionInputParameterType functionParameterType,
			string functionParameterName, string functionName)
		{
			// every given parameter is accepted, only a missing one is reported
			if (parameter != null)
				return null;

			// Undefined parameter is just to say I accept anything 
			if (functionParameterType == RTFunctionInputParameterType.Unknown && parameter != null)
				return null;

			if ((functionParameterType & RTFunctionInputParameterType.Scalar) == RTFunctionInputParameterType.Scalar)
			{
				if (parameter is RTParseStackItemNumerical)
					return null;

				if (parameter is RTParseStackItemVariable)
					return null;

				if (parameter is RTParseStackItemUnaryMinus)
					return null;
			}

			if ((functionParameterType & RTFunctionInputParameterType.SyncAnalogInput) == RTFunctionInputParameterType.SyncAnalogInput
				|| (functionParameterType & RTFunctionInputParameterType.SyncSamples) == RTFunctionInputParameterType.SyncSamples
				|| (functionParameterType & RTFunctionInputParameterType.AsyncSamples) == RTFunctionInputParameterType.AsyncSamples
				|| (functionParameterType & RTFunctionInputParameterType.CANSamples) == RTFunctionInputParameterType.CANSamples
				|| (functionParameterType & RTFunctionInputParameterType.SyncBool) == RTFunctionInputParameterType.SyncBool
				|| (functionParameterType & RTFunctionInputParameterType.AsyncBool) == RTFunctionInputParameterType.AsyncBool)
			{
				if (parameter is RTParseStackItemVariable)
					return null;

				if (parameter is RTParseStackItemBasicOperation)
					return null;

				if (parameter is RTParseStackItemUnaryMinus)
					return null;
			}

			if ((functionParameterType & RTFunctionInputParameterType.TcAngle) == RTFunctionInputParameterType.TcAngle)
			{
				if (parameter is RTParseStackItemVariable)
					return null;
			}

			if ((functionParameterType & RTFunctionInputParameterType.Cycles) == RTFunctionInputParameterType.Cycles)
			{
				if (parameter != null)
					return null;
			}

			// The message lists the accepted types as built by ConvertToString and gives the
			// parameter name in lower case. A null name stays null through the ?. operator, and
			// string.Format prints it as empty.
			string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_PARAMETER_TYPE, functionName, ConvertToString(functionParameterType),
				functionParameterName?.ToLower());

			return new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, message);
		}

		/// <summary>
		/// Unknown alone maps to its own text and returns at once. Otherwise each flag that is
		/// fully present in the value (all of its bits set, tested with &amp; and ==) appends its
		/// text in a fixed order. For Scalar combined with SyncAnalogInput the result is the scalar
		/// text, then " / ", then the sync analog text. If none of the listed flags is present, the
		/// result is the empty string.
		/// </summary>
		public static string ConvertToString(RTFunctionInputParameterType functionParameterType)
		{
			string result = string.Empty;

			if (functionParameterType == RTFunctionInputParameterType.Unknown)
			{
				result = EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_UNKNOWN;
				return result;
			}

			if ((functionParameterType & RTFunctionInputParameterType.Scalar) == RTFunctionInputParameterType.Scalar)
			{
				// The separator goes only before the second and later names, so a single flag
				// yields its text alone.
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_SCALAR;
			}

			if ((functionParameterType & RTFunctionInputParameterType.SyncAnalogInput) == RTFunctionInputParameterType.SyncAnalogInput)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_SYNC_ANALOG;
			}

			if ((functionParameterType & RTFunctionInputParameterType.TcAngle) == RTFunctionInputParameterType.TcAngle)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_TC_ANGLE;
			}

			if ((functionParameterType & RTFunctionInputParameterType.SyncEventInput) == RTFunctionInputParameterType.SyncEventInput)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_SYNC_EVENT;
			}

			if ((functionParameterType & RTFunctionInputParameterType.SyncSamples) == RTFunctionInputParameterType.SyncSamples)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_SYNC_SAMPLES;
			}

			if ((functionParameterType & RTFunctionInputParameterType.AsyncSamples) == RTFunctionInputParameterType.AsyncSamples)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_ASYNC_SAMPLES;
			}

			if ((functionParameterType & RTFunctionInputParameterType.Cycles) == RTFunctionInputParameterType.Cycles)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_CYCLES;
			}

			if ((functionParameterType & RTFunctionInputParameterType.FilteredSyncAnalogInput) == RTFunctionInputParameterType.FilteredSyncAnalogInput)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_FILTERED_SYNC_ANALOG_INPUT;
			}

			if ((functionParameterType & RTFunctionInputParameterType.SyncBool) == RTFunctionInputParameterType.SyncBool)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_SYNC_BOOL;
			}

			if ((functionParameterType & RTFunctionInputParameterType.AsyncBool) == RTFunctionInputParameterType.AsyncBool)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_ASYNC_BOOL;
			}

			if ((functionParameterType & RTFunctionInputParameterType.CANSamples) == RTFunctionInputParameterType.CANSamples)
			{
				if (!string.IsNullOrEmpty(result))
					result += " / ";

				result += EngineCommon.Settings.Strings.IDS_RTFDB_TYPE_CAN_SAMPLES;
			}

			return result;
		}
	}
}
