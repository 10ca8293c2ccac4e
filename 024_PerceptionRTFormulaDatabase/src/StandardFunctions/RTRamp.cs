/*
 * Channel for Ramp: it passes its arguments to RTFunctionBase and only picks the engine's ramp
 * operation code.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public class RTRamp: RTFunctionBase {
		internal	RTRamp (IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo): base(mf, channel, operands, functionInfo) {
		}

		/// <summary>
		/// The ramp operation code is the only member this class supplies to its base.
		/// </summary>
		protected override CtrlRTFormulaDBOperation	Operation	=> CtrlRTFormulaDBOperation.eRTFormulaDBOperationRamp;		
	}
}
