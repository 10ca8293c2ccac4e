/*
 * Emits an @CycleMean call with two arguments, the real-time expressions of the first and second
 * inputs.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CycleMeanOperation : DemoPW_FormulaOperation
	{
		public DemoPW_CycleMeanOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Inputs "a" and "b" give "@CycleMean(a;b)".
			return string.Format("@CycleMean(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ")");
		}
	}
}
