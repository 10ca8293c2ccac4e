/*
 * Builds the text for adding two formula inputs by joining their real-time expressions with a plus
 * sign.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_AddOperation : DemoPW_FormulaOperation
	{
		public DemoPW_AddOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Inputs "U" and "I" give "U + I", and no parentheses are added around either side.
			return Inputs[0].RealTimeExpression + " + " + Inputs[1].RealTimeExpression;
		}
	}
}
