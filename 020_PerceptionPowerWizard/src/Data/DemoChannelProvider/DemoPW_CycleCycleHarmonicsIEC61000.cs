/*
 * Emits an @CycleCycleHarmonicsIEC61000 call whose three arguments are the real-time expressions
 * of the inputs, kept in input order.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CycleCycleHarmonicsIEC61000 : DemoPW_FormulaOperation
	{
		public DemoPW_CycleCycleHarmonicsIEC61000(IPWFormulaInput[] inputs) : base(3, inputs) { }

		protected override string GetSubExpression()
		{
			// Arguments are separated by semicolons, not commas, so "a", "b" and "c" give
			// "@CycleCycleHarmonicsIEC61000(a;b;c)".
			return string.Format("@CycleCycleHarmonicsIEC61000(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ";" + Inputs[2].RealTimeExpression + ")");
		}
	}
}
