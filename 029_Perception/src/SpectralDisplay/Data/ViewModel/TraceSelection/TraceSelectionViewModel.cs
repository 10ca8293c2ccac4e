/*
 * Presents a page's traces as two bindable lists, the traces already shown and those available to
 * add, with four commands that add, remove and reorder them. Each command calls the page
 * (AddChannel, RemoveChannel, MoveTo) and then changes a selection or calls UpdateCommands, so
 * command enablement follows the current selection and the page's Restrictions. Both lists and all
 * four commands are created on first access. The nested ChannelViewModel wraps one trace and
 * re-raises its property changes so bindings refresh.
 */
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Interfaces;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace Perception.SpectralDisplay.Data.ViewModel.TraceSelection
{
	public class TraceSelectionViewModel : PropertyChanged
	{
		private readonly IWPFBasePage         _page;
		private          ChannelsCollection  _selectedchannels;
		private          ChannelsCollection  _availablechannels;
		private          BasicCommand         _commandRemoveChannel;
		private          BasicCommand         _commandAddChannel;
		private          BasicCommand         _commandMoveUp;
		private          BasicCommand         _commandMoveDown;
		private          ChannelViewModel    _selectedChannel;
		private          ChannelViewModel    _selectedAvailableChannel;

		public TraceSelectionViewModel(IWPFBasePage page)
		{
			_page = page;
			// The handler is released in DisposeInternal; the two registrations must stay paired.
			HookPropertyChanged(_page, OnPageChanged);
		}

        protected override void DisposeInternal(bool disposing)
		{
			if(disposing)
			{
                UnhookPropertyChanged(_page, OnPageChanged);
				((IEnumerable)_selectedchannels).Dispose();
                ((IEnumerable)_availablechannels).Dispose();
			}
			base.DisposeInternal(disposing);
		}

		private void OnPageChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			// Only a Restrictions change matters, because IsReadWrite and every Can* check read
			// it.
			case nameof(IWPFBasePage.Restrictions):
				UpdateCommands();
				NotifyPropertyChanged(nameof(IsReadWrite));
				break;
			}
		}

		public ObservableCollection<ChannelViewModel> AvailableChannels
		{
			get
			{
				if (_availablechannels == null)
				{
                    _availablechannels = new ChannelsCollection(_page.AvailableTraces);
				}
				return _availablechannels;
			}
		}

		public ObservableCollection<ChannelViewModel> SelectedChannels
		{
			get
			{
				if (_selectedchannels == null)
				{
                    _selectedchannels = new ChannelsCollection(_page.Traces);
				}
				return _selectedchannels;
			}
		}

		/// <summary>
		/// Any restriction other than ReadOnly counts as writable.
		/// </summary>
		public bool IsReadWrite => _page.Restrictions != RestrictionsType.ReadOnly;

		/// <summary>
		/// The second argument is the enablement when the command is first built; after that, only
		/// UpdateCommands changes it.
		/// </summary>
		public ICommand CommandAddChannel => _commandAddChannel ?? (_commandAddChannel     = new BasicCommand(CmdAddChannel, CanAdd()));

		public ICommand CommandRemoveChannel => _commandRemoveChannel ?? (_commandRemoveChannel = new BasicCommand(CmdRemoveChannel, CanRemove()));
		
		public ICommand CommandMoveUp => _commandMoveUp ?? (_commandMoveUp = new BasicCommand(CmdMoveUp, CanMoveUp()));

		public ICommand CommandMoveDown => _commandMoveDown ?? (_commandMoveDown = new BasicCommand(CmdMoveDown, CanMoveDown()));

		private void CmdRemoveChannel()
		{
			if(SelectedChannel != null)
			{
				_page.RemoveChannel(SelectedChannel.Channel);
				if(SelectedChannels.Count > 0)
				{
					// Moves the selection to the first remaining trace. Going through the setter
					// also re-evaluates every command.
					SelectedChannel = SelectedChannels.First();
				}
				else
				{
					SelectedChannel = null;
				}
			}
		}

		private void CmdAddChannel()
		{
			_page.AddChannel(SelectedAvailableChannel.Channel);
			// The selection moves to the last available entry, and the setter then re-checks
			// CanAdd for that entry.
			SelectedAvailableChannel = AvailableChannels.Last();
		}

		private void CmdMoveUp()
		{
			int index = SelectedChannels.IndexOf(SelectedChannel);
			// With the selection at index 2, the trace is moved to index 1. CanMoveUp keeps index
			// 0 from reaching this call.
			_page.MoveTo(SelectedChannel.Channel, index - 1);
			// The selection itself does not change, so its setter does not run; the first/last
			// checks must be refreshed here.
			UpdateCommands();
		}

		private void CmdMoveDown()
		{
			int index = SelectedChannels.IndexOf(SelectedChannel);
			_page.MoveTo(SelectedChannel.Channel, index + 1);
			UpdateCommands();
		}

		public ChannelViewModel SelectedChannel
		{
			get { return _selectedChannel; }
			set
			{
				_selectedChannel = value;
				NotifyPropertyChanged(nameof(SelectedChannel));
				UpdateCommands();
			}
		}

		/// <summary>
		/// A command that has not been built yet is skipped, because it takes its state from the
		/// Can* methods when it is created.
		/// </summary>
		private void UpdateCommands()
		{
			if (_commandMoveDown != null)
			{
				_commandMoveDown.CanExecute = CanMoveDown();
			}
			if (_commandMoveUp != null)
			{
				_commandMoveUp.CanExecute = CanMoveUp();
			}
			if (_commandAddChannel != null)
			{
				_commandAddChannel.CanExecute = CanAdd();
			}
			if (_commandRemoveChannel != null)
			{
				_commandRemoveChannel.CanExecute = CanRemove();
			}
		}

		private bool CanMoveDown()
		{
			if (SelectedChannel == null)
			{
				return false;
			}
			// Example: with three traces and the third one selected, Last() matches and the
			// command is disabled.
			return IsReadWrite && (SelectedChannels.Count > 0) && (SelectedChannel != SelectedChannels.Last());
		}

		private bool CanMoveUp()
		{
			if (SelectedChannel == null)
			{
				return false;
			}
			return IsReadWrite && (SelectedChannels.Count > 0) && (SelectedChannel != SelectedChannels.First());
		}

		private bool CanAdd()
		{
			if (SelectedAvailableChannel == null || !IsReadWrite)
			{
				return false;
			}
			// Traces are compared by Name, so an available trace whose name is already shown
			// cannot be added again.
			foreach (ChannelViewModel traceId in SelectedChannels)
			{
				if (traceId.Name.Equals(SelectedAvailableChannel.Name))
				{
					return false;
				}
			}
			return AvailableChannels?.Count > 0;
		}

		private bool CanRemove()
		{
			return IsReadWrite && SelectedChannel != null;
		}

		public ChannelViewModel SelectedAvailableChannel
		{
			get { return _selectedAvailableChannel; }
			set
			{
				_selectedAvailableChannel = value;
				NotifyPropertyChanged(nameof(SelectedAvailableChannel));
				UpdateCommands();
			}
		}

		internal class ChannelsCollection : ConcurrentLinkedObservableCollection<IWPFBaseTrace, ChannelViewModel>
		{
			public ChannelsCollection(ReadOnlyObservableCollection<IWPFBaseTrace> traces)
			{
				Attach(traces);
				// Lets WPF bindings read the collection under the SyncRoot lock when it changes on
				// another thread.
				BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
			}

			[ExcludeFromCodeCoverage]
			protected override ChannelViewModel CreateLinkedItem(IWPFBaseTrace item)
			{
				// Each trace attached in the constructor is wrapped in its own ChannelViewModel.
				return new ChannelViewModel(item);
			}
		}

		public class ChannelViewModel : PropertyChanged
		{
			private readonly IWPFBaseTrace _channel;

			public ChannelViewModel(IWPFBaseTrace channel)
			{
				_channel = channel;
				HookPropertyChanged(_channel, OnChannelChanged);
			}

            protected override void DisposeInternal(bool disposing)
			{
				if(disposing)
				{
					UnhookPropertyChanged(_channel, OnChannelChanged);
				}
				base.DisposeInternal(disposing);
			}

			private void OnChannelChanged(object sender, PropertyChangedEventArgs e)
			{
				// Property names are forwarded unchanged, so a change to the trace's Name or
				// DataSourcePath updates bindings to the matching property here.
				NotifyPropertyChanged(e.PropertyName);
			}

			internal IWPFBaseTrace Channel => _channel;

			public string Name => _channel.Name;
			
			public string DataSourcePath => _channel.DataSourcePath;
		}
	}
}
