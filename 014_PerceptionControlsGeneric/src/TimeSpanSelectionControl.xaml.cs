/*
 * Wraps a TimeSpanViewModel in a user control and keeps the two in step. The Time and
 * VisibilityMilliseconds dependency properties push their values into the view model, both through
 * their setters and through the shared change callback. Edits made through the view model's hour,
 * minute and other part properties come back as Time changes via OnPropertyChanged. The edit grid
 * binds to the view model, and losing focus copies the control's values into it again.
 */
using Perception.Controls.Generic.ViewModels;
using Perception.Core.Property;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Perception.Controls.Generic
{
    /// <summary>
    /// Interaction logic for TimeSpanSelectionControl.xaml
    /// </summary>
    public partial class TimeSpanSelectionControl : UserControl
    {
        public static readonly DependencyProperty TimeSpanProperty =
            DependencyProperty.Register("Time", typeof(System.TimeSpan), typeof(TimeSpanSelectionControl), new PropertyMetadata(new System.TimeSpan(), TimeSpanPropertyChanged));

        public static readonly DependencyProperty VisibilityMillisecondsProperty =
         DependencyProperty.Register("VisibilityMilliseconds", typeof(Visibility), typeof(TimeSpanSelectionControl), new PropertyMetadata(Visibility.Hidden, TimeSpanPropertyChanged));


        TimeSpanViewModel _viewmodel = new TimeSpanViewModel();

        /// <summary>
        /// Both properties share this callback, which copies both current values into the view
        /// model whenever either one changes.
        /// </summary>
        private static void TimeSpanPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TimeSpanSelectionControl).UpdateView();
        }

        public TimeSpanSelectionControl()
        {
            InitializeComponent();
            gridEditControls.DataContext = _viewmodel;
            _viewmodel.HookPropertyChanged(OnPropertyChanged);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Time))
            {
                // Setting Time writes back into the view model, but its setter ignores an equal
                // value, so this round trip doesn't loop.
                Time = _viewmodel.Time;
            }
        }
        public System.TimeSpan Time
        {
            get
            {
                return (System.TimeSpan)GetValue(TimeSpanProperty);
            }
            set
            {
                _viewmodel.Time = value;
                SetValue(TimeSpanProperty, value);
            }
        }

        public Visibility VisibilityMilliseconds
        {
            get
            {
                return (Visibility)GetValue(VisibilityMillisecondsProperty);
            }
            set
            {
                SetValue(VisibilityMillisecondsProperty, value);
                _viewmodel.VisibilityMilliseconds = value;
            }
        }

        private void UpdateView()
        {
            _viewmodel.Time = this.Time;
            _viewmodel.VisibilityMilliseconds = this.VisibilityMilliseconds;
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            UpdateView();
        }
    }
}
