/*
 * Presents an IHADisplayLayout's channel list for editing. Channels holds one ChannelViewModel per
 * trace of the layout, and four commands add, remove and reorder channels by calling the layout
 * rather than the collection. Adding takes pool names that match SelectedDataSource and are not
 * already present. Each command's enabled state is set when the command is first requested and
 * then refreshed by UpdateCommands whenever the selection, the data source text or the layout's
 * restrictions change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using DataSrcManager;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.DataSrc.Core.Interfaces;
using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.ViewModel
{
    public class DisplayLayoutViewModel : PropertyChanged
    {
        private IHADisplayLayout _layout;
        private ChannelsCollection _channels;

        private BasicCommand _commandRemoveChannel;
        private BasicCommand _commandAddChannel;
        private BasicCommand _commandMoveUp;
        private BasicCommand _commandMoveDown;
        private ChannelViewModel _selectedChannel;
        private string _selectedDataSource;
        private IPoolEntryProvider _poolProvider;

        public DisplayLayoutViewModel(IHADisplayLayout layout, IPoolEntryProvider poolProvider)
        {
            _layout = layout;
            _poolProvider = poolProvider;
            // Listens for layout changes so that a switch to or from read-only updates the
            // commands.
            HookPropertyChanged(_layout, OnDisplayLayoutChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_layout, OnDisplayLayoutChanged);
                // _channels is created lazily by Channels, so it may not exist at disposal.
                _channels?.Dispose();
            }
            base.DisposeInternal(disposing);
        }

        private void OnDisplayLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only restriction changes are handled, because they alter IsReadWrite and with it
            // every command's CanExecute.
            if (e.PropertyName == nameof(IHADisplayLayout.Restictions))
            {
                UpdateCommands();
                NotifyPropertyChanged(nameof(IsReadWrite));
            }                
        }

        public ObservableCollection<ChannelViewModel> Channels
        {
            // Created on first access; later calls return the same collection.
            get { return _channels ?? (_channels = new ChannelsCollection(_layout)); }
        }

        public ICommand CommandAddChannel
        {
            // Commands are created lazily with the CanExecute value of that moment; UpdateCommands
            // refreshes only commands that already exist.
            get { return _commandAddChannel ?? (_commandAddChannel = new BasicCommand(CmdAddChannel, CanAdd())); }
        }

        public ICommand CommandRemoveChannel
        {
            get { return _commandRemoveChannel ?? (_commandRemoveChannel = new BasicCommand(CmdRemoveChannel, CanRemove())); }
        }

        public ICommand CommandMoveUp
        {
            get { return _commandMoveUp ?? (_commandMoveUp = new BasicCommand(CmdMoveUp, CanMoveUp())); }
        }

        public ICommand CommandMoveDown
        {
            get { return _commandMoveDown ?? (_commandMoveDown = new BasicCommand(CmdMoveDown, CanMoveDown())); }
        }

        private void CmdRemoveChannel()
        {
            if (SelectedChannel != null)
            {
                // Removal goes through the layout; selection then moves to the first remaining
                // channel, or to null when none remain, and the SelectedChannel setter refreshes
                // the commands.
                _layout.RemoveChannel(SelectedChannel.Channel);
                if (Channels.Any())
                {
                    SelectedChannel = Channels.First();
                }
                else
                {
                    SelectedChannel = null;
                }
            }
        }



        private void CmdAddChannel()
        {
            // Every allowed pool name for the current data source text becomes a new channel, so
            // one entry can add several channels; the last channel is then selected.
            var filtered = GetAllowedDataSources(SelectedDataSource);
            if (filtered == null)
            {
                return;
            }
              
            foreach (var source in filtered)
            {
                var c = _layout.CreateChannel(source);
                _layout.AddChannel(c);
            }
            SelectedChannel = Channels.Last();
        }


        private void CmdMoveUp()
        {
            // The target index is one before the current one, and CanMoveUp keeps the first
            // channel from getting here. UpdateCommands runs because the selection is unchanged
            // but may now be first or last.
            var pos = Channels.IndexOf(SelectedChannel);
            _layout.MoveTo(SelectedChannel.Channel, pos - 1);
            UpdateCommands();
        }

        private void CmdMoveDown()
        {
            // Mirror of CmdMoveUp: the channel at index 1 moves to index 2.
            var pos = Channels.IndexOf(SelectedChannel);
            _layout.MoveTo(SelectedChannel.Channel, pos + 1);
            UpdateCommands();
        }

        public ChannelViewModel SelectedChannel
        {
            get { return _selectedChannel; }
            set
            {
                // Setting the same channel again raises no notification and leaves the commands as
                // they are.
                if (_selectedChannel != value)
                {
                    _selectedChannel = value;
                    NotifyPropertyChanged(nameof(SelectedChannel));
                    UpdateCommands();
                }
            }
        }

        /// <summary>
        /// Commands not yet requested are skipped; they get their state when first created.
        /// </summary>
        private void UpdateCommands()
        {
            if (_commandMoveDown != null)
                _commandMoveDown.CanExecute = CanMoveDown();
            if (_commandMoveUp != null)
                _commandMoveUp.CanExecute = CanMoveUp();
            if (_commandAddChannel != null)
                _commandAddChannel.CanExecute = CanAdd();
            if (_commandRemoveChannel != null)
                _commandRemoveChannel.CanExecute = CanRemove();
        }

        private bool CanMoveDown()
        {
            if (SelectedChannel == null)
            {
                return false;
            }
            // Down is blocked in read-only mode and for the last channel.
            return IsReadWrite && Channels.Count > 0 && SelectedChannel != Channels.Last();
        }

        private bool CanMoveUp()
        {
            if (SelectedChannel == null)
            {
                return false;
            }

            return IsReadWrite && Channels.Count > 0 && SelectedChannel != Channels.First();
        }

        private bool CanAdd()
        {
            // The pool provider is queried on every refresh, so Add is enabled only while at least
            // one matching source is not yet added.
            var filtered = GetAllowedDataSources(SelectedDataSource);
            return IsReadWrite &&  
                    filtered != null &&                    
                    filtered.Count > 0;
        }

        private bool CanRemove()
        {
            return IsReadWrite && SelectedChannel != null;
        }

        private IReadOnlyCollection<string>  GetAllowedDataSources(string selectedDataSource)
        {
            // A null or empty name matches nothing, which keeps Add disabled.
            if (string.IsNullOrEmpty(selectedDataSource))
            {
                return Array.Empty<string>();
            }
            var matchingNames = _poolProvider.GetMatchingNames(selectedDataSource, PoolEntryType.PureData);
            // When nothing matches the name as typed, the lookup is retried with a trailing '*',
            // so 'Sine' becomes 'Sine*'.
            if (matchingNames.Count <= 0)
            {
                matchingNames = _poolProvider.GetMatchingNames(selectedDataSource + "*", PoolEntryType.PureData);
            }
            var filtered = new List<string>(matchingNames);
            // don't want to include ones already in the list
            foreach (var channel in Channels)
            {
                // List.Remove drops one matching entry per existing channel path and does nothing
                // when the path is absent.
                filtered.Remove(channel.DataSourcePath);
            }
            return filtered;
        }

        public string SelectedDataSource
        {
            get { return _selectedDataSource; }
            set
            {
                if (_selectedDataSource != value)
                {
                    _selectedDataSource = value;
                    NotifyPropertyChanged(nameof(SelectedDataSource));
                    UpdateCommands();
                }
            }
        }

        public bool IsReadWrite
        {
            // Every restriction value other than ReadOnly counts as writable.
            get { return _layout.Restictions != RestrictionsType.ReadOnly; }
        }

        /// <summary>
        /// Builds a ChannelViewModel for each IHATrace of the layout's channel list.
        /// </summary>
        internal class ChannelsCollection : ConcurrentLinkedObservableCollection<IHATrace, ChannelViewModel>
        {
            private IHADisplayLayout _layout;

            public ChannelsCollection(IHADisplayLayout layout)
            {
                _layout = layout;
                Attach(layout?.Channels);
                // Registers SyncRoot as the lock that WPF bindings take on this collection, so it
                // can be changed from threads other than the UI thread.
                BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            }


            [ExcludeFromCodeCoverage]
            protected override ChannelViewModel CreateLinkedItem(IHATrace item)
            {
                return new ChannelViewModel(item);
            }
        }

        /// <summary>
        /// Wraps one trace for display and raises its own PropertyChanged with the trace's property
        /// name, so bindings to Name or DataSourcePath update when the trace changes.
        /// </summary>
        public class ChannelViewModel : PropertyChanged
        {
            private IHATrace _channel;

            public ChannelViewModel(IHATrace channel)
            {
                _channel = channel;
                HookPropertyChanged(_channel, OnChannelChanged);
            }

            protected override void DisposeInternal(bool disposing)
            {
                if (disposing)
                {
                    UnhookPropertyChanged(_channel, OnChannelChanged);
                }
                base.DisposeInternal(disposing);
            }

            private void OnChannelChanged(object sender, PropertyChangedEventArgs e)
            {
                NotifyPropertyChanged(e.PropertyName);
            }


            internal IHATrace Channel
            {
                get { return _channel; }
            }

            public string Name
            {
                get
                {
                    return _channel.Name;
                }
            }

            public string DataSourcePath
            {
                get
                {
                    return _channel.DataSourcePath;
                }
            }
        }
    }
}
