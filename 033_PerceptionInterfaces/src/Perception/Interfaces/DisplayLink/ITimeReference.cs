namespace Perception.Interfaces.DisplayLink
{
    using System.ComponentModel;

    /// <summary>
    /// A display's current time, which linked displays follow.
    /// </summary>
    public interface ITimeReference : INotifyPropertyChanged
    {
        double Time { get; }
    }
}
