namespace Perception.XmlTools
{
    /// <summary>
    /// When a log is rolled over: once it passes MaxSize bytes it is renamed to NAME_old.EXT
    /// (replacing the earlier one) and a new log begins. 0 keeps one log without limit.
    /// </summary>
    public class BackupInfo
    {
        public long MaxSize { get; set; }
    }
}
