/*
 * Passes the real-time expression of its one input through unchanged, so this operation adds no
 * text of its own.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CommentOperation : DemoPW_FormulaOperation
	{
		public DemoPW_CommentOperation(IPWFormulaInput[] inputs) : base(1, inputs)
		{ }

		protected override string GetSubExpression()
		{
			return Inputs[0].RealTimeExpression;
		}
	}
}
