using System.Windows;
using System.Windows.Controls;
using Perception.Sheets.MU.ViewModels;

namespace Perception.Sheets.MU.Controls
{
    /// <summary>
    /// WPF graph of the AC page's input signals, bound to an InputSignalsViewModel; the curves are
    /// scaled to the plot area's size.
    /// </summary>
    public partial class InputSignalsGraph : UserControl
    {
        public InputSignalsGraph()
        {
            InitializeComponent();
        }

        private void PlotArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (DataContext is InputSignalsViewModel vm)
            {
                vm.Width = e.NewSize.Width;
                vm.Height = e.NewSize.Height;
            }
        }
    }
}
