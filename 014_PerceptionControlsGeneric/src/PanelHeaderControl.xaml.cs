/*
 * User control code-behind with two dependency properties for its XAML: a header brush and a
 * caption string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Perception.Controls.Generic
{
    public partial class PanelHeaderControl : UserControl
    {
        /// <summary>
        /// The default brush is built once, when the type initializes, from
        /// SeldavikColors.MachineBlue as it is at that moment. That same brush object is the
        /// default for every instance.
        /// </summary>
        public static readonly DependencyProperty ColorBrushProperty =
            DependencyProperty.Register("ColorBrush", typeof(Brush), typeof(PanelHeaderControl),
            new PropertyMetadata(new SolidColorBrush(SeldavikColors.MachineBlue), DependencyObjectChanged));

        /// <summary>
        /// Registered under the name "Text" to match the Text wrapper below; the default is the
        /// string "Text".
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(PanelHeaderControl),
            new PropertyMetadata("Text", DependencyObjectChanged));

        private static void DependencyObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public PanelHeaderControl()
        {
            InitializeComponent();
        }

        public Brush ColorBrush
        {
            get { return (Brush)GetValue(ColorBrushProperty); }
            set { SetValue(ColorBrushProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
    }
}
