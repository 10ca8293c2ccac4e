/*
 * Slider that tracks whether its thumb is being dragged. MediaPlaybackViewModel reads Dragging to
 * stop announcing the playing position during a drag.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Perception.Controls.Generic
{
    public class PlaybackSlider : Slider
    {
        private bool _dragging = false;

        /// <inheritdoc />
        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            _dragging = true;
            base.OnThumbDragStarted(e);
        }

        /// <inheritdoc />
        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            _dragging = false;
            base.OnThumbDragCompleted(e);
        }

        /// <inheritdoc />
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // While dragging, the base call is skipped, so no ValueChanged event is raised for
            // changes made during the drag.
            if (!_dragging)
            {
                base.OnValueChanged(oldValue, newValue);
                return;
            }

            _dragging = true;
        }

        internal bool Dragging
        {
            get
            {
                return _dragging;
            }
        }
    }
}
