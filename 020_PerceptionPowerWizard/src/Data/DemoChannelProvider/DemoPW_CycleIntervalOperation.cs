/*
 * Wraps the real-time expression of its one input in an @CycleInterval( ) call, so "x" becomes
 * "@CycleInterval(x)".
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CycleIntervalOperation : DemoPW_FormulaOperation
	{
		public DemoPW_CycleIntervalOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			return string.Format("@CycleInterval(" + Inputs[0].RealTimeExpression + ")");
		}
	}
}
