namespace Perception.Interfaces.Data
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;

    /// <summary>
    /// A request for the data of a display frame.
    /// </summary>
    public interface IDataRequest : INotifyPropertyChanged, IDisposable
    {
        DataRequestState State { get; }

        Task StartAsync();

        /// <summary>
        /// Hands the fetched data to the traces.
        /// </summary>
        void ApplyData();
    }
}
