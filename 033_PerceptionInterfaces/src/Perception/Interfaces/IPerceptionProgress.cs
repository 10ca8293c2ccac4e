namespace Perception.Interfaces
{
    using System.Drawing;

    /// <summary>
    /// A long job a progress dialog follows and may abort.
    /// </summary>
    public interface IPerceptionProgress
    {
        string Description { get; }

        string StatusDescription { get; }

        /// <summary>
        /// Percent done.
        /// </summary>
        long Completion { get; }

        Image Image { get; }

        void Abort();
    }
}
