namespace Perception.RTFormulaDatabase.StandardFunctions
{
	using Perception.ILO.Engine;
	using Perception.RTFormulaDatabase.Functions;
	using Perception.RTFormulaDatabase.ParseStackItems;
	using Perception.RTFormulaDatabase.Properties;
	using System;

	/// <summary>
	/// Function definition class for the real-time operation "cycle event"
	/// </summary>
	/// <seealso cref="Perception.RTFormulaDatabase.Functions.IRTFunctionInfo" />
	public sealed class RTCycleEventInfo : IRTFunctionInfo
	{
		/// <summary>
		/// Name of the real-time operation
		/// </summary>
		public static string Name
		{
			// Name under which formulas call this operation. The Description and Example text and
			// every error message use it, so renaming it changes what users must type.
			get { return "CycleEvent"; }
		}

		/// <summary>
		/// Name of the real-time operation
		/// </summary>
		string IRTFunctionInfo.Name
		{
			get { return RTCycleEventInfo.Name; }
		}

		/// <summary>
		/// Gets the desciption of real-time operation
		/// </summary>
		public string Description
		{
			get
			{
				// Placeholder {0} gets a line break and {1} to {3} get the names of parameters 1
				// to 3. The resource string must keep that placeholder order.
				return string.Format(
					Resources.IDSDescriptionCycleEvent,
					Environment.NewLine,
					ParameterNames[1],
					ParameterNames[2],
					ParameterNames[3]);
			}
		}

