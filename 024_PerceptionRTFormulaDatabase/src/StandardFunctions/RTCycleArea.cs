/*
 * Channel for CycleArea: it passes its arguments to RTFunctionBase and only picks the engine's
 * cycle-area operation code.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public class RTCycleArea: RTFunctionBase {
		#region Constructor & Destructor

		internal	RTCycleArea(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo): base(mf, channel, operands, functionInfo) {
		}

		#endregion // Constructor & Destructor

		/// <summary>
		/// This operation code is the only member that sets this channel apart from its sibling
		/// cycle functions.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.eRTFormulaDBOperationCycleArea;
	}
}
