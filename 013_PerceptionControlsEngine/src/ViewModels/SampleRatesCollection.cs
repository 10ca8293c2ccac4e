using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Perception.Controls.Engine.ViewModels
{
   /// <summary>
   /// The sample rates of a timebase group as SampleRate items, following the group's list of rates until
   /// it is disposed.
   /// </summary>
   public class SampleRatesCollection : ObservableCollection<SampleRate>, IDisposable
   {
      private readonly ObservableCollection<double> _rates;

      public SampleRatesCollection(ObservableCollection<double> rates)
      {
         _rates = rates;
         Fill();
         if (_rates != null)
            _rates.CollectionChanged += OnRatesChanged;
      }

      public void Dispose()
      {
         if (_rates != null)
            _rates.CollectionChanged -= OnRatesChanged;
      }

      private void OnRatesChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         Fill();
      }

      private void Fill()
      {
         Clear();
         if (_rates == null)
            return;
         foreach (double rate in _rates)
            Add(new SampleRate(rate));
      }
   }
}
