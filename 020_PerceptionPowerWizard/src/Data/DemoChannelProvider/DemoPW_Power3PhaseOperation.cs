using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_Power3PhaseOperation : DemoPW_FormulaOperation
	{
		public DemoPW_Power3PhaseOperation(IPWFormulaInput[] inputs) : base(6, inputs) { }

		protected override string GetSubExpression()
		{
			return string.Format("@Power3Phase(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ";" + Inputs[2].RealTimeExpression + ";" + Inputs[3].RealTimeExpression + ";" + Inputs[4].RealTimeExpression + ";" + Inputs[5].RealTimeExpression + ")");
		}
	}
}
