namespace Perception.Driver.Base
{
    /// <summary>
    /// The kind of mainframe a managed driver reports.
    /// </summary>
    public enum ManagedMainframeType
    {
        mftMF_Generic = 0,
        mftMF_MX471 = 1,
        mftMF_MX809 = 2
    }
}