		/// <summary>
		/// Gets the supported function input parameter types
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// Each entry matches the entry at the same index in ParameterNames and
				// ParameterDescriptions. The check loop indexes this array with the operand index,
				// so it must never be shorter than ParameterNames.
				return new RTFunctionInputParameterType[]
					{
						RTFunctionInputParameterType.SyncEventInput, RTFunctionInputParameterType.Scalar,
						RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar,
						RTFunctionInputParameterType.Scalar,
					};
			}
		}

		/// <summary>
		/// Gets the output value type
		/// </summary>
		/// <value>
		/// The output value type
		/// </value>
		public RTFunctionOutputParameterType ResultValueType
		{
			// The Cycles result is the type that CycleFrequency and the other cycle functions
			// accept as their cycle source.
			get { return RTFunctionOutputParameterType.Cycles; }
		}

		/// <summary>
		/// Gets the descriptions of function parameters.
		/// If best function suits, names can be inherited from IDS_PARAM_NAME_XXX
		/// </summary>
		public string[] ParameterDescriptions
		{
			get
			{
				return new string[]
					{
						Resources.IDSParamEventBitInput,
						Resources.IDSParamCycleDetectNumberOfCycles,
						Resources.IDSParamCycleDetectHoldOff,
						Resources.IDSParamDirection,
						Resources.IDSParamTimeout
					};
			}
		}

		/// <summary>
		/// Gets the minimum parameter count.
		/// </summary>
		/// <value>The minimum parameter count.</value>
		public int MinimumParameterCount
		{
			// Only the event input is required. The four scalars may be omitted or left null.
			get { return 1; }
		}

		/// <summary>
		/// Create a function object for the current operation instance
		/// </summary>
		/// <param name="mf">Master formula object</param>
		/// <param name="channel">RT channel</param>
		/// <param name="lineNr">Line number in master formula</param>
		/// <param name="name">Name of the function as defined in master function.</param>
		/// <param name="operands">Operands comming from parser</param>
		/// <param name="errorInfo">Error info about function creation</param>
		/// <returns>
		/// RTFDBChannelBase object when function creation was successfull, otherwise NULL.
		/// </returns>
		public RTFDBChannelBase CreateRTFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf,
			RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands,
			out Perception.FormulaDatabase.Support.ErrorInfo errorInfo)
		{
			RTFDBChannelBase obj = null;
			errorInfo = null;

			// A null operand list is reported as 0 of 1 arguments, whatever the minimum count is.
			if (operands == null)
			{
				string msg = string.Format(
					Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
					RTCycleEventInfo.Name,
					1,
					0);

				errorInfo = new Perception.FormulaDatabase.Support.ErrorInfo(
					Perception.FormulaDatabase.Support.ErrorStatus.Error,
					Perception.FormulaDatabase.Support.ErrorType.WrongArgument,
					msg);
			}
			else if (operands.Length < this.MinimumParameterCount)
			{
				string msg = string.Format(
					Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
					RTCycleEventInfo.Name,
					this.MinimumParameterCount,
					operands.Length);

				errorInfo = new Perception.FormulaDatabase.Support.ErrorInfo(
					Perception.FormulaDatabase.Support.ErrorStatus.Error,
					Perception.FormulaDatabase.Support.ErrorType.WrongArgument,
					msg);
			}
			else if (operands.Length > this.ParameterNames.Length)
			{
				string msg = string.Format(
					Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
					RTCycleEventInfo.Name,
					this.ParameterNames.Length,
					operands.Length);

				errorInfo = new Perception.FormulaDatabase.Support.ErrorInfo(
					Perception.FormulaDatabase.Support.ErrorStatus.Error,
					Perception.FormulaDatabase.Support.ErrorType.WrongArgument,
					msg);
			}
			else
			{
				// check the parameters
				for (int i = 0; i < operands.Length; ++i)
				{
					// Operands past the required count may be null and then skip type checking.
					// Example: with minimum 1, a null at index 2 is skipped, but a null at index 0
					// is still checked.
					if (i + 1 > this.MinimumParameterCount && operands[i] == null)
					{
						continue;
					}

					errorInfo = InputParameterHelper.CheckParameter(operands[i], this.ParameterTypes[i], this.ParameterNames[i], RTCycleEventInfo.Name);
					// Only the first bad operand is reported, and later operands are not checked.
					if (errorInfo != null)
					{
						break;
					}
				}
			}

			if (errorInfo == null)
			{
				// The channel object is built only when every check passed. Otherwise the method
				// returns null and errorInfo holds the reason.
				obj = new RTCycleEvent(mf, channel, operands, this);
			}

			return obj;
		}

		/// <summary>
		/// Gets the string that describes the category of this function.
		/// </summary>
		public string Category
		{
			get
			{
				return Resources.IDSCategoryCycle;
			}
		}

		/// <summary>
		/// Gets the string that describes the example how to use the function.
		/// </summary>
		public string Example
		{
			get
			{
				return string.Format(Resources.IDSExampleCycleEvent, RTCycleEventInfo.Name);
			}
		}

		/// <summary>
		/// Gets the string array that stores the name of current operation's all parameters.
		/// </summary>
		public string[] ParameterNames
		{
			get
			{
				return new string[] { Resources.IDSParamNameInput1, Resources.IDSParamNameNumberOfCycles, Resources.IDSParamNameHoldOffTime, Resources.IDSParamNameDirection, Resources.IDSParamNameTimeout };
			}
		}
	}

	/// <summary>
	/// An object that represents the real-time operation "CycleEvent"
	/// </summary>
	/// <seealso cref="Perception.RTFormulaDatabase.Functions.RTFunctionBase" />
	public class RTCycleEvent : RTFunctionBase
	{
		#region internal

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCycleEvent" /> class.
		/// </summary>
		/// <param name="mf">The master formula.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="operands">The Operands.</param>
		/// <param name="functionInfo">The function information.</param>
		internal RTCycleEvent(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
			IRTFunctionInfo functionInfo)
			: base(mf, channel, operands, functionInfo)
		{
		}

		/// <summary>
		/// Gets the operation code.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation
		{
			// This code picks the engine operation that actually computes the cycles. The Info
			// class only validates the input.
			get { return CtrlRTFormulaDBOperation.CtrlRTFormulaDBOperationCycleEvent; }
		}

		#endregion internal
	}
}
