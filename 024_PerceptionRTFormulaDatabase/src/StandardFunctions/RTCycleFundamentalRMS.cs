namespace Perception.RTFormulaDatabase.StandardFunctions
{
	using Perception.ILO.Engine;
	using Perception.RTFormulaDatabase.Functions;
	using Perception.RTFormulaDatabase.ParseStackItems;
	using Perception.RTFormulaDatabase.Properties;
	using System;

	/// <summary>
	/// Function definition class for the real-time operation "cycle fundamental RMS"
	/// </summary>
	/// <seealso cref="Perception.RTFormulaDatabase.Functions.IRTFunctionInfo" />
	public sealed class RTCycleFundamentalRMSInfo : IRTFunctionInfo
	{
		/// <summary>
		/// Name of the real-time operation
		/// </summary>
		public static string Name
		{
			// Name under which formulas call this operation, also used in the Example text and
			// error messages.
			get { return "CycleFundamentalRMS"; }
		}

		/// <summary>
		/// Name of the real-time operation
		/// </summary>
		string IRTFunctionInfo.Name
		{
			get { return RTCycleFundamentalRMSInfo.Name; }
		}

		/// <summary>
		/// Gets the desciption of real-time operation
		/// </summary>
		public string Description
		{
			get
			{
				// Placeholders {0} and {1} get the input name and the cycle source name, in that
				// order.
				return string.Format(Resources.IDSDescriptionCycleFundamentalRMS, ParameterNames[0], ParameterNames[1]);
			}
		}

		/// <summary>
		/// Gets the supported function input parameter types
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// The order is sample input, cycle source, scalar, and it must stay aligned with
				// ParameterNames by index.
				return new RTFunctionInputParameterType[] 
					{ 
						RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Cycles,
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
			// The output is AsyncSamples, one RMS value per detected cycle.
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
						Resources.IDSParamInput, 
						Resources.IDSParamCycleSource,
						Resources.IDSParamMinCycleFrequency, 
					};
			}
		}

		/// <summary>
		/// Gets the minimum parameter count.
		/// </summary>
		/// <value>The minimum parameter count.</value>
		public int MinimumParameterCount
		{
			// All three parameters are required, so the minimum equals the maximum and a count
			// other than 3 is rejected.
			get { return 3; }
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

			if (operands == null)
			{
				string msg = string.Format(
					Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
					RTCycleFundamentalRMSInfo.Name,
					this.MinimumParameterCount,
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
					RTCycleFundamentalRMSInfo.Name,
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
					RTCycleFundamentalRMSInfo.Name,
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
					// No index reaches the minimum of 3, so every operand is checked, and a null
					// operand goes to CheckParameter.
					if (i + 1 > this.MinimumParameterCount && operands[i] == null)
					{
						continue;
					}

					errorInfo = InputParameterHelper.CheckParameter(operands[i], this.ParameterTypes[i], this.ParameterNames[i], RTCycleFundamentalRMSInfo.Name);
					if (errorInfo != null)
					{
						break;
					}
				}
			}

			if (errorInfo == null)
			{
				// The object is created only after all operands pass the check. Otherwise null is
				// returned and errorInfo explains why.
				obj = new RTCycleFundamentalRMS(mf, channel, operands, this);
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
				// Only the cycle source name, at index 1, is inserted into the example, after the
				// function name.
				return string.Format(Resources.IDSExampleCycleFundamentalRMS, RTCycleFundamentalRMSInfo.Name, this.ParameterNames[1]?.ToLower());
			}
		}

		/// <summary>
		/// Gets the string array that stores the name of current operation's all parameters.
		/// </summary>
		public string[] ParameterNames
		{
			get
			{
				return new string[] { Resources.IDSParamNameInput1, Resources.IDSParamNameCycleDetectSignal, Resources.IDSParamNameMinCycleFrequency };
			}
		}
	}

	/// <summary>
	/// An object that represents the real-time operation "CycleFundamentalRMS"
	/// </summary>
	/// <seealso cref="Perception.RTFormulaDatabase.Functions.RTFunctionBase" />
	public class RTCycleFundamentalRMS : RTFunctionBase
	{
		#region internal

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCycleFundamentalRMS" /> class.
		/// </summary>
		/// <param name="mf">The master formula.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="operands">The Operands.</param>
		/// <param name="functionInfo">The function information.</param>
		internal RTCycleFundamentalRMS(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
			IRTFunctionInfo functionInfo)
			: base(mf, channel, operands, functionInfo)
		{
		}

		/// <summary>
		/// Gets the operation code.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation
		{
			// This operation code selects the engine calculation for the fundamental RMS of each
			// cycle.
			get { return CtrlRTFormulaDBOperation.CtrlRTFormulaDBOperationCycleFundamentalRMS; }
		}

		#endregion internal
	}
}
