/*
 * Red current trace that draws with the model's CurrentRMS and PhaseShift, while the voltage trace
 * uses a phase of zero.
 */
using Perception.Sheets.MU.Models;
using System.ComponentModel;
using System.Windows.Media;

namespace Perception.Sheets.MU.ViewModels 
{
    class CurrentSignal : Signal
    {
        public CurrentSignal(IInputSignalsModel model)
            : base(model, Colors.Red) { }
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IInputSignalsModel.CurrentRMS):
                    RMSChanged();
                    break;
                // A phase change moves only the curve and not the axis limits, so it just clears
                // Points for lazy regeneration instead of calling RMSChanged.
                case nameof(IInputSignalsModel.PhaseShift):
                    Points = null;
                    break;
            }
            base.OnPropertyChanged(sender, e);
        }
        public override double PhaseShift => Model.PhaseShift;
        public override double RMS => Model.CurrentRMS;
    }
}
