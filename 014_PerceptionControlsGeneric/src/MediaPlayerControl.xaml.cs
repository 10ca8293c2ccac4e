/*
 * Code-behind for the media player view; MediaPlaybackViewModel takes its mediaElement and
 * playbackControls parts.
 */
using System.Windows.Controls;

namespace Perception.Controls.Generic
{
    public partial class MediaPlayerControl : UserControl
    {
        public MediaPlayerControl()
        {
            InitializeComponent();
        }
    }
}
