using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_NumSamplesMeanOperation : DemoPW_FormulaOperation
	{
		public DemoPW_NumSamplesMeanOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Builds "@NumSamplesMean(a;b)"; the argument order follows the order of the inputs
			// array.
			return string.Format("@NumSamplesMean(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ")");
		}
	}
}
