/*
 * Wraps the real-time expression of the single input in an @Cosine( ) call for the formula text.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CosineOperation : DemoPW_FormulaOperation
	{
		public DemoPW_CosineOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			// An input "x" yields "@Cosine(x)".
			return string.Format("@Cosine(" + Inputs[0].RealTimeExpression + ")");
		}
	}
}
