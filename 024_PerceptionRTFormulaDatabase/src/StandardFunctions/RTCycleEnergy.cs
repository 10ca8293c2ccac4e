/*
 * Channel for CycleEnergy: it forwards its arguments to RTFunctionBase and only selects the
 * cycle-energy operation code.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions {
	public class RTCycleEnergy: RTFunctionBase {
		#region Constructor & Destructor
		internal RTCycleEnergy(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo): base(mf, channel, operands, functionInfo) {
		}

		#endregion // Constructor & Destructor

		/// <summary>
		/// Only this operation code distinguishes the channel from the other cycle functions.
		/// </summary>
		protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.eRTFormulaDBOperationCycleEnergy;		
	}
}
