/*
 * Code-behind for the playback controls view; the constructor loads its XAML.
 */
using System.Windows.Controls;

namespace Perception.Controls.Generic
{
    public partial class PlaybackControl : UserControl
    {
        public PlaybackControl()
        {
            InitializeComponent();
        }
    }
}
