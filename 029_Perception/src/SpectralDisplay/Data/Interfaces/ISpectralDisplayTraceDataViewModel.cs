using Perception.Components;
using Perception.FFT;
using Perception.SpectralDisplay.Data.Interfaces;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Perception.SpectralDisplay.Data.Interfaces
{
    /// <summary>
    /// Contract for one frequency trace as shown on the display, raising property change
    /// notifications so bindings follow its data and state.
    /// </summary>
    public interface ISpectralDisplayTraceDataViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The pool entry of the trace.
        /// </summary>
        string PoolEntry { get; }

        void ClearCache();

        /// <summary>
        /// Gets the title of the display
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the title of the data source
        /// </summary>
        string Name { get; }



        Color Color { get; }

        /// <summary>
        /// Gets the units
        /// </summary>
        string Units { get; }

        ISpectralDisplayTrace Trace { get; }

        bool SpectralDataAvailable { get; }

        System.Windows.Media.PointCollection Data { get;  }

        bool IsVisible { get; set; }

        bool IsActive { get; set; }

        ICursorValueViewModel Cursor1Value { get; set; }

        ICursorValueViewModel Cursor2Value { get; set; }

        IFFTFrame Frame { get; }

        /// <summary>
        /// Returns whether a live subscription was set up; pair it with CancelSubscription or
        /// DisposeLiveTrace.
        /// </summary>
        bool CreateSubscription();

        /// <summary>
        /// The flag chooses whether the frame currently shown is dropped along with the
        /// subscription.
        /// </summary>
        void CancelSubscription(bool removeCurrentFrame);

        void DisposeLiveTrace();


        /// <summary>
        /// Loads spectral data for the time span from startTime to endTime; the task result reports
        /// success.
        /// </summary>
        Task<bool> GetDataAsync(double startTime, double endTime);

        Task<bool> ConvertSpectralDataToDataPoints();

        /// <summary>
        /// Kept separate from the asynchronous conversion, so converted points are applied in a
        /// distinct step.
        /// </summary>
        void ApplyData();

        Task<bool> UpdateSpectrumType();

        Task<bool> UpdateScale();
        double GetValueAtFrequency(double freq);
    }
}
