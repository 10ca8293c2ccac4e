/*
 * Contract for one phasor as the plot model sees it: name, magnitude and angle with their source
 * strings, fixed flags, color, scale maximum and units, each raising change notifications.
 */
using System.ComponentModel;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Interface providing property-based manipulation for each phasor.
    /// </summary>
    public interface IPhasor :
        INotifyPropertyChanged
    {
        string Name { get; set; }
        string ValueSource { get; set; }
        string AngleSource { get; set; }
        double Value { get; set; }
        double Angle { get; set; }
        bool FixedValue { get; }
        bool FixedAngle { get; }
        System.Drawing.Color Color { get; set; }
        double MaxValue { get; set; }
        string Units { get; set; }
    }
}
