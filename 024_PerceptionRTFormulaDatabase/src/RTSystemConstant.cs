/*
 * Formula created with the "System.Constants." prefix; its StoreTextLineInMF override has an empty
 * body, and CreateMonitor always returns false.
 */
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase {
	class RTSystemConstant : RTFormula {
		public const string PREFIX_RTSYSTEMCONSTANTS = "System.Constants.";

		internal RTSystemConstant(RTFormulas Owner, int lineNumber, int nodeId) : base(Owner, lineNumber, PREFIX_RTSYSTEMCONSTANTS, nodeId) {
		}

		protected override void StoreTextLineInMF() {
			// Implement, because System Constants cannot be stored.
		}

		internal override bool CreateMonitor {
			get {
				return false;
			}
		}
	}
}
