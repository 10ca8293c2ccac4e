namespace Perception.Common
{
    /// <summary>
    /// What a notification is about. Scripts store the number: the numbers stay as they are.
    /// </summary>
    public enum NotificationType
    {
        Information = 0,
        Warning = 1,
        ErrorMessage = 2,
        Critical = 3,
        Fatal = 4,
        InformationBox = 5,
        Video = 6,
        SHORT_TIME = 7
    }
}
