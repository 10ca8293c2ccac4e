/*
 * Emits an @CycleRPM call with two arguments, the real-time expressions of its two inputs in
 * order.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CycleRPM : DemoPW_FormulaOperation
	{
		public DemoPW_CycleRPM(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Inputs "a" and "b" give "@CycleRPM(a;b)".
			return string.Format("@CycleRPM(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ")");
		}
	}
}
