using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_RegionStartOperation : DemoPW_FormulaOperation
	{
		public DemoPW_RegionStartOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			// The input's expression is appended directly after the region marker with no
			// separator in between.
			return "#region" + Inputs[0].RealTimeExpression;
		}
	}
}
