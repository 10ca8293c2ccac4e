/*
 * Holds one Y-scale value that only this assembly can set, and notifies Value only when the new
 * number differs.
 */
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.ViewModel.Data
{
    public class YScaleItem : PropertyChanged, IYScaleItem
    {
        double IYScaleItem.Value => _value;

        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }

        internal void SetValue(double value)
        {
            // The exact comparison means NaN never equals itself, so setting NaN notifies every
            // time.
            if (_value != value)
            {
                _value = value;
                NotifyPropertyChanged(nameof(IYScaleItem.Value));
            }
        }

        private double _value;
    }
}
