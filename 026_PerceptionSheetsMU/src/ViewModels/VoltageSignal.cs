/*
 * Blue voltage trace that reads VoltageRMS from the model and fixes its phase at zero, so it
 * serves as the reference for the current trace's shift.
 */
using Perception.Sheets.MU.Models;
using System.ComponentModel;
using System.Windows.Media;

namespace Perception.Sheets.MU.ViewModels
{
    class VoltageSignal : Signal
    {
        public VoltageSignal(IInputSignalsModel model)
            : base(model, Colors.Blue) { }
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only VoltageRMS matters here, as the phase never changes.
            if (e.PropertyName == nameof(IInputSignalsModel.VoltageRMS))
            {
                RMSChanged();
            }
            base.OnPropertyChanged(sender, e);
        }
        public override double PhaseShift => 0;
        public override double RMS => Model.VoltageRMS;
    }
}
