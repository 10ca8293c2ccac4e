namespace Perception
{
    /// <summary>
    /// The information items of a licence key (SecurityKeyHelper.GetData).
    /// </summary>
    public enum KeyInfo
    {
        Status = 1,
        Id = 2,
        UserId = 3,
        Expiration = 4,
        ProgramData = 5,
        UserCount = 6,
        StationCount = 7,
        EngineeringKey = 8,
        KeyID = 9,
        Registered = 10,
        Request = 11,
        FileID = 12,
        KeyType = 13
    }
}
