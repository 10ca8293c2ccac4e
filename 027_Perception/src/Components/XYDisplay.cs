using System;
using System.Linq;
using System.Windows.Forms;
using TimeDisplayLib;
using TimeView;

namespace Perception.Components
{
    /// <summary>
    /// The XY display component (the space vector result sheet): pane by pane of its linked time
    /// display, the first trace is X and the second Y; it lists those pairs with their page.
    /// </summary>
    public class XYDisplay : SheetComponentControl, IXYDisplay, IBaseDisplayLayout
    {
        private readonly ListView lvPairs;
        private ITimeDisplay _linkedDisplay;

        public XYDisplay()
        {
            lvPairs = new ListView { Dock = DockStyle.Fill, FullRowSelect = true, Name = "lvPairs", View = View.Details };
            lvPairs.Columns.Add("Page", 150);
            lvPairs.Columns.Add("X", 200);
            lvPairs.Columns.Add("Y", 200);
            ContentPanel.Controls.Add(lvPairs);
        }

        public IBaseDisplayLayout Layout => this;

        public ITimeDisplay LinkedDisplay
        {
            get { return _linkedDisplay; }
            set
            {
                _linkedDisplay = value;
                ShowPairs();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            ShowPairs();
        }

        /// <summary>
        /// Lists every pane of the linked display that holds two traces: its page, its X and its Y
        /// data source.
        /// </summary>
        internal void ShowPairs()
        {
            lvPairs.BeginUpdate();
            lvPairs.Items.Clear();
            foreach (DPage page in _linkedDisplay?.Layout?.Pages?.Cast<DPage>() ?? Enumerable.Empty<DPage>())
            {
                foreach (DPane pane in page.Panes)
                {
                    if (pane.Traces.Count >= 2)
                    {
                        lvPairs.Items.Add(new ListViewItem(new[] { page.Name, pane.Traces[1].TraceProp.DataSourceName, pane.Traces[2].TraceProp.DataSourceName }));
                    }
                }
            }
            lvPairs.EndUpdate();
        }
    }
}
