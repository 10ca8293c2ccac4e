namespace Perception.Core.Serialization
{
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// An object that saves its state into a stream and loads it back (the engine, the recording
    /// manager, the displays).
    /// </summary>
    public interface IPersistStreamInit
    {
        void Load(IStream stream);

        /// <summary>
        /// Writes the state; clearDirty resets the object's changed flag.
        /// </summary>
        void Save(IStream stream, bool clearDirty);
    }
}
