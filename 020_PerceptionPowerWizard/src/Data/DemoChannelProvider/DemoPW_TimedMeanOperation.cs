using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_TimedMeanOperation : DemoPW_FormulaOperation
	{
		public DemoPW_TimedMeanOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Builds "@TimedMean(a;b)"; the argument order follows the order of the inputs array.
			return string.Format("@TimedMean(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ")");
		}
	}
}
