namespace Perception
{
    /// <summary>
    /// The outcome of a licence check: no error, a key status error, or an expired licence.
    /// </summary>
    public enum KeyError
    {
        NoError = 0,
        Status = 1,
        Expired = 2
    }
}
