using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_RegionEndOperation : DemoPW_FormulaOperation
	{
		public DemoPW_RegionEndOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			// The input's expression is appended directly after the end-region marker with no
			// separator in between.
			return "#endregion" + Inputs[0].RealTimeExpression;
		}
	}
}
