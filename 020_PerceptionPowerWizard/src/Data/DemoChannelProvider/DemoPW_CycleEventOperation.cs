/*
 * Wraps the real-time expression of its one input in an @CycleEvent( ) call, so "x" becomes
 * "@CycleEvent(x)".
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CycleEventOperation : DemoPW_FormulaOperation
	{
		public DemoPW_CycleEventOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			return string.Format("@CycleEvent(" + Inputs[0].RealTimeExpression + ")");
		}
	}
}
