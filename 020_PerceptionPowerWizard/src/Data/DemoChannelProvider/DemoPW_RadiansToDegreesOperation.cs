using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_RadiansToDegreesOperation : DemoPW_FormulaOperation
	{
		public DemoPW_RadiansToDegreesOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			// Wraps the single input as "@RadiansToDegrees(x)", and the input's text is inserted
			// verbatim.
			return string.Format("@RadiansToDegrees(" + Inputs[0].RealTimeExpression + ")");
		}
	}
}
