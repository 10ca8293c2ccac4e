using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_PowerLossOperation : DemoPW_FormulaOperation
	{
		public DemoPW_PowerLossOperation(IPWFormulaInput[] inputs) : base(3, inputs) { }

		protected override string GetSubExpression()
		{
			// Builds a @PowerLoss call from the inputs, with semicolons separating the arguments
			// in input order.
			return string.Format("@PowerLoss(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ";" + Inputs[2].RealTimeExpression + ")");
		}
	}
}
