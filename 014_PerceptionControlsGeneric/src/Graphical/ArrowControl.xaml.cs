/*
 * Code-behind for a user control whose layout comes from the XAML loaded by InitializeComponent,
 * exposing one ColorBrush dependency property that defaults to red.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Perception.Controls.Generic.Graphical
{
    /// <summary>
    /// Interaction logic for ArrowControl.xaml
    /// </summary>
    public partial class ArrowControl : UserControl
    {
        /// <summary>
        /// The default brush is created once in the metadata and shared by every ArrowControl that
        /// doesn't set its own.
        /// </summary>
        public static readonly DependencyProperty ColorBrushProperty =
            DependencyProperty.Register("ColorBrush", typeof(Brush), typeof(ArrowControl), new PropertyMetadata(new SolidColorBrush(Colors.Red), StrokePropertyChanged));

        private static void StrokePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Do nothing...
        }

        public ArrowControl()
        {
            InitializeComponent();
        }

        public Brush ColorBrush
        {
            get
            {
                return (Brush)GetValue(ColorBrushProperty);
            }
            set
            {
                SetValue(ColorBrushProperty, value);
            }
        }
    }
}
