/*
 * Base of a sine trace drawn from model values: subclasses supply RMS and PhaseShift, and this
 * class turns them into one period of points sized to Width and Height and scaled to a rounded
 * axis range. Points are built lazily; setting them to null raises a change, and the next read
 * regenerates them. Subclasses route model changes through the virtual OnPropertyChanged and call
 * RMSChanged when the amplitude moves.
 */
using Perception.Core.Property;
using Perception.Sheets.MU.Models;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Perception.Sheets.MU.ViewModels
{
    public abstract class Signal : PropertyChanged
    {
        private SolidColorBrush _brush;
        private PointCollection _points;
        private double _width = 100;
        private double _height = 80;
        private IInputSignalsModel _model;
        public Signal(IInputSignalsModel model, Color clr)
        {
            _model = model;
            HookPropertyChanged(_model, OnPropertyChanged);
            _brush = new SolidColorBrush(clr);
            GenerateSine(100);
        }
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_model, OnPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Builds numberOfPoints + 1 points, so the last point closes one full period at x = Width.
        /// With RMS 230 the peak 325.27 is scaled by 80 / (400 - -400), giving an amplitude of
        /// about 32.5 around the centre 40; the minus sign puts positive values above the centre
        /// because WPF y grows downward.
        /// </summary>
        internal void GenerateSine(int numberOfPoints)
        {
            var points = new Point[numberOfPoints + 1];
            var xIncrement = _width / numberOfPoints;
            var amplitude = -RMS * Math.Sqrt(2);
            // With RMS zero, UpperValue is zero too, so the scale step is skipped to avoid
            // dividing by zero.
            if (RMS != 0)
            {
                amplitude *= Height / (UpperValue - LowerValue);

            }
            var center = Height / 2;
            var termF = 2 * Math.PI / numberOfPoints;
            var termPhi = -PhaseShift * Math.PI / 180;
            for (int i = 0; i <= numberOfPoints; i++)
            {
                points[i] = new Point(i * xIncrement, center + amplitude * Math.Sin(termF * i + termPhi));
            }
            _points = new PointCollection(points);
        }
        internal double Width
        {
            get => _width;
            set
            {
                if (_width != value)
                {
                    _width = value;
                    Points = null;
                }
            }
        }
        internal double Height
        {
            get => _height;
            set
            {
                if (_height != value)
                {
                    _height = value;
                    Points = null;
                }
            }
        }
        /// <summary>
        /// Rounds the peak (RMS times the square root of two) up to a whole leading number times a
        /// power of ten: 325.27 becomes 3.2527 with scale 100, so the limit is 400.
        /// </summary>
        public double UpperValue
        {
            get
            {
                var value = RMS * Math.Sqrt(2);
                double scale = 1;
                while (value > 10)
                {
                    value /= 10;
                    scale *= 10;
                }
                return Math.Ceiling(value) * scale;
            }
        }
        public double LowerValue => -UpperValue;
        public SolidColorBrush Color => _brush;
        public PointCollection Points
        {
            get
            {
                if (_points is null)
                {
                    GenerateSine(100);
                }
                return _points;
            }
            set
            {
                if (!ReferenceEquals(_points, value))
                {
                    _points = value;
                    NotifyPropertyChanged(nameof(Points));
                }
            }
        }
        protected IInputSignalsModel Model => _model;
        public abstract double PhaseShift { get; }
        public abstract double RMS { get; }
        protected void RMSChanged()
        {
            NotifyPropertyChanged(nameof(UpperValue));
            NotifyPropertyChanged(nameof(LowerValue));
            Points = null;
        }
    }
}
