/*
 * Emits an @CycleDetect call from four expected inputs, whose real-time expressions become its
 * arguments in order.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CycleDetectorOperation : DemoPW_FormulaOperation
	{
		public DemoPW_CycleDetectorOperation(IPWFormulaInput[] inputs) : base(4, inputs)
		{ }

		protected override string GetSubExpression()
		{
			// Inputs "a", "b", "c" and "d" give "@CycleDetect(a;b;c;d)", and the function name in
			// the text differs from the class name.
			return string.Format("@CycleDetect(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ";" + Inputs[2].RealTimeExpression + ";" + Inputs[3].RealTimeExpression + ")");
		}
	}
}
