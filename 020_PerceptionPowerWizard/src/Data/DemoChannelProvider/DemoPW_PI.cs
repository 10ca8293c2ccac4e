using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_PI : DemoPW_FormulaOperation
	{
		/// <summary>
		/// Takes zero inputs because the expression is a fixed constant name.
		/// </summary>
		public DemoPW_PI(IPWFormulaInput[] inputs) : base(0, inputs) { }

		protected override string GetSubExpression()
		{
			return "System.Constants.Pi";
		}
	}
}
