/*
 * Channel for SineWave: it hands its arguments to RTFunctionBase and only selects the sine
 * operation code.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public class RTSineWave: RTFunctionBase {

		#region Constructor & Destructor

		internal	RTSineWave(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo): base(mf, channel, operands, functionInfo) {
		}

		#endregion // Constructor & Destructor

		/// <summary>
		/// The sine operation code is the only thing that separates this channel from Ramp, which
		/// has the same constructor.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.eRTFormulaDBOperationSine;
	}
}
