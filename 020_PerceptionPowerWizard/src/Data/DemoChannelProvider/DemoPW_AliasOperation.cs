/*
 * Stands for its single input by this operation's own name, not by the text of that input's
 * expression.
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_AliasOperation : DemoPW_FormulaOperation
	{
		public DemoPW_AliasOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			// Returns whatever Name was set to through the interface, and the input is never read
			// here.
			return _name;
		}
	}
}
