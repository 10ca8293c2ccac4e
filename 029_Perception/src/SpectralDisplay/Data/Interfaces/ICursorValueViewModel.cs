/*
 * Declares a cursor readout pairing a WPF color with a text value.
 */
namespace Perception.SpectralDisplay.Data.Interfaces
{
    using System.Windows.Media;

    public interface ICursorValueViewModel
    {
        #region Properties

        Color Color { get; set; }

        string Value { get; set; }

        #endregion
    }
}
