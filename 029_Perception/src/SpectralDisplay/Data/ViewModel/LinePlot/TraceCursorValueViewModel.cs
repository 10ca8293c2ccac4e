/*
 * Holds the colour and text of one trace's reading at a cursor. Each setter raises a change
 * notification only when the new value differs, and strings are compared by content.
 */
using System;
using System.Windows.Media;
using Perception.SpectralDisplay.Data.Interfaces;
using Perception.Core.Property;



namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    public class TraceCursorValueViewModel : PropertyChanged, ICursorValueViewModel
    {
        private Color _color;
        private String _value;

        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color == value) { return; }
                _color = value; 
                NotifyPropertyChanged("Color");
            }
        }

        public String Value
        {
            get { return _value; }
            set
            {
                if (_value == value) { return; }
                _value = value;
                NotifyPropertyChanged("Value");
            }
        }
    }
}
