namespace Perception.Common
{
    /// <summary>
    /// A content control of a PerceptionMessageBox that counts a time-out down: the box starts it when
    /// it is shown and closes itself with its default answer when the time (seconds) has run out.
    /// </summary>
    public interface IMessageBoxTimeout
    {
        int Timeout { get; set; }

        void StartTimeout();
    }
}
