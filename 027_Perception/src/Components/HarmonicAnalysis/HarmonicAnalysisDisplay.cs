/*
 * Shows the names of the channels in its display model's layout as a list in the frame's content
 * area. It keeps the list current by rebuilding it whenever the channel collection reports a
 * change. The control creates and owns the model. Disposing the control detaches the handler first
 * and then disposes the model.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.Model;

namespace Perception.Components.HarmonicAnalysis
{
    /// <summary>
    /// The harmonic analysis display component over 017's display model (display setup, layout of
    /// channels, spectral setup): lists the channels of its layout. It follows the time display
    /// named by LinkedDisplayName.
    /// </summary>
    public class HarmonicAnalysisDisplay : SheetComponentControl, IHarmonicAnalysisDisplay
    {
        private readonly DisplayDataModel _displayModel = new DisplayDataModel();
        private readonly ListBox lbChannels;

        public HarmonicAnalysisDisplay()
        {
            lbChannels = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, Name = "lbChannels" };
            ContentPanel.Controls.Add(lbChannels);

            ((INotifyCollectionChanged)DisplayModel.DisplayLayout.Channels).CollectionChanged += OnChannelsChanged;
            Disposed += (sender, e) =>
            {
                ((INotifyCollectionChanged)DisplayModel.DisplayLayout.Channels).CollectionChanged -= OnChannelsChanged;
                _displayModel.Dispose();
            };
        }

        public IHADisplayModel DisplayModel => _displayModel;

        private void OnChannelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.InvokeOnUI(() =>
            {
                // The list is cleared and refilled from the whole collection instead of applying
                // the change in e, so adds, removes, moves and resets all give the same result.
                // BeginUpdate and EndUpdate stop the list from redrawing after each added item.
                lbChannels.BeginUpdate();
                lbChannels.Items.Clear();
                foreach (IHATrace channel in DisplayModel.DisplayLayout.Channels)
                {
                    lbChannels.Items.Add(channel.Name);
                }
                lbChannels.EndUpdate();
            });
        }
    }
}
