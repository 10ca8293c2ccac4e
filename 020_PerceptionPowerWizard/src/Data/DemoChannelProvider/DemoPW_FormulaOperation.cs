/*
 * Serves as the abstract base for the demo formula operations: each subclass fixes how many inputs
 * it expects and supplies GetSubExpression, while this class stores the inputs and returns that
 * text as both the real-time and the post-processing expression. Because the class is itself an
 * IPWFormulaInput, one operation can feed another, and reading an outer expression recursively
 * reads the RealTimeExpression of each nested input. Units, color, scaling, storage and group are
 * plain stored values that nothing here reads. Disposing drops the input array.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Perception.Core.Diagnostics;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
	[ExcludeFromCodeCoverage]
	internal abstract class DemoPW_FormulaOperation : IPWFormulaOperation, IPWFormulaInput, IDisposable
	{
		/// <summary>
		/// Set only through the IPWFormulaOperation.Name setter, so it is still null while the
		/// constructor runs.
		/// </summary>
		protected string _name;

		private IPWFormulaInput[] _inputs;
		/// <summary>
		/// Fixed by each subclass constructor and used only to check the length of the input array.
		/// </summary>
		private uint _numberofexpectedinputs;

		#region IDisposable Support

		private bool _disposedValue; // To detect redundant calls

		/// <summary>
		/// Each subclass builds its own text here, usually from Inputs, and the result is
		/// recomputed on every read.
		/// </summary>
		protected abstract string GetSubExpression();

		// This code added to correctly implement the disposable pattern.
		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		#endregion IDisposable Support

		#region IPWFormulaExpression

		public DemoPW_FormulaOperation(uint numberOfExpectedInputs, IPWFormulaInput[] inputs)
		{
			_numberofexpectedinputs = numberOfExpectedInputs;
			// The expected count has to be assigned before this call, because SetInputs checks
			// against it.
			SetInputs(inputs);
		}

		string IPWFormulaOperation.Name
		{
			get { return _name; }
			set { _name = value; }
		}

		IPWFormulaInput[] IPWFormulaOperation.Inputs { get { return _inputs; } }

		/// <summary>
		/// The params modifier lets callers pass inputs one by one, and the array is kept by
		/// reference, not copied.
		/// </summary>
		internal bool SetInputs(params IPWFormulaInput[] inputs)
		{
			// When called from the constructor, _name has not been set yet, so the message shows
			// no operation name.
			DiagnosticsLogger.Assert(inputs.Length == _numberofexpectedinputs, string.Format("Expected {0} inputs, actual {1} for operation {2}", _numberofexpectedinputs, inputs.Length, _name));
			_inputs = inputs;
			return true;
		}

		string IPWFormulaInput.RealTimeExpression
		{
			get
			{
				return GetSubExpression();
			}
		}

		/// <summary>
		/// Returns the same text as RealTimeExpression, so nothing here tells the two evaluation
		/// modes apart.
		/// </summary>
		string IPWFormulaInput.PostProcessingExpression
		{
			get
			{
				return GetSubExpression();
			}
		}

		PWSignalType IPWFormulaInput.SignalType { get; set; }

		string IPWFormulaOperation.Units { get; set; }

		Color IPWFormulaOperation.Color { get; set; }

		double IPWFormulaOperation.ScalingFactor { get; set; }

		bool IPWFormulaOperation.StorageEnabled { get; set; }

		string IPWFormulaOperation.GroupName { get; set; }
		/// <summary>
		/// Subclasses read the stored array through this property, and it is null after disposal.
		/// </summary>
		protected IPWFormulaInput[] Inputs
		{
			get
			{
				return _inputs;
			}
		}
		#endregion IPWFormulaExpression

		/// <summary>
		/// Subclasses may override this to release more state, and only the disposing path clears
		/// the inputs.
		/// </summary>
		protected virtual void DisposeInternal(bool disposing)
		{
			if (disposing)
				_inputs = null;
		}

		// IDisposable
		private void Dispose(bool disposing)
		{
			// The flag turns a second Dispose into a no-op, so DisposeInternal runs at most once.
			if (!_disposedValue)
			{
				DisposeInternal(disposing);
				_disposedValue = true;
			}
		}
	}
}
