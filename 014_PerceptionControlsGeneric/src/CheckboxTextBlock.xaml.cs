/*
 * TextBlock subtype that overrides IsEnabled metadata with a default of true, a change callback
 * and a coercion that returns the value as given. It also points DefaultStyleKey at its own type,
 * so the style keyed by CheckboxTextBlock applies instead of TextBlock's.
 */
using System.Windows;
using System.Windows.Controls;

namespace Perception.Controls.Generic
{
    public class CheckboxTextBlock : TextBlock
    {
        static CheckboxTextBlock()
        {
            IsEnabledProperty.OverrideMetadata(typeof(CheckboxTextBlock), new UIPropertyMetadata(true, IsEnabledPropertyChanged, CoerceIsEnabled));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckboxTextBlock), new FrameworkPropertyMetadata(typeof(CheckboxTextBlock)));
        }

        private static void IsEnabledPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
        }

        private static object CoerceIsEnabled(DependencyObject source, object value)
        {
            return value;
        }
    }
}
