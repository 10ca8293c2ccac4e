/*
 * Top view model of the input signals sheet: it builds a voltage trace, a current trace and a time
 * axis over one shared model, passes its own size on to both traces, and maps model Frequency and
 * Visible changes onto the time axis and its own Visibility. Each child registers its own model
 * handler, so this class handles only the two properties the children ignore. DisposeInternal
 * releases its handler when disposing.
 */
using Perception.Core.Property;
using System.ComponentModel;
using System.Windows;
using Perception.Sheets.MU.Models;


namespace Perception.Sheets.MU.ViewModels
{
    public class InputSignalsViewModel : PropertyChanged
    {
        private double _width, _height;
        private IInputSignalsModel _model;
        /// <summary>
        /// The parameterless form creates its own InputSignalsModel for use where no model is
        /// supplied.
        /// </summary>
        public InputSignalsViewModel()
            : this(new InputSignalsModel()) { }
        public InputSignalsViewModel(IInputSignalsModel model)
        {
            _model = model;
            HookPropertyChanged(_model, OnPropertyChanged);
            Voltage = new VoltageSignal(_model);
            Current = new CurrentSignal(_model);
            TimeRange = new TimeRange(_model);
        }
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_model, OnPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }
        public Signal Voltage { get; set; }
        public Signal Current { get; set; }
        public TimeRange TimeRange { get; set; }
        private Visibility _visibility;
        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    NotifyPropertyChanged(nameof(Visibility));
                }
            }
        }
        public double Width
        {
            get => _width;
            // A new width is also set on both traces, which clear their points and redraw at the
            // new size; an equal value changes nothing and raises no notification.
            set
            {
                if (_width != value)
                {
                    _width = value;
                    Voltage.Width = value;
                    Current.Width = value;
                    NotifyPropertyChanged(nameof(Width));
                }
            }
        }
        public double Height
        {
            get => _height;
            set
            {
                if (_height != value)
                {
                    _height = value;
                    Voltage.Height = value;
                    Current.Height = value;
                    NotifyPropertyChanged(nameof(Height));
                }
            }
        }
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IInputSignalsModel.Frequency): TimeRange.Frequency = _model.Frequency; break;
                // A false Visible collapses the panel, so it takes no layout space.
                case nameof(IInputSignalsModel.Visible): Visibility = _model.Visible ? Visibility.Visible : Visibility.Collapsed; break;
            }
        }
    }
}
