using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_SqrtOperation : DemoPW_FormulaOperation
	{
		public DemoPW_SqrtOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			// Wraps the single input as "@Sqrt(x)", and the input's text is inserted verbatim.
			return string.Format("@Sqrt(" + Inputs[0].RealTimeExpression + ")");
		}
	}
}
