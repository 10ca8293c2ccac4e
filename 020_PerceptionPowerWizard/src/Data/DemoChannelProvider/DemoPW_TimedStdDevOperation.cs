using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_TimedStdDevOperation : DemoPW_FormulaOperation
	{
		public DemoPW_TimedStdDevOperation(IPWFormulaInput[] inputs) : base(2, inputs) { }

		protected override string GetSubExpression()
		{
			// Builds "@TimedStdDev(a;b)"; the argument order follows the order of the inputs
			// array.
			return string.Format("@TimedStdDev(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ")");
		}
	}
}
