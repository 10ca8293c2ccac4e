namespace Perception.AutoMerge
{
    /// <summary>
    /// Where the automatic merge of a recording stands.
    /// </summary>
    public enum AutoMergeStatus
    {
        InProgress,
        Finished,
        Failed
    }
}
