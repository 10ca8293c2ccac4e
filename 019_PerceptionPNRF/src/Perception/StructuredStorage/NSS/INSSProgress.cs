namespace Perception.StructuredStorage.NSS
{
    /// <summary>
    /// Progress of a structured-storage copy: the bytes copied are reported as they go, and the
    /// copy stops once IsCancelled answers true.
    /// </summary>
    public interface INSSProgress
    {
        void IncrementProcessed(long value);
        bool IsCancelled { get; }
    }
}
