using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_SpaceVectorTransformationOperation : DemoPW_FormulaOperation
	{
		public DemoPW_SpaceVectorTransformationOperation(IPWFormulaInput[] inputs) : base(4, inputs) { }

		protected override string GetSubExpression()
		{
			// Builds a four-argument @SpaceVectorTransformation call, with semicolons separating
			// the arguments in input order.
			return string.Format("@SpaceVectorTransformation(" + Inputs[0].RealTimeExpression + ";" + Inputs[1].RealTimeExpression + ";" + Inputs[2].RealTimeExpression + ";" + Inputs[3].RealTimeExpression + ")");
		}
	}
}
