using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_HWFilter : DemoPW_FormulaOperation
	{
		public DemoPW_HWFilter(IPWFormulaInput[] inputs) : base(3, inputs) { }

		protected override string GetSubExpression()
		{
			// Builds a three-argument @HWFilter call, with the arguments separated by semicolons
			// in input order.
			return string.Format("@HWFilter(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ";" + Inputs[2].RealTimeExpression + ")");
		}
	}
}
