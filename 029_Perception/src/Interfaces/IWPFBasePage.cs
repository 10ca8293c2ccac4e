namespace Perception.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// A page of a spectral display: the traces it may show (AvailableTraces), the ones it shows
    /// in their order (Traces) and the active one.
    /// </summary>
    public interface IWPFBasePage : INotifyPropertyChanged, IDisposable
    {
        string Name { get; set; }

        IWPFBaselayout Parent { get; }

        IWPFBaseTrace ActiveTrace { get; set; }

        ReadOnlyObservableCollection<IWPFBaseTrace> Traces { get; }

        ReadOnlyObservableCollection<IWPFBaseTrace> AvailableTraces { get; }

        RestrictionsType Restrictions { get; }

        /// <summary>
        /// The number of available traces.
        /// </summary>
        int TraceCount { get; }

        /// <summary>
        /// The 1-based index of the available trace; 0 when not found.
        /// </summary>
        int IndexOf(IWPFBaseTrace trace);

        /// <summary>
        /// The available trace at the 1-based index; null outside.
        /// </summary>
        IWPFBaseTrace GetTrace(int nIndex);

        void AddChannel(IWPFBaseTrace channel);

        void RemoveChannel(IWPFBaseTrace channel);

        void MoveTo(IWPFBaseTrace channel, int index);

        /// <summary>
        /// The latest signal start of the page's traces; NaN when one is unknown or there is none.
        /// </summary>
        double GetSignalStartTime();
    }
}
