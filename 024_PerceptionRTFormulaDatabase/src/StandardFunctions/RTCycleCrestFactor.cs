/*
 * Channel for CycleCrestFactor: it hands its arguments to RTFunctionBase and only chooses the
 * engine's crest-factor operation code.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public class RTCycleCrestFactor : RTFunctionBase {
		#region Constructor & Destructor

		internal	RTCycleCrestFactor (IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem [] operands, IRTFunctionInfo functionInfo)
			: base (mf, channel, operands, functionInfo) {
		}

		#endregion // Constructor & Destructor

		/// <summary>
		/// This operation code is the one member that differs from the sibling cycle channels.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.eRTFormulaDBOperationCycleCrestFactor;		
	}
}
