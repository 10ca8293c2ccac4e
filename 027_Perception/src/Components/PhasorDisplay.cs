using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.PhasorData.Model;
using Perception.PhasorData.ViewModel;

namespace Perception.Components
{
    /// <summary>
    /// The phasor display component: its phasor plots (PhasorDataViewModel over a PhasorDisplayData)
    /// listed group by group with the data sources of each phasor's value and angle. It follows the
    /// time display named by LinkedDisplayName.
    /// </summary>
    public class PhasorDisplay : SheetComponentControl, IPhasorDisplay
    {
        private readonly ListView lvPhasors;

        public PhasorDisplay()
        {
            PhasorDataViewModel = new PhasorDataViewModel(new PhasorDisplayData());

            lvPhasors = new ListView { Dock = DockStyle.Fill, FullRowSelect = true, Name = "lvPhasors", View = View.Details };
            lvPhasors.Columns.Add("Group", 150);
            lvPhasors.Columns.Add("Value", 200);
            lvPhasors.Columns.Add("Angle", 200);
            ContentPanel.Controls.Add(lvPhasors);

            PhasorDataViewModel.DataModel.Plots.CollectionChanged += OnPlotsChanged;
            Disposed += (sender, e) =>
            {
                PhasorDataViewModel.DataModel.Plots.CollectionChanged -= OnPlotsChanged;
                PhasorDataViewModel.Dispose();
            };
        }

        public PhasorDataViewModel PhasorDataViewModel { get; }

        private void OnPlotsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.InvokeOnUI(ShowPhasors);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            ShowPhasors();
        }

        /// <summary>
        /// Lists every phasor of every plot: its group's name, value source and angle source.
        /// </summary>
        internal void ShowPhasors()
        {
            lvPhasors.BeginUpdate();
            lvPhasors.Items.Clear();
            foreach (IPhasorPlot plot in PhasorDataViewModel.DataModel.Plots)
            {
                foreach (IPhasorGroup group in plot.Groups)
                {
                    foreach (IPhasor phasor in group.Phasors)
                    {
                        lvPhasors.Items.Add(new ListViewItem(new[] { group.Name, phasor.ValueSource, phasor.AngleSource }));
                    }
                }
            }
            lvPhasors.EndUpdate();
        }
    }
}
