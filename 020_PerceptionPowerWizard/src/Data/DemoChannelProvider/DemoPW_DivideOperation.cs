/*
 * Builds the text for dividing the first input by the second, putting parentheses only around the
 * divisor.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_DivideOperation : DemoPW_FormulaOperation
	{
		public DemoPW_DivideOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// "a" and "b + c" give "a / (b + c)", so a compound divisor keeps its grouping.
			return Inputs[0].RealTimeExpression + " / (" + Inputs[1].RealTimeExpression + ")";
		}
	}
}
