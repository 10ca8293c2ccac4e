using System;
using System.ComponentModel;

namespace Perception.Sheets.MU.Models
{
    /// <summary>
    /// The AC input signals the graph draws: one period of voltage and current, the current
    /// shifted by the phase angle (degrees).
    /// </summary>
    public interface IInputSignalsModel : INotifyPropertyChanged, IDisposable
    {
        double Frequency { get; set; }

        double VoltageRMS { get; set; }

        double CurrentRMS { get; set; }

        double PhaseShift { get; set; }

        bool Visible { get; set; }
    }
}
