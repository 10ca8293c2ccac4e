/*
 * Groups three parts of a harmonic analysis display: a setup, a layout and a spectral setup. It
 * exposes them only through the interface and saves and restores them through ISerializable under
 * fixed key names. The layout part holds an ordered, observable list of traces, shown to callers
 * as a read-only view, together with a restriction setting. Callers change the list only through
 * AddChannel, RemoveChannel and MoveTo, and each change reaches the read-only view at once.
 */
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Media;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.DataSrc.Core.Interfaces;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.Properties;
using Color = System.Windows.Media.Color;

namespace Perception.HarmonicAnalysis.Data.Model
{
	public class DisplayDataModel : Core.Property.PropertyChanged, IHADisplayModel, ISerializable
	{
		/// <summary>
		/// Builds a new default setup, layout and spectral setup so the model is complete without
		/// any arguments.
		/// </summary>
		public DisplayDataModel() :
			this(new DisplaySetupDataModel(), new DisplayLayoutDataModel(), new SpectralSetupDataModel())
		{ }

		/// <summary>
		/// Stores the three references exactly as given, with no null checks, so callers must pass
		/// usable instances.
		/// </summary>
		public DisplayDataModel(IHADisplaySetup displaySetup, IHADisplayLayout displayLayout, IHASpectralSetup spectralSetup)
		{
			_displaySetup = displaySetup;
			_displayLayout = displayLayout;
			_spectralSetup = spectralSetup;
		}

		/// <summary>
		/// This override adds no cleanup of its own, and the three parts it holds are not disposed
		/// here.
		/// </summary>
		protected override void DisposeInternal(bool disposing)
		{
			base.DisposeInternal(disposing);
		}

		/// <summary>
		/// Deserialization constructor that reads each part under its key. The fallback passed for
		/// each key is the field's current value, which is still null at this point.
		/// </summary>
		public DisplayDataModel(SerializationInfo info, StreamingContext context)
		{
			_displaySetup = info.GetValue(c_DisplaySetup, _displaySetup);
			_displayLayout = info.GetValue(c_DisplayLayout, _displayLayout);
			_spectralSetup = info.GetValue(c_SpectralSetup, _spectralSetup);
		}

		/// <summary>
		/// Writes the same three keys that the deserialization constructor reads. The key names and
		/// the read side must change together.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(c_DisplaySetup, _displaySetup);
			info.AddValue(c_DisplayLayout, _displayLayout);
			info.AddValue(c_SpectralSetup, _spectralSetup);
		}

		#region IHADisplayModel implementation

		/// <summary>
		/// Explicit implementations, so the three parts can be reached only through an
		/// IHADisplayModel reference.
		/// </summary>
		IHADisplaySetup IHADisplayModel.DisplaySetup => _displaySetup;

		IHADisplayLayout IHADisplayModel.DisplayLayout => _displayLayout;

		IHASpectralSetup IHADisplayModel.SpectralSetup => _spectralSetup;
		
		#endregion IHADisplayModel implementation

		private IHADisplaySetup _displaySetup;
		private IHADisplayLayout _displayLayout;
		private IHASpectralSetup _spectralSetup;
		/// <summary>
		/// These strings are the stored key names, so renaming one stops saved data from being read
		/// back under it.
		/// </summary>
		private const string c_DisplaySetup = "DisplaySetup";
		private const string c_DisplayLayout = "DisplayLayout";
		private const string c_SpectralSetup = "SpectralSetup";
	}


	#region DisplayLayoutDataModel

	internal class DisplayLayoutDataModel : Core.Property.PropertyChanged, IHADisplayLayout, ISerializable
	{
		public DisplayLayoutDataModel()
		{
			// Builds the read-only view once over the live collection, so it always reflects and
			// raises the collection's later changes.
			_readonlyCollection = new System.Collections.ObjectModel.ReadOnlyObservableCollection<IHATrace>(_channels);
		}

		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				_channels.Dispose();
			}
			base.DisposeInternal(disposing);
		}

		/// <summary>
		/// Chains to the default constructor first, so the read-only view exists before the stored
		/// traces are added through the same collection. The restriction setting is stored as an
		/// int and cast back to the enum here.
		/// </summary>
		public DisplayLayoutDataModel(SerializationInfo info, StreamingContext context) : this()
		{
			var items = info.GetValue("Channels", new System.Collections.Generic.List<IHATrace>());
			foreach (var item in items)
				_channels.Add(item);
			_restrictionsType = (RestrictionsType)info.GetValue(c_RestrictionsType, (int)_restrictionsType);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Copies the traces into a plain List and stores that as a snapshot of the current
			// order.
			var channels = new System.Collections.Generic.List<IHATrace>(_channels);
			info.AddValue("Channels", channels);
			info.AddValue(c_RestrictionsType, (int)_restrictionsType);
		}

		#region IHADisplayLayout implementation

		System.Collections.ObjectModel.ReadOnlyObservableCollection<IHATrace> IHADisplayLayout.Channels => _readonlyCollection;

		/// <summary>
		/// Only creates the trace; it is not added to the layout until it is passed to AddChannel.
		/// </summary>
		IHATrace IHADisplayLayout.CreateChannel(string datasource)
		{
			return new HarmonicsTrace(datasource);
		}
		
		void IHADisplayLayout.AddChannel(IHATrace channel)
		{
			// A null channel is rejected with an assertion, and a channel already in the list is
			// ignored, so each trace appears at most once.
			if (channel != null)
			{
				if (!_channels.Contains(channel))
				{
					_channels.Add(channel);
				}
			}
			else
			{
				Core.Diagnostics.DiagnosticsLogger.Assert(channel != null, "Channel shouldn't be null");
			}
			
		}
		
		void IHADisplayLayout.RemoveChannel(IHATrace channel)
		{
			// Removing a channel that is not in the list changes nothing.
			_channels.Remove(channel);
		}

		void IHADisplayLayout.MoveTo(IHATrace channel, int index)
		{
			// Does nothing when the channel is not found (index -1) or is already at the target
			// position. For example, with [A, B, C], MoveTo(C, 0) gives i = 2, and Move(2, 0)
			// yields [C, A, B]. The target index must lie within 0 to Count-1.
			var i = _channels.IndexOf(channel);
			if (i >= 0 && index != i)
			{
				_channels.Move(i, index);
			}
		}

		RestrictionsType IHADisplayLayout.Restictions
		{
			get => _restrictionsType;
			set
			{
				// Returns early on an unchanged value so that no notification is raised.
				if (_restrictionsType == value)
					return;
				_restrictionsType = value;
				NotifyPropertyChanged(nameof(IHADisplayLayout.Restictions));
			}
		}

		#endregion IHADisplayLayout implementation

		#region Private data members

		private readonly System.Collections.ObjectModel.ObservableCollection<IHATrace> _channels = new System.Collections.ObjectModel.ObservableCollection<IHATrace>();
		private System.Collections.ObjectModel.ReadOnlyObservableCollection<IHATrace> _readonlyCollection;
		private RestrictionsType _restrictionsType;
		private const string c_RestrictionsType = "RestrictionsType";
		#endregion Private data members
	}

	#endregion DisplayLayoutDataModel
}
