/*
 * User control code-behind that exposes four decimal dependency properties for its XAML to bind
 * to. Each CLR property only forwards to GetValue or SetValue. Bindings, styles and animations
 * write the dependency property directly and skip the wrapper, so logic placed in a setter would
 * not run for them. All four properties share one change callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace Perception.Controls.Generic
{
    public partial class IntegerTextEdit : UserControl
    {
        /// <summary>
        /// Registered names must match the CLR property names for XAML and bindings to find them;
        /// Value defaults to 0.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal), typeof(IntegerTextEdit),
            new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        /// <summary>
        /// MinValue and MaxValue both default to 0, so both bounds start at the same value until
        /// set.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(decimal), typeof(IntegerTextEdit),
            new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(decimal), typeof(IntegerTextEdit),
            new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        /// <summary>
        /// Increment defaults to 1, the only non-zero default of the four.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(decimal), typeof(IntegerTextEdit),
            new PropertyMetadata(decimal.One, DependencyPropertyChanged));

        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Loads the control's XAML content.
        /// </summary>
        public IntegerTextEdit()
        {
            InitializeComponent();
        }

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public decimal Increment
        {
            get { return (decimal)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }
    }
}
