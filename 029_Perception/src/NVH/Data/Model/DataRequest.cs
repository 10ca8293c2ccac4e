/*
 * Runs one spectral data request over a set of traces for a fixed time window, fanning each step
 * out to every trace and blocking a thread-pool thread until all per-trace tasks finish. The async
 * interface methods wrap private synchronous workers. A full start fetches and then converts to
 * points, a background start only fetches, and draw only converts. Spectrum or scale updates
 * recompute and then convert. Each worker snapshots the trace collection, so disposal, which
 * clears it, makes later steps end early; results fold into a forward-only State, and ApplyData
 * pushes the prepared data to each trace.
 */
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Data;
using Perception.SpectralDisplay.Data.Interfaces;
using Perception.SpectralDisplay.Data.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Perception.NVH.Data.Model
{
	public class DataRequest : PropertyChanged, ISpectralDataRequest
	{
		private VisualizationViewModel.TraceDataViewModelCollection _requests;
		private DataRequestState _state;
		/// <summary>
		/// Time window passed unchanged to every trace's GetDataAsync; both stay 0 when the
		/// constructor returns early.
		/// </summary>
		private readonly double _StartTime;
		private readonly double _EndTime;

		/// <summary>
		/// Only moves forward: a value that does not compare greater than the current one is
		/// dropped without notification, so a state already reached cannot be overwritten by an
		/// earlier one such as InProcess.
		/// </summary>
		private DataRequestState State
		{
			get { return _state; }
			set
			{
				if (_state < value)
				{
					_state = value;
					NotifyPropertyChanged("State");
				}
			}
		}

		DataRequestState IDataRequest.State { get { return State; } }

		public double StartTime { get { return _StartTime; } }

		/// <summary>
		/// Held while a worker snapshots _requests and while disposal clears it.
		/// </summary>
		private object _lock = new object();

		public DataRequest(VisualizationViewModel.TraceDataViewModelCollection traces, double StartTime, double EndTime, IWPFBaselayout layout)
		{
			// When the layout suppresses updates no traces are kept, so every later operation
			// finds a null collection and ends without touching any trace.
			if (layout.PreventUpdates)
				return;

			_StartTime = StartTime;
			_EndTime = EndTime;
			_requests = traces;

		}

		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				lock (_lock)
				{
					// Clearing the collection is what stops work in flight: workers re-read
					// _requests between steps and end early on null.
					_requests = null;
				}
			}

			base.DisposeInternal(disposing);
		}


		async Task IDataRequest.StartAsync()
		{
			// StartNew runs the blocking worker on a thread-pool thread, so the caller is not held
			// by Task.WaitAll.
			await Task.Factory.StartNew(() => { this.Start(); });
		}

		void Start()
		{
			bool caught = false;
			bool success = false;
			State = DataRequestState.InProcess;

			var TasksList = new List<Task<bool>>();
			ReadOnlyCollection<ISpectralDisplayTraceDataViewModel> localRequests;

			lock (_lock)
			{
				localRequests = _requests?.GetReadOnlyCollection();
			}

			if (localRequests is null)
			{
				State = DataRequestState.Success;
				return;
			}

			foreach (var item in localRequests)
			{
				TasksList.Add(item.GetDataAsync(_StartTime, _EndTime));
			}

			var tasks = TasksList.ToArray();
			// If any fetch faulted, WaitAll throws an AggregateException and no final state is
			// set.
			Task.WaitAll(tasks);

			// Any false result sets caught and any true sets success. E.g. true, false, true sets
			// both and ends in Error; all true ends in UpdateRequired; all false or an empty
			// collection ends in Success.
			foreach (var item in TasksList)
			{
				if (!item.Result)
					caught = true;
				else
					success = true;
			}

			TasksList.Clear();


			// Snapshot again, since the request may have been disposed while the fetches ran.
			lock (_lock)
			{
				localRequests = _requests?.GetReadOnlyCollection();
			}

			if (localRequests is null)
			{
				State = DataRequestState.Success;
				return;
			}


			// Conversion results are awaited but not tallied; only the fetch results decide the
			// final state.
			foreach (var item in localRequests)
			{
				TasksList.Add(item.ConvertSpectralDataToDataPoints());
			}

			tasks = TasksList.ToArray();


			Task.WaitAll(tasks);

			if (success)
			{
				if (caught)
					State = DataRequestState.Error;
				else
					State = DataRequestState.UpdateRequired;
			}
			else
				State = DataRequestState.Success;
		}

		async Task ISpectralDataRequest.BackgroundStartAsync()
		{
			await Task.Factory.StartNew(() => { this.BackgroundStart(); });
		}

		/// <summary>
		/// Same fetch and tally as Start without the conversion step; a null collection is not an
		/// early return here but leaves both flags false, which gives Success.
		/// </summary>
		void BackgroundStart()
		{
			bool caught = false;
			bool success = false;
			State = DataRequestState.InProcess;

			var TasksList = new List<Task<bool>>();
			ReadOnlyCollection<ISpectralDisplayTraceDataViewModel> localRequests;

			lock (_lock)
			{
				localRequests = _requests?.GetReadOnlyCollection();
			}

			if (localRequests != null)
			{
				foreach (var item in localRequests)
				{
					TasksList.Add(item.GetDataAsync(_StartTime, _EndTime));
				}

				var tasks = TasksList.ToArray();
				Task.WaitAll(tasks);

				foreach (var item in TasksList)
				{
					if (!item.Result)
						caught = true;
					else
						success = true;
				}

				TasksList.Clear();
			}

			if (success)
			{
				if (caught)
					State = DataRequestState.Error;
				else
					State = DataRequestState.UpdateRequired;
			}
			else
				State = DataRequestState.Success;
		}

		async Task ISpectralDataRequest.UpdateSpectrumAsync()
		{
			await Task.Factory.StartNew(() => { this.UpdateSpectrum(); });
		}

		async Task ISpectralDataRequest.DrawAsync()
		{
			await Task.Factory.StartNew(() => { this.Draw(); });
		}

		/// <summary>
		/// Converts data already fetched; per-trace results are not inspected, so a finished draw
		/// always sets UpdateRequired unless the request was disposed.
		/// </summary>
		void Draw()
		{
			ReadOnlyCollection<ISpectralDisplayTraceDataViewModel> localRequests = null;

			lock (_lock)
			{
				localRequests = _requests?.GetReadOnlyCollection();
			}

			if (localRequests is null)
			{
				State = DataRequestState.Success;
				return;
			}

			var TasksList = new List<Task<bool>>();

			foreach (var item in localRequests)
			{
				TasksList.Add(item.ConvertSpectralDataToDataPoints());
			}

			var tasks = TasksList.ToArray();
			Task.WaitAll(tasks);

			State = DataRequestState.UpdateRequired;
		}

		/// <summary>
		/// Recomputes each trace's spectrum type and tallies those results as Start does, then
		/// converts to points from a fresh read of _requests.
		/// </summary>
		void UpdateSpectrum()
		{
			State = DataRequestState.InProcess;
			var TasksList = new List<Task<bool>>();
			bool caught = false;
			bool success = false;

			var localRequests = _requests?.GetReadOnlyCollection();

			if (localRequests != null)
			{
				foreach (var item in localRequests)
				{
					TasksList.Add(item.UpdateSpectrumType());
				}

				var tasks = TasksList.ToArray();
				Task.WaitAll(tasks);

				foreach (var item in TasksList)
				{
					if (!item.Result)
						caught = true;
					else
						success = true;
				}

				TasksList.Clear();
			}

			localRequests = _requests?.GetReadOnlyCollection();
			if (localRequests != null)
			{
				foreach (var item in localRequests)
				{
					TasksList.Add(item.ConvertSpectralDataToDataPoints());
				}

				var tasks = TasksList.ToArray();
				Task.WaitAll(tasks);
			}

			if (success)
			{
				if (caught)
					State = DataRequestState.Error;
				else
					State = DataRequestState.UpdateRequired;
			}
			else
				State = DataRequestState.Success;
		}

		async Task ISpectralDataRequest.UpdateScaleAsync()
		{
			await Task.Factory.StartNew(() => { UpdateScaleAsync(); });
		}

		/// <summary>
		/// Same two-stage shape as UpdateSpectrum with UpdateScale as the first stage; only that
		/// stage's results decide the final state.
		/// </summary>
		void UpdateScaleAsync()
		{
			bool caught = false;
			bool success = false;
			State = DataRequestState.InProcess;

			var TasksList = new List<Task<bool>>();
			var localRequests = _requests?.GetReadOnlyCollection();

			if (localRequests != null)
			{
				foreach (var item in localRequests)
				{
					TasksList.Add(item.UpdateScale());
				}

				var tasks = TasksList.ToArray();
				Task.WaitAll(tasks);

				foreach (var item in TasksList)
				{
					if (!item.Result)
						caught = true;
					else
						success = true;
				}

				TasksList.Clear();
			}

			localRequests = _requests?.GetReadOnlyCollection();
			if (localRequests != null)
			{
				foreach (var item in localRequests)
				{
					TasksList.Add(item.ConvertSpectralDataToDataPoints());
				}

				var tasks = TasksList.ToArray();
				Task.WaitAll(tasks);
			}

			if (success)
			{
				if (caught)
					State = DataRequestState.Error;
				else
					State = DataRequestState.UpdateRequired;
			}
			else
				State = DataRequestState.Success;
		}

		void IDataRequest.ApplyData()
		{
			ReadOnlyCollection<ISpectralDisplayTraceDataViewModel> localRequests;
			lock (_lock)
			{
				localRequests = _requests?.GetReadOnlyCollection();
			}
			// Nothing to apply when the request holds no traces or was disposed.
			if (localRequests == null || localRequests.Count == 0)
				return;

			// Applies synchronously on the caller's synchronization context if there is one,
			// directly when no WPF Application exists, otherwise on the application's dispatcher
			// thread; each path blocks until every trace has applied its data.
			var current = SynchronizationContext.Current;
			if (current != null)
				current.Send((x) => Apply(localRequests), null);
			else if (Application.Current is null)
				Apply(localRequests);
			else
				Application.Current.Dispatcher.Invoke(() => Apply(localRequests));
		}

		void Apply(ReadOnlyCollection<ISpectralDisplayTraceDataViewModel> localRequests)
		{
			foreach (var item in localRequests)
			{
				item.ApplyData();
			}
		}
	}
}
