/*
 * Declares a bindable scale entry: a text value, a numeric value, a percentage, units and a WPF
 * visibility, with change notification.
 */
namespace Perception.SpectralDisplay.Data.Interfaces
{
    using System.ComponentModel;
    using System.Windows;

    public interface IScaleItem : INotifyPropertyChanged
    {
        #region Properties

        string Value { get; }

        double DoubleValue { get; set; }

        double Percentage { get; set; }

        Visibility Visible { get; set; }

        string Units { get; set; }

        #endregion Properties
    }
}
