using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_NumSamplesStdDevOperation : DemoPW_FormulaOperation
	{
		public DemoPW_NumSamplesStdDevOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Builds "@NumSamplesStdDev(a;b)"; the argument order follows the order of the inputs
			// array.
			return string.Format("@NumSamplesStdDev(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ")");
		}
	}
}
