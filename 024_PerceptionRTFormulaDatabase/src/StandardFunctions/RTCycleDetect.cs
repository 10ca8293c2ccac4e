/*
 * Channel for CycleDetect: all behaviour comes from RTFunctionBase except the operation code it
 * selects.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public class RTCycleDetect: RTFunctionBase {

		#region Constructor & Destructor

		internal	RTCycleDetect(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo): base(mf, channel, operands, functionInfo) {
		}

		#endregion // Constructor & Destructor

		/// <summary>
		/// The operation code is eRTFormulaDBOperationCycle rather than a Detect-named value; this
		/// pairing alone determines what the engine runs.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.eRTFormulaDBOperationCycle;		
	}
}
