namespace Perception.RTFormulaDatabase.StandardFunctions
{
	using Perception.ILO.Engine;
	using Perception.RTFormulaDatabase.Functions;
	using Perception.RTFormulaDatabase.ParseStackItems;
	using Perception.RTFormulaDatabase.Properties;
	using System;

	/// <summary>
	/// Function definition class for the real-time operation "cycle frequency"
	/// </summary>
	/// <seealso cref="Perception.RTFormulaDatabase.Functions.IRTFunctionInfo" />
	public sealed class RTCycleFrequencyInfo : IRTFunctionInfo
	{
		/// <summary>
		/// Name of the real-time operation
		/// </summary>
		public static string Name
		{
			// Name under which formulas call this operation. The Example text and every error
			// messages use it.
			get { return "CycleFrequency"; }
		}

		/// <summary>
		/// Name of the real-time operation
		/// </summary>
		string IRTFunctionInfo.Name
		{
			get { return RTCycleFrequencyInfo.Name; }
		}

		/// <summary>
		/// Gets the desciption of real-time operation
		/// </summary>
		public string Description
		{
			get
			{
				return string.Format(Resources.IDSDescriptionCycleFrequency, ParameterNames[0]);
			}
		}

		/// <summary>
		/// Gets the supported function input parameter types
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// The single input must be a Cycles result, such as the output of CycleEvent. This
				// array stays index-aligned with ParameterNames and ParameterDescriptions.
				return new RTFunctionInputParameterType[] 
					{ 
						RTFunctionInputParameterType.Cycles, 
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
			// The result is AsyncSamples, one value per detected cycle rather than one per input
			// sample.
			get { return RTFunctionOutputParameterType.AsyncSamples; }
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
						Resources.IDSParamCycleSourceInput 
					};
			}
		}

		/// <summary>
		/// Gets the minimum parameter count.
		/// </summary>
		/// <value>The minimum parameter count.</value>
		public int MinimumParameterCount
		{
			// Minimum and maximum are both 1, so exactly one operand is accepted.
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

			// A null operand list is reported as 0 of 1 arguments.
			if (operands == null)
			{
				string msg = string.Format(
					Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
					RTCycleFrequencyInfo.Name,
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
					RTCycleFrequencyInfo.Name,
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
					RTCycleFrequencyInfo.Name,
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
					// The only parameter is required, so this skip never applies here, and a null
					// operand is passed to CheckParameter.
					if (i + 1 > this.MinimumParameterCount && operands[i] == null)
					{
						continue;
					}

					errorInfo = InputParameterHelper.CheckParameter(operands[i], this.ParameterTypes[i], this.ParameterNames[i], RTCycleFrequencyInfo.Name);
					if (errorInfo != null)
					{
						break;
					}
				}
			}

			if (errorInfo == null)
			{
				// The object is created only after the argument count and the type check both
				// succeed. On failure, null is returned and errorInfo is set.
				obj = new RTCycleFrequency(mf, channel, operands, this);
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
				// The "?." on the lowered parameter name guards against a missing resource string,
				// which is then formatted as empty.
				return string.Format(Resources.IDSExampleCycleFrequency, RTCycleFrequencyInfo.Name, this.ParameterNames[0]?.ToLower());
			}
		}

		/// <summary>
		/// Gets the string array that stores the name of current operation's all parameters.
		/// </summary>
		public string[] ParameterNames
		{
			get
			{
				return new string[] { Resources.IDSParamNameCycleDetectSignal };
			}
		}
	}

	/// <summary>
	/// An object that represents the real-time operation "CycleFrequency"
	/// </summary>
	/// <seealso cref="Perception.RTFormulaDatabase.Functions.RTFunctionBase" />
	public class RTCycleFrequency : RTFunctionBase
	{
		#region internal

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCycleFrequency" /> class.
		/// </summary>
		/// <param name="mf">The master formula.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="operands">The Operands.</param>
		/// <param name="functionInfo">The function information.</param>
		internal RTCycleFrequency(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
			IRTFunctionInfo functionInfo)
			: base(mf, channel, operands, functionInfo)
		{
		}

		/// <summary>
		/// Gets the operation code.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation
		{
			// This operation code selects the engine calculation for the frequency of each cycle.
			get { return CtrlRTFormulaDBOperation.CtrlRTFormulaDBOperationCycleFrequency; }
		}

		#endregion internal
	}
}
