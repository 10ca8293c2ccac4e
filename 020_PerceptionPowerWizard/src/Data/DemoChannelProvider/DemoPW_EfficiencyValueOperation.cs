/*
 * Emits an @EfficiencyValue call whose three arguments are the real-time expressions of the
 * inputs, kept in input order.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_EfficiencyValueOperation : DemoPW_FormulaOperation
	{
		public DemoPW_EfficiencyValueOperation(IPWFormulaInput[] inputs) : base(3, inputs) { }

		protected override string GetSubExpression()
		{
			// Inputs "a", "b" and "c" give "@EfficiencyValue(a;b;c)".
			return string.Format("@EfficiencyValue(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ";" + Inputs[2].RealTimeExpression + ")");
		}
	}
}
