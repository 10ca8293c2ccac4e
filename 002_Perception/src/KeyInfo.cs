/*
 * Names thirteen key information items numbered 1 through 13 without gaps; zero is not a defined
 * member, so default(KeyInfo) matches none.
 */
namespace Perception
{
    /// <summary>
    /// An enumeration of all KeyInfo
    /// </summary>
    enum KeyInfo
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
        KeyType = 13,
    }
}
