namespace Perception.RTFormulaDatabase.StandardFunctions
{
	using Perception.ILO.Engine;
	using Perception.RTFormulaDatabase.Functions;
	using Perception.RTFormulaDatabase.ParseStackItems;
	using Perception.RTFormulaDatabase.Properties;
	using System;

	/// <summary>
	/// Function definition class for the real-time operation "cycle harmonic phase"
	/// </summary>
	/// <seealso cref="Perception.RTFormulaDatabase.Functions.IRTFunctionInfo" />
	public sealed class RTCycleHarmonicPhaseInfo : IRTFunctionInfo
	{
		/// <summary>
		/// Name of the real-time operation
		/// </summary>
		public static string Name
		{
			// Name under which formulas call this operation, also used in the Example text and
			// error messages.
			get { return "CycleHarmonicPhase"; }
		}

		/// <summary>
		/// Name of the real-time operation
		/// </summary>
		string IRTFunctionInfo.Name
		{
			get { return RTCycleHarmonicPhaseInfo.Name; }
		}

		/// <summary>
		/// Gets the desciption of real-time operation
		/// </summary>
		public string Description
		{
			get
			{
				// The description is formatted with the harmonic parameter name, at index 2.
				return string.Format(Resources.IDSDescriptionCycleHarmonicPhase, ParameterNames[2]);
			}
		}

		/// <summary>
		/// Gets the supported function input parameter types
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// The order is sample input, cycle source, harmonic and minimum cycle frequency.
				// Both scalars are told apart only by position, so reordering changes what the
				// engine reads.
				return new RTFunctionInputParameterType[] 
					{ 
						RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Cycles,
						RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar,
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
			// The output is AsyncSamples, one phase value per detected cycle.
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
						Resources.IDSParamCycleSource, Resources.IDSParamHarmonic,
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
			// All four parameters are required, so the minimum equals the maximum and exactly 4
			// operands are accepted.
			get { return 4; }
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
					RTCycleHarmonicPhaseInfo.Name,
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
					RTCycleHarmonicPhaseInfo.Name,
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
					RTCycleHarmonicPhaseInfo.Name,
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
					// Every index is below the minimum of 4, so this skip never fires and each
					// operand is type-checked.
					if (i + 1 > this.MinimumParameterCount && operands[i] == null)
					{
						continue;
					}

					errorInfo = InputParameterHelper.CheckParameter(operands[i], this.ParameterTypes[i], this.ParameterNames[i], RTCycleHarmonicPhaseInfo.Name);
					if (errorInfo != null)
					{
						break;
					}
				}
			}

			if (errorInfo == null)
			{
				// The object is built only when no operand failed. On failure, null is returned
				// with errorInfo set.
				obj = new RTCycleHarmonicPhase(mf, channel, operands, this);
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
				// The names of the input, the cycle source and the harmonic fill placeholders {1}
				// to {3}, lowered. The "?." keeps a missing name from throwing.
				return string.Format(Resources.IDSExampleCycleHarmonicPhase, new object[] { RTCycleHarmonicPhaseInfo.Name, this.ParameterNames[0]?.ToLower(), this.ParameterNames[1]?.ToLower(), this.ParameterNames[2]?.ToLower() });
			}
		}

		/// <summary>
		/// Gets the string array that stores the name of current operation's all parameters.
		/// </summary>
		public string[] ParameterNames
		{
			get
			{
				return new string[] { Resources.IDSParamNameInput1, Resources.IDSParamNameCycleDetectSignal, Resources.IDSParamNameHarmonic, Resources.IDSParamNameMinCycleFrequency };
			}
		}
	}

	/// <summary>
	/// An object that represents the real-time operation "CycleHarmonicPhase"
	/// </summary>
	/// <seealso cref="Perception.RTFormulaDatabase.Functions.RTFunctionBase" />
	public class RTCycleHarmonicPhase : RTFunctionBase
	{
		#region internal

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCycleHarmonicPhase" /> class.
		/// </summary>
		/// <param name="mf">The master formula.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="operands">The Operands.</param>
		/// <param name="functionInfo">The function information.</param>
		internal RTCycleHarmonicPhase(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
			IRTFunctionInfo functionInfo)
			: base(mf, channel, operands, functionInfo)
		{
		}

		/// <summary>
		/// Gets the operation code.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation
		{
			// This operation code selects the engine calculation for the phase of the chosen
			// harmonic in each cycle.
			get { return CtrlRTFormulaDBOperation.CtrlRTFormulaDBOperationCycleHarmonicPhase; }
		}

		#endregion internal
	}
}
