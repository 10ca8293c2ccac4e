using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_SubtractOperation : DemoPW_FormulaOperation
	{
		public DemoPW_SubtractOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Operand order matters here: the first input is the minuend and the second is the
			// subtrahend.
			return Inputs[0].RealTimeExpression + " - " + Inputs[1].RealTimeExpression;
		}
	}
}
