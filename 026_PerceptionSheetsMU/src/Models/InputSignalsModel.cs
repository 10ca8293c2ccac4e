/*
 * Holds the AC page's input signal values: frequency, RMS voltage and current, phase shift, and
 * visibility. Every setter goes through SetProperty of the PropertyChanged base, which stores the
 * value and raises change notification for listeners.
 */
using Perception.Core.Property;

namespace Perception.Sheets.MU.Models
{
    /// <summary>
    /// The AC page's input signals; each change is announced to the graph's view models.
    /// </summary>
    public class InputSignalsModel : PropertyChanged, IInputSignalsModel
    {
        /// <summary>
        /// Frequency starts at 50 rather than 0. The other numbers start at 0, and the signals
        /// start visible.
        /// </summary>
        private double _frequency = 50;
        private double _voltageRMS;
        private double _currentRMS;
        private double _phaseShift;
        private bool _visible = true;

        public double Frequency
        {
            get { return _frequency; }
            set { SetProperty(ref _frequency, value); }
        }

        public double VoltageRMS
        {
            get { return _voltageRMS; }
            set { SetProperty(ref _voltageRMS, value); }
        }

        public double CurrentRMS
        {
            get { return _currentRMS; }
            set { SetProperty(ref _currentRMS, value); }
        }

        public double PhaseShift
        {
            get { return _phaseShift; }
            set { SetProperty(ref _phaseShift, value); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { SetProperty(ref _visible, value); }
        }
    }
}
