/*
 * Channel for CycleCount: it passes its arguments to RTFunctionBase and only selects the
 * cycle-count operation code.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public class RTCycleCount: RTFunctionBase {
		internal	RTCycleCount(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo): base(mf, channel, operands, functionInfo) {
		}
		
		/// <summary>
		/// Only this operation code separates the channel from the other cycle functions.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.eRTFormulaDBOperationCycleCount;		
	}
}
