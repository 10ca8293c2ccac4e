using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_Power1PhaseOperation : DemoPW_FormulaOperation
	{
		public DemoPW_Power1PhaseOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Builds "@Power1Phase(a;b)"; swapping the inputs swaps the arguments in the call.
			return string.Format("@Power1Phase(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ")");
		}
	}
}
