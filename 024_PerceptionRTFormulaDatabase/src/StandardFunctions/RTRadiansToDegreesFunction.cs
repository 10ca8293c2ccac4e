using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
  /// <summary>
  /// This class defines a function to convert values from radians to degrees.
  /// </summary>
  public sealed class RTRadiansToDegreesFunctionInfo : IRTFunctionInfo
  {
    #region Public Members

    string IRTFunctionInfo.Category
    {
      get
      {
        return Resources.IDSCategoryMath;
      }
    }

    string IRTFunctionInfo.Description
    {
      get
      {
        return string.Format
          (Resources.IDSDescriptionRadiansToDegrees, ((IRTFunctionInfo)this).ParameterNames[0]);
      }
    }

    string IRTFunctionInfo.Example
    {
      get { return string.Format(Resources.IDSExampleRadiansToDegrees, RTRadiansToDegreesFunctionInfo.Name); }
    }

    int IRTFunctionInfo.MinimumParameterCount
    {
      get { return 1; }
    }

    public static string Name { get { return "RadiansToDegrees"; } }
    string IRTFunctionInfo.Name { get { return RTRadiansToDegreesFunctionInfo.Name; } }

    string[] IRTFunctionInfo.ParameterDescriptions
    {
      get
      {
        return new String[] { Resources.IDSParamInput };
      }
    }

    string[] IRTFunctionInfo.ParameterNames
    {
      get { return new string[] { Resources.IDSParamNameInput1 }; }
    }

    RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes
    {
      get
      {
        return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples };
      }
    }

    RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType
    {
      get
      {
        return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples
                    | RTFunctionOutputParameterType.Scalar;
      }
    }

    /// <summary>
    /// The shared helper does the count and type checks that the other functions write inline; its
    /// errorInfo decides whether the channel is built.
    /// </summary>
    RTFDBChannelBase IRTFunctionInfo.CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
                string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
    {
      RTFDBChannelBase function = null;
      errorInfo = InputParameterHelper.CheckFixedArguments(this, RTRadiansToDegreesFunctionInfo.Name, operands);

      if (errorInfo == null)
      {
        // Built only when CheckFixedArguments reported no error; otherwise null is returned.
        function = new RTRadiansToDegrees(mf, channel, operands, this);

      }
      return function;
    }
    #endregion Public Members
  }

  /// <summary>
  /// This class defines a function to convert values from radians to degrees.
  /// </summary>
  internal class RTRadiansToDegrees : RTFunctionBase
  {
    #region Internal Members

    #region Functions & Methods

    #region Constructor
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="mf">A pointer to the formula database wrapper object.</param>
    /// <param name="channel">The channel that uses this function.</param>
    /// <param name="operands">The input parameters to this function as defined in the
    /// Configuration manager.</param>
    /// <param name="functionInfo">The function information for the radians to degrees function.</param>
    internal RTRadiansToDegrees(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
        IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
    {
      //All done!
    }

    #endregion Constructor

    #endregion Functions & Methods

    #region Properties

    //The operation that will be performed.
    protected override CtrlRTFormulaDBOperation Operation
    {
      get
      {
        // Maps this channel to the engine's radians-to-degrees operation; the conversion itself is
        // done by the engine.
        return CtrlRTFormulaDBOperation.RAD_TO_DEGREES;
      }
    }
    #endregion Properties
    #endregion Internal Members
  }
}
