/*
 * Emits an @CycleFundamentalPhase call from four expected inputs, placing their real-time
 * expressions as arguments in input order.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CycleFundamentalPhaseOperation : DemoPW_FormulaOperation
	{
		public DemoPW_CycleFundamentalPhaseOperation(IPWFormulaInput[] inputs) : base(4, inputs) { }

		protected override string GetSubExpression()
		{
			// Inputs "a", "b", "c" and "d" give "@CycleFundamentalPhase(a;b;c;d)", with semicolons
			// between the arguments.
			return string.Format("@CycleFundamentalPhase(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ";" + Inputs[2].RealTimeExpression + ";" + Inputs[3].RealTimeExpression + ")");
		}
	}
}
