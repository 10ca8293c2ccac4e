/*
 * Labels the time axis under the traces for one period: Left is zero, Center is half a period and
 * Right a full period. Center and Right are computed from the model's Frequency and formatted in
 * seconds. A Frequency change raises notifications for both.
 */
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.Sheets.MU.Models;
using System.ComponentModel;

namespace Perception.Sheets.MU.ViewModels
{
    public class TimeRange: PropertyChanged
    {
        private IInputSignalsModel _model;
        public TimeRange(IInputSignalsModel model)
        {
            _model = model;
            HookPropertyChanged(_model, OnPropertyChanged);
        }
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_model, OnPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IInputSignalsModel.Frequency))
            { 
                NotifyPropertyChanged(nameof(Center));
                NotifyPropertyChanged(nameof(Right));
            }
        }
        /// <summary>
        /// This is set by InputSignalsViewModel, but Right and Center read the model frequency
        /// directly.
        /// </summary>
        public double Frequency { get; internal set; }
        public double Left => 0;
        public string Right => FloatingPoint.ConvertDoubleToString(1 / _model.Frequency, 3, "s");
        public string Center => FloatingPoint.ConvertDoubleToString(0.5 / _model.Frequency, 3, "s");
    }
}
