/*
 * Wraps the real-time expression of its one input in an @CycleFrequency( ) call, so "x" becomes
 * "@CycleFrequency(x)".
 */
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal class DemoPW_CycleFrequencyOperation : DemoPW_FormulaOperation
	{
		public DemoPW_CycleFrequencyOperation(IPWFormulaInput[] inputs) : base(1, inputs) { }

		protected override string GetSubExpression()
		{
			return string.Format("@CycleFrequency(" + Inputs[0].RealTimeExpression + ")");
		}
	}
}
