/*
 * Emits an @EfficiencyMode call with two arguments, taken from the real-time expressions of the
 * inputs in order.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_EfficiencyModeOperation : DemoPW_FormulaOperation
	{
		public DemoPW_EfficiencyModeOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Inputs "a" and "b" give "@EfficiencyMode(a;b)".
			return string.Format("@EfficiencyMode(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ")");
		}
	}
}
